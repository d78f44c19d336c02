/*
 * Applies font and colour commands to the part of the chart that is selected, and records the old
 * value and a context string in each command. The handlers read the shared selection fields
 * (oSelectedChartElementType, oSelectedChartObject, oSelectedHitTestChartObject) and the chart
 * document oChartDoc. On a fresh change, the handler works from the current selection, stores the
 * old font or colour in the command, and writes a CustomContext that names the target, such as the
 * element type number, a series or axis name and a point index, joined by SEPERATE_CHARS. When a
 * command arrives with that context already set, GetChartElementType parses it and the handler
 * applies the value to the recorded target instead of the selection. Two helpers also mark a
 * selected data point and check whether the chart's series match the document's stored series
 * colours.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Dundas.Charting.WinControl;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Dialogs;
using LanveRel.Visualization.Canvas.Interfaces;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.Common.Collections;
using Prism.Runtime.Common.Interfaces;
using Prism.Runtime.Common.Drawing;
using LanveRel.Visualization.Chart;

namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
    public partial class ChartView : CanvasChart, ITitledElement, IElementVisual, IThemedVisual
    {
        /// <summary>
        /// Handles a font command. A non-empty CustomContext sends it down the replay path, which
        /// returns early. Otherwise the font is applied to whatever is selected, and the context is
        /// written so that a later call with the same command reaches the same element.
        /// </summary>
        private void doc_FontChanged(ChangeFontCommand cmd)
        {
            
            Font oOldValue = null;            
            // The command's change applied to the default font, used only to learn the size the
            // command would produce. For example, a size command to 12 gives a Size of 12 here,
            // and an axis whose labels are at 8 then differs.
            Font oNewValue = cmd.ModifyFont(DrawingConstants.DefaultFont);
            // Replay path: the target comes from the stored context, not from the current
            // selection.
            if (cmd.CustomContext != null && cmd.CustomContext.Length > 0)
            {
                string additionalData;
                string additionalData2;
                // additionalData holds a series or axis name, and additionalData2 holds a point
                // index when one was recorded.
                ChartElementType enumType = GetChartElementType(cmd.CustomContext, out additionalData, out additionalData2);
                // Overwrites the shared selection type, so later fresh commands use the replayed
                // element type.
                oSelectedChartElementType = enumType;
                if (enumType == ChartElementType.DataPoint || enumType == ChartElementType.PlottingArea)
                {
                    Series oSeries = Series[additionalData];
                    int pointIndex;
                    // A context with no parsable index (only a series name, as the fresh path
                    // writes for a label style) sets the font on the whole series.
                    if (!int.TryParse(additionalData2, out pointIndex))
                    {
                        oOldValue = (Series[additionalData] as DataPointAttributes).Font;
                        (Series[additionalData] as DataPointAttributes).Font = cmd.ModifyFont((Series[additionalData] as DataPointAttributes).Font);
                    }
                    else
                    {
                        // As in the fresh change below: pie and doughnut charts take the font on
                        // every point, with the first point's font kept as the undo value; other
                        // charts change only the recorded point, if it still exists.
                        if (oSeries.Type == SeriesChartType.Pie || oSeries.Type == SeriesChartType.Doughnut)
                        {
                            for (int i = 0; i < oSeries.Points.Count; i++)
                            {
                                if (i == 0)
                                {
                                    oOldValue = (oSeries.Points[i] as DataPointAttributes).Font;
                                }
                                (oSeries.Points[i] as DataPointAttributes).Font = cmd.ModifyFont((oSeries.Points[i] as DataPointAttributes).Font);
                            }
                        }
                        else if (pointIndex >= 0 && pointIndex < oSeries.Points.Count)
                        {
                            // A non-pie point is changed only if the recorded index is still
                            // within the series; otherwise nothing changes and the undo value
                            // stays null.
                            oOldValue = (oSeries.Points[pointIndex] as DataPointAttributes).Font;
                            (oSeries.Points[pointIndex] as DataPointAttributes).Font = cmd.ModifyFont((oSeries.Points[pointIndex] as DataPointAttributes).Font);
                        }
                    }
                }
                else if (enumType == ChartElementType.AxisLabels)
                {
                    // The axis is matched by the name stored in the context against the four axes
                    // of the first chart area. If none matches, no font changes.
                    if(additionalData.Equals(ChartAreas[0].AxisX.Name))
                    {
                        oOldValue = ChartAreas["Default"].AxisX.LabelStyle.Font;
                        ChartAreas["Default"].AxisX.LabelStyle.Font = cmd.ModifyFont(ChartAreas["Default"].AxisX.LabelStyle.Font);
                    }
                    else if (additionalData.Equals(ChartAreas[0].AxisY.Name))
                    {
                        oOldValue = ChartAreas["Default"].AxisY.LabelStyle.Font;
                        ChartAreas["Default"].AxisY.LabelStyle.Font = cmd.ModifyFont(ChartAreas["Default"].AxisY.LabelStyle.Font);
                    }
                    else if (additionalData.Equals(ChartAreas[0].AxisX2.Name))
                    {
                        oOldValue = ChartAreas["Default"].AxisX2.LabelStyle.Font;
                        ChartAreas["Default"].AxisX2.LabelStyle.Font = cmd.ModifyFont(ChartAreas["Default"].AxisX2.LabelStyle.Font);
                    }
                    else if (additionalData.Equals(ChartAreas[0].AxisY2.Name))
                    {
                        oOldValue = ChartAreas["Default"].AxisY2.LabelStyle.Font;
                        ChartAreas["Default"].AxisY2.LabelStyle.Font = cmd.ModifyFont(ChartAreas["Default"].AxisY2.LabelStyle.Font);
                    }
                }
                else if (enumType == ChartElementType.Legend)
                {
                    // Legend contexts hold only the type number, so the replay acts on the first
                    // legend.
                    oOldValue = Legends[0].Font;
                    Legends[0].Font = cmd.ModifyFont(Legends[0].Font);
                }
                else if (enumType == ChartElementType.Title)
                {
                    // Title contexts hold no title name, so the replay sets the first title even
                    // when a different title object was changed originally.
                    oOldValue = Titles[0].Font;
                    Titles[0].Font = cmd.ModifyFont(Titles[0].Font);
                }
                // Stays null when no branch matched, for example for a ChartArea context or an
                // unknown axis name.
                cmd.PreviousFont = oOldValue;
                return;
            }
            // Fresh path: the target comes from the current selection, and each case records the
            // font it replaces and the context for a replay.
            Axis axis;
            switch (oSelectedChartElementType)
            {
                case ChartElementType.AxisLabels:                
                case ChartElementType.Axis:
                    // With no hit-test result the selection came from elsewhere, and the selected
                    // object is expected to be a CustomLabel or an Axis.
                    if(oSelectedHitTestChartObject==null)
                    {
                        // A custom label that is not attached to an axis has no label style to
                        // change, so the command is left untouched, with no previous font and no
                        // context.
                        if (oSelectedChartObject is Dundas.Charting.WinControl.CustomLabel && (oSelectedChartObject as Dundas.Charting.WinControl.CustomLabel).GetAxis() == null)
                            break;
                        // Both a custom label and an axis resolve to the axis object; the font
                        // goes on that axis's label style, not on the single label.
                        axis = GetAxisFromName(oSelectedChartObject is Dundas.Charting.WinControl.CustomLabel ? (oSelectedChartObject as Dundas.Charting.WinControl.CustomLabel).GetAxis().Name : (oSelectedChartObject as Axis).Name);
                        
                        // Keeps the autofit flag so it can be written back after the font is set.
                        // It becomes false only when the user agrees to drop autofit.
                        bool oldAutofit = axis.LabelsAutoFit;
                        // In this branch any font command with a different size prompts, not only
                        // size commands. With autofit off, no prompt is shown.
                        if (axis.LabelStyle.Font.Size != oNewValue.Size && axis.LabelsAutoFit)
                        {
                            string message = "Changing the font size will cancel the labels autofit property";
                            string sMessageTitle = "Remove autofit property?";
                            MessageCheckBox ctrl = new MessageCheckBox("ChangeAutofitPropert", message, sMessageTitle);

                            // A stored check for the "ChangeAutofitPropert" key counts as consent
                            // without showing the dialog again.
                            if (ctrl.AlreadyCheckedInRepository() || ctrl.ShowDialog() == DialogResult.OK)
                            {
                                axis.LabelsAutoFit = false;
                                oldAutofit = false;
                            }
                            // The dialog is disposed whether or not it was shown.
                            ctrl.Dispose();
                        }

                        cmd.PreviousFont = axis.LabelStyle.Font;
                        // Unlike the other branches, the command's full NewFont replaces the label
                        // font rather than a font modified from the current one.
                        axis.LabelStyle.Font = (Font)cmd.NewFont;

                        // The type number and axis name let the replay path find the axis again
                        // through its AxisLabels branch.
                        cmd.CustomContext = ((int)oSelectedChartElementType).ToString() + SEPERATE_CHARS + axis.Name;
                        // return the value
                        axis.LabelsAutoFit = oldAutofit;

                    }
                    else if (oSelectedChartObject is CustomLabel)
                    {
                        // The hit-test object is used as the custom label here; a label with no
                        // axis leaves the command unchanged.
                        if ((oSelectedHitTestChartObject.Object as CustomLabel).GetAxis() == null)
                            break;
                        axis = GetAxisFromName((oSelectedHitTestChartObject.Object as CustomLabel).GetAxis().Name);
                        
                        bool oldAutofit = axis.LabelsAutoFit;
                        // In hit-test selections only ChangeFontSizeCommand asks about autofit;
                        // other font commands keep autofit as it was.
                        if (cmd is ChangeFontSizeCommand && axis.LabelStyle.Font.Size != oNewValue.Size && axis.LabelsAutoFit)
                        {
                            string message = "Changing the font size will cancel the labels autofit property";
                            string sMessageTitle = "Remove autofit property?";
                            MessageCheckBox ctrl = new MessageCheckBox("ChangeAutofitPropert", message, sMessageTitle);

                            if (ctrl.AlreadyCheckedInRepository() || ctrl.ShowDialog() == DialogResult.OK)
                            {
                                axis.LabelsAutoFit = false;
                                oldAutofit = false;
                            }
                            ctrl.Dispose();
                        }

                        cmd.PreviousFont = axis.LabelStyle.Font;
                        axis.LabelStyle.Font = cmd.ModifyFont(axis.LabelStyle.Font);

                        cmd.CustomContext = ((int)oSelectedChartElementType).ToString() + SEPERATE_CHARS + axis.Name;
                        // return the value
                        axis.LabelsAutoFit = oldAutofit;

                    }
                    else
                    {
                        // The hit-test object is taken as an Axis, which is resolved again by name
                        // through GetAxisFromName.
                        axis = GetAxisFromName((oSelectedHitTestChartObject.Object as Axis).Name);
                        
                        bool oldAutofit = axis.LabelsAutoFit;
                        if (cmd is ChangeFontSizeCommand && axis.LabelStyle.Font.Size != oNewValue.Size && axis.LabelsAutoFit)
                        {
                            string message = "Changing the font size will cancel the labels autofit property";
                            string sMessageTitle = "Remove autofit property?";
                            MessageCheckBox ctrl = new MessageCheckBox("ChangeAutofitPropert", message, sMessageTitle);

                            if (ctrl.AlreadyCheckedInRepository() || ctrl.ShowDialog() == DialogResult.OK)
                            {
                                axis.LabelsAutoFit = false;
                                oldAutofit = false;
                            }
                            ctrl.Dispose();
                        }

                        cmd.PreviousFont = axis.LabelStyle.Font;
                        axis.LabelStyle.Font = cmd.ModifyFont(axis.LabelStyle.Font);

                        cmd.CustomContext = ((int)oSelectedChartElementType).ToString() + SEPERATE_CHARS + axis.Name;
                        // return the value
                        axis.LabelsAutoFit = oldAutofit;
                    }
                    break;
                // The legend case changes only the first legend.
                case ChartElementType.Legend:
                    cmd.PreviousFont = Legends[0].Font;
                    Legends[0].Font = cmd.ModifyFont(Legends[0].Font);
                    // Only the type number is stored, which is enough for the replay path to reach
                    // Legends[0].
                    cmd.CustomContext = ((int)oSelectedChartElementType).ToString();
                    break;
                case ChartElementType.Title:
                    // The selected title is either a direct object selection or a hit-test result;
                    // in both cases its current font is the undo value.
                    if (oSelectedHitTestChartObject == null)
                    {
                        cmd.PreviousFont = (oSelectedChartObject as Title).Font;
                        (oSelectedChartObject as Title).Font = cmd.ModifyFont((oSelectedChartObject as Title).Font);
                    }
                    else
                    {
                        cmd.PreviousFont = (oSelectedHitTestChartObject.Object as Title).Font;
                        (oSelectedHitTestChartObject.Object as Title).Font = cmd.ModifyFont((oSelectedHitTestChartObject.Object as Title).Font);
                    }
                    cmd.CustomContext = ((int)ChartElementType.Title).ToString();
                    break;
                // These cases read oSelectedHitTestChartObject without a null check, so they
                // expect a selection that came from a hit test.
                case ChartElementType.PlottingArea:
                case ChartElementType.DataPoint:
            
                    // Pie and doughnut charts get the font on all points, and the first point's
                    // font becomes the undo value; other chart types change only the hit point.
                    if (oSelectedHitTestChartObject.Object is DataPoint)
                    {
                        if (oSelectedHitTestChartObject.Series.Type == SeriesChartType.Pie || oSelectedHitTestChartObject.Series.Type == SeriesChartType.Doughnut)
                        {
                            for (int i = 0; i < oSelectedHitTestChartObject.Series.Points.Count; i++)
                            {
                                if (i == 0)
                                {
                                    cmd.PreviousFont = (oSelectedHitTestChartObject.Series.Points[i] as DataPointAttributes).Font;
                                }
                                (oSelectedHitTestChartObject.Series.Points[i] as DataPointAttributes).Font = 
                                    cmd.ModifyFont((oSelectedHitTestChartObject.Series.Points[i] as DataPointAttributes).Font);   
                            }
                        }
                        else
                        {
                            cmd.PreviousFont = (oSelectedHitTestChartObject.Object as DataPoint).Font;
                            (oSelectedHitTestChartObject.Object as DataPoint).Font = cmd.ModifyFont((oSelectedHitTestChartObject.Object as DataPoint).Font);
                        }
                    }
                    else if (oSelectedHitTestChartObject.Object is Dundas.Charting.WinControl.LabelStyle)
                    {
                        cmd.PreviousFont = (oSelectedHitTestChartObject.Object as Dundas.Charting.WinControl.LabelStyle).Font;
                        (oSelectedHitTestChartObject.Object as Dundas.Charting.WinControl.LabelStyle).Font = cmd.ModifyFont((oSelectedHitTestChartObject.Object as Dundas.Charting.WinControl.LabelStyle).Font);
                    }
                    
                    // Holds the series name and, for a data point, its index; a replay sets the font
                    // on that point (every point for pie charts), and otherwise on the series itself.
                    cmd.CustomContext = ((int)oSelectedChartElementType).ToString() + SEPERATE_CHARS + oSelectedHitTestChartObject.Series.Name
                        + (oSelectedHitTestChartObject.Object is DataPoint ? SEPERATE_CHARS + oSelectedHitTestChartObject.PointIndex : "");
                    break;
            }
        }

        /// <summary>
        /// Parses a context string into an element type and up to two extra pieces. For example,
        /// "5" + SEPERATE_CHARS + "Series1" + SEPERATE_CHARS + "3" gives (ChartElementType)5,
        /// "Series1" and "3".
        /// </summary>
        private ChartElementType GetChartElementType(string source, out string additionalData, out string additionalData2)
        {
            // The literal "ChartArea" is the context the colour handler writes for the chart area;
            // it carries no number, so it is matched before splitting.
            if (source.Equals("ChartArea"))
            {
                additionalData = additionalData2 = String.Empty;
                return ChartElementType.ChartArea;
            }
            // Separator runs and a leading or trailing separator produce no empty pieces. The
            // source must contain at least one piece, because arr[0] is read below.
            string[] arr1 = source.Split(new string[] { SEPERATE_CHARS }, StringSplitOptions.RemoveEmptyEntries);
            int len = 0;
            for (int i = 0; i < arr1.Length; i++)
            {
                if (arr1[i].Length > 0)
                {
                    len++;
                }
            }
            // The second pass copies the non-empty pieces into an array of exactly that size.
            string[] arr = new string[len];

            for (int i = 0, j = 0; i < arr1.Length; i++)
            {
                if (arr1[i].Length > 0)
                {
                    arr[j] = arr1[i];
                    j++;
                }
            }


            int val = -1;
            ChartElementType ret = ChartElementType.Nothing;

            additionalData2 = "";
            additionalData = "";
            // A first piece that is not a number yields Nothing, and both outputs stay empty.
            if (int.TryParse(arr[0], out val))
            {
                // Zero or a negative number also yields Nothing. Any positive number is cast to
                // the enum without checking that it is a defined member.
                if (val > 0)
                {
                    ret = (ChartElementType)val;
                }
                // Pieces beyond the third are ignored; missing pieces leave the outputs as empty
                // strings.
                if (arr.Length > 1)
                {
                    additionalData = arr[1];
                    if (arr.Length > 2)
                    {
                        additionalData2 = arr[2];
                    }
                }
            }
            else
            {
                ret = ChartElementType.Nothing;
            }
            return ret;
        }

        /// <summary>
        /// Handles a colour command and ends with a repaint, except on the theme-background replay,
        /// which returns before it. As with fonts, a non-empty context selects replay onto a
        /// recorded target; otherwise the change goes to the current selection.
        /// </summary>
        private void doc_ColorChanged(ChangeColorCommand cmd)
        {
            // Passes NewColor to the command's SetColor before any target is changed.
            cmd.SetColor(cmd.NewColor);
            if (cmd.CustomContext != null && cmd.CustomContext.Length > 0)
            {
                // Replays a background theme change. The command is cast as
                // ChangeBackColorCommand, so this context must come with a back-colour command.
                if (cmd.CustomContext == "ThemeBodyColorDefs")
                {

                    cmd.PreviousColor = oChartDoc.Theme[ThemeBodyColorDefs.BackgroundColor].MainColor;
                    oChartDoc.Theme.SetBodyColor(ThemeBodyColorDefs.BackgroundColor, (cmd as ChangeBackColorCommand).NewColor);
                    cmd.CustomContext = "ThemeBodyColorDefs";

                    // A fully transparent background (alpha 0) switches graphics anti-aliasing
                    // off; any other alpha switches it on.
                    if ((cmd as ChangeBackColorCommand).NewColor.A == 0)
                    {
                        AntiAliasing &= ~AntiAliasing.Graphics;
                    }
                    else
                    {
                        AntiAliasing |= AntiAliasing.Graphics;
                    }
                    return;
                }

                string additionalData;
                string additionalData2;
                ChartElementType enumType = GetChartElementType(cmd.CustomContext, out additionalData, out additionalData2);
                oSelectedChartElementType = enumType;

                // Legend contexts carry a marker, "LagendFontColor" or "LagendBackColor" as
                // spelled here. Any other second piece is taken as a series name.
                if (enumType == ChartElementType.Legend)
                {
                    if (additionalData.Equals("LagendFontColor"))
                    {
                        cmd.PreviousColor = Legends[0].FontColor;
                        Legends[0].FontColor = cmd.NewColor;
                    }
                    else if (additionalData.Equals("LagendBackColor"))
                    {
                        cmd.PreviousColor = Legends[0].BackColor;
                        Legends[0].BackColor = cmd.NewColor;
                    }
                    else
                    {
                        (Series[additionalData] as DataPointAttributes).Color = cmd.NewColor;

                        // The series becomes the selected object. Its entry in the document's
                        // series colours is removed and added again, with the document's data
                        // point opacity as the alpha.
                        oSelectedChartObject = Series[additionalData];
                        oChartDoc.SeriesColors.Remove(additionalData);
                        oChartDoc.SeriesColors.Add(additionalData, System.Drawing.Color.FromArgb(oChartDoc.DataPointsOpacity, cmd.NewColor));
                    }
                }
                else if (enumType == ChartElementType.DataPoint)
                {
                    // Replays onto every point's font color, as the fresh change wrote every
                    // point.
                    for (int i = 0; i < Series[additionalData].Points.Count; i++)
                    {
                        (Series[additionalData].Points[i] as DataPointAttributes).FontColor = cmd.NewColor;
                    }
                }
                else if (enumType == ChartElementType.PlottingArea)
                {
                    // HasPieOrDuognut is checked on the chart's whole series collection, not only
                    // on the named series. In that case int.Parse needs the point index that the
                    // fresh pie path writes, and throws on anything else.
                    if (HasPieOrDuognut(Series))
                    {
                        int index = int.Parse(additionalData2);
                        (Series[additionalData].Points[index] as DataPointAttributes).Color = cmd.NewColor;
                        oChartDoc.IsSeriesColorSet = true;
                    }
                    else
                    {
                        (Series[additionalData] as DataPointAttributes).Color = cmd.NewColor;
                        oChartDoc.IsSeriesColorSet = true;
                    }
                }
                else if (enumType == ChartElementType.AxisLabels)
                {
                    // The axis label colour is also stored in the document's matching per-axis
                    // font colour property, so both stay in step.
                    if (additionalData.Equals(ChartAreas[0].AxisX.Name))
                    {
                        ChartAreas["Default"].AxisX.LabelStyle.FontColor=cmd.NewColor;
                        oChartDoc.XAxisFontColor = cmd.NewColor;
                    }
                    else if (additionalData.Equals(ChartAreas[0].AxisY.Name))
                    {
                        ChartAreas["Default"].AxisY.LabelStyle.FontColor = cmd.NewColor;
                        oChartDoc.YAxisFontColor = cmd.NewColor;
                    }
                    else if (additionalData.Equals(ChartAreas[0].AxisX2.Name))
                    {
                        ChartAreas["Default"].AxisX2.LabelStyle.FontColor = cmd.NewColor;
                        oChartDoc.X2AxisFontColor = cmd.NewColor;
                    }
                    else if (additionalData.Equals(ChartAreas[0].AxisY2.Name))
                    {
                        ChartAreas["Default"].AxisY2.LabelStyle.FontColor = cmd.NewColor;
                        oChartDoc.Y2AxisFontColor = cmd.NewColor;
                    }
                }
                else if (enumType == ChartElementType.ChartArea)
                {
                    // The ChartArea context always recolours the chart area named "Default".
                    ChartAreas["Default"].BackColor = cmd.NewColor;
                }

            }
            else if ((cmd is ChangeBackColorCommand) && oSelectedChartObject == null)
            {
                // With nothing selected, a back-colour command recolours the theme. The background
                // and gridlines both get the new colour, but the replay branch above sets only the
                // background.
                cmd.PreviousColor = oChartDoc.Theme[ThemeBodyColorDefs.BackgroundColor].MainColor;
                Theme.SetBodyColor(ThemeBodyColorDefs.BackgroundColor, (cmd as ChangeBackColorCommand).NewColor);
                Theme.SetBodyColor(ThemeBodyColorDefs.Gridlines, (cmd as ChangeBackColorCommand).NewColor);
                cmd.CustomContext = "ThemeBodyColorDefs";

                if ((cmd as ChangeBackColorCommand).NewColor.A == 0)
                {
                    AntiAliasing &= ~AntiAliasing.Graphics;
                }
                else
                {
                    AntiAliasing |= AntiAliasing.Graphics;
                }
            }
            else
            {
                // Fresh path: each case records the old colour and a context string that leads the
                // replay path back to the same target.
                switch (oSelectedChartElementType)
                {
                    case ChartElementType.ChartArea:
                        // The ChartArea context is the bare literal that GetChartElementType
                        // matches before splitting.
                        if ((oSelectedChartObject is ChartArea))
                        {
                            cmd.PreviousColor = (oSelectedChartObject as ChartArea).BackColor;
                            (oSelectedChartObject as ChartArea).BackColor = cmd.NewColor;
                            cmd.CustomContext = "ChartArea";
                        }
                        break;
                    case ChartElementType.PlottingArea:
                        
                    case ChartElementType.DataPoint:
                        // Font colour goes to every point of the hit series, and the first point's
                        // colour is the undo value. The DataPoint context with the series name
                        // matches the replay branch that writes every point.
                        if ((cmd is ChangeFontColorCommand))
                        {
                            if (oSelectedHitTestChartObject.Series != null)
                            {
                                for (int i = 0; i < oSelectedHitTestChartObject.Series.Points.Count; i++)
                                {
                                    if (i == 0)
                                    {
                                        cmd.PreviousColor = (oSelectedHitTestChartObject.Series.Points[i] as DataPointAttributes).FontColor;
                                        cmd.CustomContext = ((int)ChartElementType.DataPoint).ToString() + SEPERATE_CHARS + oSelectedHitTestChartObject.Series.Name;
                                    }
                                    (oSelectedHitTestChartObject.Series.Points[i] as DataPointAttributes).FontColor = cmd.NewColor;
                                }
                            }
                             
                        }
                        else if ((cmd is ChangeBackColorCommand))
                        {

                            // Series that are not pie charts are recoloured as a whole. Each
                            // point's own colour is first cleared to Color.Empty, so the series
                            // colour applies throughout.
                            if (!HasPieOrDuognut(Series))
                            {

                                Series series = Series[oSelectedHitTestChartObject.Series.Name];
                                cmd.PreviousColor = series.Color;
                                for (int i = 0; i < series.Points.Count; i++)
                                {
                                    series.Points[i].Color = Color.Empty;

                                }
                                // Keeps the alpha of the hit series' current colour. For example,
                                // an existing alpha of 200 with an opaque red choice gives red at
                                // alpha 200.
                                series.Color = Color.FromArgb((int)(oSelectedHitTestChartObject.Series as DataPointAttributes).Color.A, cmd.NewColor);
                                oChartDoc.IsSeriesColorSet = true;
                                // The gradient is removed so the new solid colour is not blended
                                // with a gradient end colour.
                                series.BackGradientType = GradientType.None;
                                series.BackGradientEndColor = System.Drawing.Color.Empty;
                              
                                (cmd as ChangeBackColorCommand).CustomContext = ((int)ChartElementType.PlottingArea).ToString() + SEPERATE_CHARS + series.Name;
                                // Keeps the hit series' colour after the change in
                                // oLastSelectedColor.
                                oLastSelectedColor = (oSelectedHitTestChartObject.Series as DataPointAttributes).Color;

                            }
                            else
                            {
                                // For pie or doughnut charts only the hit point changes, with the
                                // document's data point opacity as its alpha. The context adds the
                                // point index that the replay's int.Parse expects.
                                cmd.PreviousColor = (oSelectedHitTestChartObject.Series as DataPointAttributes).Color;
                                (cmd as ChangeBackColorCommand).CustomContext = ((int)ChartElementType.PlottingArea).ToString() + SEPERATE_CHARS
                                    + oSelectedHitTestChartObject.Series.Name + SEPERATE_CHARS + oSelectedHitTestChartObject.PointIndex;
                                (oSelectedHitTestChartObject.Object as DataPoint).Color = Color.FromArgb(oChartDoc.DataPointsOpacity, cmd.NewColor);
                            }
                            // Set after either back-colour path; a font colour command leaves this
                            // flag as it was.
                            oChartDoc.HasCustomColors = true;
                        }
                        break;
                    case ChartElementType.Legend:
                        // These two checks are independent: a back-colour command changes the
                        // legend background and a font-colour command changes its text, each with
                        // its own marker in the context.
                        if ((cmd is ChangeBackColorCommand))
                        {
                            cmd.PreviousColor = Legends[0].BackColor;
                            Legends[0].BackColor = cmd.NewColor;
                            (cmd as ChangeBackColorCommand).CustomContext = ((int)ChartElementType.Legend).ToString() + SEPERATE_CHARS + "LagendBackColor";
                        }
                        if ((cmd is ChangeFontColorCommand))
                        {
                            cmd.PreviousColor = Legends[0].FontColor;
                            Legends[0].FontColor = cmd.NewColor;
                            (cmd as ChangeFontColorCommand).CustomContext = ((int)ChartElementType.Legend).ToString() + SEPERATE_CHARS + "LagendFontColor";
                        }
                        break;
                    case ChartElementType.Axis:
                    case ChartElementType.AxisLabels:
                        // Axes accept only font colour commands here; back-colour commands on an
                        // axis change nothing.
                        if ((cmd is ChangeFontColorCommand))
                        {
                            // Without a hit-test result, the axis comes from the selected custom
                            // label or axis. A custom label with no axis ends the case with
                            // nothing changed.
                            if (oSelectedHitTestChartObject == null)
                            {
                                if (oSelectedChartObject is CustomLabel)
                                {
                                    if ((oSelectedChartObject as CustomLabel).GetAxis() == null)
                                        break;
                                    Axis axis = GetAxisFromName((oSelectedChartObject as CustomLabel).GetAxis().Name);
                                    cmd.PreviousColor = axis.LabelStyle.FontColor;
                                    axis.LabelStyle.FontColor = cmd.NewColor;
                                    (cmd as ChangeFontColorCommand).CustomContext = ((int)ChartElementType.AxisLabels).ToString() + SEPERATE_CHARS + axis.Name;
                                }
                                else
                                {
                                    Axis axis = GetAxisFromName((oSelectedChartObject as Axis).Name);
                                    cmd.PreviousColor = axis.LabelStyle.FontColor;
                                    axis.LabelStyle.FontColor = cmd.NewColor;    
                                    (cmd as ChangeFontColorCommand).CustomContext = ((int)ChartElementType.AxisLabels).ToString() + SEPERATE_CHARS + (oSelectedChartObject as Axis).Name;
                                }
                            }
                            else
                            {
                                Axis axis;
                                if (oSelectedHitTestChartObject.Object is CustomLabel)
                                {
                                    if ((oSelectedHitTestChartObject.Object as CustomLabel).GetAxis() == null)
                                        break;
                                    axis = GetAxisFromName((oSelectedHitTestChartObject.Object as CustomLabel).GetAxis().Name);
                                }
                                else
                                {
                                    axis = GetAxisFromName((oSelectedHitTestChartObject.Object as Axis).Name);
                                }
                                cmd.PreviousColor = axis.LabelStyle.FontColor;
                                axis.LabelStyle.FontColor = cmd.NewColor;
                                // A hit-test selection also recolours every custom label text on
                                // the axis, but the replay branch sets only the label style
                                // colour.
                                for (int i = 0; i < axis.CustomLabels.Count; i++)
                                {
                                    axis.CustomLabels[i].TextColor = cmd.NewColor;
                                }
                                (cmd as ChangeFontColorCommand).CustomContext = ((int)ChartElementType.AxisLabels).ToString() + SEPERATE_CHARS + axis.Name;
                            }
                        }
                        break;
                }
            }
            // Redraws after every path that reaches this point, including paths that changed
            // nothing.
            OnRepaintChart();
        }

        /// <summary>
        /// Marks the hit data point as selected: a white gradient end, a diagonal hatch and a
        /// 2-pixel border. Other element types get no marking.
        /// </summary>
        private void SelectCurrectSelection()
        {
            switch (oSelectedChartElementType)
            {
                // The hit-test object is expected to be a DataPoint here; any other object would
                // make the cast yield null.
                case ChartElementType.PlottingArea:
                    (oSelectedHitTestChartObject.Object as DataPoint).BackGradientEndColor = Color.White;
                    (oSelectedHitTestChartObject.Object as DataPoint).BackHatchStyle = ChartHatchStyle.DarkUpwardDiagonal;
                    (oSelectedHitTestChartObject.Object as DataPoint).BorderWidth = 2;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// True when the chart's series and the document's series colours have the same count and
        /// every series name appears among the stored names. For example, series A and B against
        /// stored A and C fail at B.
        /// </summary>
        private bool AreSeriesEqual()
        {
            // Checking the counts first means that, together with every series being found,
            // neither side has an extra entry.
            if (Series.Count != oChartDoc.SeriesColors.Count)
            {
                return false;
            }
            string[] names = oChartDoc.SeriesColors.Names;
            for (int i = 0; i < Series.Count; i++)
            {
                bool found = false;
                for (int j = 0; j < names.Length; j++)
                {
                    // Names are compared with case-sensitive ordinal string equality.
                    if (Series[i].Name.Equals(names[j]))
                    {
                        found = true;
                    }
                }
                if (!found)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
