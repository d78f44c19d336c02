namespace Prism.Dravovex.ViewModels
{
    using Prism.Runtime.AES.Host;
    using Prism.Runtime.Base.ObjectModel;

    /// <summary>
    /// View model that wraps one model and registers itself as the model's attachment when the
    /// model type supports it.
    /// </summary>
    public class ViewModel<TEnvironment, TModel> : ViewModelBase<TEnvironment>
        where TEnvironment : Environment
    {
        /// <summary>
        /// Computed once per closed generic type, so the type test is not repeated on every attach.
        /// </summary>
        private static bool AttachToModel = typeof(IHoldAttachment).IsAssignableFrom(typeof(TModel));
        private TModel _model;

        public ViewModel()
        {
            IsAttachedingToModel = true;
        }

        public ViewModel(TModel model)
        {
            IsAttachedingToModel = true;
            // Passes false, so construction never changes the owning thread.
            AttachModel(model, false);
        }

        public ViewModel(TEnvironment env, TModel model)
            : base(env)
        {
            IsAttachedingToModel = true;
            AttachModel(model, false);
        }

        /// <summary>
        /// Clears the model's attachment, sets Model, then sets the attachment to this view model.
        /// When attachOwningThread is true and the model is a BindableObject, the owning thread is
        /// set from the model.
        /// </summary>
        /// <summary>
        /// Same as AttachModel(model, true); lets overrides of the two-argument form be called
        /// with the model only.
        /// </summary>
        public void AttachModel(TModel model)
        {
            AttachModel(model, true);
        }

        public virtual void AttachModel(TModel model, bool attachOwningThread = true)
        {
            if (model != null && AttachToModel && IsAttachedingToModel)
            {
                ((IHoldAttachment) model).Attachment = null;
            }

            Model = model;

            if (attachOwningThread && model is BindableObject)
            {
                SetOwningThread((BindableObject)(object) model);
            }

            if (model != null && AttachToModel && IsAttachedingToModel)
            {
                ((IHoldAttachment) model).Attachment = this;
            }
        }

        public bool IsAttachedingToModel { get; protected set; }

        public override bool IsLoaded
        {
            get { return base.IsLoaded && Model != null; }
        }

        public TModel Model
        {
            get { return _model; }

            protected set
            {
                // Raises change for both Model and IsLoaded, since IsLoaded depends on Model being
                // non-null.
                UpdateOnChangeAndRaise(ref _model, value, new string[] { "Model", "IsLoaded" });
            }
        }

        public override string ToString()
        {
            // Shows the model text, or "null model" when there is none, followed by the view model
            // type name.
            if (Model == null) return "null model (" + GetType().Name + ")";
            return Model + " (" + GetType().Name + ")";
        }
    }
}
