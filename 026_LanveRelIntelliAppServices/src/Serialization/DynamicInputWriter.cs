/*
 * Writes a DynamicInput as a Data element. Each set in its Data list is wrapped in a SetEntry
 * element. DynamicInputReader reads this same layout. The object being written is handed to the
 * base writer, and the context passed to the constructor is used for every set.
 */
using System;
using System.Xml;

using Prism.Runtime.AES.Host;
using Prism.Runtime.Common.Serialization;
using Prism.Runtime.Common.Collections;

using Prism.Libraries.QuestionComposition.Serialization;

using LanveRel.InformationSourceManager.Documents;
using LanveRel.IntelliAppServices.WidgetInput;

namespace LanveRel.IntelliAppServices.Serialization {
    public class DynamicInputWriter: AbstractWriter {

        #region Constants
        /// <summary>
        /// The element name DynamicInputReader checks for.
        /// </summary>
        public const string ElementKey = "Data";
        public const string SetEntry = "SetEntry";

        #endregion 

        #region Members

        string oDataSourceDID;
        Prism.Runtime.AES.Host.Environment oEnv;
        SerializationContext oContext;        

        #endregion 

        /// <summary>
        /// The DynamicInput itself is not null-checked here. The context, environment and a
        /// non-empty data source DID are required.
        /// </summary>
        public DynamicInputWriter(string ssid, SerializationContext context, Prism.Runtime.AES.Host.Environment env, string dataSourceDID, DynamicInput input): 
            base(ssid, input) {

            if (dataSourceDID == null) {
                throw new NullReferenceException();
            }
            if (env == null) {
                throw new NullReferenceException();
            }
            if (context == null) {
                throw new NullReferenceException();
            }

            if (dataSourceDID.Equals(string.Empty)) {
                throw new ArgumentException("Non empty data source DID");
            }

            this.oContext = context;            
            this.oEnv = env;
            this.oDataSourceDID = dataSourceDID;   
            this.StartElement = DynamicInputWriter.ElementKey;
        }

        #region Methods

        protected override void serializeObject(XmlTextWriter xtw) {            
            DataSourceDocument dataSourceDoc
                = InformationSourceManagerDocument.GetManager().GetDataSource(
                    this.oDataSourceDID);

            // If ObjectToWrite is not a DynamicInput, the as-cast gives null and reading Data
            // throws.
            DynamicInput dynamicInput = base.ObjectToWrite as DynamicInput;
            // An empty Data list writes no SetEntry children.
            for (int i = 0; i < dynamicInput.Data.Count; i++) {
                xtw.WriteStartElement(DynamicInputWriter.SetEntry);
                    SetWriter setWriter = new SetWriter();
                    // Each set is written as a node using the context captured at construction.
                    setWriter.Write(
                        dynamicInput.Data[i],
                        xtw,
                        oContext,
                        SerializationType.Node
                    );
                xtw.WriteEndElement();
            }            


        }

        #endregion
    }
}
