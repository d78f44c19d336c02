/*
 * Adapts a Prodige Picture to the canvas. It draws the picture through the canvas graphics, tracks
 * mouse-over state, and stores a size and location for the canvas's sizing and placing interfaces.
 */
using System;
using System.Drawing;
using Prodige.Drawing;
using System.Windows.Forms;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.Interfaces;

namespace LanveRel.Visualization.Canvas
{
    /// <summary>
    /// VGPictureBase.
    /// </summary>
    public class VGPictureBase : Picture, IDrawable, IMouseConsumer, ISizable, IRelocatable
    {
        private bool oMouseOver=false;
        private Point oLocation = Point.Empty;
        protected Size oSize = System.Drawing.Size.Empty;
        public VGPictureBase()
        {
        }

        #region IDrawable
        public virtual void Draw(ExtendedGraphics eg)
        {
            // The caller's transform is cloned so it can be put back once RestoreDefaults has run.
            System.Drawing.Drawing2D.Matrix g = eg.Graphics.Transform.Clone();
            this.ResetTransformation();
            // The picture's own transformation is replaced by the current graphics transform, so
            // the picture renders in canvas space.
            this.TransformBy(new Prodige.Drawing.FMatrix(eg.Graphics.Transform));
            this.RenderTo(eg.Graphics);
            eg.RestoreDefaults();
            eg.Graphics.Transform = g;
        }
        #endregion


        #region IMouseConsumer Membres

        /// <summary>
        /// Gets whether the cursor is over the element.
        /// </summary>
        public virtual bool MouseOver
        {
            get
            {
                return this.oMouseOver;
            }
        }
       
        public virtual void TriggerMouseEnter(EventArgs e){
            // The incoming EventArgs are not forwarded; the picture receives a fresh
            // InputEventArgs.
            this.oMouseOver=true; this.OnMouseEnter(new Prodige.Drawing.InputEventArgs()); }
        public virtual void TriggerMouseLeave(EventArgs e){
            this.oMouseOver=false; this.OnMouseLeave(new Prodige.Drawing.InputEventArgs()); }
        /// <summary>
        /// These mouse handlers do nothing here, and subclasses override them as needed.
        /// </summary>
        public virtual void TriggerMouseMove(System.Windows.Forms.MouseEventArgs e){}
        public virtual void TriggerMouseDown(System.Windows.Forms.MouseEventArgs e){}
        public virtual void TriggerMouseUp(System.Windows.Forms.MouseEventArgs e){}
        public virtual void TriggerMouseHover(System.Windows.Forms.MouseEventArgs e){}

        #endregion

        #region ISizable & IRelocatable

        public virtual Size GetSize
        {
            get
            {
                return this.oSize;
            }
        }

        /// <summary>
        /// SetSize only stores the value; it does not rescale the picture.
        /// </summary>
        public virtual void SetSize(Size s)
        {
            this.oSize = s;
        }

        public Point GetLocation
        {
            get
            {
                return this.oLocation;
            }
        }

        public void SetLocation(Point p)
        {
            this.oLocation = p;
        }
        #endregion
    }
}
