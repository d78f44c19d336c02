/*
 * Carries one sort request for a grid. It holds the sorting type and the layout direction. It also
 * holds either a tuple of members that names the values for a numeric sort, or a dimension whose
 * member text gives the order. The properties read and replace these four fields directly, and
 * Clone builds a new instance from them.
 */
using System;

using Prism.Libraries.QuestionComposition;
using Prism.Runtime.Common.Sorting;
using Prism.Libraries.QuestionComposition.Data;

namespace LanveRel.GridServices.Sorting
{
    public class GenericSortingInformation
    {
        #region Attributes
        protected SortingType type;

        protected IMember[] valuesTuple;

        protected IDimension dimensionForTextualSort;

        protected LayoutDirection direction;
        
        #endregion

        #region Constructor
        public GenericSortingInformation(SortingType sortingType, IMember[] valuesTuple, IDimension dimensionForTextualSort, LayoutDirection direction)
        {
            this.type = sortingType;
            this.valuesTuple = valuesTuple;
            this.direction = direction;
            this.dimensionForTextualSort = dimensionForTextualSort;
        }
        #endregion

        #region Properties
        public SortingType Type
        {
            get { return type; }
            set { type = value; }
        }

        /// <summary>
        /// A textual sort names its dimension, a numeric sort its tuple of members.
        /// </summary>
        public bool IsTextualSort
        {
            get { return dimensionForTextualSort != null; }
        }

        /// <summary>
        /// This check is independent of IsTextualSort, since each looks only at its own field. An
        /// instance can therefore report itself textual and numeric at once, or neither, because
        /// the constructor enforces no choice.
        /// </summary>
        public bool IsNumericSort
        {
            get { return valuesTuple != null; }
        }       

        public IMember[] ValuesTuple
        {
            get { return valuesTuple; }
            set { valuesTuple = value; }
        }

        public IDimension DimensionForTextualSort
        {
            get { return dimensionForTextualSort; }
            set { dimensionForTextualSort = value; }
        }

        public LayoutDirection Direction
        {
            get { return direction; }
            set { direction = value; }
        }
        #endregion

        #region Methods
        public object Clone()
        {
            // The copy is shallow, so the new instance shares the same valuesTuple array and
            // dimension object. Changing an element of the array through one instance is seen by
            // the other, while reassigning a property on one is not.
            GenericSortingInformation newInfo = new GenericSortingInformation(type,  valuesTuple,dimensionForTextualSort, direction);
            return newInfo;
        }

        #endregion


    }
}
