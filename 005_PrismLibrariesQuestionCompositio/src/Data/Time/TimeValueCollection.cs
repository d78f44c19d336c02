/*
 * Keeps an ordered collection of TimeValue items, indexes them a second time by DateTime, and
 * tracks the smallest and largest Value. Every add, insert, set and remove updates the base list,
 * the DateTime table and the Min/Max bounds together, so the three stay in step. Additions only
 * widen the bounds. Removals and replacements rescan every item, because the removed value may
 * have been the minimum or maximum. Serialize writes the items and bounds as XML, and the string
 * constructor reads that same shape back.
 */
using System;
using System.Collections;

using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Time;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers.Selection;

using Prism.Runtime.Common;
using Prism.Runtime.Common.Collections;

using System.IO;
using System.Xml;

namespace Prism.Libraries.QuestionComposition.Data.Time
{
	public class TimeValueCollection : Prism.Runtime.Common.Collections.DictionaryBase
	{
		/// <summary>
		/// Second index, keyed by each item's DateTime, that lets ContainsDate and the DateTime
		/// indexer answer without scanning the list; because it is a Hashtable, two items with the
		/// same DateTime cannot both be stored.
		/// </summary>
		private System.Collections.Hashtable TimeValuesTable;
		private bool oMinMaxSet = false;
		/// <summary>
		/// The bounds start at the opposite extremes so the first value added replaces both; e.g.
		/// adding 7 to an empty collection gives Min 7 and Max 7.
		/// </summary>
		private double oMin = Double.MaxValue;
		private double oMax = Double.MinValue;

		public TimeValueCollection()
		{
			list = new ArrayList();
			hashtable = new Hashtable();
			caseSensitive = false;
			TimeValuesTable = new Hashtable();
		}

		/// <summary>
		/// Reads the XML made by Serialize: the outer element's attributes restore the flag and
		/// bounds, then each TimeValue child is added through Add.
		/// </summary>
		public TimeValueCollection(string xml)
			: this()
		{
			StringReader sr = new StringReader(xml);
			XmlTextReader xtr = new XmlTextReader(sr);
			// A null resolver stops the reader from fetching external resources that the XML
			// refers to.
			xtr.XmlResolver = null;
			xtr.Read();
			// The loop runs while the reader is on a TimeValue node or an opening
			// TimeValueCollection node, and stops at the first other node, such as the closing
			// collection tag.
			while (xtr.Name.Equals("TimeValue") || (xtr.Name.Equals("TimeValueCollection") && xtr.NodeType != XmlNodeType.EndElement))
			{
				if (xtr.Name.Equals("TimeValueCollection") && xtr.NodeType != XmlNodeType.EndElement)
				{
					string minMaxSet = xtr.GetAttribute("MinMaxSet");
					if (!string.IsNullOrEmpty(minMaxSet))
					{
						oMinMaxSet = bool.Parse(minMaxSet);
					}
						
					string minVal = xtr.GetAttribute("MinValue");
					if (!string.IsNullOrEmpty(minVal))
					{
						double d = 0;
						if (double.TryParse(minVal, out d))
						{
							oMin = d;
						}
						else
						{
							// A MinValue attribute that does not parse as a double falls back to
							// 0, and a MaxValue attribute that does not parse falls back to 100.
							oMin = 0;
						}
					}

					string maxVal = xtr.GetAttribute("MaxValue");
					if (!string.IsNullOrEmpty(maxVal))
					{
						double d = 100;
						if (double.TryParse(maxVal, out d))
						{
							oMax = d;
						}
						else
						{
							oMax = 100;
						}
					}

					// Moves past the collection element so the next test sees its first child.
					xtr.Read();
				}
				if (xtr.Name.Equals("TimeValue") && xtr.NodeType != XmlNodeType.EndElement)
				{
					// ReadOuterXml consumes the whole TimeValue element and leaves the reader on
					// the next node, so this branch needs no Read of its own. Add then widens the
					// restored bounds, e.g. a stored MinValue of 5 and an item with Value 3 give
					// Min 3.
					TimeValue tvInput = new TimeValue(xtr.ReadOuterXml());
					Add(tvInput);
				}
			}
			xtr.Close();
		}

		#region Data Modification

		public void Add(TimeValue tv)
		{
			this.BAdd(tv);
			// Hashtable.Add throws ArgumentException if an item with this DateTime is already
			// held.
			TimeValuesTable.Add(tv.DateTime, tv);
			UpdateMinMax(tv);
		}

        /// <summary>
        /// Widens the bounds with one value only, which is correct just for additions; it never
        /// narrows them.
        /// </summary>
        private void UpdateMinMax(TimeValue tv)
		{
			if (tv.Value > oMax)
			{
				oMax = tv.Value;
			}
			if (tv.Value < oMin)
			{
				oMin = tv.Value;
			}
			oMinMaxSet = true;
		}

		/// <summary>
		/// Rescans all items to rebuild both bounds. On an empty collection the bounds stay at
		/// Double.MaxValue and Double.MinValue while the flag still becomes true.
		/// </summary>
		private void UpdateMinMax()
		{
			oMin = Double.MaxValue;
			oMax = Double.MinValue;

			for (int i = 0;i < Count;i++)
			{
				if (this[i].Value > oMax)
				{
					oMax = this[i].Value;
				}
				if (this[i].Value < oMin)
				{
					oMin = this[i].Value;
				}
			}
			oMinMaxSet = true;
		}

