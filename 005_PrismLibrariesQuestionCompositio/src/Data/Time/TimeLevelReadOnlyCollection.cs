/*
 * Holds time levels in insertion order, with lookup by position or by string key. Reads are
 * public, but Add and Clear are internal, so only this assembly can change the contents. String
 * lookups match whatever key each level supplies to the base class.
 */
using System;

using Prism.Runtime.Common.Collections;

namespace Prism.Libraries.QuestionComposition.Data.Time {
	public class TimeLevelReadOnlyCollection : DictionaryBase {

		#region Constructors

		internal TimeLevelReadOnlyCollection() {
			list = new System.Collections.ArrayList();
			hashtable = new System.Collections.Hashtable();
		}
		#region Backing Interface

		internal void Add(ITimeLevel timeLevel) {
			BAdd(timeLevel);
		}

		/// <summary>
		/// Clearing empties the collection so that Add can fill it again.
		/// </summary>
		internal void Clear() {
			BClear();
		}
		#endregion
		#endregion

		#region Public Methods
		#endregion

		#region Index Retrivers

		public int IndexOf(ITimeLevel timeLevel) {
			return BIndexOf(timeLevel);
		}

		public int IndexOf(string levelName) {
			return BIndexOfKey(levelName);
		}
		#endregion

		#region Contains Methods
		public bool Contains(ITimeLevel timeLevel) {
			return BContains(timeLevel);
		}

		public bool Contains(string levelName) {
			return BContainsKey(levelName);
		}
		#endregion

		#region Indexers
		public ITimeLevel this[int index] {
			get {
				return BGetElementAt(index) as ITimeLevel;
			}
		}

		public ITimeLevel this[string name] {
			get {
				return BGetElementByKey(name) as ITimeLevel;
			}
		}
		#endregion
	}
}
