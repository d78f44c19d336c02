using System;
using System.Xml;

using LanveRel.Repository.Hdd;

namespace LanveRel.Repository.Common.Serialization {
	/// <summary>
	/// Deserialization class for a file instance.
	/// </summary>
	public class FileReader : ReaderBase {
		/// <summary>
		/// <i>Constructor</i> FileReader
		/// </summary>
		public FileReader() : base() {}
		/// <summary>
		/// Reads a file and its properties from the supplied <see cref="XmlTextReader"/> and indexes it.
		/// </summary>
		public override object Read(XmlTextReader xtr,object owner)  {
			xtr.MoveToAttribute("Name");
			string name = xtr.Value;
			xtr.MoveToAttribute("Caption");
			string caption = xtr.Value;
			xtr.MoveToElement();
			xtr.ReadStartElement("File");
			Folder folder = null;
			LanveRel.Repository.Hdd.Repository repository = null;
			if(owner is LanveRel.Repository.Hdd.Repository) {
				repository = owner as LanveRel.Repository.Hdd.Repository;
			}
			else {
				folder = owner as Folder;
				repository = folder.Repository;
			}
			// Absolute stored names are turned into relative ones; "C:\repo\x.xml" with path
			// "C:\repo" gives ".\x.xml".
			if(!name.StartsWith(".\\")) {
				name=name.Remove(0,repository.Path.Length+1);
				name=".\\"+name;
			}
			File file = new File(repository,folder,name,caption);
			
			//Read the properties
			xtr.MoveToAttribute("PropertyCount");
			int count = Convert.ToInt32(xtr.Value);
			xtr.MoveToElement();
			xtr.ReadStartElement("Properties");
			// A Properties element with no children has no end element to read, so ReadEndElement
			// is called only when count is greater than 0.
			if(count>0) {
				PropertyReader reader = new PropertyReader();
				for(int i =0; i<count;i++) {
					Property p = reader.Read(xtr,null) as Property;
					// Properties are added without indexing; IndexFile below indexes them all at
					// once.
					file.Properties.Add(p);
				}
				xtr.ReadEndElement();
			}
			xtr.ReadEndElement();

			//Index the file.
			repository.IndexFile(file);

			
			return file;
		}
	}
}
