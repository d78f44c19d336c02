/*
 * Reads a set from XML. InitReader takes a blank Set from MDXElementFactory. AnalyzeExtention then
 * parses each Element node in the extension fragment as a tuple with a TupleReader and adds the
 * tuples to the set in document order.
 */
using System;
using Prism.Runtime.UAS.AbstractLanguage;
using System.IO;
using System.Xml;

namespace Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.MdxObjectModel
{
	public class SetReader : ElementReader
	{
			/// <summary>
			/// Construtor
			/// </summary>
			/// <param name="fileStream">The file stream.</param>
			public SetReader(FileStream fileStream):base(fileStream)
			{
				InitReader();
			}

			/// <summary>
			/// Construtor
			/// </summary>
			/// <param name="xml">The XML.</param>
			public SetReader(string xml):base(xml)
			{
				InitReader();
			}


			/// <summary>
			/// Analyzes the extention.
			/// </summary>
			/// <param name="paramsXml">The params XML.</param>
			public override void AnalyzeExtention(string paramsXml)
			{
				XmlTextReader reader = InitTextReader(paramsXml);
				reader.WhitespaceHandling = WhitespaceHandling.Significant;
				reader.Read();
				
				while(!reader.EOF)
				{
		
						// Only nodes named Element are parsed. Every other node is skipped by
						// Read, which also lets the loop reach EOF.
						if(reader.NodeType == XmlNodeType.Element && reader.Name.Equals("Element"))
						{
							// ReadOuterXml consumes the whole subtree and advances past it, so
							// this branch needs no separate Read.
							string tuple = reader.ReadOuterXml();
						  	TupleReader reader1 = new TupleReader(tuple);
				          	reader1.ReaderFactory = new MDXReaderFactory();
				          	Tuple theTuple = (Tuple)reader1.creatElement();
							((Set)Element).Elements.Add(theTuple);
                       	}
						else{
							reader.Read();
						}
				}
				
			}


			/// <summary>
			/// Inits the reader.
			/// </summary>
			private void InitReader()
			{
                SerializeExtentions = "Elements";
                Element = MDXElementFactory.CreateElement("Set");
                ReaderName = "Set";
		    }
	}
}
