/*
 * Base type for timeline animations: it keeps a tick counter, a value for the caller's own use,
 * and an optional callback that runs after the animation leaves the timeline.
 */
namespace LanveRel.Visualization.Canvas.Timeline
{
    public delegate void AnimationHandler(TimelineArgs args);

    public abstract class Animation
    {
        private AnimationHandler _afterRemovedFromTimelineHandler;
        private object _associatedValue;
        private int _ticks;

        internal Animation(AnimationHandler afterRemovedFromTimelineHandler)
        {
            _afterRemovedFromTimelineHandler = afterRemovedFromTimelineHandler;
        }

        internal int Ticks
        {
            get { return _ticks; }
            set { _ticks = value; }
        }
        /// <summary>
        /// Reports whether a tick was counted. This base type always counts and returns true;
        /// ValueAnimation returns false once it is past its range.
        /// </summary>
        internal virtual bool IncreaseTicks()
        {
            _ticks++;
            return true;
        }
        /// <summary>
        /// A null callback is allowed, and nothing runs then.
        /// </summary>
        internal virtual void AfterRemovedFromTimeline(TimelineArgs args)
        {
            if (_afterRemovedFromTimelineHandler != null)
            { _afterRemovedFromTimelineHandler(args); }
        }

        public object AssociatedValue
        {
            get { return _associatedValue; }
            set { _associatedValue = value; }
        }
    }
}
