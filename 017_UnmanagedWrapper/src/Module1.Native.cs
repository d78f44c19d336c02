/*
 * Declares the P/Invoke entry points of the native writer library that Module1's other parts call.
 * These cover chunkers that collect values and finish into a chunk, dictionary and decimal writers
 * that take their block as p0, column readers driven by ReadBatReader, and dimension-table column
 * adders built per type and then driven through shared calls. Every writer-library import uses the
 * Cdecl convention and the name in NativeWriterLibrary, and every bool result or flag is
 * marshalled as one byte. Each family has its own release call: DestroyChunker, ReleaseBatWriter,
 * ReleaseBatReader and ReleaseColumnAdder.
 */
using System.Runtime.InteropServices;

/// <summary>
/// Names of the native libraries behind Module1's entry points. The original mixed-mode image
/// linked the column-file writer and Intel TBB statically; here they are outside native DLLs.
/// </summary>
internal partial class Module1
{
	/// <summary>
	/// DllImport needs a compile-time constant, so the file name is a const; changing it renames
	/// the library for every import that refers to it. With no path given, Windows finds the file
	/// through its usual DLL search order.
	/// </summary>
	internal const string NativeWriterLibrary = "UnmanagedWrapper.Native.dll";

	/// <summary>
	/// A const string, so it can be used as a DllImport library name like NativeWriterLibrary.
	/// </summary>
	internal const string TbbLibrary = "tbb.dll";
}

/// <summary>
/// Load progress of the C++ module, kept in Module1's progress fields.
/// </summary>
internal class Progress
{
	/// <summary>
	/// Nested enum with one member; Beginning converts to zero, the default value of any field of
	/// this type.
	/// </summary>
	internal enum State
	{
		Beginning
	}
}

/// <summary>
/// Chunker entry points of the native writer library used by the managed chunker cores.
/// </summary>
internal partial class Module1
{
	/// <summary>
	/// Returns a native chunker that only DestroyChunker frees; kind and capacity reach the library
	/// as given, with no managed check.
	/// </summary>
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern ChunkerBase* CreateChunker(int kind, int capacity, [MarshalAs(UnmanagedType.I1)] bool indexNulls);

	/// <summary>
	/// value is an untyped pointer, so the caller must pass memory with the layout this chunker
	/// expects; the result comes back as a one-byte bool.
	/// </summary>
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.I1)]
	internal unsafe static extern bool InsertChunkerValue(ChunkerBase* chunker, void* value);

	/// <summary>
	/// Adds a null entry through the same chunker handle that InsertChunkerValue takes.
	/// </summary>
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.I1)]
	internal unsafe static extern bool InsertChunkerNull(ChunkerBase* chunker);

	/// <summary>
	/// A caller queries this between inserts; the library, not managed code, tracks how full the
	/// chunker is.
	/// </summary>
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.I1)]
	internal unsafe static extern bool IsChunkerFull(ChunkerBase* chunker);

	/// <summary>
	/// Hands back a pointer to a native BATChunk built from the chunker's collected values.
	/// </summary>
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern BATChunk* FinishChunker(ChunkerBase* chunker);

	/// <summary>
	/// Capacity comes back as an int, while the value count below is a long.
	/// </summary>
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern int GetChunkerCapacity(ChunkerBase* chunker);

	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern long GetChunkerValueCount(ChunkerBase* chunker);

	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.I1)]
	internal unsafe static extern bool ChunkerHasNoNil(ChunkerBase* chunker);

	/// <summary>
	/// After this call, the chunker pointer must not be passed to any other call here.
	/// </summary>
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern void DestroyChunker(ChunkerBase* chunker);
}

/// <summary>
/// Writer entry points of the native writer library, with the signatures their callers use.
/// </summary>
internal partial class Module1
{
	/// <summary>
	/// Takes the writer's block as p0 and returns a typed pointer. The three file names are sbyte
	/// pointers, so the caller passes 8-bit character strings, and append is a one-byte bool.
	/// </summary>
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern NativeCharDictWriter* OpenCharDictWriter(NativeCharDictWriter* p0, sbyte* keyFileName, sbyte* valFileName, sbyte* indexFileName, [MarshalAs(UnmanagedType.I1)] bool append, ulong initialRowCountDim, ulong initialRowCountIndex);

	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern NativeDoubleDictWriter* OpenDoubleDictWriter(NativeDoubleDictWriter* p0, sbyte* keyFileName, sbyte* valFileName, sbyte* indexFileName, [MarshalAs(UnmanagedType.I1)] bool append, ulong initialRowCountDim, ulong initialRowCountIndex);

	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern NativeIntDictWriter* OpenIntDictWriter(NativeIntDictWriter* p0, sbyte* keyFileName, sbyte* valFileName, sbyte* indexFileName, [MarshalAs(UnmanagedType.I1)] bool append, ulong initialRowCountDim, ulong initialRowCountIndex);

	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern NativeLongDictWriter* OpenLongDictWriter(NativeLongDictWriter* p0, sbyte* keyFileName, sbyte* valFileName, sbyte* indexFileName, [MarshalAs(UnmanagedType.I1)] bool append, ulong initialRowCountDim, ulong initialRowCountIndex);

