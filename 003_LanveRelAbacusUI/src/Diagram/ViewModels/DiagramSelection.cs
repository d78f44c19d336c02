/*
 * Tracks which diagram elements are selected for a diagram view model given at construction. A
 * bindable collection keeps the selected items in order for binding, and a dictionary gives fast
 * duplicate checks; the two are changed together. Select and ClearSelection run their work inside
 * the registered SelectElements operation and ignore calls made while that operation is already
 * running for this object. Both finish by asking WPF to requery command states and raising
 * SelectionChanged through a weak event.
 */
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Exceptions;
using Prism.Dravovex.ViewModels;
using Prism.Dravovex;
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace LanveRel.Abacus.UI.Diagram.ViewModels
{
    public class DiagramSelection : ViewModelBase<AbacusEnvironment>
    {
        #region Class Members
        DiagramViewModel _parentViewModel;
        Dictionary<IDiagramElementViewModel, bool> _selectionMap;
        BindableCollection<IDiagramElementViewModel> _selection;

        /// <summary>
        /// Created on the first subscription and set back to null once the last handler is removed,
        /// so a selection with no subscribers holds no event object.
        /// </summary>
        WeakEvent<EventArgs> _selectionChangedEvent;
        #endregion

        #region Events
        public event EventHandler SelectionChanged
        {
            add
            {
                if (value == null)
                    return;

                if (_selectionChangedEvent == null)
                    _selectionChangedEvent = new WeakEvent<EventArgs>("SelectionChanged");

                _selectionChangedEvent.Add(value);
            }
            remove
            {
                if (_selectionChangedEvent == null)
                    return;

                if (value == null)
                    return;

                _selectionChangedEvent.Remove(value);

                if (_selectionChangedEvent.IsEmpty)
                    _selectionChangedEvent = null;
            }
        }

        protected virtual void OnSelectionChanged()
        {
            // Makes WPF query CanExecute again on its commands, since whether a command is enabled
            // can depend on what is selected.
            CommandManager.InvalidateRequerySuggested();

            if (_selectionChangedEvent != null)
                _selectionChangedEvent.Raise(this, EventArgs.Empty);
        }
        #endregion

        #region Constructors
        public DiagramSelection(DiagramViewModel parent)
            : this(null, parent)
        {
        }

        public DiagramSelection(AbacusEnvironment env, DiagramViewModel parent)
            : base(env)
        {
            // A null parent throws here rather than failing later.
            PrismNullArgumentException.VerifyNotNull(parent, "parent");

            _parentViewModel = parent;
            _selection = new BindableCollection<IDiagramElementViewModel>();
            _selectionMap = new Dictionary<IDiagramElementViewModel, bool>();
        }
        #endregion

        #region Properties
        public DiagramViewModel ParentViewModel
        {
            get
            {
                return _parentViewModel;
            }
        }

        public BindableCollection<IDiagramElementViewModel> Selection
        {
            get
            {
                return _selection;
            }
        }
        #endregion

        #region Methods
        public void Select(IEnumerable<IDiagramElementViewModel> viewModels)
        {
            Select(viewModels, true);
        }

        public void Select(IEnumerable<IDiagramElementViewModel> viewModels, bool clearSelection)
        {
            // A call made while a selection change is in progress, for example from a
            // SelectionChanged handler, is dropped silently instead of nesting another change.
            if (SelectElementsOperation.IsRunning(this))
                return;

            SelectElementsOperation.Run(this, () =>
                                             {
	                                             // With clearSelection false, elements are added to
	                                             // the current selection and already selected ones
	                                             // are skipped, so selecting A,B and then A,C this
	                                             // way gives A,B,C.
	                                             if (clearSelection)
	                                                 ClearSelectionCore();
	
	                                             // A null sequence is accepted: with clearSelection
	                                             // true it just empties the selection, and
	                                             // SelectionChanged is raised in either case.
	                                             if (viewModels != null)
	                                             {
	                                                 foreach (var viewModel in viewModels)
	                                                     AddSelectionCore(viewModel);
	                                             }
	
	                                             OnSelectionChanged();
                                             });
        }

        public void ClearSelection()
        {
            if (SelectElementsOperation.IsRunning(this))
                return;

            SelectElementsOperation.Run(this,() =>
                                             {
	                                             ClearSelectionCore();
	                                             OnSelectionChanged();
                                             });
        }

        void ClearSelectionCore()
        {
            _selection.Clear();
            _selectionMap = new Dictionary<IDiagramElementViewModel, bool>();
        }

        void AddSelectionCore(IDiagramElementViewModel viewModel)
        {
            // The dictionary keeps duplicates out of the collection; only its keys are used, and
            // the stored bool is never read here.
            if (_selectionMap.ContainsKey(viewModel))
                return;

            _selection.Add(viewModel);
            _selectionMap.Add(viewModel, true);
        }

        /// <summary>
        /// Removes from both structures so they stay in step; removing an element that is not
        /// selected changes nothing.
        /// </summary>
        void RemoveSelectionCore(IDiagramElementViewModel viewModel)
        {
            _selection.Remove(viewModel);
            _selectionMap.Remove(viewModel);
        }
        #endregion

        #region Operations
        /// <summary>
        /// Static, so one registered operation serves every DiagramSelection; Select and
        /// ClearSelection pass the instance to both IsRunning and Run.
        /// </summary>
        public static Operation SelectElementsOperation = Prism.Dravovex.Operations.Register("SelectElements", typeof(DiagramSelection));
        #endregion
    }
}
