using System;
using Microsoft.AnalysisServices.AdomdClient;

namespace Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.QueryRowReaders.ADOMDNet
{
	/// <summary>
	/// Implementation of IQueryRowReaderIterator over an ADOMD.NET CellSet object.
	/// </summary>
	internal class CellsetIterator : IQueryRowReaderIterator
	{
		/// <summary>
		/// The ADOMD.NET connection opened to the server.
		/// </summary>
		AdomdConnection connection;
		/// <summary>
		/// The query results.
		/// </summary>
		CellSet cellSet;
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
		/// Constructor (from connection and cellset)
		/// </summary>
		/// <param name="connection">The ADOMD.NET connection opened to the server.</param>
		/// <param name="cellSet">The query results.</param>
		public CellsetIterator( AdomdConnection connection, CellSet cellSet )
		{
			// The iterator owns the connection from this point: Close closes it.
			this.connection = connection;
			this.cellSet = cellSet;

			// Estimate total members on an iteration...
			int totalMembers = 0;
			// Only one or two axes are handled. A row holds the members of one position from axis
			// 0 followed by those of axis 1, so the buffers are sized from the first position of
			// each. For example, 2 members on axis 0 and 3 on axis 1 give 5 slots. With any other
			// axis count the size is 0, and MoveNext then returns false at once.
			if ( cellSet.Axes.Count == 1 )
			{
				if ( cellSet.Axes[0].Positions.Count > 0 )
					totalMembers = cellSet.Axes[0].Positions[0].Members.Count;
			}
			else
			if ( cellSet.Axes.Count == 2 )
			{
				if ( cellSet.Axes[0].Positions.Count > 0 )
					totalMembers = cellSet.Axes[0].Positions[0].Members.Count;
				if ( cellSet.Axes[1].Positions.Count > 0 )
					totalMembers += cellSet.Axes[1].Positions[0].Members.Count;
			}

			memberNames = new string[totalMembers];
			memberUniqueNames = new string[totalMembers];
			memberCaptions = new string[totalMembers];
			memberHasChildrens = new bool[totalMembers];
			levelUniqueNames = new string[totalMembers];
			
			cellValue = null;
			// Leaves the iterator before the first row; MoveNext must be called before the
			// current-row properties are read.
			Reset();
		}

		/// <summary>
		/// See IQueryRowReaderIterator interface.
		/// </summary>
		public void Reset()
		{
			// A value of -1 in both slots marks "not started"; MoveNext turns it into 0,0 on the
			// first call.
			indices = new int[]{-1, -1};
		}

		/// <summary>
		/// See IQueryRowReaderIterator interface.
		/// </summary>
		public void Close()
		{
			connection.Close();

			connection = null;
			cellSet = null;
		}

		/// <summary>
		/// See IQueryRowReaderIterator interface.
		/// </summary>
		public bool MoveNext()
		{
			// On the first call, a zero-width row means there is nothing to return, and this also
			// covers an empty axis.
			if (indices[0]==indices[1] && indices[0]==-1)
			{
				if (memberUniqueNames.Length==0 || ( cellSet.Axes.Count == 2 && cellSet.Axes[1].Positions.Count == 0 ))
					return false;
				else
					indices[0]=indices[1]=0;
			}
	
			// Axis 0 is the outer loop, so moving past its last position ends the iteration in
			// both layouts.
			if ( indices[0]==cellSet.Axes[0].Positions.Count )
				return false;
			
			if ( cellSet.Axes.Count == 1 )
			{
				for ( int i = 0; i < cellSet.Axes[0].Positions[indices[0]].Members.Count; i++ )
				{
					Member member = cellSet.Axes[0].Positions[indices[0]].Members[i];
					memberNames[i] = member.Name;
					memberUniqueNames[i] = member.UniqueName;
					memberCaptions[i] = member.Caption;
					memberHasChildrens[i] = member.ChildCount > 0;
					levelUniqueNames[i] = member.LevelName;
				}

				cellValue = cellSet.Cells[indices[0]].Value;
				indices[0]++;
			}
			else
			{
				for ( int i = 0; i < cellSet.Axes[0].Positions[indices[0]].Members.Count; i++ )
				{
					Member member = cellSet.Axes[0].Positions[indices[0]].Members[i];
					memberNames[i] = member.Name;
					memberUniqueNames[i] = member.UniqueName;
					memberCaptions[i] = member.Caption;
					memberHasChildrens[i] = member.ChildCount > 0;
					levelUniqueNames[i] = member.LevelName;
				}

				for ( int i = 0; i < cellSet.Axes[1].Positions[indices[1]].Members.Count; i++ )
				{
					Member member = cellSet.Axes[1].Positions[indices[1]].Members[i];
					// Axis 1 members are stored after the slots used by axis 0, with the offset
					// taken from position 0. This assumes every position on an axis has the same
					// member count.
					int index = cellSet.Axes[0].Positions[0].Members.Count + i;
					memberNames[index] = member.Name;
					memberUniqueNames[index] = member.UniqueName;
					memberCaptions[index] = member.Caption;
					memberHasChildrens[index] = member.ChildCount > 0;
					levelUniqueNames[index] = member.LevelName;
				}

				// Axis 1 is the inner loop: with 2 positions on axis 0 and 3 on axis 1, the order
				// is (0,0),(0,1),(0,2),(1,0) and so on, for 6 rows.
				cellValue = cellSet.Cells[indices[0],indices[1]].Value;
				indices[1]++;
				if ( indices[1] == cellSet.Axes[1].Positions.Count )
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
				return cellSet.Cells.Count>0;
			}
		}

		/// <summary>
		/// See IQueryRowReaderIterator interface.
		/// </summary>
		public bool HasRows
		{
			get
			{
				if ( cellSet.Axes.Count == 1 )
					return cellSet.Axes[0].Positions.Count>0;
				return cellSet.Axes.Count == 2 && cellSet.Axes[0].Positions.Count > 0 && cellSet.Axes[1].Positions.Count > 0;
			}
		}
	}
}
