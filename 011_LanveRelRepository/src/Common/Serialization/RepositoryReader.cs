/*
 * Loads a repository manifest by entering RepositoryManifest and ManifestData and then reading the
 * top-level Folders and Files sections. Each entry is delegated to FolderReader or FileReader with
 * the repository as owner. When owner is null a new Repository is filled; otherwise the given one
 * is appended to.
 */
namespace LanveRel.Repository.Common.Serialization
{
    using System;
    using System.Xml;

    public class RepositoryReader : ReaderBase
    {
        public RepositoryReader()
        { }

        public override object Read(XmlTextReader xtr, object owner)
        {
            Hdd.Repository _repository;
            if (owner == null)
            {
                _repository = new Hdd.Repository();
            }
            else
            {
                // An owner that is not a Repository becomes null here.
                _repository = owner as Hdd.Repository;
            }

            xtr.ReadStartElement("RepositoryManifest");
            xtr.ReadStartElement("ManifestData");
            // A missing or non-numeric FolderCount skips the whole folder section without
            // consuming any of it.
            if (xtr.MoveToAttribute("FolderCount"))
            {
                int folderCount = 0;
                if (Int32.TryParse(xtr.Value, out folderCount))
                {
                    xtr.MoveToElement();
                    xtr.ReadStartElement("Folders");
                    if (folderCount > 0)
                    {
                        FolderReader folderReader = new FolderReader();
                        Folder folder;
                        for (int i = 0; i < folderCount; i++)
                        {
                            folder = (folderReader.Read(xtr, _repository) as Folder);
                            _repository.Folders.Add(folder);
                        }

                        // Folders is closed only when it had children, because an empty one is
                        // self-closing and ReadStartElement already consumed it.
                        xtr.ReadEndElement();
                    }
                }
            }

            if (xtr.MoveToAttribute("FileCount"))
            {
                int fileCount = 0;
                if (Int32.TryParse(xtr.Value, out fileCount))
                {
                    xtr.MoveToElement();
                    xtr.ReadStartElement("Files");
                    if (fileCount > 0)
                    {
                        FileReader fileReader = new FileReader();

                        File file;
                        for (int i = 0; i < fileCount; i++)
                        {
                            file = (fileReader.Read(xtr, _repository) as File);
                            _repository.Files.Add(file);
                        }

                        xtr.ReadEndElement();
                    }
                    // Closes ManifestData and then RepositoryManifest. These closes happen only
                    // when FileCount was present and parsed; otherwise the reader is left inside
                    // the manifest.
                    xtr.ReadEndElement();
                    xtr.ReadEndElement();
                }
            }

            return _repository;
        }
    }
}
