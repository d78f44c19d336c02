using System.Xml.Linq;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.InformationSourceManager.Abacus.Execution
{
    /// <summary>
    /// Base class for all execution items that have dimension table name.
    /// </summary>
    public abstract class DimensionTableExecutionItem : ExecutionItem
    {
        /// <summary>
        /// Named DimensionTable
        /// </summary>
        private string _dimensionTableName;

        /// <summary>
        /// Initializes a new instance of the <see cref="DimensionTableExecutionItem"/> class.
        /// </summary>
        /// <param name="dimensionTableName">Named table, cannot be null or empty.</param>
        /// <exception cref="PrismNullArgumentException">If table parameter is null or empty.</exception>
        public DimensionTableExecutionItem(string dimensionTableName)
        {
            // The name is validated on construction only. XML loading can replace it without any
            // check.
            PrismNullArgumentException.VerifyNotNullOrEmpty(dimensionTableName, "dimensionTableName");
            _dimensionTableName = dimensionTableName;
        }

        /// <summary>
        /// Gets named <see cref="DimensionTableExecutionItem"/>.
        /// </summary>
        public string DimensionTableName
        {
            get
            {
                return _dimensionTableName;
            }
        }

        /// <summary>
        /// Gets the XML element representing the current <see cref="DimensionTableExecutionItem"/>.
        /// </summary>
        /// <returns>
        /// <see cref="XElement"/>.
        /// </returns>
        public override XElement GetXml()
        {
            // The base element already contains child items. This attribute is added afterwards,
            // alongside them.
            var element = base.GetXml();

            // Set node value
            element.SetAtt("DimensionTableName", _dimensionTableName);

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
            _dimensionTableName = root.GetAttString("DimensionTableName");
        }
    }
}
