/*
 * A derived column that gathers several source columns of one data type. Its data type comes from
 * the first source, and every later source must match it. Size, scale and precision are then set
 * to the largest values across all sources, so sources of size 10 and 25 give 25. The source list
 * stays read-only except around the edits in AddColumn, RemoveColumn and Load. When the last
 * source is removed, the owning SetTransformation is told through HandleDerivedColumnCleared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using Prism.Runtime.Base.Exceptions;
using LanveRel.InformationSourceManager.Abacus.Model.Exceptions;

namespace LanveRel.InformationSourceManager.Abacus.Model.Transformations
{
    public class SetTransformationColumn : Column
    {
        private Columns _columns;

        /// <summary>
        /// The data type is copied before AddColumn runs because AddColumn compares each source
        /// against it, which lets the first source pass the check.
        /// </summary>
        internal SetTransformationColumn(Table table, Column sourceColumn, string name)
            : base(table, ColumnType.Derived, name)
        {
            PrismNullArgumentException.VerifyNotNull(table, "table");
            PrismNullArgumentException.VerifyNotNull(sourceColumn, "sourceColumn");

            Name = name;

            _dataType = sourceColumn.DataType;
            _dataSize = sourceColumn.DataSize;
            _numericScale = sourceColumn.NumericScale;
            _numericPrecision = sourceColumn.NumericPrecision;

            InitColumns();
            AddColumn(sourceColumn);
        }

        /// <summary>
        /// The source list starts empty; Load fills it from XML.
        /// </summary>
        internal SetTransformationColumn(Table table, XElement root)
            : base(table, root)
        {
            InitColumns();
        }

        #region Methods
        private void InitColumns()
        {
            _columns = new Columns();
            _columns.IsReadonly = true;
            _columns.AllowDuplicateName = true;
            SourceColumns = _columns;
        }

        public void AddColumn(Column c)
        {
            PrismNullArgumentException.VerifyNotNull(c, "c");

            // Only a column of the same data type can be added, otherwise ColumnTypeException is
            // thrown.
            if (c.DataType != DataType)
                throw new ColumnTypeException(this, c.DataType);

            SourceColumns.IsReadonly = false;
            SourceColumns.Add(c);
            SourceColumns.IsReadonly = true;

            // Maxima are recomputed over the whole list after each add.
            DataSize = SourceColumns.Max(
                col => col.DataSize);

            NumericScale = SourceColumns.Max(
                col => col.NumericScale);

            NumericPrecision = SourceColumns.Max(
                col => col.NumericPrecision);

            this.Cloud.IsDirty = true;
        }

        public void RemoveColumn(Column c)
        {
            PrismNullArgumentException.VerifyNotNull(c, "c");

            SourceColumns.IsReadonly = false;
            SourceColumns.Remove(c);
            SourceColumns.IsReadonly = true;

            if (SourceColumns.IsEmpty)
                GeneratedTransformation.HandleDerivedColumnCleared(this);

            this.Cloud.IsDirty = true;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Null when the table's transformation is not a SetTransformation.
        /// </summary>
        internal SetTransformation GeneratedTransformation
        {
            get { return this.Table.Transformation as SetTransformation; }
        }

        /// <summary>
        /// True only while Load is restoring the source list.
        /// </summary>
        internal bool Initializing { get; set; }

        public Columns SourceColumns { get; private set; }
        #endregion

        #region Serialization
        public static readonly string XmlIdentifierAtt = "IsSetTransformationColumn";

        public override XElement GetXml()
        {
            XElement root = base.GetXml();

            root.Add(new XElement("Column.SourceColumns", SourceColumns.GetLinkedXml(false, false)));

            return root;
        }

        public override void Load(XElement root)
        {
            base.Load(root);

            Initializing = true;

            SourceColumns.IsReadonly = false;
            SourceColumns.LoadFromLinkedXml(root.Element("Column.SourceColumns"), Table.Transformation.Tables);
            SourceColumns.IsReadonly = true;

            Initializing = false;
        }
        #endregion
    }
}
