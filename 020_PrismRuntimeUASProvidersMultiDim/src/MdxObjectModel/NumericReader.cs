using System;
using Prism.Runtime.UAS.AbstractLanguage;
using System.IO;
using System.Xml;

namespace Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.MdxObjectModel
{
	/// <summary>
	/// Reads a StaticNumericElement from XML. The element body is a single "Value" text node.
	/// </summary>
	public class NumericReader : ElementReader
	{
			/// <summary>
			/// Construtor
			/// </summary>
			/// <param name="fileStream">The file stream.</param>
			public NumericReader(FileStream fileStream):base(fileStream)
			{
				InitReader();
			}

			/// <summary>
			/// Construtor
			/// </summary>
			/// <param name="xml">The XML.</param>
			public NumericReader(string xml):base(xml)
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
				((StaticNumericElement)Element).Value = Convert.ToDouble(reader.Value);
			}

			/// <summary>
			/// Inits the reader.
			/// </summary>
			private void InitReader()
			{
                SerializeExtentions = "Value";
                // A new element is built directly here instead of through MDXElementFactory,
                // unlike StaticNumericReader.
                Element = new StaticNumericElement(0, "tempNumeric");
                ReaderName = "Numeric";
                      
			}
	}
}
