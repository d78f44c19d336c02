/*
 * Implements the native side of the BAT column readers and the simple dictionary readers. Each
 * column reader opens a native reader of its BatReaderKind in Initialize, advances with Read and
 * converts the current value through the BatReaderValues helpers in GetValue. It then closes the
 * file in FinalizeFile and frees the native reader in Destroy, in that order. The string reader
 * differs in being opened before Initialize runs. The simple dictionary readers open their native
 * reader in the constructor through OpenSimpleDict, keep the unmanaged file-name buffers it hands
 * back in fields, and in Destroy free the reader before those names.
 */
using System;
using System.Runtime.InteropServices;

namespace UnmanagedWrapper
{
    /// <summary>
    /// Column kinds of the native readers, as passed to Module1.OpenBatReader.
    /// </summary>
    internal enum BatReaderKind
    {
        /// <summary>
        /// Sent as the ordinal, Binary 0 through Object 8; reordering changes which reader kind is
        /// opened.
        /// </summary>
        Binary, Text, Date, Numeric, Guid, Bool, Decimal, Byte, Object
    }

    /// <summary>
    /// Kinds of the simple dictionary readers, as passed to Module1.OpenSimpleDictReader.
    /// </summary>
    internal enum SimpleDictReaderKind
    {
        /// <summary>
        /// Sent as the ordinal, Char 0 through Double 4; reordering changes which dictionary reader
        /// is opened.
        /// </summary>
        Char, Short, Int, Long, Double
    }

    /// <summary>
    /// Reads the current value of a native reader: fixed-width values are copied out, variable-width
    /// ones (text, binary) are copied from the native buffer; a nil value gives null. Dates are
    /// stored as ticks, as the chunkers write them.
    /// </summary>
    internal static unsafe class BatReaderValues
    {
        /// <summary>
        /// Copies exactly sizeof(T) bytes of the current value into a stack local: 8 for long or
        /// double, 16 for Guid or decimal. The unmanaged constraint is what makes sizeof(T) and
        /// &amp;value legal. The bytes are taken as T's in-memory layout with no conversion, so the
        /// stored value has to use that same layout.
        /// </summary>
        internal static T Fixed<T>(void* reader) where T : unmanaged
        {
            T value;
            Module1.CopyBatReaderValue(reader, &value, sizeof(T));
            return value;
        }

        internal static byte[] Bytes(void* reader)
        {
            int length;
            sbyte* data = Module1.GetBatReaderBytes(reader, &length);
            // A null data pointer gives a null array; a zero length with a non-null pointer gives
            // an empty array.
            if (data == null)
                return null;
            // The bytes are copied into a new managed array, so the result stays valid after the
            // reader moves on.
            byte[] value = new byte[length];
            Marshal.Copy(new IntPtr(data), value, 0, length);
            return value;
        }

        /// <summary>ANSI text, as the writers store it.</summary>
        internal static string Text(void* reader)
        {
            int length;
            sbyte* data = Module1.GetBatReaderBytes(reader, &length);
            // Exactly length bytes are decoded, so the stored text needs no terminator.
            return data == null ? null : new string(data, 0, length);
        }

        /// <summary>
        /// Opens a simple dictionary reader; the tail and value names stay allocated for the
        /// reader (its owner frees them), the index name only for the open call.
        /// </summary>
        internal static void* OpenSimpleDict(SimpleDictReaderKind kind, string tailFileName, string valFileName, string indexFileName,
            ulong initialRowCountIndex, ulong initialRowCountDim, out IntPtr tailPointer, out IntPtr valPointer)
        {
            // Makes three separate ANSI copies, and only the index copy is released in this
            // method.
            tailPointer = Marshal.StringToHGlobalAnsi(tailFileName);
            valPointer = Marshal.StringToHGlobalAnsi(valFileName);
            IntPtr indexPointer = Marshal.StringToHGlobalAnsi(indexFileName);
            try
            {
                // The returned pointer is passed back unchecked, so a failed open reaches the
                // caller as null.
                return Module1.OpenSimpleDictReader((int)kind, (sbyte*)tailPointer.ToPointer(), (sbyte*)valPointer.ToPointer(), (sbyte*)indexPointer.ToPointer(), initialRowCountIndex, initialRowCountDim);
            }
            finally
            {
                // Runs even if OpenSimpleDictReader throws.
                Marshal.FreeHGlobal(indexPointer);
            }
        }
    }

