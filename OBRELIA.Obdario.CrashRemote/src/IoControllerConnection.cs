using OBRELIA.Obdario.Hybrid;
using System;
using System.IO;
using System.IO.Ports;
using System.Net.Sockets;
using System.Threading;
using OBRELIA.Util;
using System.Reflection;
using log4net;
using System.Text;

namespace OBRELIA.Obdario.CrashRemote
{
    /// <summary>
    /// This acts as a wrapper around an existing AccConnection exposing functions
    /// to operate an IO-Controller.
    /// 
    ///        * Select/Unselect hybrid service mode with Controller ID
    ///        * Receive controller ID
    ///        * Receive Logbook, decode
    ///        * IF Passthrough: Node-ID and channel name cmds
    ///        * IO-Ctl commands
    /// </summary>
    public class IoControllerConnection : AccConnection
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private SerialPort serialPort;
        private bool echoExpected;

        #region Public fields / Properties

        public SerialPort SerialPort
        {
            get
            {
                return serialPort;
            }

            private set
            {
                serialPort = value;
            }
        }

        /// <summary>
        /// Command protocol with IO-Controller or IF endpoint has echo. True for serial, false for LAN/WLAN connections.
        /// </summary>
        public bool EchoExpected
        {
            get
            {
                return echoExpected;
            }

            set
            {
                echoExpected = value;
            }
        }

        #endregion

        #region Public methods
        /// <summary>
        /// All constructors start with echo expected. SelectController changes it later.
        /// </summary>
        public IoControllerConnection(Socket socket)
            : base(socket)
        {
            this.EchoExpected = true;
        }

        public IoControllerConnection(SerialPort serialPort)
            : base(serialPort.BaseStream)
        {
            this.SerialPort = serialPort;
            this.EchoExpected = true;
        }

        /// <summary>
        /// NetworkStream is rejected here; socket connections must use the Socket constructor.
        /// </summary>
        public IoControllerConnection(Stream stream)
            : base(stream)
        {
            if (stream is NetworkStream)
                throw new ArgumentException("Wrong constructor for NetworkStream");

            this.EchoExpected = true;
        }

        /// <summary>
        /// Frames ASCII text for an IF endpoint as target byte, a zero byte, request id, then the
        /// text. The length byte is 6 plus that block, so text longer than 246 bytes wraps the byte
        /// cast.
        /// </summary>
        public IfResponse SendRawIfCommand(IfEndpoints targetDevice, byte requestId, string data)
        {
            var bdata = Encoding.ASCII.GetBytes(data);
            var passThruData = new byte[bdata.Length + 3];
            passThruData[0] = (byte)targetDevice;
            passThruData[1] = 0;
            passThruData[2] = requestId;
            Array.Copy(bdata, 0, passThruData, 3, bdata.Length);

            // Example: "GetInfo;" is 8 bytes, giving an 11-byte block and a length byte of 17.
            var cmd = HybridProtocol.CreateCommand(MEKCommand.IfCommand, (byte)(6 + passThruData.Length), 0, passThruData);

            var response = SendRawCommand(cmd, !EchoExpected, false);

            // The IfStat byte is read at the same offset as the length byte, 6 past the start plus
            // the pass-through block.
            return (IfResponse)response[passThruData.Length + 6];
        }

        public string ReadDetachedIfResponse()
        {
            // Strips the 8-byte header and the final byte, so a detached reply must be at least 9
            // bytes long.
            var data = ReadDetachedObdarioResponse(MEKCommand.IfResponse);
            return Encoding.ASCII.GetString(data, 8, data.Length - 9);
        }

        /// <summary>
        /// Sends an IF command and returns its detached text reply. A negative ack throws at once
        /// without retry. Only a protocol error while reading the detached reply is retried, up to
        /// MaxCommandTries attempts in all, and at least one attempt is always made.
        /// </summary>
        public string SendRawIfCommandWithDetachedResponse(IfEndpoints targetDevice, byte requestId, string data)
        {
            int maxTries = MaxCommandTries;
            for (int numTries = 0; ; numTries++)
            {
                if (numTries > 0)
                {
                    log.Info("Composite command retry " + numTries);
                    // Clearing the buffer after the pause drops leftovers of the failed attempt,
                    // so they are not read as the next reply.
                    Sleep(300);
                    ClearInBuffer();
                }

                var ack = SendRawIfCommand(targetDevice, requestId, data);

                if (ack != IfResponse.Ack)
                    throw new IOException("Negative ack from controller");

                try
                {
                    return ReadDetachedIfResponse();
                }
                catch (ObdarioProtocolException)
                {
                    if (numTries + 1 >= maxTries)
                    {
                        throw;
                    }
                }
            }
        }

