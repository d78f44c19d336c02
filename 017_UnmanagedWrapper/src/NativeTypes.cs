/*
 * Declares value types that match native C++ classes only by size, so managed code can hold, embed
 * or point to them without knowing their fields. Each struct has one private field that sets its
 * alignment, and the Size in StructLayout fixes the total byte count, which must match the native
 * class. NativeCppClass marks each one as a native class. The runtime treats types also marked
 * UnsafeValueType as holding unmanaged buffers that could overflow, and adds overrun checks around
 * them.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>
/// 31 bytes in total; the long field fills only the first 8, and the rest is space reserved for the
/// native data.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 31)]
[UnsafeValueType]
[NativeCppClass]
internal struct OpaqueLongRecord31
{
    /// <summary>
    /// The long field gives the struct 8-byte alignment; nothing in the struct reads or writes it.
    /// </summary>
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 32)]
[UnsafeValueType]
[NativeCppClass]
internal struct OpaqueLongRecord32
{
    private long data;
}

/// <summary>
/// Sizes in this run follow no single step (31, 32, 34 … 54, then 22), so check each one against
/// its own native class when it changes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 34)]
[UnsafeValueType]
[NativeCppClass]
internal struct OpaqueLongRecord34
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 35)]
[UnsafeValueType]
[NativeCppClass]
internal struct OpaqueLongRecord35
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 36)]
[UnsafeValueType]
[NativeCppClass]
internal struct OpaqueLongRecord36
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 37)]
[UnsafeValueType]
[NativeCppClass]
internal struct OpaqueLongRecord37
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 38)]
[UnsafeValueType]
[NativeCppClass]
internal struct OpaqueLongRecord38
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 40)]
[UnsafeValueType]
[NativeCppClass]
internal struct OpaqueLongRecord40
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 41)]
[UnsafeValueType]
[NativeCppClass]
internal struct OpaqueLongRecord41
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 42)]
[UnsafeValueType]
[NativeCppClass]
internal struct OpaqueLongRecord42
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 43)]
[UnsafeValueType]
[NativeCppClass]
internal struct OpaqueLongRecord43
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 44)]
[UnsafeValueType]
[NativeCppClass]
internal struct OpaqueLongRecord44
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 45)]
[UnsafeValueType]
[NativeCppClass]
internal struct OpaqueLongRecord45
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 46)]
[UnsafeValueType]
[NativeCppClass]
internal struct OpaqueLongRecord46
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 47)]
[UnsafeValueType]
[NativeCppClass]
internal struct OpaqueLongRecord47
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 48)]
[UnsafeValueType]
[NativeCppClass]
internal struct OpaqueLongRecord48A
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 49)]
[UnsafeValueType]
[NativeCppClass]
internal struct OpaqueLongRecord49
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 50)]
[UnsafeValueType]
[NativeCppClass]
internal struct OpaqueLongRecord50
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 51)]
[UnsafeValueType]
[NativeCppClass]
internal struct OpaqueLongRecord51
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 52)]
[UnsafeValueType]
[NativeCppClass]
internal struct OpaqueLongRecord52
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 53)]
[UnsafeValueType]
[NativeCppClass]
internal struct OpaqueLongRecord53
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 54)]
[UnsafeValueType]
[NativeCppClass]
internal struct OpaqueLongRecord54
{
    private long data;
}

/// <summary>
/// Same pattern at 22 bytes, declared after the larger sizes, so the order in this file says
/// nothing about size.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 22)]
[UnsafeValueType]
[NativeCppClass]
internal struct OpaqueLongRecord22
{
    private long data;
}

/// <summary>
/// Int-backed records align to 4 bytes and carry no UnsafeValueType, so the runtime adds no overrun
/// checks for them.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 20)]
[NativeCppClass]
internal struct OpaqueIntRecord20
{
    private int data;
}

[StructLayout(LayoutKind.Sequential, Size = 12)]
[NativeCppClass]
internal struct OpaqueIntRecord12
{
    private int data;
}

/// <summary>
/// Same size as OpaqueIntRecord20 but a separate type, so a pointer to one cannot be passed where
/// the other is expected without a cast.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 20)]
[NativeCppClass]
internal struct OpaqueIntRecord20B
{
    private int data;
}

[StructLayout(LayoutKind.Sequential, Size = 28)]
[NativeCppClass]
internal struct OpaqueIntRecord28
{
    private int data;
}

[StructLayout(LayoutKind.Sequential, Size = 36)]
[NativeCppClass]
internal struct OpaqueIntRecord36
{
    private int data;
}

[StructLayout(LayoutKind.Sequential, Size = 44)]
[NativeCppClass]
internal struct OpaqueIntRecord44
{
    private int data;
}

[StructLayout(LayoutKind.Sequential, Size = 52)]
[NativeCppClass]
internal struct OpaqueIntRecord52
{
    private int data;
}

[StructLayout(LayoutKind.Sequential, Size = 60)]
[NativeCppClass]
internal struct OpaqueIntRecord60
{
    private int data;
}

[StructLayout(LayoutKind.Sequential, Size = 12)]
[NativeCppClass]
internal struct OpaqueIntRecord12B
{
    private int data;
}

/// <summary>
/// Public 24-byte record; unlike the internal ones, it can appear in signatures visible outside
/// this assembly.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
public struct BATChunk
{
    private long data;
}

/// <summary>
/// Ten 24-byte records follow (A to J), each a distinct type for the same reason as the paired int
/// records above.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
internal struct OpaqueLongRecord24A
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
internal struct OpaqueLongRecord24B
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
internal struct OpaqueLongRecord24C
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
internal struct OpaqueLongRecord24D
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
internal struct OpaqueLongRecord24E
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
internal struct OpaqueLongRecord24F
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
internal struct OpaqueLongRecord24G
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
internal struct OpaqueLongRecord24H
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
internal struct OpaqueLongRecord24I
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
internal struct OpaqueLongRecord24J
{
    private long data;
}

/// <summary>
/// Public 40-byte record; OpaqueLongRecord40 has the same size but stays internal and carries
/// UnsafeValueType, which this one lacks.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 40)]
[NativeCppClass]
public struct BATWriter
{
    private long data;
}

/// <summary>
/// Ten public 48-byte records (B to K) without UnsafeValueType, while OpaqueLongRecord48A of the
/// same size is internal and has it.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 48)]
[NativeCppClass]
public struct OpaqueLongRecord48B
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 48)]
[NativeCppClass]
public struct OpaqueLongRecord48C
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 48)]
[NativeCppClass]
public struct OpaqueLongRecord48D
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 48)]
[NativeCppClass]
public struct OpaqueLongRecord48E
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 48)]
[NativeCppClass]
public struct OpaqueLongRecord48F
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 48)]
[NativeCppClass]
public struct OpaqueLongRecord48G
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 48)]
[NativeCppClass]
public struct OpaqueLongRecord48H
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 48)]
[NativeCppClass]
public struct OpaqueLongRecord48I
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 48)]
[NativeCppClass]
public struct OpaqueLongRecord48J
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 48)]
[NativeCppClass]
public struct OpaqueLongRecord48K
{
    private long data;
}

/// <summary>
/// Smallest record here at 16 bytes, room for two longs.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
internal struct ChunkerBase
{
    private long data;
}

/// <summary>
/// Largest record at 1272 bytes, all reserved for the native object behind the single long field.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 1272)]
[UnsafeValueType]
[NativeCppClass]
public struct ConcurrentQueue
{
    /// <summary>
    /// As with every record here, this field covers only 8 of the 1272 bytes.
    /// </summary>
    private long data;
}

/// <summary>
/// Four 184-byte records share this size; each is a separate type.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 184)]
[UnsafeValueType]
[NativeCppClass]
public struct OpaqueLongRecord184A
{
    private long data;
}

/// <summary>
/// 184 bytes, the same count the ManagedStringDTColumnAdder constructor allocates for the native
/// object it stores as a ColumnAdderHandle pointer; keep the two in step.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 184)]
[UnsafeValueType]
[NativeCppClass]
public struct ColumnAdderHandle
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 184)]
[UnsafeValueType]
[NativeCppClass]
public struct OpaqueLongRecord184C
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 184)]
[UnsafeValueType]
[NativeCppClass]
public struct OpaqueLongRecord184D
{
    private long data;
}
