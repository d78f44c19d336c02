/*
 * Builds the tooltip body for an indicator widget. It reads the widget's panels and picks out the
 * non-empty measures panel and the calculations panel. It then shows the first measure's formula
 * when that measure is calculated, and the first masked value, followed by the calculations and
 * query info. When measures or members are missing, it falls back to the empty-widget text, and if
 * reading the panels fails, the exception is reported and an error message is returned.
 */
using System;
using System.Text;
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Online;
using LanveRel.IntelliAppServices;
using Prism.Runtime.Common.Controls;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.Common.Collections;
using Prism.Libraries.QuestionComposition.Data.Calculations;

namespace LanveRel.InformationSharing.Common.Tooltips
{
    public class IndicatorTooltipData : WidgetTooltipData
    {
        public IndicatorTooltipData(IndicatorDocument indicator)
            : base(indicator)
        {
            PrismNullArgumentException.VerifyNotNull(indicator, "indicator");
        }

        protected override string GenerateText(IWidget widget)
        {
            WidgetPanel[] panels = null;
            try
            {
                // Reading Panels can throw. The exception is wrapped with a 'Tooltip.<type name>'
                // context and reported, and the tooltip shows a fixed error string instead of
                // failing.
                panels = widget.Panels;
            }
            catch (Exception e)
            {
                ErrorReporting.ReportException(new PrismExceptionWrap(e, true, "Tooltip." + widget.GetType().Name));
                return "An error occured while generating tooltip";
            }
            StringBuilder builder = new StringBuilder();
            IndicatorDocument indicatorDocument = widget as IndicatorDocument;
            WidgetPanel valuePanel = null;
            WidgetPanel calculationsPanel = null;
            // When several panels match, the last match of each kind wins. An empty measures panel
            // is ignored, so a widget whose only measures panel is empty falls through to the
            // empty-widget text.
            for (int i = 0; i < panels.Length; i++)
            {
                if (panels[i].Type == PanelType.Measures && !panels[i].IsEmpty)
                    valuePanel = panels[i];
                else if (panels[i].Type == PanelType.Calculations)
                    calculationsPanel = panels[i];
            }
            if (valuePanel != null && valuePanel.Sets.Count > 0)
            {
                Set set = valuePanel.Sets[0] as Set;
                if (set.Members.Members.Count > 0)
                {
                    // Describes only the first member of the first set, even when the set holds
                    // more.
                    IMember measure = set.Members.Members[0];
                    //Display formula for calculated measures
                    AppendBodyStart(builder);
                    if (measure is CalculatedMember)
                    {
                        AppendBold(builder, "Formula");
                        MemberTooltipData.GenerateSingleLineCalcMeasureText(builder, measure as CalculatedMember);
                        AppendNewLine(builder);
                    }
                    AppendBold(builder, "Value = ");
                    // The values pass through MaskValues before they are shown, and only the first
                    // resulting string is displayed.
                    string[] values = indicatorDocument.MaskValues(indicatorDocument.IndicatorElement.Values);
                    if (values != null && values.Length > 0)
                    {
                        AppendText(builder, values[0]);
                    }
                    else
                    {
                        GenerateEmptyWidgetText(widget);
                    }
                    AppendBodyEnd(builder);
                    AppendNewLine(builder);
                }
                else
                {
                    return GenerateEmptyWidgetText(widget);
                }
            }
            else
            {
                return GenerateEmptyWidgetText(widget);
            }
            if (calculationsPanel != null)
            {
                GeneratePanelText(builder, calculationsPanel, true);
            }
            GenerateAdditionQueryInfoText(builder, widget);

            return builder.ToString();
        }
    }
}
