/*
 * Declares a templated control that takes its look from a default style keyed to its own type. It
 * exposes a caption string and a rotation Duration as dependency properties for that template to
 * bind to.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Prism.Setup.UX.Controls
{
    public class WaitingIndicatorControl : Control
    {
        /// <summary>
        /// Caption used whenever LoadingLabel has not been set.
        /// </summary>
        public const string DEFUALT_CAPTION = "Waiting...";
        public const double DEFAULT_DURATION_SECONDS = 1.5;

        /// <summary>
        /// Registered with the default caption, so a fresh instance reads "Waiting..." without any
        /// assignment.
        /// </summary>
        public static readonly DependencyProperty LoadingLabelProperty = DependencyProperty.Register(
            "LoadingLabel",
            typeof(string),
            typeof(WaitingIndicatorControl),
            new PropertyMetadata(DEFUALT_CAPTION));

        static WaitingIndicatorControl()
        {
            // Makes WPF look up the style keyed by this type instead of inheriting Control's.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(WaitingIndicatorControl), new FrameworkPropertyMetadata(typeof(WaitingIndicatorControl)));
        }

        public WaitingIndicatorControl()
        {
        }

        public string LoadingLabel
        {
            get { return (string) GetValue(LoadingLabelProperty); }
            set { SetValue(LoadingLabelProperty, value); }
        }

        /// <summary>
        /// Defaults to 1.5 seconds per rotation when not set.
        /// </summary>
        public static readonly DependencyProperty RotateDurationProperty = DependencyProperty.Register(
            "RotateDuration",
            typeof(Duration),
            typeof(WaitingIndicatorControl),
            new PropertyMetadata(new Duration(TimeSpan.FromSeconds(DEFAULT_DURATION_SECONDS))));

        public Duration RotateDuration
        {
            get { return (Duration) GetValue(RotateDurationProperty); }
            set { SetValue(RotateDurationProperty, value); }
        }
    }
}
