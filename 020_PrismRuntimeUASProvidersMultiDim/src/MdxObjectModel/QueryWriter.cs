/*
 * Writes a Query's own content as XML under a QueryStuff element. It writes CalculatedMembers,
 * NamedSet, Axes and CubeName in that order, using the same tag names QueryReader looks for. Each
 * child element serializes itself to a string, which is then re-read and copied node by node into
 * the writer.
 */
using System.IO;
using Prism.Runtime.UAS.AbstractLanguage;
using System.Xml;
using System.Text;

namespace Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.MdxObjectModel
{
	public class QueryWriter : ElementWriter
	{
			/// <summary>
			/// Construtor
			/// </summary>
			/// <param name="stm">The STM.</param>
			/// <param name="element">The element.</param>
			public QueryWriter(StreamWriter stm,Query element):base(stm,element)
			{
		
			}

			/// <summary>
			/// Construtor
			/// </summary>
			/// <param name="element">The element.</param>
			public QueryWriter(Query element):base(element)
			{
		
			}

		/// <summary>
		/// Serializes the extention.
		/// </summary>
		/// <param name="sb">The sb.</param>
		public override void SerializeExtention(StringBuilder sb,ref XmlTextWriter xtw)
		{

			xtw.WriteStartElement("QueryStuff");
			
			xtw.WriteStartElement("CalculatedMembers");

			for(int i =0;i<((Query)element).CalculatedMembers.Count;i++)
			{
				  string calcXml = ((Query)element).CalculatedMembers[i].Serialize();
                  // Read positions the reader on the first node, so WriteNode copies that node
                  // with its whole subtree. The false argument leaves out default attributes.
                  XmlTextReader reader11 = InitTextReader(calcXml);
	              reader11.Read();
	              xtw.WriteNode(reader11,false);
			}
			xtw.WriteEndElement();


			xtw.WriteStartElement("NamedSet");
			for(int i =0;i<((Query)element).NamedSets.Count;i++)
			{
				
	                 string NamedSetXml = ((Query)element).NamedSets[i].Serialize();
	                 XmlTextReader reader12 = InitTextReader(NamedSetXml);
	                 reader12.Read();
	                 xtw.WriteNode(reader12,false);
				
			}
			xtw.WriteEndElement();


			xtw.WriteStartElement("Axes");
			for(int i =0;i<((Query)element).Axes.Count;i++)
			{
	                 string axeXml = ((Query)element).Axes[i].Serialize();
	                 XmlTextReader reader13 = InitTextReader(axeXml);
	                 reader13.Read();
	                 xtw.WriteNode(reader13,false);
			}
			xtw.WriteEndElement();
			
			xtw.WriteStartElement("CubeName");
			xtw.WriteString(((Query)element).CubeName);
			xtw.WriteEndElement();
			
			// Closes QueryStuff. Every start element above has its matching end.
			xtw.WriteEndElement();


		}

	}
}
