using System;
using System.Text;
using System.Collections;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Runtime.Common.Collections;




namespace Prism.Libraries.QuestionComposition.Data
{
	/// <summary>
	///	Declares a strongly type, read only, collection of tuples.	
    ///	
	///	Please note that a tuple collection is actually a list of tuples. Each tuple in the
	/// collection must have the same dimensionality, of the tuple collection itself contains
	/// no tuples.
	/// </summary>
	public class TupleCollection : Prism.Runtime.Common.Collections.CollectionBase, ITupleEnumerator
	{
		/// <summary>
		/// True while the collection is empty or was emptied; set false once an item is added to a
		/// non-empty collection.
		/// </summary>
		bool dimensionalityChanged;
    
		/// <summary>
		///		Constructor
		///		This autmatically will derive the dimensionaltiy from the tuples in the collection
		///	    During an intermediate state the dimensionaltiy may differ for a single tuple during
		///		the process of foring.
		///		This collection will enforce align tuples with one another
		/// </summary>
		public TupleCollection()
		{
			this.list = new ArrayList();
			this.dimensions = null;
			this.dimensionalityChanged = true;
		}

		#region Methods

        /// <summary>
        /// Each member must be an IMemberExpression, otherwise the cast throws
        /// InvalidCastException.
        /// </summary>
        private static string CreateTupleKey(ITuple tuple)
        {
            DimensionReadOnlyCollection dims = new DimensionReadOnlyCollection();
            for (int i = 0; i < tuple.DimensionCount; i++)
            {
                dims.Add(((IMemberExpression)tuple[i]).ParentDimension);
            }
            return CreateTupleKey(dims);
        }

        /// <summary>
        /// The key joins the dimensions' string forms with "***"; e.g. dimensions A, B, C give
        /// "A***B***C". Order matters, so the same dimensions in another order give another key.
        /// </summary>
        private static string CreateTupleKey(IDimensionEnumerator dimensions)
        {
            StringBuilder tupleKey = new StringBuilder();
            int count = dimensions.Count;
            int countMinusOne = count -1;

            for (int i = 0; i < count; i++)
            {
                tupleKey.Append(dimensions[i]);
                if (i != countMinusOne)
                {
                    tupleKey.Append("***");
                }
            }

            return tupleKey.ToString();
        }

		/// <summary>
		/// Checks that every tuple in tuples shares the first tuple's key and that the key matches
		/// this collection's known dimensions. An empty collection always passes.
		/// </summary>
		private void ValidateTupleDimensions(TupleCollection tuples)
		{
			if (tuples.Count == 0)
			{
				return;
			}
			
			string token = TupleCollection.CreateTupleKey(tuples[0]);
            for (int i = 1; i < tuples.Count; i++)
            {
                if (token != TupleCollection.CreateTupleKey(tuples[i]))
                {
                    throw new InvalidOperationException("Added tuple does not have the same dimensionality as other tuples in the collection.");
                }
            }

            // Skipped while this collection has no known dimensions, so the first tuples set the
            // dimensionality.
            if (this.dimensions != null && this.dimensions.Count > 0 && token != TupleCollection.CreateTupleKey(this.dimensions))
            {
                throw new InvalidOperationException("Added tuple does not have the same dimensionality as other tuples in the collection.");
            }
        }

        private void ValidateTupleDimensions(ITuple tuple)
        {
            // Wraps the single tuple in a temporary collection so the range check can be reused.
            TupleCollection tuples = new TupleCollection();
            tuples.AddWithoutValidating(tuple);
            this.ValidateTupleDimensions(tuples);
        }

        /// <summary>
        /// Dimensionality comes from the first tuple only; others are assumed to match because adds
        /// validate them.
        /// </summary>
        private void DetermineDimensionality()
        {
            this.dimensions = new DimensionReadOnlyCollection();
            if (this.Count > 0)
            {
                for (int i = 0; i < this[0].DimensionCount; i++)
                {
                    if (this.dimensions.Contains(((IMemberExpression)this[0][i]).ParentDimension))
                    {
                        throw new InvalidOperationException("Duplicate Dimensions in TupleCollection.");
                    }

                    this.dimensions.Add(((IMemberExpression)this[0][i]).ParentDimension);
                }
            }
        }

        /// <summary>
        /// Skips validation to avoid recursion when building the temporary collection used for
        /// validation.
        /// </summary>
        private void AddWithoutValidating(ITuple tuple)
        {
            base.BAdd(tuple);
        }

		/// <summary>
		///		Method to add a tuple to the end of the collection; however, this method also checks
		///		to see the derived dimensionality of this tuple is equal to existing dimensionaltiy
		///		of this collection.
		///		If not, an exception will be raised
		/// </summary>
		public void Add(ITuple tuple)
		{
            // Null tuples are stored without validation; a null first tuple would make
            // DetermineDimensionality fail on DimensionCount.
            if (tuple != null)
            {
                this.ValidateTupleDimensions(tuple);
            }

		    if (this.Count > 0)
			{
				this.dimensionalityChanged = false;
			}

		    base.BAdd(tuple);
			// Dimensions are derived only when the collection goes from empty to one tuple.
			if (this.Count == 1)
			{
				this.DetermineDimensionality();
			}
		}

