/*
 * Shows a canvas widget with a one-line text box for a search term, bound to a TextSearchDocument,
 * and an optional find button drawn at its right edge. Pressing Enter or clicking the find button
 * commits the text through the document's "TSDOC_UpdateSearchTerm" command. Losing focus without
 * committing puts back the text captured when focus was gained. The view follows the document:
 * resizes are written back, lock changes arrive through an observer, and commands handled after
 * execution refresh font, colour, find-button visibility and text. Sets dropped on the widget are
 * checked for compatibility and attached through the document's attach command.
 */
#region Using directives
using System;
using System.Drawing;
using System.Windows.Forms;

using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.CanvasViews.HeaderButtons;
using LanveRel.InformationSharing.CanvasViews.StateElements;
using LanveRel.InformationSharing.Common.Tooltips;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Tools;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Query;
using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.CanvasHeader;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.Interfaces;
using LanveRel.Visualization.CustomControls.QuickFind;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Controls;
using Prism.Runtime.Common.DragAndDrop;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.Menus;
using Prism.Runtime.Common.Resources;

using Environment = Prism.Runtime.AES.Host.Environment;

#endregion

namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
    public class TextSearchView : MovableCanvasHeaderOwner, IElementVisual, IThemedVisual, IElementHostVisual, IQFOwner, IDropable
    {
        // Protected
        protected InstanceObserver<TextSearchDocument> _docObserver = null;

        // Private
        private TextSearchDocument _doc;
        private SITextBox _tbox;
        private TextSearchMenu _widgetMenu;

        /// <summary>
        /// Text held when the text box gained focus; null means no edit is pending. The Enter
        /// commit clears it first so the focus loss it causes does not restore the old text.
        /// </summary>
        private string _preEditText;

        /// <summary>
        /// One-pixel inset used for the text box's left edge, its vertical padding and the right
        /// limit of the find-button hit area.
        /// </summary>
        private const int cPadding = 1;


        // Find button
        private const int _MouseDragEdgesPadding = 2;
        /// <summary>
        /// Space on each side of the find image, so the separator sits at Width - imageWidth - 6.
        /// </summary>
        private const int _FindImageHPadding = 3;

        private bool _mouseOverFindButton;
        /// <summary>
        /// Starts visible and is switched only by ShowFindButtonCommand through ShowFindButton and
        /// HideFindButton.
        /// </summary>
        private bool _isFindButtonVisible = true;
        private System.Drawing.Image _findImage;

        #region Ctors, Init & Dispose

        public TextSearchView(TextSearchDocument doc, Canvas canvas)
            : base(canvas, doc.DID)
        {
            // Batches the many property changes below into one layout pass, closed by
            // ResumeLayout.
            SuspendLayout();

            _findImage = ResourceExtractor.GetImage("Visualization.find.gif");

            _doc = doc;

            Title = doc.Title;
            // Provisional limit, replaced once the font height is known.
            MinSize = new Size(16, 16);
            AllowVerticalScale = false;
            DrawShadow = false;
            AllowFocus = true;

            Location = doc.Location;
            Size = doc.Size;

            _tbox = new SITextBox(canvas);
            _tbox.Location = new Point(cPadding, _MouseDragEdgesPadding);
            _tbox.VerticalPadding = cPadding;
            _tbox.AutoSize = false;
            _tbox.MultiLine = false;
            _tbox.AutoUpdateWidth = false;
            _tbox.AcceptReturn = true;
            _tbox.AllowFocus = true;
            _tbox.ReadOnly = false;
            _tbox.ReadOnlyWhenCanvasIs = false;
            // Only the document's flags are read here; HandleIsLockedChanged later uses the lock
            // and Environment.ReadOnly instead.
            _tbox.FocusType = (doc.ReadOnly || doc.IsLocked) ? FocusTypes.ReadOnly : FocusTypes.Editable;

            // theming
            _tbox.BackColor = _tbox.MouseOverBackColor = _tbox.FocusedBackColor = Color.Transparent;
            _tbox.MouseOverPen = _tbox.BorderPen = null;

            // Subscribed before the width and font are set, so any height change they cause
            // reaches Textbox_SizeChanged.
            _tbox.SizeChanged += Textbox_SizeChanged;

            // event handlers
            _tbox.FocusLost += Textbox_FocusLost;
            _tbox.KeyDown += _tbox_KeyDown;
            _tbox.FocusGained += Textbox_FocusGained;

            // Depends on the Size assigned above and on the find-button flag, so it must come
            // after both.
            _tbox.Width = TextboxWidth;
            _tbox.Font = _doc.Theme[ThemeFontDefs.DefaultFont].Font;             // required for height
            _tbox.ForeColor = _doc.Theme[ThemeFontDefs.DefaultFont].Color;       // required for height
            _tbox.Text = _doc.SearchTerm;                                        // initial

            Add(_tbox);

            // Height is the font height plus both drag strips plus both insets; a 13-pixel font
            // gives 13 + 4 + 2 = 19. Equal min and max heights keep vertical size fixed.
            int hdim = _tbox.Font.Height + _MouseDragEdgesPadding * 2 + cPadding * 2;
            MinSize = new Size(20, hdim);
            MaxSize = new Size(1024, hdim);
            Height = hdim;

            // header buttons
            HeaderButtonsKeys.Add("HeaderButton_Tooltip");
            HeaderButtonsKeys.Add("HeaderButton_RefreshWidget");
            HeaderButtonsKeys.Add("HeaderButton_ClearSelection");
            HeaderButtonsKeys.Add("HeaderButton_ScopeInput");
            HeaderButtonsKeys.Add("HeaderButton_Menu");

            // subscribe for doc locking
            _docObserver = new InstanceObserver<TextSearchDocument>(_doc);
            // The property name comes from an expression, so the registration follows a rename of
            // IsLocked.
            _docObserver.RegisterHandler(ReflectionUtils.NameofProperty<TextSearchDocument>(p => p.IsLocked), HandleIsLockedChanged);

            Content = this;
            HeaderOrientation = HeaderOrientation.Horizontal;

            ResumeLayout();

            // The same menu instance serves the right-click popup and the header menu button; each
            // use calls UpdateItems first.
            _widgetMenu = new TextSearchMenu(_doc);
        }

      

        /// <summary>
        /// Accepts a Set or an array read as object[] whose first element is a Set; any other
        /// payload gives null, which AllowDrop rejects.
        /// </summary>
        protected Set GetSetFromDragData(DragData dd)
        {
            Set set = null;
            if (dd.Data is Set)
            {
                set = (dd.Data as Set);
            }
            if (dd.Data is Array)
            {
                set = (dd.Data as Object[])[0] as Set;
            }

            return set;
        }

        #endregion // Ctors, Init & Dispose

        #region Internal

        // areal properties

        private bool IsOverFindButton(int x, int y)
        {
            if (!_isFindButtonVisible)
            {
                // the widget isn't visible, events shoud go threw to the canvas
                return false;
            }

            // Hit area lies strictly between the separator and the right inset. At width 100 with
            // a 16-pixel image, the separator is 78 and x from 79 to 98 counts.
            bool retVal = (x < this.Width - cPadding) &&
                        (x > FindSeparatorXCoord);

            return retVal;
        }

        private int FindSeparatorXCoord { get { return Width - _findImage.Width - _FindImageHPadding * 2; } }
        private int TextboxWidth
        {
            get
            {
                // Without the find button the box spans the width less two pixels; with it, the
                // box ends two pixels before the separator (76 in the example above).
                int width = this.Width - _MouseDragEdgesPadding;

                if (_isFindButtonVisible)
                {
                    width = FindSeparatorXCoord - _MouseDragEdgesPadding;
                }

                return width;
            }
        }

        // visual

        private void ShowFindButton()
        {
            _isFindButtonVisible = true;
            // Width is recomputed because TextboxWidth reads the flag; Invalidate redraws the
            // separator and button area.
            _tbox.Width = TextboxWidth;
            Invalidate();
        }

        private void HideFindButton()
        {
            // Same order as ShowFindButton: flag first, so TextboxWidth sees the new state.
            _isFindButtonVisible = false;
            _tbox.Width = TextboxWidth;
            Invalidate();
        }

        private void InitiateEdit(string text)
        {
            // Focusing first puts the text box into editing, so the shared canvas inner text box
            // is active when the text is copied.
            _tbox.Focused = true;

            _tbox.Text = text;
            if (_tbox.Editing)
            {
                // The caret is placed at the end so typing continues after the inserted character
                // or pasted text.
                Canvas.InnerTextBox.Text = _tbox.Text;
                Canvas.InnerTextBox.Select(_tbox.Text.Length, 0);
            }
        }

        #endregion // Internal

        #region Overriden

        // see findbutton
        public override bool AllowDrag(int x, int y)
        {
            // Viewers of a read-only environment cannot drag at all.
            if (Environment.ReadOnly)
            {
                return false;
            }

            // In an editable document the whole area left of the separator drags; clicks there
            // reach the text box only through GetItemAt.
            if (!Document.ReadOnly && x < FindSeparatorXCoord)
            {
                return true;
            }

            // Otherwise only the two-pixel top and bottom strips drag; at height 19 that is y ≤ 2
            // or y ≥ 17.
            if ((y <= _MouseDragEdgesPadding) || (y >= this.Height - _MouseDragEdgesPadding))
            {
                return true;
            }

            return false;
        }

        protected override GraphicElementBase GetItemAt(Point p)
        {
            // Points more than two pixels above the top, or inside the area inset by two pixels on
            // every side, go to the base lookup; points on the two-pixel ring return no element.
            if (p.Y < -_MouseDragEdgesPadding ||
                (p.X > _MouseDragEdgesPadding && p.Y > _MouseDragEdgesPadding && p.X < Width - _MouseDragEdgesPadding && p.Y < Height - _MouseDragEdgesPadding))
            {
                return base.GetItemAt(p);
            }

            return null;
        }

        protected override void OnMouseDownOnElement(MouseElementEventArgs e, MouseEventArgs originalEvent)
        {
            // Right presses are skipped here; the right-click menu is opened from OnMouseDownOnGE.
            if (e.Button == MouseButtons.Right)
            {
                return;
            }

            base.OnMouseDownOnElement(e, originalEvent);
        }

        protected override void OnMouseMoveOnGE(MouseEventArgs e)
        {
            // Hit-tested before the base call; hover state changes only if the base leaves
            // ProcessMouseEvent set.
            bool isOverFindButton = IsOverFindButton(e.X, e.Y);

            base.OnMouseMoveOnGE(e);

            if (ProcessMouseEvent == false)
            {
                return;
            }

            bool redraw = false;

            if (isOverFindButton)
            {
                // Repaint only when the hover state flips, not on every move.
                redraw = !_mouseOverFindButton;
                _mouseOverFindButton = true;
                Cursor = Cursors.Hand;
            }
            else
            {
                redraw = _mouseOverFindButton;
                _mouseOverFindButton = false;
                Cursor = Cursors.Default;
            }

            if (redraw)
            {
                Invalidate();
            }
        }

        protected override void OnMouseDownOnGE(MouseEventArgs e)
        {
            base.OnMouseDownOnGE(e);

            if (ProcessMouseEvent == false)
            {
                return;
            }

            // A single right click selects the widget if needed, refreshes the menu items and
            // shows the popup.
            if (e.Button == MouseButtons.Right && e.Clicks == 1)
            {
                if (!(Canvas.Selections.Contains(this)))
                {
                    Canvas.SelectElement(this, true);
                }

                _widgetMenu.UpdateItems();

                Canvas.ShowPopupMenu(_widgetMenu);

                return;
            }

            // A left click over the find button submits the text box text as it stands, without
            // the trimming the Enter path does.
            if (_mouseOverFindButton && e.Button == MouseButtons.Left)
            {
                (_doc.CreateContextCommand("TSDOC_UpdateSearchTerm") as UpdateSearchTerm).Execute(_tbox.Text);
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            // Clears the hover flag so a later press is not taken as a find-button click.
            if (_mouseOverFindButton)
            {
                _mouseOverFindButton = false;
                Invalidate();
            }
        }

        protected override void OnSizeChanged(SizeChangedEventArgs e)
        {
            base.OnSizeChanged(e);

            // The base calls this while Location and Size are set in the constructor, before _tbox
            // exists, and after Dispose has nulled it.
            if (_tbox != null)
            {
                if (e.NewSize.Width != e.PreviousSize.Width)
                {
                    _tbox.Width = TextboxWidth;
                }

                if (e.NewSize.Height != e.PreviousSize.Height)
                {
                    // The text box takes the full view height whenever the height changes.
                    _tbox.Height = Height;
                }
            }

            // Only user resizes are written back to the document; size changes during scaling are
            // not stored.
            if (!IsScaling)
            {
                _doc.SetSize(this.Size, base.Layout);
            }
        }

        #region CanvasHeaderOwner

        protected override void DrawObjectBorder(ExtendedGraphics eg)
        {
            // The first theme key is given with a fallback second key; the pen is forced to one
            // pixel wide whatever the theme width.
            ThemeBorderDef brdr = Theme[ThemeBorderDefs.WidgetThickBorder, ThemeBorderDefs.WidgetDashedBorder];

            if (brdr.Width != 1)
            {
                brdr.Pen.Width = 1;
            }

            brdr.DrawPath(eg.Graphics, oGraphicsPath);

            if (_isFindButtonVisible)
            {
                // draw separator line
                int separatorX = FindSeparatorXCoord;
                // The separator runs from one pixel below the top to one pixel above the bottom at
                // the separator x.
                eg.Graphics.DrawLine(brdr.Pen, separatorX, 1, separatorX, this.Height - 1);
            }
        }

        #endregion // CanvasHeaderOwner

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Enter on the widget itself moves focus into the text box, which starts an edit.
            if (e.KeyData == (Keys.Enter))
            {
                _tbox.Focused = true;
                e.Handled = true;
                return;
            }

            // Ctrl+V with text on the clipboard replaces the term with it and starts editing;
            // without text the key is dropped without reaching the base.
            if (e.KeyData == (Keys.V | Keys.Control))
            {
                if (Clipboard.ContainsText())
                {
                    InitiateEdit(Clipboard.GetText());
                    e.Handled = true;
                }
                return;
            }

            if (e.Handled == false)
            {
                base.OnKeyDown(e);
            }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {

            // A letter or digit typed with no modifier or only Shift starts an edit holding just
            // that character: typing "a" over "foo" leaves "a".
            if (Char.IsLetterOrDigit(e.KeyChar) && 
                (Form.ModifierKeys == Keys.None || Form.ModifierKeys == Keys.Shift))
            {
                InitiateEdit(e.KeyChar.ToString());
                e.Handled = true;
            }

            if (e.Handled == false)
            {
                base.OnKeyPress(e);
            }
        }        

        /// <summary>
        /// Releases all resources used by this TextSearchView instance.
        /// </summary>
        public override void Dispose()
        {
            // The Disposed guard makes repeated calls harmless; base.Dispose runs every time.
            if (Disposed == false)
            {
                _tbox.KeyDown -= _tbox_KeyDown;
                _tbox.SizeChanged -= Textbox_SizeChanged;
                _tbox.FocusLost -= Textbox_FocusLost;
                _tbox.FocusGained -= Textbox_FocusGained;

                _docObserver.UnregisterHandler(ReflectionUtils.NameofProperty<TextSearchDocument>(p => p.IsLocked));
                _docObserver = null;

                _findImage = null;
                _tbox = null;
                _doc = null;
            }

            base.Dispose();
        }

      

        #endregion // Overriden

        #region IHeaderOwner Members

        public override bool CanLoadHeaderButton(HeaderButtonBase button)
        {
            // Order matters: refresh and clear-selection need a data source, the tooltip always
            // loads, and in an editable document every other button loads. In a read-only document
            // scope input and menu are refused and the drag grip follows the viewer rights.
            PrismDocument prismDoc = Document.Root as PrismDocument;

            if (button is RefreshWidgetButton)
            {
                return string.IsNullOrEmpty((Document as IDatasourceConsumer).DataSourceDID) == false;
            }
            else if (button is HeaderTooltipButton)
            {
                return true;
            }
            else if (button is ClearSelectionButton)
            {
                return string.IsNullOrEmpty((Document as IDatasourceConsumer).DataSourceDID) == false;
            }
            else if (prismDoc.ReadOnly == false)
            {
                return true;
            }
            else if (button is ApplyScopeInputButton)
            {
                return false;
            }
            else if (button is HeaderMenuButton)
            {
                return false;
            }
            else if (button is DragGrip)
            {
                if (prismDoc.Settings.ViewerRights.AllowWidgetsResizeDrag)
                {
                    return true;
                }
            }

            return false;
        }

        #endregion // IHeaderOwner Members

        #region IDropable Members

        public bool AllowDrop(DragData dd, Point mousePos)
        {
            // A drop needs a Set. If the widget already has a data source, the set's source must
            // be that document. Its dimensionality must match any attached set and must accept
            // label criteria.
            Set set = GetSetFromDragData(dd);
            if (set == null)
            {
                return false;
            }

            if (!string.IsNullOrEmpty(_doc.DataSourceDID) && _doc.DataSourceDocument != InformationSourceManagerDocument.GetManager().GetDataSource(set.ParentDataSource.Tag))
            {
                return false;
            }

            if ((_doc.Set != null) && !_doc.Set.Dimensionality.Equals(set.Dimensionality))
            {
                return false;
            }

            if (!FilterTools.CanApplyLabelCriteria(set.Dimensionality))
            {
                return false;
            }

            return true;
        }

        public void DragOver(DragData dd, Point mousePos)
        {
        }

        public void DragEnter(DragData dd)
        {
        }

        public void DragLeave()
        {
        }

        /// <summary>
        /// Attaches the dragged set through the document's attach command; AllowDrop has already
        /// checked the set.
        /// </summary>
        public void DragDrop(DragData dd, Point mousePos)
        {
            (Document.CreateContextCommand("ISetConsumer.AttachSet") as AttachSetCommand).Execute(this.GetSetFromDragData(dd));
        }

        #endregion //IDropable Members

        #region IElementHostVisual Members

        #region IElementVisual Members

        public IPopupOwnerWindow ParentWindow
        {
            get { return Environment.GetEnvironmentWindow(); }
        }

        /// <summary>
        /// Gets the TextSearchView instance screen bounds.
        /// </summary>
        public Rectangle AbsBounds
        {
            get
            {
                // The canvas world location is converted to absolute canvas coordinates, then to
                // screen coordinates.
                Point pt = Canvas.PointToScreen(Canvas.ConvertCanvasToAbsolute(CanvasWorldLocation));

                return new Rectangle(pt, Size);
            }
        }

        /// <summary>
        /// Gets the Theme instance corresponding to the TextSearchView.
        /// </summary>
        public Theme Theme { get { return _doc.Theme; } }

        public IContext Document { get { return _doc; } }

        public Environment Environment { get { return _doc.GetEnvironment(); } }

        public void HandlePostCreation()
        {
        }

        public void HandleAfterAttachedToCanvas()
        {
        }

        public void HandleBeforeDettachedFromCanvas()
        {
        }

        #endregion // IElementVisual Members

        /// <summary>
        /// The view hosts itself; assignments are ignored.
        /// </summary>
        public IElementHostVisual Host
        {
            get { return this; }
            set
            {
            }
        }

        #endregion // IElementHostVisual Members

        #region ICommandHandler Members

        public override void HandleCommandAfterExecution(ICommand cmd, CommandEventArgs e)
        {
            // Freezed blocks re-entry while a command is handled here. Commands are also skipped
            // while the canvas freezes command execution.
            if (Freezed == true || (Canvas != null && Canvas.FreezeCommandExecution))
            {
                return;
            }
            base.HandleCommandAfterExecution(cmd, e);

            Freezed = true;

            // theming events
            if (cmd is RefreshThemeCommand ||
                cmd is UpdateThemeOriginCommand)
            {
                Invalidate();
            }
            else if (cmd is ChangeFontCommand)
            {
                // A font change recomputes the same fixed height as the constructor.
                _tbox.Font = _doc.ContextedFontDefinition.Font;

                int hdim = _tbox.Font.Height + _MouseDragEdgesPadding * 2 + cPadding * 2;
                MinSize = new Size(20, hdim);
                MaxSize = new Size(1024, hdim);
                Height = hdim;
            }
            else if (cmd is ChangeFontColorCommand)
            {
                _tbox.ForeColor = _doc.ContextedFontDefinition.Color;
                Invalidate();
            }
            else if (cmd is ChangeBackColorCommand)
            {
                // The text box stays transparent; the background comes from the theme in
                // DrawObjectBody, so a repaint is enough.
                _tbox.BackColor = _tbox.MouseOverBackColor = _tbox.FocusedBackColor = Color.Transparent;
                Invalidate();
            }

            else if (cmd is ShowFindButtonCommand)
            {
                // Follows the document flag, so the command may either show or hide the button.
                if (_doc.IsFindButtonVisible)
                {
                    ShowFindButton();
                }
                else
                {
                    HideFindButton();
                }
            }
            else if (cmd is RefreshElementCommand)
            {
                // Resyncs the displayed text from the document's stored term.
                _tbox.Text = _doc.SearchTerm;
            }
            else if (cmd is EndUpdateCommand)
            {
                // Updates the query-error indicator once a document update ends.
                QueryErrorElement.UpdateElementState(this, _doc);
            }

            Freezed = false;
        }

        #endregion // ICommandHandler Members

        #region MovableCanvasHeaderOwner Protected Members
        /// <summary>
        /// Draws the body of the TextSearchView. Implementation of ExtendedGraphics handler.
        /// </summary>
        /// <param name="eg">The ExtendedGraphics instance containing the drawing context.</param>
        protected override void DrawObjectBody(ExtendedGraphics eg)
        {
            Color backColor = Theme[ThemeBodyColorDefs.Content].C1;

            // A fully transparent theme colour skips the fill.
            if (backColor.A > 0)
            {
                eg.Graphics.FillPath(CBrushes.GetSolidBrush(backColor), oGraphicsPath);
            }

            // A placeholder appears only when the box is empty and not being edited. It reads
            // "Drop data" with no set, "Search in <slicer caption>" with a set but no term, and is
            // empty otherwise.
            if (string.IsNullOrEmpty(_tbox.Text) && !_tbox.Editing)
            {
                string searchString = String.Empty;

                if (_doc.Set == null)
                {
                    searchString = "Drop data";
                }
                else if (!_doc.HasSearchTerm)
                {
                    searchString = "Search in " + ((ISlicer)_doc.Set.Slicer.InputParameter.Value[0]).Caption;
                }

                RectangleF layout = _tbox.StringRectangle;
                layout.X += _tbox.Left;
                layout.Y += _tbox.Top;

                HSL col = HSL.RGB_to_HSL(_tbox.ForeColor);
                // The hint is lighter than the text: lightness 0.2 becomes 0.6.
                col.L += 0.4;

                eg.Graphics.DrawString(searchString, _tbox.Font, CBrushes.GetSolidBrush(HSL.HSL_to_RGB(col)), layout, DrawingConstants.DefaultStringFormat);
            }

            if (_isFindButtonVisible)
            {
                System.Drawing.Image iToDraw = _findImage;

                // draw find button background
                Rectangle rect = new Rectangle(FindSeparatorXCoord + 1, 1, this.Width - FindSeparatorXCoord - 2, this.Height - 2);
                Rectangle imageRect = new Rectangle(Point.Empty, iToDraw.Size);
                // The image is centred vertically with integer division; height 19 and a 16-pixel
                // image give y = 1.
                Rectangle destRect = new Rectangle(new Point(FindSeparatorXCoord + _FindImageHPadding, (this.Height - iToDraw.Height) / 2), imageRect.Size);

                eg.Graphics.FillRectangle(CBrushes.GetSolidBrush(backColor), rect);
                CommonDrawingFunctions.FillBottomWithSmallDarkBeavel(eg.Graphics, rect);

                eg.Graphics.DrawImage(iToDraw, destRect, imageRect, GraphicsUnit.Pixel);
            }
        }

        protected override void RecalcGraphicsPath()
        {
            // A zero-sized element keeps its previous path, which avoids building an empty shape.
            if (oSize.Width == 0 || oSize.Height == 0)
            {
                return;
            }

            if (oGraphicsPath != null)
            {
                oGraphicsPath.Dispose();
            }

            // A rounded rectangle with corner radius 4 over the local bounds; the bounds are
            // cached with it.
            oGraphicsPath = CommonDrawingFunctions.GetRoundRectangle(LocalRectangle, 4);
            oPathBounds = oGraphicsPath.GetBounds();
        }
       
        private void HandleIsLockedChanged(TextSearchDocument doc)
        {
            // Observer callbacks can arrive after Dispose has nulled the text box.
            if (_tbox == null)
            {
                return;
            }
            // Either the lock or a read-only environment makes the box read-only.
            if (doc.IsLocked || Environment.ReadOnly)
            {
                _tbox.FocusType = FocusTypes.ReadOnly;
            }
            else
            {
                _tbox.FocusType = FocusTypes.Editable;
            }
        }

        #endregion // MovableCanvasHeaderOwner Protected Members

        #region Menu and ToolTip support

        public void HeaderButton_Menu_Execute(ButtonExeArgs args)
        {
            // Items are refreshed before the menu is returned as the header button's popup.
            _widgetMenu.UpdateItems();
            args.Result = new PopupMenuArgs(_widgetMenu);
        }

        public void HeaderButton_Tooltip_Execute(ButtonExeArgs args)
        {
            // In a read-only environment with a tooltip set, that text is shown. Otherwise the
            // widget's input widgets are highlighted and the search-specific tooltip is returned.
            if (Environment.ReadOnly && (!string.IsNullOrEmpty(_doc.Tooltip)))
            {
                args.Result = new TooltipData(_doc.Tooltip);
            }
            else
            {
                (args as TooltipButtonArgs).ElementsToHighlight.AddRange((Document.Root as IIntelliApp).IntelliApp.GetInputWidgetsDIDS(Document as IWidget));
                args.Result = new TextSearchTooltipData(this);
            }
        }

        #endregion // Menu and ToolTip support

        #region Handlers

        void _tbox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == (Keys.Enter))
            {
                // The pre-edit text is cleared before focus is dropped, so Textbox_FocusLost finds
                // nothing to restore and keeps the typed text.
                e.Handled = true;

                string preedit = _preEditText;
                _preEditText = null;

                _tbox.Focused = false;

                string text = _tbox.Text.Trim();
                // The trimmed text is compared with the pre-edit text, and the command runs only
                // on a change. With pre-edit "abc", typing " abc " trims to "abc" and no command
                // is sent.
                if (preedit != text)
                {
                    _tbox.Focused = false;

                    _tbox.Text = text;

                    (_doc.CreateContextCommand("TSDOC_UpdateSearchTerm") as UpdateSearchTerm).Execute(text);
                }
            }
        }

        void Textbox_FocusGained(object sender, EventArgs e)
        {
            // Command handlers stay disabled while the box has focus and are re-enabled on focus
            // loss. The current text is kept for restoring.
            Environment.CommandManager.AllHandlersDisabled = true;
            _preEditText = _tbox.Text;
        }

        void Textbox_FocusLost(object sender, EventArgs e)
        {
            Environment.CommandManager.AllHandlersDisabled = false;

            // If focus leaves while a mouse button is down over the find button, the edited text
            // stays so the find click can submit it.
            if (_mouseOverFindButton && Form.MouseButtons != MouseButtons.None)
            {
                return;
            }

            if (_preEditText != null)
            {
                // Any other focus loss abandons the edit and puts back the pre-edit text.
                _tbox.Text = _preEditText;
                _preEditText = null;
            }
        }

        void Textbox_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Only height changes matter; width is driven by the view through TextboxWidth.
            if (e.NewSize.Height == e.PreviousSize.Height)
            {
                return;
            }

            // The view becomes two pixels taller than the text box and is locked to that height,
            // with widths limited to 40–800 here.
            int newHeight = e.NewSize.Height + _MouseDragEdgesPadding;
            MinSize = new Size(40, newHeight);
            MaxSize = new Size(800, newHeight);
            Height = newHeight;
        }
        #endregion // Handlers
    }
}
