/*
 * Holds chart widget settings as XML attributes with declared defaults, such as tooltips on, a
 * 5000 X-axis member limit and series opacity 200. Access is through one lazily loaded shared
 * instance.
 */
using System;
using System.Xml.Serialization;
using Prism.Runtime.Base;
using LanveRel.IntelliAppServices;

namespace LanveRel.InformationSharing.Widgets.Settings
{
    public class Settings__Widgets__Chart: SettingsBase
    {
        private static Settings__Widgets__Chart _instance;
        [XmlAttribute]
        [DefaultValue(false)]
        public Boolean DisableTooltips { get; set; }

        [DefaultValue(false), XmlAttribute]
        public bool DisableStudioOnlyTooltips { get; set; }

        [XmlAttribute]
        [DefaultValue(5000)]
        public Int32 MaxXAxisMembersCount { get; set; }

        [XmlAttribute]
        [DefaultValue(200)]
        public Int32 DefaultSeriesOpacity { get; set; }

        [XmlAttribute]
        [DefaultValue(true)]
        public bool Default_IsShowingTooltips { get; set; }

        [DefaultValue(ScopeBindings.Shared), XmlAttribute]
        public ScopeBindings Default_ScopeBinding { get; set; }

        /// <summary>
        /// Loaded through SettingsBase.Get on first access and cached in the static field; every
        /// later read returns that same object.
        /// </summary>
        public static Settings__Widgets__Chart Instance
        {
            get { return _instance ?? (_instance = SettingsBase.Get<Settings__Widgets__Chart>()); }
        }
    }
}