		public void Remove(TimeValue tv)
		{
			this.BRemove(tv);
			TimeValuesTable.Remove(tv.DateTime);
			UpdateMinMax();
		}

		public void Remove(string timeMemberUniqueName)
		{
			// The item is looked up by key before BRemoveKey, because its DateTime cannot be found
			// once it is gone from the base list.
			TimeValuesTable.Remove(this[timeMemberUniqueName].DateTime);
			this.BRemoveKey(timeMemberUniqueName);
			UpdateMinMax();
		}
		
		public void RemoveAt(int index)
		{
			TimeValuesTable.Remove(this[index].DateTime);
			this.BRemoveAt(index);
			UpdateMinMax();
		}

		/// <summary>
		/// Removes the DateTime entries of the items in the range, then the items from the list.
		/// </summary>
		public void RemoveRange(int index, int count)
		{
			// The DateTime entries are removed first, while indices index to index + count - 1
			// still point at the items being removed.
			for (int i = index; i < index + count; i++)
			{
				TimeValuesTable.Remove(this[i].DateTime);
			}
			this.BRemoveRange(index, count);
			UpdateMinMax();
		}

		public void Insert(int index, TimeValue tv)
		{
			this.BInsert(index, tv);
			TimeValuesTable.Add(tv.DateTime, tv);
			UpdateMinMax(tv);
		}

		public void InsertRange(int index, TimeValueCollection tvc)
		{
			// Inserts the other collection's items into the list and adds each to the
			// DateTime table.
			this.BInsertRange(index, tvc.list);
			// Each incoming DateTime must be absent from this collection, or Hashtable.Add throws
			// partway through the loop.
			for (int i = 0; i < tvc.Count; i++)
			{
				TimeValuesTable.Add(tvc[i].DateTime, tvc[i]);
				UpdateMinMax(tvc[i]);
			}
		}

		public void Clear()
		{
			this.BClear();
			TimeValuesTable.Clear();
			// Unlike a rescan of an empty list, Clear also resets the flag to false.
			oMin = Double.MaxValue;
			oMax = Double.MinValue;
			oMinMaxSet = false;
		}

		#endregion

		public int IndexOf(TimeValue tv)
		{
			return this.BIndexOf(tv);
		}

		public int IndexOf(string timeMemberUniqueName)
		{
			return this.BIndexOfKey(timeMemberUniqueName);
		}

		public bool Contains(TimeValue tv)
		{
			return this.BContains(tv);
		}

		public bool Contains(string timeMemberUniqueName)
		{
			return this.BContainsKey(timeMemberUniqueName);
		}

		// Gets if the collection contains a TimeValue with a given DateTime.
		public bool ContainsDate(DateTime dt)
		{
			return TimeValuesTable.ContainsKey(dt);
		}

		// Gets if the collection contains a TimeValue that has a matching Month and Year of the given DateTime.
		public bool ContainsMonthDates(DateTime dt)
		{
			// Linear scan that matches on month and year only, so any day in the same month of the
			// same year counts.
			for (int i = 0; i < this.Count; i++)
			{
				DateTime tempDateTime = this[i].DateTime;
				if (tempDateTime.Month == dt.Month)
				{
					if (this[i].DateTime.Year == dt.Year)
					{
						return true;
					}
				}
			}
			return false;
		}

		#region Properties
        public double Max
		{
			get
			{
				return oMax;
			}
		}

		public double Min
		{
			get
			{
				return oMin;
			}
		}

        public TimeValue this[int index]
		{
			get
			{
				return this.BGetElementAt(index) as TimeValue;
			}
			set
			{
				// The old item's DateTime is dropped before the slot is overwritten; afterwards a
				// full rescan runs, since the replaced value may have set a bound.
				TimeValuesTable.Remove(this[index].DateTime);
				this.BSetElementAt(index, value);
				TimeValuesTable.Add(value.DateTime, value);
				UpdateMinMax();
			}
		}

        public TimeValue this[string timeMemberUniqueName]
		{
			get
			{
                return this.BGetElementByKey(timeMemberUniqueName) as TimeValue;
			}
			set
			{
                // A null old value means the key is new, so there is no DateTime entry to remove.
                TimeValue oldValue = this[timeMemberUniqueName];
                if (oldValue != null)
                {
                    TimeValuesTable.Remove(oldValue.DateTime);
                }
                this.BSetElementByKey(timeMemberUniqueName, value);
                TimeValuesTable.Add(value.DateTime, value);
                UpdateMinMax();
			}
		}

        public TimeValue this[DateTime dateTime]
        {
            get
            {
                // An absent date makes the Hashtable return null, so this indexer returns null
                // instead of throwing.
                return TimeValuesTable[dateTime] as TimeValue;
            }
        }

		#endregion

		public String Serialize()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			StringWriter sw = new StringWriter(sb);
			XmlTextWriter xtw = new XmlTextWriter(sw);
			xtw.WriteStartElement("TimeValueCollection");
			// The flag and both bounds are written as attributes so the string constructor can
			// restore them.
			xtw.WriteAttributeString("MinMaxSet", oMinMaxSet.ToString());
			xtw.WriteAttributeString("MinValue", oMin.ToString());
			xtw.WriteAttributeString("MaxValue", oMax.ToString());
			for (int i = 0; i < this.Count; i++)
			{
				// WriteRaw inserts each item's own XML unescaped, in list order.
				xtw.WriteRaw(this[i].Serialize());
			}
			xtw.WriteEndElement();
			return sb.ToString();
		}
	}
}
