using System.Xml;
using System.Drawing;

using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.Common.Drawing;

namespace LanveRel.Visualization.Chart
{
	/// <summary>
	/// Chart theme class - stores different settings
	/// </summary>
	public class ChartDefenitions : CustomThemeDefinition
	{
		#region public constant section

		/// <summary>
		/// Work definition key
		/// </summary>
		public const string Key = "ChartDefenitions";

		/// <summary>
		/// Border color
		/// </summary>
		public const string oBorder = "border";

		/// <summary>
		/// Axis Font
		/// </summary>
		public const string oAxisFont = "axisFont";

		/// <summary>
		/// Title Font
		/// </summary>
		public const string oTitlesFont = "titlesFont";

		/// <summary>
		/// Color Complecs
		/// </summary>
		public const string oSeriesColors = "Series Colors";

		#endregion

		#region private constant section

		/// <summary>
		/// Lower bound on lightness for derived series colours, which keeps them pale.
		/// </summary>
		private const float oMinLevel = 0.83f;

		/// <summary>
		/// Share of the base colour's saturation kept in the derived colours.
		/// </summary>
		private const float oMaxSaturation = 0.37f;

		#endregion

		#region constructor section

		/// <summary>
		/// Constructor - create new instance
		/// </summary>
		/// <param name="theme">Theme</param>
		public ChartDefenitions(Theme theme)
			: base(theme, Key)
		{
			// Defaults are black border and green series colour until UpdateDefinition derives
			// them from a base colour.
			ThemeBorderDef body_border_def = new ThemeBorderDef(theme, oBorder);
			Definitions.Add(body_border_def);
			body_border_def.Color = Color.Black;

			ThemeColorDef color_def = new ThemeColorDef(theme, oSeriesColors);
			Definitions.Add(color_def);
			color_def.MainColor = Color.Green;
		}

		/// <summary>
		/// Constructor - create new instance from reader
		/// </summary>
		/// <param name="theme">Theme</param>
		/// <param name="reader">Reader</param>
		public ChartDefenitions(Theme theme, XmlTextReader reader)
			: base(theme, Key, reader)
		{
		}

		#endregion


		#region public method section

		/// <summary>
		/// Update definition using origin
		/// </summary>
		/// <param name="origin">Origin</param>
		public override void UpdateDefinition(Color origin)
		{
			HSL hsl = HSL.RGB_to_HSL(origin);

			// This reduces to S * 0.37 + 0.07, so saturation ranges from 0.07 to 0.44. For
			// example, S = 1 gives 0.44.
			hsl.S = 1.0 - ((1.0f - oMaxSaturation) + (1.0 - hsl.S) * oMaxSaturation) + 0.07;
			// This reduces to 0.80 + L * 0.17, giving 0.80 to 0.97. For example, L = 0.5 gives
			// 0.885.
			hsl.L = oMinLevel + hsl.L * (1.0f - oMinLevel) - 0.03f;

			((Definitions[oSeriesColors] as ThemeColorDef)).MainColor = HSL.HSL_to_RGB(hsl);

			// The border keeps the same hue and saturation but is 0.17 darker, giving 0.63 to
			// 0.80. For example, 0.885 becomes 0.715.
			hsl.L -= 0.17f;
			(Definitions[oBorder] as ThemeBorderDef).Color = HSL.HSL_to_RGB(hsl);
		}
		#endregion
	}
}
