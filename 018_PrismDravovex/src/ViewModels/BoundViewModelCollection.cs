/*
 * Specializes BoundCollection for view models. TViewModel must be a ViewModel over the same
 * TEnvironment and TModel, and models must implement IHoldAttachment. The second constructor
 * passes the source collection and the per-model creation callback straight to the base.
 */
using System.Collections.ObjectModel;

using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Tools;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;

namespace Prism.Dravovex.ViewModels
{
    public class BoundViewModelCollection<TViewModel, TEnvironment, TModel> : BoundCollection<TModel, TViewModel> where TViewModel : ViewModel<TEnvironment, TModel> where TEnvironment : Environment where TModel : IHoldAttachment
    {
        public BoundViewModelCollection()
        {
        }

        public BoundViewModelCollection(ObservableCollection<TModel> source, GenericArgReturnCallback<TModel, TViewModel> creationHandler)
            : base(source, creationHandler)
        {
        }
    }
}
