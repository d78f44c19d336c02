/*
 * Animates a switch between two brush snapshots by sliding and fading them. CreateContainer
 * supplies a clipping Grid. CreateStoryBoard places two rectangles in that Grid, one painted with
 * the source brush and one with the target brush, and animates their TranslateTransform offsets
 * and fill opacity over Duration. Direction picks the axis and sign of the slide, and the distance
 * is the owner panel's current width or height. The four flags decide which of the four animations
 * go into the returned storyboard.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Threading;
using Prism.Dravovex.Functions;
using Prism.Dravovex.Animations;
using Prism.Dravovex.Controls;
using Prism.Dravovex;

namespace Prism.Dravovex.Controls
{
    public class SlideTransition : TransitionBase
    {
        /// <summary>
        /// By default the source stays in place and only fades out, while the target both slides in
        /// and fades in.
        /// </summary>
        public SlideTransition()
        {
            SlideSource = false;
            SlideTarget = true;
            FadeSource = true;
            FadeTarget = true;
        }

        /// <summary>
        /// These paths are resolved against each rectangle. X and Y reach the TranslateTransform
        /// that CreateSlidingElement installs, and the opacity path reaches the rectangle's fill.
        /// </summary>
        private static readonly PropertyPath XPropertyPath =
               new PropertyPath("(Rectangle.RenderTransform).(TranslateTransform.X)");

        private static readonly PropertyPath YPropertyPath =
         new PropertyPath("(Rectangle.RenderTransform).(TranslateTransform.Y)");

        private static readonly PropertyPath OpacityPropertyPath =
          new PropertyPath("(Rectangle.Fill).(VisualBrush.Opacity)");








        /// <summary>
        /// Each rectangle gets its own TranslateTransform so that XPropertyPath and YPropertyPath
        /// have something to resolve against.
        /// </summary>
        private Rectangle CreateSlidingElement(Brush fill)
        {
            return new Rectangle
            {
                RenderTransform = new TranslateTransform(),
                Fill = fill
            };

            
        }


        /// <summary>
        /// Runs from the from value to the to value on the rectangle's fill opacity using the
        /// sqrt_sin0to90 function. CreateSlideAnimation differs only in its sin0to90 function and
        /// the path the caller supplies. Both target the rectangle directly and take the
        /// transition's Duration.
        /// </summary>
        private fAnimation CreateFadeAnimation(Rectangle lmnt, double from, double to)
        {
            fAnimation anim = new fAnimation
            {
                Function = new sqrt_sin0to90(),
                Duration = this.Duration
            };
            anim.SetValue(Storyboard.TargetProperty, lmnt);
            anim.SetValue(Storyboard.TargetPropertyProperty, OpacityPropertyPath);
            anim.From = from;
            anim.To = to;
            return anim;
        }

        private fAnimation CreateSlideAnimation(Rectangle lmnt, PropertyPath propertyPath, double from, double to)
        {
            

            fAnimation anim = new fAnimation
            {
                Function = new sin0to90(),
                Duration = this.Duration
            };
            anim.SetValue(Storyboard.TargetProperty, lmnt);
            anim.SetValue(Storyboard.TargetPropertyProperty, propertyPath);
            anim.From = from;
            anim.To = to;
            return anim;
        }

        


        public bool FadeSource { get; set; }
        public bool FadeTarget { get; set; }

        public bool SlideSource { get; set; }
        public bool SlideTarget { get; set; }

        public SlideDirection Direction {get;set;}

        protected override FrameworkElement CreateContainer()
        {
            return new Grid { ClipToBounds = true };
        }
        protected override Storyboard CreateStoryBoard(TransitionPanel owner, FrameworkElement transitionContainer, Brush sourceBrush, Brush targetBrush)
        {

            // The target is added after the source, so the Grid draws it above the source while
            // both are moving.
            Rectangle source = CreateSlidingElement(sourceBrush);
            Rectangle target = CreateSlidingElement(targetBrush);

            ((Grid)transitionContainer).Children.Add(source);
            ((Grid)transitionContainer).Children.Add(target);
            fAnimation slideSource = null;
            fAnimation slideTarget = null;
            fAnimation fadeSource = CreateFadeAnimation(source, 1, 0);
            fAnimation fadeTarget = CreateFadeAnimation(target, 0, 1);
            // Distances come from the owner panel, not the container. Example: LeftToRight with
            // ActualWidth 400 moves the source X from 0 to 400, so it leaves to the right, and the
            // target X from -400 to 0, so it arrives from the left. BottomToTop with ActualHeight
            // 300 moves the source from 0 to -300 and the target from 300 to 0.
            switch (Direction)
            {
                case SlideDirection.LeftToRight:
                    {
                        slideSource = CreateSlideAnimation(source, XPropertyPath, 0, owner.ActualWidth);
                        slideTarget = CreateSlideAnimation(target, XPropertyPath, -owner.ActualWidth, 0);
                        break;
                    }
                case SlideDirection.RightToLeft:
                    {
                        slideSource = CreateSlideAnimation(source, XPropertyPath, 0, -owner.ActualWidth);
                        slideTarget = CreateSlideAnimation(target, XPropertyPath, owner.ActualWidth, 0);
                        break;
                    }

                case SlideDirection.TopToBottom:
                    {
                        slideSource = CreateSlideAnimation(source, YPropertyPath, 0, owner.ActualHeight);
                        slideTarget = CreateSlideAnimation(target, YPropertyPath, -owner.ActualHeight, 0);
                        break;
                    }
                case SlideDirection.BottomToTop:
                    {
                        slideSource = CreateSlideAnimation(source, YPropertyPath, 0, -owner.ActualHeight);
                        slideTarget = CreateSlideAnimation(target, YPropertyPath, owner.ActualHeight, 0);
                        break;
                    }
            }

            // All animations are built before the flags are read. Only those whose flag is true
            // become storyboard children, so with every flag false the storyboard is empty.
            Storyboard sb = new Storyboard();
            if (SlideSource)
            {
                sb.Children.Add(slideSource);
            }
            if (FadeSource)
            {
                sb.Children.Add(fadeSource);
            }
            if (SlideTarget)
            {

                sb.Children.Add(slideTarget);
            }
            if (FadeTarget)
            {

                sb.Children.Add(fadeTarget);
            }

            return sb;
        }
    }


}
