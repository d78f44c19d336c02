/*
 * Converts between text and the syntax model's enums: group names from XML, type names from XML,
 * SQL Server column types, and display names for types. It also provides a bit-flag test on types.
 * Matching of XML text is exact and case-sensitive, and unrecognised input falls back to a default
 * value instead of throwing.
 */
using System;

namespace LanveRel.Abacus.UI.TableEditor.Syntax.Model
{
    public class Tools
    {
        /// <summary>
        /// Each string must match the Group attribute in the function XML exactly; "Date-Time"
        /// includes the hyphen.
        /// </summary>
        public const string FunctionGroupText_Textual = "Textual";
        public const string FunctionGroupText_Mathematic = "Mathematic";
        public const string FunctionGroupText_DateTime = "Date-Time";
        public const string FunctionGroupText_Conditional = "Conditional";
        public const string FunctionGroupText_Web = "Web";
        public const string FunctionGroupText_Misc = "Misc";

        /// <summary>
        /// Unknown, null or differently cased text falls back to Textual, so a misspelled group
        /// lands in the Textual menu.
        /// </summary>
        public static AvailableFunctionGroups GetAvailableFunctionGroup(string xmlFunctionGroupName)
        {
            switch (xmlFunctionGroupName)
            {
                case FunctionGroupText_Textual:
                    return AvailableFunctionGroups.Textual;
                case FunctionGroupText_Mathematic:
                    return AvailableFunctionGroups.Mathematic;
                case FunctionGroupText_DateTime:
                    return AvailableFunctionGroups.DateTime;
                case FunctionGroupText_Conditional:
                    return AvailableFunctionGroups.Conditional;
                case FunctionGroupText_Web:
                    return AvailableFunctionGroups.Web;
                case FunctionGroupText_Misc:
                    return AvailableFunctionGroups.Misc;
                default:
                    return AvailableFunctionGroups.Textual;
            }
        }

        /// <summary>
        /// Only the lowercase names are recognised; "Int" or an unknown name yields Invalid.
        /// </summary>
        public static AvailableTypes GetAvailableType(string typeXmlText)
        {
            switch (typeXmlText)
            {
                case "int":
                    return AvailableTypes.Int;
                case "bigint":
                    return AvailableTypes.BigInt;
                case "float":
                    return AvailableTypes.Float;
                case "double":
                    return AvailableTypes.Double;
                case "timestamp":
                    return AvailableTypes.Timestamp;
                case "time":
                    return AvailableTypes.Time;
                case "date":
                    return AvailableTypes.Date;
                case "bool":
                    return AvailableTypes.Bool;
                case "string":
                    return AvailableTypes.String;
                case "any":
                    return AvailableTypes.Any;
                default:
                    return AvailableTypes.Invalid;
            }
        }

        /// <summary>
        /// Several SQL types collapse into one: Int and BigInt both give BigInt, Float and Decimal
        /// both give Float, and Real gives Double. Any type not listed, VarChar for example, gives
        /// Invalid.
        /// </summary>
        public static AvailableTypes GetAvailableType(System.Data.SqlDbType sqlDataType)
        {
            switch (sqlDataType)
            {
                case System.Data.SqlDbType.BigInt:
                case System.Data.SqlDbType.Int:
                    return AvailableTypes.BigInt;
                case System.Data.SqlDbType.Float:
                case System.Data.SqlDbType.Decimal:
                    return AvailableTypes.Float;
                case System.Data.SqlDbType.Real:
                    return AvailableTypes.Double;
                case System.Data.SqlDbType.Date:
                    return AvailableTypes.Date;
                case System.Data.SqlDbType.Time:
                    return AvailableTypes.Time;
                case System.Data.SqlDbType.Timestamp:
                    return AvailableTypes.Timestamp;
                case System.Data.SqlDbType.Text:
                    return AvailableTypes.String;
                default:
                    return AvailableTypes.Invalid;
            }
        }

        /// <summary>
        /// Bool shows as true\false (the literal escapes the backslash) and Any as "generic"; any
        /// value not listed shows "Unrecognized".
        /// </summary>
        public static string GetTypeDisplay(AvailableTypes availableType)
        {
            switch (availableType)
            {
                case AvailableTypes.Bool:
                    return "true\\false";
                case AvailableTypes.Date:
                    return "date";
                case AvailableTypes.Time:
                    return "time";
                case AvailableTypes.Timestamp:
                    return "timestamp";
                case AvailableTypes.Int:
                    return "int";
                case AvailableTypes.BigInt:
                    return "bigint";
                case AvailableTypes.Double:
                    return "double";
                case AvailableTypes.Float:
                    return "float";
                case AvailableTypes.String:
                    return "string";
                case AvailableTypes.Any:
                    return "generic";
                default:
                    return "Unrecognized";
            }
        }

        /// <summary>
        /// True when the two values share at least one set bit, which treats AvailableTypes as
        /// flags; two identical single-bit values test true, and two different single-bit values
        /// test false.
        /// </summary>
        public static bool IsIn(AvailableTypes amI, AvailableTypes here)
        {
            return ((amI & here) != 0);
        }
    }
}
