/*
 * Draws and manages one slicer box on the question-composition canvas and wires it to its
 * SlicerDocument, which it finds by this element's EID. PreLoadDocument chooses an
 * ISlicerConfiguration from the slicer's runtime type, and that configuration decides the header,
 * the control-box buttons, the input mode and which edges can be resized. CreateEditor then builds
 * one graphic editor per recognised parameter, and PostLoadDocument moves the From editor to the
 * top. RecalcGraphicsPath gets the outline, header and inner paths from the configuration and then
 * calls RecalcBrushes, which rebuilds the gradients from the current size and oSlicerColor; the
 * draw overrides paint with these paths and brushes. Clicking a hotspot opens an insert-slicer
 * menu, and the new slicer is placed and linked by an AddEdge command. AllowDrop decides which
 * incoming edges are accepted.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

using Prism.Runtime.Common;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.Menus;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Documents;

using Prism.Libraries.QuestionComposition;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Slicers.Selection;

using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.Edges;
using LanveRel.Visualization.Canvas.Interfaces;

using LanveRel.IntelliAppServices.Query;

using LanveRel.InformationSharing.CanvasViews.QuestionComposition.SlicerConfigurations;
using LanveRel.InformationSharing.CanvasViews.QuestionComposition.Editors;
using LanveRel.InformationSharing.DimensionColorMapper;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Documents.Slicers;
using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.Views;
using LanveRel.InformationSharing.Views.FiltersView;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Tools;

namespace LanveRel.InformationSharing.CanvasViews.QuestionComposition
{
    /// <summary>
    /// SlicerDocument and ParentDataSourceConsumer both look up the document under this element's
    /// EID in the environment's RDT, so the element and its document share one id.
    /// </summary>
    public class SlicerElementBase : ConnectableElementBase, IDimensionColorConsumer, IDatasourceConsumerElement, IContextMenuOwner, ISlicerEditorsHost
    {
        /// <summary>
        /// Gap in pixels between this element's bounds and the point where a slicer inserted from a
        /// hotspot is placed; GetNewSlicerLocation adds it to the right or bottom edge.
        /// </summary>
        private const int _NewSlicerDelta = 64;

        /// <summary>
        /// Passed as both the key and the second constructor argument of the custom item collection
        /// built on a right click.
        /// </summary>
        public const string _SlicerCustomMenuKey = "SlicerElement_CustomMenu";
        /// <summary>
        /// Popup menu key that OnMouseUpOnContainer passes to Canvas.ShowPopupMenu, both with and
        /// without custom items.
        /// </summary>
        public const string _SlicerMenuKey = "SlicerElement_ContextMenu";

        /// <summary>
        /// Stays null until LoadSlicerConfiguration runs; RecalcBrushes, RecalcGraphicsPath, both
        /// draw overrides and GetCurrentScale all return early while it is null.
        /// </summary>
        protected ISlicerConfiguration oConfiguration = null;

        /// <summary>
        /// Recreated on each RecalcBrushes; Dispose releases it together with the two separator
        /// brushes.
        /// </summary>
        protected LinearGradientBrush oBackBrush = null;
        /// <summary>
        /// Assigned only when the configuration draws a header, and read only in that case by
        /// DrawObjectBody.
        /// </summary>
        protected LinearGradientBrush oHeaderBrush = null;

        /// <summary>
        /// Built by the configuration in RecalcGraphicsPath; besides being filled, it is the region
        /// AllowDrag treats as the drag handle.
        /// </summary>
        protected GraphicsPath oHeaderPath = null;
        protected GraphicsPath oInnerPath = null;

        /// <summary>
        /// Filled in PreLoadDocument from SlicerTools.GetSlicerInitTitle, and appended to the From
        /// editor caption for slicers that are neither filter nor exception slicers.
        /// </summary>
        protected String oSlicerConstantName = null;


        /// <summary>
        /// Recorded when ContextMenu is read and cleared on the next OnMenuItemExecuted, so it
        /// holds at most one pending owner.
        /// </summary>
        private IContextMenuOwner oContextMenuElement = null; 

        /// <summary>
        /// Starts as the disabled scheme; only RefershDimensionColor replaces it, and every brush,
        /// pen and path fill reads from it.
        /// </summary>
        protected ColorScheme oSlicerColor = ColorSchemes.DisabledColor;

        //***********************************************************************************

        public SlicerElementBase(Canvas canvas, Prism.Runtime.AES.Host.Environment env, string eid)
            :
            base(canvas, env, eid)
        {
            // No pens at construction; RecalcBrushes later sets oBorderPen from the colour scheme.
            this.oBorderPen = this.oMouseOverPen = null;
            this.ShowControlBox = true;
            this.ShowTitleBox = true;
            // With a title height of 19, HeaderBottom works out to 25.
            this.TitleHeight = 19;
        }

        /// <summary>
        /// Six pixels below the title strip; this y is used for the header divider line and as a
        /// gradient stop in RecalcBrushes.
        /// </summary>
        internal override int HeaderBottom
        {
            get
            {
                return this.TitleHeight + 6;
            }
        }

        /// <summary>
        /// Union of the EditorType flags of every editor CreateEditor has built so far.
        /// </summary>
        internal EditorTypes SlicerEditors
        {
            get { return this.oEditorTypes; }
        }

        //SlicerConfigurations -----------------------------------

        internal ISlicerConfiguration SlicerConfiguration
        {
            get { return this.oConfiguration; }
        }

        //SlicerConstantName -------------------------------------

        internal String SlicerConstantName
        {
            get { return this.oSlicerConstantName; }
        }

        //Header Rectangle ---------------------------------------

        internal Rectangle HeaderRectangle
        {
            get
            {
                // A strip the full width of the element and TitleHeight tall, measured from the
                // element's own origin; RecalcBrushes uses it as the header gradient rectangle.
                return new Rectangle(0, 0, this.Width, this.TitleHeight);
            }
        }

        //GraphicsPath-----------------------------------

        protected virtual void RecalcBrushes()
        {            
            // Gradient stops below are fractions of Height and Width, and the brush rectangles
            // would be empty, so a zero size stops here; without a configuration DrawHeader is
            // unknown.
            if (oSize.Height == 0 || oSize.Width == 0 || oConfiguration == null) return;

            // The old brushes are released before new ones replace them.
            if (oBackBrush != null) oBackBrush.Dispose();
            if (oSeperatorsDarkBrush != null) oSeperatorsDarkBrush.Dispose();
            if (oSeperatorsLightBrush != null) oSeperatorsLightBrush.Dispose();
            
            // Insets the body gradient by 2 px on every side, so a 200 x 100 rectangle becomes 196
            // x 96.
            Rectangle rect = this.LocalRectangle ;
            rect.X += 2;
            rect.Y += 2;
            rect.Width -= 4;
            rect.Height -= 4;

            // The end colours are placeholders because InterpolationColors overrides them; the 90
            // degree angle makes the gradient run top to bottom.
            oBackBrush = new LinearGradientBrush(rect, Color.White, Color.White , 90f);
            
            // Colors and Positions of a ColorBlend are paired by index, so both arrays must have
            // the same length and the positions must rise from 0 to 1.
            ColorBlend cb = new ColorBlend();
            

            // With a header, five stops: translucent white fading to transparent across the
            // header, white just under the divider, body colour near the bottom and a lighter tint
            // at the very edge.
            if (oConfiguration.DrawHeader)
            {
                cb.Colors = new Color[]{
                Color.FromArgb(100 , Color.White ) , Color.Transparent , Color.White , oSlicerColor.BodyColor
                , ControlPaint.LightLight(oSlicerColor.BodyColor)
            };

                // For Height 100 and HeaderBottom 25 the positions are 0, 0.25, 0.26, 0.94 and 1.
                float yTop = ((float)this.HeaderBottom / (float)this.Height);
                float yBottomHeader = ((float)(this.HeaderBottom + 1) / (float)this.Height);
                float yBottom = ((float)(this.Height - 6) / (float)this.Height);

                cb.Positions = new float[]
                                   {
                                       0f,
                                       yTop,
                                       yBottomHeader,
                                       yBottom,
                                       1f
                                   };
            }
            else
            {
                // Without a header, four stops: dark at both edges and flat body colour between
                // them.
                cb.Colors = new Color[]{
                ControlPaint.Dark(oSlicerColor.BodyColor) , oSlicerColor.BodyColor , oSlicerColor.BodyColor , ControlPaint.Dark(oSlicerColor.BodyColor)           
            };

                // For Height 100 and HeaderBottom 25 the positions are 0, 0.25, 0.96 and 1.
                float yTop = ((float)this.HeaderBottom / (float)this.Height);
                float yBottom = ((float)(this.Height-4) / (float)this.Height);

                cb.Positions = new float[]
                                   {
                                       0f,
                                       yTop,
                                       yBottom,
                                       1f
                                   };
            }

            oBackBrush.InterpolationColors = cb;
                   

            //-----------------------------------------


            if (oConfiguration.DrawHeader)
            {
                rect = HeaderRectangle;
            
                // The 10 degree angle makes the header gradient run almost horizontally, so the
                // colour changes towards the control buttons on the right.
                oHeaderBrush = new LinearGradientBrush(rect, Color.White, Color.White, 10f);
            
                cb = new ColorBlend();
                cb.Colors = new Color[]{
                Color.FromArgb(100,ControlPaint.Light(oSlicerColor.HeaderColor)), 
                Color.FromArgb(100 , ControlPaint.LightLight(oSlicerColor.HeaderColor)) , 
                Color.FromArgb(50,ControlPaint.Dark(oSlicerColor.HeaderColor)) ,
                oSlicerColor.HeaderColor.Facorize(1.1f)
            };
                // Pixels reserved on the right for the control-box buttons: 42 when the
                // expand/collapse button shows, 26 otherwise.
                int smallButtonSpace = (this.oConfiguration.ShowExpandCollapseButton) ? 42 : 26;

                float percentLarge = ((float)smallButtonSpace) / (float)this.Width;
                float percentSmall = 5f / this.Width;
                // For Width 200 with the expand button, percentLarge is 0.21 and percentSmall
                // 0.025, giving stops 0, 0.765, 0.79 and 1. The last 5 px before the button area
                // blend into the solid header colour behind the buttons.
                cb.Positions = new float[]{0f , 1f - percentLarge - percentSmall , 1f - percentLarge, 1f};

                oHeaderBrush.InterpolationColors = cb;
            }

            // The border follows the current colour scheme.
            oBorderPen = oSlicerColor.LineDark1;
                     


            // Both margins come from the horizontal editor spacing; vMargin sets the left edge of
            // the separator brush rectangles.
            int vMargin = oEditorHDistance;
            int hMargin = oEditorHDistance;            
            int effectiveWidth = this.Width - hMargin * 2;

            //---------------------------- Editors ---------------------------


            oSeperatorsDarkBrush = new LinearGradientBrush(
                new Rectangle(vMargin, 0, Width - vMargin , Height) , Color.WhiteSmoke, Color.WhiteSmoke, 0f);

            cb = new ColorBlend();
            cb.Colors = new Color[4] { Color.Transparent, oSlicerColor.LineDarkColor, oSlicerColor.LineDarkColor, Color.Transparent };

            // Equals 16 / effectiveWidth, so each separator fades in and out over about 16 px. For
            // example, effectiveWidth 160 gives (100 / 10) / 100 = 0.1.
            float stretchPercent = (100f / (effectiveWidth / 16f)) / 100f;
            cb.Positions = new float[]{
                0f , 
                stretchPercent ,
                1 - stretchPercent ,
                1f};

            oSeperatorsDarkBrush.InterpolationColors = cb;

            //--------------            
            oSeperatorsLightBrush = new LinearGradientBrush(
               new Rectangle(vMargin, 0, Width - vMargin, Height), Color.WhiteSmoke, Color.WhiteSmoke, 0f);
                        
            // Same stops as the dark brush. DrawObjectBody draws this light line one pixel under
            // the dark one, which gives an etched separator.
            cb = new ColorBlend();
            cb.Colors = new Color[] { Color.Transparent, oSlicerColor.LineLightColor, oSlicerColor.LineLightColor, Color.Transparent };

            cb.Positions = new float[]{
                0f , 
                stretchPercent ,
                1 - stretchPercent ,
                1f};

            oSeperatorsLightBrush.InterpolationColors = cb;

        }

        /// <summary>
        /// The first matching type test wins, so a slicer that derives from more than one listed
        /// type gets the configuration of the earliest test; any other type gets
        /// DefaultSlicerConfiguration.
        /// </summary>
        protected virtual void LoadSlicerConfiguration(ISlicer slicer)
        {
            if (slicer is IntersectionSlicer)
            {
                oConfiguration = new IntersectionSlicerConfiguration();
            }
            else if (slicer is UnionSlicer)
            {
                oConfiguration = new UnionSlicerConfiguration();
            }
            else if (slicer is MemberSlicer)
            {
                oConfiguration = new MemberSlicerConfiguration();
            }
            else if (slicer is DescendantsSlicer)
            {
                oConfiguration = new DescendantsSlicerConfiguration();
            }
            else if (slicer is ExceptionSlicer)
            {
                oConfiguration = new ExceptionSlicerConfiguration();
            }
            else
            {
                oConfiguration = new DefaultSlicerConfiguration();
            }

            // Title box and control-box buttons are shown or hidden to match the chosen
            // configuration.
            if (oTitleBox != null)
            {
                oTitleBox.Visible = oConfiguration.ShowCaption;
            }

            if (oControlBox != null)
            {
                oControlBox.Visible = oConfiguration.ShowControlBox;
                oControlBox.CloseButton.Visible = oConfiguration.ShowCloseButton;
                oControlBox.SaveButton.Visible = oConfiguration.ShowSaveButton;
            }

            // Only SlicerElementView instances apply the expand/collapse button and the input
            // mode; SingleInput is read again by AllowDrop to refuse a second incoming edge.
            if (this is SlicerElementView)
            {
                oControlBox.ExpandCollapseButton.Visible = oConfiguration.ShowExpandCollapseButton;
                oHotSpotManager.AllowInput = (oConfiguration.InputType == SlicerInputType.None) ? false : true;
                oHotSpotManager.SingleInput = (oConfiguration.InputType == SlicerInputType.SingleInput) ? true : false;
            }
        } 

        /// <summary>
        /// Example with Bounds (100, 50, 120, 80): Bottom gives (160, 194), Top gives (284, 50),
        /// Left gives (100, 194) and Right gives (284, 90). None leaves (0, 0).
        /// </summary>
        private Point GetNewSlicerLocation(HotSpot hs)
        {
            Rectangle rect = Bounds;
            int x = 0;
            int y = 0;
            switch (hs.GetHotSpotLocation(null))
            {
                case HotSpotLocation.Bottom:
                    x = rect.X + rect.Width/2;
                    y = rect.Bottom + _NewSlicerDelta;
                    break;
                case HotSpotLocation.Top:
                    x = rect.Right + _NewSlicerDelta;
                    y = rect.Top;
                    break;
                case HotSpotLocation.Left:
                    x = rect.X;
                    y = rect.Bottom + _NewSlicerDelta;
                    break;
                case HotSpotLocation.Right:
                    x = rect.Right + _NewSlicerDelta;
                    y = rect.Top + rect.Height/2;
                    break;
                case HotSpotLocation.None:
                    break;
            }
            return new Point(x, y);
        }

        /// <summary>
        /// Maps each side to the opposite side; any other value returns None.
        /// </summary>
        private HotSpotLocation GetOppositeSpot(HotSpotLocation hs)
        {
            switch (hs)
            {
                case HotSpotLocation.Bottom:
                    return HotSpotLocation.Top;
                case HotSpotLocation.Top:
                    return HotSpotLocation.Bottom;
                case HotSpotLocation.Left:
                    return HotSpotLocation.Right;
                case HotSpotLocation.Right:
                    return HotSpotLocation.Left;
            }
            return HotSpotLocation.None;
        }

        //Mouse Events ---------------------------

        protected override void OnMouseUpOnContainer(MouseEventArgs e)
        {
            base.OnMouseUpOnContainer(e);

            // Clicks over a hotspot belong to the hotspot manager, so no element menu opens for
            // them.
            if (oHotSpotManager.MouseOverHotspots) return;

            // The menu opens only on a single right click and only while the parent question has
            // exactly one context document.
            if (e.Button == MouseButtons.Right && e.Clicks == 1 &&
                (ParentDocument.Parent as QuestionDocument).ContextDocuments.Count == 1)
            {
                // Items come from the base GetContextMenuItems and are routed back through
                // MenuItemExecuted. When there are none, the plain menu for the same key is shown
                // instead.
                PrismCustomContextMenuItems slicerMenu = new PrismCustomContextMenuItems(_SlicerCustomMenuKey, _SlicerCustomMenuKey, new EventHandler(MenuItemExecuted));
                slicerMenu.Add(GetContextMenuItems());
                if (slicerMenu.Count > 0)
                {
                    Canvas.ShowPopupMenu(_SlicerMenuKey, slicerMenu);
                    return;
                }
                Canvas.ShowPopupMenu(_SlicerMenuKey);
            }
        }

        //---------------------------------------

        public override void Dispose()
        {
            // Repeated calls return here; otherwise the base cleans up first, then the brushes are
            // released and nulled.
            if (this.Disposed)
            {
                return;
            }

            base.Dispose();

            if (oSeperatorsLightBrush != null)
            {
                oSeperatorsLightBrush.Dispose();
                oSeperatorsLightBrush = null;
            }

            if (oSeperatorsDarkBrush != null)
            {
                oSeperatorsDarkBrush.Dispose();
                oSeperatorsDarkBrush = null;
            }


            if (oBackBrush != null) 
            {
                oBackBrush.Dispose();
                oBackBrush = null;
            }
        }

        /// <summary>
        /// Draws the divider at HeaderBottom only when a header is drawn, then the outline with the
        /// same pen, then whatever the base adds.
        /// </summary>
        protected override void DrawObjectBorder(ExtendedGraphics eg)
        {
            if (oConfiguration == null) return;

            if (oConfiguration.DrawHeader)
            {
                eg.Graphics.DrawLine(oSlicerColor.HeaderPen2, 0, HeaderBottom, this.Width, HeaderBottom);
            }

            eg.Graphics.DrawPath(oSlicerColor.HeaderPen2, oGraphicsPath);

            base.DrawObjectBorder(eg);
        }

       
        
        /// <summary>
        /// Resizing itself adds nothing here; the size change is left entirely to the base.
        /// </summary>
        protected override void OnSizeChanged(SizeChangedEventArgs e)
        {
            base.OnSizeChanged(e);
        }

        /// <summary>
        /// Dragging starts only inside the header path and never over a control-box button, so the
        /// buttons still receive clicks. oHeaderPath must already have been built by
        /// RecalcGraphicsPath.
        /// </summary>
        public override bool AllowDrag(int x  , int y)
        {
            if (oHeaderPath.IsVisible(x , y))
            {
                if (this.oControlBox != null)
                {
                    if (this.oControlBox.IsOver(new Point(x , y) , MouseStatus.Normal))
                    {
                        return false;
                    }                    
                } 
                return true;
            }
            return false;
        }

        /// <summary>
        /// Any document other than a SlicerDocument throws. A null slicer changes nothing;
        /// otherwise each editor present is enabled only while the slicer is valid.
        /// </summary>
        internal override void UpdateEditors(IParameterizedDocument doc)
        {
            if(!(doc is SlicerDocument))
                throw new System.ArgumentException("SlicerDocument should be sent do SlicerElementBase UpdateEditors!");

            SlicerDocument slicerDoc = doc as SlicerDocument;

            ISlicer slicer = slicerDoc.Slicer;
            if (slicer == null) return;

            if (slicer.Parameters.Contains("By"))
            {
                GraphicEditorBase editor = GetEditor("By");
                if (editor != null) editor.Enabled = slicer.IsValid;
            }
            if (slicer.Parameters.Contains("FilterCriteria"))
            {
                FilterEditor editor = GetEditor("FilterCriteria") as FilterEditor;
                if (editor != null)
                {
                    // The filter editor receives the document's dimensionality before its enabled
                    // state is set.
                    editor.InvokeDimensionalityAssigned(slicerDoc.Dimensionality);
                    editor.Enabled = slicer.IsValid;
                }
            }
            if (slicer.Parameters.Contains("Maximum Records To Return"))
            {
                CountEditor editor = GetEditor("Maximum Records To Return") as CountEditor;
                if (editor != null) editor.Enabled = slicer.IsValid;
            }
            if (slicer.Parameters.Contains("Percentile"))
            {
                CountEditor editor = GetEditor("Percentile") as CountEditor;
                if (editor != null) editor.Enabled = slicer.IsValid;
            }
            if (slicer.Parameters.Contains("Exception"))
            {
                ExceptionEditor editor = GetEditor("Exception") as ExceptionEditor;
                if (editor != null) editor.Enabled = slicer.IsValid;
            }            
            // Edges can be dragged out only from a valid slicer whose dimension is not a measure.
            if (oHotSpotManager != null)
            {
                if (slicer.IsValid)                
                    oHotSpotManager.AllowDragOut = (slicer.Dimensionality.DimensionType == DimensionTypes.Measure) ? false : true;                
                else                
                    oHotSpotManager.AllowDragOut = false;                
            }
            // The save button's enabled state is updated only while the button is visible.
            if (oControlBox.SaveButton.Visible)
            {
                oControlBox.SaveButton.Enabled = slicer.IsValid;
            }
        }

        /// <summary>
        /// The base gets the first chance; a non-null result is returned as is. Otherwise the
        /// parameter name is compared case-insensitively through ToLower, and an unrecognised name
        /// yields null.
        /// </summary>
        protected override GraphicEditorBase CreateEditor(IParameterizedDocument doc, ParameterDocument param)
        {
            GraphicEditorBase editor = base.CreateEditor(doc, param);
            if (editor != null) return editor;

            if(!(doc is SlicerDocument))
                throw new System.ArgumentException("SlicerDocument should be sent do SlicerElementBase LoadDocumentExtended!");

            SlicerDocument slicerDoc = doc as SlicerDocument;

            ISlicer slicer = slicerDoc.Slicer;
            string paramName = param.Parameter.Name.ToLower();
            // A percentile editor has no markers and accepts only 1 to 100.
            if (paramName.Equals("Percentile".ToLower()))
            {
                editor = new CountEditor(oCanvas, this, param.DID, oEnv, param.Parameter.Name, CountEditor.cPercentileCaption);
                (editor as CountEditor).TextType = TextBoxType.NoMarkers;
                (editor as CountEditor).SetEditorType(EditorTypes.Percentile);                
                (editor as CountEditor).MinValue = 1;
                (editor as CountEditor).MaxValue = 100;
            }
            else if (paramName.Equals("Members Of The Same Dimension".ToLower()))
            {
                editor = new MembersEditor(oCanvas, this, param.DID, oEnv, param.Parameter.Name);
            }
            else if (paramName.Equals("Maximum Records To Return".ToLower()))
            {
                editor = new CountEditor(oCanvas, this, param.DID, oEnv, param.Parameter.Name, CountEditor.cCountCaption);
            }
            else if (paramName.Equals("Levels".ToLower()))
            {
                editor = new LevelsEditor(oCanvas, this, param.DID, oEnv, param.Parameter.Name, slicer.Dimensionality.ToString() , LevelsEditor.cLevelsCaption);
            }
            else if (paramName.Equals("From".ToLower()))
            {
                // Filter and exception slicers keep the bare caption; others append a space and
                // SlicerConstantName. Creating a From editor also turns on AllowInput for the
                // element.
                string caption = FromEditor.cFromCaption;
                if (!(slicer is FilterSlicer || slicer is ExceptionSlicer))
                {
                    caption += " " + this.SlicerConstantName;
                }
                this.AllowInput = true;
                editor = new FromEditor(oCanvas, this, param.DID, oEnv, "From", caption);
            }
            else if (paramName.Equals("By".ToLower()))
            {
                editor = new ByEditor(oCanvas, this, param.DID, oEnv, param.Parameter.Name);
            }
            else if (paramName.Equals("Exception".ToLower()))
            {
                editor = new ExceptionEditor(oCanvas, this, param.DID, oEnv, param.Parameter.Name);
            }            
            else if (paramName.Equals("FilterCriteria".ToLower()))
            {
                editor = new FilterEditor(oCanvas, this, param.DID, oEnv, param.Parameter.Name);
            }            
            else if (paramName.Equals("Slicers Of The Same Dimension".ToLower()))
            {
                // The editor works in intersection mode for an IntersectionSlicer and in union
                // mode for every other slicer.
                if (slicer is IntersectionSlicer)
                {
                    editor = new MultipleInputEditor(oCanvas, this, param.DID, oEnv, param.Parameter.Name, this , MultipleInputType.Intersection);
                }
                else
                {
                    editor = new MultipleInputEditor(oCanvas, this, param.DID, oEnv, param.Parameter.Name, this, MultipleInputType.Union);
                }
            }
            // Every new editor reports mouse-downs to this element and adds its type flags to
            // oEditorTypes.
            if (editor != null) editor.MouseDownOnContainer += new MouseEventHandler(MouseDownOnEditor);
            if (editor != null)
            {
                oEditorTypes |= editor.EditorType;
            }
            return editor;
        }

        /// <summary>
        /// Only single clicks proceed, and only when a task pane with a FiltersView exists, because
        /// that view builds the insert menu.
        /// </summary>
        protected override void oHotSpotManager_MouseClickOnHotSpot(HotSpotManager manager, HotSpot hotSpot, MouseEventArgs e)
        {
            if (e.Clicks != 1)
            {
                return;
            }

            if (oEnv.GetEnvironmentWindow().Taskpane == null)
            {
                return;
            }

            FiltersView fv = oEnv.GetEnvironmentWindow().Taskpane.GetView(typeof(FiltersView)) as FiltersView;
            if (fv == null)
            {
                return;
            }

            PrismCustomContextMenuItems menu = fv.CreateInsertSlicerMenu(new EventHandler(InsertSlicerMenuExecuted));
            // InsertSlicerMenuExecuted later requires exactly this pair, manager then hotspot, in
            // each item's Tags.
            object[] data = new object[]{manager, hotSpot};
            // A zero-size rectangle at the point chosen by GetNewSlicerLocation for the clicked
            // side.
            Rectangle destRect = new System.Drawing.Rectangle(this.GetNewSlicerLocation(hotSpot), System.Drawing.Size.Empty);
            for (int i = 0; i < menu.Count; i++)
            {
                if (menu[i] is ElementMenuItem)
                {
                    ((ElementMenuItem)menu[i]).DestRectangle = destRect;
                    ((ElementMenuItem)menu[i]).Tags = data;
                    // Remove Filter Types base on Criteria expressions
                    if (!FilterTools.CanApplyNumericValueCriteria(this.SlicerDocument.Slicer.Dimensionality) &&
                        FilterTypes.NumericValue == FilterTools.GetFilterType((menu[i].Tag as FilterSlicer)))
                    {
                        menu[i].Enabled = false;
                    }
                    if (!FilterTools.CanApplyLabelCriteria(this.SlicerDocument.Slicer.Dimensionality) &&
                        FilterTypes.Label == FilterTools.GetFilterType((menu[i].Tag as FilterSlicer)))
                    {
                        menu[i].Enabled = false;
                    }
                }
            }
            oCanvas.ShowPopupMenu(menu);
        }

        /// <summary>
        /// Any document other than a SlicerDocument throws. A null slicer returns before a
        /// configuration is loaded, which leaves drawing, brushes and scaling switched off.
        /// </summary>
        internal override void PreLoadDocument(IParameterizedDocument doc)
        {
            if (!(doc is SlicerDocument))
                throw new System.ArgumentException("SlicerDocument should be sent do SlicerElementBase PreLoadDocument!");
            ISlicer slicer = (doc as SlicerDocument).Slicer;
            
            if (slicer == null) return;

            LoadSlicerConfiguration(slicer);

            Title = doc.Title;
            oSlicerConstantName = SlicerTools.GetSlicerInitTitle(slicer);
        }

        /// <summary>
        /// Documents of other types are ignored. Moving the From editor to index 0 puts it first,
        /// and RecalcElement lays the editors out again in the new order.
        /// </summary>
        protected override void PostLoadDocument(IParameterizedDocument doc)
        {
            if (!(doc is SlicerDocument)) return;
            
            GraphicEditorBase fromBox = GetEditor("From");
            if (fromBox != null)
            {
                this.oEditors.Move( fromBox, 0);
                RecalcElement();
            }            
        }

        /// <summary>
        /// Nothing is rebuilt while the element has no size or configuration. Otherwise the old
        /// paths are disposed and replaced, hotspots follow the new outline, and bounds are cached.
        /// Brushes are rebuilt last because their gradients depend on the new size.
        /// </summary>
        protected override void RecalcGraphicsPath()
        {
            if (Width == 0 || Height == 0) return;

            if (oConfiguration != null)
            {
                if (oGraphicsPath != null) oGraphicsPath.Dispose();
                if (oHeaderPath != null) oHeaderPath.Dispose();
                if (oInnerPath != null) oInnerPath.Dispose();

                oGraphicsPath = oConfiguration.CreateGraphicsPath(this);
                oHeaderPath = oConfiguration.CreateHeaderPath(this);
                oInnerPath = oConfiguration.CreateInnerPath(this);

                if (oHotSpotManager != null) oHotSpotManager.RecalcGraphicsPath();

                this.oPathBounds = this.oGraphicsPath.GetBounds();
                RecalcBrushes();
            }
        }

        /// <summary>
        /// Fill order matters: the whole outline in the scheme's header brush first, then the
        /// header gradient on top, then the body gradient in the inner path.
        /// </summary>
        protected override void DrawObjectBody(ExtendedGraphics eg)
        {
            
            if (oConfiguration == null) return;

            eg.Graphics.FillPath(this.oSlicerColor.HeaderBrush, this.oGraphicsPath);
           
            if (oConfiguration.DrawHeader)
            {
                eg.Graphics.FillPath(this.oHeaderBrush, this.oHeaderPath);
            }
            eg.Graphics.FillPath(this.oBackBrush, this.oInnerPath);
            
            
            // Separators only make sense between editors, so a single editor gets none.
            if (oEditors.Count > 1)
            {
                // Pens are made for each paint and disposed at its end.
                Pen pLight = new Pen(oSeperatorsLightBrush, 1f);
                Pen pDark = new Pen(oSeperatorsDarkBrush, 1f);                

                // With oEditorHDistance 6 the lines run from x 12 to Width - 12.
                int x1 = oEditorHDistance * 2;
                int x2 = this.Width - x1;
                int y = 0;

                if (!this.Minimized)
                {
                    for (int i = 0; i < oEditors.Count - 1; i++)
                    {
                        // Halfway into the gap below editor i: Bottom 60 and oEditorVDistance 8
                        // put the dark line at y 64 and the light one at 65. The loop stops before
                        // the last editor, and hidden editors get no line.
                        y = ((GraphicEditorBase)oEditors[i]).Bottom + (oEditorVDistance / 2);
                        if (((GraphicEditorBase)oEditors[i]).Visible)
                        {
                            eg.Graphics.DrawLine(pDark, x1, y, x2, y);
                            eg.Graphics.DrawLine(pLight, x1, y + 1, x2, y + 1);
                        }
                    }
                }
                pLight.Dispose();
                pDark.Dispose();
            }
        }

        /// <summary>
        /// No resize is offered while a child object is current. Points within 3 px of an edge map
        /// to that side, and only the axes the configuration allows survive. For Width 200, x from
        /// 197 to 199 counts as right; a point at (Width - 2, Height - 2) gives Bottom | Right.
        /// </summary>
        protected override ScaleType GetCurrentScale(Point p)
        {

            if (oCurrentObject != null) return ScaleType.None;

            int x = p.X;
            int y = p.Y;
            int sp = 3;

            bool top = (y <= sp) && (y >= 0);
            bool bottom = (y >= (this.Height - sp)) && (y < this.Height);
            bool left = (x <= sp) && (x >= 0);
            bool right = (x >= (this.Width - sp)) && (x < this.Width);

            ScaleType s = ScaleType.None;

            if (oConfiguration == null) return s;
            
            if (top &&      
				oConfiguration.AllowVerticalScale   )			
                s |= ScaleType.Top;
            
            if (bottom &&
				oConfiguration.AllowVerticalScale  ) 			
                s |= ScaleType.Bottom;
            
            if (left &&           
				oConfiguration.AllowHorizontalScale  )
                s |= ScaleType.Left;
            
            if (right &&
				oConfiguration.AllowHorizontalScale  )			
                s |= ScaleType.Right;
            
            return s;
        }

        /// <summary>
        /// Hotspots show while any edge is dragged over the element; otherwise only for a document
        /// whose slicer is valid.
        /// </summary>
        public override bool ShowHotSpots
        {
            get
            {
                if (oDragOverEdge != null) return true;                

                SlicerDocument doc = SlicerDocument;
                if (doc == null || doc.Slicer == null) return false;
                return doc.Slicer.IsValid;
            }
        }

        //---------------------------------------------------------

        public override bool AllowDrop(Prism.Runtime.Common.DragAndDrop.DragData dd , Point mousePos)
        {
            // The base must accept first. A dummy edge hosted by this element's own hotspot
            // manager is then always accepted.
            bool res = base.AllowDrop(dd, mousePos);
            if (!res)
                return false;

            //DummyEdge
            DummyEdge dummyEdge = oDragOverEdge as DummyEdge;
            if (dummyEdge != null && dummyEdge.HostingConnectable == this.HSManager)
            {
                return true;
            }
            
            // Any other edge must start at a hotspot that belongs to a SlicerElementView.
            if (oDragOverEdge.StartPoint == null ||
                oDragOverEdge.StartPoint.HotSpot == null)
                return false;            

            if(!(oDragOverEdge.StartPoint.HotSpot.TopLevelElement is SlicerElementView))
                return false;

            ISlicer thisSlicer = this.SlicerDocument.Slicer;

            SlicerElementView slicerElement = oDragOverEdge.StartPoint.HotSpot.TopLevelElement as SlicerElementView;
            ISlicer slicer = slicerElement.SlicerDocument.Slicer;
            
            // Slicers already linked as input in either direction are refused.
            if (SlicerTools.IsInput(slicer , thisSlicer) || 
                SlicerTools.IsInput(thisSlicer, slicer)) return false;

            IDimension otherDimensionality = slicer.Dimensionality; 
            IDimension dimensionality = SlicerDocument.Dimensionality;

            // When both dimensionalities are known they must have the same UniqueName, and the
            // source slicer may have at most one level.
            if (dimensionality != null && otherDimensionality != null)
            {
                if (!dimensionality.UniqueName.Equals(otherDimensionality.UniqueName))
                {
                    return false;
                }
                else
                {
                    LevelReadOnlyCollection otherLevels = slicer.GetLevels();

                    if (otherLevels.Count > 1) return false;

                    // An invalid slicer accepts only while its input parameter is still
                    // unassigned.
                    if (!thisSlicer.IsValid)
                    {
                        if (thisSlicer.InputParameter.IsAssigned) return false;
                        
                        return true;
                    }

                    LevelReadOnlyCollection levels = thisSlicer.GetLevels();

                    if (otherLevels != null && otherLevels.Count > 1) return false;
                    if (otherLevels != null && levels.Count > 1) return false;
                    
                    // Both slicers must work on the same single level, compared by UniqueName.
                    if (!levels[0].UniqueName.Equals(otherLevels[0].UniqueName)) return false;
                }
            }
            else if (otherDimensionality != null) 
            {
                // When only the source's dimensionality is known, this slicer's filter type is
                // tested as flags against what that dimension supports.
                if (!FilterTools.CanApplyNumericValueCriteria(otherDimensionality) &&
                    0 != (FilterTools.GetFilterType(thisSlicer as FilterSlicer) & FilterTypes.NumericValue))
                {
                    return false;
                }
                if (!FilterTools.CanApplyLabelCriteria(otherDimensionality) &&
                    0 != (FilterTools.GetFilterType(thisSlicer as FilterSlicer) & FilterTypes.Label))
                {
                    return false;
                }
            }

            // Edges already ending at this element. With SingleInput, a drop is refused when an
            // edge other than the one being dragged is already attached.
            List<Edge> edges = oCanvas.Edges.GetEndingPoints(oHotSpotManager);

            if (edges.Count == 0) return true;

            if(this.oHotSpotManager.SingleInput && 
                edges.Count > 0 && edges[0] != oDragOverEdge) return false;

            return true;
        }

        //---------------------------------------------------------
        public virtual void RefershDimensionColor(DimensionColorMapperDocument mapper)
        {
            // An invalid slicer asks the mapper for the colour of a null dimensionality.
            IDimension dimensionality = SlicerDocument.Slicer.Dimensionality; 
            if (!SlicerDocument.Slicer.IsValid)
                dimensionality = null;

            ColorScheme colorScheme = mapper.GetColor(dimensionality);

            // All updates run only when the scheme really changes: brushes, the filter editor's
            // colours, hotspot colours, the title colour and the button pens, followed by a
            // repaint.
            if (!colorScheme.Equals(oSlicerColor))
            {
                this.oSlicerColor = colorScheme;
                this.RecalcBrushes();                  
                
                GraphicEditorBase editor = GetEditor("FilterCriteria");                
                if (editor != null) (editor as IDimensionColorConsumer).RefershDimensionColor(mapper);

                if (oHotSpotManager != null)
                {
                    oHotSpotManager.HotSpotBackColor = oSlicerColor.BodyColor;
                    oHotSpotManager.HotSpotBorderPen = new Pen(oSlicerColor.LineDarkColor, 1f);
                }

                if (oTitleBox != null)
                {
                    oTitleBox.ForeColor = oSlicerColor.TitleColor; 
                }
		        if (oControlBox != null)
		        {
			        if (oConfiguration.ShowCloseButton)
			        {
				oControlBox.CloseButton.XPen = this.oSlicerColor.TitlePen2;
				        oControlBox.CloseButton.MouseOverPen = oControlBox.CloseButton.BorderPen = oSlicerColor.TitlePen1;
			        }
		                       
                    if (oConfiguration.ShowExpandCollapseButton)
                    {
                        oControlBox.ExpandCollapseButton.ExpandCollapsePen = oSlicerColor.TitlePen2;
                        oControlBox.ExpandCollapseButton.MouseOverPen = oControlBox.ExpandCollapseButton.BorderPen = oSlicerColor.TitlePen1;
                    }
		        }

                this.Invalidate();
            }
        }

        #region IDatasourceConsumerElement Members

        /// <summary>
        /// Uses GetDocument with this element's EID, while SlicerDocument uses FindDocument with
        /// the same EID.
        /// </summary>
        public virtual IDatasourceConsumer ParentDataSourceConsumer
        {
            get
            {
                return oEnv.RDT.GetDocument(EID) as IDatasourceConsumer;
            }
        }

        #endregion

        #region IContextMenuOwner Members

        public virtual void MenuItemExecuted(object sender, EventArgs args)
        {            
            this.OnMenuItemExecuted(sender, args);
        }

        /// <summary>
        /// Passes the item to the owner recorded by the ContextMenu getter, then clears that owner
        /// whatever the result, so it is not reused by a later menu.
        /// </summary>
        public virtual bool OnMenuItemExecuted(object sender, EventArgs args)
        {
            if (oContextMenuElement != null && oContextMenuElement.OnMenuItemExecuted(sender, args)) 
            {
                oContextMenuElement = null;
                return true;
            }

            oContextMenuElement = null;
            return false;
        }

        /// <summary>
        /// Reading this records the current child object as the menu owner; it returns null, so
        /// this element contributes no items of its own here.
        /// </summary>
        public ItemsCollection ContextMenu
        {
            get
            {
                oContextMenuElement = base.CurrentObject as IContextMenuOwner;
                return null;
            }
        }

        #endregion

        /// <summary>
        /// The root document is cast directly, so a root that is not a PrismDocument throws
        /// InvalidCastException.
        /// </summary>
        public QueryThread QueryThread
        {
            get { return ((PrismDocument)ParentDocument.Root).IntelliApp.QueryManager.QueryThread; }
        }

        #region ISlicerEditorsHost Members

        public virtual ColorScheme Scheme
        {
            get { return this.oSlicerColor; }
        }

        #endregion

        public SlicerDocument SlicerDocument
        {
            get { return oEnv.RDT.FindDocument(EID) as SlicerDocument; }
        }

         
        /// <summary>
        /// Returns quietly unless the item carries the [manager, hotspot] pair set in
        /// oHotSpotManager_MouseClickOnHotSpot and a FiltersView exists. The new slicer is added at
        /// the item's target rectangle.
        /// </summary>
        private void InsertSlicerMenuExecuted(object sender, EventArgs e)
        {
            ElementMenuItem item = sender as ElementMenuItem;

            if (item == null) return;
            if (oEnv.GetEnvironmentWindow().Taskpane == null) return;

            ISlicer slicer = item.Tag as ISlicer;

            if (item.Tags == null || item.Tags.Length != 2 ||
                !(item.Tags[0] is HotSpotManager) ||
                !(item.Tags[1] is HotSpot)) return;

            HotSpot hotSpot = item.Tags[1] as HotSpot;

            FiltersView fView = oEnv.GetEnvironmentWindow().Taskpane.GetView(typeof(FiltersView)) as FiltersView;
            if (fView == null) return;
            SlicerDocument doc = fView.AddSlicerToContextHierarchy(slicer, item.DestRectangle);
            QuestionDocument parentQuestion = ParentDocument.Parent as QuestionDocument;

            // The side of the new slicer that receives the edge: Top when the click was on Bottom,
            // Left for the other sides.
            HotSpotLocation primaryLocation = HotSpotLocation.Top;

            switch (hotSpot.GetHotSpotLocation(null))
            {
                case HotSpotLocation.Bottom:
				primaryLocation = HotSpotLocation.Top;
                    break;
                case HotSpotLocation.Top:
                    primaryLocation = HotSpotLocation.Left;
                    break;
                case HotSpotLocation.Left:
                    primaryLocation = HotSpotLocation.Left;
                    break;
                case HotSpotLocation.Right:
                    primaryLocation = HotSpotLocation.Left;
                    break;
            }

            // The edge runs from this element's clicked side to the new document at
            // primaryLocation and is added through the parent question's AddEdge command.
            EdgeData data = new EdgeData(EID, hotSpot.GetHotSpotLocation(null), doc.DID, primaryLocation, 0);
            AddEdgeCommand cmd = parentQuestion.CreateContextCommand("AddEdge") as AddEdgeCommand;
            cmd.Execute(data, false);
        }

        #region Slicer Saved
        /// <summary>
        /// Base handling comes first; only a valid slicer is then sent to the repository through
        /// its document's command.
        /// </summary>
        protected override void OnSaveButtonClicked()
        {
            base.OnSaveButtonClicked();
            if (!SlicerDocument.Slicer.IsValid)
            {
                return;
            }
            this.SlicerDocument.CreateContextCommand("SlicerDocument_AddSlicerToRepository").Execute();
        }
        #endregion
    }
}
