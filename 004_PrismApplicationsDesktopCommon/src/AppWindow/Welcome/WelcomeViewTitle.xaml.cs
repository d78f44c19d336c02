/*
 * Code-behind for a Welcome title control that exposes two static converters, one producing the
 * personalized title and one a time-of-day greeting.
 */
#region Namespaces

using System;
using System.Windows.Controls;
using Prism.Dravovex;

#endregion

namespace Prism.Applications.Desktop.Common.AppWindow.Welcome
{
    /// <summary>
    /// Interaction logic for WelcomeViewTitle.xaml
    /// </summary>
    public partial class WelcomeViewTitle : UserControl
    {
        #region Construction

        public WelcomeViewTitle()
        {
            InitializeComponent();
        }
        #endregion

        #region Converts

        public static GenericConverter<object, string> TitleProvider  = new GenericConverter<object, string>(args=>
            {
                var name = OxygenLicense.Instance.Info.GetFirstNameOrDefault();
                // WelcomeTitle is the format string and the licensed first name fills {0}; the
                // converter ignores its input.
                return string.Format(WelcomeResources.WelcomeTitle, name);
            });

        public static GenericConverter<object, string> GreetingProvider  = new GenericConverter<object, string>(args=>
            {
                var h = DateTime.Now.Hour;

                string key = null;
                // Uses the local clock hour: 0 to 5 and 23 give GoodNight, 6 to 7 GoodDawn, 8 to
                // 12 GoodMorning, 13 to 17 GoodAfternoon, 18 to 22 GoodEvening, so 13:30 gives
                // GoodAfternoon.
                if (h >= 0 && h <= 5 || h >= 23 && h <= 24)
                    key = WelcomeResources.GoodNight;
                else if (h <= 7)
                    key = WelcomeResources.GoodDawn;
                else if (h <= 12)
                    key = WelcomeResources.GoodMorning;
                else if (h <= 17)
                    key = WelcomeResources.GoodAfternoon;
                else if (h <= 22)
                    key = WelcomeResources.GoodEvening;

                return key;
            });
        #endregion
    }
}
