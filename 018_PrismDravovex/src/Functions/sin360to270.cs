/*
 * Feeds 1 − input into sin270to360, so 0 gives 1 and 1 gives 0. revert throws for inputs outside
 * 0..1.
 */
namespace Prism.Dravovex.Functions
{
	public class sin360to270 : IFunc
	{
		IFunc _f = null;

		public sin360to270()
		{
		}

		public sin360to270(IFunc f)
		{
			this._f = f;
		}

		public double GetValue(double input)
		{
			if(this._f != null) { input = this._f.GetValue(input); }
			return new sin270to360().GetValue(new revert().GetValue(input));
		}
	}
}
