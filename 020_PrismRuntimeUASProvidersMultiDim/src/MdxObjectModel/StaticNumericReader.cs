using System;
using Prism.Runtime.UAS.AbstractLanguage;
using System.IO;
using System.Xml;

namespace Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.MdxObjectModel
{
	/// <summary>
	/// Reads the "Value" extension back into a StaticNumericElement taken from the factory.
	/// </summary>
	public class StaticNumericReader : ElementReader
	{
	
		#region Constructors
			/// <summary>
			/// Construtor
			/// </summary>
			/// <param name="fileStream">The file stream.</param>
			public StaticNumericReader(FileStream fileStream):base(fileStream)
			{
				InitReader();
			}

			/// <summary>
			/// Construtor
			/// </summary>
			/// <param name="xml">The XML.</param>
			public StaticNumericReader(string xml):base(xml)
			{
				InitReader();
			}

		#endregion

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
                Element = MDXElementFactory.CreateElement("StaticNumericElement");
                // The reader name "Numeric" is shared with NumericReader.
                ReaderName = "Numeric";
                    
			}


	}
}
