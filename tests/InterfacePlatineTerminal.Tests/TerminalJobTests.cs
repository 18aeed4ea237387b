/*
 * Drives MainForm through a Terminal and checks the results in text boxes and in the log. In the
 * log, replies appear as "< Name ..." and sent raw bytes as "> ...". Most commands finish after
 * the click returns, so checks wait with Terminal.WaitFor rather than asserting at once. Tests
 * that send to the module set txtModuleAddress to "1234", the default address of a fresh
 * TestDevice. Three tests run without a TestDevice: one uses serial settings, one sends with no
 * connection, and one uses a hand-made listener on the same port to deliver a reply with a bad
 * checksum.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using OBRELIA.Obdario.Hybrid;
using OBRELIA.Util.Logging;
using Xunit;

namespace InterfacePlatineTerminal.Tests
{
    public class TerminalJobTests
    {
        [Fact]
        public void OpenAndClose()
        {
            using (new TestDevice())
            using (var terminal = new Terminal())
            {
                terminal.Open();
                // The open/close button's text is how these tests tell whether the connection is
                // open: "Close" while connected, "Open" when not.
                Assert.Equal("Close", terminal.Get<Button>("cmdOpenClose").Text);
                terminal.Click("cmdOpenClose");
                Assert.True(Terminal.WaitFor(() => terminal.Get<Button>("cmdOpenClose").Text == "Open"));
                Assert.Contains("Closing connection.", terminal.Log);
            }
        }

        [Fact]
        public void StopBitsOneAndAHalfAreSavedAndRestoredAtTheNextStart()
        {
            // No device is needed, since only the serial settings matter. The stop bits are typed
            // with a comma, and after the open attempt a second MainForm shows the same "1,5".
            using (var terminal = new Terminal())
            {
                terminal.Get<RadioButton>("radSerial").Checked = true;
                terminal.Get<ComboBox>("cboStopBits").Text = "1,5";
                terminal.Click("cmdOpenClose");
                Assert.True(Terminal.WaitFor(() => terminal.Get<Button>("cmdOpenClose").Text == "Open"));
            }
            using (var terminal = new Terminal())
                Assert.Equal("1,5", terminal.Get<ComboBox>("cboStopBits").Text);
        }

        [Fact]
        public void GetModuleAddressFillsTheAddressBox()
        {
            using (var device = new TestDevice())
            using (var terminal = new Terminal())
            {
                // The address is changed before connecting. The box shows it as four hex digits
                // without a prefix.
                device.Device.Address = 0x4321;
                terminal.Open();
                terminal.Click("cmdSendGetModuleAddress");
                Assert.True(Terminal.WaitFor(() => terminal.Get<TextBox>("txtModuleAddress").Text == "4321"));
            }
        }

        [Fact]
        public void KeepAliveAsksForTheAddressByItself()
        {
            using (new TestDevice())
            using (var terminal = new Terminal())
            {
                // No address command is clicked, so the address can only come from the
                // keep-alives. They get 15 seconds because they are sent periodically.
                terminal.Get<CheckBox>("chkKeepAlives").Checked = true;
                terminal.Open();
                Assert.True(Terminal.WaitFor(() => terminal.Get<TextBox>("txtModuleAddress").Text == "1234", 15000));
            }
        }

        [Fact]
        public void HybridStatusClockAndAccStatusFillTheirBoxes()
        {
            using (new TestDevice())
            using (var terminal = new Terminal())
            {
                terminal.Open();
                terminal.Get<TextBox>("txtModuleAddress").Text = "1234";
                terminal.Click("cmdGetHybridStatus");
                terminal.Click("cmdReadClock");
                terminal.Click("cmdRequestAccStatus");
                Assert.True(Terminal.WaitFor(() => terminal.Get<TextBox>("txtHybridStatus").Text.Contains("No crash")));
                Assert.True(Terminal.WaitFor(() => terminal.Get<TextBox>("txtHybridClock").Text != ""));
                // DateTime.Parse reads the box with the current culture. The module clock has to
                // be within 5 seconds of the PC's clock.
                var clock = DateTime.Parse(terminal.Get<TextBox>("txtHybridClock").Text);
                Assert.InRange((clock - DateTime.Now).TotalSeconds, -5, 5);
                Assert.True(Terminal.WaitFor(() => terminal.Get<TextBox>("txtAccStatus").Text.Contains("EkNr:1234;")));
            }
        }

        [Fact]
        public void CustomAccIfAndRawCommandsAreSent()
        {
            using (new TestDevice())
            using (var terminal = new Terminal())
            {
                terminal.Open();
                terminal.Get<TextBox>("txtModuleAddress").Text = "1234";
                // Custom commands are typed into the combo boxes just as a user would enter them.
                // The ACC reply lands in txtAccStatus, and the IF reply lands in the log with its
                // endpoints.
                terminal.Get<ComboBox>("cboCustomAccCommand").Text = "HoldON;";
                terminal.Click("cmdSendAccCommand");
                Assert.True(Terminal.WaitFor(() => terminal.Get<TextBox>("txtAccStatus").Text.Contains("EkSt:")));

                terminal.Get<ComboBox>("cboCustomIfCommand").Text = "GetModulData;";
                terminal.Click("cmdSendIfCommand");
                Assert.True(Terminal.WaitFor(() => terminal.Log.Contains("IfResponse (Cs3<-Ext #01) //Id:[ 000004660 /")));

                // The verbatim string holds a literal backslash-r and backslash-n, which the
                // terminal sends as the bytes 0D 0A after the ASCII of "GetInfo;". The log is
                // checked without waiting, so the sent bytes are logged during the click itself.
                terminal.Get<ComboBox>("cboCustomRawCommand").Text = @"GetInfo;\r\n";
                terminal.Click("cmdSendRawCommand");
                Assert.Contains("> 47 65 74 49 6E 66 6F 3B 0D 0A", terminal.Log);
            }
        }

        [Fact]
        public void ClearCrashSendsTheTransponderOfCellZero()
        {
            using (new TestDevice())
            using (var terminal = new Terminal())
            {
                terminal.Open();
                terminal.Get<TextBox>("txtModuleAddress").Text = "1234";
                terminal.Get<ComboBox>("cboCustomIfCommand").Text = "CheckCrashSignal;";
                terminal.Click("cmdSendIfCommand");
                // The crash is set with an IF command. The wait is for the device's confirmation
                // text in the log, spelled exactly as the device sends it.
                Assert.True(Terminal.WaitFor(() => terminal.Log.Contains("Crash Signle set!")));

                terminal.Click("cmdClearCrash");
                // The expected bytes come from MEKConverter for transponder 4711 with the same
                // flags, so the test does not hard-code them. The ClearCrash log line has to
                // contain them right after the module address.
                var transponder = "CF " + LogHelper.BytesToHexString(MEKConverter.ConvertTransponderToTrData(4711, false, true));
                Assert.True(Terminal.WaitFor(() => terminal.Log.Contains("< ClearCrash 2A 0C 12 34 " + transponder)));
                terminal.Click("cmdGetHybridStatus");
                Assert.True(Terminal.WaitFor(() => terminal.Get<TextBox>("txtHybridStatus").Text.Contains("No crash")));
            }
        }

        [Fact]
        public void ReadFlashLogBlockZeroShowsTheLogPointer()
        {
            using (new TestDevice())
            using (var terminal = new Terminal())
            {
                terminal.Open();
                terminal.Get<TextBox>("txtModuleAddress").Text = "1234";
                // Clicks "button1". The log then has to show the ReadFlash reply with exactly
                // these bytes.
                terminal.Click("button1");
                Assert.True(Terminal.WaitFor(() => terminal.Log.Contains("< ReadFlash 2A 47 12 34 A3 00 00 F2 00 04 FF")));
            }
        }

        [Fact]
        public void RawDataIsShownOnlyWhenCheckedAndClearDisplayEmptiesTheLog()
        {
            using (new TestDevice())
            using (var terminal = new Terminal())
            {
                terminal.Open();
                terminal.Click("cmdSendGetModuleAddress");
                Assert.True(Terminal.WaitFor(() => terminal.Log.Contains("< GetModuleAddress 1234")));
                // Without chkShowRawData only the decoded line is logged, not the frame bytes.
                // Once it is checked, the same command also logs the raw reply.
                Assert.DoesNotContain("< 2A 07 00 00 7A 8B 12 34", terminal.Log);

                terminal.Get<CheckBox>("chkShowRawData").Checked = true;
                terminal.Click("cmdSendGetModuleAddress");
                Assert.True(Terminal.WaitFor(() => terminal.Log.Contains("< 2A 07 00 00 7A 8B 12 34")));

                terminal.Click("cmdClearDisplay");
                // The log is empty immediately after the click, without any wait.
                Assert.Equal("", terminal.Log);
            }
        }

        [Fact]
        public void ExportLogWritesTheLogToAFile()
        {
            using (new TestDevice())
            using (var terminal = new Terminal())
            {
                terminal.Open();
                var file = Terminal.NewFile("log.txt");
                // The dialog is queued before the click that opens it. The confirmation box's text
                // ends up in Messages, and the file holds exactly the log text.
                terminal.ChooseFile(Terminal.Field<SaveFileDialog>(terminal.Form, "saveFileDialog1"), file);
                terminal.Click("cmdExportLog");
                Assert.True(Terminal.WaitFor(() => terminal.Messages.Contains("Buffer exported to file.")));
                Assert.Equal(terminal.Log, System.IO.File.ReadAllText(file));
            }
        }

        [Fact]
        public void DisplayFilterHidesExcludedReplies()
        {
            using (new TestDevice())
            using (var terminal = new Terminal())
            {
                terminal.Open();
                terminal.Click("cmdEditFilter");
                // The filter editor is reached through MainForm's private _displayFilterEditForm
                // field. Its rule has the same shape as the one that matches AddressReply in
                // LineFilterTests.
                var filterForm = Terminal.Field<Form>(terminal.Form, "_displayFilterEditForm");
                FormTests.Find<TextBox>(filterForm, "txtPrefix").Text = "2A07????7A";
                FormTests.Find<ComboBox>(filterForm, "cboAction").SelectedItem = "Exclude";
                FormTests.Find<Button>(filterForm, "cmdAdd").PerformClick();
                terminal.Get<CheckBox>("chkEnableFilter").Checked = true;

                terminal.Click("cmdSendGetModuleAddress");
                terminal.Click("cmdReadClock");
                // Both commands were sent before this wait. By the time the ReadClock reply has
                // been logged, the GetModuleAddress reply has also arrived, so its absence means
                // the filter hid it.
                Assert.True(Terminal.WaitFor(() => terminal.Log.Contains("< ReadClock")));
                Assert.DoesNotContain("< GetModuleAddress", terminal.Log);
            }
        }

        [Fact]
        public void CommandsWithoutAConnectionAreNotSent()
        {
            using (var terminal = new Terminal())
            {
                terminal.Click("cmdReadClock");
                // No TestDevice and no open connection, so the command is refused and the log says
                // so.
                Assert.Contains("Port not open!", terminal.Log);
            }
        }

        [Fact]
        public void AReplyWithAWrongChecksumIsFlagged()
        {
            var listener = new TcpListener(IPAddress.Loopback, 10001);
            // ReuseAddress lets this listener bind the port that the servers of earlier tests have
            // used.
            listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            listener.Start();
            try
            {
                using (var terminal = new Terminal())
                {
                    terminal.Click("cmdOpenClose");
                    // The method group serves as the condition. Pending turns true once the
                    // terminal's connect attempt is queued.
                    Assert.True(Terminal.WaitFor(listener.Pending));
                    using (var module = listener.AcceptTcpClient())
                    {
                        // The reply follows the command, as on the wire.
                        terminal.Click("cmdSendGetModuleAddress");
                        // Waits until at least six command bytes have arrived before writing the
                        // reply.
                        Assert.True(Terminal.WaitFor(() => module.Available >= 6));
                        // The last byte of this reply is zero, and the terminal must flag it as a
                        // wrong checksum. The address box stays "0000", so the rejected reply's
                        // data is not used.
                        var reply = new byte[] { 0x2A, 0x07, 0x00, 0x00, 0x7A, 0x8B, 0x12, 0x34, 0x00 };
                        module.GetStream().Write(reply, 0, reply.Length);
                        Assert.True(Terminal.WaitFor(() => terminal.Log.Contains("Previous message has wrong checksum")));
                        Assert.Equal("0000", terminal.Get<TextBox>("txtModuleAddress").Text);
                    }
                }
            }
            finally
            {
                // The finally block stops the listener even when an assertion fails, so the port
                // is freed for the next test.
                listener.Stop();
            }
        }
    }
}
