/*
 * A WPF color picker control that keeps one selected color in sync with several editable views of
 * it: byte ARGB channels, float scRGB channels, a hex string, an index into the shared favorites
 * list, a recent-color slot, a hue slider and a saturation/value field with a draggable marker.
 * Every path ends in an assignment to SelectedColor. A channel, hex, favorite or recent change
 * builds a new color and assigns it, and HandleSelectedColorChanged then writes the result back to
 * the mirrors under the _updating flag, so their own handlers don't assign a second time. The hue
 * slider and the field edit a cached HSV value and convert it to RGB, setting _updatingFromUI so
 * the cache is not re-derived from that RGB. Template parts are looked up in OnApplyTemplate and
 * unhooked in OnTemplateChanged, and each change raises the bubbling SelectedColorChanged event.
 */
namespace Prism.Dravovex.Controls
{
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;
	using System.Windows.Media;
	using Prism.Runtime.Base;
	using Prism.Runtime.Base.ObjectModel;

	/// <summary>
	/// The template must supply all three parts, because OnApplyTemplate uses each lookup result
	/// without a null check; the slider has to be a HueSlider for its ValueChanged to be hooked.
	/// </summary>
	[TemplatePart(Name = ColorDetailName, Type = typeof(FrameworkElement))]
	[TemplatePart(Name = ColorSliderName, Type = typeof(HueSlider))]
	[TemplatePart(Name = ColorMarkerName, Type = typeof(FrameworkElement))]
	public class ColorSelector : Control
	{
		private const string ColorSliderName = "PART_ColorSlider";
		private const string ColorDetailName = "PART_ColorDetail";
		private const string ColorMarkerName = "PART_ColorMarker";

		#region SelectedColor

		public static readonly DependencyProperty SelectedColorProperty;

		public Color SelectedColor
		{
			get
			{
				return ((Color)base.GetValue(ColorSelector.SelectedColorProperty));
			}
			set
			{
				base.SetValue(ColorSelector.SelectedColorProperty, value);
			}
		}

		/// <summary>
		/// Runs for every SelectedColor change, whatever its source. Under _updating it fans the
		/// color out to the byte, scRGB, hex and favorite-index mirrors. While the flag is set,
		/// those handlers return without touching SelectedColor, so one assignment yields one color
		/// change. If it is entered while _updating is already set, the fan-out is skipped but the
		/// event at the end is still raised.
		/// </summary>
		private static void HandleSelectedColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			ColorSelector colorSelector = d as ColorSelector;
			Color newColor = ((Color)e.NewValue);

			if (colorSelector._updating == false)
			{
				colorSelector._updating = true;
				colorSelector.SetValue(ColorSelector.AProperty, newColor.A);
				colorSelector.SetValue(ColorSelector.RProperty, newColor.R);
				colorSelector.SetValue(ColorSelector.GProperty, newColor.G);
				colorSelector.SetValue(ColorSelector.BProperty, newColor.B);

				colorSelector.SetValue(ColorSelector.ScAProperty, newColor.ScA);
				colorSelector.SetValue(ColorSelector.ScRProperty, newColor.ScR);
				colorSelector.SetValue(ColorSelector.ScGProperty, newColor.ScG);
				colorSelector.SetValue(ColorSelector.ScBProperty, newColor.ScB);

				colorSelector.SetValue(ColorSelector.HexStringProperty, ColorTools.ToHex(newColor));
				// IndexOf gives -1 when the color is not a favorite, and the index handler ignores
				// -1. For a match, that handler finds the favorite already equal to SelectedColor,
				// so it assigns nothing.
				colorSelector.SetValue(ColorSelector.SelectedFavoriteColorIndexProperty, ColorService.Instance.Favorites.IndexOf(newColor));
			

				// When the change came from the hue slider or the field, _hsv already holds the
				// user's exact triple. Re-deriving it from RGB need not give the same values back
				// (hue is undefined for greys, for instance), which would make the slider or
				// marker jump.
				if (colorSelector._updatingFromUI == false)
				{
					
					colorSelector._hsv = ColorTools.ConvertRgbToHsv(newColor);
					if (colorSelector._hueSlider != null)
					{
						// HueChanged ignores the ValueChanged this raises, because _updating is
						// still true here.
						colorSelector._hueSlider.Value = colorSelector._hsv.H;
					}

					if (colorSelector._colorDetail != null)
					{
						// Maps S to x and inverted V to y over the field. S 0.25 and V 0.75 on a
						// 200 by 100 field put the marker at (50, 25).
						colorSelector._svMarkerTransform.X = colorSelector._hsv.S * colorSelector._colorDetail.ActualWidth;
						colorSelector._svMarkerTransform.Y = (1 - colorSelector._hsv.V) * colorSelector._colorDetail.ActualHeight;
					}
				}
				colorSelector._updating = false;
			}

