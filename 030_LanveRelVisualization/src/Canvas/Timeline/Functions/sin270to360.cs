/*
 * Slow-start curve: x becomes 1 + sin(270 + 90·x degrees), which is flat at 0 and reaches 1 at x =
 * 1, with 0.5 giving about 0.293. Any wrapped function runs first.
 */
using System;

namespace LanveRel.Visualization.Canvas.Timeline.Functions
{
    public class sin270to360 : IFunc
    {
        IFunc _f;

        public sin270to360()
        {
        }

        public sin270to360(IFunc f)
        {
            _f = f;
        }

        #region IFunc Members

        public double GetValue(double input)
        {
            if (_f != null)
                input = _f.GetValue(input);

            return 1d + Math.Sin((270 + (double)90 * input) * Math.PI / (double)180);
        }

        #endregion
    }
}
