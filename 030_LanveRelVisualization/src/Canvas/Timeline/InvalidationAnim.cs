/*
 * One-shot animation that adds a rectangle to the canvas timeline so the area is repainted once.
 */
using System.Drawing;

namespace LanveRel.Visualization.Canvas.Timeline
{
    public class InvalidationAnim : Animated
    {
        protected InvalidationAnim(Canvas canvas, Rectangle bounds)
            : base(canvas, bounds)
        {
        }

        /// <summary>
        /// The first call moves Ticks from 0 to 1 and returns true. Every later call returns false,
        /// meaning the animation should not advance further.
        /// </summary>
        internal override bool IncreaseTicks()
        {
            if (Ticks > 0)
                return false;

            return base.IncreaseTicks();
        }

        /// <summary>
        /// A null canvas or bounds with zero width or height adds nothing. The protected
        /// constructor makes these static methods the way to create an instance.
        /// </summary>
        public static void Invalidate(Canvas canvas, Rectangle bounds)
        {
            if (canvas == null)
                return;
            if (bounds.Width == 0 || bounds.Height == 0)
                return;

            InvalidationAnim anim = new InvalidationAnim(canvas, bounds);
            canvas.Timeline.AddElement(anim, anim);
        }
        public static void Invalidate(Canvas canvas)
        {
            Invalidate(canvas, canvas.CurrentDisplayRectangleInCanvasWorld);
        }
    }
}
