/*
 * Hosts the hierarchies editor as a floating WPF view. LoadView stores its single
 * DataHierarchyViewModel argument in Model, and the change callback makes that model the
 * DataContext for the XAML bindings. OK, Cancel and the two rename commands are exposed as
 * properties; the rename commands bind a RenameControl, whose routed events are handled here to
 * write the new name and clear the renaming flag. Dragging a Set over the view is accepted as a
 * copy only when GetDropTarget finds a target, and the drop is routed to a model command chosen by
 * that target.
 */
namespace LanveRel.InformationSharing.Views
{
using System.Windows;
using System.Windows.Controls;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Views;
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using Prism.Dravovex;
using Controls = Prism.Dravovex.Controls;
using GenCmd = Prism.Runtime.Base.ObjectModel.GenericCommand;
using GenVal = Prism.Dravovex.GenericMultiValueConverter;
using GenCb = Prism.Runtime.Base.GenericArgReturnCallback<object, object>;
using GenConv = Prism.Dravovex.GenericConverter<int, System.Windows.Visibility>;

	public partial class DataHierarchyView : FloatingWpfView
	{
		/// <summary>
		/// Each command is created on its first get and cached in these fields, so every binding
		/// shares one instance.
		/// </summary>
		private GenericCommand _okCommand;
		private GenericCommand _cancelCommand;
		private GenericCommand _beginItemRenameCommand;
		private GenericCommand _beginHierarchyRenameCommand;
		/// <summary>
		/// Shows the empty-hierarchy panel only when the first bound value is a HierarchyViewModel
		/// whose Hierarchy is empty; a null or non-hierarchy value collapses the panel.
		/// </summary>
		public static readonly GenVal EmptyHierarchyPanelVisibitlityResolver =
			new GenVal(
				args =>
				{
					HierarchyViewModel hierarchy = args[0] as HierarchyViewModel;
					if (hierarchy == null)
						return Visibility.Collapsed;

					return hierarchy.Hierarchy.IsEmpty
						? Visibility.Visible
						: Visibility.Collapsed;
				});

		/// <summary>
		/// A count of 0 makes the no-hierarchies panel Visible, and a count of 1 or more collapses
		/// it; for example, 3 gives Collapsed.
		/// </summary>
		public static readonly GenConv NoHierarchiesPanelVisibitlityResolver =
			new GenConv(args => args.Value >= 1 ? Visibility.Collapsed : Visibility.Visible);

		public static DependencyProperty ModelProperty = DependencyProperty.Register(
			"Model",
			typeof(DataHierarchyViewModel),
			typeof(DataHierarchyView),
			new PropertyMetadata(null, HandleModelChanged));

		/// <summary>
		/// Runs on every assignment to Model, including the one in LoadView, so the DataContext
		/// always follows the model; assigning null clears the DataContext.
		/// </summary>
		private static void HandleModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			DataHierarchyView view = (DataHierarchyView) d;
			DataHierarchyViewModel oldValue = (DataHierarchyViewModel)e.OldValue;
			DataHierarchyViewModel newValue = (DataHierarchyViewModel)e.NewValue;

			view.DataContext = newValue;
		}

		public GenericCommand OKCommand
		{
			get
			{
				// Pending edits are applied through the model's ApplyChangesCommand before the
				// view closes; CancelCommand closes without applying them.
				return _okCommand ?? (_okCommand = new GenericCommand(
					delegate
					{
						Model.ApplyChangesCommand.Execute(null);
						Close();
						return null;
					}));
			}
		}

		public GenericCommand CancelCommand
		{
			get { return _cancelCommand ?? (_cancelCommand = new GenericCommand(delegate { Close(); return null; })); }
		}

