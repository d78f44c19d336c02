using System.Drawing;
namespace Prism.Runtime.Common.Drawing.Theme
{
	/// <summary>
	/// Describes a fill from a main colour, colours C1 and C2 and an angle, read back as a Brush.
	/// </summary>
	public interface IColorDef
	{
		Brush Brush
		{
			get;
		}

		int Angle
		{
			get;
			set;
		}

		Color C2
		{
			get;
			set;
		}

		Color C1
		{
			get;
			set;
		}

		Color MainColor
		{
			get;
			set;
		}
	}
}
