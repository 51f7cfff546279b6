/*
 * Compresses a string into GZip bytes by passing it through a writer and a GZipStream into a
 * memory stream.
 */
using System.IO;
using Unity.IO.Compression;

namespace TalreLin.Numbers.Utils.Save
{
    public class GZipEncoder : IEncoder
    {
        public byte[] Encode(string Data)
        {
            byte[] compressedData;

            using (MemoryStream stream = new MemoryStream())
            {
                using (GZipStream gzipStream = new GZipStream(stream, CompressionMode.Compress))
                {
                    using (StreamWriter writer = new StreamWriter(gzipStream))
                    {
                        writer.Write(Data);
                        writer.Flush();
                    }
                }

                // The bytes are read only after the GZipStream is disposed, so its final block and
                // trailer are already in the buffer. MemoryStream.ToArray still works after the
                // stream is closed.
                compressedData = stream.ToArray();
            }

            return compressedData;
        }
    }
}
