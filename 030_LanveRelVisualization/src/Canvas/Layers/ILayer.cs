using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanveRel.Visualization.Canvas.Common;

namespace LanveRel.Visualization.Canvas.Layers
{
	/// <summary>
	/// One background layer (solid fill, gradient, shape) drawn in order by a Layers collection.
	/// </summary>
	public interface ILayer
	{
		void Draw(ExtendedGraphics eg);
	}

	/// <summary>
	/// The owner of layers: gives the size and the outline the layers fill.
	/// </summary>
	public interface ILayersOwner
	{
		Size Size { get; }
		GraphicsPath GraphicsPath { get; }
	}
}
