/*
 * Attached properties that make any FrameworkElement grow uniformly while the mouse is over it and
 * shrink back when it leaves. Setting IsScaledOnMouseEnter to true installs a fresh ScaleTransform
 * as the element's RenderTransform, registers it as "GlobalScale" in a NameScope owned by the
 * element, and subscribes to IsMouseOver changes. Each IsMouseOver change builds a new storyboard
 * that targets "GlobalScale" by name on both axes, so the name registration must happen before the
 * first hover. MouseEnterScaleValue is read only when a storyboard is built, so a new value takes
 * effect at the next enter or leave.
 */
namespace Prism.Dravovex.Controls
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Markup;

    using Prism.Dravovex.Animations;
    using Prism.Dravovex.Functions;

    using fAnimation = Prism.Dravovex.Animations.fAnimation;

    public static class MouseGuesstures
    {
        /// <summary>
        /// Defaults to false; its change callback does all setup when it becomes true and undoes it
        /// when it returns to false.
        /// </summary>
        public static readonly DependencyProperty IsScaledOnMouseEnterProperty = DependencyProperty.RegisterAttached("IsScaledOnMouseEnter",
                                                                                                              typeof(bool), 
                                                                                                              typeof(MouseGuesstures),
                                                                                                              new FrameworkPropertyMetadata(false, IsScaledOnMouseEnterChanged));

        /// <summary>
        /// Defaults to 1.0, so an element that only enables IsScaledOnMouseEnter animates from 1.0
        /// to 1.0 and shows no visible change.
        /// </summary>
        public static readonly DependencyProperty MouseEnterScaleValueProperty = DependencyProperty.RegisterAttached("MouseEnterScaleValue",
                                                                                                                     typeof(double),
                                                                                                                     typeof(MouseGuesstures),
                                                                                                                     new FrameworkPropertyMetadata(1.0d));

        #region IsScaledOnMouseEnterProperty

        /// <summary>
        /// Because the default is false, this callback runs with false only after an earlier true,
        /// so the else branch always finds the name and subscription it removes.
        /// </summary>
        private static void IsScaledOnMouseEnterChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var lmnt = d as FrameworkElement;
            
            if((bool)e.NewValue == true)
            {
                // Replaces any RenderTransform the element already had; a new ScaleTransform
                // starts at scale 1, so nothing changes until the mouse enters.
                lmnt.RenderTransform = new ScaleTransform();
                // Gives each element its own name scope, so every element can register
                // "GlobalScale" without collisions, and BeginStoryboard on the element resolves
                // the target name there.
                NameScope.SetNameScope(lmnt, new NameScope());
                lmnt.RegisterName("GlobalScale", lmnt.RenderTransform);
                // The same static handler is removed in the else branch, so subscriptions stay
                // paired per element.
                DependencyPropertyDescriptor.FromProperty(UIElement.IsMouseOverProperty, typeof(FrameworkElement))
                                            .AddValueChanged(lmnt, IsMouseOverPropertyChanged);
            }
            else
            {
                DependencyPropertyDescriptor.FromProperty(UIElement.IsMouseOverProperty, typeof(FrameworkElement))
                                            .RemoveValueChanged(lmnt, IsMouseOverPropertyChanged);
                lmnt.UnregisterName("GlobalScale");
                // Resetting to Identity also discards any scale that a HoldEnd animation left on
                // the removed ScaleTransform.
                lmnt.RenderTransform = Transform.Identity;
            }
        }
            
        public static bool GetIsScaledOnMouseEnter(DependencyObject d)
        {
            return (bool)d.GetValue(MouseGuesstures.IsScaledOnMouseEnterProperty);
        }

        public static void SetIsScaledOnMouseEnter(DependencyObject d, bool value)
        {
            d.SetValue(MouseGuesstures.IsScaledOnMouseEnterProperty, value);
        }

        #endregion IsScaledOnMouseEnterProperty

        #region MouseEnterScaleValueProperty

        public static double GetMouseEnterScaleValue(DependencyObject d)
        {
            return (double)d.GetValue(MouseGuesstures.MouseEnterScaleValueProperty);
        }

        public static void SetMouseEnterScaleValue(DependencyObject d, double value)
        {
            d.SetValue(MouseGuesstures.MouseEnterScaleValueProperty, value);
        }

        #endregion MouseEnterScaleValueProperty

        /// <summary>
        /// Returns an empty storyboard when scaling is off; IsMouseOverPropertyChanged checks for
        /// that and starts nothing.
        /// </summary>
        private static Storyboard BuildMouseInStoryboard(FrameworkElement lmnt)
        {
            Storyboard sb = new Storyboard();

            if(GetIsScaledOnMouseEnter(lmnt) == true)
            {
                Double toVal = GetMouseEnterScaleValue(lmnt);

                // X and Y receive identical arguments, so the scale stays uniform;
                // BuildMouseOutStoryboard swaps the first two and passes 150 instead of 100.
                fAnimation animScaleX = new fAnimation(1.0d, toVal, 100.0d, new sqrt_sin0to90());
                // HoldEnd keeps the element at the entered scale after the animation finishes, for
                // as long as the pointer stays over it.
                animScaleX.FillBehavior = FillBehavior.HoldEnd;

                Storyboard.SetTargetName(animScaleX, "GlobalScale");
                Storyboard.SetTargetProperty(animScaleX, new PropertyPath(ScaleTransform.ScaleXProperty));

                fAnimation animScaleY = new fAnimation(1.0d, toVal, 100.0d, new sqrt_sin0to90());
                animScaleY.FillBehavior = FillBehavior.HoldEnd;

                Storyboard.SetTargetName(animScaleY, "GlobalScale");
                Storyboard.SetTargetProperty(animScaleY, new PropertyPath(ScaleTransform.ScaleYProperty));

                sb.Children.Add(animScaleX);
                sb.Children.Add(animScaleY);
                
            }
            return sb;
        }

        private static Storyboard BuildMouseOutStoryboard(FrameworkElement lmnt)
        {
            Storyboard sb = new Storyboard();

            if (GetIsScaledOnMouseEnter(lmnt) == true)
            {
                Double toVal = GetMouseEnterScaleValue(lmnt);

                fAnimation animScaleX = new fAnimation(toVal,1.0d,  150d, new sqrt_sin0to90());
                animScaleX.FillBehavior = FillBehavior.HoldEnd;

                Storyboard.SetTargetName(animScaleX, "GlobalScale");
                Storyboard.SetTargetProperty(animScaleX, new PropertyPath(ScaleTransform.ScaleXProperty));

                fAnimation animScaleY = new fAnimation(toVal, 1.0d, 150d, new sqrt_sin0to90());
                animScaleY.FillBehavior = FillBehavior.HoldEnd;

                Storyboard.SetTargetName(animScaleY, "GlobalScale");
                Storyboard.SetTargetProperty(animScaleY, new PropertyPath(ScaleTransform.ScaleYProperty));

                sb.Children.Add(animScaleX);
                sb.Children.Add(animScaleY);
            }
            return sb;
        }
        
        /// <summary>
        /// Reads IsMouseOver again rather than tracking state, so each change picks the enter or
        /// leave storyboard from the current value.
        /// </summary>
        private static void IsMouseOverPropertyChanged(object sender, EventArgs e)
        {
            var lmnt = sender as FrameworkElement;
            Storyboard animSb = null;

            if (lmnt.IsMouseOver)
            {
                animSb = MouseGuesstures.BuildMouseInStoryboard(lmnt);
            }
            else
            {
                animSb = MouseGuesstures.BuildMouseOutStoryboard(lmnt);
            }

            if (animSb.Children.Count == 0)
            {
                return;
            }
            // BeginStoryboard uses SnapshotAndReplace by default, so a leave that comes mid-enter
            // replaces the running scale animations.
            lmnt.BeginStoryboard(animSb);
        }

        private static void ActualSizePropertyChanged(object sender, EventArgs e)
        {
            
        }
    }
}
