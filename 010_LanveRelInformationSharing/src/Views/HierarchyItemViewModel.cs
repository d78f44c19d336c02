/*
 * Wraps one HierarchyItem as a node of the editor tree. Each node keeps its host
 * HierarchyViewModel and parent, and mirrors item.Children through a BoundCollection whose factory
 * creates child nodes with the same host and this node as parent. The view-model tree therefore
 * follows the model tree recursively. Name edits the item's Set caption, and the commands change
 * the model's children.
 */
namespace LanveRel.InformationSharing.Views
{
using System.Collections.ObjectModel;
using LanveRel.IntelliAppServices.Data;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using GenCb = Prism.Runtime.Base.GenericArgReturnCallback<object, object>;
using GenCb2 = Prism.Runtime.Base.GenericArgReturnCallback<Prism.Libraries.QuestionComposition.Data.Sets.Set, LanveRel.IntelliAppServices.Data.HierarchyItem>;

	public class HierarchyItemViewModel : BindableObject
	{
		private BoundCollection<HierarchyItem, HierarchyItemViewModel> _children;
		private GenericCommand _removeCommand;
		private GenericCommand _addChildCommand;
		private GenericCommand _setChildCommand;
		private bool _isRenaming;

		/// <summary>
		/// Item and host must be non-null; parent is null for the root node, which CreateRoot in
		/// HierarchyViewModel builds.
		/// </summary>
		public HierarchyItemViewModel(HierarchyItem item, HierarchyViewModel host, HierarchyItemViewModel parent)
			: base(host)
		{
			PrismNullArgumentException.VerifyNotNull(item, "item");
			PrismNullArgumentException.VerifyNotNull(host, "host");
			
			Host = host;
			Parent = parent;
			HierarchyItem = item;

			_children = new BoundCollection<HierarchyItem, HierarchyItemViewModel>(
				item.Children,
				CreateHierarchyItemViewModel);
		}

		public HierarchyViewModel Host { get; private set; }
		public HierarchyItemViewModel Parent { get; private set; }
		public HierarchyItem HierarchyItem { get; private set; }

		public string Name
		{
			get { return HierarchyItem.Set.Caption; }
			set
			{
				if (HierarchyItem.Set.Caption == value)
					return;

				// Both the Set caption and its Slicer caption are written so the two stay equal;
				// an unchanged value raises no notification.
				HierarchyItem.Set.Caption = HierarchyItem.Set.Slicer.Caption = value;
				RaisePropertyChanged("Name");
			}
		}

		public ObservableCollection<HierarchyItemViewModel> Children { get { return _children; } }

		public bool IsRenaming
		{
			get { return _isRenaming; }
			set
			{
				if (value == _isRenaming)
					return;

				_isRenaming = value;
				RaisePropertyChanged("IsRenaming");
			}
		}

		private HierarchyItemViewModel CreateHierarchyItemViewModel(HierarchyItem item)
		{
			return new HierarchyItemViewModel(item, Host, this);
		}

		public GenericCommand RemoveCommand
		{
			get
			{
				return _removeCommand ?? (_removeCommand = new GenericCommand(
					delegate
					{
						// A root item has no parent list to leave, so removing it clears the
						// hierarchy's Root instead.
						if (HierarchyItem.IsRoot)
							Host.Hierarchy.Root = null;
						else
							HierarchyItem.Parent.Children.Remove(HierarchyItem);
						
						return null;
					}));
			}
		}

		public GenericCommand AddChildCommand
		{
			get
			{
				return _addChildCommand ?? (_addChildCommand = new GenericCommand(
					delegate(object o)
					{
						// Default sub-items are loaded into the new item before it is appended,
						// and the new model item is returned.
						HierarchyItem child = new HierarchyItem((Set) o);
						DataHierarchyViewModel.TryLoadDefaultHierarchyItems(child);
						HierarchyItem.Children.Add(child);
						return child;
					},
					o => o is Set));
			}
		}

		public GenericCommand SetChildCommand
		{
			get
			{
				return _setChildCommand ?? (_setChildCommand = new GenericCommand(
					delegate(object o)
					{
						HierarchyItem child = new HierarchyItem((Set) o);
						DataHierarchyViewModel.TryLoadDefaultHierarchyItems(child);
						// Clearing first makes the dropped Set the only child; for example, an
						// item with 3 children ends with 1.
						HierarchyItem.Children.Clear();
						HierarchyItem.Children.Add(child);
						return child;
					},
					o => o is Set));
			}
		}
	}
}
