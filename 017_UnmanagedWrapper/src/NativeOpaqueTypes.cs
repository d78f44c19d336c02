/*
 * Declares the native types that Module1's interop signatures point at, each with no fields, a
 * fixed StructLayout Size and NativeCppClass. The runtime therefore treats each one as a blob of
 * the declared size, and sizeof reports that size. Most are one byte. IntDTColumnAdderHandle and
 * ShortDTColumnAdderHandle are 184 bytes, so a value of either type reserves that much space, for
 * example on the stack or inline in another struct.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>
/// Native types of the column-file writer library that this assembly only handles through
/// pointers (their layout lives in the native library). Each is an opaque one-byte mirror;
/// none is ever allocated or read on the managed side.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct BinaryBATReaderCore
{
}

/// <summary>
/// Size = 1 gives the empty struct a defined size, which pointer arithmetic on BoolBATReaderCore*
/// steps by; the library's real object has its own size regardless.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct BoolBATReaderCore
{
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct ByteBATReaderCore
{
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct DateBATReaderCore
{
}

/// <summary>
/// Module1.bwk returns this pointer type, so the reader's native constructor result can be held
/// without any managed layout.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct DecimalBATReaderCore
{
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct DecimalChunker
{
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct DictBATWriter
{
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct DoubleChunker
{
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct DoubleDictChunker
{
}

/// <summary>
/// Serves as both argument and return type of Module1.bwo, which takes the block to construct in
/// and returns the same kind of pointer.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct GuidBATReaderCore
{
}

/// <summary>
/// Module1.coi takes a pointer to this type; only the address crosses to the native side.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct LanguageSupport
{
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct MMFByteReader
{
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct MMFByteWriter
{
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct MMFManipulator
{
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct NumericBATReaderCore
{
}

/// <summary>
/// Typed target of Module1.cad, matching the other reader cores that have their own constructor
/// imports.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct ObjectBATReaderCore
{
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct PrismTimestampChunker
{
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct PrismTimestampDictChunker
{
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct PrismTimestampWriter
{
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct PrismTimestampDictWriter
{
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct SimpleDictCharReaderCore
{
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct SimpleDictDoubleReaderCore
{
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct SimpleDictIntReaderCore
{
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct SimpleDictLongReaderCore
{
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct SimpleDictShortReaderCore
{
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct StringChunker
{
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct StringChunkerBase
{
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct StringDictChunker
{
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct StringDictReader
{
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct StringDictWriter
{
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct StringReader
{
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct StringWriter
{
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct Tests
{
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct TextBATReaderCore
{
}

/// <summary>
/// Named after the Win32 critical section structure; as a one-byte mirror, it cannot be used to
/// allocate a real critical section on the managed side.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct _RTL_CRITICAL_SECTION
{
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct _s__ThrowInfo
{
}

/// <summary>
/// Win32 name for the structure an unhandled exception filter receives, the kind of function that
/// SetUnhandledExceptionFilter in Module1 installs.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct _EXCEPTION_POINTERS
{
}

/// <summary>
/// The short-named structs from here to lv share the same one-byte opaque layout and carry no
/// members.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct ct
{
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct cw
{
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct da
{
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct dd
{
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct dh
{
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct dk
{
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct dn
{
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct dr
{
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct ds
{
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct dv
{
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct eo
{
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct hw
{
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct hx
{
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct hy
{
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct hz
{
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct ia
{
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct jc
{
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct jd
{
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct je
{
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct jf
{
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct jh
{
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct ji
{
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct lv
{
}

/// <summary>
/// Passed and returned by Module1.OpenCharDictWriter; each of the five Native*DictWriter types
/// matches one Open*DictWriter import.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct NativeCharDictWriter
{
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct NativeDoubleDictWriter
{
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct NativeIntDictWriter
{
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct NativeLongDictWriter
{
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct NativeShortDictWriter
{
}

/// <summary>
/// Each NativeDecimalNByteWriter pairs with the OpenDecimalNByteWriter import of the same width.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct NativeDecimal1ByteWriter
{
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct NativeDecimal2ByteWriter
{
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct NativeDecimal4ByteWriter
{
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct NativeDecimal8ByteWriter
{
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct StringChunk
{
}

/// <summary>
/// Target of InitIntDTColumnAdder; pointers to this and the other adder types are passed as void*
/// to the shared adder calls in Module1.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct IntDTColumnAdderNative
{
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct ShortDTColumnAdderNative
{
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct CharDTColumnAdderNative
{
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct LongDTColumnAdderNative
{
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct DoubleDTColumnAdderNative
{
}

/// <summary>
/// Unlike the other numeric adders it has no Native suffix, and InitTimestampDTColumnAdder uses
/// this name.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct PrismTimestampDTColumnAdder
{
}

/// <summary>
/// Constructed through Module1.ciz, the string adder's constructor import.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
public struct StringDTColumnAdder
{
}

/// <summary>Handle of a native column adder; 184 bytes like the block its constructor allocates.</summary>
[StructLayout(LayoutKind.Sequential, Size = 184)]
[NativeCppClass]
public struct IntDTColumnAdderHandle
{
}

/// <summary>Handle of a native column adder; 184 bytes like the block its constructor allocates.</summary>
[StructLayout(LayoutKind.Sequential, Size = 184)]
[NativeCppClass]
public struct ShortDTColumnAdderHandle
{
}

namespace std
{
    /// <summary>
    /// These are placed in namespace std so their full names match C++ standard library types, for
    /// example std.exception for std::exception; they stay one-byte opaque mirrors.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 1)]
    [NativeCppClass]
    public struct exception
    {
    }

    [StructLayout(LayoutKind.Sequential, Size = 1)]
    [NativeCppClass]
    public struct et
    {
    }

    [StructLayout(LayoutKind.Sequential, Size = 1)]
    [NativeCppClass]
    public struct ea
    {
    }

    /// <summary>
    /// Contains a nested _Node struct, so its node type is named std.bx._Node on the managed side.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 1)]
    [NativeCppClass]
    public struct bx
    {
        /// <summary>
        /// A nested opaque type, also one byte, whose size does not depend on its enclosing struct.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size = 1)]
        [NativeCppClass]
        public struct _Node
        {
        }
    }
}
