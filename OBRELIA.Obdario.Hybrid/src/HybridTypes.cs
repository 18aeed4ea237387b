using System;

namespace OBRELIA.Obdario.Hybrid {
    /// <summary>
    /// Generic hardware response.
    /// </summary>
    public struct ObdarioResponse {

        /// <summary>
        /// Create a response from raw data bytes
        /// </summary>
        /// <param name="data">Raw data bytes</param>
        public ObdarioResponse(byte[] data) {
            // A response needs at least 7 bytes. The array is kept as is, not copied.
            if ( data == null ) throw new ArgumentNullException("data");
            if ( data.Length < 7 ) throw new ArgumentOutOfRangeException();
            this.RawData = data;
        }

        /// <summary>
        /// Gets the command of the response.
        /// </summary>
        public MEKCommand Command {
            get {
                // The command code is byte 4 of the raw response.
                return (MEKCommand)this.RawData[4];
            }
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents the current <see cref="OBRELIA.Obdario.Hybrid.ObdarioResponse"/>.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents the current <see cref="OBRELIA.Obdario.Hybrid.ObdarioResponse"/>.</returns>
        public override string ToString() {
            string cmdString;
            switch ( this.Command ) {
            case MEKCommand.GetModuleAddress:
                cmdString = string.Format("Address: {0:X2}{1:X2}", RawData[6], RawData[7]);
                break;
            default:
                cmdString = null;
                break;
            }
            return this.Command.ToString() + ( cmdString == null ? string.Empty: ": " + cmdString );
        }

        /// <summary>
        /// Raw data bytes of the response.
        /// </summary>
        public byte[] RawData;
    }

    
    /// <summary>
    /// Response to MEKCommand.GetVersion (MEK)
    /// </summary>
    public struct GetVersionResponse {

        /// <summary>
        /// Gets or sets the module type.
        /// </summary>
        /// <value>The module type.</value>
        public byte ModuleType { get; set; }

        /// <summary>
        /// Gets or sets the module version.
        /// </summary>
        /// <value>The module version.</value>
        public byte ModuleVersion { get; set; }

        /// <summary>
        /// Gets the readable module type version.
        /// </summary>
        /// <value>The readable module type version.</value>
        public string ReadableModuleTypeVersion { get { return string.Format("{0}-{1:X2}",(char)ModuleType,ModuleVersion); } }

    }

    /// <summary>
    /// Bit mask with module status
    /// </summary>
    public class ModuleStatus {

        /// <summary>
        /// Initializes a new instance of the <see cref="OBRELIA.Obdario.Hybrid.ModuleStatus"/> class.
        /// </summary>
        /// <param name="hardwareStatus">Hardware status.</param>
        public ModuleStatus(byte hardwareStatus) {
            this.RawStatus = (StatusBits)hardwareStatus;
        }

        /// <summary>
        /// Raw bit mask.
        /// </summary>
        /// <value>The raw status.</value>
        public StatusBits RawStatus { get; set; }

        /// <summary>
        /// Gets a value indicating whether this module is crash.
        /// </summary>
        /// <value><c>true</c> if crash; otherwise, <c>false</c>.</value>
        /// <remarks>
		/// Original comment:  Bit 6	Status Open
		/// changed to negated
		/// </remarks>
        public bool IsCrash { get { return ( this.RawStatus & StatusBits.NotCrash ) == 0; } }
		
		/// <summary>
        /// Logged on if true
        /// </summary>
		public bool IsLoggedOn { get { return ( (byte) this.RawStatus & 0x04) > 0; } }
		/// <summary>
        /// seated if true
        /// </summary>
		public bool IsSeated { get { return ( this.RawStatus & StatusBits.NotSeat ) == 0; } }
        /// <summary>
        /// power on if true
        /// </summary>
		public bool IsPowerOn { get { return ( (byte) this.RawStatus & 0x02) > 0; } }
        /// <summary>
        /// Other values not known
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents the current <see cref="OBRELIA.Obdario.Hybrid.ModuleStatus"/>.</returns>
        public override string ToString() {
            return string.Format("{0:X2}: {1}",(byte)RawStatus,string.Join(", ",new string[]{ IsCrash ? "Crash": "No crash", IsLoggedOn ? "Logged on": "Logged off", IsSeated ? "Seated": "Not seated", IsPowerOn ? "Power on": "Power off" }));
        }

    }

