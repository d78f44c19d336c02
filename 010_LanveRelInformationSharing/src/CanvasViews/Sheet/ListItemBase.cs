/*
 * Base for list rows backed by a result item: each row shows the item's caption and the image from
 * its style, and exposes the wrapped result object with its unique ID as the key.
 */
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.GraphicElements;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Runtime.Base.Tools;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using Prism.Libraries.QuestionComposition.Data.Sets;
using LanveRel.IntelliAppServices.Data.Results;

namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
    /// <summary>
    /// ListViewItemBase
    /// </summary>
    public abstract class ListItemBase : TextualListItem
	{
		/// <summary>
		/// Constructor ListViewItemBase
		/// </summary>
		protected ListItemBase(ListView view, ArrayItem dataItem)
			: base(dataItem.Caption, dataItem)
		{
			View = view;
            // Casts dataItem to ResultItem, so any other kind of ArrayItem throws here.
            this.Image = DataboundExtensions.TryGetImage(((ResultItem)dataItem).Style);
		}
		/// <summary>
		/// Parent view
		/// </summary>
		public ListView View
		{
			get;
			private set;
		}

        /// <summary>
        /// Gets the element key.
        /// </summary>
        /// <value>
        /// The element key.
        /// </value>
		public string Key
		{
			get { return Assignable.UniqueID; }
		}

	    public IAssignable Assignable
	    {
            // Throws InvalidCastException when the result object does not implement IAssignable,
            // and Key reaches the same cast.
            get { return (IAssignable)((ResultItem)DataItem).ResultObject; }
	    }

        public ArrayItem DataItem
        {
            // Reads back Tag and yields null if Tag is not an ArrayItem.
            get { return this.Tag as ArrayItem; }
        }
	}
}
