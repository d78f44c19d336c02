/*
 * Tests ValueAnimation's progress through easing functions and the checks made on functions.
 * Progress is ticks over max ticks, capped at 1, then passed through the function.
 */
using System;
using LanveRel.Visualization.Canvas.Timeline;
using LanveRel.Visualization.Canvas.Timeline.Functions;
using Xunit;

namespace LanveRel.Visualization.Tests
{
    // Job: element animation on a timeline with easing functions.
    public class TimelineTests
    {
        [Fact]
        public void ValueAnimationEasesProgressThroughFunction()
        {
            // 5 ticks of 20 give progress 0.25; sin0to90 turns that into 22.5 degrees, so the
            // value is sin(22.5°), about 0.383, checked to 10 decimals.
            var anim = new ValueAnimation(new sin0to90(new linear()), 20, 5);
            Assert.Equal(Math.Sin(22.5 * Math.PI / 180), anim.GetValueDouble(), 10);
            Assert.True(anim.IsInRange);

            // 25 ticks of 20 lie past the end: out of range, and the value is the linear end, 1.0.
            var done = new ValueAnimation(new linear(), 20, 25);
            Assert.False(done.IsInRange);
            Assert.Equal(1.0, done.GetValueDouble());

            // maxTicks below 1 gives progress 0 instead of dividing by zero
            Assert.Equal(0.0, new ValueAnimation(new sin0to90(), 0, 3).GetValueDouble());
        }

        [Fact]
        public void FunctionErrorsAndMissingFunctionAreRefused()
        {
            // Check(false, fn) throws with the function's name, here "mirror", in the message,
            // while Check(true, ...) returns quietly; mirror negates its input, so 0.5 gives -0.5.
            var ex = Assert.Throws<InvalidValueException>(() => InvalidValueException.Check(false, new mirror()));
            Assert.Contains("mirror", ex.Message);
            InvalidValueException.Check(true, new mirror());
            Assert.Equal(-0.5, new mirror().GetValue(0.5));

            // A null function is refused at construction with ArgumentException or a subclass of
            // it.
            Assert.ThrowsAny<ArgumentException>(() => new ValueAnimation(null, 10));
        }
    }
}
