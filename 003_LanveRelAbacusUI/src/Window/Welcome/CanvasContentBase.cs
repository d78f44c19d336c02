/*
 * Positions content on a parent Canvas at fractions of the canvas size. Each element places itself
 * when it loads and again whenever RatioX or RatioY change after loading, and Layer is copied into
 * Panel.ZIndex so that higher layers draw on top. Relocate reads the canvas screen bounds and the
 * canvas transform to its window. If the element has no Canvas parent, or that transform is not a
 * MatrixTransform, SetNaN moves the element off-screen instead. CanvasImage adds an Image property
 * whose value becomes the Content, and constructors that build a sized Image from a URI.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Prism.Dravovex;

namespace LanveRel.Abacus.UI.Window.Welcome
{
    public abstract class CanvasContentBase : ContentControl
    {
        public static readonly DependencyProperty LayerProperty = DependencyProperty.Register("Layer", typeof(int), typeof(CanvasContentBase), new PropertyMetadata(0, Layer_Changed));
        public static readonly DependencyProperty RatioXProperty = DependencyProperty.Register("RatioX", typeof(double), typeof(CanvasImage), new PropertyMetadata(-0.5, Ratio_Changed));
        public static readonly DependencyProperty RatioYProperty = DependencyProperty.Register("RatioY", typeof(double), typeof(CanvasImage), new PropertyMetadata(-0.5, Ratio_Changed));

        /// <summary>
        /// This value is only stored and returned here, and Relocate does not read it.
        /// </summary>
        private Thickness _anchorMargins;

        public CanvasContentBase()
        {
            Loaded += CanvasContentBase_Loaded;
        }

        public CanvasContentBase(object content)
            : this()
        {
            Content = content;
        }

        public Thickness AnchorMargins
        {
            get { return _anchorMargins; }
            set { _anchorMargins = value; }
        }

        public Canvas Canvas
        {
            // This is null when the element's logical parent is not a Canvas, and Relocate then
            // falls back to SetNaN.
            get { return Parent as Canvas; }
        }

        public int Layer
        {
            get { return (int) GetValue(LayerProperty); }
            set { SetValue(LayerProperty, value); }
        }

        public double RatioX
        {
            get { return (double) GetValue(RatioXProperty); }
            set { SetValue(RatioXProperty, value); }
        }

        public double RatioY
        {
            get { return (double)GetValue(RatioYProperty); }
            set { SetValue(RatioYProperty, value); }
        }

        private static void Ratio_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var canvasImage = d as CanvasContentBase;
            // Before loading there is no laid-out canvas to measure, so the Loaded handler does
            // the first placement instead.
            if (!canvasImage.IsLoaded)
                return;

            canvasImage.Relocate();
        }

        private static void Layer_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Panel.SetZIndex(d as CanvasContentBase, (int)e.NewValue);
        }

        private void CanvasContentBase_Loaded(object sender, RoutedEventArgs e)
        {
            Relocate();
        }

        /// <summary>
        /// Virtual so that derived types can choose their own fallback when no placement can be
        /// computed.
        /// </summary>
        protected virtual void SetNaN()
        {
            // out of sight
            Canvas.SetTop(this, -1000);
            Canvas.SetLeft(this, -1000);
        }

        public virtual void Relocate()
        {
            var canvas = Canvas;
            
            if (canvas == null)
            {
                SetNaN();
                return;
            }

            var canvasBounds = Visuals.GetScreenBounds(canvas);
            var canvasElementBounds = Visuals.GetElementDesktopBounds(canvas);
            var transform = canvas.TransformToAncestor(System.Windows.Window.GetWindow(canvas)) as MatrixTransform;
            if (transform == null)
            {
                SetNaN();
                return;
            }
            var offsetTop = transform.Matrix.OffsetY;
            // Left is a plain fraction of the canvas width, so width 800 and RatioX 0.25 give 200.
            // Top first removes the canvas offset in the window and the element's own height:
            // height 600, offset 100, ActualHeight 50 and RatioY 0.5 give (600 - 100 - 50) * 0.5 =
            // 225.
            var left = canvasBounds.Width*RatioX;
            var top = (canvasBounds.Height - offsetTop -ActualHeight)*RatioY;

            Canvas.SetLeft(this, left);
            Canvas.SetTop(this, top);
        }
    }

    public class CanvasImage : CanvasContentBase
    {
        public static readonly DependencyProperty ImageProperty = DependencyProperty.Register(
            "Image", typeof (Image), typeof (CanvasImage), new PropertyMetadata(null, Image_Changed));

        public CanvasImage()
        {
            
        }
        
        public CanvasImage(string uri, UriKind kind, double w, double h) : this(new Uri(uri, kind), w, h)
        {
            
        }
        
        public CanvasImage(Uri uri, double w, double h) : this(GetImage(uri, w, h))
        {
            
        }

        public CanvasImage(Image image) : base(image)
        {
            
        }

        /// <summary>
        /// Builds an Image that shows a BitmapImage of the URI at a fixed width and height. The
        /// CanvasImage constructors hand it to the base as Content.
        /// </summary>
        private static Image GetImage(Uri uri, double w, double h)
        {
            var image = new Image();
            image.BeginInit();
            image.Source = new BitmapImage(uri);
            image.EndInit();
            image.Width = w;
            image.Height = h;
            return image;
        }
        
        private static void Image_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var canvasImage = d as CanvasImage;
            canvasImage.Content = e.NewValue;
            // Content is updated on every change. Relocation is skipped before load and on the
            // first assignment, when the old value is null.
            if (!canvasImage.IsLoaded || e.OldValue == null)
                return;
            
            canvasImage.Relocate();
        }
    }
}
