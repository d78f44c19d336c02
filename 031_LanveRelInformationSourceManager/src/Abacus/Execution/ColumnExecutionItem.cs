using System.Xml.Linq;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.InformationSourceManager.Abacus.Execution
{
    /// <summary>
    /// Base class for execution items that have column name and table name inherited from <see cref="TableExecutionItem"/>.
    /// </summary>
    public abstract class ColumnExecutionItem : TableExecutionItem
    {
        /// <summary>
        /// Named column.
        /// </summary>
        private string _columnName;

        /// <summary>
        /// Initializes a new instance of the <see cref="ColumnExecutionItem"/> class.
        /// </summary>
        /// <param name="tableName">Named table, cannot be null or empty.</param>
        /// <param name="columnName">Named column, cannot be null or empty.</param>
        /// <exception cref="PrismNullArgumentException">If table parameter is null or empty.</exception>
        public ColumnExecutionItem(string tableName, string columnName)
            : base(tableName)
        {
            // The table name is validated first by the base constructor, so a bad table name is
            // reported before a bad column name.
            PrismNullArgumentException.VerifyNotNullOrEmpty(columnName, "columnName");
            _columnName = columnName;
        }

        /// <summary>
        /// Gets current column.
        /// </summary>
        public string ColumnName
        {
            get
            {
                return _columnName;
            }
        }

        /// <summary>
        /// Gets the XML element representing the current <see cref="ColumnExecutionItem"/>.
        /// </summary>
        /// <returns>
        /// <see cref="XElement"/>.
        /// </returns>
        public override XElement GetXml()
        {
            var element = base.GetXml();

            // Set node value
            element.SetAtt("ColumnName", _columnName);

            return element;
        }

        /// <summary>
        /// Loades the current instance with XML.
        /// </summary>
        /// <param name="root">An <see cref="XElement"/> object containing XML with values of an object of this type.</param>
        public override void LoadXml(XElement root)
        {
            base.LoadXml(root);

            // Load node value
            _columnName = root.GetAttString("ColumnName");
        }
    }
}
