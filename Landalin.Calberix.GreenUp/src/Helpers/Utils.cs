/*
 * Reads a stream into a byte array through a MemoryStream, returning null instead of an empty
 * array when the copy produced no bytes.
 */
using System;
using System.IO;

namespace Landalin.Calberix.GreenUp.Helpers
{
    public class Utils
    {
        public static byte[] GetBytesFromStream(Stream stream)
        {
            using (var memoryStream = new MemoryStream())
            {
                // CopyTo reads from the stream's current position to its end, so a stream that has
                // already been read to the end gives null.
                stream.CopyTo(memoryStream);
                if (memoryStream == null || memoryStream.Length == 0)
                {
                    return null;
                }
                var chunks = new byte[memoryStream.Length];
                int numBytesRead;
                while ((numBytesRead = stream.Read(chunks, 0, chunks.Length)) > 0)
                {
                    memoryStream.Write(chunks, 0, numBytesRead);
                }

                return memoryStream.ToArray();
            }
        }
    }
}
