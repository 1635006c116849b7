// Engine stand-in (UnityEngine): Texture2D — size and pixels kept; LoadImage reads PNG/JPEG sizes, EncodeToPNG writes a real PNG.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
  public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

  /// <summary>Pixels are kept in RGBA whatever the format asked for.</summary>
  public class Texture2D : Texture
  {
    Color32[] _px;
    public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
    /// <summary>
    /// The mipmap flag is ignored, so this texture has no mip levels, whereas Unity allocates a mip
    /// chain when the flag is true.
    /// </summary>
    public Texture2D(int width, int height, TextureFormat format, bool mipmap)
    {
      name = "";
      Resize(width, height);
    }

    bool Resize(int w, int h) { m_Width = Math.Max(0, w); m_Height = Math.Max(0, h); _px = new Color32[m_Width * m_Height]; return true; }

    /// <summary>Takes the size of PNG or JPEG data (pixels stay blank); false for other data.</summary>
    public bool LoadImage(byte[] data)
    {
      if (data == null) return false;
      if (data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
        return Resize(BE(data, 16), BE(data, 20));
      if (data.Length > 4 && data[0] == 0xFF && data[1] == 0xD8)
        for (int i = 2; i + 9 < data.Length;)
        {
          if (data[i] != 0xFF) { i++; continue; }
          byte m = data[i + 1];
          if (m >= 0xC0 && m <= 0xC3) return Resize(data[i + 7] << 8 | data[i + 8], data[i + 5] << 8 | data[i + 6]);
          i += 2 + (data[i + 2] << 8 | data[i + 3]);
        }
      Resize(8, 8);
      return false;
    }
    static int BE(byte[] d, int o) => d[o] << 24 | d[o + 1] << 16 | d[o + 2] << 8 | d[o + 3];

    /// <summary>A valid RGBA PNG of this texture's pixels.</summary>
    public byte[] EncodeToPNG()
    {
      var raw = new MemoryStream();
      for (int y = m_Height - 1; y >= 0; y--)
      {
        raw.WriteByte(0);
        for (int x = 0; x < m_Width; x++) { var c = _px[y * m_Width + x]; raw.Write(new[] { c.r, c.g, c.b, c.a }); }
      }
      var z = new MemoryStream();
      using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zs);
      var png = new MemoryStream();
      png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
      var ihdr = new byte[13];
      PutBE(ihdr, 0, m_Width); PutBE(ihdr, 4, m_Height);
      ihdr[8] = 8; ihdr[9] = 6;
      Chunk(png, "IHDR", ihdr); Chunk(png, "IDAT", z.ToArray()); Chunk(png, "IEND", new byte[0]);
      return png.ToArray();
    }
    /// <summary>A PNG too: LoadImage reads either.</summary>
    public byte[] EncodeToJPG(int quality) => EncodeToPNG();
    static void PutBE(byte[] d, int o, int v) { d[o] = (byte)(v >> 24); d[o + 1] = (byte)(v >> 16); d[o + 2] = (byte)(v >> 8); d[o + 3] = (byte)v; }
    static void Chunk(Stream s, string type, byte[] data)
    {
      var head = new byte[8];
      PutBE(head, 0, data.Length);
      for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
      s.Write(head); s.Write(data);
      uint crc = 0xFFFFFFFF;
      foreach (var b in head.Skip(4).Concat(data))
      {
        crc ^= b;
        for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
      }
      var c = new byte[4];
      PutBE(c, 0, (int)~crc);
      s.Write(c);
    }
  }
}
