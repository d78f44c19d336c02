/*
 * Parses a newline-separated text result into axis metadata and a flat list of cell values,
 * reading all strings as one token stream through StringTokenizer. The first token is skipped.
 * Column positions follow until a "<1>" or "<2>" marker, row positions follow "<1>" until "<2>",
 * and type/value pairs follow "<2>". Each position holds one MemberInfo per dimension on its axis,
 * built from five tokens in a fixed order. ResultStringIterator then walks Axes and Values
 * together.
 */
using System;
using System.Collections;
using System.Collections.Specialized;

namespace Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.QueryRowReaders.ADOMD_.ResultString
{
	public class AxisInfo
	{
		private PositionCollection positions;
		
		public AxisInfo()
		{
			positions = new PositionCollection();
		}

		public PositionCollection Positions
		{
			get { return positions; }
		}
	}

	public class AxisInfoCollection : Prism.Runtime.Common.Collections.CollectionBase
		{
			public AxisInfoCollection()
			{
				this.list = new ArrayList();
			}

			public void Add(AxisInfo axisInfo)
			{
				base.BAdd(axisInfo);
			}

			public new AxisInfo this[int index]
			{
				get { return base.BGetElementAt(index) as AxisInfo; }
			}
		}

	/// <summary>
	/// Stands in for a DBL or INT cell whose text would not convert, keeping that text so it can
	/// still be shown.
	/// </summary>
	public class ErroneousNumericValue
	{
		private string formattedValue;

		public ErroneousNumericValue(string formattedValue)
		{
			this.formattedValue = formattedValue;
		}

		public string FormattedValue
		{
			get { return formattedValue; }
		}
	}

	public class MemberInfo
	{
		private string name;
		private string uniqueName;
		private string caption;
		private string levelUniqueName;
		private bool hasChildren;
		
		public MemberInfo(string name, string uniqueName, string caption, bool hasChildren, string levelUniqueName)
		{
			this.name = name;
			this.uniqueName = uniqueName;
			this.caption = caption;
			this.levelUniqueName = levelUniqueName;
			this.hasChildren = hasChildren;
		}

		public string Name
		{
			get { return name; }
		}

		public string UniqueName
		{
			get { return uniqueName; }
		}

		public string Caption
		{
			get { return caption; }
		}

		public bool HasChildren
		{
			get { return hasChildren; }
		}

		public string LevelUniqueName
		{
			get { return levelUniqueName; }
		}
	}

	public class MemberInfoCollection : Prism.Runtime.Common.Collections.CollectionBase
			{
				public MemberInfoCollection()
				{
					this.list = new ArrayList();
				}

				public void Add(MemberInfo memberInfo)
				{
					base.BAdd(memberInfo);
				}

				public new MemberInfo this[int index]
				{
					get { return base.BGetElementAt(index) as MemberInfo; }
				}
			}

	/// <summary>
	/// One tuple on an axis; Members holds one entry per dimension on that axis, in token order.
	/// </summary>
	public class Position
	{
		private MemberInfoCollection members;
		
		public Position()
		{
			members = new MemberInfoCollection();
		}

		public MemberInfoCollection Members
		{
			get { return members; }
		}
	}

	public class PositionCollection : Prism.Runtime.Common.Collections.CollectionBase
		{
			public PositionCollection()
			{
				this.list = new ArrayList();
			}

			public void Add(Position position)
			{
				base.BAdd(position);
			}

			public new Position this[int index]
			{
				get { return base.BGetElementAt(index) as Position; }
			}
		}

	internal sealed class ResultStringHandler
	{
		private AxisInfoCollection axisInfoCollection;
		private ArrayList cellValues;

