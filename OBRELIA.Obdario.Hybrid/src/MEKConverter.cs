/*
 * Transponder numbers travel as ten hex digits, each followed by its parity bit, and are closed by
 * an XOR check nibble and two flag bits. Times use a packed 4-byte layout. Durations are
 * little-endian, and WriteIntBytes writes big-endian.
 */
using System;

namespace OBRELIA.Obdario.Hybrid {
	/// <summary>
	/// Converts between host values and the byte layouts used in Obdario frames: transponder
	/// numbers, timestamps, durations and big-endian integers.
	/// </summary>
	public class MEKConverter {
		/// <summary>
		/// Returns 1 when bits 0 to 3 of digit contain an odd number of ones; for example, 0x7
		/// gives 1.
		/// </summary>
		private static byte Parity(byte digit) {
			return (byte)(((digit >> 3) ^ (digit >> 2) ^ (digit >> 1) ^ (digit)) & 0x1);
		}

		/// <summary>
		/// Converts the seven bytes tr data from Obdario into a transponder nr.
		/// </summary>
		/// <returns>The transponder to transponder number.</returns>
		/// <param name="trData">Tr data.</param>
		public static long ConvertTrDataToTransponder(byte[] trData) {
			// Seven 0xFF bytes are the removal marker written for transponder -1, and they decode
			// back to -1. Any other content is decoded.
			bool valid = true;
			for (int i = 0; i < 7; i++) {
				if (trData[i] != 0xFF) {
					valid = false;
					break;
				}
			}
			if (!valid) {
				// Picks each 4-bit digit out of its 5-bit group, skipping the parity bits. The
				// parity bits, check nibble and flag bits are read but not verified.
				byte[] nibble = new byte[10];
				nibble[0] = (byte)(trData[0] >> 4);
				nibble[1] = (byte)((trData[0] << 1 | trData[1] >> 7) & 0x0F);
				nibble[2] = (byte)((trData[1] >> 2) & 0x0F);
				nibble[3] = (byte)((trData[1] << 3 | trData[2] >> 5) & 0x0F);
				nibble[4] = (byte)(trData[2] & 0x0F);
				nibble[5] = (byte)((trData[3] >> 3) & 0x0F);
				nibble[6] = (byte)((trData[3] << 2 | trData[4] >> 6) & 0x0F);
				nibble[7] = (byte)((trData[4] >> 1) & 0x0F);
				nibble[8] = (byte)((trData[5] >> 4) & 0x0F);
				nibble[9] = (byte)((trData[5] << 1 | trData[6] >> 7) & 0x0F);

				return (((long)nibble[0]) << 36 | ((long)nibble[1]) << 32 | ((long)nibble[2]) << 28 | ((long)nibble[3]) << 24 | ((long)nibble[4]) << 20 | ((long)nibble[5]) << 16 | ((long)nibble[6]) << 12 | ((long)nibble[7]) << 8 | ((long)nibble[8]) << 4 | ((long)nibble[9]));
			} else {
				return -1;
			}
		}
		/// <summary>
		/// Each divisor is a power of 16, so nibble[i] is hex digit 9-i of the number, and digits
		/// above the tenth are dropped. Each digit is then packed with its parity bit as 5 bits,
		/// giving 50 bits that run from tr[0] into the top two bits of tr[6].
		/// </summary>
		public static byte[] ConvertTransponderToTrData(long transponderNr, bool redLED, bool relais) {
			byte[] tr = new byte[7];
			if (transponderNr >= 0) {
				byte red = (byte)(redLED ? 1 : 0);
				byte rel = (byte)(relais ? 1 : 0);

				byte[] nibble = new byte[10];
				nibble[0] = (byte)(transponderNr / 68719476736 % 16);
				nibble[1] = (byte)(transponderNr / 4294967296 % 16);
				nibble[2] = (byte)(transponderNr / 268435456 % 16);
				nibble[3] = (byte)(transponderNr / 16777216 % 16);
				nibble[4] = (byte)(transponderNr / 1048576 % 16);
				nibble[5] = (byte)(transponderNr / 65536 % 16);
				nibble[6] = (byte)(transponderNr / 4096 % 16);
				nibble[7] = (byte)(transponderNr / 256 % 16);
				nibble[8] = (byte)(transponderNr / 16 % 16);
				nibble[9] = (byte)(transponderNr % 16);

				tr[0] = (byte)(((nibble[0] << 4) & 0xf0) | (Parity(nibble[0]) << 3) | ((nibble[1] >> 1) & 0x7));
				tr[1] = (byte)(((nibble[1] << 7) & 0x80) | (Parity(nibble[1]) << 6) | ((nibble[2] << 2) & 0x3c) | (Parity(nibble[2]) << 1) | ((nibble[3] >> 3) & 0x01));
				tr[2] = (byte)(((nibble[3] << 5) & 0xe0) | (Parity(nibble[3]) << 4) | nibble[4]);
				tr[3] = (byte)((Parity(nibble[4]) << 7) | ((nibble[5] << 3) & 0x78) | (Parity(nibble[5]) << 2) | ((nibble[6] >> 2) & 0x3));
				tr[4] = (byte)(((nibble[6] << 6) & 0xc0) | (Parity(nibble[6]) << 5) | ((nibble[7] << 1) & 0x1e) | Parity(nibble[7]));
				tr[5] = (byte)(((nibble[8] << 4) & 0xF0) | (Parity(nibble[8]) << 3) | ((nibble[9] >> 1) & 0x7));

				byte nibbleXOR = 0;
				for (int i = 0; i < 10; i++) {
					nibbleXOR ^= nibble[i];
				}
				// The low six bits of tr[6] hold the XOR of all ten digits in bits 5 to 2, the red
				// LED flag in bit 1 and the relay flag in bit 0.
				tr[6] = (byte)((nibble[9] << 7) & 0x80 | (Parity(nibble[9]) << 6) | ((nibbleXOR << 2) & 0x3C) | ((red << 1) & 0x2) | rel);
			} else if (transponderNr == -1) {
				//-1 = remove transponder
				for (int i = 0; i < 7; i++) {
					tr[i] = 0xFF;
				}
			} else {
				throw new ArgumentOutOfRangeException("Negative Transponder Nr.: " + transponderNr);
			}
			return tr;
		}

