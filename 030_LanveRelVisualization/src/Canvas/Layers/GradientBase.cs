using System;
using System.Drawing;

namespace LanveRel.Visualization.Canvas.Layers
{
    /// <summary>
    /// Represents abstract gradient layer base
    /// </summary>
    public abstract class GradientBase : ILayer, IDisposable
    {
        /// <summary>
        /// Specifies the brush to use
        /// </summary>
        protected Brush oBrush;
        /// <summary>
        /// specifies current size
        /// </summary>
        protected Size oSize;
        /// <summary>
        /// specifies the owner used to recalc current sizes
        /// </summary>
        protected ILayersOwner oOwner;

        /// <summary>
        /// Abstract method - gets implemented in derived classes
        /// </summary>
        protected abstract void RecalcGradient();

        /// <summary>
        /// Default constructor - inits private members
        /// </summary>
        /// <param name="owner">Sets the owner property</param>
        public GradientBase(ILayersOwner owner)
        {
            // The owner is required because Draw reads its size and path on every call.
            if (owner == null)
            {
                throw (new NullReferenceException());
            }
            oOwner = owner;
        }

        /// <summary>
        /// Interface ILayer - draws the layer
        /// </summary>
        /// <param name="eg">Graphics object to use</param>
        public void Draw(Common.ExtendedGraphics eg)
        {
            // An empty owner has nothing to fill, and no gradient brush can be built for it.
            if (oOwner.Size.IsEmpty)
                return;
            // The brush is rebuilt when it is missing or when the owner's size changes, so the
            // first Draw builds it.
            if (oBrush == null || !(oSize.Equals(oOwner.Size)))
            {
                oSize = oOwner.Size;
                RecalcGradient();
            }
            // The brush is null before the first Draw; Draw always sets it before filling.
            eg.Graphics.FillPath(oBrush, oOwner.GraphicsPath);
        }
        /// <summary>
        /// IDisposable interface - disposes objects
        /// </summary>
        public void Dispose()
        {
            if (oBrush != null)
            {
                // Dispose can be called more than once; the null check stops a double dispose.
                oBrush.Dispose();
                oBrush = null;
            }
        }
    }
}
