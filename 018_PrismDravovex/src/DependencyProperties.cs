/*
 * Declares the dependency properties shared across the editor. These are tree-inherited references
 * (adorner, content, transform), a read-only visible rectangle, a clamped grid size with a
 * point-fitting helper, mouse positions for drag and drop, and attached properties for button
 * images, text and help links. Most attached properties have static Get/Set pairs that wrap
 * GetValue/SetValue, and many of those accessors treat a null target as a no-op or return the
 * property's default. DH_Roots reads TransformRef, AdornerRef, GridSize and the mouse-position
 * properties from the drag host, so a roots drag only starts once those references are set on, or
 * inherited by, that host. A multi-value converter derives combo box watermark visibility from
 * WaterMark and the current selection.
 */
namespace Prism.Dravovex {

    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    using Prism.Runtime.Base;
    using Prism.Runtime.Common;

    public class DependencyProperties {

        #region UIElement Attached Properties

        /// <summary>
        /// Registered with Register and owner type UIElement rather than as an attached property,
        /// so values are read through GetValue on a UIElement. The Inherits flag lets every
        /// descendant of the element where it is set see the same reference.
        /// </summary>
        public static readonly DependencyProperty AdornerRefProperty = DependencyProperty.Register(
            "AdornerRef",
            typeof(UIElement),
            typeof(UIElement),
            new FrameworkPropertyMetadata(
                null,
                FrameworkPropertyMetadataOptions.Inherits
                )
            );
        public static readonly DependencyProperty ContentRefProperty = DependencyProperty.Register(
            "ContentRef",
            typeof(UIElement),
            typeof(UIElement),
            new FrameworkPropertyMetadata(
                null,
                FrameworkPropertyMetadataOptions.Inherits
                )
            );
        /// <summary>
        /// DH_Roots measures mouse positions relative to this element. InitiateRootsDrag silently
        /// does nothing when a host has no TransformRef.
        /// </summary>
        public static readonly DependencyProperty TransformRefProperty = DependencyProperty.Register(
            "TransformRef",
            typeof(UIElement),
            typeof(UIElement),
            new FrameworkPropertyMetadata(
                null,
                FrameworkPropertyMetadataOptions.Inherits
                )
            );
        /// <summary>
        /// The key is internal, so only this assembly can set VisibleRect. Everyone else reads it
        /// through the public VisibleRectProperty below. Until it is set, it reads Rect.Empty.
        /// </summary>
        internal static readonly DependencyPropertyKey VisibleRectPropertyKey = DependencyProperty.RegisterReadOnly(
            "VisibleRect",
            typeof(Rect),
            typeof(UIElement),
            new PropertyMetadata(Rect.Empty)
            );
        public static readonly DependencyProperty VisibleRectProperty = VisibleRectPropertyKey.DependencyProperty;

        #endregion

        // - - -

        #region DependencyProperties.TopMarginAttached

        public static readonly DependencyProperty ForcedTopMarginProperty = DependencyProperty.RegisterAttached(
            "ForcedTopMargin",
            typeof(double),
            typeof(DependencyProperties),
            new FrameworkPropertyMetadata(
                0.0,
                (DependencyObject d, DependencyPropertyChangedEventArgs e) => {
                    // Runs only when the effective ForcedTopMargin value changes. Setting 0 on an
                    // element still at the default leaves Margin alone, and later direct edits to
                    // Margin are not reverted.
                    var fe = d as FrameworkElement;
                    // Only the top side is replaced through ThicknessTools.SetTop, so the left,
                    // right and bottom margins survive.
                    fe.Margin = ThicknessTools.SetTop(fe.Margin, (double) e.NewValue);
                }
                )
            );
        public static double GetForcedTopMargin(DependencyObject d) {
            return (double) d.GetValue(ForcedTopMarginProperty);
        }
        public static void SetForcedTopMargin(DependencyObject d, double value) {
            d.SetValue(ForcedTopMarginProperty, value);
        }

        #endregion

        // - - -

        #region Attached Content

