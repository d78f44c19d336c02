/*
 * A class-level attribute, allowed several times per class and not inherited, that describes a
 * panel. It holds a required panel type and an optional caption and description. It also has
 * settable properties for UAL mapping, placement (Parent, Index, Group, ID) and item limits.
 */
using System;
using Prism.Libraries.QuestionComposition.Data.DynamicUal;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.IntelliAppServices.Data
{

    [AttributeUsage(AttributeTargets.Class, AllowMultiple=true, Inherited = false)]
    public class DataPanelAttribute: Attribute {
        /// <summary>
        /// Chains to the full constructor with null caption and description.
        /// </summary>
        public DataPanelAttribute(Type panelType) : this(panelType, null, null) {  }

        public DataPanelAttribute(Type panelType, string panelCaption, string panelDesc) {
            // Only the type is checked; caption and description may be null.
            PrismNullArgumentException.VerifyNotNull(panelType, "panelType");

            this._panelType = panelType;
            this._caption = panelCaption;
            this._desc = panelDesc;
        }

        #region properties for UAL interface mapping
        public types UalType { get; set; }
        public datatypes DataType { get; set; }
        public PanelType TargetUalPanel { get; set; }
        #endregion properties for UAL interface mapping
        private Type _panelType;
        private string _caption;
        private string _desc;
        public Type PanelType {
            get {
                return _panelType;
            }
        }

        public string Parent { get; set; }
        public int Index { get; set; }
        public string Group { get; set; }
        public string ID { get; set; }
        /// <summary>
        /// Stays -1 unless the MinItems named argument sets it; MaxItems starts the same way.
        /// </summary>
        private int _minItems = -1;

        public int MinItems
        {
            get { return _minItems; }
            set { _minItems = value; }
        }

        private int _maxItems = -1;

        public int MaxItems
        {
            get { return _maxItems; }
            set { _maxItems = value; }
        }

    }
}
