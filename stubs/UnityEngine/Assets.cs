// Stand-in for the Unity engine: textures, clips, fonts, materials and Resources as blank placeholders (no renderer, no audio device).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public class Texture : Object
	{
		protected int w, h;
		public int width { get { return w; } }
		public int height { get { return h; } }
	}

	// Pixels are kept as Colors once a pixel is set; until then the texture reads as clear.
	// LoadImage reads the size from a PNG or JPEG header and keeps the bytes; it decodes no pixels.
	public class Texture2D : Texture
	{
		Color[] pixels;
		public TextureFormat format { get; private set; }
		internal byte[] imageBytes;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			w = width; h = height; this.format = format;
		}

		public bool Resize(int width, int height) { w = width; h = height; pixels = null; return true; }

		Color[] Pixels { get { if (pixels == null || pixels.Length != w * h) pixels = new Color[w * h]; return pixels; } }

		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= w || y >= h) return;
			Pixels[y * w + x] = color;
		}
		public Color GetPixel(int x, int y)
		{
			if (w == 0 || h == 0) return Color.clear;
			// Coordinates out of range are always clamped here; Unity clamps or repeats them
			// according to the texture's wrap mode.
			x = Mathf.Clamp(x, 0, w - 1); y = Mathf.Clamp(y, 0, h - 1);
			return pixels == null ? Color.clear : pixels[y * w + x];
		}
		public void Apply() { }

		// Nothing is drawn, so the screen reads as opaque black.
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int j = 0; j < (int)source.height; j++)
				for (int i = 0; i < (int)source.width; i++)
					SetPixel(destX + i, destY + j, Color.black);
		}

		public bool LoadImage(byte[] data)
		{
			int iw, ih;
			if (data == null || !ImageSize(data, out iw, out ih)) return false;
			w = iw; h = ih; pixels = null; imageBytes = data;
			return true;
		}

		static bool ImageSize(byte[] d, out int width, out int height)
		{
			width = height = 0;
			if (d.Length >= 24 && d[0] == 0x89 && d[1] == (byte)'P' && d[2] == (byte)'N' && d[3] == (byte)'G')
			{
				width = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
				height = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
				return true;
			}
			if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8)
			{
				int i = 2;
				while (i + 9 < d.Length)
				{
					if (d[i] != 0xFF) { i++; continue; }
					byte m = d[i + 1];
					int len = (d[i + 2] << 8) | d[i + 3];
					if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
					{
						height = (d[i + 5] << 8) | d[i + 6];
						width = (d[i + 7] << 8) | d[i + 8];
						return true;
					}
					i += 2 + (m == 0xD8 || m == 0x01 || (m >= 0xD0 && m <= 0xD7) ? 0 : len);
				}
			}
			return false;
		}

		// A real PNG: 8-bit RGBA, no filter, zlib-deflated.
		public byte[] EncodeToPNG()
		{
			var raw = new MemoryStream();
			for (int y = h - 1; y >= 0; y--)  // PNG rows run top to bottom; Unity's y runs bottom to top.
			{
				raw.WriteByte(0);
				for (int x = 0; x < w; x++)
				{
					Color32 c = GetPixel(x, y);
					raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a);
				}
			}
			byte[] rawBytes = raw.ToArray();
			var z = new MemoryStream();
			z.WriteByte(0x78); z.WriteByte(0x9C);
			using (var def = new DeflateStream(z, CompressionMode.Compress, true)) def.Write(rawBytes, 0, rawBytes.Length);
			uint a = 1, b = 0;
			foreach (byte v in rawBytes) { a = (a + v) % 65521; b = (b + a) % 65521; }
			WriteBE(z, (b << 16) | a);

			var png = new MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			var ihdr = new MemoryStream();
			WriteBE(ihdr, (uint)w); WriteBE(ihdr, (uint)h);
			ihdr.Write(new byte[] { 8, 6, 0, 0, 0 }, 0, 5);
			Chunk(png, "IHDR", ihdr.ToArray());
			Chunk(png, "IDAT", z.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void WriteBE(Stream s, uint v) { s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v); }

		static uint[] crcTable;
		static void Chunk(Stream s, string type, byte[] data)
		{
			if (crcTable == null)
			{
				var t = new uint[256];
				for (uint n = 0; n < 256; n++)
				{
					uint c = n;
					for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
					t[n] = c;
				}
				crcTable = t;
			}
			WriteBE(s, (uint)data.Length);
			byte[] all = new byte[4 + data.Length];
			for (int i = 0; i < 4; i++) all[i] = (byte)type[i];
			Array.Copy(data, 0, all, 4, data.Length);
			s.Write(all, 0, all.Length);
			uint crc = 0xFFFFFFFFu;
			foreach (byte v in all) crc = crcTable[(crc ^ v) & 0xFF] ^ (crc >> 8);
			WriteBE(s, crc ^ 0xFFFFFFFFu);
		}
	}

	public struct WebCamDevice
	{
		public string name { get; internal set; }
		public bool isFrontFacing { get; internal set; }
	}

	// One stand-in back camera with no picture.
	public class WebCamTexture : Texture
	{
		public static WebCamDevice[] devices { get { return new[] { new WebCamDevice { name = "Camera", isFrontFacing = false } }; } }

		public string deviceName { get; set; }
		public float requestedFPS { get; set; }
		public bool isPlaying { get; private set; }

		public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS)
		{
			this.deviceName = deviceName; w = requestedWidth; h = requestedHeight; this.requestedFPS = requestedFPS;
		}
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class AudioClip : Object
	{
		int samples, channels, frequency;
		public float length { get { return frequency > 0 ? samples / (float)frequency : 0f; } }

		// A silent clip of lengthSamples samples at frequency Hz.
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
		}
	}

	public class Font : Object
	{
		public Font(string name) { this.name = name; }
	}

	public class Shader : Object { }

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		public Shader shader;
		public Vector2 mainTextureOffset;
		public Vector2 mainTextureScale = new Vector2(1f, 1f);

		public Material(Material source)
		{
			name = source.name; shader = source.shader; mainTextureOffset = source.mainTextureOffset; mainTextureScale = source.mainTextureScale;
			foreach (var c in source.colors) colors[c.Key] = c.Value;
			foreach (var t in source.textures) textures[t.Key] = t.Value;
		}
		public Material() { }

		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		public Color GetColor(string propertyName) { Color c; return colors.TryGetValue(propertyName, out c) ? c : Color.white; }
		public void SetTexture(string propertyName, Texture value) { textures[propertyName] = value; }
		public Texture GetTexture(string propertyName) { Texture t; return textures.TryGetValue(propertyName, out t) ? t : null; }

		// Blends the colors of two materials into this one.
		public void Lerp(Material start, Material end, float t)
		{
			var keys = new HashSet<string>(start.colors.Keys);
			keys.UnionWith(end.colors.Keys);
			// Only colors are blended because this stub keeps no float properties; Unity's
			// Material.Lerp blends both colors and floats.
			foreach (string k in keys) colors[k] = Color.Lerp(start.GetColor(k), end.GetColor(k), t);
		}
	}
}
