/*
 * Rebuilds one Folder, and everything under it, from XML positioned on a Folder element, in the
 * layout FolderWriter emits. That layout is the Name and Caption attributes, then Folders, Files
 * and Properties sections, each opened by a count attribute. Read recurses through a fresh
 * FolderReader for each subfolder and hands files and properties to FileReader and PropertyReader,
 * passing the new folder as their owner. The counts alone decide how many children are read, so
 * the sections must appear in exactly that order and each count must match the content.
 */
namespace LanveRel.Repository.Common.Serialization
{
    using System;
    using System.Xml;

    public class FolderReader : ReaderBase
    {
        public FolderReader()
        { }

        public override object Read(XmlTextReader xtr, object owner)
        {
            //Name
            xtr.MoveToAttribute("Name");
            string name = xtr.Value;

            //Caption
            xtr.MoveToAttribute("Caption");
            string caption = xtr.Value;

            xtr.MoveToElement();

            // Consumes the Folder start tag, so the reader stands on the Folders element, whose
            // FolderCount attribute is read next.
            xtr.ReadStartElement();

            Folder _parentFolder = null;
            Hdd.Repository _repository = null;
            // A Repository owner means a top-level folder with no parent. Otherwise owner is taken
            // as the parent Folder and its Repository is reused, so every folder in a nested chain
            // points to the same repository.
            if (owner is Hdd.Repository)
            {
                _repository = owner as Hdd.Repository;
            }
            else
            {
                _parentFolder = owner as Folder;
                _repository = _parentFolder.Repository;
            }

            Folder folder = new Folder(_repository, _parentFolder, name, caption);
            //Folders
            xtr.MoveToAttribute("FolderCount");
            // Convert.ToInt32 throws FormatException on a non-numeric count, whereas
            // RepositoryReader skips a section whose count fails TryParse.
            int folderCount = Convert.ToInt32(xtr.Value);

            xtr.MoveToElement();
            xtr.ReadStartElement("Folders");

            int i;
            if (folderCount > 0)
            {
                FolderReader folderReader = new FolderReader();
                Folder f;

                for (i = 0; i < folderCount; i++)
                {
                    f = (folderReader.Read(xtr, folder) as Folder);
                    folder.SubFolders.Add(f);
                }

                // The section is closed only when it had children. An empty section is written as
                // a self-closing element, which ReadStartElement consumes whole, leaving no end
                // tag to read.
                xtr.ReadEndElement();
            }

            //Files
            xtr.MoveToAttribute("FileCount");
            int fileCount = Convert.ToInt32(xtr.Value);
            xtr.MoveToElement();
            xtr.ReadStartElement("Files");

            if (fileCount > 0)
            {
                FileReader fileReader = new FileReader();
                File file;
                for (i = 0; i < fileCount; i++)
                {
                    file = (fileReader.Read(xtr, folder) as File);
                    folder.Files.Add(file);
                }

                xtr.ReadEndElement();
            }

            //Properties
            xtr.MoveToAttribute("PropertyCount");
            int propertyCount = Convert.ToInt32(xtr.Value);

            xtr.MoveToElement();
            xtr.ReadStartElement(); //Skips over Properties element.

            if (propertyCount > 0)
            {
                PropertyReader propertyReader = new PropertyReader();
                Property property;
                for (i = 0; i < propertyCount; i++)
                {
                    property = (propertyReader.Read(xtr, folder) as Property);
                    folder.Properties.Add(property);
                }
                xtr.ReadEndElement();
            }
            //End of Folder
            xtr.ReadEndElement();

            return folder;
        }
    }
}