    /// <summary>
    /// Contains extended status information after GetExtendedModuleStatus.
    /// </summary>
    public class GetExtendedModuleStatusResponse {

        internal GetExtendedModuleStatusResponse(byte[] response) {
            // The payload is the response without its first 6 bytes and its last byte. For
            // example, a 23-byte response gives 16 payload bytes. At least 9 bytes are needed,
            // because payload bytes 0 and 1 are always read.
            this.RawData = new byte[response.Length - 7];
            Array.Copy(response, 6, RawData, 0, response.Length - 6 - 1);
            this.ModuleStatus = new ModuleStatus(RawData[0]);
            this.StatusAddress = RawData[1];
            // With only 2 payload bytes, CrashAndLedStatus keeps the enum's zero value.
            if ( RawData.Length > 2 ) {
                this.CrashAndLedStatus = (CrashAndLedStatus)RawData[2];
            }
            // The extra fields are decoded only for a payload of exactly 16 bytes. Otherwise the
            // nullable ones stay null and RepairMode stays false.
            if ( RawData.Length == 16 ) {
                this.ModuleType = RawData[3];
                this.ModuleVersion = RawData[4];
                // Only bit 0 of this byte carries the repair mode.
                this.RepairMode = ( RawData[5] & 0x01 ) > 0;
                this.D6Data = RawData[6];
                this.D7Data = RawData[7];
                this.Battery = (BatteryState)RawData[8];
                this.MaintenanceTimerBhz = (MaintenanceTimerState)RawData[9];
                this.MaintenanceTimerEffBhz = (MaintenanceTimerState)RawData[10];
                this.MaintenanceTimerDue = (MaintenanceTimerState)RawData[11];
                // The module time takes payload bytes 12 to 15.
                this.CurrentTime = MEKConverter.ParseEKMTime(RawData,12);
            }
        }

        /// <summary>
        /// Raw response data
        /// </summary>
        /// <value>The raw data.</value>
        public byte[] RawData { get; private set; }
            
        /// <summary>
        /// Decoded state of the module.
        /// </summary>
        /// <value>The state of the module.</value>
        public ModuleStatus ModuleStatus { get; private set; }

        /// <summary>
        /// Bus address of the module.
        /// </summary>
        /// <value>The status address.</value>
        public byte StatusAddress { get; private set; }

        /// <summary>
        /// The state of outputs and LED. Only available in newer versions.
        /// </summary>
        /// <value>The crash and LED state.</value>
        public CrashAndLedStatus CrashAndLedStatus { get; private set; }

        /// <summary>
        /// Gets the type of the module (older versions).
        /// </summary>
        /// <value>The type of the module.</value>
        public byte? ModuleType { get; private set;}
        
        /// <summary>
        /// Gets the version of the module (older versions).
        /// </summary>
        /// <value>The module version.</value>
        public byte? ModuleVersion { get; private set; }

        /// <summary>
        /// Gets whether the module is in repair mode (older versions).
        /// </summary>
        /// <value><c>true</c> if repair mode; otherwise, <c>false</c>.</value>
        public bool RepairMode { get; private set; }

        /// <summary>
        /// because of the fact that new new information is MAY set at this point in the response,
        /// they will be kept until there is clarity regarding their use.
        /// </summary>
        public byte D6Data { get; private set; }
        public byte D7Data { get; private set; }

        /// <summary>
        /// Status of the battery (older versions).
        /// </summary>
        /// <value>The state of the battery.</value>
        public BatteryState? Battery { get; private set; }

