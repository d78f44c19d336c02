namespace Prism.Libraries.QuestionComposition.Data.Parameterization
{
	/// <summary>
	/// Collection of IParameterized objects.
	/// </summary>
	public class ParameterizedObjectCollection
	{
		#region --> Private Member Declaration ..........

		private System.Collections.ArrayList _List;

		#endregion  // Private Member Declaration

		#region --> Constructor .........................

		/// <summary>
		/// Constructor
		/// </summary>	
		internal ParameterizedObjectCollection()
		{
			this._List = new System.Collections.ArrayList();
		}

		#endregion  // Constructor

		#region --> Public and Protected Methods ........

		/// <summary>
		/// Adds a new IParameterized object to the collection
		/// </summary>
		/// <param name="parameterizedObject">IParameterized Object</param>
		internal void Add(IParameterized parameterizedObject)
		{
			// Duplicates are allowed, so one object can appear more than once. Remove then takes
			// out only the first occurrence.
			this._List.Add(parameterizedObject);
		}

		/// <summary>
		/// Removes an IParameterized object from the collection
		/// </summary>
		/// <param name="parameterizedObject">IParameterized object</param>
		internal void Remove(IParameterized parameterizedObject)
		{
			this._List.Remove(parameterizedObject);
		}

		/// <summary>
		/// Removes the IParameterized object at the specified index from the collection
		/// </summary>
		/// <param name="index">Index/Position of the IParameterized object</param>
		internal void RemoveAt(int index)
		{
			this._List.RemoveAt(index);
		}

		/// <summary>
		/// Clears the entire collection
		/// </summary>
		internal void Clear()
		{
			this._List.Clear();
		}

		/// <summary>
		/// Gets index/position of the specified IParameterized object
		/// </summary>
		/// <param name="parameterizedObject">IParameterized Object</param>
		/// <returns>Index/Position of the specified IParameterized object</returns>
		public int IndexOf(IParameterized parameterizedObject)
		{
			// Returns -1 when the object is absent, which is what Contains below relies on.
			return this._List.IndexOf(parameterizedObject);
		}

        /// <summary>
        /// Returns a bool value indicating whether the
        /// specified IParameterized object is contained
        /// in the collection or not.
        /// </summary>
        /// <param name="parameterizedObject">IParameterized Object</param>
        /// <returns>Specifies whether the Parameterized Object is present in collection object or not</returns>
        public bool Contains(IParameterized parameterizedObject)
        {
            return (this.IndexOf(parameterizedObject) >= 0);
        }

		#endregion  // Public and Protected Methods

		#region --> Public Properties ...................

		/// <summary>
		/// Gets total number of IParameterized objects
		/// in the collection
		/// </summary>
		public int Count
		{
			get	{ return this._List.Count; }
		}

		/// <summary>
		/// Gets the IParameterized object present at
		/// the specified index/position
		/// </summary>
		public IParameterized this[int index]
		{
			get { return (IParameterized)this._List[index]; }
		}

		#endregion  // Public Properties
	}
}
