using System;
using System.IO;
using System.Xml;

using Prism.Runtime.UAS.AbstractLanguage;
using Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2;

namespace Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.MdxObjectModel
{
    /// <summary>
    /// Specialized Tuple reader that performs a fine-tuned extention analysis.
    /// </summary>
    public class TupleReader : ElementReader
    {
        /// <summary>
        /// Class constructor (FileStream-based).
        /// </summary>
        /// <param name="fileStream">The FileStream from which xml is read.</param>
        public TupleReader(FileStream fileStream) : base(fileStream)
        {
            // Sets the element, extension name and reader name before any read, so the base reader
            // can dispatch to AnalyzeExtention for the "Elements" node.
            this.InitReader();
        }

        /// <summary>
        /// Class constructor (XML-based).
        /// </summary>
        /// <param name="xml">The Xml text.</param>
        public TupleReader(string xml) : base(xml)
        {
            this.InitReader();
        }

        /// <summary>
        /// Perform a deep analysis of the context serialized.
        /// </summary>
        /// <param name="paramsXml">Xml serialization from element</param>
        public override void AnalyzeExtention(string paramsXml)
        {
            // Receives the serialized "Elements" node and rebuilds each child element with its own
            // reader, appending it to this tuple in document order.
            XmlTextReader xr = this.InitTextReader(paramsXml);

            xr.WhitespaceHandling = WhitespaceHandling.Significant;
            xr.Read();
            // ReadOuterXml already leaves the reader past the consumed subtree, so Read is called
            // only in the else branch; calling it after ReadOuterXml as well would skip a sibling
            // Element.
            while (!xr.EOF)
            {
                if ((xr.NodeType == XmlNodeType.Element) && (xr.Name.Equals("Element")))
                {
                    string subTree = xr.ReadOuterXml();
                    ElementReader elementReader = new ElementReader(subTree);

                    // Each nested element gets a fresh Element and the MDX reader factory before
                    // creatElement is called, so that nested tuples or members inside it can be
                    // resolved.
                    elementReader.Element = new Element();
                    elementReader.ReaderFactory = new MdxObjectModel.MDXReaderFactory();

                    IElement element = elementReader.creatElement();
                    ((Tuple)this.Element).Elements.Add(element);
                }
                else
                    xr.Read();
            }
        }

        /// <summary>
        /// Creates a new instance of the Element class to be handled by the Reader.
        /// </summary>
        private void InitReader()
        {
            // "Elements" must match the wrapper node that TupleWriter.SerializeExtention writes,
            // or the nested elements are not read back.
            this.SerializeExtentions = "Elements";
            this.Element = MDXElementFactory.CreateElement("Tuple");
            this.ReaderName = "Tuple";
        }
    }
}
