/*
 * Builds outgoing Obdario command frames as byte arrays. Each Build method packs its arguments
 * into a payload and ends in CreateCommand, passing a command code, a length byte and the module
 * address; CreateCommand adds the header, address bytes and trailing checksum. Cell numbers, block
 * addresses and DM times go into the payload as big-endian two-byte values. Durations are written
 * little-endian by MEKConverter, and times use its packed four-byte layout. None of the methods
 * sends anything; each only returns the frame.
 */
using System;

namespace OBRELIA.Obdario.Hybrid {
	public static class HybridProtocol {
		/// <summary>
		/// The length byte is placed into the frame unchanged and is never checked against the
		/// payload size. Several read commands pass a length larger than their own frame, for
		/// example ReadFlash passes 71 for an 8-byte frame. Zero is the only value rejected.
		/// </summary>
		public static byte[] CreateCommand(MEKCommand command, byte lengthByte, uint moduleAddress, byte[] payload) {
			if (lengthByte == 0) throw new ArgumentOutOfRangeException("lengthByte");
			if (payload == null) payload = new byte[0];

			// The frame is five header bytes, then the payload, then one checksum byte, so a null
			// payload gives a 6-byte frame.
			byte[] frame = new byte[5 + payload.Length + 1];

			frame[0] = 0x2A; //STX
			frame[1] = lengthByte;
			// The address is split high byte then low byte; the byte casts keep only the low 16
			// bits, so 0x12345 is sent as 0x23, 0x45.
			frame[2] = (byte)(moduleAddress / 0x100);
			frame[3] = (byte)(moduleAddress % 0x100);
			frame[4] = (byte)command;
			payload.CopyTo(frame, 5);
			// The checksum covers index 1 through the last payload byte, so it includes the
			// length, address and command bytes but not the 0x2A start byte.
			frame[frame.Length - 1] = Checksum(frame, 1, frame.Length - 2);

			return frame;
		}

		/// <summary>
		/// Both bounds are inclusive. Each byte is XORed in, and the result is then shifted left
		/// one bit, with the inverse of the old top bit put into bit 0. For example, a running
		/// value of 0x01 becomes 0x02 | 1 = 0x03, and 0x80 becomes 0x00, because the top bit was
		/// set and the shifted-out bit is dropped by the byte cast.
		/// </summary>
		public static byte Checksum(byte[] buff, int firstByte, int lastByte) {
			byte checksum = 0;
			for (int i = firstByte; i <= lastByte; i++) {
				checksum ^= buff[i];
				checksum = (byte)(((checksum << 1) | ((checksum ^ 0xFF) >> 7)));
			}
			return checksum;
		}

		public static byte[] BuildGetVersionCommand(uint moduleAddress) {
			return CreateCommand(MEKCommand.GetVersion, 7, moduleAddress, null);
		}

		public static byte[] BuildSpecialFunctionCommand(uint moduleAddress, SpecialFunctionRequest leds) {
			return CreateCommand(MEKCommand.SpecialFunction, 6, moduleAddress, new byte[] {
				(byte) leds
			});
		}

		public static byte[] BuildResetModuleCommand(uint moduleAddress) {
			return CreateCommand(MEKCommand.ModuleReset, 5, moduleAddress, null);
		}

		public static byte[] BuildGetModuleAddressCommand() {
			return CreateCommand(MEKCommand.GetModuleAddress, 7, 0, null);
		}

		/// <summary>
		/// Accepted ranges are deadTime 0 to 10, pauseTime 1 to 50 and relaisTime 1 to 250;
		/// anything outside them throws before a frame is built.
		/// </summary>
		public static byte[] BuildSetOfflineTimerCommand(uint moduleAddress, byte deadTime, byte pauseTime, byte relaisTime) {
			if (deadTime > 10) throw new ArgumentOutOfRangeException("deadTime: " + deadTime);
			if (pauseTime < 1 || pauseTime > 50) throw new ArgumentOutOfRangeException("pauseTime: " + pauseTime);
			if (relaisTime < 1 || relaisTime > 250) throw new ArgumentOutOfRangeException("relaisTime " + relaisTime);

			byte[] data = new byte[] {
				deadTime, pauseTime, relaisTime
			};
			return CreateCommand(MEKCommand.SetOfflineTimer, 8, moduleAddress, data);
		}

