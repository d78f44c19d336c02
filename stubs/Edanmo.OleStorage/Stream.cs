// Stand-in for Edanmo.OleStorage: a stream element (IStream) of a storage.
using System.IO;
using Mcdf = OpenMcdf;

namespace Edanmo.OleStorage
{
    public class Stream : System.IO.Stream
    {
        private Mcdf.CfbStream inner;

        internal Stream(Mcdf.CfbStream inner, Storage parent)
        {
            this.inner = inner;
            Parent = parent;
        }

        /// <summary>Description of the stream element (name, size, times).</summary>
        public StatStg Stat
        {
            get
            {
                Mcdf.EntryInfo e = Inner.EntryInfo;
                return new StatStg(e.Name, StatStg.ElementType.Stream, Inner.Length, e.CreationTime, e.ModifiedTime);
            }
        }

        /// <summary>The storage that holds the stream; null once the stream is closed.</summary>
        public Storage Parent { get; private set; }

        private Mcdf.CfbStream Inner
        {
            get
            {
                if (inner == null)
                    throw new System.ObjectDisposedException("Stream");
                return inner;
            }
        }

        public override bool CanRead { get { return inner != null && inner.CanRead; } }
        public override bool CanSeek { get { return inner != null && inner.CanSeek; } }
        public override bool CanWrite { get { return inner != null && inner.CanWrite; } }
        public override long Length { get { return Inner.Length; } }

        public override long Position
        {
            get { return Inner.Position; }
            set { Inner.Position = value; }
        }

        public override void Flush() { Inner.Flush(); }
        public override int Read(byte[] buffer, int offset, int count) { return Inner.Read(buffer, offset, count); }
        public override long Seek(long offset, SeekOrigin origin) { return Inner.Seek(offset, origin); }
        public override void SetLength(long value) { Inner.SetLength(value); }
        public override void Write(byte[] buffer, int offset, int count) { Inner.Write(buffer, offset, count); }

        protected override void Dispose(bool disposing)
        {
            if (disposing && inner != null)
            {
                inner.Flush();
                inner.Dispose();
            }
            inner = null;
            Parent = null;
            base.Dispose(disposing);
        }
    }
}
