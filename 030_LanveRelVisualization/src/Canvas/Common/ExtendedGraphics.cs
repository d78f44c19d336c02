using System;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.Layers;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.Resources;
using Rectangle = System.Drawing.Rectangle;


namespace LanveRel.Visualization.Canvas.Common
{
  /// <summary>
  /// Helper class to aid the project in the rendering of all different diagram elements
  /// </summary>
  public class ExtendedGraphics : IDisposable
  {
    #region Constructors
    /// <summary>
    /// Builds the two arrow shapes once per process and shares them among all instances; they are
    /// never disposed.
    /// </summary>
    static ExtendedGraphics()
    {
      // Points for a downward chevron inside a 6 by 3 box: out to (3,3) and back up to (6,0).
      oArrowPoints = new Point[] { new Point( 0, 0 ), new Point( 3, 3 ), new Point( 6, 0 ) };
      // The same chevron turned upward, used while the mouse is held down outside the arrow.
      oOppositeArrowPoints = new Point[] { new Point( 0, 3 ), new Point( 3, 0 ), new Point( 6, 3 ) };
      InitArrowRelated();
    }

    /// <summary>
    /// constructor protected, use a creator method to obtain an ExtendedGraphics object
    /// <seealso name="ExtendedGraphics.CreateForScreen">ExtendedGraphics.CreateForScreen</seealso>
    /// <seealso name="ExtendedGraphics.CreateForPrint">ExtendedGraphics.CreateforPrint</seealso>
    /// </summary>
    /// <param name="graphics">System.Drawing.Graphics object to use for transforming operations</param>
    /// <param name="clipRectangle">a clipping rectangle, System.Drawing.ClipingRectangle object
    /// of the graphics object</param>
    /// <param name="canvasTheme"><see cref="Theme"/> object for all the diagram elements to use.
    /// can be set to null to have elements use their own theme</param>
    protected ExtendedGraphics( Graphics graphics, Rectangle clipRectangle, Theme canvasTheme )
    {
      // Throws at once on a null Graphics, so every later member can use _graphics without
      // checking it.
      PrismNullArgumentException.VerifyNotNull( graphics, "graphics" );
      _graphics = graphics;
      _clipRec = clipRectangle;
      _theme = canvasTheme;
    }
    #endregion

    #region static methods
    /// <summary>
    /// Creates the ExtendedGraphcis object required for printing.
    /// </summary>
    /// <param name="graphics">System.Drawing.Graphics object to use for transforming operations</param>
    /// <param name="clipRectangle">The clipping rectangle, use PrintPageEventArgs.MarginBounds from your
    /// page's PrintPageEventArgs object</param>
    /// <param name="canvasTheme">canvas theme to used by all the diagram elements. If null, iElement will use their own theme</param>
    /// <returns>A new ExtendedGraphics object</returns>
    public static ExtendedGraphics CreateForPrint( Graphics graphics, Rectangle clipRectangle, Theme canvasTheme )
    {
      ExtendedGraphics eg = new ExtendedGraphics( graphics, clipRectangle, canvasTheme );
      // Printing turns off anti-aliasing and pixel offset and uses 1-bit grid-fitted text, with
      // backup and default set to the same value so RestoreSettings and RestoreDefaults agree.
      eg._backupSmoothingMode = eg._defaultSmoothingMode = SmoothingMode.None;
      eg._backupTextRenderingHint = eg._defaultTextRenderingHint = TextRenderingHint.SingleBitPerPixelGridFit;
      eg._backupPixelOffSetMode = eg._defaultPixelOffSetMode = PixelOffsetMode.None;
      eg._defaultCompositionQuality = Canvas.CanvasCompositionQuality;
      eg._defaultCompositionMode = Canvas.CanvasCompositingMode;
      // Printing hands text box content to rich edit drawing instead of drawing their images.
      eg.UseCustomRichEditDrawing = true;	//All exceptions raised when using DrawImage when using TextBoxBase controls
      //Workaround to this is drawing TextBoxBase images using a RichTextBox control
      //and the Printing functionality avaiable on it.
      eg.RestoreDefaults();

      return eg;
    }

