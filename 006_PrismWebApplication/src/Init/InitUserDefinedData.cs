/*
 * Loads user-defined data sets from the geodata folder into UDDManager at startup and keeps them
 * current while the application runs. Run creates the folder if needed and loads each existing
 * .head header file. It then starts a watcher whose events add, reload or remove data sets by
 * name. Failures are logged instead of thrown, so a bad header or folder does not stop application
 * startup.
 */
using System;
using System.IO;
using Prism.Runtime.Base.Tools;
using Prism.Service.UDD;

namespace Prism.Web.Application.Init
{
    public class InitUserDefinedData : IAppInitializer
    {
        public static readonly string GeoDataFolder = Path.Combine(FileSystemProxy.AppFolder, "geodata");
        private static readonly TimeSpan BufferInterval = TimeSpan.FromMilliseconds(800);

        /// <summary>
        /// Any path is mapped to its .head sibling, so an event for data.bin loads data.head. If
        /// that header is absent, nothing happens. Exceptions are logged per file, so one bad set
        /// does not stop the others from loading.
        /// </summary>
        private void LoadDataSet(string filename)
        {
            try
            {
                filename = Path.ChangeExtension(filename, "head");
                if (File.Exists(filename) == false) return;
                FileDataSetHeader header = FileDataSetHeader.CreateFromXml(filename);
                FileDataSet set = FileDataSet.Create(header);
                UDDManager.AddOrUpdate(set);
            }
            catch (Exception Exception)
            {
                Logger.Instance.AppendException(Exception, "UDD.LoadDataset");
            }
        }

        private void InitGeoData()
        {
            if (Directory.Exists(GeoDataFolder) == false) Directory.CreateDirectory(GeoDataFolder);

            // Only the top level is scanned at startup, while the watcher below also reports
            // changes in subdirectories.
            string[] headerfiles = Directory.GetFiles(GeoDataFolder, "*.head");

            foreach (var headerfile in headerfiles)
            {
                LoadDataSet(headerfile);
            }

            var watcher = new BufferedFileSystemWatcher(GeoDataFolder, BufferInterval);
            watcher.AnyChange += (o, e) =>
            {

                switch (e.ChangeType)
                {
                    case WatcherChangeTypes.Deleted:
                        {
                            UDDManager.Remove(FileDataSetHeader.GetName(e.FullPath));
                            break;
                        }
                    case WatcherChangeTypes.Created:
                    case WatcherChangeTypes.Changed:
                        {
                            LoadDataSet(e.FullPath);
                            break;
                        }
                    // A rename removes the set under its old name before loading the header for
                    // the new path.
                    case WatcherChangeTypes.Renamed:
                        var renameevent = (RenamedEventArgs)e;
                        UDDManager.Remove(FileDataSetHeader.GetName(renameevent.OldFullPath));
                        LoadDataSet(e.FullPath);
                        break;
                }

            };
            watcher.IncludeSubdirectories = true;
            watcher.EnableRaisingEvents = true;

        }

        public void Run()
        {
            try
            {
                InitGeoData();
            }
            catch (Exception Exception)
            {
                Logger.Instance.AppendException(Exception, "InitUserDefinedData.InitGeoData");
            }
        }
    }
}
