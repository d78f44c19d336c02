/*
 * Identity function: it returns its input unchanged, or the wrapped function's result when one was
 * given, so 0.3 gives 0.3 with no inner function.
 */
namespace LanveRel.Visualization.Canvas.Timeline.Functions
{
    public class linear : IFunc 
    {
        IFunc _f;

        public linear()
        {
        }

        public linear(IFunc f)
        {
            _f = f;
        }

        #region IFunc Members

        public double GetValue(double input)
        {
            if (_f != null)
                input = _f.GetValue(input);

           return input;
        }

        #endregion
    }
}
