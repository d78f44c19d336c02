/*
 * Describes a themed border: width, diameter, dash style, colour and edge style can be set, while
 * rounded corners and a Pen are read-only.
 */
using Prism.Runtime.Base;
using System.Drawing;
using System.Drawing.Drawing2D;
namespace Prism.Runtime.Common.Drawing.Theme
{
	public interface IBorderDef
	{
		Corners RoundedCorners
		{
			get;
		}

		Pen Pen
		{
			get;
		}

		float Width
		{
			get;
			set;
		}

		int Diameter
		{
			get;
			set;
		}

		DashStyle DashStyle
		{
			get;
			set;
		}

		Color Color
		{
			get;
			set;
		}

		BorderEdgeType BorderStyle
		{
			get;
			set;
		}
	}
}
