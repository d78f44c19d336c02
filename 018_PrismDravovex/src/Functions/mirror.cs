/*
 * Negates its input with no range check: 0.25 becomes -0.25.
 */
namespace Prism.Dravovex.Functions
{
	public class mirror : IFunc
	{
		public mirror()
		{
		}
		
		public double GetValue(double input)
		{
			return -1 * input;
		}
	}
}
