/*
 * Builds the graphic element for one combo line, pairing an item's image with its text. It is used
 * through IMultiLineCreator by a ComboContainerMultiLineView. The creator must be attached to a
 * parent view, through the constructor or ParentMultiLineView, before CreateLine produces
 * anything. Image size and row height are stored here and applied to each line created afterwards.
 */
#region using directives

using System;
using System.Drawing;

#endregion

namespace LanveRel.Visualization.Canvas.GraphicElements.ComboContainer
{
    /// <summary>
    /// Class to create a SIImageTextElement for a SIGraphicComboMultiLineCreator object
    /// </summary>
	public class TextAndImageLineCreator : IMultiLineCreator
	{
		#region member declarations

        /// <summary>
        /// Shared 16x16 default that every new creator starts with.
        /// </summary>
        protected static Size	cDefaultImageSize		= new Size(16, 16);

		protected ComboContainerMultiLineView	oParent;
		protected Size				oImageSize			= cDefaultImageSize;
		protected int				oRowHeight			= 20;

		#endregion

		#region constructors

		/// <summary>
		/// Constructor
		/// </summary>
        public TextAndImageLineCreator(ComboContainerMultiLineView parent)
		{
			if ( parent == null )
			{
                throw new NullReferenceException();
			}
            
            oParent = parent;
		}

        /// <summary>
        /// Leaves oParent null, so CreateLine returns null until ParentMultiLineView is assigned.
        /// </summary>
        public TextAndImageLineCreator()
        {
            
        }

		#endregion // End of constructors
		#region Public properties

		/// <summary>
		/// Image size to display for each line. 
		/// </summary>
		public Size ImageSize
		{
			get 
			{
				return oImageSize;
			}
			set
			{
				// Store the new size first so that the parent's RefreshSelection sees it. Without
				// a parent, only the stored value changes.
				oImageSize = value; 
				if (oParent != null)
				{
					oParent.RefreshSelection();
				}
			}
		}
        
        /// <summary>
        /// Height of each line
        /// </summary>
		public int RowHeight
		{
			get
			{
				return oRowHeight;
			}
			set
			{
				// Unlike ImageSize, this triggers no refresh. The new height only affects lines
				// created later.
				oRowHeight = value;				
			}
		}

        public ComboContainerMultiLineView ParentMultiLineView
        {
            get
            {
                return oParent;
            }
            set
            {
                oParent = value;
            }
        }

		#endregion // End of public properties

		#region Public methods

		public GraphicElementBase CreateLine(SIComboContainerItem item) 
		{
			// An unattached creator quietly returns null, while a null item is treated as a caller
			// error.
			if (oParent == null)
			{
				return null;
			}

			if (item == null)
			{
                throw new NullReferenceException("Error creating line for ComboContainer, item cannot be null");
			}
            
            // The canvas comes from the parent view, and AutoScale follows the parent combo, which
            // must therefore be set on the parent.
            return new SIImageTextItem(oParent.Canvas, item.Image, oImageSize, item.Text, oRowHeight, oParent.ParentCombo.AutoScale);
		}

		#endregion // End of public methods
	}
}
