/*
 * Lets managed code fill native chunkers with values and collect the finished blocks as BAT
 * chunks. Each ChunkerCore subclass decides three things: the ChunkerKind, whether nulls are
 * indexed, and how one boxed value becomes native bytes. The base class creates the native chunker
 * in its constructor, forwards every query to it, and frees it in Destroy. InsertVals feeds an
 * array one element at a time through InsertNull or the subclass's InsertVal. Calls run in this
 * order: construct, insert values, take blocks with FinishChunk, and call Destroy last; the
 * partial classes further down add only constructors and a guarded Destroy for the decimal
 * chunker.
 */
using System;
using System.Runtime.InteropServices;

namespace UnmanagedWrapper
{
    /// <summary>
    /// Element kinds of the native chunkers, as passed to Module1.CreateChunker.
    /// </summary>
    internal enum ChunkerKind
    {
        /// <summary>
        /// Each member is sent as its ordinal, so its position is the value sent: Int32 is 0,
        /// String is 10 and StringDict is 16. Inserting or reordering members changes which chunker
        /// the native side creates.
        /// </summary>
        Int32, UInt32, Char, UChar, Short, UShort, Long, ULong, Double, DateTime, String,
        IntDict, ShortDict, CharDict, LongDict, DateTimeDict, StringDict
    }

    /// <summary>
    /// Managed side of a native chunker: values are copied into the native block until it is
    /// full, then FinishChunk hands the block over as a BAT chunk.
    /// </summary>
    public abstract unsafe class ChunkerCore : ManagedChunker
    {
        /// <summary>
        /// Owned native chunker: the constructor sets it and Destroy sets it back to null, which is
        /// how a second Destroy call is told apart from the first.
        /// </summary>
        private protected ChunkerBase* _chunker;

        /// <summary>
        /// Only the dictionary subclasses pass a caller-chosen indexNulls; every other subclass
        /// passes false. capacity goes to the native side unchanged.
        /// </summary>
        internal ChunkerCore(ChunkerKind kind, int capacity, bool indexNulls)
        {
            _chunker = Module1.CreateChunker((int)kind, capacity, indexNulls);
        }