		public ResultStringHandler(StringCollection strings, int countOfDimensionsOnColumns, int countOfDimensionsOnRows)
		{
			this.axisInfoCollection = new AxisInfoCollection();
			// Axis 0 always exists; axis 1 exists only when rows have dimensions, and
			// ResultStringIterator tells one-axis from two-axis results by Axes.Count.
			this.axisInfoCollection.Add(new AxisInfo());
			if (countOfDimensionsOnRows > 0)
			{
				this.axisInfoCollection.Add(new AxisInfo());
			}

			// Sometimes when you have empty axis the string result is empty
			if (strings.Count == 0)
			{
				// Values is still set to an empty list, so callers that read Values or its Count
				// never meet null.
				this.cellValues = new ArrayList();
				return;
			}

			StringTokenizer stringTokenizer = new StringTokenizer(strings,'\n');
			// Consumes the first token, which is never stored; the loop condition below then reads
			// the first member name.
			stringTokenizer.MoveNext();

			// Fetch Cols
			while (stringTokenizer.MoveNext() && stringTokenizer.Value != "<1>" && stringTokenizer.Value != "<2>")
			{
				Position position = new Position();
				
				// Fetch all dims on COLS
				for (int j = 0; j<countOfDimensionsOnColumns; j++)
				{
					// Name of Member
					string name = stringTokenizer.Value;
					stringTokenizer.MoveNext();
					// Unique Name of Member
					string uniqueName = stringTokenizer.Value;
					stringTokenizer.MoveNext();
					// Caption of Member
					string caption = stringTokenizer.Value;
					// Moves to the HasChildren token, where only the exact text "true" counts; any
					// other text, "True" included, gives false.
					stringTokenizer.MoveNext();
					// HasChildren of Member
					bool hasChildren = (stringTokenizer.Value == "true");
					stringTokenizer.MoveNext();
					// Level Unique Name of Member
					string levelUniqueName = stringTokenizer.Value;
					// New Member
					MemberInfo memberInfo = new MemberInfo(name, uniqueName, caption, hasChildren, levelUniqueName);
					// Add to Collection
					position.Members.Add(memberInfo);
					// If has next
					if (j<countOfDimensionsOnColumns-1)
					{
						// There is no move after the last dimension's level name, because the
						// outer while condition makes it, landing on the next position's first
						// token or on a marker.
						stringTokenizer.MoveNext();
					}
				}
				// Add to Collection
				this.axisInfoCollection[0].Positions.Add(position);
			}

			// Fetch Rows
			if (stringTokenizer.Value == "<1>")
			{
				// Uses the same five-token layout as the columns, with one member per row
				// dimension, and fills axis 1, which exists only when countOfDimensionsOnRows is
				// positive.
				while (stringTokenizer.MoveNext() && stringTokenizer.Value != "<2>")
				{
					Position position = new Position();

					// Fetch all dims on ROWS
					for (int j=0; j<countOfDimensionsOnRows; j++)
					{
						// Name
						string name = stringTokenizer.Value; 
						stringTokenizer.MoveNext();
						// Unique Name
						string uniqueName = stringTokenizer.Value;
						stringTokenizer.MoveNext();
						// Caption
						string caption = stringTokenizer.Value;
						stringTokenizer.MoveNext();
						// HasChildren
						bool hasChildren = (stringTokenizer.Value == "true");
						stringTokenizer.MoveNext();
						// Level Unique Name
						string levelUniqueName = stringTokenizer.Value;
						// New Member
						MemberInfo memberInfo = new MemberInfo(name, uniqueName, caption, hasChildren, levelUniqueName);
						// Add to Collection
						position.Members.Add(memberInfo);

						// If has next
						if (j<countOfDimensionsOnRows-1)
						{
							stringTokenizer.MoveNext();
						}
					}
					// Add to Collection
					this.axisInfoCollection[1].Positions.Add(position);
				}
			}

			// Fetch Values
			if (stringTokenizer.Value == "<2>")
			{
				int initialCapacity;
				if (this.axisInfoCollection.Count == 1)
				{
					initialCapacity = this.axisInfoCollection[0].Positions.Count; 
				}
				else
				{
					// Capacity is columns times rows; for example, 3 column positions and 4 row
					// positions give 12 cells.
					initialCapacity = this.axisInfoCollection[0].Positions.Count * this.axisInfoCollection[1].Positions.Count;
				}
				cellValues = new ArrayList(initialCapacity);
				// Cells are stored in stream order, and ResultStringIterator reads them by the
				// index row * columnCount + column.
				while (stringTokenizer.MoveNext())
				{
					string type = stringTokenizer.Value;
					stringTokenizer.MoveNext();
					string strValue = stringTokenizer.Value;

					// NA becomes null; a type token other than the four handled here adds no
					// entry.
					if (type == "NA")
					{
						cellValues.Add(null);
					}
					else if (type == "DBL")
					{
						try
						{
							double dValue = Convert.ToDouble(strValue);
							cellValues.Add(dValue);
						}
						catch (FormatException)
						{
							cellValues.Add(new ErroneousNumericValue(strValue));
						}

					}
					else if (type == "INT")
					{
						try
						{
							int iValue = Convert.ToInt32(strValue);
							cellValues.Add(iValue);
						}
						catch (FormatException)
						{
							cellValues.Add(new ErroneousNumericValue(strValue));
						}
					}
					else if (type == "STR")
					{
						string szValue = Convert.ToString(strValue);
						cellValues.Add(szValue);
					}
				}
			}
			else
			{
				// Without a "<2>" marker there are no cells, so the iterator's HasValues reports
				// false.
				this.cellValues = new ArrayList();
			}
		}

		public ArrayList Values
		{
			get { return cellValues; }
		}

		public AxisInfoCollection Axes
		{
			get { return axisInfoCollection; }
		}
	}
}
