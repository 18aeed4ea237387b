/*
 * Bit-flag and single-byte enums that the frame builders cast straight into one payload byte each,
 * for example in the relay-and-LED and status-address commands.
 */
using System;

namespace OBRELIA.Obdario.Hybrid {
	[Flags()]
	public enum BatteryState : byte {
		RecordingActive = 0x01,
		RequireUnlock = 0x02,
		LoginPossible = 0x04,
		ReaderNotAvailable = 0x08,
	}

	[Flags()]
	public enum CrashAndLedStatus : byte {
		ActiveFlash = 0x01,
		ActiveCrashRelais = 0x02,

		PassiveFlash = 0x04,
		PassiveCrashRelais = 0x08,

		RedLedBlink = 0x10,// special function

		PassiveCrashSaved = 0x20,
		ActiveCrashSaved = 0x40,
		ReservedBit7 = 0x80
	}

	public enum DataOutputFormat : byte {
		Disabled = 0,
		Format1 = 1,
		Format2 = 2
	}
}