        public static readonly DependencyProperty AttachedContentProperty = DependencyProperty.RegisterAttached(
            "AttachedContent",
            typeof(UIElement),
            typeof(DependencyProperties),
            new FrameworkPropertyMetadata((PropertyChangedCallback) null)
            );
        public static UIElement GetAttachedContent(DependencyObject d) {
            return d.GetValue(AttachedContentProperty) as UIElement;
        }
        public static void SetAttachedContent(DependencyObject d, UIElement value) {
            d.SetValue(AttachedContentProperty, value);
        }

        #endregion

        #region Attached Caption

        public static readonly DependencyProperty AttachedCaptionProperty = DependencyProperty.RegisterAttached(
            "AttachedCaption",
            typeof(UIElement),
            typeof(DependencyProperties),
            new FrameworkPropertyMetadata((PropertyChangedCallback) null)
            );
        public static UIElement GetAttachedCaption(DependencyObject d) {
            return d.GetValue(AttachedCaptionProperty) as UIElement;
        }
        public static void SetAttachedCaption(DependencyObject d, UIElement value) {
            d.SetValue(AttachedCaptionProperty, value);
        }

        #endregion

        #region GridSize

        /// <summary>
        /// Default 8. Every assigned value passes through GridSize_Coerce before FitToGridSize
        /// reads it.
        /// </summary>
        public static readonly DependencyProperty GridSizeProperty = DependencyProperty.Register(
            "GridSize",
            typeof(int),
            typeof(UIElement),
            new FrameworkPropertyMetadata(
                8,
                null,
                GridSize_Coerce
                )
            );
        /// <summary>
        /// Clamps to the range 0..256, for example 300 becomes 256 and -4 becomes 0. A value of 0
        /// turns grid fitting off in FitToGridSize.
        /// </summary>
        private static object GridSize_Coerce(DependencyObject d, object value) {
            var gs = (int) value;
            if(gs < 0) {
                gs = 0;
            }
            if(gs > 256) {
                gs = 256;
            }
            return gs;
        }
        /// <summary>
        /// Snaps a movement or position to multiples of the host's GridSize. For example, with a
        /// grid of 8, (13, 3) gives w 1.625 and h 0.375, so the result is (16, 0). A grid of 0
        /// returns the point unchanged.
        /// </summary>
        public static Point FitToGridSize(Point p, UIElement uiElement) {
            var gs = (int) uiElement.GetValue(GridSizeProperty);
            if(gs == 0) {
                return p;
            }
            // Expresses each coordinate in grid cells.
            var w = p.X/gs;
            var h = p.Y/gs;

            // Anything under one full cell is dropped, so 0.5 to 0.99 of a cell can't round up.
            // With a grid of 8, X = 6 gives 0.75 and becomes 0, not 8.
            if(Math.Abs(w) < 1) {
                w = 0;
            }
            if(Math.Abs(h) < 1) {
                h = 0;
            }
            // Math.Round uses round-half-to-even, so 12/8 = 1.5 rounds to 2 (16) and 20/8 = 2.5
            // also rounds to 2 (16). Negative values mirror this: -13/8 gives -16. The int casts
            // keep whole-pixel coordinates.
            return new Point((int) Math.Round(Math.Round(w)*gs), (int) Math.Round(Math.Round(h)*gs));
        }

        #endregion

        // - - -

        #region Drag and Drop

        public static readonly DependencyProperty LastMouseDownPositionProperty = DependencyProperty.Register(
            "LastMouseDownPosition",
            typeof(Point),
            typeof(UIElement),
            new FrameworkPropertyMetadata(Points.MinPoint)
            );
        /// <summary>
        /// DH_Roots.TryInitiateSelectionDrag compares LastMousePosition with LastMouseDownPosition
        /// on the host to decide whether the pointer has moved far enough to start a drag. This
        /// class only declares these properties and never writes them.
        /// </summary>
        public static readonly DependencyProperty LastMousePositionProperty = DependencyProperty.Register(
            "LastMousePosition",
            typeof(Point),
            typeof(UIElement),
            new FrameworkPropertyMetadata(Points.MinPoint)
            );
        public static readonly DependencyProperty LastMouseMovementDeltaProperty = DependencyProperty.Register(
            "LastMouseMovementDelta",
            typeof(Point),
            typeof(UIElement),
            new FrameworkPropertyMetadata(Points.MinPoint)
            );

