/*
 * Base class for animated transitions between two named children of a TransitionPanel. Run checks
 * the owner and both names, and refuses to start while an earlier run of this same object is in
 * progress. It then resolves the names through the panel and asks the subclass for a container and
 * for a storyboard built from visual brushes of the source and target. The panel brackets the
 * animation with BeingTransition and EndTransition. When the storyboard completes, OnEnded raises
 * Completed and the Running properties are cleared, which frees the object to run again.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
namespace Prism.Dravovex.Controls
{
    public abstract class TransitionBase
    {

        public object Tag { get; set; }

        /// <summary>
        /// Set during a run and reset to null when the storyboard completes; a non-null
        /// RunningOwner marks the object as busy.
        /// </summary>
        public FrameworkElement RunningSource { get; private set; }
        public TransitionPanel RunningOwner { get; private set; }
        public FrameworkElement RunningTarget { get; private set; }

        #region Configurable properties



        public string SourceName { get; set; }
        public string TargetName { get; set; }
        /// <summary>
        /// The constructor sets this to 600 ms; CreateStoryBoard in the subclass decides how it is
        /// used.
        /// </summary>
        public Duration Duration { get; set; }

        #endregion
        #region Events

        /// <summary>
        /// Created on the first non-null add and dropped once a remove leaves it empty; null
        /// handlers are ignored on both add and remove.
        /// </summary>
        private WeakEvent<System.EventArgs> _completedEvent;
        public event System.EventHandler Completed
        {
            add 
            {
                if (value == null)
                {
                    return;
                }
                if (this._completedEvent == null)
                {
                    this._completedEvent = new WeakEvent<System.EventArgs>("Completed");
                }
                this._completedEvent.Add(value);
            }
            remove 
            {
                if (this._completedEvent == null || value == null)
                {
                    return;
                }
                this._completedEvent.Remove(value);
                if (this._completedEvent.IsEmpty)
                {
                    this._completedEvent = null;
                }
            }
        }

        #endregion
        
        protected TransitionBase()
        {
            this.Duration = new Duration(System.TimeSpan.FromMilliseconds(600.0));
        }
        
        /// <summary>
        /// Builds the element that hosts the animation; it is handed to the panel through
        /// BeingTransition, and the storyboard is begun on it.
        /// </summary>
        protected abstract FrameworkElement CreateContainer();

        protected abstract Storyboard CreateStoryBoard(TransitionPanel owner, FrameworkElement transitionContainer, Brush sourceBrush, Brush targetBrush);

        protected virtual void OnStarted(TransitionPanel owner, FrameworkElement source, FrameworkElement target)
        {
        }
        
        /// <summary>
        /// Raises Completed, so an override must call the base method to keep that event working.
        /// </summary>
        protected virtual void OnEnded(TransitionPanel owner, FrameworkElement source, FrameworkElement target)
        {
            if (this._completedEvent != null)
            {
                this._completedEvent.Raise(this, System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// Overwrites SourceName and TargetName on this object, and they keep the new values after
        /// the run.
        /// </summary>
        public void Run(TransitionPanel owner, string sourceName, string targetName)
        {
            this.SourceName = sourceName;
            this.TargetName = targetName;

            this.Run(owner);
        }

        public void Run(TransitionPanel owner)
        {
            PrismNullArgumentException.VerifyNotNull(owner, "owner");

            PrismNullArgumentException.VerifyNotNullOrEmpty(this.SourceName, "SourceName");
            PrismNullArgumentException.VerifyNotNullOrEmpty(this.TargetName, "TargetName");


            // Only one run at a time is allowed per transition object; the object can be reused
            // after completion because the Completed handler clears RunningOwner.
            if (this.RunningOwner != null)
            {
                throw new System.InvalidOperationException(
                    string.Format(
                    "'{0}' already transition for '{1}' where source is '{2}' and target is '{3}'", 
                        this.GetType().Name, 
                        this.RunningOwner.Name, 
                        this.RunningSource.Name, 
                        this.RunningTarget.Name));
            }
            this.RunningOwner = owner;

            //
            // Determine source and target based on supplied parameters
            //

            this.RunningSource = (FrameworkElement)owner.FindName(this.SourceName);
            // FindName resolves the name in the owner's name scope. The cast throws for a named
            // object that is not a FrameworkElement, and an unknown name yields null, which is
            // rejected below.
            this.RunningTarget = (FrameworkElement)owner.FindName(this.TargetName);

            PrismNullArgumentException.VerifyNotNull(this.RunningSource, "RunningSource");
            PrismNullArgumentException.VerifyNotNull(this.RunningTarget, "RunningTarget");



            //
            // Container is a FrameworkElement that hosts, for example, the brushes for source and target,
            // or some moving rectangles.
            //
            FrameworkElement container = this.CreateContainer();

            // OnStarted runs before the panel begins the transition, and the brushes are captured
            // after it.
            this.OnStarted(owner, this.RunningSource, this.RunningTarget);
            owner.BeingTransition(container, this.RunningSource, this.RunningTarget);

            Brush sourceBrush = BrushService.CreateVisualBrush(this.RunningSource);
            Brush targetBrush = BrushService.CreateVisualBrush(this.RunningTarget);
            Storyboard story = this.CreateStoryBoard(owner, container, sourceBrush, targetBrush);

            // When storyboard is completed, the container is removed from the owner's panel.
            story.Completed += delegate(object o, System.EventArgs e)
                {
                    // Uses the Running values captured for this run; clearing them afterwards lets
                    // the object accept the next Run.
                    this.RunningOwner.EndTransition(this.RunningSource, this.RunningTarget);
                    this.OnEnded(this.RunningOwner, this.RunningSource, this.RunningTarget);

                    this.RunningOwner = null;
                    this.RunningSource = null;
                    this.RunningTarget = null;
                };

            // Finally, run...
            story.Begin(container, HandoffBehavior.SnapshotAndReplace);
        }
    }
}
