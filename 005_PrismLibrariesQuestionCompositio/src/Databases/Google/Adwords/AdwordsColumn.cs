/*
 * Describes one report column: its name, the alternative names that
 * AdwordsColumns.FindByNameOrAlias also accepts, and three flags that all start false. The
 * parameterless constructor leaves Name null, and AdwordsColumns.Add cannot key on a null name, so
 * set Name before adding the column.
 */
using System;
using System.Collections.Generic;

namespace Prism.Libraries.QuestionComposition.Databases.Google.Adwords
{
    public class AdwordsColumn
    {
        private string name;

        private List<String> aliases;

        private bool isAggregationColumn;

        private bool isMicroUnitsColumn;

        private bool isDateTime;

        public AdwordsColumn(string name)
        {
            this.name = name;
            this.aliases = new List<string>();
            this.isAggregationColumn = false;
            this.isMicroUnitsColumn = false;
            this.isDateTime = false;
        }

        public AdwordsColumn()
            : this(null)
        {
        }

        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        public bool IsAggregationColumn
        {
            get { return this.isAggregationColumn; }
            // Only code in this assembly can set this flag; AdwordsColumns.GetWithoutDefaults
            // leaves out columns that have it set.
            internal set { this.isAggregationColumn = value; }
        }

        public bool IsMicroUnitsColumn
        {
            get { return this.isMicroUnitsColumn; }
            set { this.isMicroUnitsColumn = value; }
        }

        public bool IsDateTime
        {
            get { return this.isDateTime; }
            set { this.isDateTime = value; }
        }

        /// <summary>
        /// There is no setter; add aliases to the returned list itself.
        /// </summary>
        public List<string> Aliases
        {
            get { return this.aliases; }
        }
    }
}
