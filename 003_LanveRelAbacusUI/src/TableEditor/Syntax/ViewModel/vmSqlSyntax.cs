using System;
using System.Collections.Generic;
using System.Linq;
using LanveRel.Abacus.UI.Browser.Data;
using LanveRel.Abacus.UI.TableEditor.Syntax.Model;
using LanveRel.InformationSourceManager.Abacus.Model.Transformations;
using NQuery;
using LanveRel.InformationSourceManager.Abacus.Model;
using Table = LanveRel.InformationSourceManager.Abacus.Model.Table;

namespace LanveRel.Abacus.UI.TableEditor.Syntax.ViewModel
{
    using AvailableTable = LanveRel.Abacus.UI.TableEditor.Syntax.Model.AvailableTable;
    using AvailableTables = LanveRel.Abacus.UI.TableEditor.Syntax.Model.AvailableTables;
    /// <summary>
    /// View model for editing a custom table's SQL query; the other tables with defined columns are
    /// offered as suggestions, and Lookup is the only function.
    /// </summary>
    public class vmSqlSyntax : vmSyntaxBase
    {
        /// <summary>
        /// Held here only and never written back; unlike Expression, setting it leaves the table's
        /// SqlQuery unchanged.
        /// </summary>
        private string _updatedExpression;

        /// <summary>
        /// Data Context constructor.
        /// </summary>
        /// <param name="table">Current Table.</param>
        /// <param name="abacusEnvironment"></param>
        public vmSqlSyntax(Table table, AbacusEnvironment abacusEnvironment)
            : base(table, abacusEnvironment)
        {
        }

        /// <summary>
        /// Full Constructor.
        /// </summary>
        /// <param name="table">Current table</param>
        /// <param name="availableCloud">The Cloud.</param>
        /// <param name="abacusEnvironment"></param>
        public vmSqlSyntax(Table table, AvailableCloud availableCloud, AbacusEnvironment abacusEnvironment)
            : base(table, availableCloud, abacusEnvironment)
        {
        }

        /// <summary>
        /// Full Constructor.
        /// Introduced since only cloud datacontext is not enough when we want to work
        /// in a custom context outside the Cloud.
        /// </summary>
        /// <param name="table">Current table</param>
        /// <param name="availableCloud">The Cloud.</param>
        /// <param name="dataContext">Data Context to use in the Table Editor</param>
        /// <param name="abacusEnvironment"></param>
        public vmSqlSyntax(Table table, AvailableCloud availableCloud, DataContext dataContext, AbacusEnvironment abacusEnvironment)
            : base(table, availableCloud, dataContext, abacusEnvironment)
        {
        }

        #region Property implementation
        /// <summary>
        /// Language configuration file name.
        /// </summary>
        public override string Language
        {
            get { return "LanveRel.Abacus.UI.TableEditor.Syntax.Model.Languages.SqlLanguage.xml"; }
        }

        public override string Expression
        {
            // Assumes the table's transformation is a TableSqlTransformation; with any other
            // transformation the cast yields null and both accessors throw NullReferenceException.
            get { return (Table.Transformation as TableSqlTransformation).SqlQuery; }
            set { (Table.Transformation as TableSqlTransformation).SqlQuery = value; }
        }

        public override string UpdatedExpression
        {
            get { return _updatedExpression; }
            set {_updatedExpression = value; }
        }

        public override string UpdatedExpressionQueryWrap
        {
            get { return UpdatedExpression; }
        }

        /// <summary>
        /// Available Functions in SQL code (should be a constant list).
        /// </summary>
        public override AvailableFunctions AvailableFunctions
        {
            get
            {
                // Built once on first read; the setter ignores assignments, so the list always
                // stays the single Lookup entry.
                if (_availableFunctions == null)
                {
                    var list = new List<string> { "Lookup" };
                    _availableFunctions = new AvailableFunctions(list, true);
                }
                return _availableFunctions;
            }
            set
            {
                // Do nothing
            }
        }

        /// <summary>
        /// Available tables for suggestion.
        /// </summary>
        public override AvailableTables AvailableTables
        {
            // The tables from the model have to convert to string for suggestions 
            get
            {
                // With no table there is nothing to exclude, so null is returned and the list is
                // built on a later read once Table is set.
                if (_availableTables == null && Table != null)
                {
                    // The table being edited is left out of the suggestions so the query cannot
                    // select from itself, and sorting by name gives the suggestion list a stable
                    // order.
                    var tables = Table.Cloud.TablesWithDefinedColumns
                        .Where(t => t != Table)
                        .OrderBy(t => t.Name);

                    _availableTables = new AvailableTables(tables.ToList());
                }
                return _availableTables;
            }
            set { _availableTables = value; }
        }

        /// <summary>
        /// Available tables for suggestion.
        /// </summary>
        public override AvailableTable AvailableTable
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Current Data context.
        /// We will use NQuery data context which includes 'tables' dictionary.
        /// </summary>
        public override DataContext DataContext
        {
            get
            {
                // Null when neither a context was given nor a cloud is known, so callers must
                // handle a missing context.
                if (_dataContext == null && Cloud == null) return null;

                if (_dataContext == null)
                {
                    // The cloud context itself is used, not a copy, so removing the binding below
                    // changes that shared context as well.
                    _dataContext = Cloud;

                    // Cannot select the original table in the SQL since its going to be overridden
                    var tableBinding = _dataContext.Tables[Table.Name];
                    // Runs once, on first build; a table whose name is not bound in the context
                    // leaves it unchanged.
                    if (tableBinding != null)
                        _dataContext.Tables.Remove(tableBinding);
                }

                return _dataContext;
            }
        }

        /// <summary>
        /// Available Fields in NQuery code.
        /// </summary>
        public override AvailableFields AvailableFields
        {
            // No field suggestions in this syntax; the getter always returns null.
            get { return null; }
            set { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Gets a list of avaialble functions for a specific group.
        /// </summary>
        public override IList<AvailableFunction> AvailableMiscelaniosFunctions
        {
            get
            {
                // Get the functions list depens on the group functions defined for this syntax
                if (_availableMiscelaniosFunctions == null)
                {
                    _availableMiscelaniosFunctions = AvailableFunctions
                        .GetSortedFunctions(AvailableFunctionGroups.Misc);

                    // Raised only on the first build, so listeners learn once that the misc
                    // function support may have changed.
                    RaisePropertyChanged("IsMiscFunctionsSupported");
                }

                // Returns the values of the sorted collection; with only Lookup available the Misc
                // group may be empty.
                return _availableMiscelaniosFunctions.Values;
            }
        }
        #endregion
    }
}
