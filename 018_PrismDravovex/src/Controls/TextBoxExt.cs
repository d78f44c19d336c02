/*
 * Extends TextBox with input filtering, mouse-focus gating and keyboard shortcuts that commit the
 * binding or drop focus. On focus gain, the current text is stored in _preEditText. OnLostFocus
 * writes it back when Escape aborted the edit, when validation errors exist and
 * RestoreValueOnValidationError is set, or when a numeric InputType was left empty; otherwise it
 * can push the binding. OnPreviewTextInput builds the text as it would read after the input and
 * blocks input that IsSupported refuses. A separate attached property gives any element "move
 * focus on Enter".
 */
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Prism.Dravovex.Controls
{
	public class TextBoxExt : TextBox
	{
		#region IsSendKeyDownCommandToDependentPropertyExtender

		/// <summary>
		/// Attached property that works on any FrameworkElement, not only on this class.
		/// </summary>
		public static readonly DependencyProperty IsLosingFocusOnEnterKeyProperty = DependencyProperty.RegisterAttached("IsLosingFocusOnEnterKey", typeof(bool), typeof(TextBoxExt),
		                                                                                                                new PropertyMetadata(false, HandleIsLosingFocusOnEnterKeyPropertyValueChanged));

		public static bool GetIsLosingFocusOnEnterKey(DependencyObject d)
		{
			return (bool) d.GetValue(IsLosingFocusOnEnterKeyProperty);
		}

		public static void SetIsLosingFocusOnEnterKey(DependencyObject d, bool v)
		{
			d.SetValue(IsLosingFocusOnEnterKeyProperty, v);
		}

		private static void TryLoseFocusOnKeyDown_EnterKey(object sender, KeyEventArgs e)
		{
			var textbox = (FrameworkElement) sender;
			if (e.Key == Key.Return)
			{
				// Focus moves to the next element in tab order, and the key is marked handled so
				// the element does not also process Enter.
				textbox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
				e.Handled = true;
			}
		}

		private static void HandleIsLosingFocusOnEnterKeyPropertyValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			var textbox = (FrameworkElement) sender;

			// Removing before adding means setting true twice attaches one handler, and setting
			// false detaches it. Removal matches because both delegates point to the same static
			// method.
			textbox.RemoveHandler(PreviewKeyDownEvent, new KeyEventHandler(TryLoseFocusOnKeyDown_EnterKey));
			if ((bool) e.NewValue)
			{
				textbox.AddHandler(PreviewKeyDownEvent, new KeyEventHandler(TryLoseFocusOnKeyDown_EnterKey));
			}
		}

		#endregion

		#region WaterMark

		/// <summary>
		/// Stored here for the template to use; nothing in this class reads it.
		/// </summary>
		public static readonly DependencyProperty WaterMarkProperty = DependencyProperty.Register("WaterMark", typeof(object),
		                                                                                          typeof(TextBoxExt), new FrameworkPropertyMetadata());

		public object WaterMark
		{
			get { return GetValue(WaterMarkProperty); }
			set { SetValue(WaterMarkProperty, value); }
		}

		#endregion

		#region IsEmpty

		/// <summary>
		/// Defaults to true because a new text box starts with no text. OnPropertyChanged keeps it
		/// in step afterwards.
		/// </summary>
		public static readonly DependencyPropertyKey IsEmptyPropertyKey = DependencyProperty.RegisterReadOnly("IsEmpty",
			typeof(bool), typeof(TextBoxExt), new FrameworkPropertyMetadata(true));

		public static readonly DependencyProperty IsEmptyProperty = IsEmptyPropertyKey.DependencyProperty;

		public bool IsEmpty
		{
			get { return (bool) GetValue(IsEmptyProperty); }
			private set { SetValue(IsEmptyPropertyKey, value); }
		}

		#endregion

		#region FocusType

		/// <summary>
		/// SingleClick lets a normal click focus the box; the other values are enforced by the
		/// mouse overrides below.
		/// </summary>
		public static readonly DependencyProperty FocusTypeProperty = DependencyProperty.Register("FocusType", typeof(UIGrantFocusType),
		                                                                                          typeof(TextBoxExt), new FrameworkPropertyMetadata(UIGrantFocusType.SingleClick));

		public UIGrantFocusType FocusType
		{
			get { return (UIGrantFocusType) GetValue(FocusTypeProperty); }
			set { SetValue(FocusTypeProperty, value); }
		}

		#endregion

		#region SelectAllOnFocus

		public static readonly DependencyProperty SelectAllOnFocusProperty = DependencyProperty.Register("SelectAllOnFocus", typeof(bool),
		                                                                                                 typeof(TextBoxExt), new FrameworkPropertyMetadata(false));

		public bool SelectAllOnFocus
		{
			get { return (bool) GetValue(SelectAllOnFocusProperty); }
			set { SetValue(SelectAllOnFocusProperty, value); }
		}

		#endregion

		#region TriggerTextChangedBindingOnFocusLost

		public static readonly DependencyProperty TriggerTextChangedBindingOnFocusLostProperty = DependencyProperty.Register("TriggerTextChangedBindingOnFocusLost", typeof(bool),
		                                                                                                                     typeof(TextBoxExt), new FrameworkPropertyMetadata(false));

		public bool TriggerTextChangedBindingOnFocusLost
		{
			get { return (bool) GetValue(TriggerTextChangedBindingOnFocusLostProperty); }
			set { SetValue(TriggerTextChangedBindingOnFocusLostProperty, value); }
		}

		#endregion

		#region TriggerTextChangedBindingOnEnterDown

		public static readonly DependencyProperty TriggerTextChangedBindingOnEnterDownProperty = DependencyProperty.Register("TriggerTextChangedBindingOnEnterDown", typeof(bool),
		                                                                                                                      typeof(TextBoxExt), new FrameworkPropertyMetadata(false));

		public bool TriggerTextChangedBindingOnEnterDown
		{
			get { return (bool) GetValue(TriggerTextChangedBindingOnEnterDownProperty); }
			set { SetValue(TriggerTextChangedBindingOnEnterDownProperty, value); }
		}

		#endregion

		#region TriggerLoseFocusOnEscDown

		public static readonly DependencyProperty TriggerLoseFocusOnEscDownProperty = DependencyProperty.Register("TriggerLoseFocusOnEscDown", typeof(bool),
		                                                                                                           typeof(TextBoxExt), new FrameworkPropertyMetadata(false));

		public bool TriggerLoseFocusOnEscDown
		{
			get { return (bool) GetValue(TriggerLoseFocusOnEscDownProperty); }
			set { SetValue(TriggerLoseFocusOnEscDownProperty, value); }
		}

		#endregion

		#region TriggerLoseFocusOnEnterDown

		public static readonly DependencyProperty TriggerLoseFocusOnEnterDownProperty = DependencyProperty.Register("TriggerLoseFocusOnEnterDown", typeof(bool),
		                                                                                                             typeof(TextBoxExt), new FrameworkPropertyMetadata(false));

		public bool TriggerLoseFocusOnEnterDown
		{
			get { return (bool) GetValue(TriggerLoseFocusOnEnterDownProperty); }
			set { SetValue(TriggerLoseFocusOnEnterDownProperty, value); }
		}

		#endregion

		#region InputType

		public static DependencyProperty InputTypeProperty = DependencyProperty.Register("InputType", typeof(TextInputType), typeof(TextBoxExt),
		                                                                                 new PropertyMetadata(TextInputType.All));

		public TextInputType InputType
		{
			get { return (TextInputType) GetValue(InputTypeProperty); }
			set { SetValue(InputTypeProperty, value); }
		}

		#endregion

		#region RestoreValueOnValidationError

		/// <summary>
		/// Defaults to true, so by default text that fails validation is replaced by the pre-edit
		/// text when focus leaves.
		/// </summary>
		public static DependencyProperty RestoreValueOnValidationErrorProperty = DependencyProperty.Register("RestoreValueOnValidationError", typeof(bool), typeof(TextBoxExt),
		                                                                                                     new PropertyMetadata(true));

		public bool RestoreValueOnValidationError
		{
			get { return (bool) GetValue(RestoreValueOnValidationErrorProperty); }
			set { SetValue(RestoreValueOnValidationErrorProperty, value); }
		}

		#endregion

		#region Overrides

		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			base.OnPropertyChanged(e);

			if (e.Property == TextProperty)
			{
				// Null text counts as empty, the same as "".
				IsEmpty = string.IsNullOrEmpty(e.NewValue as string);
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			// While unfocused and not in SingleClick mode, the arrow cursor is shown and the base
			// is skipped, so hovering does not suggest text entry.
			if (!IsKeyboardFocused && FocusType != UIGrantFocusType.SingleClick)
			{
				Cursor = Cursors.Arrow;
				return;
			}

			Cursor = Cursors.IBeam;
			base.OnMouseMove(e);
		}

		protected override void OnPreviewMouseMove(MouseEventArgs e)
		{
			// Skipping the base here keeps mouse-drag selection from starting before the box has
			// focus.
			if (!IsKeyboardFocused && FocusType != UIGrantFocusType.SingleClick)
			{
				return;
			}

			base.OnPreviewMouseMove(e);
		}

		protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
		{
			// && binds tighter than ||. With None, every click is swallowed while unfocused; with
			// DoubleClick, only clicks with ClickCount below 2 are swallowed, so a double-click
			// gets through and focuses the box.
			if (!IsKeyboardFocused && (FocusType == UIGrantFocusType.None || FocusType == UIGrantFocusType.DoubleClick && e.ClickCount < 2))
			{
				e.Handled = true;
				return;
			}

			base.OnPreviewMouseDown(e);
		}

		protected override void OnPreviewTextInput(TextCompositionEventArgs e)
		{
			string alltext = null;

			// Builds the text as it would read after insertion at the caret; an active selection
			// is replaced by the input.
			if (SelectionLength == 0 && CaretIndex >= Text.Length)
			{
				// Example: Text "12" with the caret at 2 and input "5" gives "125".
				alltext = Text + e.Text;
			}
			else if (SelectionLength == 0 && CaretIndex == 0)
			{
				alltext = e.Text + Text;
			}
			else
			{
				// Example: Text "1234" with "23" selected (start 1, length 2) and input "9" gives
				// "194". Also covers a caret in mid-text, where SelectionStart equals CaretIndex.
				alltext = Text.Substring(0, SelectionStart) + e.Text + Text.Substring(SelectionStart + SelectionLength);
			}

			if (!IsSupported(alltext))
			{
				// Marking the event handled stops the insertion. The base call still runs so the
				// event's normal processing continues.
				e.Handled = true;
			}

			base.OnPreviewTextInput(e);
		}

		protected override void OnPreviewKeyDown(KeyEventArgs e)
		{
			base.OnPreviewKeyDown(e);
			if (!IsFocused)
				return;

			if (e.Key == Key.Return && TriggerTextChangedBindingOnEnterDown)
			{
				// The committed text becomes the new restore point, so a later Escape goes back to
				// it and not to the text at focus gain.
				_preEditText = Text;
				BindingExpression editExpression = GetBindingExpression(TextProperty);
				editExpression.UpdateSource();
				e.Handled = true;
			}

			if ((e.Key == Key.Escape && TriggerLoseFocusOnEscDown) || (e.Key == Key.Return && TriggerLoseFocusOnEnterDown))
			{
				// The flag is set only for the duration of MoveFocus, so OnLostFocus, which the
				// focus move raises, knows whether this was an abort.
				_isAborting = (e.Key == Key.Escape);
				MoveFocus(new TraversalRequest(FocusNavigationDirection.Right));
				_isAborting = false;
				e.Handled = true;
			}
		}

		protected override void OnLostFocus(RoutedEventArgs e)
		{
			base.OnLostFocus(e);

			// Restore text if validation has error
			if (_isAborting || ((RestoreValueOnValidationError && Validation.GetHasError(this) || ((InputType == TextInputType.Integers || InputType == TextInputType.Naturals || InputType == TextInputType.Numeric ||
			                                                                                        InputType == TextInputType.NonNegativeIntegers || InputType == TextInputType.Negatives ||
			                                                                                        InputType == TextInputType.Positives)
			                                                                                       && Text.Length == 0))))
			{
				// For the numeric input types, an empty box reverts even when
				// RestoreValueOnValidationError is false.
				Text = _preEditText;
			}
			else if (TriggerTextChangedBindingOnFocusLost)
			{
				// Pushes the text to the source on focus loss, for bindings whose trigger would
				// not do it by then.
				BindingExpression editExpression = GetBindingExpression(TextProperty);
				editExpression.UpdateSource();
			}

			// Cleared so a stale snapshot is never reused; OnGotFocus takes a fresh one.
			_preEditText = null;
		}

		protected override void OnGotFocus(RoutedEventArgs e)
		{
			base.OnGotFocus(e);
			// Snapshot of the text at the start of the edit, used by OnLostFocus to restore it.
			_preEditText = Text;

			if (SelectAllOnFocus)
			{
				SelectAll();
			}
		}

		private bool IsSupported(string alltext)
		{
			// Input always adds text, so an empty result does not occur from typing.
			if (alltext.Length == 0)
			{
				return false;
			}

			switch (InputType)
			{
				case TextInputType.Integers:
				{
					int selectInteger;
					// A lone "-" is accepted so a negative number can be typed one character at a
					// time.
					return alltext == "-" || int.TryParse(alltext, out selectInteger);
				}
				case TextInputType.Numeric:
				{
					double selectDouble;
					// A trailing decimal separator of the current culture is accepted when the
					// text before it parses. This lets "12" followed by the separator be typed
					// before the fraction.
					return alltext == "-" || double.TryParse(alltext, out selectDouble) || alltext[alltext.Length - 1] == CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator[0]
					       && alltext.Length > 1 && double.TryParse(alltext.Substring(0, alltext.Length - 1), out selectDouble);
				}
				case TextInputType.Negatives:
				{
					double selectDouble;
					// Positive values are rejected; "-0" stays allowed so that "-0.5" can be typed
					// one character at a time.
					return alltext == "-"
					       || double.TryParse(alltext, out selectDouble) && selectDouble <= 0 || alltext[alltext.Length - 1] == CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator[0] && alltext.Length > 1
					       && double.TryParse(alltext.Substring(0, alltext.Length - 1), out selectDouble) && selectDouble < 0;
				}
				case TextInputType.NonNegativeIntegers:
				{
					int selectInteger;
					// Whole numbers of zero or more; "-" is refused, so a minus sign can never be
					// typed.
					return int.TryParse(alltext, out selectInteger) && selectInteger >= 0;
				}
				case TextInputType.Positives:
				{
					double selectDouble;
					// Values must parse and be greater than zero, so a text of "0" alone is
					// refused.
					return double.TryParse(alltext, out selectDouble) && selectDouble > 0;
				}
				case TextInputType.Naturals:
				{
					int selectInteger;
					// Whole numbers greater than zero; "0" and "-3" are refused.
					return int.TryParse(alltext, out selectInteger) && selectInteger > 0;
				}
				default:
				{
					// TextInputType.All and any other value accept all input.
					return true;
				}
			}
		}

		#endregion

		#region Fields

		/// <summary>
		/// Text to restore on abort or failed validation. OnGotFocus sets it, Enter-commit
		/// refreshes it, and OnLostFocus clears it.
		/// </summary>
		private string _preEditText;
		/// <summary>
		/// True only while an Escape-triggered focus move is running.
		/// </summary>
		private bool _isAborting;

		#endregion

		public TextBoxExt()
		{
			// Plain default look: single line, left-aligned, no background or border until set
			// otherwise.
			TextWrapping = TextWrapping.NoWrap;
			HorizontalContentAlignment = HorizontalAlignment.Left;
			VerticalContentAlignment = VerticalAlignment.Center;
			TextAlignment = TextAlignment.Left;
			Background = null;
			BorderBrush = null;
		}
	}
}