        public void Destroy()
        {
            // The null check plus the reset below make Destroy idempotent: a second call finds
            // null and does nothing.
            if (_chunker != null)
            {
                Module1.DestroyChunker(_chunker);
                _chunker = null;
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool IsChunkFull() { return Module1.IsChunkerFull(_chunker); }
        /// <summary>
        /// Each call wraps the native block in a new ManagedBATChunk.
        /// </summary>
        public override ManagedBATChunk FinishChunk() { return new ManagedBATChunk(Module1.FinishChunker(_chunker)); }
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool InsertNull() { return Module1.InsertChunkerNull(_chunker); }
        public override int ChunkSize() { return Module1.GetChunkerCapacity(_chunker); }
        public override long ValueCount() { return Module1.GetChunkerValueCount(_chunker); }
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool NoNil() { return Module1.ChunkerHasNoNil(_chunker); }

        /// <summary>Inserts each value (null as nil); false as soon as one is refused.</summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool InsertVals(object vals)
        {
            // vals must be an Array; any other object makes the cast throw InvalidCastException.
            // An empty array inserts nothing and returns true.
            foreach (object val in (Array)vals)
            {
                // A null element goes to InsertNull and anything else to the subclass's InsertVal.
                // The loop stops at the first refusal, and values already inserted stay in the
                // chunker: if the third of five values is refused, two are kept and false comes
                // back.
                if (!(val == null ? InsertNull() : InsertVal(val)))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Hands the native side the address of the value's bytes. Callers pass stack locals or a
        /// buffer freed right after the call, so the pointer is good only for this call.
        /// </summary>
        protected bool InsertNative(void* value)
        {
            return Module1.InsertChunkerValue(_chunker, value);
        }
    }

    /// <summary>Chunkers of fixed-width numbers: the value is widened to 64 bits for the native side.</summary>
    public abstract unsafe class IntegralChunkerCore : ChunkerCore
    {
        internal IntegralChunkerCore(ChunkerKind kind, int capacity, bool indexNulls) : base(kind, capacity, indexNulls) { }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool InsertVal(object val)
        {
            // DateTime becomes its Ticks, and ulong is reinterpreted bit for bit (ulong.MaxValue
            // becomes -1). Everything else goes through Convert.ToInt64, which throws for types it
            // cannot convert and OverflowException for values outside the long range. The native
            // side always gets an 8-byte long, whatever the chunker's element kind.
            long value = val is DateTime ? ((DateTime)val).Ticks : val is ulong ? unchecked((long)(ulong)val) : Convert.ToInt64(val);
            return InsertNative(&value);
        }
    }

    /// <summary>
    /// Each of these subclasses only fixes the ChunkerKind; all conversion happens in
    /// IntegralChunkerCore.InsertVal.
    /// </summary>
    public class IntChunkerCore : IntegralChunkerCore { public IntChunkerCore(int capacity) : base(ChunkerKind.Int32, capacity, false) { } }
    public class UIntChunkerCore : IntegralChunkerCore { public UIntChunkerCore(int capacity) : base(ChunkerKind.UInt32, capacity, false) { } }
    public class CharChunkerCore : IntegralChunkerCore { public CharChunkerCore(int capacity) : base(ChunkerKind.Char, capacity, false) { } }
    public class UCharChunkerCore : IntegralChunkerCore { public UCharChunkerCore(int capacity) : base(ChunkerKind.UChar, capacity, false) { } }
    public class ShortChunkerCore : IntegralChunkerCore { public ShortChunkerCore(int capacity) : base(ChunkerKind.Short, capacity, false) { } }
    public class UShortChunkerCore : IntegralChunkerCore { public UShortChunkerCore(int capacity) : base(ChunkerKind.UShort, capacity, false) { } }
    /// <summary>The 64-bit chunker; timestamps go in as ticks.</summary>
    public class NativeChunkerCore : IntegralChunkerCore { public NativeChunkerCore(int capacity) : base(ChunkerKind.Long, capacity, false) { } }
    public class ULongChunkerCore : IntegralChunkerCore { public ULongChunkerCore(int capacity) : base(ChunkerKind.ULong, capacity, false) { } }
    public class DateTimeChunkerCore : IntegralChunkerCore { public DateTimeChunkerCore(int capacity) : base(ChunkerKind.DateTime, capacity, false) { } }
    /// <summary>
    /// The dictionary variants also pass the caller's indexNulls through to the native chunker.
    /// </summary>
    public class IntDictChunkerCore : IntegralChunkerCore { public IntDictChunkerCore(int capacity, bool indexNulls) : base(ChunkerKind.IntDict, capacity, indexNulls) { } }
    public class ShortDictChunkerCore : IntegralChunkerCore { public ShortDictChunkerCore(int capacity, bool indexNulls) : base(ChunkerKind.ShortDict, capacity, indexNulls) { } }
    public class CharDictChunkerCore : IntegralChunkerCore { public CharDictChunkerCore(int capacity, bool indexNulls) : base(ChunkerKind.CharDict, capacity, indexNulls) { } }
    public class LongDictChunkerCore : IntegralChunkerCore { public LongDictChunkerCore(int capacity, bool indexNulls) : base(ChunkerKind.LongDict, capacity, indexNulls) { } }
    public class DateTimeDictChunkerCore : IntegralChunkerCore { public DateTimeDictChunkerCore(int capacity, bool indexNulls) : base(ChunkerKind.DateTimeDict, capacity, indexNulls) { } }

    /// <summary>
    /// Double chunker: values are passed to the native side as 8-byte doubles.
    /// </summary>
    public unsafe class DoubleChunkerCore : ChunkerCore
    {
        public DoubleChunkerCore(int capacity) : base(ChunkerKind.Double, capacity, false) { }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool InsertVal(object val)
        {
            double value = Convert.ToDouble(val);
            return InsertNative(&value);
        }
    }

    /// <summary>String chunkers: the value goes to the native side as an ANSI copy, freed after the call.</summary>
    public abstract unsafe class TextChunkerCore : ChunkerCore
    {
        internal TextChunkerCore(ChunkerKind kind, int capacity, bool indexNulls) : base(kind, capacity, indexNulls) { }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool InsertVal(string value)
        {
            // Null goes through InsertNull before any buffer is allocated.
            if (value == null)
                return InsertNull();
            // StringToHGlobalAnsi makes a null-terminated ANSI copy in unmanaged memory. The
            // finally frees it even if the native call throws, so the native side has to copy
            // anything it keeps.
            IntPtr ansi = Marshal.StringToHGlobalAnsi(value);
            try { return InsertNative(ansi.ToPointer()); }
            finally { Marshal.FreeHGlobal(ansi); }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool InsertVals(string[] values)
        {
            // The array goes through ChunkerCore.InsertVals, which calls the virtual
            // InsertVal(object) for each element. Only a subclass that overrides that method, like
            // StringDictChunkerCore, routes elements back to InsertVal(string).
            return base.InsertVals(values);
        }
    }

    /// <summary>
    /// Plain string chunker: kind String, and nulls are never indexed.
    /// </summary>
    public abstract class StringChunkerCore : TextChunkerCore { public StringChunkerCore(int capacity) : base(ChunkerKind.String, capacity, false) { } }
    public class StringDictChunkerCore : TextChunkerCore
    {
        public StringDictChunkerCore(int capacity, bool indexNulls) : base(ChunkerKind.StringDict, capacity, indexNulls) { }

        /// <summary>
        /// The cast passes a null element on to InsertVal(string) and from there to InsertNull; a
        /// non-string value throws InvalidCastException.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool InsertVal(object val) { return InsertVal((string)val); }
    }

    public partial class ManagedStringChunker { public ManagedStringChunker(int capacity) : base(capacity) { } }
    public partial class ManagedStringDictChunker { public ManagedStringDictChunker(int capacity, bool indexNulls) : base(capacity, indexNulls) { } }
    public partial class ManagedPrismTimestampChunker { public ManagedPrismTimestampChunker(int capacity) : base(capacity) { } }
    public partial class ManagedPrismTimestampDictChunker { public ManagedPrismTimestampDictChunker(int capacity, bool indexNulls) : base(capacity, indexNulls) { } }
}

namespace UnmanagedWrapper
{
    public partial class IntChunkerBase { public IntChunkerBase(int capacity) : base(capacity) { } }
    public partial class UIntChunkerBase { public UIntChunkerBase(int capacity) : base(capacity) { } }
    public partial class CharChunkerBase { public CharChunkerBase(int capacity) : base(capacity) { } }
    public partial class UCharChunkerBase { public UCharChunkerBase(int capacity) : base(capacity) { } }
    public partial class ShortChunkerBase { public ShortChunkerBase(int capacity) : base(capacity) { } }
    public partial class UShortChunkerBase { public UShortChunkerBase(int capacity) : base(capacity) { } }
    public partial class LongChunkerBase { public LongChunkerBase(int capacity) : base(capacity) { } }
    public partial class ULongChunkerBase { public ULongChunkerBase(int capacity) : base(capacity) { } }
    public partial class DoubleChunkerBase { public DoubleChunkerBase(int capacity) : base(capacity) { } }
    public partial class DateTimeChunkerBase { public DateTimeChunkerBase(int capacity) : base(capacity) { } }
    public partial class IntDictChunkerBase { public IntDictChunkerBase(int capacity, bool indexNulls) : base(capacity, indexNulls) { } }
    public partial class ShortDictChunkerBase { public ShortDictChunkerBase(int capacity, bool indexNulls) : base(capacity, indexNulls) { } }
    public partial class CharDictChunkerBase { public CharDictChunkerBase(int capacity, bool indexNulls) : base(capacity, indexNulls) { } }
    public partial class LongDictChunkerBase { public LongDictChunkerBase(int capacity, bool indexNulls) : base(capacity, indexNulls) { } }

    public abstract unsafe partial class ManagedDecimalChunker
    {
        /// <summary>Frees the native decimal chunker once.</summary>
        public void Destroy()
        {
            // Follows the same once-only pattern as ChunkerCore.Destroy. The decimal chunker
            // pointer is cast to ChunkerBase* so the shared DestroyChunker call can free it.
            if (_decimalChunker != null)
            {
                Module1.DestroyChunker((ChunkerBase*)_decimalChunker);
                _decimalChunker = null;
            }
        }
    }
}

namespace UnmanagedWrapper
{
    public partial class ManagedDoubleChunker { public ManagedDoubleChunker(int capacity) : base(capacity) { } }
}
