using System;
using System.Text;
using System.Collections;


namespace LanveRel.GridServices
{


	#region IGridData

	/// <summary>
	/// GridData that represents a slice in a two dimensional grid structure
	/// contains a Row GridAxis and a Column GridAxis. Each axis contains Slicers
	/// and a Tuple which indicate the rows or columns that this cell belongs
	/// to. 
	/// </summary>
	public class GridData : IGridData
	{
		/// <summary>
		/// Event the GridData object raises when it is done populating
		/// from the data source
		/// </summary>
		public event GridPopulationDoneHandler PopulationDone
		{
			add
			{
                // This lock-free add is a compare-and-swap loop: it retries until no other thread
                // changed the delegate between the read and the swap.
                GridPopulationDoneHandler currentValue = populationDoneDelegate;
                GridPopulationDoneHandler oldValue;

                do
                {
                    oldValue = currentValue;
                    GridPopulationDoneHandler copy = (GridPopulationDoneHandler)Delegate.Combine(oldValue, value);
                    currentValue = System.Threading.Interlocked.CompareExchange<GridPopulationDoneHandler>(ref populationDoneDelegate, copy, oldValue);
                } while (Object.ReferenceEquals(oldValue, currentValue) == false);
			}
			remove
			{

                {
                    GridPopulationDoneHandler currentValue = populationDoneDelegate;
                    GridPopulationDoneHandler oldValue;

                    do
                    {
                        oldValue = currentValue;
                        GridPopulationDoneHandler copy = (GridPopulationDoneHandler)Delegate.Remove(oldValue, value);
                        currentValue = System.Threading.Interlocked.CompareExchange<GridPopulationDoneHandler>(ref populationDoneDelegate, copy, oldValue);
                    } while (Object.ReferenceEquals(oldValue, currentValue) == false);
                }
			}
		}

        #region public methods

        /// <summary>
		/// attaches the specified data adapter to this GridData
		/// by default every IGridData incarnation has a DefaultSliceDataAdapter
		/// attachted to it. This method also sets the IsEmpty attribute to true
		/// this indicates that the adapter can be populated without overwriting
		/// information on an existing adapter.
		/// </summary>
		/// <param name="dataAdapter">IGridDataAdapter</param>
		public void AttachNewAdapter(IGridDataAdapter dataAdapter)
		{
			// IsEmpty is set before the adapter is added, so it receives records from the next
			// population onward.
			dataAdapter.IsEmpty = true;
			dataAdapters.Add(dataAdapter);
		}

		/// <summary>
		/// removes the specified data adapter from this GridData
		/// </summary>
		/// <param name="dataAdapter">IGridDataAdapter</param>
		public void RemoveDataAdapter(IGridDataAdapter dataAdapter)
		{
			dataAdapters.Remove(dataAdapter);
		}

		/// <summary>
		/// called when slicers have been added/removed to the GridData.
		/// This method clears the current data and will still
		/// need a refresh of the axis to become visible
		/// </summary>
		public void RefreshSlicers()
		{
			// Data is cleared first because tuples built with the old key lists would not match
			// the new ones.
			ClearData();
			rows.RefreshAxis();
			columns.RefreshAxis();
		}

		/// <summary>
		/// clears all the data and should be called
		/// when a re-execution of the query is needed.
		/// This method has no influence on the slicers
		/// information since that should already be present
		/// </summary>
		public void ClearData()
		{
			rows.ClearData();
			columns.ClearData();
			valueRanges.Clear();

			for(int i = 0; i < dataAdapters.Count; i++)
			{
				(dataAdapters[i] as IGridDataAdapter).Clear();
				(dataAdapters[i] as IGridDataAdapter).IsEmpty = true;
			}
		}

		/// <summary>
		/// Clears the slicers of both axes
		/// </summary>
		public void ClearSlicers()
		{
			rows.Slicers.Clear();
			columns.Slicers.Clear();
		}

