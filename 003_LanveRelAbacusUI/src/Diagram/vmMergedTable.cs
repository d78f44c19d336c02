/*
 * Wraps a Table for data binding and exposes the table's transformation.
 */
using Prism.Runtime.Base.ObjectModel;
using LanveRel.InformationSourceManager.Abacus.Model;
using Prism.Runtime.Base.Exceptions;
using LanveRel.InformationSourceManager.Abacus.Model.Transformations;

namespace LanveRel.Abacus.UI.Diagram
{
    public class vmMergedTable : Prism.Runtime.Base.ObjectModel.BindableObject
    {
        /// <summary>
        /// The base constructor receives the table before the null check runs. Table is assigned
        /// only here.
        /// </summary>
        public vmMergedTable(Table table)
            : base(table)
        {
            PrismNullArgumentException.VerifyNotNull(table, "table");
            Table = table;
        }

        /// <summary>
        /// Read through Table on each access rather than stored.
        /// </summary>
        public TableTransformation Transformation { get { return Table.Transformation; } }

        public Table     Table     { get; private set; }
    }
}
