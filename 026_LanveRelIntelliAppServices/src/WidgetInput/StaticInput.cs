using System;
using System.Linq;

using LanveRel.IntelliAppServices.Serialization;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Tools.Collections;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.IntelliAppServices.WidgetInput
{
	/// <summary>
	/// The <see cref="StaticInput"/> class represents an input known at the moment of execution.
    /// It represents a member of a given dimensionality, as a set of input members.
	/// </summary>
	/// <remarks>
	/// The dimensionality could be an ordinal dimension belonging to any structure type..., for example: time, measures
	/// or generic categorical dimensions.
	/// The resulting set of members will be use as input at execution point.
	/// </remarks>
    public class StaticInput
    {
		#region Static Methods

		#endregion
	
        #region Members
        /// <summary>
        /// Created lazily by Data and null until then. Members that read the field directly, such
        /// as IsAll and GetLevels, depend on it already existing.
        /// </summary>
        SetCollection oData;
		#endregion

		#region Constructors

		/// <summary>
		/// Creates this <see cref="StaticInput"/> instance.
		/// </summary>
        public StaticInput()
		{
		}
		#endregion

		#region Methods
    
        /// <summary>
        /// Removes every associated input of this <see cref="StaticInput"/> instance.
        /// </summary>
		public void Clear()
		{
			// Data never returns null, so this test always passes, and calling Clear creates the
			// collection.
			if (Data != null)
			{
				Data.Clear();
			}
		}

        /// <summary>
        /// Updates the input of a dimensionality.
        /// </summary>
        /// <param name="s"><see cref="Set"/> containing the input to be associated with the widget input.</param>
        public void UpdateInput(Set s)
        {
            if (s == null)
            {
                throw new NullReferenceException("s");
            }

            if (s.Dimensionality == null)
            {
                throw Exceptions.NullReference("s.Dimensionality");
            }

            
            // Replaces every set of this dimensionality with the single new one.
            Data.RemoveSetsByDimensionality(s.Dimensionality);
            Data.Add(s);
        }

        /// <summary>
        /// Updates the input of a dimensionality.
        /// </summary>
        /// <param name="sets"><see cref="SetCollection"/> containing the input to be associated with the widget input.</param>
        public void UpdateInput(SetCollection sets)
        {

			// Null clears all inputs; an empty collection leaves them as they are.
			if (sets == null)
			{
                this.Clear();
                return;
			}

            for (int i = 0; i < sets.Count; i++)
            {
                this.UpdateInput(sets[i]);
            }
        }
		#endregion

        #region Read-Only Properties

		/// <summary>
		/// Gets if this <see cref="StaticInput"/> instance contains any data.
		/// (One or more dimensionalities and data associated to the dimensionalities).
		/// </summary>
        public bool HasData
		{
			get
			{
                if (oData == null)
                {
                    return false;
                }

                return this.Data.Count > 0;
			}
		}

        /// <summary>
        /// Gets the input dimensionalities of this <see cref="StaticInput"/>.
        /// </summary>
        public DimensionDictionary Dimensions
        {
            
            get
            {
                // Returns null, not an empty dictionary, until the collection has been created.
                // Duplicates are skipped by UniqueName.
                if (oData == null)
                {
                    return null;
                }
                DimensionDictionary dims = new DimensionDictionary();
                for (int i = 0; i < Data.Count; i++)
                {
                    if (!dims.Contains(Data[i].Dimensionality.UniqueName))
                    {
                        dims.Add(Data[i].Dimensionality);
                    }
                }
                return dims;
            }
        }

        /// <summary>
        /// Gets the input data of this <see cref="StaticInput"/> instance.
        /// The <see cref="SetCollection"/> contains all the data sets set as
        /// the input of this <see cref="StaticInput"/> instance.
        /// </summary>
        /// <remarks>
		/// Note: the input of the dimensionality is associated with the <see cref="SetCollection"/>.
		/// </remarks>
        public SetCollection Data
        {
            get
            {
                if (oData == null)
                {
                    oData = new SetCollection();
                }
                return oData;
            }        
        }

        public bool IsAll()
        {
            // True for an empty collection. Throws if the collection has never been created.
            return oData.Count == oData.Count(delegate(Set s) { return s.IsDimension; });
        }

        /// <summary>
        /// Collects the slicer levels of every set whose dimensionality Equals d.
        /// </summary>
        public LevelDictionary GetLevels(IDimension d)
        {
            LevelDictionary levels = new LevelDictionary();
            for (int i = 0; i < oData.Count; i++)
            {
                if (oData[i].Dimensionality.Equals(d))
                {
                    levels.AddRange(oData[i].Slicer.GetLevels());
                }
            }

            return levels;
        }

        /// <summary>
        /// Verifies if the given entry exists within this <see cref="StaticInput"/>.
        /// </summary>
        /// <param name="key">Nullable string representing the unique name to seek as the input key.</param>
        /// <returns>True if the <paramref name="key"/> exists within <see cref="SetCollection"/>; false otherwise.</returns>
        /// <exception cref="System.ArgumentNullException">Throwned if the given <paramref name="key"/> is null.</exception>
        public bool ContainsSet(string key)
        {
            if (key == null)
            {
                throw Exceptions.NullReference("key");
            }

            if (oData == null)
            {
                return false;
            }

            return oData.ContainsKey(key);
        }

        /// <summary>
        /// Compares dimensionalities by UniqueName. A null dimension throws; with no data the
        /// result is false.
        /// </summary>
        public bool IsDefinedWith(IDimension d)
        {
            if (d == null)
            {
                throw new NullReferenceException("Non null param!");
            }

            if (!HasData)
            {
                return false;
            }

            for (int i = 0; i < Data.Count; ++i)
            {
                if (Data[i].Dimensionality.UniqueName.Equals(d.UniqueName))
                {
                    return true;
                }

            }
            return false;

        }

        /// <summary>
        /// Returns null when the key is absent. Going through Data creates the collection.
        /// </summary>
        public Set FindSet(string key)
        {
            if (key == null)
            {
                throw new NullReferenceException();
            }
            // Checking first means a missing key gives null instead of relying on what the indexer
            // does.
            if (Data.ContainsKey(key))
            {
                return Data[key];
            }
            return null;
        }
        #endregion
    }
}
