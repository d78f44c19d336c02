/*
 * Shows a button widget on the canvas as a movable element that hosts a ButtonWrapper child. The
 * button's text and enabled state come from the document's action, and clicking the button
 * executes that action. The document's IsEnabled property is observed and overrides the action's
 * enabled state whenever it changes. After commands run, HandleCommandAfterExecution updates the
 * visual: theme and alignment commands repaint it, font commands resize it, and refresh or
 * set-action commands reload the action. The Freezed flag is raised during construction and during
 * command handling, so commands arriving in those windows are skipped.
 */
using System;
using Prism.Runtime.AES;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.Interfaces;
using LanveRel.InformationSharing.Documents;
using LanveRel.Visualization.CustomControls.QuickFind;
using LanveRel.Visualization.Canvas.Common;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Drawing;
using LanveRel.InformationSharing.Commands;
using System.ComponentModel;
using System.Drawing;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.AES.Commands;
using LanveRel.Visualization.Canvas.CanvasHeader;
using LanveRel.InformationSharing.Common.Tooltips;
using System.Drawing.Drawing2D;


namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
    public class TextButtonView :  MovableCanvasHeaderOwner, IElementVisual, Prism.Runtime.AES.IntelliTheme.IThemedVisual
    {
        
        #region Fields
        public const string _MenuKey = "TextButton_ContextMenu";
        private ButtonWrapper _button;
        private Prism.Runtime.AES.Host.Environment _env;
        TextButtonDocument _doc;
        TextButtonMenu _widgetMenu;

        /// <summary>
        /// Kept as a field for the lifetime of the view. It is built with the property name
        /// IsEnabled and UpdateButtonEnabled as its callback.
        /// </summary>
        PropertyObserver<TextButtonDocument> _enabledBinder;
        #endregion Fields

        /// <summary>
        /// The visual of a button widget, made by HierarchyFactory from the document's manifest:
        /// the button shows the action's caption, runs the action when clicked and follows the
        /// document's enabled state.
        /// </summary>
        public TextButtonView(TextButtonDocument doc, LanveRel.Visualization.Canvas.Canvas canvas)
            : base(canvas, doc.DID)
        {
            _doc = doc;
            _env = doc.GetEnvironment();
            Content = this;
            // Stays true until the end of the constructor, so HandleCommandAfterExecution returns
            // early for any command raised while the element is being built.
            Freezed = true;
            DrawShadow = false;
            MoveToFrontOnClick = false;
            Location = doc.Location;
            _widgetMenu = new TextButtonMenu(doc);

            _button = new ButtonWrapper(canvas, this);
            _button.Clicked += _button_Clicked;
            Add(_button);
            // Set after the button is added so that OnSizeChanged also sizes the button to match.
            Size = doc.Size;
            LoadAction(doc.Action);
            // Runs after LoadAction, so the document's IsEnabled wins over the action's Enabled
            // when the view is first built.
            UpdateButtonEnabled(doc);
            _enabledBinder = new PropertyObserver<TextButtonDocument>(doc, "IsEnabled", UpdateButtonEnabled);

            HeaderButtonsKeys.Add("HeaderButton_Menu");
            Freezed = false;
        }

        void LoadAction(IntelliAppServices.Actions.ActionBase action)
        {
            if (action == null)
                {
                _button.Text = String.Empty;
                _button.Enabled = false;
                }
            else
                {
                _button.Text = action.Caption;
                // This value holds only until UpdateButtonEnabled next runs, which applies the
                // document's IsEnabled instead.
                _button.Enabled = action.Enabled;
                }
            Invalidate();
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            if (Canvas != null && _doc.Action!=null && !String.IsNullOrEmpty(_doc.Action.Tooltip))
            {
                // A delayed tooltip is requested only if the current tooltip does not already come
                // from this element, so moving back in does not restart it.
                if (Canvas.CurrentTooltip == null || Canvas.CurrentTooltip.Source != this)
                {
                    Prism.Runtime.Common.Controls.TooltipData td;
                   
                    td = new Prism.Runtime.Common.Controls.TooltipData(_doc.Action.Tooltip);
                    td.Source = this;
                    td.SupportSwitch = false;
                    td.TooltipType = Prism.Runtime.Common.Controls.TooltipType.Standard;
                    td.VerticalAlignment = Prism.Runtime.Common.Controls.TooltipVerticalAlignment.Bottom;
                    td.HorizontalAlignment = Prism.Runtime.Common.Controls.TooltipHorizontallAlignment.Left;
                    td.OtherVertialAlignment = Prism.Runtime.Common.Controls.TooltipVerticalAlignment.Top;
                    td.OtherHorizontalAlignment = Prism.Runtime.Common.Controls.TooltipHorizontallAlignment.Left;
                    // Anchored 2 units right of and 4 units above the element's canvas position,
                    // then converted to screen coordinates.
                    td.Location = Canvas.PointToScreen(Canvas.ConvertCanvasToAbsolute(X + 2, Y-4));
                    Canvas.ShowTooltipDelayed(td, 497);
                }

            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            // Read before the base handler runs, so the check below uses the value from before the
            // leave was processed.
            bool overContainer = oMouseOverContainer;

            base.OnMouseLeave(e);
            if (!overContainer && Canvas != null && Canvas.CurrentTooltip != null && Canvas.CurrentTooltip.Source == this)
            {
                Canvas.HideTooltip();
            }
        }

        void UpdateFont(Font font)
        {
            _button.UpdateHeight( font);
            // The button computes its height from the font, and the element then takes the
            // button's size.
            Size = _button.Size;

        }

        protected override void OnSizeChanged(SizeChangedEventArgs e)
        {
            base.OnSizeChanged(e);
            // Skipped while scaling, so the button keeps its size until the scaling finishes.
            if (_button != null && !IsScaling)
            {
                _button.Size= Size;
            }
        }

        public TextButtonDocument ParentDocument
        {
            get { return _doc; }
        }

        protected override void DrawObjectBorder(ExtendedGraphics eg)
        {
            var themeBorder =Theme[ThemeBorderDefs.TextButton_Border,ThemeBorderDefs.TextButton_BorderOnSelect];
            // If the theme gives another width, its pen is set to 1, so the border is always drawn
            // one unit wide.
            if (themeBorder.Width != 1.0f)
            {
                themeBorder.Pen.Width = 1.0f;
            }
            themeBorder.DrawPath(eg.Graphics, oGraphicsPath);
        }

        protected override GraphicElementBase GetItemAt(Point p)
        {
            // Only points more than 2 units inside every edge reach child items. For example, with
            // Width 100, X values from 3 to 97 pass and the rim returns null.
            if (p.X > 2 && p.Y > 2 && p.X < this.Width-2 && p.Y < this.Height-2 )
            {
                return base.GetItemAt(p);
            }
            else
            {
                return null;
            }
        }

        protected override void DrawObjectBody(ExtendedGraphics eg)
        {
           
        }

        protected override void RecalcGraphicsPath()
        {
                     // A zero width or height keeps the previous path and bounds.
                     if (oSize.Width == 0 || oSize.Height == 0 )
            {
                return;
            }
            
            if (oGraphicsPath!=null)
            {
                oGraphicsPath.Dispose();
            }

            // The old path is disposed above before this rounded rectangle with radius 4 replaces
            // it, and its bounds are cached for hit tests.
            oGraphicsPath = CommonDrawingFunctions.GetRoundRectangle(LocalRectangle, 4);
            oPathBounds = oGraphicsPath.GetBounds();
        }

        protected override void OnMouseUpOnContainer(System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseUpOnContainer(e);
            // Only a single right click on an editable document opens the menu. The menu is
            // rebuilt first, and the triggered mouse leave hides this element's tooltip before the
            // popup appears.
            if (e.Button == System.Windows.Forms.MouseButtons.Right
            && e.Clicks == 1
            && Document.ReadOnly==false
            )
            {
                _widgetMenu.UpdateDataItem();
                TriggerMouseLeave(EventArgs.Empty);
                Invalidate();
                Canvas.ShowPopupMenu(_widgetMenu);
            }
        }

        public override bool AllowDrag(int x, int y)
        {
            // A disabled button lets the element be dragged from anywhere; otherwise the base
            // decides.
            if (!this._button.Enabled)
                return true;
            else
                return base.AllowDrag(x, y);
        }

        public void RecalcMainTooltip()
        {
        }

        public Prism.Runtime.AES.Documents.IContext Document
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
        }


        public void HandleBeforeDettachedFromCanvas()
        {
        }

        public override void HandleCommandAfterExecution(ICommand cmd, CommandEventArgs e)
        {
            // Freezed is set for the rest of the handling, so commands raised while reacting here
            // return at this line.
            if (Freezed || (Canvas != null && Canvas.FreezeCommandExecution)) return;

            base.HandleCommandAfterExecution(cmd, e);
            Freezed = true;

            if (cmd is RefreshThemeCommand || cmd is UpdateThemeOriginCommand || cmd is TextAlignCommand)
            {
                Invalidate();
            }
            else if (cmd is ChangeFontCommand)
            {
                ChangeFontCommand fc = cmd as ChangeFontCommand;
                Font ft = fc.NewFont;
                if (ft == null)
                { 
                    // With no new font on the command, the font is derived from the previous font
                    // through the command itself.
                    ft = fc.ModifyAndSetAsNew(fc.PreviousFont);
                }

                UpdateFont(ft);
            }
            else if(cmd is RefreshElementCommand)
            {
                var rc=cmd as RefreshElementCommand;
                var th = rc.Document as TextButtonDocument;
                LoadAction(th.Action);
            }
            else if (cmd is SetActionCommand)
            {
                LoadAction((cmd as SetActionCommand).Action);
            }
            Freezed = false;
        }
        public IElementHostVisual Host
        {
            get
            {
                return this;
            }
            set
            {
                ;
            }
        }

        public Prism.Runtime.AES.IntelliTheme.Theme Theme
        {
            get { return _doc.Theme; }
        }

        #region  Header buttons
        public void HeaderButton_Menu_Execute(ButtonExeArgs args)
        {
            _widgetMenu.UpdateDataItem();

            args.Result = new PopupMenuArgs(_widgetMenu);
        }

        
        public override bool CanLoadHeaderButton(HeaderButtonBase button)
        {
            // The root document decides. When it is editable, every header button loads. When it
            // is read-only, the menu button never loads, the drag grip follows the viewer right
            // AllowWidgetsResizeDrag, and other buttons reach the final false.
            var d = Document.Root as PrismDocument ;
            if (d.ReadOnly ==false )
            {
                return true;
            }
            else
            {
                if(button is HeaderMenuButton)
                {
                    return false;
                }

                if(button is HeaderTooltipButton)
                {
                    return d.ReadOnly ==false ;
                }

                if(button is DragGrip)
                {
                    var f=d.Settings;
                    return f.ViewerRights.AllowWidgetsResizeDrag ;
                }

            }
            
            return false;

        }

        public override string Title
        {
            get
            {
                return base.Title;
            }
            set
            {
                // Assigns the same value to the base title and to the button text.
                _button.Text =base.Title= value;
            }
        }


        public void HeaderButton_Tooltip_Execute(ButtonExeArgs args)
        {

            // Built from the current action, which may be null.
            args.Result = new ActionTooltipData(_doc.Action);
        }
        #endregion 

        private void _button_Clicked(object sender, EventArgs e)
        {
            TextButtonDocument d = ParentDocument;
            if (d.Action != null)
            {
                d.Action.Execute();
            }
        }

        private void UpdateButtonEnabled(TextButtonDocument d)
        {
            if (_button == null) return;
            _button.Enabled = d.IsEnabled;
        }
    }
}
