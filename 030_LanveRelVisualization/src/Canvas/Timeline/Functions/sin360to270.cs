/*
 * Passes the input, after any wrapped function, through revert and then sin270to360, so 0 gives 1,
 * 0.5 about 0.293 and 1 gives 0. Input outside 0..1 throws in revert.
 */
namespace LanveRel.Visualization.Canvas.Timeline.Functions
{
    public class sin360to270 : IFunc
    {
        IFunc _f;

        public sin360to270()
        {
        }

        public sin360to270(IFunc f)
        {
            _f = f;
        }

        #region IFunc Members

        public double GetValue(double input)
        {
            if (_f != null)
                input = _f.GetValue(input);

            return new sin270to360().GetValue(new revert().GetValue(input));
        }

        #endregion
    }
}
