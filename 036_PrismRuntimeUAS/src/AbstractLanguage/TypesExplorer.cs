/*
 * Answers whether one type name lies beneath another in a type hierarchy held as XML. CheckTypes
 * loads the document on every call and takes the first element named after the ancestor type. The
 * helper method then walks that element's descendants recursively and records a match in a shared
 * ref flag.
 */
using System;
using System.Xml;
using System.Collections;

namespace Prism.Runtime.UAS.AbstractLanguage
{
    /// <summary>
    /// Summary description for TypesExplorer.
    /// </summary>
    public class TypesExplorer
    {
        private string typesHierarchyXml;

        public TypesExplorer(string typesHierarchyXml)
        {
            this.typesHierarchyXml = typesHierarchyXml;
        }


        public bool CheckTypes (string type, string isA)
        {
            // Equal names match at once, without loading the hierarchy.
            if ( type.Equals(isA) )
            {
                return true;
            }
            bool rslt = false;

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(typesHierarchyXml);

            // A missing ancestor element yields null here, which becomes a TypesExplorerException.
            XmlNode root = doc.GetElementsByTagName(isA)[0];
            if ( root == null )
            {
                throw new TypesExplorerException("Type (" + isA + ") does not appear in the TypesHierarchy");
            }
            IEnumerator r = root.GetEnumerator();

            return helper(r, ref rslt, type, isA);
        }

        private bool helper(IEnumerator e, ref bool result, string type, string isA)
        {
            
            while (e.MoveNext())
            {

                if ( ((XmlNode)e.Current).Name.Equals(type))
                {
                    result = true;
                    return result;
                }
                if ( ((XmlNode)e.Current).HasChildNodes )
                {
                    // Nested matches surface through the ref flag, not through this call's return
                    // value.
                    helper(((XmlNode)e.Current).GetEnumerator(), ref result, type, isA);     
                }
            }
            return result;
        }
    }
}