        #endregion

        // - - -

        #region  ElementButton layout visualization

        // - - - boolean flag to indicate Main layout visual asset to be down...

        public static readonly DependencyProperty IsLoadingProperty = DependencyProperty.RegisterAttached(
            "IsLoading",
            typeof(bool),
            typeof(DependencyProperties),
            new PropertyMetadata(false)
            );
        /// <summary>
        /// A null target reads as false instead of throwing.
        /// </summary>
        public bool GetIsLoading(DependencyObject d) {
            if(d == null) {
                return false;
            }
            return (bool) d.GetValue(IsLoadingProperty);
        }
        public static void SetIsLoading(DependencyObject d, bool value) {
            if(d == null) {
                return;
            }
            d.SetValue(IsLoadingProperty, value);
        }

        // - - - the image to appear rendered inside...

        public static readonly DependencyProperty ImageProperty = DependencyProperty.RegisterAttached(
            "Image",
            typeof(ImageSource),
            typeof(DependencyProperties),
            new PropertyMetadata((PropertyChangedCallback) null)
            );
        /// <summary>
        /// Image, HoverImage and Image2 only store ImageSource values and have no change callback.
        /// Their getters return null for a null target.
        /// </summary>
        public static ImageSource GetImage(DependencyObject d) {
            if(d == null) {
                return null;
            }
            return d.GetValue(ImageProperty) as ImageSource;
        }
        public static void SetImage(DependencyObject d, ImageSource value) {
            if(d == null) {
                return;
            }
            d.SetValue(ImageProperty, value);
        }

        // - - - image to appear on hover...

        public static readonly DependencyProperty HoverImageProperty = DependencyProperty.RegisterAttached(
            "HoverImage",
            typeof(ImageSource),
            typeof(DependencyProperties),
            new PropertyMetadata((PropertyChangedCallback) null)
            );
        public static ImageSource GetHoverImage(DependencyObject d) {
            if(d == null) {
                return null;
            }
            return d.GetValue(HoverImageProperty) as ImageSource;
        }
        public static void SetHoverImage(DependencyObject d, ImageSource value) {
            if(d == null) {
                return;
            }
            d.SetValue(HoverImageProperty, value);
        }

        // - - - image to appear on enabled...

        public static readonly DependencyProperty Image2Property = DependencyProperty.RegisterAttached(
            "Image2",
            typeof(ImageSource),
            typeof(DependencyProperties),
            new PropertyMetadata((PropertyChangedCallback) null)
            );
        public static ImageSource GetImage2(DependencyObject d) {
            if(d == null) {
                return null;
            }
            return d.GetValue(Image2Property) as ImageSource;
        }
        public static void SetImage2(DependencyObject d, ImageSource value) {
            if(d == null) {
                return;
            }
            d.SetValue(Image2Property, value);
        }

        // - - - image height...

        public static readonly DependencyProperty ImageHeightProperty = DependencyProperty.RegisterAttached(
            "ImageHeight",
            typeof(double),
            typeof(DependencyProperties)
            );
        /// <summary>
        /// Registered without metadata, so the default is 0.0. A null target also reads as 0.
        /// </summary>
        public static double GetImageHeight(DependencyObject d) {
            if(d == null) {
                return 0;
            }
            return (double) d.GetValue(ImageHeightProperty);
        }
        public static void SetImageHeight(DependencyObject d, double value) {
            if(d == null) {
                return;
            }
            d.SetValue(ImageHeightProperty, value);
        }

        // - - - image width...

