/*
 * Supplies shared GDI+ pens: a fixed set built once in the static constructor, and a cache that
 * makes one pen per width and color pair on first request. GetPen fills that cache under a lock.
 * Dispose releases the cached pens and a set of the static ones, then drops the cache, so a later
 * GetPen starts a new one. Every caller gets the same pen instances, so callers draw with them but
 * must not dispose them.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Prism.Runtime.Common.Drawing
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]

    public class CPens
    {
        /// <summary>
        /// Two-level cache: the outer key is the pen width, the inner key the color, and the value
        /// is the one pen for that pair. It is null after Dispose until GetPen recreates it.
        /// </summary>
        private static Dictionary<float, Dictionary<Color, Pen>> _cachedPens;


        public static readonly Pen EdgePen;

        public static readonly Pen EdgeDraggedPen;

        public static readonly Pen EdgeSelectionOuterPen;

        public static readonly Pen ItemFocusPen;

        public static readonly Pen XPPanelBorder;

        public static readonly Pen ElementBorder;

        public static readonly Pen ComboArrowDefault;

        public static readonly Pen ComboArrowMouseOver;

        public static readonly Pen DottedBlack;

        public static readonly Pen BlueLightDownwardDiagonal8;


        public static readonly Pen SnapperOpposite;

        public static readonly Pen SnapperBackground;

        public static readonly Pen Snapper;

        public static readonly Pen ControlDark;

        static CPens()
        {
            // A width of 0 makes GDI+ draw a one-pixel line whatever the Graphics transform is,
            // and the same holds for each 0f pen below.
            CPens.ItemFocusPen = new Pen(Color.FromArgb(59, 66, 66), 0f);
            CPens.XPPanelBorder = new Pen(CColors.XPPanelBorderColor, 0f);
            CPens.ElementBorder = new Pen(Color.FromArgb(60, 128, 128, 128), 0f);
            CPens.ComboArrowDefault = new Pen(Color.FromArgb(80, Color.Black), 1.5f);
            CPens.ComboArrowMouseOver = new Pen(Color.FromArgb(180, Color.DarkBlue), 1.5f);
            CPens.DottedBlack = new Pen(Color.Black, 0f);
            // The stroke comes from a hatch brush, so this 8-wide line shows blue diagonal
            // hatching on white rather than one solid color.
            CPens.BlueLightDownwardDiagonal8 = new Pen(new HatchBrush(HatchStyle.LightDownwardDiagonal, Color.Blue, Color.White), 8f);
            CPens.SnapperOpposite = new Pen(Color.FromArgb(241, 129, 86), 1f);
            CPens.SnapperBackground = new Pen(Color.FromArgb(178, Color.WhiteSmoke), 3f);
            CPens.Snapper = new Pen(Color.FromArgb(62, 165, 214), 1f);
            CPens.ControlDark = new Pen(CColors.ControlDark, 0f);
            CPens.ItemFocusPen.DashStyle = DashStyle.Dot;
            CPens._cachedPens = new Dictionary<float, Dictionary<Color, Pen>>();

            CPens.Snapper.StartCap = LineCap.RoundAnchor;
            CPens.Snapper.EndCap = LineCap.RoundAnchor;

            CPens.SnapperOpposite.StartCap = LineCap.RoundAnchor;
            CPens.SnapperOpposite.EndCap = LineCap.RoundAnchor;

            CPens.SnapperBackground.StartCap = LineCap.RoundAnchor;
            CPens.SnapperBackground.EndCap = LineCap.RoundAnchor;

            CPens.DottedBlack.DashStyle = DashStyle.Dot;

            //Edges
            CPens.EdgePen = new Pen(Color.FromArgb(40, 40, 80), 2F);
            CPens.EdgePen.StartCap = LineCap.Round;
            // AdjustableArrowCap sizes are measured in pen widths, so (4, 5) on this 2-wide pen
            // gives an arrowhead 8 wide and 10 long at the end point.
            CPens.EdgePen.CustomEndCap = new AdjustableArrowCap(4,5);

            CPens.EdgeSelectionOuterPen = new Pen(Color.Navy, 4);
            CPens.EdgeSelectionOuterPen.StartCap = LineCap.Round;
            CPens.EdgeSelectionOuterPen.DashStyle = DashStyle.Dot;
            // The same scaling applies here: (1, 2) times width 4 gives a head 4 wide and 8 long.
            CPens.EdgeSelectionOuterPen.CustomEndCap = new AdjustableArrowCap(1, 2);

            CPens.EdgeDraggedPen = new Pen(CColors.ControlDark, 2F);
            // Dash pattern entries are also in pen widths, so at width 2 each dash and each gap is
            // 3 units long.
            CPens.EdgeDraggedPen.DashPattern = new float[] { 1.5F, 1.5F };

            
        }

        public static void Dispose()
        {
            if (_cachedPens != null)
            {
                // Each pen is disposed before its inner dictionary is cleared, which releases its
                // GDI+ handle rather than only dropping the reference.
                foreach (KeyValuePair<float, Dictionary<Color, Pen>> parentp in _cachedPens)
                {
                    foreach (KeyValuePair<Color, Pen> pen in parentp.Value)
                    {
                        pen.Value.Dispose();
                    }
                    parentp.Value.Clear();
                }
                _cachedPens.Clear();
                _cachedPens = null;
            }
            if (Snapper != null)
            {
                Snapper.Dispose();
            }
            if (SnapperBackground != null)
            {
                SnapperBackground.Dispose();
            }
            if (SnapperOpposite != null)
            {
                SnapperOpposite.Dispose();
            }

            if (ItemFocusPen != null)
            {
                ItemFocusPen.Dispose();
            }
            if (XPPanelBorder != null)
            {
                XPPanelBorder.Dispose();
            }
            if (ElementBorder != null)
            {
                ElementBorder.Dispose();
            }

            if (DottedBlack != null)
            {
                DottedBlack.Dispose();
            }
            if (ComboArrowDefault != null)
            {
                ComboArrowDefault.Dispose();
            }
            if (ComboArrowMouseOver != null)
            {
                ComboArrowMouseOver.Dispose();
            }
            if (ControlDark != null)
            {
                ControlDark.Dispose();
            }
            if (BlueLightDownwardDiagonal8 != null)
            {
                BlueLightDownwardDiagonal8.Dispose();
            }
            if (EdgeSelectionOuterPen != null)
            {
                EdgeSelectionOuterPen.Dispose();
            }
        }

        /// <summary>
        /// Returns the pen for this exact width and color, creating and storing it on the first
        /// request; later calls with equal values return that same instance. Color equality also
        /// compares how a color was made, so Color.Red and Color.FromArgb(255, 0, 0) get separate
        /// pens.
        /// </summary>
        public static Pen GetPen(float width, Color color)
        {
            // TryGetValue always overwrites this default and sets p to null when the color is
            // missing, so DarkGray is never returned.
            Pen p = Pens.DarkGray;
            // Lookup and insertion share one lock, so two threads asking for a new pair cannot
            // both reach Add, where the second would throw on the duplicate key.
            lock (typeof(CPens))
            {
                Dictionary<Color, Pen> dic = null;
                if (CPens._cachedPens == null)
                {
                    CPens._cachedPens = new Dictionary<float, Dictionary<Color, Pen>>();
                }
                // Widths are matched as exact floats, so 1f and 1.0001f get separate inner
                // dictionaries.
                if (!CPens._cachedPens.TryGetValue(width, out dic))
                {
                    dic = new Dictionary<Color, Pen>();
                    CPens._cachedPens.Add(width, dic);
                }
                dic.TryGetValue(color, out p);
                if (p == null)
                {
                    p = new Pen(color, width);
                    dic.Add(color, p);
                }
            }
            return p;
        }

       

      
    }
}
