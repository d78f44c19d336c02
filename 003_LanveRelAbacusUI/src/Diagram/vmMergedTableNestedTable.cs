/*
 * Wraps a table that is nested in a merged table as a bindable view model, passing the table to
 * the base class and exposing it through Table.
 */
using LanveRel.InformationSourceManager.Abacus.Model;
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.Abacus.UI.Diagram
{
    public class vmMergedTableNestedTable : BindableObject
    {
        /// <summary>
        /// Rejects a null table before storing it.
        /// </summary>
        public vmMergedTableNestedTable (Table table): base(table)
        {
            PrismNullArgumentException.VerifyNotNull (table, "table");
            Table = table;
        }

        #region Public properties

        /// <summary>
        /// gets the table model.
        /// </summary>
        public Table Table { get; private set; }
        #endregion
    }
}