		public GenericCommand BeginItemRenameCommand
		{
			get
			{
				// Can run only for a HierarchyItemViewModel. It marks the item as renaming,
				// searches this view for the TreeViewItem whose DataContext is that item, binds
				// the RenameControl inside it, and asks TimerService to focus that control after
				// 50 ms.
				return _beginItemRenameCommand ?? (_beginItemRenameCommand = new GenericCommand(
					delegate(object o)
					{
						HierarchyItemViewModel item = (HierarchyItemViewModel) o;
						item.IsRenaming = true;
						TreeViewItem container = this.FindFirst<TreeViewItem>(e => e.DataContext == item);
						Controls.RenameControl renameControl = container.FindFirst<Controls.RenameControl>();
						renameControl.DataContext = item;

						TimerService.Run(
							System.TimeSpan.FromMilliseconds(50),
							delegate
							{
								renameControl.Focus();
								return false;
							},
							"renameControl_GiveFocus");

						return null;
					},
					o => o is HierarchyItemViewModel));
			}
		}

		public GenericCommand BeginHierarchyRenameCommand
		{
			get
			{
				// Works like BeginItemRenameCommand, but for a HierarchyViewModel, whose container
				// is a ListViewItem in the hierarchies list.
				return _beginHierarchyRenameCommand ?? (_beginHierarchyRenameCommand = new GenericCommand(
					delegate(object o)
					{
						HierarchyViewModel hierarchy = (HierarchyViewModel) o;
						hierarchy.IsRenaming = true;
						ListViewItem container = this.FindFirst<ListViewItem>(e => e.DataContext == hierarchy);
						Controls.RenameControl renameControl = container.FindFirst<Controls.RenameControl>();
						renameControl.DataContext = hierarchy;

						TimerService.Run(
							System.TimeSpan.FromMilliseconds(50),
							delegate
							{
								renameControl.Focus();
								return false;
							},
							"renameControl_GiveFocus");
						return null;
					},
					o => o is HierarchyViewModel));
			}
		}

		public DataHierarchyViewModel Model
		{
			get { return (DataHierarchyViewModel)GetValue(ModelProperty); }
			set { SetValue(ModelProperty, value); }
		}

		public DataHierarchyView()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Registering the RenameControl events at view level lets one pair of handlers serve every
		/// rename control in the list and the tree.
		/// </summary>
		public DataHierarchyView(Environment env)
			: base(env)
		{
			InitializeComponent();
			ReloadWhenRecalled = true;
			AllowMultiInstance = false;
			Title = "Hierarchies Editor";
			SubTitle = "Add/Remove/Modify Data Hierarchies.";

			AddHandler(
				Controls.RenameControl.RenameAppliedEvent,
				new RoutedGenericHandler<string>(HandleRenameApplied));

			AddHandler(
				Controls.RenameControl.RenameEndedEvent,
				new RoutedEventHandler(HandleRenameEnded));
		}

		/// <summary>
		/// Requires exactly one argument, a DataHierarchyViewModel; anything else throws after the
		/// base load has already run.
		/// </summary>
		public override bool LoadView(params object[] args)
		{
			base.LoadView(args);

			if (args.Length != 1 || !(args[0] is DataHierarchyViewModel))
				throw new System.InvalidOperationException();

			Model = (DataHierarchyViewModel) args[0];
			return true;
		}

		/// <summary>
		/// Checks in priority order: the hierarchies list under the pointer, then (only while a
		/// hierarchy is selected) the TreeViewItem enclosing the event source, then the tree
		/// itself. Returns null when there is no model or the pointer is over neither control.
		/// </summary>
		private UIElement GetDropTarget(DragEventArgs e)
		{
			if (Model == null)
				return null;

			if (hierarchiesList.IsOver())
				return hierarchiesList;

			if (Model.SelectedHierarchy != null && hierarchyTree.IsOver())
			{
				TreeViewItem tvi = ((DependencyObject) e.OriginalSource).FindAncestor<TreeViewItem>();
				if (tvi != null)
					return tvi;

				// if all else fails, the drop target should be the TreeView itself and then go to
				// the last leaf of the tree.
				//--------------------------------------
				return hierarchyTree;
			}

			return null;
		}

