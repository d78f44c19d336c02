/*
 * Persisted user preferences for the Abacus UI, exposed as one shared instance. The first read of
 * Instance gets the object through the base class's Get, increments ManagerUpCounter and saves it,
 * so the counter records startups up to its cap of ten. Each property is marked as an XML
 * attribute with a declared default. Most setters raise a change notification only when the value
 * actually changes, but UICulture raises one on every set. The two dialog-path properties never
 * hold an empty value, because empty input falls back to the clouds folder.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

using Prism.Runtime.Base;
using LanveRel.Abacus.UI.Resources.Localized;
using Prism.Runtime.Common.Resources.Branding;
using LanveRel.InformationSourceManager.Abacus;
using LanveRel.InformationSourceManager.Abacus.Model;
using Prism.Runtime.AES;
using Prism.Runtime.Base.Tools;

namespace LanveRel.Abacus.UI
{
    public class AbacusSettings : SettingsBase
    {
        #region Singleton

        /// <summary>
        /// Cached shared instance; stays null until the first read of Instance, after which every
        /// read returns the same object.
        /// </summary>
        private static AbacusSettings _instance;
        /// <summary>
        /// Upper bound for ManagerUpCounter; its setter clamps any larger value to this.
        /// </summary>
        public const int MANAGER_UP_COUNTER_MAX = 10;
        public static AbacusSettings Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = Get<AbacusSettings>();
                    // Runs once per process, when the instance is first created; once the stored
                    // counter has reached 10, the increment to 11 is clamped back to 10.
                    _instance.ManagerUpCounter++;
                    // Saved immediately so the new counter value is persisted even if nothing else
                    // changes during the session.
                    _instance.Save();
                }
                return _instance;
            }
        }

        #endregion Singleton

        private LanveRel.InformationSourceManager.Abacus.PublishSessionLogEntry.TraceLevels _logsTraceLevel;
        /// <summary>
        /// Both dialog paths start at the clouds folder and return to it whenever they are set to
        /// null or empty.
        /// </summary>
        private string _lastExportImportDialogPath = MyClouds.MyCloudsPath;
        private string _lastCloudDialogPath = MyClouds.MyCloudsPath;
        private bool _promptServerRemoval;
        private bool _promptCloudRemovalFromServer;
        private bool _promptCloudElementsRemoval;
        private bool _promptCloudTabRemoval;
        private bool _promptCustomColumnRemoval;
        private bool _isAdvancedBuildSettingsAvailable;
        private int _managerUpCounter;
        private bool _isAddDataTipDismissed;
        private bool _isBuildTipDismissed;
        private bool _isNewDashboardTipDismissed;
        private bool _isSlidingAccumulateSupported;
        private bool _isShowCancelBuildTipDismissed;
        private string _uiCulture;


        [DefaultValue(false)]
        [XmlAttribute]
        public bool IsShowCancelBuildTipDismissed
        {
            get { return _isShowCancelBuildTipDismissed; }
            set { UpdateOnChangeAndRaise(ref (_isShowCancelBuildTipDismissed), value); }
        }

        [XmlAttribute]
        [DefaultValue(false)]
        public bool IsSlidingAccumulateSupported
        {
            get { return _isSlidingAccumulateSupported; }
            set { UpdateOnChangeAndRaise(ref (_isSlidingAccumulateSupported), value); }
        }


        [DefaultValue(false)]
        [XmlAttribute]
        public bool IsAddDataTipDismissed
        {
            get { return _isAddDataTipDismissed; }
            set { UpdateOnChangeAndRaise(ref (_isAddDataTipDismissed), value ); }
        }

        [XmlAttribute]
        [DefaultValue(false)]
        public bool IsBuildTipDismissed
        {
            get
            {
                return _isBuildTipDismissed;
            }
            set { UpdateOnChangeAndRaise(ref (_isBuildTipDismissed), value); }
        }
        [XmlAttribute]
        [DefaultValue(false)]
        public bool IsNewDashboardTipDismissed
        {
            get { return _isNewDashboardTipDismissed; }
            set { UpdateOnChangeAndRaise(ref (_isNewDashboardTipDismissed), value); }
        }

        [DefaultValue(0)]
        [XmlAttribute]
        public int ManagerUpCounter
        {
            get { return _managerUpCounter; }
            // Clamps before storing: setting 15 stores 10, while 3 stays 3; values below the cap
            // pass through unchanged.
            set { UpdateOnChangeAndRaise(ref (_managerUpCounter), Math.Min(value, MANAGER_UP_COUNTER_MAX)); }
        }



        [XmlAttribute]
        [DefaultValue(true)]
        public bool PromptCustomColumnRemoval
        {
            get { return _promptCustomColumnRemoval; }
            set
            {
                // Equal values return early, so assigning the current value fires no change
                // notification.
                if (_promptCustomColumnRemoval == value) return;
                _promptCustomColumnRemoval = value;
                RaisePropertyChanged("PromptCustomColumnRemoval");
            }
        }

        /// <summary>
        /// Gets/sets the user locale language.
        /// </summary>
        [XmlAttribute]
        [DefaultValue("en-US")]
        public string UICulture
        {
            get
            {
                // A null, empty or whitespace-only culture reads back as "en-US", while the field
                // keeps the raw value exactly as it was set.
                return string.IsNullOrWhiteSpace(_uiCulture) ? "en-US" : _uiCulture;
            }
            set
            {
                // There is no equality check here, so assigning the same culture still raises a
                // change notification.
                _uiCulture = value;
                RaisePropertyChanged("UICulture");
            }
        }

        [DefaultValue(true)]
        [XmlAttribute]
        public bool PromptServerRemoval
        {
            get { return _promptServerRemoval; }
            set
            {
                if (_promptServerRemoval == value) return;
                _promptServerRemoval = value;
                RaisePropertyChanged("PromptServerRemoval");
            }
        }

        [DefaultValue(true)]
        [XmlAttribute]
        public bool PromptCloudTabRemoval
        {
            get { return _promptCloudTabRemoval; }
            set
            {
                if (_promptCloudTabRemoval == value) return;
                _promptCloudTabRemoval = value;
                RaisePropertyChanged("PromptCloudTabRemoval");
            }
        }

        [DefaultValue(true)]
        [XmlAttribute]
        public bool PromptCloudRemovalFromServer
        {
            get { return _promptCloudRemovalFromServer; }
            set
            {
                if (_promptCloudRemovalFromServer == value) return;
                _promptCloudRemovalFromServer = value;
                RaisePropertyChanged("PromptCloudRemovalFromServer");
            }
        }

        [XmlAttribute]
        [DefaultValue(true)]
        public bool PromptCloudElementsRemoval
        {
            get { return _promptCloudElementsRemoval; }
            set
            {
                if (_promptCloudElementsRemoval == value) return;
                _promptCloudElementsRemoval = value;
                RaisePropertyChanged("PromptCloudElementsRemoval");
            }
        }
        [XmlAttribute]
        public string LastCloudDialogPath
        {
            get { return _lastCloudDialogPath; }
            set
            {
                // Null or empty input is replaced by the clouds folder before the comparison, so
                // clearing the path resets it rather than storing an empty value.
                if (string.IsNullOrEmpty(value)) value = MyClouds.MyCloudsPath;
                // The comparison ignores case, so a path that differs only in letter case counts
                // as unchanged: nothing is stored and no notification is raised.
                if (value.Equals(_lastCloudDialogPath, StringComparison.OrdinalIgnoreCase))
                    return;
                _lastCloudDialogPath = value;
                RaisePropertyChanged("LastCloudDialogPath");
            }
        }

        [XmlAttribute]
        public string LastExportImportubeDialogPath
        {
            get { return _lastExportImportDialogPath; }
            set
            {
                // Same rules as LastCloudDialogPath: empty input resets to the clouds folder, and
                // differences only in case are ignored.
                if (string.IsNullOrEmpty(value))
                    value = MyClouds.MyCloudsPath;
                if (value.Equals(_lastExportImportDialogPath, StringComparison.OrdinalIgnoreCase))
                    return;
                _lastExportImportDialogPath = value;
                // The raised name must match this property's own name exactly for listeners that
                // go by name to see the change.
                RaisePropertyChanged("LastExportImportubeDialogPath");
            }
        }

        [DefaultValue(PublishSessionLogEntry.TraceLevels.Normal)]
        [XmlAttribute]
        public PublishSessionLogEntry.TraceLevels LogsTraceLevel
        {
            get { return _logsTraceLevel; }
            set { UpdateOnChangeAndRaise(ref (_logsTraceLevel), value); }
        }


        [DefaultValue(false)]
        [XmlAttribute]
        public bool IsAdvancedBuildSettingsAvailable
        {
            get { return _isAdvancedBuildSettingsAvailable; }
            set { UpdateOnChangeAndRaise(ref (_isAdvancedBuildSettingsAvailable), value); }
        }

    }

}
