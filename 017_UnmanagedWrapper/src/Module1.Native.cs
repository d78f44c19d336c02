using System.Runtime.InteropServices;

/// <summary>
/// Names of the native libraries behind Module1's entry points. The original mixed-mode image
/// linked the column-file writer and Intel TBB statically; here they are outside native DLLs.
/// </summary>
internal partial class Module1
{
	internal const string NativeWriterLibrary = "UnmanagedWrapper.Native.dll";

	internal const string TbbLibrary = "tbb.dll";
}

/// <summary>
/// Load progress of the C++ module, kept in Module1's progress fields.
/// </summary>
internal class Progress
{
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
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern ChunkerBase* CreateChunker(int kind, int capacity, [MarshalAs(UnmanagedType.I1)] bool indexNulls);

	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.I1)]
	internal unsafe static extern bool InsertChunkerValue(ChunkerBase* chunker, void* value);

	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.I1)]
	internal unsafe static extern bool InsertChunkerNull(ChunkerBase* chunker);

	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.I1)]
	internal unsafe static extern bool IsChunkerFull(ChunkerBase* chunker);

	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern BATChunk* FinishChunker(ChunkerBase* chunker);

	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern int GetChunkerCapacity(ChunkerBase* chunker);

	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern long GetChunkerValueCount(ChunkerBase* chunker);

	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.I1)]
	internal unsafe static extern bool ChunkerHasNoNil(ChunkerBase* chunker);

	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern void DestroyChunker(ChunkerBase* chunker);
}

/// <summary>
/// Writer entry points of the native writer library, with the signatures their callers use.
/// </summary>
internal partial class Module1
{
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern NativeCharDictWriter* OpenCharDictWriter(NativeCharDictWriter* p0, sbyte* keyFileName, sbyte* valFileName, sbyte* indexFileName, [MarshalAs(UnmanagedType.I1)] bool append, ulong initialRowCountDim, ulong initialRowCountIndex);

	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern NativeDoubleDictWriter* OpenDoubleDictWriter(NativeDoubleDictWriter* p0, sbyte* keyFileName, sbyte* valFileName, sbyte* indexFileName, [MarshalAs(UnmanagedType.I1)] bool append, ulong initialRowCountDim, ulong initialRowCountIndex);

	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern NativeIntDictWriter* OpenIntDictWriter(NativeIntDictWriter* p0, sbyte* keyFileName, sbyte* valFileName, sbyte* indexFileName, [MarshalAs(UnmanagedType.I1)] bool append, ulong initialRowCountDim, ulong initialRowCountIndex);

	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern NativeLongDictWriter* OpenLongDictWriter(NativeLongDictWriter* p0, sbyte* keyFileName, sbyte* valFileName, sbyte* indexFileName, [MarshalAs(UnmanagedType.I1)] bool append, ulong initialRowCountDim, ulong initialRowCountIndex);

	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern NativeShortDictWriter* OpenShortDictWriter(NativeShortDictWriter* p0, sbyte* keyFileName, sbyte* valFileName, sbyte* indexFileName, [MarshalAs(UnmanagedType.I1)] bool append, ulong initialRowCountDim, ulong initialRowCountIndex);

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

	[DllImport("KERNEL32.dll")]
	internal unsafe static extern void* SetUnhandledExceptionFilter(void* filter);
}
