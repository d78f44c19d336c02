/*
 * Holds list widget defaults as XML attributes with declared values: multi-selection on, totals
 * off, no auto-selection, paging off with size 100, and shared selection scope. Access is through
 * one lazily loaded instance.
 */
using System.Xml.Serialization;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Data;
using Prism.Runtime.Base;

namespace LanveRel.InformationSharing.Widgets.Settings
{
    public class Settings__Widgets__List : SettingsBase
    {
        private static Settings__Widgets__List _instance;

        [XmlAttribute]
        [DefaultValue(true)]
        public bool Default_IsMultiSelection { get; set; }

        [DefaultValue(false), XmlAttribute]
        public bool Default_IsShowingTotals { get; set; }

        [DefaultValue(SelectionMode.None), XmlAttribute]
        public SelectionMode Default_AutoSelectionMode { get; set; }

        [DefaultValue(false), XmlAttribute]
        public bool Default_IsPagedQuery { get; set; }

        /// <summary>
        /// The page size applies to paged queries; its companion Default_IsPagedQuery defaults to
        /// off.
        /// </summary>
        [XmlAttribute]
        [DefaultValue(100)]
        public int Default_PagedQuerySize { get; set; }

        [DefaultValue(ScopeBindings.Shared)]
        [XmlAttribute]
        public ScopeBindings Default_SelectionScopeBinding { get; set; }

        /// <summary>
        /// First access loads through SettingsBase.Get and caches the result, so all callers share
        /// one object.
        /// </summary>
        public static Settings__Widgets__List Instance
        {
            get { return _instance ?? (_instance = SettingsBase.Get<Settings__Widgets__List>()); }
        }
    }
}
