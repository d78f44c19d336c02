/*
 * Keeps shared GDI+ brushes in static read-only fields, built once when the class is first used,
 * plus a per-color cache of solid brushes that GetSolidBrush fills on demand. Callers draw with
 * these shared instances and do not dispose them. A single call to Dispose releases the fixed
 * brushes and every cached one, then sets the cache field to null, so GetSolidBrush must not be
 * called after Dispose. The protected constructor allows only subclasses to create an instance.
 */
using System.Drawing;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Reflection;

namespace Prism.Runtime.Common.Drawing
{
    /// <summary>
    /// Collection of predefined Brushes
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class CBrushes
    {
        /// <summary>
        /// Both gradients span a 14x14 rectangle at an 80 degree angle, from translucent light to
        /// translucent dark. When the fill area is larger than the rectangle, the gradient repeats
        /// every 14 pixels.
        /// </summary>
        public static readonly LinearGradientBrush ControlBoxButtonsMouseOver = new LinearGradientBrush(new Rectangle(0, 0, 14, 14), Color.FromArgb(70, Color.White), Color.FromArgb(25, Color.Black), 80);
        public static readonly LinearGradientBrush ControlBoxButtonsMouseDown = new LinearGradientBrush(new Rectangle(0, 0, 14, 14), Color.FromArgb(120, Color.Silver), Color.FromArgb(70, Color.Black), 80);

        /// <summary>
        /// Each brush copies the CColors value when the class initializes, so a later change to
        /// that value does not reach the brush.
        /// </summary>
        public static readonly SolidBrush NodeHighlightBrush = new SolidBrush(CColors.HighlightForeColor);
        public static readonly SolidBrush DisabledTextBrush = new SolidBrush(CColors.ControlDark);
        public static readonly SolidBrush DisabledImageBrush = new SolidBrush(Color.FromArgb(100, CColors.Control));
        
        /// <summary>
        /// The key is a Color. Color equality also compares the name and the way the color was
        /// made, so Color.Red and Color.FromArgb(255, 0, 0) are separate entries, each with its own
        /// brush.
        /// </summary>
        private static Dictionary<Color, SolidBrush> _cachedBrushes = new Dictionary<Color, SolidBrush>();

        public static readonly SolidBrush FormBackgroundBase = new SolidBrush(CColors.FormBackgroundBase);
        public static readonly SolidBrush ComboArrowDefault = new SolidBrush(Color.FromArgb(120, Color.Black));
        public static readonly SolidBrush ComboArrowMouseOver = new SolidBrush(Color.FromArgb(200, Color.Black));
        public static readonly Brush SIButtonMouseOverLight = new SolidBrush(Color.FromArgb(255, 240, 207));
        public static readonly Brush SIButtonMouseOverDark = new SolidBrush(Color.FromArgb(229, 151, 0));
        public static readonly Brush ControlDark = new SolidBrush(CColors.ControlDark);
        public static readonly Brush ControlDarkDark = new SolidBrush(CColors.ControlDarkDark);
        public static readonly SolidBrush HoverBrush = new SolidBrush(CColors.HoverColor);
        public static readonly Brush SlicerTransparentWhite = new SolidBrush(Color.FromArgb(220, Color.White));
        public static readonly Brush LightWhite = new SolidBrush(Color.FromArgb(230, Color.White));
        /// <summary>
        /// Numeric names repeat the FromArgb arguments. For example, Brush_100_80_80_80 is alpha
        /// 100 with red, green and blue all 80.
        /// </summary>
        public static readonly Brush Brush_235_235_245 = new SolidBrush(Color.FromArgb(235, 235, 245));
        public static readonly Brush Brush_100_255_255_255 = new SolidBrush(Color.FromArgb(100, 255, 255, 255));
        public static readonly Brush Brush_80_White = new SolidBrush(Color.FromArgb(80, Color.White));
        public static readonly Brush Brush_150_255_255_255 = new SolidBrush(Color.FromArgb(150, 255, 255, 255));
        public static readonly Brush Brush_100_80_80_80 = new SolidBrush(Color.FromArgb(100, 80, 80, 80));
        public static readonly Brush Brush_60_0_0_0 = new SolidBrush(Color.FromArgb(60, 0, 0, 0));
        public static readonly Brush Brush_100_160_160_160 = new SolidBrush(Color.FromArgb(100, 160, 160, 160));
        public static readonly Brush DisabledBrush = new SolidBrush(Color.FromArgb(255, 233, 233, 224));

        /// <summary>
        /// Releases the cached brushes first, then each named static brush. The static fields still
        /// point to the disposed objects afterwards, so any later drawing with them fails inside
        /// GDI+.
        /// </summary>
        public static void Dispose()
        {
            foreach (KeyValuePair<Color, SolidBrush> brush in _cachedBrushes)
            {
                ((Brush)brush.Value).Dispose();
            }

            if (Brush_100_160_160_160 != null)
                Brush_100_160_160_160.Dispose();

            if (Brush_100_255_255_255 != null)
                Brush_100_255_255_255.Dispose();

            if (Brush_100_80_80_80 != null)
                Brush_100_80_80_80.Dispose();

            if (Brush_150_255_255_255 != null)
                Brush_150_255_255_255.Dispose();

            if (Brush_235_235_245 != null)
                Brush_235_235_245.Dispose();

            if (Brush_60_0_0_0 != null)
                Brush_60_0_0_0.Dispose();

            if (Brush_80_White != null)
                Brush_80_White.Dispose();


            if (ComboArrowMouseOver != null)
                ComboArrowMouseOver.Dispose();

            if (DisabledBrush != null)
                DisabledBrush.Dispose();

            if (LightWhite != null)
                LightWhite.Dispose();

            if (DisabledImageBrush != null)
                DisabledImageBrush.Dispose();

            if (DisabledTextBrush != null)
                DisabledTextBrush.Dispose();

            if (NodeHighlightBrush != null)
                NodeHighlightBrush.Dispose();

            if (ControlBoxButtonsMouseDown != null)
                ControlBoxButtonsMouseDown.Dispose();

            if (ControlBoxButtonsMouseOver != null)
                ControlBoxButtonsMouseOver.Dispose();

            if (ComboArrowDefault != null)
                ComboArrowDefault.Dispose();

            if (FormBackgroundBase != null)
                FormBackgroundBase.Dispose();

            if (SlicerTransparentWhite != null)
                SlicerTransparentWhite.Dispose();

            if (HoverBrush != null)
                HoverBrush.Dispose();

            if (ControlDarkDark != null)
                ControlDarkDark.Dispose();

            if (ControlDark != null)
                ControlDark.Dispose();

            if (SIButtonMouseOverDark != null)
                SIButtonMouseOverDark.Dispose();

            if (SIButtonMouseOverLight != null)
                SIButtonMouseOverLight.Dispose();

            if (ComboArrowMouseOver != null)
                ComboArrowMouseOver.Dispose();

            // The dictionary is emptied and dropped only after every cached brush has been
            // disposed.
            _cachedBrushes.Clear();
            _cachedBrushes = null;
        }

        protected CBrushes()
        {
        }

        /// <summary>
        /// Returns one shared brush for each distinct color, creating it on the first request. For
        /// example, two calls with Color.Blue return the same object. Callers must not dispose it,
        /// because every other holder of that brush would be left with a dead object.
        /// </summary>
        public static SolidBrush GetSolidBrush(Color color)
        {
            SolidBrush br = null;

            // On a miss, TryGetValue leaves br as null, and that null is what leads to the new
            // brush being created and stored below.
            _cachedBrushes.TryGetValue(color, out br);

            if (br == null)
            {
                br = new SolidBrush(color);
                _cachedBrushes.Add(color, br);
            }

            return br;
        }
    }
}
