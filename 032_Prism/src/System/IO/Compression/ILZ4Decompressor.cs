namespace System.IO.Compression
{
    /// <summary>
    /// Decodes one raw LZ4 block (no frame header) whose decoded length is known.
    /// </summary>
    public interface ILZ4Decompressor
    {
        byte[] Decompress(byte[] compressed, int decompressedSize);
    }

    /// <summary>
    /// LZ4 block decoder. The 32 and 64 bit flavours give the same output; the factory picks one
    /// by pointer size.
    /// </summary>
    public abstract class LZ4DecompressorBase : ILZ4Decompressor
    {
        public byte[] Decompress(byte[] compressed, int decompressedSize)
        {
            byte[] output = new byte[decompressedSize];
            int ip = 0, op = 0;
            while (ip < compressed.Length)
            {
                int token = compressed[ip++];
                int literals = token >> 4;
                if (literals == 15)
                {
                    int b;
                    do { b = compressed[ip++]; literals += b; } while (b == 255);
                }
                Buffer.BlockCopy(compressed, ip, output, op, literals);
                ip += literals;
                op += literals;
                // The last sequence has literals only.
                if (ip >= compressed.Length)
                {
                    break;
                }

                int offset = compressed[ip] | (compressed[ip + 1] << 8);
                ip += 2;
                int match = token & 15;
                if (match == 15)
                {
                    int b;
                    do { b = compressed[ip++]; match += b; } while (b == 255);
                }
                match += 4;
                if (offset == 0 || offset > op)
                {
                    throw new InvalidDataException("Invalid LZ4 match offset.");
                }
                // Byte by byte, since a match may overlap the bytes it is copying.
                for (int i = 0; i < match; i++, op++)
                {
                    output[op] = output[op - offset];
                }
            }
            return output;
        }
    }

    public class LZ4Decompressor32 : LZ4DecompressorBase
    {
    }

    public class LZ4Decompressor64 : LZ4DecompressorBase
    {
    }
}
