// Stands in for the Unity engine: textures, sprites, materials, shaders, fonts, text assets and audio clips (state only).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0,
    }

    public enum FontStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        BoldAndItalic = 3,
    }

    public enum AudioType
    {
        OGGVORBIS = 14,
    }

    public class ScriptableObject : Object
    {
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }

        public virtual int height { get; set; }
    }

    /// <summary>A texture that keeps the bytes it was loaded from and the size read from their PNG or JPEG header.</summary>
    public class Texture2D : Texture
    {
        private byte[] m_Data;

        public Texture2D(int width, int height)
            : this(width, height, TextureFormat.RGBA32, false)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            // The format and mip chain are ignored and no pixels are stored, unlike Unity; only
            // the size is kept.
            this.width = width;
            this.height = height;
        }

        public bool LoadImage(byte[] data) => this.LoadImage(data, false);

        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            if (data != null && TryReadImageSize(data, out int w, out int h))
            {
                this.m_Data = data;
                this.width = w;
                this.height = h;
                return true;
            }

            this.m_Data = null;
            // Unity also leaves an 8x8 placeholder after a failed load and returns false, but here
            // no pixels are kept, so EncodeToPNG then gives a blank 8x8 PNG.
            this.width = 8;
            this.height = 8;
            return false;
        }

        /// <summary>The loaded PNG bytes, or a blank PNG of the texture's size.</summary>
        public byte[] EncodeToPNG()
        {
            // The loaded PNG bytes are handed back unchanged instead of being encoded from the
            // pixels as Unity does, so a texture loaded from JPEG encodes as blank.
            if (this.m_Data != null && this.m_Data.Length > 8 && this.m_Data[0] == 0x89 && this.m_Data[1] == (byte)'P')
            {
                return this.m_Data;
            }

            return BlankPng(Math.Max(1, this.width), Math.Max(1, this.height));
        }

        /// <summary>
        /// ReadPixels, SetPixels, SetPixel and Apply do nothing here, unlike Unity, so they never
        /// change what EncodeToPNG returns.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public void SetPixels(Color[] colors)
        {
        }

        public void SetPixel(int x, int y, Color color)
        {
        }

        public void Apply()
        {
        }

        internal static bool TryReadImageSize(byte[] data, out int width, out int height)
        {
            width = 0;
            height = 0;
            if (data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
                return true;
            }

            if (data.Length >= 4 && data[0] == 0xFF && data[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < data.Length)
                {
                    if (data[i] != 0xFF)
                    {
                        i++;
                        continue;
                    }

                    byte marker = data[i + 1];
                    int length = (data[i + 2] << 8) | data[i + 3];
                    bool startOfFrame = marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC;
                    if (startOfFrame)
                    {
                        height = (data[i + 5] << 8) | data[i + 6];
                        width = (data[i + 7] << 8) | data[i + 8];
                        return true;
                    }

                    i += 2 + length;
                }
            }

            return false;
        }

        private static byte[] BlankPng(int width, int height)
        {
            using (MemoryStream raw = new MemoryStream())
            {
                using (ZLibStream zlib = new ZLibStream(raw, CompressionLevel.Fastest, true))
                {
                    byte[] row = new byte[1 + width * 4];
                    for (int y = 0; y < height; y++)
                    {
                        zlib.Write(row, 0, row.Length);
                    }
                }

                using (MemoryStream png = new MemoryStream())
                {
                    png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
                    byte[] header = new byte[13];
                    WriteInt(header, 0, width);
                    WriteInt(header, 4, height);
                    header[8] = 8;
                    header[9] = 6;
                    WriteChunk(png, "IHDR", header);
                    WriteChunk(png, "IDAT", raw.ToArray());
                    WriteChunk(png, "IEND", new byte[0]);
                    return png.ToArray();
                }
            }
        }

        private static void WriteInt(byte[] buffer, int offset, int value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        private static void WriteChunk(Stream stream, string type, byte[] data)
        {
            byte[] chunk = new byte[data.Length + 12];
            WriteInt(chunk, 0, data.Length);
            for (int i = 0; i < 4; i++)
            {
                chunk[4 + i] = (byte)type[i];
            }

            Buffer.BlockCopy(data, 0, chunk, 8, data.Length);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < chunk.Length - 4; i++)
            {
                crc ^= chunk[i];
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
                }
            }

            WriteInt(chunk, chunk.Length - 4, (int)~crc);
            stream.Write(chunk, 0, chunk.Length);
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
            : this(width, height, depth, RenderTextureFormat.ARGB32)
        {
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
        }

        public static RenderTexture active { get; set; }

        /// <summary>What cameras last drew into it: lines of text, each in its pixel rect from the upper left (see ScreenText.Render).</summary>
        internal List<KeyValuePair<Rect, List<string>>> m_Drawn { get; } = new List<KeyValuePair<Rect, List<string>>>();

        public bool Create() => true;

        public void Release()
        {
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            // Pivot and pixels per unit are dropped, while Unity keeps them on the sprite.
            return new Sprite { texture = texture, rect = rect, name = texture != null ? texture.name : string.Empty };
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// This always gives a new shader with the name asked for, where Unity returns null for a
        /// shader it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        private readonly System.Collections.Generic.Dictionary<string, object> m_Properties = new System.Collections.Generic.Dictionary<string, object>();

        public Material(Shader shader)
        {
            this.shader = shader;
            this.name = shader != null ? shader.name : string.Empty;
        }

        public Material(Material source)
        {
            this.shader = source.shader;
            this.mainTexture = source.mainTexture;
            this.name = source.name;
            foreach (var property in source.m_Properties)
            {
                this.m_Properties[property.Key] = property.Value;
            }
        }

        public Shader shader { get; set; }

        public Texture mainTexture { get; set; }

        public void SetFloat(string name, float value) => this.m_Properties[name] = value;

        public void SetColor(string name, Color value) => this.m_Properties[name] = value;

        public void EnableKeyword(string keyword) => this.m_Properties[keyword] = true;
    }

    public class Font : Object
    {
    }

    public class TextAsset : Object
    {
        internal TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }

        public override string ToString() => this.text;
    }

    /// <summary>An audio clip: its sample format and, when decoded from a WAV file, its samples.</summary>
    public sealed class AudioClip : Object
    {
        internal float[] m_Samples = new float[0];

        public int channels { get; internal set; } = 1;

        public int frequency { get; internal set; } = 44100;

        public int samples => this.channels == 0 ? 0 : this.m_Samples.Length / this.channels;

        public float length => this.frequency == 0 ? 0f : (float)this.samples / this.frequency;

        public bool GetData(float[] data, int offsetSamples)
        {
            int start = offsetSamples * this.channels;
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = start + i < this.m_Samples.Length ? this.m_Samples[start + i] : 0f;
            }

            return true;
        }
    }
}