    /// <summary>
    /// The column readers open their native reader in Initialize and close its file in
    /// FinalizeFile; Destroy frees the native reader.
    /// </summary>
    public unsafe partial class BinaryBATReader
    {
        /// <summary>
        /// Opens from _fileNameUnmanaged and reports success as a non-null reader; the cast only
        /// retypes the pointer.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Initialize() { _reader = (BinaryBATReaderCore*)Module1.OpenBatReader((int)BatReaderKind.Binary, _fileNameUnmanaged); return _reader != null; }
        /// <summary>
        /// Closes the file but keeps the native reader allocated until Destroy.
        /// </summary>
        public override void FinalizeFile() { Module1.CloseBatReader(_reader); }
        /// <summary>
        /// Advances the native reader; GetValue then reads the value it now points at.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Read() { return Module1.ReadBatReader(_reader); }
        /// <summary>
        /// Returns a fresh copy of the current bytes, or null when the native side gives no data.
        /// </summary>
        public byte[] GetValue() { return BatReaderValues.Bytes(_reader); }
        /// <summary>
        /// Releases once and clears _reader, so repeated Destroy calls do nothing and a later
        /// Initialize opens a new reader into the cleared field.
        /// </summary>
        public void Destroy() { if (_reader != null) { Module1.ReleaseBatReader(_reader); _reader = null; } }
    }

    public unsafe partial class TextBATReader
    {
        /// <summary>
        /// Same open as the binary reader with BatReaderKind.Text; false means no native reader was
        /// created.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Initialize() { _reader = (TextBATReaderCore*)Module1.OpenBatReader((int)BatReaderKind.Text, _fileNameUnmanaged); return _reader != null; }
        public override void FinalizeFile() { Module1.CloseBatReader(_reader); }
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Read() { return Module1.ReadBatReader(_reader); }
        /// <summary>
        /// Decodes the current value from its byte length; no data gives null.
        /// </summary>
        public string GetValue() { return BatReaderValues.Text(_reader); }
        public void Destroy() { if (_reader != null) { Module1.ReleaseBatReader(_reader); _reader = null; } }
    }

    public unsafe partial class DateBATReader
    {
        /// <summary>
        /// Opens a Date reader, whose values are the 8-byte tick counts the DateTime chunker
        /// writes.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Initialize() { _reader = (DateBATReaderCore*)Module1.OpenBatReader((int)BatReaderKind.Date, _fileNameUnmanaged); return _reader != null; }
        public override void FinalizeFile() { Module1.CloseBatReader(_reader); }
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Read() { return Module1.ReadBatReader(_reader); }
        /// <summary>
        /// A tick count outside DateTime's range makes the constructor throw
        /// ArgumentOutOfRangeException; 0 ticks gives DateTime.MinValue.
        /// </summary>
        public DateTime GetValue() { return new DateTime(BatReaderValues.Fixed<long>(_reader)); }
        public void Destroy() { if (_reader != null) { Module1.ReleaseBatReader(_reader); _reader = null; } }
    }

    public unsafe partial class NumericBATReader
    {
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Initialize() { _reader = (NumericBATReaderCore*)Module1.OpenBatReader((int)BatReaderKind.Numeric, _fileNameUnmanaged); return _reader != null; }
        public override void FinalizeFile() { Module1.CloseBatReader(_reader); }
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Read() { return Module1.ReadBatReader(_reader); }
        /// <summary>
        /// Copies 8 bytes and reads them as a double.
        /// </summary>
        public double GetValue() { return BatReaderValues.Fixed<double>(_reader); }
        public void Destroy() { if (_reader != null) { Module1.ReleaseBatReader(_reader); _reader = null; } }
    }

