/*
 * Blends two color stops linearly by the relative position. The arithmetic covers all four
 * channels, alpha included. At 0 it gives the min stop and at 1 the max stop.
 */
using System.Windows.Media;

namespace LanveRel.InformationSourceManager.DataFormatting
{
	public class ContinuousColorFormat : ContinuousFormat<Color>
	{
		protected override Color Resolve(ContinuousFormatStopEvaluationData<Color> min, ContinuousFormatStopEvaluationData<Color> max, float relative)
		{
			return (min.Stop.Value + (max.Stop.Value - min.Stop.Value) * relative);
		}
	}
}
