/*
 * Code-behind for the welcome screen's main view. It provides two converters for bindings: a title
 * built from the licensee's first name and a greeting chosen from the current local hour. It also
 * keeps only the selected tab's content visible.
 */
namespace Prism.Applications.Desktop.Common.AppWindow.Welcome
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using Prism.Runtime.Base;
    using Prism.Dravovex;

    /// <summary>
    /// Interaction logic for WelcomeMainView.xaml
    /// </summary>
    public partial class WelcomeMainView : UserControl
    {
        public static GenericConverter<object, string> TitleProvider = new GenericConverter<object, string> (
            delegate(GenericConverterArgs<object> args)	
            {
                // Falls back to a default when no first name is available, so the title format
                // always gets a value.
                string name = OxygenLicense.Instance.Info.GetFirstNameOrDefault();
			    return string.Format( WelcomeResources.WelcomeTitle, name );
		    }
        );

        public static GenericConverter<object, string> GreetingProvider = new GenericConverter<object, string>(
            delegate(GenericConverterArgs<object> args)
            {
                // DateTime.Now.Hour ranges from 0 to 23, and every hour maps to exactly one
                // greeting: 23 and 0–5 night, 6–7 dawn, 8–12 morning, 13–17 afternoon, 18–22
                // evening. For example, hour 7 fails the first test and matches hour <= 7, giving
                // dawn.
                int hour = DateTime.Now.Hour;

                string greet = null;
                if (hour >= 0 && hour <= 5 || hour >= 23 && hour <= 24)
                {
                    greet = WelcomeResources.GoodNight;
                }
                else if (hour <= 7)
                {
                    greet = WelcomeResources.GoodDawn;
                }
                else if (hour <= 12)
                {
                    greet = WelcomeResources.GoodMorning;
                }
                else if (hour <= 17)
                {
                    greet = WelcomeResources.GoodAfternoon;
                }
                else if (hour <= 22)
                {
                    greet = WelcomeResources.GoodEvening;
                }

                return greet;
            }
        );

        public WelcomeMainView()
        {
            this.InitializeComponent();
        }

        private void HandleMainTabSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged is a routed event that also bubbles up from selectors nested inside
            // the tabs. Only changes raised by the tab control itself are handled.
            if(!ReferenceEquals(e.OriginalSource, this.tabs))
            {
                return;
            }

            TabItem selectedItem = null;

            if(this.tabs.SelectedItem is TabItem)
            {
                selectedItem = (TabItem)this.tabs.SelectedItem;
                FrameworkElement element = selectedItem.Content as FrameworkElement;
                if(element != null)
                {
                    element.Visibility = Visibility.Visible;
                }
            }

            // Every tab except the selected one has its content collapsed, so hidden tab content
            // takes no layout space.
            System.Collections.Generic.IEnumerable<FrameworkElement> otherTabElements = from tab in this.tabs.Items.OfType<TabItem>()
                                                                                        where !ReferenceEquals(tab, selectedItem) && tab.Content is FrameworkElement
                                                                                        select (FrameworkElement)tab.Content;

            foreach(var element in otherTabElements)
            {
                element.Visibility = Visibility.Collapsed;
            }
        }
    }
}
