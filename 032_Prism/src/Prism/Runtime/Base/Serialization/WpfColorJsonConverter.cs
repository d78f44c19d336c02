/*
 * Turns a WPF Color into a JSON string in one of three forms chosen by its alpha, and parses such
 * strings back into a Color. ReadJson parses the rgba() form itself and hands any other text to
 * the WPF ColorConverter.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Media;

using Newtonsoft.Json;

namespace Prism.Runtime.Base.Serialization {
	
	/// <summary>
	/// Writes a Color as a JSON string and reads it back, the rgba() form here and
	/// "transparent" and hex forms through the WPF ColorConverter.
	/// </summary>
	public class WpfColorJsonConverter : JsonConverter {
		
		public static readonly WpfColorJsonConverter Instance = new WpfColorJsonConverter();
		
		[MethodImpl(MethodImplOptions.NoInlining)]public  override void WriteJson(JsonWriter writer, Object value, JsonSerializer serializer) {
			var color = (Color)value;
			// Zero alpha writes only "transparent", so the RGB channels are lost.
			if (color.A == 0) {
			
				writer.WriteValue("transparent");
			
			} else if (color.A < 255) {
			
				// The format gives the alpha fraction no leading zero: for example, A=128 gives
				// 0.50196, written as ".502", and ParseRgba rounds 0.502*255 back to 128.
				writer.WriteValue(string.Format("rgba({0},{1},{2},{3})", color.R.ToString(Culture.Invariant), color.G.ToString(Culture.Invariant), color.B.ToString(Culture.Invariant), ((float)(color.A / 255.0)).ToString("#.0##", Culture.Invariant)));
			
			} else {
			
				// Full opacity drops alpha and writes six lowercase hex digits.
				writer.WriteValue("#" + color.R.ToString("x2") + color.G.ToString("x2") + color.B.ToString("x2"));
			}
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]public  override Object ReadJson(JsonReader reader, Type objectType, Object existingValue, JsonSerializer serializer) {
			
			var text = reader.Value.ToString();
			if (text.StartsWith("rgba(", StringComparison.OrdinalIgnoreCase)) {
				return ParseRgba(text);
			}
			return ColorConverter.ConvertFromString(text);
		}
		
		private static Color ParseRgba(string text) {
			// Removes the five-character "rgba(" prefix and the final character, the closing
			// parenthesis.
			var parts = text.Substring(5, text.Length - 6).Split(',');
			var alpha = (byte)Math.Round(double.Parse(parts[3].Trim(), Culture.Invariant) * 255);
			return Color.FromArgb(alpha, byte.Parse(parts[0].Trim(), Culture.Invariant), byte.Parse(parts[1].Trim(), Culture.Invariant), byte.Parse(parts[2].Trim(), Culture.Invariant));
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]public  override Boolean CanConvert(Type objectType) {
			

			// Only the exact Color type matches.
			if (objectType == typeof(Color)) {
				return true;
			}
			

			return false;
		}
	}
}
