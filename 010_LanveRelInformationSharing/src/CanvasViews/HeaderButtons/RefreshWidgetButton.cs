/*
 * Header button that refreshes the selected widget's data and describes its last query in the
 * tooltip. SetElement resolves the widget from the element, looking inside grid and chart
 * containers. ReBuildTooltip reads the widget's QueryInfo and writes a header, "Updated" or
 * "Refreshed", the age of the last run, and notes on caching or row limits. ExecuteButton runs the
 * widget's refresh context command with metadata and data-source updating turned on.
 */
#region Usings

using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Query;
using LanveRel.IntelliAppServices.Tools;
using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.CanvasHeader;
using LanveRel.Visualization.Canvas.GraphicElements.Grid;
using LanveRel.Visualization.Canvas.Interfaces;
using LanveRel.Visualization.Chart;
using Prism.Runtime.Common.Controls;
using Prism.Runtime.Common.Resources;

#endregion

namespace LanveRel.InformationSharing.CanvasViews.HeaderButtons
{
	/// <summary>
	/// Canvas Header Button.
	/// </summary>
	public class RefreshWidgetButton : HeaderButton
	{
		#region Constants

		/// <summary>
		/// Key for Helper
		/// </summary>
		public const string _Key = "HeaderButton_RefreshWidget";

		#endregion

		#region Members

		private IWidget _widget;

		#endregion

		#region Constructor

		public RefreshWidgetButton(Core.Visualization.Canvas.Canvas owner)
			: base(owner, _Key)
		{
			_image = ResourceExtractor.GetImage("CanvasHeaderButtons.refresh_widget.png");
		}

		#endregion

		/// <summary>
		/// Adds notes only when the last query came from cache or was limited. A null qinfo, or
		/// neither flag set, leaves the text untouched. When both are set, the limit note starts on
		/// a new line with an extra "*", so it reads "** Attention…".
		/// </summary>
		public static void GenerateAdditionalQueyInfoText(StringBuilder text, QueryInfo qinfo)
		{
			if(qinfo == null)
			{
				return;
			}

			if(qinfo.IsLastQueryCached == false && qinfo.IsLastQueryLimited == false)
			{
				return;
			}

			TooltipData.AppendNewLine(text);
			TooltipData.AppendNewLine(text);
			// This font span is closed by AppendFontEnd at the end of the method. The bold start
			// and end inside it are paired within the limited branch.
			TooltipData.AppendFontSizeColorStart(text, Color.Navy, 7.5f);

			if(qinfo.IsLastQueryCached)
			{
				TooltipData.AppendBold(text, "* Last Results came from cache.");
			}

			if(qinfo.IsLastQueryLimited)
			{
				TooltipData.AppendBoldStart(text);
					if(qinfo.IsLastQueryCached)
					{
						TooltipData.AppendNewLine(text);
						TooltipData.AppendText(text, "*");
					}
					TooltipData.AppendText(text, "* Attention: Query was applied on the first 2000 rows of data (Free License)");
				
				TooltipData.AppendBoldEnd(text);
			}

			TooltipData.AppendFontEnd(text);
		}

		protected override void ReBuildTooltip()
		{
			StringBuilder statText = new StringBuilder();
			TooltipData.AppendHeaderText(statText, "Refresh Widget");

			QueryInfo qinfo = QueryTools.GetQueryInfo(_widget, false);
			// Without query info the tooltip holds only the header.
			if(qinfo != null)
			{
				TooltipData.AppendNewLine(statText);
				TooltipData.AppendNewLine(statText);
				TooltipData.AppendBodyStart(statText);
				// "Updated" is used when the last results came from cache, "Refreshed" otherwise.
				// The age text is appended straight after it.
				statText.Append(qinfo.IsLastQueryCached ? "Updated" : "Refreshed");
				AppendLastQueryTimeText(statText, qinfo.LastExecutionTime);			
				TooltipData.AppendNewLine(statText);
				GenerateAdditionalQueyInfoText(statText, qinfo);
				TooltipData.AppendBodyEnd(statText);
			}


			Tooltip = new TooltipData(statText.ToString());
		}

