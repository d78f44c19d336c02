using System;
using System.Xml;
using System.Collections;
using Prism.Runtime.Common.Collections;
using CollectionBase = Prism.Runtime.Common.Collections.CollectionBase;
 
namespace Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.QueryRowReaders.ADOMDNet
{
	/// <summary>
	/// Implementation of IQueryRowReaderIterator over an XmlReader holding a query result.
	/// </summary>
	internal class XmlReaderIterator : IQueryRowReaderIterator
	{
		private const string NODE_AXES = "Axes";
		private const string NODE_CELLDATA = "CellData";
		private XmlReader reader;
		private XmlReaderAxisCollection axes;
		private XmlReaderCellCollection cells;

		/// <summary>
		/// Current indices on the Axes matrix.
		/// Element 0 -> Index on rows axis.
		/// Element 1 -> Index on columns axis.
		/// </summary>
		int[] indices;
		
		/// <summary>
		/// MemberNames for the current iteration.
		/// </summary>
		string[] memberNames;
		
		/// <summary>
		/// MemberUniqueNames for the current iteration.
		/// </summary>
		string[] memberUniqueNames;
		
		/// <summary>
		/// MemberCaptions for the current iteration.
		/// </summary>
		string[] memberCaptions;

		/// <summary>
		/// LevelUniqueName for the current iteration.
		/// </summary>
		string[] levelUniqueNames;

		/// <summary>
		/// MemberHasChildren for the current iteration.
		/// </summary>
		bool[] memberHasChildrens;

		/// <summary>
		/// Cell value for current iteration.
		/// </summary>
		object cellValue;

		/// <summary>
		/// When true, two visible axes are loaded and the iteration is two-dimensional; otherwise
		/// only the first axis is loaded. Any extra Axis nodes are skipped.
		/// </summary>
		bool multipleVisibleAxes;

		/// <summary>
		/// Moves the reader forward until the Axes node is reached.
		/// </summary>
		private void MoveToContent()
		{
			// Stops at the Axes node or at the end of the document; ReadStartElement then throws
			// if Axes was never found.
			while( reader.EOF == false && reader.Name != NODE_AXES ) {
				reader.Read();
			}
		}
		
		/// <summary>
		/// Fills the axis' collection recurring in the xml document
		/// </summary>
		private void FillAxisCollection()
		{
			reader.ReadStartElement(NODE_AXES);

			// Loops until the closing Axes tag. Once the expected number of axes is loaded, Skip
			// consumes every remaining sibling Axis, so LoadFrom is not called again.
			while( reader.Name != NODE_AXES || reader.NodeType != XmlNodeType.EndElement)
			{
				XmlReaderAxis axis = XmlReaderAxis.LoadFrom(reader);
				axes.Add(axis);

				// Once the expected visible axes are loaded, the remaining Axis nodes are skipped.
				if( ( multipleVisibleAxes && this.axes.Count == 2 ) ||
					( !multipleVisibleAxes && this.axes.Count == 1 ) )
				{
					while( XmlReaderAxis.Skip( reader ) == true ) {}
				}
			}
			reader.ReadEndElement();
		}

