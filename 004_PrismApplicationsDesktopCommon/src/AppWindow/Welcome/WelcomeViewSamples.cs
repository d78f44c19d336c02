/*
 * Code-behind for the samples list on the welcome view. It exposes two static converters for XAML
 * bindings. One makes every sample item visible, and the other turns a sample's XML element into
 * its inner text.
 */
#region Using directives

using System.Windows;
using System.Windows.Controls;
using System.Xml;

using Prism.Applications.Desktop.Common.Commands;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base;
using Prism.Runtime.Common;
using Prism.Dravovex;
using Prism.Dravovex.Controls;

#endregion

namespace Prism.Applications.Desktop.Common.AppWindow.Welcome
{
	/// <summary>
	/// Interaction logic for WelcomeViewSamples.xaml
	/// </summary>
    public partial class WelcomeViewSamples : UserControl
	{

		/// <summary>
		/// Initializes a new instance of the <see cref="WelcomeViewSamples"/> class.
		/// </summary>
		public WelcomeViewSamples()
		{
			this.InitializeComponent();
		}

		public static readonly GenericConverter<string, Visibility> SampleItemVisibilityProvider =
			new GenericConverter<string, Visibility>(
				delegate (GenericConverterArgs<string> args)
				{
					// The input string is ignored, so every item is Visible whatever its value.
					return Visibility.Visible;
				}
			);

		public static readonly GenericConverter<XmlElement, string> SampleItemImageProvider =
			new GenericConverter<XmlElement, string>(
				delegate (GenericConverterArgs<XmlElement> args)
				{
					// A null element yields null instead of throwing. Otherwise InnerText joins
					// the text of all descendant nodes.
					if (args.Value == null) return null;
					return args.Value.InnerText;
				}
			);

	}

}
