// Licence details kept for OxygenLicense (see the stand-in note there): with no licence served,
// the property bag stays empty and the state stays NotValid.
using System;
using System.Collections.Generic;
using Prism.Runtime.Base.Online;

namespace Prism.Runtime.Base.Oxygen
{
    /// <summary>
    /// State and properties of the installation's licence. Properties are read by key
    /// (e.g. "email", "web_cntusrs"); a missing key gives the caller's default.
    /// </summary>
    public class OxygenLicensing
    {
        public enum State
        {
            Initialization,
            Valid,
            NotValid,
            Expired,
            ClockViolation,
            NegativeClockChangeLimitation,
            OxygenDown,
            OxygenNotFound,
            Hamachi,
            RenneTiaNetInvalidLicense,
            RenneTiaNetLicenseCheckedOutOfServer,
            RenneTiaNetLicenseExpired,
            RenneTiaNetLicenseServerDown
        }

        public delegate void ChangeStateEventHandler(State newState, State oldState, OxygenLicensing sender);

        /// <summary>
        /// What the licensing window shows when the licence is not usable: the state and the
        /// support address to write to.
        /// </summary>
        public class InvalidLicenseDetails
        {
            public InvalidLicenseDetails(State state, string url)
            {
                LicenseState = state;
                Url = url;
            }

            public State LicenseState { get; private set; }

            public string Url { get; private set; }
        }

        /// <summary>
        /// Days before expiry from which a valid licence counts as about to expire.
        /// </summary>
        private const int AboutToExpireDays = 14;

        private readonly Dictionary<string, object> _properties = new Dictionary<string, object>();

        private State _state = State.NotValid;

        public event ChangeStateEventHandler LicenseStateChange;

        public State LicenseState
        {
            get { return _state; }
            internal set
            {
                State old = _state;
                _state = value;
                if (old != value && LicenseStateChange != null)
                {
                    LicenseStateChange(value, old, this);
                }
            }
        }

        public string Email
        {
            get { return GetPropertyOrDefault("email", string.Empty); }
        }

        public string Company
        {
            get { return GetPropertyOrDefault("company", string.Empty); }
        }

        public string Brand
        {
            get { return GetPropertyOrDefault("brand", string.Empty); }
        }

        public string Account
        {
            get { return GetPropertyOrDefault("account", string.Empty); }
        }

        public bool IsTrial
        {
            get { return GetPropertyOrDefault("trial", false); }
        }

        public DateTime Updated
        {
            get { return GetPropertyOrDefault("updated", DateTime.MinValue); }
        }

        public DateTime Expires
        {
            get { return GetPropertyOrDefault("expires", DateTime.MinValue); }
        }

        public T GetPropertyOrDefault<T>(string key, T defaultValue)
        {
            object value;
            if (_properties.TryGetValue(key, out value) && value is T)
            {
                return (T)value;
            }
            return defaultValue;
        }

        /// <summary>
        /// First name of the licence holder, or an empty string when none is known.
        /// </summary>
        public string GetFirstNameOrDefault()
        {
            return GetPropertyOrDefault("firstname", string.Empty);
        }

        /// <summary>
        /// Whole days until expiry; 0 once expired or with no expiry known.
        /// </summary>
        public int GetDaysToExpiration()
        {
            return Math.Max(0, (int)(Expires - DateTime.Now).TotalDays);
        }

        public bool IsAboutToExpire()
        {
            return _state == State.Valid && GetDaysToExpiration() <= AboutToExpireDays;
        }

        /// <summary>
        /// Details for the licensing window, or null when the licence is valid and not about to
        /// expire.
        /// </summary>
        public InvalidLicenseDetails GetInvalidLicenseDetails()
        {
            if (_state == State.Valid && !IsAboutToExpire())
            {
                return null;
            }
            return new InvalidLicenseDetails(_state, Prism.Runtime.Common.Resources.Branding.Brand.Brand_supportEmail);
        }

        /// <summary>
        /// Opens the page where a licence is obtained or reactivated.
        /// </summary>
        public void ShowReactivateLicenseScreen()
        {
            OnlineServices.GotoGetLicense();
        }
    }
}
