/*
 * Negates its input, so 0.25 gives -0.25; this class wraps no inner function.
 */
namespace LanveRel.Visualization.Canvas.Timeline.Functions
{
    public class mirror : IFunc
    {
        public mirror()
        {
        }

        #region IFunc Members

        public double GetValue(double input)
        {
            return -1 * input;
        }

        #endregion
    }
}
