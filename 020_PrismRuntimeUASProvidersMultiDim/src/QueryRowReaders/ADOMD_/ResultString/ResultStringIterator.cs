/*
 * Walks a parsed text result as a series of rows, one for each pairing of a column position with a
 * row position, exposing that pairing's members and cell value. MoveNext fills member arrays that
 * are created once and overwritten on every call, with column members first and row members after
 * them, so callers see the same array instances change. The column index is the outer loop and the
 * row index the inner one. Reset returns the iterator to its not-started state.
 */
using System;

namespace Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.QueryRowReaders.ADOMD_.ResultString
{
	internal class ResultStringIterator : IQueryRowReaderIterator
	{
		private ResultStringHandler rsh;
		private string[] memberNames;
		private string[] memberUniqueNames;
		private string[] memberCaptions;
		private string[] levelUniqueNames;
		private int[] mdxAxesIndices;
		private bool[] memberHasChildrens;
		private object value;
		private bool emptyResult;

		public ResultStringIterator(ResultStringHandler rsh)
		{
			this.rsh = rsh;

			// The arrays are sized from the first position of each axis; for example, two column
			// dimensions and one row dimension give a length of 3.
			int capacity = 0;
			if (rsh.Axes.Count == 1)
			{
				this.emptyResult = (rsh.Axes[0].Positions.Count == 0);
				if (rsh.Axes[0].Positions.Count > 0)
				{
					capacity = rsh.Axes[0].Positions[0].Members.Count;
				}
			}
			else
			{
				this.emptyResult = ((rsh.Axes[0].Positions.Count == 0) || (rsh.Axes[1].Positions.Count == 0));
				if (rsh.Axes[0].Positions.Count > 0)
				{
					capacity = rsh.Axes[0].Positions[0].Members.Count;
				}
				if (rsh.Axes[1].Positions.Count > 0)
				{
					capacity += rsh.Axes[1].Positions[0].Members.Count;
				}
			}

			// A value of -1 in both slots marks that MoveNext has not yet run.
			this.mdxAxesIndices = new int[2]{-1,-1};
			this.memberNames = new string[capacity];
			this.memberUniqueNames = new string[capacity];
			this.memberCaptions = new string[capacity];
			this.levelUniqueNames = new string[capacity];
			this.memberHasChildrens = new bool[capacity];
			this.value = null;
		}

		#region IQueryRowReaderIterator Members

		public void Reset()
		{
			this.mdxAxesIndices = new int[2]{-1,-1};
		}

		public void Close()
		{
		}

