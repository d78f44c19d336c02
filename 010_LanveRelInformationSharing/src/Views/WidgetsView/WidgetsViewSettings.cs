/*
 * Stores the seven expanded or collapsed flags of the widgets view, under the key
 * "WidgetsViewSettings" in the environment settings base. Each public property carries
 * EnvSettingsProperty, plus a DefaultValueAttribute that gives its default for
 * PrismEnvironmentType.ALL. Grids, CommonCharts, Indicators, Common and Selectors default to true;
 * Actions and Charts default to false. The backing fields have no initializers, so only the
 * attributes carry these defaults.
 */
using Prism.Runtime.AES;
using Prism.Runtime.AES.Managers.EnvSettings;

namespace LanveRel.InformationSharing.Views.WidgetsView
{
    public class WidgetsViewSettings : EnvSettingsBase
    {
        /// <summary>
        /// Passed to the base constructor as this settings group's key.
        /// </summary>
        public const string _Key = "WidgetsViewSettings";

        private bool _gridsExpanded;
        /// <summary>
        /// Backs CommonChartsExpanded; _chartsExpanded backs the separate ChartsExpanded flag.
        /// </summary>
        private bool _cchartsExpanded;
        private bool _chartsExpanded;
        private bool _indicatorsExpanded;
        private bool _commonExpanded;
        private bool _selectorsExpanded;
        private bool _actionsExpanded;

        /// <summary>
        /// Host and environment type go straight to EnvSettingsBase together with _Key; no state is
        /// set up here.
        /// </summary>
        public WidgetsViewSettings(EnvSettingsManager host, PrismEnvironmentType envType)
            : base(host, envType, _Key)
        {
        }

        [EnvSettingsProperty]
        [DefaultValueAttribute(true, PrismEnvironmentType.ALL)]
        public bool GridsExpanded
        {
            get
            {
                return _gridsExpanded;
            }
            set
            {
                _gridsExpanded = value;
            }
        }

        [EnvSettingsProperty]
        [DefaultValueAttribute(true, PrismEnvironmentType.ALL)]
        public bool CommonChartsExpanded
        {
            get
            {
                return _cchartsExpanded;
            }
            set
            {
                _cchartsExpanded = value;
            }
        }

        /// <summary>
        /// Defaults to false, unlike most of the flags in this class.
        /// </summary>
        [EnvSettingsProperty]
        [DefaultValueAttribute(false, PrismEnvironmentType.ALL)]
        public bool ActionsExpanded
        {
            get
            {
                return _actionsExpanded;
            }
            set
            {
                _actionsExpanded = value;
            }
        }

        /// <summary>
        /// Defaults to false, while CommonChartsExpanded defaults to true.
        /// </summary>
        [EnvSettingsProperty]
        [DefaultValueAttribute(false, PrismEnvironmentType.ALL)]
        public bool ChartsExpanded
        {
            get
            {
                return _chartsExpanded;
            }
            set
            {
                _chartsExpanded = value;
            }
        }

        [EnvSettingsProperty]
        [DefaultValueAttribute(true, PrismEnvironmentType.ALL)]
        public bool IndicatorsExpanded
        {
            get
            {
                return _indicatorsExpanded;
            }
            set
            {
                _indicatorsExpanded = value;
            }
        }

        [EnvSettingsProperty]
        [DefaultValueAttribute(true, PrismEnvironmentType.ALL)]
        public bool CommonExpanded
        {
            get
            {
                return _commonExpanded;
            }
            set
            {
                _commonExpanded = value;
            }
        }

        [EnvSettingsProperty]
        [DefaultValueAttribute(true, PrismEnvironmentType.ALL)]
        public bool SelectorsExpanded
        {
            get
            {
                return _selectorsExpanded;
            }
            set
            {
                _selectorsExpanded = value;
            }
        }
    }
}
