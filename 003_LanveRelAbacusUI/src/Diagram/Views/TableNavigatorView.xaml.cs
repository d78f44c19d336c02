/*
 * Code-behind of the table navigator, a search box above a list of metadata entries. Setting Model
 * swaps the control's DataContext. A preview key handler moves focus between box and list, clears
 * the search term on Escape, and runs the item command on Return; a left double-click runs it as
 * well. Running an item asks the enclosing DiagramView to focus that metadata's visual.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using LanveRel.Abacus.UI.Diagram.ViewModels;
using Prism.Runtime.Base.ObjectModel;
using Prism.Dravovex;

namespace LanveRel.Abacus.UI.Diagram.Views
{
	/// <summary>
	/// Interaction logic for TableNavigatorView.xaml
	/// </summary>
	public partial class TableNavigatorView : UserControl
	{
		//
		// TableNavigatorViewModel DPs
		//

		public static DependencyProperty ModelProperty = DependencyProperty.Register("Model",
			typeof(TableNavigatorViewModel), typeof(TableNavigatorView),
			new PropertyMetadata(null as TableNavigatorViewModel, HandleModelChanged));

		//
		// Constructors
		//

		public TableNavigatorView()
		{
			InitializeComponent();
		}

		//
		// Public Dependency Properties
		//

		public TableNavigatorViewModel Model
		{
			get { return (TableNavigatorViewModel) GetValue(ModelProperty); }
			set { SetValue(ModelProperty, value); }
		}

		#region Commands

		#region FocusSearchBoxCommand

		private GenericCommand _focusSearchBoxCommand;

		public GenericCommand FocusSearchBoxCommand
		{
			get
			{
				if (_focusSearchBoxCommand == null)
				{
					// Created on first read and then reused, so every binding shares one command
					// instance.
					_focusSearchBoxCommand = new GenericCommand(FocusSearchBoxCommand_ExecutionBody);
				}

				return _focusSearchBoxCommand;
			}
		}

		private object FocusSearchBoxCommand_ExecutionBody(object o)
		{
			FocusSearchbox();
			return null;
		}

		#endregion

		#region ExecuteMetadataItemCommand

		private GenericCommand _executeMetadataItemCommand;

		public GenericCommand ExecuteMetadataItemCommand
		{
			get
			{
				if (_executeMetadataItemCommand == null)
				{
					_executeMetadataItemCommand = new GenericCommand(
						ExecuteMetadataItemCommand_ExecutionBody,
						o => o is TableNavigatorMetadataViewModel);
				}

				return _executeMetadataItemCommand;
			}
		}

		private object ExecuteMetadataItemCommand_ExecutionBody(object o)
		{
			var metadataViewModel = o as TableNavigatorMetadataViewModel;
			var screen = this.FindAncestor<DiagramView>();

			// Outside a DiagramView the command does nothing.
			if (screen == null)
			{
				return null;
			}

			screen.FocusMetadataVisualCommand.Execute(metadataViewModel.Metadata);

			return null;
		}

		#endregion

		#endregion

		private static void HandleModelChanged(DependencyObject d,
			DependencyPropertyChangedEventArgs e)
		{
			var view = d as TableNavigatorView;

			// Detach runs first because it clears DataContext; setting Model to null therefore
			// leaves DataContext null.
			view.DettachModel((TableNavigatorViewModel) e.OldValue);
			view.AttachModel((TableNavigatorViewModel) e.NewValue);
		}

		private void AttachModel(TableNavigatorViewModel model)
		{
			if (model == null)
			{
				return;
			}

			DataContext = model;
		}

		private void DettachModel(TableNavigatorViewModel model)
		{
			DataContext = null;
		}

		private void FocusListOnFirst()
		{
			// Focus moves to the list even when it is empty; only the selection needs an item.
			_list.Focus();

			if (_list.Items.IsEmpty)
			{
				return;
			}

			_list.SelectedIndex = 0;
		}

		private void FocusListOnLast()
		{
			_list.Focus();

			if (_list.Items.IsEmpty)
			{
				return;
			}

			_list.SelectedIndex = _list.Items.Count - 1;
		}

		private void FocusSearchbox()
		{
			_searchBox.Focus();
			// Selecting the whole term lets the next keystroke replace it.
			_searchBox.SelectAll();
		}

		private bool HandleKeyDownOnSearchBox(Key key)
		{
			if (key == Key.Up)
			{
				FocusListOnLast();

				return true;
			}

			// From the box, Up jumps to the last entry and Down or Return to the first, so moving
			// past either end of the list passes through the search box.
			if (key == Key.Down || key == Key.Return)
			{
				FocusListOnFirst();

				return true;
			}
			else if (key == Key.Escape)
			{
				Model.ClearSearchTermCommand.Execute(null);

				FocusListOnFirst();

				return true;
			}

			return false;
		}

		private bool HandleKeyDownOnItem(ListBoxItem item, Key key)
		{
			var metadataViewModel = item.Content as TableNavigatorMetadataViewModel;

			if (key == Key.Return)
			{
				ExecuteMetadataItemCommand.Execute(metadataViewModel);

				return true;
			}

			// Leaving the list at either end returns to the search box: with five items, Down at
			// index 4 or Up at index 0 goes back to the box.
			if (key == Key.Home ||
				(key == Key.Up && _list.SelectedIndex == 0) ||
				(key == Key.Down && _list.SelectedIndex == _list.Items.Count - 1))
			{
				FocusSearchbox();

				return true;
			}

			if (key == Key.Escape)
			{
				Model.ClearSearchTermCommand.Execute(null);

				FocusSearchbox();

				return true;
			}

			return false;
		}

		#region overrides

		protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
		{
			base.OnMouseDoubleClick(e);

			if (e.IsLeft())
			{
				// Runs the command on the double-clicked element's DataContext; the command was
				// built with a can-execute test that admits only metadata entries.
				ExecuteMetadataItemCommand.Execute(((FrameworkElement) e.Source).DataContext);
			}
		}

		protected override void OnPreviewKeyDown(KeyEventArgs e)
		{
			base.OnPreviewKeyDown(e);

			// Checked first so Ctrl+Space works wherever focus is; the exact comparison excludes
			// combinations such as Ctrl+Shift.
			if (e.Key == Key.Space && Keyboard.Modifiers == ModifierKeys.Control)
			{
				FocusSearchbox();

				e.Handled = true;
			}
			else if (e.OriginalSource is ListBoxItem)
			{
				// Preview events reach this control before the focused child, so marking a key
				// handled keeps the list or box from also acting on it; unhandled keys pass
				// through.
				e.Handled = HandleKeyDownOnItem(e.OriginalSource as ListBoxItem, e.Key);
			}
			else if (_searchBox.IsFocused)
			{
				e.Handled = HandleKeyDownOnSearchBox(e.Key);
			}
		}

		#endregion
	}
}