		public static byte[] BuildGetStatusCommand(uint moduleAddress, byte lengthByte = 7) {
			return CreateCommand(MEKCommand.GetModuleStatus, lengthByte, moduleAddress, null);
		}
		public static byte[] BuildSetRelaisAndLedCommand(uint moduleAddress, ModuleStatus status, CrashAndLedStatus crashAndLedConfig) {
			return CreateCommand(MEKCommand.SetRelaisAnsLed, 7, moduleAddress, new byte[] {
				(byte) status.RawStatus,
				(byte) crashAndLedConfig
			});
		}
		/// <summary>
		/// The extended form sends 16 payload bytes. Bytes 0 to 2 hold the status, the crash/LED
		/// flags and the battery flags, and byte 5 is 1 in repair mode. All other bytes are sent as
		/// zero.
		/// </summary>
		public static byte[] BuildSetRelaisAndLedCommand(uint moduleAddress, ModuleStatus status, CrashAndLedStatus crashAndLedConfig, BatteryState batteryConfig, bool repairMode) {
			return CreateCommand(MEKCommand.SetRelaisAnsLed, 21, moduleAddress, new byte[] {
				/* 0*/(byte) status.RawStatus,
				/* 1*/(byte) crashAndLedConfig,
				/* 2*/(byte) batteryConfig,
				/* 3*/0x00, //DisplayMessage1
				/* 4*/0x00, //DisplayMessage2
				/* 5*/(byte) (repairMode ? 1 : 0),
				/* 6*/0x00,
				/* 7*/0x00,
				/* 8*/0x00,
				/* 9*/0x00,
				/*10*/0x00,
				/*11*/0x00,
				/*12*/0x00,
				/*13*/0x00,
				/*14*/0x00,
				/*15*/0x00
			});
		}

		/// <summary>
		/// The payload is the two-byte cell number followed by exactly seven data bytes, 9 bytes in
		/// all; any other data length throws.
		/// </summary>
		public static byte[] BuildWriteEEPromData7ByteCommand(uint moduleAddress, int cellNr, byte[] data) {
			if (data == null) throw new ArgumentNullException("data");
			if (data.Length != 7) throw new ArgumentOutOfRangeException();

			byte[] toSend = new byte[9];
			toSend[0] = (byte)(cellNr / 0x100);
			toSend[1] = (byte)(cellNr % 0x100);
			data.CopyTo(toSend, 2);
			return CreateCommand(MEKCommand.WriteEEProm7Byte, 14, moduleAddress, toSend);
		}
		public static byte[] BuildReadEEPromData7ByteCommand(uint moduleAddress, uint cellNr) {
			byte[] toSend = new byte[2];
			toSend[0] = (byte)(cellNr / 0x100);
			toSend[1] = (byte)(cellNr % 0x100);
			return CreateCommand(MEKCommand.ReadEEProm7Byte, 14, moduleAddress, toSend);
		}
		public static byte[] BuildReadConfigDataCommand(uint moduleAddress, int cellNr) {
			byte[] toSend = new byte[2];
			toSend[0] = (byte)(cellNr / 0x100);
			toSend[1] = (byte)(cellNr % 0x100);
			return CreateCommand(MEKCommand.ReadEEProm7Byte, 14, moduleAddress, toSend);
		}

		public static byte[] BuildSetClockCommand(uint moduleAddress, DateTime newTime) {
			byte[] toSend = MEKConverter.ConvertTimeToEKM(newTime);
			return CreateCommand(MEKCommand.SetClock, 9, moduleAddress, toSend);
		}

		public static byte[] BuildReadClockCommand(uint moduleAddress) {
			return CreateCommand(MEKCommand.ReadClock, 9, moduleAddress, null);
		}
		public static byte[] BuildWriteEEPromData12ByteCommand(uint moduleAddress, int cellNr, byte[] data) {
			if (data == null) throw new ArgumentNullException("data");
			if (data.Length != 12) throw new ArgumentOutOfRangeException();

			byte[] toSend = new byte[14];
			toSend[0] = (byte)(cellNr / 0x100);
			toSend[1] = (byte)(cellNr % 0x100);
			data.CopyTo(toSend, 2);
			return CreateCommand(MEKCommand.WriteEEProm12Byte, 19, moduleAddress, toSend);
		}
		/// <summary>
		/// Assembles the 12 data bytes as the 7 transponder bytes, then the reserved byte, then the
		/// 4 packed expiration-time bytes. A transponder number of -1 produces seven 0xFF bytes.
		/// </summary>
		public static byte[] BuildWriteEEPromData12ByteCommand(uint moduleAddress, int cellNr, long transponderNr, bool redLED, bool relais, byte reservedByte, DateTime expirationDate) {
			byte[] tr = MEKConverter.ConvertTransponderToTrData(transponderNr, redLED, relais);
			byte[] expiration = MEKConverter.ConvertTimeToEKM(expirationDate);
			byte[] total = new byte[]{
				tr[0], tr[1], tr[2], tr[3], tr[4], tr[5], tr[6],
				reservedByte,
				expiration[0], expiration[1], expiration[2], expiration[3]
			};
			return BuildWriteEEPromData12ByteCommand(moduleAddress, cellNr, total);
		}
        /// <summary>
        /// dbId fills bytes 0 to 3 and updateNr bytes 4 to 7, both big-endian. Bytes 8 to 11 hold
        /// the packed time, or stay zero when lastChange is null; ParseEKMTime returns null for
        /// four zero bytes.
        /// </summary>
        public static byte[] BuildWriteEEPromMekmMasterCommand(uint moduleAddress, int cellNr, int dbId, int updateNr, DateTime? lastChange)
        {
			byte[] total = new byte[12];
			MEKConverter.WriteIntBytes(dbId, total, 0);
			MEKConverter.WriteIntBytes(updateNr, total, 4);
            if (lastChange != null)
            {
				MEKConverter.ConvertTimeToEKM(lastChange.Value, total, 8);
            } else
            {
				// Already zero, leave it be
            }
			return BuildWriteEEPromData12ByteCommand(moduleAddress, cellNr, total);
		}
		public static byte[] BuildReadEEPromData12ByteCommand(uint moduleAddress, int cellNr) {
			byte[] toSend = new byte[2];
			toSend[0] = (byte)(cellNr / 0x100);
			toSend[1] = (byte)(cellNr % 0x100);
			return CreateCommand(MEKCommand.ReadEEProm12Byte, 19, moduleAddress, toSend);
		}

