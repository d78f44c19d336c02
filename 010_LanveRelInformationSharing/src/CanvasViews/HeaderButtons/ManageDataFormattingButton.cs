/*
 * A canvas header button that opens the data-formatting editor for a widget. SetElement picks the
 * widget whose data is formatted and, for charts, keeps the chart itself as an override. It then
 * enables the button and sets its tooltip according to whether a data source is attached.
 * ExecuteButton hands both widgets to the EditFormatting command.
 */
using System;
using System.Text;

using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Resources;
using LanveRel.InformationSharing.UICommands;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Data;
using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Chart;
using Prism.Runtime.AES;
using Prism.Runtime.Common.Controls;
using Prism.Runtime.Common.Resources;
using IElements = LanveRel.Visualization.Canvas.Interfaces;

using CanvasHeader = LanveRel.Visualization.Canvas.CanvasHeader;

namespace LanveRel.InformationSharing.CanvasViews.HeaderButtons
{
   public class ManageDataFormattingButton : CanvasHeader.HeaderButton
    {
        #region Fields
        public const string _Key = "HeaderButton_ManageDataFormatting";
        IWidgetV2 _widget;
        IWidget _overridenWidget;
        #endregion Fields

        #region Cons

        public ManageDataFormattingButton(Canvas owner)
            : base(owner, _Key)
        {
            _image = ResourceExtractor.GetImage("CanvasHeaderButtons.editformatting.png");
        }

        #endregion Cons

        #region Overriden Methods
        /// <summary>
        /// Uses the widgets chosen in SetElement; _overridenWidget is null for anything but a chart
        /// container.
        /// </summary>
        protected override void ExecuteButton(CanvasHeader.ButtonExeArgs args)
        {
            EditFormatting command = new EditFormatting(_widget.GetEnvironment(), _widget, _overridenWidget);
            command.Execute();
        }

        #endregion Overriden Methods

        #region Overriden Properties
        protected override void SetElement(IElements.ICanvasHeaderOwner element)
        {
            base.SetElement(element);

            // Both fields are reset first, so a previous element's widgets never carry over to a
            // null or different element.
            _widget = null;
            _overridenWidget = null;

            if (element == null)
            {
                return;
            }

            // Getting the linked document
            if (_element is ChartContainer)
            {
                // For a chart container, the formatting target is the chart's linked grid
                // document, and the chart is kept as the override whose title the tooltip shows.
                ChartDocument chart = (ChartDocument)((IElements.IElementVisual)(_element as ChartContainer).Chart).Document;
                _overridenWidget = chart;
                _widget = chart.LinkedGridDocument;
            }
            else
            {
                _overridenWidget = null;
                // Any other element must host a document implementing IWidgetV2; the direct cast
                // throws otherwise, and a null document reaches the exception below.
                _widget = (IWidgetV2)(_element as IElements.IElementHostVisual).Content.Document;
            }

            if (_widget == null)
            {
                throw new InvalidOperationException(element + " Isn't IWidget");
            }

            StringBuilder tooltiptextValue = new StringBuilder();

            // When no data is not binded data formating popup should be disabled
            if (string.IsNullOrEmpty(_widget.DataSourceDID))
            {
                // Reached when DataSourceDID is null or empty: the button is disabled, and the
                // tooltip explains why instead of naming a widget.
                Enabled = false;
                TooltipData.AppendHeaderText(tooltiptextValue, "Cannot edit data-formatting when no data is attached to widget.");
            }
            else
            {
                Enabled = true;
                TooltipData.AppendHeaderText(tooltiptextValue, String.Format(WpfTooltulItems.EditFormattingTooltip,(_overridenWidget == null ? _widget.Title : _overridenWidget.Title)));
            }

            Tooltip = new TooltipData(tooltiptextValue.ToString());
        } 
        #endregion Overriden Properties
    }
}
