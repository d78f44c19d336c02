/*
 * Holds relationship outputs in a keyed collection built on the runtime's DictionaryBase, which
 * uses its list field for order and its hashtable field for key lookup. Outputs are turned into a
 * WidgetCollection by resolving each output's widget in a given environment and carrying its axis
 * along. Dispose disposes every held output and then empties both stores.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LanveRel.IntelliAppServices.Relationships;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.IntelliApp;
using Prism.Runtime.Common.Collections;


namespace LanveRel.IntelliAppServices.Collections
{
  /// <summary>
  /// A Strongly type keyed collection for relationship outputs
  /// </summary>
  public class WidgetRelationshipOutputCollection : Prism.Runtime.Common.Collections.DictionaryBase, System.IDisposable, IEnumerable<WidgetRelationshipOutput>
  {
    public WidgetRelationshipOutputCollection()
    {
      this.list = new System.Collections.ArrayList();
      this.hashtable = new Hashtable();
    }

    /// <summary>
    /// Builds a new collection and leaves this one unchanged. Outputs whose widget resolves to null
    /// are skipped. Outputs that resolve to the same DID collapse to the first widget, but the axis
    /// of the last one is kept.
    /// </summary>
    public WidgetCollection Widgets(Environment env)
    {
      var widgets = new WidgetCollection(Count);
      for (int i = 0; i < Count; i++)
      {
        IWidget w = this[i].OutputWidget(env);
        if (w != null)
        {
          widgets.Add(w, this[i].Axis);
        }
      }
      return widgets;
    }

    public bool IsEmpty
    {
      get
      {
        return (Count == 0);
      }
    }

    public WidgetRelationshipOutput this[int index]
    {
      get
      {

        return this.BGetElementAt(index) as WidgetRelationshipOutput;

      }
    }

    public WidgetRelationshipOutput this[string key]
    {
      get
      {

        return this.BGetElementByKey(key) as WidgetRelationshipOutput;

      }
    }

    public void ToWidgetCollection(WidgetCollection c, Environment env)
    {
      if (c == null)
      {
        c = new WidgetCollection();
      }

      int i = 0;
      // The index advances only when an output is kept, because RemoveAt shifts later outputs
      // down. With outputs A, B and C where B resolves to null, B is removed from this collection
      // and A and C are added.
      while (i < Count)
      {
        IWidget w = this[i].OutputWidget(env);
        if (w == null)
        {
          RemoveAt(i);
        }
        else
        {
          c.Add(w, this[i].Axis);
          i++;
        }
      }
    }


    public void Clear()
    {

      BClear();
    }

    public void Add(WidgetRelationshipOutput rOutput)
    {

      BAdd(rOutput);
    }

    public void Remove(WidgetRelationshipOutput rOutput)
    {

      BRemove(rOutput);
    }

    public void Remove(System.String key)
    {

      BRemoveKey(key);
    }

    public void RemoveAt(int index)
    {

      BRemoveAt(index);
    }

    public bool Contains(WidgetRelationshipOutput rOutput)
    {
      return BContains(rOutput);
    }

    public bool ContainsKey(System.String key)
    {
      return BContainsKey(key);
    }

    public int IndexOf(WidgetRelationshipOutput rOutput)
    {

      return BIndexOf(rOutput);
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
      return list.GetEnumerator();
    }

    /// <summary>
    /// Enumerates the hashtable values, so the order is the hashtable's, not the insertion order
    /// that the non-generic enumerator gives from list.
    /// </summary>
    public IEnumerator<WidgetRelationshipOutput> GetEnumerator()
    {
      return hashtable.Values.OfType<WidgetRelationshipOutput>().GetEnumerator();
    }

    #region IDisposable Members

    public void Dispose()
    {
      // Outputs are disposed in list order before both stores are cleared.
      for (int i = 0; i < list.Count; i++)
      {
        (list[i] as WidgetRelationshipOutput).Dispose();
      }
      list.Clear();
      hashtable.Clear();
    }

    #endregion

  }
}
