/*
 * Builds a fixed-size welcome panel drawn on a Prodige canvas and hosted in a top-level form. The
 * panel has a tab strip (recent documents, resources, samples), a bottom bar with a
 * show-at-startup checkbox, and New and Open buttons. WrapWithForm is the entry point: it builds
 * the canvas and picture, sizes and names the form, picks a greeting, loads recent documents,
 * chooses the first tab and centers the form over the window. Escape, New and closing the form all
 * reach MakeSureEnvironmentIsLoaded. Open hides the form while its command runs, then shows the
 * form again or closes it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Prodige.Drawing;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Prism.Runtime.Common;
using Prodige.Drawing.Styles;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Host;
using Prism.Applications.Desktop.Common.AppWindow;
using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.Common.Controls;
using Prism.Runtime.Common.Controls.Forms;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.Base;
using Rectangle = Prodige.Drawing.Rectangle;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace Prism.Applications.Desktop.Common.Controls.WelcomeView
{
    public class WelcomePicture : Picture
    {
        /// <summary>
        /// Given to the hosting form as its Name in WrapWithForm.
        /// </summary>
        internal const string WelcomeFormName = @"Prism_Welcome_Form";

        /// <summary>
        /// Tab-strip shapes: _tabback is the strip's backdrop, _sep1 and _sep2 are the one-unit
        /// separators between the three tab rectangles.
        /// </summary>
        private Rectangle _tabback;
        private Rectangle _documents;
        private Rectangle _sep1;
        private Rectangle _help;
        private Rectangle _sep2;
        private Rectangle _samples;
        private Rectangle _body;

        /// <summary>
        /// The tab rectangle currently styled "tab_active". It is null until the first ActivateTab,
        /// and the mouse handlers ignore events from it.
        /// </summary>
        private Rectangle _activeTab;

        private Tab_Help _tabHelp;
        private Environment _env;
        private Tab_Documents _tabDocuments;

        private Canvas _canvas;
        private AppWindowBase _host;
        private Rectangle _bottom;
        private ShowWelcomeCheckbox _showAtStartup;
        private Tab_Samples _tabSamples;
        private New _new;
        private Open _open;

        /// <summary>
        /// Assigned only near the end of WrapWithForm and cleared in Dispose. ShowWindow and
        /// HideWindow use it without a null check.
        /// </summary>
        private TopLevelFormPrism _hostintForm;

        /// <summary>
        /// DO NOT USE!
        /// </summary>
        public WelcomePicture()
        {
            InitializeComponent();

            _samples.Visible = false;
            _tabSamples.Visible = false;

            // InitializeComponent has already run, so a designer still gets the full element tree.
            // Any runtime use of this constructor throws.
            if (!DesignMode)
            {
                throw new InvalidOperationException(@"Cannot create WelcomePicture using parameter-less constructor in non-designmode session!");
            }
        }

        /// <summary>
        /// Used by WrapWithForm; the window provides the environment whose document state the close
        /// paths inspect.
        /// </summary>
        protected WelcomePicture(AppWindowBase window, Canvas canvas)
        {
            InitializeComponent();

            _env = window.GetEnvironment();
            _host = window;
            _canvas = canvas;
            // The handler is removed again in Dispose. The style casts below need the named styles
            // that InitializeComponent registered.
            canvas.KeyDown += Canvas_KeyDown;
            ((GradientFill)((LinearGradientFill)Styles[@"tab_default"].Fill)).StartColor = Color.FromArgb(210, PrismFormFrame.Color_HeaderTop);
            ((GradientFill)((LinearGradientFill)Styles["seperator"].Fill)).StartColor = PrismFormFrame.Color_HeaderTop;
            ((GradientFill)((LinearGradientFill)Styles["seperator"].Fill)).StartColor = PrismFormFrame.Color_HeaderBottom;
            ((GradientFill)((LinearGradientFill)Styles["bottom"].Fill)).StartColor = PrismFormFrame.Color_HeaderTop; 
        }

        /// <summary>
        /// Lays out the picture in its own units. The body is 422 by about 289.6, and the tab strip
        /// is 30 high at y 1. Tabs start at x 1, 139 and 277 with separators at 137 and 275. All
        /// three content panels share (6, 35), so only visibility tells them apart. Elements refer
        /// to styles by name, so renaming a style also means changing those strings.
        /// </summary>
        private void InitializeComponent()
        {
            Stroke stroke1 = new Stroke(Color.FromArgb(129, 0, 0, 0));
            LinearGradientFill linearGradientFill1 = new LinearGradientFill(GradientType.Horizontal);
            Stroke stroke2 = new Stroke(Color.FromArgb(37, 121, 147, 166));
            LinearGradientFill linearGradientFill4 = new LinearGradientFill();
            TextAppearance textAppearance1 = new TextAppearance(Color.DimGray);
            TextAppearance textAppearance2 = new TextAppearance(Color.DimGray);
            TextAppearance textAppearance3 = new TextAppearance(Color.DimGray);
            RenderAppearance renderAppearance1 = new RenderAppearance();
            LinearGradientFill linearGradientFill2 = new LinearGradientFill(GradientType.Horizontal);
            LinearGradientFill linearGradientFill3 = new LinearGradientFill(GradientType.Horizontal);
            LinearGradientFill linearGradientFill6 = new LinearGradientFill(GradientType.Horizontal);
            LinearGradientFill linearGradientFill9 = new LinearGradientFill();

            _body = new Rectangle();
            _tabback = new Rectangle();
            _documents = new Rectangle();
            _sep1 = new Rectangle();
            _help = new Rectangle();
            _sep2 = new Rectangle();
            _samples = new Rectangle();
            _bottom = new Rectangle();
            _tabHelp = new Tab_Help();
            _tabDocuments = new Tab_Documents();
            _showAtStartup = new ShowWelcomeCheckbox();
            _tabSamples = new Tab_Samples();
            _new = new New();
            _open = new Open();
            ((System.ComponentModel.ISupportInitialize)(this._tabHelp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._tabDocuments)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._showAtStartup)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._tabSamples)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._new)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._open)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // body
            // 
            this._body.DrawAction = ((ShapeDrawAction)((ShapeDrawAction.FillPath)
                        | ShapeDrawAction.DrawPath));
            this._body.Fill = new Prodige.Drawing.Styles.SolidFill(System.Drawing.Color.White);
            this._body.Location = new Prodige.Drawing.Vector(0F, 0F);
            this._body.RenderAppearance = new Prodige.Drawing.Styles.RenderAppearance(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
            this._body.Size = new Prodige.Drawing.FSize(422F, 289.5839F);
            stroke1.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;
            stroke1.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
            stroke1.Width = 4F;
            this._body.Stroke = stroke1;
            // 
            // tabback
            // 
            this._tabback.DrawAction = ((ShapeDrawAction)((ShapeDrawAction.FillPath)
                        | ShapeDrawAction.DrawPath));
            linearGradientFill1.Angle = 90F;
            linearGradientFill1.BlendFocus = 0F;
            linearGradientFill1.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(187)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            linearGradientFill1.EndOpacity = 0.7333333F;
            linearGradientFill1.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(129)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            linearGradientFill1.StartOpacity = 0.5058824F;
            this._tabback.Fill = linearGradientFill1;
            this._tabback.Location = new Prodige.Drawing.Vector(1F, 1F);
            this._tabback.Size = new Prodige.Drawing.FSize(420F, 30F);
            // 
            // documents
            // 
            this._documents.DrawAction = ((ShapeDrawAction)((ShapeDrawAction.FillPath)
                        | ShapeDrawAction.DrawPath));
            this._documents.Location = new Prodige.Drawing.Vector(1F, 1F);
            this._documents.Size = new Prodige.Drawing.FSize(136F, 30F);
            this._documents.Style = "tab_default";
            this._documents.Text = "Recent";
            textAppearance1.FaceName = "Trebuchet MS";
            textAppearance1.FontStyle = System.Drawing.FontStyle.Bold;
            textAppearance1.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            this._documents.TextAppearance = textAppearance1;
            this._documents.MouseLeave += new Prodige.Drawing.InputEventHandler(this.TabItem_MouseLeave);
            this._documents.MouseEnter += new Prodige.Drawing.InputEventHandler(this.TabItem_MouseEnter);
            this._documents.MouseDown += new Prodige.Drawing.ElementMouseEventHandler(this.TabItem_MouseDown);
            // 
            // sep1
            // 
            this._sep1.DrawAction = ((ShapeDrawAction)((ShapeDrawAction.FillPath)
                        | ShapeDrawAction.DrawPath));
            this._sep1.Location = new Prodige.Drawing.Vector(137F, 1F);
            this._sep1.Size = new Prodige.Drawing.FSize(1F, 30F);
            this._sep1.Style = "seperator";
            // 
            // help
            // 
            this._help.DrawAction = ((ShapeDrawAction)((ShapeDrawAction.FillPath)
                        | ShapeDrawAction.DrawPath));
            this._help.Location = new Prodige.Drawing.Vector(139F, 1F);
            this._help.Size = new Prodige.Drawing.FSize(136F, 30F);
            this._help.Style = "tab_default";
            this._help.Text = "Resources";
            textAppearance2.FaceName = "Trebuchet MS";
            textAppearance2.FontStyle = System.Drawing.FontStyle.Bold;
            textAppearance2.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            this._help.TextAppearance = textAppearance2;
            this._help.MouseLeave += new Prodige.Drawing.InputEventHandler(this.TabItem_MouseLeave);
            this._help.MouseEnter += new Prodige.Drawing.InputEventHandler(this.TabItem_MouseEnter);
            this._help.MouseDown += new Prodige.Drawing.ElementMouseEventHandler(this.TabItem_MouseDown);
            // 
            // sep2
            // 
            this._sep2.DrawAction = ((ShapeDrawAction)((ShapeDrawAction.FillPath)
                        | ShapeDrawAction.DrawPath));
            this._sep2.Location = new Prodige.Drawing.Vector(275F, 1F);
            this._sep2.Size = new Prodige.Drawing.FSize(1F, 30F);
            this._sep2.Style = "seperator";
            // 
            // samples
            // 
            this._samples.DrawAction = ((ShapeDrawAction)((ShapeDrawAction.FillPath)
                        | ShapeDrawAction.DrawPath));
            this._samples.Location = new Prodige.Drawing.Vector(277F, 1F);
            this._samples.Size = new Prodige.Drawing.FSize(143.2425F, 30F);
            this._samples.Style = "tab_default";
            this._samples.Text = "Samples";
            textAppearance3.FaceName = "Trebuchet MS";
            textAppearance3.FontStyle = System.Drawing.FontStyle.Bold;
            textAppearance3.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            this._samples.TextAppearance = textAppearance3;
            this._samples.MouseLeave += new Prodige.Drawing.InputEventHandler(this.TabItem_MouseLeave);
            this._samples.MouseEnter += new Prodige.Drawing.InputEventHandler(this.TabItem_MouseEnter);
            this._samples.MouseDown += new Prodige.Drawing.ElementMouseEventHandler(this.TabItem_MouseDown);
            // 
            // bottom
            // 
            this._bottom.DrawAction = ((ShapeDrawAction)((ShapeDrawAction.FillPath)
                        | ShapeDrawAction.DrawPath));
            this._bottom.Location = new Prodige.Drawing.Vector(1F, 216F);
            this._bottom.Size = new Prodige.Drawing.FSize(420F, 72F);
            this._bottom.Style = "bottom";
            // 
            // tabHelp
            // 
            this._tabHelp.Location = new Prodige.Drawing.Vector(6F, 35F);
            this._tabHelp.Stroke = new Prodige.Drawing.Styles.Stroke(new Prodige.Drawing.Styles.SolidFill(((float)(0F))));
            // 
            // tabDocuments
            // 
            this._tabDocuments.Location = new Prodige.Drawing.Vector(6F, 35F);
            // 
            // showAtStartup
            // 
            this._showAtStartup.Checked = true;
            this._showAtStartup.Location = new Prodige.Drawing.Vector(8F, 262F);
            this._showAtStartup.Stroke = new Prodige.Drawing.Styles.Stroke(new Prodige.Drawing.Styles.SolidFill(((float)(0F))));
            this._showAtStartup.Text = "Show at Startup";
            // 
            // tabSamples
            // 
            this._tabSamples.Location = new Prodige.Drawing.Vector(6F, 35F);
            // 
            // new_
            // 
            this._new.Location = new Prodige.Drawing.Vector(207F, 267F);
            this._new.Click += (_new_Click);
            // 
            // open
            // 
            this._open.Location = new Prodige.Drawing.Vector(308F, 267F);
            this._open.Click += (_open_Click);
            // 
            // elementCollection
            // 
            this.Elements.AddRange(new Prodige.Drawing.Element[] {
            this._body,
            this._tabback,
            this._help,
            this._samples,
            this._documents,
            this._sep1,
            this._sep2,
            this._bottom,
            this._tabHelp,
            this._tabDocuments,
            this._showAtStartup,
            this._tabSamples,
            this._new,
            this._open});
            renderAppearance1.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.GammaCorrected;
            renderAppearance1.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.None;
            renderAppearance1.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            this.RenderAppearance = renderAppearance1;
            linearGradientFill2.Angle = 90F;
            linearGradientFill2.BlendFocus = 1F;
            linearGradientFill2.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(196)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            linearGradientFill2.EndOpacity = 0.7686275F;
            linearGradientFill2.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(169)))), ((int)(((byte)(169)))), ((int)(((byte)(169)))));
            linearGradientFill2.StartOpacity = 0.254902F;
            linearGradientFill3.Angle = 90F;
            linearGradientFill3.BlendFocus = 1F;
            linearGradientFill3.EndColor = System.Drawing.Color.White;
            linearGradientFill3.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(174)))), ((int)(((byte)(26)))));
            linearGradientFill4.Angle = 90F;
            linearGradientFill4.EndColor = System.Drawing.Color.White;
            linearGradientFill4.StartColor = System.Drawing.Color.White;
            linearGradientFill6.Angle = 90F;
            linearGradientFill6.BlendFocus = 0.01F;
            linearGradientFill6.EndColor = System.Drawing.Color.DimGray;
            linearGradientFill6.StartColor = System.Drawing.Color.DarkGray;
            stroke2.TransformWidth = false;
            stroke2.Width = 0F;
            linearGradientFill9.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(132)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            linearGradientFill9.EndOpacity = 0.5176471F;
            linearGradientFill9.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(157)))), ((int)(((byte)(176)))), ((int)(((byte)(191)))));
            linearGradientFill9.StartOpacity = 0.1882353F;
            this.Styles.Add(new Prodige.Drawing.Styles.Style("tab_default", null, linearGradientFill2, null, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("tab_mouseover", null, linearGradientFill3, null, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("tab_active", null, linearGradientFill4, null, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("seperator", null, linearGradientFill6, null, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("Borders", stroke2, linearGradientFill9, null, new Prodige.Drawing.Styles.RenderAppearance(System.Drawing.Drawing2D.SmoothingMode.AntiAlias)));
            // style bottom
            LinearGradientFill linearGradientFill7 = new LinearGradientFill(GradientType.Horizontal);
            linearGradientFill7.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            linearGradientFill7.EndOpacity = 0F;
            linearGradientFill7.Angle = 90F;
            linearGradientFill7.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(169)))), ((int)(((byte)(169)))), ((int)(((byte)(169)))));
            linearGradientFill7.StartOpacity = 0.3607843F;
            linearGradientFill7.BlendFocus = 0f;
            this.Styles.Add(new Prodige.Drawing.Styles.Style("bottom", null, linearGradientFill7, null, null));
            // 
            // WelcomePicture
            //
            ((System.ComponentModel.ISupportInitialize)(this._tabHelp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._tabDocuments)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._showAtStartup)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._tabSamples)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._new)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._open)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }

        /// <summary>
        /// Restores the previous tab to "tab_default", styles rect as active and shows only its
        /// panel. rect must not be null. A rectangle that is not one of the three tabs gets
        /// restyled, but panel visibility is left as it was.
        /// </summary>
        private void ActivateTab(Rectangle rect)
        {
            if (_activeTab != null)
            {
                _activeTab.Style = @"tab_default";
            }

            _activeTab = rect;
            _activeTab.Style = @"tab_active";


            if (rect == _documents)
            {
                _tabDocuments.Visible = true;
                _tabHelp.Visible = false;
                _tabSamples.Visible = false;
            }
            else if (rect == _help)
            {
                _tabHelp.Visible = true;
                _tabSamples.Visible = false;
                _tabDocuments.Visible = false;
            }
            else if (rect == _samples)
            {
                _tabSamples.Visible = true;
                _tabDocuments.Visible = false;
                _tabHelp.Visible = false;
            }
        }

        /// <summary>
        /// Public names for the three tabs, mapped to their rectangles by ActivateTab(Tab).
        /// </summary>
        public enum Tab
        {
            Documents,
            Help,
            Samples
        }

        /// <summary>
        /// An undefined enum value matches no case and changes nothing.
        /// </summary>
        public void ActivateTab(Tab tab)
        {
            switch (tab)
            {
                case WelcomePicture.Tab.Documents:
                    this.ActivateTab(_documents);
                    break;
                case WelcomePicture.Tab.Help:
                    this.ActivateTab(_help);
                    break;
                case WelcomePicture.Tab.Samples:
                    this.ActivateTab(_samples);
                    break;
            }
        }

        /// <summary>
        /// Lets WrapWithForm load recent documents before the initial tab is chosen.
        /// </summary>
        internal Tab_Documents TabDocuments
        {
            get
            {
                return _tabDocuments;
            }
        }

        public Environment Environment
        {
            get
            {
                return _env;
            }
        }

        public TopLevelFormPrism HostingForm
        {
            get
            {
                return _hostintForm;
            }
        }

        /// <summary>
        /// Creates a new document only when four things hold: the environment exists and is neither
        /// closed nor closing, the template is not loading documents, no waiting handler is
        /// installed, and there is no active document. Otherwise it does nothing, so repeated calls
        /// from several close paths add at most one document per empty state.
        /// </summary>
        internal void MakeSureEnvironmentIsLoaded()
        {
            if (this._env != null && !this._env.Closed && !this._env.Closing)
            {
                if (!((LanveRel.InformationSharing.Documents.PrismDocumentTemplate)_env.RDT.GetDocumentTemplate(typeof(PrismDocumentTemplate))).IsLoadingDocuments)
                {
                    if (!_env.WaitingHandler.Installed)
                    {
                        if (_env.IntelliContext.ActiveEnvDocument == null)
                        {
                            _env.RDT.GetDocumentTemplate(typeof(PrismDocumentTemplate)).CreateCommand("NewPrismDocument").Execute();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The document is created before the form is disposed, while _env is still set. Dispose
        /// clears _env.
        /// </summary>
        internal void CloseAndMakeSureEnvironmentIsLoaded()
        {
            MakeSureEnvironmentIsLoaded();

            CloseWindow();
        }

        /// <summary>
        /// Hides any open tooltip and pumps messages before teardown. Then it unregisters the form
        /// from the environment window by its hash code, detaches ownership and disposes the form.
        /// That fires the Disposed handler, which disposes this picture and its canvas.
        /// </summary>
        internal void CloseWindow()
        {
            _env.TooltipManager.Hide();
            Application.DoEvents();
            if (_hostintForm != null)
            {
                _env.GetEnvironmentWindow().UnregisterSubWindow(_hostintForm.GetHashCode());
                ((Form)_env.GetEnvironmentWindow()).RemoveOwnedForm(_hostintForm);
                _hostintForm.Dispose();
            }
        }

        /// <summary>
        /// Shows the form owned by the environment window.
        /// </summary>
        internal void ShowWindow()
        {
            this._hostintForm.Show(_env.GetEnvironmentWindow());
        }

        internal void HideWindow()
        {
            this._hostintForm.Hide();
        }

        /// <summary>
        /// Fills in placement and switching options on the given instance and returns that same
        /// instance. The switch handler allows switching only between tooltips whose Source is the
        /// same object reference.
        /// </summary>
        internal static TooltipData PrepareTooltip(TooltipData ttipdata, Point screenCoords, object source)
        {
            ttipdata.Source = source;
            ttipdata.BorderWidth = 1;
            ttipdata.SupportSwitch = true;
            ttipdata.AllowMouseOver = true;
            ttipdata.Location = screenCoords;
            ttipdata.CanSwitchFromCustomHandler = delegate(TooltipData first, TooltipData second) { return (object)first.Source == (object)second.Source; };
            return ttipdata;
        }

        /// <summary>
        /// Wraps the text as body text and then applies PrepareTooltip.
        /// </summary>
        internal static TooltipData GenerateTooltip(string text, Point screenCoords, object source)
        {
            StringBuilder builder = new StringBuilder();

            TooltipData.AppendBodyText(builder, text);

            return PrepareTooltip(new TooltipData(builder.ToString()), screenCoords, source);
        }

        internal static TopLevelFormPrism WrapWithForm(AppWindowBase window)
        {
            Canvas canvas = new Canvas();
            WelcomePicture picture = new WelcomePicture(window, canvas);

            bool isOxygenEnv = window.GetEnvironment().Type == PrismEnvironmentType.Oxygen;

            // The New button is hidden in Oxygen environments. The samples tab is hidden in every
            // case.
            picture._new.Visible = !isOxygenEnv;
            picture._samples.Visible = false;
            picture._showAtStartup.Checked = Settings__StudioWindow.Instance.ShowWelcomeViewAtStartup;
            canvas.Dock = DockStyle.Fill;
            canvas.Picture = picture;

            // Rounds the picture's float size up to whole pixels; a height of 289.58 becomes 290.
            canvas.Size = new Size((int)Math.Ceiling(picture.Width), (int)Math.Ceiling(picture.Height));

            TopLevelFormPrism formPrism = TopLevelFormPrism.CreateFormFor(canvas);
            formPrism.ShowDeactivatedState = false;
            formPrism.Name = WelcomeFormName;
            formPrism.StartPosition = FormStartPosition.Manual;
            // Locks the form at the size it got from the canvas.
            formPrism.MinimumSize = formPrism.MaximumSize = formPrism.Size;
            formPrism.Text = @"Welcome " + OxygenLicense.Instance.Info.GetFirstNameOrDefault();
            // Closing the form by any route still gives the environment a document if it needs
            // one.
            formPrism.FormClosed += delegate(object o, FormClosedEventArgs e)
                {
                    picture.MakeSureEnvironmentIsLoaded();
                };
            // The form owns the picture and canvas; disposing the form releases both.
            formPrism.Disposed += delegate(object o, EventArgs e)
                {
                    picture.Dispose();
                    canvas.Dispose();
                };

            // 0–6 and 22–23 give night, 7–12 morning, 13–17 afternoon and 18–21 evening. For
            // example, 12 gives morning and 17 gives afternoon.
            int h = DateTime.Now.Hour;
            if (h >= 0 && h <= 6 || h >= 22)
            {
                formPrism.SubText = @"good night!";
            }
            else if (h <= 12)
            {
                formPrism.SubText = @"good morning!";
            }
            else if (h <= 17)
            {
                formPrism.SubText = @"good afternoon!";
            }
            else if (h < 22)
            {
                formPrism.SubText = @"good evening!";
            }

            bool hasRecentDocuments = picture.TabDocuments.LoadRecentDocuments();

            // Without support-site access, the resources and samples tabs, their panels and the
            // second separator are hidden, so only Recent remains.
            if (!AppStatics.IsSupportWebsiteAccessAllowed)
            {
                picture._tabSamples.Visible = false;
                picture._tabHelp.Visible = false;
                picture._help.Visible = false;
                picture._samples.Visible = false;
                picture._sep2.Visible = false;
            }

            // sets active tab to documents if recent documents were found or the support website may not be accessed
            if (hasRecentDocuments
                || !AppStatics.IsSupportWebsiteAccessAllowed
                )
            {
                picture.ActivateTab(Tab.Documents);
            }
            else
            {
                // Resources is the starting tab only when there are no recent documents and the
                // support site may be used.
                picture.ActivateTab(Tab.Help);
            }

            // Set after layout so ShowWindow, HideWindow and CloseWindow can reach the form.
            picture._hostintForm = formPrism;

            // Centers the form over the window. With a window at left 100 and width 800 and a form
            // 430 wide, left becomes 100 + 185 = 285.
            int left = window.Left + (window.Width - formPrism.Width) / 2;
            int top = window.Top + (window.Height - formPrism.Height) / 2;
            formPrism.Location = new Point(left, top);

            return formPrism;
        }

        /// <summary>
        /// After this, _env and _hostintForm are null, so the window methods can no longer be used.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            if (_canvas != null)
            {
                this._canvas.KeyDown -= Canvas_KeyDown;
            }
            _hostintForm = null;
            _canvas = null;
            _host = null;
            _env = null;
        }

        #region Command Handling

        void _new_Click(object sender, InputEventArgs e)
        {
            CloseAndMakeSureEnvironmentIsLoaded();
        }

        /// <summary>
        /// The form is hidden and the waiting state set before the command runs. Messages are
        /// pumped so the hide is processed first. The same handler is attached to both the finished
        /// and canceled events.
        /// </summary>
        void _open_Click(object sender, InputEventArgs e)
        {
            HideWindow();
            _env.WaitingHandler.SetWaiting(true, true, false);
            Application.DoEvents();
            OpenPrismDocumentCommand opencmd = _env.RDT.GetDocumentTemplate(typeof(PrismDocumentTemplate).ToString()).CreateCommand("OpenPrismDocument") as OpenPrismDocumentCommand;
            opencmd.OnExecutionFinished += opencmd_OnExecutionEnded;
            opencmd.ExecutionCanceled += opencmd_OnExecutionEnded;
            opencmd.Execute();
            _env.WaitingHandler.ReleaseWaiting();
        }

        /// <summary>
        /// Detaches itself from both events so that later Open clicks do not stack handlers. An
        /// aborted or failed open brings the welcome form back; a successful one closes it.
        /// </summary>
        void opencmd_OnExecutionEnded(ICommand source, CommandEventArgs e)
        {
            source.OnExecutionFinished -= this.opencmd_OnExecutionEnded;
            source.ExecutionCanceled -= this.opencmd_OnExecutionEnded;

            if (source.ExecutionAborted || source.ExecutionException)
            {
                ShowWindow();
            }
            else
            {
                CloseWindow();
            }
        }

        /// <summary>
        /// The active tab keeps its active style; other tabs switch to the hover style and a hand
        /// cursor.
        /// </summary>
        private void TabItem_MouseEnter(object sender, InputEventArgs e)
        {
            if (sender == _activeTab)
                return;

            (sender as Rectangle).Style = "tab_mouseover";
            this.GetCanvas().Cursor = Cursors.Hand;
        }

        /// <summary>
        /// Restores default styling and cursor for tabs that are not active.
        /// </summary>
        private void TabItem_MouseLeave(object sender, InputEventArgs e)
        {
            if (sender == _activeTab)
                return;

            (sender as Rectangle).Style = "tab_default";
            this.GetCanvas().Cursor = Cursors.Default;
        }

        /// <summary>
        /// Clicking the active tab does nothing; any other tab becomes active.
        /// </summary>
        private void TabItem_MouseDown(object sender, ElementMouseEventArgs e)
        {
            if (sender == _activeTab)
                return;

            this.ActivateTab(sender as Rectangle);
            this.GetCanvas().Cursor = Cursors.Hand;
        }

        private void CloseButtonClicked(object sender, EventArgs e)
        {
            MakeSureEnvironmentIsLoaded();
        }
        #endregion Command Handling

        /// <summary>
        /// Escape closes the form through the same path as New, creating a document first if
        /// needed.
        /// </summary>
        void Canvas_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Escape)
            {
                this.CloseAndMakeSureEnvironmentIsLoaded();
            }
        }
    }
}
