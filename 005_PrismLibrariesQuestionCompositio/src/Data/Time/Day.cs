/*
 * Wraps a day-level member with the year, month and day numbers read from its DateTimeInfo, and
 * keeps such days in a dictionary that holds them in insertion order in a list and finds them by
 * key through a hashtable. Add is internal, so only this assembly can fill the dictionary.
 */
using System;

using Prism.Runtime.Common.Collections;

namespace Prism.Libraries.QuestionComposition.Data.Time {
	public class Day : IDictionaryElement {

		private int day;
		private int month;
		private int year;
		string key;
		IMember member;

		/// <summary>
		/// The member must not be null and must carry DateTimeInfo, because all three numbers are
		/// read from it here.
		/// </summary>
		internal Day(IMember member) {
			this.day = member.DateTimeInfo.Day;
			this.month = member.DateTimeInfo.Month;
			this.year = member.DateTimeInfo.Year;
			// The key is the day number alone, e.g. "7" for the seventh, so string lookups only
			// tell apart days of one month.
			this.key = this.day.ToString();
			this.member = member;
		}

		/// <summary>
		/// Gets the yearVal.
		/// </summary>
		public int YearVal {
			get {
				return this.year;
			}
		}

		/// <summary>
		/// Gets the MonthVal. 
		/// </summary>
		public int MonthVal {
			get {
				return this.month;
			}
		}

		/// <summary>
		/// Gets the dayVakl.
		/// </summary>
		public int DayVal {
			get {
				return this.day;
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

	public class DayReadOnlyDictionary : DictionaryBase {

		#region Constructors

		/// <summary>
		/// Both backing stores are created here; Add fills them and every lookup below reads them.
		/// </summary>
		internal DayReadOnlyDictionary() {
			list = new System.Collections.ArrayList();
			hashtable = new System.Collections.Hashtable();
		}

		#region Backing Interface

		internal void Add(Day day) {
			BAdd(day);
		}
		#endregion
		#endregion

		#region Public Methods
		#endregion

		#region Index Retrivers

		public int IndexOf(Day day) {
			return BIndexOf(day);
		}

		public int IndexOf(string day) {
			return BIndexOfKey(day);
		}
		#endregion

		#region Contains Methods
		public bool Contains(Day day) {
			return BContains(day);
		}

		public bool Contains(string day) {
			return BContainsKey(day);
		}
		#endregion

		#region Indexers
		public Day this[int index] {
			get {
				return BGetElementAt(index) as Day;
			}
		}

		public Day this[string day] {
			get {
				return BGetElementByKey(day) as Day;
			}
		}
		#endregion
	}
}
