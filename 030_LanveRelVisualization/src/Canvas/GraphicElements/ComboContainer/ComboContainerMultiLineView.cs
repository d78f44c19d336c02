using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Prism.Runtime.Base.Exceptions;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.Interfaces;
using Prism.Runtime.Common;

namespace LanveRel.Visualization.Canvas.GraphicElements.ComboContainer
{
	/// <summary>
	/// ComboContainerMultiLineView.
	/// </summary>
	public class ComboContainerMultiLineView:GraphicElementContainer,IComboContainedView
	{
		protected IMultiLineCreator oLineCreator;

		/// <summary>
		/// Constructs a container view.
		/// </summary>
		/// <param name="canvas"></param>
		public ComboContainerMultiLineView(Canvas canvas):base(canvas)
		{
			this.oMouseOverPen=this.oBorderPen=null;
			this.oBackColor=this.oMouseOverBackColor=this.oFocusedBackColor=Color.Transparent;
		}
		/// <summary>
		/// Constructs a container view with an multiLine creator.
		/// </summary>
		/// <param name="canvas"></param>
		/// <param name="lineCreator"></param>
		public ComboContainerMultiLineView(Canvas canvas,IMultiLineCreator lineCreator):base(canvas)
		{
			if(lineCreator==null)throw Exceptions.NullReference("lineCreator");
			this.LineCreator=lineCreator;
			this.oMouseOverPen=this.oBorderPen=null;
			this.oBackColor=this.oMouseOverBackColor=this.oFocusedBackColor=Color.Transparent;
		}
		#region Members

		/// <summary>
		/// Gets or sets the creator. This must be attached to a container view.
		/// </summary>
		public IMultiLineCreator LineCreator
		{
			get
			{
				return this.oLineCreator;
			}
			set
			{
				this.oLineCreator=value;
                // The creator is given a back reference to this view, and the view height is set
                // to one row before lines are rebuilt.
                if (value != null) this.oLineCreator.ParentMultiLineView=this;
                if (value != null) Height=value.RowHeight;
				this.RefreshSelection();
			}
		}
		/// <summary>
		/// Gets whether this has a parent combo.
		/// </summary>
		public bool HasParent
		{
			get
			{
				return this.oParent!=null;
			}
		}
		/// <summary>
		/// Gets this element's parent combo.
		/// </summary>
		public SIComboContainer ParentCombo
		{
			get
			{
				if(!this.HasParent)return null;
				return this.oParent as SIComboContainer;
			}
		}
		/// <summary>
		/// Gets whether this element or its children is the current mouse over element.
		/// </summary>
		public override bool MouseOver
		{
			get
			{
				return base.MouseOver || this.MouseOverChildren;
			}
		}
		#endregion 

		#region ComboContainedView

		// Path & border
		protected override void RecalcGraphicsPath()
		{
			if(this.oGraphicsPath!=null)
			{
				this.oGraphicsPath.Dispose();
			}
			this.oGraphicsPath=new GraphicsPath();
			this.oGraphicsPath.AddRectangle(this.LocalRectangle);
			this.oPathBounds=this.oGraphicsPath.GetBounds();
		}

		protected override void DrawObjectBody(ExtendedGraphics eg)
		{
		}
		protected override void DrawObjectBorder(ExtendedGraphics eg)
		{
		}



		public void SetParentCombo(SIComboContainer parent)
		{
			this.Parent=parent;
		}
		#endregion 

		#region IComboContainedView Membres

		/// <summary>
		/// IComboContainedView realization,since a container view contains only selected items,minimal width and actual width are the same.
		/// </summary>
		public int MinimalWidth
		{
			get{return this.Width;}
			// The setter is ignored because the minimal width always follows the current width.
			set{}
        }
		/// <summary>
		/// Realize Selection
		/// </summary>
		public void RefreshSelection()
		{ 
			// Lines are always cleared first, so a missing parent or creator leaves the view empty
			// with its size unchanged.
			this.oObjects.Clear();
			SIComboContainer parent=this.ParentCombo;
			if(parent==null)return;
            if (oLineCreator == null) return;
			// With no selected items the view keeps its current width and is one row high.
			Size sz=new Size(this.Width,this.oLineCreator.RowHeight); 
			if(parent.SelectedItems.IsEmpty==false)
			{
				int cury=0;
				int defw=0;
				for(int i=0;i<parent.SelectedItems.Count;i++)
				{
					GraphicElementBase ce= this.oLineCreator.CreateLine(parent.SelectedItems[i]);
					if(ce!=null)
					{
						ce.FocusedBackColor=ce.BackColor=ce.MouseOverBackColor=Color.Transparent;
						ce.BorderPen=ce.MouseOverPen=null;
						// Each line is centred vertically inside its row; a 12 high line in a 20
						// high row gets Y = row start + 4.
						ce.Y=cury+(this.oLineCreator.RowHeight-ce.Height)/2;
						cury+=this.oLineCreator.RowHeight;
                        // When the parent does not auto scale, every line takes the parent's view
                        // width; the view width becomes the widest line.
                        if (parent.AutoScale==false) ce.Width=parent.ViewWidth;
						defw=Math.Max(defw,ce.Width);
						this.Add(ce);
					}
				}
				sz.Width=defw;
				// Height is row height times the number of lines actually created; items for which
				// CreateLine returns null take no row.
				sz.Height=cury;
			}
			// Size is assigned only when it differs, which avoids a redundant resize.
			if(!this.Size.Equals(sz))this.Size=sz;
		}

		#endregion

        #region ISizable & IRelocatable

        public Point GetLocation
        {
            get
            {
                return Location;
            }
        }

        public void SetLocation(Point p)
        {
            this.Location = p;
        }

        public virtual Size GetSize
        {
            get
            {
                return this.Size;
            }
        }

        public virtual void SetSize(Size s)
        {
            this.Size = s;

            // Every line is stretched to the new width so the rows stay aligned with the view.
            for (int i = 0; i < this.oObjects.Count; i++)
                this.oObjects[i].Width = s.Width;
        }
        #endregion
    }
}