		public bool MoveNext()
		{	
			// first time
			if ( (mdxAxesIndices[0] == -1)
				&& (mdxAxesIndices[1] == -1) )
			{
				// An empty axis gives no rows at all; otherwise both indices start at 0.
				if (emptyResult)
				{
					return false;
				}

				mdxAxesIndices[0] = mdxAxesIndices[1] = 0; 
			}

			// Iteration is finished once the column index has passed the last column position.
			if ((rsh.Axes.Count == 1 && mdxAxesIndices[0] == rsh.Axes[0].Positions.Count) || 
				(rsh.Axes.Count == 2 && mdxAxesIndices[0] == rsh.Axes[0].Positions.Count))
			{
				return false;
			}

			for (int i=0; i<rsh.Axes[0].Positions[mdxAxesIndices[0]].Members.Count; i++)
			{
				this.memberNames[i] = this.rsh.Axes[0].Positions[mdxAxesIndices[0]].Members[i].Name;
				this.memberUniqueNames[i] = this.rsh.Axes[0].Positions[mdxAxesIndices[0]].Members[i].UniqueName;
				this.memberCaptions[i] = this.rsh.Axes[0].Positions[mdxAxesIndices[0]].Members[i].Caption;
				this.memberHasChildrens[i] = this.rsh.Axes[0].Positions[mdxAxesIndices[0]].Members[i].HasChildren;
				this.levelUniqueNames[i] = this.rsh.Axes[0].Positions[mdxAxesIndices[0]].Members[i].LevelUniqueName;
			}

			if (rsh.Axes.Count == 2)
			{
				for (int i=0; i<rsh.Axes[1].Positions[mdxAxesIndices[1]].Members.Count; i++)
				{
					this.memberNames[rsh.Axes[0].Positions[mdxAxesIndices[0]].Members.Count + i] = rsh.Axes[1].Positions[mdxAxesIndices[1]].Members[i].Name;
					this.memberUniqueNames[rsh.Axes[0].Positions[mdxAxesIndices[0]].Members.Count + i] = rsh.Axes[1].Positions[mdxAxesIndices[1]].Members[i].UniqueName;
					this.memberCaptions[rsh.Axes[0].Positions[mdxAxesIndices[0]].Members.Count + i] = rsh.Axes[1].Positions[mdxAxesIndices[1]].Members[i].Caption;
					this.memberHasChildrens[rsh.Axes[0].Positions[mdxAxesIndices[0]].Members.Count + i] = rsh.Axes[1].Positions[mdxAxesIndices[1]].Members[i].HasChildren;
					this.levelUniqueNames[rsh.Axes[0].Positions[mdxAxesIndices[0]].Members.Count + i] = rsh.Axes[1].Positions[mdxAxesIndices[1]].Members[i].LevelUniqueName;
				}
				// With no cell values at all, value keeps whatever it last held, which is null at
				// first.
				if (HasValues)
				{
					// Cells are laid out with columns varying fastest: with 3 columns, column 1
					// and row 1 read Values[1 * 3 + 1], which is Values[4].
					value = rsh.Values[mdxAxesIndices[1] * rsh.Axes[0].Positions.Count + mdxAxesIndices[0]];
				}
				// The row index advances and wraps to the next column, so 3 columns by 2 rows
				// visit (0,0), (0,1), (1,0), (1,1), (2,0), (2,1).
				mdxAxesIndices[1]++;
				if (mdxAxesIndices[1] == rsh.Axes[1].Positions.Count)
				{
					mdxAxesIndices[1]=0;
					mdxAxesIndices[0]++;
				}
			}
			else
			{
				if (HasValues)
				{
					value = rsh.Values[mdxAxesIndices[0]];
				}
				mdxAxesIndices[0]++;
			}

			return true;
		}

		public string[] MemberNames
		{
			get
			{
				return this.memberNames;
			}
		}

		public string[] MemberUniqueNames
		{
			get
			{
				return this.memberUniqueNames;
			}
		}

		public string[] MemberCaptions
		{
			get
			{
				return this.memberCaptions;
			}
		}

		public bool[] MemberHasChildrens
		{
			get
			{
				return this.memberHasChildrens;
			}
		}

		public string[] MemberLevelUniqueNames
		{
			get
			{
				return this.levelUniqueNames;
			}
		}

		public object Value
		{
			get
			{
				// For a cell that failed to parse, its text is returned instead of the wrapper;
				// IsErrorValue tells the two cases apart.
				if (value is ErroneousNumericValue)
				{
					return (value as ErroneousNumericValue).FormattedValue;
				}
				return value;
			}
		}

        public bool IsErrorValue
        {
            get
            {
                return value is ErroneousNumericValue;
            }
        }
		public bool HasValues
		{
			get
			{
				return rsh.Values.Count > 0;
			}
        }
		public bool HasRows
		{
			get
			{
				// True only when every axis present has at least one position, matching
				// emptyResult in the constructor.
				return (rsh.Axes.Count == 1 && rsh.Axes[0].Positions.Count > 0) ||
					(rsh.Axes.Count == 2 && 
					(rsh.Axes[0].Positions.Count > 0 && rsh.Axes[1].Positions.Count > 0));
			}
		}
		#endregion
	}
}
