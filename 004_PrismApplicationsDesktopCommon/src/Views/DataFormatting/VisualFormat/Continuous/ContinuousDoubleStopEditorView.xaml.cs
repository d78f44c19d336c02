/*
 * Edits one numeric stop of a continuous format and checks the typed value before it reaches the
 * view model. A DataContext change is copied into ViewModel, whose change callback picks a
 * validator. The first stop in the parent's list gets a MinValueValidator tied to the last stop,
 * and the last stop gets a MaxValueValidator tied to the first. On Loaded, the text box builds its
 * two-way binding to Value and adds whatever ValueValidator holds at that moment, so the validator
 * must be set before the box loads. Both validators first check that the text is a number from 0
 * to 1.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using LanveRel.InformationSharing.ViewModels.DataFormatting;

namespace Prism.Applications.Desktop.Common.Views.DataFormatting.VisualFormat.Continuous
{
	using Prism.Applications.Desktop.Common.Resources.Localized;

	/// <summary>
	/// Interaction logic for ContinuousDoubleStopEditorView.xaml
	/// </summary>
	public partial class ContinuousDoubleStopEditorView : UserControl
	{
		public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register("ViewModel", 
																				  typeof(ContinuousFormatDoubleStopVM),
																				  typeof(ContinuousDoubleStopEditorView),
																				  new PropertyMetadata(null, ViewModel_Chnaged));

		public static readonly DependencyProperty ValueValidatorProperty = DependencyProperty.Register("ValueValidator", typeof(ValidationRule), typeof(ContinuousDoubleStopEditorView));

		private const string ObjectID = "ContinuousDoubleStopEditorView";

		public ContinuousDoubleStopEditorView()
		{
			InitializeComponent();
		}

		/// <summary>
		/// A null or non-stop value clears the validator, and a stop that is neither first nor last
		/// leaves ValueValidator as it was. With a single stop in the list, isFirst is true, so
		/// that stop gets a MinValueValidator whose other stop is itself.
		/// </summary>
		private static void ViewModel_Chnaged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			ContinuousDoubleStopEditorView editor = d as ContinuousDoubleStopEditorView;
			var viewModel = e.NewValue as ContinuousFormatDoubleStopVM;
			if (viewModel == null)
			{
				editor.ValueValidator = null;
				return;
			}

			bool isFirst = viewModel.ParentViewModel.ViewModels.FirstOrDefault() == viewModel;
			bool isLast = viewModel.ParentViewModel.ViewModels.LastOrDefault() == viewModel;
			if (isFirst)
			{
				editor.ValueValidator = new MinValueValidator((ContinuousFormatDoubleStopVM)viewModel.ParentViewModel.ViewModels.LastOrDefault());
			}
			else if (isLast)
			{
				editor.ValueValidator = new MaxValueValidator((ContinuousFormatDoubleStopVM)viewModel.ParentViewModel.ViewModels.FirstOrDefault());
			}
		}

		public ContinuousFormatDoubleStopVM ViewModel
		{
			get { return (ContinuousFormatDoubleStopVM)GetValue(ViewModelProperty); }
			set { SetValue(ViewModelProperty, value); }
		}

		public ValidationRule ValueValidator
		{
			get { return (ValidationRule)GetValue(ValueValidatorProperty); }
			set { SetValue(ValueValidatorProperty, value); }
		}

		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			base.OnPropertyChanged(e);
			// Forwarding the DataContext into ViewModel is what triggers the validator choice; a
			// DataContext of another type sets ViewModel to null.
			if (e.Property == DataContextProperty)
			{
				ViewModel = e.NewValue as ContinuousFormatDoubleStopVM;
			}
		}

		/// <summary>
		/// The binding is built here so the rule can be added. It reads ValueValidator only once,
		/// so a later ViewModel change does not reach an already loaded box, and PropertyChanged
		/// makes every keystroke validate.
		/// </summary>
		private void txtBoxValue_Loaded(object sender, RoutedEventArgs e)
		{
			var txtValue = sender as TextBox;
			var b = new Binding("Value") { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
			if (ValueValidator != null)
				b.ValidationRules.Add(ValueValidator);
			txtValue.SetBinding(TextBox.TextProperty, b);
		}


		#region Nested classes

		/// <summary>
		/// Base class of Validators used only on minimum and maximum values of the stops in a Continuous Conditional Formatting
		/// </summary>
		public abstract class ValueValidatorBase : ValidationRule
		{
			private ContinuousFormatDoubleStopVM _otherStopViewModel;

			public abstract double DefaultValue { get; }

			protected ValueValidatorBase()
			{
				// nothing special
			}

			protected ValueValidatorBase(ContinuousFormatDoubleStopVM otherViewModel)
				: this()
			{
				OtherStopViewModel = otherViewModel;
			}

			public ContinuousFormatDoubleStopVM OtherStopViewModel
			{
				get
				{
					return _otherStopViewModel;
				}
				set
				{
					_otherStopViewModel = value;
				}
			}

			/// <summary>
			/// Falls back to DefaultValue when no other stop was given, so the comparison always
			/// has a number: 0.0 for the minimum validator and 1.0 for the maximum.
			/// </summary>
			public double OtherValue
			{
				get
				{
					if (OtherStopViewModel == null)
					{
						return DefaultValue;
					}

					return OtherStopViewModel.Value;
				}
			}

			/// <summary>
			/// Checks run in order and the first failure wins: empty, not a number in the current
			/// culture's format, below 0, above 1, then the subclass range test. For example "1.5"
			/// stops at the above-1 check and never reaches ValidateRange.
			/// </summary>
			public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
			{
				string strValue = (string)value;

				if (string.IsNullOrEmpty(strValue))
					return new ValidationResult(false, DataFormatting.error_emptyValue);

				double v = 0.0;
				if (!double.TryParse(strValue, out v))
					return new ValidationResult(false, DataFormatting.error_nonNumericValue);

				if (v < 0)
					return new ValidationResult(false, DataFormatting.error_negativeValue);

				if (v > 1)
					return new ValidationResult(false, string.Format(DataFormatting.error_valueTooBig, 1));

				return ValidateRange(v);
			}

			protected abstract ValidationResult ValidateRange(double value);
		}

		public class MinValueValidator : ValueValidatorBase
		{
			public MinValueValidator() : base()
			{
				// nothing extra to do here
			}

			public MinValueValidator(ContinuousFormatDoubleStopVM otherViewModel) : base(otherViewModel)
			{
				// nothing extra to do here
			}

			public override double DefaultValue
			{
				get
				{
					return 0.0;
				}
			}

			/// <summary>
			/// The typed minimum must be strictly below the other stop's value: with a last stop at
			/// 0.8, 0.3 passes, 0.8 gives the same-value error and 0.9 the min-bigger-than-max
			/// error.
			/// </summary>
			protected override ValidationResult ValidateRange(double min)
			{
				double max = OtherValue;
				if (min > max)
				{
					return new ValidationResult(false, DataFormatting.error_minBiggerThanMax);
				}

				if (min == max)
				{
					return new ValidationResult(false, DataFormatting.error_minMaxSame);
				}

				return ValidationResult.ValidResult;
			}
		}

		public class MaxValueValidator : ValueValidatorBase
		{
			public MaxValueValidator() : base()
			{
				// nothing extra to do here
			}

			public MaxValueValidator(ContinuousFormatDoubleStopVM otherViewModel) : base(otherViewModel)
			{
				// nothing extra to do here
			}

			public override double DefaultValue
			{
				get
				{
					return 1.0;
				}
			}

			/// <summary>
			/// Here the parameter named min holds the typed maximum, which must be strictly above
			/// the first stop's value: with a first stop at 0.2, 0.5 passes and 0.1 fails.
			/// </summary>
			protected override ValidationResult ValidateRange(double min)
			{
				double max = OtherValue;
				if (min < max)
				{
					return new ValidationResult(false, DataFormatting.error_maxLessThanMin);
				}

				if (min == max)
				{
					return new ValidationResult(false, DataFormatting.error_minMaxSame);
				}

				return ValidationResult.ValidResult;
			}
		}

		#endregion Nested classes
	}
}