    public unsafe partial class GuidBATReader
    {
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Initialize() { _reader = (GuidBATReaderCore*)Module1.OpenBatReader((int)BatReaderKind.Guid, _fileNameUnmanaged); return _reader != null; }
        public override void FinalizeFile() { Module1.CloseBatReader(_reader); }
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Read() { return Module1.ReadBatReader(_reader); }
        /// <summary>
        /// Copies the 16 raw bytes straight into a Guid.
        /// </summary>
        public Guid GetValue() { return BatReaderValues.Fixed<Guid>(_reader); }
        public void Destroy() { if (_reader != null) { Module1.ReleaseBatReader(_reader); _reader = null; } }
    }

    public unsafe partial class BoolBATReader
    {
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Initialize() { _reader = (BoolBATReaderCore*)Module1.OpenBatReader((int)BatReaderKind.Bool, _fileNameUnmanaged); return _reader != null; }
        public override void FinalizeFile() { Module1.CloseBatReader(_reader); }
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Read() { return Module1.ReadBatReader(_reader); }
        /// <summary>
        /// Reads one byte, and any non-zero value counts as true: 2 gives true, 0 gives false.
        /// </summary>
        public bool GetValue() { return BatReaderValues.Fixed<byte>(_reader) != 0; }
        public void Destroy() { if (_reader != null) { Module1.ReleaseBatReader(_reader); _reader = null; } }
    }

    public unsafe partial class DecimalBATReader
    {
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Initialize() { _reader = (DecimalBATReaderCore*)Module1.OpenBatReader((int)BatReaderKind.Decimal, _fileNameUnmanaged); return _reader != null; }
        public override void FinalizeFile() { Module1.CloseBatReader(_reader); }
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Read() { return Module1.ReadBatReader(_reader); }
        /// <summary>
        /// Copies 16 bytes in System.Decimal's own layout, with no scale or precision conversion.
        /// </summary>
        public decimal GetValue() { return BatReaderValues.Fixed<decimal>(_reader); }
        public void Destroy() { if (_reader != null) { Module1.ReleaseBatReader(_reader); _reader = null; } }
    }

    public unsafe partial class ByteBATReader
    {
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Initialize() { _reader = (ByteBATReaderCore*)Module1.OpenBatReader((int)BatReaderKind.Byte, _fileNameUnmanaged); return _reader != null; }
        public override void FinalizeFile() { Module1.CloseBatReader(_reader); }
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Read() { return Module1.ReadBatReader(_reader); }
        /// <summary>
        /// Returns one raw byte.
        /// </summary>
        public byte GetValue() { return BatReaderValues.Fixed<byte>(_reader); }
        public void Destroy() { if (_reader != null) { Module1.ReleaseBatReader(_reader); _reader = null; } }
    }

    public unsafe partial class ObjectBATReader
    {
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Initialize() { _reader = (ObjectBATReaderCore*)Module1.OpenBatReader((int)BatReaderKind.Object, _fileNameUnmanaged); return _reader != null; }
        public override void FinalizeFile() { Module1.CloseBatReader(_reader); }
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Read() { return Module1.ReadBatReader(_reader); }
        /// <summary>
        /// Object values come back as the raw byte array boxed as object, or null when there is no
        /// data.
        /// </summary>
        public object GetValue() { return BatReaderValues.Bytes(_reader); }
        public void Destroy() { if (_reader != null) { Module1.ReleaseBatReader(_reader); _reader = null; } }
    }

    /// <summary>
    /// The string reader is opened by its constructor; Initialize only reports whether that worked.
    /// </summary>
    public unsafe partial class ManagedStringBATReader
    {
        /// <summary>
        /// Opens nothing; false means the reader was never opened or has already been released.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Initialize() { return _reader != null; }

