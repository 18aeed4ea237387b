using System.Text;

namespace OBRELIA.Util.Logging
{
	/// <summary>
	/// Formats raw buffers for the log.
	/// </summary>
	public static class LogHelper
	{
		public static string BytesToHexString(byte[] buffer)
		{
			return BytesToHexString(buffer, 0, buffer.Length);
		}

		/// <summary>
		/// Two hex digits per byte, separated by blanks, e.g. "2A 07 00".
		/// </summary>
		public static string BytesToHexString(byte[] buffer, int offset, int count)
		{
			var sb = new StringBuilder(count * 3);
			for (int i = offset; i < offset + count; i++)
			{
				if (i > offset)
					sb.Append(' ');
				sb.AppendFormat("{0:X2}", buffer[i]);
			}
			return sb.ToString();
		}
	}
}
