/*
 * Managed wrappers around native column chunkers, which collect typed values into a native BAT
 * chunk, and around the chunk pointer they produce. ManagedChunker sets the shared contract:
 * values go in through InsertVal, InsertVals or InsertNull, IsChunkFull and the count methods
 * report progress, and FinishChunk returns a ManagedBATChunk whose raw pointer can be passed on as
 * an IntPtr. Every Dispose override here calls the native Destroy and then the base cleanup on an
 * explicit Dispose, and skips Destroy on the finalizer-driven path. A few chunkers add bulk-insert
 * overrides that cast the object argument to a typed array and insert it value by value.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.ExceptionServices;


namespace UnmanagedWrapper
{
    public partial class ManagedBATChunk
    {
        /// <summary>
        /// Native chunk this wrapper exposes; it is set by the constructor and read back by
        /// UnmanagedChunkPointer.
        /// </summary>
        unsafe protected BATChunk* _chunk;

        /// <summary>
        /// Stores the pointer as given, with no null check and no copy of the chunk, so the chunk
        /// memory must stay valid for as long as the pointer is used.
        /// </summary>
        public unsafe ManagedBATChunk(BATChunk* chunk)
        {
            _chunk = chunk;
        }

        /// <summary>
        /// Exposes the chunk address as an IntPtr so callers without unsafe code can pass it on; a
        /// null _chunk comes out as IntPtr.Zero.
        /// </summary>
        public virtual unsafe IntPtr UnmanagedChunkPointer
        {
            get
            {
                IntPtr chunkPointer = new IntPtr((void*)_chunk);
                return chunkPointer;
            }
        }
    }

    /// <summary>
    /// Type-independent contract that lets callers fill chunks of any column type through object
    /// arguments and bool results.
    /// </summary>
    public abstract class ManagedChunker : IDisposable
    {
        /// <summary>
        /// Bool results are marshalled as a single byte (U1), the size of a native one-byte bool,
        /// instead of the four-byte default used for bool.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public abstract bool IsChunkFull();
        /// <summary>
        /// Returns the wrapper around the finished native chunk; how the chunker's state changes
        /// after this is up to each implementation.
        /// </summary>
        public abstract ManagedBATChunk FinishChunk();
        [return: MarshalAs(UnmanagedType.U1)]
        public abstract bool InsertVal(object val);
        /// <summary>
        /// The batch is typed as object so one signature fits every value type; overrides cast it
        /// to their concrete array type, so passing the wrong array type throws
        /// InvalidCastException.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public abstract bool InsertVals(object vals);
        [return: MarshalAs(UnmanagedType.U1)]
        public abstract bool InsertNull();
        public abstract int ChunkSize();
        public abstract long ValueCount();
        [return: MarshalAs(UnmanagedType.U1)]
        public abstract bool NoNil();
        /// <summary>
        /// The base cleanup hook does nothing; overrides release their native state and then call
        /// it.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
        }

        /// <summary>
        /// Runs the disposing path, then SuppressFinalize removes the object from finalization so
        /// the cleanup is not run again by the finalizer thread.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }


    public partial class IntChunkerBase : IntChunkerCore
    {
        /// <summary>
        /// The attribute lets this method's try/finally observe corrupted-state exceptions, such as
        /// access violations raised inside the native Destroy, on runtimes that honour it.
        /// </summary>
        [HandleProcessCorruptedStateExceptions()]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Only an explicit Dispose calls Destroy; the finalizer path skips the native destroy
            // and goes straight to the base cleanup.
            if (disposing)
            {
                try
                {
                    this.Destroy();
                }

                finally
                {
                    // Being in finally, the base cleanup still runs when Destroy throws, and the
                    // exception then carries on to the caller.
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }


    /// <summary>
    /// Concrete int chunker: its behaviour comes from IntChunkerBase and its core, and the
    /// constructor only forwards capacity.
    /// </summary>
    public class ManagedIntChunker : IntChunkerBase
    {

        public ManagedIntChunker(int capacity) : base(capacity)
        {
        }

    }


    public partial class UIntChunkerBase : UIntChunkerCore
    {
        /// <summary>
        /// Same ordering as the int chunker: native Destroy first on an explicit dispose, base
        /// cleanup in finally, and no Destroy on the finalizer path.
        /// </summary>
        [HandleProcessCorruptedStateExceptions()]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.Destroy();
                }

                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }


    public class ManagedUIntChunker : UIntChunkerBase
    {

        public ManagedUIntChunker(int capacity) : base(capacity)
        {
        }

    }


    public partial class CharChunkerBase : CharChunkerCore
    {
        /// <summary>
        /// Same dispose ordering as the other typed chunker bases.
        /// </summary>
        [HandleProcessCorruptedStateExceptions()]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.Destroy();
                }

                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }


    public class ManagedCharChunker : CharChunkerBase
    {

        public ManagedCharChunker(int capacity) : base(capacity)
        {
        }

    }


    public partial class UCharChunkerBase : UCharChunkerCore
    {
        [HandleProcessCorruptedStateExceptions()]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.Destroy();
                }

                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }


    public class ManagedUCharChunker : UCharChunkerBase
    {

        public ManagedUCharChunker(int capacity) : base(capacity)
        {
        }

    }

    public partial class ShortChunkerBase : ShortChunkerCore
    {
        /// <summary>
        /// Same dispose ordering as the other typed chunker bases.
        /// </summary>
        [HandleProcessCorruptedStateExceptions()]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.Destroy();
                }

                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }

    public class ManagedShortChunker : ShortChunkerBase
    {

        public ManagedShortChunker(int capacity) : base(capacity)
        {
        }

    }

    public partial class UShortChunkerBase : UShortChunkerCore
    {
        [HandleProcessCorruptedStateExceptions()]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.Destroy();
                }

                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }

    public class ManagedUShortChunker : UShortChunkerBase
    {

        public ManagedUShortChunker(int capacity) : base(capacity)
        {
        }

    }


    public partial class LongChunkerBase : NativeChunkerCore
    {
        /// <summary>
        /// Same dispose ordering as the other typed chunker bases.
        /// </summary>
        [HandleProcessCorruptedStateExceptions()]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.Destroy();
                }

                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }


    public class ManagedLongChunker : LongChunkerBase
    {

        public ManagedLongChunker(int capacity) : base(capacity)
        {
        }

    }


    public partial class ULongChunkerBase : ULongChunkerCore
    {
        [HandleProcessCorruptedStateExceptions()]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.Destroy();
                }

                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }


    public class ManagedULongChunker : ULongChunkerBase
    {

        public ManagedULongChunker(int capacity) : base(capacity)
        {
        }

    }


    public partial class DoubleChunkerBase : DoubleChunkerCore
    {
        /// <summary>
        /// Same dispose ordering as the other typed chunker bases; ManagedDoubleChunker inherits
        /// it.
        /// </summary>
        [HandleProcessCorruptedStateExceptions()]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.Destroy();
                }

                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }


    public partial class ManagedDoubleChunker : DoubleChunkerBase
    {

        /// <summary>
        /// Unlike the timestamp chunkers, this keeps going after a rejected value and counts only
        /// accepted ones, then reports success only if all were accepted.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool InsertVals(object vals)
        {
            bool insertResult = false;
            int localcount;
            // The cast needs an object[]; a double[] is not an object[] and throws
            // InvalidCastException, so boxed values must be supplied.
            var valList = (object[])vals;
            localcount = 0;
            //Loop initialization

            int currentIndex = 0;
            if (currentIndex < valList.Length)
            {
                do
                {
                    if (valList[currentIndex] == null)
                        insertResult = this.InsertNull();
                    else
                        insertResult = InsertVal(Convert.ToDouble(valList[currentIndex]));
                    // Rejected values are not counted, which is what the final comparison relies
                    // on.
                    if (insertResult)
                        localcount = localcount + 1;
                    currentIndex = currentIndex + 1;
                } while (currentIndex < valList.Length);
            }


            // True only when every element was accepted: with 3 elements and the second rejected,
            // localcount is 2, not 3, so false. An empty array skips the loop, leaving
            // insertResult at its initial false, so it returns false even though 0 equals 0.
            insertResult = localcount == valList.Length ? insertResult : false;
            return insertResult;
        }



    }

    public abstract partial class ManagedDecimalChunker : ManagedChunker
    {
        /// <summary>
        /// Native decimal chunker this abstract wrapper drives; the Dispose override below releases
        /// native state through Destroy.
        /// </summary>
        unsafe protected DecimalChunker* _decimalChunker;

        /// <summary>
        /// Same dispose ordering as the typed chunker bases.
        /// </summary>
        [HandleProcessCorruptedStateExceptions()]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.Destroy();
                } 
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }



    public partial class ManagedPrismTimestampChunker : NativeChunkerCore
    {

        /// <summary>
        /// Add an amount of bulk data to the chunk
        /// </summary>
        /// <param name="vals"></param>
        /// <returns></returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool InsertVals(object vals)
        {
            // Requires a DateTime[]; any other array type throws InvalidCastException.
            var valList = (DateTime[])vals;

            bool acceptedThisLoop = true;
            //Loop initialization
            int currentIndex = 0;
            if (currentIndex < valList.Length)
            {
                // Stops at the first value InsertVal rejects and returns false: with 5 values and
                // the third rejected, the fourth and fifth are never offered. An empty array skips
                // the loop and returns true.
                while (acceptedThisLoop)
                {
                    acceptedThisLoop = InsertVal(valList[currentIndex]);
                    currentIndex = currentIndex + 1;
                    if (currentIndex >= valList.Length)
                        break;
                }
            }

            return acceptedThisLoop;
        }
        /// <summary>
        /// Same dispose ordering as the typed chunker bases.
        /// </summary>
        [HandleProcessCorruptedStateExceptions()]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.Destroy();
                }

                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }

    }


    public partial class ManagedStringChunker : StringChunkerCore
    {

        /// <summary>
        /// Returns whatever Module1.GetStringChunkerCount reports for the native chunker, reading
        /// the core's _chunker field as a StringChunker pointer.
        /// </summary>
        public unsafe int TailWidth()
        {
            return Module1.GetStringChunkerCount((StringChunker*)_chunker);
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool InsertVal(object val)
        {
            // The cast makes overload resolution pick the string-typed InsertVal instead of this
            // object overload; a null val becomes a null string, and a non-string throws
            // InvalidCastException before any native call.
            return this.InsertVal((string)val);
        }


        [return: MarshalAs(UnmanagedType.U1)]
        public override bool InsertVals(object vals)
        {
            // Same pattern for batches: the string[] cast selects the typed overload and throws
            // for any other array type.
            return this.InsertVals((string[])vals);
        }

        /// <summary>
        /// Same dispose ordering as the typed chunker bases.
        /// </summary>
        [HandleProcessCorruptedStateExceptions()]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.Destroy();
                }

                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }

    }


    public partial class IntDictChunkerBase : IntDictChunkerCore
    {
        [HandleProcessCorruptedStateExceptions()]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.Destroy();
                }

                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }


    public class ManagedIntDictChunker : IntDictChunkerBase
    {
        /// <summary>
        /// indexNulls is marshalled as one byte and passed unchanged, along with capacity, to the
        /// base constructor.
        /// </summary>
        public ManagedIntDictChunker(int capacity, [MarshalAs(UnmanagedType.U1)]bool indexNulls) : base(capacity, indexNulls)
        {
        }

    }

    public partial class ShortDictChunkerBase : ShortDictChunkerCore
    {
        /// <summary>
        /// Same dispose ordering as the typed chunker bases.
        /// </summary>
        [HandleProcessCorruptedStateExceptions()]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.Destroy();
                }

                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }

    public class ManagedShortDictChunker : ShortDictChunkerBase
    {
        public ManagedShortDictChunker(int capacity,  [MarshalAs(UnmanagedType.U1)]bool indexNulls) : base(capacity, indexNulls)
        {
        }

    }


    public partial class CharDictChunkerBase : CharDictChunkerCore
    {
        /// <summary>
        /// Same dispose ordering as the typed chunker bases.
        /// </summary>
        [HandleProcessCorruptedStateExceptions()]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.Destroy();
                }

                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }


    public class ManagedCharDictChunker : CharDictChunkerBase
    {
        public ManagedCharDictChunker(int capacity, [MarshalAs(UnmanagedType.U1)] bool indexNulls) : base(capacity, indexNulls)
        {
        }

    }

    public partial class LongDictChunkerBase : LongDictChunkerCore
    {
        /// <summary>
        /// Same dispose ordering as the typed chunker bases.
        /// </summary>
        [HandleProcessCorruptedStateExceptions()]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.Destroy();
                }

                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }

    public class ManagedLongDictChunker : LongDictChunkerBase
    {
        public ManagedLongDictChunker(int capacity, [MarshalAs(UnmanagedType.U1)]bool indexNulls) : base(capacity, indexNulls)
        {
        }

    }


    public partial class DateTimeChunkerBase : DateTimeChunkerCore
    {
        /// <summary>
        /// Same dispose ordering as the typed chunker bases.
        /// </summary>
        [HandleProcessCorruptedStateExceptions()]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.Destroy();
                }

                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }


    public partial class ManagedPrismTimestampDictChunker : DateTimeDictChunkerCore
    {
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool InsertVals(object vals)
        {
            // Requires a DateTime[]; as in the timestamp chunker, insertion stops at the first
            // rejected value, and an empty array returns true.
            var valList = (DateTime[])vals;

            bool acceptedThisLoop = true;

            //Loop initialization
            int currentIndex = 0;
            if (currentIndex < valList.Length)
            {
                while (acceptedThisLoop)
                {
                    // The ref reads the array slot directly and the post-increment moves the index
                    // first, so currentIndex already points past this value when the end check
                    // runs.
                    ref var value = ref valList[currentIndex++];
                    acceptedThisLoop = InsertVal(value);

                    if (currentIndex >= valList.Length)
                        break;
                }
            }



            return acceptedThisLoop;
        }


        /// <summary>
        /// Same dispose ordering as the typed chunker bases.
        /// </summary>
        [HandleProcessCorruptedStateExceptions()]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.Destroy();
                }

                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }

    }


    public partial class ManagedStringDictChunker : StringDictChunkerCore
    {
        /// <summary>
        /// Returns false for a null or empty path without touching native memory. Otherwise it
        /// copies the path into an ANSI buffer on the native heap, passes it with the initial row
        /// count to Module1.ReadDictChunkerBlock, and frees the buffer once that call returns, so
        /// the native side must not keep the pointer.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool InitLevelDB(string levelDbLocation, long iInitialRowCount)
        {
            IntPtr imLevelDbLocation = new IntPtr();
            if (string.IsNullOrEmpty(levelDbLocation))
                return false;
            imLevelDbLocation = Marshal.StringToHGlobalAnsi(levelDbLocation);
            var res = Module1.ReadDictChunkerBlock((StringDictChunker*)_chunker, (sbyte*)imLevelDbLocation.ToPointer(), iInitialRowCount);
            // when this ptr is no longer needed, free it:
            Marshal.FreeHGlobal(imLevelDbLocation);
            return res;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool InsertVal(string value)
        {
            // Goes straight to the core's InsertVal; because it is virtual, subclasses can
            // override single string inserts.
            return base.InsertVal(value);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool InsertVals(object vals)
        {
            // The native result of the batch insert is passed back to the caller.
            var bInsertVals = (string[])vals;
            // The cast makes the string[] overload handle the batch instead of this object
            // overload.
            return this.InsertVals(bInsertVals);
        }

        /// <summary>
        /// Same dispose ordering as the typed chunker bases.
        /// </summary>
        [HandleProcessCorruptedStateExceptions()]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.Destroy();
                }

                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }
}
