/*
 * Holds a ReportSection with read-only access to it and to a first and last slicer range.
 */
using System;
#region Prism
using Prism.Libraries.QuestionComposition;
#endregion

namespace LanveRel.GridServices
{
    public class SectionRange
    {
        #region variables
        protected ReportSection section = null;
        /// <summary>
        /// Both slicer fields start null and have no setter here, so they stay null unless a
        /// subclass assigns them.
        /// </summary>
        protected SlicerRange firstSlicerRange = null;
        protected SlicerRange lastSlicerRange = null;
        #endregion

        #region constructors
        public SectionRange(String value, String key, ReportSection section)
        {
            // The value and key arguments are not stored; only the section is kept.
            this.section = section;
        }
        #endregion

        #region properties
        /// <summary>
        /// Section
        /// </summary>
        public ReportSection Section
        {
            get { return section; }
        }

        /// <summary>
        /// FirstSlicerRange
        /// </summary>
        public SlicerRange FirstSlicerRange
        {
            get { return firstSlicerRange; }
        }

        /// <summary>
        /// lastSlicerRange
        /// </summary>
        public SlicerRange LastSlicerRange
        {
            get { return lastSlicerRange; }
        }
        #endregion
    }
}
