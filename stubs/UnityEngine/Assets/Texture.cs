// Stand-in for UnityEngine's Texture, Texture2D and their enums: sizes and image bytes kept, no GPU.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public enum TextureFormat
	{
		Alpha8 = 1,
		ARGB4444 = 2,
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5,
		RGB565 = 7
	}

	public enum TextureWrapMode
	{
		Repeat = 0,
		Clamp = 1,
		Mirror = 2,
		MirrorOnce = 3
	}

	public class Texture : Object
	{
		protected int m_Width;
		protected int m_Height;

		public virtual int width
		{
			get { return m_Width; }
		}

		public virtual int height
		{
			get { return m_Height; }
		}

		public TextureWrapMode wrapMode { get; set; }
	}

	public sealed class Texture2D : Texture
	{
		private byte[] imageBytes;
		private bool imageIsPng;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
		{
		}

		/// <summary>
		/// The textureFormat and mipChain arguments are ignored here, while Unity uses them for the
		/// pixel layout and mipmaps.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			m_Width = width;
			m_Height = height;
		}

		/// <summary>
		/// Reads only the width and height from a PNG or JPEG header here, while Unity decodes the
		/// pixels.
		/// </summary>
		public bool LoadImage(byte[] data)
		{
			int w, h;
			bool png;
			if (!ReadImageSize(data, out w, out h, out png))
				return false;
			imageBytes = data;
			imageIsPng = png;
			m_Width = w;
			m_Height = h;
			return true;
		}

		/// <summary>
		/// Only drops loaded image bytes here, while Unity copies pixels from the active render
		/// target.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			imageBytes = null;
		}

		/// <summary>
		/// Empty here, while Unity uploads changed pixels to the GPU.
		/// </summary>
		public void Apply()
		{
		}

		/// <summary>
		/// Gives back the loaded PNG bytes, or else a blank transparent RGBA PNG of the current
		/// size, even after a JPEG load, while Unity encodes the real pixels.
		/// </summary>
		public byte[] EncodeToPNG()
		{
			if (imageBytes != null && imageIsPng)
				return (byte[])imageBytes.Clone();
			return WriteBlankPng(m_Width, m_Height);
		}

		private static bool ReadImageSize(byte[] data, out int w, out int h, out bool png)
		{
			w = h = 0;
			png = false;
			if (data == null)
				return false;
			if (data.Length >= 24 && data[0] == 0x89 && data[1] == 0x50 && data[2] == 0x4E && data[3] == 0x47
				&& data[12] == (byte)'I' && data[13] == (byte)'H' && data[14] == (byte)'D' && data[15] == (byte)'R')
			{
				w = ReadBigEndian(data, 16, 4);
				h = ReadBigEndian(data, 20, 4);
				png = true;
				return w > 0 && h > 0;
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
					if (marker == 0xFF)
					{
						i++;
						continue;
					}
					if (marker == 0xD8 || marker == 0x01 || (marker >= 0xD0 && marker <= 0xD7))
					{
						i += 2;
						continue;
					}
					int length = ReadBigEndian(data, i + 2, 2);
					bool startOfFrame = marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC;
					if (startOfFrame)
					{
						h = ReadBigEndian(data, i + 5, 2);
						w = ReadBigEndian(data, i + 7, 2);
						return w > 0 && h > 0;
					}
					if (marker == 0xD9 || marker == 0xDA)
						return false;
					i += 2 + length;
				}
			}
			return false;
		}

		private static int ReadBigEndian(byte[] data, int offset, int count)
		{
			int value = 0;
			for (int i = 0; i < count; i++)
				value = (value << 8) | data[offset + i];
			return value;
		}

		private static byte[] WriteBlankPng(int w, int h)
		{
			w = Math.Max(w, 1);
			h = Math.Max(h, 1);
			byte[] raw;
			using (MemoryStream rows = new MemoryStream())
			{
				using (ZLibStream z = new ZLibStream(rows, CompressionLevel.Fastest, true))
				{
					byte[] row = new byte[1 + w * 4];
					for (int y = 0; y < h; y++)
						z.Write(row, 0, row.Length);
				}
				raw = rows.ToArray();
			}
			using (MemoryStream png = new MemoryStream())
			{
				png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
				byte[] header = new byte[13];
				WriteBigEndian(header, 0, w);
				WriteBigEndian(header, 4, h);
				header[8] = 8;
				header[9] = 6;
				WriteChunk(png, "IHDR", header);
				WriteChunk(png, "IDAT", raw);
				WriteChunk(png, "IEND", new byte[0]);
				return png.ToArray();
			}
		}

		private static void WriteBigEndian(byte[] buffer, int offset, int value)
		{
			buffer[offset] = (byte)(value >> 24);
			buffer[offset + 1] = (byte)(value >> 16);
			buffer[offset + 2] = (byte)(value >> 8);
			buffer[offset + 3] = (byte)value;
		}

		private static void WriteChunk(Stream stream, string type, byte[] data)
		{
			byte[] head = new byte[8];
			WriteBigEndian(head, 0, data.Length);
			for (int i = 0; i < 4; i++)
				head[4 + i] = (byte)type[i];
			stream.Write(head, 0, 8);
			stream.Write(data, 0, data.Length);
			uint crc = 0xFFFFFFFFu;
			crc = Crc(crc, head, 4, 4);
			crc = Crc(crc, data, 0, data.Length);
			byte[] tail = new byte[4];
			WriteBigEndian(tail, 0, (int)(crc ^ 0xFFFFFFFFu));
			stream.Write(tail, 0, 4);
		}

		private static uint Crc(uint crc, byte[] data, int offset, int count)
		{
			for (int i = offset; i < offset + count; i++)
			{
				crc ^= data[i];
				for (int k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
			}
			return crc;
		}
	}
}
