/*
 * Positions an element on a canvas relative to neighbours listed in its Relatives. A Canvas in a
 * slot stands for that canvas edge, and any other element stands for that element. Relocate sets
 * the horizontal position and records the first Canvas.Bottom as the rollback height. The vertical
 * methods work on Canvas.Bottom: RequestSpace pushes elements down through the chain of
 * Relatives.Bottom neighbours, and TryRollback moves them back up toward their recorded height.
 * Chained calls cast the bottom neighbour to CanvasRelativeContent, so every element in such a
 * chain must be one.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace LanveRel.Abacus.UI.Window.Welcome
{
    public class CanvasRelativeContent : CanvasContentBase
    {
        public const double HorizontalCanvasMargins = 20;
        public const double VerticalCanvasMargins = 20;


        private Relatives _relatives;
        /// <summary>
        /// Canvas.Bottom captured by ApplyRollback; the TryRollback methods and AdjustToCanvas
        /// never move the element above it. If Bottom is still unset when captured, NaN is stored
        /// and kept, because NaN never equals 0.
        /// </summary>
        private double _rollbackY;

        public double RollbackY
        {
            get { return _rollbackY; }
        }

        /// <summary>
        /// Created on first read, so callers always get an instance even when none was assigned.
        /// </summary>
        public Relatives Relatives
        {
            get
            {
                if (_relatives == null)
                {
                    _relatives = new Relatives();
                }
                return _relatives;
            }
            set { _relatives = value; }
        }


        public CanvasRelativeContent()
        {

        }

        public CanvasRelativeContent(object content)
            : base(content)
        {

        }

        public CanvasRelativeContent(object content, Relatives relatives)
            : base(content)
        {
            Relatives = relatives;
        }


        /// <summary>
        /// Reports which horizontal attached property is set, checking Left before Right. Custom is
        /// returned for null or when neither is set.
        /// </summary>
        private PlacementMode GetPlacementHorizontal(UIElement el)
        {
            if (el == null)
                return PlacementMode.Custom;

            if (!double.IsNaN(Canvas.GetLeft(el)))
                return PlacementMode.Left;

            if (!double.IsNaN(Canvas.GetRight(el)))
                return PlacementMode.Right;

            return PlacementMode.Custom;
        }

        private PlacementMode GetPlacementVertical(UIElement el)
        {
            if (el == null)
                return PlacementMode.Custom;

            if (!double.IsNaN(Canvas.GetTop(el)))
                return PlacementMode.Top;

            if (!double.IsNaN(Canvas.GetBottom(el)))
                return PlacementMode.Bottom;

            return PlacementMode.Custom;
        }

        public override void Relocate()
        {
            var canvas = Canvas;

            if (canvas == null)
            {
                SetNaN();
                return;
            }
            RelocateX();
            ApplyRollback();
        }

        /// <summary>
        /// Handles only two layouts; any other combination leaves Canvas.Left unchanged. Example
        /// for the first case: right neighbour at 300, right margin 10, width 320 gives -30. With a
        /// left margin of 20 and a current left of 50, the shift is min(50, 230) = 50, clamping the
        /// element to 20.
        /// </summary>
        private void RelocateX()
        {
            double relateRight, myLeft, delta;
            double leftMust, deltaSpace, needDelta;
            if (IsCanvas(Relatives.Left) && IsCanvasElement(Relatives.Right))
            {
                relateRight = Canvas.GetLeft(Relatives.Right);
                myLeft = relateRight - Relatives.Margins.Right - ActualWidth;

                if (myLeft < Relatives.Margins.Left)
                {
                    leftMust = relateRight - Canvas.GetLeft(this); ;
                    if (leftMust > Relatives.Margins.Left)
                    {
                        deltaSpace = Math.Min(Relatives.Margins.Left - myLeft, leftMust - Relatives.Margins.Left);
                        myLeft += deltaSpace;
                    }
                }

                Canvas.SetLeft(this, myLeft);
                return;
            }

            // Places the element just right of its left neighbour, using Margins.Left as the gap.
            if (IsCanvas(Relatives.Right) && IsCanvasElement(Relatives.Left))
            {
                needDelta = Canvas.GetLeft(Relatives.Left) + Relatives.Left.ActualWidth + Relatives.Margins.Left;
                Canvas.SetLeft(this, needDelta);
                return;
            }
        }

        /// <summary>
        /// Captures the rollback height only while it is 0, so a real bottom of 0 is recaptured on
        /// every Relocate.
        /// </summary>
        private void ApplyRollback()
        {
            if (_rollbackY == 0)
            {
                _rollbackY = Canvas.GetBottom(this);
            }
        }

        /// <summary>
        /// The local top holds the new Canvas.Bottom value. A positive overlap with the top
        /// neighbour pushes the element down, but not below the bottom neighbour plus its margin.
        /// Room above lifts the element toward _rollbackY.
        /// </summary>
        private void RelocateY()
        {
            double relateTop, relateBottom;
            double bottom, difference;
            double top;

            double myTop = Canvas.GetBottom(this) + ActualHeight;
            double myBottom = Canvas.GetBottom(this);

            if (IsCanvasElement(Relatives.Top))
            {
                relateTop = Canvas.GetBottom(Relatives.Top);
            }
            else if (IsCanvas(Relatives.Top))
            {
                relateTop = Relatives.Top.ActualHeight;
            }
            else
            {
                relateTop = Canvas.ActualHeight;
            }

            if (IsCanvasElement(Relatives.Bottom))
            {
                relateBottom = Canvas.GetBottom(Relatives.Bottom) + Relatives.Bottom.ActualHeight;
            }
            else
            {
                relateBottom = 0;
            }


            double positiveSide = myTop + Relatives.Margins.Top - relateTop;
            if (positiveSide == 0)
                return;

            if (positiveSide < 0)
            {
                difference = _rollbackY - myBottom;
                top = myBottom + Math.Min(difference, -positiveSide);
            }
            else
            {
                bottom = myBottom - (relateBottom + Relatives.Margins.Bottom);
                if (bottom <= 0)
                    return;
                top = myBottom - Math.Min(bottom, positiveSide);
            }


            Canvas.SetBottom(this, top);
        }


        /// <summary>
        /// Null is neither a canvas nor a canvas element, so empty slots fail both tests.
        /// </summary>
        public static bool IsCanvas(UIElement el)
        {
            return el is Canvas;
        }

        public static bool IsCanvasElement(UIElement el)
        {
            return el != null && !IsCanvas(el);
        }

        /// <summary>
        /// Returns how far the element actually moved down, from 0 up to space. Example: bottom
        /// 100, margin 10, neighbour top at 70 gives 20 of room. A request of 50 moves the element
        /// to 80, asks the neighbour for the remaining 30, and follows it down to 50, returning 50.
        /// </summary>
        public double RequestSpace(double space)
        {
            double myBottom = Canvas.GetBottom(this);

            if (IsCanvas(Relatives.Bottom))
            {
                double available = myBottom - Relatives.Margins.Bottom;
                if (available > 0)
                {
                    double delta = Math.Min(space, available);
                    Canvas.SetBottom(this, myBottom - delta);
                    return delta;
                }
                return 0;
            }

            if (IsCanvasElement(Relatives.Bottom))
            {
                double conductDelta = 0;
                double available = myBottom 
                                    - Relatives.Margins.Bottom
                                    - (Canvas.GetBottom(Relatives.Bottom) + Relatives.Bottom.ActualHeight);

                if (available > 0)
                {
                    double delta = Math.Min(space, available);
                    space -= delta;
                    myBottom -= delta;
                    conductDelta = delta;
                    Canvas.SetBottom(this, myBottom);
                }

                if (space > 0)
                {
                    double conductDelta2 = (Relatives.Bottom as CanvasRelativeContent).RequestSpace(space);
                    if (conductDelta2 > 0)
                    {
                        conductDelta += conductDelta2;
                        Canvas.SetBottom(this, myBottom - conductDelta2);
                    }
                }

                return conductDelta;
            }
            // With no bottom neighbour, the element does not move.
            return 0;
        }

        /// <summary>
        /// Lifts the element from bottom by at most toTop and never above _rollbackY. It does
        /// nothing when there is no room or it is already at or above that height.
        /// </summary>
        public void TryRollback(double toTop, double bottom)
        {
            if (toTop <= 0 || _rollbackY <= bottom)
                return;

            double current = bottom + Math.Min(toTop, _rollbackY - bottom);
            Canvas.SetBottom(this, current);
        }

        /// <summary>
        /// Relatives.Top must be set, since a non-canvas top is read with Canvas.GetBottom. This
        /// element rises first, then its bottom neighbour rises into the space just freed.
        /// </summary>
        public void TryRollback()
        {
            double myBottom = Canvas.GetBottom(this);
            double myTop = myBottom + ActualHeight;

            double relateTop = 0;
            if (IsCanvas(Relatives.Top))
            {
                relateTop = Canvas.ActualHeight - myTop;
            }
            else
            {
                relateTop = Canvas.GetBottom(Relatives.Top) - myTop;
            }

            double trap = relateTop - Relatives.Margins.Top;
            TryRollback(trap, myBottom);

            if (!IsCanvasElement(Relatives.Bottom))
                return;

            (Relatives.Bottom as CanvasRelativeContent).TryRollback();
        }

        /// <summary>
        /// Meant for the highest element of a chain under the canvas top. Example: canvas 600,
        /// bottom 500, height 150, top margin 20 gives an overflow of 70. With 30 of own room it
        /// drops 30 and asks the chain below for 40.
        /// </summary>
        public void AdjustToCanvasTop()
        {

            if (!IsCanvas(Relatives.Top) || !IsCanvasElement(Relatives.Bottom))
                return;

            double myBottom = Canvas.GetBottom(this);
            double myTop = myBottom + ActualHeight;
            double freeSpaceTop = Canvas.ActualHeight - (myTop + Relatives.Margins.Top);
            if (freeSpaceTop < 0)
            {
                double available = myBottom - (Relatives.Margins.Bottom + Canvas.GetBottom(Relatives.Bottom) + Relatives.Bottom.ActualHeight);
                if (available > 0)
                {
                    double delta = Math.Min(-freeSpaceTop, available);
                    myBottom -= delta;
                    Canvas.SetBottom(this, myBottom);

                    // The exact comparison means the overflow was fully absorbed by the element's
                    // own room.
                    if (delta == -freeSpaceTop)
                        return;

                    freeSpaceTop += delta;
                }

                double delta2 = (Relatives.Bottom as CanvasRelativeContent).RequestSpace(-freeSpaceTop);
                if (delta2 > 0)
                    Canvas.SetBottom(this, myBottom - delta2);
            }
            else
            {
                // With room above, the element first rolls back up. If it then overlaps its bottom
                // neighbour, the neighbour is pushed down.
                TryRollback();

                double freeSpaceBottom = Canvas.GetBottom(this) - (Canvas.GetBottom(Relatives.Bottom) + Relatives.Bottom.ActualHeight + Relatives.Margins.Bottom);
                if (freeSpaceBottom < 0)
                {
                    (Relatives.Bottom as CanvasRelativeContent).RequestSpace(-freeSpaceBottom);
                }

            }

        }

        /// <summary>
        /// For an element bounded by the canvas on both sides: overflow at the top shifts it down
        /// into spare bottom room, and a bottom-margin breach shifts it up into spare top room.
        /// Otherwise it rises toward _rollbackY if there is room above.
        /// </summary>
        public void AdjustToCanvas()
        {
            if (!IsCanvas(Relatives.Top) || !IsCanvas(Relatives.Bottom))
                return;

            double myBottom = Canvas.GetBottom(this);
            double myTop = myBottom + ActualHeight;
            double freeSpaceTop = Canvas.ActualHeight - (myTop + Relatives.Margins.Top);
            double freeSpaceBottom = myBottom - Relatives.Margins.Bottom;

            if (freeSpaceTop < 0 && freeSpaceBottom > 0)
            {
                double delta = Math.Min(freeSpaceBottom, -freeSpaceTop);
                Canvas.SetBottom(this, myBottom - delta);
                return;
            }

            if (freeSpaceBottom < 0 && freeSpaceTop > 0)
            {
                double delta = Math.Min(-freeSpaceBottom, freeSpaceTop);
                Canvas.SetBottom(this, myBottom + delta);
                return;
            }

            if (_rollbackY > myBottom && freeSpaceTop > 0)
            {
                double current = myBottom + Math.Min(freeSpaceTop, _rollbackY - myBottom);
                Canvas.SetBottom(this, current);
            }
        }

    }
}
