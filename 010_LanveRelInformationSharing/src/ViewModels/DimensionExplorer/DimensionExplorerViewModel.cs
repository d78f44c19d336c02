/*
 * Holds the dimension view models for one dimension and tracks which one is active. Adding to or
 * removing from ViewModels runs HandleViewModelsChanged, which sets or clears each model's Host
 * and raises the weak ViewModelAdded or ViewModelRemoved event. The first model added while none
 * is active becomes active. When the active model changes, the old one can refuse through
 * HandleBeforeDeactivated, and its selected items are handed to the new one before
 * HandleAfterActivated. SelectedItems and Selection forward to the active model.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

using Prism.Runtime.AES.Host;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;

using Prism.Libraries.QuestionComposition.Data;

using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.ViewModels.DimensionExplorer {
	public class DimensionExplorerViewModel : XmlAble {
		/// <summary>
		/// Created on the first subscription and set back to null when the last handler is removed,
		/// so raising is skipped when nobody listens.
		/// </summary>
		WeakEvent<GenericArgs<DimensionViewModel>> _viewModelAdded;
		public event GenericHandler<DimensionViewModel> ViewModelAdded {
			add {
				if (_viewModelAdded == null) _viewModelAdded = new WeakEvent<GenericArgs<DimensionViewModel>>("viewModelAdded");
				_viewModelAdded.Add(value);
			}
			remove {
				if (_viewModelAdded == null) return;
				_viewModelAdded.Remove(value);
				if (_viewModelAdded.IsEmpty) _viewModelAdded = null;
			}
		}

		WeakEvent<GenericArgs<DimensionViewModel>> _viewModelRemoved;
		public event GenericHandler<DimensionViewModel> ViewModelRemoved {
			add {
				if (_viewModelRemoved == null) _viewModelRemoved = new WeakEvent<GenericArgs<DimensionViewModel>>("viewModelRemoved");
				_viewModelRemoved.Add(value);
			}
			remove {
				if (_viewModelRemoved == null) return;
				_viewModelRemoved.Remove(value);
				if (_viewModelRemoved.IsEmpty) _viewModelRemoved = null;
			}
		}

		IDimension _dimension;
		DimensionViewModel _activeViewModel;
		DimensionItemFactory _dimensionItemFactory;

		/// <summary>
		/// Sets up underlying Dimension, Environment, DefaultItemFactory, and the
		/// ViewModels collections.
		/// </summary>
		public DimensionExplorerViewModel(Environment env, IDimension d) {
			PrismNullArgumentException.VerifyNotNull(env, "env");
			PrismNullArgumentException.VerifyNotNull(d, "d");

			this.Dimension = d;
			this.Environment = env;

			this.DimensionItemFactory = new DimensionItemFactory();
			ViewModels = new DimensionViewModels();
			// Subscribed while the collection is still empty, so every model ever added goes
			// through OnViewModelAdded.
			ViewModels.CollectionChanged += new NotifyCollectionChangedEventHandler(HandleViewModelsChanged);
		}
		public IDimension Dimension { get; private set; }
		public Environment Environment { get; private set; }
		/// <summary>
		/// Allows for easier applications of Dimensions.
		/// </summary>
		public DimensionItemFactory DimensionItemFactory {
			get { return _dimensionItemFactory; }
			set {
				PrismNullArgumentException.VerifyNotNull(value, "DimensionItemFactory");
				_dimensionItemFactory = value;
			}
		}
		/// <summary>
		/// All of the ViewModels that the ExplorerView can render
		/// </summary>
		public DimensionViewModels ViewModels { get; private set; }

		/// <summary>
		/// The single ViewModel in ViewModels whose Visual is actually displayed.
		/// 
		/// Clients of the Explorer are usually interested in querying the selection
		/// of this ActiveViewModel
		/// </summary>
		public DimensionViewModel ActiveViewModel {
			get { return _activeViewModel; }
			set {
				// Setting the same instance does nothing and raises no change notification.
				if (_activeViewModel == value) return;
				// Any selection in old active view model?
				IEnumerable<DimensionItemViewModel> oldSelection = null;
				if (_activeViewModel != null) {
					// The old selection is read before deactivation so it can be handed to the new
					// model.
					oldSelection = _activeViewModel.SelectedItems;
					// If the current model refuses to deactivate, the switch is dropped and no
					// change is raised.
					if (!_activeViewModel.HandleBeforeDeactivated()) return;
				}

				_activeViewModel = value;
				if (_activeViewModel != null) {
					// Set the selection, if any
					_activeViewModel.ReEvaluateSelection(oldSelection);
					_activeViewModel.HandleAfterActivated();
				}
				RaisePropertyChanged("ActiveViewModel");
			}
		}
		/// <summary>
		/// Short cut for ActiveViewModel.SelectedItems
		/// </summary>
		public IEnumerable<DimensionItemViewModel> SelectedItems {
			get {
				// Returns an empty list rather than null when nothing is active.
				if (ActiveViewModel == null) return new List<DimensionItemViewModel>(0);
				return ActiveViewModel.SelectedItems;
			}
		}
		/// <summary>
		/// Short cut for ActiveViewModel.Selection
		/// </summary>
		public object Selection {
			get {
				if (ActiveViewModel == null) return null;
				return ActiveViewModel.Selection;
			}
		}

		protected virtual void OnViewModelAdded(DimensionViewModel viewModel) {
			if (viewModel == null) return;
			// Host is set before the event is raised, so handlers see the model attached.
			// OnViewModelRemoved clears it the same way.
			viewModel.Host = this;

			if (_viewModelAdded != null) _viewModelAdded.Raise(this, new GenericArgs<DimensionViewModel>(viewModel));
		}
		protected virtual void OnViewModelRemoved(DimensionViewModel viewModel) {
			if (viewModel == null) return;
			viewModel.Host = null;

			if (_viewModelRemoved != null) _viewModelRemoved.Raise(this, new GenericArgs<DimensionViewModel>(viewModel));
		}

		private void HandleViewModelsChanged(object sender, NotifyCollectionChangedEventArgs e) {
			// Removals are handled before additions, so on a replace the old model is detached
			// first.
			if (e.OldItems != null) {
				foreach (DimensionViewModel viewModel in e.OldItems.OfType<DimensionViewModel>()) {
					OnViewModelRemoved(viewModel);
				}
			}
			if (e.NewItems != null) {
				foreach (DimensionViewModel viewModel in e.NewItems.OfType<DimensionViewModel>()) {
					OnViewModelAdded(viewModel);
				}
				// Set it
				if (ActiveViewModel == null) ActiveViewModel = (from viewmodel in e.NewItems.OfType<DimensionViewModel>() select viewmodel).First();
			}
		}
	}

	/// <summary>
	/// A named collection type for the explorer's view models; whatever it can do comes from
	/// BindableCollection.
	/// </summary>
	public class DimensionViewModels : BindableCollection<DimensionViewModel> {
	}
}
