/*
 * Compares two table schemas and sorts SQL column types into coarse groups: text, numeric,
 * date-time and undecided. Compare first calls CompareFields, which keys each schema's columns by
 * alias or by base name, drops the pairs whose type group agrees, and reports what is left as
 * deleted or new fields. Unless a schema was null, it then adds flags for differing provider,
 * table, database name and culture. GetDataTypeGroup drives both field matching and the display
 * labels, so moving a type between groups changes which columns count as altered. The other static
 * helpers map external field type names to SqlDbType, check for duplicate aliases and build name
 * mappings.
 */
using System;
using System.Collections.Generic;
using System.Data;
using RenneTia.Shared;

namespace Prism.Libraries.QuestionComposition.Databases
{
    public class TableSchemaDifferencesHandler
    {

        #region fields
        /// <summary>
        /// Display labels for the type groups; ToString(TYPE_GROUPS) produces them and
        /// GetDefaultDataType turns them back into a SqlDbType, matching exactly and with case.
        /// </summary>
        public const string TextDisplay = "Text";
        public const string NumericDisplay = "Numeric";
        public const string DatetimeDisplay = "Date-Time";
        public const string UndeterminedDisplay = "Undetermined";
        
        /// <summary>
        /// Of these, only DefaultTextType is read in this class, as GetDefaultDataType's result for
        /// the Undetermined label and for unknown labels.
        /// </summary>
        public const SqlDbType DefaultTextType = SqlDbType.Text;
        public const SqlDbType DefaultNumericType = SqlDbType.Decimal;
        public const SqlDbType DefaultDatetimeType = SqlDbType.Timestamp;
        #endregion

        #region enum
        /// <summary>
        /// Flags collected in TableSchemaDifferences.Differences. Each field comparison adds at
        /// most one of NULL_SCHEMA, NEW_FIELDS_ONLY, DELETED_FIELDS_ONLY and MIXED_FIELDS, and
        /// Compare stops after NULL_SCHEMA without checking the name and culture flags.
        /// </summary>
        public enum DIFFERENCES
        {
            NULL_SCHEMA,
            PROVIDER_NAME,
            TABLE_NAME,
            DATABASE_NAME,
            CULTURE,            
            NEW_FIELDS_ONLY,
            DELETED_FIELDS_ONLY,
            MIXED_FIELDS
        }
        /// <summary>
        /// The aliases share values with the main members, so NUMERICAL == NUMERIC, and a switch on
        /// the value treats the two names as one case.
        /// </summary>
        public enum TYPE_GROUPS
        {
            TEXT,
            NUMERIC,
            DATE_TIME,
            UNDECIDED,
            // Other names callers use.
            NUMERICAL = NUMERIC,
            TEXTUAL = TEXT,
            TIME = DATE_TIME

        }
        /// <summary>
        /// Alias is 0 and BaseColumn is 1, and each alias shares one of those values. _e_no_match
        /// is 2, which CompareFields sends to the base-column comparison through its default
        /// branch.
        /// </summary>
        public enum MatchTypes { Alias, BaseColumn,
        // Other names callers use.
        ByAutoMatch = Alias,
        AliasMatchName = Alias,
        ByColumnCount = BaseColumn,
        COLUMN_NAMES_ONLY = BaseColumn,
        _e_no_match = 2
 };
        #endregion

        #region methods

        #region utils

        public static bool IsSupported(SqlDbType type)
        {
            // Delegates to DataTypeTools, as do the normalizing and casting helpers below.
            return DataTypeTools.IsSupported(type);
        }

        public static Type GetNormalizedClrType(SqlDbType type)
        {
            return DataTypeTools.ToClrType(type);
        }


        /// <summary>
        /// Unlike the SqlDbType overload further down, this overload converts a CLR Type into a
        /// SqlDbType.
        /// </summary>
        public static SqlDbType GetNormalizedTypeGroup(Type clrType)
        {
            return DataTypeTools.ToSqlDbType(clrType);
        }