        /// <summary>
        /// Callback methods that can be used by external objects
        /// to indicate that a new record has arrived and should
        /// be processed.
        /// </summary>
        /// <param name="recordTable">Hashtable recordtable containing 
        /// the leveranges participating in this record</param>
        /// <param name="slicerTable">Hashtable containing the slicers
        /// that are participating in this record</param>
        /// <param name="valueRange">The name of the ValueRange that contains
        /// the current records value</param>
        public void OnNewRecord(Hashtable recordTable, Hashtable slicerTable,
            ValueRange valueRange)
        {
            string tempRecord;
            GridTuple previousTuple = null;

            // The row key is taken before the empty-value check, but it is only used once the
            // record fits the row axis.
            tempRecord = rows.ExtractSubRecord(recordTable);

            if (valueRange == null)
            {
                if (includeEmptyValues)
                {
                    // The substitute ValueRange is built from emptyValue.ToString(), so the
                    // default 0 becomes "0".
                    valueRange = new ValueRange(emptyValue.ToString());
                }
                else
                {
                    // With empty values excluded, a null value drops the whole record, including
                    // its column tuple.
                    return;
                }
            }

            if (rows.FitsIntoAxis(recordTable, slicerTable) == true)
            {
                if (rows.ExistsInAxis(tempRecord) == false)
                {
                    if (rows.Tuples.Count > 0)
                    {
                        // A new row tuple means the previous row is complete. Its buffered values
                        // are flushed to the adapters below under the previous tuple.
                        previousTuple = rows.Tuples[rows.Tuples.Count - 1];
                    }
                    rows.PopulateRecord(recordTable);

                    //only if we have multiple tuples.
                    if (rows.Tuples.Count > 1)
                    {

                        // Only adapters still marked IsEmpty receive records.
                        for (int i = 0; i < dataAdapters.Count; i++)
                        {
                            if ((dataAdapters[i] as IGridDataAdapter).IsEmpty)
                            {
                                (dataAdapters[i] as IGridDataAdapter).OnNewRecord(previousTuple, valueRanges);
                            }
                        }

                        // The buffer is reset so it collects values for the new row only.
                        valueRanges.Clear();

                    }

                    valueRanges.Add(valueRange);
                }
                else
                {
                    // Records that repeat an existing row key append their value to the current
                    // row's buffer. This assumes records arrive grouped by row.
                    valueRanges.Add(valueRange);
                }
            }

            tempRecord = columns.ExtractSubRecord(recordTable);

            if (columns.FitsIntoAxis(recordTable, slicerTable) == true)
            {
                if (columns.ExistsInAxis(tempRecord) == false)
                {
                    // The column tuple is added first, so the count check below is always true and
                    // the new tuple is the one passed on.
                    columns.PopulateRecord(recordTable);
                    if (columns.Tuples.Count > 0)
                    {
                        previousTuple = columns.Tuples[columns.Tuples.Count - 1];

                        for (int i = 0; i < dataAdapters.Count; i++)
                        {
                            if ((dataAdapters[i] as IGridDataAdapter).IsEmpty)
                            {
                                (dataAdapters[i] as IGridDataAdapter).OnNewColumn(previousTuple);
                            }
                        }
                    }

                }
            }

        }

        /// <summary>
        /// callback method that can be used by external objects
        /// to indicate that the data has been filled and the event
        /// PopulationDone can be fired. This event is also propagated to
        /// any registered DataAdapters
        /// </summary>
        public void OnPopulationDone()
        {
            GridTuple lastTuple = null;

            // The last row is still buffered when population ends, so it is flushed here. That
            // flush needs at least one column tuple and at least one pending value.
            if (columns.Tuples.Count > 0 && valueRanges.Count > 0)
            {
                if (rows.Tuples.Count > 0)
                {
                    lastTuple = rows.Tuples[rows.Tuples.Count - 1];
                }
                // Unlike OnNewRecord, this flush skips the IsEmpty check and reaches every
                // adapter. lastTuple can be null if there are no row tuples.
                for (int i = 0; i < dataAdapters.Count; i++)
                {
                    (dataAdapters[i] as IGridDataAdapter).OnNewRecord(lastTuple, valueRanges);
                }
            }

            // The buffer is cleared even when nothing was flushed, so no values carry over into
            // the next population.
            valueRanges.Clear();

            // The delegate is read into populationDoneDelegate and invoked in the same step
            // without a local copy.
            if (populationDoneDelegate != null)
            {
                populationDoneDelegate(this, new EventArgs());
            }
        }

