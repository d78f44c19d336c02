/*
 * A bindable collection of Dimension objects that finds items by caption, compared
 * case-insensitively, or by type, view column, column, view table or table, and that writes itself
 * to XML and rebuilds itself from XML. ViewDimensions adds a rule that captions stay unique and
 * tells its owning View about every insert, replacement and removal. Because AddRange and Load add
 * items through Add and clear them through RemoveAt, the overridden InsertItem, SetItem and
 * RemoveItem apply to bulk changes as well.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using RenneTia.Shared.Types;
using LanveRel.InformationSourceManager.Abacus.Model.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Common.Resources;

namespace LanveRel.InformationSourceManager.Abacus.Model
{
    public class Dimensions : BindableCollection<Dimension>
    {
        #region Properties

        public bool IsEmpty
        {
            get { return Count == 0; }
        }

        #endregion

        /// <summary>
        /// Wrapper for <see cref="Collection&lt;Dimension&gt;.Add"/> to allow adding a range.
        /// </summary>
        public void AddRange(IEnumerable<Dimension> dimensions)
        {
            // A null sequence does nothing and does not throw.
            if (dimensions == null) return;

            foreach (var dimension in dimensions)
            {
                // Items are added one at a time, so if one throws, the items before it stay in the
                // collection.
                Add(dimension);
            }
        }

        #region Contains Overload

        public bool Contains(string dimensionCaption)
        {
            // A null or empty caption gives false and is never compared.
            if(string.IsNullOrEmpty(dimensionCaption)) return false;

            // The ordinal, case-insensitive comparison makes "Region" match a dimension named
            // "REGION".
            return this.Count(d=> d.Name.Equals(dimensionCaption, StringComparison.OrdinalIgnoreCase)) > 0;
        }

        public bool Contains(DimensionType type)
        {
            return this.FirstOrDefault(d => d.Type == type) != null;
        }
        #endregion

        #region Query Index Overload

        public Dimension this[string dimensionCaption] 
        {
            get 
            {
                // Null or empty gives null; otherwise the first case-insensitive match is
                // returned, or null if there is none.
                if (string.IsNullOrEmpty(dimensionCaption)) return null;

                return this.FirstOrDefault(d => d.Name.Equals(dimensionCaption, StringComparison.OrdinalIgnoreCase));
            }
        }

        public Dimension this[ViewColumn column]
        {
            get
            {
                if (column == null) return null;

                return this.FirstOrDefault(d => d.Column == column);
            }
        }

        public Dimension this[Column column]
        {
            get
            {
                if (column == null) return null;

                // Looks through each dimension's view column to the column underneath it.
                return this.FirstOrDefault(d => d.Column.Column == column);
            }
        }

        public IEnumerable<Dimension> this[ViewTable table]
        {
            get
            {
                // A null table gives null, not an empty sequence, so callers must check for null.
                if(table == null) return null;

                // Where is lazy, so the filter runs when the result is enumerated and sees the
                // collection as it is at that time.
                return this.Where(d => d.Column.Table == table);
            }
        }

        public IEnumerable<Dimension> this[Table table]
        {
            get
            {
                if (table == null) return null;

                return this.Where(d => d.Column.Column.Table == table);
            }
        }

        #endregion

        #region Xml support
        public virtual XElement GetXml(bool includeCloudInfo)
        {
            // The root element takes the runtime type's name, so a ViewDimensions writes a
            // ViewDimensions element.
            XElement dimensionsXml = new XElement(GetType().Name);
            for (int i = 0; i < Count; ++i)
                dimensionsXml.Add(this[i].GetXml(includeCloudInfo));

            return dimensionsXml;
        }
        /// <summary>
        /// Removes items from the end until the collection is empty, then adds one dimension per
        /// child element that DimensionFactory builds for the given view.
        /// </summary>
        internal virtual void Load(XElement root, View view)
        {
            while (!IsEmpty) RemoveAt(Count - 1);

            root = root.Get(this, false);

            foreach (var dimensionXml in root.Elements())
            {
                var dimension = DimensionFactory.Create(dimensionXml, view);

                Add(dimension);
            }
        }
        #endregion
    }

    /// <summary>
    /// A dimension collection owned by one View, which it notifies of every change to its items.
    /// </summary>
    public class ViewDimensions : Dimensions
    {
        private View _view;

        #region Construction

        internal ViewDimensions(View view)
        {
            _view = view;
        }

        #endregion

        #region Collection overrides

        /// <summary>
        /// Throws if another dimension with the same caption is already in the collection.
        /// </summary>
        private void VerifyDimensionCaption(Dimension d)
        {
            Dimension dimension = this[d.Name];
            // Finding the same instance is not a conflict, so an item can be checked against a
            // collection that already holds it.
            if ((dimension != null) && (dimension != d))
            {
                throw new DimensionAlreadyExistsException(d);
            }
            return;
        }

        protected override void InsertItem(int index, Dimension d)
        {
            // The check runs before the insert, so a duplicate caption throws and leaves the
            // collection unchanged.
            VerifyDimensionCaption(d);
            base.InsertItem(index, d);
            _view.HandleDimensionAdded(this[index]);
        }

        protected override void SetItem(int index, Dimension d)
        {
            // The check is skipped when the caption stays the same apart from case, because
            // otherwise the item being replaced would be found and reported as a conflict.
            if (!d.Name.Equals(this[index].Name, StringComparison.OrdinalIgnoreCase))
            {
                VerifyDimensionCaption(d);
            }
            // The view is told about the outgoing item before the replacement and about the
            // incoming one after it.
            _view.HandleDimensionRemoved(this[index]);
            base.SetItem(index, d);
            _view.HandleDimensionAdded(this[index]);
        }

        protected override void RemoveItem(int index)
        {
            // The view is notified before the removal, while this[index] still refers to the item
            // being removed.
            _view.HandleDimensionRemoved(this[index]);

            base.RemoveItem(index);
        }

        internal virtual void Load(XElement root)
        {
            base.Load(root, _view);
        }
        #endregion
    }
}
