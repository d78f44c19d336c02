/*
 * Compares and reconciles table schemas column by column for the wizard. AreSameFields compares
 * two IDataColumn instances on one property chosen by FIELD_UNIQUE_IDENTIFIERS, and
 * GetMatchingField uses it to find a column in a schema. The alias helpers find duplicate aliases,
 * format them for display and can report them in a message box. The PassFieldDataTypes methods
 * overwrite destination columns with matching source columns. AreAliasesInSameOrder checks that
 * two schemas list the same aliases at the same positions. Every member is static, so no state is
 * shared between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Databases.Serialization;
using LanveRel.InformationSourceManager;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Collections;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSourceWizard.Handlers
{
    internal class CompareSchemasHandler : TableSchemaDifferencesHandler
    {
        #region enums

        /// <summary>
        /// The identifier that FIELD_UNIQUE_IDENTIFIERS.DEFAULT resolves to in AreSameFields; it is
        /// set to NAME, so a DEFAULT comparison is a case-insensitive name comparison.
        /// </summary>
        public const FIELD_UNIQUE_IDENTIFIERS DEFAULT_UNIQUE_IDENTIFER = FIELD_UNIQUE_IDENTIFIERS.NAME;

        public enum Result
        { 
            Fail,
            Success
        };

        #region FIELD_UNIQUE_IDENTIFIERS
        /// <summary>
        /// Each value picks the single IDataColumn property that AreSameFields compares. Several
        /// IS_ values compare plain values rather than flags: IS_NATIVE_TYPE compares NativeType,
        /// IS_NUMERIC_PRECISION compares NumericPrecision and IS_NUMERIC_SCALE compares
        /// NumericScale.
        /// </summary>
        public enum FIELD_UNIQUE_IDENTIFIERS
        {
            DEFAULT,
            NAME,
            ALIAS,
            TYPE,
            KEY,
            DATA_SIZE,
            DATA_REAL_SIZE,
            IS_ATTRIBUTE,
            IS_PRIMARY_KEY,
            IS_DATE_TIME,
            IS_FLOATING_POINT,
            IS_NUMERIC,
            IS_TEXT,
            IS_UNICODE,
            IS_NATIVE_TYPE,
            IS_NUMERIC_PRECISION,
            IS_NUMERIC_SCALE
        };

        /// <returns>return true in case if equal, return false otherwise</returns>
        public static bool AreSameFields( IDataColumn col1, IDataColumn col2, FIELD_UNIQUE_IDENTIFIERS compareIdentifier )
        {
            // Exactly one property is compared per call, so two columns that match on NAME may
            // still differ in type or size.
            switch ( compareIdentifier )
            {
                // With DEFAULT_UNIQUE_IDENTIFER set to NAME, the condition is true and the call
                // recurses once with NAME. The else branch also uses NAME, so DEFAULT never
                // recurses more than once.
                case FIELD_UNIQUE_IDENTIFIERS.DEFAULT:          return ( compareIdentifier != DEFAULT_UNIQUE_IDENTIFER ) ? AreSameFields( col1, col2, DEFAULT_UNIQUE_IDENTIFER ) : AreSameFields( col1, col2, FIELD_UNIQUE_IDENTIFIERS.NAME );
                // Name and Alias comparisons ignore case, so "Amount" matches "AMOUNT"; col1's
                // Name or Alias must be non-null for the Equals call.
                case FIELD_UNIQUE_IDENTIFIERS.NAME:             return col1.Name.Equals( col2.Name, StringComparison.InvariantCultureIgnoreCase );
                case FIELD_UNIQUE_IDENTIFIERS.TYPE:             return col1.DataType == col2.DataType;
                case FIELD_UNIQUE_IDENTIFIERS.ALIAS:            return col1.Alias.Equals( col2.Alias, StringComparison.InvariantCultureIgnoreCase );
                case FIELD_UNIQUE_IDENTIFIERS.DATA_REAL_SIZE:   return col1.DataRealSize == col2.DataRealSize;
                case FIELD_UNIQUE_IDENTIFIERS.KEY:              return col1.Key.Equals( col2.Key );
                case FIELD_UNIQUE_IDENTIFIERS.DATA_SIZE:        return col1.DataSize.Equals( col2.DataSize );
                case FIELD_UNIQUE_IDENTIFIERS.IS_ATTRIBUTE:     return col1.IsAttribute == col2.IsAttribute;
                case FIELD_UNIQUE_IDENTIFIERS.IS_DATE_TIME:     return col1.IsDateTime == col2.IsDateTime;
                case FIELD_UNIQUE_IDENTIFIERS.IS_FLOATING_POINT:return col1.IsFloatingPoint == col2.IsFloatingPoint;
                case FIELD_UNIQUE_IDENTIFIERS.IS_NUMERIC:       return col1.IsNumeric == col2.IsNumeric;
                case FIELD_UNIQUE_IDENTIFIERS.IS_TEXT:          return col1.IsText == col2.IsText;
                case FIELD_UNIQUE_IDENTIFIERS.IS_UNICODE:       return col1.IsUnicode == col2.IsUnicode;
                case FIELD_UNIQUE_IDENTIFIERS.IS_NATIVE_TYPE:   return col1.NativeType == col2.NativeType;
                case FIELD_UNIQUE_IDENTIFIERS.IS_NUMERIC_PRECISION:return col1.NumericPrecision == col2.NumericPrecision;
                case FIELD_UNIQUE_IDENTIFIERS.IS_NUMERIC_SCALE: return col1.NumericScale == col2.NumericScale;
                // Any value outside the listed cases, such as an integer cast to the enum, falls
                // back to a name comparison.
                default:                                        return AreSameFields( col1, col2, FIELD_UNIQUE_IDENTIFIERS.NAME );
            }
        }
        #endregion
        #endregion enums

        /// <summary>
        /// Scans the columns in order and returns the first one that matches col on the chosen
        /// property. It returns null when no column matches or when either argument is null.
        /// </summary>
        public static IDataColumn GetMatchingField( ITableSchema schema, IDataColumn col, FIELD_UNIQUE_IDENTIFIERS identifer )
        {
            if ( schema == null || col == null ) return null;
            for ( int i = 0; i < schema.DataColumns.Count; ++i )
            {
                if ( AreSameFields( schema.DataColumns[i], col, identifer ) ) return schema.DataColumns[i];   
            }
            return null;
        }

        /// <summary>
        /// Aliases are compared with List.Contains, which uses case-sensitive string equality, so
        /// "Total" and "total" do not count as duplicates here, although AreSameFields with ALIAS
        /// treats them as equal. A null schema counts as valid.
        /// </summary>
        public static bool ValidSchemaAliases( ITableSchema schema )
        {
            if ( schema == null ) return true;
            List<string> loAliases = new List<string>();
            for ( int i = 0; i < schema.DataColumns.Count; ++i )
            {
                if ( loAliases.Contains( schema.DataColumns[i].Alias ) )
                {
                    return false;
                }

                loAliases.Add( schema.DataColumns[i].Alias );
            }

            return true;
        }

        /// <summary>
        /// Lists each duplicated alias once, ordered by its second occurrence. For aliases A, B, A,
        /// C, B, A the result is [A, B]. A null schema gives an empty list, never null.
        /// </summary>
        public static List<string> GetDuplicateAliases( ITableSchema schema )
        {
            List<string> loDuplicateAliases = new List<string>();
            List<string> loAliases = new List<string>();

            if ( schema == null )
            {
                return loDuplicateAliases;
            }

            // Sort through the aliases and find the duplicates
            for ( int i = 0; i < schema.DataColumns.Count; ++i )
            {
                string lsAlias = schema.DataColumns[i].Alias;

                // If the alias exists and it hasn't yet been added to the
                // duplicate list, add it to the duplicate list
                if ( loAliases.Contains( lsAlias ) )
                {
                    if ( !loDuplicateAliases.Contains( lsAlias ) )
                    {
                        loDuplicateAliases.Add( lsAlias );
                    }
                }

                // Otherwise, if it doesn't exist yet, add it to the list
                else
                {
                    loAliases.Add( lsAlias );
                }
            }

            return loDuplicateAliases;
        }

        /// <summary>
        /// Joins at most maxAliasesToShow duplicates with ", " and ends the text with "..." when
        /// some were left out, or "." otherwise. For duplicates [A, B, C], a maximum of 2 gives "A,
        /// B..." and a maximum of 3 gives "A, B, C.". A maximum of zero or less, or a schema with
        /// no duplicates, gives an empty string.
        /// </summary>
        public static string GetDuplicateAliasesDisplayText( ITableSchema schema, int maxAliasesToShow )
        {
            // If the max aliases is less than or equal to zero, return
            // an empty string
            if ( maxAliasesToShow <= 0 )
            {
                return String.Empty;
            }

            // Get all the duplicate aliases
            List<string> loDuplicateAliases = GetDuplicateAliases( schema );

            // If we don't have any duplicates, return an empty string
            if ( loDuplicateAliases == null || loDuplicateAliases.Count == 0 )
            {
                return String.Empty;
            }

            // Otherwise, loop through the duplicates, separate
            // each with a comma, and capped at the max number
            // given.  Then return the string
            StringBuilder loDisplay = new StringBuilder();

            for ( int i=0; i<loDuplicateAliases.Count && i<maxAliasesToShow; ++i )
            {
                if ( i > 0 )
                {
                    loDisplay.Append( ", " );
                }

                loDisplay.Append( loDuplicateAliases[i] );
            }
            
            // If the count is greater than the max, add "..."
            // on to the end.  Otherwise add "."
            if ( loDuplicateAliases.Count > maxAliasesToShow )
            {
                loDisplay.Append( "..." );
            }
            else
            {
                loDisplay.Append( "." );
            }

            return loDisplay.ToString();
        }


        /// <summary>
        /// Unlike the one-argument overload, a null schema returns false here. env is used only
        /// when duplicates exist and ShowErrorMessage is true, so it may be null otherwise.
        /// </summary>
        public static bool ValidSchemaAliases( ITableSchema schema, bool ShowErrorMessage, Environment env, int maxDuplicatesToShowOnError )
        {
            if ( schema == null )
            {
                return false;
            }

            if ( ValidSchemaAliases( schema ) )
            {
                return true;
            }

            if ( ShowErrorMessage )
            {
                // The list of names is built with GetDuplicateAliasesDisplayText, so it is capped
                // at maxDuplicatesToShowOnError entries.
                env.FrameManager.ShowInfoMessageBox( "The following duplicate field names were found:\n" +
                                                    GetDuplicateAliasesDisplayText( schema, maxDuplicatesToShowOnError ) +
                                                    "\n\nDuplicate names are not allowed on source.",
                                                    "Notice" );
            }

            return false;
        }

        /// <summary>
        /// For each destination column, finds the first source column with the same name (ignoring
        /// case) and passes both to DataColumns.Replace. The whole source column object is used,
        /// not only its data type. Destination columns with no source match are left as they are.
        /// </summary>
        public static void PassFieldDataTypes( ITableSchema schemaFrom, ITableSchema schemaTo )
        {
            if ( schemaFrom == null || schemaTo == null ) return;

            /// update destination schema
            for ( int i=0; i<schemaTo.DataColumns.Count; ++i )
            {
                // Despite its name, loColFrom holds the destination column and loColTo holds the
                // matching column from schemaFrom.
                IDataColumn loColFrom = schemaTo.DataColumns[i];
                IDataColumn loColTo = GetMatchingField( schemaFrom, loColFrom, FIELD_UNIQUE_IDENTIFIERS.NAME);

                if ( loColTo != null )
                {
                    schemaTo.DataColumns.Replace( loColFrom, loColTo );
                }
            }
        }

        /// <summary>
        /// Matches columns by alias instead of name. A copy of the source column is used so that
        /// the destination keeps its own name and alias and takes every other property from the
        /// source.
        /// </summary>
        public static void PassFieldDataTypesByAlias( ITableSchema schemaFrom, ITableSchema schemaTo )
        {
            if (schemaFrom == null || schemaTo == null) return;

            /// update destination schema
            for (int i = 0; i < schemaTo.DataColumns.Count; ++i)
            {
                IDataColumn loColFrom = schemaTo.DataColumns[i];
                IDataColumn loColTo = GetMatchingField(schemaFrom, loColFrom, FIELD_UNIQUE_IDENTIFIERS.ALIAS);

                if (loColTo != null)
                {
                    // The matched column must be a DataColumn for this cast. Cloning keeps the
                    // source column's Name and Alias from being changed by the two assignments
                    // below.
                    IDataColumn tempClone = ((DataColumn)loColTo).Clone();
                    tempClone.Name = loColFrom.Name;
                    tempClone.Alias = loColFrom.Alias;

                    schemaTo.DataColumns.Replace(loColFrom, tempClone);
                }
            }
        }

        /// <summary>
        /// Compares aliases position by position, ignoring case, for as many columns as schemaFrom
        /// has. schemaTo must have at least that many columns, and any extra columns in schemaTo
        /// are not examined. Either schema being null gives false.
        /// </summary>
        public static bool AreAliasesInSameOrder( TableSchema schemaFrom, TableSchema schemaTo )
        {
            if ( schemaFrom == null || schemaTo == null )
            {
                return false;
            }

            for ( int i = 0; i < schemaFrom.DataColumns.Count; ++i )
            {
                // If the aliases don't match, return false
                if ( !schemaFrom.DataColumns[i].Alias.Equals( schemaTo.DataColumns[i].Alias, StringComparison.InvariantCultureIgnoreCase ) )
                {
                    return false;
                }
            }

            // If we've gotten here, then all the aliases are in
            // the same order
            return true;
        }
    }
}