        #region CS-III
        /// <summary>
        /// Read info about the connected CS-III module
        /// </summary>
        /// <returns>ModuleId line including OEM nubmer if available, for example Id:[ 000343457 /  // DLFTCS3B___     1.0.1]</returns>
        public string Cs3ReadModuleID()
        {
            // send ReadModul as detached command interpretable by MC-IO controller
            var resp = SendRawIfCommandWithDetachedResponse(
                                    IfEndpoints.Cs3, /* destination */
                                    19, /* request id */
                                    "GetModulData;");

            // parse response
            if (resp.StartsWith("//Id:["))
            {
                // Drops the 6-character "//Id:[" prefix and the last character, e.g. "//Id:[ABC]"
                // gives "ABC".
                return resp.Substring(6, resp.Length - 7).Trim();
            }
            else
            {
                throw new FormatException("Wrong response format: GetModulData");
            }
        }

        public string Cs3ReadStatus()
        {
            var resp = SendRawIfCommandWithDetachedResponse(
                                            IfEndpoints.Cs3, /* destination */
                                            20, /* request id */
                                            "ReadCsStatus;");
            if (!resp.StartsWith("OK:"))
                throw new FormatException("Wrong response format: ReadCsStatus");

            return resp;
        }

        /// <summary>
        /// Read info about CS-III Hardware/Software versions, clock and status
        /// </summary>
        /// <returns></returns>
        public Cs3Info Cs3ReadInfo()
        {
            var resp = SendRawIfCommandWithDetachedResponse(
                                            IfEndpoints.Cs3, /* destination */
                                            22, /* request id */
                                            "GetInfo;");
            if (!resp.StartsWith("P:"))
                throw new FormatException();

            return Cs3Info.Parse(resp);
        }

        /// <summary>
        /// Read profile configuration. This will issue 3 commands: One to read the textual description and 2 to parse the main profile
        /// settings.
        /// </summary>
        /// <param name="profileNumber">from 0 to 9</param>
        /// <returns></returns>
        public Cs3Profile Cs3ReadProfile(int profileNumber)
        {
            // The module answers with four detached replies that must be read in this order:
            // module ID line, teach text, Para1, then Para2. Only the first read goes through the
            // retry loop.
            var resp = SendRawIfCommandWithDetachedResponse(
                                                IfEndpoints.Cs3, /* destination */
                                                23, /* request id */
                                                string.Format("ReadProfil:{0}", profileNumber));

            var resp2 = ReadDetachedIfResponse();

            string teach = null;

            // Takes the text after the first ':' of each TEXT pair. If TEXT appears more than
            // once, the last one wins.
            foreach (var kvp in resp2.Split(';'))
            {
                var parts = kvp.Split(':');
                if (parts.Length > 1)
                {
                    string key = parts[0];
                    string val = parts[1];

                    switch (key)
                    {
                        case "TEXT":
                            teach = val;
                            break;
                    }
                }
            }

            if (teach == null)
                throw new FormatException("Format error (Teach text): " + resp2);

            var para1 = Cs3Para1.Parse(ReadDetachedIfResponse());
            var para2 = Cs3Para2.Parse(ReadDetachedIfResponse());

            return new Cs3Profile() { ModuleIdLine = resp, TeachText = teach, Para1 = para1, Para2 = para2};
        }

        /// <summary>
        /// Read all logbook entries between given dates.
        /// </summary>
        /// <param name="fromDate"></param>
        /// <param name="toDate"></param>
        /// <remarks>
        /// Unlike "Last Entry" which reads last 15 entries, this is not limited.
        /// </remarks>
        /// <returns>
        /// Null if logbook not configured or no logbook entries available.
        /// </returns>
        public Cs3LogEntryResponse Cs3ReadLogEntries(DateTime fromDate, DateTime toDate, int maxEntriesToRead)
        {
            var resp = SendRawIfCommandWithDetachedResponse(
                    IfEndpoints.Cs3, /* destination */
                    24, /* request id */
                    Cs3Protocol.CreateReadLogCommand(fromDate, toDate, maxEntriesToRead));

            // Only this exact text means "no logbook". Any other error text goes to the parser.
            if("Err:[no Logbook data !]".Equals(resp))
            {
                return null;
            }

            return Cs3Protocol.ParseCs3LogEntry(resp);
        }

