/*
 * Takes the square root of the sin0to90 curve, which climbs faster early: 0.5 gives about 0.841.
 * Inputs with a negative sine produce NaN from Math.Sqrt.
 */
using System;

namespace Prism.Dravovex.Functions
{
	public class sqrt_sin0to90 : IFunc
	{
		public static sqrt_sin0to90 Instance = new sqrt_sin0to90();

		IFunc _f = null;

		public sqrt_sin0to90()
		{
		}

		public sqrt_sin0to90(IFunc f)
		{
			this._f = f;
		}

		public double GetValue(double input)
		{
			// System.Math.Sin()の引数はラジアンなので degree を radian に変換する
			if(this._f != null) { input = this._f.GetValue(input); }
			return Math.Sqrt(Math.Sin(90.0 * input * Math.PI / 180.0));
		}
	}
}
