/*
 * Maps x to 1 - x, so 0.2 gives 0.8. The range check runs after any wrapped function, so that
 * function's output must lie in 0..1 or InvalidValueException is thrown.
 */
namespace LanveRel.Visualization.Canvas.Timeline.Functions
{
    public class revert : IFunc
    {
        IFunc _f;

        public revert()
        {

        }
        public revert(IFunc f)
        {
            _f = f;
        }

        #region IFunc Members

        public double GetValue(double input)
        {
            if (_f != null)
                input = _f.GetValue(input);

            // IMPORTANT: Only valid within 0 and 1
            InvalidValueException.Check(input >= 0.0 && input <= 1.0, this);

            return 1 - input;
        }

        #endregion
    }
}
