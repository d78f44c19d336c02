/*
 * Reads the Data element of a dynamic input back into an AxisInputs object. Each SetEntry child
 * holds one serialized Set, which is added to the target's DynamicInput. The constructor takes and
 * checks a context, environment and data source DID. The Set readers are built from the data
 * source document registered under that DID.
 */
using System;
using System.Xml;

using Prism.Runtime.AES.Host;
using Prism.Runtime.Common.Serialization;
using Prism.Runtime.Common.Collections;

using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Serialization;

using LanveRel.InformationSourceManager.Documents;
using LanveRel.IntelliAppServices.WidgetInput;

namespace LanveRel.IntelliAppServices.Serialization {
    public class DynamicInputReader: AbstractReader {
        #region Members

        string oDataSourceDID;
        Prism.Runtime.AES.Host.Environment oEnv;
        SerializationContext oContext;
        AxisInputs oInput;

        #endregion 

        /// <summary>
        /// All reference arguments must be non-null and the data source DID non-empty. The SSID
        /// goes to the base reader.
        /// </summary>
        public DynamicInputReader(string ssid, AxisInputs input, SerializationContext context, Prism.Runtime.AES.Host.Environment env, string dataSourceDID): 
            base(ssid) {
            if (input == null) {
                throw new NullReferenceException();
            }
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

            this.oInput = input;
            this.oContext = context;            
            this.oEnv = env;
            this.oDataSourceDID = dataSourceDID;
            
        }

        #region Methods

        /// <summary>
        /// If the reader is not on a Data element, the method returns without moving the reader.
        /// </summary>
        override public void ReadElement(XmlTextReader reader) {
            if (!VerifyNode(reader, "Data")) return;

                       

            // The data source is looked up before the empty-element check, so an unknown DID fails
            // even for an empty Data element.
            DataSourceDocument dataSourceDoc
                = InformationSourceManagerDocument.GetManager().GetDataSource(
                    this.oDataSourceDID);


            // A self-closing Data element has no children and no end tag; one Read moves past it.
            if (reader.IsEmptyElement) {
                reader.Read();
                return;
            }

            // Children of Data sit deeper than Data itself, so the loop stops once the reader
            // climbs back to Data's depth at its end tag.
            int myDepth = reader.Depth;
            reader.Read();
            while (reader.Depth > myDepth) {

                // Anything other than SetEntry ends the read early, leaving the reader inside
                // Data.
                if (!VerifyNode(reader, "SetEntry")) return;                
                reader.Read();

                // Each set is read with the SCMAP context for this SSID and data source. A result
                // that is not a Set reaches AddInput as null.
                SetReader setReader = new SetReader(dataSourceDoc.Parent.UalSession, dataSourceDoc.DataSource.Name);
                oInput.DynamicInput.AddInput(
                    setReader.Read(reader, InformationSourceManagerDocument.GetManager().SCMAP.Get(this.SSID, dataSourceDoc.DID, true, false)) as Set
                );

                // Moves past the SetEntry end tag to the next entry, or to Data's end tag.
                reader.Read();
             }            
            // Steps past Data's end tag.
            reader.Read();
        }

        #endregion
    }
}
