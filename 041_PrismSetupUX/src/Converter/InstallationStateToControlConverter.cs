/*
 * Maps an InstallationState value from a binding to the WPF user control to show for that step of
 * setup. Each control lives in a static field and is created by its property on first request.
 * Every converter instance therefore shares one control per type, and a control keeps its state
 * when its step is shown again. Convert does the lookup; ConvertBack is not supported, so the
 * binding must be one-way.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Prism.Setup.UX.View;
using Prism.Setup.UX.ViewModel;

namespace Prism.Setup.UX.Converter
{
	public class InstallationStateToControlConverter : IValueConverter
	{
		/// <summary>
		/// These fields are static, so the cached controls outlive any single converter instance
		/// and are shared by every binding that uses this converter type. The caching properties
		/// below are the only code shown that fills them.
		/// </summary>
		private static AdvanceUserControl _cachedDetectedControl;

		private static WelcomeScreenUserControl _welcomeScreenUserControl;

		private static RepairUserControl _repairUserControl;

		private static WelcomeUserControl _welcomeUserControl;

		private static InstallationApplyingControl _cachedApplyingControl;

		private static UpgradeUserControl _upgradeUserControl;

		private static LicenseUserControl _licenseUserControl;

		private static CheckingComponentsControl _checkingComponentsControl;

		private static UninstallPreUserControl _uninstallPreUserControl;

		private static UninstallingUserControl _uninstallingUserControl;

		private static InstallationCompleteControl _installationCompleteControl;

		private static InstallationFailedUserControl _installationFailedUserControl;

		private static CancelInstallationUserControl _cancelInstallationUserControl;

		public LicenseUserControl LicenseUserControl
		{
			get
			{
				// The cast to object forces a reference comparison, so no equality operator on the
				// control type takes part. The first get builds the control on the calling thread,
				// which is the binding's thread when reached through Convert, and later gets
				// return that same instance.
				if ((object)_licenseUserControl == null)
				{
					_licenseUserControl = new LicenseUserControl();
				}
				return _licenseUserControl;
			}
		}

		public WelcomeScreenUserControl WelcomeScreenUserControl
		{
			get
			{
				if ((object)_welcomeScreenUserControl == null)
				{
					_welcomeScreenUserControl = new WelcomeScreenUserControl();
				}
				return _welcomeScreenUserControl;
			}
		}

		public CheckingComponentsControl CheckingComponentsControl
		{
			get
			{
				if ((object)_checkingComponentsControl == null)
				{
					_checkingComponentsControl = new CheckingComponentsControl();
				}
				return _checkingComponentsControl;
			}
		}

		public UninstallPreUserControl UninstallPreUserControl
		{
			get
			{
				if ((object)_uninstallPreUserControl == null)
				{
					_uninstallPreUserControl = new UninstallPreUserControl();
				}
				return _uninstallPreUserControl;
			}
		}

		public UninstallingUserControl UninstallingUserControl
		{
			get
			{
				if ((object)_uninstallingUserControl == null)
				{
					_uninstallingUserControl = new UninstallingUserControl();
				}
				return _uninstallingUserControl;
			}
		}

		public InstallationCompleteControl InstallationCompleteControl
		{
			get
			{
				if ((object)_installationCompleteControl == null)
				{
					_installationCompleteControl = new InstallationCompleteControl();
				}
				return _installationCompleteControl;
			}
		}

		public InstallationFailedUserControl InstallationFailedUserControl
		{
			get
			{
				if ((object)_installationFailedUserControl == null)
				{
					_installationFailedUserControl = new InstallationFailedUserControl();
				}
				return _installationFailedUserControl;
			}
		}

		public CancelInstallationUserControl CancelInstallationUserControl
		{
			get
			{
				if ((object)_cancelInstallationUserControl == null)
				{
					_cancelInstallationUserControl = new CancelInstallationUserControl();
				}
				return _cancelInstallationUserControl;
			}
		}

		public AdvanceUserControl CachedDetectedControl
		{
			get
			{
				if ((object)_cachedDetectedControl == null)
				{
					_cachedDetectedControl = new AdvanceUserControl();
				}
				return _cachedDetectedControl;
			}
		}

		public RepairUserControl RepairUserControl
		{
			get
			{
				if ((object)_repairUserControl == null)
				{
					_repairUserControl = new RepairUserControl();
				}
				return _repairUserControl;
			}
		}

		public WelcomeUserControl WelcomeUserControl
		{
			get
			{
				if ((object)_welcomeUserControl == null)
				{
					_welcomeUserControl = new WelcomeUserControl();
				}
				return _welcomeUserControl;
			}
		}

		/// <summary>
		/// Returned for the Applying state. Because the instance is cached, whatever this control
		/// displays carries over if Applying is reached more than once.
		/// </summary>
		public InstallationApplyingControl CachedApplyingControl
		{
			get
			{
				if ((object)_cachedApplyingControl == null)
				{
					_cachedApplyingControl = new InstallationApplyingControl();
				}
				return _cachedApplyingControl;
			}
		}

		public UpgradeUserControl UpgradeUserControl
		{
			get
			{
				if ((object)_upgradeUserControl == null)
				{
					_upgradeUserControl = new UpgradeUserControl();
				}
				return _upgradeUserControl;
			}
		}

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Null, DependencyProperty.UnsetValue and any value that is not an InstallationState
			// all yield null, so the bound content is left empty instead of throwing.
			if (value == null || Equals(value, DependencyProperty.UnsetValue) || !(value is InstallationState))
			{
				return null;
			}
			InstallationState i = (InstallationState)value;
			// Each listed state returns one cached control or null. Any state not listed below,
			// such as (InstallationState)999 cast from a number, falls to the default branch and
			// throws InvalidCastException instead of returning null.
			switch (i)
			{
			default:
				throw new InvalidCastException();
			// None, Initializing, Uninstaled and Closed return null, so the host has no control to
			// display for those states.
			case InstallationState.None:
				return null;
			case InstallationState.PreWelcomeScreen:
				return WelcomeScreenUserControl;
			case InstallationState.Registration:
				return LicenseUserControl;
			case InstallationState.Checking:
				return CheckingComponentsControl;
			case InstallationState.Initializing:
				return null;
			case InstallationState.Uninstall:
				return UninstallPreUserControl;
			case InstallationState.Uninstalling:
				return UninstallingUserControl;
			case InstallationState.DetectedAbsent:
				return WelcomeUserControl;
			case InstallationState.DetectedNewer:
				return UpgradeUserControl;
			case InstallationState.DetectedPresent:
				return RepairUserControl;
			case InstallationState.AdvanceInstallation:
				return CachedDetectedControl;
			case InstallationState.Applying:
				return CachedApplyingControl;
			case InstallationState.Applied:
				return InstallationCompleteControl;
			case InstallationState.Failed:
				return InstallationFailedUserControl;
			case InstallationState.Cancel:
				return CancelInstallationUserControl;
			case InstallationState.Uninstaled:
			case InstallationState.Closed:
				return null;
			}
		}

		/// <summary>
		/// Only source-to-target conversion works; a TwoWay or OneWayToSource binding that pushes a
		/// value back through this converter gets NotSupportedException.
		/// </summary>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
