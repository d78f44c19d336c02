/*
 * Extends the standard button with four string dependency properties named for the disabled,
 * mouse-over, default and mouse-down appearance, which styles, templates and bindings can read or
 * set like any other dependency property.
 */
using System.Windows;
using System.Windows.Controls;

namespace Prism.Dravovex.Controls.Extended
{
	public class ImageButton : Button
	{
		/// <summary>
		/// Each registration has no metadata, so every value defaults to null and a change triggers
		/// no callback.
		/// </summary>
		public static readonly DependencyProperty DisabledImageProperty = DependencyProperty.Register("DisabledImage", typeof(string), typeof(ImageButton));
		public static readonly DependencyProperty MouseOverImageProperty = DependencyProperty.Register("MouseOverImage", typeof(string), typeof(ImageButton));
		public static readonly DependencyProperty DefaultImageProperty = DependencyProperty.Register("DefaultImage", typeof(string), typeof(ImageButton));
		public static readonly DependencyProperty MouseDownImageProperty = DependencyProperty.Register("MouseDownImage", typeof(string), typeof(ImageButton));

		static ImageButton()
		{
			// Overriding the default style key makes WPF look up the theme style keyed by
			// ImageButton instead of reusing Button's.
			DefaultStyleKeyProperty.OverrideMetadata(typeof(ImageButton), new FrameworkPropertyMetadata(typeof(ImageButton)));
		}

		public ImageButton()
			: base()
		{

		}

		public string MouseOverImage
		{
			get { return (string)GetValue(MouseOverImageProperty); }
			set { SetValue(MouseOverImageProperty, value); }
		}

		public string DefaultImage
		{
			get { return (string)GetValue(DefaultImageProperty); }
			set { SetValue(DefaultImageProperty, value); }
		}

		public string MouseDownImage
		{
			get { return (string)GetValue(MouseDownImageProperty); }
			set { SetValue(MouseDownImageProperty, value); }
		}

		public string DisabledImage
		{
			get { return (string)GetValue(DisabledImageProperty); }
			set { SetValue(DisabledImageProperty, value); }
		}

	}
}
