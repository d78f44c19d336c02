using System.Collections;

namespace Prism.Libraries.QuestionComposition.Data
{
	/// <summary>
	/// This class is a reprsentation of a Measured Value collection
	/// </summary>
    public class MeasuredValueCollection : Prism.Runtime.Common.Collections.CollectionBase
	{
		#region Constructors

		/// <summary>
		/// Default Constructor
		/// </summary>
		public MeasuredValueCollection() : this(15)
		{}
		
		/// <summary>
		/// Constructor that sets the intial capacity of the class
		/// </summary>
		/// <param name="capacity"></param>
		public MeasuredValueCollection(int capacity)
		{
			// The default capacity is 15. Capacity only presizes the list, and it must not be
			// negative, as ArrayList requires.
			list = new ArrayList(capacity);
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Adds a measured value to the collection
		/// </summary>
		/// <param name="measuredValue"></param>
		public void Add(MeasuredValue measuredValue)
		{
			BAdd(measuredValue);
		}


		/// <summary>
		/// AddRange allows you to add another measured value collection
		/// </summary>
		/// <param name="measuredValues"></param>
		public void AddRange(MeasuredValueCollection measuredValues)
		{
			// This appends at the current end. Passing a null collection throws when its list is
			// read.
			BInsertRange(Count, measuredValues.list);

		}

		/// <summary>
		/// Removes the measured value from the collection
		/// </summary>
		/// <param name="measuredValue"></param>
		public void Remove(MeasuredValue measuredValue)
		{
			BRemove(measuredValue);
		}

		/// <summary>
		/// Removes the measured value at the specified index
		/// </summary>
		/// <param name="index"></param>
		public void RemoveAt(int index)
		{
			BRemoveAt(index); 
		}

		/// <summary>
		/// Removes a range of measured values
		/// </summary>
		/// <param name="index"></param>
		/// <param name="count"></param>
		public void RemoveRange(int index, int count)
		{
			BRemoveRange(index, count);
		}

		/// <summary>
		/// Inserts a measured value into the collection
		/// </summary>
		/// <param name="index"></param>
		/// <param name="measuredValue"></param>
		public void Insert(int index, MeasuredValue measuredValue)
		{
			BInsert(index, measuredValue);
		}

		/// <summary>
		/// Allows you to insert a range of measured values
		/// </summary>
		/// <param name="index"></param>
		/// <param name="measuredValues"></param>
		public void InsertRange(int index, MeasuredValueCollection measuredValues)
		{
			BInsertRange(index, measuredValues.list);
		}

		/// <summary>
		/// Clears all measured values from the collection
		/// </summary>
		public void Clear()
		{
			BClear();
		}
		/// <summary>
		/// Gets a range of measured values
		/// </summary>
		/// <param name="index"></param>
		/// <param name="count"></param>
		/// <returns></returns>
		public MeasuredValueCollection GetRange(int index, int count)
		{
			MeasuredValueCollection range = new MeasuredValueCollection();
			BGetRange(index, count, range);
			return range;
		}

		/// <summary>
		/// Gets the index of a particular measured value
		/// </summary>
		/// <param name="measuredValue"></param>
		/// <returns></returns>
		public int IndexOf(MeasuredValue measuredValue)
		{
			return BIndexOf(measuredValue);
		}

		/// <summary>
		/// Determines whether or not a measured value exists in the collection
		/// </summary>
		/// <param name="measuredValue"></param>
		/// <returns></returns>
		public bool Contains(MeasuredValue measuredValue)
		{
			// Membership follows BIndexOf's equality, not SameAs, so a matching clone with a
			// different ID may not count.
			return BIndexOf(measuredValue) >= 0;
		}
		#endregion

		#region Public Properties

		/// <summary>
		/// Gets/sets the value at this index in the collection
		/// </summary>
		public MeasuredValue this[int index]
		{
			// The cast throws if an element that is not a MeasuredValue was stored through the
			// base class.
			get { return (MeasuredValue)BGetElementAt(index);}
			set {BSetElementAt(index, value);}
		}
		#endregion
	}
}
