using System.Drawing;

namespace LanveRel.Visualization.Canvas.Printing
{
	/// <summary>
	/// Page settings of a print job, read by renderers to lay out pages.
	/// </summary>
	public interface IPrintingSystem
	{
		Size PageSize { get; }
		Size PrintableSize { get; }
		bool IsLandscape { get; }
		int TopMargin { get; }
		int BottomMargin { get; }
		int LeftMargin { get; }
		int RightMargin { get; }
		bool FitToPage { get; }
	}

	/// <summary>
	/// Something that can be printed; its printing system holds the page settings.
	/// </summary>
	public interface IPrintable
	{
		PrintingSystem PrintManager { get; }
	}

	/// <summary>
	/// Renders a document page by page.
	/// </summary>
	public interface IIteratedRenderer
	{
		void Render(Graphics g);
		bool MoveNext();
		bool HasMore { get; }
		void Reset();
	}

	/// <summary>
	/// A document that gives a renderer for printing.
	/// </summary>
	public interface IRenderable
	{
		IIteratedRenderer Renderer { get; }
		int CanvasMargin { get; }
	}
}