        /// <summary>
        /// Refreshes the data using the specified matrixiterator
        /// </summary>
        /// <param name="iterator">MatrixIterator that contains all the records
        /// that should be filled into this gridcolllection</param>
        internal void Refresh(IMatrixIterator iterator)
        {
            iterator.Reset();

            while (iterator.MoveNext())
            {
                // Both tables are sized to the record length; each record element adds one entry
                // to each table.
                Hashtable recordTable = new Hashtable(iterator.CurrentRecord.Length);
                Hashtable slicerTable = new Hashtable(iterator.CurrentRecord.Length);
                for (int i = 0; i < iterator.CurrentRecord.Length; i++)
                {
                    if (iterator.CurrentRecord[i].CustomSlicerRange != null)
                    {
                        // A custom slicer range takes precedence over the regular slicer range
                        // when building both keys.
                        recordTable.Add(
                            iterator.CurrentRecord[i].CustomSlicerRange.Key +
                                iterator.CurrentRecord[i].LevelRange.Key,
                            iterator.CurrentRecord[i]);
                        // Hashtable.Add throws on a duplicate key, so two elements of one record
                        // from the same slicer would throw here.
                        slicerTable.Add(
                            iterator.CurrentRecord[i].CustomSlicerRange.Key, null);
                    }
                    else
                    {
                        recordTable.Add(
                            iterator.CurrentRecord[i].SlicerRange.Key +
                                iterator.CurrentRecord[i].LevelRange.Key,
                            iterator.CurrentRecord[i]);
                        slicerTable.Add(
                            iterator.CurrentRecord[i].SlicerRange.Key, null);
                    }
                }
                this.OnNewRecord(recordTable, slicerTable, iterator.CurrentValue);
            }

            this.OnPopulationDone();
        }

        /// <summary>
        /// Gets all the axes available in the grid
        /// </summary>
        /// <returns>GridAxis[]</returns>
        public GridAxis[] GetAvailableAxes()
        {
            // A copy of the array is returned, so callers cannot replace axes. The GridAxis
            // objects in it are still shared.
            GridAxis[] clone = new GridAxis[axes.Length];

            axes.CopyTo(clone, 0);

            return clone;
        }

        /// <summary>
        /// Gets a specific axus from the available axes
        /// </summary>
        /// <param name="index">int</param>
        /// 
        /// <returns>GridAxis</returns>
        public GridAxis GetAxis(int index)
        {
            // An out-of-range index returns null instead of throwing.
            if (index < 0 || index >= axes.Length)
            {
                return null;
            }

            return axes[index];
        }

        /// <summary>
        /// fully populates the grid from the matrix
        /// </summary>
        public void PopulateFromMatrix()
        {
            // ClearData marks every adapter IsEmpty before it fills itself.
            ClearData();
            for (int i = 0; i < dataAdapters.Count; i++)
            {
                (dataAdapters[i] as IGridDataAdapter).PopulateFromMatrix();
            }

            OnPopulationDone();
        }		

        #endregion		

		/// <summary>
		/// Handlers registered for the PopulationDone event
		/// </summary>
		private GridPopulationDoneHandler populationDoneDelegate;
		
		/// <summary>
		/// Holds a reference to all the DataAdapters(ei. Records, Line etc.)
		/// attached to this GridData object.
		/// </summary>
		protected ArrayList dataAdapters = new ArrayList();

