/*
 * Hosts the welcome screen as a WPF user control whose Model dependency property becomes the
 * control's DataContext when it is set, so XAML bindings resolve against the WelcomeViewModel. A
 * shared converter supplies the footer text.
 */
using Prism.Runtime.Base;
using Prism.Dravovex;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Prism.Applications.Desktop.Common.AppWindow.Welcome
{
	/// <summary>
	/// Interaction logic for WelcomeView.xaml
	/// </summary>
	public partial class WelcomeView : UserControl
	{
        #region members

        /// <summary>
        /// Registered with a null default and a change callback, so assigning a different value
        /// runs HandleModelChanged.
        /// </summary>
        public static readonly DependencyProperty ModelProperty = DependencyProperty.Register("Model", typeof(WelcomeViewModel), typeof(WelcomeView), new PropertyMetadata(null, HandleModelChanged));

        public static GenericConverter<object, String> FooterTextProvider = new GenericConverter<Object, String>(args => AppStatics.Copyright);

        #endregion

        #region public properties

        public WelcomeViewModel Model
        {
            get { return (WelcomeViewModel)GetValue(ModelProperty); }
            set { SetValue(ModelProperty, value); }
        }

        #endregion

        #region constructor

        public WelcomeView()
		{
			this.InitializeComponent();
			
		}

        #endregion

        #region private methods

        /// <summary>
        /// Assigning null as Model also sets DataContext to null, which leaves the bindings without
        /// a source.
        /// </summary>
        private static void HandleModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            WelcomeView view = (WelcomeView)d;
            view.DataContext = e.NewValue;
        }

        #endregion
    }
}