		public static byte[] ConvertTimeToEKM(DateTime dateTime) {
			byte[] eKM = new byte[4];
			ConvertTimeToEKM(dateTime, eKM, 0);
			return eKM;
		}

		/// <summary>
		/// Seconds take bits 0 to 5; minute, hour, day and month follow across byte boundaries, and
		/// year minus 2000 takes the top 6 bits. So only years 2000 to 2063 round-trip. For
		/// example, 2024-03-15 13:45:30 becomes 0x5E, 0xDB, 0xDE, 0x60.
		/// </summary>
		public static void ConvertTimeToEKM(DateTime dateTime, byte[] buffer, int offset) {
			buffer[offset++] = (byte)((dateTime.Minute << 6) | dateTime.Second);
			buffer[offset++] = (byte)((dateTime.Hour << 4) | (dateTime.Minute >> 2));
			buffer[offset++] = (byte)((dateTime.Month << 6) | (dateTime.Day << 1) | (dateTime.Hour >> 4));
			buffer[offset] = (byte)(((dateTime.Year - 2000) << 2) | (dateTime.Month >> 2));
		}

        /// <summary>
        /// Reverses the packing of ConvertTimeToEKM. Field values that DateTime rejects, such as
        /// month 0 from four zero bytes, yield null instead of throwing.
        /// </summary>
        public static DateTime? ParseEKMTime(byte[] timeData, int offset = 0)
        {
			if (timeData.Length < offset + 4) throw new ArgumentOutOfRangeException("timeData must be four bytes");

			int second = timeData[offset] & 0x3f;
			int minute = (timeData[offset + 1] & 0xf) << 2 | (timeData[offset] >> 6);
			int hour = (timeData[offset + 1] >> 4) | (timeData[offset + 2] & 0x1) << 4;
			int day = (timeData[offset + 2] & 0x3e) >> 1;
			int month = (timeData[offset + 3] & 0x3) << 2 | (timeData[offset + 2] >> 6);
			int year = (timeData[offset + 3] >> 2) + 2000;

            try
            {
				return new DateTime(year, month, day, hour, minute, second);
			} catch (ArgumentOutOfRangeException)
            {
				// Invalid date
				return null;
			}
        }

		/// <summary>
		/// Writes the lowest byte first; with length 4 only the low 32 bits are kept. For example,
		/// 0x0102030405 with length 5 gives 05 04 03 02 01.
		/// </summary>
		public static void ConvertDurationToEKM(long duration, byte[] buffer, int offset, int length) {
			if (length < 4 || length > 5) throw new ArgumentOutOfRangeException("length");

			buffer[offset++] = (byte)((duration) % 0x100);
			buffer[offset++] = (byte)((duration >> 8) % 0x100);
			buffer[offset++] = (byte)((duration >> 16) % 0x100);
			buffer[offset++] = (byte)((duration >> 24) % 0x100);
			if (length == 5) {
				buffer[offset++] = (byte)((duration >> 32) % 0x100);
			}
		}

		public static long ParseDuration(byte[] buffer, int offset, int length) {
			if (length < 4 || length > 5) throw new ArgumentOutOfRangeException("length");

			long duration = buffer[offset++] + buffer[offset++] * 0x100 + buffer[offset++] * 0x10000 + buffer[offset++] * 0x1000000L;
			if (length == 5) duration += buffer[offset++] * 0x100000000;
			return duration;
		}

		/// <summary>
		/// Writes big-endian, the opposite byte order to ConvertDurationToEKM; for example, 1
		/// becomes 00 00 00 01.
		/// </summary>
		public static void WriteIntBytes(int value, byte[] buffer, int offset) {
			buffer[offset++] = (byte)(value >> 24);
			buffer[offset++] = (byte)(value >> 16);
			buffer[offset++] = (byte)(value >> 8);
			buffer[offset] = (byte)value;
		}
	}
}
