using System;
using System.Windows.Data;
using System.Windows.Markup;

namespace Prism.Dravovex
{
	/// <summary>
	/// Markup extension that hands out the Binding a derived class builds in its constructor. The
	/// binding settings given on the extension are copied onto that binding when XAML asks for the
	/// value, so a derived constructor may set them before it creates the binding.
	/// </summary>
	public abstract class BindingExtensionBase : MarkupExtension
	{
		protected Binding binding;

		public BindingMode Mode { get; set; }

		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			if (binding == null)
				return null;
			binding.Mode = Mode;
			return binding.ProvideValue(serviceProvider);
		}
	}
}
