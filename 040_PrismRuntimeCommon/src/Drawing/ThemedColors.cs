/*
 * Holds the color palette for the current theme and detects the Windows visual style when the type
 * loads. The static constructor reads the system theme state once. It then fills five-slot tables
 * of Office 2007 fill and border colors, indexed by the ThemeColor value. Last, it calls SetTheme
 * with Black, so the blends and the renderer exist before any property is read. SetTheme is the
 * only writer of the current theme; it also installs a DotNetBar renderer globally and rebuilds
 * the three gradient blends from the rows of the new theme. All other properties read the current
 * theme on every call and return a table row, a fixed color, or Color.Empty for themes without a
 * case.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Microsoft.Win32;
using System.Reflection;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Rendering;

namespace Prism.Runtime.Common.Drawing
{
	#region Themed Colors

	[Obfuscation( Exclude=true, ApplyToMembers=true )]
	public static class ThemedColors
	{
		#region private static void SetTheme( ... )

		/// <summary>
		/// Set only by the static constructor, so a style change made in Windows after the type has
		/// loaded is not reflected here.
		/// </summary>
		private static XpThemes _currentXpTheme;
		/// <summary>
		/// Index into every Office 2007 table and the key of every color switch below; written only
		/// by SetTheme.
		/// </summary>
		private static ThemeColor _currentTheme;
		/// <summary>
		/// Each table is a five-slot array with one row per ThemeColor value cast to int, so a
		/// value outside 0..4 makes the row getters throw IndexOutOfRangeException. Fill rows hold
		/// four colors and border rows hold two.
		/// </summary>
		private static Color[][] _office2007GroupColors;
		private static Color[][] _office2007SelectedGroupColors;
		private static Color[][] _office2007GroupHighlightColors;
		private static Color[][] _office2007GroupBorderColors;
		private static Color[][] _office2007SelectedGroupBorderColors;
		private static Color[][] _office2007GroupHighlightBorderColors;
		/// <summary>
		/// The three blends are built by InitOffice2007Blends from the rows of the theme current at
		/// that moment, and stay unchanged until the next SetTheme.
		/// </summary>
		private static ColorBlend _office2007GroupsHighlightBlend;
		private static ColorBlend _office2007GroupsSelectionBlend;
		private static ColorBlend _office2007GroupsBlend;

		static ThemedColors()
		{
			// Any failure in the detection below falls back to the classic style. This includes an
			// InvalidCastException when a registry value is not a string.
			try
			{
				// A zero result means visual styles are off, so the classic style is chosen
				// without looking further.
				if ( Win32Themes.IsThemeActive() == 0 ) _currentXpTheme = XpThemes.WindowsClassic;
				else
				{
					OperatingSystem os = Environment.OSVersion;
					// Major version 6 of Windows NT is mapped to Vista before the registry is
					// consulted; every other themed system goes on to the ThemeManager key.
					if ( os.Platform == PlatformID.Win32NT && os.Version.Major == 6 )
						_currentXpTheme = XpThemes.Vista;
					else
					{
						RegistryKey rk = Registry.CurrentUser.OpenSubKey( @"Software\Microsoft\Windows\CurrentVersion\ThemeManager" );
						// No branch assigns the field when the key is missing, when ThemeActive is
						// not "1", or when ColorName matches none of the three names below. In
						// those cases it keeps the default value of its enum.
						if ( rk != null && (string)rk.GetValue( "ThemeActive" ) == "1" )
						{
							string colorName = (string)rk.GetValue( "ColorName" );
							if ( colorName != null )
							{
								// The third argument makes the comparison ignore case, so
								// "normalcolor" selects the same style as "NormalColor".
								if ( string.Compare( colorName, "NormalColor", true ) == 0 )
									_currentXpTheme = XpThemes.XPBlue;
								else if ( string.Compare( colorName, "HomeStead", true ) == 0 )
									_currentXpTheme = XpThemes.XPGreen;
								else if ( string.Compare( colorName, "Metallic", true ) == 0 )
									_currentXpTheme = XpThemes.XPSilver;
							}
						}
					}
				}
			}
			catch ( Exception ) { _currentXpTheme = XpThemes.WindowsClassic; }

			//
			// Hard Coded Office 2007 elements
			//
			_office2007GroupColors = new Color[5][];
			// Every write names its slot explicitly, so the order of rows in the code has no
			// effect. In this table the Black and NA rows hold equal values, as do the Blue and
			// NoThemes rows.
			_office2007GroupColors[(int) ThemeColor.Black] = new Color[4];
			_office2007GroupColors[(int) ThemeColor.Black][0] = Color.FromArgb( 230, 233, 245 );
			_office2007GroupColors[(int) ThemeColor.Black][1] = Color.FromArgb( 216, 220, 230 );
			_office2007GroupColors[(int) ThemeColor.Black][2] = Color.FromArgb( 198, 201, 211 );
			_office2007GroupColors[(int) ThemeColor.Black][3] = Color.FromArgb( 210, 214, 225 );
			_office2007GroupColors[(int) ThemeColor.Blue] = new Color[4];
			_office2007GroupColors[(int) ThemeColor.Blue][0] = Color.FromArgb( 222, 236, 255 );
			_office2007GroupColors[(int) ThemeColor.Blue][1] = Color.FromArgb( 199, 223, 255 );
			_office2007GroupColors[(int) ThemeColor.Blue][2] = Color.FromArgb( 174, 209, 255 );
			_office2007GroupColors[(int) ThemeColor.Blue][3] = Color.FromArgb( 190, 218, 255 );
			_office2007GroupColors[(int) ThemeColor.Silver] = new Color[4];
			_office2007GroupColors[(int) ThemeColor.Silver][0] = Color.FromArgb( 235, 243, 240 );
			_office2007GroupColors[(int) ThemeColor.Silver][1] = Color.FromArgb( 222, 233, 211 );
			_office2007GroupColors[(int) ThemeColor.Silver][2] = Color.FromArgb( 205, 218, 178 );
			_office2007GroupColors[(int) ThemeColor.Silver][3] = Color.FromArgb( 217, 229, 201 );
			_office2007GroupColors[(int) ThemeColor.NA] = new Color[4];
			_office2007GroupColors[(int) ThemeColor.NA][0] = Color.FromArgb( 230, 233, 245 );
			_office2007GroupColors[(int) ThemeColor.NA][1] = Color.FromArgb( 216, 220, 230 );
			_office2007GroupColors[(int) ThemeColor.NA][2] = Color.FromArgb( 198, 201, 211 );
			_office2007GroupColors[(int) ThemeColor.NA][3] = Color.FromArgb( 210, 214, 225 );
			_office2007GroupColors[(int) ThemeColor.NoThemes] = new Color[4];
			_office2007GroupColors[(int) ThemeColor.NoThemes][0] = Color.FromArgb( 222, 236, 255 );
			_office2007GroupColors[(int) ThemeColor.NoThemes][1] = Color.FromArgb( 199, 223, 255 );
			_office2007GroupColors[(int) ThemeColor.NoThemes][2] = Color.FromArgb( 174, 209, 255 );
			_office2007GroupColors[(int) ThemeColor.NoThemes][3] = Color.FromArgb( 190, 218, 255 );

			// Selected fills: Black, Blue, NA and NoThemes share one set of four colors; only
			// Silver differs.
			_office2007SelectedGroupColors = new Color[5][];
			_office2007SelectedGroupColors[(int) ThemeColor.Black] = new Color[4];
			_office2007SelectedGroupColors[(int) ThemeColor.Black][0] = Color.FromArgb( 252, 215, 170 );
			_office2007SelectedGroupColors[(int) ThemeColor.Black][1] = Color.FromArgb( 254, 202, 128 );
			_office2007SelectedGroupColors[(int) ThemeColor.Black][2] = Color.FromArgb( 254, 183, 91 );
			_office2007SelectedGroupColors[(int) ThemeColor.Black][3] = Color.FromArgb( 255, 241, 158 );
			_office2007SelectedGroupColors[(int) ThemeColor.Blue] = new Color[4];
			_office2007SelectedGroupColors[(int) ThemeColor.Blue][0] = Color.FromArgb( 252, 215, 170 );
			_office2007SelectedGroupColors[(int) ThemeColor.Blue][1] = Color.FromArgb( 254, 202, 128 );
			_office2007SelectedGroupColors[(int) ThemeColor.Blue][2] = Color.FromArgb( 254, 183, 91 );
			_office2007SelectedGroupColors[(int) ThemeColor.Blue][3] = Color.FromArgb( 255, 241, 158 );
			_office2007SelectedGroupColors[(int) ThemeColor.Silver] = new Color[4];
			_office2007SelectedGroupColors[(int) ThemeColor.Silver][0] = Color.FromArgb( 252, 230, 128 );
			_office2007SelectedGroupColors[(int) ThemeColor.Silver][1] = Color.FromArgb( 254, 220, 75 );
			_office2007SelectedGroupColors[(int) ThemeColor.Silver][2] = Color.FromArgb( 254, 206, 41 );
			_office2007SelectedGroupColors[(int) ThemeColor.Silver][3] = Color.FromArgb( 255, 247, 108 );
			_office2007SelectedGroupColors[(int) ThemeColor.NA] = new Color[4];
			_office2007SelectedGroupColors[(int) ThemeColor.NA][0] = Color.FromArgb( 252, 215, 170 );
			_office2007SelectedGroupColors[(int) ThemeColor.NA][1] = Color.FromArgb( 254, 202, 128 );
			_office2007SelectedGroupColors[(int) ThemeColor.NA][2] = Color.FromArgb( 254, 183, 91 );
			_office2007SelectedGroupColors[(int) ThemeColor.NA][3] = Color.FromArgb( 255, 241, 158 );
			_office2007SelectedGroupColors[(int) ThemeColor.NoThemes] = new Color[4];
			_office2007SelectedGroupColors[(int) ThemeColor.NoThemes][0] = Color.FromArgb( 252, 215, 170 );
			_office2007SelectedGroupColors[(int) ThemeColor.NoThemes][1] = Color.FromArgb( 254, 202, 128 );
			_office2007SelectedGroupColors[(int) ThemeColor.NoThemes][2] = Color.FromArgb( 254, 183, 91 );
			_office2007SelectedGroupColors[(int) ThemeColor.NoThemes][3] = Color.FromArgb( 255, 241, 158 );
   
			// Highlight fills: Black matches NA, Blue matches NoThemes, and Silver has its own
			// set.
			_office2007GroupHighlightColors = new Color[5][];
			_office2007GroupHighlightColors[(int) ThemeColor.Black] = new Color[4];
			_office2007GroupHighlightColors[(int) ThemeColor.Black][0] = Color.FromArgb( 255, 248, 204 );
			_office2007GroupHighlightColors[(int) ThemeColor.Black][1] = Color.FromArgb( 255, 242, 192 );
			_office2007GroupHighlightColors[(int) ThemeColor.Black][2] = Color.FromArgb( 255, 216, 77 );
			_office2007GroupHighlightColors[(int) ThemeColor.Black][3] = Color.FromArgb( 255, 243, 200 );
			_office2007GroupHighlightColors[(int) ThemeColor.Blue] = new Color[4];
			_office2007GroupHighlightColors[(int) ThemeColor.Blue][0] = Color.FromArgb( 255, 248, 206 );
			_office2007GroupHighlightColors[(int) ThemeColor.Blue][1] = Color.FromArgb( 255, 243, 193 );
			_office2007GroupHighlightColors[(int) ThemeColor.Blue][2] = Color.FromArgb( 255, 216, 77 );
			_office2007GroupHighlightColors[(int) ThemeColor.Blue][3] = Color.FromArgb( 255, 243, 193 );
			_office2007GroupHighlightColors[(int) ThemeColor.Silver] = new Color[4];
			_office2007GroupHighlightColors[(int) ThemeColor.Silver][0] = Color.FromArgb( 255, 250, 173 );
			_office2007GroupHighlightColors[(int) ThemeColor.Silver][1] = Color.FromArgb( 255, 248, 160 );
			_office2007GroupHighlightColors[(int) ThemeColor.Silver][2] = Color.FromArgb( 255, 230, 32 );
			_office2007GroupHighlightColors[(int) ThemeColor.Silver][3] = Color.FromArgb( 255, 248, 175 );
			_office2007GroupHighlightColors[(int) ThemeColor.NA] = new Color[4];
			_office2007GroupHighlightColors[(int) ThemeColor.NA][0] = Color.FromArgb( 255, 248, 204 );
			_office2007GroupHighlightColors[(int) ThemeColor.NA][1] = Color.FromArgb( 255, 242, 192 );
			_office2007GroupHighlightColors[(int) ThemeColor.NA][2] = Color.FromArgb( 255, 216, 77 );
			_office2007GroupHighlightColors[(int) ThemeColor.NA][3] = Color.FromArgb( 255, 243, 200 );
			_office2007GroupHighlightColors[(int) ThemeColor.NoThemes] = new Color[4];
			_office2007GroupHighlightColors[(int) ThemeColor.NoThemes][0] = Color.FromArgb( 255, 248, 206 );
			_office2007GroupHighlightColors[(int) ThemeColor.NoThemes][1] = Color.FromArgb( 255, 243, 193 );
			_office2007GroupHighlightColors[(int) ThemeColor.NoThemes][2] = Color.FromArgb( 255, 216, 77 );
			_office2007GroupHighlightColors[(int) ThemeColor.NoThemes][3] = Color.FromArgb( 255, 243, 193 );
   
			// Border rows have two entries, unlike the four-entry fill rows, and no blend is built
			// from them; callers get the pair directly. Here Black matches NA, Blue matches
			// NoThemes, and Silver differs.
			_office2007SelectedGroupBorderColors = new Color[5][];
			_office2007SelectedGroupBorderColors[(int) ThemeColor.Black] = new Color[2];
			_office2007SelectedGroupBorderColors[(int) ThemeColor.Black][0] = Color.FromArgb( 159, 117, 89 );
			_office2007SelectedGroupBorderColors[(int) ThemeColor.Black][1] = Color.FromArgb( 252, 204, 47 );
			_office2007SelectedGroupBorderColors[(int) ThemeColor.Blue] = new Color[2];
			_office2007SelectedGroupBorderColors[(int) ThemeColor.Blue][0] = Color.FromArgb( 203, 180, 153 );
			_office2007SelectedGroupBorderColors[(int) ThemeColor.Blue][1] = Color.FromArgb( 253, 226, 128 );
			_office2007SelectedGroupBorderColors[(int) ThemeColor.Silver] = new Color[2];
			_office2007SelectedGroupBorderColors[(int) ThemeColor.Silver][0] = Color.FromArgb( 170, 144, 39 );
			_office2007SelectedGroupBorderColors[(int) ThemeColor.Silver][1] = Color.FromArgb( 252, 221, 14 );
			_office2007SelectedGroupBorderColors[(int) ThemeColor.NA] = new Color[2];
			_office2007SelectedGroupBorderColors[(int) ThemeColor.NA][0] = Color.FromArgb( 159, 117, 89 );
			_office2007SelectedGroupBorderColors[(int) ThemeColor.NA][1] = Color.FromArgb( 252, 204, 47 );
			_office2007SelectedGroupBorderColors[(int) ThemeColor.NoThemes] = new Color[2];
			_office2007SelectedGroupBorderColors[(int) ThemeColor.NoThemes][0] = Color.FromArgb( 203, 180, 153 );
			_office2007SelectedGroupBorderColors[(int) ThemeColor.NoThemes][1] = Color.FromArgb( 253, 226, 128 );
   
			// Every theme except Silver shares the same pair of highlight border colors.
			_office2007GroupHighlightBorderColors = new Color[5][];
			_office2007GroupHighlightBorderColors[(int) ThemeColor.Black] = new Color[2];
			_office2007GroupHighlightBorderColors[(int) ThemeColor.Black][0] = Color.FromArgb( 221, 207, 155 );
			_office2007GroupHighlightBorderColors[(int) ThemeColor.Black][1] = Color.FromArgb( 193, 169, 119 );
			_office2007GroupHighlightBorderColors[(int) ThemeColor.Blue] = new Color[2];
			_office2007GroupHighlightBorderColors[(int) ThemeColor.Blue][0] = Color.FromArgb( 221, 207, 155 );
			_office2007GroupHighlightBorderColors[(int) ThemeColor.Blue][1] = Color.FromArgb( 193, 169, 119 );
			_office2007GroupHighlightBorderColors[(int) ThemeColor.Silver] = new Color[2];
			_office2007GroupHighlightBorderColors[(int) ThemeColor.Silver][0] = Color.FromArgb( 255, 250, 98 );
			_office2007GroupHighlightBorderColors[(int) ThemeColor.Silver][1] = Color.FromArgb( 202, 193, 65 );
			_office2007GroupHighlightBorderColors[(int) ThemeColor.NA] = new Color[2];
			_office2007GroupHighlightBorderColors[(int) ThemeColor.NA][0] = Color.FromArgb( 221, 207, 155 );
			_office2007GroupHighlightBorderColors[(int) ThemeColor.NA][1] = Color.FromArgb( 193, 169, 119 );
			_office2007GroupHighlightBorderColors[(int) ThemeColor.NoThemes] = new Color[2];
			_office2007GroupHighlightBorderColors[(int) ThemeColor.NoThemes][0] = Color.FromArgb( 221, 207, 155 );
			_office2007GroupHighlightBorderColors[(int) ThemeColor.NoThemes][1] = Color.FromArgb( 193, 169, 119 );
   
			// Every theme except Silver shares the same pair of group border colors.
			_office2007GroupBorderColors = new Color[5][];
			_office2007GroupBorderColors[(int) ThemeColor.Black] = new Color[2];
			_office2007GroupBorderColors[(int) ThemeColor.Black][0] = Color.FromArgb( 226, 229, 230 );
			_office2007GroupBorderColors[(int) ThemeColor.Black][1] = Color.FromArgb( 180, 186, 205 );
			_office2007GroupBorderColors[(int) ThemeColor.Blue] = new Color[2];
			_office2007GroupBorderColors[(int) ThemeColor.Blue][0] = Color.FromArgb( 226, 229, 230 );
			_office2007GroupBorderColors[(int) ThemeColor.Blue][1] = Color.FromArgb( 180, 186, 205 );
			_office2007GroupBorderColors[(int) ThemeColor.Silver] = new Color[2];
			_office2007GroupBorderColors[(int) ThemeColor.Silver][0] = Color.FromArgb( 235, 243, 240 );
			_office2007GroupBorderColors[(int) ThemeColor.Silver][1] = Color.FromArgb( 193, 213, 167 );
			_office2007GroupBorderColors[(int) ThemeColor.NA] = new Color[2];
			_office2007GroupBorderColors[(int) ThemeColor.NA][0] = Color.FromArgb( 226, 229, 230 );
			_office2007GroupBorderColors[(int) ThemeColor.NA][1] = Color.FromArgb( 180, 186, 205 );
			_office2007GroupBorderColors[(int) ThemeColor.NoThemes] = new Color[2];
			_office2007GroupBorderColors[(int) ThemeColor.NoThemes][0] = Color.FromArgb( 226, 229, 230 );
			_office2007GroupBorderColors[(int) ThemeColor.NoThemes][1] = Color.FromArgb( 180, 186, 205 );
			
			// Must run after every table is filled, because InitOffice2007Blends reads rows
			// through the row getters. Run earlier, those getters would index a null table, and
			// the exception would fail type initialization. It also replaces
			// GlobalManager.Renderer with a new Office2007Renderer when the type first loads.
			SetTheme( ThemeColor.Black, null );
		}

		/// <summary>
		/// Reads the DotNetBar global renderer, so it reports whatever was assigned last, whether
		/// by SetTheme or by any other code that sets GlobalManager.Renderer.
		/// </summary>
		public static BaseRenderer Renderer
		{
			get { return GlobalManager.Renderer; }
		}

		/// <summary>
		/// A null renderer is replaced by a new Office2007Renderer. The theme is stored before
		/// InitOffice2007Blends runs because the blends pick their rows by the current theme;
		/// swapping the two steps would build blends from the previous theme. Example:
		/// SetTheme(ThemeColor.Silver, null) makes Office2007GroupsBlend use the Silver group row
		/// and every switch property take its Silver case.
		/// </summary>
		public static void SetTheme( ThemeColor color, BaseRenderer renderer )
		{
			if ( renderer == null )
				renderer = new Office2007Renderer();

			_currentTheme = color;
			GlobalManager.Renderer = renderer;
			InitOffice2007Blends();
		}

		/// <summary>
		/// Fixed at type initialization; it is independent of CurrentTheme and is not changed by
		/// SetTheme.
		/// </summary>
		public static XpThemes CurrentXpTheme
		{
			get { return _currentXpTheme; }
		}

		public static ThemeColor CurrentTheme
		{
			get { return _currentTheme; }
		}

		#endregion private static void SetTheme( ... )

		#region Office 2007 colors

		/// <summary>
		/// Builds three four-stop blends with stops at 0, 0.33, 0.34 and 1. Each shades from color
		/// 0 to color 1 over the first third, jumps almost at once to color 2, then shades to color
		/// 3. In a 100 pixel brush, colors 1 and 2 fall about one pixel apart, near 33 and 34.
		/// Colors and Positions each hold four entries; a gradient brush needs the two lengths to
		/// match.
		/// </summary>
		private static void InitOffice2007Blends()
		{
			_office2007GroupsSelectionBlend = new ColorBlend();
			_office2007GroupsSelectionBlend.Colors = ThemedColors.Office2007SelectedGroupColors;
			_office2007GroupsSelectionBlend.Positions = new float[4] {0, 0.33f, 0.34f, 1,};

			_office2007GroupsBlend = new ColorBlend();
			_office2007GroupsBlend.Colors = ThemedColors.Office2007GroupColors;
			_office2007GroupsBlend.Positions = new float[4] {0, 0.33f, 0.34f, 1,};

			_office2007GroupsHighlightBlend = new ColorBlend();
			_office2007GroupsHighlightBlend.Colors = ThemedColors.Office2007GroupHighlightColors;
			_office2007GroupsHighlightBlend.Positions = new float[4] {0, 0.33f, 0.34f, 1,};
		}

		/// <summary>
		/// Returns the blend built at the last SetTheme. Each SetTheme creates new blend objects,
		/// so a caller still holding an earlier one keeps the earlier theme's colors.
		/// </summary>
		public static ColorBlend Office2007GroupsSelectionBlend
		{
			get { return _office2007GroupsSelectionBlend; }
		}

		public static ColorBlend Office2007GroupsBlend
		{
			get { return _office2007GroupsBlend; }
		}

		public static ColorBlend Office2007GroupsHighlightBlend
		{
			get { return _office2007GroupsHighlightBlend; }
		}

		/// <summary>
		/// Each row getter indexes by the current theme on every call and returns the stored array
		/// itself, so writing to an element changes it for every later caller of that theme.
		/// </summary>
		public static Color[] Office2007GroupBorderColors
		{
			get { return _office2007GroupBorderColors[ (int) _currentTheme ]; }
		}

		public static Color[] Office2007SelectedGroupBorderColors
		{
			get { return _office2007SelectedGroupBorderColors[ (int) _currentTheme ]; }
		}

		public static Color[] Office2007GroupHighlightBorderColors
		{
			get { return _office2007GroupHighlightBorderColors[ (int) _currentTheme ]; }
		}

		public static Color[] Office2007SelectedGroupColors
		{
			get { return _office2007SelectedGroupColors[ (int) _currentTheme ]; }
		}

		public static Color[] Office2007GroupHighlightColors
		{
			get { return _office2007GroupHighlightColors[ (int) _currentTheme ]; }
		}

		public static Color[] Office2007GroupColors
		{
			get { return _office2007GroupColors[ (int) _currentTheme ]; }
		}

		#endregion Office 2007 colors

		#region List items colors

		/// <summary>
		/// For Black, Blue and Silver each list item color is one fixed value. Any other theme,
		/// including NA and NoThemes, gets Color.Empty, whose IsEmpty is true. Example: after
		/// SetTheme(ThemeColor.NA, null) this returns Color.Empty.
		/// </summary>
		public static Color ListItemGradientLight {
			get {
				switch( _currentTheme )
				{
					case ThemeColor.Black:		return Color.FromArgb(239, 240, 244);
					case ThemeColor.Blue:		return Color.FromArgb(239, 240, 244);
					case ThemeColor.Silver:		return Color.FromArgb(239, 240, 244);
					default:					return Color.Empty;
				}
			}
		}
		/// <summary>
		/// Same pattern: one value for the three named themes, Color.Empty otherwise.
		/// </summary>
		public static Color ListItemGradientDark {
			get {
				switch( _currentTheme )
				{
					case ThemeColor.Black:		return Color.FromArgb(211, 216, 226);
					case ThemeColor.Blue:		return Color.FromArgb(211, 216, 226);
					case ThemeColor.Silver:		return Color.FromArgb(211, 216, 226);
					default:					return Color.Empty;
				}
			}
		}
		/// <summary>
		/// Border colors follow the same rule as the fills above.
		/// </summary>
		public static Color ListItemGradientBorderLight {
			get {
				switch( _currentTheme )
				{
					case ThemeColor.Black:		return Color.FromArgb(208, 220, 234);
					case ThemeColor.Blue:		return Color.FromArgb(208, 220, 234);
					case ThemeColor.Silver:		return Color.FromArgb(208, 220, 234);
					default:					return Color.Empty;
				}
			}
		}
		public static Color ListItemGradientBorderDark {
			get {
				switch( _currentTheme )
				{
					case ThemeColor.Black:		return Color.FromArgb(158, 166, 172);
					case ThemeColor.Blue:		return Color.FromArgb(158, 166, 172);
					case ThemeColor.Silver:		return Color.FromArgb(158, 166, 172);
					default:					return Color.Empty;
				}
			}
		}
		/// <summary>
		/// The hover variants also give the same color for the three named themes and Color.Empty
		/// for the rest.
		/// </summary>
		public static Color ListItemGradientLightHover {
			get {
				switch( _currentTheme )
				{
					case ThemeColor.Black:		return Color.FromArgb(255, 233, 143);
					case ThemeColor.Blue:		return Color.FromArgb(255, 233, 143);
					case ThemeColor.Silver:		return Color.FromArgb(255, 233, 143);
					default:					return Color.Empty;
				}
			}
		}
		public static Color ListItemGradientDarkHover {
			get {
				switch( _currentTheme )
				{
					case ThemeColor.Black:		return Color.FromArgb(241, 184, 55);
					case ThemeColor.Blue:		return Color.FromArgb(241, 184, 55);
					case ThemeColor.Silver:		return Color.FromArgb(241, 184, 55);
					default:					return Color.Empty;
				}
			}
		}
		public static Color ListItemGradientBorderLightHover {
			get {
				switch( _currentTheme )
				{
					case ThemeColor.Black:		return Color.FromArgb(255, 242, 191);
					case ThemeColor.Blue:		return Color.FromArgb(255, 242, 191);
					case ThemeColor.Silver:		return Color.FromArgb(255, 242, 191);
					default:					return Color.Empty;
				}
			}
		}
		public static Color ListItemGradientBorderDarkHover {
			get {
				switch( _currentTheme )
				{
					case ThemeColor.Black:		return Color.FromArgb(191, 138, 13);
					case ThemeColor.Blue:		return Color.FromArgb(191, 138, 13);
					case ThemeColor.Silver:		return Color.FromArgb(191, 138, 13);
					default:					return Color.Empty;
				}
			}
		}

		#endregion List items colors

		#region XP gradient buttons

		/// <summary>
		/// XP button colors are the same for Black, Blue and Silver and empty for NA and NoThemes.
		/// </summary>
		public static Color XPButtonLight {
			get {
				switch( _currentTheme )
				{
					case ThemeColor.Black:		return Color.FromArgb(255, 255, 245);
					case ThemeColor.Blue:		return Color.FromArgb(255, 255, 245);
					case ThemeColor.Silver:		return Color.FromArgb(255, 255, 245);
					default:					return Color.Empty;
				}
			}
		}
		public static Color XPButtonDark {
			get {
				switch( _currentTheme )
				{
					case ThemeColor.Black:		return Color.FromArgb(198, 197, 215);
					case ThemeColor.Blue:		return Color.FromArgb(198, 197, 215);
					case ThemeColor.Silver:		return Color.FromArgb(198, 197, 215);
					default:					return Color.Empty;
				}
			}
		}
		public static Color XPButtonBorder {
			get {
				switch( _currentTheme )
				{
					case ThemeColor.Black:		return Color.FromArgb(235, 235, 242);
					case ThemeColor.Blue:		return Color.FromArgb(235, 235, 242);
					case ThemeColor.Silver:		return Color.FromArgb(235, 235, 242);
					default:					return Color.Empty;
				}
			}
		}

		#endregion XP gradient buttons

		#region form title bar colors

		/// <summary>
		/// Blue has its own title color, Black and Silver share one, and other themes get
		/// Color.Empty.
		/// </summary>
		public static Color FormTitleDark {
			get {
				switch( _currentTheme )
				{
					case ThemeColor.Blue:		return Color.FromArgb(40, 94, 166);
					case ThemeColor.Black:		return Color.FromArgb(98, 98, 106);
					case ThemeColor.Silver:		return Color.FromArgb(98, 98, 106);
					default:					return Color.Empty;
				}
			}
		}
		/// <summary>
		/// The light end of the title gradient follows the same Blue versus Black and Silver split
		/// as FormTitleDark.
		/// </summary>
		public static Color FormTitleLight {
			get {
				switch( _currentTheme )
				{
					case ThemeColor.Blue:		return Color.FromArgb(112, 157, 218);
					case ThemeColor.Black:		return Color.FromArgb(189, 189, 199);
					case ThemeColor.Silver:		return Color.FromArgb(189, 189, 199);
					default:					return Color.Empty;
				}
			}
		}

		#endregion form title bar colors

		#region Control Border

		/// <summary>
		/// Black has its own border color; Blue and Silver share one.
		/// </summary>
		public static Color ControlBorder {
			get {
				switch( _currentTheme )
				{
					case ThemeColor.Black:		return Color.FromArgb(100, 100, 100);
					case ThemeColor.Blue:		return Color.FromArgb(127, 157, 185);
					case ThemeColor.Silver:		return Color.FromArgb(127, 157, 185);
					default:					return Color.Empty;
				}
			}
		}
		/// <summary>
		/// Each of the three named themes has a distinct popup border; the order of the cases does
		/// not affect the result.
		/// </summary>
		public static Color PopupBorder {
			get {
				switch( _currentTheme )
				{
					case ThemeColor.Black:		return Color.FromArgb(73, 77, 97);
					case ThemeColor.Silver:		return Color.FromArgb(95, 108, 124);
					case ThemeColor.Blue:		return Color.FromArgb(75, 104, 144);
					default:					return Color.Empty;
				}
			}
		}

		#endregion

		#region Context Panel Colors

		/// <summary>
		/// The panel colors differ for every named theme, and NA and NoThemes get Color.Empty.
		/// </summary>
		public static Color PanelDarkColor {
			get {
				switch( _currentTheme )
				{
					case ThemeColor.Blue:		return Color.FromArgb(74, 122, 201);
					case ThemeColor.Black:		return Color.FromArgb(149, 149, 149);
					case ThemeColor.Silver:		return Color.FromArgb(162, 162, 181);
					default:					return Color.Empty;
				}
			}
		}
		public static Color PanelLightColor {
			get {
				switch( _currentTheme )
				{
					case ThemeColor.Blue:		return Color.FromArgb(221, 236, 254);
					case ThemeColor.Black:		return Color.FromArgb(225, 225, 225);
					case ThemeColor.Silver:		return Color.FromArgb(238, 238, 244);
					default:					return Color.Empty;
				}
			}
		}

		#endregion
		
		#region GroupLabel Text Colors

		/// <summary>
		/// One color for all three named themes; the other themes get Color.Empty.
		/// </summary>
		public static Color GroupLabelText {
			get {
				switch( _currentTheme )
				{
					case ThemeColor.Black:		return Color.FromArgb(0, 70, 213);
					case ThemeColor.Blue:		return Color.FromArgb(0, 70, 213);
					case ThemeColor.Silver:		return Color.FromArgb(0, 70, 213);
					default:					return Color.Empty;
				}
			}
		}

		#endregion
	}

	#endregion Themed Colors
}
