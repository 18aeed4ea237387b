// Stand-in for the hardware: the CS-III crash remote's text commands (IF endpoint Cs3).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace ObdarioDevice
{
    public class Cs3
    {
        const string NoLogbookData = "Err:[no Logbook data !]";
        const string LogTimeFormat = "HH:mm:ss-dd.MM.yyyy";
        static readonly DateTime Epoch = new DateTime(2000, 1, 1);
        static readonly string[] Channels = { "S", "X", "Y", "Z", "M" };

        class Profile
        {
            public string Text;
            public string Para1;
            public string Para2;
        }

        class LogEntry
        {
            public DateTime Time;
            public string Classes;
            public string Fields;
            public int Event;
        }

        readonly Device device;
        readonly DateTime started = DateTime.Now;
        readonly Dictionary<int, Profile> profiles = new Dictionary<int, Profile>();
        readonly List<LogEntry> logbook = new List<LogEntry>();
        List<LogEntry> logSelection = new List<LogEntry>();
        int logCursor;
        int currentProfile = 1;
        TimeSpan clockOffset = TimeSpan.Zero;
        DateTime? teachStarted;
        TimeSpan teachDuration;
        int[] lastMax = new int[6];

        public Cs3(Device device)
        {
            this.device = device;
            for (int p = 1; p <= 10; p++)
            {
                profiles[p] = new Profile
                {
                    Text = "Profile_" + p,
                    Para1 = string.Format("SetPara1:P:{0};S:0;X:0;Y:0;Z:0;M:0;V:0;C1:0|0|0|0|0;C2:0|0|0|0|0;C3:0|0|0|0|0;CO:1|1|1|1|1;", p),
                    Para2 = string.Format("SetPara2:P:{0};TX:0;TY:0;TZ:0;TM:0;SXYZ:0;SXY:0;SXZ:0;SYZ:0;MG:0;POS:0;MOD:0;SDT:0;EVTO:0;EVTR:0;", p)
                };
            }
        }

        DateTime Now { get { return DateTime.Now + clockOffset; } }

        static string Hex(DateTime time)
        {
            return ((int)(time - Epoch).TotalSeconds).ToString("X");
        }

        /// <summary>
        /// The "name:value;" pairs behind a command's name, as in "SetProfil:P:2;"; a value runs
        /// to the next ';', so it may hold ':'.
        /// </summary>
        static Dictionary<string, string> Fields(string command)
        {
            var fields = new Dictionary<string, string>();
            int name = command.IndexOfAny(new[] { ':', ';' });
            foreach (var part in command.Substring(name + 1).Split(';'))
            {
                int colon = part.IndexOf(':');
                if (colon > 0 && !fields.ContainsKey(part.Substring(0, colon)))
                    fields[part.Substring(0, colon)] = part.Substring(colon + 1);
            }
            return fields;
        }

        /// <summary>
        /// Answers one text command with the replies the module sends, in order.
        /// </summary>
        public List<string> Handle(string text)
        {
            int end = text.IndexOfAny(new[] { ':', ';' });
            string name = end < 0 ? text : text.Substring(0, end);
            var fields = Fields(text);
            int profile;
            try
            {
                switch (name)
                {
                    case "GetModulData":
                        return new List<string> { ModuleId() };
                    case "GetInfo":
                        return new List<string> { Info() };
                    case "ReadProfil":
                        profile = int.Parse(text.Substring(end + 1).TrimEnd(';'));
                        var read = profiles[profile];
                        return new List<string> { ModuleId(), string.Format("SetText:P:{0};TEXT:{1};", profile, read.Text), read.Para1, read.Para2 };
                    case "SetText":
                        profile = int.Parse(fields["P"]);
                        profiles[profile].Text = fields["TEXT"].TrimEnd('\0');
                        return Ok("Text P" + profile + " set");
                    case "SetPara1":
                        profile = int.Parse(fields["P"]);
                        profiles[profile].Para1 = text;
                        return Ok("Para1 P" + profile + " set");
                    case "SetPara2":
                        profile = int.Parse(fields["P"]);
                        profiles[profile].Para2 = text;
                        return Ok("Para2 P" + profile + " set");
                    case "Teach":
                        if (fields["V"] == "1")
                        {
                            currentProfile = int.Parse(fields["P"]);
                            teachStarted = teachStarted ?? DateTime.Now;
                            return Ok("Teach ON P" + currentProfile);
                        }
                        StopTeach();
                        return Ok("Teach OFF P" + currentProfile);
                    case "SaveData":
                        return Ok("Data saved");
                    case "SetProfil":
                        profile = int.Parse(fields["P"]);
                        if (!profiles.ContainsKey(profile)) return Err("No profile " + profile);
                        currentProfile = profile;
                        return Ok("Profile " + profile);
                    case "ClrLogBook":
                        logbook.Clear();
                        logSelection.Clear();
                        return Ok("Logbook cleared");
                    case "SetClock":
                        clockOffset = Epoch.AddSeconds(int.Parse(fields["V"], NumberStyles.HexNumber)) - DateTime.Now;
                        return Ok("Clock set");
                    case "ReadCsStatus":
                        return Ok(string.Format("Profile {0}, teach {1}, {2} log entries", currentProfile, teachStarted != null ? "on" : "off", logbook.Count));
                    case "CheckCrashSignal":
                        RecordCrash();
                        return new List<string> { "OK:[Crash Signle set!]" };
                    case "ReadLog":
                        return new List<string> { ReadLog(fields) };
                    case "ReadHistStat":
                        int level = int.Parse(fields["V"]);
                        return new List<string> { string.Format("HistStat:V:{0};N:{1};", level, logbook.Count(e => e.Event >= level)) };
                }
            }
            catch (Exception e) when (e is FormatException || e is KeyNotFoundException || e is OverflowException)
            {
                return Err("Format " + name);
            }
            return Err("Unknown command " + name);
        }

        static List<string> Ok(string text) { return new List<string> { "OK:[" + text + "]" }; }

        static List<string> Err(string text) { return new List<string> { "Err:[" + text + "]" }; }

        string ModuleId()
        {
            return string.Format("//Id:[ {0:D9} / DLFTCS3B 1.0.1]", device.Address);
        }

        void StopTeach()
        {
            if (teachStarted != null)
                teachDuration += DateTime.Now - teachStarted.Value;
            teachStarted = null;
        }

        string Info()
        {
            var teach = teachDuration + (teachStarted != null ? DateTime.Now - teachStarted.Value : TimeSpan.Zero);
            return string.Format("P:{0};PM:{1};TIM:{2};TT:{3:X};BT:{4:X};LMS:{5:X};LMX:{6:X};LMY:{7:X};LMZ:{8:X};LMM:{9:X};LMV:{10:X};ERR:0;",
                currentProfile, profiles.Count, Hex(Now), (int)teach.TotalSeconds, (int)(DateTime.Now - started).TotalSeconds,
                lastMax[0], lastMax[1], lastMax[2], lastMax[3], lastMax[4], lastMax[5]);
        }

        /// <summary>
        /// A crash signal as the sensors would see a hard impact: every axis and the microphone
        /// peak at one and a half times their teach value. Each channel's class is the highest
        /// whose threshold, Q × (100 + class offset) %, the peak reaches.
        /// </summary>
        void RecordCrash()
        {
            var para1 = Fields(profiles[currentProfile].Para1);
            var para2 = Fields(profiles[currentProfile].Para2);
            var q = new[] { "TX", "TY", "TZ", "TM" }.Select(k => int.Parse(para2[k], NumberStyles.HexNumber)).ToArray();
            var peaks = q.Select(v => v * 3 / 2).ToArray();
            int sumSquare = peaks[0] * peaks[0] + peaks[1] * peaks[1] + peaks[2] * peaks[2];
            int sumQSquare = int.Parse(para2["SXYZ"], NumberStyles.HexNumber);
            var channelQ = new[] { (int)Math.Round(Math.Sqrt(sumQSquare)), q[0], q[1], q[2], q[3] };
            var channelPeak = new[] { (int)Math.Round(Math.Sqrt(sumSquare)), peaks[0], peaks[1], peaks[2], peaks[3] };
            var classes = new int[6];
            for (int c = 0; c < 5; c++)
            {
                for (int n = 1; n <= 3; n++)
                {
                    int offset = int.Parse(para1["C" + n].Split('|')[c]);
                    if (channelQ[c] > 0 && channelPeak[c] * 100 >= channelQ[c] * (100 + offset))
                        classes[c] = n;
                }
            }
            classes[5] = 1;
            var fields = string.Format("RTS:40;QVS:{0};RS:{1};RTX:40;QVX:{2};RX:{3};RTY:40;QVY:{4};RY:{5};RTZ:40;QVZ:{6};RZ:{7};RTM:40;QVM:{8};RM:{9};VIB:1;R:{10};T:120;",
                sumQSquare, sumSquare, q[0], peaks[0], q[1], peaks[1], q[2], peaks[2], q[3], peaks[3], classes.Max());
            logbook.Add(new LogEntry { Time = Now, Classes = string.Concat(classes), Fields = fields, Event = classes.Max() });
            lastMax = new[] { sumSquare, peaks[0], peaks[1], peaks[2], peaks[3], 1 };
            device.SignalCrash();
        }

        /// <summary>
        /// RUNX selects up to Max entries between From and To, oldest first, and sends the first;
        /// NEXT sends the next of them; LAST the newest entry of all. N counts what is left.
        /// </summary>
        string ReadLog(Dictionary<string, string> fields)
        {
            switch (fields["Cmd"])
            {
                case "RUNX":
                    var from = DateTime.ParseExact(fields["From"], LogTimeFormat, CultureInfo.InvariantCulture);
                    var to = DateTime.ParseExact(fields["To"], LogTimeFormat, CultureInfo.InvariantCulture);
                    logSelection = logbook.Where(e => e.Time >= from && e.Time <= to).OrderBy(e => e.Time).Take(int.Parse(fields["Max"])).ToList();
                    logCursor = 0;
                    break;
                case "NEXT":
                    logCursor++;
                    break;
                case "LAST":
                    return logbook.Count == 0 ? NoLogbookData : Entry(logbook.Last(), 0);
                default:
                    return "Err:[Cmd]";
            }
            if (logCursor >= logSelection.Count)
                return NoLogbookData;
            return Entry(logSelection[logCursor], logSelection.Count - 1 - logCursor);
        }

        static string Entry(LogEntry entry, int remaining)
        {
            return string.Format("N:{0};D:{1};C:{2};{3}", remaining, Hex(entry.Time), entry.Classes, entry.Fields);
        }
    }
}