		/// <summary>
		/// Each time value is sent as two big-endian bytes, so only its low 16 bits survive; for
		/// example, 300 becomes 0x01, 0x2C. The six-value overload below uses the same layout with
		/// 12 payload bytes.
		/// </summary>
		public static byte[] BuildWriteDmTimesCommand(uint moduleAddress, int t1, int t2, int t3, int t4, int t5) {
			byte[] toSend = new byte[10];
			toSend[0] = (byte)(t1 / 0x100);
			toSend[1] = (byte)(t1 % 0x100);
			toSend[2] = (byte)(t2 / 0x100);
			toSend[3] = (byte)(t2 % 0x100);
			toSend[4] = (byte)(t3 / 0x100);
			toSend[5] = (byte)(t3 % 0x100);
			toSend[6] = (byte)(t4 / 0x100);
			toSend[7] = (byte)(t4 % 0x100);
			toSend[8] = (byte)(t5 / 0x100);
			toSend[9] = (byte)(t5 % 0x100);
			return CreateCommand(MEKCommand.WriteDmTime, 15, moduleAddress, toSend);
		}
		public static byte[] BuildWriteDmTimesCommand(uint moduleAddress, int t1, int t2, int t3, int t4, int t5, int t6) {
			byte[] toSend = new byte[12];
			toSend[0] = (byte)(t1 / 0x100);
			toSend[1] = (byte)(t1 % 0x100);
			toSend[2] = (byte)(t2 / 0x100);
			toSend[3] = (byte)(t2 % 0x100);
			toSend[4] = (byte)(t3 / 0x100);
			toSend[5] = (byte)(t3 % 0x100);
			toSend[6] = (byte)(t4 / 0x100);
			toSend[7] = (byte)(t4 % 0x100);
			toSend[8] = (byte)(t5 / 0x100);
			toSend[9] = (byte)(t5 % 0x100);
			toSend[10] = (byte)(t6 / 0x100);
			toSend[11] = (byte)(t6 % 0x100);
			return CreateCommand(MEKCommand.WriteDmTime, 18, moduleAddress, toSend);
		}


		public static byte[] BuildReadBtrCountCommand(uint moduleAddress) {
			return CreateCommand(MEKCommand.ReadUsageTime, 10, moduleAddress, null);
		}
		/// <summary>
		/// The new value goes out as five little-endian bytes, so only its low 40 bits are kept.
		/// </summary>
		internal static byte[] BuildSetBtrCommand(uint moduleAddress, long newValue) {
			byte[] toSend = new byte[5];
			MEKConverter.ConvertDurationToEKM(newValue, toSend, 0, 5);
			return CreateCommand(MEKCommand.WriteUsageTime, 10, moduleAddress, toSend);
		}

		public static byte[] BuildReadEffBtrCountCommand(uint moduleAddress) {
			return CreateCommand(MEKCommand.ReadEffUsageTime, 10, moduleAddress, null);
		}
		internal static byte[] BuildSetEffectiveBtrCommand(uint moduleAddress, long newValue) {
			byte[] toSend = new byte[5];
			MEKConverter.ConvertDurationToEKM(newValue, toSend, 0, 5);
			return CreateCommand(MEKCommand.WriteEffUsageTime, 10, moduleAddress, toSend);
		}

