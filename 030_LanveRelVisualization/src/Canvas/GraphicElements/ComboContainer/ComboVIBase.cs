using System.Drawing;
using System.Drawing.Drawing2D;
using Prodige.Drawing;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.Interfaces;

namespace LanveRel.Visualization.Canvas.GraphicElements.ComboContainer
{
	/// <summary>
	/// ComboVIBase is the basis of Visual Indicator for SIComboContainer. which is displayed in the main area of the combo.
	/// </summary>
	public class ComboVIBase : VGPictureBase, IComboContainedView 
	{
		public const int MinWidth=40;
		public ComboVIBase() : base()
		{
		}
		#region CC
		SIComboContainer oParentCombo=null;
		public SIComboContainer ParentCombo
		{
			get{
				return this.oParentCombo;} 
		}
        SizeChangedHandler em;
		void OnSizeChanged()
		{
			// Both sizes in the event arguments are empty, so handlers cannot learn the old or new
			// size from them.
			if(em!=null)em(this, new SizeChangedEventArgs(System.Drawing.Size.Empty,System.Drawing.Size.Empty));
		}
		public void SetParentCombo(SIComboContainer parent)
		{
			this.oParentCombo=parent;
		}
		public virtual void RefreshSelection(){}
		/// <summary>
		/// The minimal width is fixed at MinWidth whatever the picture's size.
		/// </summary>
		public int MinimalWidth {get{return MinWidth;}}
		public event SizeChangedHandler SizeChanged
		{
            add { em += value; }
            remove { em -= value; }
		}
		#endregion
	}
}
