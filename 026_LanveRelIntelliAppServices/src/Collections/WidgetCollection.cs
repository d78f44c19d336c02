/*
 * Keeps widgets both in insertion order and by their DID, so callers can index by position or look
 * them up by key, plus an optional map from DID to panel axis. An add whose DID is already present
 * is ignored, so the first widget for a DID wins. Every add and remove updates the list and the
 * key table together. The axis map is separate: it is created on first assignment, and Remove and
 * Clear leave it untouched.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.IntelliAppServices.Collections
{
  public class WidgetCollection : IEnumerable<IWidget>
  {
    /// <summary>
    /// Axis per DID; this stays null until AssignAxis is first called, which is why GetAxis checks
    /// for null.
    /// </summary>
    private Hashtable axes;
    private Hashtable table;
    private List<IWidget> list;

    #region Constructor

    public WidgetCollection()
    {
      this.table = new Hashtable();
      this.list = new List<IWidget>();
    }

    public WidgetCollection(IWidget[] widgets)
    {
      this.table = new Hashtable();
      this.list = new List<IWidget>();
      Add(widgets);
    }

    public WidgetCollection(IEnumerable<IWidget> widgets)
    {
      this.table = new Hashtable();
      this.list = new List<IWidget>();
      Add(widgets);
    }

    public WidgetCollection(WidgetCollection widgets)
    {
      this.table = new Hashtable();
      this.list = new List<IWidget>();
      Add(widgets);
    }


    /// <summary>
    /// The capacity only presizes the key table; the list grows on demand.
    /// </summary>
    public WidgetCollection(int capacity)
    {

      this.table = new Hashtable(capacity);
      this.list = new List<IWidget>();

    }

    #endregion

    #region Properties

    public bool IsEmpty
    {
      get
      {
        return (Count == 0);
      }

    }

    public int Count
    {
      get
      {

        return list.Count;

      }
    }

    public IWidget this[int index]
    {
      get
      {

        return list[index];

      }
    }

    public IWidget this[string key]
    {
      get
      {
        // Returns null for an unknown key rather than throwing.
        return table[key] as IWidget;
      }
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
      return list.GetEnumerator();
    }

    public IEnumerator<IWidget> GetEnumerator()
    {
      return list.GetEnumerator();
    }

    public List<IWidget> ToList()
    {
      return list.ToList();
    }

    public List<System.String> ToIdCollection()
    {
      
      var ids = new List<System.String>(list.Count);

      for (int i = 0; i < list.Count; i++)
      {
        ids.Add(list[i].DID);
      }

      return ids;

    }

    public void SortByTitle()
    {
      // Reorders only the list, so positional indexing and enumeration follow titles afterwards
      // while key lookups are unaffected; the comparison is the current culture's string
      // comparison.
      list.Sort(delegate(IWidget a, IWidget b) { return a.Title.CompareTo(b.Title); });
    }

    #endregion

    #region Operations

    public PanelType GetAxis(IWidget widget)
    {
      if (widget == null)
      {
        throw Prism.Runtime.Base.Exceptions.Exceptions.NullReference("widget");
      }

      // Widgets with no assigned axis, including widgets not held in this collection, report
      // PanelType.None.
      var axis = PanelType.None;

      if (axes != null && axes.ContainsKey(widget.DID))
      {
        axis = (PanelType)axes[widget.DID];
      }

      return axis;
    }

    public void AssignAxis(IWidget widget, PanelType axis)
    {
      if (widget == null)
      {
        throw Prism.Runtime.Base.Exceptions.Exceptions.NullReference("widget");
      }

      if (axes == null)
      {
        axes = new Hashtable();
      }

      // Keyed by DID, so another widget with the same DID shares this axis, and assigning again
      // overwrites it.
      axes[widget.DID] = axis;
    }

    public bool Contains(IWidget widget)
    {
      return ContainsKey(widget.DID);
    }

    public bool ContainsKey(System.String key)
    {

      return table.ContainsKey(key);

    }


    public void Add(IWidget widget)
    {

      // Duplicate DIDs are dropped silently: if widgets A and A2 share a DID, adding A and then A2
      // keeps A, and Count stays 1.
      if (table.ContainsKey(widget.DID))
      {
        return;
      }

      list.Add(widget);
      table.Add(widget.DID, widget);
    }

    public void Add(IWidget widget, PanelType axis)
    {
      Add(widget);
      // The axis is assigned even when the widget was a duplicate and not added, so it overwrites
      // the axis of the widget already held under that DID.
      AssignAxis(widget, axis);
    }

    public void Add(IWidget[] widgets)
    {
      if (widgets == null)
      {
        throw new System.NullReferenceException("Non null widgets");
      }

      for (int i = 0; i < widgets.Length; i++)
      {
        // Null entries are skipped.
        if (widgets[i] != null)
        {
          Add(widgets[i]);
        }

      }


    }

    public void Add(IEnumerable<IWidget> widgets)
    {
      if (widgets == null)
      {
        throw new System.NullReferenceException("Non null widgets");
      }

      foreach (var w in widgets)
      {
        Add(w);
      }

    }

    public void Add(WidgetCollection widgets)
    {
      //
      // Same as above but as a bulk operation;
      // 

      if (widgets == null)
      {
        // Unlike the array and enumerable overloads, a null collection is ignored rather than
        // throwing.
        return;
      }

      for (int i = 0; i < widgets.Count; i++)
      {
        if (widgets[i] != null)
        {
          Add(widgets[i]);
        }

      }


    }

    public void Remove(IWidget widget)
    {
      if (table.ContainsKey(widget.DID))
      {
        list.Remove(widget);
        table.Remove(widget.DID);
      }
    }

    public void Remove(System.String key)
    {

      if (table.ContainsKey(key))
      {
        // The stored instance is fetched first so that the matching list entry can be removed
        // along with the table entry.
        var w = table[key] as IWidget;
        list.Remove(w);
        table.Remove(key);
      }

    }

    public void RemoveAt(int index)
    {
      if (index < 0 || index >= Count)
      {
        throw new System.ArgumentOutOfRangeException("Illegal index");
      }

      // The widget is read before removal so that its DID is known for the table.
      var w = this[index];
      table.Remove(w.DID);
      list.RemoveAt(index);
    }

    public void Clear()
    {

      list.Clear();
      table.Clear();

    }

    #endregion
  }
}
