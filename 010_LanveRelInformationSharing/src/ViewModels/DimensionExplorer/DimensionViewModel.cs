/*
 * DimensionViewModel is the base for one view of a dimension inside a DimensionExplorerViewModel.
 * It holds the items, the selected items and a busy flag, and has overridable hooks for
 * activation, deactivation, re-evaluating the selection and building a Selection object. The
 * selected list is changed only through the internal *Body methods that item IsSelected setters
 * call, so ClearSelection and SelectItems work by toggling IsSelected on items.
 * DimensionMemberListViewModel fills Items with the members of the host dimension's last level. It
 * loads them from the cache when present and otherwise through a QueryThread over all members,
 * with IsBusy set while loading.
 */
using LanveRel.IntelliAppServices.Query;
using LanveRel.InformationSharing.ViewModels.DimensionExplorer.resources;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.Base.ObjectModel;
using Prism.Libraries.QuestionComposition.Data.Sets;
using System.Collections.Generic;
using System.Linq;
using Prism.Runtime.Base.Tools;
using Host = Prism.Runtime.AES.Host;

namespace LanveRel.InformationSharing.ViewModels.DimensionExplorer
{
	public class DimensionViewModel : BindableObject
	{
		public DimensionViewModel(string name)
			: this(name, null)
		{
		}

		public DimensionViewModel(string name, string description)
            : base(ThreadContextType.Background)
		{
			this.Name = name;
			this.Description = description;

			this.Items = new DimensionItemViewModels();
			this._selectedItems = new DimensionItemViewModels();
		}

		public bool IsBusy
		{
			get
			{
				return this._isBusy;
			}
			protected set
			{
				if (value == this._isBusy)
				{
					return;
				}

				this._isBusy = value;
				this.RaisePropertyChanged("IsBusy");
			}
		}
		private bool _isBusy;

		public string Name { get; set; }

		public string Description { get; set; }

		public DimensionItemViewModels Items { get; private set; }

		public DimensionExplorerViewModel Host { get; internal set; }

		public IEnumerable<DimensionItemViewModel> SelectedItems
		{
			get
			{
				return this._selectedItems;
			}
		}
		private DimensionItemViewModels _selectedItems;

		public object Selection
		{
			get
			{
				// Built anew on every read by GenerateSelectionCore, which returns null in this
				// base class.
				return this.GenerateSelectionCore(this.SelectedItems);
			}
		}

		public void ClearSelection()
		{
			// ToArray takes a snapshot, because setting IsSelected to false calls
			// RemoveFromSelectionBody and changes _selectedItems during the loop.
			this.SelectedItems.ToArray().ForEach(item => 
				{
					item.IsSelected = false;
				});
		}

		public void SelectItems(IEnumerable<DimensionItemViewModel> items, bool append)
		{
			if (!append)
			{
				this.ClearSelection();
			}

			// With append false and null items, the selection is only cleared, and the final
			// Selection and SelectedItems notifications are skipped.
			if (items == null) return;

			// Items that are already selected skip the IsSelected guard and are not added twice.
			// For example, if A is selected and SelectItems({A, B}, true) is called, only B is
			// added.
			items.ToArray().ForEach(item =>
				{
					item.IsSelected = true;
				});

			this.RaisePropertyChanged("Selection");
			this.RaisePropertyChanged("SelectedItems");
		}

		internal void ClearSelectionBody()
		{
			// Empties the list only; the items' IsSelected flags are not changed here.
			this._selectedItems.Clear();

			this.RaisePropertyChanged("Selection");
			this.RaisePropertyChanged("SelectedItems");
		}
		internal void RemoveFromSelectionBody(DimensionItemViewModel item)
		{
			this._selectedItems.Remove(item);

			this.RaisePropertyChanged("Selection");
			this.RaisePropertyChanged("SelectedItems");
		}
		internal void AddToSelectionBody(DimensionItemViewModel item)
		{
			this._selectedItems.Add(item);

			this.RaisePropertyChanged("Selection");
			this.RaisePropertyChanged("SelectedItems");
		}

		#region Model Manipulation

		internal void HandleAfterActivated()
		{
			this.HandleAfterActivatedCore();
		}

		internal bool HandleBeforeDeactivated()
		{
			return this.HandleBeforeDeactivatedCore();
		}

		internal void ReEvaluateSelection(IEnumerable<DimensionItemViewModel> selection)
		{
			this.ReEvaluateSelectionCore(selection);
		}

