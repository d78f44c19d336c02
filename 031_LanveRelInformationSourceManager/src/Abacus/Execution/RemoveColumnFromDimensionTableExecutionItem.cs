using System.Xml.Linq;
using LanveRel.InformationSourceManager.Abacus.Model;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;

namespace LanveRel.InformationSourceManager.Abacus.Execution
{
    /// <summary>
    /// Execution item that describes the <see cref="TableAction.RemoveColumnFromDimensionTable"/> to be performed on an rennetia.
    /// </summary>
    public class RemoveColumnFromDimensionTableExecutionItem : ColumnExecutionItem
    {
        /// <summary>
        /// Dimension table name.
        /// </summary>
        private string _dimensionTableName;

        /// <summary>
        /// Initializes a new instance of the <see cref="RemoveColumnFromDimensionTableExecutionItem"/> class.
        /// </summary>
        /// <param name="tableName">Named table, cannot be null or empty.</param>
        /// <param name="columnName">Column name, cannot be null or empty.</param>
        /// <param name="dimensionTableName">Named table, cannot be null or empty.</param>
        /// <exception cref="PrismNullArgumentException">
        /// If table parameter is null or empty.
        /// </exception>
        public RemoveColumnFromDimensionTableExecutionItem(string tableName, string columnName, string dimensionTableName)
            : base(tableName, columnName)
        {
            // All three names must be non-empty. Table and column are checked in the base
            // constructors first.
            PrismNullArgumentException.VerifyNotNullOrEmpty(dimensionTableName, "dimensionTableName");
            _dimensionTableName = dimensionTableName;
        }

        /// <summary>
        /// Gets named <see cref="RemoveColumnFromDimensionTableExecutionItem"/>.
        /// </summary>
        public string DimensionTableName
        {
            get
            {
                return _dimensionTableName;
            }
        }

        /// <summary>
        /// Gets the XML element representing the current <see cref="RemoveColumnFromDimensionTableExecutionItem"/>.
        /// </summary>
        /// <remarks>
        /// This method will set the node value, which may override the current XML element values.
        /// </remarks>
        /// <returns>
        /// <see cref="XElement"/>.
        /// </returns>
        public override XElement GetXml()
        {
            var element = base.GetXml();

            // Set node value
            element.SetAtt("DimensionTableName", _dimensionTableName);

            return element;
        }

        /// <summary>
        /// Load the current instance with the XML.
        /// </summary>
        /// <param name="root">An <see cref="XElement"/> object containing XML with values of an object of this type.</param>
        public override void LoadXml(XElement root)
        {
            base.LoadXml(root);

            // Load node value
            _dimensionTableName = root.GetAttString("DimensionTableName");
        }
        
        /// <summary>
        /// Creates a default <see cref="ExecutionItem"/> to represent the <see cref="TableAction.RemoveColumnFromDimensionTable"/> action to be performed on an rennetia.
        /// </summary>
        /// <param name="dtable">Dimension table.</param>
        /// <param name="column">Column to remove.</param>
        /// <returns><see cref="RemoveColumnFromDimensionTableExecutionItem"/>.</returns>
        public static RemoveColumnFromDimensionTableExecutionItem CreateDefault(DimensionTable dtable, Column column)
        {
            PrismNullArgumentException.VerifyNotNull(dtable, "dtable");
            PrismNullArgumentException.VerifyNotNull(column, "column");
            // The table name comes from the table that owns the column, not from the dimension
            // table. That table must be non-null, or this line throws.
            var item = new RemoveColumnFromDimensionTableExecutionItem(column.Table.Name, column.Name, dtable.Name);
            return item;
        }
    }
}