		/// <summary>
		/// The caller's byte array is sent as the payload without any length check.
		/// </summary>
		public static byte[] BuildClearCrashCommand(uint moduleAddress, byte[] deleteCrashTransponder) {
			return CreateCommand(MEKCommand.ClearCrash, 12, moduleAddress, deleteCrashTransponder);
		}

		public static byte[] BuildSetStatusAddressCommand(uint moduleAddress, DataOutputFormat dof) {
			return CreateCommand(MEKCommand.SetStatusAddress, 6, moduleAddress, new byte[] {
				(byte)dof
			});
		}
		/// <summary>
		/// Sent to address 0. The payload holds the new address high and low byte, each followed by
		/// its two's complement; for example, 0x1234 gives 0x12, 0x34, 0xEE, 0xCC. A zero byte
		/// pairs with 0x00, since the cast drops the 0x100.
		/// </summary>
		public static byte[] BuildProgramModuleAddressCommand(uint newAddress) {
			byte[] toSend = new byte[4];
			toSend[0] = (byte)(newAddress / 0x100);
			toSend[1] = (byte)(newAddress % 0x100);
			toSend[2] = (byte)(0x100 - toSend[0]);
			toSend[3] = (byte)(0x100 - toSend[1]);
			return CreateCommand(MEKCommand.ProgramModuleAddress, 9, 0, toSend);
		}

		/// <summary>
		/// The configuration object supplies the payload bytes, and their length is not checked
		/// here.
		/// </summary>
		public static byte[] BuildWriteEventsTimerCommand(uint moduleAddress, EventsTimerConfiguration eventsTimerConfig) {
			if (eventsTimerConfig == null) throw new ArgumentNullException("eventsTimerConfig");

			byte[] toSend = eventsTimerConfig.Payload;
			return CreateCommand(MEKCommand.WriteEventsTimer, 17, moduleAddress, toSend);
		}
		public static byte[] BuildReadEventsTimerCommand(uint moduleAddress) {
			return CreateCommand(MEKCommand.ReadEventsTimer, 17, moduleAddress, null);
		}
		public static byte[] BuildReadLogFromFlashCommand(uint moduleAddress, int blockAddress) {
			byte[] toSend = new byte[2];
			toSend[0] = (byte)(blockAddress / 0x100);
			toSend[1] = (byte)(blockAddress % 0x100);
			return CreateCommand(MEKCommand.ReadFlash, 71, moduleAddress, toSend);
		}
		public static byte[] BuildEraseFlashCommand(uint moduleAddress, byte moduleType, byte moduleVersion) {
			byte[] toSend = new byte[2];
			toSend[0] = moduleType;
			toSend[1] = moduleVersion;
			return CreateCommand(MEKCommand.EraseFlash, 8, moduleAddress, toSend);
		}
		/// <summary>
		/// The Time timer type is rejected here and belongs to the DateTime overload. The payload
		/// is the timer type byte followed by three 5-byte little-endian durations at offsets 1, 6
		/// and 11, for 16 bytes in all.
		/// </summary>
		public static byte[] BuildWriteMaintenanceTimerCommand(uint moduleAddress, MaintenanceTimerType timer, long warningDuration, long alarmDuration, long dueDuration) {
			if (timer == MaintenanceTimerType.Time) throw new ArgumentOutOfRangeException("timer time must not be used with this function");
			byte[] data = new byte[16];
			data[0] = (byte)timer;
			MEKConverter.ConvertDurationToEKM(warningDuration, data, 1, 5);
			MEKConverter.ConvertDurationToEKM(alarmDuration, data, 6, 5);
			MEKConverter.ConvertDurationToEKM(dueDuration, data, 11, 5);
			return CreateCommand(MEKCommand.WriteMaintenanceTimer, 21, moduleAddress, data);
		}
		/// <summary>
		/// The three packed times sit at offsets 1, 5 and 9, so bytes 13 to 15 stay zero. The timer
		/// type is not checked in this overload.
		/// </summary>
		public static byte[] BuildWriteMaintenanceTimerCommand(uint moduleAddress, MaintenanceTimerType timer, DateTime warningTime, DateTime alarmTime, DateTime dueTime) {
			byte[] data = new byte[16];
			data[0] = (byte)timer;
			MEKConverter.ConvertTimeToEKM(warningTime, data, 1);
			MEKConverter.ConvertTimeToEKM(alarmTime, data, 5);
			MEKConverter.ConvertTimeToEKM(dueTime, data, 9);
			return CreateCommand(MEKCommand.WriteMaintenanceTimer, 21, moduleAddress, data);
		}
		public static byte[] BuildReadMaintenanceTimerCommand(uint moduleAddress, MaintenanceTimerType timer) {
			byte[] data = new byte[1];
			data[0] = (byte)timer;
			return CreateCommand(MEKCommand.ReadMaintenanceTimer, 22, moduleAddress, data);
		}
	}
}
