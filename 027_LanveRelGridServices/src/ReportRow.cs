/*
 * Holds the ordered fields of one report row and keeps several lookups in step: list order, key to
 * field, key to index, and dimension unique name to dimension field. Add and Remove keep these
 * lookups matched and then recompute each field's Position. Position is a column offset in which a
 * dimension field occupies as many slots as it has visible children. EmptyReportRow is the
 * zero-field form of the same row interface.
 */
using System.Collections;
using System.Collections.Generic;

using Prism.Libraries.QuestionComposition.Data;

namespace LanveRel.GridServices
{
	public class ReportRow: IReportRow
	{
        public const string DIMENSION_FIELDS_ROW = "DIMENSION_ROW";
        public const string LEVEL_FIELDS_ROW = "LEVEL_ROW";

        protected string key;
		protected ArrayList list = new ArrayList();
		protected Hashtable table = new Hashtable();
        protected Hashtable dimTable = new Hashtable();

        /// <summary>
        /// Maps each field key to its index in list. Remove rebuilds it completely because later
        /// indices shift.
        /// </summary>
        protected Hashtable orderTable = new Hashtable();
        protected bool visible = true;

        public ReportRow() 
        {
        }

        public ReportRow(string key)
        {
            this.key = key;
        }

        public string Key
        {
            get
            {
                return key;
            }
            set
            {
                key = value;
            }
        }

        public bool Visible
        {
            get
            {
                return visible;
            }
            set
            {
                visible = value;
            }
        }

		public FieldRange this[int index]
		{
			get
			{
				return list[index] as FieldRange;
			}
		}

		public FieldRange this[string key]
		{
			get
			{
				return table[key] as FieldRange;
			}
		}

        /// <summary>
        /// The field must belong to this row. A missing key gives null from the Hashtable, and
        /// unboxing that to int throws.
        /// </summary>
        public int IndexOf(FieldRange field) 
        {
            return (int) orderTable[field.Key];
        }

		public int Count 
        {
			get
			{
				return list.Count;
			}
		}

        public int CountVisibleFields
        {
            get
            {
                int count = 0;
                for (int i = 0; i < list.Count; i++)
                {
                    if ((list[i] as FieldRange).Visible == true)
                        count++;
                }

                return count;
            }
        }

        public FieldRange GetFieldByDimensionality(IDimension dimension) 
        {
            FieldRange range = dimTable[dimension.UniqueName] as FieldRange;

            return range;
        }

		/// <summary>
		/// Keys must be unique within the row, because Hashtable.Add throws ArgumentException on a
		/// duplicate. The new index is list.Count - 1, which is taken after the field is appended.
		/// </summary>
		public void Add(FieldRange field)
		{
			list.Add(field);
			table.Add(field.Key, field);
            orderTable.Add(field.Key, list.Count - 1);

            // Only the first dimension field for a given unique name is registered. Later fields
            // of the same dimension can still be reached by key or index, but not through
            // GetFieldByDimensionality.
            if (field is DimensionFieldRange && 
                false == dimTable.ContainsKey((field as DimensionFieldRange).Dimensionality.UniqueName))
                dimTable.Add((field as DimensionFieldRange).Dimensionality.UniqueName, field as DimensionFieldRange);

            field.ParentRow = this;
            ReCalculatePositions();
        }

		public void Remove(FieldRange field)
		{
			list.Remove(field);
			table.Remove(field.Key);

            // For example, removing b from [a,b,c] rebuilds the map as a→0 and c→1.
            orderTable.Clear();
            for (int i = 0; i < list.Count; i++) 
                orderTable.Add((list[i] as FieldRange).Key, i);

            if (field is DimensionFieldRange)
                dimTable.Remove((field as DimensionFieldRange).Dimensionality.UniqueName);

            ReCalculatePositions();
		}

        /// <summary>
        /// Every entry must also be an IMatrixRange. Otherwise the cast gives null and the Clear
        /// call throws.
        /// </summary>
        public void ClearCells() 
        {
            for (int i = 0; i < list.Count; i++)
            {
                IMatrixRange range = list[i] as IMatrixRange;
                range.Cells.Clear();
            }
        }

		public void Clear()
		{
			table.Clear();
			list.Clear();
            dimTable.Clear();
            orderTable.Clear();
		}

        /// <summary>
        /// Example: a dimension field with 3 visible children, then a visible plain field, then a
        /// dimension field with none, get positions 0, 3 and 4. A following field would get 5. A
        /// dimension field always advances by at least one. A hidden plain field shares its
        /// position with the next field.
        /// </summary>
        public void ReCalculatePositions() 
        {
            int position = 0; 
            int childCount = 0;

            for (int i = 0; i < list.Count; i++) 
            {
                FieldRange rr = list[i] as FieldRange;

                rr.Position = position;
                if (rr is DimensionFieldRange)
                {
                    childCount = rr.CountVisibleChildren(false);
                    if (childCount == 0)
                       position++;
                    else
                        position += childCount;
                }
                else
                {
                    if(rr.Visible == true)
                        position++;
                }
            } // for

        }
	}
}
