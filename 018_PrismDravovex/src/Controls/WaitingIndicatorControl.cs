/*
 * A templated waiting indicator with two styling properties: a caption that defaults to
 * DEFUALT_CAPTION and a RotateDuration that defaults to DEFAULT_DURATION_SECONDS seconds. It has
 * no logic beyond these defaults.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Prism.Dravovex.Controls
{
    public class WaitingIndicatorControl : Control
    {
        public const string DEFUALT_CAPTION = "Loading...";
        public const double DEFAULT_DURATION_SECONDS = 1.5;

        static WaitingIndicatorControl()
        {
            // Makes the theme style keyed by this type supply the template.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(WaitingIndicatorControl),
                new FrameworkPropertyMetadata(typeof(WaitingIndicatorControl)));
        }

        #region Supporting

        public static readonly DependencyProperty LoadingLabelProperty = DependencyProperty.Register(
            "LoadingLabel", 
            typeof(string),
            typeof(WaitingIndicatorControl), 
            new PropertyMetadata(DEFUALT_CAPTION));

        public string LoadingLabel
        {
            get { return (string)GetValue(LoadingLabelProperty); }
            set { SetValue(LoadingLabelProperty, value); }
        }

        /// <summary>
        /// The default is built from DEFAULT_DURATION_SECONDS once, at registration.
        /// </summary>
        public static readonly DependencyProperty RotateDurationProperty = DependencyProperty.Register(
            "RotateDuration",
            typeof(Duration),
            typeof(WaitingIndicatorControl),
            new PropertyMetadata(new Duration(TimeSpan.FromSeconds(DEFAULT_DURATION_SECONDS))));

        public Duration RotateDuration
        {
            get { return (Duration)GetValue(RotateDurationProperty); }
            set { SetValue(RotateDurationProperty, value); }
        }

        #endregion
    }
}
