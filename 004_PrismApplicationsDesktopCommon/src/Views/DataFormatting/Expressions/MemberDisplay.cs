/*
 * Builds HTML tooltip content for completion items. Keywords, parameters, placeholders, measures
 * and dimensions get fixed description blocks, while functions and calculations sharing a name get
 * a combined listing. Each method assembles the markup with a StringBuilder and wraps it in an
 * HtmlContentProvider for the editor.
 */
using System.Collections.Generic;

using ActiproSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt;
using ActiproSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation;

using LanveRel.InformationSourceManager.Expressions.Syntax;

using NQuery;
using NQuery.Runtime;
using System.Text;

namespace Prism.Applications.Desktop.Common.Views.DataFormatting.Expressions
{
	public class MemberDisplay
	{
		private Functions _functions;
		private Calculations _calculations;

		public MemberDisplay(Functions functions, Calculations calculations)
		{
			this.Functions = functions;
			this.Calculations = calculations;
		}

		public Functions Functions
		{
			get { return _functions; }
			private set { _functions = value; }
		}

		public Calculations Calculations
		{
			get { return _calculations; }
			private set { _calculations = value; }
		}

		/// <summary>
		/// Matching ignores case, so "INT32" gives "int". Any other name is returned exactly as
		/// passed, and a null name throws.
		/// </summary>
		public string GetDatatypeDisplay(string typeName)
		{
			switch (typeName.ToLower())
			{
				case "int16":
					return "small int";

				case "int32":
					return "int";

				case "int64":
					return "big int";

				default:
					return typeName;
			}
		}

		public IContentProvider GetKeywordDescription(string keyword)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(string.Format("<span style=\"color: #2F4F4F\">{0}</span><br/>", keyword));
			sb.Append("<span style=\"font-weight: bold\">Description: </span>  ");
			sb.Append("Language Reserved Keyword");
			return new HtmlContentProvider(sb.ToString());
		}

		/// <summary>
		/// An empty list gives null, so the item has no tooltip. One calculation gives its own
		/// display text. Three give a "3 Options:" heading followed by each display, separated by
		/// blank lines.
		/// </summary>
		public IContentProvider GetCalculationsDescription(List<Calculation> calculations)
		{
			switch (calculations.Count)
			{
				case 0:
					return null;

				case 1:
					return new HtmlContentProvider(calculations[0].DisplayAs(DisplayType.MixedCompact));

				default:
					StringBuilder sb = new StringBuilder();
					sb.Append(string.Format("<span style=\"text-decoration: underline; color: #009900\">{0} Options:</span>", calculations.Count));
					foreach (Calculation calculation in calculations)
					{
						sb.Append("<br/><br/>");
						sb.Append(calculation.DisplayAs(DisplayType.MixedCompact));
					}
					return new HtmlContentProvider(sb.ToString());
			}
		}

		/// <summary>
		/// Uses the same count rules as GetCalculationsDescription: null for none, the bare display
		/// for one, and a numbered heading for more.
		/// </summary>
		public IContentProvider GetFunctionsDescription(List<Function> functions)
		{
			switch (functions.Count)
			{
				case 0:
					return null;

				case 1:
					return new HtmlContentProvider(functions[0].DisplayAs(DisplayType.MixedCompact));

				default:
					StringBuilder sb = new StringBuilder();
					sb.Append(string.Format("<span style=\"text-decoration: underline; color: #009900\">{0} Options:</span>", functions.Count));
					foreach (Function function in functions)
					{
						sb.Append("<br/><br/>");
						sb.Append(function.DisplayAs(DisplayType.MixedCompact));
					}
					return new HtmlContentProvider(sb.ToString());
			}
		}

		public IContentProvider GetParameterDescription(NQuery.Runtime.ParameterBinding parameter)
		{
			StringBuilder sb = new StringBuilder();
			// The "@" is added here for display, whether or not the name already starts with one.
			sb.Append(string.Format("<span style=\"color: #2F4F4F\">{0}</span><br/>", "@" + parameter.Name));
			sb.Append("<span style=\"font-weight: bold\">Description: </span>  ");
			sb.Append("Preset parameter");
			return new HtmlContentProvider(sb.ToString());
		}

		public IContentProvider GetPlaceholderDesciption(NQuery.Runtime.PlaceholderBinding placeholder)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(string.Format("<span style=\"color: #2F4F4F\">{0}</span><br/>", placeholder.Name));
			sb.Append("<span style=\"font-weight: bold\">Description: </span>  ");
			sb.Append("Widget");
			return new HtmlContentProvider(sb.ToString());
		}

		public IContentProvider GetMeasureDescription(NQuery.Runtime.MeasureBinding measure)
		{
			StringBuilder sb = new StringBuilder();
			// The name is always shown bracketed here, whatever bracket mode the acceptor uses for
			// insertion.
			sb.Append(string.Format("<span style=\"color: #2F4F4F\">{0}</span><br/>", string.Format("[{0}]", measure.Name)));
			sb.Append("<span style=\"font-weight: bold\">Description:</span>  ");
			sb.Append("\tMeasure");
			return new HtmlContentProvider(sb.ToString());
		}

		public IContentProvider GetDimensionDescription(NQuery.Runtime.DimensionBinding dimension)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(string.Format("<span style=\"color: #2F4F4F\">{0}</span><br/>", string.Format("[{0}]", dimension.Name)));
			sb.Append("<span style=\"font-weight: bold\">Description:</span>  ");
			sb.Append("\tDimension");

			sb.Append("<br/>");
			sb.Append("<span style=\"font-weight: bold\">Type:</span>  ");
			// The type line follows the runtime subtype; any other dimension subtype prints
			// "Unresolved type".
			if (dimension is TimeDimensionBinding)
				sb.Append("\t\tDate-Time");
			else if (dimension is TextDimensionBinding)
				sb.Append("\t\tText");
			else if (dimension is NumericDimensionBinding)
				sb.Append("\t\tNumeric");
			else
				sb.Append("\t\tUnresolved type");

			return new HtmlContentProvider(sb.ToString());
		}

		/// <summary>
		/// Only measures and dimensions produce content; every other member binding returns null.
		/// Measure is tested first.
		/// </summary>
		public IContentProvider GetMemberDescription(MemberBinding member)
		{
			if (member is MeasureBinding)
				return GetMeasureDescription(member as MeasureBinding);
			else if (member is DimensionBinding)
				return GetDimensionDescription(member as DimensionBinding);
			else
				return null;
		}
	}
}
