/*
 * Places an indicator widget (gauge, light, digital number and similar) on the canvas by wrapping
 * the document's indicator picture in a canvas wrapper and taking title, size, location and theme
 * from its IndicatorDocument. The constructor picks a minimum size and an aspect ratio for each
 * indicator type, derives the maximum size from them, and runs a refresh command once. After
 * construction, context gain, left clicks and drops drive the document's context commands. Which
 * formatting commands are enabled depends on the indicator type and on the parts the element
 * reports as selected. Theme, Environment and Document are all forwarded to the document.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using Prism.Runtime.Common.Menus;
using Prism.Runtime.Common.DragAndDrop;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.IntelliTheme;

using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;

using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.iMenu;
using LanveRel.Visualization;
using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.Interfaces;
using LanveRel.Visualization.Canvas.CanvasHeader;
using LanveRel.Visualization.Widgets;
using LanveRel.Visualization.Widgets.Indicators.LinearGauges;
using LanveRel.Visualization.Widgets.Indicators.Other;
using LanveRel.Visualization.Widgets.Indicators.CircularGauges;
using LanveRel.Visualization.Widgets.IndicatorInterfaces;

using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.Documents;

using LanveRel.InformationSharing.CanvasViews;
using LanveRel.InformationSharing.CanvasViews.HeaderButtons;
using LanveRel.InformationSharing.CanvasViews.Sheet;
using LanveRel.InformationSharing.Common;
using LanveRel.InformationSharing.Common.Tooltips;
using LanveRel.InformationSourceManager.Documents;

using System.ComponentModel;
using System.Collections;
using LanveRel.RepositoryServices;
using LanveRel.InformationSourceManager.Tools;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

namespace LanveRel.InformationSharing.Views
{
    #region IndicatorView Class - Indicator displayed on design surface

    /// <summary>
    /// Indicator displayed on design surface
    /// </summary>
    public class IndicatorView : VGCanvasContainer, ITitledElement, IElementVisual, IThemedVisual, IDropable
    {
        /// <summary>
        /// Links the title box with the document's header; it is created once in the constructor
        /// and exposed through HeaderPropagator.
        /// </summary>
        private WidgetHeaderPropagator oHeaderPropagator;

        /// <summary>
        /// Built once per view and used both by the header menu button and by right clicks;
        /// UpdateItems is called before each showing.
        /// </summary>
        private IndicatorMenu oMenu;

        private VGCanvasWrapper oWrapper;
        private IndicatorDocument oDoc;

        /// <summary>
        /// Minimum sizes for each indicator type; their width-to-height ratios become the
        /// proportional-resize ratio, e.g. 25/63 ≈ 0.397 for a traffic light.
        /// </summary>
        private SizeF TRAFFIC_LIGHT_SIZE = new SizeF(25, 63);
        private Size LINEAR_INDICATOR_SIZE = new Size(200, 45);
        private Size DIGITAL_INDICATOR_SIZE = new Size(38, 10);
        private Size HALF_CIRCLE_SIZE = new Size(265, 152);
        private Size CYLINDER_SIZE = new Size(100, 175);
        private Size PERCENT_SIZE = new Size(170, 170);

        /// <summary>
        /// True only while the constructor runs, so the ShowTitleBox setter called during setup
        /// does not push a size back to the document.
        /// </summary>
        private bool oInitializing;

        public IndicatorView(IndicatorDocument doc, Canvas canvas)
            : base(canvas, doc.DID)
        {
            this.oInitializing = true;
            this.oDoc = doc;

            this.Content = this;
            this.BorderWidth = 0;
            this.CornerDiameter = 0;
            this.HeaderOrientation = HeaderOrientation.Top;

            this.oWrapper = new VGCanvasWrapper();
            
            this.oWrapper.Picture = oDoc.IndicatorElement as Prodige.Drawing.Picture;

            this.Title = oDoc.Title;
            this.ShowTitleBox = oDoc.ShowTitle;
            this.oHeaderPropagator = new WidgetHeaderPropagator(this, this.TitleBox, oDoc.Header);

            #region Proportional Resize

            // The first matching type test wins, so an element that passes more than one test gets
            // the earlier settings; an element that matches none keeps the base minimum size and
            // resize mode.
            if (oDoc.IndicatorElement is TrafficLight)
            {
                this.ProportionalResize = true;
                // The float traffic-light size is truncated to ints for MinSize, while the ratio
                // keeps the exact 25/63.
                this.MinSize = new Size((int)TRAFFIC_LIGHT_SIZE.Width, (int)TRAFFIC_LIGHT_SIZE.Height);
                this.ProportionalRatio = TRAFFIC_LIGHT_SIZE.Width / TRAFFIC_LIGHT_SIZE.Height;
            }
            else if (oDoc.IndicatorElement is Light)
            {
                this.ProportionalResize = true;
                // Lights use a square 10 by 10 minimum, which gives a 100 by 100 maximum below.
                this.MinSize = new Size(10, 10);
                this.ProportionalRatio = 1;
            }
            else if (oDoc.IndicatorElement is HalfCircle)
            {
                this.ProportionalResize = true;
                this.MinSize = new Size(HALF_CIRCLE_SIZE.Width, HALF_CIRCLE_SIZE.Height);
                // Both sides are cast to float before dividing, since integer division of 265 by
                // 152 would give 1 instead of about 1.743.
                this.ProportionalRatio = ((float)HALF_CIRCLE_SIZE.Width / (float)HALF_CIRCLE_SIZE.Height);
            }
            else if (oDoc.IndicatorElement is PercentileGauge)
            {
                this.ProportionalResize = true;
                this.MinSize = new Size(PERCENT_SIZE.Width, PERCENT_SIZE.Height);
                this.ProportionalRatio = ((float)PERCENT_SIZE.Width / (float)PERCENT_SIZE.Height);
            }
            else if (oDoc.IndicatorElement is CylinderGuage)
            {
                this.ProportionalResize = true;
                this.MinSize = new Size(CYLINDER_SIZE.Width, CYLINDER_SIZE.Height);
                this.ProportionalRatio = ((float)CYLINDER_SIZE.Width / (float)CYLINDER_SIZE.Height);
            }
            else if (oDoc.IndicatorElement is LanveRel.Visualization.Widgets.Indicators.LinearGauges.ClassicGauge)
            {
                this.ProportionalResize = true;
                // Ratio 200/45 ≈ 4.44; the derived maximum is 2000 by 450.
                this.MinSize = LINEAR_INDICATOR_SIZE;
                this.ProportionalRatio = ((float)LINEAR_INDICATOR_SIZE.Width / (float)LINEAR_INDICATOR_SIZE.Height);
            }
            else if (oDoc.IndicatorElement is DigitalNumber)
            {
                // Digital numbers resize freely; the MinSize override below then adds the title
                // height to this 38 by 10 minimum.
                this.ProportionalResize = false;
                this.MinSize = DIGITAL_INDICATOR_SIZE;
            }
            else if (oDoc.IndicatorElement is ICircularGauge ||
                     oDoc.IndicatorElement is RoundNumber)
            {
                // Every circular gauge and round number shares a square 70 by 70 minimum, so their
                // maximum is 700 by 700.
                this.ProportionalResize = true;
                this.MinSize = new Size(70, 70);
                this.ProportionalRatio = 1;
            }

            #endregion

            // Reads MinSize through the override below, so for a non-proportional element with a
            // visible title the title height is counted before scaling by ten; e.g. a cylinder
            // gets a 1000 by 1750 maximum.
            this.MaxSize = new Size(this.MinSize.Width * 10, this.MinSize.Height * 10);

            // A stored size equal to Size.Empty (0 by 0) leaves the view at its current size.
            if (!doc.Size.Equals(Size.Empty))
                this.Size = doc.Size;

            this.Control = this.oWrapper;

            this.Location = doc.Location;

            // Get the indicator defenitions
            if (!oDoc.oFromSerialization)
            {
                // Applies the theme from the indicator definitions only to elements not restored
                // from serialization; deserialized elements skip this step.
                oDoc.IndicatorElement.SetTheme(oDoc.GetIndicatorDefenitions());
            }

            // CanLoadHeaderButton below decides which of these buttons appear when the document is
            // read-only.
            this.HeaderButtonsKeys.Add("HeaderButton_Tooltip");
            this.HeaderButtonsKeys.Add("HeaderButton_RefreshWidget");
            this.HeaderButtonsKeys.Add("HeaderButton_ScopeInput");
            this.HeaderButtonsKeys.Add("HeaderButton_Menu");

            oMenu = new IndicatorMenu(doc);

            #region Context Command

            // The refresh runs once during construction with SupportUndo cleared; the cast expects
            // the document to return a RefreshElementCommand for this key.
            RefreshElementCommand cmd = doc.CreateContextCommand("Element_Refresh") as RefreshElementCommand;
            cmd.SupportUndo = false;
            cmd.Execute();

            #endregion

            this.UseImageCaching = true;

            this.AfterDraw += new DrawHandler(IndicatorView_AfterDraw);

            // Initializing finished
            this.oInitializing = false;               
        }

        private void IndicatorView_AfterDraw(GraphicElementBase sender, ExtendedGraphics eg)
        {
        }


        private void UpdateView()
        {
            Prodige.Drawing.Picture pic = this.VGCanvas.Picture;
        }
        
        /// <summary>
        /// Finds the power of ten that brings val down to at most maxValue by repeated division;
        /// e.g. val 12345 and maxValue 100 go 1234.5, 123.45, 12.345, leaving mul at 4 and
        /// returning 1000. A val at or below maxValue, including any negative val, returns 1.
        /// </summary>
        internal static long GetAutoMutliplier(double val, double maxValue)
        {
            long mul = 1;

            while (val > maxValue)
            {
                val = val / 10;
                mul += (long)1;
            }

            return (long)Math.Pow(10, mul - 1);
        }

        #region Properties
        public WidgetHeaderPropagator HeaderPropagator
        {
            get { return this.oHeaderPropagator; }
        }

        public override Prism.Runtime.AES.IntelliTheme.Theme Theme
        {
            get
            {
                return this.oDoc.Theme;
            }
        }

        public Prism.Runtime.AES.Documents.IContext Document
        {
            get
            {
                return this.oDoc;                
            }
        }

        public Prism.Runtime.AES.Host.Environment Environment
        {
            get 
            {
                return oDoc.GetEnvironment(); 
            }
        }
        #endregion

        public void HandlePostCreation()
        {
        }

        public void HandleAfterAttachedToCanvas()
        {
        }
        
        public void HandleBeforeDettachedFromCanvas()
        {
        }

        #region IContextHandler Members

        /// <summary>
        /// DecreaseDecimal is enabled only when the first value's string form contains a '.', e.g.
        /// 3.25 but not 3; an element with no values disables it.
        /// </summary>
        public override void HandleGainContext()
        {
            base.HandleGainContext();

            if (oDoc.IndicatorElement != null &&
                oDoc.IndicatorElement.Values.Length > 0 &&
                oDoc.IndicatorElement.Values[0].ToString().IndexOf('.') > -1)
            {
                this.oDoc.ContextCommands["DecreaseDecimal"].Enabled = true;
            }
            else
            {
                this.oDoc.ContextCommands["DecreaseDecimal"].Enabled = false;
            }

            // Alignment and number-style commands apply only to DigitalNumber and are disabled for
            // every other type, recomputed each time context is gained.
            if (oDoc.IndicatorElement is DigitalNumber)
            {
                this.oDoc.ContextCommands["TextAlignLeft"].Enabled = true;
                this.oDoc.ContextCommands["TextAlignRight"].Enabled = true;
                this.oDoc.ContextCommands["TextAlignCenter"].Enabled = true;

                this.oDoc.ContextCommands["SetCurrencyStyle"].Enabled = true;
                this.oDoc.ContextCommands["SetCommaStyle"].Enabled = true;
                this.oDoc.ContextCommands["SetPercentageStyle"].Enabled = true;
            }
            else
            {
                this.oDoc.ContextCommands["TextAlignLeft"].Enabled = false;
                this.oDoc.ContextCommands["TextAlignRight"].Enabled = false;
                this.oDoc.ContextCommands["TextAlignCenter"].Enabled = false;

                this.oDoc.ContextCommands["SetCurrencyStyle"].Enabled = false;
                this.oDoc.ContextCommands["SetCommaStyle"].Enabled = false;
                this.oDoc.ContextCommands["SetPercentageStyle"].Enabled = false;
            }
        }

        /// <summary>
        /// Clears the element's part selections when context is lost, then marks the view dirty.
        /// </summary>
        public override void HandleLostContext()
        {
            base.HandleLostContext();
            oDoc.IndicatorElement.ClearSelections();
            this.MakeDirty(false);
        }
        #endregion
        /// <summary>
        /// Returns this view; the setter discards any assigned value.
        /// </summary>
        public IElementHostVisual Host
        {
            get { return this; }
            set {  }
        }

        /// <summary>
        /// Editable documents load every header button; read-only ones keep only the menu, refresh
        /// and tooltip buttons and refuse scope input, the drag grip and any other type.
        /// </summary>
        public override bool CanLoadHeaderButton(HeaderButtonBase button)
        {
            if (!Document.ReadOnly)
                return true;

            if (button is ApplyScopeInputButton)
                return false;
            else if (button is HeaderMenuButton)
                return true;
            else if (button is DragGrip)
                return false;
            else if (button is RefreshWidgetButton)
                return true;
            else if (button is HeaderTooltipButton)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Item states are refreshed before the menu is handed back as the popup result.
        /// </summary>
        public void HeaderButton_Menu_Execute(ButtonExeArgs args)
        {
            oMenu.UpdateItems();
            args.Result = new PopupMenuArgs(oMenu);
        }
        
        /// <summary>
        /// Besides the tooltip data, adds the DIDs of the input widgets tied to this document so
        /// they can be highlighted; args is expected to be TooltipButtonArgs.
        /// </summary>
        public void HeaderButton_Tooltip_Execute(ButtonExeArgs args)
        {
            args.Result = new IndicatorTooltipData(this.oDoc);
            (args as TooltipButtonArgs).ElementsToHighlight.AddRange(oDoc.Root.IntelliApp.GetInputWidgetsDIDS(oDoc));
        }

        public override bool ShowTitleBox
        {
            get
            {
                return base.ShowTitleBox;
            }
            set
            {
                // Compared before the base setter runs, so it is true only when visibility
                // actually changes.
                bool needsUpdateHeight = (value != this.ShowTitleBox);
                base.ShowTitleBox = value;

                // Outside construction, a change in title visibility pushes the view's size to the
                // document, but only when the stored height differs from the view's height.
                if (!oInitializing)
                {
                    if (oDoc != null && needsUpdateHeight)
                    {
                        if (oDoc.Size.Height != this.Height)
                            oDoc.SetSize(this.Size, true);
                    }                    
                }
            }
        }

        /// <summary>
        /// For non-proportional elements with a visible title, the title height is added to the
        /// stored minimum; e.g. a digital number's 38 by 10 with a 20-pixel title gives 38 by 30.
        /// Proportional elements get the stored value unchanged.
        /// </summary>
        public override Size MinSize
        {
            get
            {
                Size _minSize = base.MinSize;
                if (!this.ProportionalResize && this.TitleVisible)
                    _minSize = _minSize + new Size(0, this.TitleHeight);

                return _minSize;
            }
            set
            {
                base.MinSize = value;
            }
        }

        protected override void OnMouseUpOnGE(MouseEventArgs e)
        {
            base.OnMouseUpOnGE(e);

            if (!this.ProcessMouseEvent)
                return;

            // The click position is converted through the canvas zoom before it reaches the
            // element.
            Point pt = this.oCanvas.Zoom(new Point(e.X, e.Y));

            // Right click refreshes and shows the same menu as the header menu button.
            if (e.Button == MouseButtons.Right)
            {
                //get the context menu from the document and show it

                oMenu.UpdateItems();
                this.Canvas.ShowPopupMenu(oMenu);               
            }
            else if (e.Button == MouseButtons.Left)
            {
                // Read-only documents ignore left clicks entirely, so neither the selection nor
                // the formatting commands change.
                if (oDoc.ReadOnly)
                {
                    if (oDoc.ReadOnly)
                        return;
                }

                MouseEventArgs e1 = new MouseEventArgs(e.Button, e.Clicks, pt.X, pt.Y, e.Delta);
                // The element handles the click in zoomed coordinates and redraws; the
                // SelectedElements flags read below are the ones it holds after this call.
                oDoc.IndicatorElement.OnMouseUp(pt.X, pt.Y);
                oDoc.IndicatorElement.UpdateView();

                // Every formatting command is disabled first and re-enabled below only for the
                // parts now selected; each is touched only when the document registers its key.
                if (this.oDoc.ContextCommands.ContainsKey("ChangeBackColor"))
                {
                    this.oDoc.ContextCommands["ChangeBackColor"].Enabled = false;
                }
                if (this.oDoc.ContextCommands.ContainsKey("IntelliTheme_SetBorderColor"))
                {
                    this.oDoc.ContextCommands["IntelliTheme_SetBorderColor"].Enabled = false;
                }
                // The five font sub-commands are toggled as a group, keyed on whether ChangeFont
                // is registered.
                if (this.oDoc.ContextCommands.ContainsKey("ChangeFont"))
                {
                    this.oDoc.ContextCommands["ChangeFontName"].Enabled = false;
                    this.oDoc.ContextCommands["ChangeFontSize"].Enabled = false;
                    this.oDoc.ContextCommands["ChangeFontToBold"].Enabled = false;
                    this.oDoc.ContextCommands["ChangeFontToUnderline"].Enabled = false;
                    this.oDoc.ContextCommands["ChangeFontToItalic"].Enabled = false;
                }
                if (oDoc.ContextCommands.ContainsKey("ChangeFontColor"))
                {
                    oDoc.ContextCommands["ChangeFontColor"].Enabled = false;
                }

                //backcolor
                if ((oDoc.IndicatorElement.SelectedElements & SelectedElements.Base) != 0 ||
                   (oDoc.IndicatorElement.SelectedElements & SelectedElements.ScaleBackground) != 0 ||
                   (oDoc.IndicatorElement.SelectedElements & SelectedElements.IndicatorText) != 0 ||
                   (oDoc.IndicatorElement.SelectedElements & SelectedElements.MultiplierBackground) != 0)
                {
                    // Back color is allowed when the base, the scale background, the indicator
                    // text or the multiplier background is selected.
                    if (this.oDoc.ContextCommands.ContainsKey("ChangeBackColor"))
                    {
                        this.oDoc.ContextCommands["ChangeBackColor"].Enabled = true;
                    }
                }

                //font
                if ((oDoc.IndicatorElement.SelectedElements & SelectedElements.ScaleText) != 0 ||
                    (oDoc.IndicatorElement.SelectedElements & SelectedElements.MultiplierText) != 0)
                {
                    // Font sub-commands are allowed only for scale text or multiplier text.
                    if (this.oDoc.ContextCommands.ContainsKey("ChangeFont"))
                    {
                        this.oDoc.ContextCommands["ChangeFontName"].Enabled = true;
                        this.oDoc.ContextCommands["ChangeFontSize"].Enabled = true;
                        this.oDoc.ContextCommands["ChangeFontToBold"].Enabled = true;
                        this.oDoc.ContextCommands["ChangeFontToUnderline"].Enabled = true;
                        this.oDoc.ContextCommands["ChangeFontToItalic"].Enabled = true;
                    }
                }

                //fontcolor
                if ((oDoc.IndicatorElement.SelectedElements & SelectedElements.ScaleText) != 0 ||
                    (oDoc.IndicatorElement.SelectedElements & SelectedElements.IndicatorText) != 0 ||
                    (oDoc.IndicatorElement.SelectedElements & SelectedElements.MultiplierText) != 0)
                {
                    // Font color is allowed for scale, indicator or multiplier text.
                    if (this.oDoc.ContextCommands.ContainsKey("ChangeFontColor"))
                    {
                        this.oDoc.ContextCommands["ChangeFontColor"].Enabled = true;
                    }
                }

                //bordercolor
                if ((oDoc.IndicatorElement.SelectedElements & SelectedElements.Border) != 0 ||
                    (oDoc.IndicatorElement.SelectedElements & SelectedElements.IndicatorText) != 0)
                {
                    // Border color is allowed for the border or the indicator text.
                    if (this.oDoc.ContextCommands.ContainsKey("IntelliTheme_SetBorderColor"))
                    {
                        this.oDoc.ContextCommands["IntelliTheme_SetBorderColor"].Enabled = true;
                    }
                }

                // The font is chosen by priority: scale or indicator text first (gauges report
                // ScaleFont, others IndicatorFont), then multiplier text (gauges only), then
                // IndicatorFont when nothing is selected; any other selection leaves it null. E.g.
                // ScaleText together with MultiplierText picks the scale font.
                Font fnt = null;

                if ((oDoc.IndicatorElement.SelectedElements & SelectedElements.ScaleText) != 0 ||
                    (oDoc.IndicatorElement.SelectedElements & SelectedElements.IndicatorText) != 0)
                {
                    if (oDoc.IndicatorElement is IGauge)
                        fnt = (oDoc.IndicatorElement as IGauge).ScaleFont;
                    else
                        fnt = oDoc.IndicatorElement.IndicatorFont;
                }
                else if ((oDoc.IndicatorElement.SelectedElements & SelectedElements.MultiplierText) != 0)
                {
                    if (oDoc.IndicatorElement is IGauge)
                        fnt = (oDoc.IndicatorElement as IGauge).MultiplierFont;
                }
                else if(oDoc.IndicatorElement.SelectedElements == SelectedElements.None)
                {
                    fnt = oDoc.IndicatorElement.IndicatorFont;
                }

                // When a font was chosen, ChangeFont is given that font and enabled, even if the
                // font sub-commands stayed disabled, e.g. with only IndicatorText selected or with
                // nothing selected.
                if (fnt != null && this.oDoc.ContextCommands.ContainsKey("ChangeFont") &&
                    this.oDoc.ContextCommands["ChangeFont"] is ChangeFontCommand)
                {
                    ((this.oDoc.ContextCommands["ChangeFont"]) as ChangeFontCommand).SetFont(fnt);
                    ((this.oDoc.ContextCommands["ChangeFont"]) as ChangeFontCommand).Enabled = true;
                }

                this.MakeDirty(false);
            }
        }
        
        private void MenuItemExecuted(object sender, EventArgs e)
        {

        }

        

        #region IDropable Members

        /// <summary>
        /// A drop is accepted only on editable documents, only for a Set with a dimensionality, and
        /// only if the document has no data source yet or the set comes from that same data source.
        /// </summary>
        public bool AllowDrop(DragData dd, Point mousePos)
        {
            if (Document.ReadOnly)
                return false;

            Set set = dd.Data as Set;
            if (set == null)
                return false;


            DataSourceDocument dtsDoc = oDoc.DataSourceDocument;
            bool applicable = dtsDoc == null || DataSourceDocument.GetDatasource(set) == dtsDoc;
            //check if its applicable
            return applicable && set.Dimensionality != null;
        }

        public void DragDrop(DragData dd, Point mousePos)
        {
            if (!(dd.Data is Set))
                return;

            Set set = dd.Data as Set;

            // Measure sets are attached at once; other sets first open a popup that picks a
            // calculated member, which is wrapped in a single-member Set and attached the same
            // way.
            if (set.Dimensionality.DimensionType == DimensionTypes.Measure)
            {
                AttachSetCommand command = (this.oDoc.CreateContextCommand("ISetConsumer.AttachSet") as AttachSetCommand);
                command.Execute(set);
            }
            else
            {
                SimpleSetToValueMenu snsetMenu = new SimpleSetToValueMenu(set, this.Environment, new List<string>(), new CMHandler(delegate(CalculatedMember cmember)
                {
                    // A null member attaches nothing.
                    if (cmember == null)
                        return;

                    Set measure = new Set(MemberSlicer.CreateFromMember(cmember));
                    AttachSetCommand command = (this.oDoc.CreateContextCommand("ISetConsumer.AttachSet") as AttachSetCommand);
                    command.Execute(measure);
                }));

                // The popup is anchored 2 px in from the left edge and 6 px below the bottom,
                // converted from canvas to absolute to screen coordinates.
                Point loc = new Point(Left + 2, Bottom + 6);
                this.Canvas.ShowPopupMenu(snsetMenu, this.Canvas.PointToScreen(this.Canvas.ConvertCanvasToAbsolute(loc)));
            }
        }

        public void DragLeave()
        {
        }

        public void DragEnter(DragData dd)
        {
        }

        public void DragOver(DragData dd, Point mousePos)
        {
        }

        #endregion
    }
    #endregion
}
