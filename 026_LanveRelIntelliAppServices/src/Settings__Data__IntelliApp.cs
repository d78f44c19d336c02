/*
 * Settings__Data__IntelliApp holds data-query settings for IntelliApp: the join type for pivot and
 * chart widgets, a global row limit, global-scope querying, the query pool size and the default
 * page size. Each setting is an XML attribute with a declared default. The properties differ in
 * how they react to a change: some raise PropertyChanged, and some also Save at once.
 */
using Prism.Libraries.QuestionComposition.Databases.Translation;
using Prism.Runtime.Base;
using System.ComponentModel;
using System.Xml.Serialization;

namespace LanveRel.IntelliAppServices
{
    /// <summary>
    /// Contains extended data settings
    /// </summary>
    public class Settings__Data__IntelliApp : SettingsBase
    {
        private static Settings__Data__IntelliApp _instance;
        /// <summary>
        /// Loaded through Get on first access and cached in the static field afterwards.
        /// </summary>
        public static Settings__Data__IntelliApp Instance
        {
            get
            {
                if (_instance == null)
                    _instance = Settings__Data__IntelliApp.Get<Settings__Data__IntelliApp>();
                return _instance;
            }
        }

        /// <summary>
        /// Auto-property: changing it raises no PropertyChanged and does not save.
        /// </summary>
        [XmlAttribute]
        [Description("join type for pivot and chart widgets. supported values are: Inner, LeftOuter, RightOuter, FullOuter, Cross.")]
        [Prism.Runtime.Base.DefaultValue(SqlTableJoinType.Inner)]
        public SqlTableJoinType QueryJoinType { get; set; }

        private int _globalRowLimit;
        [XmlAttribute]
        [Description("row limitation applied on all queries.")]
        [Prism.Runtime.Base.DefaultValue(100000)]
        public int GlobalRowLimit
        {
            get { return _globalRowLimit; }
            set { _globalRowLimit = value; RaisePropertyChanged("GlobalRowLimit"); }
        }

        /// <summary>
        /// Auto-property without notification or saving.
        /// </summary>
        [XmlAttribute]
        [Description("perform dashboard global scope query to avoid duplications")]
        [Prism.Runtime.Base.DefaultValue(false)]
        public bool GlobalScopeQuery { get; set; }

        private int _simultaneousQueriesCount;
        [XmlAttribute]
        [Prism.Runtime.Base.DefaultValue(8)]
        [Description("number of simultaneous queries (query-pool) being sent to the data-server.")]
        public int SimultaneousQueriesCount
        {
            get { return _simultaneousQueriesCount; }
            set
            {
                // Assigning the current value returns early, so no notification and no Save.
                if (_simultaneousQueriesCount == value)
                {
                    return;
                }
                _simultaneousQueriesCount = value;
                RaisePropertyChanged("SimultaneousQueriesCount");
                // Every real change persists the settings immediately.
                Save();
            }
        }

        private int _default_Query_PageSize;
        [XmlAttribute]
        [Description("default page-size set to chart widgets.")]
        [Prism.Runtime.Base.DefaultValue(10)]
        public int Default_Query_PageSize
        {
            get { return _default_Query_PageSize; }
            set
            {
                // Saves only when UpdateOnChangeAndRaise returns true.
                if (UpdateOnChangeAndRaise(ref _default_Query_PageSize, value, "Default_Query_PageSize"))
                    Save();
            }
        }


    }
}
