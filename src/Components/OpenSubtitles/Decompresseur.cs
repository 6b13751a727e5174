/*
 * Unpacks gzip data into a byte array by reading the Ionic.Zlib GZipStream in 4096-byte chunks and
 * appending each chunk to a MemoryStream until Read returns 0. The scraper uses it on the subtitle
 * payload after Base64 decoding.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace Assets.Scripts.Components.OpenSubtitles
{
    static class Decompresseur
    {
        public static byte[] Decompress(byte[] gzip)
        {
            // Create a GZIP stream with decompression mode.
            // ... Then create a buffer and write into while reading from the GZIP stream.
            using (Ionic.Zlib.GZipStream stream = new Ionic.Zlib.GZipStream(new MemoryStream(gzip), Ionic.Zlib.CompressionMode.Decompress))
            {
                const int size = 4096;
                byte[] buffer = new byte[size];
                using (MemoryStream memory = new MemoryStream())
                {
                    int count = 0;
                    do
                    {
                        count = stream.Read(buffer, 0, size);
                        // A read of 0 marks the end of the stream; a partial chunk copies only the
                        // count bytes actually read.
                        if (count > 0)
                        {
                            memory.Write(buffer, 0, count);
                        }
                    }
                    while (count > 0);
                    return memory.ToArray();
                }
            }
        }


    }

}
