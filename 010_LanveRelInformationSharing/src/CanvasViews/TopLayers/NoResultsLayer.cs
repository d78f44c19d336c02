/*
 * Overlay that reports an empty query result. It shows "No Results" with a refresh link, and
 * releasing the mouse on the link runs the host's "IntelliApp_RefreshElement" context command.
 * QueryErrorLayer builds on this layer and inherits that click behaviour.
 */
namespace LanveRel.InformationSharing.CanvasViews.TopLayers
{
	using Prism.Runtime.AES.Documents;
	using LanveRel.Visualization.Canvas.Interfaces;
	using Prism.Runtime.Common.Drawing;
	using LanveRel.Visualization.Canvas.GraphicElements;
	using LanveRel.Visualization.Canvas;
	using LanveRel.IntelliAppServices;

	public class NoResultsLayer : TitleAndLinkLayer
	{

		#region Constructors

		internal NoResultsLayer (Canvas canvas, IWidget host) : base (canvas, host)
		{
			this.TitleElement.Text = "No Results";
			this.LinkElement.Text = "Click here to Refresh";
			this.LinkElement.Font = DrawingConstants.DefaultHyperlinkFont;
			this.LinkElement.Cursor = System.Windows.Forms.Cursors.Hand;
		}

		#endregion

		protected override void MouseUpOnLink (object sender, System.Windows.Forms.MouseEventArgs e)
		{
			this.Host.CreateContextCommand ("IntelliApp_RefreshElement").Execute ();
		}
	}
}
