/*
 * Lets the user drag a ScrollViewer's content with the mouse and keeps it moving with decaying
 * speed after release. A press accepted by IsInitiating captures the mouse and records the start
 * point and the current offsets. Each move scrolls by the distance from the start point and
 * updates a smoothed velocity. Release hands that velocity to a timer that moves the content every
 * 20 ms and shrinks it by Friction. A new press or move kills the timer first. On a WpfCanvas,
 * IsDeniedByWpfCanvas blocks the drag and the drag cursor over pages, content or selections.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Threading;
using Prism.Dravovex;
using Prism.Dravovex.Controls;
using Prism.Runtime.Base;
namespace Prism.Dravovex
{
    public class KineticScroll : AttachedMouseBehavior<ScrollViewer>
    {
        /// <summary>
        /// The DefaultValue attribute does not assign the property. Unless it is set, Friction is 0
        /// and inertia stops after one timer step.
        /// </summary>
        [System.ComponentModel.DefaultValue(0.8)]
        public double Friction { get; set; }


        #region Fields


        /// <summary>
        /// True from an accepted press until release or until the mouse leaves.
        /// </summary>
        bool _isScrolling;

        Point _startPoint;
        /// <summary>
        /// Scroll offsets at the press. Each move is applied relative to these and to _startPoint
        /// rather than being accumulated.
        /// </summary>
        Point _offset;

        Point _lastPoint;
        Point _currentPoint;

        /// <summary>
        /// Smoothed movement per mouse move, in element units. During inertia it is also the step
        /// added on each tick.
        /// </summary>
        Vector _velocity;
        #endregion

        #region Methods

        protected override void AttachCore(ScrollViewer lmnt)
        {
            base.AttachCore(lmnt);
            if (null == lmnt)
            {
                return;
            }
            // Preview events tunnel, so this behavior sees presses and moves before child elements
            // can handle them.
            lmnt.PreviewMouseDown += OnMouseDown;
            lmnt.PreviewMouseMove += OnMouseMove;
            lmnt.QueryCursor += OnQueryCursor;
            lmnt.MouseLeave += OnMouseLeave;
            lmnt.MouseUp += OnMouseUp;
        }
        protected override void DettachCore(ScrollViewer lmnt)
        {
            base.DettachCore(lmnt);
            if (null == AffectedElement)
            {
                return;
            }
            lmnt.PreviewMouseDown -= OnMouseDown;
            lmnt.PreviewMouseMove -= OnMouseMove;
            lmnt.QueryCursor -= OnQueryCursor;
            lmnt.MouseLeave -= OnMouseLeave;
            lmnt.MouseUp -= OnMouseUp;
        }
       
        
        /// <summary>
        /// Only a WpfCanvas can deny. Without an active page the drag is always denied; once a drag
        /// is under way it is never denied. Otherwise it is denied when the mouse is off the active
        /// page, over top-level content, or over the selections Tooltul.
        /// </summary>
        private bool IsDeniedByWpfCanvas()
        {
            WpfCanvas.WpfCanvas wpfCanvas = AffectedElement as WpfCanvas.WpfCanvas;
            if (null == wpfCanvas)
            {
                return false;
            }
            if (null == wpfCanvas.ActivePage)
            {
                return true;
            }
            if (_isScrolling)
            {
                return false;
            }
            if (!wpfCanvas.ActivePage.IsMouseOver)
            {
                return true;
            }
            if (null != wpfCanvas.ContentManager.TopLevelUnderCursor)
            {
                return true;
            }

            Tooltul selectionsTooltul = Managers.Selection.Selections.GetSelectionsTooltul(wpfCanvas);
            if (null != selectionsTooltul)
            {
                if (selectionsTooltul.IsMouseOver)
                {
                    return true;
                }
            }
            return false;
        }

        void OnQueryCursor(object sender, QueryCursorEventArgs e)
        {
            // The drag cursor is shown only when the current modifiers equal ModifierKeys or a
            // drag is running. On a WpfCanvas it is shown only where a drag would be allowed.
            if (System.Windows.Input.Keyboard.Modifiers != ModifierKeys && !_isScrolling)
            {
                return;
            }
            if (AffectedElement is WpfCanvas.WpfCanvas)
            {
                if (!IsDeniedByWpfCanvas())
                {
                    e.Cursor = Cursor;
                }
                
            }
            else
            {
                e.Cursor = Cursor;
            }
        }

        /// <summary>
        /// Leaving the element ends the drag without inertia, unlike MouseUp.
        /// </summary>
        void OnMouseLeave(object sender, MouseEventArgs e)
        {
            _isScrolling = false;
            if (AffectedElement.IsMouseCaptured)
            {
                AffectedElement.ReleaseMouseCapture();
            }

        }
        void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Если есть инерция прокрутки, то закончить еэ
            EndKineticScroll();
            // IsInitiating decides from the modifiers and the button whether this press starts a
            // drag; other presses pass through unhandled.
            if (!IsInitiating(System.Windows.Input.Keyboard.Modifiers,e.ChangedButton))
            {
                return;
            }
            if (AffectedElement is WpfCanvas.WpfCanvas)
            {
                if (IsDeniedByWpfCanvas())
                {
                    return;
                }
            }
           
            _isScrolling = true;

            // Обнулить cкорости

            _velocity = Vectors.Empty;
            // Текущая позиция является стартовой позицией курсора
            _startPoint = e.GetPosition(AffectedElement);
            _lastPoint = _startPoint;
            _currentPoint = _startPoint;
            _offset = new Point(AffectedElement.HorizontalOffset, AffectedElement.VerticalOffset);
            AffectedElement.CaptureMouse();

            // Marking the press handled keeps child elements from also acting on it.
            e.Handled = true;
        }
        void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (!IsLoaded)
            {
                return;
            }
            if (!_isScrolling)
            {
                return;
            }

            // Stops any running inertia timer so it does not fight the drag.
            EndKineticScroll();

            _lastPoint = _currentPoint;
            // Определить текущую позицию курсора
            _currentPoint = e.GetPosition(AffectedElement);
            // Определить разницу в позиция курсора
            Point diff = Points.Subtract(_startPoint, _currentPoint);
            // Добавить разницу к точке исхода 
            Point pt = Points.Add(_offset, diff);
            // Прокрутить элемент
            AffectedElement.ScrollToHorizontalOffset(pt.X);
            AffectedElement.ScrollToVerticalOffset(pt.Y);
            // Определить скорость в момент прокрутки
            _velocity = _velocity * 0.381966 + (_lastPoint - _currentPoint) * 0.618033;
            e.Handled = true;
        }


        void OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (!_isScrolling)
            {
                return;
            }
            if (!IsLoaded)
            {
                return;
            }
            _isScrolling = false;
            if (AffectedElement.IsMouseCaptured)
            {
                AffectedElement.ReleaseMouseCapture();
            }
            // Inertia starts with whatever _velocity the last moves left. A release with no moves
            // has zero velocity, so the first tick ends it.
            BeginKineticScroll(Mouse.GetPosition(AffectedElement), _lastPoint);
            e.Handled = true;
        }
        private void BeginKineticScroll(Point currentPoint, Point lastPoint)
        {

            // The timer is keyed by this instance so EndKineticScroll kills exactly this timer.
            // HandleKineticScrolling runs every 20 ms at Render priority.
            TimerService.Run(TimeSpan.FromMilliseconds(20), DispatcherPriority.Render, new TimerServiceHandler(HandleKineticScrolling), this);

        }
        private void EndKineticScroll()
        {
            TimerService.Kill(this);
        }




        /// <summary>
        /// One inertia step. Returns false when the element is unloaded or the velocity length is 1
        /// or less. Otherwise it moves the offsets by the velocity, rounded to whole units, and
        /// returns true.
        /// </summary>
        private bool HandleKineticScrolling(object args)
        {
            if (!IsLoaded)
            {
                return false;
            }

            if (_velocity.Length <= 1)
            {
                return false;
            }

            double offsetX = AffectedElement.HorizontalOffset + _velocity.X;
            double offsetY = AffectedElement.VerticalOffset + _velocity.Y;
            AffectedElement.ScrollToHorizontalOffset((int)Math.Round(offsetX));
            AffectedElement.ScrollToVerticalOffset((int)Math.Round(offsetY));
            // Velocity shrinks by Friction on each tick, so with 0.8 a step of 10 becomes 8, 6.4,
            // 5.12 and so on until its length reaches 1.
            _velocity *= Friction;
            // A computed offset past either end reverses that component and shrinks it again. With
            // Friction 0.8, an X step of 10 past the right edge first decays to 8 and then becomes
            // -6.4.
            if ((offsetX < 0 || offsetX > AffectedElement.ExtentWidth - AffectedElement.ActualWidth))
            {
                _velocity.X *= -Friction;
            }
            if ((offsetY < 0 || offsetY > AffectedElement.ExtentHeight - AffectedElement.ActualHeight))
            {
                _velocity.Y *= -Friction;
            }
            return true;
        }

        #endregion





    }
}
