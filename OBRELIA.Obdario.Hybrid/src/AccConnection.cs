/*
 * Sends ACC text commands to a module and reads their replies. SendRawAccCommand sends the text
 * inside a normal frame and takes the ACK byte from the immediate reply. Only if that byte is Ack
 * does ReadDetachedAccResponse read a second frame, which must carry the AccStatus command, and
 * turn its text part into a string. AccGetStatus uses this path with "HoldON;" and parses the
 * semicolon-separated key:value pairs into an AccGetStatusResponse.
 */
using System.IO;
using System.Text;
using log4net;
using System.Reflection;
using System.Net.Sockets;

namespace OBRELIA.Obdario.Hybrid {
	/// <summary>
	/// Ack is the only value named here, so any other status byte counts as a NAK in
	/// SendRawAccCommandWithDetachedResponse.
	/// </summary>
	enum AccResponse : byte {
		Ack = 0
	}

	public class AccConnection : HybridConnection {
		private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		public AccConnection(Stream stream) : base(stream) { }
		public AccConnection(Socket socket) : base(socket) { }

		/// <summary>
		/// Reads the next frame from the connection; a frame carrying any other command throws, and
		/// its raw bytes are attached to the exception.
		/// </summary>
		protected byte[] ReadDetachedObdarioResponse(MEKCommand expectedCommand) {
			ObdarioResponse response = ReadObdarioResponse();
			if (response.Command == expectedCommand) {
				return response.RawData;
			} else {
				throw new ObdarioProtocolException(ObdarioProtocolExceptionType.UnexpectedCommand).WithBuffer(response.RawData, 0, response.RawData.Length);
			}
		}

		private AccResponse SendRawAccCommand(string data) {
			byte[] response = SendRawCommand(AccProtocol.CreateAccCommand(ModuleAddress, data), false, false);
			// The status is the byte just before the last one; in frames built by CreateCommand
			// the last byte is the checksum.
			return (AccResponse)response[response.Length - 2];
		}
		public string ReadDetachedAccResponse() {
			byte[] buffer = ReadDetachedObdarioResponse(MEKCommand.AccStatus);
			// Skips the five leading bytes and the final byte; CreateCommand puts the header and
			// the checksum at these positions.
			return Encoding.ASCII.GetString(buffer, 5, buffer.Length - 6);
		}
		public string SendRawAccCommandWithDetachedResponse(string data) {
			AccResponse response = SendRawAccCommand(data);
			if (response != AccResponse.Ack) throw new AccNAKException();

			return ReadDetachedAccResponse();
		}

		public AccGetStatusResponse AccGetStatus() {
			string response = SendRawAccCommandWithDetachedResponse("HoldON;");
			AccGetStatusResponse result = new AccGetStatusResponse();
			foreach (string pair in response.Split(';')) {
				if (pair.Length == 0) continue;
				// The limit of 2 keeps any further colons inside the value; a pair with no colon
				// gives a one-element array, and parts[1] then throws.
				string[] parts = pair.Split(new char[] { ':' }, 2);
				string key = parts[0];
				string value = parts[1];
				if (key == "Ver") {
					result.Version = value;
				} else if (key == "EkNr") {
					// EkNr and EkSt are hexadecimal text, so "1A" parses to 26.
					result.ModuleAddress = uint.Parse(value, System.Globalization.NumberStyles.HexNumber);
				} else if (key == "EkSt") {
					result.EkStatus = byte.Parse(value, System.Globalization.NumberStyles.HexNumber);
				} else {
					log.WarnFormat("Unknown ACC status key: {0}", key);
				}
			}

			return result;
		}
	}
}