	/// <summary>
	/// The five dictionary writers differ only in key type. Each takes two initial row counts,
	/// dimension first and index second.
	/// </summary>
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern NativeShortDictWriter* OpenShortDictWriter(NativeShortDictWriter* p0, sbyte* keyFileName, sbyte* valFileName, sbyte* indexFileName, [MarshalAs(UnmanagedType.I1)] bool append, ulong initialRowCountDim, ulong initialRowCountIndex);

	/// <summary>
	/// Decimal writers take one file and one initial row count; the 1, 2, 4 and 8 in their names
	/// pick among four otherwise identical signatures.
	/// </summary>
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern NativeDecimal1ByteWriter* OpenDecimal1ByteWriter(NativeDecimal1ByteWriter* p0, sbyte* fileName, [MarshalAs(UnmanagedType.I1)] bool append, ulong initialRowCount);

	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern NativeDecimal2ByteWriter* OpenDecimal2ByteWriter(NativeDecimal2ByteWriter* p0, sbyte* fileName, [MarshalAs(UnmanagedType.I1)] bool append, ulong initialRowCount);

	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern NativeDecimal4ByteWriter* OpenDecimal4ByteWriter(NativeDecimal4ByteWriter* p0, sbyte* fileName, [MarshalAs(UnmanagedType.I1)] bool append, ulong initialRowCount);

	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern NativeDecimal8ByteWriter* OpenDecimal8ByteWriter(NativeDecimal8ByteWriter* p0, sbyte* fileName, [MarshalAs(UnmanagedType.I1)] bool append, ulong initialRowCount);

	/// <summary>Closes the native writer and frees it.</summary>
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern void ReleaseBatWriter(BATWriter* writer);

	/// <summary>
	/// Imported from KERNEL32 with the default calling convention, unlike the Cdecl imports. It
	/// takes and returns raw function pointers, and the return value is the filter that was
	/// installed before.
	/// </summary>
	[DllImport("KERNEL32.dll")]
	internal unsafe static extern void* SetUnhandledExceptionFilter(void* filter);
}

/// <summary>
/// Column reader entry points of the native library. A reader is opened by kind over its file,
/// advanced by ReadBatReader, and its current value is copied out (fixed width) or pointed at
/// (variable width, with its length).
/// </summary>
internal partial class Module1
{
	/// <summary>
	/// kind selects the reader type inside the library. The result is an untyped void* handle that
	/// ReadBatReader, the value calls, CloseBatReader and ReleaseBatReader all take.
	/// </summary>
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern void* OpenBatReader(int kind, sbyte* fileName);

	/// <summary>
	/// Opens a dictionary reader over tail, value and index files. Its row counts come index first
	/// and dimension second, the reverse of the dictionary writers' order.
	/// </summary>
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern void* OpenSimpleDictReader(int kind, sbyte* tailFileName, sbyte* valFileName, sbyte* indexFileName, ulong initialRowCountIndex, ulong initialRowCountDim);

	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.I1)]
	internal unsafe static extern bool ReadBatReader(void* reader);

	/// <summary>
	/// size is the byte count copied into value, so the caller's buffer must hold at least that
	/// many bytes, for example 8 for a double.
	/// </summary>
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern void CopyBatReaderValue(void* reader, void* value, int size);

	/// <summary>Null for a nil value.</summary>
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern sbyte* GetBatReaderBytes(void* reader, int* length);

	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern void CloseBatReader(void* reader);

	/// <summary>Closes the native reader and frees it.</summary>
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern void ReleaseBatReader(void* reader);
}

