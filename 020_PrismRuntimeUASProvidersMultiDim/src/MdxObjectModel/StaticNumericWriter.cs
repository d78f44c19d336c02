using System.IO;
using Prism.Runtime.UAS.AbstractLanguage;
using System.Xml;
using System.Text;

namespace Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.MdxObjectModel
{
	/// <summary>
	/// Writes the number as text, for StaticNumericReader to parse back.
	/// </summary>
	public class StaticNumericWriter : ElementWriter
	{
			/// <summary>
			/// Construtor
			/// </summary>
			/// <param name="stm">The STM.</param>
			/// <param name="element">The element.</param>
			public StaticNumericWriter(StreamWriter stm,StaticNumericElement element):base(stm,element)
			{
		
			}

			/// <summary>
			/// Construtor
			/// </summary>
			/// <param name="element">The element.</param>
			public StaticNumericWriter(StaticNumericElement element):base(element)
			{
		
			}

		/// <summary>
		/// Serializes the extention.
		/// </summary>
		/// <param name="sb">The sb.</param>
		public override void SerializeExtention(StringBuilder sb,ref XmlTextWriter xtw)
		{

			xtw.WriteStartElement("Value");
			// Formatting with the current culture means reading must run under the same culture to
			// get the same value.
			xtw.WriteString(((StaticNumericElement)element).Value.ToString());
			xtw.WriteEndElement();
		}

	}
}
