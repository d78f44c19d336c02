/*
 * Keeps a chart's formatting commands in step with what the user clicks, and builds the
 * context-menu item lists for a series or data point. UpdateFormattingSelection clears the
 * selection and the number-format commands, then returns early under several guards. Otherwise it
 * hit-tests the click, stores the hit element and object in the selection fields, and enables,
 * disables or preloads commands according to the element type. It finishes by passing the
 * document's chart element type to the SetType command. CreateSeriesContextMenu wraps the
 * ascending, descending and natural sort items from CreateSortingItems. CreateDatapointContextMenu
 * turns a data point into drill, replace and hide items for its member.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
				
using Dundas.Charting.WinControl;
using Dundas.Charting.WinControl.ChartTypes;
				
using Microsoft.Win32;
				
using LanveRel.GridServices;
using LanveRel.GridServices.Appearance;
using LanveRel.InformationSharing.CanvasViews.HeaderButtons;
using LanveRel.InformationSharing.CanvasViews.Items;
using LanveRel.InformationSharing.CanvasViews.Sheet.Chart;
using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.Dialogs.Chart;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.UICommands;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using LanveRel.IntelliAppServices.iMenu;
using LanveRel.IntelliAppServices.iMenu.WidgetDrills;
using LanveRel.Visualization;
using LanveRel.Visualization.Canvas.Interfaces;
using LanveRel.Visualization.Chart;
using LanveRel.Visualization.SIGrid;
				
				
using Prism.Libraries.QuestionComposition;
using Prism.Libraries.QuestionComposition.Data.Calculations;
				
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Base.Tools;
using Prism.Runtime.Common.Menus;
using Prism.Runtime.Common.Sorting;
using Rectangle = System.Drawing.Rectangle;
using RectangleF = System.Drawing.RectangleF;
using Point = System.Drawing.Point;
				
using Size = System.Drawing.Size;

namespace LanveRel.InformationSharing.CanvasViews.Sheet
{ public partial class ChartView : CanvasChart, ITitledElement, IElementVisual, IThemedVisual {  internal void UpdateFormattingSelection(Point p)
		{
			// The selection is cleared before any guard, so every early return below leaves no
			// stale element or object selected.
			oSelectedChartElementType=ChartElementType.Nothing;
			oSelectedChartObject=null;
							
			// A missing or disposed document is reported through an assertion, and the method
			// stops with the selection already cleared.
			if (Document==null)
			{
				ErrorReporting.Assert(false,"ChartView","UpdateFormattingSelection","oChartDoc is null");
				return;
			}
							
			if (Document.Disposed)
			{
				ErrorReporting.Assert(false,"ChartView","UpdateFormattingSelection","oChartDoc disposed");
				return;
			}
							
			// The number-format and decimal commands start disabled and the font display is
			// emptied. Only the cases below that find numeric labels turn them back on.
			oChartDoc.UpdateCommandState("SetCommaStyle",false);
			oChartDoc.UpdateCommandState("SetCurrencyStyle",false);
			oChartDoc.UpdateCommandState("SetPercentageStyle",false);
			oChartDoc.UpdateCommandState("IncreaseDecimal",false);
			oChartDoc.UpdateCommandState("DecreaseDecimal",false);
				
			if (oChartDoc.ContextCommands.ContainsKey("ChangeFont"))
			{
				(oChartDoc.ContextCommands["ChangeFont"] as ChangeFontCommand).SetFont(null);
			}
							
			// These guards run after the reset, so when one returns, the commands stay disabled
			// and no element is selected.
			if (oChartDoc.SelectionOrientation==SelectionOrientation.Data)
				return;
							
			// Work continues only if the point equals the stored mouse-down point. A press and
			// release at different places leaves the reset state.
			if (!p.Equals(MouseDownPoint))
				return;
							
			if (oChartDoc.IsDummyData)
				return;
							
			if (Is3d)
				return;
							
			if (oChartDoc.ReadOnly)
				return;
							
			if (oIsEditDataVisible)
				return;
							
			// Legend flags are cleared and every formatting command is enabled. The cases below
			// then switch off what does not apply to the hit element.
			oIsInLegend=false;
			oLegendMouseDown=false;
			EnableAllFormatingCommands(true);
			HitTestResult htr=HitTest(p.X,p.Y);
							
			// A null hit result is reported and the method stops, leaving the commands in the
			// all-enabled state.
			if (htr==null)
			{
				ErrorReporting.Assert(false,"ChartView","UpdateFormattingSelection","htr is null");
				return;
			}
							
			// The hit result is recorded before the switch. Several cases then replace
			// oSelectedChartObject or oSelectedChartElementType with something more specific.
			oSelectedChartElementType=htr.ChartElementType;
			oSelectedHitTestChartObject=htr;
							
			oSelectedChartObject=htr.Object;
							
			switch (htr.ChartElementType)
			{
				// A hit on axis labels is resolved to the axis that owns the label, so both
				// element types format the same axis.
				case ChartElementType.Axis:
				case ChartElementType.AxisLabels:
				{
					Axis oAxis=null;
									
					if (htr.ChartElementType==ChartElementType.AxisLabels)
					{
						oAxis=(htr.Object as CustomLabel).GetAxis();
					}
					else
					{
						oAxis=htr.Object as Axis;
					}
									
					if (oAxis!=null)
					{
						// Number formats apply only to the Y and secondary Y axes of the "Default"
						// area. Comma is on for an empty format or one starting with "n". Currency
						// needs a leading "c" and percentage a leading "p", so a "C2" format marks
						// only currency.
						if (oAxis==ChartAreas["Default"].AxisY||oAxis==ChartAreas["Default"].AxisY2)
						{
							oChartDoc.ContextCommands["SetCommaStyle"].Enabled=true;
							oChartDoc.ContextCommands["SetCurrencyStyle"].Enabled=true;
							oChartDoc.ContextCommands["SetPercentageStyle"].Enabled=true;
											
							(oChartDoc.ContextCommands["SetCommaStyle"] as StateCommand).State=string.IsNullOrEmpty(oAxis.LabelStyle.Format)||oAxis.LabelStyle.Format.StartsWith("n",StringComparison.OrdinalIgnoreCase);
							(oChartDoc.ContextCommands["SetCurrencyStyle"] as StateCommand).State=!string.IsNullOrEmpty(oAxis.LabelStyle.Format)&&oAxis.LabelStyle.Format.StartsWith("c",StringComparison.OrdinalIgnoreCase);
							(oChartDoc.ContextCommands["SetPercentageStyle"] as StateCommand).State=!string.IsNullOrEmpty(oAxis.LabelStyle.Format)&&oAxis.LabelStyle.Format.StartsWith("p",StringComparison.OrdinalIgnoreCase);
											
							// DecreaseDecimal stays enabled only while the label format reports
							// more than zero decimals. IncreaseDecimal is always enabled here.
							int iDecimals=DataLabelsEditor.GetDecimals(oAxis.LabelStyle.Format);
											
							oChartDoc.ContextCommands["IncreaseDecimal"].Enabled=true;
							oChartDoc.ContextCommands["DecreaseDecimal"].Enabled=iDecimals>0;
						}
						(oChartDoc.ContextCommands["ChangeFont"] as ChangeFontCommand).SetFont(oAxis.LabelStyle.Font);
						(oChartDoc.ContextCommands["ChangeFontColor"] as ChangeFontColorCommand).SetColor(oAxis.LabelStyle.FontColor);
					}
									
					// Selecting an axis drops any series selection, whether or not the axis was
					// found.
					DeselectSeries();
					break;
				}
				case ChartElementType.PlottingArea:
				case ChartElementType.Gridlines:
				{
					// A gridline hit is redirected to the "Default" chart area. The background
					// colour command then applies to the area, while font and number commands are
					// disabled.
					if (htr.ChartElementType==ChartElementType.Gridlines)
					{
						oSelectedChartObject=ChartAreas["Default"];
					}
									
					oChartDoc.ContextCommands["ChangeFontName"].Enabled=false;
					oChartDoc.ContextCommands["ChangeFontSize"].Enabled=false;
					oChartDoc.ContextCommands["ChangeFontToBold"].Enabled=false;
					oChartDoc.ContextCommands["ChangeFontToItalic"].Enabled=false;
					oChartDoc.ContextCommands["ChangeFontToUnderline"].Enabled=false;
									
					oChartDoc.ContextCommands["ChangeFontColor"].Enabled=false;
					oChartDoc.ContextCommands["ChangeBackColor"].Enabled=true;
									
					oChartDoc.ContextCommands["SetCommaStyle"].Enabled=false;
					oChartDoc.ContextCommands["SetCurrencyStyle"].Enabled=false;
					oChartDoc.ContextCommands["SetPercentageStyle"].Enabled=false;
									
					// When the last selected series is a pie or doughnut, only its data point is
					// deselected and the series stays selected. Every other series type is
					// deselected.
					bool bSkipDeselectSeries=false;
									
					if (oLastSelectedSeriesName!=null&&oLastSelectedSeriesName.Length > 0)
					{
						if (Series[oLastSelectedSeriesName].Type==SeriesChartType.Pie||Series[oLastSelectedSeriesName].Type==SeriesChartType.Doughnut)
						{
							DeselectDataPoint();
							bSkipDeselectSeries=true;
						}
					}
									
					if (!bSkipDeselectSeries)
					{
						DeselectSeries();
					}
					break;
				}
				case ChartElementType.LegendItem:
				{
					// The legend mouse-down flag is set for any legend item hit, even if no series
					// matches it.
					oLegendMouseDown=true;
									
					if (htr.Object is LegendItem)
					{
						string oSelectedLegendText=(htr.Object as LegendItem).Name;
										
						// The legend item is matched to a series by comparing the series'
						// LegendText with the item's Name. The break after a match means only the
						// first matching series is handled.
						for (int k=0;k < Series.Count;k++)
						{
							if (Series[k].LegendText.Equals(oSelectedLegendText))
							{
								SelectSeries(Series[k].Name);
												
								// In a pie series each legend entry is a point. The point at the
								// hit's PointIndex is selected, and its label decides the decimal
								// commands.
								if (IsPieType(Series[k]))
								{
									DeselectDataPoint();
									SelectDataPoint(Series[k].Name,htr.PointIndex);
													
									oChartDoc.ContextCommands["SetCommaStyle"].Enabled=true;
									oChartDoc.ContextCommands["SetCurrencyStyle"].Enabled=true;
									oChartDoc.ContextCommands["SetPercentageStyle"].Enabled=true;
													
									// A point without a label gets no decimal commands, though
									// comma, currency and percentage stay enabled.
									if (string.IsNullOrEmpty(Series[k].Points[htr.PointIndex].Label))
									{
										oChartDoc.ContextCommands["IncreaseDecimal"].Enabled=false;
										oChartDoc.ContextCommands["DecreaseDecimal"].Enabled=false;
									}
									else
									{
										if (htr.Object is LegendItem||htr.Object is DataPoint)
										{
											oChartDoc.ContextCommands["IncreaseDecimal"].Enabled=true;
											int iDecimals=DataLabelsEditor.GetDecimals(Series[k].Points[htr.PointIndex].Label);
											oChartDoc.ContextCommands["DecreaseDecimal"].Enabled=iDecimals>0;
										}
										else
										{
											oChartDoc.ContextCommands["IncreaseDecimal"].Enabled=false;
											oChartDoc.ContextCommands["DecreaseDecimal"].Enabled=false;
											oChartDoc.ContextCommands["SetCommaStyle"].Enabled=false;
											oChartDoc.ContextCommands["SetCurrencyStyle"].Enabled=false;
											oChartDoc.ContextCommands["SetPercentageStyle"].Enabled=false;
										}
									}
								}
								else
								{
									// For other series types the series' own Label decides the
									// commands. An empty label disables all five number commands,
									// and otherwise DecreaseDecimal depends on the decimals
									// GetDecimals finds.
									DeselectSeries();
									SelectSeries(Series[k].Name);
													
									if (string.IsNullOrEmpty(Series[k].Label))
									{
										oChartDoc.ContextCommands["IncreaseDecimal"].Enabled=false;
										oChartDoc.ContextCommands["DecreaseDecimal"].Enabled=false;
										oChartDoc.ContextCommands["SetCommaStyle"].Enabled=false;
										oChartDoc.ContextCommands["SetCurrencyStyle"].Enabled=false;
										oChartDoc.ContextCommands["SetPercentageStyle"].Enabled=false;
									}
									else
									{
										oChartDoc.ContextCommands["IncreaseDecimal"].Enabled=true;
										oChartDoc.ContextCommands["SetCommaStyle"].Enabled=true;
										oChartDoc.ContextCommands["SetCurrencyStyle"].Enabled=true;
										oChartDoc.ContextCommands["SetPercentageStyle"].Enabled=true;
														
										int iDecimals=DataLabelsEditor.GetDecimals(Series[k].Label);
										oChartDoc.ContextCommands["DecreaseDecimal"].Enabled=iDecimals>0;
									}
								}
												
								// The selection moves to the series' first point and the type
								// becomes DataPoint. A series with no points is selected itself,
								// and its element type stays LegendItem.
								if (Series[k].Points.Count > 0)
								{
									oSelectedChartObject=Series[k].Points[0];
									oSelectedChartElementType=ChartElementType.DataPoint;
								}
								else
								{
									oSelectedChartObject=Series[k];
								}
												
								break;
							}
						}
					}
					break;
				}
				case ChartElementType.LegendArea:
				{
					// A click on the legend background is treated as a legend item selection. The
					// font, font colour and back colour commands are preloaded with the legend's
					// current values.
					oLegendMouseDown=true;
									
					if (htr.Object is Legend)
					{
						oSelectedChartElementType=ChartElementType.LegendItem;
						(oChartDoc.ContextCommands["ChangeFont"] as Prism.Runtime.AES.IntelliTheme.ChangeFontCommand).SetFont((htr.Object as Legend).Font);
						(oChartDoc.ContextCommands["ChangeFontColor"] as ChangeFontColorCommand).SetColor((htr.Object as Legend).FontColor);
						(oChartDoc.ContextCommands["ChangeBackColor"] as Prism.Runtime.AES.IntelliTheme.ChangeBackColorCommand).SetColor((htr.Object as Legend).BackColor);
						oChartDoc.ContextCommands["SetCommaStyle"].Enabled=false;
						oChartDoc.ContextCommands["SetCurrencyStyle"].Enabled=false;
						oChartDoc.ContextCommands["SetPercentageStyle"].Enabled=false;
					}
					break;
				}
				case ChartElementType.Title:
				{
					// For a title, font and font colour show the title's values, and background
					// colour and number formats are disabled.
					if (htr.Object is Title)
					{
						(oChartDoc.ContextCommands["ChangeFont"] as Prism.Runtime.AES.IntelliTheme.ChangeFontCommand).SetFont((htr.Object as Title).Font);
						(oChartDoc.ContextCommands["ChangeFontColor"] as ChangeFontColorCommand).SetColor((htr.Object as Title).Color);
						oChartDoc.ContextCommands["ChangeBackColor"].Enabled=false;
						oChartDoc.ContextCommands["SetCommaStyle"].Enabled=false;
						oChartDoc.ContextCommands["SetCurrencyStyle"].Enabled=false;
						oChartDoc.ContextCommands["SetPercentageStyle"].Enabled=false;
					}
									
					break;
				}
				case ChartElementType.Nothing:
				default:
				{
					// For no element or an unhandled type, all font commands are disabled.
					// ChangeBackColor stays enabled only when the hit returned no object.
					oChartDoc.ContextCommands["ChangeFontName"].Enabled=false;
					oChartDoc.ContextCommands["ChangeFontSize"].Enabled=false;
					oChartDoc.ContextCommands["ChangeFontToBold"].Enabled=false;
					oChartDoc.ContextCommands["ChangeFontToItalic"].Enabled=false;
					oChartDoc.ContextCommands["ChangeFontToUnderline"].Enabled=false;
					oChartDoc.ContextCommands["ChangeFont"].Enabled=false;
					oChartDoc.ContextCommands["ChangeFontColor"].Enabled=false;
					if (oSelectedChartObject!=null)
					{
						oChartDoc.ContextCommands["ChangeBackColor"].Enabled=false;
					}
					else
					{
						oChartDoc.ContextCommands["ChangeBackColor"].Enabled=true;
					}
									
					oChartDoc.ContextCommands["SetCommaStyle"].Enabled=false;
					oChartDoc.ContextCommands["SetCurrencyStyle"].Enabled=false;
					oChartDoc.ContextCommands["SetPercentageStyle"].Enabled=false;
									
					// A stand-alone chart attached to a grid runs the linked grid document's
					// SelectRanges command with undo support turned off.
					if (oChartDoc.AttachedToGrid&&oChartDoc.IsStandAlone)
					{
						SelectRangesCommand oCommand=oChartDoc.LinkedGridDocument.CreateContextCommand("SelectRanges") as SelectRangesCommand;
						oCommand.SupportUndo=false;
						oCommand.Execute();
					}
									
					// The data point is deselected before the series, so both selections are gone
					// when this case ends.
					DeselectDataPoint();
					DeselectSeries();
					break;
				}
				// Data point and border-skin hits clear all three selection fields and return.
				// This skips the SetType update and leaves the commands as
				// EnableAllFormatingCommands set them.
				case ChartElementType.DataPoint:
				case ChartElementType.BorderSkin:
					oSelectedChartObject = null;
					oSelectedChartElementType = ChartElementType.Nothing;
					oSelectedHitTestChartObject = null;
					return;
			}
			(oChartDoc.ContextCommands[SetTypeCommand.Key] as SetTypeCommand).NewType = oChartDoc.ChartElementType;
		}
        
        /// <summary>
        /// Returns null for a paged query or when the series has no grid range. Otherwise it
        /// returns a heading followed by three checkable sort items over the same range and
        /// position.
        /// </summary>
        private PrismCustomContextMenuItems CreateSortingItems (Series s)
        {
            if (oChartDoc.LinkedGridDocument.GetWidgetData().QueryBuilder.IsPagedQuery) return null;
            var doc = oChartDoc.LinkedGridDocument;
            var measure = s.GetMeasure(oChartDoc);
            // Position.Empty is only a starting value, since GetRange overwrites it through its
            // out parameter.
            var pos = Position.Empty;

            var r = s.GetRange(this,out pos);
            if (r == null) return null;

            var result = new PrismCustomContextMenuItems ();
            result.Add (new PrismLabelItem ("<b>Sorting</b>"));

            // Each sort item wraps a GridSort with its own SortingType. Caption, tooltip and
            // initial checked state come from that wrapper.
            var sortAcc = new GridSortCheckedItem (new GridSort (Environment, doc, r, pos, SortingType.Ascending, null));
            result.Add (new PrismContextMenuItem ("Sort Accending")
            { 
                Caption = sortAcc.Caption,
                Tooltip = sortAcc.Tooltip,
                IsStateControl = true,
                AutoCollapsOnClick = true,
                Checked = sortAcc.IsChecked,
                ExecutionCallback = (o,e) =>
                {
                    // The wrapper's IsChecked is copied from the clicked menu item before its
                    // command runs, so the command runs with the new checked state.
                    sortAcc.IsChecked=((PrismContextMenuItem)o).Checked;
                    sortAcc.Command.Execute(null);
                }
            });

            var sortDesc = new GridSortCheckedItem (new GridSort (Environment, doc, r, pos, SortingType.Descending, null));
            result.Add (new PrismContextMenuItem ("Sort Descending")
            {
                Caption = sortDesc.Caption,
                Tooltip = sortDesc.Tooltip,
                IsStateControl = true,
                AutoCollapsOnClick=true,
                Checked = sortDesc.IsChecked,
                ExecutionCallback = (o,e) =>
                {
                    sortDesc.IsChecked=((PrismContextMenuItem)o).Checked;
                    sortDesc.Command.Execute(null);
                }
            });

            // Natural sort is marked as the first item in a group, setting it apart from the two
            // directional sorts.
            var sortNat = new GridSortCheckedItem (new GridSort (Environment, doc, r, pos, SortingType.Natural, null));
            result.Add (new PrismContextMenuItem ("Natural Sort")
            {
                Caption = sortNat.Caption,
                Tooltip = sortNat.Tooltip,
                IsStateControl = true,
                AutoCollapsOnClick = true,
                IsFirstInGroup = true,
                Checked = sortNat.IsChecked,
                ExecutionCallback = (o,e) =>
                {
                    sortNat.IsChecked=((PrismContextMenuItem)o).Checked;
                    sortNat.Command.Execute(null);
                }
            });


            return result;
            
        }

        /// <summary>
        /// Maps a data point to the grid member behind it and returns its drill items, plus replace
        /// and hide entries when they exist. It returns null when no member range, widget data or
        /// set is found.
        /// </summary>
        private PrismCustomContextMenuItems CreateDatapointContextMenu (DataPoint dataPoint)
        {
            var doc = oChartDoc.LinkedGridDocument;
            var xValue = GetXValue (dataPoint);
            // The matrix row is the point's x value plus the column set count, so an x value of 2
            // with 3 column sets reads row 5. Only member ranges are requested.
            var matrixRanges = doc.Report.Matrix.GetRangeTupleByRow (xValue + oChartDoc.LinkedGridDocument.Report.ColumnSets.Count , RangeTypes.Members);

            if (matrixRanges == null || matrixRanges.Count == 0) return null;

            // The last member range in the row tuple supplies the member.
            var member = ((MemberRange)matrixRanges[matrixRanges.Count-1]).Member;
            var widgetData = doc.GetWidgetData ();

            if (widgetData == null) return null;

            // The member's dimension is looked up in the ROWS panel first and then in COLUMNS. If
            // both lookups return null, the method returns null.
            var oSet = (SetItem)widgetData.Panels["ROWS"][member.ParentDimension];
            if (oSet == null)
                oSet = (SetItem)widgetData.Panels["COLUMNS"][member.ParentDimension];

            if (oSet == null)
                return null;

            var drillToHierarchyLvl = new MembersNavigationItem (oSet, Collections.CreateList (member),false, oChartDoc);
            var OtherHierarchies = new FieldsNavigationItem (Collections.CreateList (oSet), oChartDoc);

            // The replace item, when present, is appended to the drill list and starts a new
            // group.
            if (OtherHierarchies.ReplaceItem != null)
            {
                OtherHierarchies.ReplaceItem.IsFirstInGroup = true;
                drillToHierarchyLvl.Items.Add (OtherHierarchies.ReplaceItem);
            }
            if (OtherHierarchies.HideItem != null)
            {
                // The hide item starts the group only when no replace item precedes it. For
                // example, with replace and hide both present, only replace is marked first.
                OtherHierarchies.HideItem.IsFirstInGroup = OtherHierarchies.ReplaceItem == null;
                drillToHierarchyLvl.Items.Add (OtherHierarchies.HideItem);
            }
            // The drill item's own list is returned, including any appended replace and hide
            // entries.
            return drillToHierarchyLvl.Items;
        }

        /// <summary>
        /// Returns a new list holding the sorting items for the series as one entry.
        /// </summary>
        private PrismCustomContextMenuItems CreateSeriesContextMenu (Series s)
        {
            var result = new PrismCustomContextMenuItems ();
            result.Add (CreateSortingItems (s));

            return result;
        }
    }
}
