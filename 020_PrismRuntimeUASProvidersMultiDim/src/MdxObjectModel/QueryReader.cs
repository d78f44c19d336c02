/*
 * Reads a query from XML. InitReader first obtains a blank Query from MDXElementFactory.
 * AnalyzeExtention then walks the extension XML, turning each child of CalculatedMembers, NamedSet
 * and Axes into an element. It does this through a generic ElementReader with an MDXReaderFactory,
 * and it copies the CubeName text into the query.
 */
using System;
using Prism.Runtime.UAS.AbstractLanguage;
using System.IO;
using System.Xml;

namespace Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.MdxObjectModel
{
	public class QueryReader : ElementReader
	{
			/// <summary>
			/// Construtor
			/// </summary>
			/// <param name="fileStream">The file stream.</param>
			public QueryReader(FileStream fileStream):base(fileStream)
			{
				InitReader();
			}

			/// <summary>
			/// Construtor
			/// </summary>
			/// <param name="xml">The XML.</param>
			public QueryReader(string xml):base(xml)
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
				// Dispatches on the current node. Unmatched nodes only advance the reader, which
				// is how the loop eventually reaches EOF.
				while(!reader.EOF)
				{
			
				// The IsEmptyElement check keeps a self-closing CalculatedMembers element out of
				// the inner loop, because that element has no end tag for the loop to stop on.
				if( reader.NodeType == XmlNodeType.Element && reader.Name.Equals("CalculatedMembers") && !reader.IsEmptyElement)
				{
					reader.Read();
					while(!reader.Name.Equals("CalculatedMembers") || reader.NodeType != XmlNodeType.EndElement)
					{
						if(reader.Name.Equals("Element"))
		            	{
		                 	// ReadOuterXml returns the whole Element subtree and leaves the reader
		                 	// on the following node, which is what advances the inner loop.
		                 	string calculatedMember = reader.ReadOuterXml();
		                 	ElementReader reader1 = new ElementReader(calculatedMember);
		                  	reader1.ReaderFactory = new MDXReaderFactory();
		                 	IElement calc = reader1.creatElement(); 
		                 	((Query)Element).CalculatedMembers.Add(calc);
		             	}
					}
				}
				else if(reader.NodeType == XmlNodeType.Element && reader.Name.Equals("NamedSet") && !reader.IsEmptyElement)
				{
					reader.Read();
					while(!reader.Name.Equals("NamedSet") || reader.NodeType != XmlNodeType.EndElement)
					{
						string namedSet = reader.ReadOuterXml();
	                  	ElementReader reader4 = new ElementReader(namedSet);
	                  	reader4.ReaderFactory = new MDXReaderFactory();
	                 	IElement NamS = reader4.creatElement(); 
	                    ((Query)Element).NamedSets.Add(NamS);

					}
				}			
				else if( reader.NodeType == XmlNodeType.Element && reader.Name.Equals("Axes") )
				{
					reader.Read();
					// Each axis child, whatever its tag, is parsed as an element and appended in
					// document order. That order fixes each axis's position in the query.
					while(!reader.Name.Equals("Axes") || reader.NodeType != XmlNodeType.EndElement)
					{
						  string axes = reader.ReadOuterXml();
		                  ElementReader reader2 = new ElementReader(axes);
		                  reader2.ReaderFactory = new MDXReaderFactory();
		                  IElement axe = reader2.creatElement(); 
		                  
		                  ((Query)Element).Axes.Add(axe);
					}
				}
				else if(reader.NodeType == XmlNodeType.Element && reader.Name.Equals("CubeName"))
				{
					// Moves onto the text node inside CubeName, whose Value holds the cube name.
					reader.Read();
					((Query)Element).CubeName = reader.Value;
				}
				else
					reader.Read();
				}

			}


			/// <summary>
			/// Inits the reader.
			/// </summary>
			private void InitReader()
			{
				SerializeExtentions = "QueryStuff";
                // Starts from the factory's Query, so the element already carries its
                // TypesExplorer before the extension fills it.
                Element = MDXElementFactory.CreateElement("Query");
                ReaderName = "Query";
			}
	}
}
