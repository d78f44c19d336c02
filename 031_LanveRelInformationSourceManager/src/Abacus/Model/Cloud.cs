/*
 * Holds a data model of tables, merged columns, dimension tables, views, cached data, plugin parts
 * and optional attachments, and reads and writes it as one "Cloud" XML element, plain or through a
 * compressed, RC2-encrypted stream. Child collections get this object in their constructors and
 * call the internal Handle methods when something changes; those methods mark the model dirty,
 * pass columns of tables nested inside derived tables to the hosting transformation, keep
 * merged-column edges and dimension tables in step, notify views and raise events. IsInitializing
 * is set while loading, and most Handle methods return at once while it is true, so a load fires
 * no change events. The Create factories and Load overloads each narrow their input until it
 * reaches Load(XElement), which rebuilds the whole model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using LanveRel.InformationSourceManager.Abacus.Model.Events;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Tools;
using Prism.Runtime.Common.Resources.Branding;
using System.Xml;
using System.Security.Cryptography;
using System.IO;
using LanveRel.InformationSourceManager.Abacus.Model.Transformations;
using System.Xml.XPath;
using LanveRel.InformationSourceManager.Serialization;
using Prism.Runtime.Base;
using NQuery;
using NQuery.Abacus;


namespace LanveRel.InformationSourceManager.Abacus.Model
{
    /// <summary>
    /// Root of the model. Views, tables, cached data, merged columns, dimension tables and the edge
    /// list are all built with a reference back to this instance and report changes through the
    /// internal Handle methods below.
    /// </summary>
    public class Cloud : AttachmentHolder
    {
        /// <summary>
        /// Instance field filled from the Brand resource; the constructor uses it as the starting
        /// name, from which it derives the ID and the connectivity database.
        /// </summary>
        public readonly string DefaultName = Brand.Brand_rennetia;
        private string _id;
        private string _name;
        private string _description;
        /// <summary>
        /// Only changed through the IsDirty property, so PropertyChanged is raised just when the
        /// value really flips.
        /// </summary>
        private bool _isDirty;
        /// <summary>
        /// Links between merged columns and their nested columns. Load replaces this instance
        /// rather than clearing it, and the column and merged-column handlers add and remove edges
        /// to keep it matching MergedColumns.
        /// </summary>
        private CloudMergedColumnEdges _mergedColumnEdges;

        /// <summary>
        /// Serializes the whole model. The thread culture is switched to the serialization culture
        /// while child GetXml calls run, so dates, numbers and versions are written the same way on
        /// every machine, and it is restored in the finally block. IsDirty is captured first and
        /// put back at the end, so producing XML never changes the dirty flag, even though
        /// LastSaveRuntimeVersion is updated as a side effect of every call.
        /// </summary>
        public XElement GetXml()
        {
            // Kept so the finally block can restore the caller's culture even if a child
            // serializer throws.
            var currentCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = CommonConstants.Serialization_Culture;

            var cloudElem = new XElement("Cloud");
            // Dirty state before serialization; restored in the finally block.
            var isDirty = IsDirty;
            try
            {
                // Set the last save runtime version to the current library version
                this.LastSaveRuntimeVersion = CommonConstants.Version;

                // save the cloud's basic attributes
                cloudElem.SetAtt("ID", _id);
                cloudElem.SetAtt("Name", _name);
                cloudElem.SetAtt("Desc", _description);
                cloudElem.SetAtt("CreationTime", this.CreationTime);
                cloudElem.SetAtt("LastUpdatedTime", this.LastUpdatedTime);
                cloudElem.SetAtt("Version", this.Version);
                cloudElem.SetAtt("CloudToDatasourceIdTypes", this.CloudToDatasourceIdTypes);
                cloudElem.SetAtt("CreationRuntimeVersion", this.CreationRuntimeVersion);
                cloudElem.SetAtt("LastSaveRuntimeVersion", this.LastSaveRuntimeVersion);

                // Each child part goes into a wrapper element named "Cloud.<Part>". Load finds the
                // parts by these same names, so a renamed wrapper here must be renamed there too,
                // or the part will not load back.
                cloudElem.Add(new XElement("Cloud.ConnectivityProperties", this.ConnectivityProperties.GetXml()));
                cloudElem.Add(new XElement("Cloud.PreProcessPluginParts", this.PreProcessPluginParts.GetXml()));
                cloudElem.Add(new XElement("Cloud.PostProcessPluginParts", this.PostProcessPluginParts.GetXml()));

                cloudElem.Add(new XElement("Cloud.Tables", this.Tables.GetXml()));

                cloudElem.Add(new XElement("Cloud.MergedColumns", this.MergedColumns.GetXml()));
                cloudElem.Add(new XElement("Cloud.DimensionTables", this.DimensionTables.GetXml()));
                cloudElem.Add(new XElement("Cloud.ScheduleSyncInfo", this.ScheduleSyncInfo.GetXml()));

                cloudElem.Add(new XElement("Cloud.Views", this.Views.GetXml()));

                cloudElem.Add(new XElement("Cloud.CachedData", this.CachedData.GetXml()));

                // AttachedData and Attachment are written only when set; Load creates them only
                // when the wrapper exists and has content, so a null value round-trips as null.
                if (this.AttachedData != null)
                    cloudElem.Add(new XElement("Cloud.AttachedData", this.AttachedData.GetXml()));

                if (this.Attachment != null)
                    cloudElem.Add(new XElement("Cloud.Attachment", this.Attachment.GetXml()));
            }
            finally
            {
                // go back to where we were ...
                System.Threading.Thread.CurrentThread.CurrentCulture = currentCulture;

                // Put back the captured flag, so any dirtying done while child parts serialized is
                // undone.
                IsDirty = isDirty;
            }

            return cloudElem;
        }

        /// <summary>
        /// This event, TableRenamed and the two transformation-changed events keep their WeakEvent
        /// field null until the first subscriber; TryAdd creates it through the ref argument. Raise
        /// sites must therefore handle a null field, either with TryRaise or with an explicit null
        /// check.
        /// </summary>
        public event EventHandler<ColumnEventArgs> ColumnRenamed
        {
            add { WeakEvent<ColumnEventArgs>.TryAdd(ref columnRenamedEvent, "ColumnRenamed", value); }
            remove { WeakEvent<ColumnEventArgs>.TryRemove(ref columnRenamedEvent, value, true); }
        }
        /// <summary>
        /// Stays null until someone subscribes to ColumnRenamed.
        /// </summary>
        private WeakEvent<ColumnEventArgs> columnRenamedEvent = null;

        public event EventHandler<TableEventArgs> TableRenamed
        {
            add { WeakEvent<TableEventArgs>.TryAdd(ref tableRenamedEvent, "TableRenamed", value); }
            remove { WeakEvent<TableEventArgs>.TryRemove(ref tableRenamedEvent, value, true); }
        }
        private WeakEvent<TableEventArgs> tableRenamedEvent = null;

        /// <summary>
        /// This and the other events with an initialized field have their WeakEvent created with
        /// the object, so the field is never null and raise sites only test IsEmpty before building
        /// event arguments.
        /// </summary>
        public event EventHandler<ColumnEventArgs> ColumnAdded
        {
            add { columnAddedEvent.Add(value); }
            remove { columnAddedEvent.Remove(value); }
        }
        private WeakEvent<ColumnEventArgs> columnAddedEvent = new WeakEvent<ColumnEventArgs>("ColumnAdded");

        public event EventHandler<ColumnEventArgs> ColumnRemoved
        {
            add { columnRemovedEvent.Add(value); }
            remove { columnRemovedEvent.Remove(value); }
        }
        private WeakEvent<ColumnEventArgs> columnRemovedEvent = new WeakEvent<ColumnEventArgs>("ColumnRemoved");

        public event EventHandler<ViewEventArgs> ViewAdded
        {
            add { viewAddedEvent.Add(value); }
            remove { viewAddedEvent.Remove(value); }
        }
        private WeakEvent<ViewEventArgs> viewAddedEvent = new WeakEvent<ViewEventArgs>("ViewAdded");

        public event EventHandler<ViewEventArgs> ViewRemoved
        {
            add { viewRemovedEvent.Add(value); }
            remove { viewRemovedEvent.Remove(value); }
        }
        private WeakEvent<ViewEventArgs> viewRemovedEvent = new WeakEvent<ViewEventArgs>("ViewRemoved");

        public event EventHandler<DimensionTableEventArgs> DimensionTableAdded
        {
            add { dimensionTableAddedEvent.Add(value); }
            remove { dimensionTableAddedEvent.Remove(value); }
        }
        private WeakEvent<DimensionTableEventArgs> dimensionTableAddedEvent = new WeakEvent<DimensionTableEventArgs>("DimensionTableAdded");

        public event EventHandler<DimensionTableEventArgs> DimensionTableRemoved
        {
            add { dimensionTableRemovedEvent.Add(value); }
            remove { dimensionTableRemovedEvent.Remove(value); }
        }
        private WeakEvent<DimensionTableEventArgs> dimensionTableRemovedEvent = new WeakEvent<DimensionTableEventArgs>("DimensionTableRemoved");

        public event EventHandler<DimensionTableColumnsEventArgs> ColumnAddedToDimensionTable
        {
            add { columnAddedToDimensionTableEvent.Add(value); }
            remove { columnAddedToDimensionTableEvent.Remove(value); }
        }
        private WeakEvent<DimensionTableColumnsEventArgs> columnAddedToDimensionTableEvent = new WeakEvent<DimensionTableColumnsEventArgs>("ColumnAddedToDimensionTable");

        public event EventHandler<DimensionTableColumnsEventArgs> ColumnRemovedFromDimensionTable
        {
            add { columnRemovedFromDimensionTableEvent.Add(value); }
            remove { columnRemovedFromDimensionTableEvent.Remove(value); }
        }
        private WeakEvent<DimensionTableColumnsEventArgs> columnRemovedFromDimensionTableEvent = new WeakEvent<DimensionTableColumnsEventArgs>("ColumnRemovedFromDimensionTable");

        public event EventHandler<ColumnEventArgs> MergedColumnAdded
        {
            add { mergedColumnAddedEvent.Add(value); }
            remove { mergedColumnAddedEvent.Remove(value); }
        }
        private WeakEvent<ColumnEventArgs> mergedColumnAddedEvent = new WeakEvent<ColumnEventArgs>("MergedColumnAdded");

        public event EventHandler<ColumnEventArgs> MergedColumnRemoved
        {
            add { mergedColumnRemovedEvent.Add(value); }
            remove { mergedColumnRemovedEvent.Remove(value); }
        }
        private WeakEvent<ColumnEventArgs> mergedColumnRemovedEvent = new WeakEvent<ColumnEventArgs>("MergedColumnRemoved");

        public event EventHandler<MergedColumnEventArgs> ColumnAddedToMerged
        {
            add { columnAddedToMergedEvent.Add(value); }
            remove { columnAddedToMergedEvent.Remove(value); }
        }
        private WeakEvent<MergedColumnEventArgs> columnAddedToMergedEvent = new WeakEvent<MergedColumnEventArgs>("ColumnAddedToMerged");

        public event EventHandler<MergedColumnEventArgs> ColumnRemovedFromMerged
        {
            add { columnRemovedFromMergedEvent.Add(value); }
            remove { columnRemovedFromMergedEvent.Remove(value); }
        }
        private WeakEvent<MergedColumnEventArgs> columnRemovedFromMergedEvent = new WeakEvent<MergedColumnEventArgs>("ColumnRemovedFromMerged");

        public event EventHandler<TableEventArgs> TableAdded
        {
            add { tableAddedEvent.Add(value); }
            remove { tableAddedEvent.Remove(value); }
        }
        private WeakEvent<TableEventArgs> tableAddedEvent = new WeakEvent<TableEventArgs>("TableAdded");

        public event EventHandler<TableEventArgs> TableRemoved
        {
            add { tableRemovedEvent.Add(value); }
            remove { tableRemovedEvent.Remove(value); }
        }
        private WeakEvent<TableEventArgs> tableRemovedEvent = new WeakEvent<TableEventArgs>("TableRemoved");

        public event EventHandler<TableEventArgs> TableTransformationChanged
        {
            add { WeakEvent<TableEventArgs>.TryAdd(ref tableTransformationChangedEvent, "TableTransformationChanged", value); }
            remove { WeakEvent<TableEventArgs>.TryRemove(ref tableTransformationChangedEvent, value, true); }
        }
        /// <summary>
        /// Null until the first subscription; HandleTableTransformationChanged tests for null
        /// before IsEmpty.
        /// </summary>
        private WeakEvent<TableEventArgs> tableTransformationChangedEvent = null;

        public event EventHandler<ColumnEventArgs> ColumnTransformationsChanged
        {
            add { WeakEvent<ColumnEventArgs>.TryAdd(ref columnTransformationsChanged, "ColumnTransformationsChanged", value); }
            remove { WeakEvent<ColumnEventArgs>.TryRemove(ref columnTransformationsChanged, value, true); }
        }
        /// <summary>
        /// Null until the first subscription; HandleColumnTransformationsChanged tests for null
        /// before IsEmpty.
        /// </summary>
        private WeakEvent<ColumnEventArgs> columnTransformationsChanged = null;



        /// <summary>
        /// Called when a view leaves the collection. Unlike most handlers it has no IsInitializing
        /// guard, so it marks the cloud dirty even during a load; Load resets IsDirty to false at
        /// its end.
        /// </summary>
        internal void HandleViewRemoved(View view)
        {
            IsDirty = true;
            if (!viewRemovedEvent.IsEmpty)
            {
                viewRemovedEvent.Raise(this, new ViewEventArgs(view));
            }
        }

        /// <summary>
        /// Like HandleViewRemoved, this runs with no IsInitializing guard, so the view event fires
        /// during loads too.
        /// </summary>
        internal void HandleViewAdded(View view)
        {
            IsDirty = true;
            if (!viewAddedEvent.IsEmpty)
            {
                viewAddedEvent.Raise(this, new ViewEventArgs(view));
            }
        }
        /// <summary>
        /// No IsInitializing guard here; the lazily created event is raised only if someone has
        /// subscribed.
        /// </summary>
        internal void HandleColumnTransformationsChanged(Column column)
        {
            IsDirty = true;
            if (columnTransformationsChanged != null && !columnTransformationsChanged.IsEmpty)
            {
                columnTransformationsChanged.Raise(this, new ColumnEventArgs(column));
            }
        }

        /// <summary>
        /// A column whose table is not among the top-level Tables, and which is not a merged
        /// column, belongs to a table nested in a derived table, so the change is handed to that
        /// derived table's transformation and goes no further. For a top-level or merged column,
        /// hiding it drops it from merged columns and re-evaluates dimension tables as if it were
        /// removed; showing it again only re-evaluates dimension tables and does not put it back
        /// into any merged column.
        /// </summary>
        internal void HandleColumnIsVisibleChanged(Column column)
        {
            if (IsInitializing) return;
            IsDirty = true;
            if (!Tables.Contains(column.Table) && !(column is MergedColumn))
            {
                var tt = GetHostingTransformation(column.Table);
                if (tt != null)
                {
                    tt.HandleColumnIsVisibleChanged(column);
                }
                return;
            }
            if (!column.IsVisible)
            {
                this.MergedColumns.RemoveFromMergedColumns(column, true);
                this.DimensionTables.ReEvaluateOnColumnRemoved(column);
            }
            else
            {
                this.DimensionTables.ReEvaluateOnColumnAdded(column);
            }
        }

        /// <summary>
        /// Refreshes a column by running the removal handler and then the add handler. Both flags
        /// are false, so views are not told the column went away. Subscribers still see a
        /// ColumnRemoved event followed by a ColumnAdded event. Columns of nested tables are
        /// ignored here rather than forwarded.
        /// </summary>
        internal void HandleColumnIsDescriptiveChanged(Column column)
        {
            if (IsInitializing) return;

            IsDirty = true;

            if (!Tables.Contains(column.Table) && !(column is MergedColumn))
            {
                return;
            }

            // remove from indexer cache
            HandleColumnRemoved(column, false, false);
            // adding to cache
            HandleColumnAdded(column);
        }

        /// <summary>
        /// Nested-table columns are renamed through their hosting transformation. Other columns
        /// update every view first and then raise ColumnRenamed with OldName set to previousName;
        /// the event field may still be null if nobody has subscribed.
        /// </summary>
        internal void HandleColumnNameChanged(Column column, string previousName)
        {
            if (IsInitializing) return;

            IsDirty = true;
            if (IsInitializing)
            {
                return;
            }
            if (!Tables.Contains(column.Table) && !(column is MergedColumn))
            {
                var tt = GetHostingTransformation(column.Table);
                if (tt != null)
                {
                    tt.HandleColumnNameChanged(column);
                }
                return;
            }
            Views.ForEach(v => v.TriggerCloudColumnNameChanged(column));
            WeakEvent<ColumnEventArgs>.TryRaise(columnRenamedEvent, this, new ColumnEventArgs(column) { OldName = previousName });
        }

        /// <summary>
        /// A type change is handled as removal (isremoving true, views untouched) followed by
        /// re-adding, so merged columns, dimension tables and edges see the column again with its
        /// new type; after that every view is told of the data type change. Nested-table columns
        /// are ignored.
        /// </summary>
        internal void HandleColumnTypeChanged(Column column)
        {
            if (IsInitializing) return;

            IsDirty = true;

            if (!Tables.Contains(column.Table) && !(column is MergedColumn))
            {
                return;
            }
            HandleColumnRemoved(column, true, false);
            HandleColumnAdded(column);

            this.Views.ForEach(v => v.TriggerCloudColumnDataTypeChanged(column));
        }

        /// <summary>
        /// Undoes everything HandleColumnAdded did. isremoving is passed on to
        /// RemoveFromMergedColumns; removeFromViews decides whether views are notified. The removal
        /// handler runs for each column of a removed table and by the descriptive and type
        /// handlers, which re-add the column afterwards.
        /// </summary>
        internal void HandleColumnRemoved(Column column, bool isremoving, bool removeFromViews)
        {
            if (IsInitializing) return;

            IsDirty = true;

            if (!Tables.Contains(column.Table) && !(column is MergedColumn))
            {
                var tt = GetHostingTransformation(column.Table);
                if (tt != null)
                {
                    tt.HandleColumnRemoved(column);
                }
                return;
            }

            // Removing a merged column first drops all its edges, then strips its nested columns
            // one by one. The loop always takes index 0 and stops only when Columns is empty, so
            // RemoveColumn must shrink the collection on every call.
            if (column is MergedColumn)
            {
                MergedColumn mc = column as MergedColumn;
                this._mergedColumnEdges.TryRemoveAll((MergedColumn)column);
                mc.Initializing = true;
                while (mc.Columns.IsEmpty == false)
                {
                    mc.RemoveColumn(mc.Columns[0], false);
                }
                mc.Initializing = false;
            }

            // Views only ever hold columns of non-temporary tables, matching
            // HandleTableBuildBehaviorChanged, which removes a table from views when it becomes
            // Temporary.
            if (column.Table.BuildBehavior != TableBuildBehavior.Temporary)
            {
                if (removeFromViews)
                {
                    this.Views.ForEach(v => v.TriggerCloudColumnRemoved(column));
                }
            }

            // Events are raised before merged columns and dimension tables are cleaned up, so
            // subscribers can still find the column there.
            if (!columnRemovedEvent.IsEmpty)
            {
                columnRemovedEvent.Raise(this, new ColumnEventArgs(column));
            }
            if ((column is MergedColumn) && !(mergedColumnRemovedEvent.IsEmpty))
            {
                mergedColumnRemovedEvent.Raise(this, new ColumnEventArgs(column));
            }
            this.MergedColumns.RemoveFromMergedColumns(column, isremoving);
            this.DimensionTables.ReEvaluateOnColumnRemoved(column);
        }

        /// <summary>
        /// Mirror of HandleColumnRemoved. Dimension tables are re-evaluated and ColumnAdded is
        /// raised for every top-level or merged column; a merged column is also registered in
        /// MergedColumns, shown in the default view (creating one if there is none), given its
        /// edges and announced through MergedColumnAdded.
        /// </summary>
        internal void HandleColumnAdded(Column column)
        {
            if (IsInitializing) return;

            IsDirty = true;

            if (!Tables.Contains(column.Table) && !(column is MergedColumn))
            {
                var tt = GetHostingTransformation(column.Table);
                if (tt != null)
                {
                    tt.HandleColumnAdded(column);
                }
                return;
            }

            this.DimensionTables.ReEvaluateOnColumnAdded(column);
            if (!columnAddedEvent.IsEmpty)
            {
                columnAddedEvent.Raise(this, new ColumnEventArgs(column));
            }

            if (column is MergedColumn)
            {
                foreach (var nested in (column as MergedColumn).Columns)
                {
                    // The merged column being added may already sit in MergedColumns, so one match
                    // is allowed. Example: nested column X is in merged column M1, and M2, also
                    // holding X, is added; both M1 and M2 match, the count is 2 and the add is
                    // refused.
                    if (this.MergedColumns.Columns.OfType<MergedColumn>().Where(m => m.Columns.Contains(nested)).Count() > 1)
                    {
                        throw new InvalidOperationException("a second merged column cannot being added for same nested column.");
                    }
                }
                if (!MergedColumns.Columns.Contains(column))
                {
                    MergedColumns.Columns.Add(column);
                }
                // Only the default view is notified here, not every view.
                DefaultView.TriggerCloudColumnAdded(column);
                this._mergedColumnEdges.TryAddAll((MergedColumn)column);
                if (!mergedColumnAddedEvent.IsEmpty)
                {
                    mergedColumnAddedEvent.Raise(this, new ColumnEventArgs(column));
                }
            }
        }

        /// <summary>
        /// Dimension tables are re-evaluated before the edge from c to mc is removed and before
        /// subscribers are told.
        /// </summary>
        internal void HandleNestedColumnRemovedFromMerged(MergedColumn mc, Column c, bool isremoving)
        {
            if (IsInitializing) return;

            IsDirty = true;

            this.DimensionTables.ReEvaluateOnRemoveFromMergedColumn(mc, c, isremoving);

            _mergedColumnEdges.Remove(c, mc);

            if (!columnRemovedFromMergedEvent.IsEmpty)
            {
                columnRemovedFromMergedEvent.Raise(this, new MergedColumnEventArgs(mc, c));
            }
        }

        internal void HandleNestedColumnAddedToMerged(MergedColumn mc, Column c)
        {
            if (IsInitializing) return;

            IsDirty = true;

            // Same rule as in HandleColumnAdded: a nested column may belong to at most one merged
            // column, and the current one already counts as one match.
            if (this.MergedColumns.Columns.OfType<MergedColumn>().Where(m => m.Columns.Contains(c)).Count() > 1)
            {
                throw new InvalidOperationException("a column is being added to more than one mergedColumn");
            }
            this.DimensionTables.ReEvaluateOnAdditionToMergedColumn(mc, c);

            _mergedColumnEdges.TryAdd(c, mc);

            // While the merged column is initializing, the edge and dimension tables are still
            // updated but no ColumnAddedToMerged event is raised.
            if (!mc.Initializing && !columnAddedToMergedEvent.IsEmpty)
            {
                columnAddedToMergedEvent.Raise(this, new MergedColumnEventArgs(mc, c));
            }
        }

        /// <summary>
        /// No IsInitializing guard; the event is lazily created, hence the null test.
        /// </summary>
        internal void HandleTableTransformationChanged(Table table)
        {
            IsDirty = true;
            if (tableTransformationChangedEvent != null && !tableTransformationChangedEvent.IsEmpty)
            {
                tableTransformationChangedEvent.Raise(this, new TableEventArgs(table));
            }
        }

        /// <summary>
        /// The MergedColumns table is skipped. Example: a table going from a non-temporary build
        /// behavior to Temporary is dropped from merged columns and from every view; going from
        /// Temporary to a non-temporary behavior adds it to every view; a change between two
        /// non-temporary behaviors only marks the cloud dirty.
        /// </summary>
        internal void HandleTableBuildBehaviorChanged(Table table, TableBuildBehavior prevBuildBehavior)
        {
            if (IsInitializing || table == this.MergedColumns) return;

            IsDirty = true;

            if (table.BuildBehavior == TableBuildBehavior.Temporary)
            {
                this.MergedColumns.RemoveFromMergedColumns(table, true);
                this.Views.ForEach(v => v.TriggerCloudTableRemoved(table));
            }
            else if (prevBuildBehavior == TableBuildBehavior.Temporary)
            {
                this.Views.ForEach(v => v.TriggerCloudTableAdded(table));
            }
        }

        /// <summary>
        /// A new non-temporary table is shown in the default view only. Each of its columns then
        /// goes through HandleColumnAdded, and TableAdded is raised last, so subscribers see a
        /// table whose columns are already in dimension tables and merged columns.
        /// </summary>
        internal void HandleTableAdded(Table table)
        {
            if (IsInitializing) return;

            IsDirty = true;

            if (table.BuildBehavior != TableBuildBehavior.Temporary)
            {
                DefaultView.TriggerCloudTableAdded(table);
            }
            for (int i = 0; i < table.Columns.Count; i++)
            {
                HandleColumnAdded(table.Columns[i]);
            }

            if (!tableAddedEvent.IsEmpty)
            {
                tableAddedEvent.Raise(this, new TableEventArgs(table));
            }
        }

        /// <summary>
        /// Every view is updated before TableRenamed is raised with OldName set to previousName.
        /// </summary>
        internal void HandleTableNameChanged(Table table, string previousName)
        {
            if (IsInitializing) return;

            IsDirty = true;
            Views.ForEach(v => v.TriggerCloudTableNameChanged(table, previousName));
            WeakEvent<TableEventArgs>.TryRaise(tableRenamedEvent, this, new TableEventArgs(table) { OldName = previousName });
        }

        /// <summary>
        /// Every column is removed with both flags true, so views and merged columns drop each
        /// column before the table itself leaves the views; TableRemoved is raised last.
        /// </summary>
        internal void HandleTableRemoved(Table table)
        {
            if (IsInitializing) return;

            IsDirty = true;

            for (int i = 0; i < table.Columns.Count; i++)
            {
                HandleColumnRemoved(table.Columns[i], true, true);
            }
            if (table.BuildBehavior != TableBuildBehavior.Temporary)
            {
                this.Views.ForEach(v => v.TriggerCloudTableRemoved(table));
            }
            if (!tableRemovedEvent.IsEmpty)
            {
                tableRemovedEvent.Raise(this, new TableEventArgs(table));
            }
        }

        /// <summary>
        /// The dimension table handlers below only mark the cloud dirty and raise their event; they
        /// are silent while the cloud initializes.
        /// </summary>
        internal void HandleDimensionTableAdded(DimensionTable dt)
        {
            if (IsInitializing) return;

            IsDirty = true;

            if (!dimensionTableAddedEvent.IsEmpty)
            {
                dimensionTableAddedEvent.Raise(this, new DimensionTableEventArgs(dt));
            }
        }

        internal void HandleDimensionTableRemoved(DimensionTable dt)
        {
            if (IsInitializing) return;
            IsDirty = true;
            if (!dimensionTableRemovedEvent.IsEmpty)
            {
                dimensionTableRemovedEvent.Raise(this, new DimensionTableEventArgs(dt));
            }
        }

        internal void HandleColumnRemovedFromDimensionTable(DimensionTable dt, Column c)
        {
            if (IsInitializing) return;
            IsDirty = true;
            if (!columnRemovedFromDimensionTableEvent.IsEmpty)
            {
                columnRemovedFromDimensionTableEvent.Raise(this, new DimensionTableColumnsEventArgs(dt, new Columns(true, c)));
            }
        }

        internal void HandleColumnAddedToDimensionTable(DimensionTable dt, Column c)
        {
            if (IsInitializing) return;
            IsDirty = true;
            // Columns added while the dimension table itself is initializing are not announced.
            if (!dt.IsInitializing && !columnAddedToDimensionTableEvent.IsEmpty)
            {
                columnAddedToDimensionTableEvent.Raise(this, new DimensionTableColumnsEventArgs(dt, new Columns(true, c)));
            }
        }

        /// <summary>
        /// Gets the last date of the full build.
        /// </summary>
        public DateTime LastFullBuildTime { get; private set; }


        /// <summary>
        /// Gets the last date of the delta build.
        /// </summary>
        public DateTime LastDeltaBuildTime { get; private set; }

        /// <summary>
        /// Gets the last date of the scheduled build.
        /// </summary>
        public DateTime LastScheduledBuildTime { get; private set; }

        /// <summary>
        /// Gets the duration length of the last full build.
        /// </summary>
        public TimeSpan LastFullBuildDuration { get; private set; }

        /// <summary>
        /// Gets the duration length of the last delta build.
        /// </summary>
        public TimeSpan LastDeltaBuildDuration { get; private set; }

        /// <summary>
        /// Gets the duration length of the last scheduled build.
        /// </summary>
        public TimeSpan LastScheduledBuildDuration { get; private set; }

        /// <summary>
        /// New clouds start with View_Cloud, while a loaded file without this attribute gets
        /// View_Cloud_Server_Provider, so missing and default values differ between the two paths.
        /// </summary>
        internal CloudToDatasourceIdTypes CloudToDatasourceIdTypes { get; private set; }

        /// <summary>
        /// True only when Load found the ID attribute equal to the Name attribute; a new cloud
        /// leaves it false.
        /// </summary>
        internal bool IdIsName { get; private set; }

        public PluginPartRefs PreProcessPluginParts { get; private set; }
        public PluginPartRefs PostProcessPluginParts { get; private set; }
        /// <summary>
        /// Exposes the current edge instance. Load replaces that instance, so a reference taken
        /// before a load no longer reflects the model afterwards.
        /// </summary>
        public BindableCollection<Edge> MergedColumnEdges { get { return _mergedColumnEdges; } }
        public string CreationRuntimeVersion { get; private set; }
        public string LastSaveRuntimeVersion { get; private set; }
        /// <summary>
        /// Format version: 1.3 for new clouds, 1.0 for loaded files without the attribute. It is
        /// passed to StringTools.GetPhysical when the ID is derived, so it must be set before the
        /// name is applied.
        /// </summary>
        public Version Version { get; private set; }
        public ScheduleInfo ScheduleSyncInfo { get; private set; }

        #region Public Methods

        /// <summary>
        /// Child collections are created first, then Version, and only then the name, because the
        /// ID and connectivity database are derived from both Version and name. Creation and
        /// last-update times start equal, in UTC.
        /// </summary>
        public Cloud()
        {
            this._description = string.Empty;
            this.LastUpdatedTime = this.CreationTime = DateTime.Now.ToUniversalTime();
            this.Views = new CloudViews(this);
            this.Tables = new CloudTables(this);
            this.CachedData = new CloudCachedData(this);
            this.MergedColumns = new MergedColumns(this);
            this.DimensionTables = new CloudDimensionTables(this);
            this._mergedColumnEdges = new CloudMergedColumnEdges(this);
            this.ScheduleSyncInfo = new ScheduleInfo();
            this.ConnectivityProperties = ConnectivityProperties.CloudEmpty;
            this.PreProcessPluginParts = new PluginPartRefs();
            this.PostProcessPluginParts = new PluginPartRefs();
            this.Version = new Version(1, 3);
            this.CreationRuntimeVersion = CommonConstants.Version;
            this.LastSaveRuntimeVersion = CommonConstants.Version;
            this.CloudToDatasourceIdTypes = CloudToDatasourceIdTypes.View_Cloud;
            _name = DefaultName;
            // ID and database always start as the same derived string.
            this.ConnectivityProperties.Database = _id = StringTools.GetPhysical(this.Version, _name);
        }

        /// <summary>
        /// Shared by every Cloud; each save or load creates its own encryptor or decryptor from it.
        /// </summary>
        static SymmetricAlgorithm _enc;

        /// <summary>
        /// The algorithm, IV and key are fixed here and used for both directions, so any change to
        /// them makes data written by SaveEncrypted unreadable by LoadEncrypted.
        /// </summary>
        static Cloud()
        {
            _enc = RC2.Create();
            _enc.IV = new byte[] { 6, 19, 111, 37, 203, 157, 41, 231 };
            _enc.Key = new byte[] { 0, 0, 0, 0, 0, 0, 0, 0 };
        }



        /// <summary>
        /// Converts to a query context by adding the DataTable of each top-level table; tables
        /// without a DataTable are skipped, and a null cloud converts to null.
        /// </summary>
        public static implicit operator DataContext(Cloud cloud)
        {
            if (cloud == null)
            {
                return null;
            }
            var dc = new DataContext(null);
            var m = new Dictionary<Table, System.Data.DataTable>();
            foreach (var table in cloud.Tables)
            {
                if (table.DataTable != null)
                {
                    var t = (table).DataTable;
                    dc.Tables.Add(t);
                    m.Add((Table)table, t);
                }
            }
            return dc;
        }

        /// <summary>
        /// Load Cloud metadata from its root XML element
        /// </summary>
        /// <param name="root">The "Cloud" element that holds the cloud metadata</param>
        /// <exception cref="DeserializationException">When the element is not a cloud element</exception>
        public void Load(XElement root)
        {
            // Rejects a null element before the name check.
            PrismNullArgumentException.VerifyNotNull(root, "root");

            if (root.Name.LocalName != "Cloud")
            {
                throw DeserializationException.Generate(root.Name.LocalName, "Cloud");
            }

            XElement holder = null;
            // Suppresses the Handle methods while children load, so no events fire and nothing
            // becomes dirty until the end.
            IsInitializing = true;

            // start from an empty model
            this.Views.Clear();
            this.Tables.Clear();
            this.DimensionTables.Clear();
            this.MergedColumns.Columns.Clear();
            // A fresh edge list; it is filled after merged columns are loaded.
            this._mergedColumnEdges = new CloudMergedColumnEdges(this);

            // basic attributes
            IdIsName = false;
            this.ID = root.GetAttString("ID");
            _name = root.GetAttString("Name");
            // Records whether the stored ID equals the stored name.
            if (this.ID == _name)
            {
                IdIsName = true;
            }
            this.Version = root.GetAttVersion("Version", new Version(1, 0));
            _description = root.GetAttString("Desc");
            this.CreationTime = root.GetAttDateTime("CreationTime");
            // Files written without runtime version attributes are marked "Before301" on both
            // fields.
            this.CreationRuntimeVersion = root.GetAttString("CreationRuntimeVersion", "Before301");
            this.LastSaveRuntimeVersion = root.GetAttString("LastSaveRuntimeVersion", "Before301");
            this.LastUpdatedTime = root.GetAttDateTime("LastUpdatedTime");
            this.CloudToDatasourceIdTypes = root.GetAttEnum<CloudToDatasourceIdTypes>("CloudToDatasourceIdTypes", CloudToDatasourceIdTypes.View_Cloud_Server_Provider);

            // build statistics
            this.LastFullBuildTime = root.GetAttDateTime("LastFullBuildTime");
            this.LastDeltaBuildTime = root.GetAttDateTime("LastDeltaBuildTime");
            this.LastScheduledBuildTime = root.GetAttDateTime("LastScheduledBuildTime");
            this.LastFullBuildDuration = root.GetAttTimeSpan("LastFullBuildDuration");
            this.LastDeltaBuildDuration = root.GetAttTimeSpan("LastDeltaBuildDuration");
            this.LastScheduledBuildDuration = root.GetAttTimeSpan("LastScheduledBuildDuration");

            // plugin parts are optional
            var preProcessElem = root.Element("Cloud.PreProcessPluginParts");
            // Older files may lack plugin parts; the existing empty collections are then left as
            // they are.
            if (preProcessElem != null)
            {
                this.PreProcessPluginParts.LoadXml(preProcessElem);
            }
            var postProcessElem = root.Element("Cloud.PostProcessPluginParts");
            if (postProcessElem != null)
            {
                this.PostProcessPluginParts.LoadXml(postProcessElem);
            }

            // Unlike the plugin parts, this wrapper and its inner ConnectivityProperties element
            // are required; if either is missing, the chained Element call fails.
            this.ConnectivityProperties.Load(root.Element("Cloud.ConnectivityProperties").Element("ConnectivityProperties"));
            this.Tables.Load(root.Element("Cloud.Tables"));
            this.MergedColumns.Load(root.Element("Cloud.MergedColumns"));
            this.DimensionTables.Load(root.Element("Cloud.DimensionTables"));

            var scheduleElem = root.Element("Cloud.ScheduleSyncInfo");
            // The schedule is read from the wrapper's first child, and only when there is one;
            // otherwise the current schedule object stays untouched.
            if (scheduleElem != null && scheduleElem.HasElements)
            {
                this.ScheduleSyncInfo.LoadXml(scheduleElem.GetFirstElement());
            }

            this.Views.Load(root.Element("Cloud.Views"));
            this.CachedData.LoadXml(root.Element("Cloud.CachedData"));

            // rebuild the merged column edges
            foreach (var mergedColumn in this.MergedColumns.Columns.OfType<MergedColumn>())
            {
                this._mergedColumnEdges.TryAddAll(mergedColumn);
            }

            holder = root.Element("Cloud.AttachedData");
            // An empty wrapper leaves the existing AttachedData in place.
            if (holder != null && !holder.IsEmpty)
            {
                this.AttachedData = XmlAble.Create(root.Element("Cloud.AttachedData").GetFirstElement(), null, null, false);
            }

            holder = root.Element("Cloud.Attachment");
            if (holder != null && !holder.IsEmpty)
            {
                this.Attachment = XmlAble.Create(root.Element("Cloud.Attachment").GetFirstElement(), null, null, false);
            }

            // Events resume and the freshly loaded model counts as unchanged.
            IsInitializing = false;
            IsDirty = false;
        }

        /// <summary>
        /// Writes the XML as UTF-16 without indentation or newline changes. CloseOutput is false,
        /// so the stream stays open for the caller or for wrapping streams such as the compression
        /// layer in SaveEncrypted. The writer is closed in the finally block even if serialization
        /// throws.
        /// </summary>
        public void Save(Stream stream)
        {
            PrismNullArgumentException.VerifyNotNull(stream, "stream");

            XmlWriter writer = null;
            try
            {
                var xdoc = new XDocument();
                xdoc.Add(this.GetXml());

                var xws = new XmlWriterSettings()
                {
                    Encoding = Encoding.Unicode,
                    Indent = false,
                    IndentChars = "\t",
                    NewLineHandling = NewLineHandling.None,
                    NewLineOnAttributes = false,
                    CloseOutput = false // don't dispose the stream since we are encrypting this stream as later process
                };

                writer = XmlWriter.Create(stream, xws);
                XElement xelem = xdoc.Element("Cloud");
                xelem.Save(writer);
                writer.Flush();
                stream.Flush();
            }
            finally
            {
                if (writer != null)
                    writer.Close();
            }
        }

        /// <summary>
        /// Layers the streams as XML, then compression, then encryption, then baseStream. The
        /// compression and crypto streams must be closed in that inner-to-outer order so compressed
        /// data is flushed before the final encrypted block is written. This method disposes
        /// baseStream as well, so callers must not use it afterwards.
        /// </summary>
        public void SaveEncrypted(Stream baseStream)
        {
            using (ICryptoTransform transform = _enc.CreateEncryptor())
            {
                using (CryptoStream cryptStream = new CryptoStream(baseStream, transform, CryptoStreamMode.Write))
                {
                    using (Stream intermidiateStream = ZipProvider.GenerateStreamForWrite(cryptStream))
                    {
                        Save(intermidiateStream);
                        // Close the intermidiateStream and cryptStream streams, no more data will be writen.

                        intermidiateStream.Close();
                        intermidiateStream.Dispose();
                        cryptStream.Dispose();
                        baseStream.Dispose();
                    }
                }
            }
        }


        /// <summary>
        /// Parses the text into a document and passes it on; null or empty text is rejected.
        /// </summary>
        public void Load(string xml)
        {
            PrismNullArgumentException.VerifyNotNullOrEmpty(xml, "xml");

            using (System.IO.StringReader rdr = new System.IO.StringReader(xml))
            {
                this.Load(XDocument.Load(rdr));
            }
        }

        /// <summary>
        /// Load Cloud metadata from an XML document
        /// </summary>
        /// <param name="xmldoc">XML document that holds the cloud metadata</param>
        /// <exception cref="DeserializationException">When the loaded XML is not in the expected metadata format</exception>
        public void Load(XDocument xmldoc)
        {
            PrismNullArgumentException.VerifyNotNull(xmldoc, "xmldoc");

            this.Load(xmldoc.Element("Cloud"));
        }

        public void Load(Stream stream)
        {
            PrismNullArgumentException.VerifyNotNull(stream, "stream");

            // Created with default settings, so disposing the reader leaves the stream open.
            using (var reader = XmlReader.Create(stream))
            {
                reader.Read(); //go to first node.
                this.Load(reader);
            }
        }

        /// <summary>
        /// Switches the thread to the serialization culture so values are parsed the same way they
        /// were written. Tables and connectivity are reset before parsing; the finally block
        /// restores the culture and clears IsInitializing even if parsing fails.
        /// </summary>
        public void Load(XmlReader reader)
        {
            PrismNullArgumentException.VerifyNotNull(reader, "reader");

            var prevculture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = CommonConstants.Serialization_Culture;
            IsInitializing = true;
            this.Tables.Clear();
            this.ConnectivityProperties = ConnectivityProperties.CloudEmpty;
            try
            {
                Load(XDocument.Load(reader));
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = prevculture;
                IsInitializing = false;
            }
        }

        /// <summary>
        /// Reverse of SaveEncrypted: decrypt, then decompress, then parse. Disposing the
        /// CryptoStream at the end of its using block also closes baseStream.
        /// </summary>
        public void LoadEncrypted(Stream baseStream)
        {
            using (ICryptoTransform transform = _enc.CreateDecryptor())
            {
                using (Stream cryptStream = new CryptoStream(baseStream, transform, CryptoStreamMode.Read))
                {
                    using (Stream intermidiate = ZipProvider.GenerateStreamForRead(cryptStream))
                    {
                        this.Load(intermidiate);
                    }
                }
            }
        }

        /// <summary>
        /// Clone a new instance of cloud wiqth the same metadata as this cloud.
        /// </summary>
        /// <returns>New Cloud instance</returns>
        public Cloud Clone()
        {
            var isDirty = IsDirty;
            IsInitializing = true;
            var c = new Cloud();
            c.Load(this.GetXml());
            IsInitializing = false;
            IsDirty = isDirty;
            return c;
        }

        /// <summary>
        /// Create a new instance of Cloud from its XML metadata.
        /// </summary>
        /// <returns>Cloud instance</returns>
        public static Cloud Create(string xml)
        {
            PrismNullArgumentException.VerifyNotNullOrEmpty(xml, "xml");
            var cl = new Cloud();
            cl.Load(xml);
            return cl;
        }

        /// <summary>
        /// Loading goes through LoadEncrypted, so baseStream is closed by the time this returns.
        /// </summary>
        public static Cloud CreateEncrypted(Stream baseStream)
        {
            PrismNullArgumentException.VerifyNotNull(baseStream, "baseStream");
            var cl = new Cloud();
            cl.LoadEncrypted(baseStream);
            return cl;
        }

        public static Cloud Create(Stream stream)
        {
            PrismNullArgumentException.VerifyNotNull(stream, "stream");
            var cl = new Cloud();
            cl.Load(stream);
            return cl;
        }

        public static Cloud Create(XmlReader reader)
        {
            PrismNullArgumentException.VerifyNotNull(reader, "reader");
            var cl = new Cloud();
            cl.Load(reader);
            return cl;
        }

        #endregion // Public Methods

        #region Public Members

        public bool IsDirty
        {
            get
            {
                return _isDirty;
            }
            set
            {
                // Setting the same value again raises no PropertyChanged.
                if (value == _isDirty)
                {
                    return;
                }

                _isDirty = value;
                RaisePropertyChanged("IsDirty");
            }
        }

        /// <summary>
        /// Returns the View of identifier string.
        /// </summary>
        public View this[string id]
        {
            get
            {
                // Looks the view up by the given identifier string in Views.
                return this.Views[id];
            }
        }

        /// <summary>
        /// Returns the default view. If no view found, automatically add one with default name.
        /// </summary>
        public View DefaultView
        {
            // Reading this on a cloud with no views adds a generated default view, so the getter
            // changes Views. The Name setter and the table and merged-column add handlers go
            // through it and can therefore create that view.
            get
            {
                if (this.Views.Count == 0)
                {
                    this.Views.Add(View.GenerateDefaultView(this));
                }
                return this.Views[0];
            }
        }

        /// <summary>
        /// Gets the Views in this cloud.
        /// </summary>
        public CloudViews Views { get; private set; }

        /// <summary>
        /// gets the cached data (dw, dc tables for faster loads)
        /// </summary>
        public CloudCachedData CachedData { get; private set; }

        /// <summary>
        /// Gets the user datas
        /// </summary>
        public IXmlAble AttachedData { get; set; }

        /// <summary>
        /// Gets the Merged Columns
        /// </summary>
        public MergedColumns MergedColumns { get; private set; }

        /// <summary>
        /// Gets the intializing status of the cloud.
        /// </summary>
        public bool IsInitializing { get; private set; }

        /// <summary>
        /// Gets the ID of the cloud.
        /// </summary>
        public string ID
        {
            get { return _id; }
            // Only Load uses this setter; the constructor and the Name setter write _id directly.
            private set { _id = value; }
        }

        /// <summary>
        /// Gets or sets the name of the Cloud.
        /// </summary>
        /// <exception cref="ArgumentNullException">When setting a null value</exception>
        public string Name
        {
            get { return _name; }
            set
            {
                // Renaming also recomputes the ID and database name from Version and the new name
                // and renames the default view, creating it if none exists. IsDirty is not changed
                // here.
                PrismNullArgumentException.VerifyNotNullOrEmpty(value, "Name");
                _name = value;
                ConnectivityProperties.Database = _id = StringTools.GetPhysical(this.Version, value);
                DefaultView.Name = value;
                RaisePropertyChanged("Name");
            }
        }

        /// <summary>
        /// Gets or sets the description of the cloud.
        /// </summary>
        public string Description
        {
            get { return _description; }
            set
            {
                // Null becomes an empty string. There is no equality check, so PropertyChanged
                // fires on every set.
                if (value == null)
                {
                    value = string.Empty;
                }

                _description = value;
                RaisePropertyChanged("Description");
            }
        }

        /// <summary>
        /// Gets the dimension tables
        /// </summary>
        public CloudDimensionTables DimensionTables { get; private set; }

        /// <summary>
        /// Gets the tables in the cloud
        /// </summary>
        public CloudTables Tables { get; private set; }

        /// <summary>
        /// Gets the enumeration of tables that have defined columns (without derived tables which have no columns)
        /// </summary>
        public IEnumerable<Table> TablesWithDefinedColumns
        {
            get
            {
                // Returns null, not an empty sequence, when there are no tables, so callers must
                // check for null. Otherwise the query is lazy and yields tables whose DataTable is
                // set at the moment of enumeration.
                if (this.Tables == null || this.Tables.Count == 0)
                {
                    return null;
                }
                return from t in this.Tables where t.DataTable != null select t;
            }
        }

        /// <summary>
        /// Gets the cloud's connectivity properties
        /// </summary>
        public ConnectivityProperties ConnectivityProperties { get; private set; }

        /// <summary>
        /// Gets the cloud's last modification time.
        /// </summary>
        public DateTime LastUpdatedTime { get; set; }

        /// <summary>
        /// gets the cloud's creation time
        /// </summary>
        public DateTime CreationTime { get; private set; }

        /// <summary>
        /// Free slot for callers; GetXml does not write it, so it is lost on save and clone.
        /// </summary>
        public object Tag { get; set; }

        /// <summary>
        /// Update a cloud from a copy of itself. Merging it's metadata.
        /// </summary>
        /// <param name="cloud">The new copy of the cloud</param>
        /// <exception cref="ArgumentNullException"><paramref name="cloud"/> is <c>null</c></exception>
        public void Update(Cloud cloud, bool updateExitingOnly, bool updateServerSideOnly)
        {
            // Name, ID, views and attachments are not taken from the other cloud. Dimension tables
            // are always merged with both flags false, whatever the caller passed.
            PrismNullArgumentException.VerifyNotNull(cloud, "cloud");

            LastUpdatedTime = cloud.LastUpdatedTime;
            this.Description = cloud.Description;
            this.ConnectivityProperties.Update(cloud.ConnectivityProperties);

            this.Tables.Update(cloud.Tables, updateExitingOnly, updateServerSideOnly);
            this.MergedColumns.Update(cloud.MergedColumns, updateExitingOnly, updateServerSideOnly);
            this.DimensionTables.Update(cloud.DimensionTables,false,false);
            // The schedule is copied through an XML round trip, so this cloud keeps its own
            // ScheduleInfo instance.
            this.ScheduleSyncInfo.LoadXml(cloud.ScheduleSyncInfo.GetXml());
            this.CachedData.Update(cloud.CachedData);
        }

        /// <summary>
        /// get all tables, including those embedded in derived tables.
        /// </summary>
        /// <returns>Enumeration of all tables in cloud</returns>
        public IEnumerable<Table> GetAllTables()
        {
            // For each derived table, the tables from its transformation come before the derived
            // table itself. Example: top-level [A, D, E] with D derived gives A, then D's nested
            // tables, then D, then E. The MergedColumns table is not included.
            var alltables = new List<Table>();

            foreach (var table in this.Tables)
            {
                if (table.IsDerived)
                {
                    alltables.AddRange(table.Transformation.GetAllTables());
                }
                alltables.Add(table);
            }
            return alltables;
        }

        public Table GetTable(string name)
        {
            // Matching ignores case and returns the first hit in GetAllTables order, so a nested
            // table listed before its derived host wins over a later table with the same name. A
            // null name matches nothing.
            return GetAllTables().FirstOrDefault(t => t.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
        }

        public bool ContainsTable(string name)
        {
            return GetTable(name) != null;
        }

        public bool HasCloudMetadata(string name)
        {
            // The comparison with the merged-columns table name is case-sensitive, while GetTable
            // ignores case.
            return name == this.MergedColumns.Name
                || this.GetTable(name) != null
                || this.MergedColumns[name] != null
                || this.DimensionTables[name] != null;
        }

        /// <summary>
        /// Supports only Table (including the MergedColumns table), MergedColumn and
        /// DimensionTable. Any other reference type T gets null; a value type T cannot unbox the
        /// null result and throws.
        /// </summary>
        public T GetCloudMetadata<T>(string name)
        {
            object ret = null;
            if (typeof(T) == typeof(Table))
            {
                if (this.MergedColumns.Name == name)
                {
                    ret = this.MergedColumns;
                }
                else
                {
                    ret = this.GetTable(name);
                }
            }
            else if (typeof(T) == typeof(MergedColumn))
            {
                ret = this.MergedColumns[name];
            }
            else if (typeof(T) == typeof(DimensionTable))
            {
                ret = this.DimensionTables[name];
            }
            return (T)ret;
        }

        /// <summary>
        /// Get a column that resides in this cloud.
        /// Use this method to determine whether the answer from the server is not referencing a non-cloud column
        /// (which has been removed from the cloud but still resides in the metabase db.)
        /// </summary>
        /// <param name="tableName">table name of the column</param>
        /// <param name="columnName">column name of the column</param>
        /// <returns>reference to column</returns>
        public Column GetCloudColumn(string tableName, string columnName, bool throwExceptions)
        {
            // Empty or null names return null even when throwExceptions is true.
            if (string.IsNullOrEmpty(tableName))
            {
                return null;
            }

            if (string.IsNullOrEmpty(columnName))
            {
                return null;
            }
            Table t = null;
            // The merged-columns table is matched by exact, case-sensitive name; other tables are
            // looked up only among the top-level Tables, unlike GetTable, which also searches
            // nested tables.
            if (tableName.Equals(this.MergedColumns.Name))
            {
                t = this.MergedColumns;
            }
            else
            {
                t = this.Tables[tableName];
            }
            // An unknown table throws only when asked to; otherwise the caller gets null.
            if (t == null)
            {
                if (throwExceptions)
                {
                    throw new Exceptions.TableNotFoundException(tableName);
                }
                return null;
            }
            var c = t.Columns[columnName];
            // A missing column returns null unless throwExceptions is set.
            if (c == null)
            {
                if (throwExceptions)
                {
                    throw new Exceptions.TableNotFoundException(tableName);
                }
            }
            return c;
        }

        public Column GetCloudColumn(string tableName, string columnName)
        {
            // Throwing form: a missing table or column raises an exception rather than returning
            // null.
            return GetCloudColumn(tableName, columnName, true);
        }

        public TableTransformation GetHostingTransformation(Table table)
        {
            PrismNullArgumentException.VerifyNotNull(table, "table");

            // Only top-level derived tables are searched, so only a table that sits directly in
            // such a transformation's Tables is found; a top-level or unknown table gives null.
            // The Handle methods rely on this to forward nested-table changes.
            Table hostingTable = this.Tables.FirstOrDefault(t => t.IsDerived && (t.Transformation).Tables.Contains(table));
            if (hostingTable == null)
            {
                return null;
            }
            return (hostingTable).Transformation;
        }

        public override string ToString()
        {
            // The name, which starts as DefaultName.
            return Name;
        }

        #endregion // Public Members
    }
}
