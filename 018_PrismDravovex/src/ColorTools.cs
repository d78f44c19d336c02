/*
 * Converts colours between RGB and HSV, builds a hue spectrum, parses and formats hex colour
 * strings, and maps WPF colours to and from System.Drawing colours. The HSV pair is designed to
 * round-trip: ConvertRgbToHsv returns hue in degrees with saturation and value in 0..1, which is
 * the range ConvertHsvToRgb expects. GenerateHsvSpectrum is built on ConvertHsvToRgb. IsValidHex
 * just runs TryConvert. ToHex writes the eight-digit form that TryConvert reads back.
 */
namespace Prism.Dravovex
{
  using System;
  using System.Collections.Generic;
  using System.Windows.Media;

  public static class ColorTools
  {
    public static HSV ConvertRgbToHsv(Color c)
    {
      // The overload takes blue before green, so the arguments are passed in that order to keep
      // each channel in its own slot.
      return ConvertRgbToHsv(c.A, c.R, c.B, c.G);

    }

    /// <summary>
    /// Value is the largest channel, and saturation is the spread (max minus min) divided by that
    /// largest channel. The hue sector is chosen by whichever channel is largest, with each sector
    /// covering 60 degrees. Example: r=255, g=128, b=0 gives min 0, v 255, delta 255 and s 1; red
    /// is largest, so h = (128-0)/255 × 60 ≈ 30.1 degrees.
    /// </summary>
    public static HSV ConvertRgbToHsv(byte a, int r, int b, int g)
    {

      double delta, min;
      double h = 0, s, v;

      min = Math.Min(Math.Min(r, g), b);
      v = Math.Max(Math.Max(r, g), b);
      delta = v - min;
      // For black the maximum is 0, so saturation is forced to 0 instead of dividing by zero.
      if (v == 0.0)
      {
        s = 0;
      }
      else
      {
        s = delta / v;
      }
      // Greys and black have no hue, so 0 is used. This also keeps the following divisions by
      // delta away from zero.
      if (s == 0)
      {
        h = 0.0;

      }
      else
      {
        if (r == v)
        {
          h = (g - b) / delta;
        }
        else if (g == v)
        {
          h = 2 + (b - r) / delta;
        }
        else if (b == v)
        {
          h = 4 + (r - g) / delta;
        }
        h *= 60;
        // Only the red-is-largest case can go negative, when blue exceeds green. Example: r=255,
        // g=0, b=128 gives about -30.1, which wraps to 329.9.
        if (h < 0.0)
        {
          h = h + 360;
        }
      }
      Console.WriteLine(h);
      // Value is scaled from 0..255 down to 0..1 so the result can go straight back into
      // ConvertHsvToRgb.
      return new HSV(a, h, s, v / 255d);
    }

    public static Color ConvertHsvToRgb(HSV hsv)
    {
      return ConvertHsvToRgb(hsv.A, hsv.H, hsv.S, hsv.V);
    }
    /// <summary>
    /// Expects h in degrees from 0 to 360, and s and v from 0 to 1. The hue is split into six
    /// 60-degree sectors, and each sector mixes v, p, q and t differently.
    /// </summary>
    public static Color ConvertHsvToRgb(byte a, double h, double s, double v)
    {
      double r = 0;
      double g = 0;
      double b = 0;

      if (s == 0)
      {
        r = v;
        g = v;
        b = v;
      }
      else
      {
        int i;
        double f, p, q, t;

        // 360 degrees is the same hue as 0. It is mapped to sector 0, because 360/60 would give a
        // sector index of 6.
        if (h == 360)
        {
          h = 0;
        }
        else
        {
          h /= 60;
        }

        // i is the sector index and f is how far the hue lies into that sector, from 0 to 1.
        i = (int)Math.Truncate(h);
        f = h - i;

        // p is the lowest channel level. q falls and t rises across the sector as f grows.
        p = v * (1.0 - s);
        q = v * (1.0 - (s * f));
        t = v * (1.0 - (s * (1.0 - f)));

        // Example: h=120, s=1, v=1 gives h=2, i=2, f=0, p=0 and t=0, so the result is (0, 255, 0),
        // pure green.
        switch (i)
        {
          case 0:
            r = v;
            g = t;
            b = p;
            break;

          case 1:
            r = q;
            g = v;
            b = p;
            break;

          case 2:
            r = p;
            g = v;
            b = t;
            break;

          case 3:
            r = p;
            g = q;
            b = v;
            break;

          case 4:
            r = t;
            g = p;
            b = v;
            break;

          // The default branch handles sector 5, the span from magenta back towards red.
          default:
            r = v;
            g = p;
            b = q;
            break;
        }

      }

      // Channels are truncated rather than rounded when scaled to bytes, so only a value of
      // exactly 1 reaches 255.
      return Color.FromArgb(a, (byte)(r * 255), (byte)(g * 255), (byte)(b * 255));
    }



