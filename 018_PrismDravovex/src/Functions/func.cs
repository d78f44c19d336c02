/*
 * Composable numeric functions. GetValue runs the optional inner function first and then this
 * function's Resolve, so new toPercent(new toPercent()).GetValue(0.5) gives 50, then 5000.
 */
using System.Windows;

namespace Prism.Dravovex.Functions
{
    public abstract class func : IFunc
    {
        public func() { }

        public func(IFunc f)
        {
            _f = f;
        }

        public double GetValue(double input)
        {
            if (_f != null) input = _f.GetValue(input);
            return Resolve(input);
        }

        protected abstract double Resolve(double input);

        private IFunc _f = null;
    }

    public class toPercent : func
    {
        public toPercent() { }

        public toPercent(IFunc f) : base(f) { }

        protected override double Resolve(double input)
        {
            return input * 100.0;
        }
    }
}