		#region Methods

		protected override void ExecuteButton(ButtonExeArgs args)
		{
			// The context command with this name is expected to be a RefreshCommand. Both flags
			// are set before Execute so that the refresh also updates metadata and the data
			// source.
			RefreshCommand cmd = _widget.CreateContextCommand("IntelliApp_RefreshElement") as RefreshCommand;
			cmd.UpdatePrismMetadata = true;
			cmd.IsUpdatingDatasource = true;
			cmd.Execute();
		}

		protected override void ClearElement()
		{
			base.ClearElement();
			_widget = null;
		}

		protected override void SetElement(ICanvasHeaderOwner element)
		{
			base.SetElement(element);
			_widget = null;
			if (element == null)
			{
				return;
			}

			IElementVisual eVis = null;

			if (_element is GridContainer)
			{
				eVis = (_element as GridContainer).Grid as IElementVisual;
			}
			else if (_element is ChartContainer)
			{
				eVis = (_element as ChartContainer).Chart as IElementVisual;
			}
			else
			{
				eVis = _element as IElementVisual;
			}

			if (eVis == null)
			{
				throw new InvalidOperationException(_element + " Isn't IElementView");
			}

			_widget = eVis.Document as IWidget;

			if (_widget == null)
			{
				throw new InvalidOperationException(eVis.Document.Title + " Isn't IWidget");
			}
		}

		/// <summary>
		/// Writes "&lt;unit&gt; &lt;name&gt; ago" and uses the singular name only when unit is
		/// exactly 1. For example, (1, "minute", "minutes") gives "1 minute ago", and (0, …) gives
		/// "0 minutes ago".
		/// </summary>
		private static void AppendLastQueryTimeUnit(StringBuilder t, int unit, string singleUnitName, string multiUnitName)
		{
			t.Append(unit);
			t.Append(' ');
			if (unit == 1)
			{
				t.Append(singleUnitName);
			}
			else
			{
				t.Append(multiUnitName);
			}

			t.Append(" ago");
		}

		/// <summary>
		/// Chooses the largest unit that the elapsed time has reached and truncates toward zero.
		/// For example, 90 s is 1.5 minutes, which gives "1 minute ago". 30 h is 1.25 days, which
		/// gives "Yesterday, at &lt;time&gt;". 3.5 days gives "3 days ago (&lt;date&gt;,
		/// &lt;time&gt;)".
		/// </summary>
		private static void AppendLastQueryTimeText(StringBuilder t, DateTime lastExecutionTime)
		{
			// Measured against local DateTime.Now. A lastExecutionTime in the future gives a
			// negative span, which falls into the milliseconds branch.
			TimeSpan trs = DateTime.Now.Subtract(lastExecutionTime);
			if (trs.TotalSeconds < 1)
			{
				AppendLastQueryTimeUnit(t, (int)trs.TotalMilliseconds, "ms", "ms");
			}
			else if (trs.TotalMinutes < 1)
			{
				AppendLastQueryTimeUnit(t, (int)trs.TotalSeconds, "second", "seconds");
			}
			else if (trs.TotalHours < 1)
			{
				AppendLastQueryTimeUnit(t, (int)trs.TotalMinutes, "minute", "minutes");
			}
			else if (trs.TotalDays < 1)
			{
				AppendLastQueryTimeUnit(t, (int)trs.TotalHours, "hour", "hours");
			}
			else if (trs.TotalDays < 2)
			{
				t.Append("Yesterday, at ");
				t.Append(lastExecutionTime.ToShortTimeString());
			}
			else
			{
				AppendLastQueryTimeUnit(t, (int)trs.TotalDays, "day", "days");

				t.Append(" (");
				t.Append(lastExecutionTime.ToShortDateString());
				t.Append(", ");
				t.Append(lastExecutionTime.ToShortTimeString());
				t.Append(')');
			}
		}

		#endregion

	}
}
