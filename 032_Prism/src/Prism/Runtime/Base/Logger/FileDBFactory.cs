/*
 * Abstract factory for file-backed log databases: subclasses supply CreateNew and OpenExisting,
 * and OpenOrCreate combines them, opening the file when it exists and creating a new one when the
 * file is absent or opening it fails.
 */
using System;
using System.Runtime.CompilerServices;
using Prism.Runtime.Base.Tools;

namespace Prism.Runtime.Base.Logger
{
    public abstract class FileDBFactory
    {
        public abstract FileDB CreateNew(string fileDBPath, bool useConnectionPooling);

        public abstract FileDB OpenExisting(string fileDBPath, bool useConnectionPooling);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual FileDB OpenOrCreate(string fileDBPath, bool useConnectionPooling)
        {
            if (System.IO.File.Exists(fileDBPath))
            {
                try
                {
                    return OpenExisting(fileDBPath, useConnectionPooling);
                }
                catch (Exception e)
                {
                    // A failed open is only logged, so control falls through and CreateNew builds
                    // a fresh database at the same path.
                    Tools.Logger.Instance.AppendException(e, String.Format("FileDB.OpenOrCreate() '{0}'", fileDBPath));
                }
            }
            return CreateNew(fileDBPath, useConnectionPooling);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual FileDB OpenOrCreate(string fileDBPath)
        {
            return OpenOrCreate(fileDBPath, true);
        }
    }
}
