/*
 * Keeps a cloud-wide registry of merged columns and adds helpers for SQL type tests, building
 * columns from XML and linking tables by column name. A merged column groups columns of one data
 * type, usually from different tables. MergedColumns is a Table whose own Columns collection holds
 * the MergedColumn instances; it looks them up by name or by member column, and it strips members
 * out when a column or table goes away. Each MergedColumn owns a read-only member list that it
 * unlocks only for the length of an add or remove, then notifies the members, itself and the
 * cloud. When a removal would leave fewer than two members, the group takes itself out of the
 * registry. TableColumns passes every insert, replace, remove and clear on to its owning table and
 * to the cloud.
 */
using System;
using System.Collections;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Prism.Runtime.Base.ObjectModel;
using NQuery;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.InformationSourceManager.Abacus.Model
{
    /// <summary>
    /// Registry table for the cloud; its Columns entries are the MergedColumn groups, and it uses
    /// the fixed table name passed to the base constructor.
    /// </summary>
    public class MergedColumns : Table
    {
        Cloud _cloud;

        /// <summary>
        /// Subscribes to its own collection, but the handler does nothing, so adding or removing a
        /// group raises no extra notification from this class.
        /// </summary>
        internal MergedColumns(Cloud cloud)
            : base(cloud, "cloud shared columns")
        {
            _cloud = cloud;

            Columns.CollectionChanged += new 
                System.Collections.Specialized.NotifyCollectionChangedEventHandler(Columns_CollectionChanged);
        }
        
        /// <summary>
        /// return the MergedColumn connected to this column, or null if not yet merged
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public new MergedColumn this[string name]
        {
            get
            {
                return Columns[name] as MergedColumn;
            }
        }

        /// <summary>
        /// return the MergedColumn that this column is connected to, or null if not yet merged
        /// </summary>
        /// <param name="column"></param>
        /// <returns></returns>
        public MergedColumn this[Column column]
        {
            get
            {
                // Scans the groups in turn and returns the first whose member list contains the
                // column. AddColumn folds any existing group of a column into the group it joins,
                // so normally no more than one group matches.
                return Columns.Cast<MergedColumn>().FirstOrDefault(mc => mc.Columns.Contains(column));
            }
        }
        
        public IEnumerable<MergedColumn> AsEnumerable()
        {
            // Cast throws if the registry holds an entry that is not a MergedColumn.
            return this.Columns.Cast<MergedColumn>();
        }

        internal void RemoveFromMergedColumns(Column column, bool isremoving)
        {
            // Find all the merged columns containing this column and remove
            IEnumerable<MergedColumn> mcs = AsEnumerable().Where(mc => mc.Columns.Contains(column));

            // Works on a snapshot because RemoveColumn can drop the group from the registry, which
            // changes the sequence being enumerated.
            foreach (MergedColumn mc in mcs.ToArray())
            {
                mc.RemoveColumn(column, isremoving);
            }
        }

        /// <summary>
        /// Removes from every group linked to the table each member that belongs to that table.
        /// </summary>
        internal void RemoveFromMergedColumns(Table table, bool isremoving)
        {
            foreach (MergedColumn mc in table.ConnectedMergedColumns.ToArray())
            {
                IEnumerable<Column> toRemove =
                    mc.Columns.Where(c =>
                        c.Table == table);

                // Snapshot is needed because RemoveColumn changes mc.Columns while the members are
                // being walked.
                foreach (Column c in toRemove.ToArray())
                {
                    mc.RemoveColumn(c, isremoving);
                }
            }
        }

        void Columns_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            //do not call RaisePropertyChanged in order not to change string interface
        }
    }

    /// <summary>
    /// One logical column that stands for several real columns of the same data type. Size,
    /// precision and scale are derived from the members, and most metadata is locked once
    /// construction ends.
    /// </summary>
    public class MergedColumn : Column
    {
        Columns _columns ;
        /// <summary>
        /// New groups start with the Or relation until it is set or loaded.
        /// </summary>
        RelationType _relationType = RelationType.Or;
        
        /// <summary>
        /// Validates both columns, then adds them with Initializing set so the dissolve checks and
        /// the member-change handler stay quiet. Only after that does it register the group and
        /// notify both columns and itself.
        /// </summary>
        protected MergedColumn(Column c1, Column c2, string name, XElement attachedData)
            : base(c1.Cloud.MergedColumns)
        {
            PrismNullArgumentException.VerifyNotNull(c1, "c1");
            PrismNullArgumentException.VerifyNotNull(c2, "c2");
            PrismNullArgumentException.VerifyNotNullOrEmpty(name, "name");

            // For example, merging an Int column with a VarChar column throws here, before
            // anything is registered.
            if (c1.DataType != c2.DataType)
                throw new InvalidOperationException("merged column cannot be created of different types (" + c1.DataType + " and "
                    + c2.DataType + ")");

                Initializing = true;

                Type = ColumnType.Merged;
                Name = name ;
                // Both inputs share a data type at this point, so taking it from c1 covers c2 as
                // well.
                _originDataType = _dataType = c1.DataType;
                InitColumns();

                // If c1 or c2 already belongs to another group, AddColumn folds that whole group
                // into this one.
                AddColumn(c1);
                AddColumn(c2);

                Initializing = false ;

            // Registration comes after the members are in place, so a lookup by member never finds
            // a group that is only half built.
            this.Table.Cloud.MergedColumns.Columns.Add(this);
            c1.TriggerConnectedColumnsChanged();
            c2.TriggerConnectedColumnsChanged();
            TriggerConnectedColumnsChanged();
        }

        /// <summary>
        /// Restores a group from XML; its members are read later by Load, and the member list is
        /// created on first access.
        /// </summary>
        internal MergedColumn(Table t, XElement root)
            : base(t, root)
        {
            Type = ColumnType.Merged;
        }

        /// <summary>
        /// Duplicate names are allowed because members from different tables often share a name,
        /// such as two tables that each have an Id column.
        /// </summary>
        void InitColumns()
        {
            _columns = new Columns();
            _columns.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(Columns_CollectionChanged);
            _columns.IsReadonly = true;
            _columns.AllowDuplicateName = true;
        }

        /// <summary>
        /// True while members are first added or loaded. It turns off dissolving on removal, skips
        /// member notifications and is the only time the CanModify properties can return true.
        /// </summary>
        internal bool Initializing { get; set; }

        public Columns Columns
        {
            get
            {
                // Created lazily because the XML constructor never calls InitColumns.
                if (_columns == null)
                {
                    InitColumns();
                }
                return _columns;
            }
        }

        public RelationType RelationType
        {
            get
            {
                return this._relationType;
            }
            set
            {
                this._relationType = value;
                RaisePropertyChanged("RelationType");
            }
        }

        /// <summary>
        /// Uses the shorter of the two names, adjusted for the cloud by MetadataNames. For example,
        /// CustomerId and CustId give CustId; when both names are the same length, c1's name is
        /// used.
        /// </summary>
        internal static MergedColumn Create(Column c1, Column c2, XElement attachedData)
        {
            // work with the shorter name
            Column shorterNamed = ((c1.Name.Length > c2.Name.Length) ? c2 : c1);

            MergedColumn c = new MergedColumn(c1, c2,
                MetadataNames.GetValidCloudMetadataName(c1.Cloud, shorterNamed.Name ), attachedData);

            return c;
        }

        /// <summary>
        /// Merging into an existing group only adds the column as a member, and the group itself is
        /// returned.
        /// </summary>
        public override MergedColumn Merge(Column c, XElement attachedData)
        {
            AddColumn(c);
            return this;
        }

        /// <summary>
        /// When c is a group, or already belongs to one, that group leaves the registry and each of
        /// its members not already here is added one by one, and the method returns this group.
        /// Otherwise c itself is appended and returned. For example, adding z from group B {z, w}
        /// to group A {x, y} removes B and leaves A as {x, y, z, w}.
        /// </summary>
        public Column AddColumn(Column c)
        {
            PrismNullArgumentException.VerifyNotNull(c, "c");

            MergedColumn mc = c as MergedColumn;
                
            if (mc == null)
            {
                mc = this.Cloud.MergedColumns[c];
            }

            if (mc != null)
            {
                // Copies the members before the group is dropped from the registry.
                Column[] astore = mc.Columns.ToArray();
                mc.Cloud.MergedColumns.Columns.Remove(mc);

                foreach (Column a in astore)
                {
                    if (!Columns.Contains(a))
                    {
                        // At this point the old group is no longer registered, so the recursive
                        // call normally takes the plain append path below.
                        AddColumn(a);
                    }
                }

                return this;
            }

            //in order to trigger collection changed event and property changed even on read only collection
            Columns.IsReadonly = false;
            // Add fires Columns_CollectionChanged, which, outside Initializing, tells every member
            // that its connections changed.
            Columns.Add(c);
            Columns.IsReadonly = true;
            
            //make sure that the aded column is not layered when merging is allready in place
            c.IsVirtuallyMerged = false;

            // The cloud is told after the member is in place and its virtual-merge flag is
            // cleared.
            Cloud.HandleNestedColumnAddedToMerged(this, c);
            RaisePropertyChanged("Columns");
            TriggerConnectedColumnsChanged();
            return c;
        }

        /// <summary>
        /// Outside Initializing, first checks whether removing c should dissolve the whole group.
        /// If so, the group only leaves the registry and its member list stays as it is. Otherwise
        /// the cloud is told, then c is removed and everyone is notified.
        /// </summary>
        public void RemoveColumn(Column c, bool isremoving)
        {
            PrismNullArgumentException.VerifyNotNull(c, "c");

            if (!Initializing)
            {
                // With two or fewer members, removing one would leave a group of one, so the group
                // is dissolved instead.
                if (Columns.Count <= 2 && Columns.Contains(c))
                {
                    HandleMergedColumnsCleared();
                    return;
                }

                // tables holds one entry per member outside c's table, not one per distinct table.
                // Combined with the check above, this condition holds only when c is not a member
                // and the group has at most two members, for example members T1.a and T2.b with c
                // being T1.z.
                IEnumerable<Column> cols = Columns.Where(column => column.Table == c.Table);

                IEnumerable<Table> tables =
                    Columns.Where(column => column.Table != c.Table).Select(column => column.Table);

                if (cols.Count() < 2 && tables.Count() == 1)
                {
                    HandleMergedColumnsCleared();
                    return;
                }
            }

            // The cloud hears of the removal while c is still a member, and isremoving is passed
            // through unchanged.
            Cloud.HandleNestedColumnRemovedFromMerged(this, c, isremoving);

            //in order to trigger collection changed event and property changed even on read only collection
            Columns.IsReadonly = false;
            // Remove fires the member-change handler, which dissolves the group if fewer than two
            // members remain.
            Columns.Remove(c);
            Columns.IsReadonly = true;

            c.TriggerConnectedColumnsChanged();
            RaisePropertyChanged("Columns");
            TriggerConnectedColumnsChanged();

        }

        #region MetaConnectable<MetaCol> Members

        public override IEnumerable<Column> ConnectedColumns
        {
            get
            {
                return Columns;
            }
        }

        #endregion

        /// <summary>
        /// The size of the widest member, for example 100 for members of size 50 and 100. The
        /// setter is ignored, and Max throws if there are no members.
        /// </summary>
        public override int DataSize
        {
            get
            {
                return Columns.Max(c => c.DataSize);
            }
            set
            {
            }
        }

        /// <summary>
        /// Derived from the members the same way as DataSize; setting it has no effect.
        /// </summary>
        public override int NumericPrecision
        {
            get
            {
                return Columns.Max(c => c.NumericPrecision);
            }
            set
            {
            }
        }

        /// <summary>
        /// Largest scale among the members; setting it has no effect, and an empty member list
        /// makes Max throw.
        /// </summary>
        public override int NumericScale
        {
            get
            {
                return Columns.Max(c => c.NumericScale);
            }
            set
            {
            }
        }

        /// <summary>
        /// Can be true only during construction or load; afterwards these metadata properties of a
        /// group are fixed.
        /// </summary>
        public override bool CanModifyIsDescriptive
        {
            get
            {
                return Initializing
                    && base.CanModifyIsDescriptive;
            }
        }

        public override bool CanModifyDataType
        {
            get
            {
                return Initializing
                    && base.CanModifyDataType;
            }
        }

        public override bool CanModifyExpression
        {
            //expression of a merged column is read only
            get { return false; }
        }

        public override bool CanModifyDataSize
        {
            get
            {
                return Initializing
                    && base.CanModifyDataSize;
            }
        }
        public override bool CanModifyNumericScale
        {
            get
            {
                return Initializing
                    && base.CanModifyNumericScale;
            }
        }
        public override bool CanModifyNumericPrecision
        {
            get
            {
                return Initializing
                    && base.CanModifyNumericPrecision;
            }
        }

        /// <summary>
        /// Takes the group out of the registry and leaves the member list untouched, so each member
        /// still appears in the list.
        /// </summary>
        void HandleMergedColumnsCleared()
        {
            //unlink all columns
            Columns.IsReadonly = true;
            Cloud.MergedColumns.Columns.Remove(this);
            Columns.IsReadonly = false;
        }

        /// <summary>
        /// A Remove or Reset that leaves fewer than two members dissolves the group. Otherwise,
        /// outside Initializing, every member is told that its connections changed.
        /// </summary>
        void Columns_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            bool isremove = e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove
                        || e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset;

            if (!Initializing)
            {
                if (isremove && Columns.Count < 2)
                {
                    HandleMergedColumnsCleared();
                    return;
                }
            }

            if (Initializing)
            {
                return;
            }

            for (int i = 0; i < Columns.Count; i++)
            {
                Columns[i].TriggerConnectedColumnsChanged();
            }
        }

        /// <summary>
        /// Copies the relation type, then aligns members with other by matching table and column
        /// names. Members that other lacks are removed, and the cloud's own column is added for
        /// each name pair that other has and this group lacks.
        /// </summary>
        public override void Update(Column c, bool updateServerSideOnly)
        {
            MergedColumn other = c as MergedColumn;
            base.Update(c, updateServerSideOnly);
            if (!updateServerSideOnly)
            {
                this._relationType = other.RelationType;

                //remove withoud the source
                int i = 0;
                // i advances only when a member is kept, because a removal shifts the next member
                // into slot i.
                while (i < Columns.Count)
                {
                    if (!other.Columns.Contains(Columns[i].Table.Name, Columns[i].Name))
                    {
                        RemoveColumn(Columns[i], true);
                    }
                    else
                    {
                        i++;
                    }
                }

                //merge with the target
                Column tcol;
                foreach (Column scol in other.Columns)
                {
                    if (!Columns.Contains(scol.Table.Name, scol.Name))
                    {
                        // Resolves this cloud's own column by table and column name instead of
                        // adding scol itself.
                        tcol = Cloud.GetCloudColumn(scol.Table.Name, scol.Name);

                        // AddColumn runs only when Assert reports that the lookup found a column.
                        if (ErrorReporting.Assert(tcol != null, "MergedColumn", "Update", "Column not found"))
                        {
                            AddColumn(tcol);
                        }
                    }
                }
            }
        }

        public override XElement GetXml()
        {
            XElement root = base.GetXml();

            root.SetAtt("RelationType", RelationType);
            
            // Members are written as links through GetLinkedXml, not as full column definitions.
            root.Add(new XElement("MergedColumn.Columns", Columns.GetLinkedXml(false, false)));
            if (Attachment != null)
                root.Add(new XElement("Column.Attachment", Attachment.GetXml()));

            return root;
        }

        /// <summary>
        /// Base data loads first. Members are then rebuilt from the links against this cloud, with
        /// Initializing set and the list unlocked so that loading neither notifies nor dissolves
        /// the group.
        /// </summary>
        public override void Load(XElement root)
        {
            base.Load(root);
            
            _relationType = root.GetAttEnum<RelationType>("RelationType");
            
            Initializing = true;
            Columns.IsReadonly = false;

            Columns.LoadFromLinkedXml(root.Element("MergedColumn.Columns"), Cloud, null);
            
            Initializing = false;
            Columns.IsReadonly = true;
        }
    }

    /// <summary>
    /// Column list of one table that reports every change to the table and then to the cloud.
    /// </summary>
    public class TableColumns : Columns
    {
        Table _table;

        internal TableColumns(Table table)
        {
            _table = table;
        }

        protected override void InsertItem(int index, Column c)
        {
            base.InsertItem(index, c);

            _table.HandleColumnAdded(c);
            _table.Cloud.HandleColumnAdded(c);
        }

        protected override void SetItem(int index, Column c)
        {
            // The old column is reported removed before it is replaced, and the new one is
            // reported added afterwards.
            _table.HandleColumnRemoved(this[index]);
            _table.Cloud.HandleColumnRemoved(this[index], true, true);

            base.SetItem(index, c);

            _table.HandleColumnAdded(c);
            _table.Cloud.HandleColumnAdded(c);
        }

        protected override void RemoveItem(int index)
        {
            // The column is captured first, because after base.RemoveItem the index no longer
            // points to it.
            Column c = this[index];

            base.RemoveItem(index);

            _table.HandleColumnRemoved(c);
            _table.Cloud.HandleColumnRemoved(c, true, true);
        }

        protected override void ClearItems()
        {
            // A snapshot is taken because base.ClearItems empties the list before the removals can
            // be reported.
            Column[] cols = this.ToArray();

            base.ClearItems();
            
            foreach (Column c in cols)
            {
                _table.HandleColumnRemoved(c);
                _table.Cloud.HandleColumnRemoved(c, true, true);
            }
        }

        #region XML

        public XElement GetXml()
        {
            XElement root = new XElement("Columns");

            for (int i = 0; i < Count; i++)
            {
                root.Add(this[i].GetXml());
            }
            
            return root;
        }

        /// <summary>
        /// Expects a parent element that holds a Columns child. Existing columns are cleared first,
        /// so each one is reported as removed, and then each child element becomes a column through
        /// CreateCloudColumn.
        /// </summary>
        internal void Load(XElement root)
        {
            PrismNullArgumentException.VerifyNotNull(root, "root");

            if (!IsEmpty)
                { Clear(); }

            root = root.Element("Columns");
            
            foreach (XElement e in root.Elements())
            {
                Add(ColumnTools.CreateCloudColumn(e, _table));
            }
        }
        #endregion
    }

    /// <summary>
    /// Date-time dimension. The named constructor adds Timestamp and Calendar nested dimensions,
    /// while the column-only one adds none and is followed by LoadXml in DimensionFactory.
    /// </summary>
    public class TimeDimension : Dimension
    {
        internal TimeDimension(ViewColumn column, string name)
            : base(column, DimensionType.DateTime, name)
        {
            NestedDimensions.Add(new Dimension(column, DimensionType.DateTime_Stamp, "Timestamp"));
            NestedDimensions.Add(new Dimension(column, DimensionType.DateTime_Calendar, "Calendar"));
        }

        internal TimeDimension(ViewColumn column)
            : base(column)
        {
        }
    }

    public static class ColumnTools
    {

        public static bool IsDateTime(DimensionType type)
        {
            return type == DimensionType.DateTime
                || type == DimensionType.DateTime_AggDayOfMonth
                || type == DimensionType.DateTime_AggDayOfWeek
                || type == DimensionType.DateTime_AggHourOfDay
                || type == DimensionType.DateTime_AggMonthOfYear
                || type == DimensionType.DateTime_AggWeekOfYear
                || type == DimensionType.DateTime_Calendar;
        }

        /// <summary>
        /// Besides the DateTime family, this also counts Timestamp, Time and Date as date-time.
        /// </summary>
        public static bool IsDateTime(SqlDbType type)
        {
            return type == SqlDbType.DateTime
                || type == SqlDbType.DateTime2
                || type == SqlDbType.DateTimeOffset
                || type == SqlDbType.SmallDateTime
                || type == SqlDbType.Timestamp
                || type == SqlDbType.Time
                || type == SqlDbType.Date;
        }

        public static bool IsNumeric(SqlDbType type)
        {
            return type == SqlDbType.BigInt
                || type == SqlDbType.Binary
                || type == SqlDbType.Bit
                || type == SqlDbType.Decimal
                || type == SqlDbType.Float
                || type == SqlDbType.Int
                || type == SqlDbType.Real
                || type == SqlDbType.SmallInt
                || type == SqlDbType.TinyInt;
        }

        public static bool IsInteger(SqlDbType type)
        {
            return type == SqlDbType.BigInt
                || type == SqlDbType.Binary
                || type == SqlDbType.Bit
                || type == SqlDbType.Int
                || type == SqlDbType.SmallInt
                || type == SqlDbType.TinyInt;
        }

        public static bool IsDouble(SqlDbType type)
        {
            return type == SqlDbType.Decimal
                || type == SqlDbType.Float
                || type == SqlDbType.Real;
        }

        /// <summary>
        /// Counts UniqueIdentifier and Xml as text along with the character types.
        /// </summary>
        public static bool IsText(SqlDbType type)
        {
            return type == SqlDbType.Text
                || type == SqlDbType.Char
                || type == SqlDbType.NChar
                || type == SqlDbType.NText
                || type == SqlDbType.NVarChar
                || type == SqlDbType.Text
                || type == SqlDbType.UniqueIdentifier
                || type == SqlDbType.VarChar
                || type == SqlDbType.Xml;
        }

        /// <summary>
        /// Prefers a non-blank alias over the name; an alias of only spaces falls back to Name, and
        /// a null column gives an empty string.
        /// </summary>
        internal static string GetName(this Prism.Libraries.QuestionComposition.Databases.IDataColumn column)
        {
            if (column == null)
                { return String.Empty; }

            string alias = column.Alias;
            if (alias != null && !String.IsNullOrEmpty(alias.Trim()))
                { return column.Alias; }
            else
                { return column.Name; }
        }

        /// <summary>
        /// Chooses the class by matching the element's local name to a type name, so an element
        /// named MergedColumn becomes a MergedColumn; any other name gives a plain Column.
        /// </summary>
        internal static Column CreateCloudColumn(XElement root, Table t)
        {
            Column c;

            if (root.Name.LocalName.Equals(typeof(MergedColumn).Name))
            {
                c = new MergedColumn(t, root);
            }
            else if (root.Name.LocalName.Equals(typeof(Transformations.JoinTransformationColumn).Name))
            {
                c = new Transformations.JoinTransformationColumn(t, root);
            }
            else if (root.Name.LocalName.Equals(typeof(Transformations.SetTransformationColumn).Name))
            {
                c = new Transformations.SetTransformationColumn(t, root);
            }
            else
            {
                c = new Column(t, root);
            }

            return c;

        }

        internal static ViewColumn CreateViewColumn(XElement root, ViewTable t)
        {
            return null;
        }

        /// <summary>
        /// Uses |= rather than || so every other table is still tried after the first success.
        /// </summary>
        public static bool TryConnectByName(Table table, IEnumerable<Table> tables, bool allowMultiConnections)
        {
            bool anyConnected = false;

            foreach (Table tt in tables.Where(tt => tt != table /*do not connect to itself*/))
            {
                anyConnected |= TryConnectByName(table, tt, allowMultiConnections);
            }

            return anyConnected;
        }

        /// <summary>
        /// Pairs each column of t1 with the column of the same name in t2, when the data types
        /// match and the two are not already connected. For example, with allowMultiConnections
        /// false and matches on Id and Code, only Id is merged, because the loop stops after the
        /// first link.
        /// </summary>
        public static bool TryConnectByName(Table t1, Table t2, bool allowMultiConnections)
        {
            PrismNullArgumentException.VerifyNotNull(t1, "t1");
            PrismNullArgumentException.VerifyNotNull(t2, "t2");

            if (t1 == t2) { return false; }
        
            bool anyConnected = false;
            Column other;

            foreach (Column c in t1.Columns)
            {
                other = t2.Columns[c.Name];

                if (other != null && other.DataType == c.DataType
                    && !c.ConnectedColumns.Contains(other))
                {
                    c.Merge(other);
                    anyConnected = true;

                    if (!allowMultiConnections)
                        { break; }
                }
            }

            return anyConnected;
        }
	}
}
