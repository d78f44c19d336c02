/*
 * Builds a display snapshot of the current license. The constructor copies name, email, type,
 * web-user settings, expiry and the expired flag from LicenseManagement.Instance once. Each setter
 * also raises the computed properties that depend on it, such as FullName, IsTrial or IsLastWeek.
 * It never refreshes itself; LicenseViewModel replaces the whole instance after a license is
 * stored.
 */
using System;
using Prism.Setup.UX.ViewModel.Mvvm;
using Prism.Setup.UX.Resources.Localized;

namespace Prism.Setup.UX.ViewModel
{
    public class SummaryViewModel : PropertyNotifyBase
    {
        #region Public Enums
        /// <summary>
        /// Trial is the first member and so the default of _licenseType; when Load returns early
        /// for a missing license, IsTrial reads true.
        /// </summary>
        public enum LicenseTypes
        {
            Trial,
            Commercial
        }
        #endregion

        #region Members

        private LicenseTypes _licenseType;
        private Boolean _isExpired;
        private Boolean _isWebAnonymous;
        private DateTime _expiration;
        private int _webUsersCount;
        private string _email;
        private string _name;
        private string _lastName;

        #endregion

        #region Constructors

        public SummaryViewModel()
        {
            Load();
        }
        #endregion

        #region Public Properties
        public LicenseTypes LicenseType
        {
            get { return _licenseType; }
            set
            {
                UpdateOnChangeAndRaise(ref _licenseType, value, new string[] { "LicenseType", "IsTrial", "IsCommercial" });
            }
        }

        public Boolean IsTrial
        {
            get { return LicenseType == LicenseTypes.Trial; }
        }

        public Boolean IsCommercial
        {
            get { return LicenseType == LicenseTypes.Commercial; }
        }

        public Boolean IsExpired
        {
            get { return _isExpired; }
            set { UpdateOnChangeAndRaise(ref _isExpired, value, "IsExpired"); }
        }

        public String Email
        {
            get { return _email; }
            set { UpdateOnChangeAndRaise(ref _email, value, "Email"); }
        }

        public String Name
        {
            get { return _name; }
            set { UpdateOnChangeAndRaise(ref _name, value, new string[] { "Name", "FullName" }); }
        }

        public String LastName
        {
            get { return _lastName; }
            set { UpdateOnChangeAndRaise(ref _lastName, value, new string[] { "LastName", "FullName" }); }
        }

        /// <summary>
        /// Last name comes first when both are present: Name "Ann" and LastName "Lee" give "Lee
        /// Ann". With only one present, that one is returned; with neither, LastName is returned as
        /// is, null or blank.
        /// </summary>
        public String FullName
        {
            get
            {
                string firstName = Name;
                string lastName = LastName;

                if (!String.IsNullOrWhiteSpace(lastName) && !String.IsNullOrWhiteSpace(firstName))
                {
                    return lastName + " " + firstName;
                }
                else if (!String.IsNullOrWhiteSpace(firstName))
                {
                    return firstName;
                }
                else return lastName;
            }
        }

        public Int32 WebUsersCount
        {
            get { return _webUsersCount; }
            set { UpdateOnChangeAndRaise(ref _webUsersCount, value, new string[] { "WebUsersCount", "IsWebUsersSet" }); }
        }

        public Boolean IsWebUsersSet
        {
            get { return WebUsersCount > 0; }
        }

        public Boolean IsWebAnonymous
        {
            get { return _isWebAnonymous; }
            set { UpdateOnChangeAndRaise(ref _isWebAnonymous, value, "IsWebAnonymous"); }
        }

        public DateTime Expiration
        {
            get { return _expiration; }
            set { UpdateOnChangeAndRaise(ref _expiration, value, new string[] { "Expiration", "ExpirationShortString", "IsLastWeek" }); }
        }

        /// <summary>
        /// Computed at each read: an unexpired license ending in three days gives Now+7 &gt;
        /// Expiration, so true. Nothing raises it as time passes, only when Expiration is set.
        /// </summary>
        public Boolean IsLastWeek
        {
            get { return !IsExpired && DateTime.Now.AddDays(7) > Expiration; }
        }

        public String ExpirationShortString
        {
            get
            {
                return Expiration.ToShortDateString();
            }
        }

        #endregion

        /// <summary>
        /// Leaves every field at its default when there is no license instance or no license.
        /// </summary>
        private void Load()
        {
            var license = Prism.Licensing.LicenseManagement.Instance;

            if (license == null || !license.HasLicense)
            {
                return;
            }

            Name = license.FirstName;
            LastName = license.LastName;
            Email = license.Email;
            LicenseType = license.IsTrial ? LicenseTypes.Trial : LicenseTypes.Commercial;
            WebUsersCount = license.WebUsersCount;
            IsWebAnonymous = license.IsWebAnonymous;
            IsExpired = license.IsExpired;
            // Expiration is set only when ExpirationDate is non-null; otherwise it stays
            // default(DateTime), and ExpirationShortString formats that value.
            if (license.ExpirationDate != null) Expiration = license.ExpirationDateLocal.Value;
        }
    }
}
