/*
 * Overlay shown over a widget whose panels hold no data. It displays the widget's title with a
 * link below it, and releasing the mouse on that link runs the host's "EditWidgetData" context
 * command.
 */
namespace LanveRel.InformationSharing.CanvasViews.TopLayers
{
	using Prism.Runtime.AES.Documents;
	using LanveRel.Visualization.Canvas.Interfaces;
	using Prism.Runtime.Common.Drawing;
	using LanveRel.Visualization.Canvas.GraphicElements;
	using LanveRel.Visualization.Canvas;
	using LanveRel.IntelliAppServices;

	public class EmptyPanelsLayer : TitleAndLinkLayer
	{
		#region Constructors

		internal EmptyPanelsLayer (Canvas canvas, IWidget host) : base (canvas, host)
		{
			this.TitleElement.Text = host.Title;
			this.LinkElement.Text = "Open the data layout editor";
			this.LinkElement.Font = DrawingConstants.DefaultHyperlinkFont;
			this.LinkElement.Cursor = System.Windows.Forms.Cursors.Hand;
		}

		#endregion

		protected override void MouseUpOnLink (object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// The command is created fresh on each click and run at once.
			this.Host.CreateContextCommand ("EditWidgetData").Execute ();
		}
	}
}