		/// <summary>
		///		This method also validates that the added tuple matches the existing dimensionality
		///		of this collection, the exception is thrown if not. It also handles the case where
		///		the dimensionality changes for the collection.
		/// </summary>
		public void AddRange(TupleCollection tuples)
		{
		    if (tuples != null && tuples.Count > 0)
		    {
		        this.ValidateTupleDimensions(tuples);
		    }

		    if (this.Count > 0)
            {
                this.dimensionalityChanged = false;
            }

			this.InsertRange(this.Count, tuples);
			// True only when this collection was empty before, so the inserted tuples define the
			// dimensionality.
			if (this.Count == tuples.Count)
			{
				this.DetermineDimensionality();
			}

		}

		/// <summary>
		///		Inserts a tuple but validates the tuple matches the existing dimensionaltiy of
		///		this collection; if not, and exception is raised
		/// </summary>
		public void Insert(int index, ITuple tuple)
		{
            if (tuple != null)
            {
                this.ValidateTupleDimensions(tuple);
            }

            // Ensures dimensions is non-null before the insert. On an empty collection this yields
            // an empty collection, and the check at a count of one then rebuilds it.
            if (this.dimensions == null)
            {
                this.DetermineDimensionality();
            }

            if (this.Count > 0)
            {
                this.dimensionalityChanged = false;   
            }

			base.BInsert(index, tuple);
			if (this.Count == 1)
			{
				this.DetermineDimensionality();
			}
		}

		/// <summary>
		///		Inserts another collection of tuples into this one and validates the dimensionaltiy
		///		of the collection being added to determine it matches the collection being inserted
		///		into. If not an exception is raised
		/// </summary>
		public void InsertRange(int index, TupleCollection tuples)
		{
		    if (tuples != null && tuples.Count > 0)
		    {
		        this.ValidateTupleDimensions(tuples);
		    }

		    if (this.Count > 0)
            {
                this.dimensionalityChanged = false;
            }

			// Reads tuples.list directly, so a null tuples argument throws here after passing the
			// earlier check.
			base.BInsertRange(index, tuples.list);
			if (this.Count == tuples.Count)
			{
				this.DetermineDimensionality();
			}
		}

		/// <summary>
		///		Removes a tuple from his collection
		/// </summary>
		public void Remove(ITuple tuple)
		{
            if (tuple == null)
            {
                return;
            }

		    base.BRemove(tuple);

			//BugFix: 5-7-04
			//Bug: When the last tuple is removed from the Tuple  collection, the dimensions collection is not reset.
			//Also The DimensionalityChanged flag is also reset to true so on next Add or Insert, 
			//DetermineDimensionality() method  is called.

            if(this.Count==0)
            {
                this.dimensions = null;
				this.dimensionalityChanged = true;
            }
		}

		/// <summary>
		///		Removes a tuple from a particular index
		/// </summary>
		public void RemoveAt(int index)
		{
			base.BRemoveAt(index);

			//BugFix: 5-7-04
			//Bug: When the last tuple is removed from the Tuple  collection, the dimensions collection is not reset.
			//Also The DimensionalityChanged flag is also reset to true so on next Add or Insert, 
			//DetermineDimensionality() method  is called.

            if(this.Count==0)
            {
                this.dimensions = null;
				this.dimensionalityChanged = true;
            }

		}

		/// <summary>
		///		Removes a range of tuples from a particular index
		/// </summary>
		public void RemoveRange(int index, int count)
		{
			base.BRemoveRange(index, count);
			//BugFix: 5-7-04
			//Bug: When the last tuple is removed from the Tuple  collection, the dimensions collection is not reset.
			//Also The DimensionalityChanged flag is also reset to true so on next Add or Insert, 
			//DetermineDimensionality() method  is called.

            if(this.Count==0)
            {
                this.dimensions = null;
				this.dimensionalityChanged = true;
            }

		}

		/// <summary>
		///		Clears the collection
		/// </summary>
		public void Clear()
		{
			base.BClear();
			this.dimensions = null;
			this.dimensionalityChanged = true;
		}

		/// <summary>
		///		Returns the index of a tuple in the collection
		/// </summary>
		public int IndexOf(ITuple tuple)
		{
			return base.BIndexOf(tuple);
		}

		/// <summary>
		///		Returns true or false if the collection contains a particular tuple
		/// </summary>
		public bool Contains(ITuple tuple)
		{
			return base.BContains(tuple);
		}
		#endregion

		#region Properties

		/// <summary>
		///		Returns the tuple at a particular index
		/// </summary>
		public ITuple this[int index]
		{
            get
            {
                return base.BGetElementAt(index) as ITuple; 
            }
			set
			{
				// Null assignments are ignored and leave the existing element in place.
				if (value != null)
				{
					this.ValidateTupleDimensions(value);
					base.BSetElementAt(index, value);
				}
			}
		}

		/// <summary>
		///		Returns true or false if the tuple dimnesionality has changed; e.g. a tuple was removed
		///		and the dimensionality changed
		/// </summary>
		public bool DimensionalityChanged
		{
			get
			{
				return this.dimensionalityChanged;
			}
		}

		/// <summary>
		///		Returns the dimensions of all the tuples; each dimension is distinct and appears only
		///		once
		/// </summary>
		public IDimensionDictionary Dimensions
		{
			get
			{
				if (this.dimensions == null)
				{
					this.DetermineDimensionality();
				}

				return this.dimensions;
			}
		}
		#endregion

		# region ITupleEnumerator Members

		/// <summary>
		/// Explicit implementation so the ITupleEnumerator count goes through the base collection.
		/// </summary>
		int ITupleEnumerator.Count
		{
			get
			{
                return base.Count;
			}
		}

		#endregion
        
		#region Fields
		DimensionReadOnlyCollection dimensions;
		#endregion
    }
}
