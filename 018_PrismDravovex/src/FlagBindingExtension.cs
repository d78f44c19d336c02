/*
 * Markup extension whose two-way binding points at its own Value property. Value reads and writes
 * the named flag through FlagsService and falls back to DefaultValue on read.
 */
using System;
using System.Windows.Data;

using Prism.Runtime.Base;

namespace Prism.Dravovex
{
	public class FlagBindingExtension : BindingExtensionBase
	{
		public FlagBindingExtension()
		{
			Mode = BindingMode.TwoWay;
			binding = new Binding("Value");
			binding.Source = this;
		}

		public String FlagName { get; set; }
		public Boolean DefaultValue { get; set; }
        
		public Boolean Value
		{
			get { return FlagsService.Get(FlagName, DefaultValue); }
			set { FlagsService.Set(FlagName, value); }
		}
	}
}
