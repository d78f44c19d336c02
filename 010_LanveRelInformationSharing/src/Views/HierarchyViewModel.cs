/*
 * Wraps a Hierarchy for the editor's list and tree. It exposes the hierarchy's name, a renaming
 * flag and a Root node view model. A ModelPropertyWrapper is given the model's Root, this Root
 * property and CreateRoot as the factory. Root is mirrored into RootCollectionWrap, a list of zero
 * or one item that a tree control can bind to. The commands edit the Hierarchy model or the host's
 * Model collection.
 */
namespace LanveRel.InformationSharing.Views
{
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using LanveRel.IntelliAppServices.Data;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using GenCb = Prism.Runtime.Base.GenericArgReturnCallback<object, object>;

	public class HierarchyViewModel : BindableObject
	{
		private HierarchyItemViewModel _root;
		private ModelPropertyWrapper<Hierarchy, HierarchyViewModel> _rootWrapper;
		private bool _isRenaming;
		private GenericCommand _removeCommand;
		private GenericCommand _setRootCommand;
		private ObservableCollection<HierarchyItemViewModel> _rootCollectionWrap;
		private GenericCommand _setLeafCommand;

		public HierarchyViewModel(Hierarchy hierarchy, DataHierarchyViewModel host)
			: base(host)
		{
			PrismNullArgumentException.VerifyNotNull(hierarchy, "hierarchy");
			PrismNullArgumentException.VerifyNotNull(host, "host");
			
			Host = host;
			Hierarchy = hierarchy;
			_rootCollectionWrap = new ObservableCollection<HierarchyItemViewModel>();
			// Root has a private setter, so outside this class a root node view model can only
			// come through this wrapper.
			_rootWrapper = new ModelPropertyWrapper<Hierarchy, HierarchyViewModel>(
				hierarchy,
				this,
				() => hierarchy.Root,
				() => Root,
				CreateRoot);
		}

		public DataHierarchyViewModel Host { get; private set; }
		public Hierarchy Hierarchy { get; private set; }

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

		public string Name
		{
			get { return Hierarchy.Name; }
			set
			{
				if (Hierarchy.Name == value)
					return;

				Hierarchy.Name = value;
				RaisePropertyChanged("Name");
			}
		}

		/// <summary>
		/// Keeps RootCollectionWrap holding exactly the current root, or nothing when the root is
		/// null, and raises change notifications for both properties.
		/// </summary>
		public HierarchyItemViewModel Root
		{
			get { return _root; }
			private set
			{
				if (_root == value)
					return;

				_root = value;
				_rootCollectionWrap.Clear();
				
				if (value != null)
					_rootCollectionWrap.Add(value);
				
				RaisePropertyChanged("Root");
				RaisePropertyChanged("RootCollectionWrap");
			}
		}

		public ObservableCollection<HierarchyItemViewModel> RootCollectionWrap { get { return _rootCollectionWrap; } }

		/// <summary>
		/// An empty hierarchy yields a null root, which leaves RootCollectionWrap empty.
		/// </summary>
		private object CreateRoot(Hierarchy h)
		{
			if(h.Root == null)
				return null;
			
			return new HierarchyItemViewModel(h.Root, this, null);
		}

		public GenericCommand RemoveCommand
		{
			get
			{
				return _removeCommand ?? (_removeCommand = new GenericCommand(
					delegate
					{
						// Removes the model from the host's Model collection; this view model does
						// not remove itself.
						Host.Model.Remove(Hierarchy);
						return null;
					}));
			}
		}

		public GenericCommand SetRootCommand
		{
			get
			{
				return _setRootCommand ?? (_setRootCommand = new GenericCommand(
					delegate(object o)
					{
						// Replaces the whole tree with a single item, and unlike the other
						// commands loads no default sub-items.
						HierarchyItem item = new HierarchyItem((Set) o);
						Hierarchy.Root = item;
						return item;
					},
					o => o is Set));
			}
		}

		public GenericCommand SetLeafCommand
		{
			get
			{
				return _setLeafCommand ?? (_setLeafCommand = new GenericCommand(
					delegate(object o)
					{
						// In an empty hierarchy the new item becomes the root; otherwise it is
						// appended under the node that GetLastLeaf returns.
						HierarchyItem child = new HierarchyItem((Set) o);
						DataHierarchyViewModel.TryLoadDefaultHierarchyItems(child);
						if (Hierarchy.IsEmpty)
							Hierarchy.Root = child;
						else
							Hierarchy.GetLastLeaf().Children.Add(child);
						return child;
					},
					o => o is Set));
			}
		}
	}
}