        /// <summary>
        /// Read next entry matching criteria given in previous "Read logbook" command
        /// </summary>
        /// <returns></returns>
        public Cs3LogEntryResponse Cs3ReadNextLogEntry()
        {
            var resp = SendRawIfCommandWithDetachedResponse(
                    IfEndpoints.Cs3, /* destination */
                    25, /* request id */
                    Cs3Protocol.CreateReadNextLogCommand());

            return Cs3Protocol.ParseCs3LogEntry(resp);
        }

        /// <summary>
        /// Reads the last log entry or null if no logbook
        /// </summary>
        /// <returns></returns>
        public string Cs3ReadLastLogEntry()
        {
            var resp = SendRawIfCommandWithDetachedResponse(
                                            IfEndpoints.Cs3, /* destination */
                                            21, /* request id */
                                            "ReadLog:Cmd:LAST;");
            // Only this exact text is mapped to null. Any other reply is returned as is.
            if (resp == "Err:[no Logbook data !]")
            {
                return null;
            }

            return resp;
        }

        public string Cs3ReadHistStat(int i)
        {
            var resp = SendRawIfCommandWithDetachedResponse(
                                            IfEndpoints.Cs3, /* destination */
                                            25, /* request id */
                                            string.Format("ReadHistStat:V:{0};", i));

            return resp;
        }

        /// <summary>
        /// Simulate crash trigger signal (as if cable would be connected)
        /// </summary>
        public void Cs3TriggerCrashSignal()
        {
            var resp = SendRawIfCommandWithDetachedResponse(
                                            IfEndpoints.Cs3, /* destination */
                                            22, /* request id */
                                            "CheckCrashSignal;");
            // Compared verbatim with the text the module sends, including its spelling.
            if (resp != "OK:[Crash Signle set!]")
                throw new FormatException("Unexpected response");
        }

        public void Cs3SetClock(DateTime time)
        {
            // The reply text is ignored. Failure shows only as a negative ack or exhausted
            // retries.
            SendRawIfCommandWithDetachedResponse(IfEndpoints.Cs3, 32, string.Format("SetClock:V:{0};", Cs3Protocol.EncodeTime(time)));
        }

        /// <summary>
        /// Start profile learning mode.
        /// </summary>
        /// <param name="currentProfileNumber"></param>
        /// <returns></returns>
        public string Cs3StartTeach(int currentProfileNumber)
        {
            return this.SendRawIfCommandWithDetachedResponse(IfEndpoints.Cs3, 34, $"Teach:V:1;P:{currentProfileNumber};");
        }

        /// <summary>
        /// Stop profile learning mode.
        /// </summary>
        /// <param name="currentProfileNumber"></param>
        /// <returns></returns>
        public string Cs3StopTeach(int currentProfileNumber)
        {
            return this.SendRawIfCommandWithDetachedResponse(IfEndpoints.Cs3, 33, $"Teach:V:0;P:{currentProfileNumber};");
        }
        #endregion

        /// <summary>
        /// Reset hardware using DTR (works for COM/USB
        /// </summary>
        public void DtrReset()
        {
            if (SerialPort == null)
                throw new InvalidOperationException("No access to serial port");

            log.Debug("Reset");
            // DTR is held for 500 ms. Input is discarded before DTR is released, so bytes sent
            // during reset are dropped.
            SerialPort.DtrEnable = true;
            Thread.Sleep(500);
            SerialPort.DiscardInBuffer();
            SerialPort.DtrEnable = false;
        }

