/*
 * Wraps a month-level member, or a bare year and month pair, together with its own day dictionary,
 * and keeps such months in a keyed, ordered dictionary. The key is the month number alone, so a
 * lookup by "3" only tells apart months within one year.
 */
using System;

using Prism.Runtime.Common.Collections;

namespace Prism.Libraries.QuestionComposition.Data.Time {
	public class Month : IDictionaryElement {

		private int year;
		private int month;
		string key;
		IMember member;
		DayReadOnlyDictionary days;

		internal Month(IMember member) {
			this.month = member.DateTimeInfo.Month;
			this.year = member.DateTimeInfo.Year;
			this.key = this.month.ToString();
			// The day dictionary starts empty, and its Add is internal, so days can be filled in
			// only from this assembly.
			this.days = new DayReadOnlyDictionary();
			this.member = member;
		}

		/// <summary>
		/// A month built this way has no backing member, so Member returns null and callers must
		/// check before using it.
		/// </summary>
		internal Month(int year, int month) {
			this.month = month;
			this.year = year;
			this.key = month.ToString();
			this.days = new DayReadOnlyDictionary();
			this.member = null;
		}

		public int YearVal {
			get {
				return this.year;
			}
		}

		public int MonthVal {
			get {
				return this.month;
			}
		}

		public DayReadOnlyDictionary Days {
			get {
				return this.days;
			}
		}

		public IMember Member {
			get {
				return this.member;
			}
		}

		#region IDictionaryElement Members

		object IDictionaryElement.Key {
			get {
				return this.key;
			}
		}
		#endregion
	}

	public class MonthReadOnlyDictionary : DictionaryBase {

		#region Constructors

		/// <summary>
		/// Both stores must exist before Add, IndexOf, Contains or the indexers run, since each one
		/// reads them.
		/// </summary>
		internal MonthReadOnlyDictionary() {
			list = new System.Collections.ArrayList();
			hashtable = new System.Collections.Hashtable();
		}		
		#region Backing Interface

		internal void Add(Month month){
			BAdd(month);
		}
		#endregion
		#endregion

		#region Public Methods
		#endregion

		#region Index Retrivers

		public int IndexOf(Month month) {
			return BIndexOf(month);
		}

		public int IndexOf(string month) {
			return BIndexOfKey(month);
		}
		#endregion

		#region Contains Methods
		public bool Contains(Month month) {
			return BContains(month);
		}

		public bool Contains(string month) {
			return BContainsKey(month);
		}
		#endregion

		#region Indexers
		public Month this[int index] {
			get {
				return BGetElementAt(index) as Month;
			}
		}

		public Month this[string month] {
			get {
				return BGetElementByKey(month) as Month;
			}
		}
		#endregion
	}
}
