using System;

namespace LanveRel.Visualization.Canvas.Timeline
{
    public delegate void AnimationHandler(Animation animation);

    /// <summary>
    /// Base class for timeline entries. It counts ticks and reports entering and leaving a
    /// Timeline.
    /// </summary>
    public class Animation : IDisposable
    {
        int _ticks;
        bool _isActive;
        bool _disposed;

        AnimationHandler _tickHandler;
        AnimationHandler _afterRemovedFromTimelineHandler;

        protected internal Animation()
        {

        }
        protected internal Animation(AnimationHandler afterRemovedFromTimelineHandler)
        {
            _afterRemovedFromTimelineHandler = afterRemovedFromTimelineHandler;
        }

        /// <summary>
        /// Indicates whether this Animation has been disposed or not
        /// </summary>
        public bool Disposed
        {
            get
            {
                return _disposed;
            }
        }
        /// <summary>
        /// Indicated whether this Animation is currently contained in a Timeline or not
        /// </summary>
        public bool IsActive
        {
            get
            {
                return _isActive;
            }
        }

        /// <summary>
        /// Invoked when this animation is removed from its Timeline
        /// </summary>
        public AnimationHandler AfterRemovedFromTimelineHandler
        {
            get { return _afterRemovedFromTimelineHandler; }
            set { _afterRemovedFromTimelineHandler = value; }
        }
        /// <summary>
        /// Invoked everytime this Animation receives a Timeline tick
        /// </summary>
        public AnimationHandler TickHandler
        {
            get { return _tickHandler; }
            set { _tickHandler = value; }
        }

        /// <summary>
        /// Invoke everytime this Animation receives a Timeline tick
        /// </summary>
        /// <returns>True if the Animation should be advanced to the next frame</returns>
        internal virtual bool IncreaseTicks()
        {
            if (_tickHandler != null)
                _tickHandler(this);

            _ticks++;

            return true;
        }
        internal virtual void HandleOnEnterTimeLine()
        {
            _isActive = true;
        }
        internal virtual void HandleOnLeaveTimeLine()
        {
            // The flag is cleared before the removal handler runs, so the handler sees IsActive as
            // false.
            _isActive = false;

            if (_afterRemovedFromTimelineHandler != null)
                _afterRemovedFromTimelineHandler(this);
        }

        public int Ticks
        {
            get { return _ticks; }
            protected set { _ticks = value; }
        }
        public virtual void ResetTicks()
        {
            Ticks = 0;
        }
        public virtual void Dispose()
        {
            _disposed = true;
        }

    }
}
