/*
 * Exposes web licensing limits and license status. The status properties read OxygenLicense on
 * every access. UserLimit, AllowAnonymous and CanRebrand are copied in by Init: once from the
 * static constructor, and again under syncroot whenever the license state changes.
 */
using System;
using System.Threading;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Oxygen;
using Prism.Runtime.Base.Tools;

namespace Prism.Web
{
	public static class License
	{
		/// <summary>
		/// Keys of the license properties that Init reads.
		/// </summary>
		private const string CountUsersAtt = "web_cntusrs";

		private const string CanRebrandAtt = "web_rbrnd";

		private const string AllowAnonymousAtt = "web_anonyms";

		private static object syncroot;

		public static string MachineId => MachineID.Value;

		public static int UserLimit { get; private set; }

		public static bool AllowAnonymous { get; private set; }

		public static bool CanRebrand { get; private set; }

		public static bool IsValid => OxygenLicense.Instance.HasValidLicense;

		public static bool HasLicense => IsValid;

		public static DateTime? ExpirationDate => OxygenLicense.Instance.Info.Expires;

		public static int DaysLeft => OxygenLicense.Instance.Info.GetDaysToExpiration();

		public static bool IsExpired => OxygenLicense.Instance.State == OxygenLicensing.State.Expired;

		public static bool IsTrial => OxygenLicense.Instance.Info.IsTrial;

		static License()
		{
			syncroot = new object();
			OxygenLicense.Instance.Info.LicenseStateChange += HandleLicenseChanged;
			Init();
		}

		private static void Init()
		{
			// Without a license requirement the limits are fixed: 9999 users, with anonymous
			// access and rebranding allowed.
			if (!AppStatics.IsLicenseRequired)
			{
				UserLimit = 9999;
				AllowAnonymous = true;
				CanRebrand = true;
			}
			else
			{
				// Missing properties fall back to zero users, no anonymous access and no
				// rebranding.
				UserLimit = OxygenLicense.Instance.Info.GetPropertyOrDefault("web_cntusrs", 0);
				AllowAnonymous = OxygenLicense.Instance.Info.GetPropertyOrDefault("web_anonyms", false);
				CanRebrand = OxygenLicense.Instance.Info.GetPropertyOrDefault("web_rbrnd", false);
			}
		}

		private static void HandleLicenseChanged(OxygenLicensing.State newState, OxygenLicensing.State oldState, OxygenLicensing sender)
		{
			bool lockTaken = false;
			object obj = default(object);
			try
			{
				Monitor.Enter(obj = syncroot, ref lockTaken);
				Init();
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(obj);
				}
			}
		}
	}
}