    /// <summary>
    /// Produces 30 fully saturated, full-value colours. There are 29 hues in 12-degree steps from 0
    /// to 336, followed by red again so the strip wraps seamlessly.
    /// </summary>
    public static List<System.Windows.Media.Color> GenerateHsvSpectrum()
    {
      List<System.Windows.Media.Color> colors = new List<System.Windows.Media.Color>(30);
      for (int i = 0; i < 29; i++)
      {
        colors.Add(ColorTools.ConvertHsvToRgb(byte.MaxValue, i * 12, 1d, 1d));
      }
      colors.Add(ColorTools.ConvertHsvToRgb(byte.MaxValue, 0d, 1d, 1d));
      return colors;
    }


    public static bool IsValidHex(string hex)
    {
      Color color;
      return ColorTools.TryConvert(hex, out color);
    }

    /// <summary>
    /// Accepts an optional leading '#' followed by either six hex digits (RRGGBB) or eight
    /// (AARRGGBB). Null, empty or other lengths return false.
    /// </summary>
    public static bool TryConvert(string hex, out System.Windows.Media.Color color)
    {
      bool isParsed = false;
      // On every failure path the out value stays Transparent.
      color = System.Windows.Media.Colors.Transparent;

      if (string.IsNullOrEmpty(hex))
      {
        return isParsed;
      }

      if (hex.StartsWith("#"))
      {
        hex = hex.Substring(1);
      }

      byte a, r, g, b;
      a = 255;
      r = g = b = 0;

      // The six-digit form keeps alpha at 255, so the parsed colour is opaque.
      if (hex.Length == 6)
      {
        // The && chain stops at the first pair that is not hex, leaving isParsed false.
        isParsed = byte.TryParse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber, null, out r) &&
                   byte.TryParse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber, null, out g) &&
                   byte.TryParse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber, null, out b);
      }
      else if (hex.Length == 8)
      {
        isParsed = byte.TryParse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber, null, out a) &&
                   byte.TryParse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber, null, out r) &&
                   byte.TryParse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber, null, out g) &&
                   byte.TryParse(hex.Substring(6, 2), System.Globalization.NumberStyles.HexNumber, null, out b);
      }

      if (isParsed)
      {
        color = System.Windows.Media.Color.FromArgb(a, r, g, b);
      }

      return isParsed;
    }

    public static string ToHex(System.Windows.Media.Color color)
    {
      // Always writes eight uppercase digits as #AARRGGBB. For example, opaque red gives
      // "#FFFF0000", which TryConvert parses back unchanged.
      string hex = '#' + color.A.ToString("X2") + color.R.ToString("X2") + color.G.ToString("X2") + color.B.ToString("X2");
      return hex.ToUpper();
    }

    public static System.Windows.Media.Color ConvertFromGdi(System.Drawing.Color color)
    {
      return System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B);
    }

    public static System.Drawing.Color ConvertToGdi(this System.Windows.Media.Color color)
    {
      return System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
    }
  }
}
