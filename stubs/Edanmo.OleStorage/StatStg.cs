// Stand-in for Edanmo.OleStorage: STATSTG description of a storage element.
using System;

namespace Edanmo.OleStorage
{
    public class StatStg
    {
        public enum ElementType
        {
            Storage = 1,
            Stream = 2,
            LockBytes = 3,
            Property = 4
        }

        internal StatStg(string name, ElementType type, long size, DateTime creationTime, DateTime lastModifiedTime)
        {
            Name = name;
            Type = type;
            Size = size;
            CreationTime = creationTime;
            LastModifiedTime = lastModifiedTime;
            // LastAccessTime is not read here; it repeats the modified time, unlike STATSTG, which
            // has its own access time.
            LastAccessTime = lastModifiedTime;
        }

        public string Name { get; private set; }
        public ElementType Type { get; private set; }
        public long Size { get; private set; }
        public DateTime CreationTime { get; private set; }
        public DateTime LastModifiedTime { get; private set; }
        public DateTime LastAccessTime { get; private set; }
    }
}
