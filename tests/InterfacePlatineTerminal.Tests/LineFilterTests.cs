/*
 * Checks how LineFilter decides whether a raw frame is shown. With no rules every frame passes,
 * and an enabled include rule turns the filter into an allow list. An exclude rule that matches
 * blocks a frame even when an include rule matches, and disabled rules are skipped. Saving to a
 * file and loading it back restores expression, action and enabled flag, replacing entries already
 * present.
 */
using OBRELIA.Obdario.ConfigTool.CrashRemote;
using Xunit;

namespace InterfacePlatineTerminal.Tests
{
    public class LineFilterTests
    {
        static readonly byte[] AddressReply = { 0x2A, 0x07, 0x00, 0x00, 0x7A, 0x11, 0x12, 0x34, 0x55 };
        static readonly byte[] ClockReply = { 0x2A, 0x09, 0x12, 0x34, 0xC2, 0x11, 0x01, 0x02, 0x03, 0x04, 0x66 };

        [Fact]
        public void IncludeRulesWithWildcardsLetOnlyMatchingFramesPass()
        {
            var filter = new LineFilter();
            Assert.True(filter.Allows(ClockReply));

            // "??" stands for any one byte. The pattern 2A 07, any two bytes, 7A matches
            // AddressReply, while ClockReply fails at its second byte, 09.
            filter.Add("2A07????7A", true);
            Assert.True(filter.Allows(AddressReply));
            Assert.False(filter.Allows(ClockReply));

            // "*" needs at least one byte between its neighbours.
            filter.Entries.Clear();
            // In ClockReply, bytes 09 12 34 lie between 2A and C2, so the rule matches. No second
            // 2A follows the first, so "2A*2A" fails.
            filter.Add("2A*C2", true);
            Assert.True(filter.Allows(ClockReply));
            filter.Entries.Clear();
            filter.Add("2A*2A", true);
            Assert.False(filter.Allows(ClockReply));
        }

        [Fact]
        public void ExcludeRulesWinAndDisabledRulesAreIgnored()
        {
            var filter = new LineFilter();
            filter.Add("2A", true);
            // "7A" matches AddressReply even though 7A is at index 4 rather than at the start, so
            // that frame is blocked. ClockReply contains no 7A and passes on the include rule.
            filter.Add("7A", false);
            Assert.False(filter.Allows(AddressReply));
            Assert.True(filter.Allows(ClockReply));

            filter.Entries[1].IsEnabled = false;
            Assert.True(filter.Allows(AddressReply));
        }

        [Fact]
        public void ExportedRulesImportWithTheirExpansionAndFlags()
        {
            var filter = new LineFilter();
            filter.Add("2A??00", true);
            filter.Add("7A", false);
            filter.Entries[1].IsEnabled = false;
            // GetTempFileName creates an empty file, which SaveToFile then writes.
            var file = System.IO.Path.GetTempFileName();
            filter.SaveToFile(file);

            var imported = new LineFilter();
            imported.Add("C2", true);
            // The "C2" include rule added beforehand is gone after the load. The count of 2 and
            // the refused ClockReply both show this.
            imported.LoadFromFile(file);
            Assert.Equal(2, imported.Entries.Count);
            Assert.Equal(filter.Entries[0].ExpressionForCsv, imported.Entries[0].ExpressionForCsv);
            Assert.False(imported.Entries[1].IsAllow);
            Assert.False(imported.Entries[1].IsEnabled);
            Assert.True(imported.Allows(AddressReply));
            Assert.False(imported.Allows(ClockReply));
        }
    }
}
