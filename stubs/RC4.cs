using System;
using System.Text;

/// <summary>
/// Stand-in for the small RC4 helper the save uses: the RC4 stream cipher over the UTF-8 bytes of
/// the text with the UTF-8 bytes of the key; the ciphertext travels as Base64 text.
/// </summary>
public static class RC4
{
	public static string Encrypt(string key, string text)
	{
		return Convert.ToBase64String(apply(Encoding.UTF8.GetBytes(key), Encoding.UTF8.GetBytes(text)));
	}

	/// <summary>
	/// Throws FormatException when the text is not Base64.
	/// </summary>
	public static string Decrypt(string key, string text)
	{
		return Encoding.UTF8.GetString(apply(Encoding.UTF8.GetBytes(key), Convert.FromBase64String(text)));
	}

	private static byte[] apply(byte[] key, byte[] data)
	{
		if (key.Length == 0) {
			throw new ArgumentException("RC4 needs a key");
		}
		// key scheduling
		byte[] s = new byte[256];
		for (int i = 0; i < 256; i++) {
			s[i] = (byte)i;
		}
		int j = 0;
		for (int i = 0; i < 256; i++) {
			j = (j + s[i] + key[i % key.Length]) & 255;
			byte t = s[i]; s[i] = s[j]; s[j] = t;
		}
		// keystream XOR data
		byte[] result = new byte[data.Length];
		int x = 0;
		int y = 0;
		for (int n = 0; n < data.Length; n++) {
			x = (x + 1) & 255;
			y = (y + s[x]) & 255;
			byte t = s[x]; s[x] = s[y]; s[y] = t;
			result[n] = (byte)(data[n] ^ s[(s[x] + s[y]) & 255]);
		}
		return result;
	}
}
