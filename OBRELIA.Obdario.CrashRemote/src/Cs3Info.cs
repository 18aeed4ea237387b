/*
 * Turns the CS-III GetInfo text reply into typed values. Parse walks the name:value pairs that
 * Cs3Protocol.ParseFields yields and converts each known name by its own rule: profile numbers are
 * decimal, times and durations are hex seconds, LMS is a hex square brought back to its root, and
 * the other readings are plain hex. Names it does not know are skipped. A name the reply lacks
 * leaves its property at zero or the default DateTime.
 */
using System;

namespace OBRELIA.Obdario.CrashRemote
{
    /// <summary>
    /// The GetInfo reply, decoded as CrashConfigForm shows it.
    /// </summary>
    public class Cs3Info
    {
        public int Profile { get; set; }
        public int MaxProfiles { get; set; }
        public DateTime ModuleTime { get; set; }
        public TimeSpan TeachDuration { get; set; }
        public TimeSpan OperatingTime { get; set; }
        /// <summary>
        /// LMS is a square; this is its rounded root.
        /// </summary>
        public int LastMaxSum { get; set; }
        public int LastMaxX { get; set; }
        public int LastMaxY { get; set; }
        public int LastMaxZ { get; set; }
        public int LastMaxMic { get; set; }
        public int LastMaxVib { get; set; }
        public int ErrorCode { get; set; }

        public static Cs3Info Parse(string response)
        {
            var info = new Cs3Info();
            foreach (var field in Cs3Protocol.ParseFields(response))
            {
                switch (field.Key)
                {
                    // A value that is not a plain number makes int.Parse or ParseHex throw
                    // FormatException, which ends the whole Parse.
                    case "P": info.Profile = int.Parse(field.Value); break;
                    case "PM": info.MaxProfiles = int.Parse(field.Value); break;
                    // Hex seconds from Cs3Protocol's epoch, so "3C" is one minute after it.
                    case "TIM": info.ModuleTime = Cs3Protocol.DecodeTime(field.Value); break;
                    // E.g. "E10" is 3600 seconds, one hour.
                    case "TT": info.TeachDuration = TimeSpan.FromSeconds(Cs3Protocol.ParseHex(field.Value)); break;
                    case "BT": info.OperatingTime = TimeSpan.FromSeconds(Cs3Protocol.ParseHex(field.Value)); break;
                    // E.g. "LMS:2710" is 10000, whose root gives 100.
                    case "LMS": info.LastMaxSum = (int)Math.Round(Math.Sqrt(Cs3Protocol.ParseHex(field.Value))); break;
                    case "LMX": info.LastMaxX = Cs3Protocol.ParseHex(field.Value); break;
                    case "LMY": info.LastMaxY = Cs3Protocol.ParseHex(field.Value); break;
                    case "LMZ": info.LastMaxZ = Cs3Protocol.ParseHex(field.Value); break;
                    case "LMM": info.LastMaxMic = Cs3Protocol.ParseHex(field.Value); break;
                    case "LMV": info.LastMaxVib = Cs3Protocol.ParseHex(field.Value); break;
                    case "ERR": info.ErrorCode = Cs3Protocol.ParseHex(field.Value); break;
                }
            }
            return info;
        }
    }
}
