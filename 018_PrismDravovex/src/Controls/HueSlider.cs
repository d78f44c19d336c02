namespace Prism.Dravovex.Controls
{
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Media;

	/// <summary>
	/// Is a <see cref="Slider"/> that allows the user to select a value in the Hue (HSV) spectrum
	/// </summary>
	[TemplatePart(Name = SpectrumDisplayName, Type = typeof(Border))]
	public class HueSlider : Slider
	{
		#region Members

		/// <summary>
		/// Holds the spectrum display of the <see cref="HueSlider"/>
		/// </summary>
		public const string SpectrumDisplayName = "PART_SpectrumDisplay";

		/// <summary>
		/// DependencyProperty for SelectedColor
		/// </summary>
		public static readonly DependencyProperty SelectedColorProperty;

		/// <summary>
		/// Holds the SpectrumDisplay display
		/// </summary>
		private Border m_spectrumDisplay;

		#endregion Members

		#region Dependency Properties

		public Color SelectedColor
		{
			get
			{
				return (Color)this.GetValue(SelectedColorProperty);
			}
			set
			{
				this.SetValue(SelectedColorProperty, value);
			}
		}

		#endregion Dependency Properties

		static HueSlider()
		{
			SelectedColorProperty = DependencyProperty.Register("SelectedColor", typeof(Color), typeof(HueSlider), new PropertyMetadata(Colors.Transparent));

			DefaultStyleKeyProperty.OverrideMetadata(typeof(HueSlider), new FrameworkPropertyMetadata(typeof(HueSlider)));
		}

		public HueSlider()
		{
			// Hue is in degrees, 0 to 360, snapped to half-degree steps.
			Minimum = 0;
			Maximum = 360;

			this.IsMoveToPointEnabled = true;
			this.IsSnapToTickEnabled = true;
			this.TickFrequency = 0.5;
		}

		/// <summary>
		/// When overridden in a derived class, is invoked whenever application code or internal processes (such as a rebuilding layout pass) call <see cref="M:System.Windows.Controls.Control.ApplyTemplate"/>. In simplest terms, this means the method is called just before a UI element displays in an application. For more information, see Remarks.
		/// </summary>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			this.m_spectrumDisplay = this.GetTemplateChild(HueSlider.SpectrumDisplayName) as Border;

			this.updateColorSpectrum();

			// Forces SelectedColor to follow the current Value once the template exists, since no
			// value change may occur before.
			this.OnValueChanged(double.NaN, this.Value);
		}

		/// <summary>
		/// Old Hue Value to New Hue Value
		/// </summary>
		/// <param name="oldValue"></param>
		/// <param name="newValue"></param>
		protected override void OnValueChanged(double oldValue, double newValue)
		{
			base.OnValueChanged(oldValue, newValue);

			// SelectedColor is the pure hue at full saturation and brightness, for display only.
			this.SetValue(SelectedColorProperty, ColorTools.ConvertHsvToRgb(255, newValue, 1.0, 1.0));
		}

		/// <summary>
		/// Updates the spectrum
		/// </summary>
		private void updateColorSpectrum()
		{
			if (m_spectrumDisplay == null)
			{
				return;
			}

			//Creates the brush that is shown in the m_spectrumDisplay gradient
			createSpectrum();
		}

		private void createSpectrum()
		{
			LinearGradientBrush linBrush = new LinearGradientBrush();

			// Runs bottom to top, so hue 0 is at the bottom of the strip.
			linBrush.StartPoint = new Point(0.5, 1);
			linBrush.EndPoint = new Point(0.5, 0);
			linBrush.ColorInterpolationMode = ColorInterpolationMode.SRgbLinearInterpolation;

			var colors = ColorTools.GenerateHsvSpectrum();

			// With n colours stops sit at 0, 1/n, ... (n-1)/n, so the last stop falls short of the
			// top.
			double stopSize = 1.0 / (colors.Count);

			for (int i = 0; i < colors.Count; i++)
			{
				linBrush.GradientStops.Add(new GradientStop(colors[i], (i * stopSize)));
			}

			//Fix for the 'last' stop missing
			linBrush.GradientStops[linBrush.GradientStops.Count - 1].Offset = 1.0;

			this.m_spectrumDisplay.Background = linBrush;
		}
	}
}
