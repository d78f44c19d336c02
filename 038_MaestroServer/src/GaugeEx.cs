/*
 * Subclasses the ComponentArt gauge without adding or overriding any members.
 */
using ComponentArt.Web.Visualization.Gauges;

namespace Maestro.Server
{
	public class GaugeEx : ComponentArt.Web.Visualization.Gauges.Gauge
	{
		public GaugeEx()
		{
		}



	}
}
