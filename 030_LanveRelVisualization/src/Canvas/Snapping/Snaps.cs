/*
 * Three Snap variants that keep a gap of Distance (4) between edges instead of lining them up
 * flush. OppositeSnap pairs Point1's edge with the opposite edge of Point2's rectangle and sets
 * them Distance apart. PageSnap and InnerSnap instead put Point1's edge Distance inside the same
 * edge of Point2's rectangle. Each variant overrides the suggested position and size, the signed
 * distances that measure how far Point1 is from its target, and Draw, which paints one straight
 * connector line. InnerSnap also replaces the computed rank with a fixed value.
 */
using System;
using System.Drawing;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.Interfaces;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.Visualization.Canvas.Snapping
{
    /// <summary>
    /// The rank comes from the base UpdateRank; only the targets and the measured distances shift
    /// by Distance.
    /// </summary>
    public class OppositeSnap : Snap
    {
        internal OppositeSnap(Snapper snapper, Rectangle r1, AnchorType a1, Rectangle r2, AnchorType a2, AxisOrientation axisType)
            : base(snapper, r1, a1, r2, a2, axisType)
        {
        }

        /// <summary>
        /// Height or width that keeps Point1's far edge and puts its near edge Distance beyond
        /// Point2's opposite edge. Example, Vertical with Top anchor: Point1 bottom 200 and Point2
        /// bottom 100 give 200 - 100 - 4 = 96, so the top lands at 104.
        /// </summary>
        internal override int SuggestResizeOnPoint1()
        {
            int ret;
            if (AxisType == AxisOrientation.Vertical)
            {
                if (Point1.Anchor == AnchorType.Top)
                {
                    ret = Point1.Bounds.Bottom - Point2.Bounds.Bottom - Distance;
                }
                else
                {
                    ret = Point2.Bounds.Top - Point1.Bounds.Top - Distance;
                }
            }
            else
            {
                if (Point1.Anchor == AnchorType.Left)
                {
                    ret = Point1.Bounds.Right - Point2.Bounds.Right - Distance;
                }
                else
                {
                    ret = Point2.Bounds.Left - Point1.Bounds.Left - Distance;
                }
            }
            return ret;
        }

        /// <summary>
        /// New Y or X for Point1's rectangle. A Top or Left anchor sits Distance past Point2's
        /// bottom or right. Otherwise Point1's bottom or right sits Distance before Point2's top or
        /// left, so Point1's own height or width is subtracted.
        /// </summary>
        internal override int SuggestRelocationOnPoint1()
        {
            int ret;
            if (AxisType == AxisOrientation.Vertical)
            {
                if (Point1.Anchor == AnchorType.Top)
                {
                    ret = Point2.Bounds.Bottom + Distance;
                }
                else
                {
                    ret = Point2.Bounds.Top - Distance - Point1.Bounds.Height;
                }
            }
            else
            {
                if (Point1.Anchor == AnchorType.Left)
                {
                    ret = Point2.Bounds.Right + Distance;
                }
                else
                {
                    ret = Point2.Bounds.Left - Distance - Point1.Bounds.Width;
                }
            }
            return ret;
        }

        /// <summary>
        /// Measures against Point2's coordinate shifted by Distance: increased for a Bottom anchor
        /// and decreased otherwise, so zero means Point1's coordinate is Distance past Point2's.
        /// </summary>
        public override int VDistance
        {
            get
            {
                int retVal = Point1.GetVerticalCoord();

                int temp = Point2.GetVerticalCoord();
                if (Point2.Anchor == AnchorType.Bottom)
                {
                    temp += Distance;
                }
                else
                {
                    temp -= Distance;
                }

                return retVal - temp;
            }
        }

        /// <summary>
        /// Same as VDistance on the X axis, with Right playing the part of Bottom.
        /// </summary>
        public override int HDistance
        {
            get
            {
                int retVal = Point1.GetHorizontalCoord();
                int temp = Point2.GetHorizontalCoord();
                if (Point2.Anchor == AnchorType.Right)
                {
                    temp += Distance;
                }
                else
                {
                    temp -= Distance;
                }

                return retVal - temp;
            }
        }

        public override void Draw(ExtendedGraphics eg)
        {
            PrismNullArgumentException.VerifyNotNull(eg, "eg");
            // Rectangle is a struct, so these are copies and editing them leaves the bounds
            // untouched; only their Location is used, as the line ends.
            Rectangle rt1 = Point1.Bounds;
            Rectangle rt2 = Point2.Bounds;
            if (AxisType == AxisOrientation.Vertical)
            {
                // A Vertical snap draws a vertical line at one X shared by both ends: Point1's
                // left plus its width scaled by 1 minus the overlap share. Example: rt1 at 0..100
                // and rt2 at 50..150 give (100 - 50) / 200 = 0.25, so X = 0 + 0.75 * 100 = 75. The
                // ends take the snap points' Y values.
                rt1.X = rt2.X = rt1.Left + (int)Math.Round((rt1.Width * (1 - (float)(rt1.Right - rt2.Left) / (float)(rt2.Width + rt1.Width))));
                rt1.Y = Point1.GetPoint().Y;
                rt2.Y = Point2.GetPoint().Y;
            }
            else
            {
                // The Horizontal case mirrors this with heights for a shared Y, and the ends take
                // the snap points' X values.
                rt1.Y = rt2.Y = rt1.Top + (int)Math.Round((rt1.Height * (1 - (float)(rt1.Bottom - rt2.Top) / (float)(rt2.Height + rt1.Height))));
                rt1.X = Point1.GetPoint().X;
                rt2.X = Point2.GetPoint().X;
            }
            // Background pen first, then the opposite-snap pen on top.
            eg.Graphics.DrawLine(CPens.SnapperBackground, rt1.Location, rt2.Location);
            eg.Graphics.DrawLine(CPens.SnapperOpposite, rt1.Location, rt2.Location);
        }
        /// <summary>
        /// Gap kept between edges, in the rectangles' own units; PageSnap uses this constant too.
        /// </summary>
        internal const int Distance = 4;
    }

    /// <summary>
    /// Unlike OppositeSnap, the target is Point2's matching edge moved Distance inward, and the
    /// measured distances carry no offset.
    /// </summary>
    public class PageSnap : OppositeSnap
    {
        internal PageSnap(Snapper snapper, Rectangle r1, AnchorType a1, Rectangle r2, AnchorType a2, AxisOrientation axisType)
            : base(snapper, r1, a1, r2, a2, axisType)
        {
        }

        /// <summary>
        /// Like the base Snap resize but Distance shorter, so the moved edge ends Distance inside
        /// Point2's edge. Example, Top anchor: Point1 bottom 200 and Point2 top 100 give 200 - 100
        /// - 4 = 96, with the top at 104.
        /// </summary>
        internal override int SuggestResizeOnPoint1()
        {
            int ret;
            if (AxisType == AxisOrientation.Vertical)
            {
                if (Point1.Anchor == AnchorType.Top)
                {
                    ret = Point1.Bounds.Bottom - Point2.Bounds.Top - Distance;
                }
                else
                {
                    ret = Point2.Bounds.Bottom - Point1.Bounds.Top - Distance;
                }
            }
            else
            {
                if (Point1.Anchor == AnchorType.Left)
                {
                    ret = Point1.Bounds.Right - Point2.Bounds.Left - Distance;
                }
                else
                {
                    ret = Point2.Bounds.Right - Point1.Bounds.Left - Distance;
                }
            }
            return ret;
        }

        /// <summary>
        /// Top or Left puts Point1's leading edge Distance inside Point2's; otherwise its trailing
        /// edge goes Distance inside Point2's bottom or right, e.g. Point2 bottom 300 and height 50
        /// give 300 - 4 - 50 = 246.
        /// </summary>
        internal override int SuggestRelocationOnPoint1()
        {
            int ret;
            if (AxisType == AxisOrientation.Vertical)
            {
                if (Point1.Anchor == AnchorType.Top)
                {
                    ret = Point2.Bounds.Top + Distance;
                }
                else
                {
                    ret = Point2.Bounds.Bottom - Distance - Point1.Bounds.Height;
                }
            }
            else
            {
                if (Point1.Anchor == AnchorType.Left)
                {
                    ret = Point2.Bounds.Left + Distance;
                }
                else
                {
                    ret = Point2.Bounds.Right - Distance - Point1.Bounds.Width;
                }
            }
            return ret;
        }

        /// <summary>
        /// Plain difference of the two snap points, with no Distance offset, unlike OppositeSnap
        /// and InnerSnap.
        /// </summary>
        public override int VDistance
        {
            get
            {
                int retVal = Point1.GetVerticalCoord();

                int temp = Point2.GetVerticalCoord();

                return retVal - temp;
            }
        }

        public override int HDistance
        {
            get
            {
                int retVal = Point1.GetHorizontalCoord();
                int temp = Point2.GetHorizontalCoord();

                return retVal - temp;
            }
        }

        /// <summary>
        /// Same line placement and pens as OppositeSnap.Draw.
        /// </summary>
        public override void Draw(ExtendedGraphics eg)
        {
            PrismNullArgumentException.VerifyNotNull(eg, "eg");
            Rectangle rt1 = Point1.Bounds;
            Rectangle rt2 = Point2.Bounds;
            if (AxisType == AxisOrientation.Vertical)
            {
                rt1.X = rt2.X = rt1.Left + (int)Math.Round((rt1.Width * (1 - (float)(rt1.Right - rt2.Left) / (float)(rt2.Width + rt1.Width))));
                rt1.Y = Point1.GetPoint().Y;
                rt2.Y = Point2.GetPoint().Y;
            }
            else
            {
                rt1.Y = rt2.Y = rt1.Top + (int)Math.Round((rt1.Height * (1 - (float)(rt1.Bottom - rt2.Top) / (float)(rt2.Height + rt1.Height))));
                rt1.X = Point1.GetPoint().X;
                rt2.X = Point2.GetPoint().X;
            }
            eg.Graphics.DrawLine(CPens.SnapperBackground, rt1.Location, rt2.Location);
            eg.Graphics.DrawLine(CPens.SnapperOpposite, rt1.Location, rt2.Location);
        }
    }
    /// <summary>
    /// Targets match PageSnap's, but the measured distances shift Point2's coordinate inward by
    /// Distance and the rank is fixed.
    /// </summary>
    public class InnerSnap : OppositeSnap
    {
        internal InnerSnap(Snapper snapper, Rectangle r1, AnchorType a1, Rectangle r2, AnchorType a2, AxisOrientation axisType)
            : base(snapper, r1, a1, r2, a2, axisType)
        {
        }

        /// <summary>
        /// Runs from the Snap constructor and replaces the overlap and gap scoring with a constant:
        /// Contained (3) * 1000 = 3000 whatever the positions, while a base Contained snap with a
        /// gap of 4 scores 3500.
        /// </summary>
        internal override void UpdateRank()
        {
            _rankDistance = RankDistances.Contained;
            _rank = (int)RankDistances.Contained * 1000;
        }

        /// <summary>
        /// Same formulas as PageSnap: the moved edge stops Distance inside Point2's matching edge.
        /// </summary>
        internal override int SuggestResizeOnPoint1()
        {
            int ret;
            if (AxisType == AxisOrientation.Vertical)
            {
                if (Point1.Anchor == AnchorType.Top)
                {
                    ret = Point1.Bounds.Bottom - Point2.Bounds.Top - Distance;
                }
                else
                {
                    ret = Point2.Bounds.Bottom - Point1.Bounds.Top - Distance;
                }
            }
            else
            {
                if (Point1.Anchor == AnchorType.Left)
                {
                    ret = Point1.Bounds.Right - Point2.Bounds.Left - Distance;
                }
                else
                {
                    ret = Point2.Bounds.Right - Point1.Bounds.Left - Distance;
                }
            }
            return ret;
        }

        /// <summary>
        /// Same placement as PageSnap, using this class's Distance.
        /// </summary>
        internal override int SuggestRelocationOnPoint1()
        {
            int ret;
            if (AxisType == AxisOrientation.Vertical)
            {
                if (Point1.Anchor == AnchorType.Top)
                {
                    ret = Point2.Bounds.Top + Distance;
                }
                else
                {
                    ret = Point2.Bounds.Bottom - Distance - Point1.Bounds.Height;
                }
            }
            else
            {
                if (Point1.Anchor == AnchorType.Left)
                {
                    ret = Point2.Bounds.Left + Distance;
                }
                else
                {
                    ret = Point2.Bounds.Right - Distance - Point1.Bounds.Width;
                }
            }
            return ret;
        }

        /// <summary>
        /// Point2's coordinate is decreased by Distance for a Bottom anchor and increased
        /// otherwise, the reverse of OppositeSnap, so zero means Point1 is Distance inside Point2's
        /// edge.
        /// </summary>
        public override int VDistance
        {
            get
            {
                int retVal = Point1.GetVerticalCoord();

                int temp = Point2.GetVerticalCoord();
                if (Point2.Anchor == AnchorType.Bottom)
                {
                    temp -= Distance;
                }
                else
                {
                    temp += Distance;
                }

                return retVal - temp;
            }
        }

        /// <summary>
        /// Horizontal counterpart of VDistance, with Right in place of Bottom.
        /// </summary>
        public override int HDistance
        {
            get
            {
                int retVal = Point1.GetHorizontalCoord();
                int temp = Point2.GetHorizontalCoord();
                if (Point2.Anchor == AnchorType.Right)
                {
                    temp -= Distance;
                }
                else
                {
                    temp += Distance;
                }

                return retVal - temp;
            }
        }

        /// <summary>
        /// Same line placement and pens as OppositeSnap.Draw.
        /// </summary>
        public override void Draw(ExtendedGraphics eg)
        {
            PrismNullArgumentException.VerifyNotNull(eg, "eg");
            Rectangle rt1 = Point1.Bounds;
            Rectangle rt2 = Point2.Bounds;
            if (AxisType == AxisOrientation.Vertical)
            {
                rt1.X = rt2.X = rt1.Left + (int)Math.Round((rt1.Width * (1 - (float)(rt1.Right - rt2.Left) / (float)(rt2.Width + rt1.Width))));
                rt1.Y = Point1.GetPoint().Y;
                rt2.Y = Point2.GetPoint().Y;
            }
            else
            {
                rt1.Y = rt2.Y = rt1.Top + (int)Math.Round((rt1.Height * (1 - (float)(rt1.Bottom - rt2.Top) / (float)(rt2.Height + rt1.Height))));
                rt1.X = Point1.GetPoint().X;
                rt2.X = Point2.GetPoint().X;
            }
            eg.Graphics.DrawLine(CPens.SnapperBackground, rt1.Location, rt2.Location);
            eg.Graphics.DrawLine(CPens.SnapperOpposite, rt1.Location, rt2.Location);
        }
        /// <summary>
        /// Hides OppositeSnap.Distance with the same value 4; the methods of this class bind to
        /// this constant.
        /// </summary>
        internal new const int Distance = 4;
    }

}
