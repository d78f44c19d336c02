/*
 * A view model that, besides its model, knows a parent view model of type TParent. The parent is
 * exposed both as ParentViewModel and as the command hierarchy Parent. The item counts as loaded
 * only when it has a parent as well as meeting whatever the base requires.
 */
namespace Prism.Dravovex.ViewModels
{
    using Prism.Runtime.AES.Host;
    using Prism.Runtime.Base.ObjectModel;

    public class ViewModelHierarchyItem<TEnvironment, TParent, TModel> : ViewModel<TEnvironment, TModel>
        where TEnvironment : Environment
        where TParent : ViewModelBase<TEnvironment>
    {
        private TParent _parent;

        public ViewModelHierarchyItem()
        {
        }

        public ViewModelHierarchyItem(TEnvironment env)
            : base(env, default(TModel))
        {
        }

        public ViewModelHierarchyItem(TParent parent, TModel model)
            : base(model)
        {
            // Constructors pass false, so the owning thread is not taken from the parent during
            // construction; the one-argument AttachParent passes true.
            AttachParent(parent, false);
        }

        public ViewModelHierarchyItem(TEnvironment env, TParent parent, TModel model)
            : base(env, model)
        {
            AttachParent(parent, false);
        }

        public void AttachParent(TParent parent)
        {
            AttachParent(parent, true);
        }

        public virtual void AttachParent(TParent parent, bool attachOwningThread = true)
        {
            ParentViewModel = parent;

            if (attachOwningThread && parent != null)
            {
                SetOwningThread(parent);
            }
        }

        public override bool IsLoaded
        {
            get { return base.IsLoaded && ParentViewModel != null; }
        }

        public TParent ParentViewModel
        {
            get { return _parent; }

            private set
            {
                _parent = value;

                // IsLoaded depends on the parent, so both notifications are raised, even when the
                // same parent is set again.
                RaisePropertyChanged("ParentViewModel");
                RaisePropertyChanged("IsLoaded");
            }
        }

        public override ICommandHierarchyMember Parent
        {
            get { return ParentViewModel; }
        }
    }
}