        /// <summary>
        /// Maintenance timer boucle horizontale state (older versions).
        /// </summary>
        /// <value>The state of the maintenance timer B hz.</value>
        public MaintenanceTimerState? MaintenanceTimerBhz { get; private set; }

        /// <summary>
        /// Maintenance timer effective boucle horizontale state (older versions).
        /// </summary>
        /// <value>The state of the maintenance timer effective B hz.</value>
        public MaintenanceTimerState? MaintenanceTimerEffBhz { get; private set; }

        /// <summary>
        /// Gets the maintenance timer due state (older versions).
        /// </summary>
        /// <value>The state of the maintenance timer due.</value>
        public MaintenanceTimerState? MaintenanceTimerDue { get; private set; }

        /// <summary>
        /// Gets the current time on a newer module (older versions).
        /// </summary>
        /// <value>The current time.</value>
        public DateTime? CurrentTime { get; private set; }

        public override string ToString() {
            return string.Format("Status: {0}, Address: 0x{1:X2}",ModuleStatus, StatusAddress);
        }

    }

    /// <summary>
    /// A log entry (newer version)
    /// </summary>
    public class LogEntry {

        private LogEntry() {
        }

        /// <summary>
        /// Parses the responsefrom EEPROM.
        /// </summary>
        /// <returns>The from EEPROM.</returns>
        /// <param name="response">Response.</param>
        /// <param name="offset">Offset.</param>
        public static LogEntry ParseFromEEPROM(byte[] response, int offset) {
            var entry = new LogEntry();
            entry.RawData = new byte[12];
            entry.Is16ByteEntry = false;
            // This throws if fewer than 12 bytes remain after offset.
            Array.Copy(response,offset,entry.RawData,0,12);
            return entry;
        }

        /// <summary>
        /// Parses the responsefrom Flash.
        /// </summary>
        /// <returns>The from Flash.</returns>
        /// <param name="response">Response.</param>
        /// <param name="offset">Offset.</param>
        public static LogEntry ParseFromFlash(byte[] response, int offset) {
            var entry = new LogEntry();
            entry.RawData = new byte[16];
            entry.Is16ByteEntry = true;
            Array.Copy(response,offset,entry.RawData,0,16);
            return entry;
        }

        #region advanced hybrid elements

        private bool Is16ByteEntry { get; set; }

        /// <summary>
        /// In a 16-byte entry, a first byte other than 0xFF marks a special record whose
        /// transponder is not encoded in TrData.
        /// </summary>
        private bool Is16ByteSpecialTransponder { get { return Is16ByteEntry && ( RawData[0] != 0xFF ); } }

        #endregion

        #region regular elements

        public byte[] RawData { get; private set; }

        public byte[] TrData {
            get {
                var dest = new byte[7];
                // TrData is the 7 bytes that sit 12 bytes before the end. That is offset 0 in a
                // 12-byte EEPROM entry and offset 4 in a 16-byte flash entry. A reserved byte and
                // a 4-byte date follow it in both layouts.
                Array.Copy(RawData,RawData.Length - 12,dest,0,7);
                return dest;
            }
        }

        public byte ReservedByte {
            get {
                return RawData[RawData.Length - 5];
            }
        }

        /// <summary>
        /// Gets the datetime from first byte (year) to last (minutes).
        /// </summary>
        public DateTime? Date {
            get {
                var dest = new byte[4];
                Array.Copy(RawData,RawData.Length - 4,dest,0,4);
                return MEKConverter.ParseEKMTime(dest,0);
            }
        }

        /// <summary>
        /// The date, or 2000-01-01 if the date is invalid.
        /// </summary>
        /// <value>The mekm compatible date.</value>
        public DateTime MekmCompatibleDate {
            get {
                var date = this.Date;
                // Invalid dates fall back to 2000-01-01 00:00 so that callers always get a value.
                return date.HasValue ? date.Value : new DateTime(2000, 1, 1, 0, 0,0);
            }
        }

