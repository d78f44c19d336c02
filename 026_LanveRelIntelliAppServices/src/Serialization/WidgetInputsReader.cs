/*
 * Reads a WidgetInputs element back into a new WidgetInputs for the owning widget. The Axes
 * attribute determines the new object. Then, for each AxisInputs it enumerates, one WidgetInput
 * element supplies static input (an assignable collection) and dynamic input (delegated to
 * DynamicInputReader). The read object is stored before any axis is read, because ReadAxis gets
 * the owner's environment and data source DID from it. The serialization context for the owner's
 * data source is cleared of slicers and calculated members once reading finishes.
 */
using System;
using System.Xml;

using LanveRel.InformationSourceManager.Documents;
using LanveRel.IntelliAppServices.WidgetInput;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Common.Serialization;

namespace LanveRel.IntelliAppServices.Serialization {
    public class WidgetInputsReader : AbstractReader {
        #region Members
        IWidget oOwner;
        #endregion 
        public WidgetInputsReader(string ssid, IWidget owner) : base(ssid) {
            if (owner == null) {
                throw new NullReferenceException("Non null Owner");
            }
            this.oOwner = owner;
        }

        #region Methods

        /// <summary>
        /// The Axis attribute is parsed but the target AxisInputs comes from the caller's
        /// enumeration, so elements must appear in the same order the writer enumerated them.
        /// </summary>
        private void ReadAxis(string dataSourceName, SerializationContext context, AxisInputs input, UalSession session, XmlTextReader reader) {
            if (!VerifyNode(reader, "WidgetInput")) return;
            
            reader.MoveToAttribute("Axis");
            int axis = int.Parse(reader.Value);
            reader.Read();

            if (!VerifyNode(reader, "StaticInput")) return;

            // The writer leaves StaticInput empty when there is nothing to store, so only a
            // non-empty element is read into Data.
            if (!reader.IsEmptyElement) {
                reader.Read();


                AssignableCollectionReader assReader = new AssignableCollectionReader(session, dataSourceName);
                    
                input.StaticInput.Data.Add(
                        assReader.Read(reader, context) as IAssignableEnumerator
                    );
            }            
            // Steps past the StaticInput end, or past the self-closing element.
            reader.Read();

            if (!VerifyNode(reader, "DynamicInput")) return;
            // A non-empty DynamicInput holds one Data element, which DynamicInputReader consumes
            // up to and including its end tag.
            if (!reader.IsEmptyElement) {
                reader.Read();

                DynamicInputReader dinamicReader 
                    = new DynamicInputReader(
                            this.SSID, 
                            input,
                            context,
                            ((objectToRead as WidgetInputs).Owner as IHierarchy).GetEnvironment(), 
                            (objectToRead as WidgetInputs).Owner.DataSourceDID
                        );

                dinamicReader.ReadElement(reader);
            }            
            reader.Read();

        }

        override public void ReadElement(XmlTextReader reader) {
            if (!VerifyNode(reader, "WidgetInputs")) return;            

            reader.MoveToAttribute("Axes");
            // An empty Axes attribute counts as 0. Otherwise the number is cast straight to
            // PanelType.
            int axesDone = (reader.Value.Length == 0) ? 0 : int.Parse(reader.Value);    
            WidgetInputs inputs = new WidgetInputs(this.oOwner, (PanelType)axesDone);
            objectToRead = inputs;

            // Without a data source there is nothing to resolve sets against, so the content is
            // skipped to the WidgetInputs end tag and each axis keeps an empty input.
            if (this.oOwner.DataSourceDID == null ||
                this.oOwner.DataSourceDID.Equals(string.Empty)) {
                ReadAfter(reader, "WidgetInputs", XmlNodeType.EndElement);
                return;
            }

            DataSourceDocument dataSourceDoc
                = InformationSourceManagerDocument.GetManager().GetDataSource(
                    inputs.Owner.DataSourceDID);

            string dataSourceName = dataSourceDoc.DataSource.Name;
            SerializationContext context = InformationSourceManagerDocument.GetManager().SCMAP.Get(this.SSID, dataSourceDoc.DID, true, false);

            // The context is cleared in finally, so slicers and calculated members added while
            // reading are dropped even if parsing throws.
            try {
                foreach (AxisInputs input in inputs) {
                    reader.Read();
                    ReadAxis(dataSourceName, context, input, dataSourceDoc.Parent.UalSession, reader);
                }
            } finally {
                context.ClearAllSlicers();
                context.ClearAllCalculatedMembers();
            }
            
            // Moves past the closing tags of the element.
            reader.Read();
            reader.Read();
        }
        #endregion
    }
}
