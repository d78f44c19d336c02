/*
 * Builds a fixed picture of 45 rectangles, each 25 by 25 and styled "cube", in three bands of
 * rows, near y 0–100, 200–300 and 400–500. The constructor runs InitializeComponent once. That
 * method creates every rectangle, places it, and registers the "cube" style: a gradient from dark
 * grey to teal with a translucent grey stroke.
 */
using Prodige.Drawing;
using Prodige.Drawing.Styles;

namespace LanveRel.Visualization.Widgets
{
  public class Levels : Picture
  {
    private Rectangle rectangle2;
    private Rectangle rectangle3;
    private Rectangle rectangle4;
    private Rectangle rectangle5;
    private Rectangle rectangle6;
    private Rectangle rectangle7;
    private Rectangle rectangle8;
    private Rectangle rectangle9;
    private Rectangle rectangle10;
    private Rectangle rectangle11;
    private Rectangle rectangle12;
    private Rectangle rectangle13;
    private Rectangle rectangle14;
    private Rectangle rectangle15;
    private Rectangle rectangle16;
    private Rectangle rectangle17;
    private Rectangle rectangle18;
    private Rectangle rectangle19;
    private Rectangle rectangle20;
    private Rectangle rectangle21;
    private Rectangle rectangle22;
    private Rectangle rectangle23;
    private Rectangle rectangle24;
    private Rectangle rectangle25;
    private Rectangle rectangle26;
    private Rectangle rectangle27;
    private Rectangle rectangle28;
    private Rectangle rectangle29;
    private Rectangle rectangle30;
    private Rectangle rectangle31;
    private Rectangle rectangle32;
    private Rectangle rectangle33;
    private Rectangle rectangle34;
    private Rectangle rectangle35;
    private Rectangle rectangle36;
    private Rectangle rectangle37;
    private Rectangle rectangle38;
    private Rectangle rectangle39;
    private Rectangle rectangle40;
    private Rectangle rectangle41;
    private Rectangle rectangle42;
    private Rectangle rectangle43;
    private Rectangle rectangle44;
    private Rectangle rectangle45;
    /// <summary>
    /// Declared last but created and added to Elements first; the array order follows the numbers,
    /// not the field order.
    /// </summary>
    private Rectangle rectangle1;

    public Levels()
    {
      this.InitializeComponent();
    }

