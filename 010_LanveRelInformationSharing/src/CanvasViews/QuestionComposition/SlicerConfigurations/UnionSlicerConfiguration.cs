/*
 * Configures a multiple-input slicer whose outline is flipped relative to the others: square top
 * corners, rounded bottom corners drawn in 18-unit boxes, and no footer. It implements
 * ISlicerConfiguration directly, so its flags and paths do not depend on
 * DefaultSlicerConfiguration. The outer and header paths are built from identical segments. The
 * inner path insets the outer one by 2 units, placing the arc row up from the bottom through lTop.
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
    #region Class: UnionSlicerConfiguration

    public class UnionSlicerConfiguration : ISlicerConfiguration
    {
        /// <summary>
        /// Side of the square box holding each bottom corner arc, giving a radius of 9.
        /// </summary>
        protected const Int32 cDiameter = 18;

        public UnionSlicerConfiguration() { }

        #region ISlicerConfiguration Members

        /// <summary>
        /// The only configuration class here that draws no footer.
        /// </summary>
        public virtual Boolean DrawFooter
        {
            get
            {
                return false;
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

        public virtual Boolean ShowCloseButton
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
        /// lTop is the y where the corner boxes begin, Height − 18. For Width 100, Height 50 (lTop
        /// 32): top (0,0)-(100,0), right down to (100,32), arc from (100,41) to (91,50), bottom
        /// (82,50)-(18,50), arc from (9,50) to (0,41), left up from (0,32) to (0,0). GraphicsPath's
        /// automatic joins bridge the steps between line ends and arc ends. A Height under 18 makes
        /// lTop negative.
        /// </summary>
        public GraphicsPath CreateGraphicsPath(SlicerElementBase owner)
        {
            Int32 lWidth = cDiameter;
            Int32 lHeith = cDiameter;
            Int32 lTop = owner.Height - lHeith;

            GraphicsPath graphicsPath = new GraphicsPath();

            // creiem contorn linial
            graphicsPath.AddLine(0, 0, owner.Width, 0);
            graphicsPath.AddLine(owner.Width, 0,
                owner.Width, lTop);
            graphicsPath.AddArc(owner.Width - lWidth, lTop,
                lWidth, lHeith, 0, 90);
            graphicsPath.AddLine(owner.Width - lWidth,
                owner.Height, lWidth, owner.Height);
            graphicsPath.AddArc(0, lTop,
                lWidth, lHeith, 90, 90);
            graphicsPath.AddLine(0, lTop, 0, 0);
            graphicsPath.CloseFigure();

            return graphicsPath;
        }

        /// <summary>
        /// Here lTop also subtracts lBorder, so each corner box ends at Height − 2. For Width 100,
        /// Height 50, lTop is 30, the boxes start at (80,30) and (2,30), the bottom edge runs at y
        /// = 48 from x = 80 to x = 20, and the sides lie at x = 2 and x = 98.
        /// </summary>
        public GraphicsPath CreateInnerPath(SlicerElementBase owner)
        {
            Int32 lBorder = 2;
            Int32 lWidth = cDiameter;
            Int32 lHeigth = cDiameter;
            Int32 lTop = owner.Height - lHeigth - lBorder;

            GraphicsPath graphicsPath = new GraphicsPath();

            graphicsPath.AddLine(lBorder, lBorder,
                owner.Width - lBorder, lBorder);
            graphicsPath.AddLine(owner.Width - lBorder, lBorder,
                owner.Width - lBorder, lTop);
            graphicsPath.AddArc(owner.Width - lWidth - lBorder, lTop,
                lWidth, lHeigth, 0, 90);
            graphicsPath.AddLine(owner.Width - lWidth - lBorder,
                owner.Height - lBorder, lWidth + lBorder,
                owner.Height - lBorder);
            graphicsPath.AddArc(lBorder, lTop,
                lWidth, lHeigth, 90, 90);
            graphicsPath.AddLine(lBorder, lTop, lBorder, lBorder);

            graphicsPath.CloseFigure();

            return graphicsPath;
        }

        /// <summary>
        /// Uses the same segments as CreateGraphicsPath, so the header covers the whole outline and
        /// owner.HeaderBottom is unused.
        /// </summary>
        public GraphicsPath CreateHeaderPath(SlicerElementBase owner)
        {
            Int32 lWidth = cDiameter;
            Int32 lHeith = cDiameter;
            Int32 lTop = owner.Height - lHeith;

            GraphicsPath graphicsPath = new GraphicsPath();

            // creiem contorn linial
            graphicsPath.AddLine(0, 0, owner.Width, 0);
            graphicsPath.AddLine(owner.Width, 0,
                owner.Width, lTop);
            graphicsPath.AddArc(owner.Width - lWidth, lTop,
                lWidth, lHeith, 0, 90);
            graphicsPath.AddLine(owner.Width - lWidth,
                owner.Height, lWidth, owner.Height);
            graphicsPath.AddArc(0, lTop,
                lWidth, lHeith, 90, 90);
            graphicsPath.AddLine(0, lTop, 0, 0);
            graphicsPath.CloseFigure();

            return graphicsPath;
        }

        #endregion
    }

    #endregion
}
