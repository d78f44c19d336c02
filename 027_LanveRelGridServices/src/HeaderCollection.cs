using System;
using System.Collections;
using System.Drawing;
using LanveRel.GridServices.Appearance;

namespace LanveRel.GridServices
{

    /// <summary>
    /// Represents header
    /// </summary>	
    public class Header
    {
        #region Constants

        /// <summary>
        /// Static and writable, so changing it alters the defaults for every header created
        /// afterwards and for every Restart.
        /// </summary>
        public static int HEADER_DEFAULT_WIDTH = 120;
        public static int HEADER_DEFAULT_HEIGHT = 36;

        #endregion Constants
        
        #region private member fields

        HeaderType headerType;
        
        int size = HEADER_DEFAULT_WIDTH;
        bool autoSize = true;

        int index;
        IMatrixRange maxRange;
        
        bool displayDataBar = false;
        /// <summary>
        /// Starts inverted, min at float.MaxValue and max at float.MinValue, so the first value
        /// compared replaces both.
        /// </summary>
        double maximumValue = float.MinValue;
        double minimumValue = float.MaxValue;
        //number format for the current range within a header
        IRangeFormat currentSpanValueFormat;

        // only for raw measures 
        MemberRange[] rangeTuple; 
        string rangeTupleUniqueKey = string.Empty;

        bool hasFields; 
        bool hasVerticalGlobalHeight;

        #endregion private member fields

        #region constructor

        /// <summary>
        /// Initializes a new header sieeded by the pixel size
        /// </summary>
        public Header(int size, HeaderType type, int index)
        {
            this.size = size;
            this.headerType = type;
            this.index = index;
        }

        /// <summary>
        /// Initializes a new instsance of header sieeded by the field member object
        /// </summary>
        public Header(HeaderType type, int index)
        {
            this.headerType = type;
            if (type == HeaderType.Row)
                size = HEADER_DEFAULT_HEIGHT;
            else
                size = HEADER_DEFAULT_WIDTH;
            this.index = index;
            this.maxRange = null;
        }

        #endregion constructor

        #region public methods

        /// <summary>
        /// Restart the header by 
        ///  1. Sets the header size to the default value for this interface
        ///  2. Sets the maxRange to null, restarting the context of the calculation
        /// </summary>
        public void Restart()
        {
            if (this.headerType == HeaderType.Row)
                size = HEADER_DEFAULT_HEIGHT;
            else
            {
                size = HEADER_DEFAULT_WIDTH;
                autoSize = true;
            }
            this.MaxRange = null;
        }

        #endregion public methods
        #region public properties
        
        /// <summary>
        /// Size of the header in units which depend on graphical interface
        /// in Matrix its number of sleeps, in Drawer its number of pixels
        /// </summary>
        public int Size 
        { 
            get { return size; } 
            set { size = value; }
        }

        /// <summary>
        /// The index of the header in the collection
        /// </summary>
        public int Index
        {
            get { return (index);}
        }

        /// <summary>
        /// Range which currently influences the header
        /// </summary>
        public IMatrixRange MaxRange
        { 
            get 
            {
                return maxRange;
            }
            set
            {
                maxRange = value;
            }
        }

        /// <summary>
        /// Describes if header is draw automatically
        /// in the case if header AutoSize property is true,
        /// header is calculated in AUTO mode and no user CustomSize is assumed.
        /// otherwise user custom setting has more proity than autmatic header recalc.
        /// </summary>
        public bool AutoSize
        {
            get
            {
                return (autoSize);
            }
            set
            {
                autoSize = value;
            }
        }

        public double MaximumValue
        {
            set
            {
                maximumValue = value;
            }
            get
            {
                return (maximumValue);
            }
        }

        public double MinimumValue
        {
            set
            {
                minimumValue = value;
            }
            get
            {
                return (minimumValue);
            }
        }

        /// <summary>
        /// Describes if DataBar is assigned to the header
        /// This value is different for each AggregateCalculation settings
        /// </summary>
        public bool DisplayDataBar
        {
            set
            {
                displayDataBar = value;
            }
            get
            {
                return (displayDataBar);
            }
        }

        public IRangeFormat CurrentSpanValueFormat
        {
            set
            {
                currentSpanValueFormat = value;
            }
            get
            {
                return (currentSpanValueFormat);
            }
        }

