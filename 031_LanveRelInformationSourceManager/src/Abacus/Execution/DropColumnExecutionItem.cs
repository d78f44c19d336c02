using LanveRel.InformationSourceManager.Abacus.Model;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;

namespace LanveRel.InformationSourceManager.Abacus.Execution
{
    /// <summary>
    /// Execution item that describes the <see cref="TableAction.DropColumn"/> to be performed on an rennetia.
    /// </summary>
    public class DropColumnExecutionItem : ColumnExecutionItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DropColumnExecutionItem"/> class
        /// </summary>
        /// <param name="tableName">Table name.</param>
        /// <param name="columnName">Column name.</param>
        /// <exception cref="PrismNullArgumentException">
        /// If table parameter is null or empty.
        /// <see cref="TableExecutionItem.TableName"/>
        /// If column name is null/empty.
        /// <see cref="ColumnExecutionItem.ColumnName"/>
        /// </exception>
        public DropColumnExecutionItem(string tableName, string columnName)
            : base(tableName, columnName)
        {
        }

        /// <summary>
        /// Creates a default <see cref="DropColumnExecutionItem"/> to represent the <see cref="TableAction.DropColumn"/> action to be performed on an rennetia.
        /// </summary>
        /// <param name="column">Coulmn dropped.</param>
        /// <returns><see cref="DropColumnExecutionItem"/>.</returns>
        /// <exception cref="PrismNullArgumentException">
        /// If column parameter is null.
        /// </exception>
        public static DropColumnExecutionItem CreateDefault(Column column)
        {
            // The column's Table and Cloud must be non-null for the lookups below.
            PrismNullArgumentException.VerifyNotNull(column, "column");

            var item = new DropColumnExecutionItem(column.Table.Name, column.Name);

            DimensionTable table = null, merged = null;

            var mc = column.Cloud.MergedColumns[column];
            if (mc != null)
            {
                var dtable = column.Cloud.DimensionTables[mc];
                // With exactly two columns, the other column decides the outcome. If it is not
                // descriptive, the whole dimension table is dropped. If it is descriptive, only
                // this column is removed from it.
                if (mc.Columns.Count == 2)
                {
                    var descriptive = mc.Columns[0] == column ? mc.Columns[1] : mc.Columns[0];
                    if (!descriptive.IsDescriptive)
                    {
                        table = dtable;
                    }
                    else
                    {
                        merged = dtable;
                    }
                }
                else
                {
                    // With any other column count, only this column is removed from the merged
                    // dimension table.
                    merged = dtable;
                }
            }
            else
            {
                // The column is not merged, so its own dimension table is looked up by the column.
                table = column.Cloud.DimensionTables[column];
            }

            // At most one child step is added: a drop takes precedence over a removal.
            if (table != null)
            {
                ((BindableCollection<ExecutionItem>)item.Items).Add(DropDimensionTableExecutionItem.CreateDefault(table));
            }
            else if (merged != null)
            {
                ((BindableCollection<ExecutionItem>)item.Items).Add(RemoveColumnFromDimensionTableExecutionItem.CreateDefault(merged, column));
            }

            return item;
        }
    }
}
