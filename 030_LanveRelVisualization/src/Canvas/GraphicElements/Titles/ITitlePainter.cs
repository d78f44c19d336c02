/*
 * Declares a disposable painter for title headers. Each call receives the TitledHeaderOwner, its
 * outline GraphicsPath and a theme. RecalcTitle takes no graphics surface, while FillBackground
 * and DrawBorder draw onto an ExtendedGraphics.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanveRel.Visualization.Canvas.Common;

namespace LanveRel.Visualization.Canvas.GraphicElements.Titles
{
	public interface ITitlePainter
		: IDisposable
	{
		Color GetTextShadowColor(Color themeColor, Color textColor);
		int BottomMargin { get; }
		void RecalcTitle(TitledHeaderOwner owner, GraphicsPath ownerPath, Prism.Runtime.AES.IntelliTheme.Theme theme);
		void FillBackground(TitledHeaderOwner owner, GraphicsPath ownerPath, Prism.Runtime.AES.IntelliTheme.Theme theme, ExtendedGraphics eg);
		void DrawBorder(TitledHeaderOwner owner, GraphicsPath ownerPath, Prism.Runtime.AES.IntelliTheme.Theme theme, ExtendedGraphics eg);
	}
}
