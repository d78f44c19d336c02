/*
 * Reacts to chart commands after they run by checking the command's type and changing the chart to
 * match: appearance, title, data, fonts, border and series colours, label number formats and
 * document serialization. A `Freezed` flag blocks re-entry while a command is handled, and the
 * finally block always clears it. Border colour commands store the previous colour and a
 * `CustomContext` string in the command itself, so a later run of the same command goes to the
 * same target without looking at the selection. Decimal commands rewrite data point labels or axis
 * label formats and keep the document's Y and Y2 value masks in step. Afterwards the owner is
 * marked dirty, except for batch updates, type changes and begin/end update commands.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using DevComponents.DotNetBar.Metro;
using DevComponents.DotNetBar.Metro.ColorPicker;
using Dundas.Charting.WinControl;
using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.Dialogs;
using LanveRel.InformationSharing.Dialogs.Chart;
using LanveRel.InformationSharing.Documents;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Query;
using LanveRel.RepositoryServices;
using LanveRel.Visualization;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.Interfaces;
using LanveRel.Visualization.Chart;
using Prism.Libraries.QuestionComposition;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.AES.Managers;
using Prism.Runtime.AES.Tools;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Resources;
using Prism.Runtime.Common.ValueMasks;

namespace LanveRel.InformationSharing.CanvasViews.Sheet {
    /// <summary>
    /// Represents a chart element
    /// </summary>
    public partial class ChartView : CanvasChart, ITitledElement {

        /// <summary>
        /// Execute command
        /// </summary>
        /// <param name="cmd">Affected command</param>
        /// <param name="e">Command arguments</param>
        public virtual void HandleCommandAfterExecution(ICommand cmd, CommandEventArgs e) {
            // `&&` binds tighter than `||`, so this returns when `Freezed` is set, or when a
            // canvas exists and has frozen command execution. A missing canvas alone does not
            // block handling.
            if (Freezed || oOwner.Canvas != null && oOwner.Canvas.FreezeCommandExecution) return;
            try {
                // The flag is set before any handler runs, so commands raised by these handlers
                // and sent back here are dropped. The finally block clears it even after an early
                // return or an exception.
                Freezed = true;


                #region Load Chart Appearance
                // This test and the title visibility test are standalone `if` statements, not part
                // of the else-if chain below. Control still goes on to the chain and then reaches
                // the dirty marking at the end.
                if (cmd is LoadChartAppearanceChangedCommand) {
                    var serializer = ApplicationInstance.Instance.TemporaryFilesDocument;
                    // The appearance bytes are read from the temporary files document under the
                    // command's `DataKey`, and `EndRead` releases the same key once loading is
                    // done.
                    var dataBytes = serializer.BeginRead((cmd as LoadChartAppearanceChangedCommand).DataKey);
                    LoadAppearanceSerialization(dataBytes, (cmd as LoadChartAppearanceChangedCommand).IsPie);
                    serializer.EndRead((cmd as LoadChartAppearanceChangedCommand).DataKey);
                }
                #endregion Load Chart Appearance

                #region Set Title Visibility Command
                // The cast assumes the owner is a `TitledHeaderOwner`. Any other owner type throws
                // here.
                if (cmd is SetTitleVisiblityCommand) {
                    ((TitledHeaderOwner)oOwner).ShowTitleBox = (cmd as SetTitleVisiblityCommand).State;
                }
                #endregion

                #region Chart Grid Source Modified
                // The else-if chain starts here, so at most one of the following handlers runs for
                // a given command.
                if (cmd is ChartGridSourceModifiedCommand) {
                    var cmd2 = cmd as ChartGridSourceModifiedCommand;
                    ChartGridSourceModified(cmd2.GridDoc);
                }
                #endregion

                #region Flip Rows and Columns Command
                else if (cmd is FlipRowsAndColumnsCommand) {
                    // Flipping rows and columns clears any series or data point selection, because
                    // the old selection may no longer refer to the same data.
                    DeselectSeries();
                    DeselectDataPoint();
                }
                #endregion

                #region Set Type Command
                else if (cmd is SetTypeCommand) {

                    // The original type is taken from the first series, so at least one series
                    // must exist.
                    SeriesChartType TYPEORIG = Series[0].Type;
                    SeriesChartType NEWTYPE = (SeriesChartType)(cmd as SetTypeCommand).NewType;
                    // The two calls receive the types in opposite orders: `ChartTypeChanged` gets
                    // (new, original) and `OnChartTypeModified` gets (original, new).
                    ChartTypeChanged(NEWTYPE, TYPEORIG);
                    OnChartTypeModified(TYPEORIG, NEWTYPE);
                    // All four axes go back to automatic enabling after a type change, so axes
                    // suited to the new type can appear or hide.
                    ChartAreas[0].AxisX.Enabled = AxisEnabled.Auto;
                    ChartAreas[0].AxisX2.Enabled = AxisEnabled.Auto;
                    ChartAreas[0].AxisY.Enabled = AxisEnabled.Auto;
                    ChartAreas[0].AxisY2.Enabled = AxisEnabled.Auto;
                }
                #endregion

                #region Attach Chart Data Command
                else if (cmd is AttachChartDataCommand) {
                    // Attaching data calls `OnDataAttached` and does nothing else here.
                    OnDataAttached();
                }
                #endregion

                #region Refresh Chart Data Command
                else if (cmd is RefreshChartDataCommand) {
                    OnDataRefreshed();
                }
                #endregion

                #region Properties Changed Command
                else if (cmd is PropertiesChangedCommand) {
                    // A properties change is handled exactly like a data refresh.
                    OnDataRefreshed();
                }
                #endregion

                #region Font Changed Commands
                else if (cmd is SetChartDefaultFontCommand) {
                    // The font comes from the command's `GetFont` member and is passed straight
                    // on.
                    OnChangeChartDefaultFont((cmd as SetChartDefaultFontCommand).GetFont);
                }
                #endregion

                #region Show Legend Command
                else if (cmd is ShowLegendCommand) {
                    // The first legend must exist. Its visibility follows the command's on/off
                    // state.
                    this.Legends[0].Enabled = ((IStateCommand)cmd).State;
                }
                #endregion


                #region Change Series Ordering
                else if (cmd is ChangeSeriesOrderingCommand) {
                    // Opens the series ordering dialog. Nothing else about the ordering is changed
                    // here.
                    OpenOrderingDialog();
                }
                #endregion

                #region Export chart to file
                // command is invoked by rdl module when a report with chart is exported
                else if (cmd is ExportChartToImageCommand) {
                    // if chart has a lot of series the default bmp format cannot be read by sql server reports
                    this.SaveAsImage((cmd as ExportChartToImageCommand).ExportPath, ChartImageFormat.Jpeg);
                }
                #endregion Export chart to file

                #region Sheet Style Change
                else if (cmd is ChangeFontCommand) {
                    // The four font commands below are sent to separate document handlers. The
                    // style handler also gets the command's checked state.
                    doc_FontChanged(cmd as ChangeFontCommand);
                }

                else if (cmd is ChangeFontStyleCommand) {
                    doc_FontStyleChanged((cmd as ChangeFontStyleCommand).IsChecked, cmd as ChangeFontStyleCommand);
                } else if (cmd is ChangeFontSizeCommand) {
                    doc_FontSizeChanged(cmd as ChangeFontSizeCommand);

                } else if (cmd is ChangeFontNameCommand) {
                    doc_FontNameChanged(cmd as ChangeFontNameCommand);

                }
                    #region Change Border Color
                else if (cmd is ChangeBorderColorCommand) {
                    // There are two modes. If `CustomContext` is set, its prefix picks the target.
                    // If it is empty, the current selection picks the target, and the branch
                    // records `PreviousColor` and writes the matching context. A later run of the
                    // same command then takes the first mode.
                    ChangeBorderColorCommand command = cmd as ChangeBorderColorCommand;
                    if (command.CustomContext != null && command.CustomContext.Length > 0) {
                        // The `ThemeBorderColor` context sets the theme's left and right border
                        // colour for the whole chart.
                        if (command.CustomContext.StartsWith("ThemeBorderColor")) {
                            oChartDoc.Theme.SetBorderColor((cmd as ChangeBorderColorCommand).NewColor,
                                                           ThemeBorderDefs.Left,
                                                           ThemeBorderDefs.Right);
                        } else if (command.CustomContext.StartsWith("LegendBorderColor")) {
                            // The `LegendBorderColor` context updates the first legend only if
                            // there is one. With no legend it does nothing.
                            if (Legends.Count > 0) {
                                Legends[0].BorderColor = (cmd as ChangeBorderColorCommand).NewColor;
                            }
                        } else if (command.CustomContext.StartsWith("Axis_")) {
                            // `Remove(0, 5)` strips the five-character `Axis_` prefix. For
                            // example, "Axis_X2" becomes "X2", which is then looked up with
                            // `GetAxisFromName`.
                            string name = command.CustomContext.Remove(0, 5);
                            Axis axis = GetAxisFromName(name);
                            // The looked-up axis is used without a null check, so the name in the
                            // context has to resolve to an axis.
                            axis.LineColor = (command as ChangeBorderColorCommand).NewColor;
                        }

                    } else {
                        // For a selected custom label, the colour goes to the label's axis if it
                        // has one. Otherwise it goes to the theme border, the same as for the
                        // chart label.
                        if (oSelectedChartObject is CustomLabel) {
                            CustomLabel label = oSelectedChartObject as CustomLabel;
                            Axis axis = label.GetAxis();
                            if (axis != null) {
                                command.PreviousColor = axis.LineColor;
                                axis.LineColor = (cmd as ChangeColorCommand).NewColor;
                                command.CustomContext = "Axis_" + axis.Name;
                            } else { //No axis, chart label
                                // The current theme border colour is saved before it is
                                // overwritten, so `PreviousColor` holds the value from before this
                                // change.
                                command.PreviousColor = oChartDoc.Theme[ThemeBorderDefs.Left, ThemeBorderDefs.Right].Color;
                                oChartDoc.Theme.SetBorderColor((cmd as ChangeBorderColorCommand).NewColor,
                                                               ThemeBorderDefs.Left,
                                                               ThemeBorderDefs.Right);
                                command.CustomContext = "ThemeBorderColor";

                            }

                        } else if (oSelectedChartObject is Axis) {
                            // For a selected axis, the line colour is saved and replaced, and the
                            // context is set to `Axis_` plus the axis name for later runs.
                            Axis axis = oSelectedChartObject as Axis;
                            command.PreviousColor = axis.LineColor;
                            axis.LineColor = (cmd as ChangeColorCommand).NewColor;
                            command.CustomContext = "Axis_" + axis.Name;
                        } else if (oSelectedChartObject is Legend) {
                            // For a selected legend, the legend's border colour is saved and
                            // replaced.
                            Legend legend = oSelectedChartObject as Legend;
                            command.PreviousColor = legend.BorderColor;
                            legend.BorderColor = (cmd as ChangeColorCommand).NewColor;
                            command.CustomContext = "LegendBorderColor";
                        } else {
                            // With no axis, label or legend selected, the chart-wide theme border
                            // colour is changed.
                            command.PreviousColor = oChartDoc.Theme[ThemeBorderDefs.Left, ThemeBorderDefs.Right].Color;
                            oChartDoc.Theme.SetBorderColor((cmd as ChangeBorderColorCommand).NewColor,
                                                           ThemeBorderDefs.Left,
                                                           ThemeBorderDefs.Right);
                            command.CustomContext = "ThemeBorderColor";
                        }


                    }
                } else if (cmd is ChangeColorCommand) {
                    // The colour change itself is applied first. After that the saved series
                    // colours are rebuilt from the chart.
                    ChangeColorCommand command = cmd as ChangeColorCommand;
                    doc_ColorChanged(command);
                    // The rebuild is skipped only when `CustomContext` is an empty string. A null
                    // context or any non-empty context rebuilds.
                    if (command.CustomContext == null || command.CustomContext.Length > 0) {
                        oChartDoc.SeriesColors.Clear();
                        // Without a pie or doughnut series, colours are keyed by series name. With
                        // one, they are keyed by point index.
                        if (!HasPieOrDuognut(Series)) {
                            foreach (Series s in Series) {
                                oChartDoc.SeriesColors.Add(s.Name, s.Color);
                            }
                        } else
                            foreach (Series s in Series)
                                if (s.Enabled) {
                                    // The clear runs inside the loop for each enabled series. With
                                    // several enabled series, only the point colours of the last
                                    // one are kept.
                                    oChartDoc.SeriesColors.Clear();
                                    for (int i = 0; i < s.Points.Count; i++)
                                        oChartDoc.SeriesColors.Add(i, s.Points[i].Color);
                                }
                    }
                    #endregion
                    #region Update Document Serialization
                } else if (cmd is RefreshDocumentSerializationContextCommand) {
                    // Refreshes this view's serialized form in the document.
                    RefreshDocSerialization();
                } else if (cmd is DocumentSerializationContextUpdatedCommand) {
                    // The view is rebuilt from the serialized content. The template flag decides
                    // how that content is applied.
                    UpdateViewFromDocDataSerialization((cmd as DocumentSerializationContextUpdatedCommand).SerializationContent, (cmd as DocumentSerializationContextUpdatedCommand).IsTamplate);
                    #endregion
                } else if (cmd is OpenChartCustomizeWindowCommand) {
                    // The document's `AutoFitText` setting is copied to the first legend when the
                    // customize window opens.
                    Legends[0].AutoFitText = oChartDoc.AutoFitText;
                } else if (cmd is ThemeOriginModifiedCommand) {
                    // Theme origin changes are passed to the header propagator instead of being
                    // applied to the chart.
                    this.oHeaderPropagator.ApplyCommand(cmd);
                } else if (cmd is IncreaseDecimalCommand) {
                    // Each increase or decrease command moves the label decimals by exactly one.
                    UpdateSelectedLabelDecimal(1);
                } else if (cmd is DecreaseDecimalCommand) {
                    UpdateSelectedLabelDecimal(-1);
                } else if (cmd is SetCurrencyStyleCommand) {
                    object target = null;
                    // When the command is on, currency formatting is applied. When it is off, the
                    // labels fall back to comma (number) style.
                    if ((cmd as IStateCommand).State) {
                        target = UpdateSelectedLabelCurrency();
                    } else {
                        target = UpdateSelectedLabelComma();
                    }
                    // Only an axis target updates the three style toggles. The toggles follow the
                    // first letter of the axis format, compared without case: empty or "n" turns
                    // on comma, "c" turns on currency, "p" turns on percentage. For example, "C2"
                    // turns on currency only.
                    if (target is Axis) {
                        Axis axis = (Axis)target;
                        (oChartDoc.ContextCommands["SetCommaStyle"] as StateCommand).State = (String.IsNullOrEmpty(axis.LabelStyle.Format) || axis.LabelStyle.Format.StartsWith("n", StringComparison.OrdinalIgnoreCase));
                        (oChartDoc.ContextCommands["SetCurrencyStyle"] as StateCommand).State = (!String.IsNullOrEmpty(axis.LabelStyle.Format) && (axis.LabelStyle.Format.StartsWith("c", StringComparison.OrdinalIgnoreCase)));
                        (oChartDoc.ContextCommands["SetPercentageStyle"] as StateCommand).State = (!String.IsNullOrEmpty(axis.LabelStyle.Format) && (axis.LabelStyle.Format.StartsWith("p", StringComparison.OrdinalIgnoreCase)));
                    }
                } else if (cmd is SetPercentageStyleCommand) {
                    object target = null;
                    // The same pattern as currency: when on, percentage formatting is applied, and
                    // when off, comma style is applied.
                    if ((cmd as IStateCommand).State) {
                        target = UpdateSelectedLabelPercents();
                    } else {
                        target = UpdateSelectedLabelComma();
                    }
                    if (target is Axis) {
                        Axis axis = (Axis)target;
                        (oChartDoc.ContextCommands["SetCommaStyle"] as StateCommand).State = (String.IsNullOrEmpty(axis.LabelStyle.Format) || axis.LabelStyle.Format.StartsWith("n", StringComparison.OrdinalIgnoreCase));
                        (oChartDoc.ContextCommands["SetCurrencyStyle"] as StateCommand).State = (!String.IsNullOrEmpty(axis.LabelStyle.Format) && (axis.LabelStyle.Format.StartsWith("c", StringComparison.OrdinalIgnoreCase)));
                        (oChartDoc.ContextCommands["SetPercentageStyle"] as StateCommand).State = (!String.IsNullOrEmpty(axis.LabelStyle.Format) && (axis.LabelStyle.Format.StartsWith("p", StringComparison.OrdinalIgnoreCase)));
                    }
                } else if (cmd is SetCommaStyleCommand) {
                    object target = null;
                    // The comma command always applies comma style, whatever its state.
                    target = UpdateSelectedLabelComma();
                    if (target is Axis) {
                        Axis axis = (Axis)target;
                        (oChartDoc.ContextCommands["SetCommaStyle"] as StateCommand).State = (String.IsNullOrEmpty(axis.LabelStyle.Format) || axis.LabelStyle.Format.StartsWith("n", StringComparison.OrdinalIgnoreCase));
                        (oChartDoc.ContextCommands["SetCurrencyStyle"] as StateCommand).State = (!String.IsNullOrEmpty(axis.LabelStyle.Format) && (axis.LabelStyle.Format.StartsWith("c", StringComparison.OrdinalIgnoreCase)));
                        (oChartDoc.ContextCommands["SetPercentageStyle"] as StateCommand).State = (!String.IsNullOrEmpty(axis.LabelStyle.Format) && (axis.LabelStyle.Format.StartsWith("p", StringComparison.OrdinalIgnoreCase)));
                    }
                }
#endregion
                else if (cmd is BeginUpdateCommand) {
                    // Begin and end update return before the dirty marking, so bracketing an
                    // update never marks the owner dirty. `Freezed` is still cleared by the
                    // finally block.
                    this.CMD_BeginUpdate(cmd as BeginUpdateCommand);
                    return;
                }
                else if (cmd is EndUpdateCommand) {
                    this.CMD_EndUpdate(cmd as EndUpdateCommand);
                    return;
                }

                // Batch widget data updates and type changes leave the owner's dirty state alone.
                // Every other handled command calls `MakeDirty(false)`.
                if (!(cmd is BatchUpdateWidgetDataCommand)) {
                    if (!(cmd is SetTypeCommand))
                        oOwner.MakeDirty(false);
                }
            }
            finally {
                Freezed = false;
            }
        }      

        /// <summary>
        /// Moves the number of decimals on the selected labels by `val` (+1 or -1). Data point
        /// selections edit label text, and axis selections edit the axis label format and the
        /// matching value mask. Any other selected element type leaves everything unchanged.
        /// </summary>
        void UpdateSelectedLabelDecimal(int val) {
            string labelText;
            int decimals = 0;
            Axis labelsRelatedAxis = null;

            switch (oSelectedChartElementType) {
                case ChartElementType.DataPoint:
                case ChartElementType.DataPointLabel: {
                    // A hit with no series leaves everything unchanged.
                    if (oSelectedHitTestChartObject.Series == null)
                        break;

                    // The series' Y axis type decides whether the primary or the secondary Y axis
                    // is the related axis.
                    if (oSelectedHitTestChartObject.Series.YAxisType == AxisType.Primary)
                        labelsRelatedAxis = ChartArea.AxisY;
                    else
                        labelsRelatedAxis = ChartArea.AxisY2;

                    // An existing label is edited in place. A series with no label gets a default
                    // label instead, in the else branch below.
                    if (!String.IsNullOrEmpty(oSelectedHitTestChartObject.Series.Label)) {
                        DataPoint dp = null;
                        // For pie types, the label text is read from the hit point. For other
                        // types, it is read from the series.
                        if (IsPieType(oSelectedHitTestChartObject.Series)) {
                            dp = oSelectedHitTestChartObject.Series.Points[oSelectedHitTestChartObject.PointIndex];
                            labelText = dp.Label;
                        } else {
                            labelText = oSelectedHitTestChartObject.Series.Label;
                        }
                        decimals = DataLabelsEditor.GetDecimals(labelText);
                        // Example: if the label has 2 decimals and `val` is -1, `newValue` is 1,
                        // and the old decimal count is replaced by the new one in the label text.
                        int newValue = (decimals + val);
                        String newLabelText = DataLabelsEditor.ReplaceDecimal(labelText, newValue+"", decimals+"");

                        // For non-pie series, the series label and every point label get the new
                        // text. `LabelFormat` is cleared so the format written into the label text
                        // is the one used.
                        if (dp == null) {
                            oSelectedHitTestChartObject.Series.Label = newLabelText;
                            oSelectedHitTestChartObject.Series.LabelFormat = "";
                            foreach (DataPoint dp2 in oSelectedHitTestChartObject.Series.Points) {
                                dp2.Label = newLabelText;
                                dp2.LabelFormat = "";
                            }
                        } else {
                            // For pie series, every point gets the text rebuilt from the hit
                            // point's label, so all slices end up with that same label.
                            for (int i = 0; i < oSelectedHitTestChartObject.Series.Points.Count; i++) {
                                dp = oSelectedHitTestChartObject.Series.Points[i];
                                dp.Label = newLabelText;
                                dp.LabelFormat = "";
                            }
                        }
                        // Decrease stays enabled only while decimals remain above zero. Going from
                        // 1 to 0 disables it.
                        oChartDoc.ContextCommands["DecreaseDecimal"].Enabled = (newValue > 0);
                        decimals = newValue;
                    } else {
                        // With no label, the series gets a two-decimal value label whichever way
                        // `val` points, and decrease is enabled.
                        oSelectedHitTestChartObject.Series.Label = "#VAL{N2}";
                        oSelectedHitTestChartObject.Series.LabelFormat = "";
                        (this.oChartDoc.ContextCommands["DecreaseDecimal"]).Enabled = true;
                    }

                    break;
                }

                case ChartElementType.Axis:
                case ChartElementType.AxisLabels: {
                    // A selected custom label is resolved to its axis by name. A label with no
                    // axis leaves everything unchanged.
                    if (oSelectedChartObject is CustomLabel) {
                        Axis labelAxis = (oSelectedChartObject as CustomLabel).GetAxis();
                        if (labelAxis == null)
                            break;
                        labelsRelatedAxis = GetAxisFromName(labelAxis.Name);
                    } else {
                        // Any other selected object is treated as an axis, so the selection must
                        // be an `Axis` here.
                        labelsRelatedAxis = oSelectedChartObject as Axis;
                    }
                    if (!string.IsNullOrEmpty(labelsRelatedAxis.LabelStyle.Format)) {
                        // The current format is read for its decimal count and rewritten with the
                        // count moved by `val`. Decrease is disabled once the count reaches zero.
                        labelText = labelsRelatedAxis.LabelStyle.Format;
                        decimals = DataLabelsEditor.GetDecimals(labelsRelatedAxis.LabelStyle.Format);
                        int newValue = (decimals + val);
                        String newLabelText = DataLabelsEditor.ReplaceDecimal(labelText, newValue+"", decimals+"");
                        labelsRelatedAxis.LabelStyle.Format = newLabelText;
                        this.oChartDoc.ContextCommands["DecreaseDecimal"].Enabled = (newValue > 0);
                        decimals = newValue;
                    } else {
                        // With no format yet, the first step gives "N1". A decrease gives "N0",
                        // and DecreaseDecimal is then disabled.
                        decimals = Math.Max(val, 0);
                        labelsRelatedAxis.LabelStyle.Format = "N" + decimals;
                        this.oChartDoc.ContextCommands["DecreaseDecimal"].Enabled = (decimals > 0);
                    }
                    // The document's value mask for Y2 or Y is created with the new decimal count
                    // if it is missing, or updated if it exists. The update assumes the existing
                    // mask is a `NumberMask`. X axes leave the masks alone.
                    if (labelsRelatedAxis.Type == AxisName.Y2) {
                        if (this.oChartDoc.oValueMaskY2 == null)
                            this.oChartDoc.oValueMaskY2 = ValueMaskFactory.CreateMask(MaskCategory.Number, decimals);
                        else
                            ((NumberMask)this.oChartDoc.oValueMaskY2).DecimalPlaces = decimals;
                    } else if (labelsRelatedAxis.Type == AxisName.Y) {
                        if (this.oChartDoc.oValueMask == null)
                            this.oChartDoc.oValueMask = ValueMaskFactory.CreateMask(MaskCategory.Number, decimals);
                        else
                            ((NumberMask)this.oChartDoc.oValueMask).DecimalPlaces = decimals;
                    }
                    // The Y axis labels are refreshed after the masks change, so the new decimal
                    // count shows up.
                    UpdateYaxisLabels();
                    break;
                }
            }
        }
    }
}
