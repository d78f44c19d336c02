using Prism.Runtime.Common.Controls.Forms;
namespace Prism.Runtime.Common.Controls.Forms
{
    using Prism.Runtime.Common.Win32;
using Prism.Runtime.Base.Win32;
    using Prodige.Drawing;
    using Prodige.Drawing.Styles;
    using System.Drawing;

    partial class PrismToolFrame
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private Prodige.Drawing.Rectangle _header;
        private Prodige.Drawing.Rectangle _verticalSep;
        private Prodige.Drawing.Rectangle _body;
        private Prodige.Drawing.Rectangle _xbutton;
        private Prodige.Drawing.Rectangle _activeTab;
        private Prodige.Drawing.Rectangle _x;
        private Prodige.Drawing.PointText _subtitle;
        private Prodige.Drawing.Rectangle _deactivated;
        private Prodige.Drawing.Rectangle _borderLight;
        private Prodige.Drawing.Rectangle _bodyWhite;
        private Prodige.Drawing.PointText _title;
        private Prodige.Drawing.Rectangle _borderLightInner;
        private Prodige.Drawing.Rectangle rectangle1;
        #region Component Designer generated code
        
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Drawing.Drawing2D.CompositingQuality compositingQuality1 = System.Drawing.Drawing2D.CompositingQuality.AssumeLinear;
            System.Drawing.Drawing2D.SmoothingMode smoothingMode1 = System.Drawing.Drawing2D.SmoothingMode.None;
            Prodige.Drawing.Styles.RenderAppearance renderAppearance1 = new Prodige.Drawing.Styles.RenderAppearance();
            System.Drawing.Drawing2D.PenAlignment penAlignment1 = System.Drawing.Drawing2D.PenAlignment.Inset;
            System.Drawing.Drawing2D.LineJoin lineJoin1 = System.Drawing.Drawing2D.LineJoin.Round;
            Prodige.Drawing.Styles.Stroke stroke1 = new Prodige.Drawing.Styles.Stroke(Color.FromArgb(188, 67, 67, 67));
            Prodige.Drawing.Styles.LinearGradientFill linearGradientFill1 = new Prodige.Drawing.Styles.LinearGradientFill(Prodige.Drawing.Styles.GradientType.SigmaBell);
            Prodige.Drawing.ShapeDrawAction shapeDrawAction1 = ShapeDrawAction.FillThenDraw;
            Prodige.Drawing.Styles.LinearGradientFill linearGradientFill2 = new Prodige.Drawing.Styles.LinearGradientFill(Prodige.Drawing.Styles.GradientType.SigmaBell);
            System.Drawing.StringAlignment stringAlignment1 = System.Drawing.StringAlignment.Center;
            System.Drawing.StringAlignment stringAlignment2 = System.Drawing.StringAlignment.Center;
            Prodige.Drawing.Styles.TextAppearance textAppearance1 = new Prodige.Drawing.Styles.TextAppearance(Color.White);
            Prodige.Drawing.Styles.TextAppearance textAppearance2 = new Prodige.Drawing.Styles.TextAppearance(Color.White);
            Prodige.Drawing.Styles.TextAppearance textAppearance3 = new Prodige.Drawing.Styles.TextAppearance(Color.FromArgb(255, 255, 213));
            System.Drawing.Drawing2D.PenAlignment penAlignment2 = System.Drawing.Drawing2D.PenAlignment.Inset;
            System.Drawing.Drawing2D.LineJoin lineJoin2 = System.Drawing.Drawing2D.LineJoin.Round;
            Prodige.Drawing.Styles.Stroke stroke2 = new Prodige.Drawing.Styles.Stroke(Color.FromArgb(13, 255, 255, 255));
            System.Drawing.Drawing2D.CompositingQuality compositingQuality2 = System.Drawing.Drawing2D.CompositingQuality.AssumeLinear;
            System.Drawing.Drawing2D.SmoothingMode smoothingMode2 = System.Drawing.Drawing2D.SmoothingMode.None;
            Prodige.Drawing.Styles.RenderAppearance renderAppearance2 = new Prodige.Drawing.Styles.RenderAppearance();
            System.Drawing.Drawing2D.PenAlignment penAlignment3 = System.Drawing.Drawing2D.PenAlignment.Inset;
            System.Drawing.Drawing2D.LineJoin lineJoin3 = System.Drawing.Drawing2D.LineJoin.Round;
            Prodige.Drawing.Styles.Stroke stroke3 = new Prodige.Drawing.Styles.Stroke(Color.FromArgb(38, 255, 255, 255));
            System.Drawing.Drawing2D.CompositingQuality compositingQuality3 = System.Drawing.Drawing2D.CompositingQuality.AssumeLinear;
            System.Drawing.Drawing2D.SmoothingMode smoothingMode3 = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            Prodige.Drawing.Styles.RenderAppearance renderAppearance3 = new Prodige.Drawing.Styles.RenderAppearance();
            Prodige.Drawing.Styles.Stroke stroke4 = new Prodige.Drawing.Styles.Stroke(Color.FromArgb(124, 0, 0, 0));
            System.Drawing.StringTrimming stringTrimming1 = System.Drawing.StringTrimming.EllipsisCharacter;
            System.Drawing.StringAlignment stringAlignment4 = System.Drawing.StringAlignment.Center;
            Prodige.Drawing.Styles.TextAppearance textAppearance4 = new Prodige.Drawing.Styles.TextAppearance(Color.White);
            System.Drawing.Drawing2D.PenAlignment penAlignment4 = System.Drawing.Drawing2D.PenAlignment.Inset;
            System.Drawing.Drawing2D.LineJoin lineJoin4 = System.Drawing.Drawing2D.LineJoin.Round;
            Prodige.Drawing.Styles.Stroke stroke5 = new Prodige.Drawing.Styles.Stroke(Color.FromArgb(113, 128, 128, 128));
            System.Drawing.Drawing2D.CompositingQuality compositingQuality4 = System.Drawing.Drawing2D.CompositingQuality.AssumeLinear;
            System.Drawing.Drawing2D.SmoothingMode smoothingMode4 = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            Prodige.Drawing.Styles.RenderAppearance renderAppearance4 = new Prodige.Drawing.Styles.RenderAppearance();
            Prodige.Drawing.Styles.Stroke stroke6 = new Prodige.Drawing.Styles.Stroke(Color.FromArgb(38, 255, 255, 255));
            Prodige.Drawing.ShapeDrawAction shapeDrawAction2 = ShapeDrawAction.FillThenDraw;
            Prodige.Drawing.Styles.RenderAppearance renderAppearance5 = new Prodige.Drawing.Styles.RenderAppearance();
            Prodige.Drawing.Styles.LinearGradientFill linearGradientFill4 = new Prodige.Drawing.Styles.LinearGradientFill(Prodige.Drawing.Styles.GradientType.SigmaBell);
            Prodige.Drawing.Styles.LinearGradientFill linearGradientFill5 = new Prodige.Drawing.Styles.LinearGradientFill(Prodige.Drawing.Styles.GradientType.SigmaBell);
            Prodige.Drawing.Styles.Stroke stroke7 = new Prodige.Drawing.Styles.Stroke(Color.FromArgb(38, 105, 105, 105));
            Prodige.Drawing.Styles.LinearGradientFill linearGradientFill6 = new Prodige.Drawing.Styles.LinearGradientFill(Prodige.Drawing.Styles.GradientType.SigmaBell);
            Prodige.Drawing.Styles.Stroke stroke8 = new Prodige.Drawing.Styles.Stroke(Color.FromArgb(37, 121, 147, 166));
            Prodige.Drawing.Styles.LinearGradientFill linearGradientFill7 = new Prodige.Drawing.Styles.LinearGradientFill(Prodige.Drawing.Styles.GradientType.SigmaBell);
            Prodige.Drawing.Styles.LinearGradientFill linearGradientFill8 = new Prodige.Drawing.Styles.LinearGradientFill();
            this._body = new Prodige.Drawing.Rectangle();
            this._borderLight = new Prodige.Drawing.Rectangle();
            this._bodyWhite = new Prodige.Drawing.Rectangle();
            this._header = new Prodige.Drawing.Rectangle();
            this._xbutton = new Prodige.Drawing.Rectangle();
            this._subtitle = new Prodige.Drawing.PointText();
            this._deactivated = new Prodige.Drawing.Rectangle();
            this._verticalSep = new Prodige.Drawing.Rectangle();
            this._title = new Prodige.Drawing.PointText();
            this._x = new Prodige.Drawing.Rectangle();
            this._borderLightInner = new Prodige.Drawing.Rectangle();
            this.rectangle1 = new Prodige.Drawing.Rectangle();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // _body
            // 
            this._body.Fill = new Prodige.Drawing.Styles.SolidFill(Color.FromArgb(94, 143, 228));
            this._body.Location = new Prodige.Drawing.Vector(0F, 0F);
            renderAppearance1.CompositingQuality = compositingQuality1;
            renderAppearance1.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.None;
            renderAppearance1.SmoothingMode = smoothingMode1;
            this._body.RenderAppearance = renderAppearance1;
            this._body.Size = new Prodige.Drawing.FSize(422F, 392F);
            stroke1.Alignment = penAlignment1;
            stroke1.LineJoin = lineJoin1;
            stroke1.Width = 1F;
            this._body.Stroke = stroke1;
            // 
            // _header
            // 
            this._header.DrawAction = shapeDrawAction1;
            linearGradientFill1.Angle = ((float)(90D));
            linearGradientFill1.BlendFocus = ((float)(1D));
            linearGradientFill1.BlendFocusScale = ((float)(1D));
            linearGradientFill1.EndColor = Color.FromArgb(94, 143, 228);
            linearGradientFill1.StartColor = Color.FromArgb(96, 161, 240);
            this._header.Fill = linearGradientFill1;
            this._header.Location = new Prodige.Drawing.Vector(2F, 2F);
            this._header.Size = new Prodige.Drawing.FSize(418F, 17F);
            this._header.Style = "header";
            this._header.WindowOperation = Prodige.Drawing.WindowOperation.Caption;
            // 
            // _verticalSep
            // 
            this._verticalSep.CornerRadii = new Prodige.Drawing.Radii(2F, 2F);
            this._verticalSep.DrawAction = shapeDrawAction2;
            linearGradientFill2.Angle = ((float)(90D));
            linearGradientFill2.BlendFocus = ((float)(0D));
            linearGradientFill2.BlendFocusScale = ((float)(1D));
            linearGradientFill2.EndColor = Color.FromArgb(104, 94, 143, 228);
            linearGradientFill2.EndOpacity = ((float)(0.4078431F));
            linearGradientFill2.StartColor = Color.FromArgb(0, 255, 255, 255);
            linearGradientFill2.StartOpacity = ((float)(0F));
            this._verticalSep.Fill = linearGradientFill2;
            this._verticalSep.Location = new Prodige.Drawing.Vector(4F, 20F);
            this._verticalSep.Rotation = ((float)(360D));
            this._verticalSep.Size = new Prodige.Drawing.FSize(414F, 16F);
            this._verticalSep.Style = "sep";
            this._verticalSep.TransformationReference = new Prodige.Drawing.TransformationReference(Prodige.Drawing.TransformationReferenceType.Fill);
            // 
            // _xbutton
            // 
            this._xbutton.CornerRadii = new Prodige.Drawing.Radii(2F, 2F);
            this._xbutton.Location = new Prodige.Drawing.Vector(403F, 4F);
            this._xbutton.RenderAppearance = new Prodige.Drawing.Styles.RenderAppearance(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
            this._xbutton.Size = new Prodige.Drawing.FSize(15F, 14F);
            this._xbutton.Style = "x_default";
            stringAlignment1 = System.Drawing.StringAlignment.Center;
            textAppearance1.FaceName = "Berlin Sans FB";
            textAppearance1.HorizontalAlignment = stringAlignment1;
            textAppearance1.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            stringAlignment2 = System.Drawing.StringAlignment.Center;
            textAppearance1.VerticalAlignment = stringAlignment2;
            this._xbutton.TextAppearance = textAppearance1;
            this._xbutton.WindowOperation = Prodige.Drawing.WindowOperation.SysCommand_CLOSE;
            // 
            // _x
            // 
            this._x.CornerRadii = new Prodige.Drawing.Radii(2F, 2F);
            this._x.DrawAction = ShapeDrawAction.None;
            this._x.Enabled = false;
            this._x.Location = new Prodige.Drawing.Vector(406F, 6F);
            this._x.RenderAppearance = new Prodige.Drawing.Styles.RenderAppearance(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
            this._x.Size = new Prodige.Drawing.FSize(6F, 6F);
            this._x.Stroke = new Prodige.Drawing.Styles.Stroke(new Prodige.Drawing.Styles.SolidFill(0F));
            this._x.Text = "X";
            textAppearance2.FaceName = "Berlin Sans FB";
            textAppearance2.HorizontalAlignment = System.Drawing.StringAlignment.Center;
            textAppearance2.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            textAppearance2.Size = 6F;
            textAppearance2.VerticalAlignment = System.Drawing.StringAlignment.Center;
            this._x.TextAppearance = textAppearance2;
            // 
            // _subtitle
            // 
            this._subtitle.Location = new Prodige.Drawing.Vector(403F, 11F);
            this._subtitle.Text = "subtitle";
            textAppearance3.FaceName = "Arial";
            textAppearance3.HorizontalAlignment = System.Drawing.StringAlignment.Far;
            textAppearance3.LeftPadding = 0F;
            textAppearance3.RenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
            textAppearance3.Size = 7F;
            textAppearance3.StrokeVisible = false;
            textAppearance3.VerticalAlignment = System.Drawing.StringAlignment.Center;
            this._subtitle.TextAppearance = textAppearance3;
            // 
            // _deactivated
            // 
            this._deactivated.Fill = new Prodige.Drawing.Styles.SolidFill(Color.FromArgb(89, 192, 192, 192));
            this._deactivated.Location = new Prodige.Drawing.Vector(0F, 0F);
            this._deactivated.RenderAppearance = new Prodige.Drawing.Styles.RenderAppearance(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
            this._deactivated.Size = new Prodige.Drawing.FSize(422F, 392F);
            stroke2.Alignment = penAlignment2;
            stroke2.LineJoin = lineJoin2;
            stroke2.Width = 4F;
            this._deactivated.Stroke = stroke2;
            this._deactivated.Visible = false;
            // 
            // _borderLight
            // 
            this._borderLight.DrawAction = ShapeDrawAction.None;
            this._borderLight.Location = new Prodige.Drawing.Vector(1F, 1F);
            renderAppearance2.CompositingQuality = compositingQuality2;
            renderAppearance2.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.None;
            renderAppearance2.SmoothingMode = smoothingMode2;
            this._borderLight.RenderAppearance = renderAppearance2;
            this._borderLight.Size = new Prodige.Drawing.FSize(420F, 390F);
            stroke3.Alignment = penAlignment3;
            stroke3.LineJoin = lineJoin3;
            stroke3.Width = 1F;
            this._borderLight.Stroke = stroke3;
            // 
            // _bodyWhite
            // 
            this._bodyWhite.CornerRadii = new Prodige.Drawing.Radii(2F, 2F);
            this._bodyWhite.Fill = new Prodige.Drawing.Styles.SolidFill(Color.White);
            this._bodyWhite.Location = new Prodige.Drawing.Vector(4F, 20F);
            renderAppearance3.CompositingQuality = compositingQuality3;
            renderAppearance3.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.None;
            renderAppearance3.SmoothingMode = smoothingMode3;
            this._bodyWhite.RenderAppearance = renderAppearance3;
            this._bodyWhite.Size = new Prodige.Drawing.FSize(414F, 368F);
            stroke4.Width = 1F;
            this._bodyWhite.Stroke = stroke4;
            // 
            // _title
            // 
            this._title.Location = new Prodige.Drawing.Vector(4F, 11F);
            this._title.Text = "Title";
            stringAlignment4 = System.Drawing.StringAlignment.Center;
            stroke5.TransformWidth = false;
            stroke5.Width = 0F;
            textAppearance4.ClipToBounds = true;
            textAppearance4.FaceName = "Arial";
            textAppearance4.FontStyle = System.Drawing.FontStyle.Bold;
            textAppearance4.HorizontalAlignment = System.Drawing.StringAlignment.Near;
            textAppearance4.LeftPadding = 0F;
            textAppearance4.RenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
            textAppearance4.Size = 8F;
            textAppearance4.Stroke = stroke5;
            textAppearance4.StrokeVisible = true;
            textAppearance4.Trimming = stringTrimming1;
            textAppearance4.VerticalAlignment = stringAlignment4;
            textAppearance4.Wrap = false;
            this._title.TextAppearance = textAppearance4;
            // 
            // _borderLightInner
            // 
            this._borderLightInner.CornerRadii = new Prodige.Drawing.Radii(2F, 2F);
            this._borderLightInner.DrawAction = ShapeDrawAction.None;
            this._borderLightInner.Location = new Prodige.Drawing.Vector(3F, 19F);
            renderAppearance4.CompositingQuality = compositingQuality4;
            renderAppearance4.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.None;
            renderAppearance4.SmoothingMode = smoothingMode4;
            this._borderLightInner.RenderAppearance = renderAppearance4;
            this._borderLightInner.Size = new Prodige.Drawing.FSize(416F, 370F);
            stroke6.Alignment = penAlignment4;
            stroke6.LineJoin = lineJoin4;
            stroke6.Width = 1F;
            this._borderLightInner.Stroke = stroke6;
            // 
            // rectangle1
            // 
            this.rectangle1.CornerRadii = new Prodige.Drawing.Radii(2F, 2F);
            this.rectangle1.DrawAction = shapeDrawAction2;
            linearGradientFill4.Angle = ((float)(90D));
            linearGradientFill4.BlendFocus = ((float)(0D));
            linearGradientFill4.BlendFocusScale = ((float)(1D));
            linearGradientFill4.EndColor = Color.FromArgb(128, 64, 64, 64);
            linearGradientFill4.EndOpacity = ((float)(0.5019608F));
            linearGradientFill4.StartColor = Color.FromArgb(0, 255, 255, 255);
            linearGradientFill4.StartOpacity = ((float)(0F));
            this.rectangle1.Fill = linearGradientFill4;
            this.rectangle1.Location = new Prodige.Drawing.Vector(4F, 18F);
            this.rectangle1.Rotation = ((float)(360D));
            this.rectangle1.Size = new Prodige.Drawing.FSize(414F, 2F);
            this.rectangle1.Style = "sep";
            this.rectangle1.TransformationReference = new Prodige.Drawing.TransformationReference(Prodige.Drawing.TransformationReferenceType.Fill);
            // 
            // PrismToolFrame
            // 
            this.Elements.AddRange(new Prodige.Drawing.Element[] {
            this._body,
            this._borderLight,
            this._bodyWhite,
            this._header,
            this._xbutton,
            this._subtitle,
            this._deactivated,
            this._verticalSep,
            this._title,
            this._x,
            this._borderLightInner,
            this.rectangle1});
            renderAppearance5.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.GammaCorrected;
            renderAppearance5.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.None;
            renderAppearance5.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            this.RenderAppearance = renderAppearance5;
            linearGradientFill5.Angle = ((float)(73D));
            linearGradientFill5.BlendFocus = ((float)(1D));
            linearGradientFill5.EndColor = Color.FromArgb(94, 143, 228);
            linearGradientFill5.StartColor = Color.FromArgb(96, 161, 240);
            stroke7.Width = 0F;
            linearGradientFill6.Angle = ((float)(90D));
            linearGradientFill6.BlendFocus = ((float)(0.98D));
            linearGradientFill6.EndColor = Color.FromArgb(33, 255, 255, 255);
            linearGradientFill6.EndOpacity = ((float)(0.1294118F));
            linearGradientFill6.StartColor = Color.FromArgb(102, 255, 255, 255);
            linearGradientFill6.StartOpacity = ((float)(0.4F));
            stroke8.TransformWidth = false;
            stroke8.Width = 0F;
            linearGradientFill7.Angle = ((float)(90D));
            linearGradientFill7.BlendFocus = ((float)(1D));
            linearGradientFill7.EndColor = Color.FromArgb(0, 255, 255, 255);
            linearGradientFill7.EndOpacity = ((float)(0F));
            linearGradientFill7.StartColor = Color.FromArgb(38, 255, 255, 255);
            linearGradientFill7.StartOpacity = ((float)(0.1490196F));
            linearGradientFill8.EndColor = Color.FromArgb(132, 255, 255, 255);
            linearGradientFill8.EndOpacity = ((float)(0.5176471F));
            linearGradientFill8.StartColor = Color.FromArgb(48, 157, 176, 191);
            linearGradientFill8.StartOpacity = ((float)(0.1882353F));
            LinearGradientFill lgf = new LinearGradientFill(GradientType.SigmaBell);
            lgf.Angle = 270;
            lgf.BlendFocus = 1;
            lgf.EndColor = Color.FromArgb(102, 94, 143, 228);
            lgf.EndOpacity = 0.4f;
            lgf.StartColor = Color.FromArgb(0, 255, 255, 255);
            lgf.StartOpacity = 0;
            this.Styles.Add(new Prodige.Drawing.Styles.Style("header", null, linearGradientFill5, null, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("x_mouseover", new Prodige.Drawing.Styles.Stroke(Color.FromArgb(133, 105, 105, 105)), linearGradientFill6, null, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("x_default", stroke7, linearGradientFill7, null, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("Borders", stroke8, linearGradientFill8, null, new Prodige.Drawing.Styles.RenderAppearance(System.Drawing.Drawing2D.SmoothingMode.AntiAlias)));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("sep", null, lgf, null, null));

            this.Styles.Add(new Prodige.Drawing.Styles.Style("Style1"));

            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }

        #endregion
    }
}
