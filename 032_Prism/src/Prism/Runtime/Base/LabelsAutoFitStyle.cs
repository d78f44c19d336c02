/*
 * Chart label auto-fit options whose values are distinct powers of two.
 */
namespace Prism.Runtime.Base
{
	public enum LabelsAutoFitStyle
	{
		/// <summary>
		/// None is 0, so combining it with any other option changes nothing.
		/// </summary>
		None = 0,
		DecreaseFont = 2,
		IncreaseFont = 1,
		LabelsAngleStep30 = 8,
		LabelsAngleStep45 = 16,
		LabelsAngleStep90 = 32,
		OffsetLabels = 4,
		WordWrap = 64
	}
}
