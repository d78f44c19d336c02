/*
 * Holds a data column together with two flags that say whether member filtering and custom
 * filtering are allowed on it. All three values are fixed at construction and only exposed through
 * getters.
 */
using System;

namespace Prism.Libraries.QuestionComposition.Databases
{
    public class SyncColumnFilterOption
    {
        private IDataColumn dataColumn;
        private bool allowMemberFilter;
        private bool allowCustomFilter;

        public SyncColumnFilterOption(IDataColumn dataColumn, bool allowMemberFilter, bool allowCustomFilter)
        {
            // A column is required, while the two flags may take any value.
            if (dataColumn == null)
                throw new ArgumentNullException("dataColumn");

            this.dataColumn = dataColumn;
            this.allowCustomFilter = allowCustomFilter;
            this.allowMemberFilter = allowMemberFilter;
        }

        public IDataColumn DataColumn
        {
            get { return dataColumn; }
        }

        public bool AllowMemberFilter
        {
            get { return allowMemberFilter; }
        }

        public bool AllowCustomFilter
        {
            get { return allowCustomFilter; }
        }
    }
}
