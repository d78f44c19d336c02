/*
 * A header button that moves a paged query back by one page, clamped at zero, and then reloads the
 * data. SetElement stores the target widget, which for a chart is its linked grid, and stores the
 * chart itself so the chart is refreshed through RefreshCommand. IsValid offers the button only
 * while the offset is above zero. ExecuteButton depends on the fields that SetElement set.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using LanveRel.InformationSharing.Documents;
using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.CanvasHeader;
using LanveRel.Visualization.Canvas.Interfaces;
using Prism.Runtime.Common.Resources;
using Prism.Runtime.AES.Documents;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices;
using Prism.Runtime.Common.Controls;
using Canvas = LanveRel.Visualization.Canvas.Canvas;

namespace LanveRel.InformationSharing.CanvasViews.HeaderButtons
{
	public class PreviousPageButton : HeaderButton
	{
		#region fields

        /// <summary>
        /// Holds the paging state; for a chart this is the linked grid document.
        /// </summary>
        private IWidgetV2 _widget;
        /// <summary>
        /// Set only when the hosted document is a chart, and selects which refresh path
        /// ExecuteButton takes.
        /// </summary>
        private ChartDocument _nastyChart;

		#endregion fields

		#region constructors

		public PreviousPageButton(Canvas owner)
            : base(owner, typeof(PreviousPageButton).Name)
		{
            _image = ResourceExtractor.GetImage("CanvasHeaderButtons.prev.png");

            Tooltip = new TooltipData("Move to Previous page");
		}
		#endregion constructors

		#region methods

        protected override void ExecuteButton(ButtonExeArgs args)
        {
            // Clamped at zero: offset 30 with page size 50 gives Max(0, -20) = 0 rather than a
            // negative offset.
            _widget.Data.QueryBuilder.PagedResultRowOffset = Math.Max(0, _widget.Data.QueryBuilder.PagedResultRowOffset - _widget.Data.QueryBuilder.PagedResultRowCount);

            if (_nastyChart != null)
            {
                RefreshCommand.Execute(_nastyChart, new IWidget[] { _nastyChart }, false, false, false);
            }
            else
            {
                _widget.Data.Refresh(false, true);
            }
        }

        /// <summary>
        /// Unlike Next, this check does not look at page size or row counts; a positive offset on a
        /// paged query is enough.
        /// </summary>
        protected override bool IsValid(ICanvasHeaderOwner element)
        {
            IElementHostVisual visual = element as IElementHostVisual;

            if (visual == null)
            {
                return false;
            }

            IWidgetV2 widget = null;

            if (visual.Content.Document is ChartDocument)
            {
                widget = ((ChartDocument)visual.Content.Document).LinkedGridDocument;

                // The button is not offered when the chart's linked grid belongs to a different
                // parent.
                if (widget.Parent != visual.Content.Document)
                {
                    return false;
                }
            }	
			else
			{
                widget = visual.Content.Document as IWidgetV2;
			}

            return widget != null && widget.Data.QueryBuilder.IsPagedQuery && widget.Data.QueryBuilder.PagedResultRowOffset > 0;
        }

        protected override void ClearElement()
        {
            base.ClearElement();

            _widget = null;
            _nastyChart = null;
        }

        protected override void SetElement(ICanvasHeaderOwner element)
        {
            base.SetElement(element);

            // Cleared first so that a stale chart reference does not survive a switch to a
            // non-chart element.
            _widget = null;
            _nastyChart = null;

            if (element == null)
            {
                return;
            }

            IElementHostVisual visual = element as IElementHostVisual;

            if (visual.Content.Document is ChartDocument)
            {
                _nastyChart = (ChartDocument)visual.Content.Document;
                _widget = _nastyChart.LinkedGridDocument;
            }
			else
			{
                _widget = visual.Content.Document as IWidgetV2;
			}
        }

		#endregion methods
	}
}
