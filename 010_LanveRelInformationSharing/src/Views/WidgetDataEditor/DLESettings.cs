/*
 * Editor settings stored under the IS_DLESettings key through the environment-settings base class.
 * Each property marked EnvSettingsProperty declares its own default through DefaultValue, per
 * environment type, and is backed by a plain field.
 */
namespace LanveRel.InformationSharing.Views.WidgetDataEditor
{
    using Prism.Runtime.AES;
    using Prism.Runtime.AES.Managers.EnvSettings;

    /// <summary>
    /// Custom User Settings.
    /// </summary>
    public class DLESettings : EnvSettingsBase
    {
        /// <summary>
        /// This key is passed to the base constructor and identifies this block of settings.
        /// </summary>
        public const string _Key = "IS_DLESettings";

        private bool _autoRefresh;

        private int _tooltipDelay_DragOK;

        private int _tooltipDelay_Sets;

        private int _tooltipDelay_Measures;

        private int _tooltipDelay_DragDenial;

        public DLESettings(EnvSettingsManager host, PrismEnvironmentType envType)
          : base(host, envType, _Key)
        {
        }

        /// <summary>
        /// The default is false for every environment type.
        /// </summary>
        [EnvSettingsProperty]
        [DefaultValue(false, PrismEnvironmentType.Any)]
        public bool AutoRefresh
        {
            get { return this._autoRefresh; }
            set { this._autoRefresh = value; }
        }

        /// <summary>
        /// The tooltip delay defaults are declared for the DEV environment type only, unlike
        /// AutoRefresh, whose default is declared for Any.
        /// </summary>
        [DefaultValue(73, PrismEnvironmentType.DEV)]
        [EnvSettingsProperty]
        public int TooltipDelay_DragDenial
        {
            get { return this._tooltipDelay_DragDenial; }
            set { this._tooltipDelay_DragDenial = value; }
        }

        [DefaultValue(1491, PrismEnvironmentType.DEV)]
        [EnvSettingsProperty]
        public int TooltipDelay_DragOK
        {
            get { return this._tooltipDelay_DragOK; }
            set { this._tooltipDelay_DragOK = value; }
        }

        [DefaultValue(497, PrismEnvironmentType.DEV)]
        [EnvSettingsProperty]
        public int TooltipDelay_Sets
        {
            get { return this._tooltipDelay_Sets; }
            set { this._tooltipDelay_Sets = value; }
        }

        [EnvSettingsProperty]
        [DefaultValue(497, PrismEnvironmentType.DEV)]
        public int TooltipDelay_Measures
        {
            get { return this._tooltipDelay_Measures; }
            set { this._tooltipDelay_Measures = value; }
        }
    }
}
