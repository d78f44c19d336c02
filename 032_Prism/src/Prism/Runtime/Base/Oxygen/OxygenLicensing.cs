using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Base.Tools;

namespace Prism.Runtime.Base.Oxygen
{
    /// <summary>
    /// State and properties of the installation's licence. Properties are read by key
    /// (e.g. "email", "web_cntusrs"); a missing key gives the caller's default.
    /// The licence text is the one Prism.Licensing keeps in the licence file: the licence
    /// elements under one root element, encrypted with the machine id.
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

        private volatile Dictionary<string, object> _properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        private State _state = State.Initialization;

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
            if (!_properties.TryGetValue(key, out value))
            {
                return defaultValue;
            }
            if (value is T)
            {
                return (T)value;
            }
            // Licence elements are kept as their text; a flag or count is read from it.
            string text = value as string;
            if (text != null)
            {
                try
                {
                    return (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
                }
                catch (Exception)
                {
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// Takes the licence text the Oxygen service served and sets the properties and the state
        /// from it: empty, unreadable or another machine's gives NotValid with no properties; a
        /// licence past its expiry date (or with none) gives Expired.
        /// The checks are those of Prism.Licensing.DynamicLicensing (SetEncrypted, IsExpired).
        /// </summary>
        internal void Load(string licenseText)
        {
            string machine = MachineID.Value;
            IDictionary<string, object> license = Read(licenseText, machine);
            if (license == null || !license.ContainsKey("Licence") || !license.ContainsKey("LicenseType") ||
                !license.ContainsKey("Customer") || !license.ContainsKey("Machine") || !machine.Equals(license["Machine"]))
            {
                Clear(State.NotValid);
                return;
            }

            Dictionary<string, object> properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            foreach (KeyValuePair<string, object> pair in license)
            {
                if (pair.Value is string)
                {
                    properties[pair.Key] = pair.Value;
                }
            }
            IDictionary<string, object> user = license.ContainsKey("User") ? license["User"] as IDictionary<string, object> : null;
            if (user != null)
            {
                CopyText(user, "Email", properties, "email");
                CopyText(user, "FName", properties, "firstname");
            }
            CopyText(license, "Customer", properties, "account");
            bool flag;
            properties["trial"] = bool.TryParse(license["LicenseType"] as string, out flag) && flag;
            properties["web_anonyms"] = license.ContainsKey("IsMultiUser") && bool.TryParse(license["IsMultiUser"] as string, out flag) && flag;
            int count;
            properties["web_cntusrs"] = license.ContainsKey("NoGeneratablePassword") && int.TryParse(license["NoGeneratablePassword"] as string, out count) ? Math.Max(0, count) : 0;
            DateTime date;
            if (TryGetDate(license, "Issued", out date))
            {
                properties["updated"] = date;
            }
            bool hasExpiry = TryGetDate(license, "ExpirationDate", out date);
            if (hasExpiry)
            {
                properties["expires"] = date;
            }

            _properties = properties;
            LicenseState = hasExpiry && date.ToUniversalTime() >= DateTime.UtcNow ? State.Valid : State.Expired;
        }

        /// <summary>
        /// Drops the properties and sets the state: no licence was read.
        /// </summary>
        internal void Clear(State state)
        {
            _properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            LicenseState = state;
        }

        private static IDictionary<string, object> Read(string licenseText, string machine)
        {
            if (string.IsNullOrWhiteSpace(licenseText))
            {
                return null;
            }
            try
            {
                string xml = Encripter.Decrypt(licenseText, machine);
                using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(xml)))
                {
                    return XmlConverter.GetExpandoFromXml(stream) as IDictionary<string, object>;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static void CopyText(IDictionary<string, object> from, string fromKey, IDictionary<string, object> to, string toKey)
        {
            object value;
            if (from.TryGetValue(fromKey, out value) && value is string)
            {
                to[toKey] = value;
            }
        }

        /// <summary>
        /// Dates are read as Prism.Licensing reads them, and kept in local time.
        /// </summary>
        private static bool TryGetDate(IDictionary<string, object> license, string key, out DateTime date)
        {
            date = DateTime.MinValue;
            object value;
            if (!license.TryGetValue(key, out value) || !(value is string) || !DateTime.TryParse((string)value, out date))
            {
                return false;
            }
            date = date.ToUniversalTime().ToLocalTime();
            return true;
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
