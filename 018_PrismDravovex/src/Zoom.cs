/*
 * Defines an inherited ZoomFactor dependency property that is clamped between _ZoomMin and
 * _ZoomMax. It also registers a tunneling ZoomFactorChanged routed event. The helpers convert
 * values between scaled and unscaled space: ZoomValue multiplies by the factor and DeZoomValue
 * divides by it. Each helper has an overload that reads the factor from a UIElement, falling back
 * to 1 when the element is null. Every member except the constructor is static.
 */
using System.Windows;

using Prism.Dravovex;
using Prism.Dravovex.Managers.Content;


namespace Prism.Dravovex
{
    public class Zoom
    {
        /// <summary>
        /// The coerce callback enforces these bounds, so the factor can only shrink content, never
        /// enlarge it past 1.0.
        /// </summary>
        public const float _ZoomMin = 0.3f;
        public const float _ZoomMax = 1.0f;
        public const float Default_ZoomDelta = 0.25f;

        #region ZoomFactor

        // Using a DependencyProperty as the backing store for ZoomFactor.  This enables animation, styling, binding, etc...;
        public static readonly DependencyProperty ZoomFactorProperty =
            DependencyProperty.Register("ZoomFactor", typeof(double), typeof(FrameworkElement),
                new FrameworkPropertyMetadata(1.0,
                FrameworkPropertyMetadataOptions.Inherits | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender,
                null,new CoerceValueCallback(ZoomFactor_Coerce)));

        // Set validation routines because propertychanged callbacks apply after the value
        // has already changed.  The difference is similar to this:
        // if (IsValid == false)
        //    return; 
        // Make modification..
        // VS
        // Make modifications..
        // if (IsValid == false)
        //   reset something..
        private static object ZoomFactor_Coerce(DependencyObject d, object value)
        {
            
            // Example: 0.1 becomes 0.3, 1.5 becomes 1.0 and 0.75 is kept.
            double val = (double)value;
            if (val < _ZoomMin) val = _ZoomMin;
            if (val > _ZoomMax) val = _ZoomMax;
            return val;       
        }
            
        #endregion

        #region ZoomFactorChangedEvent

        /// <summary>
        /// Fires when the zoom factor changes..
        /// </summary>
        public readonly static RoutedEvent ZoomFactorChangedEvent =
            EventManager.RegisterRoutedEvent("ZoomFactorChanged",
                RoutingStrategy.Tunnel, typeof(ZoomFactorHandler), typeof(Zoom));

        #endregion


        #region ServiceClass helpers.

        public static double TryGetZoomfactor(UIElement uiElement)
        {
            // A null element gets 1, which leaves values unchanged in both directions.
            if (uiElement == null) return 1;


            return (double)uiElement.GetValue(ZoomFactorProperty);
        }
        #endregion
        #region DeZoomValue

        /// <summary>
        /// Dividing undoes zooming: at factor 0.5, 100 becomes 200. A factor of 0 passed directly
        /// gives infinity or NaN.
        /// </summary>
        public static Size DeZoomValue(double x, double y, double zoomfactor)
        {
            return new Size(x / zoomfactor, y / zoomfactor);
        }

        public static Point DeZoomValue(Point pt, double zoomfactor)
        {
            return new Point(pt.X / zoomfactor, pt.Y / zoomfactor);
        }
        public static Size DeZoomValue(Size size, double zoomfactor)
        {
            return DeZoomValue(size.Width, size.Height, zoomfactor);
        }

        public static Rect DeZoomValue(Rect rect, double zoomfactor)
        {
            // Position and size are both scaled, so the rectangle scales about the origin.
            // Example: (10,20,30,40) dezoomed at 0.5 gives (20,40,60,80).
            return new Rect(DeZoomValue(rect.Location, zoomfactor), DeZoomValue(rect.Size, zoomfactor));
        }

        public static double DeZoomValue(double val, double zoomfactor)
        {
            return val / zoomfactor;
        }
        #endregion

        #region ZoomValue

        public static Size ZoomValue(double x, double y, double zoomfactor)
        {
            // Inverse of DeZoomValue: at factor 0.5, 200 becomes 100.
            return new Size(x * zoomfactor, y * zoomfactor);
        }
        public static Point ZoomValue(Point pt, double zoomfactor)
        {
            return new Point(pt.X * zoomfactor, pt.Y * zoomfactor);
        }
        public static Size ZoomValue(Size size, double zoomfactor)
        {
            return ZoomValue(size.Width, size.Height, zoomfactor);
        }

        public static Rect ZoomValue(Rect rect, double zoomfactor)
        {
            // Example: (10,20,30,40) zoomed at 0.5 gives (5,10,15,20).
            return new Rect(ZoomValue(rect.Location, zoomfactor), ZoomValue(rect.Size, zoomfactor));
        }

        public static double ZoomValue(double val, double zoomfactor)
        {
            return val * zoomfactor;
        }
        #endregion

        #region DeZoomValue

        public static Size DeZoomValue(double x, double y, UIElement uiElement)
        {
            // These overloads take the factor the element inherits, or 1 for a null element.
            return DeZoomValue(x, y, TryGetZoomfactor(uiElement));
        }

        public static Point DeZoomValue(Point pt, UIElement uiElement)
        {
            return DeZoomValue(pt, TryGetZoomfactor(uiElement));
        }
        public static Size DeZoomValue(Size size, UIElement uiElement)
        {
            return DeZoomValue(size, TryGetZoomfactor(uiElement));
        }

        public static Rect DeZoomValue(Rect rect, UIElement uiElement)
        {
            return DeZoomValue(rect, TryGetZoomfactor(uiElement));
        }

        public static double DeZoomValue(double val, UIElement uiElement)
        {
            return DeZoomValue(val, TryGetZoomfactor(uiElement));
        }
        #endregion

        #region ZoomValue

        public static Size ZoomValue(double x, double y, UIElement uiElement)
        {
            // Same element-based lookup as the DeZoomValue overloads.
            return ZoomValue(x, y, TryGetZoomfactor(uiElement));
        }
        public static Point ZoomValue(Point pt, UIElement uiElement)
        {
            return ZoomValue(pt, TryGetZoomfactor(uiElement));
        }
        public static Size ZoomValue(Size size, UIElement uiElement)
        {
            return ZoomValue(size, TryGetZoomfactor(uiElement));
        }

        public static Rect ZoomValue(Rect rect, UIElement uiElement)
        {
            return ZoomValue(rect, TryGetZoomfactor(uiElement));
        }

        public static double ZoomValue(double val, UIElement uiElement)
        {
            return ZoomValue(val, TryGetZoomfactor(uiElement));
        }
        #endregion

        #region Singleton Services
        public Zoom() { }



        #endregion
    }
}
