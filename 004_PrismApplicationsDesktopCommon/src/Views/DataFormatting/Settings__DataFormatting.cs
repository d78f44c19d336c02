/*
 * Holds user preferences for the data-formatting views as one lazily created shared instance, with
 * two confirmation-prompt flags and three expander states stored as XML attributes. Each setter
 * passes the new value through UpdateOnChangeAndRaise and then calls Save.
 */
using System.Xml.Serialization;
using Prism.Runtime.Base;

namespace Prism.Applications.Desktop.Common.Views.DataFormatting
{
    public class Settings__DataFormatting : SettingsBase
    {
        private static Settings__DataFormatting _instance;
        private bool _isPromptingVisualFormatRemoval;
        private bool _isPromptingConditionRemoval;
        private bool _isBarSizeExpanded;
        private bool _isBarColorExpanded;
        private bool _isBarLayoutExpanded;

        public static Settings__DataFormatting Instance
        {
            get
            {
                // The first read gets the object from Get and caches it in _instance. Later reads
                // return the cached object without calling Get again.
                if (_instance == null) _instance = Get<Settings__DataFormatting>();
                return _instance;
            }
        }

        /// <summary>
        /// XmlAttribute makes XmlSerializer write this flag as an attribute rather than as a child
        /// element.
        /// </summary>
        [XmlAttribute]
        [DefaultValue(true)]
        public bool IsPromptingVisualFormatRemoval
        {
            get { return _isPromptingVisualFormatRemoval; }
            set
            {
                // Returning early on an equal value means Save runs only when the flag changes, so
                // assigning the current value again writes nothing.
                if (value == _isPromptingVisualFormatRemoval) return;
                UpdateOnChangeAndRaise(ref _isPromptingVisualFormatRemoval, value, "IsPromptingVisualFormatRemoval");
                Save();
            }
        }

        [XmlAttribute]
        [DefaultValue(true)]
        public bool IsPromptingConditionRemoval
        {
            get { return _isPromptingConditionRemoval; }
            set
            {
                if (value == _isPromptingConditionRemoval) return;
                UpdateOnChangeAndRaise(ref _isPromptingConditionRemoval, value, "IsPromptingConditionRemoval");
                Save();
            }
        }

        [XmlAttribute]
        [DefaultValue(true)]
        public bool IsBarSizeExpanded
        {
            get { return _isBarSizeExpanded; }
            set
            {
                // Save runs only when UpdateOnChangeAndRaise returns true, instead of after an
                // explicit equality check as in the prompting flags.
                if (UpdateOnChangeAndRaise(ref _isBarSizeExpanded, value, "IsBarSizeExpanded")) Save();
            }
        }

        [XmlAttribute]
        [DefaultValue(false)]
        public bool IsBarColorExpanded
        {
            get { return _isBarColorExpanded; }
            set
            {
                if (UpdateOnChangeAndRaise(ref _isBarColorExpanded, value, "IsBarColorExpanded")) Save();
            }
        }

        [XmlAttribute]
        [DefaultValue(true)]
        public bool IsBarLayoutExpanded
        {
            get { return _isBarLayoutExpanded; }
            set
            {
                if (UpdateOnChangeAndRaise(ref _isBarLayoutExpanded, value, "IsBarLayoutExpanded")) Save();
            }
        }
    }
}
