/*
 * Produces a 64-bit fingerprint of a file as 16 hex digits, computed on a worker thread while a
 * coroutine waits. Most files hash their length plus the first and last 64 KiB. ISO files instead
 * hash their length plus 128 samples spread over the file by ReadPart. Every path fills one 128
 * KiB buffer and sums it as little-endian 64-bit words that wrap on overflow.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Threading;

namespace Assets.Scripts.Helpers
{
    public static class HashHelper
    {
        /// <summary>
        /// Buffer size in bytes, equal to two ChunkSize reads.
        /// </summary>
        private const int HashBufferSize = 131072;
        private const int ChunkSize = 65536;

        /// <summary>
        /// A missing file reports null at once. Otherwise onresult gets the hex hash after the
        /// worker finishes.
        /// </summary>
        public static IEnumerator ComputeHash(string filenameToCompute, Action<string> onresult)
        {
            if (!File.Exists(filenameToCompute))
            {
                onresult(null);
                yield break;
            }

            string result = null;
            // The file is read and hashed off the main thread. result is written there and read
            // only after the wait loop.
            var thread = new ThreadedMethod(() =>
            {
                using (Stream stream = File.OpenRead(filenameToCompute))
                {
                    var extension = Path.GetExtension(filenameToCompute);
                    ulong hash = extension != null && extension.ToLowerInvariant() == ".iso"
                        ? ComputeIsoHash(stream, 6)
                        : ComputeHash(stream);
                    result = ToHexadecimal(hash);
                }
            }, null);

            // Yields once per frame until the worker reports it is done.
            while (thread.WaitThreadOver().MoveNext())
            {
                yield return null;
            }

            // Blocks the calling thread for 200 ms before reporting.
            Thread.Sleep(200);
            if (onresult != null)
            {
                onresult(result);
            }
        }

        private static ulong ComputeHash(Stream input)
        {
            if (input == null)
            {
                return 0;
            }

            // The length seeds the sum, so files with equal sampled bytes but different sizes
            // still differ.
            ulong hash = (ulong)input.Length;
            var buffer = new byte[HashBufferSize];

            // For a file under 64 KiB both reads start at 0 and copy the same bytes, and unfilled
            // bytes stay zero.
            input.Read(buffer, 0, ChunkSize);
            input.Position = Math.Max(0, input.Length - ChunkSize);
            input.Read(buffer, ChunkSize, ChunkSize);

            int index = 0;
            while (index < HashBufferSize)
            {
                // Reads eight bytes little-endian per step, so 131072 bytes give 16384 additions.
                hash += buffer[index++] | (ulong)buffer[index++] << 8 | (ulong)buffer[index++] << 16 | (ulong)buffer[index++] << 24
                        | (ulong)buffer[index++] << 32 | (ulong)buffer[index++] << 40 | (ulong)buffer[index++] << 48 | (ulong)buffer[index++] << 56;
            }
            return hash;
        }

        private static ulong ComputeIsoHash(Stream input, int prof = 0)
        {
            if (input == null)
            {
                return 0;
            }

            ulong hash = (ulong)input.Length;
            var buffer = new byte[HashBufferSize];

            // Files under 128 KiB use the plain head and tail hash.
            if (hash < HashBufferSize)
            {
                return ComputeHash(input);
            }

            // The sample size halves for each level. Starting at 64 KiB with prof 6 it becomes
            // 1024 bytes, and prof is capped once the size reaches 1.
            int sampleSize = HashBufferSize / 2;
            int depth = 0;
            for (int i = 0; i < prof; i++)
            {
                sampleSize /= 2;
                depth++;
                if (sampleSize == 1)
                {
                    prof = depth;
                    break;
                }
            }

            // Level 0 reads 2 samples and level d reads 2^d. Depth 6 gives 128 samples of 1024
            // bytes, which fills the buffer exactly.
            ReadPart(0, input.Length, buffer, sampleSize, input, 0, prof, 0, true);

            int index = 0;
            while (index < HashBufferSize)
            {
                hash += buffer[index++] | (ulong)buffer[index++] << 8 | (ulong)buffer[index++] << 16 | (ulong)buffer[index++] << 24
                        | (ulong)buffer[index++] << 32 | (ulong)buffer[index++] << 40 | (ulong)buffer[index++] << 48 | (ulong)buffer[index++] << 56;
            }
            return hash;
        }

        /// <summary>
        /// Recursively reads one sample per node into buf at readOffset and returns the advanced
        /// offset. Children split at end / 2, and left children always start at 0.
        /// </summary>
        private static int ReadPart(long start, long end, byte[] buf, int sampleSize, Stream input, int readOffset, int targetProf, int currProf, bool left)
        {
            if (currProf > targetProf)
            {
                return readOffset;
            }

            // The root reads both the start and the end of the range.
            if (currProf == 0)
            {
                input.Position = Math.Max(0, start);
                input.Read(buf, readOffset, sampleSize);
                readOffset += sampleSize;

                input.Position = Math.Max(0, end - sampleSize);
                input.Read(buf, readOffset, sampleSize);
                readOffset += sampleSize;
            }
            else if (left)
            {
                // A left child reads the sample ending at its end, which is half the parent's end.
                input.Position = Math.Max(0, end - sampleSize);
                input.Read(buf, readOffset, sampleSize);
                readOffset += sampleSize;
            }
            else
            {
                // A right child reads the sample starting at its start, which is half the parent's
                // end.
                input.Position = Math.Max(0, start);
                input.Read(buf, readOffset, sampleSize);
                readOffset += sampleSize;
            }

            readOffset = ReadPart(0, end / 2, buf, sampleSize, input, readOffset, targetProf, currProf + 1, true);
            return ReadPart(end / 2, end, buf, sampleSize, input, readOffset, targetProf, currProf + 1, false);
        }

        /// <summary>
        /// Writes the highest byte first with lowercase digits, so 255 gives "00000000000000ff".
        /// </summary>
        public static string ToHexadecimal(ulong l)
        {
            var builder = new StringBuilder();
            for (int shift = 56; shift >= 0; shift -= 8)
            {
                builder.Append((l >> shift & 0xFF).ToString("x2"));
            }
            return builder.ToString();
        }

        /// <summary>
        /// Only 40-character strings pass. Null or any other length, including ToHexadecimal's 16
        /// characters, gives null.
        /// </summary>
        public static string GetIfHash(string hash)
        {
            if (hash == null)
            {
                return null;
            }
            if (hash.Length == 40)
            {
                return hash;
            }
            return null;
        }
    }
}
