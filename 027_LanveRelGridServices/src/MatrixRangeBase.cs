/*
 * Provides the shared state of a matrix range: styles, selection and highlight flags, size values,
 * a key and a caption, plus child, header, footer and cell collections that are created when first
 * read. DimensionRange ties a range to a dimension and its panel and grows its own width or height
 * as levels are added. It keeps slicer ranges in a separate collection that is also created
 * lazily. It computes the area it covers from the first cell of its first slicer range and the
 * last cell of its last one. Selection state is linked: setting Selected clears SpannedSelection,
 * which in turn resets SelectionMode to Default.
 */
namespace LanveRel.GridServices
{
    using System;
    using LanveRel.GridServices.Matrix;
    using Prism.Libraries.QuestionComposition.Data;
    using LanveRel.InformationSourceManager.DataFormatting;

    /// <summary>
    /// Base class which reperesents interface for all matrixrange classes
    /// </summary>
    public class MatrixRangeBase : IMatrixRange
    {
        public const string EMPTY_MATRIXRANGE_CAPTION = "slicer";

        private DataBoundStyle _dataBoundStyle;

        #region Protected Fields

        /// <summary>
        /// Identifies the cell attached to this range (see Key); only the two- and three-argument
        /// constructors or the Key setter assign it.
        /// </summary>
        protected string key;   
        protected bool overlapped;       
             
        protected bool selected;     
        protected bool spannedSelection;  
        protected bool highlighted;
        protected string rangeValue;
        protected Style currentStyle;
        protected Style selectionStyle;
        protected Style highlightStyle;
        protected Style defaultStyle;
        protected LayoutDirection direction;
        /// <summary>
        /// children, headerRows, footerRows, footerRanges, cells, footerCalculations and
        /// headerCalculations stay null until their property is first read; the one exception is
        /// children, which the capacity constructor allocates up front.
        /// </summary>
        protected MatrixRangeCollection children;
        protected ReportRowCollection headerRows;
        protected ReportRowCollection footerRows;
        protected MatrixRangeCollection footerRanges;
        protected Cells cells;
        protected MatrixRangeCollection footerCalculations;
        protected MatrixRangeCollection headerCalculations;
        /// <summary>
        /// width and height start at 1, one unit in each direction, and DimensionRange.AddLevel
        /// adds to these starting values; size stays -1 until a caller assigns Size.
        /// </summary>
        protected int width = 1, height = 1, size = -1;
        /// <summary>
        /// Starts at 0; it is only stored here and changed through Generation.
        /// </summary>
        protected int generation = 0;
        protected RangeSelectionMode selectionMode;

        #endregion Protected Fields

        #region Constructors

        /// <summary>
        /// Every other constructor chains here, so a range always starts unselected and not
        /// overlapped; highlighted and spannedSelection keep their false defaults.
        /// </summary>
        public MatrixRangeBase()
        {
            selected = false;
            overlapped = false;
        }

        protected MatrixRangeBase(string value)
            : this()
        {
            rangeValue = value;
        }

        protected MatrixRangeBase(string value, string key )
            : this()
        {
            this.key = key ;
            rangeValue = value ;
        }

        /// <summary>
        /// Only this constructor sizes the children collection in advance; the other constructors
        /// leave it null until Children is read.
        /// </summary>
        protected MatrixRangeBase(string value, string key , int capacity) : this()
        {
            this.key = key;
            
            rangeValue = value ;
            children = new MatrixRangeCollection(capacity);
        }
        #endregion Constructors

        #region MatrixRange interface Properties

        /// <summary>
        /// Created on first read, so callers always get a collection and never null;
        /// HeaderCalculations, HeaderRows, FooterRows, FooterRanges, Children and Cells follow the
        /// same pattern.
        /// </summary>
        public MatrixRangeCollection FooterCalculations
        {
            get
            {
                if (footerCalculations == null)
                    footerCalculations = new MatrixRangeCollection();
                return (footerCalculations);
            }
        }

        public MatrixRangeCollection HeaderCalculations
        {
            get
            {
                if (headerCalculations == null)
                    headerCalculations = new MatrixRangeCollection();
                return (headerCalculations);
            }
        }

