// Stand-in for Unity.IO.Compression (the Deflate/GZip port for Unity).
using System.IO;

namespace Unity.IO.Compression
{
    /// Hands every call on to the System.IO.Compression stream it wraps.
    public abstract class WrappedStream : Stream
    {
        readonly Stream inner;
        protected WrappedStream(Stream inner) { this.inner = inner; }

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

    /// Gzip data (RFC 1952). Disposing it ends the data and closes the stream unless leaveOpen was set.
    public class GZipStream : WrappedStream
    {
        public GZipStream(Stream stream, CompressionMode mode) : this(stream, mode, false) { }
        public GZipStream(Stream stream, CompressionMode mode, bool leaveOpen)
            : base(new System.IO.Compression.GZipStream(stream, (System.IO.Compression.CompressionMode)mode, leaveOpen)) { }
    }

    /// Raw deflate data (RFC 1951).
    public class DeflateStream : WrappedStream
    {
        public DeflateStream(Stream stream, CompressionMode mode) : this(stream, mode, false) { }
        public DeflateStream(Stream stream, CompressionMode mode, bool leaveOpen)
            : base(new System.IO.Compression.DeflateStream(stream, (System.IO.Compression.CompressionMode)mode, leaveOpen)) { }
    }
}
