/*
 * Draws a canvas button with a single-line text label over a bevelled, gradient-filled body. With
 * AutoScale on, the button is resized to the measured text plus padding. With it off, the size is
 * kept and a left offset centers the text. Setting the text, font, padding or AutoScale remeasures
 * through UpdateSize. RecalcGraphicsPath builds the outer outline and an inset octagonal inner
 * path, and both draw overrides do nothing until that inner path exists. The text color depends on
 * Enabled and the mouse status, with an optional one-pixel edge around the text.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using LanveRel.Visualization.Canvas.Common;
using Prism.Runtime.Common.Drawing;

namespace LanveRel.Visualization.Canvas.GraphicElements {
  public class SITextButton: SIButtonBase {
    /// <summary>
    /// Added on each side of the text, on top of a fixed total margin of 8 pixels.
    /// </summary>
    protected int oHorizPadding=4;
    protected int oVertiPadding;
    protected Font oFont;
    protected string oText;
    protected Color oForeColor=Color.Black;
    protected Color oForeOverColor=Color.Black;
    protected Color oForeDownColor=Color.Black;
    private Color oFontEdgeColor=Color.Transparent;
    private bool oAutoScale=true;
    /// <summary>
    /// Left text position used only when AutoScale is off; set by UpdateSize.
    /// </summary>
    protected int oDeltaToCenterText;

    /// <summary>
    /// Null until the button has a positive size; the draw methods skip drawing while it is null.
    /// </summary>
    private GraphicsPath oInnerPath;

    public SITextButton(Canvas canvas): base(canvas) {
      DrawMask=false;
      oAutoScale=true;

      oText=String.Empty;
      oFont=new Font("Microsoft Sans Serif",8.25f);
      // Width starts at 0, so no inner path is built here.
      oSize=new Size(0,oFont.Height+oVertiPadding*2+8);
      oMouseOverPen=oBorderPen=null;
      AllowFocus=false;

      RecalcGraphicsPath();
    }

    public override void Dispose() {
      if(Disposed) return;
      // The font is disposed here, and the Font setter does not dispose the font it replaces.
      if(oFont!=null) oFont.Dispose();
      base.Dispose();
      oText=null;
    }

    public Color FontEdgeColor {
      get {
        return oFontEdgeColor;
      }
      set {
        oFontEdgeColor=value;
      }
    }

    public Color ForeMouseOverColor {
      get {
        return oForeOverColor;
      }
      set {
        oForeOverColor=value;
      }
    }

    public Color ForeMouseDownColor {
      get {
        return oForeDownColor;
      }
      set {
        oForeDownColor=value;
      }
    }

    public int HorizontalPadding {
      get {
        return oHorizPadding;
      }
      set {
        // Negative padding is rejected, and each change remeasures or resizes.
        if(value<0) throw new ArgumentException();
        oHorizPadding=value;
        UpdateSize();
      }
    }

    public int VerticalPadding {
      get {
        return oVertiPadding;
      }
      set {
        if(value<0) throw new ArgumentException();
        oVertiPadding=value;
        UpdateSize();
      }
    }

    public bool AutoScale {
      get {
        return oAutoScale;
      }
      set {
        oAutoScale=value;
        UpdateSize();
      }
    }

    private StringFormat CreateStringFormat() {
      // NoWrap keeps the label on one line, matching the single-line measurement.
      StringFormat sf=new StringFormat(StringFormatFlags.FitBlackBox|StringFormatFlags.NoWrap);
      if(IsRightToLeft()) {
        sf.FormatFlags|=StringFormatFlags.DirectionRightToLeft;
      }
      return sf;
    }

    private void UpdateSize() {
      Graphics g=oCanvas.CreateGraphics();
      StringFormat sf=CreateStringFormat();
      // A zero layout size measures the text without bounds.
      SizeF TextSize=g.MeasureString(oText,oFont,new SizeF(0,0),sf);
      sf.Dispose();
      g.Dispose();

      if(!oAutoScale) {
        // Example: width 100 and text 60 give 20; text wider than the button gives a negative
        // offset.
        oDeltaToCenterText=(int)Math.Ceiling((Width-TextSize.Width)/2);
      } else {
        // Example: text 50.2x13 with padding 4 and 0 gives ceiling(50.2+8+8)=67 by
        // ceiling(13+0+8)=21.
        Size=new Size((int)Math.Ceiling(TextSize.Width+2*oHorizPadding+8),(int)Math.Ceiling(TextSize.Height+2*oVertiPadding+8));
      }
    }

    public Color ForeColor {
      get {
        return oForeColor;
      }
      set {
        oForeColor=value;
      }
    }

    
    public Font Font {
      get {
        return oFont;
      }
      set {
        oFont=value;
        UpdateSize();
      }
    }

    public string Text {
      get {
        return oText;
      }
      set {
        oText=value;
        UpdateSize();
      }
    }

    protected override void OnSizeChanged(SizeChangedEventArgs e) {
      base.OnSizeChanged(e);
      // With AutoScale on, a resize does not remeasure; UpdateSize sets Size itself in that mode.
      if(!AutoScale) UpdateSize();
    }

    protected override void DrawObjectBorder(ExtendedGraphics eg) {
      if(oInnerPath==null) {
        return;
      }

      eg.Graphics.DrawPath(CPens.GetPen(0,ThemedColors.XPButtonBorder),oInnerPath);

    }

    protected override void DrawObjectBody(ExtendedGraphics eg) {
      if(oInnerPath==null) {
        return;
      }

      // A faint 45-degree gradient over the outer path goes under the vertical themed gradient of
      // the inner path.
      Color light=Color.FromArgb(120,255,255,255),dark=Color.FromArgb(20,128,128,128);
      LinearGradientBrush lgbOuter=new LinearGradientBrush(LocalRectangle,
                                                           dark,
                                                           light,45,false);
      eg.Graphics.FillPath(lgbOuter,oGraphicsPath);
      lgbOuter.Dispose();

      LinearGradientBrush lgb;
      lgb=new LinearGradientBrush(oInnerPath.GetBounds(),
                                  ThemedColors.XPButtonLight,
                                  ThemedColors.XPButtonDark,
                                  90,false);
      eg.Graphics.FillPath(lgb,oInnerPath);
      lgb.Dispose();

      Region rgnMouseOver;
      if(oMouseOver) {
        rgnMouseOver=new Region(oInnerPath);
        // Only a band of about 4 pixels inside the inner path gets the hover gradient, because the
        // inset rectangle is cut out.
        rgnMouseOver.Exclude(new RectangleF(4.5f,4.5f,Width-8.5f,Height-8.5f));
        lgb=new LinearGradientBrush(oInnerPath.GetBounds(),
                                    CColors.XPButtonMouseOverLight,
                                    CColors.XPButtonMouseOverDark,90,false);
        DrawingTools.FillRegion(eg.Graphics,lgb,rgnMouseOver);
        lgb.Dispose();
      }

      StringFormat sf=CreateStringFormat();
      Rectangle rect=LocalRectangle;

      // Example: width 67 and horizontal padding 4 give X 9 and width 51.
      rect.X+=oHorizPadding+5;
      rect.Y+=oVertiPadding+5;
      rect.Height-=2*oVertiPadding+8;
      rect.Width-=2*oHorizPadding+8;
      // Without AutoScale, X is replaced by the centering offset, while the width stays reduced.
      if(!AutoScale) rect.X=oDeltaToCenterText;
      Brush BrushText;
      // The down and hover colors override ForeColor, and a disabled button always uses the
      // dark-dark control color.
      if(Enabled) {
        BrushText=CBrushes.GetSolidBrush(oForeColor);
        switch(ButtonStatus) {
          case MouseStatus.Down:
          BrushText=CBrushes.GetSolidBrush(oForeDownColor);
          break;
          case MouseStatus.Over:
          BrushText=CBrushes.GetSolidBrush(oForeOverColor);
          break;
        }
      } else {
        BrushText=CBrushes.GetSolidBrush(CColors.ControlDarkDark);
      }
      eg.SaveSettings();
      eg.Graphics.SmoothingMode=SmoothingMode.None;
      // The edge is drawn by painting the text at +1,+1 and -1,-1 in the edge color. The rectangle
      // is then restored, and the main text is drawn on top.
      if(!oFontEdgeColor.Equals(Color.Transparent)) {
        rect.X+=1;
        rect.Y+=1;
        SolidBrush fontedgebrush=CBrushes.GetSolidBrush(oFontEdgeColor);
        eg.Graphics.DrawString(oText,oFont,fontedgebrush,rect,sf);
        rect.X-=2;
        rect.Y-=2;
        eg.Graphics.DrawString(oText,oFont,fontedgebrush,rect,sf);
        rect.X+=1;
        rect.Y+=1;
      }
      eg.Graphics.DrawString(oText,oFont,BrushText,rect,sf);
      sf.Dispose();

      eg.RestoreSettings();
    }

    /// <summary>
    /// The outer outline is the full rectangle with 1-pixel cut corners. The inner octagon is inset
    /// 2 pixels with 2-pixel chamfers, so a 60x21 button spans (2,4) to (58,17). Bounds are updated
    /// only when the size is positive.
    /// </summary>
    protected override void RecalcGraphicsPath() {
      if(oGraphicsPath!=null) oGraphicsPath.Dispose();
      oGraphicsPath=new GraphicsPath();
      if(Width>0&&Height>0) {
        Point[] points=new Point[]{
                                    new Point(4,2),
                                    new Point(Width-4,2),
                                    new Point(Width-2,4),
                                    new Point(Width-2,Height-4),
                                    new Point(Width-4,Height-2),
                                    new Point(4,Height-2),
                                    new Point(2,Height-4),
                                    new Point(2,4),
                                    new Point(4,2)
                                  };
        oInnerPath=new GraphicsPath();
        oInnerPath.AddPolygon(points);
        oInnerPath.CloseFigure();

        oGraphicsPath.AddLine(1,0,Width-1,0);
        oGraphicsPath.AddLine(Width,1,Width,Height-1);
        oGraphicsPath.AddLine(Width-1,Height,1,Height);
        oGraphicsPath.AddLine(0,Height-1,0,1);
        oGraphicsPath.CloseFigure();

        oPathBounds=oGraphicsPath.GetBounds();
      }
    }
  }
}
