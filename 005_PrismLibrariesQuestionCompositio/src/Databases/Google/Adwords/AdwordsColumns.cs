/*
 * Keeps AdwordsColumn objects in insertion order in a list and also in a dictionary keyed by
 * lower-cased name, so position and case-insensitive name lookups see the same columns. Add fills
 * both stores and refuses a second column whose name differs only in case. The string indexer and
 * IndexOf throw KeyNotFoundException for an unknown name, while Contains and FindByNameOrAlias do
 * not throw.
 */
using System;
using System.Collections.Generic;

namespace Prism.Libraries.QuestionComposition.Databases.Google.Adwords
{
    class AdwordsColumns
    {
        private List<AdwordsColumn> list;

        private Dictionary<string, AdwordsColumn> dictionary;

        public AdwordsColumns()
        {
            this.list = new List<AdwordsColumn>();
            this.dictionary = new Dictionary<string, AdwordsColumn>();
        }

        public void Add(AdwordsColumn column)
        {
            if (column == null)
            {
                throw new ArgumentNullException("column");
            }

            // The dictionary is filled first, so a duplicate name throws ArgumentException before
            // the list changes. The key is taken at this point, so renaming the column later
            // leaves the old key in place.
            this.dictionary.Add(column.Name.ToLower(), column);
            this.list.Add(column);
        }

        public AdwordsColumn FindByNameOrAlias(string nameOrAlias)
        {
            if (nameOrAlias == null)
            {
                return null;
            }

            string nameOrAliasLowerCase = nameOrAlias.ToLower();
            
            // Scans in insertion order and checks each column's name before its aliases, so the
            // first column that matches either way wins. For example, an earlier column with the
            // alias kwStatus beats a later column named kwStatus.
            for (int i = 0; i < this.Count; i++)
            {
                AdwordsColumn column = this[i];

                if (column.Name.ToLower() == nameOrAliasLowerCase)
                {
                    return column;
                }

                for (int j = 0; j < column.Aliases.Count; j++)
                {
                    if (column.Aliases[j].ToLower() == nameOrAliasLowerCase)
                    {
                        return column;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// The result holds the same AdwordsColumn objects, not copies, minus those flagged
        /// IsAggregationColumn.
        /// </summary>
        public AdwordsColumns GetWithoutDefaults()
        {
            AdwordsColumns columns = new AdwordsColumns();

            for (int i = 0; i < this.Count; i++)
            {
                if (!this[i].IsAggregationColumn)
                {
                    columns.Add(this[i]);
                }
            }

            return columns;
        }

        public int IndexOf(string name)
        {
            return this.list.IndexOf(this.dictionary[name.ToLower()]);
        }

        public bool Contains(string name)
        {
            return this.dictionary.ContainsKey(name.ToLower());
        }

        public int Count
        {
            get
            {
                return this.list.Count;
            }
        }

        public AdwordsColumn this[int index]
        {
            get
            {
                return this.list[index];
            }
        }

        public AdwordsColumn this[string name]
        {
            get
            {
                return this.dictionary[name.ToLower()];
            }
        }

        public string[] ToNameArray()
        {
            string[] names = new string[this.Count];
            
            for (int i = 0; i < this.Count; i++)
            {
                names[i] = this[i].Name;
            }

            return names;
        }
    }
}
