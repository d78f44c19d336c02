namespace LanveRel.Visualization.Canvas.Timeline.Functions
{
    ///<summary>This function VERY SPECIFICALLY only supports 0.0 throught 1.0, no other value is valid</summary>
    public class reverse : IFunc
    {
        IFunc _f;

        public reverse()
        {
        }

        public reverse(IFunc f)
        {
            _f = f;
        }

        #region IFunc Members

        /// <summary>
        /// Negates the input. The range check is made before the inner function runs, so the value
        /// is checked on entry.
        /// </summary>
        public double GetValue(double input)
        {
            // IMPORTANT: Only valid within 0 and 1
            InvalidValueException.Check(input >= 0.0 && input <= 1.0, this);

            if (_f != null)
                input = _f.GetValue(input);

            return -1 * input;
        }

        #endregion
    }
}
