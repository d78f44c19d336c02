/*
 * Managed wrappers for native readers of BAT files and dictionary files. ManagedBATReader copies
 * the file name into an ANSI buffer on the native heap when it is constructed, keeping an IntPtr
 * for freeing it and an sbyte* for native calls, and declares Initialize, Read, GetValueObject and
 * FinalizeFile for callers. Each typed BAT reader adds its own native reader pointer, returns its
 * typed GetValue result as object, and on Dispose calls the native Destroy before the base frees
 * the name buffer. The string dictionary reader marshals four file names and opens a native reader
 * in a block from Module1. The simple dictionary readers free their two name buffers only on the
 * non-disposing path and call Destroy on the disposing one.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.ExceptionServices;

namespace UnmanagedWrapper
{
    /// <summary>
    /// Common base for typed file readers: it owns the unmanaged copy of the file name, and
    /// subclasses supply the native reader and value access.
    /// </summary>
    public abstract class ManagedBATReader :  IDisposable
    {
        /// <summary>
        /// Address returned by StringToHGlobalAnsi, kept so Dispose can free it with FreeHGlobal.
        /// </summary>
        protected IntPtr _fileNamePointer;
        /// <summary>
        /// Same buffer as _fileNamePointer, viewed as a C string for native calls; it is not
        /// cleared on dispose, so it must not be used after Dispose.
        /// </summary>
        unsafe protected sbyte* _fileNameUnmanaged;


        [return: MarshalAs(UnmanagedType.U1)]
        public abstract bool Initialize();
        public abstract void FinalizeFile();
        [return: MarshalAs(UnmanagedType.U1)]
        public abstract bool Read();
        /// <summary>
        /// Returns the current value as object so callers can treat every reader type alike; value
        /// types are boxed.
        /// </summary>
        public abstract Object GetValueObject();


        /// <summary>
        /// The name is converted with the system ANSI code page, so characters outside it may not
        /// survive; a null fileName gives IntPtr.Zero.
        /// </summary>
        protected unsafe ManagedBATReader(string fileName)
        {
            IntPtr dirPtr1 = Marshal.StringToHGlobalAnsi(fileName);
            _fileNamePointer = dirPtr1;
            _fileNameUnmanaged = (sbyte*)dirPtr1.ToPointer();
        }

        /// <summary>
        /// Only the disposing path frees the name buffer; a finalizer-driven call leaves it
        /// allocated.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                Marshal.FreeHGlobal(_fileNamePointer);
                // Zeroing the handle makes a second Dispose call FreeHGlobal with IntPtr.Zero,
                // which does nothing.
                _fileNamePointer = IntPtr.Zero;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

    }



    public partial class BinaryBATReader : ManagedBATReader
    {
        /// <summary>
        /// Native reader for this type; released through Destroy when the object is disposed.
        /// </summary>
        unsafe protected BinaryBATReaderCore* _reader;

        public BinaryBATReader(string fileName) : base(fileName)
        {
        }


        public override Object GetValueObject()
        {
            // Boxes the typed GetValue result for the type-independent base API.
            return this.GetValue();
        }

        /// <summary>
        /// The native Destroy runs before the base frees the file name buffer, and finally makes
        /// that free happen even if Destroy throws.
        /// </summary>
        [HandleProcessCorruptedStateExceptions()]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.Destroy();
                }

                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }

    public partial class TextBATReader : ManagedBATReader
    {
        unsafe protected TextBATReaderCore* _reader;

        public TextBATReader(string fileName) : base(fileName)
        {
        }


        public override Object GetValueObject()
        {
            return this.GetValue();
        }

        /// <summary>
        /// Same ordering as BinaryBATReader: Destroy first, base cleanup in finally.
        /// </summary>
        [HandleProcessCorruptedStateExceptions()]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.Destroy();
                }

                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }

    public partial class DateBATReader : ManagedBATReader
    {
        unsafe protected DateBATReaderCore* _reader;

        public DateBATReader(string fileName) : base(fileName)
        {
        }


        public override Object GetValueObject()
        {
            return this.GetValue();
        }

        /// <summary>
        /// Same ordering as BinaryBATReader: Destroy first, base cleanup in finally.
        /// </summary>
        [HandleProcessCorruptedStateExceptions()]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.Destroy();
                }

                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }




    public partial class NumericBATReader : ManagedBATReader
    {
        unsafe protected NumericBATReaderCore* _reader;

        public NumericBATReader(string fileName) : base(fileName)
        {
        }


        public override Object GetValueObject()
        {
            return this.GetValue();
        }

        /// <summary>
        /// Same ordering as BinaryBATReader: Destroy first, base cleanup in finally.
        /// </summary>
        [HandleProcessCorruptedStateExceptions()]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.Destroy();
                }

                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }

    public partial class GuidBATReader : ManagedBATReader
    {
        unsafe protected GuidBATReaderCore* _reader;

        public GuidBATReader(string fileName) : base(fileName)
        {
        }


        public override Object GetValueObject()
        {
            return this.GetValue();
        }

        /// <summary>
        /// Same ordering as BinaryBATReader: Destroy first, base cleanup in finally.
        /// </summary>
        [HandleProcessCorruptedStateExceptions()]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.Destroy();
                }

                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }



    public partial class BoolBATReader : ManagedBATReader
    {
        unsafe protected BoolBATReaderCore* _reader;

        public BoolBATReader(string fileName) : base(fileName)
        {
        }


        public override Object GetValueObject()
        {
            return this.GetValue();
        }

        /// <summary>
        /// Same ordering as BinaryBATReader: Destroy first, base cleanup in finally.
        /// </summary>
        [HandleProcessCorruptedStateExceptions()]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.Destroy();
                }

                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }

    public partial class DecimalBATReader : ManagedBATReader
    {
        unsafe protected DecimalBATReaderCore* _reader;

        public DecimalBATReader(string fileName) : base(fileName)
        {
        }


        public override Object GetValueObject()
        {
            return this.GetValue();
        }

        /// <summary>
        /// Same ordering as BinaryBATReader: Destroy first, base cleanup in finally.
        /// </summary>
        [HandleProcessCorruptedStateExceptions()]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.Destroy();
                }

                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }

    public partial class ByteBATReader : ManagedBATReader
    {
        unsafe protected ByteBATReaderCore* _reader;

        public ByteBATReader(string fileName) : base(fileName)
        {
        }


        public override Object GetValueObject()
        {
            return this.GetValue();
        }

        /// <summary>
        /// Same ordering as BinaryBATReader: Destroy first, base cleanup in finally.
        /// </summary>
        [HandleProcessCorruptedStateExceptions()]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.Destroy();
                }

                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }

    public partial class ObjectBATReader : ManagedBATReader
    {
        unsafe protected ObjectBATReaderCore* _reader;

        public ObjectBATReader(string fileName) : base(fileName)
        {
        }


        public override Object GetValueObject()
        {
            return this.GetValue();
        }

        /// <summary>
        /// Same ordering as BinaryBATReader: Destroy first, base cleanup in finally.
        /// </summary>
        [HandleProcessCorruptedStateExceptions()]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.Destroy();
                }

                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }


    public partial class ManagedStringDictReader : IDisposable
    {

        /// <summary>
        /// Each file name is held twice: the IntPtr from StringToHGlobalAnsi for freeing, and the
        /// sbyte* view for native calls.
        /// </summary>
        protected IntPtr _keyTailFileNamePointer;
        unsafe protected sbyte* _keyTailFileNameUnmanaged;
        protected IntPtr _keyTailHeapFileNamePointer;
        unsafe protected sbyte* _keyTailHeapFileNameUnmanaged;
        protected IntPtr _keyValFileNamePointer;
        unsafe protected sbyte* _keyValFileNameUnmanaged;
        protected IntPtr _keyIndexFileNamePointer;
        unsafe protected sbyte* _keyIndexFileNameUnmanaged;
        /// <summary>
        /// Result of Module1.OpenStringDictReader, or null when the native block could not be
        /// allocated.
        /// </summary>
        unsafe protected StringDictReader* _strReader;
        /// <summary>
        /// Marshals all four names into ANSI native buffers first, then opens the native reader
        /// with the tail-heap, tail and index name buffers, tailWidth, the row counts and the heap
        /// byte count.
        /// </summary>
        public unsafe ManagedStringDictReader(string keyTheapFileName, string keyTailFilenName, string valFileName, string indexFileName, int tailWidth, long initialRowCountIndex, long initialTheapByteCount)
        {

            StringDictReader* reader;
            IntPtr imKeyTailFileName = Marshal.StringToHGlobalAnsi(keyTailFilenName);
            _keyTailFileNamePointer = imKeyTailFileName;
            _keyTailFileNameUnmanaged = (sbyte*)imKeyTailFileName.ToPointer();

            IntPtr imKeyTailHeapFileName = Marshal.StringToHGlobalAnsi(keyTheapFileName);
            _keyTailHeapFileNamePointer = imKeyTailHeapFileName;
            _keyTailHeapFileNameUnmanaged = (sbyte*)imKeyTailHeapFileName.ToPointer();

            IntPtr imKeyValFileName = Marshal.StringToHGlobalAnsi(valFileName);
            _keyValFileNamePointer = imKeyValFileName;
            _keyValFileNameUnmanaged = (sbyte*)imKeyValFileName.ToPointer();

            IntPtr imKeyIndexFileName = Marshal.StringToHGlobalAnsi(indexFileName);
            _keyIndexFileNamePointer = imKeyIndexFileName;
            _keyIndexFileNameUnmanaged = (sbyte*)imKeyIndexFileName.ToPointer();

            // A null block leaves _strReader null instead of throwing, so later calls must cope
            // with a null reader.
            reader = (StringDictReader*)Module1.AllocateMemory(40UL);
            // constructed becomes true only after the open call returns, so if
            // OpenStringDictReader throws, the finally deletes the native block; on success the
            // block is kept.
            bool constructed = false;
            try
            {

                if (reader != null)
                    _strReader = Module1.OpenStringDictReader(reader, _keyTailHeapFileNameUnmanaged, _keyTailFileNameUnmanaged, _keyIndexFileNameUnmanaged, tailWidth, (UInt64)initialRowCountIndex, (UInt64)initialRowCountIndex, initialTheapByteCount);
                else
                    _strReader = null;
                constructed = true;
            }

            finally
            {
                if (!constructed)
                    Module1.delete(reader);
            }
        }

        /// <summary>
        /// Both branches run FinalizeStringDictReader, so the same cleanup happens whether it is
        /// triggered by Dispose or by the finalizer path.
        /// </summary>
        [HandleProcessCorruptedStateExceptions()]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
                FinalizeStringDictReader();
            else
            {
                FinalizeStringDictReader();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

    }

    [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly")]
    public partial class SimpleDictCharReaderBase : IDisposable
    {

        /// <summary>
        /// Name buffers held as an IntPtr for freeing and an sbyte* for native calls, as in
        /// ManagedBATReader.
        /// </summary>
        protected IntPtr _keyTailFileNamePointer;
        unsafe protected sbyte* _keyTailFileNameUnmanaged;
        protected IntPtr _keyValFileNamePointer;
        unsafe protected sbyte* _keyValFileNameUnmanaged;
        unsafe protected SimpleDictCharReaderCore* _reader;

        /// <summary>
        /// Frees both name buffers and zeroes the handles, so a repeat call passes IntPtr.Zero and
        /// frees nothing.
        /// </summary>
        void FinalizeSimpleDictReader()
        {
            Marshal.FreeHGlobal(_keyTailFileNamePointer);
            Marshal.FreeHGlobal(_keyValFileNamePointer);
            _keyTailFileNamePointer = _keyValFileNamePointer = IntPtr.Zero;
        }

        /// <summary>
        /// The two paths do different work: an explicit Dispose calls only Destroy, and a
        /// finalizer-driven call only frees the name buffers.
        /// </summary>
        [HandleProcessCorruptedStateExceptions()]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
                Destroy();
            else
            {
                FinalizeSimpleDictReader();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

    }

    public class ManagedSimpleDictCharReader : SimpleDictCharReaderBase
    {
        /// <summary>
        /// Passes the file names and both initial row counts straight to the base constructor and
        /// adds nothing else.
        /// </summary>
        public ManagedSimpleDictCharReader(string tailFileName, string valFileName, string indexFileName, ulong initialRowCountIndex, ulong initialRowCountDim) : base(tailFileName, valFileName, indexFileName, initialRowCountIndex, initialRowCountDim)
        {
        }
    }

    [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly")]
    public partial class SimpleDictShortReaderBase : IDisposable
    {

        protected IntPtr _keyTailFileNamePointer;
        unsafe protected sbyte* _keyTailFileNameUnmanaged;
        protected IntPtr _keyValFileNamePointer;
        unsafe protected sbyte* _keyValFileNameUnmanaged;
        unsafe protected SimpleDictShortReaderCore* _reader;

        void FinalizeSimpleDictReader()
        {
            Marshal.FreeHGlobal(_keyTailFileNamePointer);
            Marshal.FreeHGlobal(_keyValFileNamePointer);
            _keyTailFileNamePointer = _keyValFileNamePointer = IntPtr.Zero;
        }

        /// <summary>
        /// Same split as the char reader: Destroy when disposing, buffer release otherwise.
        /// </summary>
        [HandleProcessCorruptedStateExceptions()]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
                Destroy();
            else
            {
                FinalizeSimpleDictReader();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

    }

    public class ManagedSimpleDictShortReader : SimpleDictShortReaderBase
    {
        /// <summary>
        /// Forwards every argument unchanged to the base constructor.
        /// </summary>
        public ManagedSimpleDictShortReader(string tailFileName, string valFileName, string indexFileName, ulong initialRowCountIndex, ulong initialRowCountDim) : base(tailFileName, valFileName, indexFileName, initialRowCountIndex, initialRowCountDim)
        {
        }
    }

    [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly")]
    public partial class SimpleDictIntReaderBase : IDisposable
    {

        protected IntPtr _keyTailFileNamePointer;
        unsafe protected sbyte* _keyTailFileNameUnmanaged;
        protected IntPtr _keyValFileNamePointer;
        unsafe protected sbyte* _keyValFileNameUnmanaged;
        unsafe protected SimpleDictIntReaderCore* _reader;

        void FinalizeSimpleDictReader()
        {
            Marshal.FreeHGlobal(_keyTailFileNamePointer);
            Marshal.FreeHGlobal(_keyValFileNamePointer);
            _keyTailFileNamePointer = _keyValFileNamePointer = IntPtr.Zero;
        }

        /// <summary>
        /// Same split as the char reader: Destroy when disposing, buffer release otherwise.
        /// </summary>
        [HandleProcessCorruptedStateExceptions()]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
                Destroy();
            else
            {
                FinalizeSimpleDictReader();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

    }

    public class ManagedSimpleDictIntReader : SimpleDictIntReaderBase
    {
        /// <summary>
        /// Forwards every argument unchanged to the base constructor.
        /// </summary>
        public ManagedSimpleDictIntReader(string tailFileName, string valFileName, string indexFileName, ulong initialRowCountIndex, ulong initialRowCountDim) : base(tailFileName, valFileName, indexFileName, initialRowCountIndex, initialRowCountDim)
        {
        }
    }

    [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly")]
    public partial class SimpleDictLongReaderBase : IDisposable
    {

        protected IntPtr _keyTailFileNamePointer;
        unsafe protected sbyte* _keyTailFileNameUnmanaged;
        protected IntPtr _keyValFileNamePointer;
        unsafe protected sbyte* _keyValFileNameUnmanaged;
        unsafe protected SimpleDictLongReaderCore* _reader;

        void FinalizeSimpleDictReader()
        {
            Marshal.FreeHGlobal(_keyTailFileNamePointer);
            Marshal.FreeHGlobal(_keyValFileNamePointer);
            _keyTailFileNamePointer = _keyValFileNamePointer = IntPtr.Zero;
        }

        /// <summary>
        /// Same split as the char reader: Destroy when disposing, buffer release otherwise.
        /// </summary>
        [HandleProcessCorruptedStateExceptions()]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
                Destroy();
            else
            {
                FinalizeSimpleDictReader();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

    }

    public class ManagedSimpleDictLongReader : SimpleDictLongReaderBase
    {
        /// <summary>
        /// Forwards every argument unchanged to the base constructor.
        /// </summary>
        public ManagedSimpleDictLongReader(string tailFileName, string valFileName, string indexFileName, ulong initialRowCountIndex, ulong initialRowCountDim) : base(tailFileName, valFileName, indexFileName, initialRowCountIndex, initialRowCountDim)
        {
        }
    }

    [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly")]
    public partial class SimpleDictDoubleReaderBase : IDisposable
    {

        protected IntPtr _keyTailFileNamePointer;
        unsafe protected sbyte* _keyTailFileNameUnmanaged;
        protected IntPtr _keyValFileNamePointer;
        unsafe protected sbyte* _keyValFileNameUnmanaged;
        unsafe protected SimpleDictDoubleReaderCore* _reader;

        /// <summary>
        /// Frees both name buffers and zeroes the handles so a second call does nothing.
        /// </summary>
        void FinalizeSimpleDictReader()
        {
            Marshal.FreeHGlobal(_keyTailFileNamePointer);
            Marshal.FreeHGlobal(_keyValFileNamePointer);
            _keyTailFileNamePointer = _keyValFileNamePointer = IntPtr.Zero;
        }

        /// <summary>
        /// Same split as the char reader: Destroy when disposing, buffer release otherwise.
        /// </summary>
        [HandleProcessCorruptedStateExceptions()]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
                Destroy();
            else
            {
                FinalizeSimpleDictReader();
            }
        }

        /// <summary>
        /// Runs the disposing path, so only Destroy is called, then removes the object from
        /// finalization.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

    }
}
