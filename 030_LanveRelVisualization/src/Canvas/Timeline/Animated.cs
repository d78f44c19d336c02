/*
 * Base for animations tied to a fixed canvas rectangle. The canvas and bounds given to the
 * protected constructor never change after construction, and each timeline tick appends those same
 * bounds for repainting.
 */
using System.Drawing;
using LanveRel.Visualization.Canvas.Timeline.Functions;
using LanveRel.Visualization.Canvas.Common;
using Prism.Runtime.Base.Exceptions;
using LanveRel.Visualization.Canvas.Interfaces;

namespace LanveRel.Visualization.Canvas.Timeline
{
    public class Animated : Animation, IAnimated
    {
        Canvas _canvas;
        Rectangle _bounds;
        protected Animated(Canvas canvas, Rectangle bounds)
        {
            _canvas = canvas;
            _bounds = bounds;
        }

        public Rectangle CanvasWorldRect
        {
            get { return _bounds; }
        }
        public Canvas Canvas
        {
            get { return _canvas; }
        }
        /// <summary>
        /// Every call appends the identical rectangle, whatever the tick count.
        /// </summary>
        public void HandleTimelineTick(TimelineArgs args)
        {
            args.AppendInvalidationRectangle(_bounds);
        }
    }
}