		/// <summary>
		/// Fills the cells collection recurring in the xml document
		/// </summary>
		private void FillCellCollection()
		{
			// damn empty nodes.
			if( reader.IsEmptyElement == true ) {
				reader.Read();
				cells.AddEmptyCellsToReachSize(axes.Count==1?axes[0].Tuples.Count:axes[0].Tuples.Count*axes[1].Tuples.Count);
				return;
			}

			reader.ReadStartElement(NODE_CELLDATA);

			while( reader.Name != NODE_CELLDATA || reader.NodeType != XmlNodeType.EndElement)
			{
				XmlReaderCell cell = XmlReaderCell.LoadFrom(reader);
				cells.Add(cell);
			}

			// Cells may be sent sparsely by ordinal. The logical size is raised to the full grid,
			// for example 4 by 3 tuples gives 12, so missing ordinals read as empty cells.
			cells.AddEmptyCellsToReachSize(axes.Count==1?axes[0].Tuples.Count:axes[0].Tuples.Count*axes[1].Tuples.Count);
			reader.ReadEndElement();
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public XmlReaderIterator(bool multipleVisibleAxes )
		{
			this.multipleVisibleAxes = multipleVisibleAxes;

			this.axes = new XmlReaderAxisCollection();
			this.cells = new XmlReaderCellCollection();
		}

		/// <summary>
		/// Initializes the iterator from the given reader.
		/// </summary>
		/// <param name="reader">The XmlReader associated with the query result.</param>
		public void Initialize( XmlReader reader )
		{
			this.reader = reader;
			// The order matters: the axes come before CellData in the stream, and the cell grid
			// size depends on the axis tuple counts.
			MoveToContent();
			FillAxisCollection();
			FillCellCollection();

			// The buffers are sized as in the cellset case, using the first tuple of each loaded
			// axis.
			int totalMembers = 0;
			if ( axes.Count == 1 )
			{
				if ( axes[0].Tuples.Count > 0 )
					totalMembers = axes[0].Tuples[0].Members.Count;
			}
			else
			if ( axes.Count == 2 )
			{
				if ( axes[0].Tuples.Count > 0 )
					totalMembers = axes[0].Tuples[0].Members.Count;
				if ( axes[1].Tuples.Count > 0 )
					totalMembers += axes[1].Tuples[0].Members.Count;
			}

			memberNames = new string[totalMembers];
			memberUniqueNames = new string[totalMembers];
			memberCaptions = new string[totalMembers];
			memberHasChildrens = new bool[totalMembers];
			levelUniqueNames = new string[totalMembers];
			
			cellValue = null;
			Reset();
		}

		/// <summary>
		/// See IQueryRowReaderIterator interface.
		/// </summary>
		public void Reset()
		{
			indices = new int[]{-1, -1};
		}

		/// <summary>
		/// See IQueryRowReaderIterator interface.
		/// </summary>
		public void Close()
		{
		}

		/// <summary>
		/// See IQueryRowReaderIterator interface.
		/// </summary>
		public bool MoveNext()
		{
			// The -1,-1 sentinel is turned into 0,0 on the first call. A zero-width row means
			// there is no data.
			if (indices[0]==indices[1] && indices[0]==-1)
			{
				if (memberUniqueNames.Length==0)
					return false;
				else
					indices[0]=indices[1]=0;
			}
	
			if ( axes.Count == 1 )
			{
				if ( indices[0] == axes[0].Tuples.Count)
					return false;

				for ( int i = 0; i < axes[0].Tuples[indices[0]].Members.Count; i++ )
				{
					XmlReaderMember member = axes[0].Tuples[indices[0]].Members[i];
					memberNames[i] = member.Name;
					memberUniqueNames[i] = member.UniqueName;
					memberCaptions[i] = member.Caption;
					memberHasChildrens[i] = member.ChildCount > 0;
					levelUniqueNames[i] = member.LevelUniqueName;
				}

				cellValue = cells[indices[0]].Value;
				indices[0]++;
			}
			else
			{
				// The loop order is swapped compared with CellsetIterator: axis 1 is the outer
				// loop (indices[0]) and axis 0 is the inner loop (indices[1]). Axis 1 members fill
				// the first slots.
				if (indices[0] == axes[1].Tuples.Count)
					return false;
				if (axes[0].Tuples.Count==0)
					return false;
				if (axes[1].Tuples.Count==0)
					return false;
	
				for ( int i = 0; i < axes[1].Tuples[indices[0]].Members.Count; i++ )
				{
					XmlReaderMember member = axes[1].Tuples[indices[0]].Members[i];
					memberNames[i] = member.Name;
					memberUniqueNames[i] = member.UniqueName;
					memberCaptions[i] = member.Caption;
					memberHasChildrens[i] = member.ChildCount > 0;
					levelUniqueNames[i] = member.LevelUniqueName;
				}

				for ( int i = 0; i < axes[0].Tuples[indices[1]].Members.Count; i++ )
				{
					XmlReaderMember member = axes[0].Tuples[indices[1]].Members[i];
					// Axis 0 members are placed after the axis 1 members, with the offset taken
					// from the first tuple of axis 1.
					int index = axes[1].Tuples[0].Members.Count + i;
					memberNames[index] = member.Name;
					memberUniqueNames[index] = member.UniqueName;
					memberCaptions[index] = member.Caption;
					memberHasChildrens[index] = member.ChildCount > 0;
					levelUniqueNames[index] = member.LevelUniqueName;
				}

				// Cells are row-major, with the axis 0 index running fastest. With 3 tuples on
				// axis 0, row 2 and column 1 give ordinal 3*2+1 = 7.
				int cellIndex = axes[0].Tuples.Count*indices[0] + indices[1];
				cellValue = cells[cellIndex].Value;
				indices[1]++;
				if ( indices[1] == axes[0].Tuples.Count )
				{
					indices[0]++;
					indices[1] = 0;
				}
			}
			
			return true;
		}

		/// <summary>
		/// See IQueryRowReaderIterator interface.
		/// </summary>
		public string[] MemberNames
		{
			get
			{
				return memberNames;
			}
		}

		/// <summary>
		/// See IQueryRowReaderIterator interface.
		/// </summary>
		public string[] MemberUniqueNames
		{
			get
			{
				return memberUniqueNames;
			}
		}

		/// <summary>
		/// See IQueryRowReaderIterator interface.
		/// </summary>
		public string[] MemberCaptions
		{
			get
			{
				return memberCaptions;
			}
		}

		/// <summary>
		/// See IQueryRowReaderIterator interface.
		/// </summary>
		public bool[] MemberHasChildrens
		{
			get
			{
				return memberHasChildrens;
			}
		}

		/// <summary>
		/// See IQueryRowReaderIterator interface.
		/// </summary>
		public string[] MemberLevelUniqueNames
		{
			get
			{
				return levelUniqueNames;
			}
		}

		/// <summary>
		/// See IQueryRowReaderIterator interface.
		/// </summary>
		public object Value
		{
			get
			{
				return cellValue;
			}
		}

		/// <summary>
		/// See IQueryRowReaderIterator interface.
		/// </summary>
		public bool IsErrorValue
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// See IQueryRowReaderIterator interface.
		/// </summary>
		public bool HasValues
		{
			get
			{
				return cells.Count>0;
			}
		}

		/// <summary>
		/// See IQueryRowReaderIterator interface.
		/// </summary>
		public bool HasRows
		{
			get
			{
				if ( axes.Count == 1 )
					return axes[0].Tuples.Count>0;
				return axes.Count==2 && axes[0].Tuples.Count>0 && axes[1].Tuples.Count>0;
			}
		}
	}

