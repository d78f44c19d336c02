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
