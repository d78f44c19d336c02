/*
 * Checks that the raw input lies within 0..1 before the inner function runs, then negates the
 * result: 0.3 gives -0.3.
 */
namespace Prism.Dravovex.Functions
{
	public class reverse : IFunc
	{
		IFunc _f = null;

		public reverse()
		{
		}

		public reverse(IFunc f)
		{
			this._f = f;
		}

		public double GetValue(double input)
		{
			InvalidValueException.Check(0.0 <= input && input <= 1.0, this);	
			if(this._f != null) { input = _f.GetValue(input); }
			return -1 * input;
		}
	}
}
