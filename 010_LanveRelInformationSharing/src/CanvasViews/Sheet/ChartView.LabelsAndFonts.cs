using System;

using Dundas.Charting.WinControl;
using Prism.Runtime.Common.ValueMasks;

namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
    public partial class ChartView : LanveRel.Visualization.Chart.CanvasChart, ITitledElement, LanveRel.Visualization.Canvas.Interfaces.IElementVisual, Prism.Runtime.AES.IntelliTheme.IThemedVisual
    {
        #region Internal methods

        /// <summary>
        /// Converts the selected axis labels or data labels to a percent format, keeping the
        /// decimal count derived from the current format. For axis selections it returns the
        /// resolved axis after updating its LabelStyle, the matching value mask and the Y-axis
        /// labels. For data-label selections, data points and any other type it returns null. For
        /// axis selections oSelectedChartObject must be an Axis or a CustomLabel.
        /// </summary>
        private object UpdateSelectedLabelPercents()
        {
            string sFormat = "";
            int nDecimal = 0;
            Axis oAxis = null;
            switch (oSelectedChartElementType)
            {
                case ChartElementType.AxisLabels:
                case ChartElementType.AxisTitle:
                    // An axis selection may be the Axis itself or one of its CustomLabels. A label
                    // is mapped back to its axis by name through GetAxisFromName, and a label with
                    // no axis ends the method with null.
                    if (oSelectedChartObject is Axis)
                    {
                        oAxis = oSelectedChartObject as Axis;
                    }
                    else
                    {
                        if ((oSelectedChartObject as CustomLabel).GetAxis() == null)
                            return null;
                        oAxis = GetAxisFromName((oSelectedChartObject as CustomLabel).GetAxis().Name);
                    }
                    if (!string.IsNullOrEmpty(oAxis.LabelStyle.Format))
                    {
                        sFormat = oAxis.LabelStyle.Format;
                        // Example: if GetDecimals yields 1 for the current format, the axis format
                        // becomes "P1". An empty format is set to "P2" directly.
                        nDecimal = LanveRel.InformationSharing.Dialogs.Chart.DataLabelsEditor.GetDecimals(sFormat);
                        sFormat = "P" + nDecimal.ToString();
                        oAxis.LabelStyle.Format = sFormat;
                    }
                    else
                        oAxis.LabelStyle.Format = "P2";
                    // Only the Y and Y2 axes have a document value mask, so X axes skip this step.
                    // A mask is replaced only when it is missing or belongs to another category,
                    // so an existing percent mask keeps its own decimals.
                    if (oAxis.Type == AxisName.Y2)
                    {
                        if (oChartDoc.oValueMaskY2 == null || oChartDoc.oValueMaskY2.Category != MaskCategory.Percent)
                            oChartDoc.oValueMaskY2 = ValueMaskFactory.CreateMask(MaskCategory.Percent, nDecimal);
                    }
                    else if (oAxis.Type == AxisName.Y)
                    {
                        if (oChartDoc.oValueMask == null || oChartDoc.oValueMask.Category != MaskCategory.Percent)
                            oChartDoc.oValueMask = ValueMaskFactory.CreateMask(MaskCategory.Percent, nDecimal);
                    }
                    UpdateYaxisLabels();

                    return oAxis;
                case ChartElementType.DataLabel:
                case ChartElementType.DataLabelSymbol:
                    // For data labels the whole series is reformatted, not only the clicked point.
                    // Nothing happens when the hit test found no series.
                    if (oSelectedHitTestChartObject.Series != null)
                    {
                        if (oSelectedHitTestChartObject.Series.YAxisType == AxisType.Primary)
                        {
                            oAxis = ChartArea.AxisY;
                        }
                        else
                        {
                            oAxis = ChartArea.AxisY2;
                        }
                        if (!string.IsNullOrEmpty(oSelectedHitTestChartObject.Series.Label))
                        {
                            sFormat = oSelectedHitTestChartObject.Series.Label;
                            nDecimal = LanveRel.InformationSharing.Dialogs.Chart.DataLabelsEditor.GetDecimals(sFormat);
                            // Example: one decimal gives "#PERCENT{P1}", the Dundas keyword for
                            // each point's share of the series total. The same label is copied to
                            // every point, and LabelFormat is cleared on the series and on each
                            // point so the format lives only in the keyword.
                            sFormat = "#PERCENT{P" + nDecimal.ToString() + "}";
                            oSelectedHitTestChartObject.Series.Label = sFormat;
                            oSelectedHitTestChartObject.Series.LabelFormat = "";
                            for (int dp = 0; dp < oSelectedHitTestChartObject.Series.Points.Count; dp++)
                            {
                                oSelectedHitTestChartObject.Series.Points[dp].Label = sFormat;
                                oSelectedHitTestChartObject.Series.Points[dp].LabelFormat = "";
                            }
                        }
                        else
                        {
                            // With no existing series label, only the series label is set, using
                            // two decimals, and the point labels are left unchanged.
                            sFormat = "#PERCENT{P2}";
                            oSelectedHitTestChartObject.Series.Label = sFormat;
                        }
                    }
                    break;
                case ChartElementType.DataPoint:
                    break;
                default:
                    break;
            }
            return null;
        }

        /// <summary>
        /// Follows the same flow as UpdateSelectedLabelPercents but for currency: axis formats
        /// become "C&lt;n&gt;", data labels become "#VAL{C&lt;n&gt;}", and the value mask category
        /// is Currency.
        /// </summary>
        private object UpdateSelectedLabelCurrency()
        {
            string sFormat = "";
            int nDecimal = 0;
            Axis oAxis = null;
            // With no selected object, the hit-test result's object is used instead, so an axis
            // picked only by hit test can still be resolved.
            if (oSelectedChartObject == null)
                oSelectedChartObject = oSelectedHitTestChartObject.Object;
            switch (oSelectedChartElementType)
            {
                case ChartElementType.AxisLabels:
                case ChartElementType.AxisTitle:
                    if (oSelectedChartObject is Axis)
                    {
                        oAxis = oSelectedChartObject as Axis;
                    }
                    else
                    {
                        if ((oSelectedChartObject as CustomLabel).GetAxis() == null)
                            return null;
                        oAxis = GetAxisFromName((oSelectedChartObject as CustomLabel).GetAxis().Name);
                    }
                    if (!string.IsNullOrEmpty(oAxis.LabelStyle.Format))
                    {
                        sFormat = oAxis.LabelStyle.Format;
                        nDecimal = LanveRel.InformationSharing.Dialogs.Chart.DataLabelsEditor.GetDecimals(sFormat);
                        sFormat = "C" + nDecimal.ToString();
                        oAxis.LabelStyle.Format = sFormat;
                    }
                    else
                        oAxis.LabelStyle.Format = "C2";
                    if (oAxis.Type == AxisName.Y2)
                    {
                        if (oChartDoc.oValueMaskY2 == null || oChartDoc.oValueMaskY2.Category != MaskCategory.Currency)
                            oChartDoc.oValueMaskY2 = ValueMaskFactory.CreateMask(MaskCategory.Currency, nDecimal);
                    }
                    else if (oAxis.Type == AxisName.Y)
                    {
                        if (oChartDoc.oValueMask == null || oChartDoc.oValueMask.Category != MaskCategory.Currency)
                            oChartDoc.oValueMask = ValueMaskFactory.CreateMask(MaskCategory.Currency, nDecimal);
                    }
                    UpdateYaxisLabels();
                    return oAxis;
                case ChartElementType.DataLabel:
                case ChartElementType.DataLabelSymbol:
                    if (oSelectedHitTestChartObject.Series != null)
                    {
                        if (!string.IsNullOrEmpty(oSelectedHitTestChartObject.Series.Label))
                        {
                            sFormat = oSelectedHitTestChartObject.Series.Label;
                            nDecimal = LanveRel.InformationSharing.Dialogs.Chart.DataLabelsEditor.GetDecimals(sFormat);
                            // Example: three decimals give "#VAL{C3}", which shows each point's
                            // value as currency. Here the series LabelFormat is left as it is, and
                            // only each point's LabelFormat is cleared.
                            sFormat = "#VAL{C" + nDecimal.ToString() + "}";
                            oSelectedHitTestChartObject.Series.Label = sFormat;
                            for (int dp = 0; dp < oSelectedHitTestChartObject.Series.Points.Count; dp++)
                            {
                                oSelectedHitTestChartObject.Series.Points[dp].Label = sFormat;
                                oSelectedHitTestChartObject.Series.Points[dp].LabelFormat = "";
                            }
                        }
                        else
                        {
                            sFormat = "#VAL{C2}";
                            oSelectedHitTestChartObject.Series.Label = sFormat;
                        }
                    }
                    break;
                case ChartElementType.DataPoint:
                    break;
                default:
                    break;
            }
            return null;
        }

        /// <summary>
        /// The number counterpart: axis formats become "N&lt;n&gt;" (grouped digits in .NET's N
        /// format), data labels become "#VAL{N&lt;n&gt;}", and the mask category is Number. Like
        /// the percent method, it reads oSelectedChartObject with no hit-test fallback.
        /// </summary>
        private object UpdateSelectedLabelComma()
        {		 
            string sFormat = "";
            int nDecimal = 0;
            Axis oAxis = null;
            switch (oSelectedChartElementType)
            {
                case ChartElementType.AxisLabels:
                case ChartElementType.AxisTitle:
                    if (oSelectedChartObject is Axis)
                    {
                        oAxis = oSelectedChartObject as Axis;
                    }
                    else
                    {
                        if ((oSelectedChartObject as CustomLabel).GetAxis() == null)
                            return null;
                        oAxis = GetAxisFromName((oSelectedChartObject as CustomLabel).GetAxis().Name);
                    }
                    if (!string.IsNullOrEmpty(oAxis.LabelStyle.Format))
                    {
                        sFormat = oAxis.LabelStyle.Format;
                        nDecimal = LanveRel.InformationSharing.Dialogs.Chart.DataLabelsEditor.GetDecimals(sFormat);
                        sFormat = "N" + nDecimal.ToString();
                        oAxis.LabelStyle.Format = sFormat;
                    }
                    else
                        oAxis.LabelStyle.Format = "N2";
                    if (oAxis.Type == AxisName.Y2)
                    {
                        if (oChartDoc.oValueMaskY2 == null || oChartDoc.oValueMaskY2.Category != MaskCategory.Number)
                            oChartDoc.oValueMaskY2 = ValueMaskFactory.CreateMask(MaskCategory.Number, nDecimal);
                    }
                    else if (oAxis.Type == AxisName.Y)
                    {
                        if (oChartDoc.oValueMask == null || oChartDoc.oValueMask.Category != MaskCategory.Number)
                            oChartDoc.oValueMask = ValueMaskFactory.CreateMask(MaskCategory.Number, nDecimal);
                    }
                    UpdateYaxisLabels();
                    return oAxis;
                case ChartElementType.DataLabel:
                case ChartElementType.DataLabelSymbol:
                    if (oSelectedHitTestChartObject.Series != null)
                    {
                        if (!string.IsNullOrEmpty(oSelectedHitTestChartObject.Series.Label))
                        {
                            sFormat = oSelectedHitTestChartObject.Series.Label;
                            nDecimal = LanveRel.InformationSharing.Dialogs.Chart.DataLabelsEditor.GetDecimals(sFormat);
                            sFormat = "#VAL{N" + nDecimal.ToString() + "}";
                            oSelectedHitTestChartObject.Series.Label = sFormat;
                            for (int dp = 0; dp < oSelectedHitTestChartObject.Series.Points.Count; dp++)
                            {
                                oSelectedHitTestChartObject.Series.Points[dp].Label = sFormat;
                                oSelectedHitTestChartObject.Series.Points[dp].LabelFormat = "";
                            }
                        }
                        else
                        {
                            sFormat = "#VAL{N2}";
                            oSelectedHitTestChartObject.Series.Label = sFormat;
                        }
                    }
                    break;
                case ChartElementType.DataPoint:
                    break;
                default:
                    break;
            }
            return null;
        }	

        /// <summary>
        /// Shows the series ordering dialog with two arrays indexed like Series: legend texts as
        /// display names and series names as values. Only an OK result applies the new order, and
        /// the form is disposed in either case.
        /// </summary>
        private void OpenOrderingDialog()
        {
            string[] oSNames = new string[Series.Count];
            string[] oSValues = new string[Series.Count];

            for (int i = 0; i < Series.Count; i++)
            {
                oSValues[i] = Series[i].Name;
                oSNames[i] = Series[i].LegendText;
            }

            LanveRel.InformationSharing.Dialogs.Chart.SeriesOrderingEditor form = new Core.InformationSharing.Dialogs.Chart.SeriesOrderingEditor(oSNames, oSValues);
            if (form.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {                
                se_ApplyButtonClicked(form.GetItems());            
            }
            form.Dispose();
        }

        /// <summary>
        /// Reorders Series to match the dialog items, which are matched back to series by their
        /// Value names. The items are first compared by position with the current order, and if
        /// nothing moved the method returns without marking anything dirty. Every item Value must
        /// name an existing series, and items must not have more entries than Series.
        /// </summary>
        private void se_ApplyButtonClicked(LanveRel.InformationSharing.Dialogs.Chart.ListItem[] items)
        {
            bool IsChanged = false;
            for (int i = 0; i < items.Length; i++)
            {
                if (Series[i].Name != items[i].Value)
                {
                    IsChanged = true;
                    break;
                }
            }
            if (IsChanged == false)
                return;			

            // Pie and doughnut charts show a single series, so the series that will be first is
            // made the shown one before the collection is rebuilt.
            if (HasPieOrDuognut(Series))
                UpdatePieChartSeries(items[0].Value);
            // Series are looked up by name and held in a separate list before Clear, because the
            // names cannot be resolved once the collection is empty. Example: with A, B, C and
            // items C, A, B, the list holds C, A, B and is re-added in that order. Any series not
            // listed in items is not re-added.
            System.Collections.ArrayList oArray = new System.Collections.ArrayList();
            for (int i = 0; i < items.Length; i++)
            {
                oArray.Add(Series[items[i].Value]);
            }
            // The document is flagged as reordered, and the owner is marked dirty once the
            // collection has been rebuilt.
            oChartDoc.IsOrderingChanged = true;
            Series.Clear();
            for (int i = 0; i < oArray.Count; i++)
                Series.Add(oArray[i]);

            oOwner.MakeDirty(false);
        }

        /// <summary>
        /// Makes firstSeries the only enabled series. When it is not already first, it first
        /// receives the current first series' appearance through
        /// ChartDataAdapter.CloneSeriesApppearance, so the shown pie keeps its look. Then each
        /// series is enabled only if its name matches, and UpdatePieSeriesData is told whether that
        /// series is the active one.
        /// </summary>
        private void UpdatePieChartSeries(string firstSeries)
        {
            if (firstSeries != (Series[0].Name))
            {
                Series newFirst = Series[firstSeries];
                newFirst.Enabled = true;
                LanveRel.InformationSharing.CanvasViews.Sheet.Chart.ChartDataAdapter.CloneSeriesApppearance(this, Series[0], newFirst, true, true);
            }
            for (int i = 0; i < Series.Count; i++)
            {
                bool enabled = Series[i].Name.Equals(firstSeries);
                Series[i].Enabled = enabled;
                UpdatePieSeriesData(Series[i], enabled);
            }
        }

        /// <summary>
        /// Looks up the "ChartDefenitions" entry in the custom definitions of the parent sheet
        /// document's theme. The result is null if that entry is not a ChartDefenitions instance.
        /// The chart document's parent must be a SheetDocument.
        /// </summary>
        internal LanveRel.Visualization.Chart.ChartDefenitions GetDefenition()
        {
            return ((((oChartDoc as Prism.Runtime.AES.Documents.Document).Parent as LanveRel.InformationSharing.Documents.SheetDocument).Theme).CustomDefinitions)["ChartDefenitions"] as LanveRel.Visualization.Chart.ChartDefenitions;
        }

        /// <summary>
        /// Returns the selected Axis, or the axis that a selected CustomLabel belongs to, taken
        /// directly from GetAxis rather than looked up by name. Any other selection yields null.
        /// </summary>
        private Axis GetSelectedAxis()
        {
            Axis oCurrAxis = null;
            if (oSelectedChartObject is Axis || oSelectedChartObject is CustomLabel)
            {
                if (oSelectedChartObject is Axis)
                {
                    oCurrAxis = oSelectedChartObject as Axis;
                }
                else
                {
                    CustomLabel oCustLabel = oSelectedChartObject as CustomLabel;
                    oCurrAxis = oCustLabel.GetAxis();
                }
            }
            return oCurrAxis;
        }

        /// <summary>
        /// Takes no action, and the same holds for the two child-document handlers that follow.
        /// </summary>
        public void OnChildDocumentLostContext(Prism.Runtime.AES.Documents.IContext doc)
        {
            
        }

        public void OnChildCommandExecuted(Prism.Runtime.AES.Documents.IDocument doc, Prism.Runtime.AES.Commands.ICommand cmd)
        {
            
        }

        public void OnChildDocumentGainedContext(Prism.Runtime.AES.Documents.IContext doc)
        {

        }

        /// <summary>
        /// Recomputes the secondary area each time the control is resized.
        /// </summary>
        private void ChartView_SizeChanged(object sender, EventArgs e)
        {
            UpdateSecondaryArea();
        }

        /// <summary>
        /// Adds chart data through the document's "AddNewChartData" context command, which runs
        /// with undo support turned off.
        /// </summary>
        public override void OnMouseEditDataButtonClicked(EventArgs e)
        {
            LanveRel.InformationSharing.Commands.AddNewChartDataCommand op = (oChartDoc.CreateContextCommand("AddNewChartData")) as LanveRel.InformationSharing.Commands.AddNewChartDataCommand;
            op.SupportUndo = false;
            op.Execute();
        }

        /// <summary>
        /// The adapter is cleared before the swap flag is set, so the grid refresh that follows
        /// rebuilds the chart data in the orientation given by the document's FlipState. Only the
        /// attached grid data for CHART_GRID_DATA is refreshed.
        /// </summary>
        private void doc_DataFlipped()
        {
            oChartDataAdapter.Clear();
            oChartDataAdapter.SwapRowsAndColumns = oChartDoc.FlipState;
            oChartDoc.LinkedGridDocument.Report.RefreshAttachedGridDataOnly(CHART_GRID_DATA);
        }

        /// <summary>
        /// Applies a font style change to a single chart element, after first passing the new font
        /// to the document's ChangeFont command. When the command already carries a CustomContext,
        /// the target is decoded from that string. Otherwise the current selection is changed, and
        /// a context string describing it is written back into the command, so a later run of the
        /// same command reaches the same element through the decoding branch.
        /// </summary>
        private void doc_FontStyleChanged(bool isChecked, Prism.Runtime.AES.IntelliTheme.ChangeFontStyleCommand cmd)
        {
            (oChartDoc.ContextCommands["ChangeFont"] as Prism.Runtime.AES.IntelliTheme.ChangeFontCommand).SetFont(cmd.NewFont);

            if (cmd.CustomContext != null)
            {
                string sName;
                string sSeries;
                // GetChartElementType splits the context into an element type, a name and a
                // series. The name holds an axis name for axis titles and a point index for data
                // labels, and the decoded type also becomes the selected element type.
                ChartElementType oType = GetChartElementType(cmd.CustomContext, out sName, out sSeries);
                this.oSelectedChartElementType = oType;
                if (oType == ChartElementType.Legend)
                {
                    // Only the first legend is changed.
                    Legends[0].Font = (cmd.ModifyFont(Legends[0].Font));
                }
                if (oType == ChartElementType.AxisTitle)
                {
                    // Axes are searched by name in the chart area named "Default".
                    for (int i = 0; i < ChartAreas["Default"].Axes.Length; i++)
                    {
                        if (ChartAreas["Default"].Axes[i].Name.Equals(sName))
                        {
                            (ChartAreas["Default"].Axes[i] as Axis).LabelStyle.Font = (cmd.ModifyFont((ChartAreas["Default"].Axes[i] as Axis).LabelStyle.Font));
                            break;
                        }
                    }
                }
                // Example: a context for point 4 of series "S1" yields sName "4" and sSeries "S1",
                // so that point's own Font is modified.
                if (oType == ChartElementType.DataLabel)
                {
                    (Series[sSeries].Points[int.Parse(sName)]).Font = (cmd.ModifyFont(Series[sSeries].Points[int.Parse(sName)].Font));
                }
            }
            else
            {
                switch (this.oSelectedChartElementType)
                {
                    case ChartElementType.AxisLabels:
                    case ChartElementType.AxisTitle:

                        // Axis labels and axis titles are both recorded as AxisTitle plus the axis
                        // name, which the decoding branch matches against the axes of the
                        // "Default" area.
                        if (oSelectedHitTestChartObject.Object is CustomLabel)
                        {

                            (oSelectedHitTestChartObject.Object as CustomLabel).GetAxis().LabelStyle.Font = (cmd.ModifyFont((oSelectedHitTestChartObject.Object as CustomLabel).GetAxis().LabelStyle.Font));
                            cmd.CustomContext = ((int)ChartElementType.AxisTitle).ToString() + SEPERATE_CHARS + (oSelectedHitTestChartObject.Object as CustomLabel).GetAxis().Name;
                         }
                        else
                        {
                            (oSelectedHitTestChartObject.Object as Axis).LabelStyle.Font = (cmd.ModifyFont((oSelectedHitTestChartObject.Object as Axis).LabelStyle.Font));
                            cmd.CustomContext = ((int)ChartElementType.AxisTitle).ToString() + SEPERATE_CHARS + (oSelectedHitTestChartObject.Object as Axis).Name;
                        }
                        break;
                    case ChartElementType.Legend:
                        (oSelectedHitTestChartObject.Object as LegendItem).Legend.Font = (cmd.ModifyFont((oSelectedHitTestChartObject.Object as LegendItem).Legend.Font));
                        cmd.CustomContext = ((int)ChartElementType.Legend).ToString();
                        break;
                    case ChartElementType.Title:
                        (oSelectedHitTestChartObject.Object as Title).Font = (cmd.ModifyFont((oSelectedHitTestChartObject.Object as Title).Font));
                        cmd.CustomContext = ((int)oSelectedChartElementType).ToString();
                        break;
                    case ChartElementType.ChartTitle:
                        (oSelectedHitTestChartObject.Object as Title).Font = (cmd.ModifyFont((oSelectedHitTestChartObject.Object as Title).Font));
                        cmd.CustomContext = ((int)oSelectedChartElementType).ToString();
                        break;
                    case ChartElementType.DataLabel:
                        (oSelectedHitTestChartObject.Object as LabelStyle).Font = (cmd.ModifyFont((oSelectedHitTestChartObject.Object as LabelStyle).Font));
                        // The context is the element type, the point index and the series name,
                        // each joined by SEPERATE_CHARS.
                        cmd.CustomContext = ((int)oSelectedChartElementType).ToString() + SEPERATE_CHARS + oSelectedHitTestChartObject.PointIndex + SEPERATE_CHARS + oSelectedHitTestChartObject.Series.Name;
                        break;
                }
            }
        }

        private void doc_FontNameChanged(Prism.Runtime.AES.IntelliTheme.ChangeFontNameCommand cmd)
        {
        }

        private void doc_FontSizeChanged(Prism.Runtime.AES.IntelliTheme.ChangeFontSizeCommand cmd)
        {
        }

        /// <summary>
        /// Finds an axis of the first chart area by exact, case-sensitive name match, and returns
        /// null when no axis matches.
        /// </summary>
        private Axis GetAxisFromName(string name)
        {
            for (int i = 0; i < ChartAreas[0].Axes.Length; i++)
            {
                if (ChartAreas[0].Axes[i].Name.Equals(name))
                    return ChartAreas[0].Axes[i] as Dundas.Charting.WinControl.Axis;
            }
            return null;
        }

        #endregion
    }    
}
