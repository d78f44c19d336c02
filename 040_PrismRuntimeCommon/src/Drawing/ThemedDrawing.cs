/*
 * Supplies list item colors for the Prism2008 look, keyed on ThemedColors.CurrentTheme on each
 * read, so they follow every SetTheme call without caching. Black and NA share values. Any theme
 * without a case, such as NoThemes, gets Transparent backgrounds or a dark gray text color. The
 * mouse-down colors return the mouse-over ones, and idle backgrounds and borders are transparent.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using DevComponents.DotNetBar;

namespace Prism.Runtime.Common.Drawing
{
	#region Themed Drawing

	[Obfuscation( Exclude=true, ApplyToMembers=true )]
	public static class ThemedDrawing
	{
		#region Themed Colors

		#region -class- ListItems

		public static class ListItems
		{
			#region -class- Prism2008

			public static class Prism2008
			{
				public static Color border_default {
					get { return Color.Transparent; }
				}
				/// <summary>
				/// Applies alpha 190 to the mouse-over bottom color; with Blue this gives ARGB
				/// (190, 82, 104, 156).
				/// </summary>
				public static Color border_mouseover {
					get { return Color.FromArgb( 190, back_bottom_mouseover ); }
				}
				public static Color back_top_default {
					get { return Color.Transparent; }
				}
				public static Color back_bottom_default {
					get { return Color.Transparent; }
				}
				public static Color back_top_mouseover {
					get {
						switch( ThemedColors.CurrentTheme )
						{
							case ThemeColor.Black:		return Color.FromArgb( 192, 192, 192 );
							case ThemeColor.NA:			return Color.FromArgb( 192, 192, 192 );
							case ThemeColor.Silver:		return Color.FromArgb( 205, 205, 205 );
							case ThemeColor.Blue:		return Color.FromArgb( 164, 178, 197 );
							// Unmatched themes get a Transparent background, so a fill drawn with
							// it shows nothing.
							default:					return Color.Transparent;
						}
					}
				}
				public static Color back_bottom_mouseover {
					get {
						switch( ThemedColors.CurrentTheme )
						{
							case ThemeColor.Black:		return Color.FromArgb( 105, 105, 105 );
							case ThemeColor.NA:			return Color.FromArgb( 105, 105, 105 );
							case ThemeColor.Silver:		return Color.FromArgb( 144, 144, 144 );
							case ThemeColor.Blue:		return Color.FromArgb( 82, 104, 156 );
							default:					return Color.Transparent;
						}
					}
				}
				public static Color back_top_mousedown {
					get { return back_top_mouseover; }
				}
				public static Color back_bottom_mousedown {
					get { return back_bottom_mouseover; }
				}
				public static Color title_default {
					get {
						switch( ThemedColors.CurrentTheme )
						{
							case ThemeColor.Black:		return Color.FromArgb( 84, 84, 84 );
							case ThemeColor.NA:			return Color.FromArgb( 84, 84, 84 );
							case ThemeColor.Silver:		return Color.FromArgb( 97, 97, 97 );
							case ThemeColor.Blue:		return Color.FromArgb( 71, 71, 92 );
							// Unlike the background properties, an unmatched theme gets an opaque
							// text color here rather than Transparent.
							default:					return Color.FromArgb( 34, 34, 34 );
						}
					}
				}
				public static Color title_mouseover {
					get { return Color.White; }
				}
				public static Color title_mousedown {
					get { return title_mouseover; }
				}
				public static Color subtitle_default {
					get {
						switch( ThemedColors.CurrentTheme )
						{
							case ThemeColor.Black:		return Color.FromArgb( 169, 169, 169 );
							case ThemeColor.NA:			return Color.FromArgb( 169, 169, 169 );
							case ThemeColor.Silver:		return Color.FromArgb( 169, 169, 169 );
							case ThemeColor.Blue:		return Color.FromArgb( 173, 173, 191 );
							default:					return Color.FromArgb( 34, 34, 34 );
						}
					}
				}
				public static Color subtitle_mousedown {
					get { return subtitle_mouseover; }
				}
				/// <summary>
				/// Unlike subtitle_default, the mouse-over subtitle color ignores the theme.
				/// </summary>
				public static Color subtitle_mouseover {
					get { return Color.FromArgb( 255, 255, 164 ); }
				}
			}

			#endregion -class- Prism2008
		}

		#endregion -class- ListItems

		#endregion Themed Colors
	}

	#endregion Themed Drawing
}
