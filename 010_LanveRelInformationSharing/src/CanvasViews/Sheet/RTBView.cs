/*
 * Shows a document's rich text inside a canvas widget by hosting a RichEditElement whose size
 * follows the view. The constructor takes position and size from the document, loads its stored
 * RTF or seeds it from the title, and then links the edit element and document through a
 * propagator. Commands executed later are routed here: text-formatting commands go to the
 * propagator, a theme refresh repaints, and an element refresh reloads the RTF from the document.
 * While the document is read-only, key edits, dragging, mouse-down handling and the right-click
 * menu are all blocked.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.Documents;
using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.CanvasHeader;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.GraphicElements.RichEdit;
using LanveRel.Visualization.Canvas.Interfaces;
using LanveRel.Visualization.Canvas.Themes;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.Menus;

namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
    public class RTBView : TitledHeaderOwner, IRTBView, IElementVisual, IThemedVisual, IReadonlyCanvasElement
    {
        /// <summary>
        /// Matches the 3-pixel inset of the text box; the 6 used in sizing is this margin on both
        /// sides.
        /// </summary>
        public const int cMargin = 3;
        #region Fields
        /// <summary>
        /// Created last in the constructor and disposed in Dispose; formatting commands are
        /// forwarded to it in HandleCommandAfterExecution.
        /// </summary>
        RTBDocumentPropagator oPropagator;
        private Prism.Runtime.AES.Host.Environment _env;
        private RichEditElement oTextBox;
        private RTBElementDocument _doc;
        private RTBMenu _widgetMenu;
        private int _edgesRadius;
        #endregion

        public RTBView(RTBElementDocument doc, Canvas c)
            : base(c, doc.DID)
        {
            this._doc = doc;
            _env = doc.GetEnvironment();
            Content = this;
            MoveToFrontOnClick = false;
            ShowTitleBox = false;
            CanPrintToImage = false;
            BorderWidth = 0;
            CornerDiameter = 0;
            DrawShadow = false;
            MouseOverPen = BorderPen = null;
            BackColor = MouseOverBackColor = FocusedBackColor = Color.Empty;
            AllowVerticalScale = true;
            HeaderOrientation = HeaderOrientation.Top;
            MinSize = new Size(16, 16);

            //add the textbox
            oTextBox = new RichEditElement(oCanvas);
            // A read-only text box gets no focus type, so it cannot be focused for editing.
            oTextBox.ReadOnlyWhenCanvasIs = true;
            oTextBox.VerticalFit = true;
            oTextBox.AutoFitHeightChanged += oTextBox_AutoFitHeightChanged;
            oTextBox.ReadOnly = this._doc.ReadOnly;
            oTextBox.FocusType = oTextBox.ReadOnly ? FocusTypes.tpNone : FocusTypes.tpCustom;
            // Inset by the margin on the left and top edges.
            oTextBox.Location = new Point(3, 3);
            Add(oTextBox);

            Location = doc.Location;
            Size = doc.Size;
            this.HeaderButtonsKeys.Add("HeaderButton_Menu");
            _widgetMenu = new RTBMenu(doc);
            // An empty document is seeded with its title in the theme's default font, and the
            // resulting RTF is written back so the document holds content. Otherwise the stored
            // RTF is loaded as is.
            if (_doc.RTF.Equals(String.Empty))
            {
                RTB.Text = this._doc.Title;
                RTB.UpdateFont(Theme._DefaultRichEditFont, 0, RTB.Text.Length);
                _doc.RTF = RTB.RTF;
            }
            else
            {
                RTB.RTF = _doc.RTF;
            }
            // Built only after the text box holds the document's RTF.
            oPropagator = new RTBDocumentPropagator(this.RTB, this._doc);
        }

        public RichEditElement RTB
        {
            get
            {
                return oTextBox;
            }
        }

        internal RTBElementDocument ParentDocument
        {
            get { return _doc; }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            /* As this key press event will fire for keys that will not edit our textbox 
             * control such as the number keys, lets not allow edit mode in these cases */
            base.OnKeyPress(e);
            if (_doc.ReadOnly)
            {
                return;
            }

            // A letter or digit starts editing and replaces the whole text with the typed
            // character, putting the caret after it. For example, typing 'a' over "Hello" leaves
            // "a" with the caret at index 1. Handled is set so the key is not processed again.
            if (Char.IsLetterOrDigit(e.KeyChar))
            {
                //Call focus to switch into focus mode.
                oTextBox.Focused = true;

                oTextBox.TXTextWrap.RTB.SelectAll();
                oTextBox.Text = e.KeyChar + String.Empty;
                oTextBox.TXTextWrap.RTB.Select(1, 0);
                e.Handled = true;
            }
        }

        public override void Dispose()
        {
            // Guards against a second Dispose; the propagator is cleared so it is released only
            // once.
            if (this.Disposed)
                return;
            if (oPropagator != null)
                oPropagator.Dispose();
            oPropagator = null;
            base.Dispose();
        }

        protected override void OnMouseUpOnContainer(MouseEventArgs e)
        {
            base.OnMouseUpOnContainer(e);
            if (_doc.ReadOnly)
            {
                return;
            }
            // Only a single right-click opens the menu, and its items are refreshed first so they
            // match the current state.
            if (e.Clicks == 1)
            {
                if (e.Button == MouseButtons.Right)
                {
                    _widgetMenu.UpdateItems();
                    Canvas.ShowPopupMenu(_widgetMenu);
                }
            }
        }

        protected override void OnMouseDownOnGE(MouseEventArgs e)
        {
            if (Document.ReadOnly)
            {
                return;
            }
            base.OnMouseDownOnGE(e);
        }

        protected override void OnSizeChanged(SizeChangedEventArgs e)
        {
            base.OnSizeChanged(e);

            //resize oTextBox
            Size s = this.Size - new Size(6, 6 - TitleBottom);
            if (!this.oTextBox.Size.Equals(s))
            {
                this.oTextBox.Size = s;
            }
        }

        protected override void DrawObjectBorder(ExtendedGraphics eg)
        {
            ThemeBorderDef border = Theme.GetBorderDef(ThemeBorderDefs.Normal);
            border.DrawPath(eg.Graphics, oGraphicsPath);

            /* this code is shared with Container.DrawObjectBorder */
            if (Canvas != null && Canvas.Theme != null && IsScaling &&
                !Canvas.Selections.Contains((MovableGraphicElement)this))
            {
                /* can't set the color using this control since we are rendering this control using GDI+ */
                Matrix matrix = eg.Graphics.Transform;
                eg.Graphics.Transform = eg.OriginTransformation;
                (Canvas.Theme.CustomDefinitions["FocusedWidget"] as FocusedWidgetTheme).DrawFocusedElement(eg, this);
                eg.Graphics.Transform = matrix;
            }

        }

        public override bool AllowDrag(int x, int y)
        {
            if (Document.ReadOnly)
            {
                return false;
            }
            return true;
        }
        #region Header Enabling

        public override bool CanLoadHeaderButton(HeaderButtonBase button)
        {
            // An editable root document loads every button. A read-only one hides the menu button,
            // shows the drag grip only if viewer rights allow resize and drag, and hides the rest.
            PrismDocument doc = Document.Root as PrismDocument;
            if (!doc.ReadOnly)
                return true;
            if (button is HeaderMenuButton)
                return false;
            if (button is DragGrip)
                return doc.Settings.ViewerRights.AllowWidgetsResizeDrag;
            return false;
        }
        #endregion
        protected override void DrawObjectBody(ExtendedGraphics eg)
        {
            ThemeColorDef background = Theme.GetColorDef(ThemeBodyColorDefs.Widget);
            // Filling is skipped when the theme's widget color is transparent.
            if (!CColors.Equals(background.MainColor, Color.Transparent))
            {
                using (SolidBrush br = new SolidBrush(background.MainColor))
                    eg.Graphics.FillPath(br, oGraphicsPath);
            }
        }

        protected override void RecalcGraphicsPath()
        {
            // Disposes the previous path before replacing it. A radius of 0 gives square corners,
            // and the bounds are cached from the new path.
            if (oGraphicsPath != null)
                oGraphicsPath.Dispose();
            oGraphicsPath = CommonDrawingFunctions.GetRoundRectangle(LocalRectangle, 0);
            oPathBounds = oGraphicsPath.GetBounds();
        }

        #region ITextContentView Members

        public bool Editing
        {
            get
            {
                return oTextBox.Editing;
            }
        }
        
        public string RTF
        {
            get
            {
                string s = oTextBox.RTF;

                /* in edit mode the rich text box under edit has the only up-to-date rtf */
                if (oTextBox.Editing)
                    s = oTextBox.TXTextWrap.RTB.Rtf;
                return s;
            }
            set
            {
               oTextBox.RTF = value;
            }
        }
        #endregion
        #region IReadOnlyCanvasElement Members

        public bool ReadOnlyWhenCanvasIs
        {
            // Always true, so this element is read-only whenever the canvas is.
            get { return true; }
        }
        #endregion
        #region IElementHostVisual Members


        public void RecalcMainTooltip()
        {
        }
        public IContext Document
        {
            get { return _doc; }
        }

        public Prism.Runtime.AES.Host.Environment Environment
        {
            get { return _env; }
        }
        public void HandlePostCreation()
        {
        }

        public void HandleAfterAttachedToCanvas()
        {
            string s = oTextBox.Text;
        }

        public void HandleBeforeDettachedFromCanvas()
        {
        }
        public IElementHostVisual Host
        {
            get { return this; } set { }
        }

        /* 
         * this is the Element Identifier of the Container (Widget)
         */
        public string ContainerEID
        {
            get { return this.EID; }
        }
        #endregion


        #region Undo/ Redo
        public override void HandleCommandAfterExecution(Prism.Runtime.AES.Commands.ICommand cmd, CommandEventArgs e)
        {
            // Returns early while frozen or while the canvas suspends command execution. Freezed
            // is set for the duration, so nested command notifications raised by applying the
            // changes return at this check.
            if (base.Freezed || (this.Canvas != null && this.Canvas.FreezeCommandExecution))
            {
                return;
            }
            base.HandleCommandAfterExecution(cmd, e);

            this.Freezed = true;

            // A back-color change is forwarded only while editing; the other listed formatting
            // commands are always forwarded.
            if (cmd is UpdateRTFCommand ||
                cmd is ChangeFontCommand ||
                cmd is ChangeFontColorCommand ||
                cmd is TextAlignCommand ||
                (cmd is ChangeBackColorCommand && Editing))
            {
                oPropagator.ApplyCommand(cmd);
            }
            else if (cmd is RefreshThemeCommand)
            {
                this.Invalidate();
            }
            else if (cmd is RefreshElementCommand)
            {
                // Reloads the text box from the document's RTF.
                RTB.RTF = ParentDocument.RTF; //Clear RTB Control, Refresh Data and re-apply styles
            }

            this.Freezed = false;
        }

        public override Theme Theme
        {
            get { return this._doc.Theme; }
        }

        #endregion

        #region Events
        private void oTextBox_AutoFitHeightChanged(object sender, EventArgs e)
        {
            //See also the wizard : RTBViewProcessor
            this.Height = oTextBox.Height + 6 + TitleHeight;
            this.ParentDocument.SetSize(this.Size, this.Layout);
        }
        #endregion

        #region Menu

        /// <summary>
        /// Handler for the "HeaderButton_Menu" key. It refreshes the menu items and returns the
        /// menu as a popup result instead of showing it directly.
        /// </summary>
        public void HeaderButton_Menu_Execute(ButtonExeArgs args)
        {
            _widgetMenu.UpdateItems();
            args.Result = new PopupMenuArgs( _widgetMenu);
        }
        #endregion

    }
}
