/*
 * An adorner that draws the snaps currently held by a Snapper over its reference element. It takes
 * no focus, drops or hit tests. On each render it draws every snap in the Top, Bottom, Left and
 * Right lists, in that order.
 */
using System;


using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Prism.Dravovex.Managers.Snapping
{
    public class SnapperAdorner : Adorner
    {

        #region Public Members

        internal SnapperAdorner(Snapper snapper, UIElement host) : base(host)
        {
            _snapper = snapper;            
            MinHeight = 0;
            MinWidth = 0;
            MaxWidth = Double.MaxValue;
            MaxHeight = Double.MaxValue;
            Focusable = false;
            AllowDrop = false;
            // Because it is not hit-test visible, mouse input passes through to the elements being
            // dragged underneath.
            IsHitTestVisible = false;            
        }
        #endregion

        #region Protected Members


        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            // Draws nothing outside an active session. Snaps is checked because EndSnapSession
            // sets it to null.
            if (_snapper == null || _snapper.Enabled == false || _snapper.IsSnapping == false || _snapper.Snaps == null)
                return;

            Snaps snaps = _snapper.Snaps;

            // Lists are drawn Top, Bottom, Left, then Right, so later snaps paint over earlier
            // ones.
            if (snaps.HasTopSnaps == true)
            {
                for (int i = 0; i < snaps.Top.Count; i++)
                    snaps.Top[i].Render(drawingContext);
            }

            if (snaps.HasBottomSnaps==true)
            {
                for (int i = 0; i < snaps.Bottom.Count; i++)
                    snaps.Bottom[i].Render(drawingContext);
            }

            if (snaps.HasLeftSnaps == true)
            {
                for (int i = 0; i < snaps.Left.Count; i++)
                    snaps.Left[i].Render(drawingContext);
            }

            if (snaps.HasRightSnaps == true)
            {
                for (int i = 0; i < snaps.Right.Count; i++)
                    snaps.Right[i].Render(drawingContext);
            }
        }
        #endregion

        private Snapper _snapper;
    }
}
