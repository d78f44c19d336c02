/*
 * Registers four chart style properties. Each is given a name, a value type, this class as owner,
 * and metadata holding title, group and description resources plus a default value. They are
 * static readonly fields, so each registration runs once, when the type is initialised.
 */
using System.Windows.Media;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using LanveRel.IntelliAppServices.Query;
using LanveRel.IntelliAppServices.Tools;
using LanveRel.InformationSourceManager.DataFormatting;
using LanveRel.InformationSourceManager.Documents;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Sets;
using LanveRel.InformationSharing.Resources;
using Prism.Runtime.AES.Documents;


namespace LanveRel.InformationSharing
{
	public static class DataboundChartProperties
	{
		#region Public Fields

		/// <summary>
		/// The literal is written as 10d so the default is a double, matching the registered type;
		/// marker size does the same with 8d.
		/// </summary>
		public static readonly StyleProperty DataPointSizeProperty = StyleProperty.Register(
			"DataPointSize",
			typeof(double),
			typeof(DataboundChartProperties),
			new StylePropertyMetadata(
				DataboundProperties.DataPointSizeTitle,
				DataboundProperties.DataPointSizeGroup,
				DataboundProperties.DataPointSizeDesc,
				10d));

		public static readonly StyleProperty MarkerSizeProperty = StyleProperty.Register(
			"MarkerSize",
			typeof(double),
			typeof(DataboundChartProperties),
			new StylePropertyMetadata(
				DataboundProperties.MarkerSizeTitle,
				DataboundProperties.MarkerSizeGroup,
				DataboundProperties.MarkerSizeDesc,
				8d));

		/// <summary>
		/// Both marker colour properties are typed as the WPF Color structure and default to
		/// Colors.Transparent.
		/// </summary>
		public static readonly StyleProperty MarkerBackgroundColorProperty = StyleProperty.Register(
			"MarkerBackgroundColor",
			typeof(Color),
			typeof(DataboundChartProperties),
			new StylePropertyMetadata(
				DataboundProperties.MarkerBackgroundColorTitle,
				DataboundProperties.MarkerBackgroundColorGroup,
				DataboundProperties.MarkerBackgroundColorDesc,
				Colors.Transparent));

		public static readonly StyleProperty MarkerBorderColorProperty = StyleProperty.Register(
			"MarkerBorderColor",
			typeof(Color),
			typeof(DataboundChartProperties),
			new StylePropertyMetadata(
				DataboundProperties.MarkerBorderColorTitle,
				DataboundProperties.MarkerBorderColorGroup,
				DataboundProperties.MarkerBorderColorDesc,
				Colors.Transparent));

		#endregion Public Fields
	}
}
