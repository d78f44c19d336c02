/*
 * Builds a plain-text graphic element for each combo line, as the IMultiLineCreator used by a
 * ComboContainerMultiLineView. The parent view supplies the canvas. Until a parent is set,
 * CreateLine returns null. The text is centred vertically within RowHeight by padding, not by
 * resizing the element.
 */
#region using directives

using System;

#endregion

namespace LanveRel.Visualization.Canvas.GraphicElements.ComboContainer
{
    /// <summary>
    /// Class to create a Text element for a SIGraphicComboMultiLineCreator object
    /// </summary>
	public class TextLineCreator : IMultiLineCreator
	{
		#region member declarations

		protected ComboContainerMultiLineView	oParent;
		protected int				oRowHeight			= 20;

		#endregion

		#region constructors

		/// <summary>
		/// Constructor
		/// </summary>
        public TextLineCreator(ComboContainerMultiLineView parent)
		{
			if ( parent == null )
			{
                throw new NullReferenceException();
			}

			oParent = parent;
		}

        /// <summary>
        /// Leaves oParent null, so CreateLine returns null until ParentMultiLineView is set.
        /// </summary>
        public TextLineCreator()
        {
        }

		#endregion // End of constructors

		#region Public properties
       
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
			if (oParent == null)
			{
				return null;
			}

			if (item == null)
			{
                throw new NullReferenceException("Error creating line for ComboContainer, item cannot be null");
			}
            
            SITextElement		ite = new SITextElement(oParent.Canvas);
            // Splits the spare row height evenly above and below using integer division. For a row
            // of 20 and an element 15 high: (20-15)/2 = 2. If the element is taller than the row,
            // the padding goes negative.
            ite.VerticalPadding = (int)(oRowHeight - ite.Height)/2;
            // Always on here, whereas the image-and-text creator takes AutoScale from the parent
            // combo.
            ite.AutoScale = true;
            ite.Text = item.Text;

			return ite;
		}

		#endregion // End of public methods
    }
}
