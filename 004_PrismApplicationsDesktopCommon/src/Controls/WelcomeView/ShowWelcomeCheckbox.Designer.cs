namespace Prism.Applications.Desktop.Common.Controls.WelcomeView
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using Prodige.Drawing;
    using Prodige.Drawing.Styles;
    using System.Windows.Forms;
    using System.Drawing.Drawing2D;
    using System.Drawing.Text;
    using Prism.Runtime.Common.Controls;
    using Prism.Runtime.Base.Online;

    /// <summary>
    /// Checkbox for welcom panel show at start.
    /// </summary>
    [ToolboxItem(false)]
    public class ShowWelcomeCheckbox : Picture
    {
        private PointText _text;
        private Spline _check;
        private Prodige.Drawing.Rectangle _back, _boxback;

        private void InitializeComponent()
        {
            this._text = new PointText();
            this._boxback = new Prodige.Drawing.Rectangle();
            this._check = new Spline();
            this._back = new Prodige.Drawing.Rectangle();

            (this as ISupportInitialize).BeginInit();
            // 
            // _text
            // 
            this._text.Enabled = false;
            this._text.Location = new Prodige.Drawing.Vector(18F, 8F);
            this._text.Style = "default_text";
            this._text.Text = "Show at Startup";
            // 
            // _boxback
            // 
            this._boxback.Enabled = false;
            PathGradientFill _fill_boxback = new PathGradientFill(Prodige.Drawing.Styles.GradientType.Reflected);
            _fill_boxback.BlendFocus = 0f;
            _fill_boxback.BlendFocusScale = 1f;
            _fill_boxback.EndColor = Color.LightGray;
            _fill_boxback.FocusPoint = new Vector(0.5036497f, 0.4233577f);
            _fill_boxback.FocusScaling = new Scaling(0.32f, 0.32f);
            _fill_boxback.StartColor = Color.White;
            this._boxback.Fill = _fill_boxback;
            this._boxback.Location = new Prodige.Drawing.Vector(4f, 2f);
            this._boxback.Size = new Prodige.Drawing.FSize(10f, 10f);
            this._boxback.Stroke = new Prodige.Drawing.Styles.Stroke(Color.FromArgb(128, 128, 128));
            // 
            // _check
            // 
            this._check.DrawAction = Prodige.Drawing.ShapeDrawAction.Stroke;
            this._check.Enabled = false;
            this._check.Points.AddRange(new Prodige.Drawing.Vector[] {
            new Prodige.Drawing.Vector(5.75f, 6.75f),
            new Prodige.Drawing.Vector(9.5f, 10.5f),
            new Prodige.Drawing.Vector(13.5f, -0.5f)});
            LinearGradientFill _lin = new LinearGradientFill(Prodige.Drawing.Styles.GradientType.Reflected);
            _lin.Angle = 311f;
            _lin.BlendFocus = 1f;
            _lin.BlendFocusScale = 1f;
            _lin.EndColor = Color.FromArgb(0, 192, 0);
            _lin.StartColor = Color.Green;
            Prodige.Drawing.Styles.Stroke _str = new Prodige.Drawing.Styles.Stroke(_lin);
            _str.EndCap = System.Drawing.Drawing2D.LineCap.Round;
            _str.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
            _str.StartCap = System.Drawing.Drawing2D.LineCap.Round;
            _str.Width = 2f;
            this._check.Stroke = _str;
            // 
            // _back
            // 
            this._back.Fill = new SolidFill(Color.FromArgb(0, 255, 255, 255));
            this._back.Location = new Prodige.Drawing.Vector(4f, -4.75f);
            this._back.Size = new Prodige.Drawing.FSize(104F, 19F);
            this._back.Stroke = new Prodige.Drawing.Styles.Stroke(Color.FromArgb(0, 255, 255, 255));
            this._back.MouseLeave += new Prodige.Drawing.InputEventHandler(Item_MouseLeave);
            this._back.MouseEnter += new Prodige.Drawing.InputEventHandler(Item_MouseEnter);
            this._back.MouseDown += new Prodige.Drawing.ElementMouseEventHandler(_back_MouseDown);
            // 
            // ShowWelcomeCheckbox
            // 
            this.Elements.AddRange(new Prodige.Drawing.Element[] {
            this._back,
            this._text,
            this._boxback,
            this._check});
            //
            // styles
            //
            TextAppearance _ta_default = new TextAppearance(Color.DimGray);
            _ta_default.FaceName = "Verdana";
            _ta_default.HorizontalAlignment = StringAlignment.Near;
            _ta_default.RenderingHint = TextRenderingHint.ClearTypeGridFit;
            _ta_default.RightToLeft = false;
            _ta_default.Size = 8f;
            _ta_default.StrokeVisible = false;
            _ta_default.Vertical = false;
            _ta_default.VerticalAlignment = StringAlignment.Center;

            TextAppearance _ta_mouseover = new TextAppearance(Color.FromArgb(38, 43, 74));
            _ta_mouseover.FaceName = "Verdana";
            _ta_mouseover.FillVisible = true;
            _ta_mouseover.FontStyle = FontStyle.Underline;
            _ta_mouseover.HorizontalAlignment = StringAlignment.Near;
            _ta_mouseover.RenderingHint = TextRenderingHint.ClearTypeGridFit;
            _ta_mouseover.Size = 8f;
            _ta_mouseover.StrokeVisible = false;
            _ta_mouseover.VerticalAlignment = StringAlignment.Center;

            LinearGradientFill _fill_mouseover = new LinearGradientFill(Prodige.Drawing.Styles.GradientType.Reflected);
            _fill_mouseover.Angle = 90f;
            _fill_mouseover.BlendFocus = 0f;
            _fill_mouseover.BlendFocusScale = 0.42f;
            _fill_mouseover.EndColor = Color.Silver;
            _fill_mouseover.StartColor = Color.Gray;

            this.Styles.Add(new Style("default_text", null, null, _ta_default, null));
            this.Styles.Add(new Style("default_background", null,
                new SolidFill(Color.FromArgb(0, 255, 255, 255)), null, null));
            this.Styles.Add(new Style("mouseover_text", null, null,
                _ta_mouseover, null));
            this.Styles.Add(new Style("mouseover_background", new Prodige.Drawing.Styles.Stroke(Color.FromArgb(185, 105, 105, 105)),
                _fill_mouseover, null, null));
            (this as ISupportInitialize).EndInit();
        }

        /// <summary>
        /// Initializes a new instance of the Checkbox class.
        /// </summary>
        public ShowWelcomeCheckbox()
        {
            this.InitializeComponent();
            _text.Style = "default_text";
        }

        /// <summary>
        /// Gets or sets a value indicating whether box is checked or not.
        /// </summary>
        public bool Checked
        {
            get { return _check.Visible; }
            set 
            { 
                _check.Visible = value;
                if (Parent != null)
                {
                    Settings__StudioWindow.Instance.ShowWelcomeViewAtStartup = _check.Visible;
                }
            }
        }

        /// <summary>
        /// Gets or sets the text of the checkbox.
        /// </summary>
        public new string Text
        {
            get { return _text.Text; }
            set { _text.Text = value; }
        }

        private void _back_MouseDown(object sender, Prodige.Drawing.ElementMouseEventArgs e)
        {
            Checked = !Checked;
        }

        /// <summary>
        /// Changes the style of checkbox text upon mouse enter.
        /// </summary>
        /// <param name="sender">Checkbox Back rectangle.</param>
        /// <param name="e">Argumrnts.</param>
        private void Item_MouseEnter(object sender, Prodige.Drawing.InputEventArgs e)
        {
            if (!ErrorReporting.Assert(Parent is WelcomePicture, "ShowWelcomeCheckbox", "Item_MouseEnter", "Parent picture is either null or not WelcomePicture")) return;
            if (!ErrorReporting.Assert(!((Parent as WelcomePicture).Environment == null), "ShowWelcomeCheckbox", "Item_MouseEnter", "ParentPicture.Environment is null")) return;
            GetCanvas().Cursor = Cursors.Hand;
            _text.Style = "mouseover_text";

            //tooltip
            Vector p = Location;
            Point pos = new Point((int)(p.X + 4), (int)(p.Y + Height + 2));
            Point np = GetCanvas().PointToScreen(pos);
            TooltipData _ttip = WelcomePicture.GenerateTooltip("Un/Check to show/hide this view at startup.", np, this);
            (Parent as WelcomePicture).Environment.TooltipManager.ShowDelayed(_ttip, 497);
        }

        /// <summary>
        /// Chages the appearance of checkbox after mouse left.
        /// </summary>
        /// <param name="sender">Checkbox Back rectangle.</param>
        /// <param name="e">Argumrnts.</param>
        private void Item_MouseLeave(object sender, Prodige.Drawing.InputEventArgs e)
        {
            if (!ErrorReporting.Assert(Parent is WelcomePicture, "ShowWelcomeCheckbox", "Item_MouseLeave", "Parent picture is either null or not WelcomePicture")) return;
            if (!ErrorReporting.Assert(!((Parent as WelcomePicture).Environment == null), "ShowWelcomeCheckbox", "Item_MouseLeave", "ParentPicture.Environment is null")) return;
            GetCanvas().Cursor = Cursors.Default;
            _text.Style = "default_text";

            //tooltip
            (Parent as WelcomePicture).Environment.TooltipManager.Hide();
        }
    }
}
