/*
 * Maps the text used in the XML definitions to TypeGroup and ReturnType values, and turns a
 * ReturnType into the label shown in tooltips. Every string match is exact and case-sensitive.
 */
namespace LanveRel.InformationSourceManager.Expressions.Syntax
{
	public class SyntaxTools
	{
		#region Constants

		/// <summary>
		/// Textual Type Group Name
		/// </summary>
		public const string TYPE_GROUP_TEXT = "Textual";

		/// <summary>
		/// Mathematic Type Group Name
		/// </summary>
		public const string TYPE_GROUP_MATH = "Mathematic";

		/// <summary>
		/// DateTime Type Group Name
		/// </summary>
		public const string TYPE_GROUP_DATETIME = "Date-Time";

		/// <summary>
		/// Conditional Type Group Name
		/// </summary>
		public const string TYPE_GROUP_CONDITIONAL = "Conditional";

		/// <summary>
		/// Misc Type Group Name
		/// </summary>
		public const string TYPE_GROUP_MISC = "Misc";

		#endregion // Constants

		#region Methods

		public static TypeGroup GetTypeGroup(string xmlFunctionGroupName)
		{
			switch (xmlFunctionGroupName)
			{
				// Group names must match these constants exactly, including the hyphen in
				// Date-Time; anything else, including null, falls back to Textual.
				case TYPE_GROUP_TEXT:
					return TypeGroup.Textual;

				case TYPE_GROUP_MATH:
					return TypeGroup.Mathematic;

				case TYPE_GROUP_DATETIME:
					return TypeGroup.DateTime;

				case TYPE_GROUP_CONDITIONAL:
					return TypeGroup.Conditional;

				case TYPE_GROUP_MISC:
					return TypeGroup.Misc;

				default:
					return TypeGroup.Textual;
			}
		}

		public static ReturnType GetReturnType(string typeXmlText)
		{
			// Type names are lowercase tokens, so "Double" or "Bool" map to Invalid; "any" gives
			// Generic, which MembersBase treats as matching every return type.
			switch (typeXmlText)
			{
				case "double":
				return ReturnType.Number;

				case "datetime":
				return ReturnType.DateTime;

				case "bool":
				return ReturnType.Boolean;

				case "string":
				return ReturnType.Text;

				case "any":
				return ReturnType.Generic;

				default:
				return ReturnType.Invalid;
			}
		}

		public static string GetTypeDisplay(ReturnType type)
		{
			switch (type)
			{
				case ReturnType.Generic:
				return "generic";

				case ReturnType.Boolean:
				// The C# literal yields the display text true\false with a single backslash.
				return "true\\false";

				case ReturnType.DateTime:
				return "date";

				case ReturnType.Number:
				return "number";

				case ReturnType.Text:
				return "string";

				// Invalid, and any value not listed here, shows as Unrecognized.
				case ReturnType.Invalid:
				default:
				return "Unrecognized";
			}
		}

		#endregion // Methods
	}
}
