using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.CanvasHeader;
using LanveRel.Visualization.Canvas.Interfaces;


namespace LanveRel.Visualization.Canvas.GraphicElements
{
	/// <summary>
	/// Base class for graphic elements that use canvas header appearing above them like attached title bar, but managed and drawed by canvas itself
	/// </summary>
	public abstract class MovableCanvasHeaderOwner : MovableGraphicElement, 
														ICanvasHeaderOwner
	{
		#region Constants
		internal const int _EdgeMargin = 3;
		
		#endregion

		#region Variables
		HeaderOrientation _headerOrientation;
		bool _showDragGrip = true;
		List<string> _headerButtons;
		bool _isCanvasHeaderEnabled = true;
		#endregion

		#region Creation/Disposal
		/// <summary>
		/// Initializes a new <see cref="MovableCanvasHeaderOwner"/> object.
		/// </summary>
		/// <param name="canvas">The canvas to which element is going to belong</param>
		public MovableCanvasHeaderOwner(Canvas canvas, string EID)
			:base(canvas, EID)
		{
			// The header already marks the owner, so the element's own shadow, border pens and
			// back colors are turned off.
			DrawShadow = false;
			MoveToFrontOnClick = false;
			oMouseOverPen = oBorderPen = null;
			oBackColor = oMouseOverBackColor = oFocusedBackColor = Color.Empty;

			_headerButtons = new List<string>();
			
			// Each owner starts with a drag button key; subclasses can add more keys to the same
			// list.
			HeaderButtonsKeys.Add("HeaderButton_Drag");
		}
		#endregion

		#region Methods
		/// <summary>
		/// Returns the region that has to be refreshed on the canvas due to this graphic element's change of state
		/// </summary>
		/// <returns>Region that has to refreshed on the canvas</returns>
		public override Rectangle GetInvalidationRectangle()
		{
			Rectangle res = base.GetInvalidationRectangle();
			// While the header is attached, the repaint area grows by twice the header margin on
			// each side so the header drawn outside the bounds is cleared too.
			if (Canvas.ElementsManager.CanvasHeader.Element == this)
				res.Inflate(CanvasHeader.CanvasHeader._HeaderMargin * 2, CanvasHeader.CanvasHeader._HeaderMargin * 2);
			return res;
		}

	
		/// <summary>
		/// Determines whether specified label can be loaded to header, or will be ignored
		/// </summary>
		/// <param name="button">CH label to examine</param>
		/// <returns>true if label is allowed for current type of graphic element, false otherwize</returns>
		public virtual bool CanLoadHeaderButton(HeaderButtonBase button)
		{
			return true;
		}

		protected override void DrawObjectBorder(ExtendedGraphics eg)
		{
			//disbale drawing of primitive border
		}

		public override void Dispose()
		{
			if (Disposed)
				return;
			// Detach the header before base disposal so the canvas never keeps a header pointing
			// at a disposed element.
			if(Canvas != null && Canvas.ElementsManager.CanvasHeader.Element == this)
				Canvas.ElementsManager.CanvasHeader.Dettach(false);

			base.Dispose();
		}
		
		#endregion
		#region Event Handlers

		protected override bool OnDragEnd(System.EventArgs e)
		{
			bool res = base.OnDragEnd(e);

			// A dragged element that was not selected is selected at the end of the drag.
			if (Canvas != null && !Canvas.Selections.Contains(this))
				Canvas.SelectElement(this, true);

			// The header is attached only when exactly one element is selected; with several
			// selected, no single owner gets it.
			if (Canvas.Selections.Count == 1)
			{
				TriggerMouseEnter(e);
				Canvas.ElementsManager.CurrentObject = this;
				if (Canvas.ElementsManager.CanvasHeader.Element != this)
					Canvas.ElementsManager.CanvasHeader.Attach(this);
			}
			return res;
		}
		
		#endregion

		#region ICanvasHeaderOwner Members
		public bool IsCanvasHeaderEnabled
		{
			get { return _isCanvasHeaderEnabled; }
			set { _isCanvasHeaderEnabled = value; }
		}

		public List<string> HeaderButtonsKeys
		{
			get { return _headerButtons; }
		}

		public virtual HeaderOrientation HeaderOrientation
		{
			get { return _headerOrientation; }
			protected set { _headerOrientation = value; }
		}

		#endregion
	}
}