        /// <summary>
        /// Maps a QuickBase field type to a SqlDbType. The result starts as NVarChar, and any
        /// member not listed takes the default, so NVarChar covers every text-like or unmapped
        /// type. Examples: Checkbox gives Bit, FormulaDouble gives Float, Numeric and Duration give
        /// Int, NumericPercent gives Decimal, but Percent gives NVarChar.
        /// </summary>
        public static SqlDbType GetNormalizedColumnType(Intuit.QuickBase.Core.FieldType clrType)
        {
            SqlDbType result = SqlDbType.NVarChar;
            switch (clrType)
            {
                case Intuit.QuickBase.Core.FieldType.Checkbox:
                    result = SqlDbType.Bit;
                    break;
                case Intuit.QuickBase.Core.FieldType.Currency:
                    result = SqlDbType.Decimal;
                    break;
                case Intuit.QuickBase.Core.FieldType.Date:
                    result = SqlDbType.Date;
                    break;
                case Intuit.QuickBase.Core.FieldType.Text:
                    result = SqlDbType.NVarChar;
                    break;
                case Intuit.QuickBase.Core.FieldType.Duration:
                    result = SqlDbType.Int;
                    break;
                case Intuit.QuickBase.Core.FieldType.Email:
                    result = SqlDbType.NVarChar;
                    break;
                case Intuit.QuickBase.Core.FieldType.Formula:
                    result = SqlDbType.NVarChar;
                    break;
                case Intuit.QuickBase.Core.FieldType.FormulaTimeOfDay:
                    result = SqlDbType.NVarChar;
                    break;
                case Intuit.QuickBase.Core.FieldType.FormulaDouble:
                    result = SqlDbType.Float;
                    break;
                case Intuit.QuickBase.Core.FieldType.FormulaText:
                    result = SqlDbType.NVarChar;
                    break;
                case Intuit.QuickBase.Core.FieldType.NumericPercent:
                    result = SqlDbType.Decimal;
                    break;
                case Intuit.QuickBase.Core.FieldType.FormulaToUser:
                    result = SqlDbType.NVarChar;
                    break;
                case Intuit.QuickBase.Core.FieldType.NumericRating:
                    result = SqlDbType.NVarChar;
                    break;
                case Intuit.QuickBase.Core.FieldType.Numeric:
                    result = SqlDbType.Int;
                    break;
                case Intuit.QuickBase.Core.FieldType.Percent:
                    result = SqlDbType.NVarChar;
                    break;
                case Intuit.QuickBase.Core.FieldType.PhoneNumber:
                    result = SqlDbType.NVarChar;
                    break;
                case Intuit.QuickBase.Core.FieldType.TimeOfDay:
                    result = SqlDbType.Time;
                    break;
                case Intuit.QuickBase.Core.FieldType.TimeStamp:
                    result = SqlDbType.Timestamp;
                    break;
                case Intuit.QuickBase.Core.FieldType.ValueSet:
                    result = SqlDbType.NVarChar;
                    break;
                case Intuit.QuickBase.Core.FieldType.Myversion:
                    result = SqlDbType.NVarChar;                                      
                    break;
                case Intuit.QuickBase.Core.FieldType.Proxy:
                    result = SqlDbType.NVarChar;
                    break;
                default:
                    result = SqlDbType.NVarChar;
                    break;
            }
            return result;
        }

        /// <summary>
        /// The string switch matches exactly and with case: "INT" gives Int, while "int", an
        /// unknown name or null falls to the default NVarChar. BOOLEAN maps to VarChar, BYTE to Bit
        /// and DOUBLE to Decimal.
        /// </summary>
        public static SqlDbType GetNormalizedSalesForceColumnType(string clrType)
        {
            SqlDbType result = SqlDbType.NVarChar;
            switch (clrType)
            {
                case "BINARY":
                        result = SqlDbType.Binary; 
                    break;
                case "BOOLEAN":
                        result = SqlDbType.VarChar;
                    break;
                case "BYTE":
                        result = SqlDbType.Bit;
                    break;
                case "DATE":
                        result = SqlDbType.Date;
                    break;
                case "DATETIME":
                        result = SqlDbType.DateTime;
                    break;
                case "DOUBLE":
                        result = SqlDbType.Decimal;
                    break;
                case "INT":
                        result = SqlDbType.Int;
                    break;
                case "STRING":
                        result = SqlDbType.NVarChar;
                    break;
                case "TIME":
                        result = SqlDbType.Time;
                    break;
                default:
                    result = SqlDbType.NVarChar;
                    break;
            }
            return result;
        }

