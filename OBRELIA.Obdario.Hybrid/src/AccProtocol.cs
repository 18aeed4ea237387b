using System.Text;

namespace OBRELIA.Obdario.Hybrid {
	/// <summary>
	/// Identifies an extension to the Obdario protocol that can be sent over Obdario connections.
	/// </summary>
	public class AccProtocol {
		/// <summary>
		/// ACC text travels inside a normal Obdario frame. Its length byte is 6 plus the text
		/// length, so the text must fit in 249 bytes or the byte cast wraps. Non-ASCII characters
		/// become '?'.
		/// </summary>
		public static byte[] CreateAccCommand(uint moduleAddress, string data) {
			byte[] bytes = Encoding.ASCII.GetBytes(data);
			return HybridProtocol.CreateCommand(MEKCommand.AccCommand, (byte)(6 + bytes.Length), moduleAddress, bytes);
		}
	}
}
