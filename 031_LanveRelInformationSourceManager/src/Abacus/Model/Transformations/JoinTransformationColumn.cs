/*
 * A derived column standing for one source column from a joined table. When built from a source,
 * it copies the source's data type, size, scale and precision. When saved, it stores a link to the
 * source column, and on load it resolves that link against the tables of the owning table's
 * transformation.
 */
using System.Xml.Linq;

using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Exceptions;


namespace LanveRel.InformationSourceManager.Abacus.Model.Transformations
{
    public class JoinTransformationColumn : Column
    {
        /// <summary>
        /// Both table and sourceColumn must be non-null; the type details are snapshots taken once
        /// here, and nothing in this class refreshes them later.
        /// </summary>
        internal JoinTransformationColumn(Table table, Column sourceColumn, string name)
            : base(table, ColumnType.Derived, name)
        {
            PrismNullArgumentException.VerifyNotNull(table, "table");
            PrismNullArgumentException.VerifyNotNull(sourceColumn, "sourceColumn");

            Name = name;

            SourceColumn = sourceColumn;
            _dataType = sourceColumn.DataType;
            _dataSize = sourceColumn.DataSize;
            _numericScale = sourceColumn.NumericScale;
            _numericPrecision = sourceColumn.NumericPrecision;

        }

        internal JoinTransformationColumn(Table table, XElement root)
            : base(table, root)
        {
        }

        #region Properties
        public Column SourceColumn { get; private set; }
        #endregion

        #region Serialization
        public static readonly string XmlIdentifierAtt = "IsJoinTransformationColumn";

        /// <summary>
        /// Creates an XElement instance describing the object's state
        /// </summary>
        /// <returns></returns>
        public override XElement GetXml()
        {
            XElement root = base.GetXml();

            root.Add(new XElement("Column.SourceColumn", SourceColumn.GetLinkedXml(false, false)));

            return root;
        }

        /// <summary>
        /// Initializes the object's instance using the xml element passed
        /// </summary>
        /// <param name="root">The element containing the data to ininitialize the instance</param>
        public override void Load(XElement root)
        {
            base.Load(root);

            // Needs Table.Transformation to be set, since the source is looked up among that
            // transformation's tables.
            SourceColumn = FromLinkedXml(Cloud, root.Element("Column.SourceColumn"), Table.Transformation.Tables);
        }
        #endregion
    }
}