	/// <summary>
	/// A typed wrapper over the base collection. The base requires the list to be assigned in the
	/// constructor.
	/// </summary>
	internal class XmlReaderAxisCollection : CollectionBase
	{
		public XmlReaderAxisCollection() : base() 
		{
			base.list = new ArrayList();
		}
		
		/// <summary>
		/// Appends a XmlReaderAxis object to the end of the collection.
		/// </summary>
		/// <param name="axis">The XmlReaderAxis to append.</param>
		/// <seealso cref="XmlReaderAxis"/>
		public void Add( XmlReaderAxis axis )
		{
			BAdd(axis);
		}

		/// <summary>
		/// Adds a XmlReaderAxisCollection at the end of the collection.
		/// </summary>
		/// <remarks>The XmlReaderAxisCollection argument can only be used with methods
		/// BgetRange and BinsertRange.</remarks>
		/// <param name="axes">The XmlReaderAxisCollection to append to the collection.</param>
		/// <seealso cref="XmlReaderAxisCollection"/>
		public void AddRange( XmlReaderAxisCollection axes )
		{
			BInsertRange(this.Count, axes.list);
		}

		/// <summary>
		/// Removes the given element at the specified "index" position of the collection.
		/// </summary>
		/// <param name="index">The index where you want to delete the element.</param>
		/// <exception cref="System.ArgumentOutOfRangeException">If "index" is not between 0 
		/// and the number of elements removed by the subindexing.</exception>
		public void RemoveAt( int index )
		{
			BRemoveAt(index);
		}

		/// <summary>
		/// Accesor for indexer property.
		/// </summary>
		/// <value>The element in "index" position.</value>
		/// <exception cref="System.ArgumentOutOfRangeException">If "index" is not between 0 
		/// and the number of elements removed by the subindexing.</exception>
		public XmlReaderAxis this[int index]
		{
			get
			{
				return BGetElementAt(index) as XmlReaderAxis;
			}
		}
	}

