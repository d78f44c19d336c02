/*
 * Abstract base for the syntax-editor view models. It holds the table, cloud and environment
 * passed down chained constructors, where each richer overload calls the simpler one and sets one
 * more field. It exposes an NQuery Query built from Expression and DataContext. It also offers
 * AvailableFunctions split into cached, key-sorted lists per group, the cloud's tables, support
 * flags and editor commands. Derived classes supply the language, expression, functions, fields,
 * table and data context. Most members are created on first read and cached. Later changes to
 * Expression, DataContext or AvailableFunctions show up only after the cached field is replaced.
 */
#region Using Directives
using System;

using System.Collections.Generic;
using System.Linq;

using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using LanveRel.InformationSourceManager.Abacus.Model;

using LanveRel.Abacus.UI.Browser.Data;


using LanveRel.Abacus.UI.TableEditor.Syntax.Model;
using NQuery;
#endregion

namespace LanveRel.Abacus.UI.TableEditor.Syntax.ViewModel
{
    using AvailableTable = LanveRel.Abacus.UI.TableEditor.Syntax.Model.AvailableTable;
    using AvailableTables = LanveRel.Abacus.UI.TableEditor.Syntax.Model.AvailableTables;
    public abstract class vmSyntaxBase : BindableObject
    {
        #region Constructor
        /// <summary>
        /// The environment goes to BindableObject's constructor and is also kept in the public
        /// AbacusEnvironment property.
        /// </summary>
        protected vmSyntaxBase(AbacusEnvironment abacusEnvironment) : base(abacusEnvironment) { AbacusEnvironment = abacusEnvironment; }
        protected vmSyntaxBase(Table table, AbacusEnvironment abacusEnvironment) : this(abacusEnvironment) { _table = table; }
        protected vmSyntaxBase(Table table, AvailableCloud availableCloud, AbacusEnvironment abacusEnvironment) : this(table, abacusEnvironment) { AvailableCloud = availableCloud; }
        /// <summary>
        /// A context given here is stored before any derived constructor body runs, so a derived
        /// DataContext getter can return it.
        /// </summary>
        protected vmSyntaxBase(Table table, AvailableCloud availableCloud, DataContext dataContext, AbacusEnvironment abacusEnvironment) : this(table, availableCloud, abacusEnvironment) { _dataContext = dataContext; }
        #endregion

        #region Public Properties
        #region Cloud Related
        public AvailableCloud AvailableCloud
        {
            get { return _availableCloud; }
            set { _availableCloud = value; }
        }
        /// <summary>
        /// Null when no AvailableCloud is set; AvailableTables dereferences it without a check.
        /// </summary>
        public Cloud Cloud { get { return (AvailableCloud == null) ? null : AvailableCloud.Cloud; } }

        public virtual Table Table { get { return _table; } }

        public abstract DataContext DataContext { get; }
        #endregion
        #region Query
        public virtual Query Query
        {
            get
            {
                // Built once on first read from Expression and DataContext, whose derived getter
                // may cast the cloud. Later edits to Expression do not rebuild it; only the setter
                // replaces it.
                if (_query == null)
                {
                    _query = new Query(Expression, DataContext);
                    _query.Text = Expression;
                }
                return _query;
            }
            set { _query = value; }
        }
        #endregion