		/// <summary>
		/// Array containing the available axes for
		/// this gridcollection
		/// </summary>
		protected GridAxis[] axes;
		/// <summary>
		/// Reference to the rows GridAxis
		/// </summary>
		protected GridAxis rows;
		/// <summary>
		/// Reference to the columns GridAxis
		/// </summary>
		protected GridAxis columns;
		
		/// <summary>
		/// key of this object
		/// </summary>
		protected string key;

		/// <summary>
		/// Indicates whether to include empty values during
		/// filling this GridData.
		/// </summary>
		protected bool includeEmptyValues = true;

        /// <summary>
        /// Value used for empty values when they are included
        /// while filling this GridData.
        /// </summary>
        protected object emptyValue = (object)0;

        public const int DEFAULT_EMPTY_VALUE = 0;

		/// <summary>
		/// contains a list of valueranges for storyng multiple
		/// looks for missing headers
		/// </summary>
		protected ArrayList valueRanges = new ArrayList();

		/// <summary>
		/// creates a new GridData object given a string which should 
		/// form the key of this object which is used to identify this
		/// GridData. For GridServices to work correctly
		/// it is very important that this key is unique. The constructor initializes
		/// two available axes; 0 is for rows and 1 is for columns. It also sets the 
		/// IncludeEmptyValues attribute to false. This can be changed using the associated
		/// member attribute
		/// </summary>
		/// <param name="key">All instances that use the gridservices package are
		/// assigned an unique ID. This ID is used as a connsection point between
		/// a SliceComposition instance and the grid that this instance is attached to.
		/// Therefore this value should be unique throughout the whole system.</param>
		public GridData(string key)
		{
			this.key = key;
			axes = new GridAxis[2];
			rows = new GridAxis(this);
			columns = new GridAxis(this);
			axes[0] = rows;
			axes[1] = columns;
			// This overrides the field initializer of true, so a new grid drops records whose
			// value is null.
			includeEmptyValues = false;
		}

        #region attributes

        /// <summary>
		/// Gets the Key of this GridData
		/// </summary>
		public string Key
		{
			get{ return key; }
		}	

		/// <summary>
		/// Gets the collection of available Rows
		/// </summary>
		public GridAxis Rows
		{
			get{ return rows; }
		}

		/// <summary>
		/// Gets the collection of available Columns
		/// </summary>
		public GridAxis Columns
		{
			get{ return columns; }
		}

		/// <summary>
		/// Gets the collection of all the available 
		/// GridDataAdapters for this GridData
		/// </summary>
		public ArrayList DataAdapters
		{
			get{ return dataAdapters; }
		}

		/// <summary>
		/// Get or set whether to include empty values. 
		/// Defaults to false.
		/// </summary>
		public bool IncludeEmptyValues
		{
			get{ return includeEmptyValues;  }
			set{ includeEmptyValues = value; }
		}

		/// <summary>
		/// Get or set the value used for empty values. 
		/// Defaults to 0.
		/// </summary>
        public object EmptyValue
		{
			get{ return emptyValue;  }
			set{ emptyValue = value; }
		}




		#endregion

    }

	#endregion


	/// <summary>
	/// Collection of IGridData
	/// </summary>
    public class GridDataCollection
    {

		#region attributes

		/// <summary>
		/// Get an IGridData at the specified index.
		/// </summary>
		public IGridData this[int index]
		{
			get{ return list[index] as IGridData; }
		}

		/// <summary>
		/// Get an IGridData by key
		/// </summary>
		public IGridData this[string key]
		{
			get{ return table[key] as IGridData; }
		}

		/// <summary>
		/// Gets the number of elements in the list
		/// </summary>
		public int Count
		{
			get{ return list.Count; }
		}

		#endregion

		#region public methods