        /// <summary>
        /// Closes the file only; ReleaseNativeReader frees the reader.
        /// </summary>
        public override void FinalizeFile() { Module1.CloseBatReader(_reader); }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Read() { return Module1.ReadBatReader(_reader); }

        public string GetValue() { return BatReaderValues.Text(_reader); }

        /// <summary>
        /// Returns the same string GetValue gives, typed as object.
        /// </summary>
        public override Object GetValueObject() { return GetValue(); }

        void ReleaseNativeReader()
        {
            // Release once, then null, so a second call does nothing.
            if (_reader != null)
            {
                Module1.ReleaseBatReader(_reader);
                _reader = null;
            }
        }
    }

    public unsafe partial class ManagedStringDictReader
    {
        /// <summary>Frees the native reader and the four file names it was opened with.</summary>
        void FinalizeStringDictReader()
        {
            // The reader is released before its file-name buffers are freed.
            if (_strReader != null)
            {
                Module1.ReleaseBatReader(_strReader);
                _strReader = null;
            }
            // Marshal.FreeHGlobal does nothing for IntPtr.Zero, and the fields are zeroed
            // afterwards, so calling this again frees nothing twice.
            Marshal.FreeHGlobal(_keyTailFileNamePointer);
            Marshal.FreeHGlobal(_keyTailHeapFileNamePointer);
            Marshal.FreeHGlobal(_keyValFileNamePointer);
            Marshal.FreeHGlobal(_keyIndexFileNamePointer);
            _keyTailFileNamePointer = _keyTailHeapFileNamePointer = _keyValFileNamePointer = _keyIndexFileNamePointer = IntPtr.Zero;
        }
    }

    public unsafe partial class SimpleDictCharReaderBase
    {
        protected SimpleDictCharReaderBase(string tailFileName, string valFileName, string indexFileName, ulong initialRowCountIndex, ulong initialRowCountDim)
        {
            // The tail and value buffers come back through the out arguments straight into fields.
            // The reader pointer is stored unchecked, so a failed open leaves _reader null.
            _reader = (SimpleDictCharReaderCore*)BatReaderValues.OpenSimpleDict(SimpleDictReaderKind.Char, tailFileName, valFileName, indexFileName,
                initialRowCountIndex, initialRowCountDim, out _keyTailFileNamePointer, out _keyValFileNamePointer);
            // Raw sbyte* views of the same buffers, valid only until the IntPtr fields are freed.
            _keyTailFileNameUnmanaged = (sbyte*)_keyTailFileNamePointer.ToPointer();
            _keyValFileNameUnmanaged = (sbyte*)_keyValFileNamePointer.ToPointer();
        }

        /// <summary>Frees the native reader, then the file names.</summary>
        public void Destroy()
        {
            // The native reader goes first, while the file-name buffers it was opened with still
            // exist.
            if (_reader != null)
            {
                Module1.ReleaseBatReader(_reader);
                _reader = null;
            }
            FinalizeSimpleDictReader();
        }
    }

    public unsafe partial class SimpleDictShortReaderBase
    {
        protected SimpleDictShortReaderBase(string tailFileName, string valFileName, string indexFileName, ulong initialRowCountIndex, ulong initialRowCountDim)
        {
            // Same open as the char reader, with SimpleDictReaderKind.Short; from here the two out
            // fields own the tail and value names.
            _reader = (SimpleDictShortReaderCore*)BatReaderValues.OpenSimpleDict(SimpleDictReaderKind.Short, tailFileName, valFileName, indexFileName,
                initialRowCountIndex, initialRowCountDim, out _keyTailFileNamePointer, out _keyValFileNamePointer);
            _keyTailFileNameUnmanaged = (sbyte*)_keyTailFileNamePointer.ToPointer();
            _keyValFileNameUnmanaged = (sbyte*)_keyValFileNamePointer.ToPointer();
        }

