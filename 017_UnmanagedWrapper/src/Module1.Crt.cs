using System;
using System.Runtime.InteropServices;

/// <summary>
/// Start-up state of the native C runtime, as Module1 records it.
/// </summary>
internal enum __enative_startup_state
{
	uninitialized,
	initializing,
	initialized
}

/// <summary>
/// Anchor type whose module is this assembly (Module1.GetThisModuleHandle).
/// </summary>
internal class ThisModule
{
}

/// <summary>
/// State and helpers of the C++ module start-up/shut-down glue that the decompiled Module1
/// reads. Native parts of that glue stay in the native library; the stored lock object and
/// the on-exit lists are managed.
/// </summary>
internal partial class Module1
{
	/// <summary>Set once the process-wide exit callbacks were registered.</summary>
	internal static bool bng;

	/// <summary>Set once the appdomain part of the module was initialized.</summary>
	internal static bool bnj;

	/// <summary>Set once the module finished initializing.</summary>
	internal static bool bni;

	/// <summary>Set when this module started the C runtime (so it also ends it).</summary>
	internal static bool bnn;

	/// <summary>Number of loads of this module that are not yet unloaded.</summary>
	internal static int bnk;

	/// <summary>Process-wide on-exit list (encoded begin pointer, end pointer, capacity).</summary>
	internal static unsafe delegate*<void>* bnv;
	internal static unsafe delegate*<void>* bnw;
	internal static ulong bnu;

	/// <summary>Reasons recorded by the native entry points; all-ones means none is running.</summary>
	internal static uint __native_dllmain_reason = uint.MaxValue;
	internal static uint __native_vcclrit_reason = uint.MaxValue;

	internal static __enative_startup_state __native_startup_state;

	// Native reader constructors (in place, on a block from AllocateMemory).
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern GuidBATReaderCore* bwo(GuidBATReaderCore* p0, sbyte* fileName, ulong initialRowCount);

	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern DateBATReaderCore* bxg(DateBATReaderCore* p0, sbyte* fileName, ulong initialRowCount);

	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern BinaryBATReaderCore* bxt(BinaryBATReaderCore* p0, sbyte* fileName, ulong initialRowCount);

	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern DecimalBATReaderCore* bwk(DecimalBATReaderCore* p0, sbyte* fileName, ulong initialRowCount);

	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern ObjectBATReaderCore* cad(ObjectBATReaderCore* p0, sbyte* fileName, ulong initialRowCount);

	// Native start-up/shut-down steps of the module.
	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.I1)]
	internal static extern bool cnq();

	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.I1)]
	internal static extern bool cnr();

	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal static extern void cnu();

	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern void coi(LanguageSupport* instance);

	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal static extern void col();

	[DllImport(NativeWriterLibrary, CallingConvention = CallingConvention.Cdecl)]
	internal static extern void ceg();

	/// <summary>Throws the exception that matches the HRESULT.</summary>
	internal static void ccx(int hr)
	{
		Marshal.ThrowExceptionForHR(hr);
	}

	/// <summary>Keeps value in a GC handle whose address is ValueHandleStorage.</summary>
	internal unsafe static void coy(object value)
	{
		ValueHandleStorage = GCHandle.ToIntPtr(GCHandle.Alloc(value)).ToPointer();
	}

	/// <summary>The value kept by coy, or null.</summary>
	internal unsafe static object coz()
	{
		return ValueHandleStorage == null ? null : GCHandle.FromIntPtr(new IntPtr(ValueHandleStorage)).Target;
	}

	/// <summary>Frees the handle kept by coy.</summary>
	internal unsafe static void cpa()
	{
		if (ValueHandleStorage != null)
		{
			GCHandle.FromIntPtr(new IntPtr(ValueHandleStorage)).Free();
			ValueHandleStorage = null;
		}
	}

	/// <summary>Appends func to the process-wide on-exit list; -1 when the list is missing or full.</summary>
	internal unsafe static int _atexit_m(delegate*<void> func)
	{
		delegate*<void>* begin = (delegate*<void>*)DecodePointer(bnv);
		delegate*<void>* end = (delegate*<void>*)DecodePointer(bnw);
		if (begin == null || (ulong)(end - begin) >= bnu)
			return -1;
		*end = (delegate*<void>)EncodePointer(func);
		bnw = (delegate*<void>*)EncodePointer(end + 1);
		return 0;
	}

	/// <summary>Runs the process-wide on-exit list, last registered first, and frees it.</summary>
	internal unsafe static void _exit_callback()
	{
		RunExitList(ref bnv, ref bnw);
	}

	/// <summary>Runs the appdomain on-exit list, last registered first, and frees it.</summary>
	internal unsafe static void _app_exit_callback()
	{
		RunExitList(ref __onexitbegin_app_domain, ref __onexitend_app_domain);
	}

	private unsafe static void RunExitList(ref delegate*<void>* encodedBegin, ref delegate*<void>* encodedEnd)
	{
		delegate*<void>* begin = (delegate*<void>*)DecodePointer(encodedBegin);
		delegate*<void>* end = (delegate*<void>*)DecodePointer(encodedEnd);
		if (begin == null)
			return;
		while (--end >= begin)
		{
			delegate*<void> func = (delegate*<void>)DecodePointer(*end);
			if (func != null)
				func();
		}
		Marshal.FreeHGlobal(new IntPtr(begin));
		encodedBegin = (delegate*<void>*)EncodePointer(null);
		encodedEnd = encodedBegin;
	}
}
