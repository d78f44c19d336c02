/*
 * Serializes the repository tree to XML through an XmlTextWriter. RepositoryWriter opens
 * RepositoryManifest and ManifestData and writes a Folders and a Files section, handing each
 * folder to FolderWriter, which recurses for subfolders and uses FileWriter and PropertyWriter for
 * the contents. Every collection is wrapped in an element whose count attribute holds the number
 * of children, which the readers use instead of scanning for end tags. The section order here is
 * the order they consume. None of these writers starts the document or flushes the writer.
 */
namespace LanveRel.Repository.Common.Serialization
{
    using System.Xml;

    /// <summary>
    /// The contract for each writer is to write objectToSerialize as one complete element and leave
    /// the writer after its end tag, so writers can be nested and called in loops.
    /// </summary>
    public abstract class WriterBase
    {
        public abstract void Write(object objectToSerialize, XmlTextWriter xtw);
    }

    /// <summary>
    /// Writes a File as a File element with Name and Caption attributes and a Properties child
    /// carrying PropertyCount.
    /// </summary>
    public class FileWriter : WriterBase
    {
        //Schema constants
        public const string START_ELEMENT = "File";
        public const string PROPERTIES_ELEMENT = "Properties";
        public const string NAME_ATTRIBUTE = "Name";
        public const string CAPTION_ATTRIBUTE = "Caption";
        public const string PROPERTYCOUNT_ATTRIBUTE = "PropertyCount";

        public FileWriter()
        { }

        public override void Write(object objectToSerialize, XmlTextWriter xtw)
        {
            //File content
            File file = objectToSerialize as File;

            //Document root element
            xtw.WriteStartElement(START_ELEMENT);
            xtw.WriteAttributeString(NAME_ATTRIBUTE, file.Name);
            xtw.WriteAttributeString(CAPTION_ATTRIBUTE, file.Caption);

            //Properties
            xtw.WriteStartElement(PROPERTIES_ELEMENT);
            // The count must be written before any child element, since attributes can only follow
            // the start tag. It also tells the reader how many Property elements to read.
            xtw.WriteAttributeString(PROPERTYCOUNT_ATTRIBUTE, file.Properties.Count.ToString());

            // One PropertyWriter serves every property, as it keeps no state between calls.
            PropertyWriter pw = new PropertyWriter();
            foreach (Interfaces.IProperty property in file.Properties)
            {
                pw.Write(property, xtw);
            }
            xtw.WriteEndElement();

            //End File root element
            xtw.WriteEndElement();
        }
    }

    /// <summary>
    /// Writes a Folder with its subfolders, files and properties in that fixed order, which
    /// FolderReader relies on.
    /// </summary>
    public class FolderWriter : WriterBase
    {
        //Schema constants
        public const string START_ELEMENT = "Folder";
        public const string SUBFOLDERS_ELEMENT = "Folders";
        public const string FILES_ELEMENT = "Files";
        public const string PROPERTIES_ELEMENT = "Properties";
        public const string FOLDERCOUNT_ATTRIBUTE = "FolderCount";
        public const string FILECOUNT_ATTRIBUTE = "FileCount";
        public const string PROPERTYCOUNT_ATTRIBUTE = "PropertyCount";
        public const string FOLDERNAME_ATTRIBUTE = "Name";
        public const string FOLDERCAPTION_ATTRIBUTE = "Caption";

        public FolderWriter()
        { }

