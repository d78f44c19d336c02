using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data;
using System;

namespace LanveRel.IntelliAppServices.Data
{
    /// <summary>
    /// Extension methods that mark sets and slicers as drill scope and members as high level, and
    /// that test for those marks.
    /// </summary>
    public static class QueryToolset
    {
        internal const string DrilledSetProperty = "DRILLED_SET";
        internal const string HighLevelAssignableTag = "IASSIGNABLE__HL__TAG";
        internal const string DrilledSlicerTag = "ISLICER__DRILLED__TAG";

        public static Boolean IsDrillScope(this Set s)
        {
            return s != null && s.ContainsProperty(DrilledSetProperty);
        }

        /// <summary>
        /// Null is returned unchanged; the mark is stored as a property on the set.
        /// </summary>
        public static Set SetDrillScope(this Set s)
        {
            if (s != null)
                s.SetValue(DrilledSetProperty, true);
            return s; 
        }

        public static Boolean IsDrillScope(this ISlicer s)
        {
            return s != null && s.Tag != null && s.Tag.Equals(DrilledSlicerTag);
        }

        /// <summary>
        /// Overwrites the slicer's Tag, so any earlier Tag value is lost.
        /// </summary>
        public static ISlicer SetDrillScope(this ISlicer s)
        {
            if (s != null)
                s.Tag = DrilledSlicerTag;
            return s; 
        }

        public static Boolean IsHighLevel(this IAssignable a)
        {
            // The cast to object makes this a reference comparison, so it matches the constant
            // instance that SetHighLevel stores.
            return a is IMember && ((IMember)a).Tag == (object)HighLevelAssignableTag;
        }

        public static IAssignable SetHighLevel(this IAssignable a)
        {
            // Only an IMember can be marked; null passes through, and any other assignable throws
            // NotImplementedException.
            if (a is IMember)
                ((IMember)a).Tag = HighLevelAssignableTag;
            else if(a != null)
                throw new NotImplementedException(String.Format("{0} is not supported as highlevel query element", a));
            return a;
        }
    }
}
