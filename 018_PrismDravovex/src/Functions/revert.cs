/*
 * Returns one minus the input, applying the inner function first. The range check applies to that
 * inner result, so 0.25 yields 0.75.
 */
using Prism.Runtime.Base.Exceptions;

namespace Prism.Dravovex.Functions
{
	// input が範囲外の場合 Exceptionが投げられる
	public class revert : IFunc
	{
		IFunc _f = null;

		public revert()
		{
		}

		public revert(IFunc f)
		{
			this._f = f;
		}

		public double GetValue(double input)
		{
			if(this._f != null) { input = this._f.GetValue(input); }
			InvalidValueException.Check(0.0 <= input && input <= 1.0, this);
			return 1.0 - input;
		}
	}
}
