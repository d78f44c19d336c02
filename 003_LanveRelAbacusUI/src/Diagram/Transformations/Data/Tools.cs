/*
 * Maps type and function-group names read from XML, and SQL Server column types, onto the
 * AvailableTypes and AvailableFunctionGroups enums, and turns a type back into display text. Every
 * member is static and keeps no state, so each call stands alone. Text matching is exact and
 * case-sensitive. An unknown group falls back to Textual while an unknown type becomes Invalid, so
 * callers can detect a bad type but not a bad group.
 */
using System;
using System.Data;

namespace LanveRel.Abacus.UI.Diagram.Transformations.Data
{
    /// <summary>
    /// A helper class that is used for XML parsing
    /// </summary>
    public class Tools
    {
        #region Constants

        /// <summary>
        /// These are the group names as they appear in the XML, compared exactly, so "Date-Time"
        /// needs its hyphen and "textual" in lower case does not match.
        /// </summary>
        public const string FunctionGroupText_Textual = "Textual";
        public const string FunctionGroupText_Mathematic = "Mathematic";
        public const string FunctionGroupText_DateTime = "Date-Time";
        public const string FunctionGroupText_Conditional = "Conditional";
        public const string FunctionGroupText_Misc = "Misc";

        #endregion Constants

        #region Public Methods

        /// <summary>
        /// Translate the function group string to the corrsponding enum value
        /// </summary>
        /// <param name="xmlFunctionGroupName">the function group as it appears in the XML FunctionBank element</param>
        /// <returns></returns>
        public static AvailableFunctionGroups GetAvailableFunctionGroup(string xmlFunctionGroupName)
        {
            // A null or unlisted name reaches default and is read as Textual, so a misspelled
            // group is filed under Textual rather than rejected.
            switch (xmlFunctionGroupName)
            {
                case FunctionGroupText_Textual:
                    return AvailableFunctionGroups.Textual ;
                case FunctionGroupText_Mathematic:
                    return AvailableFunctionGroups.Mathematic ;
                case FunctionGroupText_DateTime:
                    return AvailableFunctionGroups.DateTime ;
                case FunctionGroupText_Conditional:
                    return AvailableFunctionGroups.Conditional ;
                case FunctionGroupText_Misc:
                    return AvailableFunctionGroups.Misc ;
                default:
                    return AvailableFunctionGroups.Textual ;
            }
        }

        public static AvailableTypes GetAvailableType(string typeXmlText)
        {
            // Only the lower-case XML type names match, so "Int" or "INT" yields Invalid. Bool and
            // Any can be produced here from XML text, though the SqlDbType overload never produces
            // them.
            switch (typeXmlText)
            {
                case "int":
                    return AvailableTypes.Int ;
                case "bigint":
                    return AvailableTypes.BigInt ;
                case "float":
                    return AvailableTypes.Float ;
                case "double":
                    return AvailableTypes.Double ;
                case "timestamp":
                    return AvailableTypes.Timestamp ;
                case "time":
                    return AvailableTypes.Time ;
                case "date":
                    return AvailableTypes.Date ;
                case "bool":
                    return AvailableTypes.Bool ;
                case "string":
                    return AvailableTypes.String ;
                case "any":
                    return AvailableTypes.Any ;
                default :
                    return AvailableTypes.Invalid ;

            }
        }

        public static AvailableTypes GetAvailableType(System.Data.SqlDbType sqlDataType)
        {
            // SQL types are folded onto fewer values: Int and BigInt both give BigInt, Float and
            // Decimal give Float, Real gives Double, and Text gives String. Any type not listed,
            // for example Bit or NVarChar, returns Invalid.
            switch (sqlDataType)
            {
                case SqlDbType.Int:
                case SqlDbType.BigInt:
                    return AvailableTypes.BigInt ;
                case SqlDbType.Float:
                case SqlDbType.Decimal:
                    return AvailableTypes.Float ;
                case SqlDbType.Real:
                    return AvailableTypes.Double ;
                case SqlDbType.Date:
                    return AvailableTypes.Date ;
                case SqlDbType.Time:
                    return AvailableTypes.Time ;
                case SqlDbType.Timestamp:
                    return AvailableTypes.Timestamp ;
                case SqlDbType.Text:
                    return AvailableTypes.String ;
                default:
                    return AvailableTypes.Invalid ;

            }
        }


        public static string GetTypeDisplay(AvailableTypes availableType)
        {
            // The display text matches the XML names except for Bool, shown as true\false, and
            // Any, shown as generic, so for those two this output cannot be passed back to
            // GetAvailableType(string).
            switch (availableType)
            {
                case AvailableTypes.Bool:
                    return "true\\false" ;

                case AvailableTypes.Date:
                    return "date" ;

                case AvailableTypes.Time:
                    return "time" ;

                case AvailableTypes.Timestamp:
                    return "timestamp" ;

                case AvailableTypes.Int:
                    return "int" ;

                case AvailableTypes.BigInt:
                    return "bigint" ;

                case AvailableTypes.Double:
                    return "double" ;

                case AvailableTypes.Float:
                    return "float" ;

                case AvailableTypes.String:
                    return "string" ;

                case AvailableTypes.Any:
                    return "generic" ;

                case AvailableTypes.Invalid:
                default :
                    return  "Unrecognized" ;

            }
        }

        public static bool IsIn(AvailableTypes amI, AvailableTypes here)
        {
            // Treats both values as bit sets and is true when they share at least one bit. The
            // test is symmetric, so swapping the arguments gives the same answer.
            return ((amI & here) != 0);
        }


        #endregion Public Methods
    }
}
