/*
 * Runs sin0to90 on 1 − input: 0 gives 1, 0.5 about 0.707, 1 gives 0. revert rejects inputs outside
 * 0..1.
 */
namespace Prism.Dravovex.Functions
{
	public class sin90to0 : IFunc
	{
		IFunc _f = null;

		public sin90to0()
		{
		}

		public sin90to0(IFunc f)
		{
			this._f = f;
		}

		public double GetValue(double input)
		{
			if(this._f != null) { input = this._f.GetValue(input); }
			return new sin0to90().GetValue(new revert().GetValue(input));
		}
	}
}