        public static SqlDbType GetNormalizedTypeGroup(SqlDbType type)
        {
            return DataTypeTools.Normalize(type);
        }


        /// <summary>
        /// Groups a SqlDbType for EqualTypes, both field comparisons, AreSameTypeGroup and the
        /// display labels. Binary, Bit, UniqueIdentifier and Xml count as TEXT. Any type not
        /// listed, such as Date, Time or DateTime2, falls to UNDECIDED along with Structured and
        /// Udt. Example: Timestamp gives DATE_TIME, but Date gives UNDECIDED.
        /// </summary>
        public static TYPE_GROUPS GetDataTypeGroup(SqlDbType type)
        {
            switch (type)
            {
                case SqlDbType.BigInt:
                case SqlDbType.Decimal:
                case SqlDbType.Float:
                case SqlDbType.Int:
                case SqlDbType.Money:
                case SqlDbType.Real:
                case SqlDbType.SmallInt:
                case SqlDbType.SmallMoney:
                case SqlDbType.TinyInt:
                    return TYPE_GROUPS.NUMERIC;
                case SqlDbType.DateTime:
                case SqlDbType.SmallDateTime:
                case SqlDbType.Timestamp:
                    return TYPE_GROUPS.DATE_TIME;
                case SqlDbType.Binary:
                case SqlDbType.Bit:
                case SqlDbType.Char:
                case SqlDbType.NChar:
                case SqlDbType.NText:
                case SqlDbType.NVarChar:
                case SqlDbType.UniqueIdentifier:
                case SqlDbType.Text:
                case SqlDbType.VarBinary:
                case SqlDbType.VarChar:
                case SqlDbType.Variant:
                case SqlDbType.Xml:
                    return TYPE_GROUPS.TEXT;
                case SqlDbType.Structured:
                case SqlDbType.Udt:
                default:
                    return TYPE_GROUPS.UNDECIDED;
            }
        }

        /// <summary>
        /// Turns a display label back into a column type. Text gives Text, Numeric gives Decimal
        /// and Date-Time gives DateTime; Undetermined and any other string, in any casing, give
        /// DefaultTextType.
        /// </summary>
        public static SqlDbType GetDefaultDataType(string displayGroupTypeText)
        {
            switch (displayGroupTypeText)
            {
                case UndeterminedDisplay:
                    return DefaultTextType;
                case TextDisplay:
                    return SqlDbType.Text;
                case NumericDisplay:
                    return SqlDbType.Decimal;
                case DatetimeDisplay:
                    return SqlDbType.DateTime;
                default:
                    return DefaultTextType;

            }

        }

        /// <summary>
        /// Goes through the group, so types in one group share a label. Example: Money gives
        /// NUMERIC and so "Numeric", while Date gives UNDECIDED and so "Undetermined".
        /// </summary>
        public static string ToString(SqlDbType type)
        {
            return TableSchemaDifferencesHandler.ToString(TableSchemaDifferencesHandler.GetDataTypeGroup(type));
        }

        public static string ToString(TYPE_GROUPS type)
        {
            switch (type)
            {
                case TYPE_GROUPS.DATE_TIME:
                    return DatetimeDisplay;
                case TYPE_GROUPS.NUMERIC:
                    return NumericDisplay;
                case TYPE_GROUPS.TEXT:
                    return TextDisplay;
                case TYPE_GROUPS.UNDECIDED:
                default:
                    return UndeterminedDisplay;
            }
        }

