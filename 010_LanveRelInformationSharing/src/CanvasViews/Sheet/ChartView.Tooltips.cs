using System;
using System.Linq;
using System.Text;
using LanveRel.Visualization.Chart;

namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
	/// <summary>
	/// Summary description for ChartView.
	/// </summary>
  public partial class ChartView : CanvasChart, ITitledElement, LanveRel.Visualization.Canvas.Interfaces.IElementVisual, Prism.Runtime.AES.IntelliTheme.IThemedVisual
	{
    #region Tooltip Handling

    //Checks if the mouse is over the chart and, if so, shows a tooltip with details of
    //the element users have hovered over.
    /// <summary>
    /// Show the tooltip (if earnt)
    /// </summary>
    /// <param name="mousecoord">current mouse position</param>
    private void Tooltip_ShowDoubleAxesChartTooltip(System.Drawing.Point mousecoord)
    {
      //flip mouse coords if chart is on side, and make sure not outside chart
      var coord = FlipPointAccordingToChartType(RestrictToBounds(mousecoord));
      //find real values of datapoint

      //get pixel values for the mouse position - this method should also check whether the
      //mouse is within the plottingarea and bounds of the chart
      bool outside, beforex, beforey, afterx;
      // All four flags start false and are filled by AbsPointToValues; any one of them being set
      // means the point lies outside the plotting area.
      outside = false; beforex = false; beforey = false; afterx = false;
      System.Drawing.PointF vals = AbsPointToValues(coord, ref outside, ref beforex, ref beforey, ref afterx);
      if (outside || beforex || beforey || afterx)
      {
        HideTooltip();
        return;
      }
      float maxXVal = 0;
      var dataPointsAndSeries = GetDataPointsAndSeriesFromXValue(vals.X, ref maxXVal);

      if (dataPointsAndSeries.Count == 0)
      {
        //            //We are in an area with no datapoints - so clear tooltip
        HideTooltip();
        return;
      }

      // The tooltip is rebuilt only when the hovered X value changes, so moving the mouse within
      // the same X slot leaves the shown tooltip as it is.
      if (!(maxXVal != _currTooltippedIndex))
      {
        return;
      }
      // The index is stored before the points are checked, so a slot whose points are all empty
      // still counts as already handled.
      _currTooltippedIndex = maxXVal;
      Dundas.Charting.WinControl.DataPoint maxDataPoint = null;

      StringBuilder text = new StringBuilder();

      for (int i = 0; i < dataPointsAndSeries.Count; ++i)
      {
        var item = dataPointsAndSeries[i];
        if (item.Value.Empty)
        {
          continue;
        }
        else
        {
          // The anchor point is the one with the largest first Y value; the tooltip is placed at
          // that point and its background text is taken from it.
          if (maxDataPoint == null || maxDataPoint.YValues[0] < item.Value.YValues[0])
          {
            maxDataPoint = item.Value;
          }

          // A separator goes in front of every entry except the first, but if the first entry was
          // empty and skipped, the second entry still gets a leading separator.
          if (i > 0)
          {
            Prism.Runtime.Common.Controls.TooltipData.AppendNewLine(text);
          }
          Tooltip_GenerateDataPointText(text, dataPointsAndSeries[i].Key, dataPointsAndSeries[i].Value);
        }
      }

      if (maxDataPoint == null && dataPointsAndSeries.Count == 0)
      {
          return;
      }
      else if (maxDataPoint == null)
      {
        // When every point in the slot is empty, the first point is used as the anchor so the
        // tooltip still has a position and context.
        maxDataPoint = dataPointsAndSeries[0].Value;
      }

      Tooltip_GenerateBackgroundText(text, maxDataPoint);
      Tooltip_ShowTooltip(new Prism.Runtime.Common.Controls.TooltipData(text.ToString()), maxDataPoint, Owner.Canvas.DeZoom(GetAbsoluteLocation(maxDataPoint)));
    }


    private void Tooltip_GenerateDataPointText(StringBuilder text, Dundas.Charting.WinControl.Series s, Dundas.Charting.WinControl.DataPoint dp)
    { //handle text, first value, second
      var mask = GetSeriesMask(s);

      System.Drawing.Color seriesColor = s.Color;
      string legendText = s.LegendText;

      string value = mask.GetValue((dp.YValues[0].ToString(Prism.Runtime.Base.CommonConstants.Serialization_Culture)));
      string percent = null;

      if (IsSingleAxis)
      {
        // In single-axis charts the colour is taken from the point, not the series, so the
        // indicator follows the point's own colour.
        seriesColor = dp.Color; //desired behaviour is that the legend indicator still stays the same colour in stacked and stacked100 types
        legendText = s.LegendText;
        // The share is measured against the sum of absolute values, so negative points do not
        // shrink the total. With values 30 and -10 the total is 40 and 30 shows as 75.00%.
        double seriesTotal = s.Points.OfType<Dundas.Charting.WinControl.DataPoint>().Sum(ddp => Math.Abs(ddp.YValues[0]));
        if (seriesTotal == 0)
        {
          // A zero total is replaced by 1 so the division cannot produce NaN. Every point then
          // shows 0.00%.
          seriesTotal = 1;
        }
        percent = (dp.YValues[0] / seriesTotal).ToString("P2");
      }
      if (string.IsNullOrEmpty(legendText) && !string.IsNullOrEmpty(dp.LegendText))
      {
        legendText = dp.LegendText;
      }
        
      if (oChartDoc.TypeRequiresTwoValues && dp.YValues.Length > 1)
      {
        legendText += " (" + mask.GetValue((dp.YValues[1].ToString(Prism.Runtime.Base.CommonConstants.Serialization_Culture))) + ")";
      }

      string trimYValue = " On Y2 Axis";

      // The " On Y2 Axis" suffix is removed from the legend name; only its last occurrence is
      // taken out.
      if (legendText.Contains(trimYValue))
      {
        legendText = legendText.Remove(legendText.LastIndexOf(trimYValue), trimYValue.Length);
      }

      // A ".00" ending is dropped, so 12.00 shows as 12. Other decimals stay as they are.
      if (value.EndsWith(".00"))
      {
        value = value.Substring(0, value.Length - 3);
      }

      // The series colour is darkened to 0.4 brightness so the text stays readable against the
      // tooltip background.
      seriesColor = Prism.Runtime.Common.Drawing.HSL.SetBrightness(seriesColor, 0.4);

      Prism.Runtime.Common.Controls.TooltipData.AppendColorStart(text, seriesColor);
      Prism.Runtime.Common.Controls.TooltipData.AppendBoldStart(text);
      Prism.Runtime.Common.Controls.TooltipData.AppendText(text, legendText);
      Prism.Runtime.Common.Controls.TooltipData.AppendBoldEnd(text);
      Prism.Runtime.Common.Controls.TooltipData.AppendFontEnd(text);

      text.Append(" = ");

      Prism.Runtime.Common.Controls.TooltipData.AppendFontSizeColorStart(text, seriesColor, 9);

      Prism.Runtime.Common.Controls.TooltipData.AppendBoldStart(text);
      Prism.Runtime.Common.Controls.TooltipData.AppendText(text, value);

      if (percent != null)
      {
        Prism.Runtime.Common.Controls.TooltipData.AppendText(text, " (" + percent + ")");
      }

      Prism.Runtime.Common.Controls.TooltipData.AppendBoldEnd(text);
      Prism.Runtime.Common.Controls.TooltipData.AppendFontEnd(text);
    }

    private void Tooltip_GenerateBackgroundText(StringBuilder text, Dundas.Charting.WinControl.DataPoint dp)
    {
      // AppendBodyEnd is reached only on the full path; the early returns below leave the body
      // section open.
      Prism.Runtime.Common.Controls.TooltipData.AppendNewLine(text);
      Prism.Runtime.Common.Controls.TooltipData.AppendBodyStart(text);

      if (oChartDoc == null)
      {
        Prism.Runtime.Base.Online.ErrorReporting.Assert(false, "ChartView", "Tooltip_GenerateBackgroundText", "null oChartDoc");
        return;
      }
      if (oChartDoc.LinkedGridDocument == null)
      {
        // The assertions below only report a problem and do not return, so the dereferences that
        // follow still run when these objects are null.
        Prism.Runtime.Base.Online.ErrorReporting.Assert(false, "ChartView", "Tooltip_GenerateBackgroundText", "null oChartDoc.LinkedGridDocument");
      }
      if (oChartDoc.LinkedGridDocument.Report == null)
      {
        Prism.Runtime.Base.Online.ErrorReporting.Assert(false, "ChartView", "Tooltip_GenerateBackgroundText", "null oChartDoc.LinkedGridDocument.Report");
      }
      if (oChartDoc.LinkedGridDocument.Report.Matrix == null)
      {
        Prism.Runtime.Base.Online.ErrorReporting.Assert(false, "ChartView", "Tooltip_GenerateBackgroundText", "null oChartDoc.LinkedGridDocument.Report.Matrix");
      }
      if (oChartDoc.LinkedGridDocument.Report.Matrix == null)
      {
        Prism.Runtime.Base.Online.ErrorReporting.Assert(false, "ChartView", "Tooltip_GenerateBackgroundText", "null oChartDoc.LinkedGridDocument.Report.Matrix");
      }

      var rowsSets = RowsSets;
      var columnsSets = ColumnsSets;
      var backSets = BackgroundSets;

      if (oChartDoc.IsInScopeHierarchy)
      {
        // The scope hierarchy sets are merged in before the null check on backSets.
        backSets.AddAndReplace(LanveRel.IntelliAppServices.Data.ScopeContainer.GetScopeHierarchySets(oChartDoc));
      }
      if (rowsSets == null)
      {
        return;
      }
      if (columnsSets == null)
      {
        return;
      }
      if (backSets == null)
      {
        return;
      }

      //show members on row of point
      int colSetCount = oChartDoc.LinkedGridDocument.Report.ColumnSets.Count;

      // Chart X values are shifted by the number of column sets to reach the matching row in the
      // grid matrix.
      var memberRangeTupleForPoint = oChartDoc.LinkedGridDocument.Report.Matrix.GetRangeTupleByRow(GetXValue(dp) + colSetCount, LanveRel.GridServices.Appearance.RangeTypes.VerticalMembers);
      if (memberRangeTupleForPoint == null)
      {
        return;
      }
      if (memberRangeTupleForPoint.Count > 0)
      {
        Prism.Runtime.Common.Controls.TooltipData.AppendNewLine(text);
      }

      for (int i = 0; i < memberRangeTupleForPoint.Count; ++i)
      {

        Prism.Libraries.QuestionComposition.Data.IMember member = (memberRangeTupleForPoint[i] as LanveRel.GridServices.MemberRange).Member;

        // A member is left out when the background sets already show its dimension at a higher
        // level.
        if (backSets.IsHigher(member.ParentDimension, true))
        {
          continue;
        }

        LanveRel.InformationSharing.Common.Tooltips.MemberTooltipData.AppendMemberSingleLine(text, member);
      }

      //show the other background set members
      for (int i = 0; i < backSets.Count; ++i)
      {
        // Only background sets are listed that have a dimensionality, are not whole dimensions,
        // and are not already covered by the row or column sets.
        if ((backSets[i].Dimensionality == null) || (backSets[i].IsDimension || (rowsSets.IsHigher(backSets[i].Dimensionality, false) || columnsSets.IsHigher(backSets[i].Dimensionality, false))))
        {
          continue;
        }
        Prism.Runtime.Common.Controls.TooltipData.AppendNewLine(text);
        LanveRel.InformationSharing.Common.Tooltips.SetTooltipData.GenerateSetText(backSets[i], text, false, true);
      }
      Prism.Runtime.Common.Controls.TooltipData.AppendBodyEnd(text);
    }

    private Prism.Runtime.Common.ValueMasks.IValueMask GetSeriesMask(Dundas.Charting.WinControl.Series s)
    {
      var mask = Prism.Runtime.Common.ValueMasks.ValueMaskFactory.CreateMask(Prism.Runtime.Common.ValueMasks.MaskCategory.Numeric, 2);
      if (string.IsNullOrEmpty(s.Label) == false)
      {
        int dp;
        if (s.Label.StartsWith("#PERCENT"))
        {
          // Skips a ten-character prefix and the closing character, then reads what remains as the
          // number of decimal places.
          string maskString = s.Label.Substring(10, s.Label.Length - 10);
          maskString = maskString.Substring(0, maskString.Length - 1);

          if (Int32.TryParse(maskString, out dp))
          {
            mask = Prism.Runtime.Common.ValueMasks.ValueMaskFactory.CreateMask(Prism.Runtime.Common.ValueMasks.MaskCategory.Numeric, dp);
          }
        }
        else if (s.Label.StartsWith("#VAL{N"))
        {
          // After the six-character "#VAL{N" prefix and before the closing brace comes the decimal
          // count. For example "#VAL{N3}" gives 3.
          string maskString = s.Label.Substring(6, s.Label.Length - 6);
          maskString = maskString.Substring(0, maskString.Length - 1);
          if (Int32.TryParse(maskString, out dp))
          {
            mask = Prism.Runtime.Common.ValueMasks.ValueMaskFactory.CreateMask(Prism.Runtime.Common.ValueMasks.MaskCategory.Numeric, dp);
          }
        }
        else if (s.Label.StartsWith("#VAL{C"))
        {
          string maskString = s.Label.Substring(6, s.Label.Length - 6);
          maskString = maskString.Substring(0, maskString.Length - 1);

          if (Int32.TryParse(maskString, out dp))
          {
            mask = Prism.Runtime.Common.ValueMasks.ValueMaskFactory.CreateMask(Prism.Runtime.Common.ValueMasks.MaskCategory.Currency, dp);
          }
        }
      }

      return mask;
    }

    /// <summary>
    /// Handles mousemove
    /// </summary>
    private void Tooltip_HandleMouseMove(System.Windows.Forms.MouseEventArgs e, Dundas.Charting.WinControl.HitTestResult hitTest)
    {
      // Tooltips are not shown on dummy data, on 3D charts, when the chart or the global setting
      // turns them off, or on read-only charts when studio-only tooltips are disabled.
      if (oChartDoc.IsDummyData || Is3d || !oChartDoc.IsShowingTooltip ||
          LanveRel.InformationSharing.Widgets.Settings.Settings__Widgets__Chart.Instance.DisableTooltips ||
          (oChartDoc.ReadOnly && LanveRel.InformationSharing.Widgets.Settings.Settings__Widgets__Chart.Instance.DisableStudioOnlyTooltips))
      {
        return;
      }

      var o = new System.Drawing.Point(e.X,e.Y);

      if (IsSingleAxis)
      {
        Tooltip_ShowSingleAxisChartTooltip(o, hitTest);
        return;
      }

      Tooltip_ShowDoubleAxesChartTooltip(o);
    }
    #endregion //Tooltip Handling

    protected override void OnMouseLeave(EventArgs e)
    {
      base.OnMouseLeave(e);
      HideTooltip();

      // Clears the legend press state so a drag does not carry over after the pointer leaves the
      // control.
      if (oLegendMouseDown)
      {
        oLegendMouseDown = false;
      }
    }

    #region ICanvasElement Members

    /// <summary>
    /// Launches the tooltip
    /// </summary>
    /// <param name="args"></param>
    public override void FillChartTooltipArgs(LanveRel.Visualization.Canvas.CanvasHeader.TooltipButtonArgs args)
    {
      args.Result = new LanveRel.InformationSharing.Common.Tooltips.WidgetTooltipData(oChartDoc);
      args.ElementsToHighlight.AddRange(oChartDoc.Root.IntelliApp.GetInputWidgetsDIDS(oChartDoc));
    }

    private void CMD_BeginUpdate(LanveRel.IntelliAppServices.Query.BeginUpdateCommand cmd)
    {
      Owner.TopLayerElement = LanveRel.InformationSharing.CanvasViews.TopLayers.Factory.CreateRefreshLayer(oChartDoc, this); ;
    }

    private void CMD_EndUpdate(LanveRel.IntelliAppServices.Query.EndUpdateCommand cmd)
    {
      Prism.Libraries.QuestionComposition.UalClient.QueryErrorType? exceptionType = null;
      try
      {
        // Grid data is not refreshed while the chart is already in a query error state, so a
        // failed query is not run again.
        if (!oChartDoc.InQueryErrorState)
        {
          oChartDoc.LinkedGridDocument.Report.RefreshAttachedGridDataOnly();
        }
      }
      catch (System.Exception ex)
      {
        // Any exception counts as fatal unless it is a chart overflow. Both the chart and its
        // linked grid are marked as failed and get an error entry.
        exceptionType = Prism.Libraries.QuestionComposition.UalClient.QueryErrorType.ChartFatalException;
        if (ex is LanveRel.InformationSharing.CanvasViews.Sheet.Chart.ChartOverflowException)
        {
          exceptionType = Prism.Libraries.QuestionComposition.UalClient.QueryErrorType.ChartOverflowException;
        }
        oChartDoc.InQueryErrorState = true;
        oChartDoc.LinkedGridDocument.InQueryErrorState = true;
        oChartDoc.Root.IntelliApp.QueryManager.QueryInfos.Update(LanveRel.IntelliAppServices.Query.QueryInfo.CreateError(oChartDoc.DID, ex, exceptionType.Value));
        oChartDoc.Root.IntelliApp.QueryManager.QueryInfos.Update(LanveRel.IntelliAppServices.Query.QueryInfo.CreateError(oChartDoc.LinkedGridDocument.DID, ex, exceptionType.Value));
      }

      // A chart that has a data source but no series after the refresh shows the no-results
      // overlay instead of the usual end-of-query layer.
      if (!string.IsNullOrEmpty(oChartDoc.DataSourceDID) && this.Series.Count == 0)
      {
        Owner.TopLayerElement = new LanveRel.InformationSharing.CanvasViews.TopLayers.NoResultsLayer(Owner.Canvas, oChartDoc);
      }
      else
      {
        Owner.TopLayerElement = LanveRel.InformationSharing.CanvasViews.TopLayers.Factory.CreateOnQueryEnd(oChartDoc, this);
      }
      LanveRel.InformationSharing.CanvasViews.StateElements.QueryErrorElement.UpdateElementState(this, oChartDoc);
    }


    #endregion

  }
}
