/*
 * Maps input to sin(90°·input), a quarter sine: 0 gives 0, 0.5 about 0.707, 1 gives 1. Instance is
 * a shared default.
 */
using System;

namespace Prism.Dravovex.Functions
{
	public class sin0to90 : IFunc
	{
		public static sin0to90 Instance = new sin0to90();
		IFunc _f = null;

		public sin0to90()
		{
		}

		public sin0to90(IFunc f)
		{
			this._f = f;
		}

		public double GetValue(double input)
		{
			// System.Math.Sin()の引数はラジアンなので degree を radian に変換する
			if(this._f != null) { input = this._f.GetValue(input); }
			return Math.Sin(90.0 * input * Math.PI / 180.0);
		}
	}
}