    /// <summary>
    /// Creates the ExtendedGraphcis object required for capturing screen snapshots.
    /// </summary>
    /// <param name="graphics">System.Drawing.Graphics object to use for transforming operations</param>
    /// <param name="clipRectangle">The clipping rectangle, the size of image captured</param>
    /// <param name="canvasTheme">canvas theme to be used by all the diagram elements. iElements will use their
    /// own theme if this is null.</param>
    /// <returns>A new ExtendedGraphics object</returns>
    public static ExtendedGraphics CreateForCapture( Graphics graphics, Rectangle clipRectangle, Theme canvasTheme )
    {
      ExtendedGraphics eg = new ExtendedGraphics( graphics, clipRectangle, canvasTheme );

      // Capture takes the canvas-wide quality settings, the same as screen drawing.
      eg._backupSmoothingMode = eg._defaultSmoothingMode = Canvas.CanvasSmoothingMode;
      eg._backupTextRenderingHint = eg._defaultTextRenderingHint = Canvas.CanvasTextRenderingHint;
      eg._backupPixelOffSetMode = eg._defaultPixelOffSetMode = Canvas.CanvasPixelOffsetMode;
      eg._defaultCompositionQuality = Canvas.CanvasCompositionQuality;
      eg._defaultCompositionMode = Canvas.CanvasCompositingMode;
      eg.RestoreDefaults();

      return eg;
    }

    /// <summary>
    /// Creates the ExtendedGraphcis object required for drawing on screen
    /// </summary>
    /// <param name="graphics">System.Drawing.Graphics object to use for transforming operations</param>
    /// <param name="clipRectangle">The clipping rectangle, System.Drawing.Rectangle object
    /// for the graphics object to be used</param>
    ///  <param name="canvasTheme">canvas theme to be used by all the diagram elements. iElements will use their
    /// own theme if this is null.</param>
    /// <returns>A new ExtendedGraphics object</returns>
    public static ExtendedGraphics CreateForScreen( Graphics graphics, Rectangle clipRectangle, Theme canvasTheme )
    {
      ExtendedGraphics eg = new ExtendedGraphics( graphics, clipRectangle, canvasTheme );
      eg._backupSmoothingMode = eg._defaultSmoothingMode = Canvas.CanvasSmoothingMode;
      eg._backupTextRenderingHint = eg._defaultTextRenderingHint = Canvas.CanvasTextRenderingHint;
      eg._backupPixelOffSetMode = eg._defaultPixelOffSetMode = Canvas.CanvasPixelOffsetMode;
      eg._defaultCompositionQuality = Canvas.CanvasCompositionQuality;
      eg._defaultCompositionMode = Canvas.CanvasCompositingMode;
      eg.RestoreDefaults();

      return eg;
    }
    #endregion

    #region IDisposable Members
    /// <summary>
    /// Disposes the wrapped Graphics as well, so do not wrap a Graphics owned by something else,
    /// such as the one passed to a Paint handler.
    /// </summary>
    public void Dispose()
    {
      if ( _graphics != null )
        _graphics.Dispose();
      _graphics = null;
      _theme = null;
    }
    #endregion

    #region normal methods
    /// <summary>
    /// Compositing mode and quality are reset here but are not saved or restored by SaveSettings
    /// and RestoreSettings.
    /// </summary>
    public void RestoreDefaults()
    {
      _graphics.SmoothingMode = _defaultSmoothingMode;
      _graphics.TextRenderingHint = _defaultTextRenderingHint;
      _graphics.CompositingMode = _defaultCompositionMode;
      _graphics.CompositingQuality = _defaultCompositionQuality;
      _graphics.PixelOffsetMode = _defaultPixelOffSetMode;
    }

    public static void DrawDropDownArrow( Canvas canvas, ExtendedGraphics eg, MouseStatus stat )
    {
      if ( canvas == null )
        throw Exceptions.NullReference( "canvas" );
      Pen pen = CPens.ComboArrowDefault;
      GraphicsPath gp = oArrowPath;
      // MouseDownOut and MouseUp pick the hover pen; any other status, MouseOut included, keeps
      // the default pen and the downward path.
      if ( stat == MouseStatus.MouseDownOut ) // invert direction
      {
        pen = CPens.ComboArrowMouseOver;
        gp = oOppositeArrowPath;
      }
      else if ( stat == MouseStatus.MouseUp )
      {
        pen = CPens.ComboArrowMouseOver;
        gp = oArrowPath;
      }
      // Draws at the current origin; use the overload with dx and dy to place the arrow.
      eg.Graphics.DrawPath( pen, gp );
    }

