using System.Drawing;
namespace Prism.Runtime.Common.Drawing.Theme
{
	/// <summary>
	/// Groups one element's body fill, text font and border; UpdateDefinition takes an origin
	/// colour.
	/// </summary>
	public interface IThemeElement
	{
		IColorDef Body
		{
			get;
			set;
		}

		IFontDef Text
		{
			get;
			set;
		}

		IBorderDef Border
		{
			get;
			set;
		}

		void UpdateDefinition(Color origin);
	}
}