	/// <summary>
	/// Represents an Axis of a query result.
	/// </summary>
	internal class XmlReaderAxis
	{
		internal const string NODE_AXIS = "Axis";
		private const string NODE_TUPLES = "Tuples";

		private XmlReaderTupleCollection tuples;

		/// <summary>
		/// Scans forward to the next Axis node and returns null if the document ends first. An
		/// empty Tuples element is consumed without adding tuples.
		/// </summary>
		public static XmlReaderAxis LoadFrom(XmlReader reader)
		{
			while(reader.EOF == false && reader.Name != NODE_AXIS)
				reader.Read();

			if(reader.Name != NODE_AXIS)
				return null;

			reader.ReadStartElement(NODE_AXIS);

			XmlReaderAxis axis = new XmlReaderAxis();
			if( reader.IsEmptyElement ) {
				reader.Read();
			}
			else {
				reader.ReadStartElement(NODE_TUPLES);
				// Reads tuples until the closing Tuples tag. Whitespace nodes are assumed to be
				// ignored by the reader settings.
				while(reader.NodeType != XmlNodeType.EndElement)
				{
					XmlReaderTuple tuple = XmlReaderTuple.LoadFrom(reader);
					axis.Tuples.Add(tuple);
				}
				reader.ReadEndElement();
			}
			reader.ReadEndElement();

			return axis;
		}

		/// <summary>
		/// Skips the current XmlAxis node in reader.
		/// At the end, reader has ended point at its current position.
		/// </summary>
		/// <param name="reader">Xml Reader.</param>
		/// <returns>True if skipped, else false.</returns>
		public static bool Skip( XmlReader reader )
		{
			// Only an Axis node is skipped. Any other node returns false, which ends the skip loop
			// in FillAxisCollection.
			if( reader.Name == NODE_AXIS ) {
				reader.Skip();
				return true;
			}
			return false;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public XmlReaderAxis()
		{
			this.tuples = new XmlReaderTupleCollection();
		}

		/// <summary>
		/// Collection of XmlReaderTuple's.
		/// </summary>
		public XmlReaderTupleCollection Tuples
		{
			get
			{
				return this.tuples;
			}
		}
	}

	/// <summary>
	/// Represents a collection of members.
	/// </summary>
	internal class XmlReaderMemberCollection : CollectionBase
	{
		public XmlReaderMemberCollection() : base() 
		{
			base.list = new ArrayList();
		}
		
		/// <summary>
		/// Appends a XmlReaderMember object to the end of the collection.
		/// </summary>
		/// <param name="member">The XmlReaderMember to append.</param>
		/// <seealso cref="XmlReaderMember"/>
		public void Add( XmlReaderMember member )
		{
			BAdd(member);
		}

		/// <summary>
		/// Adds a XmlReaderMemberCollection at the end of the collection.
		/// </summary>
		/// <remarks>The XmlReaderMemberCollection argument can only be used with methods
		/// BgetRange and BinsertRange.</remarks>
		/// <param name="members">The XmlReaderMemberCollection to append to the collection.</param>
		/// <seealso cref="XmlReaderMemberCollection"/>
		public void AddRange( XmlReaderMemberCollection members )
		{
			BInsertRange(this.Count, members.list);
		}

		/// <summary>
		/// Accesor for indexer property.
		/// </summary>
		/// <value>The element in "index" position.</value>
		/// <exception cref="System.ArgumentOutOfRangeException">If "index" is not between 0 
		/// and the number of elements removed by the subindexing.</exception>
		public XmlReaderMember this[int index]
		{
			get
			{
				return BGetElementAt(index) as XmlReaderMember;
			}
		}
	}

	/// <summary>
	/// Represents a member of a tuple.
	/// </summary>
	internal class XmlReaderMember
	{
		internal const string NODE_MEMBER = "Member";
		private const string NODE_MEMBERUNIQUENAME = "MEMBER_UNIQUE_NAME";
		private const string NODE_MEMBERNAME = "MEMBER_NAME";
		private const string NODE_MEMBERCAPTION = "MEMBER_CAPTION";
		private const string NODE_CHILDRENCARDINALITY = "CHILDREN_CARDINALITY";
		private const string NODE_LEVELUNIQUENAME = "LEVEL_UNIQUE_NAME";

		private string name;
		readonly public string uniqueName;
		private string caption;
		private string levelUniqueName;
		private int childCount;

