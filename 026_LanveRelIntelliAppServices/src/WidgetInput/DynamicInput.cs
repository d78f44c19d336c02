using System;
using System.Linq;

using LanveRel.IntelliAppServices.Serialization;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Tools.Collections;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Collections;

namespace LanveRel.IntelliAppServices.WidgetInput
{
    /// <summary>
    /// Holds the sets pushed into one axis of a widget, at most one set per dimensionality after
    /// UpdateInput. The collection is created lazily by Data, so oData stays null until Data is
    /// first read.
    /// </summary>
    public class DynamicInput
    {
		#region Static Methods
		#endregion

		#region Members
        SetCollection oData;
		#endregion

		#region Constructors

		/// <summary>
		/// Creates this <see cref="DynamicInput"/> instance.
		/// </summary>
		public DynamicInput()
		{
		}

		#endregion

		#region Methods
     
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

            // Removing before adding keeps one set per dimensionality: updating a dimension that
            // already has two sets leaves only the new one.
            Data.RemoveSetsByDimensionality(s.Dimensionality);
            Data.Add(s);
		}

        /// <summary>
        /// Updates the input of a dimensionality.
        /// </summary>
        /// <param name="sets"><see cref="SetCollection"/> containing the input to be associated with the widget input.</param>
        public void UpdateInput(SetCollection sets)
        {

            // A null collection clears every input rather than leaving the current ones in place,
            // while an empty collection changes nothing.
            if (sets == null)
            {
                this.Clear();
                return;
            }

            // Each set replaces its own dimensionality in turn, so if two sets in the argument
            // share a dimensionality, only the later one survives.
            for (int i = 0; i < sets.Count; i++)
            {
                this.UpdateInput(sets[i]);
            }
        }

		/// <summary>
		/// Removes every associated input of this <see cref="DynamicInput"/> instance.
		/// </summary>
		public void Clear()
		{
			Data.Clear();
		}

        /// <summary>
        /// Removes every associated input of the dimensionality specified
        /// in this <see cref="DynamicInput"/>
        /// </summary>
        /// <param name="dimensionality"><see cref="IDimension"/> of which to remove the associated input.</param>
        public void RemoveInput(IDimension dimensionality)
        {
            if (dimensionality == null)
            {
                throw new NullReferenceException("dimensionality");
            }

            Data.RemoveSetsByDimensionality(dimensionality);
        }

        /// <summary>
        /// Adds the input of a dimensionality not yet defined
        /// in this <see cref="DynamicInput"/>
        /// </summary>
        /// <param name="s"><see cref="Set"/> containing the input to be added.</param>
        public void AddInput(Set s)
        {
            if (s == null)
            {
                throw Exceptions.NullReference("s");
            }

            if (s.Dimensionality == null)
            {
                throw Exceptions.NullReference("s.Dimensionality");
            }

            // Unlike UpdateInput, adding never replaces; a second set for the same dimensionality
            // is rejected.
            if (Data.ContainsDimensionality(s.Dimensionality))
            {
                throw new ArgumentException("Dimensionality already exists!");
            }

            Data.Add(s);
        }

        /// <summary>
        /// Gets if every input set of this <see cref="DynamicInput"/> is a whole dimension.
        /// </summary>
        /// <returns>True if every set is a dimension; false otherwise.</returns>
        public bool IsAll()
        {
            // Reads oData directly rather than Data, so this throws when nothing has been stored
            // yet. With no sets, 0 equals 0 and the result is true.
            return oData.Count == oData.Count(delegate(Set s) { return s.IsDimension; });
        }

        /// <summary>
        /// Gets the levels used by the input sets of the given dimension.
        /// </summary>
        /// <param name="d">Dimension whose levels are collected.</param>
        /// <returns>Levels of the sets of the dimension.</returns>
        public LevelDictionary GetLevels(IDimension d)
        {
            // Sets are matched with Equals on the dimensionality, whereas IsDefinedWith compares
            // UniqueName strings. Like IsAll, this reads oData and needs the collection to exist.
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
        /// Verifies if the given entry exists within this <see cref="DynamicInput"/>.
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

            // Checks the field so that a query never creates the collection.
            if (oData == null)
            {
                return false;
            }

            return oData.ContainsKey(key);
        }

        /// <summary>
        /// Tells whether any set belongs to the dimension with the same UniqueName. A null
        /// dimension throws; with no data the result is false.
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

		#endregion

        #region Read-Only Properties
        /// <summary>
        /// Reads the field first so that asking never allocates an empty collection.
        /// </summary>
        public bool HasData
        {
            get
            {
                if (oData == null)
                {
                    return false;
                }

                return Data.Count > 0;
            }
        }

        /// <summary>
        /// Gets the input data of this <see cref="DynamicInput"/> instance.
        /// The <see cref="SetCollection"/> contains all the data sets set as
        /// the input of this <see cref="DynamicInput"/> instance.
        /// </summary>
        /// <remarks>
		/// Note: the input of the dimensionality is associated with the <see cref="SetCollection"/>.
		/// </remarks>
        public SetCollection Data
        {
            get
            {
                // Created on first access, so every caller through Data sees a non-null
                // collection.
                if (oData == null)
                {
                    oData = new SetCollection();
                }
                return oData;
            }
        
        }

        #endregion
    }

}
