/*
 * Defines the byte-sized command codes, bit masks and mode values used to build and read module
 * protocol messages, plus the kinds of protocol errors.
 */
using System;

namespace OBRELIA.Obdario.Hybrid
{
	public enum ObdarioProtocolExceptionType
	{
		StartByteWrong,
		UnexpectedCommand,
		EchoMismatch,
		InvalidCs2
	}

	/// <summary>
	/// Unnumbered members take the previous value plus one, so GetVersion is 0, SpecialFunction 1,
	/// SetStatusAddress 2 and ModuleReset 3.
	/// </summary>
	public enum MEKCommand : byte
	{
		GetVersion,
		SpecialFunction,
		/// <summary>
		/// Shares value 1 with SpecialFunction, so a received byte 1 cast to this enum matches both
		/// names.
		/// </summary>
		RepeatAnswer = 1,
		SetStatusAddress,
		ModuleReset,
		GetModuleAddress = 122,
		SetOfflineTimer = 124,
		GetModuleStatus = 128,
		SetRelaisAnsLed = 129,
		AccCommand = 85,
		AccStatus = 86,
		IfCommand = 87,
		IfResponse = 88,
		GetFlashChecksum = 118,
		ReadFlash = 163,
		/// <summary>
		/// Takes 164, one after ReadFlash.
		/// </summary>
		EraseFlash,
		ProgramModuleAddress = 168,
		ReadEEProm7Byte = 175,
		WriteEEProm7Byte = 174,
		ReadEEProm12Byte = 203,
		WriteEEProm12Byte = 202,
		ReadMaintenanceTimer = 183,
		WriteMaintenanceTimer = 182,
		ReadEventsTimer = 161,
		WriteEventsTimer = 160,
		ReadClock = 194,
		SetClock = 193,
		ClearCrash = 207,
		ReadDmTime = 205,
		WriteDmTime = 204,
		ReadUsageTime = 211,
		WriteUsageTime = 210,
		ReadEffUsageTime = 213,
		WriteEffUsageTime = 212
	}

	/// <summary>
	/// Each member is one bit of a single status byte; for example LedGreen | Relais gives 6.
	/// </summary>
	[Flags]
	public enum StatusBits : byte
	{
		LedRed = 1,
		LedGreen = 2,
		Relais = 4,
		AllowOffline = 8,
		TransponderInRange = 16,
		NotSeat = 32,
		NotCrash = 64,
		SabotageChange = 128
	}

	/// <summary>
	/// Members are numbered 0, 1 and 2 rather than single bits.
	/// </summary>
	[Flags]
	public enum MaintenanceTimerType : byte
	{
		Bhz,
		EffBhz,
		Time
	}

	[Flags]
	public enum MaintenanceTimerState : byte
	{
		WarningActive = 1,
		AlarmActive = 2,
		DueActive = 4
	}

	[Flags]
	public enum RepairModeState : byte
	{
		Active = 1
	}

	[Flags]
	public enum EventsTimerMode : byte
	{
		RecordEvent1On = 1,
		RecordEvent1Off = 2,
		RecordEvent2On = 4,
		RecordEvent2Off = 8,
		_Future1 = 16,
		_Future2 = 32,
		_Future3 = 64,
		_Future4 = 128
	}

	public enum HoldMode
	{
		Off,
		GetModuleAddress,
		BlinkSimultaneously,
		BlinkAlternating
	}

	/// <summary>
	/// Led1 and Led2 are separate bits, so 3 requests both.
	/// </summary>
	[Flags]
	public enum SpecialFunctionRequest : byte
	{
		Led1 = 1,
		Led2 = 2
	}
}
