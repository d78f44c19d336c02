/*
 * Describes table columns for the paged editor. TableColumn is a bare name, alias and SQL type.
 * WrappedColumn gives one view over three possible sources, chosen by its constructor: an Abacus
 * model column, a TableColumn for the row indexes column, or a DataColumn. Each of its properties
 * checks the DataColumn first, then the model column, then the TableColumn. WrappedColumns is the
 * name-keyed dictionary of wrappers that PagedTables attaches to its DataColumns.
 */
using Localized = LanveRel.Abacus.UI.Resources.Localized;
using System;
using System.Collections.Generic;
using System.Data;
using LanveRel.InformationSourceManager.Abacus.Model;
using Prism.Runtime.Base.ObjectModel;
using LanveRel.Abacus.UI.Resources;

namespace LanveRel.Abacus.UI.TableEditor.PagedTables.Model
{
    /// <summary>
    /// A model column which is closer to a physical / logical representation of a database column
    /// No UI properties bounding, no metadata etc.
    /// </summary>
    public class TableColumn
    {
        public string Name { get; set; }

        public string Alias { get; set; }

        public SqlDbType DataType { get; set; }
    }

    /// <summary>
    /// Represents a wrap over DataColumn and gived us the possility to access the
    /// </summary>
    public class WrappedColumn
    {
        /// <summary>
        /// Each constructor sets one of these fields and leaves the other two null; the Is
        /// properties below tell which source is wrapped.
        /// </summary>
        private Column _abacusColumn;
        private TableColumn _catalogColumn;
        private DataColumn _dataColumn;

        public WrappedColumn(Column abacusColumn)
        {
            _abacusColumn = abacusColumn;
        }

        public WrappedColumn(TableColumn catalogColumn)
        {
            _catalogColumn = catalogColumn;
        }

        public WrappedColumn(DataColumn dataColumn)
        {
            _dataColumn = dataColumn;
        }

        /// <summary>
        /// Only a wrapped model column can be custom.
        /// </summary>
        public bool IsCustomColumn
        {
            get { return _abacusColumn != null && _abacusColumn.IsCustom; }
        }

        public bool IsIndexesColumnWrapper
        {
            get { return _catalogColumn != null; }
        }

        public bool IsAbacusModelColumnWrapper
        {
            get { return _abacusColumn != null; }
        }

        public bool IsDataColumn
        {
            get { return _dataColumn != null; }
        }

        /// <summary>
        /// For the indexes wrapper this gives a localized alias rather than the TableColumn's Name,
        /// while OriginalName and PhysicalName do return that Name.
        /// </summary>
        public string Name
        {
            get
            {
                if (_dataColumn != null)
                {
                    return _dataColumn.ColumnName;
                }
                if (_abacusColumn != null)
                {
                    return _abacusColumn.Name;
                }
                return Localized.Browser.TableDataEditor_UniqueIndexesColumnAlias;
            }
        }

        public string OriginalName
        {
            get
            {
                if (_dataColumn != null)
                {
                    return _dataColumn.ColumnName;
                }
                if (_abacusColumn != null)
                {
                    return _abacusColumn.OriginalName;
                }
                return _catalogColumn.Name;
            }
        }

        public string PhysicalName
        {
            get
            {
                if (_dataColumn != null)
                {
                    return _dataColumn.ColumnName;
                }
                if (_abacusColumn != null)
                {
                    return _abacusColumn.PhysicalName;
                }
                return _catalogColumn.Name;
            }
        }

        public Column AbacusColumn { get { return _abacusColumn; } }

        /// <summary>
        /// A wrapped DataColumn always reports Text, whatever its DataType, so Type maps it to
        /// string.
        /// </summary>
        public SqlDbType PhysicalDataType
        {
            get
            {
                if (_dataColumn != null)
                {
                    return SqlDbType.Text;
                }
                if (_abacusColumn != null)
                {
                    return _abacusColumn.DataType;
                }
                return _catalogColumn.DataType;
            }
        }

        /// <summary>
        /// Resolves like PhysicalDataType, except that a model column gives its OriginDataType.
        /// </summary>
        public SqlDbType OriginalDataType
        {
            get
            {
                if (_dataColumn != null)
                {
                    return SqlDbType.Text;
                }
                if (_abacusColumn != null)
                {
                    return _abacusColumn.OriginDataType;
                }
                return _catalogColumn.DataType;
            }
        }

        // given the physical type presents it in CLR form
        public System.Type Type
        {
            // Example: a model column of SqlDbType.BigInt yields long; a wrapped DataColumn yields
            // string.
            get
            {
                return GetType(PhysicalDataType);
            }
        }

        // given a SQL type returns the CLR type the UI can later transform to actual UI Data Type
        public static System.Type GetType(SqlDbType sqlDbType)
        {
            // Money and Decimal both map to decimal, Bit maps to int rather than bool, and
            // Timestamp maps to DateTime. Any type not listed, such as NVarChar or
            // UniqueIdentifier, falls back to string.
            switch (sqlDbType)
            {
                case SqlDbType.BigInt:
                    return typeof(long);
                case SqlDbType.Binary:
                case SqlDbType.VarBinary:
                    return typeof(byte[]);
                case SqlDbType.Money:
                case SqlDbType.SmallMoney:
                    return typeof(decimal);
                case SqlDbType.Bit:
                case SqlDbType.Int:
                case SqlDbType.SmallInt:
                case SqlDbType.TinyInt:
                    return typeof(int);
                case SqlDbType.Decimal:
                    return typeof(decimal);
                case SqlDbType.Float:
                    return typeof(double);
                case SqlDbType.Real:
                    return typeof(float);
                case SqlDbType.Char:
                    return typeof(char);
                case SqlDbType.DateTime:
                case SqlDbType.SmallDateTime:
                case SqlDbType.Timestamp:
                case SqlDbType.Date:
                case SqlDbType.Time:

                case SqlDbType.DateTime2: // should be mapped as a DateTimePicker, too
                case SqlDbType.DateTimeOffset: // would be an harder mapping to implement
                    return typeof(System.DateTime);
            }

            return typeof(string);
        }
    }

    public class WrappedColumns : Dictionary<string, WrappedColumn>
    {
        /// <summary>
        /// Dictionary.Add throws ArgumentException on a duplicate name, so each name can be added
        /// once; returns the instance just stored.
        /// </summary>
        public WrappedColumn AddColumn(string name, WrappedColumn wrappedColumn)
        {
            Add(name, wrappedColumn);
            return this[name];
        }
    }
}