    /// <summary>
    /// Rectangles 5, 15, 22 and 34 get no TransformationReference. The "cube" style is added after
    /// the elements that name it, all inside BeginInit/EndInit.
    /// </summary>
    private void InitializeComponent()
    {
      LinearGradientFill gradientFill = new LinearGradientFill(GradientType.ToLeft);
      this.rectangle1 = new Rectangle();
      this.rectangle2 = new Rectangle();
      this.rectangle3 = new Rectangle();
      this.rectangle4 = new Rectangle();
      this.rectangle5 = new Rectangle();
      this.rectangle6 = new Rectangle();
      this.rectangle7 = new Rectangle();
      this.rectangle8 = new Rectangle();
      this.rectangle9 = new Rectangle();
      this.rectangle10 = new Rectangle();
      this.rectangle11 = new Rectangle();
      this.rectangle12 = new Rectangle();
      this.rectangle13 = new Rectangle();
      this.rectangle14 = new Rectangle();
      this.rectangle15 = new Rectangle();
      this.rectangle16 = new Rectangle();
      this.rectangle17 = new Rectangle();
      this.rectangle18 = new Rectangle();
      this.rectangle19 = new Rectangle();
      this.rectangle20 = new Rectangle();
      this.rectangle21 = new Rectangle();
      this.rectangle22 = new Rectangle();
      this.rectangle23 = new Rectangle();
      this.rectangle24 = new Rectangle();
      this.rectangle25 = new Rectangle();
      this.rectangle26 = new Rectangle();
      this.rectangle27 = new Rectangle();
      this.rectangle28 = new Rectangle();
      this.rectangle29 = new Rectangle();
      this.rectangle30 = new Rectangle();
      this.rectangle31 = new Rectangle();
      this.rectangle32 = new Rectangle();
      this.rectangle33 = new Rectangle();
      this.rectangle34 = new Rectangle();
      this.rectangle35 = new Rectangle();
      this.rectangle36 = new Rectangle();
      this.rectangle37 = new Rectangle();
      this.rectangle38 = new Rectangle();
      this.rectangle39 = new Rectangle();
      this.rectangle40 = new Rectangle();
      this.rectangle41 = new Rectangle();
      this.rectangle42 = new Rectangle();
      this.rectangle43 = new Rectangle();
      this.rectangle44 = new Rectangle();
      this.rectangle45 = new Rectangle();
      this.BeginInit();
      this.rectangle1.Location = new Vector(0.0f, 0.0f);
      this.rectangle1.Size = new FSize(25f, 25f);
      this.rectangle1.Style = "cube";
      this.rectangle1.TransformationReference = new TransformationReference(TransformationReferenceType.TopLeft);
      this.rectangle2.Location = new Vector(0.0f, 37.5f);
      this.rectangle2.Size = new FSize(25f, 25f);
      this.rectangle2.Style = "cube";
      this.rectangle2.TransformationReference = new TransformationReference(TransformationReferenceType.MiddleLeft);
      this.rectangle3.Location = new Vector(0.0f, 75f);
      this.rectangle3.Size = new FSize(25f, 25f);
      this.rectangle3.Style = "cube";
      this.rectangle3.TransformationReference = new TransformationReference(TransformationReferenceType.BottomLeft);
      this.rectangle4.Location = new Vector(37.5f, 0.0f);
      this.rectangle4.Size = new FSize(25f, 25f);
      this.rectangle4.Style = "cube";
      this.rectangle4.TransformationReference = new TransformationReference(TransformationReferenceType.TopCenter);
      this.rectangle5.Location = new Vector(37.5f, 37.5f);
      this.rectangle5.Size = new FSize(25f, 25f);
      this.rectangle5.Style = "cube";
      this.rectangle6.Location = new Vector(74.72165f, 73.86349f);
      this.rectangle6.Size = new FSize(25f, 25f);
      this.rectangle6.Style = "cube";
      this.rectangle6.TransformationReference = new TransformationReference(TransformationReferenceType.BottomRight);
      this.rectangle7.Location = new Vector(75f, -0.09650421f);
      this.rectangle7.Size = new FSize(25f, 25f);
      this.rectangle7.Style = "cube";
      this.rectangle7.TransformationReference = new TransformationReference(TransformationReferenceType.TopRight);
      this.rectangle8.Location = new Vector(74.68161f, 36.70351f);
      this.rectangle8.Size = new FSize(25f, 25f);
      this.rectangle8.Style = "cube";
      this.rectangle8.TransformationReference = new TransformationReference(TransformationReferenceType.MiddleRight);
      this.rectangle9.Location = new Vector(37.5f, 75f);
      this.rectangle9.Size = new FSize(25f, 25f);
      this.rectangle9.Style = "cube";
      this.rectangle9.TransformationReference = new TransformationReference(TransformationReferenceType.BottomCenter);
      this.rectangle10.Location = new Vector(576.3599f, 76.36001f);
      this.rectangle10.Size = new FSize(25f, 25f);
      this.rectangle10.Style = "cube";
      this.rectangle10.TransformationReference = new TransformationReference(TransformationReferenceType.BottomRight);
      this.rectangle11.Location = new Vector(502.9999f, 4f);
      this.rectangle11.Size = new FSize(25f, 25f);
      this.rectangle11.Style = "cube";
      this.rectangle11.TransformationReference = new TransformationReference(TransformationReferenceType.TopRight);
      this.rectangle12.Location = new Vector(540.3198f, 40f);
      this.rectangle12.Size = new FSize(25f, 25f);
      this.rectangle12.Style = "cube";
      this.rectangle12.TransformationReference = new TransformationReference(TransformationReferenceType.MiddleRight);
      this.rectangle13.Location = new Vector(337.4999f, 0.0f);
      this.rectangle13.Size = new FSize(25f, 25f);
      this.rectangle13.Style = "cube";
      this.rectangle13.TransformationReference = new TransformationReference(TransformationReferenceType.TopCenter);
      this.rectangle14.Location = new Vector(337.4999f, 73.84f);
      this.rectangle14.Size = new FSize(25f, 25f);
      this.rectangle14.Style = "cube";
      this.rectangle14.TransformationReference = new TransformationReference(TransformationReferenceType.BottomCenter);
      this.rectangle15.Location = new Vector(135.9f, 35.9f);
      this.rectangle15.Size = new FSize(25f, 25f);
      this.rectangle15.Style = "cube";
      this.rectangle16.Location = new Vector(100f, 200f);
      this.rectangle16.Size = new FSize(25f, 25f);
      this.rectangle16.Style = "cube";
      this.rectangle16.TransformationReference = new TransformationReference(TransformationReferenceType.TopLeft);
      this.rectangle17.Location = new Vector(100f, 274.7344f);
      this.rectangle17.Size = new FSize(25f, 25f);
      this.rectangle17.Style = "cube";
      this.rectangle17.TransformationReference = new TransformationReference(TransformationReferenceType.BottomLeft);
      this.rectangle18.Location = new Vector(175f, 275f);
      this.rectangle18.Size = new FSize(25f, 25f);
      this.rectangle18.Style = "cube";
      this.rectangle18.TransformationReference = new TransformationReference(TransformationReferenceType.BottomRight);
      this.rectangle19.Location = new Vector(175f, 200f);
      this.rectangle19.Size = new FSize(25f, 25f);
      this.rectangle19.Style = "cube";
      this.rectangle19.TransformationReference = new TransformationReference(TransformationReferenceType.TopRight);
      this.rectangle20.Location = new Vector(300f, 200f);
      this.rectangle20.Size = new FSize(25f, 25f);
      this.rectangle20.Style = "cube";
      this.rectangle20.TransformationReference = new TransformationReference(TransformationReferenceType.TopLeft);
      this.rectangle21.Location = new Vector(300.192f, 274.592f);
      this.rectangle21.Size = new FSize(25f, 25f);
      this.rectangle21.Style = "cube";
      this.rectangle21.TransformationReference = new TransformationReference(TransformationReferenceType.BottomLeft);
      this.rectangle22.Location = new Vector(339.0999f, 239.9f);
      this.rectangle22.Size = new FSize(25f, 25f);
      this.rectangle22.Style = "cube";
      this.rectangle23.Location = new Vector(374.7407f, 274.7216f);
      this.rectangle23.Size = new FSize(25f, 25f);
      this.rectangle23.Style = "cube";
      this.rectangle23.TransformationReference = new TransformationReference(TransformationReferenceType.BottomRight);
      this.rectangle24.Location = new Vector(374.7999f, 200.352f);
      this.rectangle24.Size = new FSize(25f, 25f);
      this.rectangle24.Style = "cube";
      this.rectangle24.TransformationReference = new TransformationReference(TransformationReferenceType.TopRight);
      this.rectangle25.Location = new Vector(499.9613f, 199.5136f);
      this.rectangle25.Size = new FSize(25f, 25f);
      this.rectangle25.Style = "cube";
      this.rectangle25.TransformationReference = new TransformationReference(TransformationReferenceType.TopLeft);
      this.rectangle26.Location = new Vector(499.9613f, 236.9536f);
      this.rectangle26.Size = new FSize(25f, 25f);
      this.rectangle26.Style = "cube";
      this.rectangle26.TransformationReference = new TransformationReference(TransformationReferenceType.MiddleLeft);
      this.rectangle27.Location = new Vector(500.6013f, 273.7536f);
      this.rectangle27.Size = new FSize(25f, 25f);
      this.rectangle27.Style = "cube";
      this.rectangle27.TransformationReference = new TransformationReference(TransformationReferenceType.BottomLeft);
      this.rectangle28.Location = new Vector(573.9214f, 273.4736f);
      this.rectangle28.Size = new FSize(25f, 25f);
      this.rectangle28.Style = "cube";
      this.rectangle28.TransformationReference = new TransformationReference(TransformationReferenceType.BottomRight);
      this.rectangle29.Location = new Vector(574.1614f, 199.5136f);
      this.rectangle29.Size = new FSize(25f, 25f);
      this.rectangle29.Style = "cube";
      this.rectangle29.TransformationReference = new TransformationReference(TransformationReferenceType.TopRight);
      this.rectangle30.Location = new Vector(573.8813f, 236.3136f);
      this.rectangle30.Size = new FSize(25f, 25f);
      this.rectangle30.Style = "cube";
      this.rectangle30.TransformationReference = new TransformationReference(TransformationReferenceType.MiddleRight);
      this.rectangle31.Location = new Vector(99.99997f, 400.3329f);
      this.rectangle31.Size = new FSize(25f, 25f);
      this.rectangle31.Style = "cube";
      this.rectangle31.TransformationReference = new TransformationReference(TransformationReferenceType.TopLeft);
      this.rectangle32.Location = new Vector(99.99997f, 437.7729f);
      this.rectangle32.Size = new FSize(25f, 25f);
      this.rectangle32.Style = "cube";
      this.rectangle32.TransformationReference = new TransformationReference(TransformationReferenceType.MiddleLeft);
      this.rectangle33.Location = new Vector(100.64f, 474.5729f);
      this.rectangle33.Size = new FSize(25f, 25f);
      this.rectangle33.Style = "cube";
      this.rectangle33.TransformationReference = new TransformationReference(TransformationReferenceType.BottomLeft);
      this.rectangle34.Location = new Vector(137.5f, 437.8329f);
      this.rectangle34.Size = new FSize(25f, 25f);
      this.rectangle34.Style = "cube";
      this.rectangle35.Location = new Vector(173.96f, 474.2929f);
      this.rectangle35.Size = new FSize(25f, 25f);
      this.rectangle35.Style = "cube";
      this.rectangle35.TransformationReference = new TransformationReference(TransformationReferenceType.BottomRight);
      this.rectangle36.Location = new Vector(174.2f, 400.3329f);
      this.rectangle36.Size = new FSize(25f, 25f);
      this.rectangle36.Style = "cube";
      this.rectangle36.TransformationReference = new TransformationReference(TransformationReferenceType.TopRight);
      this.rectangle37.Location = new Vector(173.92f, 437.1329f);
      this.rectangle37.Size = new FSize(25f, 25f);
      this.rectangle37.Style = "cube";
      this.rectangle37.TransformationReference = new TransformationReference(TransformationReferenceType.MiddleRight);
      this.rectangle38.Location = new Vector(300.6205f, 400.7424f);
      this.rectangle38.Size = new FSize(25f, 25f);
      this.rectangle38.Style = "cube";
      this.rectangle38.TransformationReference = new TransformationReference(TransformationReferenceType.TopLeft);
      this.rectangle39.Location = new Vector(300.6205f, 438.1824f);
      this.rectangle39.Size = new FSize(25f, 25f);
      this.rectangle39.Style = "cube";
      this.rectangle39.TransformationReference = new TransformationReference(TransformationReferenceType.MiddleLeft);
      this.rectangle40.Location = new Vector(301.2605f, 474.9824f);
      this.rectangle40.Size = new FSize(25f, 25f);
      this.rectangle40.Style = "cube";
      this.rectangle40.TransformationReference = new TransformationReference(TransformationReferenceType.BottomLeft);
      this.rectangle41.Location = new Vector(338.1205f, 400.7424f);
      this.rectangle41.Size = new FSize(25f, 25f);
      this.rectangle41.Style = "cube";
      this.rectangle41.TransformationReference = new TransformationReference(TransformationReferenceType.TopCenter);
      this.rectangle42.Location = new Vector(374.5805f, 474.7024f);
      this.rectangle42.Size = new FSize(25f, 25f);
      this.rectangle42.Style = "cube";
      this.rectangle42.TransformationReference = new TransformationReference(TransformationReferenceType.BottomRight);
      this.rectangle43.Location = new Vector(374.8205f, 400.7424f);
      this.rectangle43.Size = new FSize(25f, 25f);
      this.rectangle43.Style = "cube";
      this.rectangle43.TransformationReference = new TransformationReference(TransformationReferenceType.TopRight);
      this.rectangle44.Location = new Vector(374.5405f, 437.5424f);
      this.rectangle44.Size = new FSize(25f, 25f);
      this.rectangle44.Style = "cube";
      this.rectangle44.TransformationReference = new TransformationReference(TransformationReferenceType.MiddleRight);
      this.rectangle45.Location = new Vector(338.1205f, 474.5824f);
      this.rectangle45.Size = new FSize(25f, 25f);
      this.rectangle45.Style = "cube";
      this.rectangle45.TransformationReference = new TransformationReference(TransformationReferenceType.BottomCenter);
      this.Elements.AddRange(new Element[45]
      {
        (Element) this.rectangle1,
        (Element) this.rectangle2,
        (Element) this.rectangle3,
        (Element) this.rectangle4,
        (Element) this.rectangle5,
        (Element) this.rectangle6,
        (Element) this.rectangle7,
        (Element) this.rectangle8,
        (Element) this.rectangle9,
        (Element) this.rectangle10,
        (Element) this.rectangle11,
        (Element) this.rectangle12,
        (Element) this.rectangle13,
        (Element) this.rectangle14,
        (Element) this.rectangle15,
        (Element) this.rectangle16,
        (Element) this.rectangle17,
        (Element) this.rectangle18,
        (Element) this.rectangle19,
        (Element) this.rectangle20,
        (Element) this.rectangle21,
        (Element) this.rectangle22,
        (Element) this.rectangle23,
        (Element) this.rectangle24,
        (Element) this.rectangle25,
        (Element) this.rectangle26,
        (Element) this.rectangle27,
        (Element) this.rectangle28,
        (Element) this.rectangle29,
        (Element) this.rectangle30,
        (Element) this.rectangle31,
        (Element) this.rectangle32,
        (Element) this.rectangle33,
        (Element) this.rectangle34,
        (Element) this.rectangle35,
        (Element) this.rectangle36,
        (Element) this.rectangle37,
        (Element) this.rectangle38,
        (Element) this.rectangle39,
        (Element) this.rectangle40,
        (Element) this.rectangle41,
        (Element) this.rectangle42,
        (Element) this.rectangle43,
        (Element) this.rectangle44,
        (Element) this.rectangle45
      });
      gradientFill.Angle = 0.0f;
      gradientFill.BlendFocus = 0.45f;
      gradientFill.BlendFocusScale = 1f;
      gradientFill.EndColor = System.Drawing.Color.FromArgb(85, 166, 166);
      gradientFill.GammaCorrection = true;
      gradientFill.StartColor = System.Drawing.Color.FromArgb(64, 64, 64);
      gradientFill.WrapMode = System.Drawing.Drawing2D.WrapMode.Tile;
      this.Styles.Add(new Style("cube", new Stroke(System.Drawing.Color.FromArgb(57, 64, 64, 64)), (Fill) gradientFill, (TextAppearance) null, (RenderAppearance) null));
      this.EndInit();
    }
  }
}
