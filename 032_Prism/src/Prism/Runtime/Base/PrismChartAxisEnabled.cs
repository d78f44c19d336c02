/*
 * Tri-state axis switch where Auto is 0, the default value.
 */
namespace Prism.Runtime.Base
{
	public enum PrismChartAxisEnabled
	{
		Auto,
		False,
		True
	}
}
