using System.Drawing;
using Prism.Runtime.Common.Resources;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.Visualization.Canvas.Timeline
{
    /// <summary>
    /// Use to animate animated gifs
    /// </summary>
    public class AnimatedGifAnimation : Animation
    {
        /// <summary>
        /// Counts elapsed time within the current frame, in the same units as the GIF frame delays.
        /// </summary>
        int _currFrame;
        int _currFrameSummedDelay;

        AnimatedGif _gif;
        /// <summary>
        /// Initializes a new instance of the AnimatedGifAnimiation class
        /// </summary>
        /// <param name="gif">The gif to animate</param>
        public AnimatedGifAnimation(AnimatedGif gif)
        {
            PrismNullArgumentException.VerifyNotNull(gif, "gif");

            _gif = gif;
        }

        /// <summary>
        /// get The current Image from the Animated Gif sequence
        /// </summary>
        public Image CurrentFrame
        {
            get
            {
                return _gif.GetFrame(_currFrame);
            }
        }

        public override void ResetTicks()
        {
            base.ResetTicks();

            _currFrame = 0;
            // The counter starts at zero, so frame 0 shows for its full delay.
            _currFrameSummedDelay = 0;
        }

        /// <summary>
        /// Each tick adds 45 until the frame's delay is reached. The remainder carries over into
        /// the next frame, and after the last frame it wraps back to frame 0.
        /// </summary>
        internal override bool IncreaseTicks()
        {
            base.IncreaseTicks();

            int frameDelay = _gif.GetDelay(_currFrame);
            // A fixed step that matches the 45 ms per frame stated for TotalFrames.
            _currFrameSummedDelay += 45;
            if (_currFrameSummedDelay < frameDelay)
            {
                return true;
            }

            _currFrame++;

            _currFrameSummedDelay -= frameDelay;

            if (_currFrame >= _gif.GetFrameCount())
            {
                int carried = _currFrameSummedDelay;
                ResetTicks();
                _currFrameSummedDelay = carried;
            }

            return true;
        }
        /// <summary>
        /// Draws the Image for the current frame of the Gif
        /// </summary>
        /// <param name="g">Graphics object to draw onto</param>
        /// <param name="destRect">Rectangle indicating the bounds of the output</param>
        public void DrawImage(Graphics g, Rectangle destRect)
        {
            PrismNullArgumentException.VerifyNotNull(g, "g");

            g.DrawImage(CurrentFrame, destRect, new Rectangle(Point.Empty, CurrentFrame.Size), GraphicsUnit.Pixel);
        }
        /// <summary>
        /// Draws the Image for the current frame of the Gif
        /// </summary>
        /// <param name="g">Graphics object to draw onto</param>
        /// <param name="p">Point indicating the upper left corner of the output</param>
        public void DrawImage(Graphics g, Point p)
        {
            PrismNullArgumentException.VerifyNotNull(g, "g");

            g.DrawImage(CurrentFrame, p);
        }
    }
}
