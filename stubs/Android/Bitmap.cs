// Stand-in for Android.Graphics.Bitmap of the Android platform (Mono.Android): a bitmap of ARGB pixels
// that can be written out as a PNG.
using System.IO;
using System.IO.Compression;

namespace Android.Graphics
{
    public sealed class Bitmap
    {
        public enum CompressFormat
        {
            Png
        }

        private readonly int[] _pixels;

        private readonly int _width;
        private readonly int _height;

        private Bitmap(int[] colors, int width, int height)
        {
            _pixels = (int[])colors.Clone();
            _width = width;
            _height = height;
        }

        /// <summary>A bitmap from width * height colours, row by row, each 0xAARRGGBB.</summary>
        public static Bitmap CreateBitmap(int[] colors, int width, int height)
        {
            return new Bitmap(colors, width, height);
        }

        /// <summary>
        /// Writes the bitmap to the stream as a PNG (8-bit RGBA, no interlace). PNG is lossless, so
        /// quality is not used. The stream is left open, positioned after the image.
        /// </summary>
        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            stream.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);

            var header = new byte[13];
            BigEndian(header, 0, (uint)_width);
            BigEndian(header, 4, (uint)_height);
            header[8] = 8;   // bit depth
            header[9] = 6;   // colour type: RGBA
            // compression 0, filter method 0, interlace 0
            Chunk(stream, "IHDR", header);

            // Each row: filter type 0 (none), then R G B A for each pixel.
            var raw = new byte[_height * (1 + _width * 4)];
            int p = 0;
            for (int y = 0; y < _height; y++)
            {
                raw[p++] = 0;
                for (int x = 0; x < _width; x++)
                {
                    int c = _pixels[y * _width + x];
                    raw[p++] = (byte)(c >> 16);
                    raw[p++] = (byte)(c >> 8);
                    raw[p++] = (byte)c;
                    raw[p++] = (byte)(c >> 24);
                }
            }
            Chunk(stream, "IDAT", Zlib(raw));
            Chunk(stream, "IEND", new byte[0]);
            return true;
        }

        /// <summary>zlib format: 2-byte header, the deflate data, Adler-32 of the raw bytes.</summary>
        private static byte[] Zlib(byte[] raw)
        {
            var output = new MemoryStream();
            output.WriteByte(0x78);
            output.WriteByte(0x9C);
            using (var deflate = new DeflateStream(output, CompressionLevel.Optimal, true))
            {
                deflate.Write(raw, 0, raw.Length);
            }
            uint a = 1, b = 0;
            foreach (byte v in raw)
            {
                a = (a + v) % 65521;
                b = (b + a) % 65521;
            }
            var adler = new byte[4];
            BigEndian(adler, 0, (b << 16) | a);
            output.Write(adler, 0, 4);
            return output.ToArray();
        }

        /// <summary>length, type, data, CRC-32 of type and data.</summary>
        private static void Chunk(Stream stream, string type, byte[] data)
        {
            var buffer = new byte[12 + data.Length];
            BigEndian(buffer, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++)
                buffer[4 + i] = (byte)type[i];
            System.Array.Copy(data, 0, buffer, 8, data.Length);
            BigEndian(buffer, 8 + data.Length, Crc32(buffer, 4, 4 + data.Length));
            stream.Write(buffer, 0, buffer.Length);
        }

        private static uint Crc32(byte[] bytes, int offset, int count)
        {
            uint crc = 0xFFFFFFFF;
            for (int i = offset; i < offset + count; i++)
            {
                crc ^= bytes[i];
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            return crc ^ 0xFFFFFFFF;
        }

        private static void BigEndian(byte[] buffer, int offset, uint value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }
    }
}
