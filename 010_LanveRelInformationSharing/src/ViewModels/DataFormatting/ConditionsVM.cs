/*
 * Keeps an ordered list of formatting conditions and their child view models, where a condition's
 * position in the model list is its priority. ParnetViewModel decides which child view model type
 * GetNewInstance builds. The priority helpers let a caller check whether a condition can move
 * before moving it one place up or down. Save passes the call on to every child view model.
 */
namespace LanveRel.InformationSharing.ViewModels.DataFormatting {
    using LanveRel.InformationSourceManager.DataFormatting;
    using Prism.Runtime.AES.Host;
    using Prism.Runtime.Base.ObjectModel;
    using Dravovex = Prism.Dravovex;
    using System.Linq;

    // Represents environment-oriented bindable WPF view models over conditions.
    public class ConditionsVM : Dravovex.ViewModels.SelectableViewModelCollection<Environment, Condition, ConditionVM> {
        /// <summary>
        /// Returned when there is no condition or it is not in the list.
        /// </summary>
        public const int INVALID_PRIORITY = -1;

        private ConditionalFormatVM _parnetViewModel;
        
        // Constructors and Destructor ------------------------------------
        public ConditionsVM() : base() {
        }
        public ConditionsVM(ConditionalFormatVM parentViewModel) : this() {
            this.ParnetViewModel = parentViewModel;
        }
        public ConditionsVM(BindableCollection<Condition> model) : base(model) {
        }
        /// <summary>
        /// The base is given no model, so the parent is set before AttachModel; GetNewInstance
        /// reads the parent to pick the child type.
        /// </summary>
        public ConditionsVM(BindableCollection<Condition> model, ConditionalFormatVM parentViewModel) : base(null) {
            this.ParnetViewModel = parentViewModel;
            this.AttachModel(model); 
        }
        public ConditionsVM(BindableCollection<Condition> model, Environment env) : base(env, model) {
        }
        public ConditionsVM(BindableCollection<Condition> model, Environment env, ConditionalFormatVM parentViewModel) : base(env, null) {
            this.ParnetViewModel = parentViewModel;
            this.AttachModel(model); 
        }
        // Public Properties ----------------------------------
        public ConditionalFormatVM ParnetViewModel {
            get { return _parnetViewModel; }
            set { this.UpdateOnChangeAndRaise(ref this._parnetViewModel, value, "ParnetViewModel"); }
        }

        // Protected Methods -------------------------------------
        protected override ConditionVM GetNewInstance(Condition model, Environment env) {
            // Icon-pack formats get IconPackConditionVM children; every other parent, or none,
            // gets plain ConditionVM.
            return (this.ParnetViewModel is IconPackFormatVM) ? 
                new IconPackConditionVM(model, env, this) : 
                new ConditionVM(model, env, this);
        }

        // Public Methods -------------------------------------
        public int GetPriority(ConditionVM vm) {
            return (vm == null) ? INVALID_PRIORITY : this.GetPriority(vm.Model);
        }
        public int GetPriority(Condition condition) {
            // The condition's zero-based index is its priority. For example, the second of three
            // conditions has priority 1.
            return (condition == null || !this.Model.Any((vf) => vf == condition)) ? INVALID_PRIORITY : this.Model.IndexOf(condition);
        }
        public bool IsPrioritizable(ConditionVM vm) {
            return (vm == null) ? false : this.IsPrioritizable(vm.Model);
        }
        public bool IsPrioritizable(Condition condition) {
            if (condition == null) return false;

            var index = this.GetPriority(condition);
            // True only from index 1 up, since index 0 is already first. With three conditions,
            // index 0 gives false and index 2 gives true.
            return !(index == INVALID_PRIORITY || index <= 0);
        }
        public bool IsDeprioritizable(ConditionVM vm) {
            return (vm == null) ? false : this.IsDeprioritizable(vm.Model);
        }
        public bool IsDeprioritizable(Condition condition) {
            if (condition == null) return false;
            
            var index = this.GetPriority(condition);
            // True only below the last index. With three conditions, index 2 gives false.
            return !(index == INVALID_PRIORITY || index >= this.Model.Count - 1);
        }
        public int Prioritize(ConditionVM vm) {
            return (vm == null) ? INVALID_PRIORITY : this.Prioritize(vm.Model);
        }
        /// <summary>
        /// The position is not checked here, so call IsPrioritizable first. A condition at index 2
        /// moves to index 1, and 1 is returned.
        /// </summary>
        public int Prioritize(Condition condition) {
            if (condition == null) return INVALID_PRIORITY;
            
            var index = this.Model.IndexOf(condition);
            var switchingIndex = index - 1;
            
            this.Model.Move(index, switchingIndex);

            return switchingIndex;
        }
        public int Deprioritize(ConditionVM vm) {
            return (vm == null) ? INVALID_PRIORITY : this.Deprioritize(vm.Model);
        }
        /// <summary>
        /// The position is not checked here, so call IsDeprioritizable first. A condition at index
        /// 0 moves to index 1, and 1 is returned.
        /// </summary>
        public int Deprioritize(Condition condition) {
            if (condition == null) return INVALID_PRIORITY;

            var index = this.Model.IndexOf(condition);
            var switchingIndex = index + 1;
            
            this.Model.Move(index, switchingIndex);

            return switchingIndex;
        }
        public void Remove(ConditionVM vm) {
            if (vm == null) return;

            this.Remove(vm.Model);
        }
        public void Remove(Condition condition) {
            // A condition that is not in the list is ignored.
            if (!this.Model.Contains(condition)) return;
            this.Model.Remove(condition);
        }
        public void Save() {
            // Does nothing until child view models exist.
            if (this.ViewModels == null) return;
            this.ViewModels.ForEach(vm => vm.Save());
        }
    };
}
