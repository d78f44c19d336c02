using System;
using System.Drawing;
using LanveRel.Visualization.Canvas.GraphicElements;
using System.Drawing.Drawing2D;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Drawing;
using System.Windows.Forms;
using LanveRel.Visualization.Canvas.Common;
using TreeNode = LanveRel.Visualization.Canvas.GraphicElements.TreeNode;

namespace LanveRel.Visualization.Canvas.Common
{
    /// <summary>
    /// Graphics path
    /// </summary>
    public class GraphicsPathArgs : EventArgs
    {
        /// <summary>
        /// Graphics path
        /// </summary>
        protected GraphicsPath oPath;

        internal GraphicsPathArgs(GraphicsPath gp)
        {
            oPath = gp;
        }

        /// <summary>
        /// Graphics path
        /// </summary>
        public GraphicsPath Path
        {
            get { return oPath; }
        }
    }

    /// <summary>
    /// EIDChanged event argss
    /// </summary>
    public class EIDChangedEventArgs : EventArgs
    {
        /// <summary>
        /// New id
        /// </summary>
        protected string oNewEID;
        /// <summary>
        /// Prev (old) id
        /// </summary>
        protected string oPrevEID;

        internal EIDChangedEventArgs(string prevEID, string newEID)
        {
            oPrevEID = prevEID;
            oNewEID = newEID;
        }

        /// <summary>
        /// Prev id
        /// </summary>
        public string PreviousEID
        {
            get
            {
                return oPrevEID;
            }
        }

        /// <summary>
        /// New id
        /// </summary>
        public string NewEID
        {
            get { return oNewEID; }
        }
    }

    /// <summary>
    /// Alpha changed event args
    /// </summary>
    public class AlphaChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Alpha
        /// </summary>
        protected int oAlpha;

        internal AlphaChangedEventArgs(int alpha)
        {
            oAlpha = alpha;
        }

