/*
 * An animation that maps its tick progress through a function. The progress runs from 0 at tick
 * zero to 1 at maxTicks, and the IFunc turns it into the value callers read as a double or a
 * rounded int.
 */
using System;

using Prism.Runtime.Base.Exceptions;
using LanveRel.Visualization.Canvas.Timeline.Functions;


namespace LanveRel.Visualization.Canvas.Timeline
{
    public class ValueAnimation : Animation
    {
        private IFunc _function;

        /// <summary>
        /// Starts at tick zero with no removal callback.
        /// </summary>
        public ValueAnimation (IFunc function, int maxTicks) 
            : this(function, maxTicks, 0, null) { }
        public ValueAnimation (IFunc function, int maxTicks, int currTicks) 
            : this(function, maxTicks, currTicks, null) {}
        public ValueAnimation (IFunc function, int maxTicks, AnimationHandler afterRemovedFromTimelineHandler) 
            : this(function, maxTicks, 0, afterRemovedFromTimelineHandler) {}

        private int _maxTicks = -1;





        public ValueAnimation(IFunc function, int maxTicks, int currTicks, AnimationHandler afterRemovedFromTimelineHandler)
            : base(afterRemovedFromTimelineHandler)
        {
            PrismNullArgumentException.VerifyNotNull(function, "function");
            _function = function;
            _maxTicks = maxTicks;
            Ticks = currTicks;
        }

        /// <summary>
        /// Inclusive: with maxTicks 3, ticks 0 through 3 are in range.
        /// </summary>
        public bool IsInRange
        { get { return Ticks <= _maxTicks; } }
        public double GetValueDouble()
        {
            double val = 0;
            // A maxTicks below 1 gives progress 0 and avoids the division. Example: Ticks 5 of 20
            // gives 0.25, and Ticks 21 of 20 is clamped to 1. A negative starting tick count is
            // not clamped and gives negative progress.
            if (_maxTicks < 1)
            { val = 0; }
            else if (Ticks > _maxTicks)
            { val = 1; }
            else
                {val = ((double)Ticks) / _maxTicks; }

            return _function.GetValue(val);
        }
        /// <summary>
        /// Math.Round uses its default midpoint rounding to even, so a function value of 2.5
        /// becomes 2.
        /// </summary>
        public int    GetValueInt()
        { return (int)Math.Round(GetValueDouble()); }

        internal override bool IncreaseTicks()
        {
            // With maxTicks 3, ticks advance up to 4 and then stop, and false is returned.
            if (!IsInRange) { return false; }
            return base.IncreaseTicks();
        }
    }
}
