/*
 * A titled canvas element that shows a RectangleDocument. The constructor copies theme border
 * settings, location, size and title state from the document, and links the title box to the
 * document header through a WidgetHeaderPropagator. Mouse handlers select the element, start a
 * rubber-band selection inside its border and open either the page menu or the element menu on
 * right-click. Executed theme and title-visibility commands update the view under the Freezed
 * guard. In read-only documents most header buttons are filtered out.
 */
using LanveRel.InformationSharing.Documents;
using LanveRel.Visualization.Canvas.CanvasHeader;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.GraphicElements.Titles;
using LanveRel.Visualization.Canvas.Interfaces;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.Common;
using System.Drawing;
using System.Windows.Forms;
using ISCanvas = LanveRel.Visualization.Canvas.Canvas;

namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
    public class RectangleView : TitledHeaderOwner, ITitledElement, IElementVisual, IThemedVisual, IPanel
    {
        private WidgetHeaderPropagator oHeaderPropagator;

        private Environment _env;
        private InformationSharing.Documents.RectangleDocument _doc;
        private RectangleMenu _widgetMenu;


        public RectangleView(InformationSharing.Documents.RectangleDocument doc, ISCanvas canvas)
            : base(canvas, doc.DID)
        {
            _doc = doc;
            _env = doc.GetEnvironment();

            // One menu instance is reused; UpdateItems refreshes it before every display.
            _widgetMenu = new RectangleMenu(doc);

            global::Prism.Runtime.AES.IntelliTheme.ThemeBorderDef borderDef =
                Theme[ThemeBorderDefs.ElementBorder, ThemeBorderDefs.Visualization];
            Content = this;
            CornerDiameter = borderDef.Diameter;
            RoundedCorners = borderDef.RoundedCorners;
            BorderWidth = (int)borderDef.Width;
            // This stored base minimum is enlarged by the MinSize getter below.
            MinSize = new Size(1, 1);
            DrawShadow = false;
            MoveToFrontOnClick = false;
            GetOutOfBoundsMouseUp = true;

            Location = doc.Location;
            Size = doc.Size;

            TitlePainter = new SolidTitle();
            // Links the title box to the document's header data.
            oHeaderPropagator = new WidgetHeaderPropagator(this, TitleBox, doc.Header);
            Title = ((global::Prism.Runtime.AES.Documents.Document)doc).Title;
            ShowTitleBox = doc.ShowTitle;
            // The key matches the name of HeaderButton_Menu_Execute below.
            HeaderButtonsKeys.Add("HeaderButton_Menu");
        }

        public InformationSharing.Documents.RectangleDocument ParentDocument
        {
            get { return _doc; }
        }

        protected override void OnMouseUpOnGE(MouseEventArgs e)
        {

            base.OnMouseUpOnGE(e);

            // A short press (duration below 0.5) or a Ctrl-click selects the element, unless the
            // mouse selection was modified or the document is read-only.
            if (Canvas.MouseDownDuration < 0.5 || (Control.ModifierKeys == Keys.Control))
                if (!Canvas.MouseSelection.IsModified && !((IDocument)Document).ReadOnly)
                    Canvas.TriggerElementSelectionFromUI(true, this, this, 1);

            if (e.Clicks == 1 && !Canvas.IsInTextEditMode)
            {
                // Returning here also skips EndSelection and Invalidate at the end of the method.
                if (!ProcessMouseEvent) return;

                if (e.Button == MouseButtons.Right)
                {
                    if (!((IDocument)Document).ReadOnly)
                    {
                        // A right-click after a rubber-band selection larger than the minimum grid
                        // size opens the page menu instead of the element menu.
                        if (Canvas.MouseSelection.IsOverMinGridSize)
                        {
                            ((ISCanvas)Canvas).ShowPagePopupMenu();
                        }
                        else
                        {
                            _widgetMenu.UpdateItems();
                            Canvas.ShowPopupMenu(_widgetMenu);
                        }
                    }
                }
            }

            // Ends any rubber-band selection begun in OnMouseDownOnGE.
            Canvas.MouseSelection.EndSelection();
            Invalidate();
        }

        protected override void OnMouseDownOnGE(MouseEventArgs e)
        {
            base.OnMouseDownOnGE(e);
            if (!ProcessMouseEvent) return;

            // A press in the title area selects the element if it is not already selected and the
            // document is editable.
            if (TitleVisible && e.Y <= TitleBottom)
                if (!Canvas.Selections.Contains(this))
                    if (!((IDocument)Document).ReadOnly)
                        Canvas.TriggerElementSelectionFromUI(true, this, this, 1);

            // Rubber-band selection starts only inside a 2-pixel inset; for a 100x100 element, X
            // must be 3 to 97 and Y 3 to 98. The point is converted to canvas coordinates by
            // adding the element's X and Y.
            if (!DragInitiated && e.X > 2 && e.Y > 2 && e.X < Width - 2 && e.Y <= Height - 2)
                if (!((IDocument)Document).ReadOnly)
                    Canvas.MouseSelection.StartSelection(new Point(e.X + X, e.Y + Y));
        }

        /// <summary>
        /// Adds room for border and title: base minimum 1x1 with BorderWidth 2 and TitleBottom 20
        /// gives 3x23.
        /// </summary>
        public override Size MinSize
        {
            get { return base.MinSize + new Size(BorderWidth, TitleBottom + BorderWidth); }
            set { base.MinSize = value; }
        }

        /// <summary>
        /// Returns null while the document has no theme.
        /// </summary>
        public override ThemeBorderDef BorderDef
        {
            get 
            {
                if (Theme == null)
                    return null;
                return Theme[ThemeBorderDefs.ElementBorder, ThemeBorderDefs.Visualization];
            }
        }

        public override ThemeColorDef BodyDef
        {
            get
            {
                if (Theme == null)
                    return null;
                return Theme.TryGetColorDef(ThemeBodyColorDefs.ElementBack);
            }
        }

        /// <summary>
        /// Allows the canvas to ask the view whether a specific button should be loaded, like toolbar button.
        /// This method takes care of filtering out buttons based on the role of the user.
        /// </summary>
        /// <param name="button">Button to check.</param>
        /// <returns>True if the button should be loaded on the graphic element, otherwise false.</returns>
        public override bool CanLoadHeaderButton(HeaderButtonBase button)
        {
            if (Document == null)
            {
                Prism.Runtime.Base.Online.ErrorReporting.Assert(false, "RectangleView", "CanLoadHeaderButton", "Null Document");
                return false;
            }

            PrismDocument pDoc = ((IDocument)Document).Root as PrismDocument;

            if (pDoc == null)
            {
                Prism.Runtime.Base.Online.ErrorReporting.Assert(false, "RectangleView", "CanLoadHeaderButton", "Null Root Document");
                return false;
            }

            if (!((global::Prism.Runtime.AES.Documents.Document)pDoc).ReadOnly)
                return true;
            else if (button is HeaderMenuButton)
                return false;
            else if (button is DragGrip && pDoc.Settings.ViewerRights.AllowWidgetsResizeDrag)
                return true;
            else
                return false;
        }

        public WidgetHeaderPropagator HeaderPropagator
        {
            get { return oHeaderPropagator; }
        }

        public override global::Prism.Runtime.AES.IntelliTheme.Theme Theme
        {
            get { return _doc.Theme; }
        }

        public void RecalcMainTooltip()
        {
        }

        #region IElementHostVisual Implementation

        public IContext Document
        {
            get { return _doc; }
        }

        public Environment Environment
        {
            get { return _env; }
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

        /// <summary>
        /// Skipped while this view or the canvas is frozen. After the base handling, Freezed is
        /// held so commands raised during the update are ignored.
        /// </summary>
        public override void HandleCommandAfterExecution(ICommand cmd, CommandEventArgs e)
        {
            if (Freezed || (Canvas != null && Canvas.FreezeCommandExecution))
                return;

            base.HandleCommandAfterExecution(cmd, e);

            Freezed = true;
            if (cmd is RefreshThemeCommand || cmd is UpdateThemeOriginCommand)
                Invalidate();
            else if (cmd is LanveRel.InformationSharing.Commands.SetTitleVisiblityCommand)
                ShowTitleBox = (cmd as LanveRel.InformationSharing.Commands.SetTitleVisiblityCommand).State;
            Freezed = false;
        }

        public IElementHostVisual Host
        {
            get { return this; }
            // Assignments are ignored; the view always hosts itself.
            set { }
        }

        /// <summary>
        /// Refreshes the shared menu and hands it back through args.Result.
        /// </summary>
        public void HeaderButton_Menu_Execute(ButtonExeArgs args)
        {
            _widgetMenu.UpdateItems();
            args.Result = new PopupMenuArgs(_widgetMenu);
        }

        #endregion
    }
}
