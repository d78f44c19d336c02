/*
 * Maps an element type name to the reader that parses it. Five names get their dedicated readers,
 * and any other name gets a generic ElementReader holding a blank Element. Each reader receives a
 * new MDXReaderFactory, so nested elements it reads are resolved through the same mapping.
 */
using System;
using Prism.Runtime.UAS.AbstractLanguage;

namespace Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.MdxObjectModel
{
	public class MDXReaderFactory : ReaderFactory
	{

		public MDXReaderFactory()
		{
			
		}
		
		/// <param name="type">The type.</param>
		public override ElementReader CreateElementReader(string type)
		{
			// Matching is exact and case-sensitive, unlike MDXElementFactory, which lowercases.
			// For example, "set" falls through to the generic reader.
			switch(type){
				case "Set" :
					SetReader theSetReader = new SetReader("");
					theSetReader.ReaderFactory = new MDXReaderFactory();
					return theSetReader;
				case "Tuple" :
					TupleReader theTupleReader = new TupleReader("");
					theTupleReader.ReaderFactory = new MDXReaderFactory();
					return theTupleReader;
				case "StaticNumericElement" :
					StaticNumericReader theNumReader = new StaticNumericReader("");
					theNumReader.ReaderFactory = new MDXReaderFactory();
					return theNumReader;
				case "Query" :
					QueryReader theQueryReader = new QueryReader("");
					theQueryReader.ReaderFactory = new MDXReaderFactory();
					return theQueryReader;
				case "StaticStringElement" :
					StaticStringReader theStaticStringReader = new StaticStringReader("");
					theStaticStringReader.ReaderFactory = new MDXReaderFactory();
					return theStaticStringReader;
					
			}
			ElementReader theElementReader = new ElementReader("");
			theElementReader.Element = new Element();
			theElementReader.ReaderFactory = new MDXReaderFactory();
			return theElementReader;
		}

	}
}