        #region Available Conditional Functions
        public IList<AvailableFunction> AvailableMathematicFunctions
        {
            get
            {
                // When AvailableFunctions is null, this returns null and caches nothing, so a
                // later read tries again.
                if (_availableMathematicFunctions == null)
                {
                    if (AvailableFunctions == null) return null;
                    _availableMathematicFunctions = AvailableFunctions.GetSortedFunctions(AvailableFunctionGroups.Mathematic);
                }
                // SortedList.Values returns the functions in key order.
                return _availableMathematicFunctions.Values;
            }
        }
        public IList<AvailableFunction> AvailableTextualFunctions
        {
            get
            {
                // Same caching pattern for the Textual group.
                if (_availableTextualFunctions == null)
                {
                    if (AvailableFunctions == null) return null;
                    _availableTextualFunctions = AvailableFunctions.GetSortedFunctions(AvailableFunctionGroups.Textual);
                }
                return _availableTextualFunctions.Values;
            }
        }
        public IList<AvailableFunction> AvailableDateTimeFunctions
        {
            get
            {
                // Same caching pattern for the DateTime group.
                if (_availableDateTimeFunctions == null)
                {
                    if (AvailableFunctions == null) return null;
                    _availableDateTimeFunctions = AvailableFunctions.GetSortedFunctions(AvailableFunctionGroups.DateTime);
                }
                return _availableDateTimeFunctions.Values;
            }
        }
        public IList<AvailableFunction> AvailableConditionalFunctions
        {
            get
            {
                // Same caching pattern for the Conditional group.
                if (_availableConditionalFunctions == null)
                {
                    if (AvailableFunctions == null) return null;
                    _availableConditionalFunctions = AvailableFunctions.GetSortedFunctions(AvailableFunctionGroups.Conditional);
                }
                return _availableConditionalFunctions.Values;
            }
        }
        public IList<AvailableFunction> AvailableWebFunctions
        {
            get
            {
                // Same caching pattern for the Web group.
                if (_availableWebFunctions == null)
                {
                    if (AvailableFunctions == null) return null;
                    _availableWebFunctions = AvailableFunctions.GetSortedFunctions(AvailableFunctionGroups.Web);
                }
                return _availableWebFunctions.Values;
            }
        }
        /// <summary>
        /// Virtual, and IsMiscFunctionsSupported reads through it, so an override also changes that
        /// flag.
        /// </summary>
        public virtual IList<AvailableFunction> AvailableMiscelaniosFunctions
        {
            get
            {
                if (_availableMiscelaniosFunctions == null)
                {
                    if (AvailableFunctions == null) return null;
                    _availableMiscelaniosFunctions = AvailableFunctions.GetSortedFunctions(AvailableFunctionGroups.Misc);
                }
                return _availableMiscelaniosFunctions.Values;
            }
        }
        #endregion

        #region Available Tables
        public virtual AvailableTables AvailableTables
        {
            get
            {
                // Built only when Table is set; it then reads Cloud.TablesWithDefinedColumns,
                // which throws NullReferenceException if no cloud was given. A null table returns
                // null and caches nothing.
                if (_availableTables == null)
                    if (Table != null)
                    {
                        // Tables are ordered by name before they are wrapped.
                        var ordered = Cloud.TablesWithDefinedColumns.OrderBy(t => t.Name);
                        _availableTables = new AvailableTables(ordered.ToList());
                    }
                return _availableTables;
            }
            set { _availableTables = value; }
        }
        #endregion
        #endregion

        #region Protected Members
        /// <summary>
        /// Protected so derived classes can read and reset these caches directly, as vmColumnSyntax
        /// does for _table, _dataContext and _availableFunctions.
        /// </summary>
        protected Table _table;
        protected AvailableFunctions _availableFunctions;
        protected AvailableTables _availableTables;
        protected DataContext _dataContext;
        protected Query _query;
        #region Abacus Functions
        /// <summary>
        /// Per-group caches stay null until their property is first read with AvailableFunctions
        /// present.
        /// </summary>
        SortedList<string, AvailableFunction> _availableMathematicFunctions;
        SortedList<string, AvailableFunction> _availableTextualFunctions;
        SortedList<string, AvailableFunction> _availableDateTimeFunctions;
        SortedList<string, AvailableFunction> _availableConditionalFunctions;
        SortedList<string, AvailableFunction> _availableWebFunctions;

        /// <summary>
        /// Protected, unlike the other group caches, so an override of
        /// AvailableMiscelaniosFunctions can fill or clear it.
        /// </summary>
        protected SortedList<string, AvailableFunction> _availableMiscelaniosFunctions;

        AvailableCloud _availableCloud;

        #endregion


        #region Abacus properties 

        public AbacusEnvironment AbacusEnvironment { get; set; }
        #endregion

        #endregion


        #region Available Fields
        /// <summary>
        /// True only with at least one field; vmColumnSyntax raises a change for this whenever
        /// AvailableFields is replaced.
        /// </summary>
        public virtual bool IsAvailableFieldsSupported
        {
            get { return (AvailableFields != null) && AvailableFields.Count > 0; }
        }
        #endregion

        #region Available Miscelanios properties
        public virtual bool IsMiscFunctionsSupported
        {
            // Reading this builds the misc list if it is not built yet.
            get { return (AvailableMiscelaniosFunctions != null) && AvailableMiscelaniosFunctions.Count > 0; }
        }
        #endregion
        #region Available Tables
        public virtual bool IsAvailableTablesSupported
        {
            // Reading this builds AvailableTables, so it fails the same way when a table is set
            // but no cloud is.
            get { return AvailableTables != null && AvailableTables.Count > 0; }
        }
        #endregion

