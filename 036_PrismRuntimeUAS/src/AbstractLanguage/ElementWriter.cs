/*
 * Writes an element as indented XML: an Element node with name, type and counts as attributes,
 * then UniqueName, Expression, Ordinal, a Parameters list, a Tags list and an optional extension
 * from subclasses. Nested parameter values are serialized by their own Serialize and copied in, so
 * the XML mirrors the element tree. ElementReader reads this layout back in the same order.
 */
using System.Xml;
using System.IO;
using System;
using System.Text;

namespace Prism.Runtime.UAS.AbstractLanguage
{
    public class ElementWriter
    {
        protected StreamWriter stm;
        protected IElement element;
                
        public ElementWriter(StreamWriter stm ,IElement element)
        {
            this.stm = stm;
            this.element = element;
        }

        public ElementWriter(IElement element)
        {
            stm=null;                        
            this.element = element;
        }

        /// <summary>
        /// Writes the whole XML and then closes the StreamWriter, so a stream can be used only
        /// once. A writer built without a stream throws SerializeStreamNullException here.
        /// </summary>
        public void SerializeToStream()
        {
            if (stm == null)
            {
                throw new SerializeStreamNullException("No Stream defined to the ElementWriter");
            }
            stm.Write(Serialize());
            stm.Close();
        }

        public string Serialize()
        {
            StringBuilder sb;
            sb = new StringBuilder();
            // The XmlTextWriter writes into sb through a StringWriter, so the result is read from
            // sb.
            StringWriter sw = new StringWriter(sb);
            XmlTextWriter xtw = new XmlTextWriter(sw);
            xtw.Formatting=Formatting.Indented;            
            Helper(sb,xtw,this.element);
            return sb.ToString();
        }

        /// <summary>
        /// Called after Tags and before the Element end tag. ElementReader expects the extension in
        /// this position and passes it to AnalyzeExtention.
        /// </summary>
        public virtual void SerializeExtention(StringBuilder sb, ref XmlTextWriter xtw)
        {}

        private string Helper(StringBuilder sb,XmlTextWriter xtw, IElement element)
        {
            #region Element

            xtw.WriteStartElement("Element");
            xtw.WriteAttributeString("Name", element.Name);
            xtw.WriteAttributeString("Type", element.Type);
            xtw.WriteAttributeString("NumberOfParameters", element.NumberOfParameters.ToString());
            xtw.WriteAttributeString("NumberOfTags", element.NumberOfTags.ToString());
            
            xtw.WriteElementString("UniqueName", element.UniqueName);
            // The writer escapes "<" and ">" as "&lt;" and "&gt;", which ElementReader turns back.
            xtw.WriteElementString("Expression", element.Expression);
            xtw.WriteElementString("Ordinal", element.Ordinal.ToString());
          
            #region Parameters
            xtw.WriteStartElement("Parameters");
            for (int i=0;i<element.Parameters.Count;i++) 
            {
                xtw.WriteStartElement("Parameter");
                xtw.WriteAttributeString("Name", element.Parameters[i].Name);
                xtw.WriteAttributeString("Type", element.Parameters[i].Type);
                // bool.ToString writes "True" or "False", which ElementReader parses with
                // Convert.ToBoolean.
                xtw.WriteAttributeString("Optional", element.Parameters[i].Optional.ToString());                
                xtw.WriteAttributeString("Structure", element.Parameters[i].Structure);
                if (element.Parameters[i].Value != null)
                {                    
                    // ActualType records the value's Type so the reader can pick a matching reader
                    // for it.
                    xtw.WriteAttributeString("ActualType",element.Parameters[i].Value.Type);

                    // The nested value is serialized to a string and Read moves onto its root
                    // element. WriteNode then copies that whole subtree into this document, and
                    // false means no DTD default attributes are added.
                    string result = ((ISerialize)element.Parameters[i].Value).Serialize();                    
                    XmlTextReader reader = this.InitTextReader(result);
                    reader.Read();
                    xtw.WriteNode(reader, false);                    
                }

                xtw.WriteEndElement();
            }
            xtw.WriteEndElement();
            #endregion Parameters

            #region Tags
            xtw.WriteStartElement("Tags");            
            for (int i = 0; i < element.Tags.Count; i++)
            {                
                xtw.WriteStartElement("Tag");
                xtw.WriteAttributeString("Name", element.Tags[i].Name);
                // A null value leaves an empty Tag element, which the reader turns into a Tag with
                // no Value set.
                if (element.Tags[i].Value != null)
                {
                    xtw.WriteString(element.Tags[i].Value);
                }
                xtw.WriteEndElement();                
            }
            xtw.WriteEndElement();
            #endregion Tags
            SerializeExtention(sb,ref xtw);
            xtw.WriteEndElement();
            #endregion Element

            return sb.ToString();
        }

        /// <summary>
        /// A fragment reader with the "Parameters" prefix bound, matching
        /// ElementReader.InitTextReader.
        /// </summary>
        public XmlTextReader InitTextReader(string xml)
        {
            NameTable nt = new NameTable();
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(nt);
            nsmgr.AddNamespace("Parameters", "prm:sample");
            XmlParserContext context = new XmlParserContext(null, nsmgr,
                null, XmlSpace.None);
            return new XmlTextReader(xml, XmlNodeType.Element, context);
        }


    }
}
