/*
 * Keeps an ordered, observable list of view columns that can reject a name already present and can
 * be locked read-only. Every insert, replace, remove and clear passes through the overridden
 * hooks, so these rules hold for Add, Insert, indexer sets, Remove and Clear alike. Lookups match
 * either the exact model Column object or the column name ignoring case. ViewTableColumns also
 * tells the owning View after each change. The linked XML form stores table and column names, so
 * LoadFromLinkedXml can find the same columns through a View.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using LanveRel.InformationSourceManager.Abacus.Model.Exceptions;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Runtime.Base.Exceptions;


namespace LanveRel.InformationSourceManager.Abacus.Model
{
    public class ViewColumns : ObservableCollection<ViewColumn>
    {
        public ViewColumns() : base()
        {
            
        }
        public ViewColumns(bool allowDuplicateName, params ViewColumn[] cols) : base()
        {
            PrismNullArgumentException.VerifyNotNull(cols, "cols");
            // Set before the loop so the initial columns are already checked under the chosen
            // duplicate rule.
            AllowDuplicateName = allowDuplicateName;
            foreach (var col in cols)
                Add(col);
        }
        public ViewColumns(bool allowDuplicateName, IEnumerable<ViewColumn> cols) : base()
        {
            PrismNullArgumentException.VerifyNotNull(cols, "cols");
            AllowDuplicateName = allowDuplicateName;
            foreach (var col in cols)
                Add(col);
        }

        /// <summary>
        /// Finds the first column whose name matches ignoring case and throws only if that is a
        /// different instance. For example, "Price" and "PRICE" held by two ViewColumns clash,
        /// while the instance already in the list passes.
        /// </summary>
        void VerifyColumnName(ViewColumn c)
        {
            var sameNameCol = this[c.Column.Name];
            if (sameNameCol != null && sameNameCol != c)
                throw new ColumnAlreadyExistsException(c);
        }

        /// <summary>
        /// Only this assembly sets it; while true, insert, set, remove and clear all throw
        /// InvalidOperationException.
        /// </summary>
        public bool IsReadonly { get; internal set; }
        public bool AllowDuplicateName { get; set; }

        public bool IsEmpty
        {
            get { return Count == 0; }
        }

        /// <summary>
        /// Matches by the model Column object. A null or absent column is ignored. RemoveAt runs
        /// RemoveItem, so the read-only check still applies.
        /// </summary>
        public void Remove(Column c)
        {
            if (c == null)
                return;
            var index = IndexOf(c);
            if (index == -1)
                return;
            RemoveAt(index);
        }

        public bool Contains(IDataColumn dataColumn)
        {
            if (dataColumn == null)
                return false;

            // Case-sensitive, unlike Contains(string). A data column with Alias "Total" and Name
            // "SUM_X" matches a view column named "Total" or one named "SUM_X". An empty alias
            // falls back to the name alone.
            return this.Count(c => (!string.IsNullOrEmpty(dataColumn.Alias) && dataColumn.Alias == c.Column.Name) || dataColumn.Name == c.Column.Name) > 0;
        }

        public int IndexOf(Column column)
        {
            if (column == null)
                return -1;
            // Pairs each item with its position and takes the first whose Column equals the
            // argument. When none match, FirstOrDefault yields a default pair whose Value is null,
            // and that maps to -1.
            var kvp = this
                .Select((c, i) => new KeyValuePair<int, ViewColumn>(i, c))
                .Where(kvp => kvp.Value.Column == column)
                .FirstOrDefault();

            if (kvp.Value == null)
                return -1;

            return kvp.Key;
        }
        public bool Contains(string columnName)
        {
            if (string.IsNullOrEmpty(columnName))
                return false;
            return this.Count(c => c.Column.Name.Equals(columnName, StringComparison.OrdinalIgnoreCase)) > 0;
        }
        
        public ViewColumn this[string columnName]
        {
            get
            {
                if (string.IsNullOrEmpty(columnName))
                    return null;

                // Returns the first match ignoring case, or null; a null or empty name returns
                // null without searching.
                return this.FirstOrDefault(c => c.Column.Name.Equals(columnName, StringComparison.OrdinalIgnoreCase));
            }
        }
        public ViewColumn this[Column column]
        {
            get
            {
                if (column == null)
                    return null;
                return this.FirstOrDefault(c => c.Column == column);
            }
        }
        

        protected override void InsertItem(int index, ViewColumn c)
        {
            // The name check runs before the read-only check, so a duplicate added to a locked
            // collection throws ColumnAlreadyExistsException rather than
            // InvalidOperationException.
            if (!AllowDuplicateName)
                VerifyColumnName(c);
            if (IsReadonly)
                throw new InvalidOperationException("ViewColumns collection is set to ReadOnly and cannot be changed");
            base.InsertItem(index, c);
        }

        protected override void SetItem(int index, ViewColumn c)
        {
            // Skipped when the incoming name equals the current one exactly. Otherwise the lookup
            // would find the item being replaced.
            if (!AllowDuplicateName && c.Column.Name != this[index].Column.Name)
                VerifyColumnName(c);
            if (IsReadonly)
                throw new InvalidOperationException("ViewColumns collection is set to ReadOnly and cannot be changed");
            base.SetItem(index, c);
        }

        protected override void ClearItems()
        {
            if (IsReadonly)
                throw new InvalidOperationException("ViewColumns collection is set to ReadOnly and cannot be changed");

            base.ClearItems();
        }

        protected override void RemoveItem(int index)
        {
            if (IsReadonly)
                throw new InvalidOperationException("Columns collection is set to ReadOnly and cannot be changed");
            base.RemoveItem(index);
        }


        #region serialization


        public virtual XElement GetLinkedXml()
        {
            var xe = new XElement("Columns");
            // Emits one linked Column element per item, in list order.
            for (int i = 0; i < Count; i++)
                xe.Add(this[i].GetLinkedXml());
            return xe;
        }

        public virtual void LoadFromLinkedXml(XElement root, View view)
        {
            PrismNullArgumentException.VerifyNotNull(root, "root");
            PrismNullArgumentException.VerifyNotNull(view, "view");
            // From here on, root is the Columns child; its entries are read in order and appended
            // to whatever the collection already holds.
            root = root.Get("Columns", false);
            foreach (var e in root.Elements())
            {
                // Reads the Table and Column attributes that ViewColumn.GetLinkedXml writes.
                var tableName = e.GetAttString("Table");
                var columnName = e.GetAttString("Column");
                var col = view.GetViewColumn(tableName, columnName);
                // Entries the view cannot resolve are skipped. Each Add still passes InsertItem's
                // name and read-only checks.
                if (col != null)
                    Add(col);
            }
        }

        #endregion serialization
    }

    /// <summary>
    /// Forwards changes to the owning View, letting the base class validate first.
    /// </summary>
    public class ViewTableColumns : ViewColumns
    {
        ViewTable _table;
        
        internal ViewTableColumns(ViewTable table) : base()
        {
            _table = table;
        }

        protected override void InsertItem(int index, ViewColumn c)
        {
            // The base call validates and inserts first, so the View hears only of columns that
            // were actually added.
            base.InsertItem(index, c);
            _table.View.HandleColumnAdded(c);
        }

        protected override void SetItem(int index, ViewColumn c)
        {
            // The View is told of the outgoing column before the swap and of the incoming one
            // after, so each removal and addition stay paired.
            _table.View.HandleColumnRemoved(this[index]);
            base.SetItem(index, c);
            _table.View.HandleColumnAdded(c);
        }

        protected override void RemoveItem(int index)
        {
            // Captured first because the index no longer points at it after removal; the View is
            // notified only once the column is gone.
            ViewColumn c = this[index];
            base.RemoveItem(index);
            _table.View.HandleColumnRemoved(c);
        }
        
    }

}
