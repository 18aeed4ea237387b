/*
 * Carries a profile's SetPara2 teach values between text and properties in both directions. Parse
 * reads the name:value pairs from Cs3Protocol.ParseFields. CreateString writes them back in one
 * fixed order under the profile number it is given. The four Max values pass through Root on the
 * way in and are squared on the way out, so a reply whose square is not exact comes back changed.
 */
using System;

namespace OBRELIA.Obdario.CrashRemote
{
    /// <summary>
    /// The teach values of a profile (SetPara2 line). The Max sums travel as hex squares and
    /// are held here as their roots, as CrashConfigForm shows them; MG and POS are decimal, the
    /// rest hex.
    /// </summary>
    public class Cs3Para2
    {
        public int XQ { get; set; }
        public int YQ { get; set; }
        public int ZQ { get; set; }
        public int MicQ { get; set; }
        public int MaxXYZ { get; set; }
        public int MaxXY { get; set; }
        public int MaxXZ { get; set; }
        public int MaxYZ { get; set; }
        public int MicGain { get; set; }
        public int Einbaulage { get; set; }
        public int Betriebsmodus { get; set; }
        public int SystemDelayTime { get; set; }
        public int EventTimeoutValue { get; set; }
        public int EventTimeReadyDelay { get; set; }

        /// <summary>
        /// Squaring undoes Root: MaxXYZ 100 becomes 10000 and goes out as "SXYZ:2710". The X format
        /// gives uppercase hex without leading zeros.
        /// </summary>
        public string CreateString(int profileNumber)
        {
            return string.Format("SetPara2:P:{0};TX:{1:X};TY:{2:X};TZ:{3:X};TM:{4:X};SXYZ:{5:X};SXY:{6:X};SXZ:{7:X};SYZ:{8:X};" +
                "MG:{9};POS:{10};MOD:{11:X};SDT:{12:X};EVTO:{13:X};EVTR:{14:X};",
                profileNumber, XQ, YQ, ZQ, MicQ,
                MaxXYZ * MaxXYZ, MaxXY * MaxXY, MaxXZ * MaxXZ, MaxYZ * MaxYZ,
                MicGain, Einbaulage, Betriebsmodus, SystemDelayTime, EventTimeoutValue, EventTimeReadyDelay);
        }

        /// <summary>
        /// The reply's P field is not read; the profile number only enters through CreateString's
        /// argument.
        /// </summary>
        public static Cs3Para2 Parse(string response)
        {
            var para2 = new Cs3Para2();
            foreach (var field in Cs3Protocol.ParseFields(response))
            {
                switch (field.Key)
                {
                    case "TX": para2.XQ = Cs3Protocol.ParseHex(field.Value); break;
                    case "TY": para2.YQ = Cs3Protocol.ParseHex(field.Value); break;
                    case "TZ": para2.ZQ = Cs3Protocol.ParseHex(field.Value); break;
                    case "TM": para2.MicQ = Cs3Protocol.ParseHex(field.Value); break;
                    case "SXYZ": para2.MaxXYZ = Root(field.Value); break;
                    case "SXY": para2.MaxXY = Root(field.Value); break;
                    case "SXZ": para2.MaxXZ = Root(field.Value); break;
                    case "SYZ": para2.MaxYZ = Root(field.Value); break;
                    // MG and POS go through int.Parse, so they are decimal both here and in
                    // CreateString, not hex.
                    case "MG": para2.MicGain = int.Parse(field.Value); break;
                    case "POS": para2.Einbaulage = int.Parse(field.Value); break;
                    case "MOD": para2.Betriebsmodus = Cs3Protocol.ParseHex(field.Value); break;
                    case "SDT": para2.SystemDelayTime = Cs3Protocol.ParseHex(field.Value); break;
                    case "EVTO": para2.EventTimeoutValue = Cs3Protocol.ParseHex(field.Value); break;
                    case "EVTR": para2.EventTimeReadyDelay = Cs3Protocol.ParseHex(field.Value); break;
                }
            }
            return para2;
        }

        /// <summary>
        /// Rounding picks the nearest root: "2711" is 10001, whose root 100.005 gives 100, and that
        /// is written back as 2710.
        /// </summary>
        static int Root(string hexSquare)
        {
            return (int)Math.Round(Math.Sqrt(Cs3Protocol.ParseHex(hexSquare)));
        }
    }
}
