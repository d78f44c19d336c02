/*
 * Connects the managed dimension-table column adders to native column adders.
 * UnmanagedResourceBase implements every ManagedDTColumnAdder query once, against the abstract
 * NativeAdder pointer. Each subclass supplies that pointer from its own typed _dtColumnAdder
 * field, so the query code does not depend on the handle type. Per-file statistics are requested
 * with a ColumnAdderFile value, and the partial classes at the end add, for each adder type, a
 * method that releases the native adder once and clears the field.
 */
using System;
using System.Runtime.InteropServices;

namespace UnmanagedWrapper
{
    /// <summary>
    /// Files of a native column adder, as passed to the Module1 queries.
    /// </summary>
    internal enum ColumnAdderFile
    {
        /// <summary>
        /// Sent as the ordinal: Index is 0, Key 1, Val 2 and KeyTheap 3. Reordering changes which
        /// file a query reads.
        /// </summary>
        Index, Key, Val, KeyTheap
    }

    /// <summary>
    /// Base of the dimension-table column adders that own a native adder: every query of
    /// ManagedDTColumnAdder goes to the native adder the derived class holds.
    /// </summary>
    public abstract unsafe class UnmanagedResourceBase : ManagedDTColumnAdder
    {
        /// <summary>The native adder, whatever its declared type in the derived class.</summary>
        private protected abstract void* NativeAdder { get; }

        /// <summary>
        /// Initialize, FinalizeFile and AddColumnToDT each act on whatever adder NativeAdder
        /// returns at the time of the call, so the subclass's field has to be set before any of
        /// them runs.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Initialize() { return Module1.InitializeColumnAdder(NativeAdder); }
        public override void FinalizeFile() { Module1.FinalizeColumnAdderFile(NativeAdder); }
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool AddColumnToDT() { return Module1.AddColumnAdderColumn(NativeAdder); }
        public override Int64 IndexValueCount() { return Module1.GetColumnAdderIndexValueCount(NativeAdder); }
        public override Int64 DimUniqueCount() { return Module1.GetColumnAdderDimUniqueCount(NativeAdder); }
        /// <summary>
        /// Tail widths are queried for the index, key and value files only; KeyTheap has byte
        /// counts but no tail width.
        /// </summary>
        public override Int32 IndexWriterTailWidth() { return Module1.GetColumnAdderTailWidth(NativeAdder, (int)ColumnAdderFile.Index); }
        public override Int32 KeyWriterTailWidth() { return Module1.GetColumnAdderTailWidth(NativeAdder, (int)ColumnAdderFile.Key); }
        public override Int32 ValWriterTailWidth() { return Module1.GetColumnAdderTailWidth(NativeAdder, (int)ColumnAdderFile.Val); }
        /// <summary>
        /// Bytes written and bytes on disk are separate native queries, each asked for all four
        /// files.
        /// </summary>
        public override Int64 IndexWriterBytesWritten() { return Module1.GetColumnAdderBytesWritten(NativeAdder, (int)ColumnAdderFile.Index); }
        public override Int64 KeyWriterBytesWritten() { return Module1.GetColumnAdderBytesWritten(NativeAdder, (int)ColumnAdderFile.Key); }
        public override Int64 ValWriterBytesWritten() { return Module1.GetColumnAdderBytesWritten(NativeAdder, (int)ColumnAdderFile.Val); }
        public override Int64 KeyWriterBytesWrittenTheap() { return Module1.GetColumnAdderBytesWritten(NativeAdder, (int)ColumnAdderFile.KeyTheap); }
        public override Int64 IndexWriterBytesOnDisk() { return Module1.GetColumnAdderBytesOnDisk(NativeAdder, (int)ColumnAdderFile.Index); }
        public override Int64 KeyWriterBytesOnDisk() { return Module1.GetColumnAdderBytesOnDisk(NativeAdder, (int)ColumnAdderFile.Key); }
        public override Int64 ValWriterBytesOnDisk() { return Module1.GetColumnAdderBytesOnDisk(NativeAdder, (int)ColumnAdderFile.Val); }
        public override Int64 KeyWriterBytesOnDiskTheap() { return Module1.GetColumnAdderBytesOnDisk(NativeAdder, (int)ColumnAdderFile.KeyTheap); }

        /// <summary>A non-owning wrapper over the adder's dictionary writer.</summary>
        public override ManagedDictBATWriter DestDictWriter() { return new ManagedDictBATWriter(Module1.GetColumnAdderDictWriter(NativeAdder)); }
    }

