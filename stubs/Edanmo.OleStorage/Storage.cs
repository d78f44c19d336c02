// Stand-in for Edanmo.OleStorage: an OLE structured storage (IStorage); the compound file is read and
// written with OpenMcdf instead of ole32.
using System;
using System.Collections.Generic;
using System.IO;
using Mcdf = OpenMcdf;

namespace Edanmo.OleStorage
{
    public class Storage : IDisposable
    {
        [Flags]
        public enum Modes
        {
            Read = 0x0,
            Write = 0x1,
            ReadWrite = 0x2,
            ShareDenyNone = 0x40,
            ShareDenyRead = 0x30,
            ShareDenyWrite = 0x20,
            ExclusiveLocking = 0x10,
            Create = 0x1000
        }

        [Flags]
        public enum CommitFlags
        {
            ENone = 0,
            Overwrite = 1,
            OnlyIfCurrent = 2,
            DangerouslyCommitMerelyToDiskCache = 4
        }

        private Mcdf.RootStorage root;
        private Mcdf.Storage inner;
        private readonly string fileName;

        /// <summary>Opens the compound file, or creates it when it does not exist or is empty.</summary>
        public Storage(string fileName, Modes mode)
        {
            this.fileName = System.IO.Path.GetFullPath(fileName);
            FileInfo fi = new FileInfo(this.fileName);
            // The mode's share and locking bits are ignored here, so no sharing is enforced as
            // ole32 would enforce it when opening a storage.
            if (fi.Exists && fi.Length > 0)
            {
                root = (mode & (Modes.Write | Modes.ReadWrite)) != 0
                    ? Mcdf.RootStorage.Open(this.fileName, FileMode.Open)
                    : Mcdf.RootStorage.OpenRead(this.fileName);
            }
            else
            {
                root = Mcdf.RootStorage.Create(this.fileName);
            }
            inner = root;
        }

        private Storage(Mcdf.Storage inner, Storage parent)
        {
            this.inner = inner;
            Parent = parent;
        }

        public Storage Parent { get; private set; }

        /// <summary>True when the file starts with the compound file signature.</summary>
        public static bool IsCompoundStorageFile(string fileName)
        {
            if (!File.Exists(fileName))
                return false;
            byte[] signature = { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 };
            byte[] head = new byte[8];
            using (FileStream fs = File.OpenRead(fileName))
            {
                if (fs.Read(head, 0, 8) != 8)
                    return false;
            }
            for (int i = 0; i < 8; i++)
                if (head[i] != signature[i])
                    return false;
            return true;
        }

        private Mcdf.Storage Inner
        {
            get
            {
                if (inner == null)
                    throw new ObjectDisposedException("Storage");
                return inner;
            }
        }

        /// <summary>Description of this storage; for the root storage the name is the file path.</summary>
        public StatStg Stat
        {
            get
            {
                Mcdf.EntryInfo info = Inner.EntryInfo;
                return new StatStg(root != null ? fileName : info.Name, StatStg.ElementType.Storage, 0,
                    info.CreationTime, root != null ? File.GetLastWriteTime(fileName) : info.ModifiedTime);
            }
        }

        public StatStgCollection Elements
        {
            get
            {
                List<StatStg> list = new List<StatStg>();
                foreach (Mcdf.EntryInfo e in Inner.EnumerateEntries())
                {
                    list.Add(ToStat(e));
                }
                return new StatStgCollection(list);
            }
        }

        private static StatStg ToStat(Mcdf.EntryInfo e)
        {
            return new StatStg(e.Name, e.Type == Mcdf.EntryType.Storage ? StatStg.ElementType.Storage : StatStg.ElementType.Stream,
                e.Length, e.CreationTime, e.ModifiedTime);
        }

        public Storage CreateStorage(string name)
        {
            return new Storage(Inner.CreateStorage(name), this);
        }

        public Storage OpenStorage(string name)
        {
            return new Storage(Inner.OpenStorage(name), this);
        }

        public Stream CreateStream(string name)
        {
            return new Stream(Inner.CreateStream(name), this);
        }

        public Stream OpenStream(string name)
        {
            return new Stream(Inner.OpenStream(name), this);
        }

        public void DestroyElement(string name)
        {
            Inner.Delete(name);
        }

        /// <summary>Removes every element of this storage.</summary>
        public void DeleteElements()
        {
            foreach (StatStg s in Elements)
                Inner.Delete(s.Name);
        }

        /// <summary>Copies every element of this storage into <paramref name="destination"/>, merged
        /// with what it holds: a stream replaces the destination's stream of that name, a storage is
        /// copied into the destination's storage of that name.</summary>
        public void CopyTo(Storage destination)
        {
            Merge(Inner, destination.Inner);
        }

        static void Merge(Mcdf.Storage source, Mcdf.Storage destination)
        {
            foreach (Mcdf.EntryInfo e in source.EnumerateEntries())
            {
                if (e.Type == Mcdf.EntryType.Storage)
                {
                    Mcdf.Storage target;
                    if (!destination.TryOpenStorage(e.Name, out target))
                    {
                        if (destination.ContainsEntry(e.Name))
                            destination.Delete(e.Name);
                        target = destination.CreateStorage(e.Name);
                    }
                    Merge(source.OpenStorage(e.Name), target);
                }
                else
                {
                    if (destination.ContainsEntry(e.Name))
                        destination.Delete(e.Name);
                    using (System.IO.Stream from = source.OpenStream(e.Name))
                    using (System.IO.Stream to = destination.CreateStream(e.Name))
                        from.CopyTo(to);
                }
            }
        }

        /// <summary>
        /// The commit flags are ignored in this stub, which just writes the root file through
        /// OpenMcdf; ole32's IStorage::Commit acts on them, for example OnlyIfCurrent fails when
        /// the storage was changed through another opening.
        /// </summary>
        public void Flush(CommitFlags flags)
        {
            if (root != null)
                root.Flush(false);
        }

        public void Close()
        {
            if (root != null)
            {
                root.Flush(false);
                root.Dispose();
                root = null;
            }
            inner = null;
            Parent = null;
        }

        public void Dispose()
        {
            Close();
        }
    }
}