        /// <summary>
        /// Does DTR/RTS reset on serial port and waits for IO-controller/IF-Passthru ready
        /// All responses from controller are ignored.
        /// </summary>
        public void ResetIoController()
        {
            if (SerialPort == null)
                throw new InvalidOperationException("No access to serial port");

            log.Debug("ResetIoController (6s)");

            // RTS low with DTR high for 6 s is the reset. Anything the controller sends meanwhile
            // is discarded before DTR is released.
            SerialPort.RtsEnable = false;
            SerialPort.DtrEnable = true;
            Thread.Sleep(6000); // MC-IO hybrid interface or Bluetooth module could send messages
            SerialPort.DiscardInBuffer();
            SerialPort.DtrEnable = false;

            try
            {
                // Important MC-IO is set in non echoing mode here:
                WaitFor("IO-System ready\n\r", 10000);
                log.Debug("Got IO-System ready");
            }
            catch (ResponseTimeoutException)
            {
                // A missing ready line is tolerated, so the caller goes on without confirmation.
                log.Info("Timeout waiting for IO-System ready but trying anyway (could be old version)");
            }
        }

        public void SelectController(SelectableController controller)
        {
            if (SerialPort == null)
                throw new InvalidOperationException("No access to serial port");

            var id = controller.GetEnumDescription();

            log.Debug("Selecting controller " + id);

            // MC-IO is selected by a plain reset. All other controllers go through the RTS/DTR
            // selection handshake below.
            if (controller == SelectableController.McIo)
            {
                ResetIoController();
                // echo expected!
            }
            else
            {
                // RTS high starts selection. Stale input is dropped before DTR is raised so that
                // only the controller list is read.
                SerialPort.RtsEnable = true;
                Thread.Sleep(500);
                SerialPort.DiscardInBuffer();
                SerialPort.DtrEnable = true;
                log.Debug("Controller select mode");
                // read until id 
                string line = string.Empty;
                // The 15 s limit is checked only after a line arrives. Both pins are released
                // before throwing, so the port is not left in select mode.
                var timeout = DateTime.Now.AddSeconds(15);
                do
                {
                    // The line must equal the enum Description text exactly, e.g. "CS-III".
                    line = ReadNextNonEmptyLine();
                    log.DebugFormat("Got controller {0}, waiting for {1}", line, id);
                    if (DateTime.Now > timeout)
                    {
                        SerialPort.RtsEnable = false;
                        SerialPort.DtrEnable = false;
                        throw new System.TimeoutException("Timeout selecting controller");
                    }
                } while (line != id);

                // RTS is released only after the wanted ID has been seen. DTR stays high until the
                // "prepared" line confirms the choice.
                SerialPort.RtsEnable = false;

                WaitFor("prepared [ServiceMode ON] do pin", 2000);
                SerialPort.DtrEnable = false;

                WaitFor("ServiceMode ON\n\r", 2000);

                // Short pause after ServiceMode ON before the first command.
                Thread.Sleep(100);
            }

            // Local connection (wlan/BT/USB) has echo
            EchoExpected = controller == SelectableController.Hybrid || controller == SelectableController.McIo;
        }

        /// <summary>
        /// Stop service mode operation of controller
        /// </summary>
        public void UnselectController()
        {
            if (SerialPort == null)
                throw new InvalidOperationException("No access to serial port");

            log.Debug("Unselect Controller");

            // Mirrors selection: DTR high asks to leave service mode and is released only after
            // the "prepared" line. The buffer is then cleared and echo is restored for the default
            // connection.
            SerialPort.RtsEnable = false;
            SerialPort.DtrEnable = true;
            WaitFor("prepared [ServiceMode OFF] do pin", 6000);
            log.Debug("Prepared, releasing DTR");
            SerialPort.DtrEnable = false;
            WaitFor("ServiceMode OFF", 2000);
            Thread.Sleep(500);

            SerialPort.DiscardInBuffer();
            EchoExpected = true;
        }

        #region IDisposable

        /// <summary>
        /// The serial port is disposed before the base connection.
        /// </summary>
        public override void Dispose()
        {
            if (SerialPort != null)
            {
                SerialPort.Dispose();
            }
            base.Dispose();
        }

        #endregion

        #endregion

        /// <summary>
        /// Sets serial port RTS (request to send) pin.
        /// This will not have any effect when using a connection other than a local serial one.
        /// </summary>
        public bool RtsEnable
        {
            set
            {
                // Without a serial port this throws rather than doing nothing.
                if (SerialPort == null)
                    throw new NotSupportedException();

                SerialPort.RtsEnable = value;
            }
        }

    }
}
