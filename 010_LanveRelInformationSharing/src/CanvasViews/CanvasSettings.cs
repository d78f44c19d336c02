/*
 * Holds canvas environment settings stored under the key CanvasSettings: a single Snap flag that
 * defaults to true in every environment type and announces its changes through SnapChanged.
 */
using Prism.Runtime.AES;
using Prism.Runtime.AES.Managers.EnvSettings;

namespace LanveRel.InformationSharing.CanvasViews
{
    public class CanvasSettings : EnvSettingsBase
    {
        #region Delegates
        public delegate void SnapChangedHandler(CanvasSettings settings, bool newValue);

        #endregion

        #region Events

        public event SnapChangedHandler SnapChanged;

        #endregion

        #region Fields
        public const string _Key = "CanvasSettings";      
        bool _snap;
        #endregion

        #region Cons
        public CanvasSettings(EnvSettingsManager host, PrismEnvironmentType envType)
            : base(host, envType, _Key)
        {
        }   
        #endregion

        #region Properties


        [DefaultValue(true, PrismEnvironmentType.All)]
        [EnvSettingsProperty()]
        public bool Snap
        {
            get
            {
                return _snap;
            }
            // SnapChanged is raised synchronously on every assignment after the field is updated,
            // even when the value did not change.
            set
            {
                _snap = value;
                if (SnapChanged != null)
                    SnapChanged(this, _snap);
            }
        }

        #endregion
    }
}
