using System.ComponentModel;
using LanveRel.Abacus.UI.Resources.Localized;

namespace LanveRel.Abacus.UI.Browser.ViewModel
{
    /// <summary>
    /// What the server licensing view shows: the licence state a server reports, with its header,
    /// description and update-licence text. It only shows the state.
    /// </summary>
    public class ServerLicensingVM : INotifyPropertyChanged
    {
        /// <summary>
        /// The licence states the server licensing texts are written for.
        /// </summary>
        public enum LicenseStatus
        {
            DefaultNotFound,
            Valid,
            Expired,
            NotFound,
            NotInstalled,
            Error,
            Debug
        }

        private LicenseStatus _status = LicenseStatus.DefaultNotFound;

        public event PropertyChangedEventHandler PropertyChanged;

        public LicenseStatus Status
        {
            get { return _status; }
            set
            {
                _status = value;
                OnPropertyChanged("Status");
                OnPropertyChanged("IsInvalid");
                OnPropertyChanged("Header");
                OnPropertyChanged("Description");
                OnPropertyChanged("UpdateLicenseText");
            }
        }

        /// <summary>
        /// True for every state but a valid licence; the view then shows its validation panel.
        /// </summary>
        public bool IsInvalid
        {
            get { return _status != LicenseStatus.Valid; }
        }

        public string Header
        {
            get { return ServerLicensing.ResourceManager.GetString("header_" + _status, ServerLicensing.Culture); }
        }

        public string Description
        {
            get { return ServerLicensing.ResourceManager.GetString("desc_" + _status, ServerLicensing.Culture); }
        }

        /// <summary>
        /// The update-licence text of the state; the default state has none, as no server answered.
        /// </summary>
        public string UpdateLicenseText
        {
            get { return ServerLicensing.ResourceManager.GetString("btn_UpdateLicense_" + _status, ServerLicensing.Culture); }
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
