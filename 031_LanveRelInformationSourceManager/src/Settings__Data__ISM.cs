/*
 * A settings class with one XML attribute, IsWatchingIsmFolder. Instance loads it through
 * SettingsBase.Get on first use and caches the result in a static field.
 */
using Prism.Runtime.Base;

namespace LanveRel.InformationSourceManager
{
    public class Settings__Data__ISM : SettingsBase
    {
        private static Settings__Data__ISM _instance;

        public Settings__Data__ISM()
        {
        }

        #region Public Properties

        [System.Xml.Serialization.XmlAttribute]
        [DefaultValue(true)]
        public bool IsWatchingIsmFolder
        {
            get;
            set;
        }

        public static Settings__Data__ISM Instance
        {
            get
            {
                // Only the first read calls Get; later reads return the cached object.
                if (_instance == null)
                    _instance = Get<Settings__Data__ISM>();

                return _instance;
            }
        }

        #endregion
    }
}
