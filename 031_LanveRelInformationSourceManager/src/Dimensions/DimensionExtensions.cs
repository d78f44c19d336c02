using Prism.Libraries.QuestionComposition.Data;

namespace LanveRel.InformationSourceManager.Dimensions
{
	/// <summary>
	/// Extension forms of the DimensionSettings dimension tests, as callers write them
	/// (dim.IsNumericDimension(), dim.IsTimeDimension()).
	/// </summary>
	public static class DimensionExtensions
	{
		public static bool IsNumericDimension(this IDimension dim)
		{
			return DimensionSettings.IsNumericDimension(dim);
		}

		public static bool IsTimeDimension(this IDimension dim)
		{
			return DimensionSettings.IsTimeDimension(dim);
		}
	}
}
