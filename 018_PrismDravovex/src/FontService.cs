/*
 * Lays out a text block in every supported system font inside an off-screen popup on a background
 * thread, and decides which font names count as supported. CacheAllFonts starts that thread at
 * most once per process. CacheAllFontsCore fills the popup with one "A" per supported family,
 * forces a layout pass, logs any failure and closes the popup.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;
using System.Windows.Media;
using System.Threading;
using Prism.Runtime.Base.Tools;

namespace Prism.Dravovex
{
    public static class FontService
    {
        #region Static fields

        private static object _lock = new object();

        private static bool _isCached = false;

        #endregion

        #region Static methods

        /// <summary>
        /// The lock and _isCached ensure a single start even with concurrent callers. The flag is
        /// set when the thread starts, not when it finishes, so later callers return at once even
        /// while the work is still running. The thread is STA because WPF elements require it,
        /// background so it does not keep the process alive, and below normal priority.
        /// </summary>
        public static void CacheAllFonts()
        {
            lock (_lock)
            {
                if (_isCached)
                {
                    return;
                }
                Thread thread = new Thread(new ThreadStart(CacheAllFontsCore));
                thread.SetApartmentState(ApartmentState.STA);
                thread.IsBackground = true;
                thread.Priority = ThreadPriority.BelowNormal;
                thread.Start();
                _isCached = true;
            }
        }

        private static void CacheAllFontsCore()
        {
            Popup popup = null;
            try
            {
                // Absolute placement at -10000,-10000 keeps the open popup off-screen. StaysOpen,
                // with focus and hit testing turned off, keeps it from reacting to the user.
                popup = new Popup
                {
                    Placement = PlacementMode.Absolute,
                    PlacementRectangle = new Rect(-10000, -10000, 100, 0),
                    Focusable = false,
                    IsHitTestVisible = false,
                    StaysOpen = true,
                    Width = 20,
                    Height = 20,
                    IsOpen = true
                };

                StackPanel stackPanel = new StackPanel { Orientation = System.Windows.Controls.Orientation.Vertical };
                popup.Child = stackPanel;
                foreach (FontFamily fontFamily in Fonts.SystemFontFamilies)
                {
                    if (IsSupported(fontFamily.Source))
                    {
                        TextBlock txt = new TextBlock();
                        // The properties are set between BeginInit and EndInit so the text block
                        // is initialised once with all of them.
                        txt.BeginInit();
                        txt.Width = 100;
                        txt.Height = 20;
                        txt.Text = "A";
                        txt.FontFamily = fontFamily;
                        txt.EndInit();
                        stackPanel.Children.Add(txt);
                    }
                }
                // Forces measure and layout on this thread so each font family is actually used
                // before the popup closes.
                popup.InvalidateVisual();
                popup.UpdateLayout();
            }
            catch (Exception ex)
            {
                 // Any failure is logged and the method ends; the finally block still closes the
                 // popup.
                 Logger.Instance.AppendException(ex, "FontService.CacheAllFontsCore");
            }
            finally
            {
                if (null != popup)
                {
                    try
                    {
                        popup.IsOpen = false;
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// A name that starts with any of these prefixes, compared ordinally and ignoring case, is
        /// unsupported. For example "dejavu sans" is rejected and "Arial" passes. A null name is
        /// also unsupported.
        /// </summary>
        private static string[] _nonSupportedFonts = new string[] {"DejaVu","Generic"};
        public static bool IsSupported(FontFamily fontFamily)
        {
            return IsSupported(fontFamily.Source);
        }

        public static bool IsSupported(string fontName)
        {
            if (null == fontName) { return false; }
            return !_nonSupportedFonts.Any(f => fontName.StartsWith(f,System.StringComparison.OrdinalIgnoreCase));
        }

        #endregion
    }
}
