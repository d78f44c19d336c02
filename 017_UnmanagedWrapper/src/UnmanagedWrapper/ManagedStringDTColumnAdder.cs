/*
 * Wraps a native string column adder. The constructor makes an ANSI copy of each file name in
 * unmanaged memory, allocates 184 bytes, has Module1.ciz build the native object there with the
 * given sizes and flags, and keeps the result. Dispose(true) calls dby before handing off to the
 * base class.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace UnmanagedWrapper
{
    public partial class ManagedStringDTColumnAdder : UnmanagedResourceBase
    {
        unsafe public ManagedStringDTColumnAdder(int chunkSize,
				bool indexNulls,
				int strAvgLength,
				string fileToLoad,
                long initialHashSize,
                bool expGrowth,
                string keyTheapFileName,
				string keyTailFileName,
				string valTailFilename,
                string indexTailFilename,
				string factTheapFileName,
				string factTailFileName,
				bool append, int tailWidth,
                long sourceRowCount,
                long destRowCountDim,
                long destTheapByteCount,
                long srcTheapByteCount
            ) : base()
        {

            // Set only after the object is built and the string copies are freed; while it is
            // false, the finally below releases base resources.
            bool OnWayOut = false;

            try
            {

                // Each string gets its own HGlobal ANSI copy, freed below once ciz returns
                // normally.
                IntPtr fileToLoadPtr = Marshal.StringToHGlobalAnsi(fileToLoad);
                sbyte* filetoload = (sbyte*)fileToLoadPtr.ToPointer();

                IntPtr keyTheapFileNamePtr = Marshal.StringToHGlobalAnsi(keyTheapFileName);
                sbyte* keytheapfilename = (sbyte*)keyTheapFileNamePtr.ToPointer();

                IntPtr keyTailFileNamePtr = Marshal.StringToHGlobalAnsi(keyTailFileName);
                sbyte* keytailfilename = (sbyte*)keyTailFileNamePtr.ToPointer();

                IntPtr valTailFilenamePtr = Marshal.StringToHGlobalAnsi(valTailFilename);
                sbyte* valtailfilename = (sbyte*)valTailFilenamePtr.ToPointer();

                IntPtr indexTailFilenamePtr = Marshal.StringToHGlobalAnsi(indexTailFilename);
                sbyte* indextailfilename = (sbyte*)indexTailFilenamePtr.ToPointer();

                IntPtr factTheapFileNamePtr = Marshal.StringToHGlobalAnsi(factTheapFileName);
                sbyte* facttheapfilename = (sbyte*)factTheapFileNamePtr.ToPointer();

                IntPtr factTailFileNamePtr = Marshal.StringToHGlobalAnsi(factTailFileName);
                sbyte* facttailfilename = (sbyte*)factTailFileNamePtr.ToPointer();

                StringDTColumnAdder* ret = (StringDTColumnAdder*)Module1.AllocateMemory(184ul);

                try
                {
                    StringDTColumnAdder* stuff = null;
                    // If the allocation returned null, ciz is skipped and the stored pointer ends
                    // up null.
                    if (ret != null)
                    {
                        // sourceRowCount and destRowCountDim are cast to ulong, so -1 arrives as
                        // 18446744073709551615; the two byte counts stay long.
                        stuff = Module1.ciz(ret,
                            chunkSize,
                            indexNulls,
                            strAvgLength,
                            filetoload,
                            initialHashSize,
                            expGrowth,
                            keytheapfilename,
                            keytailfilename,
                            valtailfilename,
                            indextailfilename,
                            facttheapfilename,
                            facttailfilename,
                            append,
                            tailWidth,
                            (ulong)sourceRowCount,
                            (ulong)destRowCountDim,
                            destTheapByteCount,
                            srcTheapByteCount);
                    }
                    _dtColumnAdder = (ColumnAdderHandle*)stuff;
                }
                catch
                {
                    // If ciz throws, the 184-byte block goes back through Module1.delete before
                    // the exception moves on.
                    Module1.delete(ret);
                    throw;
                }

                Marshal.FreeHGlobal(fileToLoadPtr);
                Marshal.FreeHGlobal(keyTheapFileNamePtr);
                Marshal.FreeHGlobal(keyTailFileNamePtr);
                Marshal.FreeHGlobal(valTailFilenamePtr);
                Marshal.FreeHGlobal(indexTailFilenamePtr);
                Marshal.FreeHGlobal(factTheapFileNamePtr);
                Marshal.FreeHGlobal(factTailFileNamePtr);

                OnWayOut = true;

            }
            finally
            {
                if (OnWayOut == false)
                {
                    // Runs when anything in the try threw, so a half-built wrapper still releases
                    // what the base class holds.
                    base.Dispose(true);
                }
            }

        }


        /// <summary>
        /// Lets corrupted-state exceptions from native code, such as access violations, be handled
        /// within this method.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool deleting)
        {
            if (deleting)
            {
                try
                {

                    // Native teardown goes first; the finally hands off to the base class even if
                    // dby throws.
                    dby();
                }
                finally
                { base.Dispose(deleting); }
            }
            else base.Dispose(deleting);

        }

    }
}
