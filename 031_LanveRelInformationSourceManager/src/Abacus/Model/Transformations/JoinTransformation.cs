/*
 * Keeps a joined table's derived columns in step with a graph of column-to-column relations
 * between source tables. A source table counts as visible when it can be reached from the first
 * entry of Tables by walking relations. Only visible columns of visible tables get a
 * JoinTransformationColumn in Table. Column events arrive from the base class, and relation
 * changes arrive as CollectionChanged from Relations, routed through OnRelationsAdded or
 * OnRelationsRemoved. Relation changes end in EvaluateAllColumns, which drops derived columns of
 * unreachable tables and adds ones for newly reachable tables, then mark the cloud dirty and raise
 * RelationsAdded or RelationsRemoved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Specialized;
using System.Xml.Linq;

using LanveRel.InformationSourceManager.Abacus.Model.Events;

namespace LanveRel.InformationSourceManager.Abacus.Model.Transformations
{
    public class JoinTransformation : TableTransformation
    {
        /// <summary>
        /// Backing delegate for RelationsAdded; the explicit accessors only combine or remove
        /// handlers, and OnRelationsAdded invokes it after the derived columns have been
        /// re-evaluated.
        /// </summary>
        event EventHandler<JoinRelationsArgs> _relationsAdded;
        public event EventHandler<JoinRelationsArgs> RelationsAdded
        {
            add { _relationsAdded += value; }
            remove { _relationsAdded -= value; }
        }

        /// <summary>
        /// Backing delegate for RelationsRemoved, invoked by OnRelationsRemoved after
        /// re-evaluation.
        /// </summary>
        event EventHandler<JoinRelationsArgs> _relationsRemoved;
        public event EventHandler<JoinRelationsArgs> RelationsRemoved
        {
            add { _relationsRemoved += value; }
            remove { _relationsRemoved -= value; }
        }

        #region Constructors
        /// <summary>
        /// Relations is created and subscribed to here, so every change to it, including the adds
        /// made while loading XML, reaches HandleRelationsChanged.
        /// </summary>
        public JoinTransformation()
            : base(null)
        {
            Relations = new JoinTransformationRelations(this);
            Relations.CollectionChanged += new NotifyCollectionChangedEventHandler(HandleRelationsChanged);
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Drops the derived column whose SourceColumn is nestedColumn; used when the source
        /// becomes hidden or is removed.
        /// </summary>
        private void RemoveDerivedColumn(Column nestedColumn)
        {
            Table.Columns.Remove(
                Table.Columns.OfType<JoinTransformationColumn>().FirstOrDefault
                (c => c.SourceColumn == nestedColumn)
                );
        }

        /// <summary>
        /// Adds the derived column for a column of a joined table
        /// </summary>
        ///  <param name="nestedColumn">The column of the joined table</param>
        private void AddDerivedColumn(Column nestedColumn)
        {
            // A source column gets at most one derived column, so a repeat call, such as when
            // EvaluateAllColumns re-runs HandleColumnAdded, adds nothing.
            if (Table.Columns.OfType<JoinTransformationColumn>().Count
                (c => c.SourceColumn == nestedColumn) > 0)
                return;

            // The derived name starts from the source column's name and its table's name and is
            // made valid against the columns already in Table.
            JoinTransformationColumn c = new JoinTransformationColumn(
                Table,
                nestedColumn,
                MetadataNames.GetValidColumnName(
                Table.Columns,
                nestedColumn.Name,
                nestedColumn.Table.Name));

            Table.Columns.Add(c);
        }

        /// <summary>
        /// Does a check to see whether a table would be visible or not if made active
        /// </summary>
        /// <param name="end"></param>
        /// <returns></returns>
        private bool IsVisible(Table end)
        {
            // With no tables there is no first table to walk from, so nothing counts as visible.
            if (Tables.IsEmpty)
                return false;

            // Reachability is always measured from the first table, and a fresh dictionary is
            // passed so each query starts with no relations crossed.
            return IsVisibleCore(Tables[0], end, new Dictionary<JoinTransformationRelation, bool>());
        }

        private bool IsVisible(Column start, Column end)
        {
            return IsVisibleCore(start.Table, end.Table, new Dictionary<JoinTransformationRelation, bool>());
        }

        /// <summary>
        /// Does a check to see whether a table would be visible or not if made active
        /// </summary>
        /// <param name="end"></param>
        /// <returns></returns>
        private bool IsVisibleCore(Table start, Table end, Dictionary<JoinTransformationRelation, bool> passedThrough)
        {
            // Depth-first search: from each column of start, every relation touching it is crossed
            // once to the table at its other end, and passedThrough records crossed relations so
            // cycles terminate. Example: relations A.x–B.y and B.z–C.w with end C; from A, x
            // crosses to B, B's y finds its relation already crossed, z crosses to C, which equals
            // end, so the result is true.
            if (start == end)
                return true;

            foreach (Column c in start.Columns)
            {
                foreach (JoinTransformationRelation r in Relations[c])
                {
                    if (passedThrough.ContainsKey(r))
                        continue;

                    passedThrough.Add(r, true);

                    if (IsVisibleCore(r.GetOther(c).Table, end, passedThrough))
                        return true;
                }
            }
            return false;
        }

        #region Event Handlers
        /// <summary>
        /// A column's visibility has changed, so its derived column is added or removed
        /// </summary>
        /// <param name="column"></param>
        protected internal override void HandleColumnIsVisibleChanged(Column column)
        {
            // While initializing, visibility changes are ignored entirely, including the base
            // handling.
            if (IsInitializing)
                return;

            base.HandleColumnIsVisibleChanged(column);

            // A derived column is kept only when the column is visible and, as in HandleColumnAdded,
            // its table can be reached.
            if (column.IsVisible && IsVisible(column.Table))
                AddDerivedColumn(column);
            else
                RemoveDerivedColumn(column);
        }

        /// <summary>
        /// Only the derived column is renamed, if one exists; its name is rebuilt from the source
        /// column's new name and table name and made valid against Table's columns.
        /// </summary>
        protected internal override void HandleColumnNameChanged(Column column)
        {
            base.HandleColumnNameChanged(column);

            Column derived = Table.Columns.OfType<JoinTransformationColumn>().FirstOrDefault
                (c => c.SourceColumn == column);

            if (derived == null)
                return;

            derived.Name = MetadataNames.GetValidColumnName(
                Table.Columns, column.Name, column.Table.Name);
        }

        /// <summary>
        /// A new column gets a derived column only when it is visible and its table is reachable
        /// from the first table; otherwise nothing is created here.
        /// </summary>
        protected internal override void HandleColumnAdded(Column column)
        {
            if (IsInitializing)
                return;

            base.HandleColumnAdded(column);
            if (!column.IsVisible)
                return;

            if (!IsVisible(column.Table))
                return;

            AddDerivedColumn(column);
        }

        /// <summary>
        /// Relations that use the column go first, since losing them can cut other tables off from
        /// the first table; the closing EvaluateAllColumns re-checks reachability after the derived
        /// column is gone.
        /// </summary>
        protected internal override void HandleColumnRemoved(Column column)
        {
            if (IsInitializing)
                return;
            
            base.HandleColumnRemoved(column);

            Relations.Remove(column);
            RemoveDerivedColumn(column);

            EvaluateAllColumns();
        }

        /// <summary>
        /// Replace is treated as removal of the old items followed by addition of the new ones.
        /// Reset passes OldItems when present and an empty set otherwise, so a Reset still
        /// re-evaluates columns and raises RelationsRemoved. Move is not handled.
        /// </summary>
        private void HandleRelationsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                OnRelationsAdded(e.NewItems.Cast<JoinTransformationRelation>());
                return;
            }

            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                OnRelationsRemoved(e.OldItems.Cast<JoinTransformationRelation>());
                return;
            }

            if (e.Action == NotifyCollectionChangedAction.Replace)
            {
                OnRelationsRemoved(e.OldItems.Cast<JoinTransformationRelation>());
                OnRelationsAdded(e.NewItems.Cast<JoinTransformationRelation>());
                return;
            }

            if (e.Action == NotifyCollectionChangedAction.Reset)
                OnRelationsRemoved(e.OldItems != null
                    ? e.OldItems.Cast<JoinTransformationRelation>()
                    : Enumerable.Empty<JoinTransformationRelation>());
        }
        #endregion

        /// <summary>
        /// First pass: each derived column is dropped when its source table cannot be reached, with
        /// one reachability check per table cached in evaluated. Second pass: each table not seen
        /// in the first pass is checked and, if reachable, every column is offered to
        /// HandleColumnAdded, which adds derived columns for the visible ones. Tables seen in the
        /// first pass are skipped in the second, so only their existing derived columns are kept or
        /// dropped.
        /// </summary>
        private void EvaluateAllColumns()
        {
            // A snapshot array is taken because the loop removes from Table.Columns.
            Column[] cols = Table.Columns.OfType<JoinTransformationColumn>().ToArray();

            bool check;
            Dictionary<Table, bool> evaluated = new Dictionary<Table, bool>();

            foreach (Column c in cols)
            {
                JoinTransformationColumn jtc = (JoinTransformationColumn)c;
                if (!evaluated.TryGetValue(jtc.SourceColumn.Table, out check))
                    evaluated[jtc.SourceColumn.Table] = check = IsVisible(jtc.SourceColumn.Table);

                if (!check)
                    Table.Columns.Remove(jtc);
            }

            foreach (Table t in Tables)
            {
                if (evaluated.ContainsKey(t))
                    continue;

                evaluated.Add(t, true);

                if (!IsVisible(t))
                    continue;

                foreach (Column c in t.Columns)
                    HandleColumnAdded(c);
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Detaches each relation by clearing its Transformation and lets both end columns report a
        /// connection change, then re-evaluates derived columns once for the whole batch before
        /// marking the cloud dirty and raising RelationsRemoved.
        /// </summary>
        protected virtual void OnRelationsRemoved(IEnumerable<JoinTransformationRelation> relations)
        {
            foreach (JoinTransformationRelation r in relations)
            {
                r.Transformation = null;

                r.To.TriggerConnectedColumnsChanged();
                r.From.TriggerConnectedColumnsChanged();
            }

            EvaluateAllColumns();

            if (Table!=null)
                Table.Cloud.IsDirty = true;

            if (_relationsRemoved != null)
                _relationsRemoved(this, new JoinRelationsArgs(relations));
        }

        /// <summary>
        /// Mirror of OnRelationsRemoved: each relation is attached to this transformation, which
        /// its property setters then use to mark the cloud dirty.
        /// </summary>
        protected virtual void OnRelationsAdded(IEnumerable<JoinTransformationRelation> relations)
        {
            foreach (JoinTransformationRelation r in relations)
            {
                r.Transformation = this;

                r.To.TriggerConnectedColumnsChanged();
                r.From.TriggerConnectedColumnsChanged();
            }

            EvaluateAllColumns();

            if (Table != null)
                Table.Cloud.IsDirty = true;

            if (_relationsAdded != null)
                _relationsAdded(this, new JoinRelationsArgs(relations));
        }
        #endregion

        #region Properties
        public JoinTransformationRelations Relations { get; private set; }
        #endregion

        #region Serialization
        /// <summary>
        /// Relations are written inside a JoinTransformation.Relations element appended to the base
        /// element.
        /// </summary>
        public override XElement GetXml()
        {
            XElement root = base.GetXml();

            root.Add(new XElement("JoinTransformation.Relations", Relations.GetXml()));

            return root;
        }

        /// <summary>
        /// base.Load runs first; each loaded relation then resolves its columns through
        /// Transformation.Tables and Table.Cloud, and is appended to Relations, so each one also
        /// passes through OnRelationsAdded.
        /// </summary>
        public override void Load(XElement root)
        {
            base.Load(root);

            Relations.Load(root.Element("JoinTransformation.Relations"));
        }
        #endregion
    }
}
