/*
 * Pairs a header button, which must be non-null at construction and cannot be changed afterwards,
 * with a settable Result object that starts out null.
 */
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.Visualization.Canvas.CanvasHeader
{
    public class ButtonExeArgs
    {
        public ButtonExeArgs(HeaderButtonBase button)
        {
            PrismNullArgumentException.VerifyNotNull(button, "button");

            _button = button;
        }

        public HeaderButtonBase Button
        {
            get { return _button; }
        }
        private HeaderButtonBase _button;

        public object Result
        {
            get { return _result; }
            set { _result = value; }
        }
        private object _result;
    }
}