        /// <summary>Frees the native reader, then the file names.</summary>
        public void Destroy()
        {
            // Released once and nulled before FinalizeSimpleDictReader runs, so a repeated Destroy
            // skips the release.
            if (_reader != null)
            {
                Module1.ReleaseBatReader(_reader);
                _reader = null;
            }
            FinalizeSimpleDictReader();
        }
    }

    public unsafe partial class SimpleDictIntReaderBase
    {
        protected SimpleDictIntReaderBase(string tailFileName, string valFileName, string indexFileName, ulong initialRowCountIndex, ulong initialRowCountDim)
        {
            // Int variant of the same open; the sbyte* fields below alias the two buffers kept by
            // the out arguments.
            _reader = (SimpleDictIntReaderCore*)BatReaderValues.OpenSimpleDict(SimpleDictReaderKind.Int, tailFileName, valFileName, indexFileName,
                initialRowCountIndex, initialRowCountDim, out _keyTailFileNamePointer, out _keyValFileNamePointer);
            _keyTailFileNameUnmanaged = (sbyte*)_keyTailFileNamePointer.ToPointer();
            _keyValFileNameUnmanaged = (sbyte*)_keyValFileNamePointer.ToPointer();
        }

        /// <summary>Frees the native reader, then the file names.</summary>
        public void Destroy()
        {
            // Same order as the other dictionary readers: the reader is freed before the names it
            // was opened with.
            if (_reader != null)
            {
                Module1.ReleaseBatReader(_reader);
                _reader = null;
            }
            FinalizeSimpleDictReader();
        }
    }

    public unsafe partial class SimpleDictLongReaderBase
    {
        protected SimpleDictLongReaderBase(string tailFileName, string valFileName, string indexFileName, ulong initialRowCountIndex, ulong initialRowCountDim)
        {
            // Long variant; a null result from the open is kept in _reader as is.
            _reader = (SimpleDictLongReaderCore*)BatReaderValues.OpenSimpleDict(SimpleDictReaderKind.Long, tailFileName, valFileName, indexFileName,
                initialRowCountIndex, initialRowCountDim, out _keyTailFileNamePointer, out _keyValFileNamePointer);
            _keyTailFileNameUnmanaged = (sbyte*)_keyTailFileNamePointer.ToPointer();
            _keyValFileNameUnmanaged = (sbyte*)_keyValFileNamePointer.ToPointer();
        }

        /// <summary>Frees the native reader, then the file names.</summary>
        public void Destroy()
        {
            // The null check lets Destroy run twice without releasing the reader twice.
            if (_reader != null)
            {
                Module1.ReleaseBatReader(_reader);
                _reader = null;
            }
            FinalizeSimpleDictReader();
        }
    }

    public unsafe partial class SimpleDictDoubleReaderBase
    {
        protected SimpleDictDoubleReaderBase(string tailFileName, string valFileName, string indexFileName, ulong initialRowCountIndex, ulong initialRowCountDim)
        {
            // Double variant of the same open, with SimpleDictReaderKind.Double.
            _reader = (SimpleDictDoubleReaderCore*)BatReaderValues.OpenSimpleDict(SimpleDictReaderKind.Double, tailFileName, valFileName, indexFileName,
                initialRowCountIndex, initialRowCountDim, out _keyTailFileNamePointer, out _keyValFileNamePointer);
            _keyTailFileNameUnmanaged = (sbyte*)_keyTailFileNamePointer.ToPointer();
            _keyValFileNameUnmanaged = (sbyte*)_keyValFileNamePointer.ToPointer();
        }

        /// <summary>Frees the native reader, then the file names.</summary>
        public void Destroy()
        {
            // The reader is released before FinalizeSimpleDictReader, as in the other four
            // dictionary readers.
            if (_reader != null)
            {
                Module1.ReleaseBatReader(_reader);
                _reader = null;
            }
            FinalizeSimpleDictReader();
        }
    }

}
