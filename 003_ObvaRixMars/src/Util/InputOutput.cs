/*
 * Copies streams through a buffer of the given size. CopyTo reads until Read returns 0 and writes
 * each chunk, and ToArray gathers the whole source into a byte array. Neither method rewinds or
 * closes the streams, and a size of 0 copies nothing.
 */
using System.IO;

namespace ObvaRix.Mars.Util
{
    public static class InputOutput
    {
        private const int InternalBufferSize = 16*1024; // 16Kb

        public static void CopyTo(Stream src, Stream dst, int size = InternalBufferSize)
        {
            var internalBuffer = new byte[size];
            int bytesRead;
            while ((bytesRead = src.Read(internalBuffer, 0, internalBuffer.Length)) > 0)
            {
                dst.Write(internalBuffer, 0, bytesRead);
            }
        }

        public static byte[] ToArray(Stream src, int size = InternalBufferSize)
        {
            var ms = new MemoryStream();
            CopyTo(src, ms, size);
            return ms.ToArray();
        }
    }
}
