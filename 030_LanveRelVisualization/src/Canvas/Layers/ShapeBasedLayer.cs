using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanveRel.Visualization.Canvas.Common;

namespace LanveRel.Visualization.Canvas.Layers
{
    /// <summary>
    /// Represents concrete ILayer with GraphicsPath
    /// </summary>
    public class ShapeBasedLayer : ILayer, ILayersOwner
    {
        protected Point oLocation;
        protected Pen oBorder;
        protected Brush oShadowBrush;
        /// <summary>
        /// The shadow is offset 2 px right and 2 px down from the path.
        /// </summary>
        protected Point oShadowDistance = new Point(2, 2);
        protected GraphicsPath oPath;
        protected Layers oLayers;

        /// <summary>
        /// Default constructor - inits private members
        /// </summary>
        public ShapeBasedLayer() : this(new GraphicsPath()) { }
        public ShapeBasedLayer(GraphicsPath path)
        {
            if (path == null)
            {
                throw (new NullReferenceException());
            }
            oPath = path;
            oLayers = new Layers();
        }

        /// <summary>
        /// gets or sets the location of the layer
        /// </summary>
        public Point Location
        {
            get
            {
                return oLocation;
            }
            set
            {
                oLocation = value;
            }
        }

        /// <summary>
        /// gets layers collection
        /// </summary>
        public Layers Layers
        {
            get
            {
                return oLayers;
            }
        }

        /// <summary>
        /// gets or sets shadow brush used to draw shadow
        /// </summary>
        public Brush ShadowBrush
        {
            get
            {
                return oShadowBrush;
            }
            set
            {
                oShadowBrush = value;
            }
        }
        
        /// <summary>
        /// gets or sets GraphicsPath used as basis for different ops
        /// </summary>
        public GraphicsPath Path
        {
            get
            {
                return oPath;
            }
            set
            {
                // The check is on the current path, not the new value, so null can still be
                // assigned.
                if (oPath == null)
                {
                    throw (new NullReferenceException());
                }
                oPath = value;
            }
        }

        /// <summary>
        /// gets or sets pen used to draw border
        /// </summary>
        public Pen Border
        {
            get
            {
                return oBorder;
            }
            set
            {
                oBorder = value;
            }
        }

        /// <summary>
        /// Sets the shadow type and the base color
        /// </summary>
        /// <param name="type">Shadow type to use</param>
        /// <param name="baseColor">Base color used for the shadow</param>
        public void SetShadowType(ShadowType type, Color baseColor)
        {
            switch (type)
            {
                case ShadowType.Solid:
                    {
                        oShadowBrush = new SolidBrush(baseColor);
                        break;
                    }
                case ShadowType.Gradient:
                    {
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// Loads points into Graphics Path used by all other operations
        /// </summary>
        /// <param name="pts">Points to be added</param>
        public void LoadPoints(Point[] pts)
        {
            if (pts == null)
            {
                throw (new NullReferenceException());
            }
            // Any earlier figures are dropped, so the path always holds only this polygon.
            oPath.Reset();
            oPath.AddPolygon(pts);
        }

        /// <summary>
        /// Interface ILayer and ILayersOwner - Draws the layer
        /// </summary>
        /// <param name="eg">Extended Graphics used as interface to draw</param>
        public void Draw(ExtendedGraphics eg)
        {
            // The transform is saved so the translation to Location can be undone at the end; the
            // cloned Matrix is not disposed.
            Matrix matrix = eg.Graphics.Transform.Clone();
            eg.Graphics.TranslateTransform(oLocation.X, oLocation.Y);
            if (oShadowBrush != null)
            {
                // The Xor leaves only the part of the shifted shape that sticks out from the
                // original, so the shadow does not show through a translucent fill.
                Region region = new Region(oPath.Clone() as GraphicsPath);
                region.Translate(oShadowDistance.X, oShadowDistance.Y);
                region.Xor(oPath);
                eg.Graphics.FillRegion(oShadowBrush, region);
            }
            // Order: shadow, then the layers, then the border on top.
            oLayers.Draw(eg);
            if (oBorder != null)
            {
                eg.Graphics.DrawPath(oBorder, oPath);
            }
            eg.Graphics.Transform = matrix;
        }

        #region Interface ILayersOwner - is compliant with ILayersOwner this way
        public Size Size
        {
            get
            {
                // Bounds are rounded up, so a path 10.2 wide reports a width of 11; gradient
                // layers rebuild when this changes.
                Rectangle rec = Rectangle.Ceiling(oPath.GetBounds());
                return rec.Size;
            }
        }
        public GraphicsPath GraphicsPath
        {
            get
            {
                return oPath;
            }
            set
            {
                oPath = value;
            }
        }
        #endregion
    }
}
