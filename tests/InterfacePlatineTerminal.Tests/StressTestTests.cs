/*
 * Drives StressTestForm through its own controls, with MainForm set to a Terminal's window so the
 * stress runs use the terminal's connection settings and message boxes. Open picks the test type
 * by radio button name and, when asked, a fixed repeat count. The tests then press Start and wait
 * on the counters the form writes into txtState. Counter extracts a "Name: n" value from that
 * text. While the line is absent it returns -1, which keeps every WaitFor condition false until
 * the form has reported.
 */
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Xunit;

namespace InterfacePlatineTerminal.Tests
{
    /// <summary>
    /// The stress test window with the terminal as its command sender, against the stand-in device.
    /// </summary>
    public class StressTestTests
    {
        /// <summary>
        /// mode is the name of the radio button for the test type. Only a positive iterations value
        /// switches to a fixed repeat count; otherwise the form's default repeat setting stays.
        /// </summary>
        static StressTestForm Open(Terminal terminal, string mode, int iterations = 0)
        {
            var form = new StressTestForm { MainForm = terminal.Form };
            form.Show();
            FormTests.Find<RadioButton>(form, mode).Checked = true;
            if (iterations > 0)
            {
                FormTests.Find<RadioButton>(form, "radSpecificRepeats").Checked = true;
                FormTests.Find<NumericUpDown>(form, "numMaxRepeats").Value = iterations;
            }
            return form;
        }

        /// <summary>
        /// For example, a txtState containing "Commands OK: 50" gives 50 for "Commands OK". A
        /// missing line gives -1, and the regex takes only the digits right after the colon and
        /// space.
        /// </summary>
        static int Counter(StressTestForm form, string name)
        {
            var match = Regex.Match(FormTests.Find<TextBox>(form, "txtState").Text, name + @": (\d+)");
            return match.Success ? int.Parse(match.Groups[1].Value) : -1;
        }

        static void Click(StressTestForm form, string button)
        {
            FormTests.Find<Button>(form, button).PerformClick();
        }

        [Fact]
        public void ReadingRandomEepromCellsStopsAtTheIterationLimit()
        {
            using (new TestDevice())
            using (var terminal = new Terminal())
            using (var form = Open(terminal, "radReadEEPROM", 50))
            {
                Click(form, "cmdStart");
                // Fifty repeats of the EEPROM read produce exactly fifty successful commands and
                // no failures. Start is enabled again after Stop.
                Assert.True(Terminal.WaitFor(() => Counter(form, "Commands OK") == 50));
                Assert.Equal(0, Counter(form, "Commands failed"));
                Click(form, "cmdStop");
                Assert.True(FormTests.Find<Button>(form, "cmdStart").Enabled);
            }
        }

        [Fact]
        public void AFailedInitShowsItsMessageAndDoesNotStart()
        {
            // With the device's echo off, the init the form runs before starting fails. The
            // message box text is caught by Terminal, and Start stays enabled while Stop stays
            // disabled.
            using (new TestDevice(echo: false))
            using (var terminal = new Terminal())
            using (var form = Open(terminal, "radReadEEPROM"))
            {
                Click(form, "cmdStart");
                Assert.True(Terminal.WaitFor(() => terminal.Messages.Contains("Could not init test. Hybrid connected?")));
                Assert.True(FormTests.Find<Button>(form, "cmdStart").Enabled);
                Assert.False(FormTests.Find<Button>(form, "cmdStop").Enabled);
            }
        }

        [Fact]
        public void ReadingTheCs3LogWorksWithAndWithoutEcho()
        {
            foreach (var echo in new[] { true, false })
            {
                using (var device = new TestDevice(echo))
                using (var terminal = new Terminal())
                using (var form = Open(terminal, "radReadCs3Log"))
                {
                    // Three crash entries are logged on the device before the run starts. chkEcho
                    // is set to match the device's echo setting for each pass.
                    for (int i = 0; i < 3; i++)
                        device.Device.Cs3.Handle("CheckCrashSignal;");
                    FormTests.Find<CheckBox>(form, "chkEcho").Checked = echo;
                    Click(form, "cmdStart");
                    // Waits for at least nine successful commands, and then requires that none
                    // failed.
                    Assert.True(Terminal.WaitFor(() => Counter(form, "Commands OK") >= 9));
                    Click(form, "cmdStop");
                    Assert.Equal(0, Counter(form, "Commands failed"));
                }
            }
        }

        [Fact]
        public void OpenCloseAndReadStatusCountsItsCommands()
        {
            using (new TestDevice())
            using (var terminal = new Terminal())
            using (var form = Open(terminal, "radHybridEepromInit", 1))
            {
                // One repeat of this mode counts three successful commands. It gets 30 seconds
                // because its commands take longer.
                Click(form, "cmdStart");
                Assert.True(Terminal.WaitFor(() => Counter(form, "Commands OK") == 3, 30000));
                Click(form, "cmdStop");
                Assert.Equal(0, Counter(form, "Commands failed"));
            }
        }

        [Fact]
        public void AStoppedDeviceCountsErrorsAndShowsTheLastOne()
        {
            using (var device = new TestDevice())
            using (var terminal = new Terminal())
            using (var form = Open(terminal, "radReadCs3Log"))
            {
                Click(form, "cmdStart");
                Assert.True(Terminal.WaitFor(() => Counter(form, "Commands OK") > 0));
                // Disposing the TestDevice stops its server mid-run, so the following commands
                // fail. After Stop, txtState shows the last error with some text after "last
                // error: ".
                device.Dispose();
                Assert.True(Terminal.WaitFor(() => Counter(form, "Commands failed") > 0));
                Click(form, "cmdStop");
                Assert.Matches(@"last error: \S", FormTests.Find<TextBox>(form, "txtState").Text);
            }
        }
    }
}
