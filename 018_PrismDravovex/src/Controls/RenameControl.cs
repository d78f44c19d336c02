/*
 * Lets the user edit a name in the template's text box, checks it on every keystroke, and raises
 * routed events when a rename starts, is applied and ends. Focus drives the state: when the text
 * box gains focus, IsRenaming becomes true, and its change handler saves CurrentName as the value
 * to restore and raises RenameStarted. Enter runs ApplyRenameCommand, which raises RenameApplied
 * and then clears IsRenaming. Escape, loss of focus or unloading runs EndRenameCommand, which
 * first writes the saved name back. OnApplyTemplate binds the text box two-way to CurrentName
 * through Validate, and the resulting IsValidName decides whether applying is allowed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using Prism.Dravovex.Resources.Localized;
using Validation = Prism.Dravovex.Resources.Localized.Validation;

namespace Prism.Dravovex.Controls
{
	#region Base class

	/// <summary>
	/// Without a PART_Textbox in the template, no rename ever starts and both commands report they
	/// cannot execute for a null argument.
	/// </summary>
	[TemplatePart(Name = "PART_Textbox", Type = typeof(TextBox))]
	public class RenameControl : System.Windows.Controls.Control
	{
		#region Constructors

		/// <summary>
		/// IsValidName and IsRenaming are registered read-only through keys, so only this class can
		/// set them. Overriding DefaultStyleKey makes the theme style that holds the template be
		/// looked up by this type.
		/// </summary>
		static RenameControl()
		{
			NameFilterProperty = DependencyProperty.Register("NameFilter", typeof(IEnumerable<string>), typeof(RenameControl), new PropertyMetadata(null, HandleNameFilterChanged));
			InvalidCharactersProperty = DependencyProperty.Register("InvalidCharacters", typeof(char[]), typeof(RenameControl), new PropertyMetadata(null, HandleInvalidCharactersChanged));
			CurrentNameProperty = DependencyProperty.Register("CurrentName", typeof(string), typeof(RenameControl), new PropertyMetadata(null, HandleCurrentNameChanged));

			IsValidNamePropertyKey = DependencyProperty.RegisterReadOnly("IsValidName", typeof(bool), typeof(RenameControl), new PropertyMetadata(false, HandleIsValidNameChanged));
			IsValidNameProperty = IsValidNamePropertyKey.DependencyProperty;
			AllowEmptyNameProperty = DependencyProperty.Register("AllowEmptyName", typeof(bool), typeof(RenameControl), new PropertyMetadata(false));

			IsRenamingPropertyKey = DependencyProperty.RegisterReadOnly("IsRenaming", typeof(bool), typeof(RenameControl), new PropertyMetadata(false, HandleIsRenamingChanged));
			IsRenamingProperty = IsRenamingPropertyKey.DependencyProperty;

			// RenameApplied carries the accepted name as its payload. All three events bubble, so
			// a container can handle renames from many children.
			RenameAppliedEvent = EventManager.RegisterRoutedEvent("RenameApplied", RoutingStrategy.Bubble, typeof(RoutedGenericHandler<string>), typeof(RenameControl));
			RenameEndedEvent = EventManager.RegisterRoutedEvent("RenameEnded", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(RenameControl));
			RenameStartedEvent = EventManager.RegisterRoutedEvent("RenameStarted", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(RenameControl));

			DefaultStyleKeyProperty.OverrideMetadata(typeof(RenameControl), new FrameworkPropertyMetadata(typeof(RenameControl)));
		}

		/// <summary>
		/// Handling Unloaded lets a rename that is still in progress be reverted when the control
		/// leaves the tree.
		/// </summary>
		public RenameControl()
		{
			Unloaded += HandleUnloaded;
		}

		#endregion

		#region Fields

		private GenericCommand _applyRenameCommand;
		private GenericCommand _endRenameCommand;

		public static readonly RoutedEvent RenameAppliedEvent;
		public static readonly RoutedEvent RenameEndedEvent;
		public static readonly RoutedEvent RenameStartedEvent;

		public static DependencyProperty NameFilterProperty;
		public static DependencyProperty InvalidCharactersProperty;
		public static DependencyProperty CurrentNameProperty;
		public static DependencyPropertyKey IsValidNamePropertyKey;
		public static DependencyProperty IsValidNameProperty;
		public static DependencyProperty AllowEmptyNameProperty;

		public static DependencyPropertyKey IsRenamingPropertyKey;
		public static DependencyProperty IsRenamingProperty;

		/// <summary>
		/// Readable form of InvalidCharacters used in the validation message.
		/// HandleInvalidCharactersChanged keeps it in step with the array.
		/// </summary>
		private string _invalidCharactersString = string.Empty;

		/// <summary>
		/// Name saved when a rename starts; cancelling restores it.
		/// </summary>
		private string _originalName;

		private TextBox _textbox;

		#endregion

		#region Properties

		#region NameFilter

		private static void HandleNameFilterChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
		}

		public IEnumerable<string> NameFilter
		{
			get { return (IEnumerable<string>) GetValue(NameFilterProperty); }
			set { SetValue(NameFilterProperty, value); }
		}

		#endregion

		#region InvalidCharacters

		private static void HandleInvalidCharactersChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var o = (RenameControl) d;
			// Reset first, so setting the property to null leaves an empty list in the message.
			o._invalidCharactersString = string.Empty;
			var newValue = (char[]) e.NewValue;
			if (newValue != null)
			{
				var builder = new System.Text.StringBuilder();
				foreach (var c in newValue)
				{
					// Control characters below 32 are left out of the message only; Validate still
					// rejects them because it checks the array itself. Example: { '<', '>', '\t' }
					// gives "< >".
					if (c >= 32)
					{
						builder.Append(c);
						builder.Append(' ');
					}
				}
				if (builder.Length > 0)
					builder.Remove(builder.Length - 1, 1); // remove last space
				o._invalidCharactersString = builder.ToString();
			}
		}

		public char[] InvalidCharacters
		{
			get { return (char[]) GetValue(InvalidCharactersProperty); }
			set { SetValue(InvalidCharactersProperty, value); }
		}

		#endregion

		#region CurrentName

		private static void HandleCurrentNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var o = (RenameControl) d;
		}

		public string CurrentName
		{
			get { return (string) GetValue(CurrentNameProperty); }
			set { SetValue(CurrentNameProperty, value); }
		}

		#endregion

		#region IsValid

		private static void HandleIsValidNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
		}

		public bool IsValidName
		{
			get { return (bool) GetValue(IsValidNameProperty); }
			private set { SetValue(IsValidNamePropertyKey, value); }
		}

		#endregion

		#region AllowEmptyName

		public bool AllowEmptyName
		{
			get { return (bool) GetValue(AllowEmptyNameProperty); }
			private set { SetValue(AllowEmptyNameProperty, value); }
		}

		#endregion

		#region IsRenaming

		private static void HandleIsRenamingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var o = (RenameControl) d;
			if ((bool) e.NewValue)
			{
				// Saved before UpdateSource below, so the restore point is the name as it was
				// before any edit.
				o._originalName = o.CurrentName;
				if (o._textbox != null)
				{
					// Pushing the current text runs the binding's validation rule, so IsValidName
					// is correct before the first keystroke; ApplyRename's CanExecute depends on
					// it.
					BindingExpression expr = o._textbox.GetBindingExpression(TextBox.TextProperty);
					expr.UpdateSource();
				}
				o.OnRenameStarted();
			}
			else
			{
				// RenameEnded is raised before focus leaves the text box.
				o.OnRenameEnded();
				if (o._textbox != null)
				{
					// Moving focus raises LostFocus, but IsRenaming is already false, so
					// HandleTextboxLostFocus returns instead of reverting.
					if (o._textbox.IsKeyboardFocused)
					{
						o._textbox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
					}
				}
			}
		}

		public bool IsRenaming
		{
			get { return (bool) GetValue(IsRenamingProperty); }
			private set { SetValue(IsRenamingPropertyKey, value); }
		}

		#endregion

		#region ApplyRenameCommand

		public GenericCommand ApplyRenameCommand
		{
			get
			{
				// Created on first access and reused afterwards, so bindings always get the same
				// instance.
				if (null == _applyRenameCommand)
				{
					_applyRenameCommand = new GenericCommand(Cmd_ApplyRename_Execute, Cmd_ApplyRename_CanExecute);
				}
				return _applyRenameCommand;
			}
		}

		private bool Cmd_ApplyRename_CanExecute(object argument)
		{
			// Applying needs the text box to hold focus and the last validation to have passed.
			return _textbox != null && _textbox.IsFocused && IsValidName;
		}

		private object Cmd_ApplyRename_Execute(object argument)
		{
			// Raised while IsRenaming is still true. Clearing it next raises RenameEnded, so an
			// apply produces RenameApplied followed by RenameEnded.
			OnRenameApplied();
			IsRenaming = false;
			return null;
		}

		#endregion

		#region EndRenameCommand

		public GenericCommand EndRenameCommand
		{
			get
			{
				if (null == _endRenameCommand)
				{
					_endRenameCommand = new GenericCommand(Cmd_EndRename_Execute, Cmd_EndRename_CanExecute);
				}
				return _endRenameCommand;
			}
		}

		private bool Cmd_EndRename_CanExecute(object argument)
		{
			// An argument of true allows ending even after the text box has lost focus;
			// HandleTextboxLostFocus relies on this.
			return (_textbox != null && _textbox.IsFocused) || (argument is bool && (bool) argument);
		}

		private object Cmd_EndRename_Execute(object argument)
		{
			if (IsRenaming)
			{
				// Failed validation leaves CurrentName unchanged. It may therefore already equal
				// the saved name, and then no change reaches the text box.
				CurrentName = _originalName;
				if (_textbox != null)
				{
					// UpdateTarget forces the text box to show CurrentName again and drops any
					// invalid text still shown.
					BindingExpression expr = _textbox.GetBindingExpression(TextBox.TextProperty);
					if (expr != null)
						expr.UpdateTarget();
				}
				IsRenaming = false;
			}
			return null;
		}

		#endregion

		#endregion

		#region Events public

		protected virtual void OnRenameApplied()
		{
			RaiseEvent(new RoutedGenericArgs<string>(CurrentName, RenameAppliedEvent, this));
		}

		public event RoutedGenericHandler<string> RenameApplied
		{
			add { AddHandler(RenameAppliedEvent, value); }
			remove { RemoveHandler(RenameAppliedEvent, value); }
		}

		protected virtual void OnRenameEnded()
		{
			RaiseEvent(new RoutedEventArgs(RenameEndedEvent, this));
		}

		public event RoutedEventHandler RenameCanceled
		{
			add { AddHandler(RenameEndedEvent, value); }
			remove { RemoveHandler(RenameEndedEvent, value); }
		}

		protected virtual void OnRenameStarted()
		{
			RaiseEvent(new RoutedEventArgs(RenameStartedEvent, this));
		}

		public event RoutedEventHandler RenameStarted
		{
			add { AddHandler(RenameStartedEvent, value); }
			remove { RemoveHandler(RenameStartedEvent, value); }
		}

		#endregion

		#region Overrides

		#region OnPreviewKeyDown

		protected override void OnPreviewKeyDown(KeyEventArgs e)
		{
			base.OnPreviewKeyDown(e);
			// Handled in the preview phase so the inner text box never processes Enter or Escape
			// itself.
			if (e.Key == Key.Return)
			{
				ApplyRenameCommand.Execute(null);
				e.Handled = true;
			}
			else if (e.Key == Key.Escape)
			{
				EndRenameCommand.Execute(null);
				e.Handled = true;
			}
		}

		#endregion

		#region OnApplyTemplate

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			// On re-templating, the old text box is unhooked and unbound so it no longer starts or
			// ends renames.
			if (_textbox != null)
			{
				_textbox.GotFocus -= HandleTextboxGotFocus;
				_textbox.LostFocus -= HandleTextboxLostFocus;
				BindingOperations.ClearBinding(_textbox, TextBox.TextProperty);
			}

			_textbox = (TextBox) GetTemplateChild("PART_Textbox");

			if (_textbox != null)
			{
				_textbox.GotFocus += HandleTextboxGotFocus;
				_textbox.LostFocus += HandleTextboxLostFocus;

				var b = new Binding("CurrentName");
				b.Mode = BindingMode.TwoWay;
				b.Source = this;

				b.ValidationRules.Add(new GenericValidator(o => Validate(o)));
				// With this trigger, Validate runs on every keystroke. Valid text reaches
				// CurrentName at once; invalid text is not written, so CurrentName keeps the last
				// valid value.
				b.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;

				_textbox.SetBinding(TextBox.TextProperty, b);
			}
		}

		#endregion

		#region OnGotFocus

		protected override void OnGotFocus(RoutedEventArgs e)
		{
			base.OnGotFocus(e);

			// Focus given to the control itself is passed on to the inner text box, which starts a
			// rename.
			if (_textbox != null)
				_textbox.Focus();
			// Both commands' CanExecute depend on text box focus, so command sources must query
			// them again.
			CommandManager.InvalidateRequerySuggested(); // Otherwise the command-binding wont be executed
		}

		#endregion

		#endregion

		#region Methods

		/// <summary>
		/// Checks run in order, and the first failure returns its message; every path sets
		/// IsValidName first. Example: with NameFilter { "Report" }, the text "report" fails as a
		/// duplicate because the comparison ignores case.
		/// </summary>
		private ValidationResult Validate(object o)
		{
			var proposedName = (string) o;

			// Validate emptiness
			if (!AllowEmptyName)
			{
				if (string.IsNullOrEmpty(proposedName))
				{
					IsValidName = false;
					return new ValidationResult(false, Validation.NameValidation_NonEmptyName);
				}
			}

			// Validate invalid char's
			if (InvalidCharacters != null && InvalidCharacters.Length > 0)
			{
				if (proposedName.IndexOfAny(InvalidCharacters) > -1)
				{
					IsValidName = false;
					return new ValidationResult(false, string.Format(Validation.NameValidation_InvalidCharacters, _invalidCharactersString));
				}
			}

			// Validate double
			if (NameFilter != null)
			{
				if (NameFilter.FirstOrDefault(s => s.Equals(proposedName, StringComparison.OrdinalIgnoreCase)) != null)
				{
					IsValidName = false;
					return new ValidationResult(false, Validation.NameValidation_NameAlreadyExists);
				}
			}

			IsValidName = true;
			return ValidationResult.ValidResult;
		}

		#endregion

		#region Handlers

		private void HandleTextboxLoaded(object sender, RoutedEventArgs e)
		{
		}

		private void HandleTextboxGotFocus(object sender, RoutedEventArgs e)
		{
			// Setting true while it is already true raises no change callback, so RenameStarted is
			// raised once per rename.
			IsRenaming = true;
		}

		private void HandleTextboxLostFocus(object sender, RoutedEventArgs e)
		{
			if (!IsRenaming)
				return;
			// Passes true so that ending is allowed although the text box no longer has focus.
			EndRenameCommand.Execute(true);
		}

		private void HandleUnloaded(object sender, RoutedEventArgs e)
		{
			if (_textbox == null)
				return;
			// A rename is reverted on unload only if the text box still holds focus.
			if (!_textbox.IsFocused)
				return;

			EndRenameCommand.Execute(null);
		}

		#endregion
	}

	#endregion
}
