using System.Drawing;
using Prism.Runtime.Common.Drawing;

namespace LanveRel.Visualization.Canvas.Interfaces
{
	/// <summary>
	/// An element the snapper can align while it is moved or resized.
	/// </summary>
	public interface ISnapable
	{
	}

	/// <summary>
	/// Something whose size can be read and set (views of a combo container, VG pictures).
	/// </summary>
	public interface ISizable
	{
		Size GetSize { get; }
		void SetSize(Size s);
	}

	/// <summary>
	/// An element with a title bar drawn above its content.
	/// </summary>
	public interface ITitled
	{
		bool TitleVisible { get; }
		int TitleHeight { get; }
		int BorderWidth { get; }
		int CornerDiameter { get; }
		Corners RoundedCorners { get; }
		Prism.Runtime.AES.IntelliTheme.ThemeColorDef BodyDef { get; }
		Prism.Runtime.AES.IntelliTheme.ThemeBorderDef BorderDef { get; }
	}

	/// <summary>
	/// A panel-like element (image, rectangle): the canvas records a mouse-down on it but never
	/// selects it.
	/// </summary>
	public interface IPanel
	{
	}

	/// <summary>
	/// An element that can be held by an element container.
	/// </summary>
	public interface Ilmnt
	{
		Canvas Canvas { get; }
		Rectangle CanvasWorldRect { get; }
		void Invalidate();
	}

	/// <summary>
	/// An element that holds other elements.
	/// </summary>
	public interface IlmntContainer
	{
		void Add(Ilmnt lmnt);
		void Remove(Ilmnt lmnt);
	}

	/// <summary>
	/// An element the canvas renders.
	/// </summary>
	public interface IcanRender
	{
	}
}
