using System;
using System.Xml.Linq;
using Prism.Runtime.Base;

namespace Prism.Web
{
	public class StyleMarkupSource : MarkupSource
	{
		public override void LoadXml(XElement root)
		{
			base.LoadXml(root);

			// NOTE: Introduced as a hack to assist with consuming applications need to have version hash be applied in the path to a CSS file.
			var attr = root.Attribute("href");
			if (attr != null)
				attr.Value = '/' + CommonConstants.VersionHash + '/' + attr.Value.Trim('/');
		}
	}
}