		/// <summary>
		/// Adds an IGridData instance to the collection
		/// </summary>
		internal void Add(IGridData gridData)
		{
			list.Add(gridData);
			// Hashtable.Add throws if the key is already present. When that happens the item has
			// already been put in the list, so the two stay out of step.
			table.Add(gridData.Key, gridData);
		}

		/// <summary>
		/// Removes the specified element from the list
		/// </summary>
		internal void Remove(IGridData gridData)
		{
			list.Remove(gridData);
			table.Remove(gridData.Key);
		}

		/// <summary>
		/// Remove the specified IGridData using its key
		/// </summary>
		public void Remove(string key)
		{
			// For an unknown key grid is null and the list is left unchanged.
			IGridData grid = table[key] as IGridData;
			list.Remove(grid);
			table.Remove(key);
		}

		/// <summary>
		/// Returns the index of the specified IGridData
		/// </summary>
		public int IndexOf(IGridData gridData)
		{
			return list.IndexOf(gridData);
		}

		/// <summary>
		/// Clears all the elements in the list
		/// </summary>
		public void Clear()
		{
			list.Clear();
			table.Clear();
		}

		/// <summary>
		/// Returns whether the list contains the IGridData elemen
		/// </summary>
		public bool Contains(IGridData gridData)
		{
			// Containment is tested by key, so a different instance with the same key also counts.
			return table.ContainsKey(gridData.Key);
		}

		/// <summary>
		/// Returns whether the list contains an IGridData with the specified key
		/// </summary>
		public bool Contains(string gridDataKey)
		{
			return table.ContainsKey(gridDataKey);
		}
		#endregion

		/// <summary>
		/// GridData objects
		/// </summary>
		protected ArrayList list;

		/// <summary>
		/// GridData that are keyed by the gridData key
		/// </summary>
		protected Hashtable table;

		/// <summary>
		/// Creates a new IGridDataCollection
		/// </summary>
		public GridDataCollection()
		{
			list = new ArrayList();
			table = new Hashtable();
		}

	}




	/// <summary>
	/// Stores Tuples and member lists of combinations of members on columns and rows for populating
	/// another object. The object also stores the member lists if needed. Additionally checking for
	/// missing key elements is done here.
	/// </summary>
	/// 
	#region IGridDataAdapter
	public class GridRecordsCollection : CollectionBase, IGridDataAdapter
	{
		/// <summary>
		/// Gets and sets whether this GridDataAdapter has been filled with data
		/// </summary>
		public bool IsEmpty
		{
			get{ return isEmpty; }
			set{ isEmpty = value; }
		}

		public void PopulateFromMatrix()
		{
			//no op since this is filled already
		}

		/// <summary>
		/// Called by the GridData object to indicate that a new record is
		/// inserted. Also creates a record structure that is used as a reference 
		/// for returning a row of Tuples without valueRanges. Which can then be used
		/// as reference for creating header objects etc.
		/// </summary>
		/// <param name="tuple">GridTuple that holds the justform MemberRanges of the row</param>
		/// <param name="values">ArrayList the Values that belong to this row</param>
		public void OnNewRecord(GridTuple tuple, ArrayList values)
		{
			// Slot 0 holds the tuple and the values follow. For example, 3 values give an array of
			// length 4.
			object[] temp = new object[values.Count + 1];
			temp[0] = tuple;
			for(int i = 0; i < values.Count; i++)
			{
				temp[i + 1] = values[i];
			}
			InnerList.Add(temp);
		}

        /// <summary>
        /// Adds a new tuple for the columns
        /// </summary>
        /// <param name="tuple">GridTuple the tuple to use as reference when
        /// getting a row</param>
        public void OnNewColumn(GridTuple tuple)
        {
            columns.Add(tuple);
        }



		/// <summary>
		/// clears all the contents of this record set
		/// </summary>
		void IGridDataAdapter.Clear()
		{
			InnerList.Clear();
			columns.Clear();
		}

