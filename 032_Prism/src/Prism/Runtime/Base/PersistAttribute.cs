/*
 * Class attribute that records where instances of a type are persisted, as a path, a name and a
 * file extension. The constructor takes them in path, name, ext order and stores each string
 * unchanged, with no null checks, trimming or combining. It applies once per class and is not
 * inherited, so a subclass needs its own attribute. The setters can change any part afterwards.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Runtime.CompilerServices;
using Prism.Runtime.Base.Serialization;

namespace Prism.Runtime.Base
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class PersistAttribute : Attribute
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PersistAttribute(string path, string name, string ext)
        {
            Name = name;
            Path = path;
            Extension = ext;
        }

        #region Properties

        public string Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public string Extension
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public string Path
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        #endregion
    }
}
