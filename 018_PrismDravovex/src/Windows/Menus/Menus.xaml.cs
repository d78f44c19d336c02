/*
 * A menu resource dictionary whose LabelItemTemplate returns the "label" entry as a Style, or null
 * when it is missing or not a Style.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;

using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.IntelliTheme;

namespace Prism.Dravovex.Windows.Menus
{
	public partial class Menus : ResourceDictionary
	{
		public Style LabelItemTemplate
		{
			get
			{
				return base["label"] as Style;
			}
		}

		public Menus()
		{
			InitializeComponent();
		}
	}
}
