/*
 * Ordered collection of report rows. Rows with a non-empty key can also be looked up by that key.
 * The count of visible rows is cached, and every method that changes the rows or their visibility
 * through the collection resets the cache. CountVisibleFields counts visible fields only inside
 * visible rows and is never cached.
 */
using System;
using System.Collections.Generic;

namespace LanveRel.GridServices
{
	public class ReportRowCollection
    {
        /// <summary>
        /// Rows without a key live only in this list. The string indexer throws
        /// KeyNotFoundException for any key that is not registered.
        /// </summary>
        protected List<ReportRow> list = new List<ReportRow>();
        private Dictionary<string, ReportRow> table = new Dictionary<string, ReportRow>();

        protected int countVisibleRows = -1;

        public ReportRowCollection()
        {

        }

        /// <summary>
        /// The count is recomputed on each call, so changes to visibility or rows are reflected.
        /// </summary>
        public int CountVisibleFields 
        {
            get
            {
                int countVisibleFields = 0;
                ReportRow row = null;

                // Visible fields in hidden rows are skipped. A visible row with 2 of 3 fields
                // visible plus a hidden row with 4 visible fields gives 2.
                for (int i = 0; i < list.Count; i++)
                {
                    row = list[i];
                    if (row.Visible == true)
                    {
                        for (int j = 0; j < row.Count; j++)
                            if (row[j].Visible == true)
                                countVisibleFields++;
                    }
                }

                return countVisibleFields;
            }
        }

        public int CountVisibleRows 
        {
            get
            {
                // Cached after the first call, including a result of 0; HideHeaders, ShowHeaders,
                // Add, Remove and Clear reset it.
                if (this.countVisibleRows != -1)
                    return this.countVisibleRows;

                int countVisibleRows = 0;
                
                for (int i = 0; i < list.Count; i++)
                    if (list[i].Visible == true)
                        countVisibleRows++;

                return this.countVisibleRows = countVisibleRows;
            }
        }

		public int Count 
		{
			get
			{
				return list.Count;
			}
        }

		public ReportRow this[int index]
		{
			get
			{
				return list[index];
			}
		}

		public ReportRow this[string key]
		{
			get
			{
				return table[key];
			}
        }
        
        /// <summary>
        /// Hides every row. Because the cache is reset, the next CountVisibleRows recounts and
        /// returns 0.
        /// </summary>
        public void HideHeaders() 
        {
            countVisibleRows = -1;
            for (int i = 0; i < list.Count; i++) 
            {
                list[i].Visible = false;
            }
        }

        public void ShowHeaders() 
        {
            countVisibleRows = -1;
            for (int i = 0; i < list.Count; i++) 
            {
                list[i].Visible = true;
            }
        }

        public int IndexOf(ReportRow row) 
        {
            return list.IndexOf(row);
        }

		/// <summary>
		/// A second row with the same non-empty key makes Dictionary.Add throw ArgumentException
		/// after the row has already been appended to the list.
		/// </summary>
		public void Add(ReportRow row)
		{
			list.Add(row);
            countVisibleRows = -1;
            if (row.Key != null && row.Key.Length > 0)
                table.Add(row.Key, row);
        }

		/// <summary>
		/// Removes the key entry using the row's current Key. A row without a key is removed from
		/// the list only.
		/// </summary>
		public void Remove(ReportRow row)
		{
			list.Remove(row);
            countVisibleRows = -1;
            if (row.Key != null && row.Key.Length > 0)
                table.Remove(row.Key);
        }

        public void ClearCells()
        {
            for (int i = 0; i < list.Count; i++)
            {
                ReportRow row = list[i];
                row.ClearCells();
            }
        }

		public void Clear()
		{
			list.Clear();
            table.Clear();
            countVisibleRows = -1;
		}
	}
}
