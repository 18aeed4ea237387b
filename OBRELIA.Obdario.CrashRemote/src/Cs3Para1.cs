/*
 * Decodes a profile's SetPara1 line into one flag byte per channel and four class lists. Parse
 * takes the name:value pairs from Cs3Protocol.ParseFields. Each of the six channel letters becomes
 * a ChannelFlags from one hex byte. The class lists are '|'-separated: C1 to C3 are decimal and CO
 * is hex. Unknown names are skipped, and a list the reply lacks stays null.
 */
using System.Linq;

namespace OBRELIA.Obdario.CrashRemote
{
    /// <summary>
    /// The channel configuration of a profile (SetPara1 line): one flag byte per channel, the
    /// class offsets of ∑, X, Y, Z and Mic, and the class each of them crashes from.
    /// </summary>
    public class Cs3Para1
    {
        public ChannelFlags Sum { get; set; }
        public ChannelFlags X { get; set; }
        public ChannelFlags Y { get; set; }
        public ChannelFlags Z { get; set; }
        public ChannelFlags Mic { get; set; }
        public ChannelFlags Vib { get; set; }
        public int[] Class1 { get; set; }
        public int[] Class2 { get; set; }
        public int[] Class3 { get; set; }
        public int[] CrashFromClass { get; set; }

        public static Cs3Para1 Parse(string response)
        {
            var para1 = new Cs3Para1();
            foreach (var field in Cs3Protocol.ParseFields(response))
            {
                switch (field.Key)
                {
                    // The cast keeps only the low byte of the parsed value in an unchecked
                    // context, so "1FF" gives 0xFF.
                    case "S": para1.Sum = (ChannelFlags)(byte)Cs3Protocol.ParseHex(field.Value); break;
                    case "X": para1.X = (ChannelFlags)(byte)Cs3Protocol.ParseHex(field.Value); break;
                    case "Y": para1.Y = (ChannelFlags)(byte)Cs3Protocol.ParseHex(field.Value); break;
                    case "Z": para1.Z = (ChannelFlags)(byte)Cs3Protocol.ParseHex(field.Value); break;
                    case "M": para1.Mic = (ChannelFlags)(byte)Cs3Protocol.ParseHex(field.Value); break;
                    case "V": para1.Vib = (ChannelFlags)(byte)Cs3Protocol.ParseHex(field.Value); break;
                    // Each '|' entry is parsed, so "0|10|-5|0|0" gives {0, 10, -5, 0, 0}. The
                    // array holds as many entries as the reply has, and an empty entry throws
                    // FormatException.
                    case "C1": para1.Class1 = field.Value.Split('|').Select(int.Parse).ToArray(); break;
                    case "C2": para1.Class2 = field.Value.Split('|').Select(int.Parse).ToArray(); break;
                    case "C3": para1.Class3 = field.Value.Split('|').Select(int.Parse).ToArray(); break;
                    case "CO": para1.CrashFromClass = field.Value.Split('|').Select(Cs3Protocol.ParseHex).ToArray(); break;
                }
            }
            return para1;
        }
    }
}
