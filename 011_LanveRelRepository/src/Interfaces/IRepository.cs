/*
 * Declares a repository contract: connect with a connection string, save, reload and disconnect,
 * find files by property names or values and files or folders by name, and raise events when files
 * or folders change.
 */
using LanveRel.Repository.Common;

namespace LanveRel.Repository.Interfaces
{
    //Interface Definition:
    public interface IRepository
    {
        //Methods:
        void Connect(string connectionString);
        void Save();
        void Disconnect();
        void Reload();

        /// <summary>
        /// Query results come back as the read-only file dictionary rather than the file collection
        /// exposed by Files.
        /// </summary>
        IReadOnlyFileDictionary GetFilesByPropertyValues(string[] propertyNames, string[] propertyValues);
        IReadOnlyFileDictionary GetFilesByPropertyValue(string propertyName, string propertyValue);
        IReadOnlyFileDictionary GetFilesByPropertyName(string propertyName);
        IFolder GetFolderByName(string folderName);
        IFile GetFileByName(string fileName);

        IFolderDictionary Folders { get; }
        IFileDictionary Files { get; }

        string Name { get; }

        bool IsConnected { get; }

        //Events:
        event FileEventHandler OnFileAdded;
        event FileEventHandler OnFileReplaced;
        event FileEventHandler OnFileRemoved;
        event FileEventHandler OnFileContentChanged;
        /// <summary>
        /// Custom file events use their own handler type, apart from the four standard file events.
        /// </summary>
        event FileCustomEventHandler OnFileCustomEvent;

        event FolderEventHandler OnFolderAdded;
        event FolderEventHandler OnFolderRemoved;
    }
}
