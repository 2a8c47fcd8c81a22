// Stand-in for Unity.IO.Compression (the Deflate/GZip port for Unity).
namespace Unity.IO.Compression
{
    public enum CompressionMode
    {
        Decompress = 0,
        Compress = 1
    }
}
