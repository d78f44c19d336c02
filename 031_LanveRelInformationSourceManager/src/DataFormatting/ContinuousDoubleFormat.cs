/*
 * Interpolates linearly between two numeric stops. For example, min 10, max 20 and relative 0.25
 * give 10 + 10 × 0.25 = 12.5.
 */
namespace LanveRel.InformationSourceManager.DataFormatting
{
	public class ContinuousDoubleFormat : ContinuousFormat<double>
	{
		protected override double Resolve(ContinuousFormatStopEvaluationData<double> min, ContinuousFormatStopEvaluationData<double> max, float relative)
		{
			return (min.Stop.Value + (max.Stop.Value - min.Stop.Value) * relative);
		}
	}
}