        /// <summary>
        /// Reads the field rather than HeaderRows, so asking does not allocate an empty collection;
        /// a collection that was never read and an empty one both give false.
        /// </summary>
        public bool ContainsHeader
        {
            get
            {
                if (headerRows == null)
                    return (false);
                return (headerRows.Count != 0);
            }
        }

        /// <summary>
        /// Follows the same rule as ContainsHeader, applied to the footer rows.
        /// </summary>
        public bool ContainsFooter
        {
            get
            {
                if (footerRows == null)
                    return (false);
                return (footerRows.Count != 0);
            }
        }
        
        public ReportRowCollection HeaderRows
        {
            get
            {
                if (headerRows == null)
                    headerRows = new ReportRowCollection();
                return (headerRows);
            }
         }

        public ReportRowCollection FooterRows
        {
            get
            {
                if (footerRows == null)
                    footerRows = new ReportRowCollection();
                return (footerRows);
            }
        }

        public MatrixRangeCollection FooterRanges
        {
            get
            {
                if (footerRanges == null)
                    footerRanges = new MatrixRangeCollection();
                return (footerRanges);
            }
        }

        public Style CurrentStyle
        {
            get
            {
                return (currentStyle);
            }
            set
            {
                currentStyle = value;
            }
        }

        public Style SelectionStyle
        {
            get
            {
                return (selectionStyle);
            }
            set
            {
                selectionStyle = value;
            }
        }

        public Style HighlightStyle
        {
            get
            {
                return (highlightStyle);
            }
            set
            {
                highlightStyle = value;
            }
        }

        public Style DefaultStyle
        {
            get
            {
                return (this.defaultStyle);
            }
            set
            {
                defaultStyle = value;
            }
        }

        public virtual bool IsTextWrapped { get; set;}

        /// <summary>
        /// Key for FormatterCachingTable
        /// </summary>
        public string DataFormetterKey { get; set; }

        /// <summary>
        /// Declared virtual, so a subclass override replaces this plainly stored value.
        /// </summary>
        public virtual DataBoundStyle DataBoundStyle 
        { 
            get
            {
                return (_dataBoundStyle);
            }
            set
            {
                _dataBoundStyle = value;
            }
        }

        /// <summary>
        /// Direction in which domain range is drawn
        /// </summary>
        public LayoutDirection Direction
        {
            get
            {
                return (this.direction);
            }
            set
            {
                this.direction = value;
            }
        }
        /// <summary>
        /// Tells if range is overlapped by members from another range
        /// </summary>
        public bool Overlapped
        {
            get
            {
                return (overlapped);
            }
            set
            {
                overlapped = value;
            }
        }

        /// <summary>
        /// Tells if range is under the cursor
        /// </summary>
        public virtual bool Highlighted
        {
            get
            {
                return (highlighted);
            }
            set
            {
                highlighted = value;
            }
        }

        /// <summary>
        /// Tells if range belongs to selection area
        /// </summary>
        public virtual bool Selected
        {
            get
            {
                return (selected);
            }
            // Any write to Selected, true or false, clears SpannedSelection and so also resets
            // SelectionMode to Default; set SpannedSelection and SelectionMode after Selected, or
            // their values are lost.
            set
            {
                selected = value;
                this.SpannedSelection = false;
            }
        }

        public virtual bool SpannedSelection
        {
            get
            {
                return (spannedSelection);
            }
            // Only a false value touches selectionMode, forcing it back to Default; setting true
            // keeps the current mode.
            set
            {
                spannedSelection = value;
                if(!spannedSelection)
                    this.selectionMode = RangeSelectionMode.Default;;
            }
        }

        /// <summary>
        /// Precalculated width for this range
        /// 
        /// can be represented in pixels or sieepes
        /// it depends on the interface Drawer or Matrix
        /// 
        /// WILL BE CALCULATED ONLY FOR A LEAF RANGE
        /// PARENT RANGE'S WIDTH(HEIGHT) WILL BE CALCULATED
        /// AS A SUM OF THE WIDTHS (HEIGHTS ) OF THIER CHILDREN
        /// 
        /// </summary>
        public virtual int Width
        {
            get
            {
                if(direction == LayoutDirection.vertical)
                    return (width);
                else
                    return (width);
            }
            // DimensionRange.AddLevel adds each level's width to the field directly when the range
            // is vertical, which bypasses this setter and any override of it.
            set
            {
                if(direction == LayoutDirection.vertical)
                    width = value;
                else
                    width = value;
            }
        }

