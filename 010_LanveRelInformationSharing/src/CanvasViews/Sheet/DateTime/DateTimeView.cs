/*
 * Hosts a calendar gauge taken from a DateTimeDocument as a resizable canvas widget. It passes
 * mouse input on to the gauge after converting it into the gauge's picture coordinates. The
 * constructor sizes the widget from the document, applies a MonthBox's theme, selection colour and
 * cursor changes, and registers header buttons. HandleCommandAfterExecution then reacts to
 * refresh, theme, title and query begin/end commands. The Freezed flag is shared state: while it
 * is set, command handling and body drawing are skipped. Dragged sets are checked in AllowDrop and
 * applied in DragDrop, either by attaching a day-level set for time dimensions or by choosing a
 * measure.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.IntelliTheme;

using Prism.Runtime.Common;
using Prism.Runtime.Common.Controls;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.Menus;
using Prism.Runtime.Common.Serialization;

using LanveRel.Visualization;
using LanveRel.Visualization.Widgets;
using LanveRel.Visualization.Widgets.CommonElements;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.Themes;
using LanveRel.Visualization.Canvas.Interfaces;
using Prism.Runtime.Common.DragAndDrop;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.DateTimeControls.MonthView;

using LanveRel.InformationSharing.CanvasViews;
using Time = Prism.Libraries.QuestionComposition.Data.Time;
using LanveRel.InformationSharing.CanvasViews.TopLayers;
using LanveRel.InformationSharing.CanvasViews.StateElements;
using LanveRel.InformationSharing.CanvasViews.HeaderButtons;
using LanveRel.InformationSharing.Common.Tooltips;
using LanveRel.InformationSharing.Documents;
using LanveRel.IntelliAppServices;
using AES = Prism.Runtime.AES;
using Prism.Runtime.AES.IntelliApp;
using LanveRel.IntelliAppServices.iMenu;
using LanveRel.IntelliAppServices.Query;
using LanveRel.InformationSourceManager.Documents;
using Prism.Libraries.QuestionComposition.Data;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Tools;
using LanveRel.Visualization.Canvas.CanvasHeader;
using IModel = Prism.Libraries.QuestionComposition.Data.IMetadataElement;

using imp = LanveRel.Visualization.Widgets.CommonElements;
using IElementVisual = LanveRel.Visualization.Canvas.Interfaces.IElementVisual;
using LanveRel.InformationSharing.Commands;
using Prism.Runtime.AES.Host;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers.Selection;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace LanveRel.InformationSharing.CanvasViews.Sheet.DateTime
{
    public class DateTimeView : VGCanvasContainer, IElementVisual, IThemedVisual, ITitledElement, IDropable
    {

    #region Cunstructors
    /// <param name="doc"></param>
    /// <param name="canvas"></param>
        public DateTimeView(DateTimeDocument doc, LanveRel.Visualization.Canvas.Canvas canvas)
            : base(canvas, doc.DID)
        {

            oDoc = doc;

            // Freezed stays set while the view is configured, so HandleCommandAfterExecution and
            // DrawObjectBody do nothing until it is cleared once the size is settled.
            Freezed = true;
            oWrapper = new VGCanvasWrapper();
            oWrapper.Picture = oDoc.IndicatorElement as Prodige.Drawing.Picture;
            Control = oWrapper;

            Content = this;

            BorderWidth = 0;
            CornerDiameter = 0;

            Location = doc.Location;
            // Size is bounded between 200x151 and five times that (1000x755), and resizing keeps
            // the 200/151 ratio of about 1.32, so a widget 400 wide is about 302 high.
            MinSize = new Size(FIXED_WIDTH, FIXED_HEIGHT);

            MaxSize = new System.Drawing.Size(MinSize.Width * 5, MinSize.Height * 5);
            ProportionalResize = true;
            ProportionalRatio = (float)FIXED_WIDTH / (float)FIXED_HEIGHT;

            // An empty stored size is not applied, so a document with no saved size keeps the size
            // the view already has instead of collapsing to 0x0.
            if (!doc.Size.Equals(Size.Empty))
            {
                Size = doc.Size;
            }

            Freezed = false;

            oMenu = new DateTimeMenu(doc);

            // These keys name the header buttons offered to the header; CanLoadHeaderButton
            // decides for each button whether it is actually loaded.
            HeaderButtonsKeys.Add("HeaderButton_Tooltip");
            HeaderButtonsKeys.Add("HeaderButton_RefreshWidget");
            HeaderButtonsKeys.Add("HeaderButton_ClearSelection");
            HeaderButtonsKeys.Add("HeaderButton_ScopeInput");
            HeaderButtonsKeys.Add("HeaderButton_Menu");



            // Only a MonthBox indicator gets the cursor hookup, the selection colour and the
            // month-view theme here; any other indicator type skips the whole block.
            if (oDoc.IndicatorElement is MonthBox)
            {
                var mb = oDoc.IndicatorElement as MonthBox;
                mb.IsDropDownMonth = false;
                mb.CursorChanged += new MonthBox.OnChangeCursorEvent(DateTimeView_CursorChanged);

               var sheet = doc.Parent as SheetDocument;
               // The selection colour comes from the fill of the sheet theme's
               // ItemSelectionDefinition, the same source used again when the theme origin
               // changes.
               var sDef = sheet.Theme.GetCustomDef("ItemSelectionDefinition") as ItemSelectionDefinition;
               mb.SelectedColor = (Color)sDef.Fill;

               // A newly created document receives the whole month-view theme. A document restored
               // from serialization gets it through SetThemeNonSerializedData instead.
               if (!doc.oFromSerialization)
                {
                    mb.SetTheme(sheet.Theme.CustomDefinitions["MonthViewDefinition"] as MonthViewDefinition);
                }
                else
                {
                    mb.SetThemeNonSerializedData(sheet.Theme.CustomDefinitions["MonthViewDefinition"] as MonthViewDefinition);
                }

                // The calendar and the refresh command can be used only while a time slicer is
                // attached; DateTimeMenu applies the same test to its Today item.
                mb.Enabled = oDoc.CurrentTimeSlicer != null;
                oDoc.ContextCommands["IntelliApp_RefreshElement"].Enabled = mb.Enabled;
            }

            // The propagator links the document header to the title box; theme commands are later
            // passed to it so the header follows the new theme.
            oHeaderPropagator = new WidgetHeaderPropagator(this, TitleBox, oDoc.Header);
            Title = oDoc.Title;

            ShowTitleBox = oDoc.ShowTitle;
            MouseDownInitiateDrag= false;

        }
    #endregion


    #region Public Methods
        public WidgetHeaderPropagator HeaderPropagator {get{ return oHeaderPropagator;}}

    #endregion

    #region IContextElement Members

        public AES.Documents.IContext Document
        {
            get { return oDoc; }
        }

        public AES.Host.Environment Environment
        {
            get { return oDoc.GetEnvironment(); }
        }

        public void HandlePostCreation()
        {
            
        }

        public void HandleAfterAttachedToCanvas()
        {
           
        }

        public void HandleBeforeDettachedFromCanvas()
        {
           
        }

        public override void HandleCommandAfterExecution(AES.Commands.ICommand cmd, CommandEventArgs e)
        {
           
            // Commands are ignored while this view is frozen or while the canvas suspends command
            // handling.
            if(Freezed || (Canvas != null && Canvas.FreezeCommandExecution)) 
            {	
                return;	
            }
            
            base.HandleCommandAfterExecution(cmd,e);
            // Freezed is raised before the branches run, so any nested call to this method made
            // while one of them runs returns at once, and drawing is skipped until the flag is
            // cleared at the end.
            Freezed = true;	

            if (cmd is RefreshElementCommand)
            {
                MakeDirty(false);
            }
           
            else if (cmd is Prism.Runtime.AES.IntelliTheme.ThemeOriginModifiedCommand || cmd is Prism.Runtime.AES.IntelliTheme.UpdateThemeOriginCommand)
            {
                oHeaderPropagator.ApplyCommand(cmd);
                oDoc.IndicatorElement.ClearSelections();
                oDoc.IndicatorElement.SetTheme(oDoc.GetIndicatorDefenitions());
                var sDef = (oDoc.Parent as SheetDocument).Theme.GetCustomDef("ItemSelectionDefinition") as ItemSelectionDefinition;
                oDoc.IndicatorElement.SetThemeSelectionColor(sDef);
                MakeDirty(false);
            }
            else if (cmd is SetTitleVisiblityCommand)
            {
                ShowTitleBox = (cmd as SetTitleVisiblityCommand).State;
            }                    
            else if(cmd is EndUpdateCommand)
            {
                // EndUpdate replaces the refresh layer set up on BeginUpdate with the layer chosen
                // for the finished query, then updates the error indicator and repaints.
                TopLayerElement = Factory.CreateOnQueryEnd(oDoc,this);
                QueryErrorElement.UpdateElementState(this, oDoc);
                MakeDirty(false);
                Invalidate();
            }
            else if (cmd is BeginUpdateCommand)
            {
                TopLayerElement = Factory.CreateRefreshLayer(oDoc, this);
            }
                                
            Freezed=false;	
        }

        public IElementHostVisual Host
        {
            get
            {
                return this;

            }
            set
            {
            }
        }

        public override bool AllowDrag(int x, int y)
        {
            // A read-only document never starts a drag. Otherwise the gauge decides, using a
            // synthetic left-button event at the point converted to picture coordinates.
            if (Document.ReadOnly)
            {
                return false;
            }

            MouseEventArgs me = new MouseEventArgs(MouseButtons.Left, 1, LocalToPicture(x, y).X, LocalToPicture(x, y).Y, 0);
            var indicatorCanvas = oDoc.IndicatorElement as DateTimeGauge;

            return indicatorCanvas.AllowDrag(me);
        }

        protected override void OnMouseMoveOnGE(MouseEventArgs e)
        {
            base.OnMouseMoveOnGE(e);

            int x = e.X;
            int y = e.Y;
            Point p = LocalToPicture(x, y);
            MouseEventArgs me = new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0);

            DateTimeGauge indicator = oDoc.IndicatorElement as DateTimeGauge;
            
            indicator.OnMouseMoveOnGE(me);
            // The day tooltip appears only when hovering with no button held; pressing any button
            // while the tooltip is shown hides it.
            if (e.Button == MouseButtons.None)
            {
                var underlinedDays = (oDoc.IndicatorElement as MonthBox).MonthDays.UnderlineDays;
                if (underlinedDays.Count > 0)
                {
                    // Only the first underlined day is described, with the tooltip placed at the
                    // current mouse point.
                    Tooltip_HandleMouseMove(true, underlinedDays[0] as DayBox, new Point(x, y));
                }
                else
                {
                    Tooltip_HandleMouseMove(false, null, new Point(x, y));
                }
            }
            else
            {
                if (Canvas.IsTooltipVisibleFor(oDoc.IndicatorElement))
                {
                    Canvas.HideTooltip();
                }                
            }

        }


        protected override  void DrawObjectBody(ExtendedGraphics eg)
        {
            // While frozen nothing is painted. Otherwise the control area is filled white first,
            // so the base drawing appears on a clean background.
            if (!Freezed)
            {
                eg.Graphics.FillRectangle(Brushes.White, ControlRectangle);

                base.DrawObjectBody(eg);
            }
        }

        void Tooltip_HandleMouseMove(bool show, DayBox day, Point location)
        { 

        if(show)
        {

            StringBuilder sb = new StringBuilder();
            // Each day box carries its DateTime in Tag, which the header shows in the current
            // culture's short date format; a disabled day shows NA instead of its value.
            TooltipData.AppendHeaderText(sb, ((System.DateTime)day.Tag).ToShortDateString());
            TooltipData.AppendNewLine(sb);
            TooltipData.AppendBodyStart(sb);
            sb.Append("Value");
            sb.Append(": ");
            TooltipData.AppendBold(sb, day.IsDisabled ? "NA" : day.DayValue.ToString());
            TooltipData.AppendBodyEnd(sb);

            TooltipData data = new TooltipData(sb.ToString());
            // Cursor.Position is in screen coordinates, so the tooltip is centred horizontally and
            // sits 20 pixels above the pointer.
            data.Location = new Point(Cursor.Position.X, Cursor.Position.Y - 20);
            data.HorizontalAlignment = TooltipHorizontallAlignment.Center;
            data.VerticalAlignment = TooltipVerticalAlignment.Top;
            // Setting the source to the indicator lets the IsTooltipVisibleFor checks elsewhere in
            // this view find and hide this tooltip.
            data.Source = oDoc.IndicatorElement;

            int duration = 216;
            Canvas.ShowTooltipDelayed(data, duration);

        }
            else
        {
            if (Canvas.IsTooltipVisibleFor(oDoc.IndicatorElement))
            {
                Canvas.HideTooltip();
            }
        }
    }

        protected override void OnMouseUpOnGE(MouseEventArgs e)
        {
            

            base.OnMouseUpOnGE(e);
            // When ProcessMouseEvent is false, only the base handling runs, so neither the menu
            // nor the gauge sees the release.
            if (!ProcessMouseEvent)
            {
                return;
            }
            if (e.Button == MouseButtons.Right)
            {
                // A right-click opens the context menu only on an editable document, and refreshes
                // its items first so the Today item reflects the current slicer.
                if (!Document.ReadOnly)
                {
                    oMenu.UpdateItems();
                    Canvas.ShowPopupMenu(oMenu);
                }
            }
            else if(e.Button == MouseButtons.Left)
            {
                MouseEventArgs me = new MouseEventArgs(e.Button, e.Clicks, LocalToPicture(e.X, e.Y).X, LocalToPicture(e.X, e.Y).Y, e.Delta);
                DateTimeGauge indicator = oDoc.IndicatorElement as DateTimeGauge;
                indicator.OnMouseUpOnGE(me);
            }
        }


        protected override void OnMouseDownOnGE(MouseEventArgs e)
        {
            base.OnMouseDownOnGE(e);

            // Only the left button is passed to the gauge on press; right-button presses are
            // handled on release as menu requests.
            if (e.Button == MouseButtons.Left)
            {
                MouseEventArgs me = new MouseEventArgs(e.Button, e.Clicks, LocalToPicture(e.X, e.Y).X, LocalToPicture(e.X, e.Y).Y, e.Delta);
                DateTimeGauge indicator = oDoc.IndicatorElement as DateTimeGauge;
                indicator.OnMouseDownOnGE(me);
            }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            DateTimeGauge indicator = oDoc.IndicatorElement as DateTimeGauge;
            indicator.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            DateTimeGauge indicator = oDoc.IndicatorElement as DateTimeGauge;
            
            indicator.OnMouseLeave(e);
            // Leaving the widget hides a tooltip that is still open for this indicator, since no
            // further move event would hide it.
            if (Canvas.IsTooltipVisibleFor(oDoc.IndicatorElement))
            {
                Canvas.HideTooltip();
            }
        }




        #endregion



        
        public void DragLeave()
        {
        }

        /// <summary>
        /// Only Set data is accepted. A time-dimension set is accepted when no data source is
        /// attached yet or when it comes from the attached one. Any other set needs a matching
        /// attached data source and a dimensionality.
        /// </summary>
        public bool AllowDrop(DragData dd, Point mousePos)
        {
            Set set = dd.Data as Set;

            if (set == null)
            {
                return false;
            }

            DataSourceDocument datasource = oDoc.DataSourceDocument;
            if (set.Dimensionality is Time.ITimeDimension)
            {
                return (datasource == null || DataSourceDocument.GetDatasource(set) == datasource) && (set.Dimensionality is Time.ITimeDimension);
            }

            return datasource != null && DataSourceDocument.GetDatasource(set) == datasource && set.Dimensionality != null;
        }

        public void DragOver(DragData dd, Point mousePos)
        {
        }

        public void DragDrop(DragData dd, Point mousePos)
        {
                Set set = dd.Data as Set;
                if (set == null)
                {
                    return;
                }
                // For a time dimension, the day level is looked up. A dimension without days is
                // rejected with a message box; otherwise all descendants of that level are
                // attached as a new set named after the level's caption.
                if (set.Dimensionality is Time.ITimeDimension)
                {
                    ILevel day = DataSourceDocument.GetDayLevel(set.Dimensionality as Time.ITimeDimension);
                    if (day == null)
                    {
                        MessageBox.Show("No days in current time dimension");
                        return;
                    }
                    // The attach is run as the document's context command, not set directly on the
                    // document.
                    AttachSetCommand cmd = oDoc.CreateContextCommand("ISetConsumer.AttachSet") as AttachSetCommand;
                    cmd.Execute(new Set(DescendantsSlicer.Create(day), day.Caption));
                }
                else
                {
                    Debug.Assert(set.Dimensionality != set.Members.Members.Dimension);
                    switch (set.Dimensionality.DimensionType)
                    {
                        // Dropping a measure uses only its first member; an empty measure set
                        // changes nothing.
                        case DimensionTypes.Measure:
                            if (set.Members.Members.Count > 0)
                            {
                                oDoc.UpdateMeasure(set.Members.Members[0]);
                            }
                            break;
                        default:
                            // For other dimensions the user picks a value from a popup menu. The
                            // handler applies the chosen calculated member, and a null choice
                            // changes nothing.
                            CMHandler measureHandler = delegate(Prism.Libraries.QuestionComposition.Data.Calculations.CalculatedMember calculatedMember)
                            {

                                if (calculatedMember == null)
                                {
                                    return;
                                }
                                oDoc.UpdateMeasure(calculatedMember);
                            };
                            SimpleSetToValueMenu valuesMenu = new SimpleSetToValueMenu(set, Environment, new List<string>(), measureHandler);
                            // The value menu opens just below the widget's bottom-left corner,
                            // converted from canvas to screen coordinates.
                            Point p = new Point(Left + 2, Bottom + 6);
                            Canvas.ShowPopupMenu(valuesMenu, Canvas.PointToScreen(Canvas.ConvertCanvasToAbsolute(p)));
                            break;
                    }
                }
        }

        public void DragEnter(DragData dd)
        {
        }

 

    #region Header Button methods
        public override bool CanLoadHeaderButton(HeaderButtonBase button)
        {
            // Clear-selection and refresh buttons load only when the document names a data source
            // DID; the tooltip button always loads.
            if (button is ClearSelectionButton)
            {
                return !string.IsNullOrEmpty((Document as IDatasourceConsumer).DataSourceDID);
            }

            if (button is RefreshWidgetButton)
            {
                return !string.IsNullOrEmpty((Document as IDatasourceConsumer).DataSourceDID);
            }

            if (button is HeaderTooltipButton)
            {
                return true;
            }

            // On an editable document every other button loads; on a read-only one all of them are
            // refused by the checks below.
            if (!Document.ReadOnly)
            {
                return true;
            }

            if(button is ApplyScopeInputButton)
            {
                return false;
            }


            if (button is HeaderMenuButton)
            {
                return false;
            }

            if (button is DragGrip)
            {
                return false;
            }

            return false;
        }
        public void HeaderButton_Menu_Execute(ButtonExeArgs args)
        {
            oMenu.UpdateItems();
            args.Result = new PopupMenuArgs(oMenu);
        }

        public void HeaderButton_Tooltip_Execute(ButtonExeArgs args)
        {
            // Besides the calendar tooltip, the IntelliApp's input widgets for this document are
            // listed for highlighting.
            args.Result = new CalendarTooltipData(oDoc);
            (args as TooltipButtonArgs).ElementsToHighlight.AddRange(oDoc.Root.IntelliApp.GetInputWidgetsDIDS(oDoc));
        }

 #endregion


        public override AES.IntelliTheme.Theme Theme
        {
            get { return oDoc.Theme; }
        }


        #region PRIVITE PARTS

        WidgetHeaderPropagator oHeaderPropagator;
        DateTimeMenu oMenu;
        /// <summary>
        /// These dimensions set the minimum size, the maximum of five times it and the proportional
        /// resize ratio.
        /// </summary>
        private const int FIXED_HEIGHT = 151;
        private const int FIXED_WIDTH = 200;
        private DateTimeDocument oDoc;
        VGCanvasWrapper oWrapper;
        #endregion

        /// <summary>
        /// Receives cursor changes from the MonthBox so the widget shows the cursor the calendar
        /// asks for.
        /// </summary>
        void DateTimeView_CursorChanged(Cursor cursor)
        {
            Cursor = cursor;
        }
    }
}
