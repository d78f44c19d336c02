/*
 * Shows details of an invalid license and offers four commands through a private Context object
 * set as the data context. The support, reactivate and account commands each start an action
 * through the licensing or online services and then close the window. The mail command leaves the
 * window open and is enabled only while the details carry a non-blank Url. The window focuses
 * itself on load, and a left-button press on its border lets the user drag it.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;

using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Base.Oxygen;

namespace Prism.Dravovex.Windows.Licensing
{
	public partial class LicensingWindow : Window
	{
		private class Context : BindableObject
		{
			/// <summary>
			/// Passes null to the BindableObject base. The full constructor chains here before
			/// assigning the commands.
			/// </summary>
			public Context()
				: base(null)
			{
			}

			/// <summary>
			/// The parameter order here is support, reactivate, account, url, which differs from
			/// the field order. The constructor call in LicensingWindow depends on this order.
			/// </summary>
			public Context(OxygenLicensing.InvalidLicenseDetails validator, GenericCommand supportCommand, GenericCommand reactivateCommand, GenericCommand accountCommand, GenericCommand urlCommand)
				: this()
			{
				Validator = validator;
				SupportCommand = supportCommand;
				ReactivateCommand = reactivateCommand;
				AccountCommand = accountCommand;
				UrlCommand = urlCommand;
			}

			private OxygenLicensing.InvalidLicenseDetails _validator;

			private GenericCommand _supportCommand;

			private GenericCommand _accountCommand;

			private GenericCommand _reactivateCommand;

			private GenericCommand _urlCommand;

			public OxygenLicensing.InvalidLicenseDetails Validator
			{
				get
				{
					return _validator;
				}
				set
				{
					UpdateOnChangeAndRaise(ref _validator, value, "Validator");
				}
			}

			public GenericCommand SupportCommand
			{
				get
				{
					return _supportCommand;
				}
				set
				{
					UpdateOnChangeAndRaise(ref _supportCommand, value, "SupportCommand");
				}
			}

			public GenericCommand AccountCommand
			{
				get
				{
					return _accountCommand;
				}
				set
				{
					UpdateOnChangeAndRaise(ref _accountCommand, value, "AccountCommand");
				}
			}

			public GenericCommand ReactivateCommand
			{
				get
				{
					return _reactivateCommand;
				}
				set
				{
					UpdateOnChangeAndRaise(ref _reactivateCommand, value, "ReactivateCommand");
				}
			}

			public GenericCommand UrlCommand
			{
				get
				{
					return _urlCommand;
				}
				set
				{
					UpdateOnChangeAndRaise(ref _urlCommand, value, "UrlCommand");
				}
			}
		}

		public LicensingWindow(OxygenLicensing.InvalidLicenseDetails validator)
		{
			InitializeComponent();
			// The arguments map positionally to support, reactivate, account and mail. The mail
			// command's CanExecute rereads DataContext on each query, so it follows later changes
			// to Validator.
			base.DataContext = new Context(validator,
				new GenericCommand((object o) => { DirectToSupport(); return null; }, (object o) => true),
				new GenericCommand((object o) => { Reactivate(); return null; }, (object o) => true),
				new GenericCommand((object o) => { DirectToAccount(); return null; }, (object o) => true),
				new GenericCommand((object o) => { MailTo(); return null; }, (object o) => base.DataContext is Context && !string.IsNullOrWhiteSpace(((Context)base.DataContext).Validator.Url)));
			// Once loaded, the window brings itself into view and takes keyboard focus.
			base.Loaded += delegate
			{
				BringIntoView();
				Focus();
			};
		}

		private void Reactivate()
		{
			OxygenLicense.Instance.Info.ShowReactivateLicenseScreen();
			Close();
		}

		private void DirectToAccount()
		{
			OnlineServices.GotoGetLicense();
			Close();
		}

		private void DirectToSupport()
		{
			OnlineServices.ContactSupport();
			Close();
		}

		private void MailTo()
		{
			// The Url value is used as the address after the mailto scheme. Unlike the other
			// actions, this one does not close the window.
			OnlineServices.BrowseTo("mailto:" + ((Context)base.DataContext).Validator.Url);
		}

		/// <summary>
		/// DragMove needs the left button to be down, which this handler's event guarantees.
		/// </summary>
		private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			DragMove();
		}
	}
}
