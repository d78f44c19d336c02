/*
 * Registers attached properties that XAML styles and templates can put on any element: image
 * sources and sizes, three text fragments, image visibility, an error flag, a corner radius, a
 * general boolean, and hyperlink focus, brush and weight. Each property has a static Get/Set pair
 * named after the registered name, which is how XAML resolves the attached attribute. Every
 * accessor accepts a null element: getters return a fixed fallback and setters do nothing.
 * Value-type getters unbox the stored object directly, which works because SetValue only accepts
 * values of the registered type.
 */
using System.Windows;
using System.Windows.Media;

namespace Prism.Setup.UX.Dependencies
{
    /// <summary>
    /// Only static members are declared, so the class acts as an owner type for the registrations
    /// rather than something to instantiate.
    /// </summary>
    public class DependencyProperties
    {
        /// <summary>
        /// The image sources default to null, so GetImage and GetHoverImage return null both for an
        /// unset element and for a null element.
        /// </summary>
        public static readonly DependencyProperty ImageProperty = DependencyProperty.RegisterAttached("Image", typeof(ImageSource), typeof(DependencyProperties), new PropertyMetadata(null));
        public static ImageSource GetImage(DependencyObject d) { if (d == null) { return null; } return d.GetValue(ImageProperty) as ImageSource; }
        public static void SetImage(DependencyObject d, ImageSource value) { if (d == null) { return; } d.SetValue(ImageProperty, value); }

        public static readonly DependencyProperty HoverImageProperty = DependencyProperty.RegisterAttached("HoverImage", typeof(ImageSource), typeof(DependencyProperties), new PropertyMetadata(null));
        public static ImageSource GetHoverImage(DependencyObject d) { if (d == null) { return null; } return d.GetValue(HoverImageProperty) as ImageSource; }
        public static void SetHoverImage(DependencyObject d, ImageSource value) { if (d == null) { return; } d.SetValue(HoverImageProperty, value); }

        /// <summary>
        /// With no metadata given, WPF uses the type default, so an unset height or width reads as
        /// 0.0, the same as the null-element fallback.
        /// </summary>
        public static readonly DependencyProperty ImageHeightProperty = DependencyProperty.RegisterAttached("ImageHeight", typeof(double), typeof(DependencyProperties));
        public static double GetImageHeight(DependencyObject d) { if (d == null) { return 0; } return (double)d.GetValue(ImageHeightProperty); }
        public static void SetImageHeight(DependencyObject d, double value) { if (d == null) { return; } d.SetValue(ImageHeightProperty, value); }
        public static readonly DependencyProperty ImageWidthProperty = DependencyProperty.RegisterAttached("ImageWidth", typeof(double), typeof(DependencyProperties));
        public static double GetImageWidth(DependencyObject d) { if (d == null) { return 0; } return (double)d.GetValue(ImageWidthProperty); }
        public static void SetImageWidth(DependencyObject d, double value) { if (d == null) { return; } d.SetValue(ImageWidthProperty, value); }

        /// <summary>
        /// An unset text property reads as null, but a null element yields string.Empty, so callers
        /// can receive either value.
        /// </summary>
        public static readonly DependencyProperty PreTextProperty = DependencyProperty.RegisterAttached("PreText", typeof(string), typeof(DependencyProperties));
        public static string GetPreText(DependencyObject d) { if (d == null) { return string.Empty; } return (string)d.GetValue(PreTextProperty); }
        public static void SetPreText(DependencyObject d, string value) { if (d == null) { return; } d.SetValue(PreTextProperty, value); }

        public static readonly DependencyProperty TextProperty = DependencyProperty.RegisterAttached("Text", typeof(string), typeof(DependencyProperties));
        public static string GetText(DependencyObject d) { if (d == null) { return string.Empty; } return (string)d.GetValue(TextProperty); }
        public static void SetText(DependencyObject d, string value) { if (d == null) { return; } d.SetValue(TextProperty, value); }

        public static readonly DependencyProperty PostTextProperty = DependencyProperty.RegisterAttached("PostText", typeof(string), typeof(DependencyProperties));
        public static string GetPostText(DependencyObject d) { if (d == null) { return string.Empty; } return (string)d.GetValue(PostTextProperty); }
        public static void SetPostText(DependencyObject d, string value) { if (d == null) { return; } d.SetValue(PostTextProperty, value); }


