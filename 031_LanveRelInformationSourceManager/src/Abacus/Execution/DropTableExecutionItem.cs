using LanveRel.InformationSourceManager.Abacus.Model;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.InformationSourceManager.Abacus.Execution
{
    /// <summary>
    /// Execution item that describes the <see cref="TableAction.DropTable"/> to be performed on an rennetia.
    /// </summary>
    public class DropTableExecutionItem : TableExecutionItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DropTableExecutionItem"/> class.
        /// </summary>
        /// <param name="tableName">Table name.</param>
        /// <exception cref="PrismNullArgumentException">
        /// If table parameter is null or empty.
        /// </exception>
        public DropTableExecutionItem(string tableName)
            : base(tableName)
        {
        }

        /// <summary>
        /// Creates a default <see cref="DropTableExecutionItem"/> to represent the <see cref="TableAction.DropTable"/> action to be performed on an rennetia.
        /// </summary>
        /// <param name="table">table dropped.</param>
        /// <returns><see cref="DropTableExecutionItem"/>.</returns>
        /// <exception cref="PrismNullArgumentException">
        /// If table parameter is null.
        /// </exception>
        public static DropTableExecutionItem CreateDefault(Table table)
        {
            PrismNullArgumentException.VerifyNotNull(table, "table");
            // Only the table name is captured, and no child steps are added.
            var item = new DropTableExecutionItem(table.Name);
            
            return item;
        }
    }
}