		/// <summary>
		/// Subclasses override this to turn the selected items into a selection object; the base
		/// returns null.
		/// </summary>
		protected virtual object GenerateSelectionCore(IEnumerable<DimensionItemViewModel> selection)
		{
			return null;
		}

		protected virtual void HandleAfterActivatedCore()
		{
		}

		protected virtual bool HandleBeforeDeactivatedCore()
		{
			// By default deactivation is always allowed.
			return true;
		}

		protected virtual void ReEvaluateSelectionCore(IEnumerable<DimensionItemViewModel> selection)
		{
			// The default ignores the given selection and just clears the current one.
			this.ClearSelection();
		}

		#endregion
	}

	public class DimensionMemberListViewModel : DimensionViewModel
	{
		public DimensionMemberListViewModel()
			: base(ViewModelNames.DimensionMemberListViewModel_Caption, ViewModelNames.DimensionMemberListViewModel_Tooltip)
		{
		}

		protected override void HandleAfterActivatedCore()
		{
			base.HandleAfterActivatedCore();
		}

		protected virtual IMembersQueryWrap CreateQueryableInstance()
		{
			// Needs Host to be set, because it reads both the environment and the dimension from
			// the explorer.
			return new SetQueryWrap(Host.Environment, new AllMemberSet(Host.Dimension));
		}

		protected virtual void QueryForItems()
		{
			// Old items are removed before the query starts, so the list stays empty until the
			// results arrive.
			if (this.Items.Count > 0)
			{
				this.Items.Clear();
			}

			IMembersQueryWrap queryable = this.CreateQueryableInstance();
			// A null query stops here, before IsBusy is set, so the busy flag is not left on.
			if (queryable == null) return;

			this.IsBusy = true;

			QueryThread qthread = new QueryThread(this.Host.Environment);
			qthread.Notify = false;
			// The handler is attached before Query is called, so a query that finishes quickly
			// still reaches HandleQueryEnded.
			qthread.ExecutionFinished += (o, e) =>
				{
					this.HandleQueryEnded(qthread, queryable);
				};
			
			// When Query returns false, HandleQueryEnded is called directly so the thread is
			// disposed and IsBusy is reset.
			if(!qthread.Query(new IntelliQueryCollection(IntelliQuery.Create(queryable)), true, true))
			{
				this.HandleQueryEnded(qthread, queryable);
			}
		}
		
		protected virtual void HandleQueryEnded(QueryThread queryThread, IMembersQueryWrap queryable)
		{
			// The thread is disposed before results are loaded; IsBusy is cleared whether or not
			// there were any results.
			queryThread.Dispose();
			
			if (queryable.ResultMembers != null)
			{
				this.LoadItems(queryable.ResultMembers.OfType<IMember>());
			}

			this.IsBusy = false;
		}

		protected virtual void LoadItems()
		{
			// When the members are not cached, a query is started and its results fill the list;
			// otherwise the cached members are loaded into the list right away.
			if (!this.Host.Dimension.LastLevel.HasCachedMembers)
			{
				this.QueryForItems();
				return;
			}

			this.IsBusy = true;
			
			// The list is cleared before cached members are added, so repeated loads do not
			// duplicate entries.
			this.Items.Clear();

			this.LoadItems(this.Host.Dimension.LastLevel.Members.OfType<IMember>());

			this.IsBusy = false;
		}

		protected virtual void LoadItems(IEnumerable<IMember> members)
		{
			if (members == null) return;

			// Each member goes through the overridable CreateItem and is cast to the base type so
			// AddRange accepts it.
			this.Items.AddRange(members.Select(m => this.CreateItem(m)).Cast<DimensionItemViewModel>());
		}

		protected virtual void CheckForDelayedSelection(MemberItemViewModel viewModel)
		{
		}

		protected virtual MemberItemViewModel CreateItem(IMember member)
		{
			MemberItemViewModel res = new MemberItemViewModel(this, member);

			return res;
		}

		public GenericCommand RefreshCommand
		{
			get
			{
				if (this._refreshCommand == null)
				{
					// Refresh always runs a new query, even when cached members exist, unlike
					// LoadItems.
					this._refreshCommand = new GenericCommand(o =>
						{
							this.QueryForItems();
							return null;
						});
				}

				return this._refreshCommand;
			}
		}
		private GenericCommand _refreshCommand;
	}
}
