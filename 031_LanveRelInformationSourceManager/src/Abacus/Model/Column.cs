/*
 * Models one column of a table in the cloud model. It keeps a display name, a physical name
 * derived from that name, a normalized SQL data type with its size, precision and scale, and the
 * original values taken from the source schema. Each public constructor builds the column from a
 * name, a source IDataColumn or an ADO.NET DataColumn and then reports it to the Cloud through
 * HandleColumnAdded; the internal XML constructor only loads. Most setters refuse a change their
 * CanModify guard rejects unless a BeginUpdate/EndUpdate window is open, and on a real change they
 * stamp LastUpdatedTime and tell the Cloud and property-change listeners. GetXml/Load persist the
 * whole column, while GetLinkedXml/FromLinkedXml store and resolve a reference by table and column
 * name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Linq;
using LanveRel.InformationSourceManager.Abacus.Model.Exceptions;
using LanveRel.InformationSourceManager.Abacus.Model.Instructions;
using LanveRel.InformationSourceManager.Abacus.Model.Transformations;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Tools;

namespace LanveRel.InformationSourceManager.Abacus.Model
{
    /// <summary>
    /// Extends AttachmentHolder; Load fills its Attachment from the first child of a
    /// Column.Attachment element.
    /// </summary>
    public class Column : AttachmentHolder, IMetadata
    {

        /// <summary>
        /// Plain flag with no change notification. It is carried in both the full XML and the
        /// linked XML, and Update copies it even for server-side-only updates.
        /// </summary>
        public bool IsVirtuallyMerged
        {
            get
            {
                return _isVirtuallyMerged;
            }
            set
            {
               _isVirtuallyMerged = value;
            }
        }

        /// <summary>
        /// Stored only; nothing in this class reads it.
        /// </summary>
        public bool IsInEdit
        {
            get
            {
                return _isInEdit;
            }
            set
            {
                _isInEdit = value;
            }
        }

        /// <summary>
        /// Sizes the DataType setter gives DataSize when a column becomes text. For example,
        /// changing Int to Text sets DataSize to 32, and changing Decimal to Text sets it to 128.
        /// </summary>
        public const int TimestampStringLength = 36;
        public const int IntegerStringLength = 32;
        public const int FloatStringLength = 128;
        public const int DecimalStringLength = 128;
        /// <summary>
        /// SetDefaultInitAttrbutes uses these when a text column's size, or a decimal column's
        /// precision or scale, is below 1.
        /// </summary>
        public const int DefaultTextDataSize = 65536;
        public const int DefaultNumericPrecision = 16;
        public const int DefaultNumericScale = 16;

        /// <summary>
        /// Attribute names in the reference element that GetLinkedXml writes and FromLinkedXml
        /// reads.
        /// </summary>
        public const string LinkedColumnNameAtt = "ColumnName";
        public const string LinkedColumnPhysicalNameAtt = "ColumnPhysicalName";
        public const string LinkedColumnTableNameAtt = "TableName";
        public const string LinkedColumnTablePhysicalNameAtt = "TablePhysicalName";

        private Table _table;
        private string _name;
        /// <summary>
        /// The name exactly as the source gave it, untrimmed; _name holds the trimmed and possibly
        /// adjusted display name.
        /// </summary>
        private string _originalName;
        /// <summary>
        /// Cached "TableName.ColumnName"; only the Name setter resets it.
        /// </summary>
        private string _fullName;
        /// <summary>
        /// Built lazily from Name, and reset to null when Name or DataType changes so the next read
        /// rebuilds it.
        /// </summary>
        private string _physicalName;
        private ColumnType _type;
        protected bool _isVisible = true;
        protected int _dataSize;
        protected int _numericScale;
        protected int _numericPrecision;
        /// <summary>
        /// Source-schema values. Update(IDataColumn) compares them with the current values to tell
        /// whether a user has edited size, scale or precision.
        /// </summary>
        protected int _originalDataSize;
        protected int _originalNumericScale;
        protected int _originalNumericPrecision;
        /// <summary>
        /// _originDataType holds the type as it came from the source, while _dataType holds the
        /// normalized type group the model works with.
        /// </summary>
        protected SqlDbType _originDataType = SqlDbType.Text;
        protected SqlDbType _dataType = SqlDbType.Text;
        /// <summary>
        /// Tri-state: null means duplication has not been determined.
        /// </summary>
        private bool? _hasDuplications;
        private bool _isAttribute;
        private bool _isDescriptive;
        private bool _isValid;
        private bool _isInEdit;
        private DateTime _creationTime;
        private DateTime _lastupdatedTime;
        private LanveRel.InformationSourceManager.Abacus.Model.Instructions.Instructions _instructions;
        private ColumnTransformations _transformations;
        private bool _isVirtuallyMerged;     

        /// <summary>
        /// Used by subclasses. It binds the table only, leaves all other state at defaults and does
        /// not notify the Cloud.
        /// </summary>
        protected Column(Table table)
        {
            PrismNullArgumentException.VerifyNotNull(table, "table");

            _table = table;
        }

        public Column(Table table, ColumnType type, string name)
            : this(table, type, name, SqlDbType.Text)
        {
        }

        /// <summary>
        /// The name must be non-empty. Defaults are applied before HandleColumnAdded runs, so the
        /// Cloud receives the column with its size, precision and scale already filled in. Unlike
        /// the source-based constructors, this one does not pass the name through
        /// MetadataNames.GetValidColumnName.
        /// </summary>
        public Column(Table table, ColumnType type, string name, SqlDbType dataType)
            : this(table)
        {
            PrismNullArgumentException.VerifyNotNullOrEmpty(name, "name");

            _type = type;
            _originalName = name;
            // Trim(' ') strips only space characters. For example, "  Price " becomes Name
            // "Price", while OriginalName keeps the spaces.
            _name = _originalName.Trim(' ');
            _originDataType = dataType;
            _dataType = TableSchemaDifferencesHandler.GetNormalizedTypeGroup(dataType);
            SetDefaultInitAttrbutes();

            table.Cloud.HandleColumnAdded(this);
        }

        /// <summary>
        /// Builds a Base column from a source schema column. The name is made valid within the
        /// table, and size, scale and precision go into both the current and the original fields.
        /// </summary>
        public Column(Table table, IDataColumn c)
        {
            PrismNullArgumentException.VerifyNotNull(table, "table");
            PrismNullArgumentException.VerifyNotNull(c, "c");

            _table = table;
            _type = ColumnType.Base;
            _originalName = ColumnTools.GetName(c);
            _name = MetadataNames.GetValidColumnName(table, _originalName.Trim(' '));
            _originDataType = c.DataType;
            _dataType = TableSchemaDifferencesHandler.GetNormalizedTypeGroup(c.DataType);
            // Equal current and original values mark a value as unedited for Update(IDataColumn).
            // If SetDefaultInitAttrbutes below then replaces a zero size with 65536, the two
            // differ, and later source refreshes keep the current size.
            _originalDataSize = _dataSize = c.DataSize;
            _originalNumericScale = _numericScale = c.NumericScale;
            _originalNumericPrecision = _numericPrecision = c.NumericPrecision;
            _isAttribute = c.IsAttribute;
            SetDefaultInitAttrbutes();
            UpdateColumnValidity();

            table.Cloud.HandleColumnAdded(this);
        }

        /// <summary>
        /// Builds a Base column from an ADO.NET column. The CLR type maps to one normalized type
        /// group used as both origin and current type. Size, scale and precision start at 0, so
        /// text and decimal columns then receive the defaults.
        /// </summary>
        public Column(Table table, System.Data.DataColumn c)
        {
            PrismNullArgumentException.VerifyNotNull(table, "table");
            PrismNullArgumentException.VerifyNotNull(c, "c");

            _table = table;
            _type = ColumnType.Base;
            _originalName = c.ColumnName;
            _name = MetadataNames.GetValidColumnName(table, _originalName.Trim(' '));
            _dataType = _originDataType = TableSchemaDifferencesHandler.GetNormalizedTypeGroup(c.DataType);
            _dataSize = 0;
            _numericScale = 0;
            _numericPrecision = 0;
            _isAttribute = false;
            SetDefaultInitAttrbutes();
            UpdateColumnValidity();

            table.Cloud.HandleColumnAdded(this);
        }

        /// <summary>
        /// All state comes from Load. Validity is recomputed afterwards so a custom column reflects
        /// the transformations it just loaded. The Cloud is not notified.
        /// </summary>
        internal Column(Table table, XElement root)
        {
            PrismNullArgumentException.VerifyNotNull(table, "table");

            _table = table;
            Load(root);
            UpdateColumnValidity();
        }

        /// <summary>
        /// Returns null for null. Otherwise it creates a column with Name and ClrType, storing the
        /// physical name under "PCN" and this Column object under "CM" in its extended properties.
        /// </summary>
        public static explicit operator System.Data.DataColumn(Column c)
        {
            if (c == null)
            {
                return null;
            }

            return new System.Data.DataColumn(c.Name, c.ClrType)
            {
                ExtendedProperties = {{"PCN", c.PhysicalName}, {"CM", c}}
            };
        }

        /// <summary>
        /// Returns null for null. Otherwise it uses the table-qualified physical name for both name
        /// arguments, plus the data type, size and scale.
        /// </summary>
        public static explicit operator Prism.Libraries.QuestionComposition.Databases.DataColumn(Column c)
        {
            if (c == null)
            {
                return null;
            }

            string fpn = c.FullPhyiscalName;

            return new Prism.Libraries.QuestionComposition.Databases.DataColumn(fpn, fpn, c.DataType, c.DataSize, c.NumericScale);
        }

        /// <summary>
        /// Decimal columns get precision and scale 16 when either is below 1. Text columns get
        /// DataSize 65536 when it is below 1, so a text column arriving with size 0 ends at 65536
        /// while one with 255 keeps 255. Other types are left unchanged.
        /// </summary>
        protected virtual void SetDefaultInitAttrbutes()
        {
            if (DataType == SqlDbType.Decimal)
            {
                if (_numericPrecision < 1)
                {
                    _numericPrecision = DefaultNumericPrecision;
                }

                if (_numericScale < 1)
                {
                    _numericScale = DefaultNumericScale;
                }
            }
            else if (IsText)
            {
                if (_dataSize < 1)
                {
                    _dataSize = DefaultTextDataSize;
                }

                // Every text column starts out non-descriptive, whatever the flag held before.
                _isDescriptive = false;
            }
        }

        /// <summary>
        /// Only custom columns react here: their validity is re-evaluated and FirstTransformation
        /// is announced again.
        /// </summary>
        internal void HandleColumnTransformationsChanged()
        {
            if (IsCustom)
            {
                UpdateColumnValidity();
                RaisePropertyChanged("FirstTransformation");
            }
        }

        /// <summary>
        /// A custom column is valid when it has at least one transformation and none of them is
        /// empty. For example, [non-empty, empty] gives false. This goes through the IsValid
        /// setter, which marks the Cloud dirty on a change. Non-custom columns set the field
        /// directly, with no notification.
        /// </summary>
        internal void UpdateColumnValidity()
        {
            if (IsCustom)
            {
                // Reading Transformations creates the collection if it does not exist yet, so a
                // custom column always has one after this call.
                IsValid = !Transformations.IsEmpty && Transformations.Count(t => t.IsEmpty) == 0;
            }
            else
            {
                _isValid = true;
            }
        }

        /// <summary>
        /// True between BeginUpdate and EndUpdate. While it is set, the Name, IsVisible, DataType,
        /// DataSize, IsDescriptive and NumericScale setters skip their CanModify guards.
        /// </summary>
        public bool IsUpdating
        {
            get;
            private set;
        }

        /// <summary>
        /// Derived from DataType. Setting it maps the CLR type to a type group and goes through the
        /// DataType setter, including its guard and side effects.
        /// </summary>
        public Type ClrType
        {
            get
            {
                return TableSchemaDifferencesHandler.GetNormalizedClrType(DataType);
            }
            set
            {
                DataType = TableSchemaDifferencesHandler.GetNormalizedTypeGroup(value);
            }
        }

        public bool? HasDuplications
        {
            get
            {
                return _hasDuplications;
            }
            // Raises HasDuplications only when the value actually changes; Load and Update both
            // assign through here.
            protected set
            {
                if (_hasDuplications == value)
                {
                    return;
                }

                _hasDuplications = value;
                RaisePropertyChanged("HasDuplications");
            }
        }

        /// <summary>
        /// Created on first read. GetXml writes instructions only once they exist.
        /// </summary>
        public LanveRel.InformationSourceManager.Abacus.Model.Instructions.Instructions Instructions
        {
            get
            {
                if (_instructions == null)
                {
                    _instructions = new LanveRel.InformationSourceManager.Abacus.Model.Instructions.Instructions();
                }

                return _instructions;
            }
        }

        public bool IsValid
        {
            get
            {
                return _isValid;
            }
            // On a real change it marks the Cloud dirty before raising IsValid.
            set
            {
                if (value == _isValid)
                {
                    return;
                }

                _isValid = value;
                Cloud.IsDirty = true;
                RaisePropertyChanged("IsValid");
            }
        }

        public bool IsAccumulatingBy
        {
            // True only when the table's query is a TableWhereColumnQuery whose ColumnName equals
            // this column's OriginalName, not its display Name.
            get
            {
                return _table.Query is TableWhereColumnQuery &&
                       ((TableWhereColumnQuery)_table.Query).ColumnName.Equals(OriginalName);
            }
            // Switches the table between AccumulativeSync and Sync and sets or unsets the
            // by-column-value query. IsAccumulatingBy is raised on every assignment, even without
            // a change.
            set
            {
                if (value)
                {
                    _table.BuildBehavior = TableBuildBehavior.AccumulativeSync;
                    DefaultQuery.TrySetByColumnValueQuery(this, true);
                }
                else
                {
                    _table.BuildBehavior = TableBuildBehavior.Sync;
                    DefaultQuery.TryUnsetByColumnValueQuery(this, true);
                }

                RaisePropertyChanged("IsAccumulatingBy");
            }
        }

        /// <summary>
        /// Free slot for callers; it is neither read nor persisted here.
        /// </summary>
        public object Tag
        {
            get;
            set;
        }

        /// <summary>
        /// These type tests delegate to ColumnTools using the normalized DataType, so they change
        /// as soon as DataType is set.
        /// </summary>
        public bool IsText
        {
            get
            {
                return ColumnTools.IsText(DataType);
            }
        }

        public bool IsDouble
        {
            get
            {
                return ColumnTools.IsDouble(DataType);
            }
        }

        public bool IsInteger
        {
            get
            {
                return ColumnTools.IsInteger(DataType);
            }
        }

        public bool IsNumeric
        {
            get
            {
                return ColumnTools.IsNumeric(DataType);
            }
        }

        public bool IsDateTime
        {
            get
            {
                return ColumnTools.IsDateTime(DataType);
            }
        }

        public bool IsCustom
        {
            get
            {
                return _type == ColumnType.Custom;
            }
        }

        /// <summary>
        /// Recomputed and interned on every read, unlike FullName. For example, table physical name
        /// "T1" and column physical name "C1" give "T1.C1".
        /// </summary>
        public string FullPhyiscalName
        {
            get
            {
                return string.Intern(Table.PhysicalName + "." + PhysicalName);
            }
        }

        /// <summary>
        /// Built on first read and interned; afterwards it changes only when the Name setter clears
        /// the cache.
        /// </summary>
        public string FullName
        {
            get
            {
                if (_fullName == null)
                {
                    _fullName = string.Intern(Table.Name + "." + Name);
                }

                return _fullName;
            }
        }

        /// <summary>
        /// Only Load assigns this.
        /// </summary>
        public DateTime CreationTime
        {
            get
            {
                return _creationTime;
            }
        }

        /// <summary>
        /// Setters stamp this with the current UTC time when they change a value.
        /// </summary>
        public DateTime LastUpdatedTime
        {
            get
            {
                return _lastupdatedTime;
            }
            internal set
            {
                _lastupdatedTime = value;
            }
        }

        public Cloud Cloud
        {
            get
            {
                return _table.Cloud;
            }
        }

        /// <summary>
        /// Returns null without creating the collection, whereas Transformations creates it.
        /// </summary>
        public ColumnTransformation FirstTransformation
        {
            get
            {
                if (_transformations == null)
                {
                    return null;
                }
                else
                {
                    return _transformations.FirstOrDefault();
                }
            }
        }

        /// <summary>
        /// Created lazily and bound to this column.
        /// </summary>
        public ColumnTransformations Transformations
        {
            get
            {
                if (_transformations == null)
                {
                    _transformations = new ColumnTransformations(this);
                }

                return _transformations;
            }
        }

        /// <summary>
        /// Non-null only for a custom column with exactly one transformation. A custom column with
        /// two transformations returns null.
        /// </summary>
        public ColumnTransformation CustomExpression
        {
            get
            {
                if (!IsCustom)
                {
                    return null;
                }
                else
                {
                    if (_transformations == null || _transformations.Count != 1)
                    {
                        return null;
                    }
                    else
                    {
                        return _transformations[0];
                    }
                }
            }
        }

        public ColumnType Type
        {
            get
            {
                return _type;
            }
            protected set
            {
                _type = value;
            }
        }

        public Table Table
        {
            get
            {
                return _table;
            }
        }

        public string OriginalName
        {
            get
            {
                return _originalName;
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
            // Null becomes an empty string, and the same name returns early before any lookup.
            set
            {
                if (!IsUpdating && !CanModifyName)
                {
                    throw new InvalidOperationException("value cannot be modified");
                }

                if (value == null)
                {
                    value = string.Empty;
                }

                if (value == _name)
                {
                    return;
                }

                // The lookup may find this same column; only another column holding the name
                // throws.
                var column = Table.Columns[value];

                if (column != null && column != this)
                {
                    throw new ColumnAlreadyExistsException(this);
                }

                // The accumulate-by state is read before the change, and when it was true the
                // by-column-value query is set again after the rename.
                var hasAccumulateBy = IsAccumulatingBy;
                var name = _name;
                _name = value;
                // Clearing these caches makes PhysicalName and FullName rebuild from the new name
                // on their next read.
                _physicalName = null;
                _fullName = null;
                _lastupdatedTime = DateTime.Now.ToUniversalTime();

                if (hasAccumulateBy)
                {
                    DefaultQuery.TrySetByColumnValueQuery(this, true);
                }

                // The Cloud receives the previous name, captured above, along with the renamed
                // column.
                Cloud.HandleColumnNameChanged(this, name);
                RaisePropertyChanged("Name");
            }
        }

        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }
            // The guard defers to Table.CanModifyColumnVisibility unless an update window is open.
            set
            {
                if (!IsUpdating && !CanModifyIsVisible)
                {
                    throw new InvalidOperationException("value cannot be modified");
                }

                if (value == _isVisible)
                {
                    return;
                }

                _isVisible = value;
                _lastupdatedTime = DateTime.Now.ToUniversalTime();
                Cloud.HandleColumnIsVisibleChanged(this);
                RaisePropertyChanged("IsVisible");
            }
        }

        public string PhysicalName
        {
            get
            {
                // Derived from the Cloud's Version and Name through StringTools.GetPhysical on
                // first read, then cached until Name or DataType clears it.
                return _physicalName ?? (_physicalName = StringTools.GetPhysical(Cloud.Version, Name));
            }
        }

        public SqlDbType OriginDataType
        {
            get
            {
                return _originDataType;
            }
        }

        public SqlDbType DataType
        {
            get
            {
                return _dataType;
            }
            set
            {
                // The equality check comes before the guard, so assigning the current type never
                // throws, even on a column whose type cannot be modified.
                if (value == _dataType)
                {
                    return;
                }

                if (!IsUpdating && !CanModifyDataType)
                {
                    throw new InvalidOperationException("value cannot be modified");
                }

                var prevType = _dataType;
                _physicalName = null;
                _dataType = TableSchemaDifferencesHandler.GetNormalizedTypeGroup(value);
                _lastupdatedTime = DateTime.Now.ToUniversalTime();

                if (IsAccumulatingBy)
                {
                    DefaultQuery.TrySetByColumnValueQuery(this, true);
                }

                // Every CanModify flag is raised because each may depend on the new type.
                Cloud.HandleColumnTypeChanged(this);
                RaisePropertyChanged("DataType");
                RaisePropertyChanged("CanModifyName");
                RaisePropertyChanged("CanModifyIsDescriptive");
                RaisePropertyChanged("CanModifyDataType");
                RaisePropertyChanged("CanModifyDataSize");
                RaisePropertyChanged("CanModifyNumericScale");
                RaisePropertyChanged("CanModifyNumericPrecision");
                RaisePropertyChanged("CanModifyExpression");

                // When the new type is text, DataSize is set through its setter according to the
                // previous type. For example, BigInt to Text gives 32 and Real to Text gives 128.
                // Any previous type not listed leaves DataSize as it was. The setter's guard
                // passes because IsText is now true.
                if (_dataType == SqlDbType.Text)
                {
                    if (prevType == SqlDbType.Timestamp)
                    {
                        DataSize = TimestampStringLength;
                    }
                    else if ((prevType == SqlDbType.Int) || (prevType == SqlDbType.BigInt))
                    {
                        DataSize = IntegerStringLength;
                    }
                    else if (prevType == SqlDbType.Decimal)
                    {
                        DataSize = DecimalStringLength;
                    }
                    else if ((prevType == SqlDbType.Float) || (prevType == SqlDbType.Real))
                    {
                        DataSize = FloatStringLength;
                    }
                }
            }
        }

        public virtual int DataSize
        {
            get
            {
                return _dataSize;
            }
            set
            {
                // Only text columns may change size outside an update window.
                if (!IsUpdating && !CanModifyDataSize)
                {
                    throw new InvalidOperationException("value cannot be modified");
                }

                if (value == _dataSize)
                {
                    return;
                }

                _dataSize = value;
                _lastupdatedTime = DateTime.Now.ToUniversalTime();
                Cloud.IsDirty = true;
                RaisePropertyChanged("DataSize");
            }
        }

        public virtual int NumericPrecision
        {
            get
            {
                return _numericPrecision;
            }
            set
            {
                // Only decimal columns pass, and this guard applies even while IsUpdating is true.
                if (!CanModifyNumericPrecision)
                {
                    throw new InvalidOperationException("value cannot be modified");
                }

                if (value == _numericPrecision)
                {
                    return;
                }

                _numericPrecision = value;
                _lastupdatedTime = DateTime.Now.ToUniversalTime();
                Cloud.IsDirty = true;
                RaisePropertyChanged("NumericPrecision");
            }
        }

        public virtual bool IsDescriptive
        {
            get
            {
                return _isDescriptive;
            }
            set
            {
                // Allowed for text columns that are not part of a merged column; the Cloud is told
                // through HandleColumnIsDescriptiveChanged.
                if (!IsUpdating && !CanModifyIsDescriptive)
                {
                    throw new InvalidOperationException("value cannot be modified");
                }

                if (value == _isDescriptive)
                {
                    return;
                }

                _isDescriptive = value;
                _lastupdatedTime = DateTime.Now.ToUniversalTime();
                Cloud.HandleColumnIsDescriptiveChanged(this);
                RaisePropertyChanged("IsDescriptive");
            }
        }

        public virtual int NumericScale
        {
            get
            {
                return _numericScale;
            }
            set
            {
                // Only decimal columns may change scale outside an update window.
                if (!IsUpdating && !CanModifyNumericScale)
                {
                    throw new InvalidOperationException("value cannot be modified");
                }

                if (value == _numericScale)
                {
                    return;
                }

                _numericScale = value;
                Cloud.IsDirty = true;
                RaisePropertyChanged("NumericScale");
            }
        }

        /// <summary>
        /// Taken from the source schema column by the constructors and both Update methods.
        /// </summary>
        public bool IsAttribute
        {
            get
            {
                return _isAttribute;
            }
        }

        public virtual bool CanBeRenmaed
        {
            get
            {
                // False when the table is derived.
                return !Table.IsDerived;
            }
        }

        public virtual bool CanModifyIsVisible
        {
            get
            {
                return Table.CanModifyColumnVisibility;
            }
        }

        public virtual bool CanModifyName
        {
            // Always true in this class; subclasses may override it.
            get
            {
                return true;
            }
        }

        public virtual bool CanModifyIsDescriptive
        {
            get
            {
                return IsText && !IsNestedInMerged;
            }
        }

        public virtual bool CanModifyDataType
        {
            get
            {
                return !Table.IsDerived;
            }
        }

        public virtual bool CanBeRemoved
        {
            get
            {
                // Only custom columns report that they can be removed.
                return IsCustom;
            }
        }

        public virtual bool CanModifyDataSize
        {
            get
            {
                return IsText;
            }
        }

        public virtual bool CanModifyNumericScale
        {
            get
            {
                return DataType == SqlDbType.Decimal;
            }
        }

        public virtual bool CanModifyNumericPrecision
        {
            get
            {
                return DataType == SqlDbType.Decimal;
            }
        }

        public virtual bool CanModifyExpression
        {
            get
            {
                return IsCustom;
            }
        }

        /// <summary>
        /// Re-applies the by-column-value query when this column drives accumulation, then raises
        /// every property that depends on connections.
        /// </summary>
        internal virtual void TriggerConnectedColumnsChanged()
        {
            if (IsAccumulatingBy)
            {
                DefaultQuery.TrySetByColumnValueQuery(this, true);
            }

            RaisePropertyChanged("ConnectedColumns");
            RaisePropertyChanged("ConnectedMergedColumns");
            RaisePropertyChanged("IsConnected");
            RaisePropertyChanged("CanModifyIsDescriptive");
        }

        public virtual IEnumerable<MergedColumn> ConnectedMergedColumns
        {
            get
            {
                // Scans all merged columns of the Cloud on each read.
                return Cloud.MergedColumns.Columns.OfType<MergedColumn>().Where(mc => mc.Columns.Contains(this));
            }
        }

        public virtual IEnumerable<Column> ConnectedColumns
        {
            get
            {
                // Under a join transformation, this yields the other side of each relation that
                // involves this column. Otherwise it yields the other members of every merged
                // column containing it; for example, merged {A, B, C} gives B and C for A.
                if (Table.Parent != null && Table.Parent.Transformation is JoinTransformation)
                {
                    return ((JoinTransformation)Table.Parent.Transformation).Relations[this]
                        .Select(relation => relation.GetOther(this));
                }

                return ConnectedMergedColumns.SelectMany(mc => mc.Columns.Where(c => c != this));
            }
        }

        public bool IsNestedInMerged
        {
            get
            {
                // True when any merged column in the Cloud lists this column.
                return Cloud.MergedColumns.AsEnumerable().Where(mc => mc.Columns.Contains(this)).Count() > 0;
            }
        }

        public bool IsConnected
        {
            get
            {
                return ConnectedColumns.Count() > 0;
            }
        }

        public MergedColumn Merge(Column c)
        {
            return Merge(c, null);
        }

        /// <summary>
        /// Tried in order: add c to this column's existing merged column; merge this into c when c
        /// is itself merged; add this to c's existing merged column; otherwise create a new merged
        /// column from both. attachedData is used only in the last case.
        /// </summary>
        public virtual MergedColumn Merge(Column c, XElement attachedData)
        {
            PrismNullArgumentException.VerifyNotNull(c, "c");

            if (c == this)
            {
                throw new InvalidOperationException("cannot self-merge a column");
            }

            var mc = Cloud.MergedColumns[this];

            if (mc != null)
            {
                return mc.Merge(c);
            }

            if (c is MergedColumn)
            {
                return c.Merge(this);
            }

            mc = Cloud.MergedColumns[c];

            if (mc != null)
            {
                return mc.Merge(this);
            }

            return MergedColumn.Create(this, c, attachedData);
        }

        /// <summary>
        /// A single flag with no nesting count, so one EndUpdate ends any open window.
        /// </summary>
        internal void BeginUpdate()
        {
            IsUpdating = true;
        }

        internal void EndUpdate()
        {
            IsUpdating = false;
        }

        /// <summary>
        /// Copies state from another column inside an update window. The duplication and
        /// virtual-merge flags are always copied; the remaining fields only when
        /// updateServerSideOnly is false. Fields are assigned directly, so they raise no events and
        /// call no Cloud handlers. Name and the physical-name cache are not touched.
        /// </summary>
        public virtual void Update(Column c, bool updateServerSideOnly)
        {
            PrismNullArgumentException.VerifyNotNull(c, "c");

            BeginUpdate();

            try
            {
                // Assigned through the setter, so HasDuplications may be raised here.
                HasDuplications = c._hasDuplications;
                IsVirtuallyMerged = c._isVirtuallyMerged;
                if (!updateServerSideOnly)
                {
                    _dataSize = c._dataSize;
                    _isVisible = c._isVisible;
                    _dataType = c._dataType;
                    _isAttribute = c._isAttribute;
                    _originalName = c._originalName;
                    _isDescriptive = c._isDescriptive;
                    _originDataType = c._originDataType;
                    _numericScale = c._numericScale;
                    _numericPrecision = c._numericPrecision;
                    _originalDataSize = c._originalDataSize;
                    _originalNumericScale = c._originalNumericScale;
                    _originalNumericPrecision = c._originalNumericPrecision;

                    // Transformations are copied by an XML round trip; if the source has none,
                    // this column's existing ones are cleared.
                    if (c._transformations != null)
                    {
                        Transformations.LoadXml(c._transformations.GetXml());
                    }
                    else if (_transformations != null)
                    {
                        _transformations.Clear();
                    }
                }
            }
            finally
            {
                EndUpdate();
            }

            Cloud.IsDirty = true;
        }

        /// <summary>
        /// Refreshes from the source schema. Size, scale and precision follow the source only while
        /// still unedited. For example, with original and current size 50 and a source size of 100,
        /// both become 100; if a user had set 80, the size stays 80 and the original stays 50.
        /// </summary>
        public void Update(IDataColumn c)
        {
            PrismNullArgumentException.VerifyNotNull(c, "c");

            BeginUpdate();
            var hasAccumulateBy = IsAccumulatingBy;

            try
            {
                _originalName = ColumnTools.GetName(c);
                _originDataType = c.DataType;

                if (_originalDataSize == _dataSize)
                {
                    _originalDataSize = _dataSize = c.DataSize;
                }

                if (_originalNumericScale == _numericScale)
                {
                    _originalNumericScale = _numericScale = c.NumericScale;
                }

                if (_originalNumericPrecision == _numericPrecision)
                {
                    _originalNumericPrecision = _numericPrecision = c.NumericPrecision;
                }

                _isAttribute = c.IsAttribute;
            }
            finally
            {
                // Runs in finally, so even a failed refresh re-applies the accumulate-by query,
                // closes the window and marks the Cloud dirty.
                if (hasAccumulateBy)
                {
                    DefaultQuery.TrySetByColumnValueQuery(this, true);
                }

                EndUpdate();
                Cloud.IsDirty = true;
            }
        }

        /// <summary>
        /// Forcing sets visibility directly, bypassing the guard and the Cloud handler.
        /// CanModifyIsVisible is raised in both cases.
        /// </summary>
        internal void VisibilityModificationUpdated(bool isForcingVisibility)
        {
            if (isForcingVisibility)
            {
                _isVisible = true;
                RaisePropertyChanged("IsVisible");
            }

            RaisePropertyChanged("CanModifyIsVisible");
        }

        public static Column FromLinkedXml(Cloud cloud, XElement root, Tables tables)
        {
            return FromLinkedXml(cloud, root, tables, "Column");
        }

        /// <summary>
        /// Looks up rootName under root and resolves its table name against the Cloud's
        /// merged-columns table first, then the tables collection. It returns the existing column
        /// instance. The virtual-merge flag is only ever set to true here, never cleared.
        /// </summary>
        public static Column FromLinkedXml(Cloud cloud, XElement root, Tables tables, string rootName)
        {
            PrismNullArgumentException.VerifyNotNull(root, "root");

            root = root.Get(rootName, false);
            var tableName = root.GetAttString(LinkedColumnTableNameAtt);
            var columnName = root.GetAttString(LinkedColumnNameAtt);
            Table t = null;

            if (cloud != null && tableName.Equals(cloud.MergedColumns.Name))
            {
                t = cloud.MergedColumns;
            }
            else
            {
                t = tables[tableName];
            }

            var c = t.Columns[columnName];
            if(root.GetAttBool("IsVirtuallyMerged", false))
            {
                c.IsVirtuallyMerged = true;
            }

            return c;
        }

        /// <summary>
        /// Writes the reference under an element named "Column".
        /// </summary>
        public virtual XElement GetLinkedXml(bool includePhysicalNames, bool includeHasDuplications)
        {
            return GetLinkedXml("Column", includePhysicalNames);
        }

        /// <summary>
        /// The reference holds table and column names, physical names only on request, and
        /// IsVirtuallyMerged only when it is true.
        /// </summary>
        public virtual XElement GetLinkedXml(string rootName, bool includePhysicalNames)
        {
            var result = new XElement(rootName);
            result.SetAtt(LinkedColumnTableNameAtt, Table.Name);
            result.SetAtt(LinkedColumnNameAtt, Name);

            if (includePhysicalNames)
            {
                result.SetAtt(LinkedColumnTablePhysicalNameAtt, Table.PhysicalName);
                result.SetAtt(LinkedColumnPhysicalNameAtt, PhysicalName);
            }

            if (IsVirtuallyMerged)
            {
                result.SetAtt("IsVirtuallyMerged", IsVirtuallyMerged);
            }

            return result;
        }

        /// <summary>
        /// The element is named after the runtime type, and Load checks that name, so a subclass
        /// reads back only its own elements.
        /// </summary>
        public virtual XElement GetXml()
        {
            var root = new XElement(GetType().Name);
            root.SetAtt("Name", Name);
            root.SetAtt("PhysicalName", PhysicalName);
            root.SetAtt("Type", Type);
            root.SetAtt("DataType", DataType);
            root.SetAtt("DataSize", DataSize);
            root.SetAtt("NumericPrecision", NumericPrecision);
            root.SetAtt("NumericScale", NumericScale);
            root.SetAtt("OriginalName", OriginalName);
            root.SetAtt("OriginalDataType", OriginDataType);
            root.SetAtt("IsDescriptive", IsDescriptive);
            root.SetAtt("IsVisible", IsVisible);
            root.SetAtt("LastUpdatedTime", LastUpdatedTime);
            root.SetAtt("CreationTime", CreationTime);
            root.SetAtt("OriginalDataSize", _originalDataSize);
            root.SetAtt("OriginalNumericPrecision", _originalNumericScale);
            root.SetAtt("OriginalNumericScale", _originalNumericPrecision);
            root.SetAtt("HasDuplications", HasDuplications);
            root.SetAtt("IsVirtuallyMerged", IsVirtuallyMerged);

            // Transformations are written only when non-empty, and instructions only once created.
            if (_transformations != null && !_transformations.IsEmpty)
            {
                root.Add(new XElement("Column.Transformations", _transformations.GetXml()));
            }

            if (_instructions != null)
            {
                root.Add(new XElement("Column.Instructions", _instructions.GetXml()));
            }

            return root;
        }

        public virtual void Load(XElement root)
        {
            PrismNullArgumentException.VerifyNotNull(root, "root");

            // Rejects elements whose name differs from the runtime type name.
            if (!root.Name.LocalName.Equals(GetType().Name))
            {
                throw new DeserializationException("error deserizliaing, expecting '" + GetType().Name + "' got '" +
                                                   root.Name.LocalName + "'");
            }

            // The name is assigned directly, with no trimming or uniqueness check.
            _name = root.GetAttString("Name");
            _type = root.GetAttEnum<ColumnType>("Type");
            _creationTime = root.GetAttDateTime("CreationTime");
            _lastupdatedTime = root.GetAttDateTime("LastUpdatedTime");
            _dataType = root.GetAttEnum<SqlDbType>("DataType");
            _dataSize = root.GetAttInt("DataSize");
            _numericPrecision = root.GetAttInt("NumericPrecision");
            _numericScale = root.GetAttInt("NumericScale");
            _isDescriptive = root.GetAttBool("IsDescriptive");
            _isVisible = root.GetAttBool("IsVisible", true);
            // Missing original-value attributes fall back to the current values. For example, an
            // element without OriginalName gives OriginalName equal to Name.
            _originDataType = root.GetAttEnum<SqlDbType>("OriginalDataType", _dataType);
            _originalName = root.GetAttString("OriginalName", _name);
            _originalDataSize = root.GetAttInt("OriginalDataSize", _dataSize);
            _originalNumericScale = root.GetAttInt("OriginalNumericPrecision", _numericScale);
            _originalNumericPrecision = root.GetAttInt("OriginalNumericScale", _numericPrecision);
            // Set through the setter, so loading raises HasDuplications when the value differs.
            HasDuplications = root.GetAttNullableBool("HasDuplications");
            _isVirtuallyMerged = root.GetAttBool("IsVirtuallyMerged", false);

            var attachment = root.Element("Column.Attachment");

            if (attachment != null && !attachment.IsEmpty)
            {
                // Only the first child element of the attachment element is used.
                Attachment = XmlAble.Create(attachment.Elements().First(), true);
            }

            var transformations = root.Element("Column.Transformations");

            // Transformations are loaded into the lazily created collection, so the column
            // afterwards always has one when the element exists.
            if (transformations != null)
            {
                Transformations.LoadXml(transformations);
            }

            var instructions = root.Element("Column.Instructions");

            if (instructions != null)
            {
                _instructions = new LanveRel.InformationSourceManager.Abacus.Model.Instructions.Instructions(instructions);
            }
        }

        public override string ToString()
        {
            // Returns the display name.
            return _name;
        }
    }
}
