/*
 * Builds a fixed gauge drawing in the constructor: a black disc, a 240-degree arc starting at 150
 * degrees, a closed five-point polygon, a centre hub, frame rings and two white or black text
 * labels.
 */
namespace circular1
{
    using Prodige.Drawing;
    using Prodige.Drawing.Styles;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Text;

    public class VistaGuage : Picture
    {
        private Ellipse Back;
        private Arc arc1;
        private Ellipse CenterFrame;
        private Ellipse Center;
        private Polyline Tip;
        private PointText Title;
        private Path ActualNumber;
        private Path path2;
        private PointText ActualValueText;
        private Ellipse BackFrame;
        private Ellipse InnerFrame;

        public VistaGuage()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The shapes are set up between BeginInit and EndInit, with coordinates around the origin;
        /// for example, the 225-unit back disc starts at about -112.7 on each axis.
        /// </summary>
        private void InitializeComponent()
        {
            PathGradientFill focus = new PathGradientFill {
                EndColor = Color.FromArgb(0xff, 0xff, 0xff),
                FocusScaling = new Scaling(0.44f, 0.44f),
                StartColor = Color.FromArgb(0, 0, 0)
            };
            Stroke stroke = new Stroke(focus) {
                Width = 14f
            };
            PathGradientFill focusPoint = new PathGradientFill(GradientType.Ellipse) {
                BlendFocus = 1f,
                BlendFocusScale = 0.98f,
                EndColor = Color.Black,
                FocusPoint = new Vector(0.4778157f, -0.314866f),
                FocusScaling = new Scaling(0.85f, 0.85f),
                StartColor = Color.FromArgb(0x66, 0xff, 0xff, 0xff),
                StartOpacity = 0.4f
            };
            PathGradientFill fill3 = new PathGradientFill(GradientType.Ellipse) {
                EndColor = Color.Red,
                FocusPoint = new Vector(0.4778157f, -0.314866f),
                FocusScaling = new Scaling(0.85f, 0.85f),
                StartColor = Color.Brown
            };
            LinearGradientFill focus2 = new LinearGradientFill {
                EndColor = Color.FromArgb(0x3b, 0xff, 0xff, 0xff),
                EndOpacity = 0.2313726f,
                StartColor = Color.FromArgb(0x3b, 0xff, 0, 0),
                StartOpacity = 0.2313726f
            };
            Stroke stroke2 = new Stroke(focus2) {
                Alignment = PenAlignment.Center,
                Width = 1f
            };
            TextAppearance textAppearance = new TextAppearance(Color.White);
            PathGradientFill fill5 = new PathGradientFill(GradientType.Ellipse) {
                EndColor = Color.FromArgb(0xc2, 0x7b, 0xae, 0xb9),
                EndOpacity = 0.7607843f,
                FocusPoint = new Vector(0.4778157f, -0.314866f),
                FocusScaling = new Scaling(0.44f, 0.44f),
                StartColor = Color.FromArgb(0x99, 0x65, 0x8b, 0x84),
                StartOpacity = 0.6f
            };
            PathGradientFill fill8 = new PathGradientFill(GradientType.Ellipse) {
                EndColor = Color.FromArgb(0xb3, 0xd1, 0xd7),
                FocusPoint = new Vector(0.4778157f, -0.314866f),
                FocusScaling = new Scaling(0.44f, 0.44f),
                StartColor = Color.FromArgb(0x66, 0xa2, 0xa8)
            };
            PathGradientFill fill10 = new PathGradientFill {
                EndOpacity = 0.9490196f,
                FocusScaling = new Scaling(0.83f, 0.83f),
                StartOpacity = 0.682353f
            };
            Stroke stroke4 = new Stroke(fill10) {
                Width = 2f
            };
            TextAppearance appearance2 = new TextAppearance(Color.Black);
            PathGradientFill focus4 = new PathGradientFill(GradientType.Ellipse) {
                BlendFocus = 0.06f,
                BlendFocusScale = 1f,
                EndColor = Color.FromArgb(0x7a, 0x40, 0x40, 0x40),
                EndOpacity = 0.4784314f,
                StartColor = Color.FromArgb(0xe7, 0xff, 0xff, 0xff),
                StartOpacity = 0.9058824f
            };
            Stroke stroke5 = new Stroke(focus4) {
                Width = 12f
            };
            LinearGradientFill focus5 = new LinearGradientFill {
                Angle = 76f,
                EndColor = Color.FromArgb(0, 0xc0, 0xc0, 0xc0),
                EndOpacity = 0f,
                StartColor = Color.FromArgb(0x51, 0xff, 0xff, 0xff),
                StartOpacity = 0.3176471f
            };
            Stroke stroke6 = new Stroke(focus5) {
                Width = 4f
            };
            ComponentResourceManager resources = new ComponentResourceManager(typeof(VistaGuage));
            this.Back = new Ellipse();
            this.arc1 = new Arc();
            this.CenterFrame = new Ellipse();
            this.Center = new Ellipse();
            this.Tip = new Polyline();
            this.Title = new PointText();
            this.ActualNumber = new Path();
            this.path2 = new Path();
            this.ActualValueText = new PointText();
            this.BackFrame = new Ellipse();
            this.InnerFrame = new Ellipse();
            this.BeginInit();
            this.Back.Fill = new SolidFill(Color.FromArgb(0, 0, 0));
            this.Back.Location = new Vector(-112.6959f, -112.7445f);
            this.Back.Size = new FSize(225f, 225f);
            this.arc1.DrawAction = ShapeDrawAction.Stroke;
            this.arc1.Location = new Vector(-88.47818f, -89.13507f);
            this.arc1.Size = new FSize(177.3437f, 177.3437f);
            this.arc1.StartAngle = 150f;
            this.arc1.Stroke = stroke;
            this.arc1.SweepAngle = 240f;
            this.CenterFrame.Fill = new SolidFill(0f);
            this.CenterFrame.Location = new Vector(-30f, -30f);
            this.CenterFrame.Size = new FSize(60f, 60f);
            this.CenterFrame.Stroke = new Stroke(Color.FromArgb(0x3b, 0xf5, 0xf5, 0xf5)) { Width = 1f };
            this.Center.Fill = focusPoint;
            this.Center.Location = new Vector(-14.1579f, -13.66777f);
            this.Center.Rotation = 140.2711f;
            this.Center.Size = new FSize(27.242f, 27.242f);
            this.Tip.Closed = true;
            this.Tip.Fill = fill3;
            this.Tip.Points.AddRange(new Vector[] { new Vector(-1.333099f, -0.250473f), new Vector(-13.36508f, 1.541534f), new Vector(-84.02109f, 40.70953f), new Vector(-82.74109f, 43.01352f), new Vector(-10.1651f, 7.941528f) });
            this.Tip.Rotation = 357.3903f;
            this.Tip.Stroke = stroke2;
            this.Tip.TransformationReference = new TransformationReference(TransformationReferenceType.World);
            this.Title.Location = new Vector(-0.528137f, -38.10254f);
            this.Title.Text = "Sales per day";
            textAppearance.FaceName = "Trebuchet MS";
            textAppearance.RenderingHint = TextRenderingHint.AntiAlias;
            textAppearance.Size = 8f;
            this.Title.TextAppearance = textAppearance;
            this.ActualNumber.Fill = fill5;
            this.ActualNumber.PathPoints.AddRange(new PathPoint[] { new PathPoint(48.38733f, 64.80942f, PointType.Start), new PathPoint(46.51871f, 84.26535f, PointType.Bezier), new PathPoint(25.79877f, 90.40939f, PointType.Bezier3), new PathPoint(-2.065643f, 90.40939f), new PathPoint(-29.93005f, 90.40939f, PointType.Bezier), new PathPoint(-51.11716f, 86.31332f, PointType.Bezier3), new PathPoint(-52.51859f, 64.80942f), new PathPoint(-53.92004f, 43.30545f, PointType.Bezier), new PathPoint(-28.9957f, 48.93744f, PointType.Bezier3), new PathPoint(-1.131287f, 48.93744f), new PathPoint(26.73309f, 48.93744f, PointType.Bezier), new PathPoint(50.25598f, 45.35345f, PointType.Bezier3), new PathPoint(48.38733f, 64.80942f, PointType.Close, true) });
            this.ActualNumber.Stroke = new Stroke(Color.LightGray);
            this.path2.DrawAction = ShapeDrawAction.Stroke;
            this.path2.Fill = fill8;
            this.path2.PathPoints.AddRange(new PathPoint[] { new PathPoint(48.38733f, 64.80942f, PointType.Start), new PathPoint(46.51871f, 84.26535f, PointType.Bezier), new PathPoint(25.79877f, 90.40939f, PointType.Bezier3), new PathPoint(-2.065643f, 90.40939f), new PathPoint(-29.93005f, 90.40939f, PointType.Bezier), new PathPoint(-51.11716f, 86.31332f, PointType.Bezier3), new PathPoint(-52.51859f, 64.80942f), new PathPoint(-53.92004f, 43.30545f, PointType.Bezier), new PathPoint(-28.9957f, 48.93744f, PointType.Bezier3), new PathPoint(-1.131287f, 48.93744f), new PathPoint(26.73309f, 48.93744f, PointType.Bezier), new PathPoint(50.25598f, 45.35345f, PointType.Bezier3), new PathPoint(48.38733f, 64.80942f, PointType.Close, true) });
            this.path2.Stroke = stroke4;
            this.ActualValueText.Location = new Vector(13.8078f, 69.41754f);
            this.ActualValueText.Text = "280M";
            appearance2.FaceName = "Trebuchet MS";
            appearance2.RenderingHint = TextRenderingHint.AntiAlias;
            appearance2.Size = 12f;
            this.ActualValueText.TextAppearance = appearance2;
            this.BackFrame.DrawAction = ShapeDrawAction.Stroke;
            this.BackFrame.Location = new Vector(-105.2154f, -104.9193f);
            this.BackFrame.Size = new FSize(210.1748f, 210.1748f);
            this.BackFrame.Stroke = stroke5;
            this.InnerFrame.DrawAction = ShapeDrawAction.Stroke;
            this.InnerFrame.Location = new Vector(-99.3461f, -99.86729f);
            this.InnerFrame.Size = new FSize(198.072f, 200f);
            this.InnerFrame.Stroke = stroke6;
            base.Elements.AddRange(new Element[] { this.Back, this.arc1, this.CenterFrame, this.Title, this.ActualNumber, this.path2, this.Tip, this.Center, this.ActualValueText, this.BackFrame, this.InnerFrame });
            base.ImageDataObjects.Add(new ImageData("2008-02-02_2305", (Image) resources.GetObject("$this.ImageDataObjects")));
            base.Styles.Add(new Prodige.Drawing.Styles.Style("Style1", null, new ImageFill("2008-02-02_2305"), null, null));
            this.EndInit();
        }
    }
}
