using System.Xml.Linq;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.InformationSourceManager.Abacus.Execution
{
    /// <summary>
    /// Base class for all Execution Items which require a table name.
    /// </summary>
    public abstract class TableExecutionItem : ExecutionItem
    {
        /// <summary>
        /// Named table.
        /// </summary>
        private string _tableName;

        /// <summary>
        /// Initializes a new instance of the <see cref="TableExecutionItem"/> class.
        /// </summary>
        /// <param name="tableName">Named table cannot be null or empty.</param>
        /// <exception cref="PrismNullArgumentException">
        /// If table parameter is null or empty.
        /// </exception>
        public TableExecutionItem(string tableName)
        {
            // The name is checked only here. LoadXml can later set it to whatever the TableName
            // attribute holds.
            PrismNullArgumentException.VerifyNotNullOrEmpty(tableName, "tableName");
            _tableName = tableName;
        }

        /// <summary>
        /// Gets named table.
        /// </summary>
        public string TableName
        {
            get
            {
                return _tableName;
            }
        }

        /// <summary>
        /// Gets the XML element representing the current <see cref="TableExecutionItem"/>.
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

            // Set new node value
            element.SetAtt("TableName", _tableName);

            return element;
        }

        /// <summary>
        /// Loads the current instance with the XML.
        /// </summary>
        /// <param name="root">An <see cref="XElement"/> object containing XML with values of an object of this type.</param>
        public override void LoadXml(XElement root)
        {
            base.LoadXml(root);

            // Load node value
            _tableName = root.GetAttString("TableName");
        }
    }
}
