/*
 * A format that always yields one fixed value of type TValueType and writes it to a single style
 * property. It is the format type ContinuousDoubleAndColorFormat accepts inside conditional
 * formats. Evaluation wraps the stored value in a GenericAttributeFormatResult. Applying ignores
 * that result and writes the stored value directly. The target property is saved as an extra child
 * element, under the same element name that ContinuousDoubleAndColorFormat uses.
 */
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
using Prism.Runtime.Base;

namespace LanveRel.InformationSourceManager.DataFormatting
{
    public class GenericAttributeFormat<TValueType> : VisualFormat
    {
        private const string TargetPropertyPropertyXmlName = "ContinuousFormat.TargetProperty";

        private TValueType _value;
        private StyleProperty _targetProperty;

        /// <summary>
        /// Leaves TargetProperty null, so ApplyOnCore throws until a target is assigned.
        /// </summary>
        public GenericAttributeFormat(TValueType value)
            : this(null, value)
        {
        }

        public GenericAttributeFormat(StyleProperty targetPropery, TValueType value)
        {
            // Both values go through the property setters, so setting them raises change
            // notifications.
            Value = value;
            TargetProperty = targetPropery;
        }

        public GenericAttributeFormat()
        {
            
        }         

        [XmlAttribute]
        public TValueType Value
        {
            get
            {
                return _value;
            }
            set
            {
                UpdateOnChangeAndRaise(ref _value, value, "Value");
            }
        }

        public StyleProperty TargetProperty
        {
            get
            {
                return _targetProperty;
            }
            set
            {
                UpdateOnChangeAndRaise(ref _targetProperty, value, "TargetProperty");
            }
        }

        protected override FormatEvaluationResult EvaluateCore(FormatEvaluationArgs formatEvaluationArgs)
        {
            // The input arguments are not used; every evaluation returns the current Value.
            return new GenericAttributeFormatResult<TValueType>(_value);
        }

        protected override void ApplyOnCore(FormatEvaluationResult formatEvaluationResult, DataBoundStyle style)
        {
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(_targetProperty, "TargetProperty");

            // Writes the field directly rather than the evaluated result, so a Value change made
            // after evaluation is what gets applied.
            style.SetValue(_targetProperty, _value);
        }

        public override XElement GetXml()
        {
            XElement root = base.GetXml();

            if (_targetProperty != null)
            {
                root.Add(new XElement(TargetPropertyPropertyXmlName, _targetProperty.GetXml()));
            }

            return root;
        }

        public override void LoadXml(XElement root)
        {
            base.LoadXml(root);

            var targetPropertyElement = root.Element(TargetPropertyPropertyXmlName);

            // Only the first child of the element is read. A missing or empty element keeps the
            // current target, and no notification is raised.
            if (targetPropertyElement != null && targetPropertyElement.HasElements)
            {
                _targetProperty = StyleProperty.Get(targetPropertyElement.Elements().First());
            }
        }
    }
}
