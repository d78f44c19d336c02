/*
 * A header button that moves a paged query forward by one page and then reloads the data.
 * SetElement stores the target when an element is attached: for a chart, the chart's linked grid
 * document holds the query, and the chart is kept so it can be refreshed through RefreshCommand;
 * for any other element, the hosted document is used directly as the widget. IsValid decides from
 * the element alone whether the button applies. ExecuteButton reads the fields that SetElement
 * filled in.
 */
using System.Windows;
using System.Windows.Controls;
using LanveRel.InformationSharing.Documents;
using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.CanvasHeader;
using LanveRel.Visualization.Canvas.Interfaces;
using Prism.Runtime.Common.Resources;
using Prism.Runtime.AES.Documents;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices;
using Prism.Runtime.Common.Controls;
using Canvas = LanveRel.Visualization.Canvas.Canvas;

namespace LanveRel.InformationSharing.CanvasViews.HeaderButtons
{
	public class NextPageButton : HeaderButton
	{
		#region fields

        /// <summary>
        /// The widget whose QueryBuilder holds the paging offset and page size; for a chart this is
        /// the linked grid, not the chart.
        /// </summary>
        private IWidgetV2 _widget;
        /// <summary>
        /// Non-null only while the hosted document is a chart; ExecuteButton uses this to choose
        /// the chart refresh path.
        /// </summary>
        private ChartDocument _nastyChart;

		#endregion fields

		#region constructors

		public NextPageButton(Canvas owner)
            : base(owner, typeof(NextPageButton).Name)
		{
            _image = ResourceExtractor.GetImage("CanvasHeaderButtons.next.png");
            Tooltip = new TooltipData("Move to next page");
		}
		#endregion constructors

		#region methods

        /// <summary>
        /// Adds one page size to the offset, so offset 0 with page size 50 becomes 50; there is no
        /// upper clamp here, so IsValid is what stops paging past the data.
        /// </summary>
        protected override void ExecuteButton(ButtonExeArgs args)
        {
            _widget.Data.QueryBuilder.PagedResultRowOffset += _widget.Data.QueryBuilder.PagedResultRowCount;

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
        /// Gives true only for a host visual whose widget has paging turned on with a positive page
        /// size, and, for grids, only while the current page is full.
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

                // A linked grid owned by some other parent disables the button for this chart.
                if (widget.Parent != visual.Content.Document)
                {
                    return false;
                }
            }
			else
			{
                widget = visual.Content.Document as IWidgetV2;
			}

            // For a grid, the ColumnsPanel item count is subtracted from the matrix row count and
            // compared with the page size: 53 rows minus 3 is 50, and 50 >= 50 allows Next; 43
            // minus 3 is 40, which is under 50, so the button is disabled.
            return widget != null && widget.Data.QueryBuilder.IsPagedQuery && widget.Data.QueryBuilder.PagedResultRowCount > 0
                && (!(widget is GridDocument) || (((GridDocument)widget as GridDocument).Report.Matrix.RowCount - ((GridDocument)widget as GridDocument).GetWidgetData().Panels.Get<ColumnsPanel>().Count >= widget.Data.QueryBuilder.PagedResultRowCount));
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

            // Both fields are cleared before they are reassigned, so a chart from an earlier
            // element is not kept when the new document is not a chart.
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