			// Raised on every call, including the forced one from OnApplyTemplate, where the old
			// and new colors are equal.
			colorSelector.OnSelectedColorChanged(newColor, ((Color)e.OldValue));
		}

		#endregion SelectedColor

		#region HexString

		public static readonly DependencyProperty HexStringProperty;

		/// <summary>
		/// Text that ColorTools.TryConvert can't parse is ignored and leaves SelectedColor
		/// unchanged. Writes made by HandleSelectedColorChanged are skipped through _updating.
		/// </summary>
		private static void HandleHexStringChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			ColorSelector colorSelector = d as ColorSelector;

			if (colorSelector._updating == false)
			{
				Color value;
				if (ColorTools.TryConvert(((string)e.NewValue), out value) == true)
				{
					colorSelector.SelectedColor = value;
				}
			}
		}

		public string HexString
		{
			get
			{
				return ((string)base.GetValue(ColorSelector.HexStringProperty));
			}
			set
			{
				base.SetValue(ColorSelector.HexStringProperty, value);
			}
		}

		#endregion HexString

		#region AProperty

		public static readonly DependencyProperty AProperty;

		/// <summary>
		/// Replaces only the alpha byte and keeps R, G and B from the current color; the R, G and B
		/// handlers follow the same pattern for their own channel.
		/// </summary>
		private static void HandleAChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			ColorSelector colorSelector = d as ColorSelector;
			if (colorSelector._updating == false)
			{
				Color currentColor = colorSelector.SelectedColor;
				colorSelector.SelectedColor = Color.FromArgb(((byte)e.NewValue), currentColor.R, currentColor.G, currentColor.B);
			}
		}

		public byte A
		{
			get
			{
				return ((byte)base.GetValue(ColorSelector.AProperty));
			}
			set
			{
				base.SetValue(ColorSelector.AProperty, value);
			}
		}

		#endregion AProperty

		#region RProperty

		public static readonly DependencyProperty RProperty;

		private static void HandleRChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			ColorSelector colorSelector = d as ColorSelector;
			if (colorSelector._updating == false)
			{
				Color currentColor = colorSelector.SelectedColor;
				colorSelector.SelectedColor = Color.FromArgb(currentColor.A, ((byte)e.NewValue), currentColor.G, currentColor.B);
			}
		}

		public byte R
		{
			get
			{
				return ((byte)base.GetValue(ColorSelector.RProperty));
			}
			set
			{
				base.SetValue(ColorSelector.RProperty, value);
			}
		}

		#endregion RProperty

		#region GProperty

		public static readonly DependencyProperty GProperty;

		private static void HandleGChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			ColorSelector colorSelector = d as ColorSelector;
			if (colorSelector._updating == false)
			{
				Color currentColor = colorSelector.SelectedColor;
				colorSelector.SelectedColor = Color.FromArgb(currentColor.A, currentColor.R, ((byte)e.NewValue), currentColor.B);
			}
		}

		public byte G
		{
			get
			{
				return ((byte)base.GetValue(ColorSelector.GProperty));
			}
			set
			{
				base.SetValue(ColorSelector.GProperty, value);
			}
		}

		#endregion GProperty

		#region BProperty

		public static readonly DependencyProperty BProperty;

		private static void HandleBChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			ColorSelector colorSelector = d as ColorSelector;
			if (colorSelector._updating == false)
			{
				Color currentColor = colorSelector.SelectedColor;
				colorSelector.SelectedColor = Color.FromArgb(currentColor.A, currentColor.R, currentColor.G, ((byte)e.NewValue));
			}
		}

		public byte B
		{
			get
			{
				return ((byte)base.GetValue(ColorSelector.BProperty));
			}
			set
			{
				base.SetValue(ColorSelector.BProperty, value);
			}
		}

		#endregion BProperty

		#region ScAProperty

		public static readonly DependencyProperty ScAProperty;

		/// <summary>
		/// Works like the byte handlers but goes through Color.FromScRgb, so changing one float
		/// channel also changes the byte channels once the result is mirrored back.
		/// </summary>
		private static void HandleScAChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			ColorSelector colorSelector = d as ColorSelector;
			if (colorSelector._updating == false)
			{
				Color currentColor = colorSelector.SelectedColor;
				colorSelector.SelectedColor = Color.FromScRgb(((float)e.NewValue), currentColor.ScR, currentColor.ScG, currentColor.ScB);
			}
		}

		/// <summary>
		/// Registered as float. The wrapper widens to double on read and narrows to float on write,
		/// so any precision beyond float is lost.
		/// </summary>
		public double ScA
		{
			get
			{
				return (double)(float)base.GetValue(ColorSelector.ScAProperty);
			}
			set
			{
				base.SetValue(ColorSelector.ScAProperty, (float)value);
			}
		}

		#endregion ScAProperty

		#region ScRProperty

		public static readonly DependencyProperty ScRProperty;

		private static void HandleScRChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			ColorSelector colorSelector = d as ColorSelector;
			if (colorSelector._updating == false)
			{
				Color currentColor = colorSelector.SelectedColor;
				colorSelector.SelectedColor = Color.FromScRgb(currentColor.ScA, ((float)e.NewValue), currentColor.ScG, currentColor.ScB);
			}
		}

		public double ScR
		{
			get
			{
				return (double)(float)base.GetValue(ColorSelector.ScRProperty);
			}
			set
			{
				base.SetValue(ColorSelector.ScRProperty, (float)value);
			}
		}

		#endregion ScRProperty

		#region ScGProperty

		public static readonly DependencyProperty ScGProperty;

		private static void HandleScGChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			ColorSelector colorSelector = d as ColorSelector;
			if (colorSelector._updating == false)
			{
				Color currentColor = colorSelector.SelectedColor;
				colorSelector.SelectedColor = Color.FromScRgb(currentColor.ScA, currentColor.ScR, ((float)e.NewValue), currentColor.ScB);
			}
		}

		public double ScG
		{
			get
			{
				return (double)(float)base.GetValue(ColorSelector.ScGProperty);
			}
			set
			{
				base.SetValue(ColorSelector.ScGProperty, (float)value);
			}
		}

		#endregion ScGProperty

		#region ScBProperty

		public static readonly DependencyProperty ScBProperty;

		private static void HandleScBChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			ColorSelector colorSelector = d as ColorSelector;
			if (colorSelector._updating == false)
			{
				Color currentColor = colorSelector.SelectedColor;
				colorSelector.SelectedColor = Color.FromScRgb(currentColor.ScA, currentColor.ScR, currentColor.ScG, ((float)e.NewValue));
			}
		}

		public double ScB
		{
			get
			{
				return (double)(float)base.GetValue(ColorSelector.ScBProperty);
			}
			set
			{
				base.SetValue(ColorSelector.ScBProperty, (float)value);
			}
		}

		#endregion ScBProperty

		#region SelectedFavoriteColorIndex

		public static readonly DependencyProperty SelectedFavoriteColorIndexProperty;

		/// <summary>
		/// Index into ColorService.Instance.Favorites; -1 means SelectedColor is not among them.
		/// </summary>
		public int SelectedFavoriteColor
		{
			get
			{
				return (int)base.GetValue(ColorSelector.SelectedFavoriteColorIndexProperty);
			}
			set
			{
				base.SetValue(ColorSelector.SelectedFavoriteColorIndexProperty, value);
			}
		}

		private static void HandleSelectedFavoriteColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			ColorSelector colorSelector = d as ColorSelector;


			int newIndex = (int)e.NewValue;
			// Out-of-range indexes, including -1, are ignored. Choosing a favorite equal to the
			// current color assigns nothing.
			if (newIndex > -1 && newIndex < ColorService.Instance.Favorites.Count)
				if (colorSelector.SelectedColor != ColorService.Instance.Favorites[newIndex])
				{
					colorSelector.SetValue(ColorSelector.SelectedColorProperty, ColorService.Instance.Favorites[newIndex]);
				}
		}

		#endregion SelectedFavoriteColorIndex

		#region IsAdvancedMode

		public static readonly DependencyProperty IsAdvancedModeProperty;

		public bool IsAdvancedMode
		{
			get
			{
				return (bool)base.GetValue(ColorSelector.IsAdvancedModeProperty);
			}
			set
			{
				base.SetValue(ColorSelector.IsAdvancedModeProperty, value);
			}
		}

		#endregion IsAdvancedMode

		#region SelectedRecentColor

		public static readonly DependencyProperty SelectedRecentColorProperty;

		/// <summary>
		/// Must be null or a boxed Color, since the change handler casts the new value to Color.
		/// </summary>
		public object SelectedRecentColor
		{
			get
			{
				return (object)base.GetValue(ColorSelector.SelectedRecentColorProperty);
			}
			set
			{
				base.SetValue(ColorSelector.SelectedRecentColorProperty, value);
			}
		}

		private static void HandleSelectedRecentColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			ColorSelector colorSelector = d as ColorSelector;
			// Null is ignored, so clearing the recent selection leaves SelectedColor as it is.
			if (e.NewValue != null && colorSelector.SelectedColor != (Color)e.NewValue)
			{
				colorSelector.SetValue(ColorSelector.SelectedColorProperty, (Color)e.NewValue);
			}
		}

		#endregion SelectedRecentColor

		/// <summary>
		/// Bubbles, so ancestors can handle color changes from any ColorSelector below them.
		/// </summary>
		public static readonly RoutedEvent SelectedColorChangedEvent;

		public event RoutedPropertyChangedEventHandler<Color> SelectedColorChanged
		{
			add
			{
				this.AddHandler(ColorSelector.SelectedColorChangedEvent, value);
			}
			remove
			{
				this.RemoveHandler(ColorSelector.SelectedColorChangedEvent, value);
			}
		}

		protected virtual void OnSelectedColorChanged(Color newColor, Color oldColor)
		{
			// The constructor takes the old value first.
			RoutedPropertyChangedEventArgs<Color> args = new RoutedPropertyChangedEventArgs<Color>(oldColor, newColor);
			args.RoutedEvent = ColorSelector.SelectedColorChangedEvent;
			args.Source = this;
			this.RaiseEvent(args);
		}

		#region Commands		

		private GenericCommand _selectEmptyColorCommand;

		/// <summary>
		/// Selects Empty Color
		/// </summary>
		public GenericCommand SelectEmptyColorCommand
		{
			get
			{
				// Created on first read and cached, so every binding gets the same instance.
				if (_selectEmptyColorCommand == null)
					_selectEmptyColorCommand = new GenericCommand(o =>
					{
						this.SelectedColor = Colors.Transparent;
						return null;
					});
				return _selectEmptyColorCommand;
			}
		}


		#endregion Commands

		#region Converter

		/// <summary>
		/// Converts a given <see cref="Color"/> to the same color with full opacity.
		/// </summary>
		public static readonly GenericConverter<Color, Color> ColorAlphaRemover = new GenericConverter<Color, Color>(c => Color.FromArgb(255, c.Value.R, c.Value.G, c.Value.B));
		#endregion

		/// <summary>
		/// The mirrors are registered with white defaults while SelectedColor defaults to
		/// Transparent. They are brought in line by the forced update in OnApplyTemplate or by the
		/// first color change. IsAdvancedMode has no callback and is only stored.
		/// </summary>
		static ColorSelector()
		{
			SelectedColorProperty = DependencyProperty.Register("SelectedColor", typeof(Color), typeof(ColorSelector), new PropertyMetadata(Colors.Transparent, HandleSelectedColorChanged));
			HexStringProperty = DependencyProperty.Register("HexString", typeof(string), typeof(ColorSelector), new PropertyMetadata("#FFFFFFFF", HandleHexStringChanged));

			AProperty = DependencyProperty.Register("A", typeof(byte), typeof(ColorSelector), new PropertyMetadata((byte)255, HandleAChanged));
			RProperty = DependencyProperty.Register("R", typeof(byte), typeof(ColorSelector), new PropertyMetadata((byte)255, HandleRChanged));
			GProperty = DependencyProperty.Register("G", typeof(byte), typeof(ColorSelector), new PropertyMetadata((byte)255, HandleGChanged));
			BProperty = DependencyProperty.Register("B", typeof(byte), typeof(ColorSelector), new PropertyMetadata((byte)255, HandleBChanged));

			ScAProperty = DependencyProperty.Register("ScA", typeof(float), typeof(ColorSelector), new PropertyMetadata((float)1.0, HandleScAChanged));
			ScRProperty = DependencyProperty.Register("ScR", typeof(float), typeof(ColorSelector), new PropertyMetadata((float)1.0, HandleScRChanged));
			ScGProperty = DependencyProperty.Register("ScG", typeof(float), typeof(ColorSelector), new PropertyMetadata((float)1.0, HandleScGChanged));
			ScBProperty = DependencyProperty.Register("ScB", typeof(float), typeof(ColorSelector), new PropertyMetadata((float)1.0, HandleScBChanged));

			SelectedFavoriteColorIndexProperty = DependencyProperty.Register("SelectedFavoriteColorIndex", typeof(int), typeof(ColorSelector), new PropertyMetadata(-1, HandleSelectedFavoriteColorChanged));
			IsAdvancedModeProperty = DependencyProperty.Register("IsAdvancedMode", typeof(bool), typeof(ColorSelector), new PropertyMetadata(false));
			SelectedRecentColorProperty = DependencyProperty.Register("SelectedRecentColor", typeof(object), typeof(ColorSelector), new PropertyMetadata(null, HandleSelectedRecentColorChanged));

			ColorSelector.SelectedColorChangedEvent = EventManager.RegisterRoutedEvent("SelectedColorChanged",
				RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<Color>), typeof(ColorSelector));

			// Makes the control look up its default style under its own type; that style supplies
			// the template with the named parts.
			DefaultStyleKeyProperty.OverrideMetadata(typeof(ColorSelector), new FrameworkPropertyMetadata(typeof(ColorSelector)));
		}

		public ColorSelector()
		{
		}

		/// <summary>
		/// True while HandleSelectedColorChanged writes the mirrors and moves the slider. While it
		/// is true, the channel, hex and hue handlers do nothing.
		/// </summary>
		private bool _updating = false;

		/// <summary>
		/// True while a hue or saturation/value edit assigns SelectedColor. It tells
		/// HandleSelectedColorChanged to leave _hsv, the slider and the marker as they are.
		/// </summary>
		private bool _updatingFromUI = false;

		private FrameworkElement _colorMarker;
		private HueSlider _hueSlider;
		private FrameworkElement _colorDetail;

		/// <summary>
		/// One transform per control, kept across templates and set as the marker's
		/// RenderTransform; moving it moves the marker.
		/// </summary>
		private TranslateTransform _svMarkerTransform = new TranslateTransform();

		/// <summary>
		/// Current hue, saturation and value. UI edits change one component and convert the whole
		/// triple, so the untouched components carry over.
		/// </summary>
		private HSV _hsv;

		/// <summary>
		/// Attaches the shared marker transform and the part handlers. OnTemplateChanged detaches
		/// them before another template's parts are looked up.
		/// </summary>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			_colorMarker = this.GetTemplateChild(ColorMarkerName) as FrameworkElement;
			_colorMarker.RenderTransform = _svMarkerTransform;
			_colorMarker.RenderTransformOrigin = new Point(0.5, 0.5);

			_hueSlider = this.GetTemplateChild(ColorSliderName) as HueSlider;
			_hueSlider.ValueChanged += HueChanged;

			_colorDetail = this.GetTemplateChild(ColorDetailName) as FrameworkElement;
			_colorDetail.MouseLeftButtonDown += SaturationValueMouseDown;
			_colorDetail.PreviewMouseMove += SaturationValueMoveMouse;
			_colorDetail.SizeChanged += ColorDetailSizeChanged;


			// Running the change handler with the current value forces the mirror update so the
			// new parts show the current colour.
			HandleSelectedColorChanged(this, new DependencyPropertyChangedEventArgs(SelectedColorProperty, SelectedColor, SelectedColor));
		}

		/// <summary>
		/// Acts only when a template is replaced. It unhooks the old parts so they stop driving
		/// this control, and it clears the references so HandleSelectedColorChanged skips the
		/// slider and marker until OnApplyTemplate finds new parts.
		/// </summary>
		protected override void OnTemplateChanged(ControlTemplate oldTemplate, ControlTemplate newTemplate)
		{
			if (oldTemplate != null)
			{
				if (_hueSlider != null)
				{
					_hueSlider.ValueChanged -= HueChanged;
				}

				if (_colorDetail != null)
				{
					_colorDetail.MouseLeftButtonDown -= SaturationValueMouseDown;
					_colorDetail.PreviewMouseMove -= SaturationValueMoveMouse;
					_colorDetail.SizeChanged -= ColorDetailSizeChanged;
				}

				_colorDetail = null;
				_hueSlider = null;
				_colorMarker = null;
			}

			base.OnTemplateChanged(oldTemplate, newTemplate);
		}

		private void HueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			if (_updating == true)
			{
				return;
			}

			UpdateHueFromUI(e.NewValue);
		}

		/// <summary>
		/// Handles drags: only moves with the left button held update the color, and a plain click
		/// is handled by SaturationValueMouseDown.
		/// </summary>
		private void SaturationValueMoveMouse(object sender, MouseEventArgs e)
		{
			if (e.LeftButton != MouseButtonState.Pressed)
			{
				return;
			}

			UpdateSaturationValueFromUI(e.GetPosition(_colorDetail));

			// Asks WPF to recompute which element is under the pointer now that the marker has
			// moved beneath it.
			Mouse.Synchronize();
		}

		private void SaturationValueMouseDown(object sender, MouseButtonEventArgs e)
		{
			UpdateSaturationValueFromUI(e.GetPosition(_colorDetail));
		}

		/// <summary>
		/// Needed because the marker holds pixel offsets, not fractions. Without it, a resize would
		/// leave the marker where it was while _hsv stays unchanged.
		/// </summary>
		private void ColorDetailSizeChanged(object sender, SizeChangedEventArgs args)
		{
			// Rescales the marker to the new field size.
			_svMarkerTransform.X = _hsv.S * _colorDetail.ActualWidth;
			_svMarkerTransform.Y = (1 - _hsv.V) * _colorDetail.ActualHeight;
		}

		/// <summary>
		/// Keeps S and V and replaces only H with the slider value, which HueSlider sets up as 0 to
		/// 360 snapping in steps of 0.5.
		/// </summary>
		private void UpdateHueFromUI(double hue)
		{
			_hsv.H = hue;
			_updatingFromUI = true;
			SelectedColor = ColorTools.ConvertHsvToRgb(_hsv);
			_updatingFromUI = false;
		}

		/// <summary>
		/// Inverse of the marker mapping: point (50, 25) on a 200 by 100 field gives S 0.25 and V
		/// 0.75. The marker follows the raw pointer position.
		/// </summary>
		private void UpdateSaturationValueFromUI(Point p)
		{
			_svMarkerTransform.X = p.X;
			_svMarkerTransform.Y = p.Y;

			_hsv.S = p.X / _colorDetail.ActualWidth;
			_hsv.V = 1 - (p.Y / _colorDetail.ActualHeight);

			_updatingFromUI = true;
			SelectedColor = ColorTools.ConvertHsvToRgb(_hsv);
			_updatingFromUI = false;

		}
	}
}
