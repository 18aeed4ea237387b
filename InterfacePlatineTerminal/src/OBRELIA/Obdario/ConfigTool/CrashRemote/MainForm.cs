/*
 * Drives a device link over serial or TCP and logs the traffic. Start builds a SerialThread or
 * TcpClientThread from the form's settings, saves those settings and subscribes the handlers;
 * worker events are marshalled to the UI thread and appended to a timestamped log. Received
 * packets are filtered, dumped as hex and named by the command byte at offset 4, and replies with
 * a valid checksum fill the readout boxes. Send writes outgoing bytes through the same worker and
 * logs them. State shared between these paths: _commThread is null while closed, _inAsciiLine ties
 * ASCII chunks to LogLine, and _deleteCrashTransponder passes a reply to the clear-crash worker
 * thread.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using InterfacePlatineTerminal;
using OBRELIA.Obdario.CrashRemote;
using OBRELIA.Obdario.Hybrid;

namespace OBRELIA.Obdario.ConfigTool.CrashRemote
{
    public partial class MainForm : Form, ICommandSender
    {
        /// <summary>
        /// Timestamp format for every log line, for example "14:03:07.215" with milliseconds.
        /// </summary>
        private const string DateFormat = "HH:mm:ss.fff";

        /// <summary>
        /// The active link worker, null while closed. Start creates it, commThread_ThreadFinished
        /// sets it back to null, and Send, the open/close toggle and the DTR/RTS handlers all test
        /// it.
        /// </summary>
        CommThread _commThread;
        /// <summary>
        /// Decodes incoming text payloads and encodes raw commands typed by the user, one byte per
        /// character.
        /// </summary>
        readonly ASCIIEncoding _encoding = new ASCIIEncoding();
        /// <summary>
        /// True while incoming ASCII text continues the current log line. Every LogLine sets it
        /// back to false, so the next ASCII chunk opens a new timestamped line.
        /// </summary>
        bool _inAsciiLine;
        /// <summary>
        /// The same instance is handed to the filter edit form, so changes made there take effect
        /// on the next packet.
        /// </summary>
        LineFilter _lineFilter;
        /// <summary>
        /// Transponder bytes from the latest EEPROM read reply. The packet handler writes it on the
        /// UI thread and the clear-crash worker thread polls it, which is why it is volatile. Null
        /// means no reply has arrived yet.
        /// </summary>
        volatile byte[] _deleteCrashTransponder;
        /// <summary>
        /// Created once and reused. It gets this form as its command sender and is subscribed to
        /// every packet of each new worker.
        /// </summary>
        readonly CrashConfigForm _crashConfigForm;
        private readonly DisplayFilterEditForm _displayFilterEditForm;
        /// <summary>
        /// Replaced by a new thread on each clear-crash click.
        /// </summary>
        Thread _clearCrashThread;

        public MainForm()
        {
            InitializeComponent();
            _lineFilter = new LineFilter();
            _crashConfigForm = new CrashConfigForm() {CommandSender = this};
            _displayFilterEditForm = new DisplayFilterEditForm {Filter = _lineFilter};
            // With no worker yet, this only turns off the keep-alive timer, which the designer
            // creates enabled.
            Stop();
        }

        /// <summary>
        /// Does nothing to the link if a worker already exists. Otherwise it picks serial or TCP
        /// from the radio buttons, saves the chosen values, wires the events and starts the worker.
        /// </summary>
        void Start()
        {
            if (_commThread == null)
            {
                if (radSerial.Checked)
                {
                    // The values are written to the settings here and persisted only by the Save
                    // call after the worker is built.
                    Properties.Settings.Default.ComPort = cboComPorts.Text;
                    // The list writes one and a half as "1,5", so the comma is the decimal
                    // separator here and when the setting is shown again, whatever the culture.
                    Properties.Settings.Default.StopBits = decimal.Parse(cboStopBits.Text, CultureInfo.GetCultureInfo("de-DE"));
                    // The baud text is parsed twice, once here for the settings and again for the
                    // serial worker.
                    Properties.Settings.Default.Baudrate = int.Parse(cboBaud.Text);

                    // Throws for any stop-bit text other than the three known entries, before any
                    // worker is created.
                    StopBits stopBits = GetStopBits();

                    // Only port, baud and stop bits are passed. DTR and RTS are applied only when
                    // their checkboxes change while a serial worker exists.
                    _commThread = new SerialThread()
                    {
                        PortName = cboComPorts.Text,
                        BaudRate = int.Parse(cboBaud.Text),
                        StopBits = stopBits,
                    };
                }
                else if (radTCP.Checked)
                {
                    Properties.Settings.Default.LastIP = txtHostname.Text;
                    // Only the host name is set on the TCP worker here.
                    _commThread = new TcpClientThread();
                    ((TcpClientThread) _commThread).HostName = txtHostname.Text;
                }
                // Persists the last port, baud, stop bits or host so that Form1_Load can restore
                // them next time.
                Properties.Settings.Default.Save();

                // Each packet reaches two subscribers: this form's decoder and the crash
                // configuration form. The display filter applies only to the first.
                _commThread.PacketReceived += commThread_PacketReceived;
                _commThread.PacketReceived += _crashConfigForm.PacketReceived;
                _commThread.AsciiReceived += commThread_ASCIIReceived;
                // The only place where the worker reference is cleared and the controls are reset
                // to the closed state.
                _commThread.ThreadFinished += commThread_ThreadFinished;
                _commThread.Debug += commThread_Debug;
                // The handlers are attached before Start, so the worker's first events already
                // reach them.
                _commThread.Start();
            }

            // The keep-alive option is locked while connected and is released again in
            // commThread_ThreadFinished. A start that fails before that leaves it free.
            chkKeepAlives.Enabled = false;

            // The button shows "Close" while a worker exists; commThread_ThreadFinished sets it
            // back to "Open".
            cmdOpenClose.Text = "Close";

            // When chosen, the timer sends a module-address request every 5000 ms, the designer's
            // interval.
            if (chkKeepAlives.Checked)
            {
                timKeepAlive.Enabled = true;
            }
        }

        /// <summary>
        /// Maps the stop-bit text to the enum. "1,5" uses a comma, matching the German-culture
        /// formatting used for the setting. Start and GetConfiguredConnection both use it. Any
        /// other text throws ArgumentOutOfRangeException.
        /// </summary>
        private StopBits GetStopBits()
        {
            StopBits stopBits;
            switch (cboStopBits.Text)
            {
                case "1":
                    stopBits = StopBits.One;
                    break;
                case "2":
                    stopBits = StopBits.Two;
                    break;
                case "1,5":
                    stopBits = StopBits.OnePointFive;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("Unknown stop bit count");
            }
            return stopBits;
        }

        /// <summary>
        /// Worker events arrive on the worker thread. Invoke re-enters the same handler on the UI
        /// thread and blocks the worker until it returns; the handlers below follow the same
        /// pattern.
        /// </summary>
        void commThread_Debug(object sender, DebugEventArgs e)
        {
            if (InvokeRequired)
            {
                this.Invoke(new MethodInvoker(() => commThread_Debug(sender, e)));
                return;
            }

            LogLine(e.Message);
        }

        /// <summary>
        /// Resetting here lets the next Open click create a fresh worker and unlocks the keep-alive
        /// option.
        /// </summary>
        void commThread_ThreadFinished(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                this.Invoke(new MethodInvoker(() => commThread_ThreadFinished(sender, e)));
                return;
            }

            _commThread = null;
            cmdOpenClose.Text = "Open";
            chkKeepAlives.Enabled = true;
            timKeepAlive.Enabled = false;
        }

        /// <summary>
        /// Appends text received outside packets. Control characters are shown as codes, and
        /// consecutive chunks are joined on one log line.
        /// </summary>
        void commThread_ASCIIReceived(object sender, AsciiReceivedEventArgs e)
        {
            if (InvokeRequired)
            {
                this.Invoke(new MethodInvoker(() => commThread_ASCIIReceived(sender, e)));
                return;
            }

            // A line feed followed by a carriage return becomes the platform newline, for example
            // "OK\n\r" becomes "OK\r\n" on Windows.
            e.Data = e.Data.Replace("\n\r", Environment.NewLine);
            var sb = new StringBuilder();
            foreach (char c in e.Data)
            {
                // Control characters other than CR and LF are shown as their decimal code in
                // brackets, for example a tab becomes "[9]" and ESC becomes "[27]".
                if ((c < ' ') && (c != '\n') && (c != '\r'))
                {
                    sb.Append("[" + (int) c + "]");
                }
                else
                {
                    sb.Append(c);
                }
            }

            // The first chunk after any LogLine opens a new timestamped line. Later chunks are
            // appended to it without a timestamp.
            if (_inAsciiLine)
            {
                Log(sb.ToString());
            }
            else
            {
                LogLine(sb.ToString());
                _inAsciiLine = true;
            }
        }

        /// <summary>
        /// A packet the filter rejects returns early: it is not logged, updates no readout box and
        /// does not set the transponder. Otherwise its summary line is always logged, and the
        /// readout boxes change only when the checksum is valid.
        /// </summary>
        void commThread_PacketReceived(object sender, PacketReceivedEventArgs e)
        {
            if (InvokeRequired)
            {
                this.Invoke(new MethodInvoker(() => commThread_PacketReceived(sender, e)));
                return;
            }

            if (chkEnableFilter.Checked)
            {
                // Locked because the same filter object is shared with the filter edit form.
                lock (_lineFilter)
                {
                    if (!_lineFilter.Allows(e.Message))
                    {
                        return;
                    }
                }
            }

            var sb = new StringBuilder();
            foreach (byte b in e.Message)
            {
                // Builds the hex dump, for example bytes 0x02 and 0xA1 give "02 A1 ". It is reused
                // below as the description for undecoded commands.
                sb.AppendFormat("{0:X2} ", b);
            }
            if (chkShowRawData.Checked)
            {
                LogLine("< {0}", sb.ToString());
            }

            string cmdDesc;
            // The command code is the byte at offset 4, so every message reaching this line is
            // indexed up to at least five bytes.
            var cmd = (MEKCommand) e.Message[4];
            switch (cmd)
            {
                case MEKCommand.GetModuleAddress:
                    // The address comes from bytes 6 and 7, high byte first. For example 0x12 and
                    // 0x34 give "1234", which ModuleAddress later parses as hex 0x1234.
                    cmdDesc = string.Format("{0:X2}{1:X2}", e.Message[6], e.Message[7]);
                    if (e.ChecksumValid)
                        txtModuleAddress.ExecuteThreadSafe(() =>
                        {
                            txtModuleAddress.Text = cmdDesc;
                        });
                    break;
                case MEKCommand.GetModuleStatus:
                    // The status byte is at offset 6 and is shown as hex followed by its text
                    // form.
                    var status = new ModuleStatus(e.Message[6]);
                    cmdDesc = string.Format("0x{0:X2}: {1}", (byte)status.RawStatus, status);
                    if (e.ChecksumValid)
                        txtHybridStatus.ExecuteThreadSafe(() =>
                        {
                            txtHybridStatus.Text = cmdDesc;
                        });
                    break;
                case MEKCommand.ReadClock:
                    var data = new byte[4];
                    // Bytes 6 to 9 hold the clock. If parsing yields null, "Parse error" is logged
                    // and shown.
                    Array.Copy(e.Message, 6, data, 0, 4);
                    var time = MEKConverter.ParseEKMTime(data, 0);
                    if (time!=null)
                        cmdDesc = time.ToString();
                    else
                        cmdDesc = "Parse error";
                    if (e.ChecksumValid)
                        txtHybridClock.ExecuteThreadSafe(() =>
                        {
                            txtHybridClock.Text = cmdDesc;
                        });
                    break;
                case MEKCommand.AccCommand:
                case MEKCommand.AccStatus:
                    // Echoed ACC commands and ACC status replies share one text decoder.
                    cmdDesc = AccStatusToString(e.Message);
                    if (e.ChecksumValid)
                        txtAccStatus.ExecuteThreadSafe(() =>
                        {
                            txtAccStatus.Text = cmdDesc;
                        });
                    break;
                case MEKCommand.ReadEEProm7Byte:
                    cmdDesc = sb.ToString();
                    // The seven bytes at offsets 8 to 14 of a reply with a valid checksum are kept,
                    // and handed to the worker only once filled. The reply must therefore be at
                    // least 15 bytes long.
                    if (e.ChecksumValid && e.Message[5]==0 && e.Message[6]==0)
                    { // is it a read of the hybrid module's transponder?
                        var transponder = new byte[7];
                        Array.Copy(e.Message, 8, transponder, 0, 7);
                        // Setting this field releases the clear-crash worker thread, which checks
                        // it every 100 ms.
                        _deleteCrashTransponder = transponder;
                    }
                    break;
                case MEKCommand.IfCommand:
                    // Replies to IF commands carry a result byte before the last byte, and
                    // IfCommandResponseToString reports it as OK or ERROR.
                    cmdDesc = IfCommandResponseToString(e.Message);
                    break;
                case MEKCommand.IfResponse:
                    cmdDesc = IfResponseToString(e.Message);
                    break;
                default:
                    cmdDesc = sb.ToString();
                    break;
            }
            
            // The summary line is written even when the raw hex line was already logged above.
            LogLine("< {0} {1}", cmd, cmdDesc);

            if (!e.ChecksumValid)
            {
                LogLine("Previous message has wrong checksum");
            }
        }

        /// <summary>
        /// Decodes the text from offset 5 up to, but not including, the last byte. For example a
        /// 12-byte message yields the six characters at offsets 5 to 10. NUL characters appear as
        /// "[0]".
        /// </summary>
        private string AccStatusToString(byte[] command)
        {
            string s = _encoding.GetString(command, 5, command.Length-5-1);
            s = s.Replace("\0", "[0]");
            return s;
        }

        /// <summary>
        /// Only asks the worker to stop. The reference and the button text are reset later, when
        /// the worker raises ThreadFinished.
        /// </summary>
        void Stop()
        {
            _commThread?.Stop();
            timKeepAlive.Enabled = false;
        }

        /// <summary>
        /// Byte 5 is the source endpoint, byte 6 the destination and byte 7 the id in hex. The text
        /// runs from offset 8 up to the last byte, excluded. For example a 13-byte message yields
        /// the text at offsets 8 to 11, shown as "(dest-&gt;src #id) text".
        /// </summary>
        string IfCommandToString(byte[] command)
        {
            string src = "Unknown";
            try
            {
                src = ((IfEndpoints) command[5]).ToString();
            } catch (InvalidCastException) { }
            string dest = "Unknown";
            try
            {
                dest = ((IfEndpoints) command[6]).ToString();
            } catch (InvalidCastException) { }
            var id = command[7];
            string text = _encoding.GetString(command, 8, command.Length-8-1);
            text = text.Replace("\0", "[0]");
            return $"({dest}->{src} #{id:X2}) {text}";
        }

        /// <summary>
        /// Drops the last two bytes before decoding, and the byte at Length-2 is the result, where
        /// 0 means OK. Because the decoder also skips its own last byte, a 14-byte reply yields
        /// text at offsets 8 to 10 and its result at offset 12.
        /// </summary>
        string IfCommandResponseToString(byte[] command)
        {
            var ifCmd = new byte[command.Length - 2];
            Array.Copy(command, ifCmd, command.Length - 2);
            string cmdStr = IfCommandToString(ifCmd);
            string result = command[command.Length - 2] == 0 ? "OK" : "ERROR";
            return $"{cmdStr} ({result})";
        }

        /// <summary>
        /// Same layout as an IF command, but the arrow points from source to destination and NUL
        /// characters are left as they are.
        /// </summary>
        string IfResponseToString(byte[] command)
        {
            string src = "Unknown";
            try
            {
                src = ((IfEndpoints)command[5]).ToString();
            }
            catch (InvalidCastException ) { }
            string dest = "Unknown";
            try
            {
                dest = ((IfEndpoints)command[6]).ToString();
            }
            catch (InvalidCastException ) { }
            var id = command[7];
            string text = _encoding.GetString(command, 8, command.Length - 8-1);
            return $"({dest}<-{src} #{id:X2}) {text}";
        }


        /// <summary>
        /// Reads the address box as hex, for example "1234" gives 4660. Text that is not hex
        /// throws, and every command builder below reads this value.
        /// </summary>
        public uint ModuleAddress => Convert.ToUInt32(txtModuleAddress.Text, 16);

        /// <summary>
        /// With no worker, nothing is sent and only "Port not open!" is logged. Otherwise it sends
        /// first, logs the hex if raw data is shown, and then logs a description line.
        /// </summary>
        public void Send(byte[] command, bool isObdarioProtocol=true)
        {
            if (_commThread != null)
            {
                _commThread.SendCommand(command);
                var sb = new StringBuilder();
                foreach (byte b in command)
                {
                    sb.AppendFormat("{0:X2} ", b);
                }
                if (chkShowRawData.Checked)
                {
                    LogLine("> {0}", sb.ToString());
                }
                MEKCommand? cmd = null;
                string descr;
                // Only Obdario packets longer than four bytes get a command name in the log. Other
                // sends are logged as hex only.
                if (isObdarioProtocol && command.Length > 4)
                {
                    cmd = (MEKCommand) command[4];
                    descr = cmd + " ";
                }
                else
                {
                    descr = string.Empty;
                }
                // For non-Obdario sends cmd stays null, so this test is false and the hex dump is
                // logged instead.
                if (cmd==MEKCommand.IfCommand)
                {
                    descr += IfCommandToString(command);
                }
                else
                {
                    descr += sb.ToString();
                }
                LogLine("> " + descr);
            }
            else
            {
                LogLine("Port not open!");
            }
        }

        /// <summary>
        /// Toggles the link. Stop is asynchronous, so a second click before ThreadFinished calls
        /// Stop again.
        /// </summary>
        void cmdOpenClose_Click(object sender, EventArgs e)
        {
            if (_commThread == null)
            {
                Start();
            }
            else
            {
                Stop();
            }
        }

        /// <summary>
        /// Fills the port list from the system and loads three command lists from the working
        /// directory; each file that fails shows its own message and leaves its list empty. It then
        /// appends the product version to the title and restores the last settings.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            cboComPorts.Items.AddRange(SerialPort.GetPortNames());
            try
            {
            cboCustomIfCommand.Items.AddRange(File.ReadAllLines("commands.txt"));
            }
            catch (Exception)
            {
                MessageBox.Show("Could not load predefined commands 'commands.txt'!");
            }
            try
            {
            cboCustomAccCommand.Items.AddRange(File.ReadAllLines("commands-acc.txt"));
            }
            catch (Exception)
            {
                MessageBox.Show("Could not load predefined commands 'commands-acc.txt'!");
            }
            try
            {
            cboCustomRawCommand.Items.AddRange(File.ReadAllLines("commands-raw.txt"));
            }
            catch (Exception)
            {
                MessageBox.Show("Could not load predefined commands 'commands-raw.txt'!");
            }

            var assembly = Assembly.GetExecutingAssembly();
            var fileVersionInfo = FileVersionInfo.GetVersionInfo(assembly.Location);
            var version = fileVersionInfo.ProductVersion;
            Text += $" - v{version}";

            txtHostname.Text = Properties.Settings.Default.LastIP;
            cboBaud.Text = Properties.Settings.Default.Baudrate.ToString();
            // Formatted with the German culture so that one and a half reads "1,5", matching the
            // list entry and GetStopBits.
            cboStopBits.Text = Properties.Settings.Default.StopBits.ToString(CultureInfo.GetCultureInfo("de-DE"));
            cboComPorts.Text = Properties.Settings.Default.ComPort;
        }

        /// <summary>
        /// Appends the text and moves the caret to the end so that the log scrolls to the newest
        /// output. The update runs through ExecuteThreadSafe.
        /// </summary>
        void ThreadSafeLog(string text)
        {
            txtLog.ExecuteThreadSafe(() =>
            {
                txtLog.AppendText(text);
                txtLog.SelectionStart = txtLog.Text.Length;
                txtLog.ScrollToCaret();
            });
        }

        void Log(string text)
        {
            ThreadSafeLog(text);
        }

        void Log(string format, params object[] args)
        {
            ThreadSafeLog(string.Format(format, args));
        }

        /// <summary>
        /// Each entry starts on a new line with a timestamp, and clearing the flag ends any ASCII
        /// continuation.
        /// </summary>
        void LogLine(string text)
        {
            ThreadSafeLog(Environment.NewLine + DateTime.Now.ToString(DateFormat) + " " + text);
            _inAsciiLine = false;
        }

        void LogLine(string format, params object[] args)
        {
            ThreadSafeLog(Environment.NewLine + DateTime.Now.ToString(DateFormat) + " " + string.Format(format, args));
            _inAsciiLine = false;
        }

        /// <summary>
        /// Resets the box to "0000" so a stale address is not mistaken for the reply; the packet
        /// handler fills in the answer. The keep-alive tick also calls this.
        /// </summary>
        private void cmdSendGetModuleAddress_Click(object sender, EventArgs e)
        {
            txtModuleAddress.Text = "0000";
            byte[] command = HybridProtocol.BuildGetModuleAddressCommand();
            Send(command);
        }

        /// <summary>
        /// Detaching these handlers before stopping keeps the finishing thread from marshalling
        /// packets, text, log and state updates into a form that is closing.
        /// </summary>
        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (_commThread != null)
            {
                _commThread.PacketReceived -= commThread_PacketReceived;
                _commThread.AsciiReceived -= commThread_ASCIIReceived;
                _commThread.Debug -= commThread_Debug;
                _commThread.ThreadFinished -= commThread_ThreadFinished;
                Stop();
            }
        }

        /// <summary>
        /// Wraps the combo box text as an ACC command for the current module address. The status
        /// box is cleared so that only the reply's text appears.
        /// </summary>
        private void cmdSendAccCommand_Click(object sender, EventArgs e)
        {
            txtAccStatus.Text = string.Empty;
            string command = cboCustomAccCommand.Text;

            byte[] rawCommand = AccProtocol.CreateAccCommand(ModuleAddress, command);
            Send(rawCommand);
        }

        /// <summary>
        /// Wraps the combo box text as an IF command from the Cs3 endpoint to the current module
        /// address.
        /// </summary>
        private void cmdSendIfCommand_Click(object sender, EventArgs e)
        {
            byte[] rawCommand = Cs3Protocol.CreateIfCommand(ModuleAddress, IfEndpoints.Cs3, 0x01, cboCustomIfCommand.Text);
            Send(rawCommand);
        }

        /// <summary>
        /// Reuses the single configuration form created in the constructor.
        /// </summary>
        private void cmdCsConfig_Click(object sender, EventArgs e)
        {
            _crashConfigForm.Show();
            _crashConfigForm.Focus();
        }

        /// <summary>
        /// Applies only to a running serial worker. A change made while closed is not applied when
        /// the link is opened later.
        /// </summary>
        private void chkDTR_CheckedChanged(object sender, EventArgs e)
        {
            if (_commThread is SerialThread)
            {
                ((SerialThread)_commThread).DtrEnable = chkDTR.Checked;
            }
        }

        private void chkRTS_CheckedChanged(object sender, EventArgs e)
        {
            if (_commThread is SerialThread)
            {
                ((SerialThread)_commThread).RtsEnable = chkRTS.Checked;
            }
        }

        /// <summary>
        /// Pressing Enter in the combo box sends just as the button does.
        /// </summary>
        private void cboCustomAccCommand_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                cmdSendAccCommand_Click(sender, new EventArgs());
            }
        }

        private void cboCustomIfCommand_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                cmdSendIfCommand_Click(sender, new EventArgs());
            }
        }

        /// <summary>
        /// Each tick sends a module-address request, so the address box shows "0000" until the
        /// reply arrives.
        /// </summary>
        private void timKeepAlive_Tick(object sender, EventArgs e)
        {
            cmdSendGetModuleAddress_Click(this, new EventArgs());
        }

        /// <summary>
        /// Requests the ACC status by sending the fixed text "HoldON;" as an ACC command.
        /// </summary>
        private void cmdRequestAccStatus_Click(object sender, EventArgs e)
        {
            txtAccStatus.Text = string.Empty;
            string command = "HoldON;";
            byte[] rawCommand = AccProtocol.CreateAccCommand(ModuleAddress, command);
            Send(rawCommand);
        }

        private void cmdReadClock_Click(object sender, EventArgs e)
        {
            txtHybridClock.Text = string.Empty;
            byte[] command = HybridProtocol.BuildReadClockCommand(ModuleAddress);
            Send(command);
        }

        private void cmdGetHybridStatus_Click(object sender, EventArgs e)
        {
            txtHybridStatus.Text = string.Empty;
            byte[] command = HybridProtocol.BuildGetStatusCommand(ModuleAddress);
            Send(command);
        }

        /// <summary>
        /// Two steps: read the 7-byte EEPROM block at 0, then wait up to one second for the packet
        /// handler to store the transponder, and send the clear command with it. If no reply comes
        /// in time, no clear command is sent and nothing is logged. Clearing the field first keeps
        /// an earlier reply from being reused.
        /// </summary>
        private void cmdClearCrash_Click(object sender, EventArgs e)
        {
            _deleteCrashTransponder = null;
            // first we need to read the transponder number
            byte[] command = HybridProtocol.BuildReadEEPromData7ByteCommand(ModuleAddress, 0);
            Send(command);

            _clearCrashThread = new Thread(() =>
            {
                // A one-second deadline checked every 100 ms gives about ten polls.
                DateTime end = DateTime.Now.AddSeconds(1);
                while (DateTime.Now < end)
                {
                    Thread.Sleep(100);
                    if (_deleteCrashTransponder != null)
                    {
                        // Built and sent on the UI thread, which owns the address box and the log.
                        Invoke(new MethodInvoker(() =>
                        {
                            byte[] clear = HybridProtocol.BuildClearCrashCommand(ModuleAddress, _deleteCrashTransponder);
                            Send(clear);
                        }));
                        break;
                    }
                }
            });
            _clearCrashThread.Start();
        }

        private void cmdClearDisplay_Click(object sender, EventArgs e)
        {
            txtLog.Text = string.Empty;
        }

        /// <summary>
        /// Writes the whole log text to the chosen .txt file.
        /// </summary>
        private void cmdExportLog_Click(object sender, EventArgs e)
        {
            saveFileDialog1.DefaultExt = ".txt";
            saveFileDialog1.Filter = ".txt File|*.txt";
            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                File.WriteAllText(saveFileDialog1.FileName, txtLog.Text);
                MessageBox.Show("Buffer exported to file.");
            }
        }

        /// <summary>
        /// Sends the read-log-from-flash command built with 0 for the current module address.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            byte[] command = HybridProtocol.BuildReadLogFromFlashCommand(ModuleAddress, 0);
            Send(command);
        }

        /// <summary>
        /// Opens a new connection that does not use _commThread, built from the same form settings:
        /// serial with no parity, 8 data bits and the chosen stop bits, or TCP to port 10001 on the
        /// host from the text box. Errors from the serial Open reach the caller.
        /// </summary>
        public IoControllerConnection GetConfiguredConnection()
        {
            if (radSerial.Checked)
            {
                var stopBits = GetStopBits();
                var port = cboComPorts.Text;
                var baud = int.Parse(cboBaud.Text);
                var sp = new SerialPort(port, baud, Parity.None, 8, stopBits);
                sp.Open();
                return new IoControllerConnection(sp);
            }
            else
            {
                var socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                try
                {
                    socket.Connect(txtHostname.Text,10001);
                }
                catch (Exception)
                {
                    // A socket that could not connect is released here, not left to the caller.
                    socket.Dispose();
                    throw;
                }
                return new IoControllerConnection(socket);
            }
        }

        /// <summary>
        /// Stops this form's worker first, then shows the stress test dialog modally with this form
        /// as its MainForm and disposes it afterwards.
        /// </summary>
        private void cmdStressTestWin_Click(object sender, EventArgs e)
        {
            Stop();
            using (var form = new StressTestForm())
            {
                form.MainForm = this;
                form.ShowDialog();
            }
        }

        /// <summary>
        /// Sends the combo box text as plain ASCII bytes, with Obdario decoding turned off in the
        /// log.
        /// </summary>
        private void cmdSendRawCommand_Click(object sender, EventArgs e)
        {
            string rawCommand = cboCustomRawCommand.Text;
            // Typed "\r" and "\n" escape sequences become real CR and LF. The text is sent as
            // ASCII without Obdario decoding in the log.
            rawCommand = rawCommand.Replace("\\r", "\r");
            rawCommand = rawCommand.Replace("\\n", "\n");
            Send(_encoding.GetBytes(rawCommand), false);
        }

        /// <summary>
        /// Shows the filter editor without blocking, owned by this form. A click while it is
        /// already visible does nothing.
        /// </summary>
        private void cmdEditFilter_Click(object sender, EventArgs e)
        {
            if (!_displayFilterEditForm.Visible)
            {
                _displayFilterEditForm.Show(this);
            }
        }
    }
}
