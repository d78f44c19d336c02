/*
 * Configures a slicer that takes multiple inputs, with larger rounded top corners drawn in 24-unit
 * boxes. Its flags match the default's except that the expand/collapse button is hidden. It
 * implements ISlicerConfiguration directly instead of deriving from DefaultSlicerConfiguration, so
 * its path builders use the protected cDiameter constant. CreateHeaderPath traces the same full
 * outline as CreateGraphicsPath rather than a band ending at a header bottom, and CreateInnerPath
 * insets that outline by 2 units.
 */
using System;
using System.Drawing.Drawing2D;

using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.InformationSharing.CanvasViews.QuestionComposition;
using LanveRel.InformationSharing.CanvasViews;
using LanveRel.InformationSharing.CanvasViews.QuestionComposition.SlicerConfigurations;
using LanveRel.InformationSharing.Documents;

namespace LanveRel.InformationSharing.CanvasViews.QuestionComposition.SlicerConfigurations
{
    #region Class: IntersectionSlicerConfiguration

    public class IntersectionSlicerConfiguration : ISlicerConfiguration
    {
        /// <summary>
        /// Side of the square box holding each top corner arc, giving a radius of 12; it is
        /// protected so subclasses can read it. When Width is under 48 the two boxes overlap and
        /// the top edge line runs right to left.
        /// </summary>
        protected const Int32 cDiameter = 24;

        public IntersectionSlicerConfiguration() { }

        #region ISlicerConfiguration Members

        public virtual Boolean DrawFooter
        {
            get
            {
                return true;
            }
        }

        public virtual Boolean DrawHeader
        {
            get
            {
                return true;
            }
        }

        public virtual Boolean AllowHorizontalScale
        {
            get
            {
                return true;
            }
        }

        public virtual Boolean AllowVerticalScale
        {
            get
            {
                return false;
            }
        }

        public virtual Boolean ShowCaption
        {
            get
            {
                return true;
            }
        }

        public virtual Boolean ShowControlBox
        {
            get
            {
                return true;
            }
        }

        public virtual Boolean ShowSaveButton
        {
            get
            {
                return true;
            }
        }

        public virtual Boolean ShowCloseButton
        {
            get
            {
                return true;
            }
        }

        public virtual Boolean ShowExpandCollapseButton
        {
            get
            {
                return false;
            }
        }

        public virtual SlicerInputType InputType
        {
            get
            {
                return SlicerInputType.MultipleInputs;
            }
        }

        /// <summary>
        /// For Width 120, Height 60: right edge (120,24)-(120,60), bottom to (0,60), left up to
        /// (0,24), arc from (0,12) to (12,0), top (24,0)-(96,0), arc from (108,0) to (120,12).
        /// GraphicsPath's automatic joins bridge the 12-unit steps between line ends and arc ends,
        /// and CloseFigure returns to (120,24).
        /// </summary>
        public GraphicsPath CreateGraphicsPath(SlicerElementBase owner)
        {
            Int32 iWidth = cDiameter;
            Int32 iHeight = cDiameter;

            GraphicsPath graphicsPath = new GraphicsPath();

            graphicsPath.AddLine(owner.Width, iHeight, owner.Width, owner.Height);
            graphicsPath.AddLine(owner.Width, owner.Height, 0, owner.Height);
            graphicsPath.AddLine(0, owner.Height, 0, iHeight);
            // top left arc
            graphicsPath.AddArc(0, 0, iWidth, iHeight, 180, 90);
            graphicsPath.AddLine(iWidth, 0, owner.Width - iWidth, 0);
            // top right arc
            graphicsPath.AddArc(owner.Width - iWidth, 0, iWidth, iHeight, 270, 90);
            graphicsPath.CloseFigure();

            return graphicsPath;
        }

        /// <summary>
        /// Uses the same segments as CreateGraphicsPath, so the header region covers the whole
        /// element height; owner.HeaderBottom is not consulted.
        /// </summary>
        public GraphicsPath CreateHeaderPath(SlicerElementBase owner)
        {
            Int32 iWidth = cDiameter;
            Int32 iHeight = cDiameter;

            GraphicsPath graphicsPath = new GraphicsPath();

            graphicsPath.AddLine(owner.Width, iHeight, owner.Width, owner.Height);
            graphicsPath.AddLine(owner.Width, owner.Height, 0, owner.Height);
            graphicsPath.AddLine(0, owner.Height, 0, iHeight);

            // top left arc  
            graphicsPath.AddArc(0, 0, iWidth, iHeight, 180, 90);
            graphicsPath.AddLine(iWidth, 0, owner.Width - iWidth, 0);

            // top right arc  
            graphicsPath.AddArc(owner.Width - iWidth, 0, iWidth, iHeight, 270, 90);
            graphicsPath.CloseFigure();

            return graphicsPath;
        }

        /// <summary>
        /// Moves the outer outline 2 units inward on each side. For Width 120, Height 60 the edges
        /// lie at x = 2, x = 118, y = 2 and y = 58, and the corner boxes start at (2,2) and (94,2).
        /// </summary>
        public GraphicsPath CreateInnerPath(SlicerElementBase owner)
        {
            Int32 iBorderWidth = 2;
            Int32 iWidth = cDiameter;
            Int32 iHeight = cDiameter;

            GraphicsPath graphicsPath = new GraphicsPath();

            graphicsPath.AddLine(owner.Width - iBorderWidth, iHeight + iBorderWidth, owner.Width - iBorderWidth, owner.Height - iBorderWidth);
            graphicsPath.AddLine(owner.Width - iBorderWidth, owner.Height - iBorderWidth, iBorderWidth, owner.Height - iBorderWidth);

            graphicsPath.AddLine(iBorderWidth, owner.Height - iBorderWidth, iBorderWidth, iHeight + iBorderWidth);
            // top left arc
            graphicsPath.AddArc(iBorderWidth, iBorderWidth, iWidth, iHeight, 180, 90);
            graphicsPath.AddLine(iWidth + iBorderWidth, iBorderWidth, owner.Width - iWidth - iBorderWidth, iBorderWidth);
            // top right arc
            graphicsPath.AddArc(owner.Width - iWidth - iBorderWidth, iBorderWidth, iWidth, iHeight, 270, 90);

            graphicsPath.CloseFigure();

            return graphicsPath;
        }

        #endregion
    }

    #endregion
}
