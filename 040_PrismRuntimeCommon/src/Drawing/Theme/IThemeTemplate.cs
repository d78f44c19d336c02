using System.Collections.Generic;
namespace Prism.Runtime.Common.Drawing.Theme
{
	/// <summary>
	/// Exposes a template's theme elements in a get-only dictionary keyed by integer.
	/// </summary>
	public interface IThemeTemplate
	{
		Dictionary<int, IThemeElement> Elements
		{
			get;
		}
	}
}