    /// <summary>Adder over a native int column adder.</summary>
    public abstract unsafe class PrimitiveDTColumnAdder : UnmanagedResourceBase
    {
        /// <summary>
        /// Typed handle of this adder. NativeAdder exposes it as void* so the base-class queries
        /// can use it without knowing its type.
        /// </summary>
        protected IntDTColumnAdderHandle* _dtColumnAdder;
        private protected override void* NativeAdder { get { return _dtColumnAdder; } }
    }

    /// <summary>Adder over a native short column adder.</summary>
    public abstract unsafe class KeyedDTColumnAdder : UnmanagedResourceBase
    {
        /// <summary>
        /// Same arrangement with the short handle type; only the declared pointer type differs from
        /// the int adder.
        /// </summary>
        protected ShortDTColumnAdderHandle* _dtColumnAdder;
        private protected override void* NativeAdder { get { return _dtColumnAdder; } }
    }

    public abstract unsafe class CharDTColumnAdderCore : UnmanagedResourceBase
    {
        /// <summary>
        /// Every adder family follows the same pattern: a typed field plus a NativeAdder override
        /// that returns it.
        /// </summary>
        protected OpaqueLongRecord184C* _dtColumnAdder;
        private protected override void* NativeAdder { get { return _dtColumnAdder; } }
    }

    /// <summary>Shared by the long and the timestamp adders.</summary>
    public abstract unsafe class LongDTColumnAdderCore : UnmanagedResourceBase
    {
        /// <summary>
        /// One handle type serves both the long and the timestamp adders, so both reach the native
        /// side through this field.
        /// </summary>
        protected OpaqueLongRecord184A* _dtColumnAdder;
        private protected override void* NativeAdder { get { return _dtColumnAdder; } }
    }

    public abstract unsafe class DoubleDTColumnAdderCore : UnmanagedResourceBase
    {
        protected OpaqueLongRecord184D* _dtColumnAdder;
        private protected override void* NativeAdder { get { return _dtColumnAdder; } }
    }

    public unsafe partial class IntDTColumnAdderBase
    {
        /// <summary>
        /// Releases the native adder only if one is held, then nulls the field, so calling it again
        /// does nothing.
        /// </summary>
        void DestroyIntColumnAdder() { if (_dtColumnAdder != null) { Module1.ReleaseColumnAdder(_dtColumnAdder); _dtColumnAdder = null; } }
    }

    public unsafe partial class ShortDTColumnAdderBase
    {
        /// <summary>
        /// Same release-once pattern, for the short adder.
        /// </summary>
        void DestroyShortColumnAdder() { if (_dtColumnAdder != null) { Module1.ReleaseColumnAdder(_dtColumnAdder); _dtColumnAdder = null; } }
    }

    public unsafe partial class CharDTColumnAdderBase
    {
        /// <summary>
        /// Same release-once pattern, for the char adder.
        /// </summary>
        void DestroyCharColumnAdder() { if (_dtColumnAdder != null) { Module1.ReleaseColumnAdder(_dtColumnAdder); _dtColumnAdder = null; } }
    }

    public unsafe partial class LongDTColumnAdderBase
    {
        /// <summary>
        /// Same release-once pattern, for the long adder.
        /// </summary>
        void DestroyLongColumnAdder() { if (_dtColumnAdder != null) { Module1.ReleaseColumnAdder(_dtColumnAdder); _dtColumnAdder = null; } }
    }

    public unsafe partial class DoubleDTColumnAdderBase
    {
        /// <summary>
        /// Same release-once pattern, for the double adder.
        /// </summary>
        void DestroyDoubleColumnAdder() { if (_dtColumnAdder != null) { Module1.ReleaseColumnAdder(_dtColumnAdder); _dtColumnAdder = null; } }
    }

    public unsafe partial class ManagedTimestampDTColumnAdder
    {
        /// <summary>
        /// The timestamp adder releases its handle in the same guarded way.
        /// </summary>
        void DestroyTimestampColumnAdder() { if (_dtColumnAdder != null) { Module1.ReleaseColumnAdder(_dtColumnAdder); _dtColumnAdder = null; } }
    }

    public unsafe partial class ManagedStringDTColumnAdder
    {
        /// <summary>
        /// The string adder keeps its own handle type and its own NativeAdder override, which give
        /// the base-class queries its native adder like the other families.
        /// </summary>
        protected ColumnAdderHandle* _dtColumnAdder;
        private protected override void* NativeAdder { get { return _dtColumnAdder; } }

        /// <summary>Frees the native string adder.</summary>
        void dby() { if (_dtColumnAdder != null) { Module1.ReleaseColumnAdder(_dtColumnAdder); _dtColumnAdder = null; } }
    }
}
