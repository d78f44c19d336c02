/*
 * Carries per-step timeline state for one canvas: the host, the animation being processed, and a
 * region built on demand from the areas that need repainting. Callers add rectangles in canvas
 * coordinates, and the region stores them in absolute coordinates until Dispose releases it.
 */
using System;
using System.Drawing;

using Prism.Runtime.Base.Exceptions;


namespace LanveRel.Visualization.Canvas.Timeline
{
    public class TimelineArgs : IDisposable
    {
        private Canvas      _host               ;
        private Animation   _currAnimation      ;
        private Region      _invalidationRegion ;

        #region Constructors
        internal TimelineArgs(Canvas host)
        {
            PrismNullArgumentException.VerifyNotNull(host, "host");
            _host = host;
        }
        #endregion

        #region Properties
        public Canvas Host
        {
            get { return _host; }
        }
        public Animation CurrAnimation
        {
            get { return _currAnimation; }
            internal set { _currAnimation = value; }
        }
        /// <summary>
        /// True once any rectangle with nonzero width and height has been added; false again after
        /// Dispose.
        /// </summary>
        public bool Invalidate
        {
            get { return _invalidationRegion != null; }
        }
        internal Region InvalidationRegion
        {
            get { return _invalidationRegion; }
        }
        #endregion

        #region Public members
        public void AppendInvalidationRectangle(Rectangle rect)
        {
            // Rectangles with zero width or height add nothing and do not create the region.
            if (rect.Width == 0 || rect.Height == 0)
                return;
            if (_invalidationRegion == null)
            {
                // A parameterless GDI+ Region is infinite, so it is emptied first; otherwise the
                // union would cover everything.
                _invalidationRegion = new Region();
                _invalidationRegion.MakeEmpty();
            }
            // The host converts the rectangle from canvas to absolute coordinates before it joins
            // the region.
            _invalidationRegion.Union(_host.ConvertCanvasToAbsolute(rect));
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// A second call finds the region null and returns.
        /// </summary>
        public void Dispose()
        {
            if (_invalidationRegion == null)
                return;

            _invalidationRegion.Dispose();
            _invalidationRegion = null;
        }

        #endregion
    }
}