        // only for raw measures 
        public MemberRange[] RangeTuple
        { 
            get
            {
                return this.rangeTuple;
            }
            // Assigning null throws here while reading Length. The key is the member keys joined
            // with no separator, so different tuples can produce the same key.
            set
            {
                this.rangeTuple = value;
                //generate unique tupple key
                System.Text.StringBuilder sbUniqueKey = new System.Text.StringBuilder();
                for (int i = 0; i < rangeTuple.Length; i++)
                {
                    sbUniqueKey.Append(rangeTuple[i].Key);
                }
                this.rangeTupleUniqueKey = sbUniqueKey.ToString();
            }
        }

        public string RangeTupleUniqueName 
        { 
            get
            {
                if(rangeTuple == null || rangeTuple.Length == 0)
                     return string.Empty;
                
                // Rebuilds the cached key if it is empty, for example when every member key is
                // empty.
                if(rangeTupleUniqueKey == string.Empty)
                {
                    System.Text.StringBuilder sbUniqueKey = new System.Text.StringBuilder();
                    for (int i = 0; i < rangeTuple.Length; i++)
                    {
                        sbUniqueKey.Append(rangeTuple[i].Key);
                    }
                    this.rangeTupleUniqueKey = sbUniqueKey.ToString();
                }

                return rangeTupleUniqueKey;
            }
        }

        public bool HasVerticalGlobalHeight
        {
            get { return hasVerticalGlobalHeight; }
            set { hasVerticalGlobalHeight = value; }
        }

        public bool HasFields
        {
            get { return hasFields; }
            set { hasFields = value; }
        }
        #endregion public properties
    } 

    /// <summary>
    /// Collection of MemberGroupHaders uses to hold keep layout for top and left border of the interface 
    /// </summary>
    public class HeaderCollection
    {	
        #region private members
		
        protected ArrayList list;
        protected Hashtable table;
        #endregion private members
		
        #region constructor
		
        public HeaderCollection()
        {
            list = new ArrayList();
        }
		
        public HeaderCollection(int size)
        {
            list = new ArrayList(size);
        }
		
        #endregion constructor
		
        #region public properties

        /// <summary>
        /// Accessor by the index
        /// </summary>
        public Header this[int index]
        {
            // Reading past the end returns null instead of throwing, but a negative index still
            // throws. The setter never grows the list.
            get 
            {
                if (list.Count <= index)
                    return (null);
                return ( list[index] as Header); 
            }
            set { list[index] = value; }
        }

        /// <summary>
        /// Actual size of the collection
        /// </summary>
        public int Count
        { 
            get { return (list.Count); }
        }

        #endregion public properties
        #region public methods

        /// <summary>
        /// Restart the state of the headers in the collection by sending Restart command to every single header
        /// </summary>
        public void Restart()
        {
            for (int i = 0; i < list.Count; i++)
            {
                (list[i] as Header).Restart();
            }
        }

        /// <summary>
        /// Loops over the headers but changes no state.
        /// </summary>
        public void SetVisibleState(bool flag)
        {
            for (int i = 0; i < list.Count; i++)
            {
                Header header = list[i] as Header;
            }
        }

        #endregion public methods
  
		#region collection methods

        public void Add(Header header)
        {
            list.Add(header);
        }

        public void Remove(Header header)
        {
            list.Remove(header);
        }

        public void Clear()
        {
            list.Clear();
        }

        /// <summary>
        /// Removes by value, so if the same header object appears earlier in the list, that earlier
        /// copy is the one removed.
        /// </summary>
        public void Remove(int index)
        {
            Header h = list[index] as Header;
            list.Remove(h);
        }

        public bool Contains(int index)
        {
            return (((list.Count > index) && ( index >= 0)));
        }

        #endregion collection methods

        #region Clone

        /// <summary>
        /// Shallow copy: the new collection shares the same Header objects.
        /// </summary>
        public object Clone()
        {
            HeaderCollection gh = new HeaderCollection(this.Count);
            for (int i = 0; i < this.Count; i++)
            {
                gh.Add(this[i]);
            }
            return (gh);
        }

        #endregion
        /// <summary>
        /// After Dispose the list is null and any further call throws NullReferenceException.
        /// </summary>
        public void Dispose()
        {
            list.Clear();
            list = null;
        }
    }
}
