/*
 * Draws a WPF border as a rounded body with a triangular pointer on one side; for two border
 * kinds, the left and right sides also get a bitmap icon beside the pointer. Each Draw override
 * takes the corner radius from BorderWidth (never below 4), the pointer size from GetLeg and the
 * pointer's position along its side from Ratio. It then resets Padding so content keeps clear of
 * the outline, pointer and icon. DrawLeft and DrawRight switch to the iconed variants when
 * IsIconed holds; those read six lazily loaded, frozen bitmaps kept in static fields shared by
 * every instance. Drawing order is background, then the filled outline with pen, then the icon,
 * then an overlay frame.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using Prism.Runtime.Base;
using Prism.Runtime.Common.Resources;

namespace Prism.Dravovex.Controls
{

    public class TriangledBorder : DirectBorder
    {
        /// <summary>
        /// Holds an explicit pointer size; the default -1 makes IsCustomLeg false, so GetLeg
        /// computes the size instead.
        /// </summary>
        public static readonly DependencyProperty CustomLegProperty = DependencyProperty.Register("CustomLeg", typeof(double), typeof(DirectBorder), new PropertyMetadata(-1d));


        /// <summary>
        /// Pointer sizes in the same units as ActualWidth and ActualHeight; BigLeg is used only for
        /// interactive borders whose dimension across the pointer side exceeds 5 * BigLeg = 85.
        /// </summary>
        public const double SmallLeg = 6d;
        public const double BigLeg = 17d;


        /// <summary>
        /// Static caches, one per icon kind and side, shared by all instances; each stays null
        /// until its property getter first runs.
        /// </summary>
        private static BitmapImage _successiveIcon;
        private static BitmapImage _successiveIconLeft;
        private static BitmapImage _successiveIconRight;

        private static BitmapImage _alertiveIcon;
        private static BitmapImage _alertiveIconLeft;
        private static BitmapImage _alertiveIconRight;


        /// <summary>
        /// Only these two border kinds show an icon; DrawLeft and DrawRight test this to pick the
        /// iconed path, and the GetIcon methods return null when it is false.
        /// </summary>
        public bool IsIconed { get { return BorderType == BorderTypes.Successive || BorderType == BorderTypes.Alertive; } }
        public double CustomLeg { get { return (double)GetValue(CustomLegProperty); } set { SetValue(CustomLegProperty, value); } }
        /// <summary>
        /// Only values above zero count, so a CustomLeg of 0 behaves like the -1 default.
        /// </summary>
        public bool IsCustomLeg { get { return CustomLeg > 0; } }

        // ICONS
        public BitmapImage SuccessiveIcon
        {
            // Builds the bitmap on first read: the URI must be set between BeginInit and EndInit,
            // then Freeze makes it unchangeable so one cached instance can serve every border,
            // including across threads. GetType() gives the runtime type, so a subclass in another
            // assembly passes that assembly's short name.
            get
            {
                if (_successiveIcon == null)
                {
                    _successiveIcon = new BitmapImage();
                    _successiveIcon.BeginInit();
                    _successiveIcon.UriSource = ResourceExtractor.GetResourceUri(Runtime.Base.Assemblies.GetShortName(GetType().Assembly), "Resources/images/blueset/bigV_72x71.png");
                    _successiveIcon.EndInit();
                    _successiveIcon.Freeze();
                }
                return _successiveIcon;
            }
        }

        /// <summary>
        /// Same lazy, frozen, static loading as SuccessiveIcon, for the right-side image that
        /// DrawRightIconed draws for Successive borders.
        /// </summary>
        public BitmapImage SuccessiveIconRight
        {
            get
            {
                if (_successiveIconRight == null)
                {
                    _successiveIconRight = new BitmapImage();
                    _successiveIconRight.BeginInit();
                    _successiveIconRight.UriSource = ResourceExtractor.GetResourceUri(Runtime.Base.Assemblies.GetShortName(GetType().Assembly), "Resources/images/blueset/bigV_right_59x71.png");
                    _successiveIconRight.EndInit();
                    _successiveIconRight.Freeze();
                }
                return _successiveIconRight;
            }
        }
        /// <summary>
        /// Same lazy loading, for the left-side image that DrawLeftIconed draws for Successive
        /// borders.
        /// </summary>
        public BitmapImage SuccessiveIconLeft
        {
            get
            {
                if (_successiveIconLeft == null)
                {
                    _successiveIconLeft = new BitmapImage();
                    _successiveIconLeft.BeginInit();
                    _successiveIconLeft.UriSource = ResourceExtractor.GetResourceUri(Runtime.Base.Assemblies.GetShortName(GetType().Assembly), "Resources/images/blueset/bigV_left_59x71.png");
                    _successiveIconLeft.EndInit();
                    _successiveIconLeft.Freeze();
                }
                return _successiveIconLeft;
            }
        }

        /// <summary>
        /// Same lazy loading, for the centered image that GetIcon returns for Alertive borders.
        /// </summary>
        public BitmapImage AlertiveIcon
        {
            get
            {
                if (_alertiveIcon == null)
                {
                    _alertiveIcon = new BitmapImage();
                    _alertiveIcon.BeginInit();
                    _alertiveIcon.UriSource = ResourceExtractor.GetResourceUri(Runtime.Base.Assemblies.GetShortName(GetType().Assembly), "Resources/images/blueset/bigX_72x71.png");
                    _alertiveIcon.EndInit();
                    _alertiveIcon.Freeze();
                }
                return _alertiveIcon;
            }
        }
        /// <summary>
        /// Same lazy loading, for the left-side image that DrawLeftIconed draws for Alertive
        /// borders.
        /// </summary>
        public BitmapImage AlertiveIconLeft
        {
            get
            {
                if (_alertiveIconLeft == null)
                {
                    _alertiveIconLeft = new BitmapImage();
                    _alertiveIconLeft.BeginInit();
                    _alertiveIconLeft.UriSource = ResourceExtractor.GetResourceUri(Runtime.Base.Assemblies.GetShortName(GetType().Assembly), "Resources/images/blueset/bigX_left_59x71.png");
                    _alertiveIconLeft.EndInit();
                    _alertiveIconLeft.Freeze();
                }
                return _alertiveIconLeft;
            }
        }
        /// <summary>
        /// Same lazy loading, for the right-side image that DrawRightIconed draws for Alertive
        /// borders.
        /// </summary>
        public BitmapImage AlertiveIconRight
        {
            get
            {
                if (_alertiveIconRight == null)
                {
                    _alertiveIconRight = new BitmapImage();
                    _alertiveIconRight.BeginInit();
                    _alertiveIconRight.UriSource = ResourceExtractor.GetResourceUri(Runtime.Base.Assemblies.GetShortName(GetType().Assembly), "Resources/images/blueset/bigX_right_59x71.png");
                    _alertiveIconRight.EndInit();
                    _alertiveIconRight.Freeze();
                }
                return _alertiveIconRight;
            }
        }



        /// <summary>
        /// A positive CustomLeg wins over everything; otherwise non-interactive borders get
        /// SmallLeg. Interactive ones get BigLeg only when the dimension across the pointer side is
        /// above 85: ActualHeight for a horizontal pointer (left or right), ActualWidth for a
        /// vertical one. Example: interactive, horizontal, ActualHeight 100 gives 17, ActualHeight
        /// 80 gives 6, and a CustomLeg of 10 gives 10 whatever the type or size.
        /// </summary>
        protected double GetLeg(Orientation orientation)
        {
            if (IsCustomLeg) return CustomLeg;
            if (BorderType != BorderTypes.Interactive) return SmallLeg;
            switch (orientation)
            {
                case Orientation.Horizontal:
                    // The test is strict, so a height of exactly 85 still yields SmallLeg.
                    return ActualHeight > BigLeg * 5 ? BigLeg : SmallLeg;
                case Orientation.Vertical:
                    return ActualWidth > BigLeg * 5 ? BigLeg : SmallLeg;
                default:
                    return SmallLeg;
            }
        }


        /// <summary>
        /// Picks the centered bitmap by border type; null for every type but the two iconed ones.
        /// </summary>
        protected BitmapImage GetIcon()
        {
            if (!IsIconed) return null;
            if (BorderType == BorderTypes.Successive) return SuccessiveIcon;
            if (BorderType == BorderTypes.Alertive) return AlertiveIcon;
            return null;
        }
        /// <summary>
        /// Left-side counterpart of GetIcon, used by DrawLeftIconed.
        /// </summary>
        protected BitmapImage GetIconLeft()
        {
            if (!IsIconed) return null;
            if (BorderType == BorderTypes.Successive) return SuccessiveIconLeft;
            if (BorderType == BorderTypes.Alertive) return AlertiveIconLeft;
            return null;
        }
        /// <summary>
        /// Right-side counterpart of GetIcon, used by DrawRightIconed.
        /// </summary>
        protected BitmapImage GetIconRight()
        {
            if (!IsIconed) return null;
            if (BorderType == BorderTypes.Successive) return SuccessiveIconRight;
            if (BorderType == BorderTypes.Alertive) return AlertiveIconRight;
            return null;
        }

        /// <summary>
        /// Draws a right-pointing border with an icon set against the pointer's base. DrawRight
        /// calls it only when IsIconed holds, so GetIconRight returns a bitmap there; with a null
        /// icon the reads of icon.Height below would throw.
        /// </summary>
        protected void DrawRightIconed(DrawingContext dc)
        {
            // bw is both the outer corner radius and the width of the filled band, floored at 4,
            // so a BorderWidth of 2 draws as 4. sh = bw / 3 rounds the band's inner corners, and t
            // is always 0, so the bottom edge sits at h.
            double bw = System.Math.Max(BorderWidth, 4d);
            double leg = GetLeg(Orientation.Horizontal);
            BitmapImage icon = GetIconRight();
            double w = ActualWidth, h = ActualHeight, t = 0, sh = bw / 3;
            // r is the y of the pointer tip. With h 60, Ratio 0.5 and leg 6, the tip is at (w, 30)
            // and the base runs from (w - leg, 24) to (w - leg, 36). The base stays on the
            // straight edge only while r - leg >= bw and r + leg <= h - bw.
            double r = h * Ratio;
            // The icon is scaled to fit the height, never above its own height, and keeps its
            // aspect ratio. For a 59 by 71 icon, h 60 gives yIcon 60 and xIcon about 49.9, while h
            // 100 gives yIcon 71 and xIcon 59.
            double yIcon = System.Math.Min(h, icon.Height);
            double xIcon = (icon.Width / icon.Height) * yIcon;
            // Reserves the icon width plus 3 * bw on the right and 3 * bw elsewhere; bw 4 and
            // xIcon 59 give 12, 12, 71, 12.
            Padding = new Thickness(3 * bw, 3 * bw, xIcon + 3 * bw, 3 * bw);
            // Fills the body only, up to w - leg, leaving the pointer area to the outline. It is
            // drawn only when BorderBrush is set, and first, so the outline lies over its edges.
            if (BorderBrush != null) dc.DrawRoundedRectangle(Background, null, new Rect(0, 0, w - leg, h), bw, bw);
            // One closed figure. Its stroked segments trace the outer edge: pointer, rounded body,
            // back to the tip. The unstroked segments then run the same way round an inner
            // rectangle inset by bw, with corner radius sh. PathGeometry fills with EvenOdd by
            // default, so the inner loop becomes a hole: BorderBrush fills only a band bw wide
            // plus the pointer, and the pen outlines just the outer edge.
            PathGeometry g = new PathGeometry
            (
                new PathFigure[]
                {
                    new PathFigure 
                    (
                        new Point(w, r),
                        new PathSegment[]
                        {
                            new LineSegment(new Point(w - leg, r - leg), true),
                            new LineSegment(new Point(w - leg, bw), true),
                            new ArcSegment(new Point(w - leg - bw, 0), new Size(bw, bw), 0, false, SweepDirection.Counterclockwise, true),
                            new LineSegment(new Point(bw, 0), true),
                            new ArcSegment(new Point(0, bw), new Size(bw, bw), 0, false, SweepDirection.Counterclockwise, true),
                            new LineSegment(new Point(0, h - bw - t), true),
                            new ArcSegment(new Point(bw, h - t), new Size(bw, bw), 0, false, SweepDirection.Counterclockwise, true),
                            new LineSegment(new Point(w - leg - bw, h - t), true),
                            new ArcSegment(new Point(w - leg, h - bw - t), new Size(bw, bw), 0, false, SweepDirection.Counterclockwise, true),
                            new LineSegment(new Point(w - leg, r + leg), true),
                            new LineSegment(new Point(w, r), true),
                            new LineSegment(new Point(w - leg - bw, r), false),
                            new LineSegment(new Point(w - leg - bw, h - t - bw - sh), false),
                            new ArcSegment(new Point(w - leg - bw - sh, h - t - bw), new Size(sh, sh), 0, false, SweepDirection.Clockwise, false),
                            new LineSegment(new Point(bw + sh, h - t - bw), false),
                            new ArcSegment(new Point(bw, h - t - bw - sh), new Size(sh, sh), 0, false, SweepDirection.Clockwise, false),
                            new LineSegment(new Point(bw, bw + sh), false),
                            new ArcSegment(new Point(bw + sh, bw), new Size(sh, sh), 0, false, SweepDirection.Clockwise, false),
                            new LineSegment(new Point(w - bw - leg - sh, bw), false),
                            new ArcSegment(new Point(w - bw - leg, bw + sh), new Size(sh, sh), 0, false, SweepDirection.Clockwise, false),
                            new LineSegment(new Point(w - bw - leg, r), false),
                            new LineSegment(new Point(w, r), false)
                        }, true)
                });
            dc.DrawGeometry(BorderBrush, StrokePen, g);
            double yOffset = 0;
            // Centers the icon vertically when it is shorter than the border; an icon clipped to h
            // keeps offset 0. Example: h 100 and yIcon 71 give yOffset 14.5.
            if (h > yIcon) yOffset = 0.5 * (h - t - yIcon);
            // The icon's right edge touches the pointer base at x = w - leg, so it covers part of
            // the band and background.
            dc.DrawImage(icon, new Rect(w - leg - xIcon, yOffset, xIcon, yIcon));
            // Both values scale with the icon. For yIcon 71 this is 71 * 8 / 42, about 13.52; spad
            // is 30 percent of the icon width, 17.7 for xIcon 59.
            double xSbrosHaracternikaZnachka = (yIcon * 8) / 42;
            double spad = xIcon * 0.3; //Spadenie zbrosu charaktaernika
            // Unstroked overlay filled with StrokeBrush over the icon. It covers the pointer, the
            // top-right corner and a strip spad wide along the icon's right side. The strip runs
            // from the top down to yOffset + xSbrosHaracternikaZnachka and from h - yOffset -
            // xSbrosHaracternikaZnachka to the bottom; between those heights the figure follows x
            // = w - leg, so the icon's middle stays visible. With h 100 and the numbers above, the
            // strips span y 0 to about 28.0 and about 72.0 to 100.
            PathGeometry frame = new PathGeometry
            (
                new PathFigure[]
                {
                    new PathFigure
                    (
                        new Point(w, r),
                        new PathSegment[]
                        {
                            new LineSegment(new Point(w - leg, r - leg), false),
                            new LineSegment(new Point(w - leg, bw), false),
                            new ArcSegment(new Point(w - leg - bw, 0), new Size(bw, bw), 0, false, SweepDirection.Counterclockwise, false),
                            new LineSegment(new Point(w - leg - spad, 0), false),
                            new LineSegment(new Point(w - leg - spad, yOffset + xSbrosHaracternikaZnachka), false),
                            new LineSegment(new Point(w - leg, yOffset + xSbrosHaracternikaZnachka), false),
                            new LineSegment(new Point(w - leg, h - t - yOffset - xSbrosHaracternikaZnachka), false),
                            new LineSegment(new Point(w - leg - spad, h - t - yOffset - xSbrosHaracternikaZnachka), false),
                            new LineSegment(new Point(w - leg - spad, h - t), false),
                            new LineSegment(new Point(w - leg - bw, h - t), false),
                            new ArcSegment(new Point(w - leg, h - bw - t), new Size(bw, bw), 0, false, SweepDirection.Counterclockwise, false),
                            new LineSegment(new Point(w - leg, r + leg), false),
                            new LineSegment(new Point(w, r), false)
                        }, true)
                });
            // Drawn last and with no pen, so it covers the icon's top and bottom edges; its outer
            // contour matches the pointer and corner of g.
            dc.DrawGeometry(StrokeBrush, null, frame);
        }
        /// <summary>
        /// Mirror of DrawRightIconed. The tip is at (0, r), the body spans x = leg to w, and the
        /// icon's left edge sits at x = leg. The arcs sweep the opposite way because the outline is
        /// traversed in mirrored order.
        /// </summary>
        protected void DrawLeftIconed(DrawingContext dc)
        {
            double bw = System.Math.Max(BorderWidth, 4d);
            double leg = GetLeg(Orientation.Horizontal);
            BitmapImage icon = GetIconLeft();
            double w = ActualWidth, h = ActualHeight, t = 0, sh = bw / 3;
            double r = h * Ratio;
            // Same fit rule as the right side: height capped at min(icon height, h), width scaled
            // by the icon's aspect ratio.
            double yIcon = System.Math.Min(icon.Height, h);
            double xIcon = (icon.Width / icon.Height) * yIcon;
            // Reserves the icon width on the left; bw 4 and xIcon 59 give 71, 12, 12, 12.
            Padding = new Thickness(xIcon + 3 * bw, 3 * bw, 3 * bw, 3 * bw);
            // The body starts after the pointer at x = leg and is w - leg wide, so it ends at w.
            if (BorderBrush != null) dc.DrawRoundedRectangle(Background, null, new Rect(leg, 0, w - leg, h), bw, bw);
            // Mirrored outline plus unstroked inner loop; the EvenOdd hole again leaves a band bw
            // wide and the pointer filled.
            PathGeometry g = new PathGeometry
            (
                new PathFigure[]
                {
                    new PathFigure
                    (
                        new Point(0, r),
                        new PathSegment[]
                        {
                            new LineSegment(new Point(leg, r - leg), true),
                            new LineSegment(new Point(leg, bw), true),
                            new ArcSegment(new Point(leg + bw, 0), new Size(bw, bw), 0, false, SweepDirection.Clockwise, true),
                            new LineSegment(new Point(w - bw, 0), true),
                            new ArcSegment(new Point(w, bw), new Size(bw, bw), 0, false, SweepDirection.Clockwise, true),
                            new LineSegment(new Point(w, h - bw - t), true),
                            new ArcSegment(new Point(w - bw, h - t), new Size(bw, bw), 0, false, SweepDirection.Clockwise, true),
                            new LineSegment(new Point(leg + bw, h - t), true),
                            new ArcSegment(new Point(leg, h - bw - t), new Size(bw, bw), 0, false, SweepDirection.Clockwise, true),
                            new LineSegment(new Point(leg, r + leg), true),
                            new LineSegment(new Point(0, r), true),
                            new LineSegment(new Point(leg + bw, r), false),
                            new LineSegment(new Point(leg + bw, h - t - bw - sh), false),
                            new ArcSegment(new Point(leg + bw + sh, h - t - bw), new Size(sh, sh), 0, false, SweepDirection.Counterclockwise, false),
                            new LineSegment(new Point(w - bw - sh, h - t - bw), false),
                            new ArcSegment(new Point(w - bw, h - t - bw - sh), new Size(sh, sh), 0, false, SweepDirection.Counterclockwise, false),
                            new LineSegment(new Point(w - bw, bw + sh), false),
                            new ArcSegment(new Point(w - bw - sh, bw), new Size(sh, sh), 0, false, SweepDirection.Counterclockwise, false),
                            new LineSegment(new Point(leg + bw + sh, bw), false),
                            new ArcSegment(new Point(leg + bw, bw + sh), new Size(sh, sh), 0, false, SweepDirection.Counterclockwise, false),
                            new LineSegment(new Point(leg + bw, r), false),
                            new LineSegment(new Point(0, r), false)
                        }, true)
                });
            dc.DrawGeometry(BorderBrush, StrokePen, g);
            double yOffset = 0;
            if (h > yIcon) yOffset = 0.5 * (h - t - yIcon);
            // The icon's left edge touches the pointer base at x = leg.
            dc.DrawImage(icon, new Rect(leg, yOffset, xIcon, yIcon));
            double xSbrosHaracternikaZnachka = (yIcon * 8) / 42;
            double spad = xIcon * 0.3; //Spadenie zbrosu charaktaernika
            // Mirrored overlay: the strips run from x = leg to leg + spad above and below the
            // icon's visible middle, and the figure also covers the pointer and the top-left
            // corner.
            PathGeometry frame = new PathGeometry
            (
                new PathFigure[]
                {
                    new PathFigure
                    (
                        new Point(0, r),
                        new PathSegment[]
                        {
                            new LineSegment(new Point(leg, r - leg), false),
                            new LineSegment(new Point(leg, bw), false),
                            new ArcSegment(new Point(leg + bw, 0), new Size(bw, bw), 0, false, SweepDirection.Clockwise, false),
                            new LineSegment(new Point(leg + spad, 0), false),
                            new LineSegment(new Point(leg + spad, yOffset + xSbrosHaracternikaZnachka), false),
                            new LineSegment(new Point(leg, yOffset + xSbrosHaracternikaZnachka), false),
                            new LineSegment(new Point(leg, h - t - yOffset - xSbrosHaracternikaZnachka), false),
                            new LineSegment(new Point(leg + spad, h - t - yOffset - xSbrosHaracternikaZnachka), false),
                            new LineSegment(new Point(leg + spad, h - t), false),
                            new LineSegment(new Point(leg + bw, h - t), false),
                            new ArcSegment(new Point(leg, h - t - bw), new Size(bw, bw), 0, false, SweepDirection.Clockwise, false),
                            new LineSegment(new Point(leg, r + leg), false),
                            new LineSegment(new Point(0, r), false)
                        }, true)
                });
            dc.DrawGeometry(StrokeBrush, null, frame);
        }
        /// <summary>
        /// Hands iconed borders to DrawRightIconed. Otherwise it draws the same outline without
        /// icon or overlay and reserves leg + 3 * bw on the right: 18 for bw 4 and leg 6.
        /// </summary>
        protected override void DrawRight(DrawingContext dc)
        {
            if (IsIconed) { DrawRightIconed(dc); return; }
            double bw = System.Math.Max(BorderWidth, 4d);
            double leg = GetLeg(Orientation.Horizontal);
            Padding = new Thickness(3 * bw, 3 * bw, leg + 3 * bw, 3 * bw);
            double w = ActualWidth, h = ActualHeight, t = 0;
            bw = System.Math.Max(BorderWidth, 4d);
            double sh = bw / 3;
            // Tip height along the right edge, as in DrawRightIconed: h 60 and Ratio 0.5 put it at
            // y 30.
            double r = h * Ratio;
            // Body background stops at w - leg; it is skipped when BorderBrush is null.
            if (BorderBrush != null) dc.DrawRoundedRectangle(Background, null, new Rect(0, 0, w - leg, h), bw, bw);
            // Same outer-edge-plus-hole figure as in DrawRightIconed, so only the band and the
            // pointer are filled.
            PathGeometry g = new PathGeometry
            (
                new PathFigure[]
                {
                    new PathFigure 
                    (
                        new Point(w, r),
                        new PathSegment[]
                        {
                            new LineSegment(new Point(w - leg, r - leg), true),
                            new LineSegment(new Point(w - leg, bw), true),
                            new ArcSegment(new Point(w - leg - bw, 0), new Size(bw, bw), 0, false, SweepDirection.Counterclockwise, true),
                            new LineSegment(new Point(bw, 0), true),
                            new ArcSegment(new Point(0, bw), new Size(bw, bw), 0, false, SweepDirection.Counterclockwise, true),
                            new LineSegment(new Point(0, h - bw - t), true),
                            new ArcSegment(new Point(bw, h - t), new Size(bw, bw), 0, false, SweepDirection.Counterclockwise, true),
                            new LineSegment(new Point(w - leg - bw, h - t), true),
                            new ArcSegment(new Point(w - leg, h - bw - t), new Size(bw, bw), 0, false, SweepDirection.Counterclockwise, true),
                            new LineSegment(new Point(w - leg, r + leg), true),
                            new LineSegment(new Point(w, r), true),
                            new LineSegment(new Point(w - leg - bw, r), false),
                            new LineSegment(new Point(w - leg - bw, h - t - bw - sh), false),
                            new ArcSegment(new Point(w - leg - bw - sh, h - t - bw), new Size(sh, sh), 0, false, SweepDirection.Clockwise, false),
                            new LineSegment(new Point(bw + sh, h - t - bw), false),
                            new ArcSegment(new Point(bw, h - t - bw - sh), new Size(sh, sh), 0, false, SweepDirection.Clockwise, false),
                            new LineSegment(new Point(bw, bw + sh), false),
                            new ArcSegment(new Point(bw + sh, bw), new Size(sh, sh), 0, false, SweepDirection.Clockwise, false),
                            new LineSegment(new Point(w - bw - leg - sh, bw), false),
                            new ArcSegment(new Point(w - bw - leg, bw + sh), new Size(sh, sh), 0, false, SweepDirection.Clockwise, false),
                            new LineSegment(new Point(w - bw - leg, r), false),
                            new LineSegment(new Point(w, r), false)
                        }, true)
                });
            dc.DrawGeometry(BorderBrush, StrokePen, g);
        }
        /// <summary>
        /// Mirror of DrawRight: hands iconed borders to DrawLeftIconed, otherwise reserves leg + 3
        /// * bw on the left and draws the pointer at (0, r).
        /// </summary>
        protected override void DrawLeft(DrawingContext dc)
        {
            if (IsIconed) { DrawLeftIconed(dc); return; }
            double bw = System.Math.Max(BorderWidth, 4d);
            double leg = GetLeg(Orientation.Horizontal);
            Padding = new Thickness(leg + 3 * bw, 3 * bw, 3 * bw, 3 * bw);
            double w = ActualWidth, h = ActualHeight, t = 0;
            bw = System.Math.Max(BorderWidth, 4d);
            double sh = bw / 3;
            double r = h * Ratio;
            // The background starts at x = leg, leaving the pointer column to the outline.
            if (BorderBrush != null) dc.DrawRoundedRectangle(Background, null, new Rect(leg, 0, w - leg, h), bw, bw);
            // Mirrored band-and-pointer figure; the unstroked inner loop is the hole, with corner
            // radius sh.
            PathGeometry g = new PathGeometry
            (
                new PathFigure[]
                {
                    new PathFigure 
                    (
                        new Point(0, r),
                        new PathSegment[]
                        {
                            new LineSegment(new Point(leg, r - leg), true),
                            new LineSegment(new Point(leg, bw), true),
                            new ArcSegment(new Point(leg + bw, 0), new Size(bw, bw), 0, false, SweepDirection.Clockwise, true),
                            new LineSegment(new Point(w - bw, 0), true),
                            new ArcSegment(new Point(w, bw), new Size(bw, bw), 0, false, SweepDirection.Clockwise, true),
                            new LineSegment(new Point(w, h - bw - t), true),
                            new ArcSegment(new Point(w - bw, h - t), new Size(bw, bw), 0, false, SweepDirection.Clockwise, true),
                            new LineSegment(new Point(leg + bw, h - t), true),
                            new ArcSegment(new Point(leg, h - bw - t), new Size(bw, bw), 0, false, SweepDirection.Clockwise, true),
                            new LineSegment(new Point(leg, r + leg), true),
                            new LineSegment(new Point(0, r), true),
                            new LineSegment(new Point(leg + bw, r), false),
                            new LineSegment(new Point(leg + bw, h - t - bw - sh), false),
                            new ArcSegment(new Point(leg + bw + sh, h - t - bw), new Size(sh, sh), 0, false, SweepDirection.Counterclockwise, false),
                            new LineSegment(new Point(w - bw - sh, h - t - bw), false),
                            new ArcSegment(new Point(w - bw, h - t - bw - sh), new Size(sh, sh), 0, false, SweepDirection.Counterclockwise, false),
                            new LineSegment(new Point(w - bw, bw + sh), false),
                            new ArcSegment(new Point(w - bw - sh, bw), new Size(sh, sh), 0, false, SweepDirection.Counterclockwise, false),
                            new LineSegment(new Point(leg + bw + sh, bw), false),
                            new ArcSegment(new Point(leg + bw, bw + sh), new Size(sh, sh), 0, false, SweepDirection.Counterclockwise, false),
                            new LineSegment(new Point(leg + bw, r), false),
                            new LineSegment(new Point(0, r), false)
                        }, true)
                });
            dc.DrawGeometry(BorderBrush, StrokePen, g);
        }
        /// <summary>
        /// Downward pointer. GetLeg(Vertical) lets ActualWidth decide between SmallLeg and BigLeg,
        /// and no icon is drawn here whatever the BorderType. r = w * Ratio is the tip's x.
        /// Example: w 200, Ratio 0.25 and an interactive border give leg 17, a tip at (50, h) and a
        /// base from (33, h - 17) to (67, h - 17).
        /// </summary>
        protected override void DrawBottom(DrawingContext dc)
        {
            double bw = System.Math.Max(BorderWidth, 4d);
            double leg = GetLeg(Orientation.Vertical);
            // Reserves the pointer height below the content: leg + 3 * bw, or 29 for leg 17 and bw
            // 4.
            Padding = new Thickness(3 * bw, 3 * bw, 3 * bw, leg + 3 * bw);
            double w = ActualWidth, h = ActualHeight, t = 0;
            bw = System.Math.Max(BorderWidth, 4d);
            double sh = bw / 3;
            double r = w * Ratio;
            // The background covers y 0 to h - leg, leaving the pointer row to the outline.
            if (BorderBrush != null) dc.DrawRoundedRectangle(Background, null, new Rect(0, 0, w, h - leg), bw, bw);
            // The figure starts at the tip and climbs to the body's bottom edge at h - leg. It
            // rounds the body's corners and returns to the tip. An unstroked inner loop inset by
            // bw then makes the EvenOdd hole that leaves only the band and the pointer filled.
            PathGeometry g = new PathGeometry
            (
                new PathFigure[]
                {
                    new PathFigure 
                    (
                        new Point(r, h - t),
                        new PathSegment[]
                        {
                            new LineSegment(new Point(r + leg, h - t - leg), true),
                            new LineSegment(new Point(w - bw, h - t - leg), true),
                            new ArcSegment(new Point(w, h - t - leg - bw), new Size(bw, bw), 0, false, SweepDirection.Counterclockwise, true),
                            new LineSegment(new Point(w, bw), true),
                            new ArcSegment(new Point(w - bw, 0), new Size(bw, bw), 0, false, SweepDirection.Counterclockwise, true),
                            new LineSegment(new Point(bw, 0), true),
                            new ArcSegment(new Point(0, bw), new Size(bw, bw), 0, false, SweepDirection.Counterclockwise, true),
                            new LineSegment(new Point(0, h - t - bw - leg), true),
                            new ArcSegment(new Point(bw, h - t - leg), new Size(bw, bw), 0, false, SweepDirection.Counterclockwise, true),
                            new LineSegment(new Point(r - leg, h - t - leg), true),
                            new LineSegment(new Point(r, h - t), true),
                            new LineSegment(new Point(r, h - t - leg - bw), false),
                            new LineSegment(new Point(bw + sh, h - t - leg - bw), false),
                            new ArcSegment(new Point(bw, h - t - leg - bw - sh), new Size(sh, sh), 0, false, SweepDirection.Clockwise, false),
                            new LineSegment(new Point(bw, bw + sh), false),
                            new ArcSegment(new Point(bw + sh, bw), new Size(sh, sh), 0, false, SweepDirection.Clockwise, false),
                            new LineSegment(new Point(w - bw - sh, bw), false),
                            new ArcSegment(new Point(w - bw, bw + sh), new Size(sh, sh), 0, false, SweepDirection.Clockwise, false),
                            new LineSegment(new Point(w - bw, h - t - bw - leg - sh), false),
                            new ArcSegment(new Point(w - bw - sh, h - t - bw - leg), new Size(sh, sh), 0, false, SweepDirection.Clockwise, false),
                            new LineSegment(new Point(r, h - t - bw - leg), false),
                            new LineSegment(new Point(r, h - t), false)
                        }, true)
                });
            dc.DrawGeometry(BorderBrush, StrokePen, g);
        }
        /// <summary>
        /// Upward pointer, mirror of DrawBottom: the tip is at (r, 0) with r = w * Ratio, and the
        /// body spans y = leg to h. Width again chooses the leg, and no icon is drawn here.
        /// </summary>
        protected override void DrawTop(DrawingContext dc)
        {
            double bw = System.Math.Max(BorderWidth, 4d);
            double leg = GetLeg(Orientation.Vertical);
            // Reserves leg + 3 * bw above the content so nothing overlaps the pointer row.
            Padding = new Thickness(3 * bw, leg + 3 * bw, 3 * bw, 3 * bw);
            double w = ActualWidth, h = ActualHeight, t = 0;
            bw = System.Math.Max(BorderWidth, 4d);
            double sh = bw / 3;
            double r = w * Ratio;
            // The background starts at y = leg and is h - leg high, so it ends at h.
            if (BorderBrush != null) dc.DrawRoundedRectangle(Background, null, new Rect(0, leg, w, h - leg), bw, bw);
            // Mirrored band-and-pointer figure. The inner loop starts below the tip at y = leg +
            // bw, and its arcs sweep opposite to DrawBottom's because the traversal is mirrored.
            PathGeometry g = new PathGeometry
            (
                new PathFigure[]
                {
                    new PathFigure 
                    (
                        new Point(r, 0),
                        new PathSegment[]
                        {
                            new LineSegment(new Point(r + leg, leg), true),
                            new LineSegment(new Point(w - bw, leg), true),
                            new ArcSegment(new Point(w, leg + bw), new Size(bw, bw), 0, false, SweepDirection.Clockwise, true),
                            new LineSegment(new Point(w, h - t - bw), true),
                            new ArcSegment(new Point(w - bw, h - t), new Size(bw, bw), 0, false, SweepDirection.Clockwise, true),
                            new LineSegment(new Point(bw, h - t), true),
                            new ArcSegment(new Point(0, h - t - bw), new Size(bw, bw), 0, false, SweepDirection.Clockwise, true),
                            new LineSegment(new Point(0, leg + bw), true),
                            new ArcSegment(new Point(bw, leg), new Size(bw, bw), 0, false, SweepDirection.Clockwise, true),
                            new LineSegment(new Point(r - leg, leg), true),
                            new LineSegment(new Point(r, 0), true),
                            new LineSegment(new Point(r, leg + bw), false),
                            new LineSegment(new Point(bw + sh, leg + bw), false),
                            new ArcSegment(new Point(bw, leg + bw + sh), new Size(sh, sh), 0, false, SweepDirection.Counterclockwise, false),
                            new LineSegment(new Point(bw, h - t - bw - sh), false),
                            new ArcSegment(new Point(bw + sh, h - t - bw), new Size(sh, sh), 0, false, SweepDirection.Counterclockwise, false),
                            new LineSegment(new Point(w - bw - sh, h - t - bw), false),
                            new ArcSegment(new Point(w - bw, h - t - bw - sh), new Size(sh, sh), 0, false, SweepDirection.Counterclockwise, false),
                            new LineSegment(new Point(w - bw, leg + bw + sh), false),
                            new ArcSegment(new Point(w - bw - sh, leg + bw), new Size(sh, sh), 0, false, SweepDirection.Counterclockwise, false),
                            new LineSegment(new Point(r, leg + bw), false),
                            new LineSegment(new Point(r, 0), false)
                        }, true)
                });
            dc.DrawGeometry(BorderBrush, StrokePen, g);
        }
    }
}
