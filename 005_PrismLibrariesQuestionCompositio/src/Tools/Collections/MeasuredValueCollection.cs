#region Using directives

using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.Common.Collections;
using System.Collections;

#endregion

namespace Prism.Libraries.QuestionComposition.Tools.Collections
{
    /// <summary>
    /// Represents a collection of the measuredvalue objects.
    /// </summary>
    public class MeasuredValueCollection : Prism.Runtime.Common.Collections.CollectionBase
    {
        #region Constructor

        /// <summary>
        /// Init the collection. 
        /// </summary>
        public MeasuredValueCollection()
        {
            // The base class methods all work on this list, so every constructor has to create it
            // first.
            list = new ArrayList();
        }

        /// <summary>
        /// Init the collection with parameter. 
        /// </summary>
        /// <param name="capacity">Number of the elements.</param>
        public MeasuredValueCollection(int capacity)
        {
            list = new ArrayList(capacity);
        }

        #endregion

        #region Method

        #region Manipulation

        /// <summary>
        /// Use to add a measuredvalue.
        /// </summary>
        /// <param name="measuredValue">A MeasuredValue.</param>
        public void Add(MeasuredValue measuredValue)
        {
            BAdd(measuredValue);
        }

        /// <summary>
        /// Use to remove a measuredvalue.
        /// </summary>
        /// <param name="measuredValue">A MeasuredValue.</param>
        public void Remove(MeasuredValue measuredValue)
        {
            BRemove(measuredValue);
        }

        /// <summary>
        /// Use to remove a measuredvalue.
        /// </summary>
        /// <param name="index">The index of the measuredvalue.</param>
        public void RemoveAt(int index)
        {
            BRemoveAt(index);
        }

        /// <summary>
        /// Use to remove a range of element.
        /// </summary>
        /// <param name="index">Start index of range.</param>
        /// <param name="count">Range count.</param>
        public void RemoveRange(int index, int count)
        {
            BRemoveRange(index, count);
        }

        /// <summary>
        /// Use to insert a new measuredvalue at the specific index.
        /// </summary>
        /// <param name="index">Specific index.</param>
        /// <param name="measuredValue">The new measuredvalue.</param>
        public void Insert(int index, MeasuredValue measuredValue)
        {
            BInsert(index, measuredValue);
        }

        /// <summary>
        /// Use to insert a measuredvalue collection the specific index.
        /// </summary>
        /// <param name="index">Specific index.</param>
        /// <param name="mvc">The new MeasuredValueCollection.</param>
        public void InsertRange(int index, MeasuredValueCollection mvc)
        {
            // Only the other collection's list is passed, so a null collection throws here.
            BInsertRange(index, mvc.list);
        }

        /// <summary>
        /// Use to replace a old measuredvalue by a new measuredvalue.
        /// </summary>
        /// <param name="oldmeasuredValue">The old MeasuredValue.</param>
        /// <param name="newmeasuredValue">The new MeasuredValue.</param>
        public void Replace(MeasuredValue oldmeasuredValue, MeasuredValue newmeasuredValue)
        {
            BReplace(oldmeasuredValue, newmeasuredValue);
        }

        #endregion

        #region Information

        /// <summary>
        /// Return if the collection contains this measuredvalue.
        /// </summary>
        /// <param name="measuredValue">A MeasuredValue.</param>
        /// <returns>Return if the collection contains this measuredvalue.</returns>
        public bool Contains(MeasuredValue measuredValue)
        {
            return BContains(measuredValue);
        }

        /// <summary>
        /// Return the index of a measuredvalue.
        /// </summary>
        /// <param name="measuredValue">A MeasuredValue.</param>
        /// <returns>Return the index of a measuredvalue.</returns>
        public int IndexOf(MeasuredValue measuredValue)
        {
            return BIndexOf(measuredValue);
        }

        #endregion

        #region Copy

        /// <summary>
        /// Clone the MeasuredValueCollection to a new MeasuredValueCollection that contains all these member.
        /// </summary>
        /// <returns>the new MeasuredVlaueCollection.</returns>
        public MeasuredValueCollection Clone()
        {
            // Presized to the current count so the clone is filled without growing.
            MeasuredValueCollection mvc = new MeasuredValueCollection(this.Count);
            BClone(mvc);
            return mvc;
        }

        /// <summary>
        /// Use to select the some rangeof element in to the member collection.
        /// </summary>
        /// <param name="index">Start index of range.</param>
        /// <param name="count">Range count.</param>
        /// <returns>return a MeasuredValueCollection.</returns>
        public MeasuredValueCollection GetRange(int index, int count)
        {
            MeasuredValueCollection mvc = new MeasuredValueCollection(count);
            BGetRange(index, count, mvc);
            return mvc;
        }

        #endregion

        #region Clear

        /// <summary>
        /// Clear all.
        /// </summary>
        public void Clear()
        {
            BClear();
        }

        #endregion

        #endregion

        #region Property

        /// <summary>
        /// Return a MeasuredValue.
        /// </summary>
        public MeasuredValue this[int index]
        {
            get
            {
                // The "as" cast gives null when the element is not a MeasuredValue.
                return BGetElementAt(index) as MeasuredValue;
            }
            set
            {
                BSetElementAt(index, value);
            }
        }

        #endregion
    }
}
