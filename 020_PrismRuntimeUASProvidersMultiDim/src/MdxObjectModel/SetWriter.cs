using System.IO;
using Prism.Runtime.UAS.AbstractLanguage;
using System.Xml;
using System.Text;

namespace Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.MdxObjectModel
{
	/// <summary>
	/// Writes a Set's tuples under an "Elements" node, in order.
	/// </summary>
	public class SetWriter : ElementWriter
	{
			/// <summary>
			/// Construtor
			/// </summary>
			/// <param name="stm">The STM.</param>
			/// <param name="element">The element.</param>
			public SetWriter(StreamWriter stm,Set element):base(stm,element)
			{
		
			}

			/// <summary>
			/// Construtor
			/// </summary>
			/// <param name="element">The element.</param>
			public SetWriter(Set element):base(element)
			{
		
			}

		/// <summary>
		/// Serializes the extention.
		/// </summary>
		/// <param name="sb">The sb.</param>
		public override void SerializeExtention(StringBuilder sb,ref XmlTextWriter xtw)
		{

			xtw.WriteStartElement("Elements");

			for(int i =0;i<((Set)element).Elements.Count;i++)
			{
				// Each tuple is serialized alone, then reparsed so that its root subtree can be
				// copied into this writer.
				string tupleXml = ((Set)element).Elements[i].Serialize();
                XmlTextReader reader15 = InitTextReader(tupleXml);
                reader15.Read();
                xtw.WriteNode(reader15,false);
			}
			xtw.WriteEndElement();

		}

	}
}
