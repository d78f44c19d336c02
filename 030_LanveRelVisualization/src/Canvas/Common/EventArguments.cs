using System;
using System.Windows.Forms;
using LanveRel.Visualization.Canvas.GraphicElements;
using Prism.Runtime.Common;


namespace LanveRel.Visualization.Canvas.Common
{
  /// <summary>
  /// Event Arguments
  /// </summary>
  public class TextualListItemEventArgs : EventArgs
  {
    /// <summary>
    /// Holds the reference passed in, so handlers see the live list item and not a copy.
    /// </summary>
    protected TextualListItem oItem;

    internal TextualListItemEventArgs( TextualListItem item )
    {
      oItem = item;
    }

    public TextualListItem Item
    {
      get
      {
        return oItem;
      }
    }
  }

  /// <summary>
  /// Event Arguments for Multiple Items
  /// </summary>
  public class TextualListItemsEventArgs : EventArgs
  {

    /// <summary>
    /// Stores the caller's collection by reference; changes made to it after the event is raised
    /// show through Items.
    /// </summary>
    protected SelectedItemsCollection oItems;
    /// <summary>
    /// Last index of the items selected. 
    /// </summary>
    protected int oIndex = -1;

    /// <summary>
    /// Leaves the index at -1, which tells handlers that no last-selected position was supplied.
    /// </summary>
    internal TextualListItemsEventArgs( SelectedItemsCollection items )
    {
      oItems = items;
    }

    internal TextualListItemsEventArgs( SelectedItemsCollection items, int index )
    {
      oItems = items;
      oIndex = index;
    }

    /// <summary>
    /// Gets the index of the last element selected
    /// </summary>
    public int Index
    {
      get
      {
        return oIndex;
      }
    }

    /// <summary>
    /// Gets the collection of selected items
    /// </summary>
    public SelectedItemsCollection Items
    {
      get
      {
        return oItems;
      }
    }
  }

  /// <summary>
  /// Lets a handler stop a multi-item list operation by setting Cancel to true before the raiser
  /// acts on it.
  /// </summary>
  public class TextualListItemsCancelableArgs : TextualListItemsEventArgs
  {
    private bool oCancel;

    internal TextualListItemsCancelableArgs( SelectedItemsCollection items )
      : base( items )
    {
      // Every instance starts out not cancelled, so an event with no handler proceeds.
      oCancel = false;
    }

    internal TextualListItemsCancelableArgs( SelectedItemsCollection items, int index )
      : base( items, index )
    {
      oCancel = false;
    }

    /// <summary>
    /// Gets or sets the cancel value./>
    /// whether the event must be aborted or not.
    /// 
    /// </summary>
    public bool Cancel
    {
      get
      {
        return oCancel;
      }
      set
      {
        oCancel = value;
      }
    }
  }

  /// <summary>
  /// Event arguments for <see cref="SIComboContainerElement.SelectionChanged">
  /// SIComboContainerElement.SelectionChanged</see> event.
  /// </summary>
  public class SIComboSelectionChangedEventArgs : EventArgs
  {

    protected  GraphicElements.ComboContainer.SIComboContainerItem[] oItems;
    protected  bool oCloseDropDown = false;

    /// <exception cref="NullReferenceException">Items is null</exception>
    public SIComboSelectionChangedEventArgs( GraphicElements.ComboContainer.SIComboContainerItem[] items )
    {
      // A null array is refused here with NullReferenceException rather than
      // ArgumentNullException, so callers catching argument errors will not see it.
      if ( items == null )
        throw new NullReferenceException() ;

      oItems = items;
    }

    internal SIComboSelectionChangedEventArgs( SelectedItemsCollection items )
    {
      if ( items == null )
        throw new NullReferenceException() ;

      // Copies the items into a new array so the event keeps its own snapshot, whatever happens to
      // the selection collection later.
      oItems = new GraphicElements.ComboContainer.SIComboContainerItem[items.Count];
      for ( int i = 0;i < items.Count;i++ )
      {
        // Every selected item must be a combo container item, otherwise this cast throws
        // InvalidCastException while the event is being built.
        oItems[i] = ( GraphicElements.ComboContainer.SIComboContainerItem )items[i];
      }
    }

    /// <summary>
    /// Chains to the copying constructor first, so the null check and the copy happen before the
    /// close flag is set.
    /// </summary>
    internal SIComboSelectionChangedEventArgs( SelectedItemsCollection items, bool closeDDE )
      : this( items )
    {
      oCloseDropDown = closeDDE;
    }

    public SIComboSelectionChangedEventArgs( GraphicElements.ComboContainer.SIComboContainerItem[] items
      ,  bool closeDDE )
      : this( items )
    {
      oCloseDropDown = closeDDE;
    }

    /// <summary>
    /// Tells the receiver whether the drop-down element should close once the selection change is
    /// handled.
    /// </summary>
    public bool CloseDDElement
    {
      get
      {
        return oCloseDropDown;
      }
    }