        /// <summary>
        /// Gets the transponder.
        /// </summary>
        public long Transponder {
            get {
                if ( this.Is16ByteSpecialTransponder ) {
                    // Special entries map to -100 minus the first byte, which gives -100 (byte
                    // 0x00) to -354 (byte 0xFE).
                    return -100 - RawData[0];
                } else {
                    return MEKConverter.ConvertTrDataToTransponder(this.TrData);
                }
            }
        }

        #endregion

        #region whole log element

        public bool IsEndMarker() {
            var res = true;
            if ( Is16ByteEntry ) {
                // A flash entry is an end marker only if all 16 bytes are 0xFF. An EEPROM entry
                // checks only its 7 transponder bytes and ignores the reserved byte and the date.
                foreach ( var cur in RawData )
                    if ( cur != 0xFF ) res = false;
            } else {
                foreach ( var cur in TrData )
                    if ( cur != 0xFF ) res = false;
            }
            return res;
        }

        #endregion

        public override string ToString() {
            // Special entries carry no usable date, so only the transponder is printed.
            if ( Is16ByteSpecialTransponder ) {
                return string.Format("Log Entry 16Byte Tr. {0} / unknown",Transponder);
            } else {
                return string.Format("Log Entry 7Byte Tr. {0} / {1}",Transponder,Date.HasValue ? Date.ToString():"Invalid date");
            }
        }

    }

    /// <summary>
    /// Representation of a MEKM master entry on Obdario hybrid
    /// </summary>
    public struct MekmMasterEntry {
        public int MekmDbId;

        public int UpdateNr;

        public DateTime? UpdateTimestamp;

        public override bool Equals(object obj) {
            if ( !( obj is MekmMasterEntry ) ) return false;
            var other = (MekmMasterEntry)obj;
            // All three fields must match. Two null timestamps count as equal.
            return ( ( other.MekmDbId == this.MekmDbId ) && ( other.UpdateNr == this.UpdateNr ) && ( other.UpdateTimestamp.Equals(this.UpdateTimestamp) ) );
        }

        public override string ToString() {
            return string.Format("[DbId: {0}, Last Update:{1} @ {2}]",this.MekmDbId, this.UpdateNr, this.UpdateTimestamp);
        }

    }

    public struct ConfigBlock0 {

        /// <summary>
        /// From which memory position on transponder entries
        /// </summary>
        public int ConfigBlock1Address;

        /// <summary>
        /// Should always be 3
        /// </summary>
        public byte NumberOfConfigBlocks;

        public int LastMemoryPosForLog;

        public static ConfigBlock0 FromBytes(byte[] response) {
            // Addresses are big-endian 16-bit values starting at response byte 8. For example,
            // 0x1F and 0x40 give 8000.
            return new ConfigBlock0() {  ConfigBlock1Address = response[8] * 256 + response[9],
                NumberOfConfigBlocks = response[10],
                LastMemoryPosForLog = response[11] * 256 + response[12] } ;
        }

    }

    public struct ConfigBlock1 {

        public byte WaitEmergencyTime;

        public byte WaiteBeforeRelais;

        public byte RelaisOnTime;

        public byte V4050Prefix;

        public byte MasterCount;

        public byte Reserved1;

        public byte Reserved2;

        public static ConfigBlock1 FromBytes(byte[] response) {
            // Each setting is one byte, taken from response bytes 8 to 14 in order.
            return new ConfigBlock1() { WaitEmergencyTime = response[8],
            WaiteBeforeRelais = response[9], RelaisOnTime = response[10],
            V4050Prefix = response[11], MasterCount = response[12], Reserved1 = response[13],
            Reserved2 = response[14] };
        }

    }

    /// <summary>
    /// Last thing in memory
    /// </summary>
    public struct ConfigBlock2{

        public int HighestTransponderEntry;

        public int LogbookLength;

        public int LogbookPointer;

        public byte EasyIdentConfig;

