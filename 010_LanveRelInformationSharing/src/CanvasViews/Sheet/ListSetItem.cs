/*
 * List row whose result object is a Set and whose painting is handed to the set-item drawing
 * routine.
 */
using LanveRel.IntelliAppServices.Data.Results;
using Prism.Libraries.QuestionComposition.Data.Expressions;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.GraphicElements;
using Prism.Libraries.QuestionComposition.Data.Sets;

namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
    /// <summary>
    /// ListSetItem
    /// </summary>
    public class ListSetItem : ListItemBase
	{
		/// <summary>
		/// Constructor ListSetItem
		/// </summary>
		public ListSetItem(ListView view, ArrayItem dataItem)
			: base(view, dataItem)
		{
			OwnerDrawHandler = DrawingHandler;
		}
		/// <summary>
		/// Wrapped set
		/// </summary>
		public Set Set
		{
			// The cast throws if the result object is not a Set.
			get { return (Set)((ResultItem)DataItem).ResultObject; }
		}

        /// <summary>
        /// Static, so every ListSetItem shares one delegate; it is initialized before any
        /// constructor assigns it.
        /// </summary>
        private static readonly System.Action<TextualListItem, TextualListItemElement, ExtendedGraphics>
            DrawingHandler = ListViewItemDrawing.DrawSetItem;
	}
}