		public static XmlReaderMember LoadFrom(XmlReader reader)
		{
			// Scans forward to the next Member node and returns null if the document ends first,
			// in which case the caller adds a null member.
			while(reader.EOF == false && reader.Name != NODE_MEMBER)
				reader.Read();

			if(reader.Name != NODE_MEMBER)
				return null;

			reader.ReadStartElement(NODE_MEMBER);
			
			string lName = null, 
				   lUniqueName = null,
				   lCaption = null,
				   lLevelUniqueName = null;
			int lChildCount = 0;
				
			// Format Member Attributes
			while(reader.Name != NODE_MEMBER || reader.NodeType != XmlNodeType.EndElement)
			{
				string nodeName = reader.Name;
				// Matches each property by exact name or by name prefix, so variant element names
				// that start with a known name are still recognized.
				if(nodeName == NODE_MEMBERNAME ||
					(nodeName.Length > NODE_MEMBERNAME.Length && nodeName.Substring(0,NODE_MEMBERNAME.Length) == NODE_MEMBERNAME))
				{
					// An empty text value means the element had no text node, so the extra Read is
					// skipped to avoid consuming the end tag.
					reader.ReadStartElement();
					lName = reader.Value;
					if(lName != string.Empty)
						reader.Read();
					reader.ReadEndElement();
				}
				else 
					if(nodeName == NODE_MEMBERUNIQUENAME ||
						(nodeName.Length > NODE_MEMBERUNIQUENAME.Length && nodeName.Substring(0,NODE_MEMBERUNIQUENAME.Length) == NODE_MEMBERUNIQUENAME))
					{
						reader.ReadStartElement();
						lUniqueName = reader.Value;
						reader.Read();
						reader.ReadEndElement();
					}
					else
						if(nodeName == NODE_MEMBERCAPTION ||
							(nodeName.Length > NODE_MEMBERCAPTION.Length && nodeName.Substring(0,NODE_MEMBERCAPTION.Length) == NODE_MEMBERCAPTION))
						{
							reader.ReadStartElement();
							lCaption = reader.Value;
							if(lCaption != string.Empty)
								reader.Read();
							reader.ReadEndElement();
						}
						else
							if(nodeName == NODE_CHILDRENCARDINALITY ||
								(nodeName.Length > NODE_CHILDRENCARDINALITY.Length && nodeName.Substring(0,NODE_CHILDRENCARDINALITY.Length) == NODE_CHILDRENCARDINALITY))
						{
							reader.ReadStartElement();
							// Convert.ToInt32 throws on non-numeric text. When
							// CHILDREN_CARDINALITY is absent, the count stays 0, so the member
							// reads as having no children.
							lChildCount = Convert.ToInt32(reader.Value);
							reader.Read();
							reader.ReadEndElement();
						}
						else
							if(nodeName == NODE_LEVELUNIQUENAME ||
								(nodeName.Length > NODE_LEVELUNIQUENAME.Length && nodeName.Substring(0,NODE_LEVELUNIQUENAME.Length) == NODE_LEVELUNIQUENAME))
						{
							reader.ReadStartElement();
							lLevelUniqueName = reader.Value;
							reader.Read();
							reader.ReadEndElement();
						}
						else
							reader.Read();
			}
			reader.ReadEndElement();
			return new XmlReaderMember(lName, lUniqueName, lCaption, lLevelUniqueName, lChildCount);
		}


		/// <summary>
		/// Initializes a new instance of the XmlReaderMember class.
		/// </summary>
		/// <param name="name"></param>
		/// <param name="uniqueName"></param>
		/// <param name="caption"></param>
		/// <param name="levelUniqueName"></param>
		/// <param name="childCount"></param>
		public XmlReaderMember(string name, string uniqueName, string caption, string levelUniqueName, int childCount)
		{
			this.name = name;
			this.caption = caption;
			this.uniqueName = uniqueName;
			this.levelUniqueName = levelUniqueName;
			this.childCount = childCount;
		}

		#region Public Propierties

		/// <summary>
		/// Member's Name.
		/// </summary>
		public string Name
		{
			get
			{
				return this.name;
			}
		}

		/// <summary>
		/// Member's Unique Name.
		/// </summary>
		public string UniqueName
		{
			get
			{
				return this.uniqueName;
			}
		}

