/*
 * Drives the terminal's CS-III window against a TestDevice, reaching its controls by name through
 * the form tree. Each test opens a device and a Terminal in using blocks, opens the terminal and
 * then the CS window, and clicks buttons. Replies arrive asynchronously, so every check on them
 * polls through Terminal.WaitFor. Device state is seeded with Device.Cs3.Handle before the
 * terminal connects, and the same call is used afterwards to check what the device holds. Results
 * show up in the window's controls, in terminal.Messages and in terminal.Log, which records the
 * commands sent.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace InterfacePlatineTerminal.Tests
{
    /// <summary>
    /// The CS-III window as the terminal opens it, against the stand-in device.
    /// </summary>
    public class CsWindowTests
    {
        const string Para1 = "SetPara1:P:1;S:5;X:35;Y:5;Z:5;M:1;V:1;C1:10|20|30|40|50;C2:60|70|80|90|100;C3:110|120|130|140|150;CO:1|2|3|1|2;";
        /// <summary>
        /// Para2 numbers are read back as hex: the EVTR:1B here is the 27 that ReadInfo waits for.
        /// </summary>
        const string Para2 = "SetPara2:P:1;TX:64;TY:50;TZ:3C;TM:A;SXYZ:2710;SXY:1900;SXZ:900;SYZ:400;MG:7;POS:2;MOD:1;SDT:1F4;EVTO:1A;EVTR:1B;";

        static T Get<T>(Control form, string name) where T : Control
        {
            return FormTests.Find<T>(form, name);
        }

        /// <summary>
        /// Brings the button's tab to the front, as a user would, then clicks it.
        /// </summary>
        static void Click(Control form, string name)
        {
            // Find throws when no control has this name, so a renamed button fails here instead of
            // silently doing nothing.
            var button = Get<Button>(form, name);
            // Every enclosing TabPage is selected, outermost included, because PerformClick raises
            // Click only on a button that can be selected, which needs it visible.
            for (var parent = button.Parent; parent != null; parent = parent.Parent)
            {
                if (parent is TabPage)
                    ((TabControl)parent.Parent).SelectedTab = (TabPage)parent;
            }
            button.PerformClick();
        }

        /// <summary>
        /// Profile 1 gets both parameter sets and a description straight through the device's
        /// CS-III handler, so a read has known values to show.
        /// </summary>
        static TestDevice DeviceWithProfile()
        {
            var device = new TestDevice();
            device.Device.Cs3.Handle(Para1);
            device.Device.Cs3.Handle(Para2);
            device.Device.Cs3.Handle("SetText:P:1;TEXT:Test_profile;");
            return device;
        }

        static void ReadInfo(CrashConfigForm cs)
        {
            // Clearing the box first keeps the wait from passing on a value left by an earlier
            // read. It also means ReadInfo only finishes against a device seeded by
            // DeviceWithProfile.
            Get<TextBox>(cs, "txtEventTimeReadyDelay").Text = "";
            Click(cs, "cmdReadConfig");
            Assert.True(Terminal.WaitFor(() => Get<TextBox>(cs, "txtEventTimeReadyDelay").Text == "27"));
        }

        [Fact]
        public void ReadInfoWithHybridFillsModuleInfoConfigTeachValuesAndThresholds()
        {
            using (DeviceWithProfile())
            using (var terminal = new Terminal())
            {
                terminal.Open();
                var cs = terminal.OpenCsWindow();
                ReadInfo(cs);
                // 4660 is 0x1234 written in decimal, the same module address that the address
                // reply in the comm thread test carries.
                Assert.StartsWith("Id:[ 000004660", Get<TextBox>(cs, "txtModuleInfo").Text);
                Assert.NotEqual("", Get<TextBox>(cs, "txtHybridTime").Text);
                Assert.Equal("0", Get<TextBox>(cs, "txtFehlercode").Text);
                Assert.Equal("Test_profile", Get<TextBox>(cs, "txtTeachBeschreibung").Text);
                Assert.True(Get<CheckBox>(cs, "chkXActive").Checked);
                Assert.True(Get<CheckBox>(cs, "chkXAndVib").Checked);
                Assert.True(Get<CheckBox>(cs, "chkAddXToSum").Checked);
                Assert.True(Get<CheckBox>(cs, "chkAddXToMax").Checked);
                Assert.True(Get<RadioButton>(cs, "radXCrashFromClass2").Checked);
                Assert.Equal(20, Get<NumericUpDown>(cs, "numXClass1").Value);
                Assert.Equal("100", Get<TextBox>(cs, "txtXQ").Text);
                Assert.Equal("100", Get<TextBox>(cs, "txtMaxXYZ").Text);
                Assert.Equal("7", Get<TextBox>(cs, "txtMicGain").Text);
                Assert.Equal("120", Get<Label>(cs, "lblXS1").Text);
            }
        }

        [Fact]
        public void ReadInfoWithoutHybridSkipsAddressAndClock()
        {
            using (DeviceWithProfile())
            using (var terminal = new Terminal())
            {
                terminal.Open();
                var cs = terminal.OpenCsWindow();
                // With the Hybrid box unchecked, the read leaves out the module address and the
                // Hybrid clock but still fills the module time.
                Get<CheckBox>(cs, "chkHybridPresent").Checked = false;
                ReadInfo(cs);
                Assert.Equal("", Get<TextBox>(cs, "txtHybridTime").Text);
                // Log holds every command sent, so the absence of GetModuleAddress proves it was
                // never asked.
                Assert.DoesNotContain("GetModuleAddress", terminal.Log);
                Assert.NotEqual("", Get<TextBox>(cs, "txtModuleTime").Text);
            }
        }

        [Fact]
        public void WriteAllStoresTextConfigAndTeachValuesThatANewReadShows()
        {
            using (DeviceWithProfile())
            using (var terminal = new Terminal())
            {
                terminal.Open();
                var cs = terminal.OpenCsWindow();
                ReadInfo(cs);
                // Each changed control differs from the seeded profile, so the later read can only
                // show these values if the write stored them.
                Get<CheckBox>(cs, "chkYAndMic").Checked = true;
                Get<NumericUpDown>(cs, "numYClass2").Value = 33;
                Get<TextBox>(cs, "txtYQ").Text = "77";
                Get<TextBox>(cs, "txtTeachBeschreibung").Text = "Written text";
                // Mic AND Vib locks Vib's own box as forced on, and so it is sent.
                Get<CheckBox>(cs, "chkXAndVib").Checked = false;
                Get<CheckBox>(cs, "chkMicAndVib").Checked = true;
                Get<CheckBox>(cs, "chkVibActive").Checked = false;
                Click(cs, "cmdWriteAll");
                // The write is only awaited up to the Para2 confirmation; clearing controls before
                // it could race the write.
                Assert.True(Terminal.WaitFor(() => terminal.Messages.Contains("Ok. [Para2 P1 set]")));

                // The controls are reset so that the assertions after the read prove the values
                // came back from the device.
                Get<CheckBox>(cs, "chkYAndMic").Checked = false;
                Get<NumericUpDown>(cs, "numYClass2").Value = 0;
                Get<TextBox>(cs, "txtTeachBeschreibung").Text = "";
                ReadInfo(cs);
                Assert.True(Get<CheckBox>(cs, "chkYAndMic").Checked);
                Assert.Equal(33, Get<NumericUpDown>(cs, "numYClass2").Value);
                Assert.Equal("77", Get<TextBox>(cs, "txtYQ").Text);
                // The space is stored as an underscore, so the read returns "Written_text".
                Assert.Equal("Written_text", Get<TextBox>(cs, "txtTeachBeschreibung").Text);
                // Vib reads back as active even though it was unchecked before the write.
                Assert.True(Get<CheckBox>(cs, "chkVibActive").Checked);
            }
        }

        [Fact]
        public void TeachValuesThatAreNoNumbersAreNotSent()
        {
            using (new TestDevice())
            using (var terminal = new Terminal())
            {
                terminal.Open();
                var cs = terminal.OpenCsWindow();
                // "abc" fails the integer check: the format error is the first message, and
                // SetPara2 never appears in the log.
                Get<TextBox>(cs, "txtXQ").Text = "abc";
                Click(cs, "cmdWriteTeach");
                Assert.True(Terminal.WaitFor(() => terminal.Messages.Count > 0));
                Assert.Equal(OBRELIA.Obdario.ConfigTool.CrashRemote.Properties.Resources.FormatError_Integer, terminal.Messages[0]);
                Assert.DoesNotContain("SetPara2", terminal.Log);
            }
        }

        [Fact]
        public void TeachOffReadsTheValuesAgain()
        {
            using (new TestDevice())
            using (var terminal = new Terminal())
            {
                terminal.Open();
                var cs = terminal.OpenCsWindow();
                // The teach status label changes only once the module confirms teach on for
                // profile 1.
                Click(cs, "cmdTeachOn");
                Assert.True(Terminal.WaitFor(() => Get<Label>(cs, "lblTeachStatus").Text == "[Teach ON P1]"));
                Click(cs, "cmdTeachOff");
                Assert.True(Terminal.WaitFor(() => terminal.Messages.Contains("Ok. [Teach OFF P1]")));
                // After teach off is confirmed the window reads profile 1 again on its own, as the
                // ReadProfil:1 in the log shows.
                Assert.True(Terminal.WaitFor(() => terminal.Log.Contains("ReadProfil:1")));
            }
        }

        [Fact]
        public void SaveToFlashDeleteLogAndSetProfileAreConfirmedByTheModule()
        {
            using (var device = new TestDevice())
            using (var terminal = new Terminal())
            {
                // One crash signal gives the logbook an entry, so clearing it has something to
                // remove, after which ReadLog reports no data.
                device.Device.Cs3.Handle("CheckCrashSignal;");
                terminal.Open();
                var cs = terminal.OpenCsWindow();
                Click(cs, "cmdSaveToFlash");
                Assert.True(Terminal.WaitFor(() => terminal.Messages.Contains("Ok. [Data saved]")));
                Click(cs, "cmdDeleteLog");
                Assert.True(Terminal.WaitFor(() => terminal.Messages.Contains("Ok. [Logbook cleared]")));
                Assert.Equal("Err:[no Logbook data !]", device.Device.Cs3.Handle("ReadLog:Cmd:LAST;")[0]);

                // Declining the confirmation makes the second save send nothing: only one SaveData
                // command appears in the log.
                terminal.Answer = DialogResult.No;
                Click(cs, "cmdSaveToFlash");
                Assert.True(Terminal.WaitFor(() => terminal.Messages.Count == 5));
                Assert.Single(terminal.Log.Split('\n'), l => l.Contains("> IfCommand") && l.Contains("SaveData;"));

                Get<NumericUpDown>(cs, "numProfile").Value = 3;
                Click(cs, "cmdSetProfile");
                Assert.True(Terminal.WaitFor(() => terminal.Messages.Contains("Ok. [Profile 3]")));
                // The device's GetInfo reply starts with the active profile, here 3.
                Assert.StartsWith("P:3;", device.Device.Cs3.Handle("GetInfo;")[0]);
            }
        }

        [Fact]
        public void ReadLogListsTheEntriesWithinMaxAndFromTo()
        {
            using (var device = new TestDevice())
            using (var terminal = new Terminal())
            {
                // Three crash signals give three logbook entries, the number the first
                // unrestricted read lists.
                for (int i = 0; i < 3; i++)
                    device.Device.Cs3.Handle("CheckCrashSignal;");
                terminal.Open();
                var cs = terminal.OpenCsWindow();
                var list = Get<ListView>(cs, "lstLogEntries");
                Click(cs, "cmdReadLog");
                Assert.True(Terminal.WaitFor(() => terminal.Messages.Count == 1));
                Assert.Equal(OBRELIA.Obdario.ConfigTool.CrashRemote.Properties.Resources.LogHasBeenRead, terminal.Messages[0]);
                Assert.Equal(3, list.Items.Count);
                Assert.Equal("∑ - Duration", list.Columns[7].Text);

                // A maximum of 2 limits the list to 2 of the 3 entries.
                Get<NumericUpDown>(cs, "numLogEntryCount").Value = 2;
                Click(cs, "cmdReadLog");
                Assert.True(Terminal.WaitFor(() => terminal.Messages.Count == 2));
                Assert.Equal(2, list.Items.Count);

                var from = Get<DateTimePicker>(cs, "dateReadLogFrom");
                var to = Get<DateTimePicker>(cs, "dateReadLogTo");
                // A start date of tomorrow excludes every entry: the device answers with an error,
                // which appears as the third message, and the list is emptied.
                from.Value = DateTime.Now.AddDays(1);
                Click(cs, "cmdReadLog");
                Assert.True(Terminal.WaitFor(() => terminal.Messages.Count == 3));
                Assert.Equal("Error: [no Logbook data !]", terminal.Messages[2]);
                Assert.Empty(list.Items);

                var oldFrom = from.Value;
                // Switching swaps the two dates, so the old start date becomes the end.
                Click(cs, "cmdSwitchFromTo");
                Assert.Equal(oldFrom, to.Value);
            }
        }

        [Fact]
        public void LogListIsSavedAsCsvClearedAndFilledFromExternalReplies()
        {
            using (var device = new TestDevice())
            using (var terminal = new Terminal())
            {
                device.Device.Cs3.Handle("CheckCrashSignal;");
                terminal.Open();
                var cs = terminal.OpenCsWindow();
                var list = Get<ListView>(cs, "lstLogEntries");
                // The ReadLog command goes out from the main terminal's custom box, yet its reply
                // lands in the CS window's list while parsing of external replies is on.
                terminal.Get<ComboBox>("cboCustomIfCommand").Text = "ReadLog:Cmd:LAST;";
                terminal.Click("cmdSendIfCommand");
                Assert.True(Terminal.WaitFor(() => list.Items.Count == 1));

                var file = Terminal.NewFile("log.csv");
                terminal.ChooseFile(Terminal.Field<SaveFileDialog>(cs, "saveFileDialogLogEntries"), file);
                Click(cs, "cmdSaveLogToFile");
                Assert.True(Terminal.WaitFor(() => terminal.Messages.Count == 1));
                var lines = File.ReadAllLines(file);
                // The file holds a header line and one line for the single entry.
                Assert.Equal(2, lines.Length);
                Assert.StartsWith("Date;∑;X;Y;Z;Mic;Vib;∑ - Duration;", lines[0]);

                Click(cs, "cmdClearLogEntries");
                Assert.Empty(list.Items);
                // With parsing off, the same reply arrives a second time (two IfResponse lines
                // with N:0;) but the list stays empty.
                Get<CheckBox>(cs, "chkParseExternalReadLogResponses").Checked = false;
                terminal.Click("cmdSendIfCommand");
                Assert.True(Terminal.WaitFor(() => terminal.Log.Split('\n').Count(l => l.Contains("IfResponse") && l.Contains("N:0;")) == 2));
                Assert.Empty(list.Items);
            }
        }

        [Fact]
        public void RefreshModuleInfoAsksTheModule()
        {
            using (new TestDevice())
            using (var terminal = new Terminal())
            {
                terminal.Open();
                var cs = terminal.OpenCsWindow();
                Click(cs, "cmdRefreshInfo");
                Assert.True(Terminal.WaitFor(() => Get<TextBox>(cs, "txtModuleInfo").Text.StartsWith("Id:[")));
            }
        }

        [Fact]
        public void ASavedProfileLoadsBackAndAFileOfAnotherShapeIsRefused()
        {
            using (var device = DeviceWithProfile())
            using (var terminal = new Terminal())
            {
                device.Device.Cs3.Handle("CheckCrashSignal;");
                terminal.Open();
                var cs = terminal.OpenCsWindow();
                // Before a read the info boxes are empty: nothing is saved.
                var file = Terminal.NewFile("profile.cs3config");
                terminal.ChooseFile(Terminal.Field<SaveFileDialog>(cs, "saveFileDialog1"), file);
                Click(cs, "cmdSave");
                Assert.True(Terminal.WaitFor(() => terminal.Messages.Count == 1));
                // Saving before a read fails with an error and writes no file.
                Assert.StartsWith("Error: ", terminal.Messages[0]);
                Assert.False(File.Exists(file));

                ReadInfo(cs);
                var lastMaxSum = Get<TextBox>(cs, "txtSumLastMax").Text;
                // The crash signal makes the last maximum sum nonzero, so the later check at load
                // time can tell a restored value from a reset one.
                Assert.NotEqual("0", lastMaxSum);
                terminal.ChooseFile(Terminal.Field<SaveFileDialog>(cs, "saveFileDialog1"), file);
                Click(cs, "cmdSave");
                Assert.True(Terminal.WaitFor(() => terminal.Messages.Contains("Profile saved.")));

                // These controls are changed away from the saved values, so the assertions after
                // loading prove the file restored them.
                Get<TextBox>(cs, "txtXQ").Text = "5";
                Get<NumericUpDown>(cs, "numXClass1").Value = 0;
                Get<TextBox>(cs, "txtSumLastMax").Text = "0";
                terminal.ChooseFile(Terminal.Field<OpenFileDialog>(cs, "openFileDialog1"), file);
                Click(cs, "cmdLoad");
                Assert.True(Terminal.WaitFor(() => terminal.Messages.Contains("Einstellungen geladen")));
                Assert.Equal("100", Get<TextBox>(cs, "txtXQ").Text);
                Assert.Equal(20, Get<NumericUpDown>(cs, "numXClass1").Value);
                Assert.Equal("120", Get<Label>(cs, "lblXS1").Text);
                Assert.Equal(lastMaxSum, Get<TextBox>(cs, "txtSumLastMax").Text);

                // A two-line file without the saved profile's shape is refused with a format
                // message.
                File.WriteAllLines(file, new[] { "P:1;", "SetText:P:1;TEXT:x;" });
                terminal.ChooseFile(Terminal.Field<OpenFileDialog>(cs, "openFileDialog1"), file);
                Click(cs, "cmdLoad");
                Assert.True(Terminal.WaitFor(() => terminal.Messages.Contains("Falsches Profil-Format")));
            }
        }
    }
}
