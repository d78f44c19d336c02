/*
 * Edits a UalExpression by mirroring the expression text and result type of the model's first
 * evaluator and tracking the compilation results that evaluator reports. It saves the expression
 * against a data source document and a references provider, both found by walking up the parent
 * view model chain. The parent is either a ConditionVM in ParentViewModel or one of four
 * continuous-format view models in CustomParentViewModel, and ReloadContext and
 * SaveCommand_Execute try them in the same order. Attaching a model runs SetModel, which
 * subscribes to compile events and copies values; only the three-argument AttachModel can also
 * reload context members. Errors and CompileState show both compile events and save failures.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Expressions;
using LanveRel.InformationSourceManager.Expressions.DataContext;
using LanveRel.InformationSourceManager.Expressions.Errors;
using LanveRel.InformationSourceManager.Expressions.Quering;
using Prism.Runtime.Base.ObjectModel;
using Prism.Dravovex.ViewModels;

namespace LanveRel.InformationSharing.ViewModels.DataFormatting
{
    public class UalExpressionVM : ViewModel<Prism.Runtime.AES.Host.Environment, UalExpression>
    {
        /// <summary>
        /// Status of the last compilation or save. None is the first member and so the default
        /// value, which means a new view model reports None until a compile event or a failed save
        /// changes it.
        /// </summary>
        public enum CompilationState
        {
            None,
            Success,
            Fail,
            // Other names callers use.
            Failure = Fail,
            Untested = None
        }

        #region private data members
        private ConditionVM _parentViewModel;
        /// <summary>
        /// Held as object and tested by type in ReloadContext and SaveCommand_Execute. Only the
        /// four continuous-format view model types are recognised, and this field is consulted only
        /// when ParentViewModel is null.
        /// </summary>
        private object _customParentViewModel;
        private string _expression;
        private Type _resultType;
        private CompilationState _compilationState;
        /// <summary>
        /// Created lazily by the Errors getter so that callers can always Clear or Add without a
        /// null check.
        /// </summary>
        private BindableCollection<string> _errors;
        private GenericCommand _saveCommand;
        private GenericCommand _clearCommand;
        #endregion

        #region constructor(s)

        public UalExpressionVM()
        {
        }

        public UalExpressionVM(ConditionVM parentViewModel)
        {
            ParentViewModel = parentViewModel;
        }

        public UalExpressionVM(UalExpression model)
            : base(model)
        {
        }

        public UalExpressionVM(UalExpression model, ConditionVM parentViewModel)
            : base(null)
        {
            ParentViewModel = parentViewModel;
            AttachModel(model, false);
        }

        public UalExpressionVM(UalExpression model, Prism.Runtime.AES.Host.Environment env)
            : base(env, model)
        {
        }

        public UalExpressionVM(UalExpression model, Prism.Runtime.AES.Host.Environment env, ConditionVM parentViewModel)
            : base(env, null)
        {
            ParentViewModel = parentViewModel;
            AttachModel(model, false);
        }
        #endregion

        #region public properties
        public ConditionVM ParentViewModel
        {
            get { return _parentViewModel; }
            set { UpdateOnChangeAndRaise(ref _parentViewModel, value, "ParentViewModel"); }
        }

        public object CustomParentViewModel
        {
            get { return _customParentViewModel; }
            set { UpdateOnChangeAndRaise(ref _customParentViewModel, value, "CustomParentViewModel"); }
        }

        public string Expression
        {
            get { return _expression; }
            set { UpdateOnChangeAndRaise(ref _expression, value, "Expression"); }
        }

        public Type ResultType
        {
            get { return _resultType; }
            // Set only by SetModel, from the model's ResultType, and by Reset, to null.
            private set { UpdateOnChangeAndRaise(ref _resultType, value, "ResultType"); }
        }

        public CompilationState CompileState
        {
            get { return _compilationState; }
            // Also raises a change for Errors, so bindings to the error list refresh whenever the
            // state changes.
            set { UpdateOnChangeAndRaise(ref _compilationState, value, new string[] { "CompileState", "Errors" }); }
        }

        public BindableCollection<string> Errors
        {
            get
            {
                if (_errors == null)
                {
                    _errors = new BindableCollection<string>();
                }

                return _errors;
            }

            set { UpdateOnChangeAndRaise(ref _errors, value, "Errors"); }
        }
        #endregion

        #region public methods
        #region AttachModel
        /// <summary>
        /// The base attach comes first, then SetModel copies values from the model, and the context
        /// reload, when requested, runs last. Passing false skips ReloadContext and leaves the
        /// model's context members as they were.
        /// </summary>
        public void AttachModel(UalExpression model, bool attachOwningThread, bool isFetchingAvailableMembers)
        {
            base.AttachModel(model, attachOwningThread);

            SetModel(model);

            if (isFetchingAvailableMembers)
            {
                ReloadContext(model);
            }
        }
        #endregion

        #region ReloadContext
        public void ReloadContext()
        {
            ReloadContext(Model);
        }
        /// <summary>
        /// Resolves the references provider from the nearest recognised parent, then rebuilds the
        /// member list. It clears the list, adds every reference from the provider, adds a
        /// placeholder named Self typed as object, and points every evaluator's Context at that
        /// list. With no recognised parent it returns before touching the members. Clearing first
        /// keeps repeated reloads from piling up duplicates.
        /// </summary>
        protected void ReloadContext(UalExpression model)
        {
            if (model == null)
            {
                return;
            }

            IUALRefsProvider refsProvider = null;
            if (this.ParentViewModel != null)
            {
                // Walks from the ConditionVM up the chain, through the ParnetViewModel link, to
                // the model that owns UALRefsProvider; SaveCommand_Execute uses the same path.
                refsProvider = ParentViewModel.ParentViewModel.ParnetViewModel.ParentViewModel.ParentViewModel.ParentViewModel.ParentViewModel.Model.UALRefsProvider;
            }
            else if(CustomParentViewModel is ContinuousColorFormatVM)
            {
                refsProvider = (CustomParentViewModel as ContinuousColorFormatVM).ParentViewModel.ParentViewModel.ParentViewModel.ParentViewModel.ParentViewModel.Model.UALRefsProvider;
            }
            else if (CustomParentViewModel is ContinuousDoubleFormatVM)
            {
                refsProvider = (CustomParentViewModel as ContinuousDoubleFormatVM).ParentViewModel.ParentViewModel.ParentViewModel.ParentViewModel.ParentViewModel.Model.UALRefsProvider;
            }
            else if (CustomParentViewModel is ContinuousFormatColorStopVM)
            {
                // The color and double stop view models sit two levels deeper than the continuous
                // format view models above, hence the two extra ParentViewModel hops.
                refsProvider = (CustomParentViewModel as ContinuousFormatColorStopVM).ParentViewModel.ParentViewModel.ParentViewModel.ParentViewModel.ParentViewModel.ParentViewModel.ParentViewModel.Model.UALRefsProvider;
            }
            else if (CustomParentViewModel is ContinuousFormatDoubleStopVM)
            {
                refsProvider = (CustomParentViewModel as ContinuousFormatDoubleStopVM).ParentViewModel.ParentViewModel.ParentViewModel.ParentViewModel.ParentViewModel.ParentViewModel.ParentViewModel.Model.UALRefsProvider;
            }
            else
            {
                return;
            }

            model.Context.Members.Clear();

            model.Context.Members.AddRange(refsProvider.All());

            model.Context.Members.Add(new PlaceholderRef("Self", typeof(object)));



            // Runs after the member list is complete, so each evaluator is given the full list
            // including Self.
            Prism.Runtime.Base.Tools.Collections.ForEach(model.Context.Evaluators, (e) => e.Context = model.Context.Members);
        }
        #endregion

        private void Reset()
        {
            ResultType = null;
            Expression = string.Empty;
        }

        private void SetModel()
        {
            SetModel(Model);
        }
        /// <summary>
        /// A null model clears ResultType and Expression. Otherwise, when the first evaluator is an
        /// IQueryable, its compile events are wired to Errors and CompileState before the result
        /// type and expression text are copied.
        /// </summary>
        private void SetModel(UalExpression model)
        {
            if (model == null)
            {
                Reset();
                return;
            }

            var queryable = (model.Context.Evaluators.FirstOrDefault()) as LanveRel.InformationSourceManager.Expressions.DataContext.IQueryable;
            // A successful compile empties the error list and sets the state to Success.
            if (queryable != null) queryable.CompilationSuceeded += (s, e) =>
            {
                Errors.Clear();
                CompileState = CompilationState.Success;
            };
            if (queryable != null) queryable.CompilationFailed += (s, e) =>
            {
                // Errors are replaced only when the arguments are CompilationFailedArgs carrying a
                // list. The state becomes Fail either way, so a failure reported with other
                // arguments keeps the previous messages.
                if (e is CompilationFailedArgs)
                {
                    Errors.Clear();
                    Errors.AddRange((e as CompilationFailedArgs).Errors);
                }

                CompileState = CompilationState.Fail;
            };

            ResultType = model.ResultType;

            SetExpression(model);

        }

        private void ResetExpression()
        {
            Expression = string.Empty;
        }

        private void SetExpression()
        {
            SetExpression(Model);
        }
        /// <summary>
        /// Each level falls back to an empty expression: a null model, a null context, a null
        /// evaluator list or an empty evaluator list all give an empty string. Otherwise the first
        /// evaluator's Expression is used. For example, a context whose Evaluators list is empty
        /// makes FirstOrDefault return null, so Expression becomes empty.
        /// </summary>
        private void SetExpression(UalExpression model)
        {
            if (model == null)
            {
                ResetExpression();
                return;
            }

            SetExpression(model.Context);
        }

        private void SetExpression(UalContext context)
        {
            if (context == null || context.Evaluators == null)
            {
                ResetExpression();
                return;
            }

            SetExpression(context.Evaluators.FirstOrDefault());
        }
        private void SetExpression(EvaluatorBase evaluator)
        {
            if (evaluator == null)
            {
                ResetExpression();
                return;
            }

            Expression = evaluator.Expression;
        }
        #endregion
        #region public methods
        /// <summary>
        /// Never fetches available members. Callers that need them use the three-argument overload,
        /// or call ReloadContext afterwards.
        /// </summary>
        public override void AttachModel(UalExpression model, bool attachOwningThread)
        {
            AttachModel(model, attachOwningThread, false);
        }

        #endregion
        #region commands

        #region SaveCommand
        public GenericCommand SaveCommand
        {
            get
            {
                if (_saveCommand == null)
                {
                    _saveCommand = new GenericCommand(null, SaveCommand_Execute, SaveCommand_CanExecute);
                }

                return _saveCommand;
            }
        }
        protected bool SaveCommand_CanExecute(object parameter)
        {
            // Checks the model's first evaluator text rather than this view model's Expression
            // property. Save is therefore enabled only when the evaluator itself holds a non-empty
            // expression.
            if (Model == null || Model.Context == null || Model.Context.Evaluators == null || Model.Context.Evaluators.FirstOrDefault() == null || string.IsNullOrEmpty(Model.Context.Evaluators.FirstOrDefault().Expression))
            {
                return false;
            }

            return true;
        }
        protected object SaveCommand_Execute(object parameter)
        {
            // ParentViewModel is preferred over CustomParentViewModel. Every exception here is
            // caught and shown as a single error message with the state set to Fail, including the
            // ones thrown when no parent is recognised and any thrown by Save. The command returns
            // Model whether or not it succeeded.
            try
            {
                DataSourceDocument datasource = null;
                IUALRefsProvider provider = null;
                if (ParentViewModel != null)
                {
                    datasource = ParentViewModel.ParentViewModel.ParnetViewModel.ParentViewModel.ParentViewModel.ParentViewModel.ParentViewModel.Model.DatasourceDocument;
                    provider = ParentViewModel.ParentViewModel.ParnetViewModel.ParentViewModel.ParentViewModel.ParentViewModel.ParentViewModel.Model.UALRefsProvider;
                }
                else if (CustomParentViewModel != null)
                {
                    var cParentVm = CustomParentViewModel as ContinuousColorFormatVM;
                    var dParentVm = CustomParentViewModel as ContinuousDoubleFormatVM;
                    var scParentVm = CustomParentViewModel as ContinuousFormatColorStopVM;
                    var sdParentVm = CustomParentViewModel as ContinuousFormatDoubleStopVM;
                    if (cParentVm != null)
                    {
                        datasource = cParentVm.ParentViewModel.ParentViewModel.ParentViewModel.ParentViewModel.ParentViewModel.Model.DatasourceDocument;
                        provider = cParentVm.ParentViewModel.ParentViewModel.ParentViewModel.ParentViewModel.ParentViewModel.Model.UALRefsProvider;
                    }
                    else if (dParentVm != null)
                    {
                        datasource = dParentVm.ParentViewModel.ParentViewModel.ParentViewModel.ParentViewModel.ParentViewModel.Model.DatasourceDocument;
                        provider = dParentVm.ParentViewModel.ParentViewModel.ParentViewModel.ParentViewModel.ParentViewModel.Model.UALRefsProvider;
                    }
                    else if (scParentVm != null)
                    {
                        datasource = scParentVm.ParentViewModel.ParentViewModel.ParentViewModel.ParentViewModel.ParentViewModel.ParentViewModel.ParentViewModel.Model.DatasourceDocument;
                        provider = scParentVm.ParentViewModel.ParentViewModel.ParentViewModel.ParentViewModel.ParentViewModel.ParentViewModel.ParentViewModel.Model.UALRefsProvider;
                    }
                    else if (sdParentVm != null)
                    {
                        datasource = sdParentVm.ParentViewModel.ParentViewModel.ParentViewModel.ParentViewModel.ParentViewModel.ParentViewModel.ParentViewModel.Model.DatasourceDocument;
                        provider = sdParentVm.ParentViewModel.ParentViewModel.ParentViewModel.ParentViewModel.ParentViewModel.ParentViewModel.ParentViewModel.Model.UALRefsProvider;
                    }
                    else
                    {
                        throw new InvalidOperationException(@"Cannot save expression when no parent model is attached as context provider.");
                    }
                }
                else
                {
                    throw new InvalidOperationException(@"Cannot save expression when no parent model is attached as context provider.");
                }
                // Only the first evaluator is saved, using the data source and provider found
                // above.
                Model.Context.Evaluators.FirstOrDefault().Save(datasource, provider);
            }
            catch (Exception ex)
            {
                Errors.Clear();
                Errors.Add(ex.Message);
                CompileState = CompilationState.Fail;
            }

            return Model;
        }
        #endregion

        #region ClearCommand
        public GenericCommand ClearCommand
        {
            get
            {
                if (_clearCommand == null)
                {
                    _clearCommand = new GenericCommand(null, ClearCommand_Execute, ClearCommand_CanExecute);
                }

                return _clearCommand;
            }
        }
        protected bool ClearCommand_CanExecute(object parameter)
        {
            // Enabled only while this view model's Expression is non-empty; ClearCommand_Execute
            // empties that same property and returns an empty string.
            if (!String.IsNullOrEmpty(Expression))
            {
                return true;
            }

            return false;
        }
        protected object ClearCommand_Execute(object parameter)
        {
            Expression = string.Empty;
            return string.Empty;
        }
        #endregion
        #endregion
    }
}
