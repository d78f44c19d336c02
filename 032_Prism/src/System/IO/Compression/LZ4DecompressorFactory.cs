/*
 * Picks the 32-bit LZ4 decompressor when pointers are 4 bytes, and the 64-bit one otherwise.
 */
using System.Runtime.CompilerServices;

namespace System.IO.Compression
{
    public static class LZ4DecompressorFactory
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ILZ4Decompressor CreateNew()
        {
            return IntPtr.Size == 4 ? (ILZ4Decompressor) new LZ4Decompressor32() : new LZ4Decompressor64();
        }
    }
}
