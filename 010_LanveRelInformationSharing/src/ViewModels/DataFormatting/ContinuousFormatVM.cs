/*
 * Wraps a ContinuousFormat model in a view model and exposes two child view models, one for its
 * expression and one for its stops. Both children are created on first read and are handed this
 * instance as their parent. Attaching a model passes its Expression and Stops down to the
 * children. An optional ContinuousDoubleAndColorFormatVM parent links this view model to the
 * combined double-and-colour format that owns it.
 */
using LanveRel.InformationSourceManager.DataFormatting;
using Prism.Runtime.AES.Host;
using Prism.Dravovex.ViewModels;

namespace LanveRel.InformationSharing.ViewModels.DataFormatting
{
    public abstract class ContinuousFormatVM<TValue> : ViewModel<Environment, ContinuousFormat<TValue>>
    {
        private ContinuousFormatStopsVM<TValue> _stopsViewModel;

        private UalExpressionVM _ualExpressionViewModel;

        private ContinuousDoubleAndColorFormatVM _parentViewModel;

        private VisualFormatCollectionVM _parentViewModelCollection;

        public ContinuousFormatVM()
        {
        }

        public ContinuousFormatVM(ContinuousDoubleAndColorFormatVM parentViewModel)
        {
            ParentViewModel = parentViewModel;
        }

        public ContinuousFormatVM(ContinuousFormat<TValue> model) : base(model)
        {
        }

        public ContinuousFormatVM(ContinuousFormat<TValue> model, ContinuousDoubleAndColorFormatVM parentViewModel) : base(model)
        {
            ParentViewModel = parentViewModel;
        }

        public ContinuousFormatVM(ContinuousFormat<TValue> model, Environment env) : base(env, model)
        {
        }

        /// <summary>
        /// The base is built without a model, so the parent link is set before AttachModel runs and
        /// builds the child view models.
        /// </summary>
        public ContinuousFormatVM(ContinuousFormat<TValue> model, Environment env, ContinuousDoubleAndColorFormatVM parentViewModel) : base(env, null)
        {
            ParentViewModel = parentViewModel;
            AttachModel(model);
        }

        public ContinuousFormatStopsVM<TValue> StopsViewModel
        {
            get
            {
                // Created without a model; AttachModel supplies the stops later. Reading the
                // property is enough to create the child.
                if (_stopsViewModel == null)
                {
                    _stopsViewModel = new ContinuousFormatStopsVM<TValue>(null, Environment, this);
                }
                return _stopsViewModel;
            }
            set
            {
                UpdateOnChangeAndRaise(ref _stopsViewModel, value, "StopsViewModel");
            }
        }

        public UalExpressionVM UalExpressionViewModel
        {
            get
            {
                if (_ualExpressionViewModel == null)
                {
                    // Reading this property before any model is attached creates an empty child,
                    // which AttachModel then fills.
                    _ualExpressionViewModel = new UalExpressionVM(null, Environment) {CustomParentViewModel = this};
                }
                return _ualExpressionViewModel;
            }
            set
            {
                UpdateOnChangeAndRaise(ref _ualExpressionViewModel, value, "UalExpressionViewModel");
            }
        }

        public ContinuousDoubleAndColorFormatVM ParentViewModel
        {
            get
            {
                return _parentViewModel;
            }
            set
            {
                UpdateOnChangeAndRaise(ref _parentViewModel, value, "ParentViewModel");
            }
        }

        /// <summary>
        /// Calls the base first, then pushes the model's parts to the children. A null model
        /// detaches both children instead of leaving old data in them. Both getters run on each
        /// call, so both children exist afterwards.
        /// </summary>
        public override void AttachModel(ContinuousFormat<TValue> model, bool attachOwningThread = false)
        {
            base.AttachModel(model, attachOwningThread);
            if (model == null)
            {
                UalExpressionViewModel.AttachModel(null);
                StopsViewModel.AttachModel(null);
            }
            else
            {
                UalExpressionViewModel.AttachModel(model.Expression);
                StopsViewModel.AttachModel(model.Stops);
            }
            // Creating a child inside a getter raises no notification, so both properties are
            // announced here after every attach.
            RaisePropertiesChanged(new[]{"UalExpressionViewModel", "StopsViewModel"});
        }
    }
}