        /// <summary>
        /// Precalculated height for this range
        /// 
        /// can be represented in pixels or sieepes
        /// it depends on the interface Drawer or Matrix
        /// 
        /// WILL BE CALCULATED ONLY FOR A LEAF RANGE
        /// PARENT RANGE'S WIDTH(HEIGHT) WILL BE CALCULATED
        /// AS A SUM OF THE WIDTHS (HEIGHTS ) OF THIER CHILDREN
        /// 
        /// </summary>
        public virtual int Height 
        {
            get
            {
                return (height);
            }
            // DimensionRange.AddLevel adds each level's height to this field when the range is
            // horizontal, so a later write here replaces the accumulated total.
            set
            {
                height = value;
            }
        }

        /// <summary>
        /// Key for a cell attached to the range
        /// such a way range is able to find attached cell
        /// </summary>
        public virtual string Key
        {
            get
            {
                return (key);
            }
            set
            {
                key = value;
            }
        }

        /// <summary>
        /// Unique value for range
        /// </summary>

        public virtual string Value
        {
            get
            {
                return (rangeValue);
            } 
            set
            {
                rangeValue = value;
            }
        }
        /// <summary>
        /// Children for the range
        /// </summary>
        public virtual MatrixRangeCollection Children
        {
            // children is allocated here on first read unless the capacity constructor already did
            // so; DimensionRange.UpdateChildrenSize reads the field directly and relies on it
            // already existing.
            get
            {
                if(children == null)
                    children = new MatrixRangeCollection();
                return (children);
            }
        }
        /// <summary>
        /// Drawed cells attached to this range
        /// </summary>
        public Cells Cells
        {
            // Created on first read; the cells held here supply FirstCell and LastCell to
            // DimensionRange.GetRectangle.
            get
            {
                if(cells == null)
                    cells = new Cells();
                return (cells);
            }
        }

        /// <summary>
        /// Summary size for this range
        /// SUMMARY SIZE IS A COMMON BETWEEN ALL CHILD RECORDS SIZE ON THE LOWEST LEVEL
        /// IN THE ONE DIRECTION WITH CURRENT FOR THE ROOT VALUE RANGE
        /// </summary>
        public int Size
        {
            get
            {
                return (size);
            }
            set
            {
                size = value;
            }
        }

        public RangeSelectionMode SelectionMode
        {
            get
            {
                return (selectionMode);
            }
            set
            {
                selectionMode = value;
            }
        }

        public int Generation
        { 
            get
            {
                return (this.generation);
            }
            set 
            {
                this.generation = value; 
            }
        }

        #endregion MatrixRange interface Properties

        #region MatrixRange interface methods
        
        /// <summary>
        /// Does nothing in the base class; only an override gives it behaviour.
        /// </summary>
        virtual public void AddNewEmptyCell(SlicerInsertMode insertMode)
        {
        }

        /// <summary>
        /// Does nothing here; DimensionRange.Dispose calls it first and then disposes its slicer
        /// ranges.
        /// </summary>
        virtual public void Dispose()
        {
            
        }
        #endregion MatrixRange interface  methods
    }

    /// <summary>
    /// A range bound to one dimension. Beside the inherited children, which hold the level ranges
    /// added through AddLevel, it keeps the dimension, its panel and a separate collection of
    /// slicer ranges.
    /// </summary>
    public class DimensionRange : MatrixRangeBase
    {
        #region Protected members and Properties

        protected IDimension dimension;
        
        protected MemberRange firstMemberRange;
        protected MemberRange lastMemberRange;

        protected SlicerRangeCollection slicerRangeChildren;
        
        protected PanelRange panelRange;

        protected DimensionRangeType dimensionType;

        protected bool multipleFieldsPerDimension;