        #region Language
        /// <summary>
        /// Names the language definition the editor loads; vmColumnSyntax returns a fixed
        /// resource-style name.
        /// </summary>
        public abstract string Language
        {
            get;
        }
        #endregion

        #region  Expression
        /// <summary>
        /// Read by Query when it is first built; vmColumnSyntax maps a stored NULL to an empty
        /// string here.
        /// </summary>
        public abstract string Expression
        {
            get;
            set;
        }

        #region Updated Expnression
        /// <summary>
        /// The editor's working text, kept apart from Expression.
        /// </summary>
        public abstract string UpdatedExpression
        {
            get;
            set;

        }

        /// <summary>
        /// UpdatedExpression wrapped as a complete SELECT statement.
        /// </summary>
        public abstract string UpdatedExpressionQueryWrap
        {
            get;

        }
        #endregion

        #endregion

        #region Available Functions
        /// <summary>
        /// Source for every per-group function list; a null value makes those lists null.
        /// </summary>
        public abstract AvailableFunctions AvailableFunctions
        {
            get;
            set;

        }
        #endregion

        #region Available Fields
        /// <summary>
        /// IsAvailableFieldsSupported depends on this value and its count.
        /// </summary>
        public abstract AvailableFields AvailableFields
        {
            get;
            set;

        }
        #endregion

        #region Available Tables
        /// <summary>
        /// vmColumnSyntax throws on both accessors, so this must not be read there.
        /// </summary>
        public abstract AvailableTable AvailableTable
        {
            get;
            set;

        }
        #endregion

        #region Commands

        #region Select Command
        GenericCommand _selectCommand;
        /// <summary>
        /// Created on first read and reused afterwards, so every binding shares one command
        /// instance; the other commands below follow the same pattern.
        /// </summary>
        public GenericCommand SelectCommand
        {
            get
            {
                if (_selectCommand == null)
                    _selectCommand = new GenericCommand(SelectCommand_Execute);
                return _selectCommand;
            }
        }

        object SelectCommand_Execute(object parameter)
        {
            return null;
        }
        #endregion

        #region Undo Command
        GenericCommand _undoCommand;
        /// <summary>
        /// Lazily created and reused like SelectCommand.
        /// </summary>
        public GenericCommand UndoCommand
        {
            get
            {
                if (_undoCommand == null)
                    _undoCommand = new GenericCommand(UndoCommand_Execute);
                return _undoCommand;
            }
        }

        object UndoCommand_Execute(object parameter)
        {
            return null;
        }
        #endregion

        #region Redo Command
        GenericCommand _redoCommand;
        /// <summary>
        /// Lazily created and reused like SelectCommand.
        /// </summary>
        public GenericCommand RedoCommand
        {
            get
            {
                if (_redoCommand == null)
                    _redoCommand = new GenericCommand(RedoCommand_Execute);
                return _redoCommand;
            }
        }

        object RedoCommand_Execute(object parameter)
        {
            return null;
        }
        #endregion

        #region Insert Command
        GenericCommand _insertCommand;
        /// <summary>
        /// Lazily created and reused like SelectCommand.
        /// </summary>
        public GenericCommand InsertCommand
        {
            get
            {
                if (_insertCommand == null)
                    _insertCommand = new GenericCommand(InsertCommand_Execute);
                return _insertCommand;
            }
        }

        object InsertCommand_Execute(object parameter)
        {
            return null;
        }
        #endregion


        #region Insert Select Command
        GenericCommand _insertSelectTableCommand;
        /// <summary>
        /// Lazily created and reused like SelectCommand.
        /// </summary>
        public GenericCommand InsertSelectTableCommand
        {
            get
            {
                if (_insertSelectTableCommand == null)
                    _insertSelectTableCommand = new GenericCommand(InsertSelectTableCommand_Execute);
                return _insertSelectTableCommand;
            }
        }

        object InsertSelectTableCommand_Execute(object parameter)
        {
            return null;
        }
        #endregion

        #region AutoComplete Command
        GenericCommand _autoCompleteCommand;
        /// <summary>
        /// Lazily created and reused like SelectCommand.
        /// </summary>
        public GenericCommand AutoCompleteCommand
        {
            get
            {
                if (_autoCompleteCommand == null)
                    _autoCompleteCommand = new GenericCommand(AutoCompleteCommand_Execute);
                return _autoCompleteCommand;
            }
        }

        object AutoCompleteCommand_Execute(object parameter)
        {
            return null;
        }
        #endregion

        #endregion
    }
}
