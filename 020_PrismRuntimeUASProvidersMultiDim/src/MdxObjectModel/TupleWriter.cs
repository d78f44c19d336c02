using System;
using System.IO;
using System.Text;
using System.Xml;
using Prism.Runtime.UAS.AbstractLanguage;
using Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2;


namespace Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.MdxObjectModel
{
    /// <summary>
    /// ElementWriter for Tuple
    /// </summary>
    public class TupleWriter : ElementWriter
    {
        /// <summary>
        /// Class constructor (StreamWriter).
        /// </summary>
        /// <param name="stm">The stream to save the serialization.</param>
        /// <param name="element">The Tuple element to serialize.</param>
        public TupleWriter(StreamWriter stm, Tuple element)
            : base(stm, element)
        {
        }

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="element">The Tuple element to serialize.</param>
        public TupleWriter(Tuple element)
            : base(element)
        {
        }

        /// <summary>
        /// Extends the serialization to write the Tuple customizations.
        /// </summary>
        /// <param name="sb">The StringBuilder to write in.</param>
        /// <param name="xtw">The XmlTextWriter to complete with Tuple params.</param>
        public override void SerializeExtention(StringBuilder sb, ref XmlTextWriter xtw)
        {
            // Writes every contained element inside one "Elements" wrapper, which TupleReader
            // expects when it reads the tuple back; an empty tuple still writes the wrapper.
            xtw.WriteStartElement("Elements");
            for (int i = 0; i < ((Tuple)this.element).Elements.Count; i++)
            {
                string element = ((ISerialize)((Tuple)this.element).Elements[i]).Serialize();
                
                // Each child serializes itself to a string, which is parsed again so that
                // WriteNode can copy it as real XML instead of escaped text.
                XmlTextReader xr = this.InitTextReader(element);
                // Positions the reader on the child's root node; WriteNode copies only from the
                // current node.
                xr.Read();

                xtw.WriteNode(xr, false);
            }

            xtw.WriteEndElement();
        }
    }
}
