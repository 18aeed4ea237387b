namespace OBRELIA.Obdario.Hybrid {
	/// <summary>
	/// Feature checks keyed on the firmware type and version bytes reported by the module.
	/// </summary>
	public class HybridCapabilities {
		private byte HybridType { get; set; }
		private byte HybridVersion { get; set; }

		private HybridCapabilities(byte type, byte version) {
			HybridType = type;
			HybridVersion = version;
		}

		public static HybridCapabilities ForVersion(byte type, byte version) {
			return new HybridCapabilities(type, version);
		}
		/// <summary>
		/// Checks if this device version supports repeating unanswered frames.
		/// </summary>
		/// <returns>True, if repeats are supported.</returns>
		public bool SupportsRepeatAnswer() {
			// Only type 68 below version 89 supports repeats. Newer firmware never does.
			return HybridType == 68 && HybridVersion < 89;
		}
		public bool SupportsSpecialFunction() {
			return (HybridType == 68 && HybridVersion >= 89) || HybridType >= 69;
		}
		public bool SupportsTwoRelaisCommands() {
			// Every type from 69 up qualifies. For type 68, versions 128 and above are excluded.
			return (HybridType == 68 && HybridVersion >= 96 && HybridVersion < 128) || HybridType >= 69;
		}
		/// <summary>
		/// Checks if this device version supports the DMTime commands.
		/// </summary>
		/// <returns>True, if DMTimes are supported.</returns>
		public bool SupportsDmTimes() {
			return (HybridType == 68 && HybridVersion >= 52) || HybridType >= 69;
		}
		public bool NeedsSpecialVersionForSetBtr() {
			// For type 70, versions up to 16 inclusive. SupportsF10Commands begins at 16, so
			// version 16 matches both.
			return (HybridType == 68 && HybridVersion >= 82 && HybridVersion < 128) || HybridType == 69 || (HybridType == 70 && HybridVersion <= 16);
		}
		public bool UsesLargeMemory() {
			return HybridType >= 69;
		}
		/// <summary>
		/// Checks if this device version has events timer memory
		/// </summary>
		/// <returns>True, if the events timer is supported.</returns>
		public bool SupportsEventsTimer() {
			return (HybridType == 69 && HybridVersion >= 20) || HybridType >= 70;
		}
		public bool SupportsF10Commands() {
			return (HybridType == 70 && HybridVersion >= 16) || HybridType >= 71;
		}
	}
}
