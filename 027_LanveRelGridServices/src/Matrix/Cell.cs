/*
 * Defines matrix cells and the table that holds them: a base class with style, cached image, text
 * position and generation; a cell one unit in size at an (x, y) position; a merged cell covering a
 * rectangle; and a Hashtable-based Cells collection that also tracks a first and a last cell. Both
 * concrete cells build a row-first key from their top-left corner and report their area through
 * GetRectangle. DimensionRange.GetRectangle reads that area through Cells.FirstCell and
 * Cells.LastCell to find how far a range of slicers extends.
 */
namespace LanveRel.GridServices.Matrix
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using LanveRel.InformationSourceManager.DataFormatting;

    /// <summary>
    /// Abstract Class for matrix cells
    /// </summary>
    public abstract class CellAbstract
    {

        #region Protected Fields

        /// <summary>
        /// Starts at -1, below the 0 that MatrixRangeBase starts its own generation at; the value
        /// is only stored here and is changed by callers through Generation.
        /// </summary>
        protected int generation = -1;

        protected Style style;

        /// <summary>
        /// Point.Empty, that is (0,0), until a caller sets DisplayedTextPosition.
        /// </summary>
        protected Point displayedTextPosition = Point.Empty;

        /// <summary>
        /// Held only as a reference: this class neither creates nor disposes the image, so whoever
        /// assigns it manages its lifetime.
        /// </summary>
        protected Image bufferedBitmap;

        #endregion

        #region Properties
                    
        public Point DisplayedTextPosition
        {
            get
            {
                return (this.displayedTextPosition);
            }
            set
            {
                this.displayedTextPosition = value;
            }
        }
                  
        public DataBoundStyle DataBoundStyle
        {
            get;
            set;
        }

        public Style Style
        {
            get
            {
                return (this.style);
            }
            set
            {
                this.style = value; 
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

        public System.Drawing.Image BufferedBitmap
        {
            get
            {
                return (this.bufferedBitmap);
            }
            set
            {
                this.bufferedBitmap = value;
            }
        }
        #endregion Properties

        #region Public methods

        /// <summary>
        /// The base returns an empty key; both concrete cells override it with a row-first key
        /// built from their top-left corner.
        /// </summary>
        virtual public string GenerateKey()
        {
            return  (String.Empty);
        }

        #endregion
    }

    /// <summary>
    /// Class for single sized cell in matrix interface
    /// </summary>
    public class SingleSizedCell : CellAbstract, IFormattedCell
    {
        /// <summary>
        /// x is the column and y the row position; GetRectangle makes this cell exactly one unit
        /// wide and one unit high.
        /// </summary>
        int x, y;
        LayoutDirection direction;

        public SingleSizedCell(LayoutDirection direction, int x, int y) : base() 
        {
            this.x = x;
            this.y = y;
            this.direction = direction;
        }

        /// <summary>
        /// The row comes first: a cell at x=3, y=5 yields "5_3".
        /// </summary>
        public override string GenerateKey()
        {
            return (this.y.ToString() + "_" + this.x.ToString());
        }

        public Rectangle GetRectangle()
        {
            return (new Rectangle(this.x, this.y, 1, 1));
        }

    }

    /// <summary>
    /// Represents merged cell in matrix layout
    /// </summary>
    public class MergedCell : CellAbstract, IFormattedCell
    {
        LayoutDirection direction;
        Rectangle rectangle;

        public MergedCell(LayoutDirection direction, Rectangle rectangle) : base()
        {
            this.rectangle = rectangle;
            this.direction = direction;
        }

        public Rectangle GetRectangle()
        {
            return (this.rectangle);
        }

        /// <summary>
        /// Uses the rectangle's top-left corner in the same row_column form as SingleSizedCell, so
        /// Rectangle(2,4,3,1) gives "4_2", the same key as a single cell at x=2, y=4.
        /// </summary>
        public override string GenerateKey()
        {
            return (this.rectangle.Y + "_" + this.rectangle.X.ToString());
        }
    }

    /// <summary>
    /// A Hashtable of cells keyed by int that also remembers the first cell added and the one added
    /// most recently; DimensionRange.GetRectangle reads FirstCell and LastCell to find the extent
    /// of a range.
    /// </summary>
    public class Cells : Hashtable, IEnumerable<KeyValuePair<object, IFormattedCell>>
    {
        IFormattedCell firstCell = null;
        IFormattedCell lastCell = null;
        
        public Cells() : base()
        {
        }

        static System.Drawing.Rectangle EmptyRangeSize = new System.Drawing.Rectangle(new System.Drawing.Point(-1,-1), new System.Drawing.Size(0,0));
        int generation = -1;

        /// <summary>
        /// Hides the base indexer. The getter returns null when the key is missing or when the
        /// stored value does not implement ICell; the setter stores any value without a check.
        /// </summary>
        public ICell this[object key]
        {
            get
            {
                return (base[key] as ICell);
            }
            set
            {
                base[key] = value; 
            }
        }

        /// <summary>
        /// Walks the non-generic Hashtable enumeration, so pairs arrive in hash order, and a value
        /// that is not an IFormattedCell shows up as a null Value.
        /// </summary>
        IEnumerator<KeyValuePair<object, IFormattedCell>> IEnumerable<KeyValuePair<object, IFormattedCell>>.GetEnumerator()
        {
            var result = from d in this.OfType<System.Collections.DictionaryEntry>()
                            select new KeyValuePair<object, IFormattedCell>(d.Key, d.Value as IFormattedCell);
            return result.GetEnumerator();
        }

        public IFormattedCell FirstCell
        {
            get 
            {
                // firstCell is null before any Add, after Clear, and after Remove(int) takes out
                // the first cell; it is then refilled from the first entry the Hashtable
                // enumerates, which follows hash order rather than insertion order.
                if(firstCell == null && Count > 0)
                {
                    IDictionaryEnumerator e = this.GetEnumerator();
                    if (e.MoveNext())
                        firstCell = e.Value as IFormattedCell;
                }
                return (firstCell); 
            }
        }

        public IFormattedCell LastCell
        {
            get { return (lastCell); }
        }

        /// <summary>
        /// The first Add after creation or Clear fixes the first cell, and every Add overwrites
        /// lastCell; a key already present makes Hashtable.Add throw ArgumentException.
        /// </summary>
        public void Add(int key, IFormattedCell cell)
        {
            if (firstCell == null)
                firstCell = cell;

            lastCell = cell;

            base.Add(key, cell);
        }

        /// <summary>
        /// The key must be a boxed int; any other type makes the cast throw InvalidCastException.
        /// </summary>
        public override void Remove(object key)
        {
            base.Remove((Int32)key);
        }

        /// <summary>
        /// Missing keys are ignored. If the removed cell is the cached first cell, firstCell is
        /// cleared so that the next FirstCell read picks a new one from the table.
        /// </summary>
        public void Remove(int key)
        {
            if (this.ContainsKey(key))
            {
                ICell cell = this[key];
                if (firstCell != null && firstCell.Equals(cell))
                    firstCell = null;
                base.Remove(key);
            }
        }

        /// <summary>
        /// Resets both cached cells, so the next Add becomes the new first cell.
        /// </summary>
        public override void Clear()
        {
            firstCell = null;
            lastCell = null;
            base.Clear();
        }
    }
}