    public static void DrawDropDownArrow( Canvas canvas, ExtendedGraphics eg, MouseStatus stat, int dx, int dy )
    {
      // Keeps a copy of the transform so the translation can be undone even though it is applied
      // to the shared Graphics.
      System.Drawing.Drawing2D.Matrix mtxOld = eg.Graphics.Transform.Clone();
      eg.Graphics.TranslateTransform( dx, dy );
      DrawDropDownArrow( canvas, eg, stat );
      // Restores the transform, but this is skipped if the inner draw throws.
      eg.Graphics.Transform = mtxOld;
    }
    #endregion

    #region internal functionality
    /// <summary>
    /// Draw clipped image, clip the input image based on the canvas client rec area
    /// </summary>
    /// <param name="canvas"></param>
    /// <param name="img"></param>
    /// <param name="cloc"></param>
    public virtual void DrawClippedImage( Canvas canvas, Image img, Point cloc )
    {
      // A null image draws nothing and is not treated as an error.
      if ( img == null ) return;
      Rectangle rec = new Rectangle( Point.Empty, img.Size );
      Rectangle recC = canvas.CurrentDisplayRectangleInCanvasWorld;
      // Grows the visible area by 4 units on each side, so a 100-wide view becomes 108 wide
      // starting 4 to the left, which hides seams at the edges.
      recC.X -= _ExtraClippingMargin;
      recC.Y -= _ExtraClippingMargin;
      recC.Width += _ExtraClippingMargin * 2;
      recC.Height += _ExtraClippingMargin * 2;

      // Edges are compared in canvas units through DeZoom, and the overflow is turned back into
      // image pixels with Zoom, because the image is in zoomed pixels.
      if ( cloc.X + canvas.DeZoom( rec.Width ) > recC.Right )
        rec.Width = canvas.Zoom( recC.Right - cloc.X );
      if ( cloc.Y + canvas.DeZoom( rec.Height ) > recC.Bottom )
        rec.Height = canvas.Zoom( recC.Bottom - cloc.Y );

      // Crops the left or top part that lies before the view, moving the source start and cutting
      // the width by the same amount.
      if ( cloc.X < recC.X )
      {
        rec.X = canvas.Zoom( recC.X - cloc.X );
        rec.Width -= rec.X;
      }
      if ( cloc.Y < recC.Y )
      {
        rec.Y = canvas.Zoom( recC.Y - cloc.Y );
        rec.Height -= rec.Y;
      }

      // The same rectangle is used as both source and destination, so the visible part stays at
      // its own offset inside the image.
      Graphics.DrawImage( img, rec, rec,
        GraphicsUnit.Pixel );
    }

    /// <summary>
    /// Draws the placeholder shown for an element that fails to render: a light fill, a red border
    /// with a red cross, and a centered bug icon.
    /// </summary>
    public void DrawErrorElement( Rectangle rec )
    {
      _graphics.FillRectangle( Brushes.WhiteSmoke, rec );
      _graphics.DrawRectangle( Pens.Red, rec );
      _graphics.DrawLine( Pens.Red, rec.Left, rec.Top, rec.Right, rec.Bottom );
      _graphics.DrawLine( Pens.Red, rec.Left, rec.Bottom, rec.Right, rec.Top );
      Image img = ResourceExtractor.GetImage( "Visualization.bug.png" );
      Rectangle rect = new Rectangle( Point.Empty, img.Size );
      Rectangle recBug = new Rectangle( Point.Empty, img.Size );
      // If the box is smaller than the icon in either direction, the icon is shrunk to a square
      // that fits the shorter side; for example, a 40 by 10 box gives a 10 by 10 icon.
      if ( rec.Height < img.Height || rec.Width < img.Width )
      {
        int s1 = Math.Min( rec.Height, rec.Width );
        recBug.Size = new Size( s1, s1 );
      }
      // Centers the icon and uses integer division, so an odd leftover space places it one pixel
      // toward the top left.
      recBug.Location = new Point( rec.X + ( rec.Width - recBug.Width ) / 2
        , rec.Y + ( rec.Height - recBug.Height ) / 2 );
      _graphics.DrawImage( img
          , recBug
          , rect
          , GraphicsUnit.Pixel );
    }

