/*
 * Writes a widget's WidgetInputs as XML, with an Axes attribute and one WidgetInput element per
 * AxisInputs in enumeration order. Each WidgetInput holds a StaticInput element with the static
 * assignable collection and a DynamicInput element whose content DynamicInputWriter produces. Both
 * child elements are always written, and are left empty when there is no data. WidgetInputsReader
 * tests for that emptiness. A serialization context is taken only when the owner has a data
 * source, and is cleared of slicers and calculated members afterwards.
 */
using System.Xml;

using Prism.Runtime.AES.Host;
using Prism.Runtime.Common.Serialization;
using Prism.Runtime.Base.Exceptions;

using LanveRel.InformationSourceManager.Documents;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.WidgetInput;

using QCS = Prism.Libraries.QuestionComposition.Serialization;
using Prism.Libraries.QuestionComposition.Serialization;
using QCD = Prism.Libraries.QuestionComposition.Data;
using QCParam = Prism.Libraries.QuestionComposition.Data.Parameterization;

using LanveRel.Visualization;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.Common.Collections;

namespace LanveRel.IntelliAppServices.Serialization {
    public class WidgetInputsWriter : AbstractWriter{
        #region Constants
        public const string DynamicInputKey = "DynamicInput";
        public const string ElementKey = "WidgetInputs";
        public const string WidgetInputKey = "WidgetInput";
        public const string AxesKey = "Axes";
        public const string AxisKey = "Axis";
        public const string StaticInputKey = "StaticInput";
        #endregion

        #region Constructors

        public WidgetInputsWriter(string ssid, WidgetInputs inputs)
            : base(ssid, inputs) {            
            StartElement = WidgetInputsWriter.ElementKey;
        }                

        #endregion

        #region Methods

        /// <summary>
        /// Null or empty data writes nothing, so the enclosing StaticInput element stays empty.
        /// </summary>
        private void WriteAssignableEnumerator(SerializationContext context, IAssignableEnumerator c, XmlTextWriter xtw) {
            if (c == null || c.Count == 0) return;
            AssignableCollection collection = new AssignableCollection(c);            

            AssignableCollectionWriter writer = new AssignableCollectionWriter();
            writer.Write(collection, xtw, context, SerializationType.Node);
            return;
        }

        
        /// <summary>
        /// The axis is written as its byte value, e.g. "1", and the reader parses it as an int.
        /// </summary>
        private void WriteWidgetInput(SerializationContext context, AxisInputs input, XmlTextWriter xtw) {
            xtw.WriteStartElement(WidgetInputsWriter.WidgetInputKey);

                xtw.WriteAttributeString(WidgetInputsWriter.AxisKey, ((byte)input.Axis).ToString());
                xtw.WriteStartElement(WidgetInputsWriter.StaticInputKey);
                    if (input.HasStaticInput) WriteAssignableEnumerator(context, input.StaticInput.Data, xtw);
                xtw.WriteEndElement();

                xtw.WriteStartElement(WidgetInputsWriter.DynamicInputKey);
                    // DynamicInputWriter requires a non-null context and a non-empty data source
                    // DID, so dynamic input can only be written when the owner has a data source.
                    if (input.HasDynamicInput) {
                        DynamicInputWriter writer 
                            = new DynamicInputWriter(SSID, 
                               context,
                               ((base.ObjectToWrite as WidgetInputs).Owner as IHierarchy).GetEnvironment(), 
                               (base.ObjectToWrite as WidgetInputs).Owner.DataSourceDID,
                               input.DynamicInput
                          );
                        writer.Serialize(xtw);
                    }
                xtw.WriteEndElement();
            
            xtw.WriteEndElement();
        }

        protected override void serializeObject(XmlTextWriter xtw) {


            WidgetInputs inputs = base.ObjectToWrite as WidgetInputs;
            PrismNullArgumentException.VerifyNotNull(inputs, "inputs");
            // Both the inputs and their owner must be non-null before anything is written.
            PrismNullArgumentException.VerifyNotNull(inputs.Owner, "iputs.Owner");

            xtw.WriteAttributeString(WidgetInputsWriter.AxesKey, ((byte)inputs.Axes).ToString());

            SerializationContext context = null;
            // With no data source DID, context stays null and is passed down as null.
            if (!string.IsNullOrEmpty(inputs.Owner.DataSourceDID)) {
                context = InformationSourceManagerDocument.GetManager().SCMAP.Get(this.SSID, inputs.Owner.DataSourceDID, true, false);
            }
            try {
                foreach (AxisInputs input in inputs) {                
                    WriteWidgetInput(context, input, xtw);
                }
            } finally {
                if (context != null) {
                    context.ClearAllSlicers();
                    context.ClearAllCalculatedMembers();
                }
            }

        }
        #endregion
    }
}