        public static readonly DependencyProperty ImageWidthProperty = DependencyProperty.RegisterAttached(
            "ImageWidth",
            typeof(double),
            typeof(DependencyProperties)
            );
        public static double GetImageWidth(DependencyObject d) {
            if(d == null) {
                return 0;
            }
            return (double) d.GetValue(ImageWidthProperty);
        }
        public static void SetImageWidth(DependencyObject d, double value) {
            if(d == null) {
                return;
            }
            d.SetValue(ImageWidthProperty, value);
        }

        // - - - Title...

        public static readonly DependencyProperty TitleProperty = DependencyProperty.RegisterAttached(
            "Title",
            typeof(string),
            typeof(DependencyProperties),
            new PropertyMetadata(string.Empty)
            );
        /// <summary>
        /// The default is string.Empty, and a null target also yields string.Empty. A caller gets
        /// null only if null was explicitly stored.
        /// </summary>
        public static string GetTitle(DependencyObject d) {
            if(d == null) {
                return string.Empty;
            }
            return d.GetValue(TitleProperty) as string;
        }
        public static void SetTitle(DependencyObject d, string value) {
            if(d == null) {
                return;
            }
            d.SetValue(TitleProperty, value);
        }

        // - - - WaterMark...

        public static readonly DependencyProperty WaterMarkProperty = DependencyProperty.RegisterAttached(
            "WaterMark",
            typeof(string),
            typeof(DependencyProperties),
            new PropertyMetadata(string.Empty)
            );
        public static string GetWaterMark(DependencyObject d) {
            if(d == null) {
                return string.Empty;
            }
            return d.GetValue(WaterMarkProperty) as string;
        }
        public static void SetWaterMark(DependencyObject d, string value) {
            if(d == null) {
                return;
            }
            d.SetValue(WaterMarkProperty, value);
        }
        /// <summary>
        /// Only args[0] is examined. It is expected to be the ComboBox whose watermark visibility
        /// is being computed.
        /// </summary>
        public static GenericMultiValueConverter WaterMarkVisibilityComboBoxProvider = new GenericMultiValueConverter(
            args => {
                var cmb = args[0] as ComboBox;
                // When args[0] is not a ComboBox, cmb is null and GetWaterMark returns
                // string.Empty. That yields Collapsed before SelectedIndex is ever read.
                if(string.IsNullOrEmpty(GetWaterMark(cmb))) {
                    return Visibility.Collapsed;
                } else if(cmb.SelectedIndex > -1) {
                    return Visibility.Collapsed;
                } else {
                    return Visibility.Visible;
                }
            }
            );

        // - - - Other...

        public static readonly DependencyProperty DescriptionProperty = DependencyProperty.RegisterAttached(
            "Description",
            typeof(string),
            typeof(DependencyProperties),
            new PropertyMetadata(string.Empty)
            );
        public static string GetDescription(DependencyObject d) {
            return d.GetValue(DescriptionProperty) as string;
        }
        public static void SetDescription(DependencyObject d, string value) {
            d.SetValue(DescriptionProperty, value);
        }

        // - - -

        public static readonly DependencyProperty HelpUrlProperty = DependencyProperty.RegisterAttached(
            "HelpUrl",
            typeof(string),
            typeof(DependencyProperties)
            );
        /// <summary>
        /// HelpUrl has no metadata, so an unset value is null. string.Empty is returned only for a
        /// null target.
        /// </summary>
        public static string GetHelpUrl(DependencyObject d) {
            if(d == null) {
                return string.Empty;
            }
            return d.GetValue(HelpUrlProperty) as string;
        }
        public static void SetHelpUrl(DependencyObject d, string value) {
            if(d == null) {
                return;
            }
            d.SetValue(HelpUrlProperty, value);
        }

        /// <summary>
        /// Unlike HelpUrl, this property defaults to string.Empty.
        /// </summary>
        public static readonly DependencyProperty HelpVideoUrlProperty = DependencyProperty.RegisterAttached(
            "HelpVideoUrl",
            typeof(string),
            typeof(DependencyProperties),
            new PropertyMetadata(string.Empty)
            );

        #endregion

        // - - -
    }
}