        /// <summary>
        /// Alpha
        /// </summary>
        public int Alpha
        {
            get { return oAlpha; }
        }
    }

    /// <summary>
    /// BackColor changed event args
    /// </summary>
    public class BackColorChangedEventArgs : EventArgs
    {
        /// <summary>
        /// BackColor
        /// </summary>
        protected Color oBackColor;

        internal BackColorChangedEventArgs(Color color)
        {
            oBackColor = color;
        }

        /// <summary>
        /// BackColor
        /// </summary>
        public Color BackColor
        {
            get
            {
                return oBackColor;
            }
        }
    }

    /// <summary>
    /// Size Changed event args
    /// </summary>
    public class SizeChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Ne wsize
        /// </summary>
        protected Size oSize;
        /// <summary>
        /// Prev size
        /// </summary>
        protected Size oPrevSize;

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="prevSize">Prev size</param>
        /// <param name="size">New size</param>
        public SizeChangedEventArgs(Size prevSize, Size size)
        {
            oPrevSize = prevSize;
            oSize = size;
        }

        /// <summary>
        /// Prev size
        /// </summary>
        public Size PreviousSize
        {
            get
            {
                return oPrevSize;
            }
        }

        /// <summary>
        /// New size
        /// </summary>
        public Size NewSize
        {
            get
            {
                return oSize;
            }
        }
    }

    /// <summary>
    /// ElementLocation changed event args
    /// </summary>
    public class LocationChangedEventArgs : EventArgs
    {
        /// <summary>
        /// New location
        /// </summary>
        protected Point oLocation;

        internal LocationChangedEventArgs(Point location)
        {
            oLocation = location;
        }

        /// <summary>
        /// New location
        /// </summary>
        public Point Location
        {
            get
            {
                return oLocation;
            }
        }
    }

    /// <summary>
    /// Visibility changed event args
    /// </summary>
    public class VisibilityChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Visibility
        /// </summary>
        protected bool oVisible;

        internal VisibilityChangedEventArgs(bool visible)
        {
            oVisible = visible;
        }

        /// <summary>
        /// Visibility
        /// </summary>
        public bool Visibility
        {
            get { return oVisible; }
        }
    }

    /// <summary>
    /// ControlBox drop event args
    /// </summary>
    public class ControlBoxDropEventArgs : EventArgs
    {
        /// <summary>
        /// Canvas
        /// </summary>
        protected Canvas _canvas;
        /// <summary>
        /// Drag Drop Data
        /// </summary>
        protected object _ddata;
        /// <summary>
        /// Location
        /// </summary>
        protected Point oLocation;

        internal ControlBoxDropEventArgs(Canvas canvas, object ddata, Point location)
        {
            _canvas = canvas;
            _ddata = ddata;
            oLocation = location;
        }

        /// <summary>
        /// Canvas
        /// </summary>
        public Canvas Canvas
        {
            get
            {
                return _canvas;
            }
        }

        /// <summary>
        /// Drag Drop Data
        /// </summary>
        public object Data
        {
            get
            {
                return _ddata;
            }
        }

        /// <summary>
        /// Location
        /// </summary>
        public System.Drawing.Point Location
        {
            get
            {
                return oLocation;
            }
        }
    }

    /// <summary>
    /// Element ordering event args
    /// </summary>
    public class ElementOrderingEventArgs : EventArgs
    {
        /// <summary>
        /// Element
        /// </summary>
        protected GraphicElementBase _element;
        /// <summary>
        /// PreviousIndex / New Index
        /// </summary>
        protected int _previousIndex;
        /// <summary>
        /// PreviousIndex / New Index
        /// </summary>
        protected int _newIndex;

        internal ElementOrderingEventArgs(int prevIndex, int newIndex, GraphicElementBase element)
        {
            _previousIndex = prevIndex;
            _newIndex = newIndex;
            _element = element;
        }

        /// <summary>
        /// Previous index
        /// </summary>
        public int PreviousIndex
        {
            get
            {
                return _previousIndex;
            }
        }

        /// <summary>
        /// New index
        /// </summary>
        public int NewIndex
        {
            get { return _newIndex; }
        }

        /// <summary>
        /// Element
        /// </summary>
        public GraphicElementBase Element
        {
            get
            {
                return _element;
            }
        }
    }

    /// <summary>
    /// Zoom factor changed event args
    /// </summary>
    public class ZoomFactorChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Zoom factor
        /// </summary>
        protected float oZoomFactor;

        internal ZoomFactorChangedEventArgs(float z)
        {
            oZoomFactor = z;
        }

        /// <summary>
        /// Zoom factor
        /// </summary>
        public float ZoomFactor
        {
            get { return oZoomFactor; }
        }
    }

    /// <summary>
    /// Rectangle event args
    /// </summary>
    public class RectangleEventArgs : EventArgs
    {
        /// <summary>
        /// Rectangle
        /// </summary>
        protected Rectangle oRec;

        /// <summary>
        /// Rectangle
        /// </summary>
        internal RectangleEventArgs(Rectangle r)
        {
            oRec = r;
        }

        /// <summary>
        /// Gets the rectangle.
        /// </summary>
        public Rectangle Rectangle
        {
            get
            {
                return oRec;
            }
        }
    }


    /// <summary>
    /// PageSizeChanged event args
    /// </summary>
    public class PageSizeChangedEventArgs : EventArgs
    {
        /// <summary>
        /// PageSize
        /// </summary>
        protected Size oSize;

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="s">Page size</param>
        internal PageSizeChangedEventArgs(Size s)
        {
            oSize = s;
        }

        /// <summary>
        /// Page size
        /// </summary>
        public Size Size
        {
            get
            {
                return oSize;
            }
        }
    }

    /// <summary>
    /// GraphicElements event args
    /// </summary>
    public class GraphicElementsEventArgs : EventArgs
    {
        private GraphicElementsCollection oObjects;

        internal GraphicElementsEventArgs(GraphicElementsCollection objects)
        {
            oObjects = objects;
        }

        /// <summary>
        /// GraphicElements
        /// </summary>
        public GraphicElementsCollection Elements
        {
            get
            {
                return oObjects;
            }
        }
    }

    /// <summary>
    /// EIDS event args
    /// </summary>
    public class EIDSEventArgs : EventArgs
    {
        private string[] oObjects;

        internal EIDSEventArgs(string[] objects)
        {
            oObjects = objects;
        }

        /// <summary>
        /// EIDS
        /// </summary>
        public string[] Elements
        {
            get
            {
                return oObjects;
            }
        }
    }

    /// <summary>
    /// EIDS event args
    /// </summary>
    public class CancelableEIDSEventArgs : CancelableEventArgs
    {
        private string[] oObjects;

        /// <summary>
        /// Not cancelled by default.
        /// </summary>
        internal CancelableEIDSEventArgs(string[] objects) : base(false)
        {
            oObjects = objects;
        }

        internal CancelableEIDSEventArgs(string[] objects,bool cancel) : base(cancel)
        {
            oObjects = objects;
        }

        /// <summary>
        /// EIDS
        /// </summary>
        public string[] Elements
        {
            get
            {
                return oObjects;
            }
        }
    }

    /// <summary>
    /// Selection changed event args
    /// </summary>
    public class SelectionChangedEventArgs : EventArgs
    {
        private GraphicElementsCollection oObjects;
        private SelectionChangedType oType;

        internal SelectionChangedEventArgs(SelectionChangedType type, GraphicElementsCollection objects)
        {
            oType = type;
            oObjects = objects;
        }

        /// <summary>
        /// Objects
        /// </summary>
        public GraphicElementsCollection Objects
        {
            get
            {
                return oObjects;
            }
        }

        /// <summary>
        /// Type
        /// </summary>
        public SelectionChangedType EventType
        {
            get
            {
                return oType;
            }
        }
    }

    /// <summary>
    /// Scale event args
    /// </summary>
    public class ScaleArgs : MouseEventArgs
    {
        private ScaleType oScaleType;

        /// <summary>
        /// Mouse data plus which scale handle is involved; delta is passed through unchanged.
        /// </summary>
        internal ScaleArgs(MouseButtons buttons, int clicks, int x, int y, int delta, ScaleType scaleType)
            : base(buttons, clicks, x, y, delta)
        {
            oScaleType = scaleType;
        }

        /// <summary>
        /// Scale type
        /// </summary>
        public ScaleType ScaleBoxType
        {
            get
            {
                return oScaleType;
            }
        }
    }

    /// <summary>
    /// Axis length changed event args
    /// </summary>
    public class AxisElementChangedArgs : EventArgs
    {
        /// <summary>
        /// Old length
        /// </summary>
        protected int oOldSize;
        /// <summary>
        /// New length
        /// </summary>
        protected int oNewSize;

        /// <summary>
        /// Arguments are given old size first, then new size.
        /// </summary>
        internal AxisElementChangedArgs(int oldSize, int newSize)
        {
            oNewSize = newSize;
            oOldSize = oldSize;
        }

        /// <summary>
        /// Old length
        /// </summary>
        public int OldSize
        {
            get { return oOldSize; }
        }

        /// <summary>
        /// New length
        /// </summary>
        public int NewSize
        {
            get { return oNewSize; }
        }
    }

    /// <summary>
    /// Scrollbar status changed event args
    /// </summary>
    public class ScrollbarStatusChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Scrollbarype
        /// </summary>
        protected ScrollBarType oType;
        /// <summary>
        /// Changetype
        /// </summary>
        protected ScrollBarChangeType oChange;

        /// <summary>
        /// ScrollBarStatusChangedEventArgs ctor.
        /// </summary>
        /// <param name="type">Type</param>
        /// <param name="change"></param>
        public ScrollbarStatusChangedEventArgs(ScrollBarType type, ScrollBarChangeType change)
        {
            oType = type;
            oChange = change;
        }

        /// <summary>
        /// Scrollbar type
        /// </summary>
        public ScrollBarType Type
        {
            get { return oType; }
        }

        /// <summary>
        /// ChangeType
        /// </summary>
        public ScrollBarChangeType ChangeType
        {
            get { return oChange; }
        }
    }

    /// <summary>
    /// Element event args
    /// </summary>
    public class ElementEventArgs : EventArgs
    {
        /// <summary>
        /// GraphicElements
        /// </summary>
        protected GraphicElementBase oElement;

        internal ElementEventArgs(GraphicElementBase element)
        {
            oElement = element;
        }

        /// <summary>
        /// GraphicElements
        /// </summary>
        public GraphicElementBase Element
        {
            get { return oElement; }
        }
    }

    /// <summary>
    /// Element mouse event args
    /// </summary>
    public class MouseElementEventArgs : MouseEventArgs
    {
        /// <summary>
        /// GraphicElements
        /// </summary>
        protected GraphicElementBase oElement;

        /// <summary>
        /// Mouse coordinates are passed unchanged to MouseEventArgs together with the element.
        /// </summary>
        internal MouseElementEventArgs(GraphicElementBase element, MouseButtons buttons, int clicks, int x, int y, int delta)
            : base(buttons, clicks, x, y, delta)
        {
            oElement = element;
        }

        /// <summary>
        /// GraphicElements
        /// </summary>
        public GraphicElementBase Element
        {
            get { return oElement; }
        }
    }

    /// <summary>
    /// Scroll has changed event args
    /// </summary>
    public class ScrollChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Scrollbar visible
        /// </summary>
        protected ScrollBarType oSbar;
        /// <summary>
        /// Scrollbar
        /// </summary>
        protected Point oPosition;
        /// <summary>
        /// Silent
        /// </summary>
        private bool _silent;

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="pos">Scroll position</param>
        /// <param name="type">ScrollBarType</param>
        public ScrollChangedEventArgs(Point pos, ScrollBarType type, bool silent)
        {
            // Silent is only carried here; its meaning is decided by whoever raises or handles the
            // event.
            _silent = silent;
            oPosition = pos;
            oSbar = type;
        }

        /// <summary>
        /// Silent
        /// </summary>
        public bool Silent
        {
            get
            {
                return _silent;
            }
        }

        /// <summary>
        /// Scrollbar
        /// </summary>
        public ScrollBarType ScrollBarType
        {
            get
            {
                return oSbar;
            }
        }

        /// <summary>
        /// Scroll position
        /// </summary>
        public Point Position
        {
            get
            {
                return oPosition;
            }
        }
    }

    /// <summary>
    /// AutoScrollEventArgs class
    /// </summary>
    public class AutoScrollEventArgs : EventArgs
    {
        /// <summary>
        /// type
        /// </summary>
        protected Directions oType;

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="type">Scrolling direction.</param>
        internal AutoScrollEventArgs(Directions type)
        {
            // Directions may combine several flags, because the auto-scroll tick ORs together
            // every edge that scrolled.
            oType = type;
        }

        /// <summary>
        /// ScrollType
        /// </summary>
        public Directions ScrollType
        {
            get
            {
                return oType;
            }
        }
    }

    /// <summary>
    /// Node event args
    /// </summary>
    public class TreeNodeEventArgs : EventArgs
    {
        /// <summary>
        /// Node
        /// </summary>
        protected TreeNode oNode;

        internal TreeNodeEventArgs(TreeNode node)
        {
            oNode = node;
        }

        /// <summary>
        /// Node
        /// </summary>
        public TreeNode TreeNode
        {
            get { return oNode; }
        }
    }

    /// <summary>
    /// TreeCheckChanged event args
    /// </summary>
    public class TreeCheckChangedArgs : EventArgs
    {
        private TreeNode oNode;
        private SelectionChangedType oType;

        /// <summary>
        /// Uses the same change kinds as element selection events.
        /// </summary>
        internal TreeCheckChangedArgs(SelectionChangedType type, TreeNode node)
        {
            oType = type;
            oNode = node;
        }

        /// <summary>
        /// Checked node
        /// </summary>
        public TreeNode Node
        {
            get
            {
                return oNode;
            }
        }

        /// <summary>
        /// Type
        /// </summary>
        public SelectionChangedType EventType
        {
            get
            {
                return oType;
            }
        }
    }

    /// <summary>
    /// TreeSelectionChanged event args
    /// </summary>
    public class TreeSelectionChangedArgs : EventArgs
    {
        private SelectedNodesCollection oNodes;
        private SelectionChangedType oType;

        /// <summary>
        /// The nodes collection is passed by reference, so handlers see the live collection.
        /// </summary>
        internal TreeSelectionChangedArgs(SelectionChangedType type, SelectedNodesCollection nodes)
        {
            oType = type;
            oNodes = nodes;
        }

        /// <summary>
        /// TreeNodes
        /// </summary>
        public SelectedNodesCollection Nodes
        {
            get
            {
                return oNodes;
            }
        }

        /// <summary>
        /// Type
        /// </summary>
        public SelectionChangedType EventType
        {
            get
            {
                return oType;
            }
        }
    }
}