        public static ConfigBlock2 FromBytes(byte[] response) {
            // All three counters are big-endian 16-bit values from bytes 8 to 13. Byte 14 is a
            // single configuration byte.
            return new ConfigBlock2() { HighestTransponderEntry = response[8] * 256 + response[9],
            LogbookLength = response[10] * 256 + response[11], LogbookPointer = response[12] * 256 + response[13], 
                EasyIdentConfig = response[14] };
        }

    }

    /// <summary>
    /// Model of where transponder and log records sit in module memory, built from the config
    /// blocks.
    /// </summary>
    public class MemoryPartition {

        /// <summary>
        /// 0: transponders, 1: power on, 2: seated, 3: crash protection?, 4: ? (4050), 5: TimelogPointer +? , 6,7: ?   
        /// </summary>
        public int UpperTransponderBound {
            get;private set;
        }

        #region Logbuch

        public int LowerLogBound {
            get;private set;
        }
        public int UpperLogBound {
            get;private set;
        }

        /// <summary>
        /// Whether or not we may trust in the pointer
        /// </summary>
        public bool LogPointerValid {
            get;
            private set;
        }

        /// <summary>
        /// Also where the next entry will be stored
        /// </summary>
        public int OldestAndNextLogEntryPos {
            get;
            private set;
        }

        public int NewestLogEntryPos {
            get;private set;
        }

        public int MaxUserCount {
            get;private set;
        }

        public int MaxMasterCount {
            get;private set;
        }

        /// <summary>
        /// Create a memory partition model for the block in which concrete event entries are stored in a big flash.
        /// </summary>
        /// <returns>The hybrid.</returns>
        public static MemoryPartition CreateForRegularHybrid(ConfigBlock0 block0, ConfigBlock1 block1, ConfigBlock2 block2) {
            int maxTrAddr = block2.HighestTransponderEntry;
            int maxMasterAddr = block1.MasterCount;
            int maxUserAddr = maxTrAddr - maxMasterAddr;
            var part = new MemoryPartition() {
                UpperTransponderBound = maxTrAddr,
                MaxMasterCount = maxMasterAddr,
                MaxUserCount = maxUserAddr,
                LowerLogBound = block2.HighestTransponderEntry + 1,
                UpperLogBound = block0.ConfigBlock1Address - block0.NumberOfConfigBlocks
            };
            // The logbook pointer counts down from UpperLogBound. For example, with
            // HighestTransponderEntry 999, ConfigBlock1Address 8000 and 3 config blocks, the log
            // spans 1000..7997, and pointer 10 gives next slot 7987.
            int actualLogEntry = part.UpperLogBound - block2.LogbookPointer;
            part.OldestAndNextLogEntryPos = actualLogEntry;
            // The newest entry sits one slot above the next write position. When that position is
            // already UpperLogBound, the newest entry wraps to LowerLogBound: pointer 0 gives next
            // slot 7997 and newest slot 1000.
            part.NewestLogEntryPos = actualLogEntry < part.UpperLogBound ? actualLogEntry + 1 : part.LowerLogBound;
            // A pointer larger than the log length lands below LowerLogBound and is flagged
            // invalid. The positions above are still filled in, so callers must check this flag
            // before using them.
            part.LogPointerValid = ( actualLogEntry >= part.LowerLogBound ) && ( actualLogEntry <= part.UpperLogBound );
            return part;
        }