        #endregion

        #region main

        /// <summary>
        /// Compares groups only, so Int against Decimal is equal and NVarChar against Bit is equal,
        /// but Int against NVarChar is not.
        /// </summary>
        public static bool EqualTypes(IDataColumn originalColumn, IDataColumn newColumn)
        {
            return (TableSchemaDifferencesHandler.GetDataTypeGroup(originalColumn.DataType)
                == TableSchemaDifferencesHandler.GetDataTypeGroup(newColumn.DataType));
        }

        /// <summary>
        /// A linear scan comparing aliases with the invariant culture, ignoring case. It returns
        /// the first matching column, or null for a null schema or no match. The alias comparison
        /// uses it to turn its lowercased dictionary keys back into columns.
        /// </summary>
        private static IDataColumn GetFieldByAlias(ITableSchema schema, string alias)
        {
            if (null == schema)
            {
                return null;
            }
            else
            {
                for (int i = 0; i < schema.DataColumns.Count; i++)
                {
                    if (schema.DataColumns[i].Alias.Equals(alias, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return schema.DataColumns[i];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Keys both schemas by lowercased alias, with the type group as the value. Columns whose
        /// Name is SynchronizationTime or SynchronizationDescription are skipped. Two columns in
        /// one schema whose aliases differ only in case make Dictionary.Add throw
        /// ArgumentException, so IsWithAliasDuplicates can be checked first. A null schema only
        /// sets the NULL_SCHEMA flag and returns.
        /// </summary>
        private static TableSchemaDifferences CompareFieldsByAliases(ITableSchema originalSchema, ITableSchema newSchema)
        {
            TableSchemaDifferences result = new TableSchemaDifferences();
            if (null == originalSchema || null == newSchema)
            {
                result.Differences.Add( DIFFERENCES.NULL_SCHEMA);
                return result;
            }
            Dictionary<string, TYPE_GROUPS> originalFields = new Dictionary<string, TYPE_GROUPS>();
            for (int fieldIndex = 0; fieldIndex < originalSchema.DataColumns.Count; fieldIndex++)
            {
                if (originalSchema.DataColumns[fieldIndex].Name != "SynchronizationTime" && originalSchema.DataColumns[fieldIndex].Name != "SynchronizationDescription")
                {
                    originalFields.Add(originalSchema.DataColumns[fieldIndex].Alias.ToLower(), GetDataTypeGroup(originalSchema.DataColumns[fieldIndex].DataType));
                }
            }

            Dictionary<string, TYPE_GROUPS> newFields = new Dictionary<string, TYPE_GROUPS>();
            for (int fieldIndex = 0; fieldIndex < newSchema.DataColumns.Count; fieldIndex++)
            {
                if (newSchema.DataColumns[fieldIndex].Name != "SynchronizationTime" && newSchema.DataColumns[fieldIndex].Name != "SynchronizationDescription")
                {
                    newFields.Add(newSchema.DataColumns[fieldIndex].Alias.ToLower(), GetDataTypeGroup(newSchema.DataColumns[fieldIndex].DataType));
                }
            }

            // The loop walks a copy because removing entries from originalFields while enumerating
            // it would throw InvalidOperationException.
            Dictionary<string, TYPE_GROUPS> cloneOforiginalFields = new Dictionary<string, TYPE_GROUPS>(originalFields);

            foreach (KeyValuePair<string, TYPE_GROUPS> fieldWithType in cloneOforiginalFields)
            {
                // A pair is removed only when both alias and group agree. An alias present in both
                // schemas with different groups stays in both dictionaries and is reported as
                // deleted and as new. Example: "price" as Int in the original and NVarChar in the
                // new schema gives NUMERIC against TEXT, so the result is MIXED_FIELDS.
                if (newFields.ContainsKey(fieldWithType.Key) && newFields[fieldWithType.Key] == fieldWithType.Value)
                {
                    newFields.Remove(fieldWithType.Key);
                    originalFields.Remove(fieldWithType.Key);
                }
            }
            foreach (KeyValuePair<string, TYPE_GROUPS> field in originalFields)
            {
                result.DeletedFields.Add(GetFieldByAlias(originalSchema, field.Key));
            }
            foreach (KeyValuePair<string, TYPE_GROUPS> field in newFields)
            {
                result.NewFields.Add(GetFieldByAlias(newSchema, field.Key));
            }

            // Both sides left over gives MIXED_FIELDS and one side gives the matching *_ONLY flag.
            // Nothing left over adds no flag, which HasIdenticalFields reads as identical.
            bool hasDeletedFields = originalFields.Count > 0;
            bool hasNewFields = newFields.Count > 0;
            if (hasDeletedFields && hasNewFields)
            {
                result.Differences.Add( DIFFERENCES.MIXED_FIELDS);
            }
            else if (hasDeletedFields)
            {
                result.Differences.Add( DIFFERENCES.DELETED_FIELDS_ONLY);
            }
            else if (hasNewFields)
            {
                result.Differences.Add( DIFFERENCES.NEW_FIELDS_ONLY);
            }

            return result;
        }

        public static bool IsEqualOrCastable(Type source, Type target)
        {
            return DataTypeTools.IsEqualOrCastable(source, target);
        }

        public static bool IsNumeric(Type t)
        {
            // Calls the IsNumeric extension method on Type.
            return t.IsNumeric();
        }
        
        /// <summary>
        /// Uses the same algorithm as the alias comparison, but keyed by the lowercased column
        /// Name. Duplicate names within a schema make Dictionary.Add throw. Leftover columns are
        /// fetched through the DataColumns string indexer, using the lowercased key rather than the
        /// original name.
        /// </summary>
        private static TableSchemaDifferences CompareFieldsByBaseColumns(ITableSchema originalSchema, ITableSchema newSchema)
        {
            TableSchemaDifferences result = new TableSchemaDifferences();
            if (null == originalSchema || null == newSchema)
            {
                result.Differences.Add( DIFFERENCES.NULL_SCHEMA);
                return result;
            }
            Dictionary<string, TYPE_GROUPS> originalFields = new Dictionary<string, TYPE_GROUPS>();
            for (int fieldIndex = 0; fieldIndex < originalSchema.DataColumns.Count; fieldIndex++)
            {
                if (originalSchema.DataColumns[fieldIndex].Name != "SynchronizationTime" && originalSchema.DataColumns[fieldIndex].Name != "SynchronizationDescription")
                {
                    originalFields.Add(originalSchema.DataColumns[fieldIndex].Name.ToLower(), GetDataTypeGroup(originalSchema.DataColumns[fieldIndex].DataType));
                }
            }

            Dictionary<string, TYPE_GROUPS> newFields = new Dictionary<string, TYPE_GROUPS>();
            for (int fieldIndex = 0; fieldIndex < newSchema.DataColumns.Count; fieldIndex++)
            {
                if (newSchema.DataColumns[fieldIndex].Name != "SynchronizationTime" && newSchema.DataColumns[fieldIndex].Name != "SynchronizationDescription")
                {
                    newFields.Add(newSchema.DataColumns[fieldIndex].Name.ToLower(), GetDataTypeGroup(newSchema.DataColumns[fieldIndex].DataType));
                }
            }

            Dictionary<string, TYPE_GROUPS> cloneOforiginalFields = new Dictionary<string, TYPE_GROUPS>(originalFields);

            foreach (KeyValuePair<string, TYPE_GROUPS> fieldWithType in cloneOforiginalFields)
            {
                if (newFields.ContainsKey(fieldWithType.Key) && newFields[fieldWithType.Key] == fieldWithType.Value)
                {
                    newFields.Remove(fieldWithType.Key);
                    originalFields.Remove(fieldWithType.Key);
                }
            }
            foreach (KeyValuePair<string, TYPE_GROUPS> field in originalFields)
            {
                result.DeletedFields.Add(originalSchema.DataColumns[field.Key]);
            }
            foreach (KeyValuePair<string, TYPE_GROUPS> field in newFields)
            {
                result.NewFields.Add(newSchema.DataColumns[field.Key]);
            }

            bool hasDeletedFields = originalFields.Count > 0;
            bool hasNewFields = newFields.Count > 0;
            if (hasDeletedFields && hasNewFields)
            {
                result.Differences.Add( DIFFERENCES.MIXED_FIELDS);
            }
            else if (hasDeletedFields)
            {
                result.Differences.Add( DIFFERENCES.DELETED_FIELDS_ONLY);
            }
            else if (hasNewFields)
            {
                result.Differences.Add( DIFFERENCES.NEW_FIELDS_ONLY);
            }

            return result;
        }


        /// <summary>
        /// Because the enum aliases share values, ByAutoMatch and AliasMatchName take the alias
        /// route, while ByColumnCount, COLUMN_NAMES_ONLY and _e_no_match all go to the base-column
        /// comparison.
        /// </summary>
        public static TableSchemaDifferences CompareFields(ITableSchema originalSchema, ITableSchema newSchema, MatchTypes matchType)
        {
            switch (matchType)
            {
                case MatchTypes.Alias:
                    return CompareFieldsByAliases(originalSchema, newSchema);
                case MatchTypes.BaseColumn:
                    return CompareFieldsByBaseColumns(originalSchema, newSchema);
                default:
                    return CompareFieldsByBaseColumns(originalSchema, newSchema);
            }
        }

        /// <summary>
        /// Compares aliases as a multiset, ignoring order and case, after the column counts match;
        /// a null schema gives false. Each alias found is removed once, so duplicates must pair up.
        /// Example: {"A","b"} against {"B","a"} is true, but for {"a","a"} against {"a","b"} the
        /// first "a" removes one entry and "b" then fails, giving false.
        /// </summary>
        public static bool AreSameAliases(ITableSchema schema1, ITableSchema schema2)
        {
            if (null == schema1 || null == schema2 || !schema1.DataColumns.Count.Equals(schema2.DataColumns.Count))
            {
                return false;
            }
            List<string> schema1Aliases = new List<string>();
            for (int i = 0; i < schema1.DataColumns.Count; i++)
            {
                schema1Aliases.Add(schema1.DataColumns[i].Alias.ToLower());
            }
            for (int i = 0; i < schema2.DataColumns.Count; i++)
            {
                if (schema1Aliases.Contains(schema2.DataColumns[i].Alias.ToLower()))
                {
                    schema1Aliases.Remove(schema2.DataColumns[i].Alias.ToLower());
                    continue;
                }
                else return false;
            }
            return (0 == schema1Aliases.Count);
        }

        public static bool AreSameTypeGroup(params SqlDbType[] types)
        {
            // Fewer than two types, even a single one, gives false.
            if (null == types || types.Length < 2)
            {
                return false;
            }
            SqlDbType first = types[0];
            // Each type, including the first itself, is compared against the first type's group.
            // Example: Int, Money and Decimal give true, while Int and Bit give false.
            foreach (SqlDbType type in types)
            {
                if (TableSchemaDifferencesHandler.GetDataTypeGroup(first) != TableSchemaDifferencesHandler.GetDataTypeGroup(type))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// A positional check: with equal column counts, the columns at each index must match in
        /// both Name and Alias, ignoring case. The same columns in another order give false.
        /// </summary>
        public static bool SameByAliasesAndBaseColumns(ITableSchema schema1, ITableSchema schema2)
        {
            if (null == schema1 || null == schema2 || !schema1.DataColumns.Count.Equals(schema2.DataColumns.Count))
            {
                return false;
            }
            for (int i = 0; i < schema1.DataColumns.Count; i++)
            {
                if (!schema1.DataColumns[i].Name.Equals(schema2.DataColumns[i].Name, StringComparison.InvariantCultureIgnoreCase) ||
                    !schema1.DataColumns[i].Alias.Equals(schema2.DataColumns[i].Alias, StringComparison.InvariantCultureIgnoreCase))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Maps each schemaFrom column Name to the Name of the first schemaTo column with an equal
        /// alias, ignoring case. Columns with no match are left out, and a null schema gives an
        /// empty map. Two schemaFrom columns with the same Name would make Add throw.
        /// </summary>
        public static Dictionary<string, string> GetSchemaMappingByAlias(ITableSchema schemaFrom, ITableSchema schemaTo)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            if (null == schemaFrom || null == schemaTo)
            {
                return result;
            }
            for (int fromIndex = 0; fromIndex < schemaFrom.DataColumns.Count; fromIndex++)
            {
                for (int toIndex = 0; toIndex < schemaTo.DataColumns.Count; toIndex++)
                {
                    if (schemaFrom.DataColumns[fromIndex].Alias.Equals(schemaTo.DataColumns[toIndex].Alias, StringComparison.InvariantCultureIgnoreCase))
                    {
                        result.Add(schemaFrom.DataColumns[fromIndex].Name, schemaTo.DataColumns[toIndex].Name);
                        break;
                    }
                }
            }

            return result;
        }


        public static TableSchemaDifferences Compare(ITableSchema originalSchema, ITableSchema newSchema, MatchTypes matchType)
        {
            TableSchemaDifferences result = CompareFields(originalSchema, newSchema, matchType);
            List<DIFFERENCES> diffrences = new List<DIFFERENCES>();

            // Returning here also keeps the property reads below from running against a null
            // schema.
            if (result.Differences.Contains(TableSchemaDifferencesHandler.DIFFERENCES.NULL_SCHEMA))
            {
                return result;
            }

            // These use string != with ordinal comparison, so names differing only in case are
            // flagged.
            if (originalSchema .ProviderName != newSchema.ProviderName)
            {
                diffrences.Add(DIFFERENCES.PROVIDER_NAME);
            }
            if (originalSchema.TableName != newSchema.TableName)
            {
                diffrences.Add(DIFFERENCES.TABLE_NAME);
            }
            if (originalSchema.DatabaseName != newSchema.DatabaseName)
            {
                diffrences.Add(DIFFERENCES.DATABASE_NAME);
            }
            if (!originalSchema.Culture.Equals(newSchema.Culture))
            {
                diffrences.Add(DIFFERENCES.CULTURE);
            }
            // The name and culture flags come after the single field flag from CompareFields, in
            // provider, table, database, culture order.
            result.Differences.AddRange(diffrences);
            return result;
        }

        /// <summary>
        /// Aliases are trimmed and lowercased before comparing, so "Name " and "name" count as
        /// duplicates here. The comparison methods above lowercase without trimming, so such a pair
        /// does not collide in their dictionaries. A null schema counts as free of duplicates.
        /// </summary>
        public static bool IsWithoutAliasDuplicates(ITableSchema schema)
        {
            if (null == schema)
            {
                return true;
            }
            List<string> alias = new List<string>();
            foreach (IDataColumn column in schema.DataColumns)
            {
                if (alias.Contains(column.Alias.Trim().ToLower()))
                {
                    return false;
                }
                alias.Add(column.Alias.Trim().ToLower());
            }
            return true;
        }


        /// <summary>
        /// Returns the opposite of IsWithoutAliasDuplicates in every case, including true there and
        /// false here for a null schema.
        /// </summary>
        public static bool IsWithAliasDuplicates(ITableSchema schema)
        {
            if (null == schema)
            {
                return false;
            }
            List<string> alias = new List<string>();
            foreach (IDataColumn column in schema.DataColumns)
            {
                if (alias.Contains(column.Alias.Trim().ToLower()))
                {
                    return true;
                }
                alias.Add(column.Alias.Trim().ToLower());
            }
            return false;
        }

     
        #endregion

        #endregion
    }
}
