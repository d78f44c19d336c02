/*
 * Reads the relationship section of an IntelliAppManager document that RelationshipsWriter
 * produced, into that document's WidgetRelationships. ReadElement steps into the document, skips
 * forward to the WidgetRelationships element, and hands over to ReadW2WRelations. ReadW2WRelations
 * rebuilds each relationship and its outputs from the count and key attributes. Parsing moves with
 * fixed Read calls, so it relies on the exact element order the writer emits.
 */
using System;
using System.Xml;

using LanveRel.IntelliAppServices.Collections;
using LanveRel.IntelliAppServices.Relationships;

using LanveRel.InformationSourceManager.Documents;

using Prism.Runtime.AES.Serialization;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Serialization;

namespace LanveRel.IntelliAppServices.Serialization {
    public class RelationshipsReader : AbstractReader {            
        
        #region ReadW2W Relations

        /// <summary>
        /// The result of VerifyNode is not checked, so parsing continues even when the reader is on
        /// another element. A missing count attribute makes int.Parse throw.
        /// </summary>
        public void ReadW2WRelations(XmlTextReader reader, WidgetToWidgetRelationshipCollection relations) {
            VerifyNode(reader, "WidgetRelationships");

            InformationSourceManagerDocument manager 
                = InformationSourceManagerDocument.GetManager();                        

            int count = int.Parse(reader.GetAttribute(RelationshipsWriter._CountAtt));
            reader.Read();
            for (int i = 0; i < count; i++) {                

                string key = reader.GetAttribute(RelationshipsWriter._KeyAtt);
                int relCount = int.Parse(reader.GetAttribute(RelationshipsWriter._CountAtt));


                WidgetToWidgetRelationship relationship 
                    = new WidgetToWidgetRelationship(key);


                reader.Read();

                
                string widgetId;
                PanelType axis;
                // Each Output carries an empty DLINK child. The two Reads step onto DLINK and then
                // onto the Output end tag, and the DimensionLink is rebuilt as null.
                for (int j = 0; j < relCount; j++) {

                    widgetId = reader.GetAttribute(RelationshipsWriter._KeyAtt);                    
                    // The writer stores the axis as a byte's decimal text, e.g. "2", which is
                    // parsed and cast back through byte to PanelType.
                    axis = (PanelType)(byte)int.Parse(reader.GetAttribute(RelationshipsWriter._AxisAtt));
                    reader.Read();

                    reader.Read();

                    relationship.Outputs.Add(
                        new WidgetRelationshipOutput(
                                widgetId, axis, null
                                )
                        );                    

                    reader.Read();//ClosingNode Output
                }            

                relations.Add(relationship);

                // Moves from the Relationship end tag to the next Relationship, or to the
                // WidgetRelationships end tag.
                reader.Read();
            }

        }

        #endregion

        public RelationshipsReader(string ssid) : base(ssid)
        {

        }

        /// <summary>
        /// ReadElement depends on the intelliAppDoc set here. With the ssid-only constructor the
        /// field stays null.
        /// </summary>
        public RelationshipsReader(string ssid, IntelliAppManagerDocument intelliAppDoc):base(ssid, intelliAppDoc)  {
        
            this.ObjectToRead = intelliAppDoc;  
            this.intelliAppDoc = intelliAppDoc;
        }
        #region Serialization Methods

        /// <summary>
        /// The two Reads step from the document start into the first child element. The count read
        /// here is parsed but not used later.
        /// </summary>
        public override void ReadElement(XmlTextReader reader) {

            reader.Read();
            reader.Read();

            reader.MoveToAttribute("count");
            int myDepth = int.Parse(reader.Value);
            reader.Read();

            //Ignoramos parameterRelationships
            while (!reader.Name.Equals("WidgetRelationships")) {
                reader.Read();
            }
            this.ReadW2WRelations(reader, intelliAppDoc.WidgetRelationships);

            // Advances to the IntelliAppManager end tag so the caller resumes after this document.
            this.ReadAfter(reader, "IntelliAppManager", XmlNodeType.EndElement);
        }

        private IntelliAppManagerDocument intelliAppDoc;

        #endregion

    }
}
