/*
 * Provides static helpers for the XML state that all widgets share, centred on the
 * InQueryErrorState flag. Serialize writes the flag. Deserialize pulls a fixed sequence of
 * optional elements into a Hashtable. SetWidgetData applies the flag from that table back onto a
 * widget. Deserialize always stores an InQueryErrorState entry, so SetWidgetData called on its
 * output always sets the flag.
 */
using System;
using System.Collections;
using System.Xml;

using Prism.Runtime.AES.Host;
using Prism.Runtime.Common.Serialization;
using Prism.Runtime.Base.Exceptions;

using LanveRel.InformationSourceManager.Documents;
using LanveRel.IntelliAppServices.Collections;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Query;
using LanveRel.Visualization;

using QCS = Prism.Libraries.QuestionComposition.Serialization;
using QCD = Prism.Libraries.QuestionComposition.Data;
using QCParam = Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace LanveRel.IntelliAppServices.Serialization {
    public class WidgetSerializator {

        #region Constants
        public const string InQueryErrorStateNode = "InQueryErrorState";
        public const string AwareOfParentScopeNode = "AwareOfParentScope";
        public const string CausesRefreshNode = "CausesRefresh";
        #endregion 

        #region Constructors
        

        /// <summary>
        /// Private, so the class is used only through its static methods.
        /// </summary>
        private WidgetSerializator() { }
        #endregion

        #region Methods

        
        #region Serialization
        public static void Serialize(IWidget wgt, XmlTextWriter writer) {
                        
            if (wgt == null) {
                throw Prism.Runtime.Base.Exceptions.Exceptions.NullReference("wgt");
            }
            
            if (writer == null) {
                throw Prism.Runtime.Base.Exceptions.Exceptions.NullReference("writer");
            }

            // The widget is cast to IQueriable, so a widget that does not implement it throws
            // NullReferenceException.
            writer.WriteElementString(WidgetSerializator.InQueryErrorStateNode, (wgt as IQueriable).InQueryErrorState ? "1": "0");

            #endregion
        }

        public static void SetWidgetData(Hashtable values, IWidget wgt) {

            PrismNullArgumentException.VerifyNotNull(values, "values");
            PrismNullArgumentException.VerifyNotNull(wgt, "wgt");

            // The stored value is unboxed as bool, so the table must hold a bool under this key.
            if (values.ContainsKey(WidgetSerializator.InQueryErrorStateNode)) (wgt as IQueriable).InQueryErrorState = (bool)values[WidgetSerializator.InQueryErrorStateNode];

        }

        /// <summary>
        /// Optional elements are checked in a fixed order: legacy AwareOfParentScope,
        /// CausesRefresh, WidgetOutputs, then InQueryErrorState. Hashtable.Add throws if values
        /// already holds any key added here.
        /// </summary>
        public static void Deserialize(XmlTextReader reader, Hashtable values) {            
            if (reader == null) {
                throw Prism.Runtime.Base.Exceptions.Exceptions.NullReference("reader");
            }

            if (values == null) {
                throw Prism.Runtime.Base.Exceptions.Exceptions.NullReference("values");
            }                               

            //Esto es por si existen los antiguos Visualization Parameters
            if (reader.Name.Equals(AwareOfParentScopeNode)){                
                // Three Reads step over the start tag, its text and its end tag.
                reader.Read();
                reader.Read();
                reader.Read();                   
            }
            
            if (reader.Name.Equals(CausesRefreshNode)) {
                // Read moves onto the text node, and only the text "1" counts as true. The next
                // two Reads pass the end tag.
                reader.Read();
                values.Add(CausesRefreshNode, reader.Value == "1");

                reader.Read();
                reader.Read();
            }

            if (reader.Name.Equals("WidgetOutputs")) {
                // WidgetOutputs reads its own part of the stream from the reader it is given.
                values.Add("WidgetOutputs", new WidgetOutputs(reader));
            }


            if (reader.Name.Equals(WidgetSerializator.InQueryErrorStateNode)) {
                reader.Read();
                values.Add(WidgetSerializator.InQueryErrorStateNode, reader.Value == "1");

                reader.Read();
                reader.Read();
            } else {
                // With no InQueryErrorState element, false is stored so the key is always present.
                values.Add(WidgetSerializator.InQueryErrorStateNode, false);
            }            
        }
        



        #endregion
    }
}
