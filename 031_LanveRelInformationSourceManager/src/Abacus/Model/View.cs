using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using LanveRel.InformationSourceManager.Abacus.Model.Events;
using LanveRel.InformationSourceManager.Abacus.Model.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Tools;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.InformationSourceManager.Abacus.Model
{
    /// <summary>
    /// Named view over a cloud: keeps a view table per cloud table, a separate view table for
    /// merged columns, and one dimension per visible view column that is kept in step with renames,
    /// type changes and removals.
    /// </summary>
    public class View :
            BindableObject
    {
        String _name;
        String _description;

        #region CONSTRUCTION

        /// <summary>
        /// Constructs a new view based on the provided Cloud
        /// </summary>
        internal View(Cloud c) : base(c) {
            Cloud = c;
            _name = "View";
            _description = string.Empty;
            // Both timestamps start equal and are stored in UTC so saved views compare the same
            // across time zones.
            LastUpdatedTime = CreationTime = DateTime.Now.ToUniversalTime();
            Rights = new ViewRights(this);
            Tables = new ViewTables(this);
            Dimensions = new ViewDimensions(this);
            // Merged columns live outside Tables, so they get their own view table built from the
            // cloud's merged-column name; lookups check for that name before searching Tables.
            MergedColumns = new ViewTable(this, new Table(Cloud, Cloud.MergedColumns.Name));
        }

        /// <summary>
        /// Constructs a new view and loads it from an xml element
        /// </summary>
        internal View(Cloud c, XElement root): this(c) {
            // Load runs after the base constructor has built empty collections, which it then
            // clears and refills.
            Load(root);
        }

        #endregion
        #region PROPERTIES

        /// <summary>
        /// True only while Load runs; while set, column and table handlers create or drop no
        /// dimensions and raise no events, so loaded dimensions are not duplicated.
        /// </summary>
        public bool IsInitializing { get; private set; }
        public string Name {
            get {
                return _name;
            }
            set {
                // Check if name is valid
                PrismNullArgumentException.VerifyNotNullOrEmpty(value, "Name");

                // Check if name already exists
                if (Cloud.Views.Count(v => v != this && v.Name.Equals(value, StringComparison.OrdinalIgnoreCase)) > 0)
                    throw new InvalidOperationException(value + " already exists in " + Cloud.Name);

                // Load writes _name directly, so a loaded name skips the uniqueness check above.
                _name = value;
                RaisePropertyChanged("Name");
            }
        }

        public string Description {
            get {
                return _description;
            }
            set {
                // Null is stored as an empty string so GetXml always writes a Desc attribute.
                if (value == null) value = string.Empty;
                _description = value;
                RaisePropertyChanged("Description");
            }
        }
		/// <summary>
		/// Gets the view rights.
		/// </summary>
        public ViewRights Rights { get; private set; }
        public Cloud Cloud { get; private set; }
        public ViewTable MergedColumns { get; private set; }
        public ViewTables Tables {get ;private set;}
        public ViewDimensions Dimensions { get; private set; }
        public DateTime LastUpdatedTime { get; set; }
        public DateTime CreationTime { get; private set; }

        #endregion
        #region METHODS

        /// <summary>
        /// Tables are searched before dimensions, so a table and a dimension sharing a name yields
        /// the table; returns null when neither matches.
        /// </summary>
        public object GetViewMetadata(string name) {
            Object o = (Object) Tables[name];
            if (o != null) return (Object) o;

            return (Object) Dimensions[name];
        }

        /// <summary>
        /// Gets the view column given its table name and column name
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public ViewColumn GetViewColumn(string tableName, string columnName)
        {
            if (String.IsNullOrEmpty(tableName))
                return null;

            if (String.IsNullOrEmpty(columnName))
                return null;

            ViewTable parentViewTable = null;

            // The merged-column name is compared case-sensitively here, while table lookups ignore
            // case.
            if (tableName.Equals(Cloud.MergedColumns.Name))
                parentViewTable = MergedColumns;
            else
                parentViewTable = Tables[tableName];

            // A missing table throws, while a missing column returns null.
            if (parentViewTable == null)
                throw new TableNotFoundException(tableName);

            ViewColumn viewColumn = parentViewTable.Columns[columnName];

            return viewColumn;
        }
        #endregion


        internal void TriggerCloudTableAdded(Table t)
        {
            // Prevents a second view table when the cloud reports a table already present.
            if (Tables.Contains(t)) return;
            Tables.Add(new ViewTable(this, t));
        }

        internal void TriggerCloudTableRemoved(Table t)
        {
            Tables.Remove(t);
        }

        internal void TriggerCloudColumnAdded(Column c)
        {
            ViewTable vt = null;

            if (c is MergedColumn)
                vt = MergedColumns;
            else
                vt = Tables[c.Table];

            // Columns already present by name are skipped, so repeated add notifications create
            // one view column.
            if (vt == null || vt.Columns.Contains(c.Name)) return;
            vt.Columns.Add(new ViewColumn(vt, c));
        }

        /* 
         * We'll rename dimensions and dimension names with a .table suffix 
         * when a table's name is changed. This is based on the assumption that dimension
         * names must contain a valid table name as a suffix.
         */
        internal void TriggerCloudTableNameChanged(Table t, string previousName)
        {
            if (t == null || String.IsNullOrEmpty(previousName)) return;

            // Only dimensions whose names start with the old table name are renamed; names the
            // user replaced with something else keep their value.
            Prism.Runtime.Base.Tools.Collections.ForEach(Dimensions[t].Where(d => d.Name.StartsWith(previousName)), (Action<Dimension>)
                delegate(Dimension d)
                {
                    d.Name = MetadataNames.GetValidDimensionName(d.Column);
                });
        }

        /* 
        * We'll rename dimensions and dimension names with a .column suffix 
        * when a column's name is changed. This is based on the assumption that dimension
        * names must contain a valid column name as a suffix.
        */
        internal void TriggerCloudColumnNameChanged(Column c)
        {
            Dimension d = Dimensions[c];
            if (d == null) return;

            // Recomputes the generated name from the column's current table and column names.
            d.Name = MetadataNames.GetValidDimensionName(this, c.Table.Name, c.Name);
        }

        /* 
         * Rename dimensions when column data type are changed. This is because
         * the dimension name have to change too based on the new data type. 
         * This is based on the assumption that
         * dimension names are related to a column's name and data type. This means that
         * we'll have to destroy the dimension and re-create a new one with the new data
         * type in mind.
         */
        internal void TriggerCloudColumnDataTypeChanged(Column c)
        {
            // get the viewtable and check if it's valid
            ViewTable vt = null;

            if (c is MergedColumn)
                vt = MergedColumns;
            else
                vt = Tables[c.Table];

            if (vt == null) return;
            ViewColumn vc = vt.Columns[c];
            if (vc == null) return;

            // check if the original dimension or column has
            // a custommer specified name or an auto-generated one
            string customDimName = c.Name;

            // we want to rename it if it's valid not just an arbitrary name
            if (vc.Dimension != null)
                customDimName = vc.Dimension.Name;
            // remove the dimension and re-add it again
            HandleColumnRemoved(vc);
            // Removing then re-adding rebuilds the dimension from the new data type; the saved
            // name is then put back, so a user-chosen name survives the change.
            HandleColumnAdded(vc);

            // set the dimension name, based on the original one
            if (vc.Dimension != null)
                vc.Dimension.Name = customDimName;
        }

        internal void TriggerCloudColumnRemoved(Column c)
        {
            ViewTable vt = null;
            if (c is MergedColumn)
                vt = MergedColumns;
            else
                vt = Tables[c.Table];

            // Removing the view column triggers the collection's removal handling, which drops its
            // dimension.
            if (vt != null) vt.Columns.Remove(c);
        }


        #region Handling Column and Table Changes
        internal void HandleTableAdded(ViewTable t)
        {
            // During Load, dimensions come from the saved XML instead of being generated per
            // column.
            if (IsInitializing) return; 

            for (int i = 0; i < t.Columns.Count; i++)
                HandleColumnAdded(t.Columns[i]);

            if (TableAdded != null)
                TableAdded(this, new ViewTableEventArgs(t));
        }

        internal void HandleTableVisibilityChanged(ViewTable t)
        {
            if (t.IsVisible)
            {
                for (int i = 0; i < t.Columns.Count; i++)
                    HandleColumnAdded(t.Columns[i]);
            }
            else
            {
                for (int i = 0; i < t.Columns.Count; i++)
                    HandleColumnRemoved(t.Columns[i]);
            }
        }

        internal void HandleTableRemoved(ViewTable t)
        {
            for (int i = 0; i < t.Columns.Count; i++)
                HandleColumnRemoved(t.Columns[i]);

            if (TableRemoved != null)
                TableRemoved(this, new ViewTableEventArgs(t));
        }

        internal void HandleColumnAdded(ViewColumn c)
        {
            if (IsInitializing) return; 
            // Columns of tables not in this view are ignored, except merged columns, which belong
            // to no view table.
            if (!Tables.Contains(c.Table) && !(c.Column is MergedColumn)) return;
            // At most one dimension per view column; a repeated add does nothing.
            if (Dimensions.Count(dim => dim.Column == c) > 0) return;

            // ColumnAdded is raised before the dimension exists, so handlers see the column
            // without a dimension yet.
            if (ColumnAdded != null) ColumnAdded(this, new ViewColumnEventArgs(c));

            // Column doesn't have a dimension
            Dimension d = DimensionFactory.Create(c);

            Dimensions.Add(d);
        }

        internal void HandleColumnRemoved(ViewColumn c)
        {
            if (IsInitializing) return;
            if (!Tables.Contains(c.Table) && !(c.Column is MergedColumn)) return;
            if (c.Dimension == null) return;

            Dimension d = c.Dimension;

            // The column is detached first so removing the dimension from the list does not touch
            // the column again.
            c.Dimension = null;

            if (d != null)
                // Mark the detached dimension's name as temporary
                d.Name += ".#-(temp)-#";

            if (ColumnRemoved != null) ColumnRemoved(this, new ViewColumnEventArgs(c));


            // find a dimension which belongs to the specified column,
            // clear it, and remove it from the list of dimensions too
            for (int i = 0; i < Dimensions.Count; )
                if (Dimensions[i].Column == c)
                {
                    Dimensions.RemoveAt(i);
                }
                else
                {
                    // increment the index only if we haven't found a column
                    i++;
                }
        }

        internal void HandleDimensionAdded(Dimension d)
        {
            // Linking runs even during Load, so loaded dimensions are reattached to their columns.
            d.Column.Dimension = d;
            if (IsInitializing) return;
            if (DimensionAdded != null) DimensionAdded(this, new DimensionEventArgs(d));
        }

        internal void HandleDimensionRemoved(Dimension d)
        {
            // Clears the link only if the column still points at this dimension, so a newer
            // dimension on the same column is left alone.
            if (d.Column != null && d.Column.Dimension == d)
                d.Column.Dimension = null;
            if (IsInitializing) return;
            if (DimensionRemoved != null) DimensionRemoved(this, new DimensionEventArgs(d));
        }
        #endregion
        #region Events

        public event EventHandler<ViewTableEventArgs> TableAdded;
        public event EventHandler<ViewTableEventArgs> TableRemoved;
        public event EventHandler<DimensionEventArgs> DimensionAdded;
        public event EventHandler<DimensionEventArgs> DimensionRemoved;
        public event EventHandler<ViewColumnEventArgs> ColumnAdded;
        public event EventHandler<ViewColumnEventArgs> ColumnRemoved;

        #endregion
        #region Serialization
        public XElement GetXml()
        {
            XElement root = new XElement("View");
            root.SetAtt("Name", _name);
            root.SetAtt("Desc", _description);
            root.SetAtt("CreationTime", CreationTime);
            root.SetAtt("LastUpdatedTime", LastUpdatedTime);

            root.Add(new XElement("View.Rights", Rights.GetXml()));
            root.Add(new XElement("View.Tables", Tables.GetXml()));
            root.Add(new XElement("View.MergedColumns", MergedColumns.GetXml()));
            // Dimensions are written last so Load can read them after the tables and columns they
            // refer to exist.
            root.Add(new XElement("View.Dimensions", Dimensions.GetXml(true)));

            return root;
        }

        public void Load(XElement root)
        {
            // The root element must be named after this type, "View".
            if (root.Name.LocalName != this.GetType().Name)
                throw DeserializationException.Generate(root.Name.LocalName, this.GetType().Name);

            IsInitializing = true;
            // Clearing while IsInitializing is set drops the content without generating dimension
            // removal events.
            Tables.Clear();
            Dimensions.Clear();
            MergedColumns.Columns.Clear();

            _name = root.GetAttString("Name");
            _description = root.GetAttString("Desc");

            CreationTime = root.GetAttDateTime("CreationTime");
            LastUpdatedTime = root.GetAttDateTime("LastUpdatedTime");

            Rights.Load(root.Element("View.Rights"));
            Tables.Load(root.Element("View.Tables"));
            MergedColumns.Load(root.Element("View.MergedColumns"));

            // Dimensions load after tables and merged columns so each can resolve its column.
            Dimensions.Load(root.Element("View.Dimensions"));
            
            // Not reset if any load step throws; the view then keeps ignoring column and table
            // changes.
            IsInitializing = false;
        }
        #endregion
        #region Factories
        public static View GenerateDefaultView(Cloud c)
        {
            // The default view takes the cloud's name, which must not already be used by another
            // view in the cloud.
            return new View(c) { Name = c.Name }; 
        }
        #endregion

        /// <summary>
        /// Result of publishing a view; ItemRank is the level a publish log entry is shown at
        /// (1 is the session itself, higher values are lower, more detailed levels).
        /// </summary>
        public static class PublishResult
        {
            public enum ItemRank { Session = 1, Warning = 2, Error = 3 }
        }
    }

    /// <summary>
    /// Object representation of a table in an rennetia, which can have
    /// additional fields affecting the view.
    /// </summary>
    public class ViewTable : BindableObject
    {
        Boolean _isVisible =true;
        View _view;
        Table _table;
        ViewTableColumns _columns;
        XElement _attachedData;

        #region CONSTRUCTION

        internal ViewTable(View view, Table table) : base(view)
        {
            _view = view;
            AttachTable(table);
        }

        internal ViewTable(View view, XElement root) : base(view)
        {
            _view = view;
            Load(root);
        }

        #endregion
        #region METHODS

        private void AttachTable(Table t)
        {
            _table = t;
            _table.Columns.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(HandleTableColumnsChanged);

            _columns = new ViewTableColumns(this);
            // Follows the source table's duplicate-name rule, since view columns are looked up by
            // name.
            _columns.AllowDuplicateName = t.Columns.AllowDuplicateName;

            AddColumns(_table.Columns);
        }

        private void CreateAndRegisterColumn(Column c)
        {
            // Every column is watched, visible or not, so becoming visible later adds it.
            c.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(HandleColumnPropertyChanged);

            // Hidden columns get no view column and so no dimension.
            if (c.IsVisible)
                _columns.Add(new ViewColumn(this, c));
        }

        private void RemoveAndUnRegisterColumn(ViewColumn c)
        {
            if (c == null) return;

            c.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(HandleColumnPropertyChanged);

            _columns.Remove(c);
        }

        private void AddColumns(IEnumerable<Column> columns)
        {
            foreach (Column c in columns)
                this.CreateAndRegisterColumn(c);
        }

        private void RemoveColumns(IEnumerable<Column> columns)
        {
            foreach (Column c in columns)
                this.RemoveAndUnRegisterColumn(Columns[c]);
        }

        #endregion
        #region PROPERTIES

        public ViewColumns Columns { 
            get
            {
                if (_columns == null)
                    _columns = new ViewTableColumns(this);

                return _columns;
            }
        }

        /// <summary>
        /// Determines if a table is visible in the Prism UI
        /// </summary>
        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }
            set
            {
                // Reacts only when the value actually changes, adding or removing the columns'
                // dimensions.
                if (UpdateOnChangeAndRaise(ref _isVisible, value, "IsVisible"))
                    View.HandleTableVisibilityChanged(this);
            }
        }

        /// <summary>
        /// Gets the underlying table of this Visual DB Table
        /// </summary>
        public Table Table {
            get {
                return _table;
            }
        }

        /// <summary>
        /// Gets the view this table belongs to
        /// </summary>
        public View View
        {
            get
            {
                return _view;
            }
        }

        /// <summary>
        /// Gets or sets the attached data.
        /// </summary>
        public XElement AttachedData
        {
            get
            {
                // Reading creates an empty "Default" element on demand, after which
                // HasAttachedData is true.
                if (_attachedData == null)
                    _attachedData = new XElement("Default");
                return _attachedData;
            }
            internal set {
                _attachedData = value;
            }
        }

        /// <summary>
        /// Determines if the ViewTable has any AttachedData
        /// </summary>
        public bool HasAttachedData
        {
            get
            {
                return (_attachedData != null);
            }
        }
        #endregion
        #region EVENT HANDLERS

        private void HandleTableColumnsChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    AddColumns(e.NewItems.OfType<Column>());
                    break;

                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    RemoveColumns(e.OldItems.OfType<Column>());
                    break;

                case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
                    RemoveColumns(e.OldItems.OfType<Column>());
                    AddColumns(e.NewItems.OfType<Column>());
                    break;

                case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                    // A reset clears view columns without unhooking property handlers from the old
                    // columns.
                    this._columns.Clear();
                    break;

                case System.Collections.Specialized.NotifyCollectionChangedAction.Move:
                default:
                    break;
            }
        }

        private void HandleColumnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            Column c = (Column)sender;

            // handle the visibility changing
            if (e.PropertyName == "IsVisible")
            {

                if (c.IsVisible)
                {
                    // check if we've already added the column
                    if (!Columns.Contains(c.Name))
                        Columns.Add(new ViewColumn(this, c));
                }
                else
                {
                    RemoveAndUnRegisterColumn(Columns[c.Name]);
                }
            }

        }

        #endregion
        #region SERIALIZATION
        public XElement GetXml()
        {
            XElement root = new XElement(this.GetType().Name);
            root.SetAtt("Name", Table.Name);
            root.SetAtt("IsVisible", IsVisible);

            if (_attachedData != null)
                root.Add(new XElement("ViewTable.AttachedData", _attachedData));

            return root;

        }

        internal virtual void Load(XElement root)
        {

            // Check to see if condition related to the upgrade applies
            root = root.Get(this, false);

            // Visibility defaults to true when the attribute is missing.
            _isVisible = root.GetAttBool("IsVisible", true);

            AttachTable(View.Cloud.GetCloudMetadata<Table>(root.GetAttString("Name")));

            XElement attachedData = root.Element("ViewTable.AttachedData");
            if (attachedData != null && attachedData.HasElements)
                _attachedData = attachedData.Elements().First();


        }
        #endregion

        public override string ToString()
        {
            return this.Table.Name;
        }
    }
}