		/// <summary>
		/// Member's Caption.
		/// </summary>
		public string Caption
		{
			get
			{
				return this.caption;
			}
		}

		/// <summary>
		/// Member's Level Unique Name.
		/// </summary>
		public string LevelUniqueName
		{
			get
			{
				return this.levelUniqueName;
			}
		}

		/// <summary>
		/// Member's Child Cardinality.
		/// </summary>
		public int ChildCount
		{
			get
			{
				return this.childCount;
			}
		}

		#endregion

	}

	/// <summary>
	/// Represents a collection of tuples.
	/// </summary>
	internal class XmlReaderTupleCollection : CollectionBase
	{
		public XmlReaderTupleCollection() : base() 
		{
			base.list = new ArrayList();
		}
		
		/// <summary>
		/// Appends a XmlReaderTuple object to the end of the collection.
		/// </summary>
		/// <param name="tuple">The XmlReaderTuple to append.</param>
		/// <seealso cref="XmlReaderTuple"/>
		public void Add( XmlReaderTuple tuple )
		{
			BAdd(tuple);
		}

		/// <summary>
		/// Adds a XmlReaderTupleCollection at the end of the collection.
		/// </summary>
		/// <remarks>The XmlReaderTupleCollection argument can only be used with methods
		/// BgetRange and BinsertRange.</remarks>
		/// <param name="tuples">The XmlReaderTupleCollection to append to the collection.</param>
		/// <seealso cref="XmlReaderTupleCollection"/>
		public void AddRange( XmlReaderTupleCollection tuples )
		{
			BInsertRange(this.Count, tuples.list);
		}

		/// <summary>
		/// Accesor for indexer property.
		/// </summary>
		/// <value>The element in "index" position.</value>
		/// <exception cref="System.ArgumentOutOfRangeException">If "index" is not between 0 
		/// and the number of elements removed by the subindexing.</exception>
		public XmlReaderTuple this[int index]
		{
			get
			{
				return BGetElementAt(index) as XmlReaderTuple;
			}
		}
	}

	/// <summary>
	/// Represents a tuple in a axis.
	/// </summary>
	internal class XmlReaderTuple
	{
		private const string NODE_TUPLE = "Tuple";

		private XmlReaderMemberCollection members;

		public static XmlReaderTuple LoadFrom(XmlReader reader)
		{
			while(reader.EOF == false && reader.Name != NODE_TUPLE)
				reader.Read();

			if(reader.Name != NODE_TUPLE)
				return null;

			reader.ReadStartElement(NODE_TUPLE);

			XmlReaderTuple tuple = new XmlReaderTuple();
			// Reads members until the closing Tuple tag.
			while(reader.Name != NODE_TUPLE || reader.NodeType != XmlNodeType.EndElement)
			{
				XmlReaderMember member = XmlReaderMember.LoadFrom(reader);
				tuple.Members.Add(member);
			}
			reader.ReadEndElement();

			return tuple;
		}

		public XmlReaderTuple()
		{
			this.members = new XmlReaderMemberCollection();
		}

		/// <summary>
		/// Collection of XmlReaderMember's.
		/// </summary>
		public XmlReaderMemberCollection Members
		{
			get
			{
				return this.members;
			}
		}
	}

	/// <summary>
	/// Holds cells sorted by ordinal and with gaps allowed. The indexer returns a new empty cell
	/// for any ordinal that is missing. Count is the logical size, not the number of stored cells.
	/// </summary>
	internal class XmlReaderCellCollection
	{
		private int realSize;
		private ArrayList list = new ArrayList();
		private int preparedIndex = -1;
		private int currentIndex = -1;
		private int nextOrdinal = -1;

		public XmlReaderCellCollection() {}