/// <summary>
/// Dimension-table column adder entry points: the constructors per type, then the calls every
/// adder shares. The writer argument picks the index (0), key (1), value (2) or key heap (3) file.
/// </summary>
internal partial class Module1
{
	/// <summary>
	/// Builds an int column adder at p0. chunkSize and indexNulls go with the chunking, and four
	/// file names give the key, value, index and fact files. Its two counts are signed long, unlike
	/// the unsigned counts of the timestamp and string adders.
	/// </summary>
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern IntDTColumnAdderNative* InitIntDTColumnAdder(IntDTColumnAdderNative* p0, int chunkSize, [MarshalAs(UnmanagedType.I1)] bool indexNulls, sbyte* keyFileName, sbyte* valFilename, sbyte* indexFilename, sbyte* factFilename, [MarshalAs(UnmanagedType.I1)] bool append, long sourceRowCount, long destRowCountDim);

	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern ShortDTColumnAdderNative* InitShortDTColumnAdder(ShortDTColumnAdderNative* p0, int chunkSize, [MarshalAs(UnmanagedType.I1)] bool indexNulls, sbyte* keyFileName, sbyte* valFilename, sbyte* indexFilename, sbyte* factFilename, [MarshalAs(UnmanagedType.I1)] bool append, long sourceRowCount, long destRowCountDim);

	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern CharDTColumnAdderNative* InitCharDTColumnAdder(CharDTColumnAdderNative* p0, int chunkSize, [MarshalAs(UnmanagedType.I1)] bool indexNulls, sbyte* keyFileName, sbyte* valFilename, sbyte* indexFilename, sbyte* factFilename, [MarshalAs(UnmanagedType.I1)] bool append, long sourceRowCount, long destRowCountDim);

	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern LongDTColumnAdderNative* InitLongDTColumnAdder(LongDTColumnAdderNative* p0, int chunkSize, [MarshalAs(UnmanagedType.I1)] bool indexNulls, sbyte* keyFileName, sbyte* valFilename, sbyte* indexFilename, sbyte* factFilename, [MarshalAs(UnmanagedType.I1)] bool append, long sourceRowCount, long destRowCountDim);

	/// <summary>
	/// The short, char, long and double adders share the int adder's parameter list, so one calling
	/// pattern serves all five.
	/// </summary>
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern DoubleDTColumnAdderNative* InitDoubleDTColumnAdder(DoubleDTColumnAdderNative* p0, int chunkSize, [MarshalAs(UnmanagedType.I1)] bool indexNulls, sbyte* keyFileName, sbyte* valFilename, sbyte* indexFilename, sbyte* factFilename, [MarshalAs(UnmanagedType.I1)] bool append, long sourceRowCount, long destRowCountDim);

	/// <summary>
	/// The timestamp adder takes six dimension files (id, key, year, quarter, month, day) and one
	/// fact tail file in place of the key, value, index and fact files.
	/// </summary>
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern PrismTimestampDTColumnAdder* InitTimestampDTColumnAdder(PrismTimestampDTColumnAdder* p0, int chunkSize, [MarshalAs(UnmanagedType.I1)] bool indexNulls, sbyte* idFileNameDim, sbyte* keyFileNameDim, sbyte* yearFilenameDim, sbyte* quarterFilenameDim, sbyte* monthFilenameDim, sbyte* dayFilenameDim, sbyte* factTailFileName, [MarshalAs(UnmanagedType.I1)] bool append, ulong sourceRowCount, ulong destRowCountDim);

	/// <summary>Constructs the string column adder in place.</summary>
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern StringDTColumnAdder* ciz(StringDTColumnAdder* p0, int chunkSize, [MarshalAs(UnmanagedType.I1)] bool indexNulls, int strAvgLength, sbyte* fileToLoad, long initialHashSize, [MarshalAs(UnmanagedType.I1)] bool expGrowth, sbyte* keyTheapFileName, sbyte* keyTailFileName, sbyte* valTailFilename, sbyte* indexTailFilename, sbyte* factTheapFileName, sbyte* factTailFileName, [MarshalAs(UnmanagedType.I1)] bool append, int tailWidth, ulong sourceRowCount, ulong destRowCountDim, long destTheapByteCount, long srcTheapByteCount);

	/// <summary>
	/// The shared calls take the adder as void*, so any of the typed adder pointers above can be
	/// passed; this result is marshalled as a one-byte bool.
	/// </summary>
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.I1)]
	internal unsafe static extern bool InitializeColumnAdder(void* adder);

	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern void FinalizeColumnAdderFile(void* adder);

	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.I1)]
	internal unsafe static extern bool AddColumnAdderColumn(void* adder);

	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern long GetColumnAdderIndexValueCount(void* adder);

	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern long GetColumnAdderDimUniqueCount(void* adder);

	/// <summary>
	/// writer is 0 to 3, as listed in the class summary; the tail-width, bytes-written and
	/// bytes-on-disk queries all take that same index.
	/// </summary>
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern int GetColumnAdderTailWidth(void* adder, int writer);

	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern long GetColumnAdderBytesWritten(void* adder, int writer);

	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern long GetColumnAdderBytesOnDisk(void* adder, int writer);

	/// <summary>The adder's dimension dictionary writer; it stays owned by the adder.</summary>
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern BATWriter* GetColumnAdderDictWriter(void* adder);

	/// <summary>Closes the native adder and frees it.</summary>
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern void ReleaseColumnAdder(void* adder);
}
