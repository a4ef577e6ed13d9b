using System;
using System.IO;
using System.IO.Compression;
using System.Text;

/// <summary>
/// Stand-in for the small zip helper the save uses: GZip (System.IO.Compression) over the UTF-8
/// bytes of the text; the packed bytes travel as Base64 text.
/// </summary>
public static class Zipper
{
	public static string ZipString(string text)
	{
		byte[] raw = Encoding.UTF8.GetBytes(text);
		using (MemoryStream output = new MemoryStream()) {
			using (GZipStream gz = new GZipStream(output, CompressionMode.Compress)) {
				gz.Write(raw, 0, raw.Length);
			}
			return Convert.ToBase64String(output.ToArray());
		}
	}

	/// <summary>
	/// Throws when the text is not Base64 or not GZip data.
	/// </summary>
	public static string UnzipString(string zipped)
	{
		byte[] packed = Convert.FromBase64String(zipped);
		using (MemoryStream input = new MemoryStream(packed))
		using (GZipStream gz = new GZipStream(input, CompressionMode.Decompress))
		using (MemoryStream output = new MemoryStream()) {
			gz.CopyTo(output);
			return Encoding.UTF8.GetString(output.ToArray());
		}
	}
}
