/*
 * Writes System.Drawing colours as CSS-style strings and reads them back by delegating to the WPF
 * colour converter, then copying its channels into a System.Drawing colour.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;

namespace Prism.Runtime.Base.Serialization
{
    public class GdiColorJsonConverter : JsonConverter
    {
        public static readonly GdiColorJsonConverter Instance = new GdiColorJsonConverter();

        #region JsonConverter interface

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            Color color = (Color) value;
            // Alpha picks the form: 0 writes transparent, 1 to 254 writes rgba with alpha as a
            // fraction, and 255 writes #rrggbb with no alpha. For example, A=128 gives
            // 128/255≈0.50196, which #.0## writes as .502 with no leading zero. An opaque R=255,
            // G=0, B=16 writes #ff0010 in lowercase hex.
            if (color.A == 0)
                writer.WriteValue("transparent");
            else if (color.A < 255)
                writer.WriteValue(
                    string.Format("rgba({0},{1},{2},{3})", color.R.ToString(Culture.Invariant),
                        color.G.ToString(Culture.Invariant), color.B.ToString(Culture.Invariant),
                        ((float) (color.A/255.0)).ToString("#.0##", Culture.Invariant)));
            else
                writer.WriteValue('#' + color.R.ToString("x2") + color.G.ToString("x2") + color.B.ToString("x2"));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
            JsonSerializer serializer)
        {
            // Read as the WPF converter reads it, so names, #aarrggbb and the rgba form written above
            // all parse.
            System.Windows.Media.Color color = (System.Windows.Media.Color) WpfColorJsonConverter.Instance.ReadJson(reader, objectType, existingValue, serializer);
            // Alpha is kept from the parsed colour, so "transparent" reads back transparent.
            return Color.FromArgb(color.A, color.R, color.G, color.B);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool CanConvert(Type objectType)
        {
            // Claims the exact System.Drawing.Color type only.
            if (objectType == typeof (Color))
            {
                return true;
            }
            return false;
        }

        #endregion
    }
}