        public override void Write(object objectToSerialize, XmlTextWriter xtw)
        {
            Folder folder = objectToSerialize as Folder;

            xtw.WriteStartElement(START_ELEMENT);
            xtw.WriteAttributeString(FOLDERNAME_ATTRIBUTE, folder.Name);
            xtw.WriteAttributeString(FOLDERCAPTION_ATTRIBUTE, folder.Caption);

            //SubFolders
            xtw.WriteStartElement(SUBFOLDERS_ELEMENT);
            // For example, a folder with two subfolders and no files yields Folders
            // FolderCount="2" holding two nested Folder elements. The Files section then gets
            // FileCount="0" and is written self-closing because it has no content.
            xtw.WriteAttributeString(FOLDERCOUNT_ATTRIBUTE, folder.SubFolders.Count.ToString());
            int i;
            // Recursion depth equals the nesting depth of the folder tree.
            FolderWriter fw = new FolderWriter();
            for (i = 0; i < folder.SubFolders.Count; i++)
            {
                fw.Write(folder.SubFolders[i], xtw);
            }
            xtw.WriteEndElement();

            //Files
            xtw.WriteStartElement(FILES_ELEMENT);
            xtw.WriteAttributeString(FILECOUNT_ATTRIBUTE, folder.Files.Count.ToString());

            FileWriter flw = new FileWriter();
            for (i = 0; i < folder.Files.Count; i++)
            {
                flw.Write(folder.Files[i], xtw);
            }
            xtw.WriteEndElement();

            //Properties
            xtw.WriteStartElement(PROPERTIES_ELEMENT);
            xtw.WriteAttributeString(PROPERTYCOUNT_ATTRIBUTE, folder.Properties.Count.ToString());

            var prw = new PropertyWriter();
            foreach (Interfaces.IProperty property in folder.Properties)
            {
                prw.Write(property, xtw);
            }
            xtw.WriteEndElement();

            //End Folder
            xtw.WriteEndElement();
        }
    }

    /// <summary>
    /// Writes a Property as one attribute-only element. No child content is written, so it comes
    /// out self-closing.
    /// </summary>
    public class PropertyWriter : WriterBase
    {
        //Schema constants
        public const string START_ELEMENT = "Property";
        public const string NAME_ATTRIBUTE = "Name";
        public const string VALUE_ATTRIBUTE = "Value";

        public PropertyWriter()
        { }

        public override void Write(object objectToSerialize, XmlTextWriter xtw)
        {
            //Property content
            Property property = objectToSerialize as Property;
            xtw.WriteStartElement(START_ELEMENT);
            xtw.WriteAttributeString(NAME_ATTRIBUTE, property.Name);
            xtw.WriteAttributeString(VALUE_ATTRIBUTE, property.Value);
            xtw.WriteEndElement();
        }
    }

    /// <summary>
    /// Top-level writer for a whole repository. It writes only top-level folders and files, and the
    /// nested content comes from FolderWriter.
    /// </summary>
    public class RepositoryWriter : WriterBase
    {
        //Schema constants;
        public const string START_ELEMENT = "RepositoryManifest";
        public const string INFO_ELEMENT = "ManifestInfo";
        public const string DATA_ELEMENT = "ManifestData";
        public const string FOLDERS_ELEMENT = "Folders";
        public const string FOLDERCOUNT_ATTRIBUTE = "FolderCount";
        public const string FILES_ELEMENT = "Files";
        public const string FILECOUNT_ATTRIBUTE = "FileCount";

        public RepositoryWriter()
        { }

        public override void Write(object objectToSerialize, XmlTextWriter xtw)
        {
            // The as cast yields null for any other type; each Write here assumes
            // objectToSerialize has its expected type.
            LanveRel.Repository.Hdd.Repository repository = objectToSerialize as LanveRel.Repository.Hdd.Repository;

            xtw.WriteStartElement(START_ELEMENT);
            xtw.WriteStartElement(DATA_ELEMENT);

            // The Folders section comes before Files, matching the order RepositoryReader reads
            // them.
            xtw.WriteStartElement(FOLDERS_ELEMENT);
            xtw.WriteAttributeString(FOLDERCOUNT_ATTRIBUTE, repository.Folders.Count.ToString());
            int i;
            FolderWriter fw = new FolderWriter();
            for (i = 0; i < repository.Folders.Count; i++)
            {
                fw.Write(repository.Folders[i], xtw);
            }
            xtw.WriteEndElement();

            //Files
            xtw.WriteStartElement(FILES_ELEMENT);
            xtw.WriteAttributeString(FILECOUNT_ATTRIBUTE, repository.Files.Count.ToString());
            FileWriter flw = new FileWriter();
            for (i = 0; i < repository.Files.Count; i++)
            {
                flw.Write(repository.Files[i], xtw);
            }
            xtw.WriteEndElement();

            xtw.WriteEndElement(); //End of ManifestData
            xtw.WriteEndElement(); //End of RepositoryManifest
        }
    }
}
