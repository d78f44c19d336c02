/*
 * Answers a slicer element's configuration questions with fixed values: header, footer, caption
 * and control box buttons shown, horizontal scaling on, vertical scaling off, and a single input.
 * It also builds the element's outer, header and inner outlines as GDI+ paths, sized from the
 * owner's Width, Height and HeaderBottom. The flag properties are virtual so subclasses can change
 * single answers. The three path builders are not virtual, so the subclasses shown inherit these
 * outlines unchanged. Each path call allocates a new GraphicsPath and keeps no reference to it, so
 * disposing it is up to the caller.
 */
using System.Drawing.Drawing2D;

using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.GraphicElements;

using LanveRel.InformationSharing.CanvasViews.QuestionComposition;
using LanveRel.InformationSharing.CanvasViews;
using LanveRel.InformationSharing.CanvasViews.QuestionComposition.SlicerConfigurations;
using LanveRel.InformationSharing.Documents;
using System;
using System.Windows;
using System.Xaml;
using System.Windows.Markup;


namespace LanveRel.InformationSharing.CanvasViews.QuestionComposition.SlicerConfigurations
{
    #region Class: DefaultSlicerConfiguration

    /// <summary>
    /// Base for the configurations that keep the rounded-top outline with 8-unit corner boxes.
    /// </summary>
    public class DefaultSlicerConfiguration : ISlicerConfiguration
    {
        public DefaultSlicerConfiguration() { }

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

        public virtual Boolean ShowCaption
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

        /// <summary>
        /// The only flag this class answers false.
        /// </summary>
        public virtual Boolean AllowVerticalScale
        {
            get
            {
                return false;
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
                return true;
            }
        }


        public virtual SlicerInputType InputType
        {
            get
            {
                return SlicerInputType.SingleInput;
            }
        }

        /// <summary>
        /// Builds the outer outline with square bottom corners and rounded top corners drawn in 8 ×
        /// 8 boxes (radius 4). GraphicsPath joins each segment to the previous end with a straight
        /// line, which fills the short steps from y = 8 to the arc start at y = 4. For Width 100,
        /// Height 40: right edge (100,8)-(100,40), bottom to (0,40), left up to (0,8), arc from
        /// (0,4) to (4,0), top (8,0)-(92,0), arc from (96,0) to (100,4), and CloseFigure returns to
        /// (100,8).
        /// </summary>
        public GraphicsPath CreateGraphicsPath(SlicerElementBase owner)
        {
            const Int32 cDiameter = 8;

            GraphicsPath graphicsPath = new GraphicsPath();

            graphicsPath.AddLine(owner.Width, cDiameter, owner.Width, owner.Height);
            graphicsPath.AddLine(owner.Width, owner.Height, 0, owner.Height);
            graphicsPath.AddLine(0, owner.Height, 0, cDiameter);
            // top left arc  
            graphicsPath.AddArc(0, 0, cDiameter, cDiameter, 180, 90);
            graphicsPath.AddLine(cDiameter, 0, owner.Width - cDiameter, 0);
            // top right arc  
            graphicsPath.AddArc(owner.Width - cDiameter, 0, cDiameter, cDiameter, 270, 90);
            graphicsPath.CloseFigure();

            return graphicsPath;
        }

        /// <summary>
        /// Builds a header band inset by cBorder from the top and both sides, with the same rounded
        /// top corners, ending at owner.HeaderBottom rather than the full Height. For Width 100 and
        /// HeaderBottom 20 the sides lie at x = 2 and x = 98, the top edge at y = 2 and the bottom
        /// edge at y = 20.
        /// </summary>
        public GraphicsPath CreateHeaderPath(SlicerElementBase owner)
        {

            const Int32 cDiameter = 8;
            const Int32 cBorder = 2;
            GraphicsPath graphicsPath = new GraphicsPath();

            graphicsPath.AddLine(cBorder, cDiameter - cBorder, cBorder, owner.HeaderBottom);
            graphicsPath.AddArc(cBorder, cBorder, cDiameter, cDiameter, 180, 90);
            graphicsPath.AddLine(cDiameter + cBorder, cBorder, owner.Width - cDiameter - cBorder, cBorder);

            graphicsPath.AddArc(owner.Width - cDiameter - cBorder, cBorder, cDiameter, cDiameter, 270, 90);

            graphicsPath.AddLine(owner.Width - cBorder, cDiameter + cBorder, owner.Width - cBorder, owner.HeaderBottom);
            graphicsPath.AddLine(owner.Width - cBorder, owner.HeaderBottom, cBorder, owner.HeaderBottom);

            graphicsPath.CloseFigure();

            return graphicsPath;
        }

        /// <summary>
        /// The outer outline shrunk by cBorder on every side, so it lies 2 units inside it. For
        /// Width 100, Height 40 the edges lie at x = 2, x = 98, y = 2 and y = 38, with corner boxes
        /// at (2,2) and (90,2).
        /// </summary>
        public GraphicsPath CreateInnerPath(SlicerElementBase owner)
        {
            const Int32 cDiameter = 8;
            const Int32 cBorder = 2;
            GraphicsPath graphicsPath = new GraphicsPath();

            graphicsPath.AddLine(owner.Width - cBorder, cDiameter + cBorder, owner.Width - cBorder, owner.Height - cBorder);
            graphicsPath.AddLine(owner.Width - cBorder, owner.Height - cBorder, cBorder, owner.Height - cBorder);
            graphicsPath.AddLine(cBorder, owner.Height - cBorder, cBorder, cDiameter + cBorder);
            graphicsPath.AddArc(cBorder, cBorder, cDiameter, cDiameter, 180, 90);
            graphicsPath.AddLine(cDiameter + cBorder, cBorder, owner.Width - cDiameter - cBorder, cBorder);
            graphicsPath.AddArc(owner.Width - cDiameter - cBorder, cBorder, cDiameter, cDiameter, 270, 90);
            graphicsPath.CloseFigure();

            return graphicsPath;
        }

        #endregion
    }

    #endregion
}
