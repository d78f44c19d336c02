using System.IO;
using Prism.Runtime.UAS.AbstractLanguage;
using System.Xml;
using System.Text;

namespace Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.MdxObjectModel
{
	/// <summary>
	/// Writes the literal text inside a "Value" element.
	/// </summary>
	public class StaticStringWriter : ElementWriter
	{
			/// <summary>
			/// Construtor
			/// </summary>
			/// <param name="stm">The STM.</param>
			/// <param name="element">The element.</param>
			public StaticStringWriter(StreamWriter stm,StaticStringElement element):base(stm,element)
			{
		
			}

			/// <summary>
			/// Construtor
			/// </summary>
			/// <param name="element">The element.</param>
			public StaticStringWriter(StaticStringElement element):base(element)
			{
		
			}

		/// <summary>
		/// Serializes the extention.
		/// </summary>
		/// <param name="sb">The sb.</param>
		public override void SerializeExtention(StringBuilder sb,ref XmlTextWriter xtw)
		{

			xtw.WriteStartElement("Value");
			// XmlTextWriter escapes markup characters, and the reader restores them.
			xtw.WriteString(((StaticStringElement)element).Value);
			xtw.WriteEndElement();
		}

	}
}
