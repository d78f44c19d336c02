/*
 * Multiplies the input, or the inner function's output when there is one, by a multiplier that
 * defaults to 1. Each constructor sets only one of the two.
 */
using Prism.Runtime.Base.Exceptions;

namespace Prism.Dravovex.Functions
{
	public class linear : IFunc
	{
		IFunc _f = null;
		double _multiplier = 1.0;

		public linear()
		{
		}

		public linear(IFunc f)
		{
			this._f = f;
		}

		public linear(double multiplier)
		{
			this._multiplier = multiplier;
		}
		
		public double GetValue(double input)
		{
			if(this._f != null) { input = this._f.GetValue(input); }
			return input * this._multiplier;
		}
	}
}
