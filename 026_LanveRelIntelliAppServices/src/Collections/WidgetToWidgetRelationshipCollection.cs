/*
 * Wraps the runtime's DictionaryBase as a keyed, ordered collection of widget-to-widget
 * relationships. Each operation forwards to the matching base method, and lookups are cast back to
 * WidgetToWidgetRelationship.
 */
using LanveRel.IntelliAppServices.Relationships;
using Prism.Runtime.Common.Collections;


namespace LanveRel.IntelliAppServices.Collections
{
  /// <summary>
  /// A Strongly type keyed collection for relationship outputs
  /// </summary>
  public class WidgetToWidgetRelationshipCollection : DictionaryBase
  {
    /// <summary>
    /// The list and hashtable fields that the base methods work on are created here.
    /// </summary>
    public WidgetToWidgetRelationshipCollection()
    {
      this.list = new System.Collections.ArrayList();
      this.hashtable = new System.Collections.Hashtable();
    }

    public bool IsEmpty
    {
      get
      {
        return (Count == 0);
      }
    }

    /// <summary>
    /// Both indexers cast with as, so an element of another type yields null rather than an
    /// exception.
    /// </summary>
    public WidgetToWidgetRelationship this[int index]
    {
      get
      {

        return this.BGetElementAt(index) as WidgetToWidgetRelationship;

      }
    }

    public WidgetToWidgetRelationship this[string key]
    {
      get
      {

        return this.BGetElementByKey(key) as WidgetToWidgetRelationship;

      }
    }

    public bool ContainsKey(System.String key)
    {
      return BContainsKey(key);
    }

    public void Clear()
    {
      BClear();
    }

    public void Add(WidgetToWidgetRelationship relationship)
    {

      BAdd(relationship);
    }

    public void Remove(WidgetToWidgetRelationship relationship)
    {

      BRemove(relationship);
    }

    public void Remove(System.String key)
    {

      BRemoveKey(key);
    }

    public void RemoveAt(int index)
    {

      BRemoveAt(index);
    }

    public bool Contains(WidgetToWidgetRelationship relationship)
    {
      return BContains(relationship);
    }

    public int IndexOf(WidgetToWidgetRelationship relationship)
    {

      return BIndexOf(relationship);
    }
  }
}
