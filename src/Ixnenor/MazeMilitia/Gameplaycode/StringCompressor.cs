/*
 * Compresses strings to smaller strings and restores them, in two formats that cannot be mixed.
 * Zip and UnZip keep only the low byte of each char, run raw Deflate, and map each output byte
 * back to one char, so the result holds chars 0–255 rather than printable text. CompressString and
 * DecompressString encode UTF-8, gzip it, prefix the uncompressed byte length as four bytes, and
 * return Base64. Each decompressor only reads what its own compressor writes.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public static class StringCompressor
    {

        #region String
        public static string Zip(string value)
        {
            byte[] input = new byte[value.Length];
            int index = 0;
            foreach (char c in value.ToCharArray())
            {
                // The explicit cast keeps only the low 8 bits, so a char above 255 loses its high
                // byte and UnZip returns a different char.
                input[index++] = (byte)c;
            }

            MemoryStream ms = new MemoryStream();



            var compressor = new Unity.IO.Compression.DeflateStream(ms, Unity.IO.Compression.CompressionMode.Compress);
            compressor.Write(input, 0, input.Length);
            // Closing flushes the final Deflate block into ms; calling ToArray before this would
            // miss the trailing data. ToArray still works on the MemoryStream after it is closed.
            compressor.Close();

            input = ms.ToArray();
            StringBuilder sb = new StringBuilder(input.Length);

            foreach (byte b in input)
            {
                sb.Append((char)b);
            }

            ms.Close();
            compressor.Dispose();
            ms.Dispose();
            return sb.ToString();
        }
        public static string UnZip(string value)
        {

            byte[] input = new byte[value.Length];
            int index = 0;
            foreach (char c in value.ToCharArray())
            {
                input[index++] = (byte)c;
            }

            var ms = new MemoryStream(input);
            var decompressor = new Unity.IO.Compression.DeflateStream(ms, Unity.IO.Compression.CompressionMode.Decompress);

            var output = new MemoryStream();
            byte[] chunk = new byte[4096];
            int readed;
            // Reads in 4096-byte chunks until Read returns 0, so the output size need not be known
            // in advance.
            while ((readed = decompressor.Read(chunk, 0, chunk.Length)) > 0)
            {
                output.Write(chunk, 0, readed);
            }
            input = output.ToArray();
            output.Dispose();

            StringBuilder sb = new StringBuilder(input.Length);
            for (int i = 0; i < input.Length; i++)
            {
                sb.Append((char)input[i]);
            }


            decompressor.Close();
            ms.Close();
            decompressor.Dispose();
            ms.Dispose();
            return sb.ToString();
        }
        #endregion
        #region New Compression
        public static string CompressString(string text)
        {
            byte[] buffer = UTF8Encoding.UTF8.GetBytes(text);

            var memoryStream = new MemoryStream();
            // leaveOpen is true so memoryStream stays usable after the gzip stream is disposed,
            // which is what writes the gzip trailer.
            using (var gZipStream = new Unity.IO.Compression.GZipStream(memoryStream, Unity.IO.Compression.CompressionMode.Compress, true))
            {
                gZipStream.Write(buffer, 0, buffer.Length);
            }

            // Writing left the position at the end; without the rewind, Read would copy nothing.
            memoryStream.Position = 0;

            var compressedData = new byte[memoryStream.Length];
            memoryStream.Read(compressedData, 0, compressedData.Length);

            // Layout is four length bytes, then gzip data. For "hello", the prefix holds 5, in
            // this machine's byte order from BitConverter.
            var gZipBuffer = new byte[compressedData.Length + 4];
            System.Buffer.BlockCopy(compressedData, 0, gZipBuffer, 4, compressedData.Length);
            System.Buffer.BlockCopy(System.BitConverter.GetBytes(buffer.Length), 0, gZipBuffer, 0, 4);
            return System.Convert.ToBase64String(gZipBuffer);
        }
        public static string DecompressString(string compressedText)
        {
            byte[] gZipBuffer = System.Convert.FromBase64String(compressedText);
            using (var memoryStream = new MemoryStream())
            {
                // The length prefix sizes the output buffer exactly, so the buffer never has to
                // grow.
                int dataLength = System.BitConverter.ToInt32(gZipBuffer, 0);
                memoryStream.Write(gZipBuffer, 4, gZipBuffer.Length - 4);

                var buffer = new byte[dataLength];

                // Rewinds after writing so the gzip stream reads from the first compressed byte.
                memoryStream.Position = 0;
                using (var gZipStream = new Unity.IO.Compression.GZipStream(memoryStream, Unity.IO.Compression.CompressionMode.Decompress))
                {
                    int offset = 0;
                    int read;
                    // Stops when the buffer is full or the stream ends. Bytes not filled stay zero
                    // and decode as NUL chars.
                    while (offset < buffer.Length && (read = gZipStream.Read(buffer, offset, buffer.Length - offset)) > 0)
                    {
                        offset += read;
                    }
                }

                return UTF8Encoding.UTF8.GetString(buffer);
            }
        }
        #endregion

    }


}
