// Stand-in for Unity.IO.Compression (the Deflate/GZip port for Unity).
using System.IO;

namespace Unity.IO.Compression
{
    /// Reads or writes gzip data (RFC 1952) through System.IO.Compression.GZipStream. Disposing it ends the
    /// compressed data and closes the underlying stream unless leaveOpen was set.
    public class GZipStream : Stream
    {
        readonly System.IO.Compression.GZipStream inner;

        public GZipStream(Stream stream, CompressionMode mode) : this(stream, mode, false)
        {
        }

        public GZipStream(Stream stream, CompressionMode mode, bool leaveOpen)
        {
            inner = new System.IO.Compression.GZipStream(stream, (System.IO.Compression.CompressionMode)mode, leaveOpen);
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
