using System;
using System.Text;
using System.Collections;
using Prism.Runtime.Common.Collections;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;


namespace LanveRel.GridServices
{
	/// <summary>
	/// GridAxis represents a grid axis. The axis' type is determined by the
	/// SlicerCollection assigned to it. The GridAxis contains a Tuple Collection and a
	/// SlicerCollection
	/// </summary>
	public class GridAxis
	{

		#region public getters

		/// <summary>
		/// Indicates whether the object contains all the Tuples
		/// available in the data source that it is populated from
		/// </summary>
		public bool AllTuplesAvailable
		{
			// This field is never assigned in this class, so it stays false unless a subclass sets
			// it.
			get{ return allTuplesAvailable; }
		}

		/// <summary>
		/// Gets the slicer collection of the axis
		/// </summary>
		public SlicerCollection Slicers
		{
			get{ return slicers; }
		}

		/// <summary>
		/// Gets the parent GridData
		/// </summary>
		public GridData GridData
		{
			get{ return grid; }
		}

		/// <summary>
		/// Gets the Tuple collection of the axis
		/// </summary>
		public GridTupleCollection Tuples
		{
			get{ return tuples; }
		}


		/// <summary>
		/// Returns whether this Axis is empty, i.e. whether 
		/// it has any tuples assigned to it.
		/// </summary>
		public bool IsEmpty
		{
			get{ return tuples.Count == 0; }
		}

		#endregion

		#region internal methods

		/// <summary>
		/// extracts the subrecord (this axis only) from the specified
		/// record key. The subrecord returned is a string of member uniquenames fitted
		/// together. Note that every slicer has a range that contains the 
		/// same number of members as the slicers dimensionality contains levels
		/// </summary>
		/// <param name="recordTable">Hashtable that contains the record information
		/// MemberRange.Key/MemberRange</param>
		/// 
		/// <returns>string</returns>
		internal string ExtractSubRecord(Hashtable recordTable)
		{
			StringBuilder buffer = new StringBuilder();

			// Members are appended in keyList order, so the same members always give the same
			// string. That string is compared against GridTuple.Key in ExistsInAxis.
			for(int i = 0; i < keyList.Length; i++)
			{
				// A record that has no member for a key is skipped rather than rejected, so a
				// partial record gives a shorter string.
				if(recordTable.ContainsKey(keyList[i]))
				{
					// The value is assumed to be a MemberRange; any other type makes the cast null
					// and throws here.
					buffer.Append(
						(recordTable[keyList[i]] as MemberRange).Member.UniqueName);
				}

			}

			return buffer.ToString();
		}

		/// <summary>
		/// Determines whether the record or parts of it fit into this axis.
		/// This is done since a slicer table does not necessarily have to have a
		/// MemberRange object assigned to it in order to create a valid DirtyMasked
		/// result. The MemberRange instances have to belong to the specified slicer
		/// and levels, that is, they have to point to the assigned objects in the 
		/// slicerTable
		/// </summary>
		/// <param name="recordTable">Hashtable that contains the record information
		/// MemberRange.Key/MemberRange</param>
		/// <param name="slicerTable">Hashtable that contains the slicer infromation
		/// slicer.UniqueID/slicer</param>
		/// <returns>bool</returns>
		internal bool FitsIntoAxis(Hashtable recordTable, Hashtable slicerTable)
		{
			// This is true only when every slicer of this axis appears in slicerTable. An axis
			// with no slicers always fits.
			int countValues = slicers.Count;
			
			for(int i = 0; i < slicers.Count; i++)
			{
				if(slicerTable.ContainsKey(slicers[i].UniqueID))
				{
					countValues--;
				}
			}


			return countValues == 0;
		}



        internal bool ExistsInAxis(string record)
        {
            return tuples.ContainsKey(record);
        }

        /// <summary>
        /// This must run after the slicers change and before records arrive, or keyList is stale or
        /// null and the record methods fail.
        /// </summary>
        internal void RefreshAxis()
		{
			ArrayList keyList = new ArrayList();

			for(int i = 0; i < slicers.Count; i++)
			{
				for(int j = 0; j < slicers[i].Dimensionality.Levels.Count; j++)
				{
					// Each key is the slicer id followed by the level unique name. This matches
					// the recordTable key that GridData.Refresh builds from SlicerRange.Key plus
					// LevelRange.Key.
					keyList.Add(
						slicers[i].UniqueID + slicers[i].Dimensionality.Levels[j].UniqueName);
				}

			}
			
			this.keyList = new string[keyList.Count];

			for(int i = 0; i < keyList.Count; i++)
			{
				this.keyList[i] = keyList[i] as string;
			}
		}

        internal void PopulateRecord(Hashtable recordTable)
        {
            int addedElementsCount = 0;
            // Found ranges are packed to the front and the rest stay null. The GridTuple
            // constructor drops the nulls.
            MemberRange[] memberRanges = new MemberRange[keyList.Length];
            MemberRange memberRange;

            for (int i = 0; i < keyList.Length; i++)
            {
                string key = keyList[i];
                memberRange = recordTable[key] as MemberRange;

                if (memberRange != null)
                {
                    memberRanges[addedElementsCount++] = memberRange;
                }
            }

            // GridTupleCollection.Add throws if a tuple with the same key already exists. Callers
            // check ExistsInAxis first.
            tuples.Add(new GridTuple(memberRanges));
        }

        #endregion

        #region public methods

        public void ClearData()
        {
            tuples.Clear();
        }

        #endregion

		/// <summary>
		/// KeyList is used to preserve the slicer order it
		/// is used to buil the Tuple. Every element
		/// contains the Slicer.UniqueID concatenated with
		/// the unique name of a level of the slicer's dimensionality
		/// </summary>
		protected string[] keyList;

		/// <summary>
		/// Indicates whether the object contains all the Tuples
		/// available in the data source that it is populated from
		/// </summary>
		protected bool allTuplesAvailable;

		/// <summary>
		/// contains all the tuples
		/// </summary>
		protected GridTupleCollection tuples;

		/// <summary>
		/// Holds a reference to the parent GridData.
		/// </summary>
		protected GridData grid;

		/// <summary>
		/// Holds a reference to the SlicerCollection
		/// </summary>
		protected SlicerCollection slicers;	

		/// <summary>
		/// Creates a new GridAxis object
		/// </summary>
		public GridAxis(GridData grid)
		{
			this.grid = grid;
			this.slicers = new SlicerCollection();
			tuples = new GridTupleCollection();
		}


        
	}
}
