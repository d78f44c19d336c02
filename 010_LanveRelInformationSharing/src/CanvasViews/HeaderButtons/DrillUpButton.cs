/*
 * A canvas header button that moves a chart's data one level up. IsValid offers it only for hosted
 * chart documents whose linked grid has a non-root set item. SetElement caches that chart and item
 * and builds a tooltip naming the level left and the level reached. ExecuteButton drills up
 * through the item's parent, refreshes the chart, drops the cache and updates the header so the
 * button is reassessed.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;

using Prism.Runtime.Common;
using Prism.Runtime.Common.Controls;
using Prism.Runtime.Common.Resources;
using LanveRel.InformationSharing.Documents;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Chart;
using IElements = LanveRel.Visualization.Canvas.Interfaces;

using CanvasHeader = LanveRel.Visualization.Canvas.CanvasHeader;

namespace LanveRel.InformationSharing.CanvasViews.HeaderButtons
{
    public class DrillUpButton : CanvasHeader.HeaderButton
    {
        public DrillUpButton(Canvas owner) 
            : base(owner, typeof(DrillUpButton).Name)
        {
            _image = ResourceExtractor.GetImage("CanvasHeaderButtons.drillup.png");
            // Placeholder tooltip, which SetElement replaces with one that names the levels.
            Tooltip = new TooltipData("Drill up");
        }

        private ChartDocument _chart;
        private SetItem _potentialSetItem;

        /// <summary>
        /// Takes the first SetItem that is not the root, in the order EnumerateAll yields the
        /// linked grid's panel items; returns null when there is none.
        /// </summary>
        private SetItem TryGetSetItem(ChartDocument cdoc)
        {
            return cdoc.LinkedGridDocument.Data.Panels.EnumerateAll().OfType<SetItem>().FirstOrDefault(item => !item.IsRoot);
        }

        private String GenerateTooltipText(ChartDocument cdoc, SetItem sitem)
        {
            StringBuilder sb = new StringBuilder();
            TooltipData.AppendHeaderText(sb, "Drill Up");
            TooltipData.AppendNewLine(sb);
            TooltipData.AppendNewLine(sb);
            TooltipData.AppendBodyStart(sb);
            TooltipData.AppendText(sb, "Drill-up from ");
            TooltipData.AppendBold(sb, sitem.Caption);
            TooltipData.AppendText(sb, " to ");
            TooltipData.AppendBold(sb, sitem.Parent.Caption);
            TooltipData.AppendBodyEnd(sb);

            return sb.ToString();
        }

        /// <summary>
        /// Relies on the fields cached by SetElement; both are cleared after the refresh, so a
        /// later click needs a new SetElement.
        /// </summary>
        protected override void ExecuteButton(CanvasHeader.ButtonExeArgs args)
        {
            ((SetItem)_potentialSetItem.Parent).DrillUp(false, true);
            _chart.CreateContextCommand("IntelliApp_RefreshElement").Execute();

            _potentialSetItem = null;
            _chart = null;

            _element.Canvas.ElementsManager.CanvasHeader.Update();
        }


        protected override bool IsValid(IElements.ICanvasHeaderOwner element)
        {
            // Only available for charts

            var host = element as IElements.IElementHostVisual;

            if (host == null)
            {
                return false;
            }

            var cdoc = host.Content.Document as ChartDocument;

            return cdoc != null && TryGetSetItem(cdoc) != null;
        }

        protected override void ClearElement()
        {
            base.ClearElement();

            _chart = null;
            _potentialSetItem = null;
        }

        /// <summary>
        /// Expects an element that hosts a ChartDocument with a non-root set item, as IsValid
        /// checks; a null element returns right after the base call.
        /// </summary>
        protected override void SetElement(IElements.ICanvasHeaderOwner element)
        {
            base.SetElement(element);

            if (element == null)
            {
                return;
            }

            _chart = (_element as IElements.IElementHostVisual).Content.Document as ChartDocument;
            _potentialSetItem = TryGetSetItem(_chart);
            Tooltip = new TooltipData(GenerateTooltipText(_chart, _potentialSetItem));
        }
    }
}
