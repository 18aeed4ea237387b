/*
 * A Windows Forms terminal that talks to a device over a serial port or TCP through a CommThread,
 * sends commands built by HybridProtocol, Cs3Protocol and AccProtocol, and writes a timestamped
 * log of the traffic. Start builds the thread for the chosen transport, saves the settings and
 * subscribes the handlers. Each handler first moves itself onto the GUI thread with Invoke, then
 * decodes the command byte at offset 4, fills the status boxes and logs. Send is the one outgoing
 * path, and CrashConfigForm also reaches it through ICommandSender. Stop only asks the thread to
 * end; the form resets its connection state when ThreadFinished arrives.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using OBRELIA.Obdario.CrashRemote;
using OBRELIA.Obdario.Hybrid;
using OBRELIA.Obdario.ConfigTool.CrashRemote.Properties;

namespace InterfacePlatineTerminal
{
    public partial class MainForm : Form, ICommandSender
    {
        #region Private Fields

        /// <summary>
        /// Decodes the text payloads of ACC and IF frames as ASCII.
        /// </summary>
        readonly ASCIIEncoding encoding = new ASCIIEncoding();
        /// <summary>
        /// Timestamp put in front of every LogLine entry, for example "14:03:27.512".
        /// </summary>
        private static readonly string DATE_FORMAT = "HH:mm:ss.fff";

        /// <summary>
        /// Created once in the constructor and reused by every Show; each new commThread also
        /// delivers its packets to it.
        /// </summary>
        private CrashConfigForm crashConfigForm = null;
        /// <summary>
        /// Null means disconnected. It is set in Start and cleared only in
        /// commThread_ThreadFinished, and the Open/Close, DTR and RTS handlers all read it as the
        /// connection state.
        /// </summary>
        private CommThread commThread = null;
        /// <summary>
        /// True while incoming ASCII text is being added to the current log line. LogLine resets
        /// it, so the next ASCII chunk starts a fresh timestamped line.
        /// </summary>
        bool inAsciiLine = false;
        /// <summary>
        /// Written by the packet handler on the GUI thread and polled by clearCrashThread. It is
        /// volatile so the polling loop sees the new array reference.
        /// </summary>
        volatile byte[] deleteCrashTransponder = null;
        /// <summary>
        /// A new thread is created on every Clear Crash click and replaces the previous one here.
        /// </summary>
        Thread clearCrashThread;

        #endregion

        #region Constructor

        public MainForm()
        {
            InitializeComponent();
            crashConfigForm = new CrashConfigForm { CommandSender = this };
            // commThread is still null at this point, so this call only switches off the
            // keep-alive timer, which the designer creates already enabled.
            this.Stop();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// If a thread already exists, only the button and timer state is updated. Int32.Parse
        /// throws on an empty baud entry, so the connection is not created.
        /// </summary>
        private void Start()
        {
            if (commThread == null)
            {
                if (radSerial.Checked)
                {
                    Settings.Default.ComPort = cboComPorts.Text;
                    // The stop bits are parsed with the comma as decimal separator, as the list
                    // writes "1,5", whatever the current culture.
                    Settings.Default.StopBits = Decimal.Parse(cboStopBits.Text, CultureInfo.GetCultureInfo("de-DE"));
                    Settings.Default.Baudrate = Int32.Parse(cboBaud.Text);
                    // Text other than "1", "2" or "1,5" throws here, before any thread exists; the
                    // settings above have then changed in memory but have not been saved.
                    var stopBits = GetStopBits();
                    commThread = new SerialThread
                    {
                        PortName = cboComPorts.Text,
                        BaudRate = Int32.Parse(cboBaud.Text),
                        StopBits = stopBits
                    };
                }
                else if (radTCP.Checked)
                {
                    Settings.Default.LastIP = txtHostname.Text;
                    commThread = new TcpClientThread();
                    ((TcpClientThread)commThread).HostName = txtHostname.Text;
                }

                Settings.Default.Save();
                // Both this form and crashConfigForm receive every packet. All handlers are
                // attached before Start, so events raised as soon as the thread runs are not lost.
                commThread.PacketReceived += commThread_PacketReceived;
                commThread.PacketReceived += crashConfigForm.PacketReceived;
                commThread.AsciiReceived += commThread_ASCIIReceived;
                commThread.ThreadFinished += commThread_ThreadFinished;
                commThread.Debug += commThread_Debug;
                commThread.Start();
            }

            // only change back Keep Alive checkbox when we are completely disconnected
            chkKeepAlives.Enabled = false;

            cmdOpenClose.Text = "Close";

            // The timer runs only if the box was ticked at connect time. The box stays disabled
            // until ThreadFinished, so the choice cannot change during a session.
            if (chkKeepAlives.Checked)
            {
                timKeepAlive.Enabled = true;
            }
        }

        /// <summary>
        /// Maps the stop-bits combo text to the SerialPort enum; "1,5" uses the comma form that the
        /// list shows.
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
        /// Called from the comm thread, this re-runs itself on the GUI thread through Invoke, which
        /// blocks the comm thread until the line is written.
        /// </summary>
        void commThread_Debug(object sender, DebugEventArgs e)
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(() => commThread_Debug(sender, e)));
            }
            else
            {
                LogLine("{0}", e.Message);
            }
        }

        void commThread_ThreadFinished(object sender, EventArgs e)
        {
            // CommThread has exited => do a clean remove of our resources
            // as well as GUI update (must be placed into GUI thread if called
            // from CommThread)
            if (InvokeRequired)
            {
                // A second Start is possible only after this reset has run, because Start does
                // nothing while commThread is non-null.
                Invoke(new MethodInvoker(() => commThread_ThreadFinished(sender, e)));
            }
            else
            {
                commThread = null;
                cmdOpenClose.Text = "Open";
                chkKeepAlives.Enabled = true;
                timKeepAlive.Enabled = false;
            }
        }

        /// <summary>
        /// "\n\r" becomes the platform newline. Control characters below 32, other than CR and LF,
        /// are shown in decimal in brackets, so 0x07 becomes "[7]". The first chunk after a LogLine
        /// opens a timestamped line, and later chunks are added to it.
        /// </summary>
        void commThread_ASCIIReceived(object sender, AsciiReceivedEventArgs e)
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(() => commThread_ASCIIReceived(sender, e)));
            }
            else
            {
                e.Data = e.Data.Replace("\n\r", Environment.NewLine);
                StringBuilder sb = new StringBuilder();
                foreach (char c in e.Data)
                {
                    if (c < 32 && c != '\n' && c != '\r')
                        sb.Append("[" + (int)c + "]");
                    else
                        sb.Append(c);
                }

                if (inAsciiLine)
                {
                    Log("{0}", sb.ToString());
                }
                else
                {
                    LogLine("{0}", sb.ToString());
                    inAsciiLine = true;
                }
            }
        }

        /// <summary>
        /// Builds a hex dump (bytes 0x01 0xAB become "01 AB "), reads the command from byte 4 and
        /// decodes the payload from offset 6 by command. Status boxes change only when the checksum
        /// is valid, but the decoded text is logged either way.
        /// </summary>
        void commThread_PacketReceived(object sender, PacketReceivedEventArgs e)
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(() => commThread_PacketReceived(sender, e)));
            }
            else
            {
                StringBuilder sb = new StringBuilder();
                foreach (byte b in e.Message)
                {
                    sb.AppendFormat("{0:X2} ", b);
                }

                var cmdDesc = string.Empty;
                if (chkShowRawData.Checked)
                {
                    LogLine("< {0}", sb.ToString());
                }

                var cmd = (MEKCommand)e.Message[4];
                switch (cmd)
                {
                    case MEKCommand.GetModuleAddress:
                        // Bytes 6 and 7 are shown as four hex digits, so 0x12 and 0x34 give
                        // "1234". ModuleAddress later parses the same form back in base 16.
                        cmdDesc = string.Format("{0:X2}{1:X2}", e.Message[6], e.Message[7]);
                        if (e.ChecksumValid)
                        {
                            Action action = delegate {
                                txtModuleAddress.Text = cmdDesc;
                            };
                            txtModuleAddress.ExecuteThreadSafe(action);
                        }
                        break;
                    case MEKCommand.GetModuleStatus:
                        var stat = new ModuleStatus(e.Message[6]);
                        cmdDesc = string.Format("0x{0:X2}: {1}", (byte)stat.RawStatus, stat.ToString());
                        if (e.ChecksumValid) {
                            Action action = delegate {
                                txtHybridStatus.Text = cmdDesc;
                            };
                            txtHybridStatus.ExecuteThreadSafe(action);
                        }
                        break;
                    case MEKCommand.ReadClock:
                        // The four clock bytes at offset 6 are copied into their own array. When
                        // ParseEKMTime returns no value, the text "Parse error" is shown instead.
                        var timeData = new byte[4];
                        Array.Copy(e.Message, 6, timeData, 0, 4);
                        var time = MEKConverter.ParseEKMTime(timeData, 0);
                        if (time.HasValue)
                            cmdDesc = time.Value.ToString();
                        else
                            cmdDesc = "Parse error";
                        if (e.ChecksumValid) {
                            Action action = delegate {
                                txtHybridClock.Text = cmdDesc;
                            };
                            txtHybridClock.ExecuteThreadSafe(action);
                        }
                        break;
                    case MEKCommand.AccCommand:
                        cmdDesc = AccStatusToString(e.Message);
                        if (e.ChecksumValid) {
                            Action action = delegate {
                                txtAccStatus.Text = cmdDesc;
                            };
                            txtAccStatus.ExecuteThreadSafe(action);
                        }
                        break;
                    // For other EEPROM replies only the hex dump is logged.
                    case MEKCommand.ReadEEProm7Byte:
                        cmdDesc = sb.ToString();
                        // Bytes 5 and 6 both zero in a reply with a valid checksum are taken as a
                        // valid crash record; the seven bytes from offset 8 are then handed, once
                        // filled, to the waiting clear-crash thread through the volatile field.
                        if (e.ChecksumValid && e.Message[5] == 0 && e.Message[6] == 0)
                        {
                            // valid crash transponder => forward for deletion
                            var transponder = new byte[7];
                            Array.Copy(e.Message, 8, transponder, 0, 7);
                            deleteCrashTransponder = transponder;
                        }
                        break;
                    // This echo carries two extra status bytes, so it goes through
                    // IfCommandResponseToString rather than the plain IF parser.
                    case MEKCommand.IfCommand:
                        cmdDesc = IfCommandResponseToString(e.Message);
                        break;
                    case MEKCommand.IfResponse:
                        cmdDesc = IfResponseToString(e.Message);
                        break;
                    default:
                        cmdDesc = sb.ToString();
                        break;
                }

                // Runs for every command, known or not, and a checksum warning follows when the
                // checksum is bad.
                LogLine("< {0} {1}", cmd.ToString(), cmdDesc);

                if (!e.ChecksumValid)
                {
                    LogLine("Previous message has wrong checksum");
                }
            }
        }

        /// <summary>
        /// Decodes from byte 5 up to, but not including, the last byte. For a 12-byte message that
        /// is bytes 5 to 10, six characters, and each NUL is shown as "[0]".
        /// </summary>
        private string AccStatusToString(byte[] command)
        {
            var txt = encoding.GetString(command, 5, command.Length - 5 - 1);
            txt = txt.Replace("\0", "[0]");
            return txt;
        }


        /// <summary>
        /// Only a request to stop: commThread stays set until the thread raises ThreadFinished.
        /// </summary>
        private void Stop()
        {
            if (commThread != null)
            {
                commThread.Stop();
            }

            // Always disable Keep Alives!
            timKeepAlive.Enabled = false;
        }

        /// <summary>
        /// Byte 5 and byte 6 are endpoints, byte 7 is a command id, and bytes 8 up to the
        /// next-to-last byte are text. The format puts the byte-6 endpoint before the arrow and the
        /// byte-5 endpoint after it. An undefined byte value appears as its number from
        /// Enum.ToString.
        /// </summary>
        string IfCommandToString(byte[] command)
        {
            string from = "Unknown";
            try { from = ((IfEndpoints)command[5]).ToString(); }
            catch (InvalidCastException) { };
            string to = "Unknown";
            try { to = ((IfEndpoints)command[6]).ToString(); }
            catch (InvalidCastException) { };
            Byte cmdId = command[7];
            var txt = encoding.GetString(command, 8, command.Length - 8 - 1);
            txt = txt.Replace("\0", "[0]");

            return string.Format("({1}->{0} #{2:X2}) {3}", from, to, cmdId, txt);
        }

        /// <summary>
        /// For a 20-byte message, the first 18 bytes go to IfCommandToString, which reads text from
        /// bytes 8 to 16. Byte 18 then chooses "OK" when it is zero and "ERROR" otherwise.
        /// </summary>
        string IfCommandResponseToString(byte[] command)
        {
            // Der Request wurde mit 2 Bytes Statusinformation nachgestellt => die 
            // müssen wir umkopieren und an den normalen Parser geben
            var msg = new byte[command.Length - 2];
            Array.Copy(command, msg, command.Length - 2);

            string origCmd = IfCommandToString(msg);
            string result = command[command.Length - 2] == 0 ? "OK" : "ERROR";

            return string.Format("{0} ({1})", origCmd, result);
        }

        /// <summary>
        /// Same layout as IfCommandToString, but the byte-5 endpoint comes first with "&lt;-", and
        /// NULs are left as they are.
        /// </summary>
        string IfResponseToString(byte[] command)
        {
            string from = "Unknown";
            try { from = ((IfEndpoints)command[5]).ToString(); }
            catch (InvalidCastException) { };
            string to = "Unknown";
            try { to = ((IfEndpoints)command[6]).ToString(); }
            catch (InvalidCastException) { };
            Byte cmdId = command[7];
            var txt = encoding.GetString(command, 8, command.Length - 8 - 1);

            return string.Format("({0}<-{1} #{2:X2}) {3}", from, to, cmdId, txt);
        }

        #endregion

        #region ICommandSender Members

        /// <summary>
        /// Parses the text box as hex, so "1234" gives 0x1234 (4660). Text that is not hex makes
        /// the conversion throw, and that affects every button that builds a command from this
        /// value.
        /// </summary>
        public uint ModuleAddress
        {
            get
            {
                return Convert.ToUInt32(txtModuleAddress.Text, 16);
            }
        }

        /// <summary>
        /// The frame goes to the thread first and is logged afterwards. Its byte 4 decides the
        /// description: IF commands are decoded, anything else is shown as hex.
        /// </summary>
        public void Send(byte[] command, bool isObdarioProtocol = true)
        {
            if (commThread != null)
            {
                commThread.SendCommand(command);

                var sb = new StringBuilder();
                foreach (var b in command)
                {
                    sb.AppendFormat("{0:X2} ", b);
                }

                var cmd = (MEKCommand)command[4];
                string cmdDesc;
                switch (cmd)
                {
                    case MEKCommand.IfCommand:
                        cmdDesc = IfCommandToString(command);
                        break;
                    default:
                        cmdDesc = sb.ToString();
                        break;
                }

                if (chkShowRawData.Checked)
                {
                    LogLine("> {0}", sb.ToString());
                }
                LogLine("> {0} {1}", cmd.ToString(), cmdDesc);
            }
            else
            {
                LogLine("Port not open!");
            }
        }

        #endregion

        #region GUI Events

        /// <summary>
        /// commThread being null is the only test that chooses between opening and closing.
        /// </summary>
        private void cmdOpenClose_Click(object sender, EventArgs e)
        {
            if (commThread == null)
            {
                this.Start();
            }
            else
            {
                this.Stop();
            }
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            // Fills the port list from the port names the system reports. commands.txt is read one
            // command per line, relative to the current directory.
            cboComPorts.Items.AddRange(SerialPort.GetPortNames());
            try
            {
                cboCustomCommand.Items.AddRange(File.ReadAllLines("commands.txt"));
            } catch (Exception)
            {
                MessageBox.Show("Could not load predefined commands 'commands.txt'!");
            }
            var assembly = System.Reflection.Assembly.GetExecutingAssembly();
            FileVersionInfo fv = FileVersionInfo.GetVersionInfo(assembly.Location);
            string productVersion = fv.ProductVersion;
            this.Text += " - v" + productVersion;

            // Load saved settings
            txtHostname.Text = Settings.Default.LastIP;
            cboBaud.Text = Settings.Default.Baudrate.ToString();
            // Written in de-DE format so that 1.5 shows as "1,5", matching the list items and
            // GetStopBits. On these drop-down-list combos, setting Text selects an item only when
            // one matches.
            cboStopBits.Text = Settings.Default.StopBits.ToString(CultureInfo.GetCultureInfo("de-DE"));
            cboComPorts.Text = Settings.Default.ComPort;
        }

        /// <summary>
        /// Appends the text, moves the caret to the end and scrolls, so the newest text stays in
        /// view.
        /// </summary>
        private void ThreadSafeLog(string text)
        {
            txtLog.ExecuteThreadSafe(() => {
                txtLog.AppendText(text);
                txtLog.SelectionStart = txtLog.Text.Length;
                txtLog.ScrollToCaret();
            });
        }

        private void Log(String format, params object[] args)
        {
            ThreadSafeLog(string.Format(format, args));
        }

        private void LogLine(String format, params object[] args)
        {
            // The newline comes first, so every entry starts on its own line. Clearing inAsciiLine
            // makes the next ASCII chunk open a new line.
            ThreadSafeLog(Environment.NewLine + DateTime.Now.ToString(DATE_FORMAT) + " " + string.Format(format, args));
            inAsciiLine = false;
        }

        private void cmdSendGetModuleAddress_Click(object sender, EventArgs e)
        {
            // Cleared first so an old address does not remain if no reply arrives; the reply
            // handler fills it in. The keep-alive timer also goes through this method.
            txtModuleAddress.Text = "0000"; // Set back to empty address
            var command = HybridProtocol.BuildGetModuleAddressCommand();
            Send(command);
        }

        /// <summary>
        /// ThreadFinished is also detached, so after closing commThread is not set back to null.
        /// </summary>
        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (commThread != null)
            {
                // Unhooked before stopping so that the thread's packets, text and finish event do
                // not invoke onto a form that is closing.
                commThread.PacketReceived -= commThread_PacketReceived;
                commThread.AsciiReceived -= commThread_ASCIIReceived;
                commThread.Debug -= commThread_Debug;
                commThread.ThreadFinished -= commThread_ThreadFinished;
                this.Stop();
            }
        }

        private void cmdSendIfCommand_Click(object sender, EventArgs e)
        {
            // Sends the combo text as an IF command to the Cs3 endpoint at the current module
            // address.
            Send(Cs3Protocol.CreateIfCommand(ModuleAddress, IfEndpoints.Cs3, 1, cboCustomCommand.Text));
        }

        private void cmdCsConfig_Click(object sender, EventArgs e)
        {
            crashConfigForm.Show();
            crashConfigForm.Focus();
        }

        private void chkDTR_CheckedChanged(object sender, EventArgs e)
        {
            // Start does not read these boxes, so a change takes effect only while a serial thread
            // is running.
            if (commThread is SerialThread)
            {
                ((SerialThread)commThread).DtrEnable = chkDTR.Checked;
            }
        }

        private void chkRTS_CheckedChanged(object sender, EventArgs e)
        {
            if (commThread is SerialThread)
            {
                ((SerialThread)commThread).RtsEnable = chkRTS.Checked;
            }
        }

        private void cboCustomCommand_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the command box sends it, the same as clicking the button.
            if (e.KeyCode == Keys.Return)
            {
                cmdSendIfCommand_Click(sender, new EventArgs());
            }
        }

        private void timKeepAlive_Tick(object sender, EventArgs e)
        {
            // Runs every 5000 ms while the timer is enabled and resends GetModuleAddress,
            // including the reset of the address box to "0000".
            cmdSendGetModuleAddress_Click(this, new EventArgs());
        }

        private void cmdRequestAccStatus_Click(object sender, EventArgs e)
        {
            txtAccStatus.Text = string.Empty;
            var command = "HoldON;";
            // Sends the fixed text "HoldON;" as an ACC command; the reply fills txtAccStatus.
            Send(AccProtocol.CreateAccCommand(ModuleAddress, command));
        }

        private void cmdReadClock_Click(object sender, EventArgs e)
        {
            txtHybridClock.Text = string.Empty;
            Send(HybridProtocol.BuildReadClockCommand(ModuleAddress));
        }

        private void cmdGetHybridStatus_Click(object sender, EventArgs e)
        {
            txtHybridStatus.Text = string.Empty;
            Send(HybridProtocol.BuildGetStatusCommand(ModuleAddress));
        }

        /// <summary>
        /// The field is cleared before the EEPROM read at index 0 is sent, so a reply that arrives
        /// quickly is still seen. The thread then checks every 100 ms for about one second. If the
        /// handler has passed on a transponder, the clear command is sent once; otherwise the
        /// thread ends without logging anything.
        /// </summary>
        private void cmdClearCrash_Click(object sender, EventArgs e)
        {
            deleteCrashTransponder = null;
            Send(HybridProtocol.BuildReadEEPromData7ByteCommand(ModuleAddress, 0));

            clearCrashThread = new Thread(() => {
                var endTime = DateTime.Now.AddSeconds(1);
                while (DateTime.Now < endTime)
                {
                    Thread.Sleep(100);
                    if (deleteCrashTransponder != null)
                    {
                        // Runs off the GUI thread, so the command is built and sent on the GUI
                        // thread, which owns txtModuleAddress, commThread and the log.
                        Invoke(new MethodInvoker(() => Send(HybridProtocol.BuildClearCrashCommand(ModuleAddress, deleteCrashTransponder))));
                        break;
                    }
                }
            });
            clearCrashThread.Start();
        }

        private void cmdClearDisplay_Click(object sender, EventArgs e)
        {
            txtLog.Text = string.Empty;
        }

        /// <summary>
        /// Writes the whole log box text to the chosen file, replacing any file already there.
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

        private void radSerial_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void chkKeepAlives_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void button1_Click(object sender, EventArgs e)
        {
            // Sends a read-log-from-flash request at index 0, and the reply is logged through the
            // default hex case.
            Send(HybridProtocol.BuildReadLogFromFlashCommand(ModuleAddress, 0));
        }

        #endregion

        #region ICommandSender Members

        /// <summary>
        /// Opens a separate connection from the same controls without using commThread. Serial uses
        /// 8 data bits, no parity and the chosen stop bits. TCP uses IPv4 on port 10001. The caller
        /// owns the returned connection, and errors from Open or Connect reach the caller.
        /// </summary>
        public IoControllerConnection GetConfiguredConnection()
        {
            if (radSerial.Checked)
            {
                var stopBits = GetStopBits();
                var rs = new SerialPort(cboComPorts.Text, Int32.Parse(cboBaud.Text), Parity.None, 8, stopBits);
                rs.Open();
                return new IoControllerConnection(rs);
            }
            else
            {
                Socket client = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                try
                {
                    client.Connect(txtHostname.Text, 10001);
                }
                catch (Exception)
                {
                    // A socket that could not connect is released here, not left to the caller.
                    client.Dispose();
                    throw;
                }
                return new IoControllerConnection(client);
            }
        }

        #endregion

        /// <summary>
        /// Stops the comm thread before showing the modal stress-test form, which gets this form
        /// through its MainForm property.
        /// </summary>
        private void cmdStressTestWin_Click(object sender, EventArgs e)
        {
            Stop();
            using (var ctf = new StressTestForm())
            {
                ctf.MainForm = this;
                ctf.ShowDialog();
                ctf.Dispose();
            }
        }
    }
}
