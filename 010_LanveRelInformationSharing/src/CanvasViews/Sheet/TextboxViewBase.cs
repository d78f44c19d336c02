/*
 * Base canvas element for text box widgets. It hosts an SITextBox inside a movable element with a
 * header, keeps its height to one line of text, and syncs text with a TextBoxDocumentBase through
 * virtual hooks. Subclasses supply the menu, the text box setup, the document term and the way
 * edited text is applied. The constructor calls these hooks, so they run before any subclass
 * constructor body. Typing a letter or digit, or pasting, starts an edit; losing focus writes the
 * text back through ApplyTermToDocument and reloads the document's term.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Windows.Forms;
using LanveRel.InformationSharing.CanvasViews.HeaderButtons;
using LanveRel.InformationSharing.CanvasViews.Sheet;
using LanveRel.InformationSharing.Common.Tooltips;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Documents.Widgets;
using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.CanvasHeader;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.Interfaces;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Common.Controls;
using Prism.Runtime.Common.Drawing;
using Environment = Prism.Runtime.AES.Host.Environment;


namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
    public class TextboxViewBase
        : MovableCanvasHeaderOwner
        , IElementHostVisual
        , IWidgetVisual
    {
        /// <summary>
        /// cPadding is the horizontal inset on each side of the text box. _MouseDragEdgesPadding is
        /// the text box's top offset and the width of the edge band that GetItemAt keeps for the
        /// element itself.
        /// </summary>
        const int cPadding = 1;
        const int _MouseDragEdgesPadding = 2;

        protected InstanceObserver<TextBoxDocumentBase> _docObserver;
        protected TextBoxDocumentBase _doc;
        /// <summary>
        /// Set to null by Dispose; HandleIsLockedChanged checks for this.
        /// </summary>
        protected SITextBox _tbox = null;

        private ElementMenu _widgetMenu = null;
        private string _preEditText = string.Empty;

        #region Members
        public TextboxViewBase(TextBoxDocumentBase doc, Canvas canvas)
            : base(canvas, doc.DID)
        {
            SuspendLayout();

            _doc = doc;
            Title = doc.Title;
            MinSize = new Size(16, 16);
            AllowVerticalScale = false;
            DrawShadow = false;
            AllowFocus = true;
            Location = doc.Location;

            _tbox = new SITextBox(canvas);
            _tbox.Location = new Point(cPadding, _MouseDragEdgesPadding);
            _tbox.VerticalPadding = 0;
            _tbox.AutoSize = false;
            _tbox.MultiLine = false;
            _tbox.AutoUpdateWidth = false;
            _tbox.AcceptReturn = true;
            _tbox.AllowFocus = true;
            _tbox.ReadOnly = false;
            _tbox.ReadOnlyWhenCanvasIs = false;
            // A locked or read-only document makes the text box unselectable;
            // HandleIsLockedChanged keeps this up to date after construction.
            _tbox.FocusType = doc.ReadOnly || doc.IsLocked ? FocusTypes.Unselectable : FocusTypes.IfEditable;
            _tbox.BackColor = _tbox.MouseOverBackColor = _tbox.FocusedBackColor = Color.Transparent;
            _tbox.MouseOverPen = _tbox.BorderPen = null;
            _tbox.SizeChanged += Textbox_SizeChanged;
            _tbox.FocusLost += Textbox_FocusLost;
            _tbox.KeyDown += _tbox_KeyDown;
            _tbox.FocusGained += Textbox_FocusGained;
            // The width leaves cPadding free on both sides. For example, an element 100 wide gives
            // a text box 98 wide placed at x 1.
            _tbox.Width = Width - cPadding - cPadding;
            // InitTextbox runs before the font and text are set, so a subclass can change the box
            // type, as the numeric view does, before any content exists.
            InitTextbox(_tbox);
            _tbox.Font = _doc.Theme[ThemeFontDefs.MenuCommand].Font;
            _tbox.ForeColor = _doc.Theme[ThemeFontDefs.MenuCommand].Color;
            Add(_tbox);
            _tbox.Text = GetDocumentTerm();

            // Height is one font line plus three paddings. For example, a font height of 13 gives
            // 13 + 2 * 3 = 19. Min and max heights are equal, so only the width, from 40 to 800,
            // can change.
            var defHeight = _tbox.Font.Height + _MouseDragEdgesPadding * 3;
            MinSize = new Size(40, defHeight);
            MaxSize = new Size(800, defHeight);
            Size = new Size(doc.Size.Width, defHeight);

            HeaderButtonsKeys.Add("HeaderButton_Tooltip");
            HeaderButtonsKeys.Add("HeaderButton_ClearSelection");
            HeaderButtonsKeys.Add("HeaderButton_Menu");

            // Lock changes on the document update the text box's focus type through
            // HandleIsLockedChanged.
            _docObserver = new InstanceObserver<TextBoxDocumentBase>(_doc);
            _docObserver.RegisterHandler("IsLocked", HandleIsLockedChanged);

            Content = this;
            HeaderOrientation = HeaderOrientation.Top;

            ResumeLayout();

            // The menu is built last, through the virtual hook, so subclasses return their own
            // menu type for the same document.
            _widgetMenu = GetWidgetMenu(_doc);
        }

        protected virtual ElementMenu GetWidgetMenu(TextBoxDocumentBase doc)
        {
            return new TextBoxMenu(doc);
        }

        protected virtual void InitTextbox(SITextBox textBox)
        {
        }

        protected virtual string GetDocumentTerm()
        {
            return string.Empty;
        }

        protected virtual bool CanInitiateEdit(char c)
        {
            return Char.IsLetterOrDigit(c) && Control.ModifierKeys == Keys.None;
        }

        protected virtual void ApplyTermToDocument(string term)
        {
        }

        protected virtual bool IsDefaultSelection()
        {
            return false;
        }

        /// <summary>
        /// Focuses the text box and replaces its text. If editing has started, the text is copied
        /// into the canvas's InnerTextBox with the caret at the end. For example, typing "a" leaves
        /// the caret at 1, so further keys append.
        /// </summary>
        void InitiateEdit(string text)
        {
            _tbox.Focused = true;
            _tbox.Text = text;
            if (_tbox.Editing)
            {
                Canvas.InnerTextBox.Text = _tbox.Text;
                Canvas.InnerTextBox.Select(_tbox.Text.Length, 0);
            }
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Dragging depends only on whether the environment is read-only, not on the document's
        /// lock.
        /// </summary>
        public override bool AllowDrag(int x, int y)
        {
            if (Environment.ReadOnly)
                return false;

            return true;
        }

        /// <summary>
        /// Only points inside the inner area, or above the element by more than the padding, go to
        /// the base lookup. With Width 100 and Height 20, (50, 10) reaches the base, while (1, 10)
        /// and (50, 19) return null, leaving the edge band to the element.
        /// </summary>
        protected override GraphicElementBase GetItemAt(Point p)
        {
            if (p.Y < -_MouseDragEdgesPadding || p.X > _MouseDragEdgesPadding && p.Y > _MouseDragEdgesPadding &&
                p.X < Width - _MouseDragEdgesPadding && p.Y < Height - _MouseDragEdgesPadding)
            {
                return base.GetItemAt(p);
            }

            return null;
        }

        protected override void OnMouseDownOnElement(MouseElementEventArgs e, MouseEventArgs originalEvent)
        {
            // Right-button presses skip the base element handling; OnMouseDownOnGE handles a
            // single right click by opening the menu.
            if (e.Button == MouseButtons.Right)
                return;

            base.OnMouseDownOnElement(e, originalEvent);
        }

        protected override void OnMouseDownOnGE(MouseEventArgs e)
        {
            base.OnMouseDownOnGE(e);

            if (!ProcessMouseEvent)
                return;

            if (e.Button == MouseButtons.Right && e.Clicks == 1)
            {
                // The element is selected first if it is not already, so the popup menu acts on a
                // selected widget.
                if (!Canvas.Selections.Contains(this))
                    Canvas.SelectElement(this, true);

                // The menu items are refreshed from the document before every show.
                _widgetMenu.UpdateItems();
                Canvas.ShowPopupMenu(_widgetMenu);
            }

        }

        protected override void OnSizeChanged(SizeChangedEventArgs e)
        {
            base.OnSizeChanged(e);

            if (_tbox != null)
            {
                // Each dimension is copied to the text box only when it actually changed. Height
                // minus the top offset keeps the text box inside the element.
                if (e.NewSize.Width != e.PreviousSize.Width)
                {
                    _tbox.Width = Width - cPadding - cPadding;
                }

                if (e.NewSize.Height != e.PreviousSize.Height)
                {
                    _tbox.Height = Height - _MouseDragEdgesPadding;
                }
            }

            // Sizes produced while the element is being scaled are not written to the document.
            if (IsScaling == false)
                _doc.SetSize(Size, Layout);
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Body")]
        protected override void DrawObjectBorder(ExtendedGraphics eg)
        {
            var border = Theme[ThemeBorderDefs.Input, ThemeBorderDefs.TextBox];

            // The themed border is forced to a 1 pixel pen before drawing the rounded path.
            if (border.Width != 1f)
                border.Pen.Width = 1f;

            border.DrawPath(eg.Graphics, oGraphicsPath);

            // If the textbox is empty and not editing draw watermark term
            if (string.IsNullOrEmpty(_tbox.Text) && !_tbox.Editing)
            {
                var watermark = string.Empty;

                if (string.IsNullOrEmpty(_tbox.Text))
                    watermark = _doc.WaterMark;

                var rect = _tbox.StringRectangle;
                rect.X += _tbox.Left;
                rect.Y += _tbox.Top;

                // The watermark color is the text color with its HSL lightness raised by 0.4. For
                // example, L 0.2 becomes 0.6, so the watermark looks like a faded version of the
                // text.
                var textBoxColor = HSL.RGB_to_HSL(_tbox.ForeColor);
                textBoxColor.L += 0.4;
                eg.Graphics.DrawString(watermark, _tbox.Font, CBrushes.GetSolidBrush(HSL.HSL_to_RGB(textBoxColor)), rect, DrawingConstants.DefaultStringFormat);
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Return focuses the text box and is marked handled, so the base does not also act on
            // it.
            if (e.KeyData == Keys.Return)
            {
                _tbox.Focused = true;
                e.Handled = true;
                return;
            }

            // Ctrl+V with text on the clipboard starts an edit that replaces the current text with
            // the clipboard text. Without clipboard text it still returns, so the base never sees
            // Ctrl+V.
            if (e.KeyData == (Keys.V | Keys.Control))
            {
                if (Clipboard.ContainsText())
                {
                    InitiateEdit(Clipboard.GetText());
                    e.Handled = true;
                }
                return;
            }

            if (!e.Handled)
                base.OnKeyDown(e);

        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (Char.IsLetterOrDigit(e.KeyChar))
            {
                // A letter or digit typed with no modifier, or with Shift, starts an edit whose
                // text is just that character. For example, pressing "5" replaces "120" with "5".
                if (Control.ModifierKeys == Keys.None || Control.ModifierKeys == Keys.Shift)
                {
                    InitiateEdit(e.KeyChar.ToString(CultureInfo.CurrentCulture));
                    e.Handled = true;
                }
            }

            if (!e.Handled)
                base.OnKeyPress(e);
        }

        public override void Dispose()
        {
            // The Disposed guard makes the unhooking run once: four text box handlers, the lock
            // observer, then the references.
            if (!Disposed)
            {
                _tbox.KeyDown -= _tbox_KeyDown;
                _tbox.SizeChanged -= Textbox_SizeChanged;
                _tbox.FocusLost -= Textbox_FocusLost;
                _tbox.FocusGained -= Textbox_FocusGained;

                _docObserver.UnregisterHandler("IsLocked");
                _docObserver = null;
                _tbox = null;
                _doc = null;
            }
            base.Dispose();
        }

        /// <summary>
        /// The order of the checks decides the result. The tooltip is always shown, and
        /// clear-selection appears only when the value differs from the default. On an editable
        /// root document every other button loads; on a read-only one the menu is hidden, the drag
        /// grip follows the viewer rights, and all other buttons are refused.
        /// </summary>
        public override bool CanLoadHeaderButton(HeaderButtonBase button)
        {
            var doc = ((IDocument)Document).Root as PrismDocument;

            if (button is HeaderTooltipButton)
                return true;

            if (button is ClearSelectionButton)
                return !IsDefaultSelection();

            if (doc.ReadOnly == false)
                return true;

            if (button is HeaderMenuButton)
                return false;

            if (button is DragGrip)
            {
                return doc.Settings.ViewerRights.AllowWidgetsResizeDrag;
            }

            return false;
        }
        #endregion

        #region IWidgetVisual
        public void LoadResult()
        {
        }
        #endregion

        #region Delegates
        public Theme Theme
        {
            get { return _doc.Theme; }
        }
        public IContext Document
        {
            get { return _doc; }
        }
        public Environment Environment
        {
            get { return _doc.GetEnvironment(); }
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
        public IElementHostVisual Host
        {
            get { return this; }
            set { }
        }
        public override void HandleCommandAfterExecution(ICommand cmd, CommandEventArgs e)
        {
            // Commands are ignored while this element or the canvas is frozen.
            if (Freezed || (Canvas != null && Canvas.FreezeCommandExecution))
            {
                return;
            }
            base.HandleCommandAfterExecution(cmd, e);
            // Freezed stays true while the command is dispatched, so a nested call returns at the
            // guard above. It is cleared again at the end.
            Freezed = true;

            if (cmd is RefreshThemeCommand || cmd is UpdateThemeOriginCommand)
                Invalidate();
            else if (cmd is ChangeFontCommand)
            {
                _tbox.Font = _doc.ContextedFontDefinition.Font;
                // The height is recomputed with the same formula as in the constructor, but with
                // width limits of 20 to 1024.
                var temp = _tbox.Font.Height + _MouseDragEdgesPadding * 3;
                MinSize = new Size(20, temp);
                MaxSize = new Size(1024, temp);
                Height = temp;
            }
            else if (cmd is ChangeFontColorCommand)
            {
                _tbox.ForeColor = _doc.ContextedFontDefinition.Color;
                Invalidate();
            }
            else if (cmd is ChangeBackColorCommand)
            {
                // Background colors are kept transparent whatever the command sets, so only
                // DrawObjectBody paints the background.
                _tbox.BackColor = _tbox.MouseOverBackColor = _tbox.FocusedBackColor = Color.Transparent;
                Invalidate();
            }
            else if (cmd is Commands.RefreshElementCommand)
                _tbox.Text = GetDocumentTerm();

            Freezed = false;

        }

        /// <summary>
        /// While editing, the body is filled white. Otherwise the themed color is used, and only if
        /// it is not fully transparent.
        /// </summary>
        protected override void DrawObjectBody(ExtendedGraphics eg)
        {
            var bodyColor = Theme[ThemeBodyColorDefs.ControlBorder].C1;

            if (_tbox.IsEditing)
            {
                eg.Graphics.FillPath(Brushes.White, oGraphicsPath);
            }
            else
            {
                if (bodyColor.A > 0)
                    eg.Graphics.FillPath(CBrushes.GetSolidBrush(bodyColor), oGraphicsPath);
            }
        }
        #endregion

        #region GraphicElementBase Overrides
        protected override void RecalcGraphicsPath()
        {
            // A zero width or height keeps the old path. Otherwise the previous path is disposed
            // before a rounded rectangle with radius 4 replaces it.
            if (oSize.Width == 0 || oSize.Height == 0)
                return;

            if (oGraphicsPath != null) oGraphicsPath.Dispose();
            oGraphicsPath = CommonDrawingFunctions.GetRoundRectangle(LocalRectangle, 4);
            oPathBounds = oGraphicsPath.GetBounds();
        }
        #endregion

        #region Private Handlers
        void HandleIsLockedChanged(TextBoxDocumentBase doc)
        {
            if (_tbox == null)
                return;

            // Unlike the constructor, which checks doc.ReadOnly, this handler checks
            // Environment.ReadOnly together with the lock.
            if (doc.IsLocked || Environment.ReadOnly)
                _tbox.FocusType = FocusTypes.Unselectable;
            else
                _tbox.FocusType = FocusTypes.IfEditable;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Body")]
        public void HeaderButton_Menu_Execute(ButtonExeArgs args)
        {
            _widgetMenu.UpdateItems();
            args.Result = new PopupMenuArgs(_widgetMenu);
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Body")]
        public void HeaderButton_Tooltip_Execute(ButtonExeArgs args)
        {
            // The document's own tooltip text wins; without one, a tooltip is built from the
            // document.
            if (!string.IsNullOrEmpty(_doc.Tooltip))
                args.Result = new TooltipData(_doc.Tooltip);
            else
                args.Result = new TextboxBaseTooltipData(Document as TextBoxDocumentBase);
        }

        void _tbox_KeyDown(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Command handlers stay disabled for the whole edit, and the text at focus time is
        /// recorded in _preEditText.
        /// </summary>
        void Textbox_FocusGained(object sender, EventArgs e)
        {
            // Disable UNDO/REDO
            Environment.CommandManager.AllHandlersDisabled = true;
            _preEditText = _tbox.Text;
        }

        void Textbox_FocusLost(object sender, EventArgs e)
        {
            // Re-enable UNDO/REDO
            Environment.CommandManager.AllHandlersDisabled = false;
            // The typed text is applied first and then reloaded from the document, so the box
            // shows the normalized stored value, such as "7" for " 7 " in the numeric view.
            ApplyTermToDocument(_tbox.Text);
            _tbox.Text = GetDocumentTerm();
        }

        void Textbox_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.NewSize.Height != e.PreviousSize.Height)
            {
                // The element follows the text box height plus the top offset. For example, a text
                // box height of 17 gives 19, and the min and max heights are pinned to that value.
                int defHeight = e.NewSize.Height + _MouseDragEdgesPadding;
                MinSize = new Size(40, defHeight);
                MaxSize = new Size(800, defHeight);
                Height = defHeight;
            }

        }
        #endregion
    }
}
