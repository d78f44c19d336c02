using System;
using System.Text;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Runtime.Common.Controls;

namespace LanveRel.InformationSharing.Common.Tooltips
{
	/// <summary>
	/// Tooltip of a failed query: the data explorer's error node (QueryErrorVI) passes the query
	/// error, the widget's error banner (QueryErrorElement) passes the full error text.
	/// </summary>
	public class QueryErrorTooltipData : TooltipData
	{
		public QueryErrorTooltipData(QueryError error)
			: this(error == null ? String.Empty : error.Message)
		{
		}

		public QueryErrorTooltipData(string error) : base(String.Empty)
		{
			this.TitleText = "Error occured in last Query";
			StringBuilder builder = new StringBuilder();
			AppendBodyStart(builder);
			AppendText(builder, ReplaceIllegalChars(error ?? String.Empty));
			AppendBodyEnd(builder);
			this.BodyText = builder.ToString();
		}
	}
}
