/*
 * Square root of the sin0to90 curve, which rises even faster early on: 0.25 gives about 0.619
 * instead of 0.383. Where the sine is negative, Math.Sqrt returns NaN.
 */
using System;

namespace LanveRel.Visualization.Canvas.Timeline.Functions
{
    public class sqrt_sin0to90 : IFunc
    {
        IFunc _f;

        public sqrt_sin0to90()
        {
        }

        public sqrt_sin0to90(IFunc f)
        {
            _f = f;
        }

        #region IFunc Members

        public double GetValue(double input)
        {
            if (_f != null)
                input = _f.GetValue(input);

            return Math.Sqrt(Math.Sin((double)90 * input * Math.PI / (double)180));
        }

        #endregion
    }
}
