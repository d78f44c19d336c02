/*
 * Builds MDX object-model elements from a type name. Set, tuple, query, static numeric and static
 * string elements are constructed directly, each with a new TypesExplorer over TypesHierarchy.xml.
 * Any other name is served from a static ElementsFileCaching. On the first request for a name,
 * that cache is filled from an XML resource embedded in the assembly and parsed by ElementReader.
 * The cache is created once, by the first constructor call, and CreateElement makes that call when
 * the cache does not exist yet.
 */
using System;
using Prism.Runtime.UAS.AbstractLanguage;
using System.IO;
using Prism.Runtime.Base;

namespace Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.MdxObjectModel
{
	public class MDXElementFactory
	{
		public const string QUERY = "Query";
		public const string TUPLE = "Tuple";
		public const string AXIS = "Axis";

		/// <summary>
		/// Becomes true once the shared cache exists. The constructor and CreateElement both test
		/// it, so the cache is created a single time.
		/// </summary>
		static bool flag = false;

		static ElementsFileCaching cache;


		public MDXElementFactory()
		{
			if(!flag)
			{
				flag = true;
				cache = new ElementsFileCaching();
			}
		}

		
		/// <param name="name">The name.</param>
		public static IElement CreateElement(string name)
		{
			
			if(!flag){
				// The instance itself is discarded. Constructing it is what creates the shared
				// cache before the helper reads from it.
				new MDXElementFactory();             
				return CreateElementHelper(name);
			}
			return CreateElementHelper(name);

		}
		
		
		/// <param name="name">The name.</param>
		public static IElement CreateElementHelper(string name)
		{
			// Lowercasing makes lookup case-insensitive, so "Query", "QUERY" and "query" reach the
			// same case. The lowered name is also the cache key and the resource file stem.
			name = name.ToLower();
            // The path ends with a separator, so "TypesHierarchy.xml" is appended inside
            // "Resources".
            string resourcePath = CommonConstants.ApplicationPath +@"XML\MultiDimensional\MSOLAP\Resources\";
                switch (name)
                {
                    
				case "set":
                    // Each call builds a fresh element and TypesExplorer. These five kinds never
                    // go through the cache.
                    IElement theSet = new Set("Set");
                    theSet.TypesExplorer = new TypesExplorer(resourcePath + "TypesHierarchy.xml");
                    return theSet;
				case "tuple":
                    IElement theTuple = new Tuple("Tuple");
                    theTuple.TypesExplorer = new TypesExplorer(resourcePath + "TypesHierarchy.xml");
                    return theTuple;
				case "query":
                    IElement theQuery = new Query("Query");
                    theQuery.TypesExplorer = new TypesExplorer(resourcePath + "TypesHierarchy.xml");
                    return theQuery;
				case "staticnumericelement":
                    IElement theStaticNumericElement = new StaticNumericElement(0, "StaticNumericElement");
                    theStaticNumericElement.TypesExplorer = new TypesExplorer(resourcePath + "TypesHierarchy.xml");
                    return theStaticNumericElement;
				case "staticstringelement":
                    IElement theStaticStringElement = new StaticStringElement("", "StaticStringElement");
                    theStaticStringElement.TypesExplorer = new TypesExplorer(resourcePath + "TypesHierarchy.xml");
                    return theStaticStringElement;
                }
            
			string elemXmlName = name + ".xml";
			// Only the miss path stores a template. A cache hit already gets a clone from the
			// cache's indexer.
			IElement elem = cache[name];
			if(elem == null)
            {
                System.Reflection.Assembly executingAssem = System.Reflection.Assembly.GetExecutingAssembly();
                // The manifest name joins the namespace, ".Xml." and the lowered file name. For
                // example, a request for "Axis" looks for ...MdxObjectModel.Xml.axis.xml.
                Stream s = executingAssem.GetManifestResourceStream("Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.MdxObjectModel.Xml." + elemXmlName);
                ElementReader ReaderObj = new ElementReader(s);
                elem = ReaderObj.creatElement();
                // The cache receives a clone, not the instance that is returned to the caller.
                cache.Store((IElement)((ICloneable)elem).Clone());
                s.Close();
            }
            return elem;
		}
	}
}
