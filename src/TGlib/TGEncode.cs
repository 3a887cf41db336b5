namespace TGlib
{
	/// <summary>
	/// The encoding of saves and server requests: TextFileMgr.Encode's algorithm (each byte XOR the
	/// key byte and the previous encoded byte, then base64). Decode is its inverse, and a prefix of
	/// an encoded text decodes to the prefix of the original.
	/// </summary>
	public static class TGEncode
	{
		private const string KEY = "YOUR_ENCODE_KEY";

		public static string Encode(string param)
		{
			byte[] bs = System.Text.Encoding.UTF8.GetBytes(param);
			byte[] ks = System.Text.Encoding.UTF8.GetBytes(KEY);
			byte prev = 0;
			byte[] data = new byte[bs.Length];
			for (int i = 0; i < bs.Length; i++)
			{
				data[i] = (byte)(bs[i] ^ ks[i % ks.Length] ^ prev);
				prev = data[i];
			}
			return System.Convert.ToBase64String(data);
		}

		public static string Decode(string encoded)
		{
			byte[] data = System.Convert.FromBase64String(encoded);
			byte[] ks = System.Text.Encoding.UTF8.GetBytes(KEY);
			byte prev = 0;
			byte[] bs = new byte[data.Length];
			for (int i = 0; i < data.Length; i++)
			{
				bs[i] = (byte)(data[i] ^ ks[i % ks.Length] ^ prev);
				prev = data[i];
			}
			return System.Text.Encoding.UTF8.GetString(bs);
		}
	}
}
