/*
 * Holds the tables of one View as an observable list whose table names are unique, ignoring case.
 * Every insertion, replacement and removal is reported to that View through HandleTableAdded and
 * HandleTableRemoved. Tables can be found by the model Table object or by name. The XML form wraps
 * each table's own element under Tables, and Load rebuilds the list from it, creating each
 * ViewTable against the same View.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using LanveRel.InformationSourceManager.Abacus.Model.Exceptions;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.InformationSourceManager.Abacus.Model
{
    public class ViewTables : ObservableCollection<ViewTable>
    {
        private View _view;

        internal ViewTables(View view)
        {
            _view = view;
        }
        /// <summary>
        /// Chained so _view is stored before loading, because each Add during Load notifies it.
        /// </summary>
        internal ViewTables(View view, XElement root) : this(view)
        {
            Load(root);
        }

        public bool IsEmpty
        {
            get { return Count == 0; }
        }

        /// <summary>
        /// The name match ignores case, and false means no table had that name. base.Remove still
        /// runs RemoveItem, so the View is notified.
        /// </summary>
        public bool Remove(string name)
        {
            var t = this[name];
            if (t == null)
                return false;

            base.Remove(t);
            return true;
        }

        /// <summary>
        /// A null or absent table is ignored; RemoveAt goes through RemoveItem and notifies the
        /// View.
        /// </summary>
        public void Remove(Table t)
        {
            if (t == null)
                return;
            var index = IndexOf(t);
            if (index == -1)
                return;
            RemoveAt(index);
        }

        public bool Contains(Table table)
        {
            return this[table] != null;
        }
        public bool Contains(string name)
        {
            return this[name] != null;
        }

        public int IndexOf(Table table)
        {
            if (table == null)
                return -1;
            var kvp = this
                .Select((t, i) => new KeyValuePair<int, ViewTable>(i, t))
                .Where(kvp => kvp.Value.Table == table)
                .FirstOrDefault();

            if (kvp.Value == null)
                return -1;

            return kvp.Key;
        }

        public ViewTable this[string name]
        {
            get
            {
                // Returns null when nothing matches, including for a null name, since Equals(null)
                // is false.
                return this.FirstOrDefault(table => table.Table.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
            }
        }

        public ViewTable this[Table table]
        {
            get
            {
                return this.FirstOrDefault(t=>t.Table == table);
            }
        }

        /// <summary>
        /// Throws when a different ViewTable already uses the name, for example adding a second
        /// table named orders while Orders is present; the same instance passes.
        /// </summary>
        void VerifyTableNonExistance(ViewTable t)
        {
            var sameNameTbl = this[t.Table.Name];
            if (sameNameTbl != null && sameNameTbl != t)
                throw new TableAlreadyExistsException(t);
        }


        protected override void InsertItem(int index, ViewTable t)
        {
            VerifyTableNonExistance(t);

            base.InsertItem(index, t);
            // Notifies after insertion, so this[index] is the table just added.
            _view.HandleTableAdded(this[index]);
        }

        protected override void SetItem(int index, ViewTable t)
        {
            // An exactly equal name skips the check, which would otherwise find the table being
            // replaced.
            if (t.Table.Name != this[index].Table.Name)
                VerifyTableNonExistance(t);

            _view.HandleTableRemoved(this[index]);
            base.SetItem(index, t);
            _view.HandleTableAdded(this[index]);
        }

        protected override void RemoveItem(int index)
        {
            // Notifies before removal, so the table is still in the collection while the View
            // handles it.
            _view.HandleTableRemoved(this[index]);
            base.RemoveItem(index);
        }

        public XElement GetXml()
        {
            var xe = new XElement("Tables");
            for(int i=0; i<Count;i++)
                xe.Add(this[i].GetXml());
            return xe;
        }

        internal void Load(XElement root)
        {
            PrismNullArgumentException.VerifyNotNull(root, "root");
            // Loading replaces rather than appends. Each child of Tables then becomes a ViewTable
            // added through InsertItem, so duplicate names in the XML throw
            // TableAlreadyExistsException.
            if (!IsEmpty)
                Clear();
            root = root.Get("Tables", false);
            foreach (XElement e in root.Elements())
                Add(new ViewTable(_view, e));
        }
    }
}