        /// <summary>
        /// An unset element reads as Visible, which is the enum's zero value, while a null element
        /// reads as Collapsed; the two paths disagree.
        /// </summary>
        public static readonly DependencyProperty ImageVisibilityProperty = DependencyProperty.RegisterAttached("ImageVisibility", typeof(Visibility), typeof(DependencyProperties));
        public static Visibility GetImageVisibility(DependencyObject d) { if (d == null) { return Visibility.Collapsed; } return (Visibility)d.GetValue(ImageVisibilityProperty); }
        public static void SetImageVisibility(DependencyObject d, Visibility value) { if (d == null) { return; } d.SetValue(ImageVisibilityProperty, value); }

        /// <summary>
        /// IsErrored reads as false when unset, which matches the null-element fallback.
        /// </summary>
        public static readonly DependencyProperty IsErroredProperty = DependencyProperty.RegisterAttached("IsErrored", typeof(bool), typeof(DependencyProperties));
        public static bool GetIsErrored(DependencyObject d) { if (d == null) { return false; } return (bool)d.GetValue(IsErroredProperty); }
        public static void SetIsErrored(DependencyObject d, bool value) { if (d == null) { return; } d.SetValue(IsErroredProperty, value); }

        /// <summary>
        /// The default CornerRadius has all four radii at zero, equal to the CornerRadius(0)
        /// returned for a null element.
        /// </summary>
        public static readonly DependencyProperty CustomRadiusProperty = DependencyProperty.RegisterAttached("CustomRadius", typeof(CornerRadius), typeof(DependencyProperties));
        public static CornerRadius GetCustomRadius(DependencyObject d) { if (d == null) { return new CornerRadius(0); } return (CornerRadius)d.GetValue(CustomRadiusProperty); }
        public static void SetCustomRadius(DependencyObject d, CornerRadius value) { if (d == null) { return; } d.SetValue(CustomRadiusProperty, value); }

        #region Is... properties

        /// <summary>
        /// This is a general-purpose boolean flag; it reads as false both when unset and for a null
        /// element.
        /// </summary>
        public static DependencyProperty IsProperty = DependencyProperty.RegisterAttached("Is", typeof(bool), typeof(DependencyProperties));
        public static bool GetIs(DependencyObject d) { if (d == null) { return false; } return (bool)d.GetValue(IsProperty); }
        public static void SetIs(DependencyObject d, bool value) { if (d == null) { return; } d.SetValue(IsProperty, value); }

        #endregion

        #region Hyperlink properties
        /// <summary>
        /// When unset, Focus reads as 0.0 from the type default, whereas a null element returns
        /// 0.5, so the fallback differs from the registered default.
        /// </summary>
        public static DependencyProperty FocusProperty = DependencyProperty.RegisterAttached("Focus", typeof(double), typeof(DependencyProperties));
        public static double GetFocus(DependencyObject d) { if (d == null) { return 0.5; } return (double)d.GetValue(FocusProperty); }
        public static void SetFocus(DependencyObject d, double value) { if (d == null) { return; } d.SetValue(FocusProperty, value); }

       
        /// <summary>
        /// An unset brush reads as null; only a null element receives Brushes.Transparent.
        /// </summary>
        public static DependencyProperty LinkForegroundProperty = DependencyProperty.RegisterAttached("LinkForeground", typeof(Brush), typeof(DependencyProperties));
        public static Brush GetLinkForeground(DependencyObject d) { if (d == null) { return Brushes.Transparent; } return (Brush)d.GetValue(LinkForegroundProperty); }
        /// <summary>
        /// The property is registered as Brush, and this setter takes a Brush, so a call passes
        /// the type check in SetValue.
        /// </summary>
        public static void SetLinkForeground(DependencyObject d, Brush value) { if (d == null) { return; } d.SetValue(LinkForegroundProperty, value); }


        public static DependencyProperty LinkWeightProperty = DependencyProperty.RegisterAttached("LinkWeight", typeof(FontWeight), typeof(DependencyProperties));
        public static FontWeight GetLinkWeight(DependencyObject d) { if (d == null) { return FontWeights.Normal; } return (FontWeight)d.GetValue(LinkWeightProperty); }
        public static void SetLinkWeight(DependencyObject d, FontWeight value) { if (d == null) { return; } d.SetValue(LinkWeightProperty, value); }

        #endregion
    }
}
