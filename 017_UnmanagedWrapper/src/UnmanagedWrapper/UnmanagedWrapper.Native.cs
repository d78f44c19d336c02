using System.Runtime.InteropServices;

namespace UnmanagedWrapper
{
    public unsafe partial class ManagedDictBATWriter
    {
        /// <summary>For writers that open their files themselves (no names kept here).</summary>
        protected ManagedDictBATWriter() { }

        /// <summary>Wraps a native dictionary writer owned elsewhere; disposing it frees nothing.</summary>
        internal ManagedDictBATWriter(BATWriter* writer) : base(writer) { }

        /// <summary>Closes and frees the native writer whoever opened the file names.</summary>
        protected void DestroyNativeWriter()
        {
            if (_writer != null)
            {
                Module1.ReleaseBatWriter(_writer);
                _writer = null;
            }
        }
    }

    public unsafe partial class ManagedPrismTimestampDictWriter
    {
        void DestroyTimestampDictWriter() { DestroyNativeWriter(); }
    }

    public unsafe partial class ManagedStringDictWriter
    {
        /// <summary>Frees the native writer, then the key tail name.</summary>
        void DestroyStringDictWriter()
        {
            DestroyNativeWriter();
            FinalizeStringDictWriter();
        }

        void FinalizeStringDictWriter()
        {
            Marshal.FreeHGlobal(_keyTailFileNamePointer);
            _keyTailFileNamePointer = System.IntPtr.Zero;
        }
    }

    public unsafe partial class ManagedStringBATWriter
    {
        /// <summary>Frees the native writer, then the tail file name.</summary>
        void DestroyStringBATWriter()
        {
            ReleaseNativeWriter();
            Marshal.FreeHGlobal(_tailFilenamePointer);
            _tailFilenamePointer = System.IntPtr.Zero;
        }
    }
}
