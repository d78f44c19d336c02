/*
 * Bridges managed code to a native writer library, the C runtime and Windows, and drives the load,
 * unload and exit lifecycle of a mixed managed/native module. Most of the class is P/Invoke
 * declarations: mapped-file readers and writers, chunkers, BAT writers, memory routines and C++
 * exception helpers. The handwritten methods do four kinds of work: build 40-byte native blocks
 * through constructor helpers, widen scalar values to ulong, return fixed sizes or counts, and
 * manage GC handles. Loading goes through LoadModuleSafely, which records a stage message in a GC
 * handle, increments the shared counter bnk, and on failure unwinds through UnloadAfterFailure
 * before throwing. Unload runs through OnModuleUnload, gated by UnloadEventsEnabled and
 * UnloadEventLatch, and calls col once bnk drops to zero.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using ModuleLifecycle;
using Prism.Runtime.Common.Resources.Branding;

internal partial class Module1
{
	/// <summary>
	/// FixedAddressValueType keeps each of these static value-type fields at a fixed address for
	/// its lifetime, so native code may hold pointers to them; the progress-state fields are set
	/// back to Progress.State.Beginning by the Reset methods below.
	/// </summary>
	[FixedAddressValueType]
	internal static Progress.State PrimaryProgressState;

	/// <summary>
	/// Cleared to false by ResetProgressPending.
	/// </summary>
	[FixedAddressValueType]
	internal static bool ProgressPending;

	/// <summary>
	/// SecondaryProgressState, CachedProgressState and PendingProgressState share the
	/// Progress.State type, and each has its own Reset method that restores Beginning.
	/// </summary>
	[FixedAddressValueType]
	internal static Progress.State SecondaryProgressState;

	[FixedAddressValueType]
	internal static Progress.State CachedProgressState;

	/// <summary>
	/// OnModuleUnload sets this to 1 on the first call that passes the enabled check.
	/// Interlocked.Exchange returns the old value, so any later call sees 1 and skips the exit
	/// work. ResetUnloadEventLatch puts it back to 0.
	/// </summary>
	[FixedAddressValueType]
	internal static int UnloadEventLatch;

	/// <summary>
	/// OnModuleUnload does nothing while this is 0; ResetUnloadEventsEnabled sets it to 0.
	/// </summary>
	[FixedAddressValueType]
	internal static int UnloadEventsEnabled;

	[FixedAddressValueType]
	internal static Progress.State PendingProgressState;

	/// <summary>
	/// Capacity of the app-domain exit list in entries, set to 32 by _initatexit_app_domain for a
	/// 256-byte block of 8-byte function pointers.
	/// </summary>
	[FixedAddressValueType]
	internal static ulong __exit_list_size_app_domain;

	/// <summary>
	/// Begin and end of the app-domain exit list, both stored as EncodePointer results, so they
	/// must go through DecodePointer before use; equal begin and end mean the list has no entries
	/// yet.
	/// </summary>
	[FixedAddressValueType]
	internal static unsafe delegate*<void>* __onexitbegin_app_domain;

	[FixedAddressValueType]
	internal static unsafe delegate*<void>* __onexitend_app_domain;

	/// <summary>
	/// Nesting count for BeginInitialization and EndInitialization; it is reset to 0 only when
	/// IncrementInitializationDepth stores a new object.
	/// </summary>
	[FixedAddressValueType]
	internal static int InitializationDepth;

	/// <summary>
	/// Raw GCHandle value read by GetStoredValue; SetStoredValue clears it to null before passing
	/// its object on.
	/// </summary>
	[FixedAddressValueType]
	internal static unsafe void* ValueHandleStorage;

	/// <summary>
	/// DecodePointer reverses EncodePointer within the same process, turning the encoded exit-list
	/// fields back into usable addresses.
	/// </summary>
	[SecurityCritical]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("KERNEL32.dll", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
	public static unsafe extern void* DecodePointer(void* Ptr);

	/// <summary>
	/// Cdecl matches the calling convention of the C runtime's exports, as do the other
	/// MSVCR100.dll imports below.
	/// </summary>
	[SecurityCritical]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("MSVCR100.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = false)]
	public static extern unsafe void* _encoded_null();

	/// <summary>
	/// EncodePointer returns a process-specific encoding of the pointer, which is the form
	/// _initatexit_m and _initatexit_app_domain store.
	/// </summary>
	[SecurityCritical]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("KERNEL32.dll")]
	public static extern unsafe void* EncodePointer(void* Ptr);

	/// <summary>
	/// Bool results from the native writer library are marshaled as one byte (I1), matching a
	/// one-byte C++ bool rather than the four-byte Win32 BOOL that bool marshals to by default.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.I1)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern bool ReadChunkerBlock(StringChunkerBase* p0, sbyte* p1, int* p2, int p3);

	/// <summary>
	/// SetLastError=true lets callers read the native error code through Marshal.GetLastWin32Error
	/// right after the call.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern void* AllocateMemory(ulong p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.I1)]
	internal unsafe static extern bool ReadDictChunkerBlock(StringDictChunker* p0, sbyte* p1, long p2);

	/// <summary>
	/// The three trailing bool flags each cross as one byte, and their order must match the native
	/// signature, because nothing checks it at compile time.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern StringDictChunker* WriteDictChunkerBlock(StringDictChunker* p0, int p1, int p2, sbyte* p3, long p4, long p5, [MarshalAs(UnmanagedType.I1)] bool p6, [MarshalAs(UnmanagedType.I1)] bool p7, [MarshalAs(UnmanagedType.I1)] bool p8);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("MSVCR100.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern int __CxxQueryExceptionSize();

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("MSVCR100.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern int __CxxDetectRethrow(void* p0);

	/// <summary>
	/// The ulong size parameters map to the C runtime's size_t, which is 64 bits only in a 64-bit
	/// process, as the 8-byte pointer reads elsewhere in this class also assume.
	/// </summary>
	[DllImport("MSVCR100.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern void* realloc(void* p0, ulong p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern MMFByteReader* ReadMappedFileBytes(MMFByteReader* p0, sbyte* p1, long p2);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.I1)]
	internal unsafe static extern bool IsMappedFileReaderAtEnd(MMFByteReader* p0);

	/// <summary>
	/// Raises a native C++ exception described by the throw-info block; control does not return
	/// normally from this call.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("MSVCR100.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern void _CxxThrowException(void* p0, _s__ThrowInfo* p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern DecimalChunker* WriteDecimalChunker(DecimalChunker* p0, int p1, int p2, int p3);

	[DllImport("MSVCR100.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern void __CxxUnregisterExceptionObject(void* p0, int p1);

	/// <summary>
	/// The export is bound through EntryPoint by its symbol string, so the C# name delete does not
	/// have to match the export; the two-argument delete further down is a separate managed method.
	/// </summary>
	[DllImport("MSVCR100.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "??3@YAXPEAX@Z", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern void delete(void* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern ulong GetMappedFileSize(MMFManipulator* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern sbyte* GetMappedFileBuffer(MMFManipulator* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern ulong GetMappedFilePosition(MMFManipulator* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern ulong GetMappedFileCapacity(MMFManipulator* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("MSVCR100.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern void ReleaseNativeBlock(void* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern StringChunker* WriteStringChunker(StringChunker* p0, int p1, int p2, sbyte* p3, long p4, [MarshalAs(UnmanagedType.I1)] bool p5);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int GetStringChunkerCount(StringChunker* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern DoubleDictChunker* WriteDoubleDictChunker(DoubleDictChunker* p0, int p1, [MarshalAs(UnmanagedType.I1)] bool p2, [MarshalAs(UnmanagedType.I1)] bool p3);

	[DllImport("MSVCR100.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern int __CxxRegisterExceptionObject(void* p0, void* p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("MSVCR100.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern void* __RTDynamicCast(void* p0, int p1, void* p2, void* p3, int p4);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("MSVCR100.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern void* malloc(ulong p0);

	[DllImport("MSVCR100.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern void* calloc(ulong p0, ulong p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern void FreeMemory(void* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern PrismTimestampChunker* WriteTimestampChunker(PrismTimestampChunker* p0, int p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void* AllocateTimestampBuffer(ulong p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("MSVCR100.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern void* memmove(void* p0, void* p1, ulong p2);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern void FreeSByteBuffer(sbyte* p0);

	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern void FreeSByteArray(sbyte* p0);

	/// <summary>
	/// Native std.exception helpers take the target object as their first argument and return a
	/// pointer to the exception.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern std.exception* CopyExceptionObject(std.exception* p0, std.exception* p1);

	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern std.exception* CreateExceptionFromMessage(std.exception* p0, sbyte** p1);

	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern void ReleaseExceptionObject(std.exception* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern PrismTimestampDictChunker* WriteTimestampDictChunker(PrismTimestampDictChunker* p0, int p1, [MarshalAs(UnmanagedType.I1)] bool p2, [MarshalAs(UnmanagedType.I1)] bool p3);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern DoubleChunker* WriteDoubleChunker(DoubleChunker* p0, int p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern StringReader* OpenStringReader(StringReader* p0, sbyte* p1, sbyte* p2, int p3, ulong p4, long p5);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern StringDictReader* OpenStringDictReader(StringDictReader* p0, sbyte* p1, sbyte* p2, sbyte* p3, int p4, ulong p5, ulong p6, long p7);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern sbyte* GetBatWriterBuffer(BATWriter* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern ulong GetBatWriterPosition(BATWriter* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.I1)]
	internal unsafe static extern bool WriteBatChunk(BATWriter* p0, BATChunk* p1, [MarshalAs(UnmanagedType.I1)] bool p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void SetBatWriterFlag(BATWriter* p0, [MarshalAs(UnmanagedType.I1)] bool p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern BATWriter* WriteBatBytes(BATWriter* p0, sbyte* p1, ulong p2, [MarshalAs(UnmanagedType.I1)] bool p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void FlushBatWriter(BATWriter* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern DictBATWriter* OpenDictBatWriter(DictBATWriter* p0, sbyte* p1, ulong p2, ulong p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void CloseDictBatWriter(DictBATWriter* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern BATWriter* GetDictBatWriterIndex(DictBATWriter* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern BATWriter* GetDictBatWriterData(DictBATWriter* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern BATWriter* GetDictBatWriterHeader(DictBATWriter* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern ulong GetDictBatWriterCount(DictBATWriter* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern ulong GetDictBatWriterSize(DictBATWriter* p0);

	/// <summary>
	/// DeleteCriticalSection frees the resources of an initialized critical section, and the
	/// section must not be owned or used afterward.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("KERNEL32.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void DeleteCriticalSection(_RTL_CRITICAL_SECTION* p0);

	/// <summary>
	/// memcpy_s takes the destination size before the source and returns an error code instead of
	/// writing past the destination when the count is too large.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("MSVCR100.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern int memcpy_s(void* p0, ulong p1, void* p2, ulong p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern PrismTimestampWriter* OpenTimestampWriter(PrismTimestampWriter* p0, sbyte* p1, sbyte* p2, sbyte* p3, sbyte* p4, sbyte* p5, sbyte* p6, [MarshalAs(UnmanagedType.I1)] bool p7, ulong p8);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern ulong GetTimestampWriterCount(PrismTimestampWriter* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern ulong GetTimestampWriterSize(PrismTimestampWriter* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern uint GetMappedFileFlags(MMFManipulator* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern PrismTimestampDictWriter* OpenTimestampDictWriter(PrismTimestampDictWriter* p0, sbyte* p1, sbyte* p2, sbyte* p3, sbyte* p4, sbyte* p5, sbyte* p6, sbyte* p7, sbyte* p8, sbyte* p9, sbyte* p10, sbyte* p11, sbyte* p12, [MarshalAs(UnmanagedType.I1)] bool p13, ulong p14, ulong p15);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern ulong GetTimestampDictWriterCount(PrismTimestampDictWriter* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern ulong GetTimestampDictWriterSize(PrismTimestampDictWriter* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern ulong GetTimestampDictWriterIndex(PrismTimestampDictWriter* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern ulong GetTimestampDictWriterData(PrismTimestampDictWriter* p0);

	/// <summary>
	/// WideCharToMultiByte converts UTF-16 text into the code page given in p0; passing 0 as the
	/// output size makes it return the byte count needed.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("KERNEL32.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern int WideCharToMultiByte(uint p0, uint p1, char* p2, int p3, sbyte* p4, int p5, sbyte* p6, int* p7);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern StringWriter* OpenStringWriter(StringWriter* p0, sbyte* p1, sbyte* p2, [MarshalAs(UnmanagedType.I1)] bool p3, int p4, ulong p5, long p6);

	[DllImport(TbbLibrary, CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern sbyte __TBB_machine_fetchstore1(void* p0, sbyte p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern MMFByteWriter* OpenMappedFileWriter(MMFByteWriter* p0, sbyte* p1, [MarshalAs(UnmanagedType.I1)] bool p2, long p3);

	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.I1)]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern bool IsMappedFileWriterOpen(MMFByteWriter* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern void SetMappedFileWriterFlag(MMFByteWriter* p0, [MarshalAs(UnmanagedType.I1)] bool p1);

	/// <summary>
	/// SetErrorMode returns the previous mode, so a caller can restore it afterward.
	/// </summary>
	[DllImport("KERNEL32.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern uint SetErrorMode(uint p0);

	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern ConcurrentQueue* OpenConcurrentQueue(ConcurrentQueue* p0, sbyte* p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern void ClearConcurrentQueue(ConcurrentQueue* p0);

	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern void StartConcurrentQueue(ConcurrentQueue* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern void StopConcurrentQueue(ConcurrentQueue* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern StringDictWriter* OpenStringDictWriter(StringDictWriter* p0, sbyte* p1, sbyte* p2, sbyte* p3, sbyte* p4, [MarshalAs(UnmanagedType.I1)] bool p5, int p6, ulong p7, ulong p8, long p9);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void* _getFiberPtrId();

	/// <summary>
	/// _amsg_exit reports a C runtime fatal error and ends the process.
	/// </summary>
	[DllImport("MSVCR100.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void _amsg_exit(int p0);

	/// <summary>
	/// Sets up the buffer-overrun security cookie; this one is imported from NativeWriterLibrary
	/// rather than from the C runtime.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal static extern void __security_init_cookie();

	[DllImport("KERNEL32.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void Sleep(uint p0);

	/// <summary>
	/// _cexit runs the C runtime's exit-time cleanup without ending the process; ModuleExitCallback
	/// calls it.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("MSVCR100.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	internal static extern void _cexit();

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("MSVCR100.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

	/// <summary>
	/// Calls the C++ terminate handler through its symbol string, and it does not return.
	/// </summary>
	[DllImport("MSVCR100.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?terminate@@YAXXZ", ExactSpelling = false, PreserveSig = true, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void terminate();

	/// <summary>
	/// Two-argument overload with an empty body; ConstructPointer calls it on its failure path, so
	/// that path releases nothing.
	/// </summary>
	internal static unsafe void delete(void* d, void* h)
	{
	}

	/// <summary>
	/// Each ReadXValue method widens the pointed-to value to ulong and ignores chunker. Signed
	/// inputs sign-extend, so an sbyte of -1 becomes 0xFFFFFFFFFFFFFFFF rather than 255.
	/// </summary>
	internal static unsafe ulong ReadSByteValue(sbyte* val, OpaqueLongRecord48H* chunker)
	{
		return (ulong)(*val);
	}

	internal static unsafe ulong ReadInt16Value(short* val, OpaqueLongRecord48H* chunker)
	{
		return (ulong)(*val);
	}

	internal static unsafe ulong ReadInt32Value(int* val, OpaqueLongRecord48H* chunker)
	{
		return (ulong)(*val);
	}

	/// <summary>
	/// uint widens with zero fill, so 0xFFFFFFFF stays 4294967295.
	/// </summary>
	internal static unsafe ulong ReadUInt32Value(uint* val, OpaqueLongRecord48H* chunker)
	{
		return *val;
	}

	internal static unsafe ulong ReadInt64Value(long* val, OpaqueLongRecord48H* chunker)
	{
		return (ulong)(*val);
	}

	/// <summary>
	/// Converting a floating value drops the fraction, so 3.75f reads back as 3; ReadDoubleValue
	/// does the same.
	/// </summary>
	internal static unsafe ulong ReadSingleValue(float* val, OpaqueLongRecord48H* chunker)
	{
		return (ulong)(*val);
	}

	internal static unsafe ulong ReadDoubleValue(double* val, OpaqueLongRecord48H* chunker)
	{
		return (ulong)(*val);
	}

	/// <summary>
	/// Reads the pointer's 8 bytes as a long, so the result is the address itself; this relies on
	/// 8-byte pointers, and ReadStringPointerValue works the same way.
	/// </summary>
	internal static unsafe ulong ReadPointerValue(void** val, OpaqueLongRecord48H* chunker)
	{
		return (ulong)(*(long*)val);
	}

	internal static unsafe ulong ReadStringPointerValue(sbyte** val, OpaqueLongRecord48H* chunker)
	{
		return (ulong)(*(long*)val);
	}

	/// <summary>
	/// Returns a constant and never reads d; the other GetSizeOf and GetCount methods below follow
	/// the same pattern with their own constants.
	/// </summary>
	internal static unsafe int GetSizeOf4A(ct* d)
	{
		return 4;
	}

	/// <summary>
	/// Allocates a 40-byte native block and runs bwo on it with tailFileName and initialRowCount;
	/// heapFileName and d are not passed on. If AllocateMemory returns null, the method returns
	/// null without calling bwo. If bwo throws, flag is still false, so finally hands the block to
	/// delete and the exception propagates.
	/// </summary>
	internal static unsafe OpaqueLongRecord24E* CreateTailIndexPair(cw* d, sbyte* tailFileName, sbyte* heapFileName, ulong initialRowCount)
	{
		GuidBATReaderCore* ptr = (GuidBATReaderCore*)AllocateMemory(40uL);
		bool flag = false;
		OpaqueLongRecord24E* result;
		try
		{
			if (ptr != null)
			{
				result = (OpaqueLongRecord24E*)bwo(ptr, tailFileName, initialRowCount);
				flag = true;
				return result;
			}
			result = null;
			flag = true;
			return result;
		}
		finally
		{
			if (!flag)
			{
				delete(ptr);
			}
		}
	}

	/// <summary>
	/// Same allocate-then-construct pattern, using indexFileName. On success flag is set before
	/// returning, so finally keeps the block and the caller receives bwo's result.
	/// </summary>
	internal static unsafe GuidBATReaderCore* CreateIndexFile(cw* d, sbyte* indexFileName, ulong initialRowCount)
	{
		GuidBATReaderCore* result = (GuidBATReaderCore*)AllocateMemory(40uL);
		bool flag = false;
		GuidBATReaderCore* result2;
		try
		{
			if (result != null)
			{
				result2 = bwo(result, indexFileName, initialRowCount);
				flag = true;
				result = result2;
				return result;
			}
			result2 = null;
			flag = true;
			result = result2;
			return result;
		}
		finally
		{
			if (!flag)
			{
				delete(result);
			}
		}
	}

	/// <summary>
	/// Constant count; d is not read.
	/// </summary>
	internal static unsafe int GetCountTwo(da* d)
	{
		return 2;
	}

	/// <summary>
	/// Date variant of the tail-pair builder: bxg builds the 40-byte block. The block is deleted if
	/// bxg throws, and null comes back when allocation fails.
	/// </summary>
	internal static unsafe OpaqueLongRecord24F* CreateDictTailIndexPair(dd* d, sbyte* tailFileName, sbyte* heapFileName, ulong initialRowCount)
	{
		DateBATReaderCore* ptr = (DateBATReaderCore*)AllocateMemory(40uL);
		bool flag = false;
		OpaqueLongRecord24F* result;
		try
		{
			if (ptr != null)
			{
				result = (OpaqueLongRecord24F*)bxg(ptr, tailFileName, initialRowCount);
				flag = true;
				return result;
			}
			result = null;
			flag = true;
			return result;
		}
		finally
		{
			if (!flag)
			{
				delete(ptr);
			}
		}
	}

	/// <summary>
	/// Returns bxg's result for the index file, or null when AllocateMemory returns null.
	/// </summary>
	internal static unsafe DateBATReaderCore* CreateDictIndexFile(dd* d, sbyte* indexFileName, ulong initialRowCount)
	{
		DateBATReaderCore* result = (DateBATReaderCore*)AllocateMemory(40uL);
		bool flag = false;
		DateBATReaderCore* result2;
		try
		{
			if (result != null)
			{
				result2 = bxg(result, indexFileName, initialRowCount);
				flag = true;
				result = result2;
				return result;
			}
			result2 = null;
			flag = true;
			result = result2;
			return result;
		}
		finally
		{
			if (!flag)
			{
				delete(result);
			}
		}
	}

	internal static unsafe int GetCountOne(dh* d)
	{
		return 1;
	}

	/// <summary>
	/// Binary-reader variant: bxt builds the block, and its returned pointer is cast to
	/// OpaqueLongRecord24C without any check.
	/// </summary>
	internal static unsafe OpaqueLongRecord24C* CreateDecimalTailIndexPair(dk* d, sbyte* tailFileName, sbyte* heapFileName, ulong initialRowCount)
	{
		BinaryBATReaderCore* ptr = (BinaryBATReaderCore*)AllocateMemory(40uL);
		bool flag = false;
		OpaqueLongRecord24C* result;
		try
		{
			if (ptr != null)
			{
				result = (OpaqueLongRecord24C*)bxt(ptr, tailFileName, initialRowCount);
				flag = true;
				return result;
			}
			result = null;
			flag = true;
			return result;
		}
		finally
		{
			if (!flag)
			{
				delete(ptr);
			}
		}
	}

	/// <summary>
	/// Index-file counterpart that uses bxt, with the same null and exception handling.
	/// </summary>
	internal static unsafe BinaryBATReaderCore* CreateDecimalIndexFile(dk* d, sbyte* indexFileName, ulong initialRowCount)
	{
		BinaryBATReaderCore* result = (BinaryBATReaderCore*)AllocateMemory(40uL);
		bool flag = false;
		BinaryBATReaderCore* result2;
		try
		{
			if (result != null)
			{
				result2 = bxt(result, indexFileName, initialRowCount);
				flag = true;
				result = result2;
				return result;
			}
			result2 = null;
			flag = true;
			result = result2;
			return result;
		}
		finally
		{
			if (!flag)
			{
				delete(result);
			}
		}
	}

	internal static unsafe int GetSizeOf4B(dn* d)
	{
		return 4;
	}

	/// <summary>
	/// Allocates a DecimalBATReaderCore block and builds it with bwk; cleanup on an exception
	/// matches the other builders.
	/// </summary>
	internal static unsafe OpaqueLongRecord24A* CreateDoubleTailIndexPair(dr* d, sbyte* tailFileName, sbyte* heapFileName, ulong initialRowCount)
	{
		DecimalBATReaderCore* ptr = (DecimalBATReaderCore*)AllocateMemory(40uL);
		bool flag = false;
		OpaqueLongRecord24A* result;
		try
		{
			if (ptr != null)
			{
				result = (OpaqueLongRecord24A*)bwk(ptr, tailFileName, initialRowCount);
				flag = true;
				return result;
			}
			result = null;
			flag = true;
			return result;
		}
		finally
		{
			if (!flag)
			{
				delete(ptr);
			}
		}
	}

	/// <summary>
	/// This builder uses the GuidBATReaderCore type and bwo, the same path as CreateIndexFile,
	/// rather than the decimal reader used by CreateDoubleTailIndexPair.
	/// </summary>
	internal static unsafe GuidBATReaderCore* CreateDoubleIndexFile(dr* d, sbyte* indexFileName, ulong initialRowCount)
	{
		GuidBATReaderCore* result = (GuidBATReaderCore*)AllocateMemory(40uL);
		bool flag = false;
		GuidBATReaderCore* result2;
		try
		{
			if (result != null)
			{
				result2 = bwo(result, indexFileName, initialRowCount);
				flag = true;
				result = result2;
				return result;
			}
			result2 = null;
			flag = true;
			result = result2;
			return result;
		}
		finally
		{
			if (!flag)
			{
				delete(result);
			}
		}
	}

	/// <summary>
	/// Constant 8 returned as ulong; d is not read.
	/// </summary>
	internal static unsafe ulong GetSizeOf8B(eo* d)
	{
		return 8uL;
	}

	internal static unsafe int GetCountTwoB(DateBATReaderCore* d)
	{
		return 2;
	}

	internal static unsafe int GetCountOneB(BinaryBATReaderCore* d)
	{
		return 1;
	}

	/// <summary>
	/// Frees the node through the C runtime delete; count is ignored, so each call frees one node.
	/// </summary>
	internal static unsafe void DeallocateNode(std.et* d, std.bx._Node* _Ptr, ulong count)
	{
		delete(_Ptr);
	}

	/// <summary>
	/// Copies the 8-byte pointer value from _Src into _Pdest, and skips the copy when _Pdest is
	/// null; _Src is dereferenced only when the copy runs. _Alval is not used.
	/// </summary>
	internal static unsafe void ConstructPointer(std.ea* _Alval, ChunkerBase** _Pdest, ChunkerBase** _Src)
	{
		ChunkerBase** ptr = _Pdest;
		bool flag = false;
		try
		{
			if (_Pdest != null)
			{
				*(long*)_Pdest = *(long*)_Src;
			}
			// Set after the copy, so finally sees false only if the copy faulted.
			flag = true;
		}
		finally
		{
			if (!flag)
			{
				// This call resolves to the empty two-argument delete, so nothing is released
				// here.
				delete(ptr, _Pdest);
			}
		}
	}

	/// <summary>
	/// Gregorian rule: a year is a leap year when divisible by 4 and not by 100, unless it is also
	/// divisible by 400, and year - year / 100 * 100 equals year % 100. For example, 2024 gives 1;
	/// 1900 gives 0, since 1900 % 400 is 300; and 2000 gives 1.
	/// </summary>
	internal static int IsLeapYear(int year)
	{
		int result;
		if (year % 4 == 0 && (year - year / 100 * 100 != 0 || year - year / 400 * 400 == 0))
		{
			result = 1;
		}
		else
		{
			result = 0;
		}
		return result;
	}

	internal static unsafe int GetSizeOf8(ByteBATReaderCore* d)
	{
		return 8;
	}

	internal static unsafe int GetSizeOf4(hw* d)
	{
		return 4;
	}

	internal static unsafe int GetSizeOf4D(SimpleDictCharReaderCore* d)
	{
		return 4;
	}

	internal static unsafe int GetSizeOf4E(hx* d)
	{
		return 4;
	}

	internal static unsafe int GetSizeOf4F(SimpleDictShortReaderCore* d)
	{
		return 4;
	}

	internal static unsafe int GetSizeOf4G(hy* d)
	{
		return 4;
	}

	internal static unsafe int GetSizeOf4H(SimpleDictIntReaderCore* d)
	{
		return 4;
	}

	internal static unsafe int GetSizeOf4I(hz* d)
	{
		return 4;
	}

	internal static unsafe int GetSizeOf4J(SimpleDictLongReaderCore* d)
	{
		return 4;
	}

	internal static unsafe int GetSizeOf4K(ia* d)
	{
		return 4;
	}

	internal static unsafe int GetSizeOf4L(SimpleDictDoubleReaderCore* d)
	{
		return 4;
	}

	internal static unsafe void RegisterExitCallback()
	{
		_atexit_m(&ceg);
	}

	/// <summary>
	/// Builds a restart warning around Brand.Brand_dataserver and shows it with a single OK button
	/// and the Hand icon. ServiceNotification makes the box appear on the active desktop even when
	/// no user is logged on, and the call blocks until the box is dismissed.
	/// </summary>
	internal static void ShowFatalErrorMessage()
	{
		string text = "A serious error has happened and as a result " + Brand.Brand_dataserver + " might be unstable! It is recommended to restart ";
		string text2 = text + Brand.Brand_dataserver + " as soon as possible.";
		System.Windows.Forms.MessageBox.Show(text2, Brand.Brand_dataserver + " Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand, System.Windows.Forms.MessageBoxDefaultButton.Button1, System.Windows.Forms.MessageBoxOptions.ServiceNotification);
	}

	/// <summary>
	/// Constant members for jc through ji: each type gets a count or size plus two zero longs, and
	/// none of them reads d.
	/// </summary>
	internal static unsafe int GetCountOneC(jc* d)
	{
		return 1;
	}

	internal static unsafe long GetZeroLongA(jc* d)
	{
		return 0L;
	}

	internal static unsafe long GetZeroLongB(jc* d)
	{
		return 0L;
	}

	internal static unsafe int GetCountOneD(jd* d)
	{
		return 1;
	}

	internal static unsafe long GetZeroLongC(jd* d)
	{
		return 0L;
	}

	internal static unsafe long GetZeroLongD(jd* d)
	{
		return 0L;
	}

	internal static unsafe int GetCountTwoC(je* d)
	{
		return 2;
	}

	internal static unsafe long GetZeroLongE(je* d)
	{
		return 0L;
	}

	internal static unsafe long GetZeroLongF(je* d)
	{
		return 0L;
	}

	internal static unsafe int GetCountTwoD(jf* d)
	{
		return 2;
	}

	internal static unsafe long GetZeroLongG(jf* d)
	{
		return 0L;
	}

	internal static unsafe long GetZeroLongH(jf* d)
	{
		return 0L;
	}

	internal static unsafe int GetSizeOf8C(jh* d)
	{
		return 8;
	}

	internal static unsafe long GetZeroLongI(jh* d)
	{
		return 0L;
	}

	internal static unsafe long GetZeroLongJ(jh* d)
	{
		return 0L;
	}

	internal static unsafe int GetSizeOf8D(ji* d)
	{
		return 8;
	}

	internal static unsafe long GetZeroLongK(ji* d)
	{
		return 0L;
	}

	internal static unsafe long GetZeroLongL(ji* d)
	{
		return 0L;
	}

	/// <summary>
	/// Takes no input, and each call passes the same negative code to ccx.
	/// </summary>
	internal static void ThrowHResultFailure()
	{
		ccx(-2147024882);
	}

	internal static unsafe int GetSizeOf4C(ds* d)
	{
		return 4;
	}

	/// <summary>
	/// Object-reader variant: cad builds the 40-byte block from tailFileName and initialRowCount,
	/// with the same null and exception handling as the other builders.
	/// </summary>
	internal static unsafe OpaqueLongRecord24D* CreateTimestampTailIndexPair(dv* d, sbyte* tailFileName, sbyte* heapFileName, ulong initialRowCount)
	{
		ObjectBATReaderCore* ptr = (ObjectBATReaderCore*)AllocateMemory(40uL);
		bool flag = false;
		OpaqueLongRecord24D* result;
		try
		{
			if (ptr != null)
			{
				result = (OpaqueLongRecord24D*)cad(ptr, tailFileName, initialRowCount);
				flag = true;
				return result;
			}
			result = null;
			flag = true;
			return result;
		}
		finally
		{
			if (!flag)
			{
				delete(ptr);
			}
		}
	}

	/// <summary>
	/// Builds through bwo as CreateIndexFile does; d is not used.
	/// </summary>
	internal static unsafe GuidBATReaderCore* CreateTimestampIndexFile(dv* d, sbyte* indexFileName, ulong initialRowCount)
	{
		GuidBATReaderCore* result = (GuidBATReaderCore*)AllocateMemory(40uL);
		bool flag = false;
		GuidBATReaderCore* result2;
		try
		{
			if (result != null)
			{
				result2 = bwo(result, indexFileName, initialRowCount);
				flag = true;
				result = result2;
				return result;
			}
			result2 = null;
			flag = true;
			result = result2;
			return result;
		}
		finally
		{
			if (!flag)
			{
				delete(result);
			}
		}
	}

	/// <summary>
	/// Returns false only when __native_dllmain_reason is 0 or 1 and __native_vcclrit_reason is
	/// uint.MaxValue. Every other combination returns true, including a dllmain reason equal to
	/// uint.MaxValue. For example, dllmain 1 with vcclrit uint.MaxValue gives false, while dllmain
	/// 3 gives true.
	/// </summary>
	[return: MarshalAs(UnmanagedType.I1)]
	internal static bool IsShutdownInProgress()
	{
		int result;
		if (__native_dllmain_reason != uint.MaxValue)
		{
			result = 1;
		}
		else
		{
			result = 0;
		}
		if ((byte)result == 0)
		{
			return true;
		}
		int result2;
		if (__native_vcclrit_reason != uint.MaxValue)
		{
			result2 = 1;
		}
		else
		{
			result2 = 0;
		}
		if ((byte)result2 != 0)
		{
			return true;
		}
		int result3;
		if ((byte)((__native_dllmain_reason == 1) ? 1 : 0) == 0 && (byte)((__native_dllmain_reason == 0) ? 1 : 0) == 0)
		{
			result3 = 1;
		}
		else
		{
			result3 = 0;
		}
		return (byte)result3 != 0;
	}

	/// <summary>
	/// Carries both the exception that started the failure and the one raised during cleanup, so
	/// neither is lost.
	/// </summary>
	internal static void ThrowHandlerException(Exception innerException, Exception nestedException)
	{
		throw new ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
	}

	internal static void ThrowModuleLoadException(string errorMessage)
	{
		throw new ModuleLoadException(errorMessage);
	}

	/// <summary>
	/// LoadModuleSafely calls this with the stage message read back from the GC handle and the
	/// original exception as inner.
	/// </summary>
	internal static void ThrowModuleLoadExceptionWithInner(string errorMessage, Exception innerException)
	{
		throw new ModuleLoadException(errorMessage, innerException);
	}

	/// <summary>
	/// Adds the handler to ModuleUninitializer's list; RegisterUnloadEvents passes OnModuleUnload
	/// here.
	/// </summary>
	internal static void RegisterUninitializeHandler(EventHandler handler)
	{
		ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
	}

	/// <summary>
	/// The cookie argument is not used: the method keeps a boxed int.MaxValue alive and always
	/// returns 0.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static int KeepAliveCookie(void* cookie)
	{
		GC.KeepAlive(int.MaxValue);
		return 0;
	}

	/// <summary>
	/// True when cnq() holds and bng is false, or when cnr() holds, bnj is false and
	/// __native_startup_state is 0; the two halves are tested in that order with short-circuiting.
	/// </summary>
	[SecuritySafeCritical]
	[return: MarshalAs(UnmanagedType.I1)]
	internal static bool IsStartupInProgress()
	{
		int result;
		if ((cnq() && !bng) || (cnr() && !bnj && (byte)__native_startup_state == 0))
		{
			result = 1;
		}
		else
		{
			result = 0;
		}
		return (byte)result != 0;
	}

	[return: MarshalAs(UnmanagedType.I1)]
	internal static bool IsModuleInitialized()
	{
		return bni;
	}

	internal static void ResetUnloadEventsEnabled()
	{
		UnloadEventsEnabled = 0;
	}

	/// <summary>
	/// Setting this back to 0 lets the next OnModuleUnload that passes the enabled check run the
	/// exit work again.
	/// </summary>
	internal static void ResetUnloadEventLatch()
	{
		UnloadEventLatch = 0;
	}

	internal static void ResetProgressPending()
	{
		ProgressPending = false;
	}

	/// <summary>
	/// Progress.State.Beginning is the value the four progress-state Reset methods restore.
	/// </summary>
	internal static void ResetPrimaryProgressState()
	{
		PrimaryProgressState = Progress.State.Beginning;
	}

	internal static void ResetCachedProgressState()
	{
		CachedProgressState = Progress.State.Beginning;
	}

	internal static void ResetPendingProgressState()
	{
		PendingProgressState = Progress.State.Beginning;
	}

	internal static void ResetSecondaryProgressState()
	{
		SecondaryProgressState = Progress.State.Beginning;
	}

	/// <summary>
	/// The message is stored before cnu runs, so a later GetGCHandleTarget on this instance returns
	/// the appdomain-stage text.
	/// </summary>
	[SecurityCritical]
	internal unsafe static void InitializeAppDomainModule(LanguageSupport* instance)
	{
		SetGCHandleTarget((lv*)instance, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
		cnu();
	}

	/// <summary>
	/// Stores the registration-stage message, then subscribes OnModuleUnload so that it runs when
	/// ModuleUninitializer raises its event.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void RegisterUnloadEvents(LanguageSupport* instance)
	{
		SetGCHandleTarget((lv*)instance, "The C++ module failed to load during registration for the unload events.\n");
		RegisterUninitializeHandler(OnModuleUnload);
	}

	/// <summary>
	/// Both OnModuleUnload and UnloadAfterFailure call this after decrementing bnk.
	/// </summary>
	[SecurityCritical]
	internal static void RunAppExitCallback()
	{
		_app_exit_callback();
	}

	/// <summary>
	/// Runs _exit_callback, then clears bng and bnj. Only when bnn is set does it also run _cexit,
	/// reset __native_startup_state to uninitialized and clear bnn, so a second call skips that
	/// part. The cookie is ignored and 0 is returned.
	/// </summary>
	[SecurityCritical]
	internal unsafe static int ModuleExitCallback(void* cookie)
	{
		_exit_callback();
		bng = false;
		if (bnn)
		{
			_cexit();
			__native_startup_state = __enative_startup_state.uninitialized;
			bnn = false;
		}
		bnj = false;
		return 0;
	}

	/// <summary>
	/// PrePrepareMethod and the reliability contract make the runtime prepare this method in
	/// advance, so it can run inside constrained execution during unload.
	/// </summary>
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[PrePrepareMethod]
	[SecurityCritical]
	internal static void OnModuleUnload(object source, EventArgs arguments)
	{
		// Only the caller that swaps the latch from 0 to 1 gets in, so the exit work runs at most
		// once per reset, even if the event fires repeatedly or on several threads.
		if (UnloadEventsEnabled != 0 && Interlocked.Exchange(ref UnloadEventLatch, 1) == 0)
		{
			// The decrement result is captured before RunAppExitCallback, so col runs only for the
			// caller that took bnk from 1 to 0, not while other loads still hold counts.
			bool flag = Interlocked.Decrement(ref bnk) == 0;
			RunAppExitCallback();
			if (flag)
			{
				col();
			}
		}
	}

	/// <summary>
	/// Undoes the bnk increment made by LoadModuleSafely and runs the exit callbacks. Any exception
	/// here is rethrown as ModuleLoadExceptionHandlerException, carrying innerException and the new
	/// exception.
	/// </summary>
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void UnloadAfterFailure(LanguageSupport* instance, Exception innerException)
	{
		try
		{
			bool num = Interlocked.Decrement(ref bnk) == 0;
			RunAppExitCallback();
			if (num)
			{
				col();
			}
		}
		catch (Exception ex)
		{
			ThrowHandlerException(innerException, ex);
		}
	}

	/// <summary>
	/// Must run before any SetGCHandleTarget or GetGCHandleTarget on the same instance;
	/// FreeLanguageSupportHandle releases the handle.
	/// </summary>
	[SecurityCritical]
	internal unsafe static LanguageSupport* AllocateLanguageSupportHandle(LanguageSupport* instance)
	{
		AllocateGCHandle((lv*)instance);
		return instance;
	}

	[SecurityCritical]
	internal unsafe static void FreeLanguageSupportHandle(LanguageSupport* instance)
	{
		FreeGCHandle((lv*)instance);
	}

	/// <summary>
	/// Records the stage message, counts the load in bnk, then runs coi. On any exception the count
	/// is undone only if it was taken, and a ModuleLoadException is thrown carrying the message the
	/// handle holds at that moment.
	/// </summary>
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void LoadModuleSafely(LanguageSupport* instance)
	{
		bool flag = false;
		RuntimeHelpers.PrepareConstrainedRegions();
		try
		{
			SetGCHandleTarget((lv*)instance, "The C++ module failed to load.\n");
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
			}
			finally
			{
				// Doing the increment in the finally of a constrained region means a thread abort
				// cannot land between the increment and setting flag, so flag always shows whether
				// bnk was incremented.
				Interlocked.Increment(ref bnk);
				flag = true;
			}
			coi(instance);
		}
		catch (Exception ex)
		{
			if (flag)
			{
				UnloadAfterFailure(instance, ex);
			}
			// Reads whatever text the handle holds when the failure happens, so if
			// SetGCHandleTarget ran again on this instance, the newer message is reported. If
			// UnloadAfterFailure throws, control never reaches this line.
			ThrowModuleLoadExceptionWithInner(GetGCHandleTarget((lv*)instance), ex);
		}
	}

	/// <summary>
	/// Stores a new normal GCHandle with a null target as an 8-byte value in the slot; it stays
	/// allocated until FreeGCHandle releases it.
	/// </summary>
	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal unsafe static lv* AllocateGCHandle(lv* handle)
	{
		*(long*)handle = ((IntPtr)GCHandle.Alloc(null)).ToInt64();
		return handle;
	}

	/// <summary>
	/// Frees the handle and zeroes the slot; a second call on the zeroed slot makes the GCHandle
	/// conversion throw InvalidOperationException.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void FreeGCHandle(lv* handle)
	{
		((GCHandle)new IntPtr(*(long*)handle)).Free();
		*(long*)handle = 0L;
	}

	/// <summary>
	/// Rebuilds the GCHandle from the slot and replaces its target with text, after which the
	/// earlier target can be collected.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static lv* SetGCHandleTarget(lv* handle, string text)
	{
		GCHandle gcHandle = (GCHandle)new IntPtr(*(long*)handle);
		gcHandle.Target = text;
		return handle;
	}

	/// <summary>
	/// The cast expects a string or null: SetGCHandleTarget stores strings, and a fresh handle's
	/// null target casts to a null string.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static string GetGCHandleTarget(lv* handle)
	{
		return (string)((GCHandle)new IntPtr(*(long*)handle)).Target;
	}

	/// <summary>
	/// Returns null when ValueHandleStorage is null. Otherwise it wraps the stored pointer as a
	/// GCHandle and returns that handle boxed as a ValueType, not the handle's target.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static ValueType GetStoredValue()
	{
		if (ValueHandleStorage != null)
		{
			IntPtr intPtr = new IntPtr(ValueHandleStorage);
			return (ValueType)GCHandle.FromIntPtr(intPtr);
		}
		return null;
	}

	/// <summary>
	/// ValueHandleStorage is cleared before value goes to coy, so GetStoredValue returns null until
	/// something sets ValueHandleStorage again.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void SetStoredValue(object value)
	{
		ValueHandleStorage = null;
		coy(value);
	}

	/// <summary>
	/// Presence is judged by coz() returning non-null, not by ValueHandleStorage.
	/// </summary>
	[SecuritySafeCritical]
	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.I1)]
	internal static bool HasStoredValue()
	{
		int result;
		if (coz() == null)
		{
			result = 0;
		}
		else
		{
			result = 1;
		}
		return (byte)result != 0;
	}

	/// <summary>
	/// When no stored object exists, a fresh one is stored and the depth restarts at 0 before the
	/// increment. So the first call leaves the depth at 1, and a second nested call leaves it at 2.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void IncrementInitializationDepth()
	{
		if (!HasStoredValue())
		{
			SetStoredValue(new object());
			InitializationDepth = 0;
		}
		InitializationDepth++;
	}

	/// <summary>
	/// Calls cpa only when the count returns to 0. For example, after two Begins the first End
	/// leaves 1 and the second triggers cpa. A call made at depth 0 goes to -1 and skips cpa.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void DecrementInitializationDepth()
	{
		if (--InitializationDepth == 0)
		{
			cpa();
		}
	}

	/// <summary>
	/// Locks on the object coz() returns; Monitor.Enter throws ArgumentNullException when that
	/// object is null, which TryEnterStoredValueLock avoids by checking first.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void EnterStoredValueLock()
	{
		Monitor.Enter(coz());
	}

	/// <summary>
	/// Must run on the thread that holds the lock, otherwise Monitor.Exit throws
	/// SynchronizationLockException.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void ExitStoredValueLock()
	{
		Monitor.Exit(coz());
	}

	/// <summary>
	/// Returns false and takes no lock when there is no stored object; a true result has to be
	/// paired with an exit on the same thread.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.I1)]
	internal static bool TryEnterStoredValueLock()
	{
		bool result = false;
		if (HasStoredValue())
		{
			EnterStoredValueLock();
			result = true;
		}
		return result;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.I1)]
	internal static bool TryExitStoredValueLock()
	{
		bool result = false;
		if (HasStoredValue())
		{
			ExitStoredValueLock();
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Raises the depth even when the result is false, so each call is balanced only by a matching
	/// EndInitialization.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.I1)]
	internal static bool BeginInitialization()
	{
		IncrementInitializationDepth();
		return HasStoredValue();
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void EndInitialization()
	{
		DecrementInitializationDepth();
	}

	/// <summary>
	/// When initialization reports a stored object, it allocates 256 bytes for the exit list and
	/// stores the encoded address as both begin (bnv) and end (bnw), so the list starts empty. It
	/// then sets bnu to 32, which is 256 / 8 pointer slots, and returns 1; otherwise it returns 0.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static int _initatexit_m()
	{
		bool flag = true;
		int result = 0;
		if (BeginInitialization() == flag)
		{
			// AllocHGlobal throws OutOfMemoryException rather than returning zero, so no null
			// check follows.
			IntPtr intPtr = Marshal.AllocHGlobal(256);
			bnv = (delegate*<void>*)EncodePointer(intPtr.ToPointer());
			bnw = bnv;
			bnu = 32uL;
			result = 1;
		}
		return result;
	}

	/// <summary>
	/// Does the same setup for the app-domain exit-list fields, but returns 1 whether or not the
	/// list was created.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static int _initatexit_app_domain()
	{
		bool flag = true;
		if (BeginInitialization() == flag)
		{
			IntPtr intPtr = Marshal.AllocHGlobal(256);
			__onexitbegin_app_domain = (delegate*<void>*)EncodePointer(intPtr.ToPointer());
			__onexitend_app_domain = __onexitbegin_app_domain;
			__exit_list_size_app_domain = 32uL;
		}
		return 1;
	}

	/// <summary>
	/// typeof(ThisModule) ties the handle to whichever module defines ThisModule.
	/// </summary>
	[DebuggerStepThrough]
	internal static ModuleHandle GetThisModuleHandle()
	{
		return typeof(ThisModule).Module.ModuleHandle;
	}

	/// <summary>
	/// Treats the pointer value as a metadata token: it is truncated to 32 bits, resolved against
	/// this module, and the method's native entry point comes back as a function pointer. A value
	/// that is not a method token of this module makes ResolveMethodHandle throw.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static delegate*<void*> ResolveMethodPointer(delegate*<void*> methodToken)
	{
		ModuleHandle moduleHandle = GetThisModuleHandle();
		RuntimeMethodHandle runtimeMethodHandle = moduleHandle.ResolveMethodHandle((int)(long)methodToken);
		IntPtr functionPointer = runtimeMethodHandle.GetFunctionPointer();
		return (delegate*<void*>)functionPointer.ToPointer();
	}
}
