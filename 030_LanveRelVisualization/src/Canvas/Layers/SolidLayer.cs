using System;
using System.Drawing;
using LanveRel.Visualization.Canvas.Common;

namespace LanveRel.Visualization.Canvas.Layers
{
    /// <summary>
    /// Represents solid color, textured or gradient brush layer
    /// </summary>
    public class SolidLayer : ILayer
    {
        /// <summary>
        /// Brush object to be used to draw
        /// </summary>
        protected Brush oBrush;
        /// <summary>
        /// ILayersOwner object to be used to fill GraphicsPath
        /// </summary>
        protected ILayersOwner oOwner;

        /// <summary>
        /// Default constructor. Inits private members
        /// </summary>
        /// <param name="owner">ILsyersOwner used as source of the GraphicsPath</param>
        /// <param name="color">Color to be used</param>
        public SolidLayer(ILayersOwner owner, Color color)
        {
            if (owner == null)
            {
                throw (new NullReferenceException());
            }
            oOwner = owner;
            oBrush = new SolidBrush(color);
        }
        /// <summary>
        /// Default constructor. Inits private members
        /// </summary>
        /// <param name="owner">ILayersOwner object as source of the GraphicsPath</param>
        /// <param name="brush">Brush object to be used</param>
        public SolidLayer(ILayersOwner owner, Brush brush)
        {
            if (owner == null)
            {
                throw (new NullReferenceException());
            }
            oOwner = owner;
            // The brush is stored as given and may be null; FillPath would then throw at draw
            // time.
            oBrush = brush;
        }

        /// <summary>
        /// Draws the layer
        /// </summary>
        /// <param name="eg">ExtendedGraphics object to draw with</param>
        public void Draw(ExtendedGraphics eg)
        {
            eg.Graphics.FillPath(oBrush, oOwner.GraphicsPath);
        }
    }
}
