/*
 * Serializes an IntelliAppManager document. The base document values come first, then a
 * Relationships element holding an always-empty ParameterRelationships and the widget-to-widget
 * relationships. Before writing, it prunes the document's own relationship collection. Outputs
 * whose widget is no longer in the environment's document table are dropped, as is any
 * relationship whose input widget is gone or that has no outputs left. Writing therefore changes
 * the in-memory document. The attribute and node names here are shared with RelationshipsReader.
 */
using System;
using System.Xml;

using Prism.Runtime.Common.Serialization;
using Prism.Runtime.AES.Serialization;
using Prism.Runtime.AES.Documents;

using Prism.Runtime.Base.Exceptions;

using QCS = Prism.Libraries.QuestionComposition.Serialization;
using QCD = Prism.Libraries.QuestionComposition.Data;

using LanveRel.InformationSourceManager.Documents;
using LanveRel.IntelliAppServices.Collections;

using LanveRel.IntelliAppServices.Relationships;

namespace LanveRel.IntelliAppServices.Serialization {
    public class RelationshipsWriter : DocumentWriter {

        #region Constants
        public const string RELATIONSHIPS_TAG = "Relationships";
        public const string _DLinkNode = "DLINK";
        public const string _RelationshipNode = "Relationship";
        /// <summary>
        /// Used for the input widget id on Relationship and the output widget id on Output.
        /// </summary>
        public const string _KeyAtt = "key";
        /// <summary>
        /// The per-level counts let the reader loop a known number of times without scanning for
        /// end tags.
        /// </summary>
        public const string _CountAtt = "count";
        public const string _OutputNode = "Output";
        public const string _AxisAtt = "axis";
        #endregion 

        #region SetW2W

        /// <summary>
        /// Only writer is null-checked. A null relationships collection throws when its Count is
        /// read.
        /// </summary>
        public void SerializeW2WRelationships(XmlTextWriter writer, WidgetToWidgetRelationshipCollection relationships) {
            PrismNullArgumentException.VerifyNotNull(writer, "writer");            

            writer.WriteStartElement("WidgetRelationships");

            writer.WriteAttributeString(_CountAtt, relationships.Count.ToString());

            WidgetToWidgetRelationship relationship = null;
            for (int i = 0; i < relationships.Count; i++) {

                relationship = relationships[i];

                writer.WriteStartElement(RelationshipsWriter._RelationshipNode);

                writer.WriteAttributeString(RelationshipsWriter._KeyAtt, relationship.InputWidgetId);
                writer.WriteAttributeString(RelationshipsWriter._CountAtt, relationship.Outputs.Count.ToString());

                for (int j = 0; j < relationship.Outputs.Count; j++) {
                    writer.WriteStartElement(RelationshipsWriter._OutputNode);

                    writer.WriteAttributeString(RelationshipsWriter._KeyAtt, relationship.Outputs[j].Key);                    
                    // Writes the axis as the numeric value of its byte, which the reader parses
                    // back.
                    writer.WriteAttributeString(RelationshipsWriter._AxisAtt, ((byte)relationship.Outputs[j].Axis).ToString());
                    // DLINK is always written empty, so DimensionLink values are not persisted.
                    writer.WriteStartElement(RelationshipsWriter._DLinkNode);
                    writer.WriteEndElement();

                    writer.WriteEndElement();//Output
                }

                writer.WriteEndElement();//Relationship
            }

            writer.WriteEndElement();//W2WRelations
        }

        #endregion
        
        #region Constructors

        public RelationshipsWriter(string ssid) : base(ssid) {}

        /// <summary>
        /// history serialization is off by default. The third constructor lets callers turn it on.
        /// </summary>
        public RelationshipsWriter(string ssid, IntelliAppManagerDocument document)
            : base(ssid, document, false) {
            StartElement = "IntelliAppManager";
        }

        public RelationshipsWriter(string ssid, IntelliAppManagerDocument document, bool shouldSerializeHistory)
            : base(ssid, document, shouldSerializeHistory) {
            StartElement = "IntelliAppManager";
        }

        #endregion

        #region Methods

        /// <summary>
        /// Required values are always written. History is appended only when enabled at
        /// construction.
        /// </summary>
        protected override void serializeObject(XmlTextWriter xtw) {
            serializeRequiredValues(xtw);            
            if (ShouldSerializeHistory) {
                serializeHistory(xtw);
            }
        }

        #endregion

        #region Serialization Methods



        /// <summary>
        /// The document is cast with as and used without a check, so ObjectToWrite must be an
        /// IntelliAppManagerDocument.
        /// </summary>
        protected override void serializeRequiredValues(XmlTextWriter xtw) {
            
            IntelliAppManagerDocument document 
                = ObjectToWrite as IntelliAppManagerDocument;

            base.serializeRequiredValues(xtw);
            
            xtw.WriteStartElement(RelationshipsWriter.RELATIONSHIPS_TAG);

                xtw.WriteStartElement("ParameterRelationships");
                xtw.WriteAttributeString(_CountAtt, "0");
                xtw.WriteEndElement();

                int i = 0;
                int j = 0;
                bool eleminar = false;

                // The index advances only when nothing is removed at it, because RemoveAt shifts
                // later items down. For example, with outputs [A missing, B, C missing], A is
                // removed at 0, B is kept and j moves to 1, and C is removed, leaving [B] and
                // keeping the relationship.
                while (i < document.WidgetRelationships.Count) {
                    eleminar = false;
                    WidgetToWidgetRelationship referenceRelation 
                        = document.WidgetRelationships[i];

                    //Comprobamos que los documentos que mantiene la relación
                    //existan, es decir, no hayan sido borrados
                    eleminar = !((Prism.Runtime.AES.Host.Hierarchy)document).GetEnvironment().RDT.ContainsDocument(referenceRelation.InputWidgetId);
                    if (!eleminar) {
                        j = 0;
                        while (j < referenceRelation.Outputs.Count) {                                                        
                            if (!((Prism.Runtime.AES.Host.Hierarchy)document).GetEnvironment().RDT.ContainsDocument(referenceRelation.Outputs[j].Key)) {
                                referenceRelation.Outputs.RemoveAt(j);
                            } else {
                                j++;
                            }
                        }
                        //Si despues de haber procesado no quedan puntos de salida
                        //se borra la relación
                        eleminar = referenceRelation.Outputs.IsEmpty; 
                    }

                    if (eleminar) {
                        document.WidgetRelationships.RemoveAt(i);                        
                    } else {
                        i++;
                    }
                }

                // Runs after pruning, so the counts written match the surviving relationships and
                // outputs.
                SerializeW2WRelationships(xtw, document.WidgetRelationships);

            xtw.WriteEndElement();
        }
        #endregion
    }
}
