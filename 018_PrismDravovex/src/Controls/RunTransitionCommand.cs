/*
 * A command owned by a TransitionPanel that starts a transition on that panel. The command
 * parameter selects the path. A TransitionBase runs as given, with blank source or target names
 * filled in from the panel. A FrameworkElement becomes the target of the transition attached to
 * it, or else of the one attached to the panel, or else of a new SlideTransition. Both paths end
 * in TransitionBase.Run with the owning panel.
 */
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using System.Windows;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Dravovex.Controls
{
    public class RunTransitionCommand : GenericCommand
    {
        internal RunTransitionCommand(TransitionPanel owner)
            : base((GenericArgReturnCallback<object, object>)null)
        {
            // The owner is required, because every execute and can-execute path reads it.
            PrismNullArgumentException.VerifyNotNull(owner, "owner");

            this.Owner = owner;
            // The handlers are assigned here because a constructor initializer cannot refer to
            // instance methods, so the base receives null.
            base.ExecuteHandler = ExecutionCore;
            base.CanExecuteHandler = CanExecuteCore;
        }

        public TransitionPanel Owner { get; private set; }

        /// <summary>
        /// An empty source or target name is filled in from the panel's active child and next
        /// child. The names are written onto the passed object for the run and reset afterwards.
        /// </summary>
        private void RunTransition(TransitionBase transition)
        {
            string sourceName = transition.SourceName;
            string targetName = transition.TargetName;
            bool fillSource = string.IsNullOrEmpty(sourceName);
            bool fillTarget = string.IsNullOrEmpty(targetName);
            if (fillSource)
            {
                transition.SourceName = Owner.ActiveChildName;
            }
            if (fillTarget)
            {
                // Owner.NextChild must be non-null on this path.
                transition.TargetName = Owner.NextChild.Name;
            }

            // The finally block restores blank names even when Run throws, for example while this
            // transition is still running. Example: with TargetName null and NextChild named
            // Page2, the transition runs toward Page2 and then TargetName is null again.
            try
            {
                transition.Run(Owner);
            }
            finally
            {
                if (fillSource)
                {
                    transition.SourceName = sourceName;
                }
                if (fillTarget)
                {
                    transition.TargetName = targetName;
                }
            }
        }

        /// <summary>
        /// Executes a transition with the element as the target
        /// </summary>
        private void RunTransition(FrameworkElement element)
        {
            TransitionBase tb = TransitionPanel.GetTransition(element);

            if (tb == null)
            {
                tb = TransitionPanel.GetTransition(Owner);
            }
            
            // Last resort for null, just use SlideTransition...
            if (tb == null)
            {
                tb = new SlideTransition();
            }

            // A null ActiveChildName keeps whatever SourceName the transition already had. Both
            // names stay on the transition object after the run.
            if (Owner.ActiveChildName != null)
            {
                tb.SourceName = Owner.ActiveChildName;
            }
            tb.TargetName = element.Name;

            tb.Run(Owner);
        }

        private bool CanExecuteCore(object args)
        {
            // Returns true for a TransitionBase that has a target name or whose panel has a next
            // child, and for an element with an attached transition. Because of how the last
            // clause is grouped, it also returns true for any argument whenever the panel itself
            // has an attached transition.
            return (args is TransitionBase && (!string.IsNullOrEmpty(((TransitionBase)args).TargetName) || Owner.NextChild != null))
                || (args is FrameworkElement && TransitionPanel.GetTransition((FrameworkElement)args) != null
                || (TransitionPanel.GetTransition(Owner) != null));
        }

        private object ExecutionCore(object args)
        {
            if (args is TransitionBase)
            {
                RunTransition((TransitionBase)args);
            }
            else if (args is FrameworkElement)
            {
                RunTransition((FrameworkElement)args);
            }
            // Always returns null; arguments of any other type do nothing.
            return null;
        }
    }
}
