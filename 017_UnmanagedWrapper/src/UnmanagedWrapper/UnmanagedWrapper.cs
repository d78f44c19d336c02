/*
 * Wraps native BAT writers and dimension-table column adders in disposable managed classes, so
 * managed code can open files on disk, write chunks, read size counters and release the native
 * objects. Every constructor follows one path: it copies each file name into unmanaged memory as
 * an ANSI string, asks Module1 for a raw block, and hands the block, names and settings to a
 * Module1 open or init call. It stores the returned pointer in _writer or _dtColumnAdder and, in
 * most constructors, frees the name copies afterwards. If the open call throws, the block goes to
 * Module1.delete and the exception is rethrown to an outer catch, which runs base.Dispose(true)
 * and rethrows again. Each Dispose(bool) override calls its destroy helper only when disposing and
 * finishes with the base Dispose either way.
 */
using System;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace UnmanagedWrapper
{
    /// <summary>
    /// This class serves as an extension of the PrismTimestampDictWriter C++ class,
    /// to write dimension dictionary data to disk.
    /// </summary>
    public partial class ManagedPrismTimestampDictWriter : ManagedDictBATWriter
    {
        /// <summary>
        /// The fileNames here are correct for the Index and it's associated KeyBAT.
        /// The ValBAT file names are components of a timestamp BAT, as descried
        /// in the BAT storage native c++ code.
        /// </summary>
        /// <param name="indexFileName"></param>
        /// <param name="keyFileName"></param>
        /// <param name="yearFilename"></param>
        /// <param name="quarterFilename"></param>
        /// <param name="monthFilename"></param>
        /// <param name="dayFilename"></param>
        /// <param name="idFileNameDim"></param>
        /// <param name="keyFileNameDim"></param>
        /// <param name="yearFilenameDim"></param>
        /// <param name="quarterFilenameDim"></param>
        /// <param name="monthFilenameDim"></param>
        /// <param name="dayFilenameDim"></param>
        /// <param name="append"></param>
        /// <param name="initialRowCountDim"></param>
        /// <param name="initialRowCountIndex"></param>
        public unsafe ManagedPrismTimestampDictWriter(string indexFileName,
                                                 string keyFileName,             string yearFilename, string quarterFilename, string monthFilename, string dayFilename,
                                                 string idFileNameDim, string keyFileNameDim, string yearFilenameDim, string quarterFilenameDim, string monthFilenameDim, string dayFilenameDim,
                                                 [MarshalAs(UnmanagedType.U1)]bool append,
                                                 Int64 initialRowCountDim, Int64 initialRowCountIndex)
        {
            // The outer try covers the whole constructor. If anything inside throws, the catch at
            // the end releases base-class state and rethrows, because a throwing constructor
            // leaves the caller no object to dispose.
            try
            {
                // Each file name is copied into unmanaged memory as a null-terminated ANSI string,
                // and the native open call reads the sbyte pointer to that copy. This first group
                // of six covers the index and key files and the year, quarter, month and day
                // files.
                sbyte* indexFileNameUnmanaged = (sbyte*)(Marshal.StringToHGlobalAnsi(indexFileName)).ToPointer();
                sbyte* keyFileNameUnmanaged = (sbyte*)(Marshal.StringToHGlobalAnsi(keyFileName)).ToPointer();
                sbyte* yearFilenameUnmanaged = (sbyte*)(Marshal.StringToHGlobalAnsi(yearFilename)).ToPointer();
                sbyte* quarterFilenameUnmanaged = (sbyte*)(Marshal.StringToHGlobalAnsi(quarterFilename)).ToPointer();
                sbyte* monthFilenameUnmanaged = (sbyte*)(Marshal.StringToHGlobalAnsi(monthFilename)).ToPointer();
                sbyte* dayFilenameUnmanaged = (sbyte*)(Marshal.StringToHGlobalAnsi(dayFilename)).ToPointer();

                // The second group of six, the names with the Dim suffix, follows the first group
                // in the argument list of OpenTimestampDictWriter. Arguments bind by position, so
                // swapping the groups or the order within a group would send each name to the
                // wrong native parameter.
                sbyte* idFileNameDimUnmanaged = (sbyte*)(Marshal.StringToHGlobalAnsi(idFileNameDim)).ToPointer();
                sbyte* keyFileNameDimUnmanaged = (sbyte*)(Marshal.StringToHGlobalAnsi(keyFileNameDim)).ToPointer();
                sbyte* yearFilenameDimUnmanaged = (sbyte*)(Marshal.StringToHGlobalAnsi(yearFilenameDim)).ToPointer();
                sbyte* quarterFilenameDimUnmanaged = (sbyte*)(Marshal.StringToHGlobalAnsi(quarterFilenameDim)).ToPointer();
                sbyte* monthFilenameDimUnmanaged = (sbyte*)(Marshal.StringToHGlobalAnsi(monthFilenameDim)).ToPointer();
                sbyte* dayFilenameDimUnmanaged = (sbyte*)(Marshal.StringToHGlobalAnsi(dayFilenameDim)).ToPointer();

                unsafe
                {
                    // Requests a raw block from Module1 to hold the native writer. That same
                    // pointer is then passed to OpenTimestampDictWriter, and its return value
                    // becomes _writer.
                    PrismTimestampDictWriter* dictWriter = (PrismTimestampDictWriter*)Module1.AllocateMemory(72);

                    try
                    {
                        // When the allocation returns null, no open call is made and _writer is
                        // set to zero. The constructor then completes without throwing, and later
                        // calls such as the byte counters receive a null writer pointer.
                        if (dictWriter != null)
                        {
                            // append is passed as received, and both row counts are cast from
                            // Int64 to UInt64. A count of 1000 arrives as 1000, but a negative
                            // count such as -1 would arrive as 18446744073709551615, so both
                            // counts are expected to be zero or more.
                            _writer = (BATWriter*)Module1.OpenTimestampDictWriter(dictWriter, indexFileNameUnmanaged, keyFileNameUnmanaged, yearFilenameUnmanaged, quarterFilenameUnmanaged, monthFilenameUnmanaged, dayFilenameUnmanaged,
                                idFileNameDimUnmanaged, keyFileNameDimUnmanaged, yearFilenameDimUnmanaged, quarterFilenameDimUnmanaged, monthFilenameDimUnmanaged, dayFilenameDimUnmanaged, 
                                append, (UInt64)initialRowCountDim, (UInt64)initialRowCountIndex);
                        }
                        else
                        {
                            _writer = (BATWriter*)(0);
                        }

                    }
                    catch
                    {
                        // Only a throw from the open call reaches this point. The raw block is
                        // handed to Module1.delete so it does not outlive the failed open, and the
                        // bare rethrow keeps the original exception and stack for the outer catch.
                        Module1.delete((void*)dictWriter);
                        throw;
                    }
                }

                // Releases all twelve ANSI copies after the open call has returned. The native
                // side was given only their addresses during that call.
                Marshal.FreeHGlobal((IntPtr)indexFileNameUnmanaged);
                Marshal.FreeHGlobal((IntPtr)keyFileNameUnmanaged);
                Marshal.FreeHGlobal((IntPtr)yearFilenameUnmanaged);
                Marshal.FreeHGlobal((IntPtr)quarterFilenameUnmanaged);
                Marshal.FreeHGlobal((IntPtr)monthFilenameUnmanaged);
                Marshal.FreeHGlobal((IntPtr)dayFilenameUnmanaged);

                Marshal.FreeHGlobal((IntPtr)idFileNameDimUnmanaged);
                Marshal.FreeHGlobal((IntPtr)keyFileNameDimUnmanaged);
                Marshal.FreeHGlobal((IntPtr)yearFilenameDimUnmanaged);
                Marshal.FreeHGlobal((IntPtr)quarterFilenameDimUnmanaged);
                Marshal.FreeHGlobal((IntPtr)monthFilenameDimUnmanaged);
                Marshal.FreeHGlobal((IntPtr)dayFilenameDimUnmanaged);
            }
            catch
            {
                // Runs the base disposal while the half-built object is still reachable here, then
                // rethrows the original exception to the caller.
                base.Dispose(true);
                throw;
            }
        }

        /// <summary>
        /// Returns the raw counter from GetTimestampDictWriterCount, converted from UInt64 to
        /// Int64. In the default unchecked context, a value above Int64.MaxValue would come back as
        /// a negative number.
        /// </summary>
        public unsafe Int64 IntBytesOnDiskDim()
        {
            // _writer is declared as a BATWriter pointer, so it is cast back to the timestamp
            // writer type that the constructor stored in it. The getters only give meaningful
            // values after the constructor's open call has succeeded.
            UInt64 ret = Module1.GetTimestampDictWriterCount((PrismTimestampDictWriter*)_writer);
            return ((Int64)ret);
        }

        /// <summary>
        /// Uses the same pattern as IntBytesOnDiskDim but reads GetTimestampDictWriterSize, with
        /// the same UInt64-to-Int64 conversion.
        /// </summary>
        public unsafe Int64 LongBytesOnDiskDim()
        {
            UInt64 ret = Module1.GetTimestampDictWriterSize((PrismTimestampDictWriter*)_writer);
            return ((Int64)ret);
        }

        /// <summary>
        /// Reads GetTimestampDictWriterIndex for the current writer and converts it the same way as
        /// the other counters.
        /// </summary>
        public unsafe Int64 IntBytesOnDiskIndex()
        {
            UInt64 ret = Module1.GetTimestampDictWriterIndex((PrismTimestampDictWriter*)_writer);
            return ((Int64)ret);
        }

        /// <summary>
        /// Reads GetTimestampDictWriterData for the current writer and converts it the same way as
        /// the other counters.
        /// </summary>
        public unsafe Int64 LongBytesOnDiskIndex()
        {
            UInt64 ret = Module1.GetTimestampDictWriterData((PrismTimestampDictWriter*)_writer);
            return ((Int64)ret);
        }

        /// <summary>
        /// When disposing, the native timestamp writer is destroyed first, and base.Dispose(true)
        /// sits in finally so the base class is cleaned up even if the destroy call throws. On the
        /// finalizer path, only base.Dispose(false) runs and DestroyTimestampDictWriter is not
        /// called.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
        {
            if (disposing)
            {

                try
                {
                    DestroyTimestampDictWriter();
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

    /// <summary>
    /// C# wrapper for the C++ StringDictWriter class.
    /// 
    /// Reference:
    /// http://msdn.microsoft.com/en-us/library/ms235281%28v=VS.80%29.aspx#second
    /// </summary>
    public partial class ManagedStringDictWriter : ManagedDictBATWriter
    {
        #region Data Fields

        /// <summary>
        /// Holds the unmanaged ANSI copy of the key tail file name. Unlike the local copies in the
        /// timestamp writer, this one stays in a field after the constructor returns and is not
        /// freed there.
        /// </summary>
        protected IntPtr _keyTailFileNamePointer;
        /// <summary>
        /// Points to the same address as _keyTailFileNamePointer, typed as an sbyte pointer so it
        /// can be passed to the native open call.
        /// </summary>
        protected unsafe sbyte* _keyTailFileNameUnmanaged;

        #endregion

        /// <summary>
        /// </summary>
        /// <param name="valFileName"></param>
        /// <param name="indexFileName"></param>
        /// <param name="append"></param>
        public unsafe ManagedStringDictWriter(String keyTheapFileName, String keyTailFilenName, String valFileName, String indexFileName, // file names
                                                [MarshalAs(UnmanagedType.U1)]bool append, // settings
                                                Int32 tailWidth, // based on key tail file.
                                                Int64 initialRowCountDim, Int64 initialRowCountIndex, Int64 initialTheapByteCount)
            : base(keyTheapFileName, valFileName, indexFileName)
        {
            // By the time this body runs, the base constructor has already received the key theap,
            // value and index names. This body reads _fileNameUnmanaged, _valFilenameUnmanaged and
            // _indexFilenameUnmanaged for those three and marshals only the key tail name itself.
            try
            {

                _keyTailFileNamePointer = Marshal.StringToHGlobalAnsi(keyTailFilenName);
                _keyTailFileNameUnmanaged = (sbyte*)_keyTailFileNamePointer.ToPointer();

                unsafe
                {
                    // Uses the same allocate, null-check and open sequence as the timestamp
                    // dictionary writer, here with OpenStringDictWriter and a StringDictWriter
                    // block.
                    StringDictWriter* dictWriter = (StringDictWriter*)Module1.AllocateMemory(72);

                    try
                    {
                        if (dictWriter != null)
                        {
                            // Arguments go in this order: key theap, key tail, value and index
                            // name, then append and tailWidth. The two row counts follow, cast to
                            // UInt64, and last comes initialTheapByteCount, passed as a plain
                            // Int64 without a cast.
                            _writer = (BATWriter*)Module1.OpenStringDictWriter(dictWriter, _fileNameUnmanaged, _keyTailFileNameUnmanaged, _valFilenameUnmanaged, _indexFilenameUnmanaged, 
                                append, tailWidth, (UInt64)initialRowCountDim, (UInt64)initialRowCountIndex, initialTheapByteCount);
                        }
                        else
                        {
                            // A null allocation leaves _writer at zero without throwing, as in the
                            // timestamp writer.
                            _writer = (BATWriter*)(0);
                        }

                    }
                    catch
                    {
                        // Releases the raw block when OpenStringDictWriter throws, then rethrows
                        // so the outer catch can dispose base state.
                        Module1.delete((void*)dictWriter);
                        throw;
                    }
                }
            }
            catch
            {
                // Releases base state, including whatever the base constructor set up from the
                // three file names, before the exception leaves the constructor.
                base.Dispose(true);
                throw;
            }
        }

        /// <summary>
        /// When disposing, DestroyStringDictWriter runs, with base.Dispose(true) in finally. On the
        /// finalizer path, FinalizeStringDictWriter runs instead, with base.Dispose(false) in
        /// finally. Unlike the timestamp writer, this class does native work on both paths.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
        {
            if (disposing)
            {

                try
                {
                    DestroyStringDictWriter();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                try
                {
                    FinalizeStringDictWriter();
                }
                finally
                {
                    base.Dispose(false);
                }
            }
        }
    }


    /// <summary>
    /// This class serves as an extension of the StringBATWriter C++ class.
    /// That class inturn provides a window for the ManagedStringBATWriter class
    /// to write new values to disk.
    /// 
    /// Reference:
    /// http://msdn.microsoft.com/en-us/library/ms235281%28v=VS.80%29.aspx#second
    /// </summary>
    public partial class ManagedStringBATWriter : ManagedBATWriter
    {
        #region Data Fields

        protected IntPtr _tailFilenamePointer; // used to allocate a ASCII char string as unmanged ASCII chars that must be released by calling Marshal.FreeHGlobal(_filenamePointer)
        /// <summary>
        /// A typed view of _tailFilenamePointer, passed to OpenStringWriter as the tail file name.
        /// </summary>
        protected unsafe sbyte* _tailFilenameUnmanaged;

        #endregion

        /// <summary>
        /// 
        /// </summary>
        /// <param name="theapFileName"></param>
        /// <param name="tailFileName"></param>
        /// <param name="append"></param>
        /// <param name="tailWidth"></param>
        public unsafe ManagedStringBATWriter(
                    String theapFileName,
                    String tailFileName,
                    [MarshalAs(UnmanagedType.U1)]bool append,
                    Int32 tailWidth,
                    Int64 initialRowCount, Int64 initialTheapByteCount)
            : base(theapFileName)
        {

            // The base constructor receives only theapFileName, which is read back here through
            // _fileNameUnmanaged. The tail name is marshaled into the two fields and is not freed
            // at the end of this constructor.
            try
            {
                _tailFilenamePointer = Marshal.StringToHGlobalAnsi(tailFileName);
                _tailFilenameUnmanaged = (sbyte*)_tailFilenamePointer.ToPointer();

                // Unlike the dictionary writers, this constructor has no inner unsafe block. The
                // allocation, the null check and the open call sit directly inside the outer try,
                // with a catch of their own.
                StringWriter* stringWriter = (StringWriter*)Module1.AllocateMemory(88);

                try
                {
                    if (stringWriter != null)
                    {
                        // Passes the theap and tail names, append, tailWidth, the row count cast
                        // to UInt64 and initialTheapByteCount unchanged. The returned pointer is
                        // stored as a BATWriter so InsertChunk can hand it straight to
                        // WriteBatChunk.
                        _writer = (BATWriter*)Module1.OpenStringWriter(stringWriter, _fileNameUnmanaged, _tailFilenameUnmanaged, append, tailWidth, (UInt64)initialRowCount, initialTheapByteCount);
                    }
                    else
                    {
                        // A null allocation leaves _writer at zero. InsertChunk would then pass a
                        // zero writer to WriteBatChunk.
                        _writer = (BATWriter*)(0);
                    }
                }
                catch
                {
                    // Returns the block to Module1.delete if OpenStringWriter throws, then
                    // rethrows to the outer catch.
                    Module1.delete((void*)stringWriter);
                    throw;
                }

            }
            catch
            {
                // Releases base state before the exception escapes, since the caller never
                // receives the object.
                base.Dispose(true);
                throw;
            }
        }

        /// <summary>
        /// Reads the chunk's unmanaged pointer, treats it as a StringChunk, and passes it to
        /// WriteBatChunk as a BATChunk together with _writer and true. The native bool result is
        /// returned as is and marshaled as one byte. The chunk must therefore wrap string data, and
        /// this writer's open call must have succeeded.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public override unsafe bool InsertChunk(ManagedBATChunk chunk)
        {
            StringChunk* src = (StringChunk*)chunk.UnmanagedChunkPointer.ToPointer();
            return Module1.WriteBatChunk(_writer, (BATChunk*)src, true);
        }

        /// <summary>
        /// Destroys the native string writer only when disposing, with base.Dispose(true)
        /// guaranteed by finally. The finalizer path has an empty try, so it does nothing beyond
        /// base.Dispose(false).
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
        {
            if (disposing)
            {

                try
                {
                    DestroyStringBATWriter();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                try
                {
                }
                finally
                {
                    base.Dispose(false);
                }
            }
        }
    }

    #region DimensionTable

    #region DTColumnAdder Abstract Base Class

    /// <summary>
    /// Creates an idl wrapper around dimension table.
    /// IDL -> Interface Definition Language
    /// </summary>
    public abstract class ManagedDTColumnAdder : IDisposable
    {
        // MUST BE OVERRIDDEN TO OPTIMIZE RUNTIME PERFORMANCE
        [return: MarshalAs(UnmanagedType.U1)]
        public abstract bool Initialize();

        // MUST BE OVERRIDDEN TO OPTIMIZE RUNTIME PERFORMANCE
        public abstract void FinalizeFile();

        /// <summary>
        /// Call Initialize() before calling this function.
        /// </summary>
        /// <returns></returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public abstract bool AddColumnToDT();

        // required for calculating the fact key per dim matrix dimensions
        public abstract Int64 IndexValueCount();

        // required for calculating the fact key per dim matrix dimensions
        public abstract Int64 DimUniqueCount();

        /// <summary>
        /// Required for writing Metadata.xml file
        /// </summary>
        /// <returns></returns>
        public abstract Int32 IndexWriterTailWidth();

        /// <summary>
        /// Required for writing Metadata.xml file
        /// </summary>
        /// <returns></returns>
        public abstract Int32 KeyWriterTailWidth();

        /// <summary>
        /// Required for writing Metadata.xml file
        /// </summary>
        /// <returns></returns>
        public abstract Int32 ValWriterTailWidth();

        /// <summary>
        /// Useful for telling user how much data was actually written to the .Cube in storage.
        /// </summary>
        /// <returns></returns>
        public abstract Int64 IndexWriterBytesWritten();

        /// <summary>
        /// Useful for telling user how much data was actually written to the .Cube in storage.
        /// </summary>
        /// <returns></returns>
        public abstract Int64 KeyWriterBytesWritten();

        /// <summary>
        /// Useful for telling user how much data was actually written to the .Cube in storage.
        /// </summary>
        /// <returns></returns>
        public abstract Int64 ValWriterBytesWritten();

        /// <summary>
        /// Useful for telling user how much data was actually written to the .Cube in storage.
        /// </summary>
        /// <returns></returns>
        public abstract Int64 KeyWriterBytesWrittenTheap();

        /// <summary>
        /// Useful for telling user how much data was written to storage in each folder within .cube folder.
        /// </summary>
        /// <returns></returns>
        public abstract Int64 IndexWriterBytesOnDisk();

        /// <summary>
        /// Useful for telling user how much data was written to storage in each folder within .cube folder.
        /// </summary>
        /// <returns></returns>
        public abstract Int64 KeyWriterBytesOnDisk();

        /// <summary>
        /// Useful for telling user how much data was written to storage in each folder within .cube folder.
        /// </summary>
        /// <returns></returns>
        public abstract Int64 ValWriterBytesOnDisk();

        /// <summary>
        /// Useful for telling user how much data was written to storage in each folder within .cube folder.
        /// </summary>
        /// <returns></returns>
        public abstract Int64 KeyWriterBytesOnDiskTheap();

        /// <summary>
        /// This info needs to be written to the .Cube metadata file.
        /// </summary>
        /// <returns></returns>
        public abstract ManagedDictBATWriter DestDictWriter();

        /// <summary>
        /// Does no work of its own. All native setup is left to the constructors of derived
        /// classes.
        /// </summary>
        public ManagedDTColumnAdder()
        {
        }

        #region IDisposable Members

        // If disposing equals true, the method has been called directly
        // or indirectly by a user's code. Managed and unmanaged resources
        // can be disposed.
        // If disposing equals false, the method has been called by the
        // runtime from inside the finalizer and you should not reference
        // other objects. Only unmanaged resources can be disposed.
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
        {
        }

        // Implement IDisposable.
        // Do not make this method virtual.
        // A derived class should not be able to override this method.
        public void Dispose()
        {
            // Dispose(true) runs before GC.SuppressFinalize. If Dispose(true) throws, the
            // suppression is skipped and any finalizer can still run for the object later.
            Dispose(true);
            // This object will be cleaned up by the Dispose method.
            // Therefore, you should call GC.SupressFinalize to
            // take this object off the finalization queue
            // and prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
        }
        #endregion
    }

    #endregion

    #region Integer

    public partial class IntDTColumnAdderBase : PrimitiveDTColumnAdder
    {
        /// <summary>
        /// There is no explicit base call, so the parameterless PrimitiveDTColumnAdder constructor
        /// runs before this body. The body then builds the native integer column adder and stores
        /// its pointer in _dtColumnAdder.
        /// </summary>
        protected unsafe IntDTColumnAdderBase(
            // Data
            Int32 chunkSize, [MarshalAs(UnmanagedType.U1)]bool indexNulls,
            String keyFileName, String valFilename, String indexFilename, String factFilename,
            // Settings
            [MarshalAs(UnmanagedType.U1)]bool append,
            Int64 sourceRowCount, Int64 destRowCountDim)
        {
            try
            {
                // Copies the key, value, index and fact file names into unmanaged ANSI strings.
                // All four are freed after the init call returns normally.
                sbyte* keyFileNameUnmanaged = (sbyte*)(Marshal.StringToHGlobalAnsi(keyFileName)).ToPointer();
                sbyte* valFilenameUnmanaged = (sbyte*)(Marshal.StringToHGlobalAnsi(valFilename)).ToPointer();
                sbyte* indexFilenameUnmanaged = (sbyte*)(Marshal.StringToHGlobalAnsi(indexFilename)).ToPointer();
                sbyte* factFilenameUnmanaged = (sbyte*)(Marshal.StringToHGlobalAnsi(factFilename)).ToPointer();

                unsafe
                {
                    // Requests a 184-byte block from Module1. When it is not null, the block goes
                    // to InitIntDTColumnAdder with chunkSize, indexNulls, append and both row
                    // counts as received; the counts stay signed Int64, unlike in the timestamp
                    // adder.
                    IntDTColumnAdderNative* dtColumnAdder = (IntDTColumnAdderNative*)Module1.AllocateMemory(184);

                    try
                    {
                        if (dtColumnAdder != null)
                        {
                            _dtColumnAdder = (IntDTColumnAdderHandle*)Module1.InitIntDTColumnAdder
                            (
                                dtColumnAdder, chunkSize, indexNulls,
                                keyFileNameUnmanaged, valFilenameUnmanaged, indexFilenameUnmanaged, factFilenameUnmanaged,
                                append,
                                sourceRowCount, destRowCountDim
                            );
                        }
                        else
                        {
                            // A null allocation leaves _dtColumnAdder at zero and the constructor
                            // returns without an exception.
                            _dtColumnAdder = (IntDTColumnAdderHandle*)(0);
                        }
                    }
                    catch
                    {
                        // Returns the block to Module1.delete when InitIntDTColumnAdder throws.
                        // The rethrow then reaches the outer catch, which disposes base state.
                        Module1.delete((void*)dtColumnAdder);
                        throw;
                    }
                }

                // Frees the four ANSI copies after initialization. The native adder was given only
                // their addresses during the init call.
                Marshal.FreeHGlobal((IntPtr)keyFileNameUnmanaged);
                Marshal.FreeHGlobal((IntPtr)valFilenameUnmanaged);
                Marshal.FreeHGlobal((IntPtr)indexFilenameUnmanaged);
                Marshal.FreeHGlobal((IntPtr)factFilenameUnmanaged);
            }
            catch
            {
                // Releases whatever the base class holds before the exception leaves the
                // constructor, then rethrows it unchanged.
                base.Dispose(true);
                throw;
            }
        }

        /// <summary>
        /// Calls DestroyIntColumnAdder only when disposing, with base.Dispose(true) in finally so
        /// base cleanup survives a failing destroy. On the finalizer path, it forwards straight to
        /// base.Dispose(false).
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
        {
            if (disposing)
            {
                try
                {
                    DestroyIntColumnAdder();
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

    /// <summary>
    /// The base constructor is protected, so this class is the public way to create an integer
    /// column adder. It forwards every argument in the same order and adds nothing.
    /// </summary>
    public class ManagedIntDTColumnAdder : IntDTColumnAdderBase
    {
        public ManagedIntDTColumnAdder(
            Int32 chunkSize, [MarshalAs(UnmanagedType.U1)]bool indexNulls,
            // Data
            String keyFileName, String valFilename, String indexFilename, String factFilename,
            // Settings
            [MarshalAs(UnmanagedType.U1)]bool append,
            Int64 sourceRowCount, Int64 destRowCountDim)
            : base(chunkSize, indexNulls, keyFileName, valFilename, indexFilename, factFilename, // Data
            append, sourceRowCount, destRowCountDim
        ) { }
    }
    #endregion

    #region ShortInteger

    public partial class ShortDTColumnAdderBase : KeyedDTColumnAdder
    {
        /// <summary>
        /// Follows the same sequence as IntDTColumnAdderBase, except that the parameterless
        /// KeyedDTColumnAdder constructor runs first. The native side is built by
        /// InitShortDTColumnAdder, and its result is stored as a ShortDTColumnAdderHandle pointer.
        /// </summary>
        protected unsafe ShortDTColumnAdderBase(
            // Data
            Int32 chunkSize, [MarshalAs(UnmanagedType.U1)]bool indexNulls,
            String keyFileName, String valFilename, String indexFilename, String factFilename,
            // Settings
            [MarshalAs(UnmanagedType.U1)]bool append,
            Int64 sourceRowCount, Int64 destRowCountDim)
        {
            try
            {
                // The key, value, index and fact names are copied to ANSI strings for the init
                // call and freed at the end of the try once it has returned.
                sbyte* keyFileNameUnmanaged = (sbyte*)(Marshal.StringToHGlobalAnsi(keyFileName)).ToPointer();
                sbyte* valFilenameUnmanaged = (sbyte*)(Marshal.StringToHGlobalAnsi(valFilename)).ToPointer();
                sbyte* indexFilenameUnmanaged = (sbyte*)(Marshal.StringToHGlobalAnsi(indexFilename)).ToPointer();
                sbyte* factFilenameUnmanaged = (sbyte*)(Marshal.StringToHGlobalAnsi(factFilename)).ToPointer();

                unsafe
                {
                    // Uses the same 184-byte request as the other column adders. When non-null,
                    // the block is passed to InitShortDTColumnAdder with the settings and signed
                    // row counts unchanged.
                    ShortDTColumnAdderNative* dtColumnAdder = (ShortDTColumnAdderNative*)Module1.AllocateMemory(184);

                    try
                    {
                        if (dtColumnAdder != null)
                        {
                            _dtColumnAdder = (ShortDTColumnAdderHandle*)Module1.InitShortDTColumnAdder
                            (
                                dtColumnAdder, chunkSize, indexNulls,
                                keyFileNameUnmanaged, valFilenameUnmanaged, indexFilenameUnmanaged, factFilenameUnmanaged,
                                append,
                                sourceRowCount, destRowCountDim
                            );
                        }
                        else
                        {
                            // A null allocation leaves _dtColumnAdder at zero and skips the init
                            // call.
                            _dtColumnAdder = (ShortDTColumnAdderHandle*)(0);
                        }
                    }
                    catch
                    {
                        // Deletes the block when InitShortDTColumnAdder throws, then rethrows to
                        // the outer catch.
                        Module1.delete((void*)dtColumnAdder);
                        throw;
                    }
                }

                Marshal.FreeHGlobal((IntPtr)keyFileNameUnmanaged);
                Marshal.FreeHGlobal((IntPtr)valFilenameUnmanaged);
                Marshal.FreeHGlobal((IntPtr)indexFilenameUnmanaged);
                Marshal.FreeHGlobal((IntPtr)factFilenameUnmanaged);
            }
            catch
            {
                // Disposes base state before the exception leaves the constructor.
                base.Dispose(true);
                throw;
            }
        }

        /// <summary>
        /// Calls DestroyShortColumnAdder only when disposing, followed by base.Dispose(true) in
        /// finally. The finalizer path only reaches base.Dispose(false).
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
        {
            if (disposing)
            {
                try
                {
                    DestroyShortColumnAdder();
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

    /// <summary>
    /// Public constructor that forwards all arguments unchanged to the protected
    /// ShortDTColumnAdderBase constructor.
    /// </summary>
    public class ManagedShortDTColumnAdder : ShortDTColumnAdderBase
    {
        public ManagedShortDTColumnAdder(
            Int32 chunkSize, [MarshalAs(UnmanagedType.U1)]bool indexNulls,
            // Data
            String keyFileName, String valFilename, String indexFilename, String factFilename,
            // Settings
            [MarshalAs(UnmanagedType.U1)]bool append,
            Int64 sourceRowCount, Int64 destRowCountDim)
            : base(chunkSize, indexNulls, keyFileName, valFilename, indexFilename, factFilename, // Data
            append, sourceRowCount, destRowCountDim
        ) { }
    }
    #endregion

    #region Character

    public partial class CharDTColumnAdderBase : CharDTColumnAdderCore
    {
        /// <summary>
        /// Mirrors the integer adder using InitCharDTColumnAdder. The parameterless
        /// CharDTColumnAdderCore constructor runs first, and the result is stored as an
        /// OpaqueLongRecord184C pointer.
        /// </summary>
        protected unsafe CharDTColumnAdderBase(
            // Data
            Int32 chunkSize, [MarshalAs(UnmanagedType.U1)]bool indexNulls,
            // Data
            String keyFileName, String valFilename, String indexFilename, String factFilename,
            // Settings
            [MarshalAs(UnmanagedType.U1)]bool append,
            Int64 sourceRowCount, Int64 destRowCountDim)
        {
            try
            {
                // Four ANSI copies are made for the key, value, index and fact names and released
                // after the init call.
                sbyte* keyFileNameUnmanaged = (sbyte*)(Marshal.StringToHGlobalAnsi(keyFileName)).ToPointer();
                sbyte* valFilenameUnmanaged = (sbyte*)(Marshal.StringToHGlobalAnsi(valFilename)).ToPointer();
                sbyte* indexFilenameUnmanaged = (sbyte*)(Marshal.StringToHGlobalAnsi(indexFilename)).ToPointer();
                sbyte* factFilenameUnmanaged = (sbyte*)(Marshal.StringToHGlobalAnsi(factFilename)).ToPointer();

                unsafe
                {
                    CharDTColumnAdderNative* dtColumnAdder = (CharDTColumnAdderNative*)Module1.AllocateMemory(184);

                    try
                    {
                        if (dtColumnAdder != null)
                        {
                            // Unlike in the timestamp adder, sourceRowCount and destRowCountDim
                            // are passed as signed Int64 without a UInt64 cast.
                            _dtColumnAdder = (OpaqueLongRecord184C*)Module1.InitCharDTColumnAdder
                            (
                                dtColumnAdder, chunkSize, indexNulls,
                                keyFileNameUnmanaged, valFilenameUnmanaged, indexFilenameUnmanaged, factFilenameUnmanaged,
                                append, sourceRowCount, destRowCountDim
                            );
                        }
                        else
                        {
                            _dtColumnAdder = (OpaqueLongRecord184C*)(0);
                        }
                    }
                    catch
                    {
                        // Deletes the native block if initialization throws, so it does not remain
                        // allocated, then rethrows.
                        Module1.delete((void*)dtColumnAdder);
                        throw;
                    }
                }

                Marshal.FreeHGlobal((IntPtr)keyFileNameUnmanaged);
                Marshal.FreeHGlobal((IntPtr)valFilenameUnmanaged);
                Marshal.FreeHGlobal((IntPtr)indexFilenameUnmanaged);
                Marshal.FreeHGlobal((IntPtr)factFilenameUnmanaged);
            }
            catch
            {
                // Disposes base state before rethrowing out of the constructor.
                base.Dispose(true);
                throw;
            }
        }

        /// <summary>
        /// DestroyCharColumnAdder runs only when disposing, with base.Dispose(true) in finally. The
        /// finalizer path calls only base.Dispose(false).
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
        {
            if (disposing)
            {
                try
                {
                    DestroyCharColumnAdder();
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

    public class ManagedCharDTColumnAdder : CharDTColumnAdderBase
    {
        public ManagedCharDTColumnAdder(
            Int32 chunkSize, [MarshalAs(UnmanagedType.U1)]bool indexNulls,
            // Data
            String keyFileName, String valFilename, String indexFilename, String factFilename,
            // Settings
            [MarshalAs(UnmanagedType.U1)]bool append,
            Int64 sourceRowCount, Int64 destRowCountDim)
            : base(chunkSize, indexNulls, keyFileName, valFilename, indexFilename, factFilename, // Data
            append, sourceRowCount, destRowCountDim
        ) { }
    }

    #endregion

    #region Long

    public partial class LongDTColumnAdderBase : LongDTColumnAdderCore
    {
        /// <summary>
        /// Mirrors the integer adder using InitLongDTColumnAdder under a parameterless
        /// LongDTColumnAdderCore constructor. The result is stored as an OpaqueLongRecord184A
        /// pointer, the same pointer type that ManagedTimestampDTColumnAdder uses on the same base.
        /// </summary>
        protected unsafe LongDTColumnAdderBase(
            // Data
            Int32 chunkSize, [MarshalAs(UnmanagedType.U1)]bool indexNulls,
            // Data
            String keyFileName, String valFilename, String indexFilename, String factFilename,
            // Settings
            [MarshalAs(UnmanagedType.U1)]bool append,
            Int64 sourceRowCount, Int64 destRowCountDim)
        {
            try
            {
                sbyte* keyFileNameUnmanaged = (sbyte*)(Marshal.StringToHGlobalAnsi(keyFileName)).ToPointer();
                sbyte* valFilenameUnmanaged = (sbyte*)(Marshal.StringToHGlobalAnsi(valFilename)).ToPointer();
                sbyte* indexFilenameUnmanaged = (sbyte*)(Marshal.StringToHGlobalAnsi(indexFilename)).ToPointer();
                sbyte* factFilenameUnmanaged = (sbyte*)(Marshal.StringToHGlobalAnsi(factFilename)).ToPointer();

                unsafe
                {
                    // Requests a 184-byte block. The null check below decides whether
                    // InitLongDTColumnAdder runs at all.
                    LongDTColumnAdderNative* dtColumnAdder = (LongDTColumnAdderNative*)Module1.AllocateMemory(184);

                    try
                    {
                        if (dtColumnAdder != null)
                        {
                            _dtColumnAdder = (OpaqueLongRecord184A*)Module1.InitLongDTColumnAdder
                            (
                                dtColumnAdder, chunkSize, indexNulls,
                                keyFileNameUnmanaged, valFilenameUnmanaged, indexFilenameUnmanaged, factFilenameUnmanaged,
                                append,
                                sourceRowCount, destRowCountDim
                            );
                        }
                        else
                        {
                            _dtColumnAdder = (OpaqueLongRecord184A*)(0);
                        }
                    }
                    catch
                    {
                        // Deletes the block when InitLongDTColumnAdder throws, then rethrows to
                        // the outer catch.
                        Module1.delete((void*)dtColumnAdder);
                        throw;
                    }
                }

                // Releases the four ANSI copies once initialization has returned.
                Marshal.FreeHGlobal((IntPtr)keyFileNameUnmanaged);
                Marshal.FreeHGlobal((IntPtr)valFilenameUnmanaged);
                Marshal.FreeHGlobal((IntPtr)indexFilenameUnmanaged);
                Marshal.FreeHGlobal((IntPtr)factFilenameUnmanaged);
            }
            catch
            {
                base.Dispose(true);
                throw;
            }
        }

        /// <summary>
        /// DestroyLongColumnAdder runs only when disposing, and base.Dispose(true) follows in
        /// finally. The finalizer path calls only base.Dispose(false).
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
        {
            if (disposing)
            {
                try
                {
                    DestroyLongColumnAdder();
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

    public class ManagedLongDTColumnAdder : LongDTColumnAdderBase
    {
        public ManagedLongDTColumnAdder(
            Int32 chunkSize, [MarshalAs(UnmanagedType.U1)]bool indexNulls,
            // Data
            String keyFileName, String valFilename, String indexFilename, String factFilename,
            // Settings
            [MarshalAs(UnmanagedType.U1)]bool append,
            Int64 sourceRowCount, Int64 destRowCountDim)
            : base(chunkSize, indexNulls, keyFileName, valFilename, indexFilename, factFilename, // Data
            append, sourceRowCount, destRowCountDim
        ) { }
    }
    #endregion

    #region Double

    public partial class DoubleDTColumnAdderBase : DoubleDTColumnAdderCore
    {
        /// <summary>
        /// Mirrors the integer adder using InitDoubleDTColumnAdder under a parameterless
        /// DoubleDTColumnAdderCore constructor. The result is stored as an OpaqueLongRecord184D
        /// pointer.
        /// </summary>
        protected unsafe DoubleDTColumnAdderBase(
            // Data
            Int32 chunkSize, [MarshalAs(UnmanagedType.U1)]bool indexNulls,
            // Data
            String keyFileName, String valFilename, String indexFilename, String factFilename,
            // Settings
            [MarshalAs(UnmanagedType.U1)]bool append,
            Int64 sourceRowCount, Int64 destRowCountDim)
        {
            try
            {
                sbyte* keyFileNameUnmanaged = (sbyte*)(Marshal.StringToHGlobalAnsi(keyFileName)).ToPointer();
                sbyte* valFilenameUnmanaged = (sbyte*)(Marshal.StringToHGlobalAnsi(valFilename)).ToPointer();
                sbyte* indexFilenameUnmanaged = (sbyte*)(Marshal.StringToHGlobalAnsi(indexFilename)).ToPointer();
                sbyte* factFilenameUnmanaged = (sbyte*)(Marshal.StringToHGlobalAnsi(factFilename)).ToPointer();

                unsafe
                {
                    // Requests a 184-byte block and passes it to InitDoubleDTColumnAdder only when
                    // it is not null; otherwise _dtColumnAdder stays zero.
                    DoubleDTColumnAdderNative* dtColumnAdder = (DoubleDTColumnAdderNative*)Module1.AllocateMemory(184);

                    try
                    {
                        if (dtColumnAdder != null)
                        {
                            _dtColumnAdder = (OpaqueLongRecord184D*)Module1.InitDoubleDTColumnAdder
                            (
                                dtColumnAdder, chunkSize, indexNulls,
                                keyFileNameUnmanaged, valFilenameUnmanaged, indexFilenameUnmanaged, factFilenameUnmanaged,
                                append,
                                sourceRowCount, destRowCountDim
                            );
                        }
                        else
                        {
                            _dtColumnAdder = (OpaqueLongRecord184D*)(0);
                        }
                    }
                    catch
                    {
                        // Deletes the block if InitDoubleDTColumnAdder throws, then rethrows.
                        Module1.delete((void*)dtColumnAdder);
                        throw;
                    }
                }

                Marshal.FreeHGlobal((IntPtr)keyFileNameUnmanaged);
                Marshal.FreeHGlobal((IntPtr)valFilenameUnmanaged);
                Marshal.FreeHGlobal((IntPtr)indexFilenameUnmanaged);
                Marshal.FreeHGlobal((IntPtr)factFilenameUnmanaged);
            }
            catch
            {
                base.Dispose(true);
                throw;
            }
        }

        /// <summary>
        /// DestroyDoubleColumnAdder runs only when disposing, with base.Dispose(true) in finally.
        /// The finalizer path calls only base.Dispose(false).
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
        {
            if (disposing)
            {
                try
                {
                    DestroyDoubleColumnAdder();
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

    public class ManagedDoubleDTColumnAdder : DoubleDTColumnAdderBase
    {
        public ManagedDoubleDTColumnAdder(
            Int32 chunkSize, [MarshalAs(UnmanagedType.U1)]bool indexNulls,
            // Data
            String keyFileName, String valFilename, String indexFilename, String factFilename,
            // Settings
            [MarshalAs(UnmanagedType.U1)]bool append,
            Int64 sourceRowCount, Int64 destRowCountDim)
            : base(chunkSize, indexNulls, keyFileName, valFilename, indexFilename, factFilename, // Data
            append, sourceRowCount, destRowCountDim
        ) { }
    }

    #endregion

    #region Timestamp

    public partial class ManagedTimestampDTColumnAdder : LongDTColumnAdderCore
    {
        #region Constructors

        /// <summary>
        /// 
        /// </summary>
        public unsafe ManagedTimestampDTColumnAdder(
            // Data
            Int32 chunkSize, [MarshalAs(UnmanagedType.U1)]bool indexNulls,
            String idFileNameDim, String keyFileNameDim, String yearFilenameDim, String quarterFilenameDim, String monthFilenameDim, String dayFilenameDim,
            String factTailFileName,
            // Settings
            [MarshalAs(UnmanagedType.U1)]bool append,
            Int64 sourceRowCount, Int64 destRowCountDim)
        {
            // Marshals seven names in the order InitTimestampDTColumnAdder takes them: the six
            // dimension files with the Dim suffix, then the fact tail file.
            try
            {
                sbyte* idFileNameDimUnmanaged = (sbyte*)(Marshal.StringToHGlobalAnsi(idFileNameDim)).ToPointer();
                sbyte* keyFileNameDimUnmanaged = (sbyte*)(Marshal.StringToHGlobalAnsi(keyFileNameDim)).ToPointer();
                sbyte* yearFilenameDimUnmanaged = (sbyte*)(Marshal.StringToHGlobalAnsi(yearFilenameDim)).ToPointer();
                sbyte* quarterFilenameDimUnmanaged = (sbyte*)(Marshal.StringToHGlobalAnsi(quarterFilenameDim)).ToPointer();
                sbyte* monthFilenameDimUnmanaged = (sbyte*)(Marshal.StringToHGlobalAnsi(monthFilenameDim)).ToPointer();
                sbyte* dayFilenameDimUnmanaged = (sbyte*)(Marshal.StringToHGlobalAnsi(dayFilenameDim)).ToPointer();
                sbyte* factTailFileNameUnmanaged = (sbyte*)(Marshal.StringToHGlobalAnsi(factTailFileName)).ToPointer();

                unsafe
                {
                    // Requests the same 184-byte size as the other column adders, typed as
                    // PrismTimestampDTColumnAdder. The result is stored as an OpaqueLongRecord184A
                    // pointer, the type that LongDTColumnAdderBase also uses.
                    PrismTimestampDTColumnAdder* dtColumnAdder = (PrismTimestampDTColumnAdder*)Module1.AllocateMemory(184);

                    try
                    {
                        if (dtColumnAdder != null)
                        {
                            // Both row counts are cast to UInt64 here. A sourceRowCount of 500
                            // arrives as 500, while -1 would arrive as 18446744073709551615, so
                            // the counts are expected to be zero or more.
                            _dtColumnAdder = (OpaqueLongRecord184A*)Module1.InitTimestampDTColumnAdder
                            (
                                dtColumnAdder, chunkSize, indexNulls, // bool indexNulls,
                                idFileNameDimUnmanaged, keyFileNameDimUnmanaged, yearFilenameDimUnmanaged, quarterFilenameDimUnmanaged, monthFilenameDimUnmanaged, dayFilenameDimUnmanaged, // Data
                                factTailFileNameUnmanaged, // Data
                                append, // bool append,
                                (UInt64)sourceRowCount, (UInt64)destRowCountDim
                            );
                        }
                        else
                        {
                            _dtColumnAdder = (OpaqueLongRecord184A*)(0);
                        }
                    }
                    catch
                    {
                        // Deletes the block when InitTimestampDTColumnAdder throws, then rethrows
                        // to the outer catch.
                        Module1.delete((void*)dtColumnAdder);
                        throw;
                    }
                }

                // Releases all seven ANSI copies after initialization has returned.
                Marshal.FreeHGlobal((IntPtr)idFileNameDimUnmanaged);
                Marshal.FreeHGlobal((IntPtr)keyFileNameDimUnmanaged);
                Marshal.FreeHGlobal((IntPtr)yearFilenameDimUnmanaged);
                Marshal.FreeHGlobal((IntPtr)quarterFilenameDimUnmanaged);
                Marshal.FreeHGlobal((IntPtr)monthFilenameDimUnmanaged);
                Marshal.FreeHGlobal((IntPtr)dayFilenameDimUnmanaged);
                Marshal.FreeHGlobal((IntPtr)factTailFileNameUnmanaged);
            }
            catch
            {
                // Disposes base state before the exception leaves the constructor.
                base.Dispose(true);
                throw;
            }
        }
        #endregion

        #region Dispose

        /// <summary>
        /// DestroyTimestampColumnAdder runs only when disposing, and base.Dispose(true) follows in
        /// finally even if the destroy call throws. The finalizer path calls only
        /// base.Dispose(false).
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
        {
            if (disposing)
            {
                try
                {
                    DestroyTimestampColumnAdder();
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
        #endregion
    }
    #endregion

    #endregion
}