    protected static void InitArrowRelated()
    {
      oArrowPath = new GraphicsPath();
      // Tension 0.3 gives the three points a gently rounded tip rather than a sharp V.
      oArrowPath.AddCurve( oArrowPoints, 0.3f );
      oOppositeArrowPath = new GraphicsPath();
      oOppositeArrowPath.AddCurve( oOppositeArrowPoints, 0.3f );
    }

    #endregion

    #region Properties
    public CompositingQuality DefaultCompositionQuality
    {
      get { return _defaultCompositionQuality; }
      set { _defaultCompositionQuality = value; }
    }
    public CompositingMode DefaultCompositionMode
    {
      get { return _defaultCompositionMode; }
      set { _defaultCompositionMode = value; }
    }
    public PixelOffsetMode DefaultPixelOffsetMode
    {
      get { return _defaultPixelOffSetMode; }
      set
      {
        _defaultPixelOffSetMode = value;
      }
    }
    public SmoothingMode DefaultSmoothingMode
    {
      get { return _defaultSmoothingMode; }
      set { _defaultSmoothingMode = value; }
    }
    public TextRenderingHint DefaultTextRenderingHint
    {
      get { return _defaultTextRenderingHint; }
      set { _defaultTextRenderingHint = value; }
    }

    /// <summary>
    /// returns Theme associated with this draw-space
    /// </summary>
    public Theme Theme
    {
      get { return _theme; }
    }

    /// <summary>
    /// returns the tranformation matrix wrt the ClipRectangle
    /// Transformations are saved by the user.
    /// </summary>
    public Matrix OriginTransformation
    {
      // Returns a copy, so callers can change it freely; this throws if no transform has been set.
      get { return _originTransform.Clone(); }
      set { _originTransform = value; }
    }

    public Graphics Graphics
    {
      get { return _graphics; }
    }

    public Rectangle ClipRectangle
    {
      get { return _clipRec; }
      set { _clipRec = value; }
    }

    public bool UseCustomRichEditDrawing
    {
      get { return _useCustomRichEditDrawing; }
      set { _useCustomRichEditDrawing = value; }
    }

    public GraphicElementsCollection Layers
    {
      get { return _layers; }
      set { _layers = value; }
    }
    #endregion

    #region setting functionality
    /// <summary>
    /// Only smoothing, pixel offset and text hint are saved; one backup slot means nested Save
    /// calls overwrite each other.
    /// </summary>
    public void SaveSettings()
    {
      _backupSmoothingMode = _graphics.SmoothingMode;
      _backupPixelOffSetMode = _graphics.PixelOffsetMode;
      _backupTextRenderingHint = _graphics.TextRenderingHint;
    }

    public void RestoreSettings()
    {
      _graphics.SmoothingMode = _backupSmoothingMode;
      _graphics.PixelOffsetMode = _backupPixelOffSetMode;
      _graphics.TextRenderingHint = _backupTextRenderingHint;
    }
    #endregion

    #region internal variables
    private const int _ExtraClippingMargin = 4;

    private SmoothingMode _backupSmoothingMode;
    private PixelOffsetMode _backupPixelOffSetMode;
    private TextRenderingHint _backupTextRenderingHint;

    private CompositingQuality _defaultCompositionQuality;
    private CompositingMode _defaultCompositionMode;
    private PixelOffsetMode _defaultPixelOffSetMode;
    private SmoothingMode _defaultSmoothingMode;
    private TextRenderingHint _defaultTextRenderingHint;

    private bool _useCustomRichEditDrawing = false;
    private Theme _theme;

    private Graphics _graphics;
    private Rectangle _clipRec;
    private Matrix _originTransform;//transform associated with the underlying original graphics payer
    private GraphicElementsCollection _layers;

    protected static GraphicsPath oArrowPath;
    protected static GraphicsPath oOppositeArrowPath;
    protected static Point[] oArrowPoints;
    protected static Point[] oOppositeArrowPoints;
    #endregion
  }
}