    /// <summary>
    /// Gets the <see cref="GraphicElements.ComboContainer.SIComboContainerItem"/>
    /// </summary>
    public  GraphicElements.ComboContainer.SIComboContainerItem[] Items
    {
      get
      {
        return oItems;
      }
    }
  }

  /// <summary>
  /// Event arguments for graphic element
  /// </summary>
  public class GraphicComboElementArgs : EventArgs
  {
    protected LanveRel.Visualization.Canvas.Interfaces.IGraphicalComboElement oItem;

    internal GraphicComboElementArgs( LanveRel.Visualization.Canvas.Interfaces.IGraphicalComboElement item )
    {
      oItem = item;
    }

    /// <summary>
    /// Gets the item
    /// </summary>
    public LanveRel.Visualization.Canvas.Interfaces.IGraphicalComboElement Item
    {
      get
      {
        return oItem;
      }
    }
  }

  /// <summary>
  /// Raised before a combo selection is committed, and handlers may cancel it or replace the text,
  /// image, tag or type.
  /// </summary>
  public class SIComboBeforeSelectArgs : CancelableEventArgs
  {
    protected object oTag;
    protected string oText;
    protected System.Drawing.Image oImage;
    protected int oType;
    /// <summary>
    /// Becomes true on any property set, even when the new value equals the old one, so Changed
    /// means "written to", not "different".
    /// </summary>
    protected bool _changed = false;

    internal SIComboBeforeSelectArgs( string text, System.Drawing.Image image, object tag, int type, bool cancel )
      : base( cancel )
    {
      oText = text;
      oImage = image;
      oTag = tag;
      oType = type;
    }

    internal SIComboBeforeSelectArgs( string text, System.Drawing.Image image, object tag, int type )
      : this( text, image, tag, type, false )
    {

    }

    public int Type
    {
      get
      {
        return oType;
      }
      set
      {
        oType = value;
        _changed = true;
      }
    }

    /// <summary>
    /// Gets or sets the tag
    /// </summary>
    public object Tag
    {
      get
      {
        return oTag;
      }
      set
      {
        oTag = value;
        _changed = true;
      }
    }

    /// <summary>
    /// Gets or sets the thumb text
    /// </summary>
    public string Text
    {
      get
      {
        return oText;
      }
      set
      {
        oText = value;
        _changed = true;
      }
    }

    /// <summary>
    /// Gets or sets the image
    /// </summary>
    public System.Drawing.Image Image
    {
      get
      {
        return oImage;
      }
      set
      {
        oImage = value;
        _changed = true;
      }
    }

    /// <summary>
    /// Lets the raiser skip reading back the values when no handler touched them.
    /// </summary>
    public bool Changed
    {
      get
      {
        return _changed;
      }
    }
  }

  /// <summary>
  /// Event arguments for <see cref="SIComboContainerElement.BeforeDropDown"/>
  /// event.
  /// </summary>
  public class SIComboBeforeDropDownArgs : CancelableEventArgs
  {
    protected System.Drawing.Point oPoint;
    protected System.Drawing.Point oMousePosition;

    /// <summary>
    /// Location and mouse position can both be rewritten by a handler to move where the drop-down
    /// appears.
    /// </summary>
    internal SIComboBeforeDropDownArgs( System.Drawing.Point point, System.Drawing.Point mousePos, bool cancel )
      : base( cancel )
    {
      oPoint = point;
      oMousePosition = mousePos;
    }

    internal SIComboBeforeDropDownArgs( System.Drawing.Point point, System.Drawing.Point mousePos )
      : this( point, mousePos, false )
    { }

    /// <summary>
    /// Gets or sets the dropdown elements display location.
    /// </summary>
    public System.Drawing.Point Point
    {
      get
      {
        return oPoint;
      }
      set
      {
        oPoint = value;
      }
    }

    /// <summary>
    /// Gets or sets the displayed dropdown elements mouse position
    /// </summary>
    public System.Drawing.Point MousePosition
    {
      get
      {
        return oMousePosition;
      }
      set
      {
        oMousePosition = value;
      }
    }
  }

  public class EdgeEventArgs : EventArgs
  {
    protected Edges.Edge oEdge;

    public EdgeEventArgs( Edges.Edge edge )
    {
      oEdge = edge;
    }

    public Edges.Edge Edge
    {
      get
      {
        return oEdge;
      }
    }
  }

  /// <summary>
  /// Event arguments for "several edges" changed events
  /// </summary>
  public class EdgesEventArgs : EventArgs
  {
    /// <summary>
    /// The array is stored as given with no null check, so Edges may be null.
    /// </summary>
    protected Edges.Edge[] oEdges;

    public EdgesEventArgs( Edges.Edge[] edges )
    {
      oEdges = edges;
    }

    public Edges.Edge[] Edges
    {
      get
      {
        return oEdges;
      }
    }
  }
}