		/// <summary>
		/// Determines the current index. Divides and conquers.
		/// </summary>
		/// <param name="index">The ordinal position to seek.</param>
		/// <param name="lower">The current lower limit for seeking.</param>
		/// <param name="upper">The current upper limit for seeking.</param>
		private void CalculateCurrentIndex(int index, int lower, int upper)
		{
			// A binary search over the list positions for the first cell whose ordinal is greater
			// than or equal to index. The result can point past the target when the ordinal is
			// absent, and the caller compares against nextOrdinal to tell a hit from a gap.
			if (lower == upper) 
			{
				currentIndex = lower;
				return;
			}
			
			if (lower+1 == upper)
			{
				XmlReaderCell c = list[lower] as XmlReaderCell;
				if (c.Ordinal >= index) 
					currentIndex = lower;
				else 
					currentIndex = upper;
				return;
			}

			// A midpoint that equals a bound only occurs when the range is one apart, which is
			// handled above.
			int m = (lower+upper)>>1;

			if (m == lower || m == upper)
			{
				currentIndex = upper;
				return;
			}

			XmlReaderCell current = list[m] as XmlReaderCell;

			// Lets see what happens.
			if (current.Ordinal == index)
			{
				currentIndex = m;
			} 
			if (current.Ordinal > index)
			{
				CalculateCurrentIndex(index, lower, m);
			}
			else
			{
				CalculateCurrentIndex(index, m, upper);
			}
		}

		private void PrepareIndex(int index)
		{
			// If already prepared, we don't do nothing.
			if (index==preparedIndex || list.Count==0)
				return;

			// A random access re-runs the search, narrowed by comparing with the cell found last.
			// A call for the very next ordinal instead takes the sequential path below.
			if (preparedIndex==-1 || preparedIndex+1 != index)
			{
				int lower, upper;
				if (preparedIndex == -1)
				{
					lower = 0;
					upper = list.Count-1;
				} 
				else 
				{
					XmlReaderCell c = list[currentIndex] as XmlReaderCell;
					if (c.Ordinal > index)
					{
						lower = 0;
						upper = currentIndex;
					}
					else
					{
						lower = currentIndex;
						upper = list.Count-1;
					}
				}

				CalculateCurrentIndex(index, lower, upper);
				this.preparedIndex = index;
				this.nextOrdinal = (list[currentIndex] as XmlReaderCell).Ordinal;
			}
			else
			{
				// On sequential steps the position moves forward only once the wanted ordinal
				// passes the cell in hand. A nextOrdinal of -1 means the list is used up and
				// everything further is empty.
				if (nextOrdinal>-1)
				{
					if (index > nextOrdinal)
					{
						if (currentIndex+1 < list.Count)
						{
							currentIndex++;
							XmlReaderCell c = list[currentIndex] as XmlReaderCell;
							nextOrdinal = c.Ordinal;
						}
						else
							nextOrdinal = -1;
					}
				}
				preparedIndex++;
			}
		}

		internal void AddEmptyCellsToReachSize(int size)
		{
			// The size is only ever raised, never lowered. The cached position is reset so that
			// the next access searches again.
			if (size > realSize)
			{
				this.realSize = size;
				this.preparedIndex = -1;
				this.currentIndex = -1;
				this.nextOrdinal = -1;
				// An empty grid marks ordinal 0 as prepared, so the indexer does not search an
				// empty list.
				if( size <= 0 ) {
					this.preparedIndex = 0;
				}
			}
		}

		public void Add( XmlReaderCell cell )
		{
			// Assumes cells arrive in increasing ordinal order; the size follows the last cell
			// added, and the search depends on this order.
			this.realSize = cell.Ordinal + 1;
			this.preparedIndex = -1;
			this.currentIndex = -1;
			this.nextOrdinal = -1;
			this.list.Add(cell);
		}

		public int Count
		{
			get { return this.realSize; }
		}

		/// <summary>
		/// Accesor for indexer property.
		/// </summary>
		/// <value>The element in "index" position. If ordinal index doesn't eists, an empty cell is returned.</value>
		public XmlReaderCell this[int index]
		{
			get
			{
				if (index < 0 || index >= realSize)
					throw new ArgumentOutOfRangeException("index", index, null);

				// Ordinals outside 0..Count-1 throw above. Cached state makes a repeat read of the
				// same index cost nothing.
				if (index != preparedIndex)
					PrepareIndex(index);

				XmlReaderCell ret = null;
				if (index == nextOrdinal)
				{
					ret = list[currentIndex] as XmlReaderCell;
				}
				else
				{
					ret = new XmlReaderCell(null, index);
				}

				// Aplicamos heuristica: normalmente se recogen las celdas consecutivamente.
				// Precalculamos currentIndex.
				index++;
				if (index < realSize)
					PrepareIndex(index);

				return ret;
			}
		}
	}
}
