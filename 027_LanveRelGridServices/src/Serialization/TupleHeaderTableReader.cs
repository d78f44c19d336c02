/*
 * Reads a TupleHeaders element into the Headers Hashtable, mapping each TupleHeader key attribute
 * to its integer size. It is the reading side of TupleHeaderTableWriter and uses that class's tag
 * names.
 */
using System;
using System.Xml;
using System.Collections;

using Prism.Libraries;
using Prism.Libraries.QuestionComposition;

using Prism.Runtime.Base;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Serialization;

namespace LanveRel.GridServices.Serialization
{
	public class TupleHeaderTableReader : AbstractReader
	{
		/// <summary>
		/// Created once per reader and never cleared, so calling ReadElement twice adds to the same
		/// table.
		/// </summary>
		protected Hashtable headers = new Hashtable();

		public TupleHeaderTableReader() : base("SSID") {}

        #region Accessors

        public Hashtable Headers
        {
            get { return headers; }
        }

        #endregion

		#region AbstractReader Methods

        public override void ReadElement(XmlTextReader reader)
        {
            // Precondition: a TupleHeaders node must follow, because the loop advances until the
            // name matches.
            while (!reader.Name.Equals(TupleHeaderTableWriter.HEADERS_TAG))
                reader.Read();

            reader.MoveToAttribute("count");
            int count = int.Parse(reader.Value);

            // With a count of zero, nothing more is read and the reader stays on the count
            // attribute of TupleHeaders. For a positive count, the value only gates the loop;
            // every TupleHeader element up to the end tag is read, however many there are.
            if (count > 0)
            {
                // The loop stops only on the TupleHeaders end tag, so it needs a separate closing
                // tag rather than a self-closing element.
                while (!reader.Name.Equals(TupleHeaderTableWriter.HEADERS_TAG)
                        || !reader.NodeType.Equals(XmlNodeType.EndElement))
                {
                    reader.Read();

                    if (reader.Name.Equals(TupleHeaderTableWriter.HEADER_TAG) &&
                        reader.NodeType.Equals(XmlNodeType.Element))
                    {
                        reader.MoveToAttribute("key");
                        string key = reader.Value;

                        reader.MoveToAttribute("size");
                        int size = int.Parse(reader.Value);

                        // Hashtable.Add throws ArgumentException on a repeated key. Sizes are
                        // stored boxed as int.
                        headers.Add(key, size);
                    }
                }
            }
        }

		#endregion
	}
}