        /// <summary>
        /// Holds the last result of GetRectangle; it starts empty and is overwritten on each call
        /// that finds slicer ranges.
        /// </summary>
        protected System.Drawing.Rectangle dimensionRect = System.Drawing.Rectangle.Empty;

        protected DimensionRangeStyle dRangeStyle;

        #endregion protected members ad properties
       
        #region Constructors

        /// <summary>
        /// The caption becomes the range value and UniqueName becomes its key. The dimension, its
        /// ParentDataSource, its ParentConnection and panelRange are all dereferenced, so none of
        /// them may be null.
        /// </summary>
        public DimensionRange(IDimension dimension, PanelRange panelRange)
            : base(dimension.Caption, dimension.UniqueName)
        {
            this.dimension = dimension;
            this.panelRange = panelRange;

            if (panelRange.Direction == LayoutDirection.horizontal)
            {
                multipleFieldsPerDimension = false;
            }

            if (dimension.ParentDataSource.ParentConnection.UalProviderName.Equals("MDX.MS"))
            {
                this.dimensionType = DimensionRangeType.Symetric;
            }
            else
            {
                this.dimensionType = DimensionRangeType.Asymetric;
            }

            this.dimensionType = DimensionRangeType.Asymetric;
        }

        /// <summary>
        /// Works like the first constructor, but the caller supplies the value and key instead of
        /// taking them from the dimension.
        /// </summary>
        public DimensionRange(string value, string key, IDimension dimension, PanelRange panelRange)
            : base(value , key)
        {
            this.dimension = dimension;
            this.panelRange = panelRange;

            if (panelRange.Direction == LayoutDirection.horizontal)
            {
                multipleFieldsPerDimension = false;
            }

            if (dimension.ParentDataSource.ParentConnection.UalProviderName.Equals("MDX.MS"))
            {
                this.dimensionType = DimensionRangeType.Symetric;
            }
            else
            {
                this.dimensionType = DimensionRangeType.Asymetric;
            }

            this.dimensionType = DimensionRangeType.Asymetric;
        }

        /// <summary>
        /// Builds a range without a panel: PanelRange returns null, and the direction stays at its
        /// default until it is set.
        /// </summary>
        public DimensionRange(IDimension dimension)
            : base(dimension.Caption, dimension.UniqueName)
        {
            this.dimension = dimension;

            if (dimension.ParentDataSource.ParentConnection.UalProviderName.Equals("MDX.MS"))
            {
                this.dimensionType = DimensionRangeType.Symetric;
            }
            else
            {
                this.dimensionType = DimensionRangeType.Asymetric;
            }

            this.dimensionType = DimensionRangeType.Asymetric;
        }

        #endregion Constructors

        #region Properties

        public IDimension Dimensionality
        {
            get
            {
                return dimension;
            }
        }

        public PanelRange PanelRange
        {
            get
            {
                return (panelRange);
            }
        }

        /// <summary>
        /// Created on first read. Dispose checks the field for null, while GetRectangle reads it
        /// without a check, so GetRectangle needs this property to have been read at least once.
        /// </summary>
        public SlicerRangeCollection SlicerRanges
        {
            get
            {
                if (slicerRangeChildren == null)
                    slicerRangeChildren = new SlicerRangeCollection();
                return (slicerRangeChildren);
            }
        }

        public DimensionRangeType Type
        {
            get
            {
                return (dimensionType);
            }
            set
            {
                dimensionType = value;
            }
        }

        public bool MultipleFieldsPerDimension
        {
            get
            {
                return (multipleFieldsPerDimension);
            }
            set
            {
                this.multipleFieldsPerDimension = value;
            }
        }


        public DimensionRangeStyle RangeStyle
        {
            get
            {
                return this.dRangeStyle;
            }
            set
            {
                this.dRangeStyle = value;
            }
        }
        #endregion Properties

        #region Public Methods

