/*
 * Computes SHA-1 hashes and returns them as 40-character lowercase hexadecimal strings. The
 * overloads differ only in how the input becomes bytes: one byte per character, the platform
 * default encoding, a byte array, or a stream.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Assets.Scripts.Framework
{

	public class Sha1Helper
	{
        public static string ComputeSHA1FromASCII(string text)
        {
			if (text == null)
            {
                return null;
			}
			// Each char becomes one byte, so "A" hashes byte 0x41; Convert.ToByte throws
			// OverflowException for any character above 255.
			byte[] bytes = new byte[text.Length];
            for (int i = 0; i < text.Length; i++)
            {
				bytes[i] = Convert.ToByte(text[i]);
            }

            byte[] data = new SHA1Managed().ComputeHash(bytes);

			string output = "";
            foreach (byte b in data)
            {
                // {0:x2} pads each byte to two lowercase hex digits, so 0x0A becomes "0a".
                output += string.Format("{0:x2}", b);
            }

			return output;
        }

		public static string ComputeSHA1FromUTF8(string text)
        {
			if (text == null)
            {
                return null;
			}

			var sha = new System.Security.Cryptography.SHA1Managed();
            // Bytes come from Encoding.Default, whose mapping of non-ASCII characters depends on
            // the platform.
            var bytes = System.Text.Encoding.Default.GetBytes(text);
            var hash = sha.ComputeHash(bytes);
            var hashstring = "";
            foreach (var x in hash)
            {
                hashstring += string.Format("{0:x2}", x);
            }

			return hashstring;
        }

		public static string ComputeSHA1(byte[] datatobyte)
        {
            byte[] data = new SHA1Managed().ComputeHash(datatobyte);

            string output = "";
            foreach (byte b in data)
            {
                output += string.Format("{0:x2}", b);
            }

            return output;
        }

        public static string ComputeSHA1(Stream datatobyte)
        {
            // Hashes from the stream's current position to its end.
            byte[] data = new SHA1Managed().ComputeHash(datatobyte);

            string output = "";
            foreach (byte b in data)
            {
                output += string.Format("{0:x2}", b);
            }

            return output;
        }
     }

}
