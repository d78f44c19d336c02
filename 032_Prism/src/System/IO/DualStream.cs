using System;
using Prism.Runtime.Base.Exceptions;

namespace System.IO
{
    /// <summary>
    /// Provides two streams in which two streams write to the corresponding targets.
    /// Reading is not supported.
    /// </summary>
    public class DualStream:Stream
    {
        private Stream _stream1;
        private Stream _stream2;

        /// <summary>
        /// Both targets are required. Every write goes to a first, then to b.
        /// </summary>
        public DualStream(Stream a, Stream b)
        {
            PrismNullArgumentException.VerifyNotNull(a, "a");
            PrismNullArgumentException.VerifyNotNull(b, "b");

            A = a;
            B = b;
        }

        public Stream A { get { return _stream1; } private set { _stream1 = value; } }
        public Stream B { get { return _stream2; } private set { _stream2 = value; } }

        public override bool CanRead
        {
            // Each capability is reported only when both streams have it.
            get { return A.CanRead && B.CanRead; }
        }

        public override bool CanSeek
        {
            get { return A.CanSeek && B.CanSeek; }
        }

        public override bool CanWrite
        {
            get { return A.CanWrite && B.CanWrite; }
        }

        public override long Length
        {
            // Returns -1 when the two lengths differ, so callers can tell the streams have drifted
            // apart. For example, lengths of 10 and 12 give -1.
            get { return A.Length != B.Length ? -1 : A.Length; }
        }

        public override long Position
        {
            get
            {
                // Returns -1 when the positions diverge. The setter moves both streams to the same
                // value.
                return A.Position != B.Position ? -1 : A.Position;
            }
            set
            {
                A.Position = B.Position = value;
            }
        }

        /// <summary>
        /// Closes both urrent streams and releases any resources
        /// (such as sockets and file handles) associated with the current streams.
        /// </summary>
        public override void Close()
        {
            // Closes a before b. If a throws, b stays open.
            A.Close();
            B.Close();
        }

        /// <summary>
        /// Releases the unmanaged resources used by the Stream
        /// and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                A.Dispose();
                B.Dispose();
            }
        }

        /// <summary>
        /// Clears all buffers for both streams and causes any buffered data to be written
        /// to the underlying devices.
        /// </summary>
        public override void Flush()
        {
            A.Flush();
            B.Flush();
        }

        /// <summary>
        /// NOT SUPPORTED! Reading from dual stream is not supported! Will throw an NotSupportedException!
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="offset"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public override int Read(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException("Reading from dual stream is not supported");
        }

        /// <summary>
        /// Sets the current position for both streams to a specified value.
        /// When positions are diverging: returns -1. Else returns the position of one of both streams.
        /// </summary>
        /// <param name="offset"></param>
        /// <param name="origin"></param>
        /// <returns></returns>
        public override long Seek(long offset, SeekOrigin origin)
        {
            // Both streams are always sought. The result is -1 when they end at different
            // positions. For example, offset 5 from End on lengths 10 and 12 gives 15 and 17, so
            // -1.
            var r = A.Seek(offset, origin);
            var r2 = B.Seek(offset, origin);
            return r != r2 ? -1 : r;
        }

        /// <summary>
        /// Sets the length both streams.
        /// </summary>
        /// <param name="value"></param>
        public override void SetLength(long value)
        {
            A.SetLength(value);
            B.SetLength(value);
        }

        /// <summary>
        /// Writes a block of bytes to both streams and advances the current position
        /// for both streams by the number of bytes written.
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="offset"></param>
        /// <param name="count"></param>
        public override void Write(byte[] buffer, int offset, int count)
        {
            // The write is not atomic. If b throws, a already holds the bytes.
            A.Write(buffer, offset, count);
            B.Write(buffer, offset, count);
        }
    }
}
