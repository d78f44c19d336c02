/*
 * Quarter-sine easing: x becomes sin(90·x degrees), rising quickly and then flattening, so 0.5
 * gives about 0.707 and 1 gives 1. Any wrapped function is applied first.
 */
using System;

namespace LanveRel.Visualization.Canvas.Timeline.Functions
{
    public class sin0to90 : IFunc
    {
        IFunc _f;

        public sin0to90()
        {
        }

        public sin0to90(IFunc f)
        {
            _f = f;
        }

        #region IFunc Members

        public double GetValue(double input)
        {
            if (_f != null)
                input = _f.GetValue(input);

            return Math.Sin((double)90 * input * Math.PI / (double)180);
        }

        #endregion
    }
}