        /// <summary>
        /// Sets the cross extent of every child to the given size: each child's Width when the
        /// range is vertical, otherwise each child's Height. It reads the children field, so
        /// Children or AddLevel must have created it first; the range's own width and height are
        /// not changed.
        /// </summary>
        public void UpdateChildrenSize(int size)
        {
            if(direction == LayoutDirection.vertical)
            {
                for(int i = 0; i< children.Count; i++)
                {
                    children[i].Width = size;
                }
            }
            else
            {
                for(int i = 0; i< children.Count; i++)
                {
                    children[i].Height = size;
                }
            }
        }

        /// <summary>
        /// Returns a zero rectangle when there are no slicer ranges; otherwise the result spans
        /// from the first cell of the first slicer range to the last cell of the last one. Both of
        /// those slicer ranges must hold cells, because FirstCell and LastCell are used without
        /// null checks.
        /// </summary>
        public System.Drawing.Rectangle GetRectangle()
        {
            if(slicerRangeChildren.Count == 0)
                return new System.Drawing.Rectangle(0, 0, 0, 0);

            SlicerRange firstCell = this.slicerRangeChildren[0];
            SlicerRange lastCell = this.slicerRangeChildren[this.slicerRangeChildren.Count - 1];
            
             
            System.Drawing.Rectangle rect1 = firstCell.Cells.FirstCell.GetRectangle();
            System.Drawing.Rectangle rect2 = lastCell.Cells.LastCell.GetRectangle();

            // In vertical direction the left edge is the smaller X of the two cells and the top is
            // rect1.Y. Example: rect1 (2,0,1,1) and rect2 (4,3,1,1) give (2,0,3,4), width 4-2+1
            // and height 3-0+1; rect1 (5,0,1,1) and rect2 (3,2,1,1) take the else branch and give
            // (3,0,3,3).
            if (this.direction == LayoutDirection.vertical)
            {
                if (rect1.X < rect2.X)
                    dimensionRect = new System.Drawing.Rectangle(rect1.X, rect1.Y,
                        rect2.X - rect1.X + rect2.Width, rect2.Y - rect1.Y + rect2.Height);
                else
                    dimensionRect = new System.Drawing.Rectangle(rect2.X, rect1.Y,
                        rect1.X - rect2.X + rect1.Width, rect2.Y - rect1.Y + rect2.Height);
              
            }
            else
            {
                // In horizontal direction the comparison is on Y instead. Example: rect1 (0,1,1,1)
                // and rect2 (2,4,1,1) give (0,1,3,4); with rect1 (0,4,1,1) and rect2 (2,1,1,1) the
                // else branch also gives (0,1,3,4), taking the top from rect2.Y and the height as
                // 4-1+1.
                if (rect1.Y < rect2.Y)
                    dimensionRect = new System.Drawing.Rectangle(rect1.X, rect1.Y,
                        rect2.X - rect1.X + rect2.Width, rect2.Y - rect1.Y + rect2.Height);
                else
                    dimensionRect = new System.Drawing.Rectangle(rect1.X, rect2.Y,
                        rect2.X - rect1.X + rect2.Width, rect1.Y - rect2.Y + rect1.Height);
              
            }

            // When the first slicer range is a CustomSlicerRange, the rectangle of the first cell
            // alone replaces the computed span.
            if (firstCell is CustomSlicerRange)
            {
                dimensionRect = rect1;
            }

            return (dimensionRect);
        }

        /// <summary>
        /// Adds the level's width to this range's width when vertical, or its height to this
        /// range's height when horizontal, then appends the level to Children. The sums start from
        /// the base value of 1, so a vertical range given levels of width 2 and 3 ends with width
        /// 6.
        /// </summary>
        public void AddLevel(LevelRange levelRange)
        {
            if (direction == LayoutDirection.vertical)
                this.width += levelRange.Width;
            else
                this.height += levelRange.Height;

            this.Children.Add(levelRange);
        }

        /// <summary>
        /// Disposes the base first, then each slicer range in order, and then empties the
        /// collection; a range whose SlicerRanges was never read has nothing more to release.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            if (slicerRangeChildren == null)
                return;

            for (int i = 0; i < slicerRangeChildren.Count; i++)
            {
                slicerRangeChildren[i].Dispose();
            }
            slicerRangeChildren.Clear();
        }
        #endregion Public methods

    }
}
