/*
 * Falling quarter sine built from revert and then sin0to90: 0 gives 1, 0.5 about 0.707 and 1 gives
 * 0. Values outside 0..1 throw in revert.
 */
namespace LanveRel.Visualization.Canvas.Timeline.Functions
{
    public class sin90to0 : IFunc 
    {
        IFunc _f;

        public sin90to0()
        {
        }

        public sin90to0(IFunc f)
        {
            _f = f;
        }

        #region IFunc Members

        public double GetValue(double input)
        {
            if (_f != null)
                input = _f.GetValue(input);

            return new sin0to90().GetValue(new revert().GetValue(input));
        }

        #endregion
    }
}