        /// <summary>
        /// Create memory partition model for the config block inside event-EEPROM of an hybrid
        /// </summary>
        /// <returns>The hybrid.</returns>
        public static MemoryPartition CreateForLargeMemHybrid(byte hybridType, ConfigBlock1 block1, ConfigBlock2 block2, int logPointer) {

            int maxTrAddr = block2.HighestTransponderEntry;
            int maxMasterAddr;
            int maxUserAddr;
            // The type byte is compared as an ASCII letter, the same way ReadableModuleTypeVersion
            // shows it. Any type other than 'E' or 'F' throws.
            switch ( (char)hybridType ) {
            case 'E':
                maxMasterAddr = block1.MasterCount;
                maxUserAddr = maxTrAddr - maxMasterAddr;
                break;
            case 'F': // hack
                // For 'F' the master and user limits both span the whole transponder range instead
                // of being split by MasterCount.
                maxMasterAddr = maxTrAddr;
                maxUserAddr = maxTrAddr;
                break;
            default:
                throw new NotImplementedException("Unknown hybrid type");
            }
            var part = new MemoryPartition() {
                UpperTransponderBound = maxTrAddr,
                MaxMasterCount = maxMasterAddr,
                MaxUserCount = maxUserAddr,
                // after an MEKM bug we store the first address here
                LowerLogBound = 4,
                UpperLogBound = 65535,
                OldestAndNextLogEntryPos = logPointer,
                LogPointerValid = true
            };
            // In this layout the log grows upwards, so the newest entry is one slot below the
            // pointer. A pointer at or below LowerLogBound wraps to 65535; for example, pointer 4
            // gives newest slot 65535.
            part.NewestLogEntryPos = logPointer > part.LowerLogBound ? logPointer - 1 : part.UpperLogBound;
            return part;
        }

        #endregion

        #region calculation with memory partition

        /// <summary>
        /// The entry pos is the pos of the entry we are interested in
        /// This checks if it is not within the boundries for the log
        /// </summary>
        public int CalculateLogOverflow(int overflowedPos) {
            // this can happen when a client program expects e.g. 18000 entries but is actually only 13000
            while ( overflowedPos > this.UpperLogBound ) {
                // The log is a ring of UpperLogBound - LowerLogBound + 1 slots, so a position is
                // moved by that size until it lands inside the bounds. For example, with bounds
                // 1000..7997 (6998 slots), 8000 becomes 1002 and 990 becomes 7988. Each step moves
                // by at least one slot only while UpperLogBound >= LowerLogBound.
                overflowedPos -= ( this.UpperLogBound - this.LowerLogBound + 1 );
            }
            while ( overflowedPos < this.LowerLogBound ) {
                overflowedPos += ( this.UpperLogBound - this.LowerLogBound + 1 );
            }
            return overflowedPos;
        }

        #endregion
    }

    public struct ReadDmTimesResponse {

        public uint T1 { get; set; }

        public uint T2 { get; set; }

        public uint T3 { get; set; }

        public uint T4 { get; set; }

        public uint T5 { get; set; }

        public uint? T6 { get; set; }

    }

    public class EventsTimerConfiguration {

        public EventsTimerConfiguration() {
            // Only bytes 0 to 4 are mapped to properties. Bytes 5 to 11 are kept unchanged in
            // Payload.
            this.Payload = new byte[12];
        }

        public EventsTimerConfiguration(byte[] payload) {
            if ( payload == null) throw new ArgumentNullException("payload");
            if ( payload.Length != 12 ) throw new ArgumentOutOfRangeException("payload");
            // The given array is kept, not copied, so the setters below also write into the
            // caller's array.
            this.Payload = payload;
        }

        public byte[] Payload {
            get; private set;
        }

        public EventsTimerMode EventMode {
            get {
                return (EventsTimerMode)this.Payload[0];
            }
            set {
                this.Payload[0] = (byte)value;
            }
        }

        public byte Event1HystOn {
            get {
                return this.Payload[1];
            }
            set {
                this.Payload[1] = value;
            }
        }

        public byte Event1HystOff {
            get {
                return this.Payload[2];
            }
            set {
                this.Payload[2] = value;
            }
        }

        public byte Event2HystOn {
            get {
                return this.Payload[3];
            }
            set {
                this.Payload[3] = value;
            }
        }

        public byte Event2HystOff {
            get {
                return this.Payload[4];
            }
            set {
                this.Payload[4] = value;
            }
        }

        public override string ToString() {
            return string.Format("LogMode {0}, Ev1 On {1}s Off {2}s, Ev2 On {3}s Off {4}s", this.EventMode.ToString(), Event1HystOn, Event1HystOff, Event2HystOn, Event2HystOff);
        }

    }

}
