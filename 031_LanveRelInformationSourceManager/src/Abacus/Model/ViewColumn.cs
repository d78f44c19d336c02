/*
 * Binds one model Column into a ViewTable and reaches the owning View and Cloud through that
 * table. Dimension can be set only inside the assembly and raises a change notification only when
 * it actually changes. There are two XML forms. One is an element named after the runtime type,
 * which derived types extend through the virtual GetXml and Load. The other is a linked form
 * holding just the column and table names, which ViewColumns uses to find the column again through
 * a View.
 */
using System.Xml.Linq;
using Prism.Runtime.Base.ObjectModel;

namespace LanveRel.InformationSourceManager.Abacus.Model
{
    public class ViewColumn : BindableObject
    {
        public Cloud Cloud
        {
            // Goes through the table to its View, so _table must be set before this is read; the
            // parameterless constructor leaves it unset.
            get { return _table.View.Cloud; }
        }
        public View View
        {
            get { return _table.View; }
        }
        public ViewTable Table
        {
            get { return _table; }
        }
        public Column Column
        {
            get { return _column; }
        }
        public Dimension Dimension
        {
            get { return _dimension; }
            internal set
            {
                // Assigning the current value does nothing, so no PropertyChanged is raised.
                if (value == _dimension)
                    return;
                _dimension = value;
                RaisePropertyChanged("Dimension");
            }
        }

        public override string ToString()
        {
            return _column.Name;
        }

        #region serialization

        public virtual XElement GetXml()
        {
            XElement xe = new XElement(GetType().Name);
            return xe;
        }

        public virtual void Load(XElement root)
        {
        }
        public virtual XElement GetLinkedXml()
        {
            var xe = new XElement("Column");
            xe.SetAtt("Column", Column.Name);
            // The Table attribute comes from the model Column's own table, not from the owning
            // ViewTable.
            xe.SetAtt("Table", Column.Table.Name);
            return xe;
        }
        #endregion serialization

        protected Column _column;
        protected ViewTable _table;
        private Dimension _dimension;

        protected ViewColumn() : base()
        {
        }
        internal ViewColumn(ViewTable table, Column column) : base(table)
        {
            _table = table;
            _column = column;
        }

        
    }
}
