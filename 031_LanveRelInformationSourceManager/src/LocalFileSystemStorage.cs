using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using LanveRel.InformationSourceManager.Commands;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Serialization;
using Prism.Runtime.Base;

namespace LanveRel.InformationSourceManager
{
    /// <summary>
    /// Local store of LocalManagerService: one file "&lt;dsdid&gt;.xml" per data source in the
    /// ISM folder of the product data folder. While watching, a file another program writes
    /// there (a published cloud view) is loaded through the "AddDatasourceFromDisk" command;
    /// files this store writes itself are not reloaded.
    /// </summary>
    public class LocalFileSystemStorage : IISS
    {
        public const string FileExtension = ".xml";

        private readonly string _folder;
        private readonly FileSystemWatcher _watcher;
        private readonly Dictionary<string, DateTime> _ownWrites = new Dictionary<string, DateTime>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Uses the ISM folder of the product data folder; where the application may not touch
        /// files (no product data folder) the store can neither read nor write.
        /// </summary>
        public LocalFileSystemStorage(bool isWatching)
            : this(string.IsNullOrEmpty(AppStatics.ProductDataFolder) ? null : Path.Combine(AppStatics.ProductDataFolder, ISMStorage.FOLDER_ISMRoot), isWatching)
        {
        }

        public LocalFileSystemStorage(string folder, bool isWatching)
        {
            _folder = folder;
            if (!string.IsNullOrEmpty(_folder))
                Directory.CreateDirectory(_folder);

            if (isWatching && CanRead)
            {
                _watcher = new FileSystemWatcher(_folder, "*" + FileExtension);
                _watcher.Created += OnFileChanged;
                _watcher.Changed += OnFileChanged;
                _watcher.EnableRaisingEvents = true;
            }
        }

        public string Folder
        {
            get { return _folder; }
        }

        public bool IsWatching
        {
            get { return _watcher != null; }
        }

        private string GetFileName(string dsdid)
        {
            return Path.Combine(_folder, dsdid + FileExtension);
        }

        #region IISS

        public IEnumerable<string> DatasourceIds
        {
            get
            {
                if (!CanRead)
                    return Enumerable.Empty<string>();
                return Directory.GetFiles(_folder, "*" + FileExtension).Select(Path.GetFileNameWithoutExtension).ToList();
            }
        }

        public bool CanWrite
        {
            get { return !string.IsNullOrEmpty(_folder); }
        }

        public bool CanRead
        {
            get { return !string.IsNullOrEmpty(_folder) && Directory.Exists(_folder); }
        }

        public XElement GetDatasource(string dsdid)
        {
            var filename = GetFileName(dsdid);
            if (!File.Exists(filename))
                return null;
            return XElement.Load(filename);
        }

        public void SetDatasource(string dsdid, XElement root)
        {
            var filename = GetFileName(dsdid);
            lock (_ownWrites)
            {
                // No indentation: the loaders step through the elements with plain Read() calls.
                root.Save(filename, SaveOptions.DisableFormatting);
                _ownWrites[filename] = File.GetLastWriteTimeUtc(filename);
            }
        }

        public void Remove(string dsdid)
        {
            var filename = GetFileName(dsdid);
            lock (_ownWrites)
            {
                _ownWrites.Remove(filename);
                if (File.Exists(filename))
                    File.Delete(filename);
            }
        }

        #endregion

        /// <summary>
        /// Reads the data source and information source headers (and the cloud view, if stored)
        /// of a file written by this store, without creating documents. Unreadable files give
        /// nulls.
        /// </summary>
        public void ReadDatasourceInfo(string filename, out DatasourceInfo dsinfo, out InfosourceInfo isinfo)
        {
            dsinfo = null;
            isinfo = null;
            using (var reader = new XmlTextReader(filename))
            {
                reader.WhitespaceHandling = WhitespaceHandling.None;
                reader.MoveToContent();
                // Steps from the DataSourceDocument root onto its first child.
                reader.Read();
                LocalManagerService.ReadDatasourceInfoCore(reader, out dsinfo, out isinfo);
            }
        }

        private void OnFileChanged(object sender, FileSystemEventArgs e)
        {
            lock (_ownWrites)
            {
                DateTime written;
                if (_ownWrites.TryGetValue(e.FullPath, out written) && File.Exists(e.FullPath) &&
                    File.GetLastWriteTimeUtc(e.FullPath) == written)
                    return;
            }

            var ism = InformationSourceManagerDocument.GetManager();
            if (ism == null)
                return;
            ism.Invoke(new Action(() =>
            {
                var command = ism.CreateCommand(UpdateDatasourceFromDiskCommand.Key) as UpdateDatasourceFromDiskCommand;
                if (command != null)
                    command.Execute(e.FullPath);
            }));
        }
    }
}
