/*
 * Caches System.Drawing fonts by family name, size and style, so repeated requests return the same
 * Font object for the rest of the process; entries are never removed.
 */
using System.Drawing;
using System.Collections.Generic;
using System;



using System.Drawing.Text;
using Prism.Runtime.Common.Drawing;

namespace Prism.Dravovex
{
    public static class GdiFontService
    {
        private static Dictionary<string, Font> _cache = new Dictionary<string, Font>();
        /// <summary>
        /// The key is the three parts joined together, so "Arial", 12f and Bold give "Arial121".
        /// </summary>
        private static string GetKey(string ffamilyName, float fsize, FontStyle fstyle)
        {
            return String.Concat(ffamilyName ,fsize , (int)fstyle);
        }
        /// <summary>
        /// An unknown family name makes the FontFamily constructor throw, and the default font is
        /// returned instead. GetFont then caches that default under the requested key.
        /// </summary>
        private static Font CreateFont(string ffamilyName, float fsize, FontStyle fstyle)
        {
            FontFamily ff = null;
            try
            {
                ff = new FontFamily(ffamilyName);
            }
            catch 
            {
                return DrawingConstants.DefaultFont;
            }
            return FontModifier.CreateFont(ff, fsize, fstyle);
        }
        public static Font GetFont(string fontFamilyName, float fontSize, FontStyle fstyle)
        {
            string key = GetKey(fontFamilyName,fontSize,fstyle);
            Font font;
            if (!_cache.TryGetValue(key, out font))
            {
                font = CreateFont(fontFamilyName,fontSize,fstyle);
                _cache.Add(key, font);
                
            }
            return font;
        }
        
    }
}
