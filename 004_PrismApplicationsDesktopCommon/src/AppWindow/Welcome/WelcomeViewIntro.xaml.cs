/*
 * Shows the welcome intro. Static converters supply a title containing the licensed user's first
 * name and a greeting chosen from the local hour. The next button marks the intro as skipped and
 * asks the enclosing transition panel to switch views.
 */
using Prism.Runtime.Base;
using Prism.Dravovex;
using Prism.Dravovex.Controls;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Prism.Applications.Desktop.Common.AppWindow.Welcome
{
	/// <summary>
	/// Interaction logic for WelcomeViewIntro.xaml
	/// </summary>
	public partial class WelcomeViewIntro : UserControl
	{
		public static GenericConverter<object, string> TitleProvider = new GenericConverter<object, String>(
				args =>
				{
					string firstName = OxygenLicense.Instance.Info.GetFirstNameOrDefault();
					return string.Format(WelcomeResources.WelcomeTitle, firstName);
				}
			);

		public static GenericConverter<object, string> GreetingProvider = new GenericConverter<object, String>(
				args =>
				{
					int hour = DateTime.Now.Hour;
					string greeting = null;
					// Hours 0–5 and 23 give night, 6–7 dawn, 8–12 morning, 13–17 afternoon and
					// 18–22 evening; for example, 7 fails the first test and then meets hour <= 7,
					// so it gives dawn.
					if ((hour >= 0 && hour <= 5) || (hour >= 23 && hour <= 24))
						greeting = WelcomeResources.GoodNight;
					else if (hour <= 7)
						greeting = WelcomeResources.GoodDawn;
					else if (hour <= 12)
						greeting = WelcomeResources.GoodMorning;
					else if (hour <= 17)
						greeting = WelcomeResources.GoodAfternoon;
					else if (hour <= 22)
						greeting = WelcomeResources.GoodEvening;

					return greeting;
				}
			);

		public WelcomeViewIntro()
		{
			InitializeComponent();
		}

		void HandleNextButtonClick(object sender, RoutedEventArgs e)
		{
			((WelcomeViewModel)this.DataContext).IsIntroSkipped = true;

			// Walks up the visual tree to the TransitionPanel named mainTransitionPanel, so this
			// view must be hosted inside that panel.
			var panel = DependencyTools.FindAncestor<TransitionPanel>(this, p => p.Name.Equals("mainTransitionPanel"));
			SlideTransition transition = new SlideTransition();
			// A zero duration with sliding turned off leaves only the fade flags set for the
			// switch to the next view.
			transition.Duration = TimeSpan.FromMilliseconds(0);
			transition.Direction = SlideDirection.RightToLeft;
			transition.FadeSource = true;
			transition.FadeTarget = true;
			transition.SlideSource = false;
			transition.SlideTarget = false;
			panel.RunTransitionCommand.Execute(transition);
		}
	}
}
