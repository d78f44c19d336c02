/*
 * Turns the inherited no-results overlay into an error display. The link element is restyled as
 * plain black text with the default cursor, and it shows the error message. The click handler from
 * NoResultsLayer is still attached, so releasing the mouse on the message still runs the refresh
 * command. The two constructors differ in where the message comes from and in whether the title
 * changes.
 */
namespace LanveRel.InformationSharing.CanvasViews.TopLayers
{
	using LanveRel.Visualization.Canvas.Interfaces;
	using Prism.Runtime.AES.Documents;
	using Prism.Runtime.Common.Drawing;
	using LanveRel.Visualization.Canvas;
	using LanveRel.IntelliAppServices.Data;
	using LanveRel.IntelliAppServices.Query;
	using LanveRel.IntelliAppServices.Tools;
	using LanveRel.IntelliAppServices;

	public class QueryErrorLayer : NoResultsLayer
	{

		internal QueryErrorLayer (Canvas canvas, IWidget host)
			: base (canvas, host)
		{
			LanveRel.IntelliAppServices.Query.QueryInfo queryInfo = QueryTools.GetQueryInfo (host, false);

			// With no query info, the link keeps the inherited "Click here to Refresh" text but
			// takes the plain styling below.
			if (queryInfo != null)
				LinkElement.Text = queryInfo.QueryError;

			TitleElement.Text = "Error";
			LinkElement.ForeColor = System.Drawing.Color.Black;
			LinkElement.Font = DrawingConstants.DefaultFont;

			LinkElement.Cursor = System.Windows.Forms.Cursors.Default;
		}

		/// <summary>
		/// The error text is supplied by the caller and wrapped. The title stays "No Results"
		/// because this constructor does not set it.
		/// </summary>
		internal QueryErrorLayer (Canvas canvas, IWidget host, string errorMessage)
			: base (canvas, host)
		{
			LinkElement.Text = errorMessage;
			LinkElement.WrapText = true;
			LinkElement.ForeColor = System.Drawing.Color.Black;
			LinkElement.Font = DrawingConstants.DefaultFont;
			LinkElement.Cursor = System.Windows.Forms.Cursors.Default;
		}
	}
}
