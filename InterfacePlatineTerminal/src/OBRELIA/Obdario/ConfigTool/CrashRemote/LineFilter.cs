/*
 * Filters raw byte lines by turning them into uppercase hex text and testing that text against
 * user-editable regex rules, each of which either allows or excludes. A line passes when it
 * matches at least one enabled allow rule (or no allow rule is enabled) and matches no enabled
 * exclude rule. The rule list can be saved to and loaded from CSV.
 */
using CsvHelper;
using CsvHelper.Configuration.Attributes;
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace OBRELIA.Obdario.ConfigTool.CrashRemote
{
    public class LineFilterEntry
    {
        [Ignore]
        public Regex Expression { get; set; }

        [Name("Expression")]
        public string ExpressionForCsv { get => Expression.ToString(); set => Expression = new Regex(value, RegexOptions.IgnoreCase | RegexOptions.Compiled); }
        public bool IsEnabled { get; set; } = true;
        public bool IsAllow { get; set; } = true;
    }

    public class LineFilter
    {
        public BindingList<LineFilterEntry> Entries { get; set; } = new BindingList<LineFilterEntry>();

        public void Add(string expression, bool isAllow)
        {
            // Wildcards become hex-byte regexes: "01??*" turns into "01[A-F0-9]{2}([A-F0-9]{2})+".
            // The pattern is not anchored, so it can match anywhere in the line.
            expression = expression.Replace("??", "[A-F0-9]{2}").Replace("*", "([A-F0-9]{2})+");
            Entries.Add(new LineFilterEntry()
            {
                Expression = new Regex(expression, RegexOptions.IgnoreCase | RegexOptions.Compiled),
                IsAllow = isAllow,
            });
        }

        public bool Allows(byte[] line)
        {
            // Bytes {0x0A, 0xFF} give "0A-FF", then "0AFF". Matches are not aligned to byte
            // boundaries, so "A0" matches inside "0A0B".
            string hexLine = BitConverter.ToString(line).Replace("-", "");
            var activeAllows = Entries.Where(e => e.IsAllow && e.IsEnabled).ToList();
            var activeExcludes = Entries.Where(e => !e.IsAllow && e.IsEnabled).ToList();
            bool allowMatches = false;
            if (activeAllows.Count > 0)
            {
                foreach (var entry in activeAllows)
                {
                    if (entry.Expression.IsMatch(hexLine))
                    {
                        allowMatches = true;
                        break;
                    }
                }
            }
            else
            {
                // With no enabled allow rule, every line moves on to the exclude check.
                allowMatches = true;
            }
            if (!allowMatches)
            {
                return false;
            }
            // An exclude match rejects the line even when an allow rule matched.
            foreach (var entry in activeExcludes)
            {
                if (entry.Expression.IsMatch(hexLine))
                {
                    return false;
                }
            }
            return true;
        }

        public void SaveToFile(string filename)
        {
            using (var file = new StreamWriter(filename))
            {
                using (var csv = new CsvWriter(file, CultureInfo.InvariantCulture, false))
                {
                    csv.WriteRecords(Entries);
                }
            }
        }

        internal void LoadFromFile(string fileName)
        {
            // Entries are cleared before reading, so a read that fails partway leaves a partial
            // list.
            Entries.Clear();
            using (var file = new StreamReader(fileName))
            {
                using (var csv = new CsvReader(file, CultureInfo.InvariantCulture, false))
                {
                    csv.Read();
                    // The first row is the header, and columns bind to properties by name.
                    csv.ReadHeader();
                    while (csv.Read())
                    {
                        Entries.Add(csv.GetRecord<LineFilterEntry>());
                    }
                }
            }
        }
    }
}
