using LanveRel.InformationSourceManager.Abacus.Model;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;

namespace LanveRel.InformationSourceManager.Abacus.Execution
{
    /// <summary>
    /// Execution item that describes the <see cref="TableAction.DropDimensionTable"/> to be performed on an rennetia.
    /// </summary>
    public class DropDimensionTableExecutionItem : DimensionTableExecutionItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DropDimensionTableExecutionItem"/> class.
        /// </summary>
        /// <param name="dimensionTableName">Dimension table name.</param>
        /// <exception cref="PrismNullArgumentException">
        /// If dimension table parameter is null or empty.
        /// </exception>
        public DropDimensionTableExecutionItem(string dimensionTableName)
            : base(dimensionTableName)
        {
        }

        /// <summary>
        /// Creates a default <see cref="DropDimensionTableExecutionItem"/> to represent the <see cref="TableAction.DropDimensionTable"/> action to be performed on an rennetia.
        /// </summary>
        /// <param name="dtable">Dimension table.</param>
        /// <returns><see cref="DropDimensionTableExecutionItem"/>.</returns>
        /// <exception cref="PrismNullArgumentException">
        /// If dimension table parameter is null.
        /// </exception>
        public static DropDimensionTableExecutionItem CreateDefault(DimensionTable dtable)
        {
            // The dimension table's Name must be non-empty, or the constructor throws.
            PrismNullArgumentException.VerifyNotNull(dtable, "dtable");
            // Only the name is stored. Later changes to the table object do not affect the item.
            var item = new DropDimensionTableExecutionItem(dtable.Name);
            return item;
        }
    }
}
