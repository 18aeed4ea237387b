using OBRELIA.Obdario.Hybrid;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace OBRELIA.Obdario.CrashRemote
{
    /// <summary>
    /// Builds the IF frames and text commands for the CS-III and parses its text replies.
    /// </summary>
    public static class Cs3Protocol
    {
        static readonly DateTime Epoch = new DateTime(2000, 1, 1);

        /// <summary>
        /// The pass-through block: endpoint, a zero byte, request id, then the ASCII text.
        /// </summary>
        public static byte[] CreateIfPayload(IfEndpoints endpoint, byte requestId, string text)
        {
            var bytes = Encoding.ASCII.GetBytes(text);
            var payload = new byte[bytes.Length + 3];
            payload[0] = (byte)endpoint;
            payload[1] = 0;
            payload[2] = requestId;
            Array.Copy(bytes, 0, payload, 3, bytes.Length);
            return payload;
        }

        public static byte[] CreateIfCommand(uint moduleAddress, IfEndpoints endpoint, byte requestId, string text)
        {
            var payload = CreateIfPayload(endpoint, requestId, text);
            return HybridProtocol.CreateCommand(MEKCommand.IfCommand, (byte)(6 + payload.Length), moduleAddress, payload);
        }

        /// <summary>
        /// The same text CrashConfigForm sends from its log tab.
        /// </summary>
        public static string CreateReadLogCommand(DateTime from, DateTime to, int maxEntries)
        {
            return string.Format("ReadLog:Cmd:RUNX;Max:{0};From:{1:HH:mm:ss-dd.MM.yyyy};To:{2:HH:mm:ss-dd.MM.yyyy};", maxEntries, from, to);
        }

        public static string CreateReadNextLogCommand()
        {
            return "ReadLog:Cmd:NEXT;";
        }

        /// <summary>
        /// Parses "N:entries still to come;D:hex seconds since 2000;...". A reply without N is
        /// no log entry and throws FormatException.
        /// </summary>
        public static Cs3LogEntryResponse ParseCs3LogEntry(string text)
        {
            int? remaining = null;
            DateTime? date = null;
            foreach (var field in ParseFields(text))
            {
                if (field.Key == "N")
                    remaining = int.Parse(field.Value);
                else if (field.Key == "D")
                    date = DecodeTime(field.Value);
            }
            if (remaining == null)
                throw new FormatException("No log entry: " + text);

            return new Cs3LogEntryResponse() { HasNext = remaining > 0, Date = date, Text = text };
        }

        /// <summary>
        /// Seconds since 2000-01-01 as hex, as in GetInfo's TIM field.
        /// </summary>
        public static string EncodeTime(DateTime time)
        {
            return ((int)(time - Epoch).TotalSeconds).ToString("X");
        }

        internal static DateTime DecodeTime(string hex)
        {
            return Epoch + TimeSpan.FromSeconds(ParseHex(hex));
        }

        internal static int ParseHex(string hex)
        {
            return int.Parse(hex, NumberStyles.HexNumber);
        }

        /// <summary>
        /// Splits "name:value;name:value;" as CrashConfigForm does: a value ends at its next ':'.
        /// </summary>
        internal static IEnumerable<KeyValuePair<string, string>> ParseFields(string text)
        {
            foreach (var field in text.Split(';'))
            {
                var parts = field.Split(':');
                if (parts.Length > 1)
                    yield return new KeyValuePair<string, string>(parts[0], parts[1]);
            }
        }
    }
}