		/// <summary>
		/// returns a formatted string containing all
		/// the records in the format.
		/// tuple;value value value value
		/// </summary>
        /// <returns>String</returns>
		public override string ToString()
		{
			StringBuilder buffer = new StringBuilder();

			for(int i = 0; i < this.InnerList.Count; i++)
			{
				object[] tempElement = InnerList[i] as object[];
				StringBuilder tempBuffer = new StringBuilder();
				for(int j = 0; j < tempElement.Length; j++)
				{
					if(j == 0)
					{
						// ToString expects slot 0 to hold a GridTuple and every later slot to hold
						// a ValueRange.
						tempBuffer.Append("Tuple: " + (tempElement[j] as GridTuple).Value + " \r\n");	
					}
					else
					{
						tempBuffer.Append((tempElement[j] as ValueRange).Value.ToString() + " ");
					}
				}
				buffer.Append(tempBuffer.ToString() + "\r\n");
			}

			return buffer.ToString();

		}

		#region private attributes

		/// <summary>
		/// true by default, indicates whether this GridDataAdapter can be filled
		/// </summary>
		protected bool isEmpty = true;

		/// <summary>
		/// arraylist containing the columns from which the full record
		/// remainder can be determined so the structure can be used as 
		/// reference when creating headers etc.
		/// </summary>
		protected ArrayList columns = new ArrayList();

		#endregion

		#region public memberconstructors

		/// <summary>
		/// constructor
		/// </summary>
		public GridRecordsCollection():base()
		{
		}

		#endregion



	}
	#endregion

	/// <summary>
	/// the GridTupleCollection is a strongly typed collection containing
	/// GridTuple objects. Can be accessed by using index or key.
	/// </summary>
    public class GridTupleCollection
    {
		#region public memberconstructors

		/// <summary>
		/// creates a new, empty collection of tuples
		/// </summary>
		public GridTupleCollection() {}

		#endregion

        #region public getters

		/// <summary>
		/// Gets a tuple using the tuple key
		/// </summary>
		/// <param name="key"></param>
		/// 
		/// <returns>GridTuple</returns>
		public GridTuple this[string key]
		{
			get{ return table[key] as GridTuple; }
		}

		/// <summary>
		/// Gets a tuple at the specified index
		/// </summary>
		/// 
		/// <returns>GridTuple</returns>
		public GridTuple this[int index]
		{
			get{ return list[index] as GridTuple; }
		}

		/// <summary>
		/// Gets the number of elements in the list
		/// </summary>
		/// <returns>int</returns>
		public int Count
		{
			get{ return list.Count; }
		}

		#endregion

		#region public methods

		/// <summary>
		/// adds a new GridTuple to the collection
		/// </summary>
		public void Add(GridTuple tuple)
		{
			list.Add(tuple);
			// The list is added to before the table, so a duplicate key leaves the tuple in the
			// list when Add throws.
			table.Add(tuple.Key, tuple);
		}

		/// <summary>
		/// removes a tuple from the collection
		/// </summary>
		public void Remove(GridTuple tuple)
		{
			list.Remove(tuple);
			table.Remove(tuple.Key);
		}

		/// <summary>
		/// returns the index of the specified tuple
		/// </summary>
		public int IndexOf(GridTuple tuple)
		{
			return list.IndexOf(tuple);
		}

		/// <summary>
		/// returns whether the tuple table contains
		/// an element specified by the key
		/// </summary>
		public bool ContainsKey(string key)
		{
			return table.ContainsKey(key);
		}

		/// <summary>
		/// removes all tuples in the collection
		/// </summary>
		public void Clear()
		{
			list.Clear();
			table.Clear();
		}

		#endregion

        #region private attributes

		/// <summary>
		/// arraylist containing the GridTuple instances
		/// </summary>
		protected ArrayList list = new ArrayList();

		/// <summary>
		/// GridTuples keyed by Key
		/// </summary>
		protected Hashtable table = new Hashtable();

        #endregion

    }


}
