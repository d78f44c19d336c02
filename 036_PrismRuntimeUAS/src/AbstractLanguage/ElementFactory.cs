/*
 * Loads an element from "<Folder><name>.xml" through ElementReader and attaches a TypesExplorer
 * read from a companion file.
 */
using System.IO;

namespace Prism.Runtime.UAS.AbstractLanguage
{
    public class ElementFactory
    {
        private string folder;

        public ElementFactory(string folder)
        {
            Folder=folder;
        }

        public string Folder
        {
            get
            {
                return this.folder;
            }
            set
            {
                if (value == null)
                {
                    throw new System.ArgumentNullException("Folder name cant be null");
                }
                this.folder=value;
            }
        }
        

        /// <summary>
        /// Paths are joined by plain concatenation, so Folder must end with a directory separator.
        /// Example: Folder "defs/" and name "If" read "defs/If.xml", and the TypesExplorer gets
        /// "defs/If.xmlTypesHierarchy.xml".
        /// </summary>
        public virtual IElement CreateElement(string name)
        {
            string fullFileName=Folder;
			fullFileName+=name+".xml";

            ElementReader reader;

            FileStream fileStream = new FileStream(fullFileName, FileMode.Open);
            reader = new ElementReader(fileStream);            
            
            IElement e = reader.creatElement();
            fileStream.Close();                        

            e.TypesExplorer=new TypesExplorer(fullFileName+"TypesHierarchy.xml");
            return e;
        }
    }
}
