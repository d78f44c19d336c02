using System;
using Prism.Runtime.UAS.AbstractLanguage;
using System.IO;
using System.Xml;

namespace Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.MdxObjectModel
{
	/// <summary>
	/// Reads a StaticStringElement from its "Value" extension.
	/// </summary>
	public class StaticStringReader : ElementReader
	{
	
		#region Constructors
			/// <summary>
			/// Construtor
			/// </summary>
			/// <param name="fileStream">The file stream.</param>
			public StaticStringReader(FileStream fileStream):base(fileStream)
			{
				InitReader();
			}

			/// <summary>
			/// Construtor
			/// </summary>
			/// <param name="xml">The XML.</param>
			public StaticStringReader(string xml):base(xml)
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
				// After one Read, the text of the node becomes the value. The exact result for an
				// empty Value depends on which node comes next.
				reader.Read();
				((StaticStringElement)Element).Value = reader.Value;

			}

			/// <summary>
			/// Inits the reader.
			/// </summary>
			private void InitReader()
			{
                SerializeExtentions = "Value";
                Element = MDXElementFactory.CreateElement("StaticStringElement");
                ReaderName = "String";


               
			}


	}
}
