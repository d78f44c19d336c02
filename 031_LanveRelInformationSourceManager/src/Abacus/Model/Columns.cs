namespace LanveRel.InformationSourceManager.Abacus.Model
{
    using System;
    using System.Collections.ObjectModel;
    using System.Xml.Linq;
    using System.Collections.Generic;
    using System.Linq;
    using Prism.Runtime.Base.Exceptions;
    using Exceptions;

    /// <summary>
    /// Maintaines a collection of columns with their names being unique
    /// </summary>
    public class Columns : ObservableCollection<Column>
    {
        /// <summary>
        /// generates an empty data columns collection
        /// </summary>
        public Columns()
        {
        }

        /// <summary>
        /// generates a data columns collection from a list of <see cref="Column"/> and whether to enforce unique names
        /// </summary>
        /// <param name="allowDuplicateName"></param>
        /// <param name="cols"></param>
        public Columns(bool allowDuplicateName, params Column[] cols)
        {
            cols.VerifyNotNull("cols");
            // The flag is set before the loop so that it already governs the initial Adds; with
            // false, a duplicate in cols throws ColumnAlreadyExistsException during construction.
            AllowDuplicateName = allowDuplicateName;
            foreach (Column c in cols)
                Add(c);
        }

        /// <summary>
        /// generates a data columns collection from a list of <see cref="Column"/> and whether to 
        /// enforce unique names
        /// </summary>
        /// <param name="allowDuplicateName"></param>
        /// <param name="cols"></param>
        public Columns(bool allowDuplicateName, IEnumerable<Column> cols)
        {
            cols.VerifyNotNull("cols");
            AllowDuplicateName = allowDuplicateName;
            foreach (Column c in cols)
                Add(c);
        }

        /// <summary>
        /// The lookup uses the case-insensitive indexer, so "Sales" and "SALES" clash. The same
        /// instance may be found without error.
        /// </summary>
        private void VerifyColumnName(Column c)
        {
            var existingColumn = this[c.Name];
            if (existingColumn != null && existingColumn != c)
                throw new ColumnAlreadyExistsException(c);
        }

        /// <summary>
        /// gets whether this columns collection is readonly
        /// </summary>
        public bool IsReadonly { get; internal set; }

        /// <summary>
        /// determines whether name duplications are allowed
        /// </summary>
        public bool AllowDuplicateName { get; set; }

        /// <summary>
        /// gets whether this columns collection is empty
        /// </summary>
        public bool IsEmpty
        {
            get { return Count == 0; }
        }

        /// <summary>
        /// The match is exact and case-sensitive, unlike the name lookups, and returns null when
        /// nothing matches. A column whose PhysicalName is null throws here.
        /// </summary>
        public Column TryGetByPhysicalName(string physicalName)
        {
            return this.FirstOrDefault(c => c.PhysicalName.Equals(physicalName));
        }

        /// <summary>
        /// Exact, case-sensitive match on OriginalName; null when nothing matches.
        /// </summary>
        public Column TryGetByOriginalName(string originalName)
        {
            return this.FirstOrDefault(c => c.OriginalName.Equals(originalName));
        }

        /// <summary>
        /// determines whether any of the columns belongs to the provided table
        /// </summary>
        /// <param name="table"></param>
        /// <returns></returns>
        public bool ContainsTable(Table table)
        {
            // Compares table references, not names; the string overload compares names without
            // regard to case.
            if (table == null)
                return false;

            return this.FirstOrDefault(c => c.Table == table) != null;
        }

        /// <summary>
        /// determines whether any of the columns belongs to the specified table
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public bool ContainsTable(string tableName)
        {
            // Null or empty names never match, so false is returned without searching.
            if (string.IsNullOrEmpty(tableName))
                return false;

            return this.FirstOrDefault(c => c.Table.Name.Equals(tableName, StringComparison.OrdinalIgnoreCase)) != null;
        }

        /// <summary>
        /// determines whether the specfied table column exists
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public bool Contains(string tableName, string columnName)
        {
            // A missing table or column name counts as no match instead of an error.
            if (string.IsNullOrEmpty(columnName) || string.IsNullOrEmpty(tableName))
                return false;

            return this.FirstOrDefault(c =>
                                       c.Table.Name.Equals(tableName, StringComparison.OrdinalIgnoreCase) &&
                                       c.Name.Equals(columnName, StringComparison.OrdinalIgnoreCase)) != null;
        }

        /// <summary>
        /// gets the index of the specified column with the specified name
        /// </summary>
        /// <param name="columnName">the name of the column</param>
        /// <param name="twoPass"> determines whether to do a second pass with the original names </param>
        /// <returns></returns>
        public int IndexOf(string columnName, bool twoPass)
        {
            var index = -1;
            if (string.IsNullOrEmpty(columnName)) return index;

            for (var i = 0; i < Count; i++)
            {
                if (this[i].Name.Equals(columnName, StringComparison.OrdinalIgnoreCase))
                {
                    index = i;
                    break;
                }
            }
            if (twoPass && index == -1)
            {
                for (var i = 0; i < Count; i++)
                {
                    if (this[i].OriginalName.Equals(columnName, StringComparison.OrdinalIgnoreCase))
                    {
                        index = i;
                        break;
                    }
                }
            }

            return index;
        }

        /// <summary>
        /// gets the index of the specified column with the specified name
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public int IndexOf(string columnName)
        {
            return IndexOf(columnName, false);
        }

        /// <summary>
        /// determines whether the specified column already exists within the list
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public bool Contains(string columnName)
        {
            if (string.IsNullOrEmpty(columnName)) return false;

            return this.FirstOrDefault(c => c.Name.Equals(columnName, StringComparison.OrdinalIgnoreCase)) != null;
        }

        /// <summary>
        /// gets the colum with the specified name
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public Column this[string columnName]
        {
            // Returns the first case-insensitive match, or null for a missing or empty name. With
            // duplicates allowed, later columns of the same name cannot be reached this way.
            get
            {
                if (string.IsNullOrEmpty(columnName)) return null;
                return this.FirstOrDefault(c => c.Name.Equals(columnName, StringComparison.OrdinalIgnoreCase));
            }
        }

        /// <summary>
        /// inserts a column to the specified index
        /// </summary>
        /// <param name="index"></param>
        /// <param name="c"></param>
        protected override void InsertItem(int index, Column c)
        {
            // The duplicate check comes before the read-only check, so a read-only collection
            // given a clashing name throws ColumnAlreadyExistsException instead of
            // InvalidOperationException.
            if (!AllowDuplicateName)
            {
                VerifyColumnName(c);
            }
            if (IsReadonly) throw new InvalidOperationException("Columns collection is set to ReadOnly and cannot be changed");
            base.InsertItem(index, c);
        }

        /// <summary>
        /// sets a column to the specified index
        /// </summary>
        /// <param name="index"></param>
        /// <param name="c"></param>
        protected override void SetItem(int index, Column c)
        {
            // Renaming in place to a name that differs only in case is still checked, because the
            // != comparison is case-sensitive while the lookup is not.
            if (!AllowDuplicateName && c.Name != this[index].Name)
            {
                VerifyColumnName(c);
            }
            if (IsReadonly) throw new InvalidOperationException("Columns collection is set to ReadOnly and cannot be changed");
            base.SetItem(index, c);
        }

		/// <summary>
		/// Clear is blocked on read-only collections, as are the other changes.
		/// </summary>
		protected override void ClearItems()
		{
			if (IsReadonly) throw new InvalidOperationException("Columns collection is set to ReadOnly and cannot be changed");
			base.ClearItems();
		}

        protected override void RemoveItem(int index)
        {
            if (IsReadonly) throw new InvalidOperationException("Columns collection is set to ReadOnly and cannot be changed");
            base.RemoveItem(index);
        }

        /// <summary>
        ///  Returns linked XML that references columns by their table and names only, thus not carrying
        ///  possible duplicate column names
        ///  
        /// if you want duplicate column names and then use special function 
        /// to import all tables into the cloud and link the columns 
        /// 
        /// </summary>
        /// <param name="includePhysicalNames"></param>
        /// <param name="includeHasDuplications"> </param>
        /// <returns></returns>
        public virtual XElement GetLinkedXml(bool includePhysicalNames, bool includeHasDuplications)
        {
            var root = new XElement("Columns");
            for (int i = 0; i < Count; i++)
                root.Add(this[i].GetLinkedXml(includePhysicalNames, includeHasDuplications));
            return root;
        }

        /// <summary>
        /// Loads the columns from the provided collection
        /// </summary>
        /// <param name="root"></param>
        /// <param name="cloud"> </param>
        /// <param name="filter"> optional filter for importing columns </param>
        public virtual void LoadFromLinkedXml(XElement root, Cloud cloud, Func<XElement, bool> filter)
        {
            root.VerifyNotNull("root");
            cloud.VerifyNotNull("cloud");

            root = root.Get("Columns", false);
            var elms = root.Elements();
            // Filtered-out elements are skipped before lookup. A column the cloud cannot resolve
            // is dropped without error.
            if (filter != null)
                elms = elms.Where(lmnt => filter(lmnt));

            foreach (var e in elms)
            {
                var tableName = e.GetAttString("TableName");
                var columnName = e.GetAttString("ColumnName");
                // This resolves through the cloud, so it can't tell duplicate column names apart;
                // the overload taking Tables is the one to use then.
                var c = cloud.GetCloudColumn(tableName, columnName, false);
                if (c != null)
                {
                    Add(c);
                }
            }
        }

        /// <summary>
        /// Loads the columns from the provided collection. 
        /// 
        /// This is a better option if your columns include duplications
        /// </summary>
        /// <param name="root"></param>
        /// <param name="tables"> </param>
        public virtual void LoadFromLinkedXml(XElement root, Tables tables)
        {
            root.VerifyNotNull("root");
            tables.VerifyNotNull("tables");

            root = root.Get("Columns", false);
            foreach (var e in root.Elements())
            {
                var tableName = e.GetAttString("TableName");
                var columnName = e.GetAttString("ColumnName");
                // Tables or columns not found are skipped without error. Duplicates still go
                // through InsertItem and are rejected unless AllowDuplicateName is set.
                var t = tables[tableName];
                if (t != null)
                {
                    // The column is found with the case-insensitive indexer, which returns the
                    // first match of that name in the table.
                    var c = t.Columns[columnName];
                    if (c != null)
                        Add(c);
                }
            }

        }

    }
}