		/// <summary>
		/// Marks the event handled and allows Copy only when a model exists, the dragged data is a
		/// Set and a drop target exists; otherwise the effect is None.
		/// </summary>
		protected override void OnPreviewDragEnter(DragEventArgs e)
		{
			base.OnPreviewDragEnter(e);
			e.Handled = true;

			if (Model == null)
			{
				e.Effects = DragDropEffects.None;
				return;
			}

			Set set = Prism.Dravovex.DragAndDrop.GetDraggedData<Set>(e.Data);

			if (set == null)
			{
				e.Effects = DragDropEffects.None;
				return;
			}

			if (GetDropTarget(e) == null)
			{
				e.Effects = DragDropEffects.None;
				return;
			}

			e.Effects = DragDropEffects.Copy;
		}

		/// <summary>
		/// A drop on a tree item replaces that item's children with the Set. A drop on the empty
		/// tree area appends it through the selected hierarchy's SetLeafCommand. A drop on the list
		/// builds a new hierarchy through AddFromSetCommand. Any other target does nothing.
		/// </summary>
		protected override void OnPreviewDrop(DragEventArgs e)
		{
			base.OnPreviewDrop(e);
			Set set = Prism.Dravovex.DragAndDrop.GetDraggedData<Set>(e.Data);
			UIElement target = GetDropTarget(e);
			
			if (target is TreeViewItem)
			{
				TreeViewItem item = (TreeViewItem) target;
				// The TreeViewItem's Header holds the HierarchyItemViewModel it displays.
				HierarchyItemViewModel model = (HierarchyItemViewModel) item.Header;
				model.SetChildCommand.Execute(set);
			}
			else if (target == hierarchyTree)
				Model.SelectedHierarchy.SetLeafCommand.Execute(set);
			else if (target == hierarchiesList)
				Model.AddFromSetCommand.Execute(set);

		}

		/// <summary>
		/// No Model check is needed here: GetDropTarget returns null without a model, so the effect
		/// still ends as None.
		/// </summary>
		protected override void OnPreviewDragOver(DragEventArgs e)
		{
			base.OnPreviewDragOver(e);
			e.Handled = true;

			Set set = Prism.Dravovex.DragAndDrop.GetDraggedData<Set>(e.Data);

			if (set == null)
			{
				e.Effects = DragDropEffects.None;
				return;
			}

			if (GetDropTarget(e) == null)
			{
				e.Effects = DragDropEffects.None;
				return;
			}

			e.Effects = DragDropEffects.Copy;
		}

		private void HandleHierarchyRenameStarted(object sender, RoutedEventArgs e) {}

		/// <summary>
		/// Clears IsRenaming on whichever view-model type is bound, then detaches the DataContext;
		/// the rename commands rebind it on the next rename.
		/// </summary>
		private void HandleRenameEnded(object sender, RoutedEventArgs e)
		{
			Controls.RenameControl renameControl = (Controls.RenameControl) e.OriginalSource;
			
			HierarchyViewModel viewModel = renameControl.DataContext as HierarchyViewModel;
			if (viewModel != null)
				viewModel.IsRenaming = false;

			HierarchyItemViewModel itemViewModel = renameControl.DataContext as HierarchyItemViewModel;
			if (itemViewModel != null)
				itemViewModel.IsRenaming = false;

			renameControl.DataContext = null;
		}

		/// <summary>
		/// A hierarchy is checked first and returns early; the IsRenaming flag is left for
		/// HandleRenameEnded to clear.
		/// </summary>
		private void HandleRenameApplied(object sender, RoutedGenericArgs<string> e)
		{
			Controls.RenameControl renameControl = (Controls.RenameControl) e.OriginalSource;
			
			HierarchyViewModel viewModel = renameControl.DataContext as HierarchyViewModel;
			if (viewModel != null)
			{
				viewModel.Name = e.Args;
				return;
			}

			HierarchyItemViewModel itemViewModel = renameControl.DataContext as HierarchyItemViewModel;
			if (itemViewModel != null)
				itemViewModel.Name = e.Args;
		}

	}
}
