/*
 * Holds application-wide default display options as four XML-attribute booleans in one lazily
 * loaded instance. Each setter calls Save only when UpdateOnChangeAndRaise reports true, so
 * assigning an unchanged value neither notifies nor persists.
 */
#region

using System.Xml.Serialization;
using Prism.Applications.Desktop.Common;
using Prism.Runtime.Common;
using Prism.Runtime.Base;

#endregion

namespace Prism.Applications.Desktop.Common
{
    public class Settings__GlobalScope : SettingsBase
    {
        private bool _default_IsShowingDimensionNames;
        private bool _default_IsShowingAllDimensionItems;
        /// <summary>
        /// Backs Default_IsSharedScope; the serialized attribute takes the property's name, not
        /// this field's.
        /// </summary>
        private bool _default_isSheetScopeShared;
        private bool _default_isMultiLine;

        /// <summary>
        /// Cached instance filled on first read of Instance.
        /// </summary>
        private static Settings__GlobalScope _instance; 



        [DefaultValue(true)]
        [XmlAttribute]
        public bool Default_IsShowingAllDimensionItems
        {
            get { return _default_IsShowingAllDimensionItems; }
            set
            {
                // The name string must equal the property name so change notifications reach
                // bindings on this property.
                if (this.UpdateOnChangeAndRaise(ref _default_IsShowingAllDimensionItems, value,"Default_IsShowingAllDimensionItems"))
                    Save();
            }
        }

        [DefaultValue(false)]
        [XmlAttribute]
        public bool Default_IsMultiLine
        {
            get { return _default_isMultiLine; }
            set
            {
                if (this.UpdateOnChangeAndRaise(ref _default_isMultiLine, value, "Default_IsMultiLine"))
                    Save();
            }
        }
       
        [DefaultValue(true)]
        [XmlAttribute]
        public bool Default_IsShowingDimensionNames
        {
            get { return _default_IsShowingDimensionNames; }
            set
            {
                if (this.UpdateOnChangeAndRaise(ref _default_IsShowingDimensionNames, value, "Default_IsShowingDimensionNames"))
                    Save();
            }
        }

        [DefaultValue(false)]
        [XmlAttribute]
        public bool Default_IsSharedScope
        {
            get { return _default_isSheetScopeShared; }
            set
            {
                if (this.UpdateOnChangeAndRaise(ref _default_isSheetScopeShared, value, "Default_IsSharedScope"))
                    Save();
            }
        }

        /// <summary>
        /// The first read loads the settings through Get and caches them; later reads return the
        /// same object without loading again. There is no locking around the check.
        /// </summary>
        public static Settings__GlobalScope Instance
        {
            get
            {
                if (_instance == null)
                    _instance = Get<Settings__GlobalScope>();

                return _instance;
            }
        }
    }
}
