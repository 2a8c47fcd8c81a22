// Stand-in for Unity.IO.Compression (the Deflate/GZip port for Unity).
using System.IO;

namespace Unity.IO.Compression
{
    /// Reads or writes raw deflate data (RFC 1951) through System.IO.Compression.DeflateStream. Disposing it ends the
    /// compressed data and closes the underlying stream unless leaveOpen was set.
    public class DeflateStream : Stream
    {
        readonly System.IO.Compression.DeflateStream inner;

        public DeflateStream(Stream stream, CompressionMode mode) : this(stream, mode, false)
        {
        }

        public DeflateStream(Stream stream, CompressionMode mode, bool leaveOpen)
        {
            inner = new System.IO.Compression.DeflateStream(stream, (System.IO.Compression.CompressionMode)mode, leaveOpen);
        }

        public override bool CanRead { get { return inner.CanRead; } }
        public override bool CanWrite { get { return inner.CanWrite; } }
        public override bool CanSeek { get { return false; } }
        public override long Length { get { throw new System.NotSupportedException(); } }
        public override long Position { get { throw new System.NotSupportedException(); } set { throw new System.NotSupportedException(); } }
        public override void Flush() { inner.Flush(); }
        public override int Read(byte[] buffer, int offset, int count) { return inner.Read(buffer, offset, count); }
        public override void Write(byte[] buffer, int offset, int count) { inner.Write(buffer, offset, count); }
        public override long Seek(long offset, SeekOrigin origin) { throw new System.NotSupportedException(); }
        public override void SetLength(long value) { throw new System.NotSupportedException(); }

        protected override void Dispose(bool disposing)
        {
            if (disposing) inner.Dispose();
            base.Dispose(disposing);
        }
    }
}
