/*
 * Computes 1 + sin(270° + 90°·input), which starts slowly and rises fast: 0 gives 0, 0.5 about
 * 0.293, 1 gives 1.
 */
using System;

namespace Prism.Dravovex.Functions
{
	public class sin270to360 : IFunc
	{
		IFunc _f = null;

		public sin270to360()
		{
		}

		public sin270to360(IFunc f)
		{
			this._f = f;
		}

		public double GetValue(double input)
		{
			//  sin270to360 = ((1.0 + sin(270.0 + 90.0 * value))

			// System.Math.Sin()の引数はラジアンなので degree を radian に変換する
			if(this._f != null) { input = this._f.GetValue(input); }
			return 1.0 + Math.Sin((270.0 + 90.0 * input) * Math.PI / 180.0);
		}
	}
}
