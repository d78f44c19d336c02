using System;
using System.Drawing;
using LanveRel.Visualization.Canvas.Timeline.Functions;
using LanveRel.Visualization.Canvas.Common;
using System.Drawing.Imaging;
using Prism.Runtime.Base.Exceptions;
using LanveRel.Visualization.Canvas.Interfaces;

namespace LanveRel.Visualization.Canvas.Timeline
{
    /// <summary>
    /// A bitmap that moves from Start to End and blends between the two opacities over TotalFrames
    /// ticks. It owns the bitmap and disposes it.
    /// </summary>
    public class BitmapAnimation : Animation, ISelfAnimated
    {
        float _opacityStart = 1.0f;
        float _opacityEnd = 1.0f;
        
        Bitmap _bmp;
        Canvas _canvas;
        int _totalFrames;
        IFunc _opacityFunc;
        IFunc _horizontalFunc;
        IFunc _verticalFun;
        bool _isCanvasWorld;
        Point _start;
        Point _end;

        public BitmapAnimation(Bitmap bmp, Canvas canvas)
        {
            PrismNullArgumentException.VerifyNotNull(bmp, "bmp");
            PrismNullArgumentException.VerifyNotNull(canvas, "canvas");

            _bmp = bmp;
            _canvas = canvas;
        }

        /// <summary>
        /// indicates the opacity the animation begins at
        /// 1 is fully opaque, 0 is fully transparent
        /// </summary>
        public float OpacityStart
        {
            get { return _opacityStart; }
            set { _opacityStart = value; }
        }
        /// <summary>
        /// indicates the opacity the animation ends at
        /// 1 is fully opaque, 0 is fully transparent
        /// </summary>
        public float OpacityEnd
        {
            get { return _opacityEnd; }
            set { _opacityEnd = value; }
        }
        /// <summary>
        /// Indicates the point to begin the animation at
        /// </summary>
        public Point Start
        {
            get { return _start; }
            set { _start = value; }
        }
        /// <summary>
        /// Indicates the point to end the animation at. The animation will reach it's End at the last frame
        /// </summary>
        public Point End
        {
            get { return _end; }
            set { _end = value; }
        }
        /// <summary>
        /// Indicates the total amount of frames this animation will take.
        /// Example: 17 frames at 45mp per frame produce a little bit more than a 0.75 second animation.
        /// </summary>
        public int TotalFrames
        {
            get { return _totalFrames; }
            set { _totalFrames = value; }
        }
        /// <summary>
        /// When set, is able to modify the opacity at which the animation is drawn at
        /// </summary>
        public IFunc OpacityFunction
        {
            get { return _opacityFunc; }
            set { _opacityFunc = value; }
        }
        /// <summary>
        /// When set is able to modify the X position of the animation
        /// </summary>
        public IFunc HorizontalFunction
        {
            get { return _horizontalFunc; }
            set { _horizontalFunc = value; }
        }
        /// <summary>
        /// When set is able to modify the Y position of the animation
        /// </summary>
        public IFunc VerticalFunction
        {
            get { return _verticalFun; }
            set { _verticalFun = value; }
        }
        /// <summary>
        /// Get the Rectangle to draw the animation on at a specific tick
        /// </summary>
        Rectangle CalcRect(int currTick)
        {
            // The progress is Ticks / TotalFrames, in 0..1. With TotalFrames at 0 the division by
            // zero gives infinity or NaN.
            if (Canvas == null || _bmp == null)
                return Rectangle.Empty;

            Point p = _start;
            // Without an easing function the axis stays at Start. For example, progress 0.5 with
            // sin0to90 gives about 0.707 of the distance.
            if (HorizontalFunction != null)
                p.X += (int)Math.Round(HorizontalFunction.GetValue((float)currTick / (float)TotalFrames) * (_end.X - _start.X));
            if (VerticalFunction != null)
                p.Y += (int)Math.Round(VerticalFunction.GetValue((float)currTick / (float)TotalFrames) * (_end.Y - _start.Y));

            return new Rectangle(p, _bmp.Size);
        }

        Rectangle CalcCanvasRect(int currTick)
        {
            Rectangle rect = CalcRect(currTick);

            // When IsCanvasWorld is set, the coordinates are already canvas coordinates and are
            // not converted.
            if (_isCanvasWorld)
                return rect;

            return _canvas.ConvertAbsoluteToCanvas(rect);
        }

        public override void Dispose()
        {
            base.Dispose();

            if (_bmp != null)
            {
                _bmp.Dispose();
                _bmp = null;
            }
        }
        internal override bool IncreaseTicks()
        {
            base.IncreaseTicks();

            // Runs two ticks past TotalFrames. Draw stops after TotalFrames, and the extra tick
            // invalidates the last drawn position, which clears it.
            if(Ticks > _totalFrames + 1)
                return false;

            return true;
        }
        #region IAnimated
        public Rectangle CanvasWorldRect
        {
            get { return CalcCanvasRect(Ticks); }
        }
        public Canvas Canvas
        {
            get { return _canvas; }
        }
        public void HandleTimelineTick(TimelineArgs args)
        {
            // Both the previous and the current rectangle are invalidated, so the old position is
            // erased. Each is inflated by 2 pixels to cover antialiasing at the edges.
            if (Ticks > 0)
                args.AppendInvalidationRectangle(Rectangle.Inflate(CalcCanvasRect(Ticks - 1), 2, 2));
            args.AppendInvalidationRectangle(Rectangle.Inflate(CalcCanvasRect(Ticks), 2, 2));
        }
        #endregion

        #region ISelfAnimated
        public bool IsCanvasWorld
        {
            get { return _isCanvasWorld; }
            set { _isCanvasWorld = value; }
        }

        public void Draw(ExtendedGraphics eg)
        {
            if(Ticks > TotalFrames)
                return;

            // Without an opacity function the bitmap is drawn fully opaque, and OpacityStart and
            // OpacityEnd are not used.
            float opacity = 1;
            if (_opacityFunc != null)
                opacity = _opacityStart + (_opacityEnd - _opacityStart) * (float)_opacityFunc.GetValue((float)Ticks / (float)TotalFrames);

            using (ImageAttributes attrs = new ImageAttributes())
            {
                ColorMatrix m = new ColorMatrix();
                m.Matrix00 = 1.0f;
                m.Matrix11 = 1.0f;
                m.Matrix22 = 1.0f;
                m.Matrix33 = opacity;
                attrs.SetColorMatrix(m);

                eg.Graphics.DrawImage(_bmp, CalcRect(Ticks), 0, 0, _bmp.Width, _bmp.Height, GraphicsUnit.Pixel, attrs);
            }
        }
        #endregion
    }
}
