/*
 * Runs a repeated command stress test against a device connection on a worker thread while the
 * window shows live counters. cmdStart_Click resets the counters, takes a connection from
 * MainForm, chooses the mode and an optional iteration cap, and starts TestThread. cmdStop_Click
 * sets the terminated flag and waits for the worker to end. Each successful command is recorded
 * through AddCommandStats and each exception is counted as an error; the one-second timer reads
 * those counters under stateLock.
 */
using OBRELIA.Obdario.CrashRemote;
using OBRELIA.Obdario.Hybrid;
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace InterfacePlatineTerminal
{
    public partial class StressTestForm : Form
    {
        /// <summary>
        /// Must be set before Start is clicked, because cmdStart_Click calls
        /// GetConfiguredConnection on it directly.
        /// </summary>
        public ICommandSender MainForm { get; set; }        

        public enum TestMode
        {
            ReadEEPROM,
            ReadCs3Log,
            WlanOnOffCrashRemote
        }

        private TestMode mode;
        /// <summary>
        /// Null means the test runs until stopped; otherwise the worker leaves its loop once
        /// numberOfIterations reaches this value.
        /// </summary>
        private int? maxIterations = null;
        /// <summary>
        /// Guards the counters, which the worker thread writes and the timer tick on the UI thread
        /// reads and resets.
        /// </summary>
        private object stateLock = new object();
        private int numberOfIterations = 0;
        private int numberOfErrors = 0;
        private int numberOfCommandRetries = 0;
        private TimeSpan lastDuration = new TimeSpan();
        private string lastError = string.Empty;
        /// <summary>
        /// Counts successes since the last timer tick, so with the 1000 ms interval the shown value
        /// is roughly commands per second.
        /// </summary>
        private int commandsInInterval = 0;
        /// <summary>
        /// Volatile so that the worker loop sees the stop request set on the UI thread.
        /// </summary>
        private volatile bool terminated = false;

        private IoControllerConnection connection;
        private Thread testThread;

        public StressTestForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only one of Start and Stop is enabled at a time, and the mode choice is locked while a
        /// test runs.
        /// </summary>
        private void SetStartedState(bool started)
        {
            this.cmdStart.Enabled = !started;
            this.cmdStop.Enabled = started;
            this.groupBox1.Enabled = !started;
        }

        private void cmdStart_Click(object sender, EventArgs e)
        {
            this.terminated = false;

            numberOfIterations = 0;
            numberOfCommandRetries = 0;
            numberOfErrors = 0;

            try
            {
                this.connection = this.MainForm.GetConfiguredConnection();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error opening connection: " + ex.Message);
                return;
            }

            if (this.radReadEEPROM.Checked) this.mode = TestMode.ReadEEPROM;
            else if (this.radReadCs3Log.Checked) this.mode = TestMode.ReadCs3Log;
            else if (this.radHybridEepromInit.Checked) this.mode = TestMode.WlanOnOffCrashRemote;

            // For example, 1000 in the numeric box gives a cap of 1000.
            this.maxIterations = this.radUnlimitedRepeats.Checked ? (int?)null : (int)this.numMaxRepeats.Value;

            // These modes init the connection as a Hybrid module. If init fails with IOException
            // or the library's ObdarioIOException, the connection is closed and the test does not
            // start.
            if (this.mode == TestMode.ReadEEPROM || this.mode == TestMode.WlanOnOffCrashRemote)
            {
                try { this.connection.ObdarioInit(); }
                catch (Exception ex) when (ex is IOException || ex is ObdarioIOException)
                {
                    this.connection.Dispose();
                    this.connection = null;
                    MessageBox.Show("Could not init test. Hybrid connected?");
                    return;
                }
            }
            else if (this.mode == TestMode.ReadCs3Log)
            {
                this.connection.EchoExpected = this.chkEcho.Checked;
            }

            SetStartedState(true);
            testThread = new Thread(TestThread);
            testThread.Start();
        }

        /// <summary>
        /// Each successful command counts as one iteration, so one log-read pass may add several.
        /// </summary>
        private void AddCommandStats()
        {
            lock (stateLock)
            {
                this.numberOfIterations++;
                this.numberOfCommandRetries += this.connection.RetriesNeededForLastCommand;
                this.lastDuration = this.connection.DurationOfLastCommand;
                this.commandsInInterval++;
            }
        }

        private void TestThread()
        {
            Random rand = new Random();
            while (!this.terminated)
            {
                try
                {
                    switch (this.mode)
                    {
                        case TestMode.ReadEEPROM:
                            // Picks a random address from 0 to 5454.
                            int addr = rand.Next(5455);
                            this.connection.ReadEEPromData12Byte(addr);
                            AddCommandStats();
                            break;
                        case TestMode.ReadCs3Log:
                            // Reads up to 10 entries over a wide date range, then pages with
                            // Cs3ReadNextLogEntry while HasNext is set; every page is counted
                            // separately.
                            var response = this.connection.Cs3ReadLogEntries(new DateTime(2000, 1, 1), new DateTime(2099, 12, 31, 23, 59, 59, 999), 10);
                            AddCommandStats();
                            if (response != null)
                            {
                                while (response.HasNext)
                                {
                                    response = this.connection.Cs3ReadNextLogEntry();
                                    AddCommandStats();
                                }
                            }
                            break;
                        case TestMode.WlanOnOffCrashRemote:
                            // The connection is null here only after a failed reopen on an earlier
                            // pass; the status reads and the pause are then skipped and only
                            // reopening is tried.
                            if (this.connection != null)
                            {
                                this.connection.GetModuleStatus();
                                AddCommandStats();
                                this.connection.Cs3ReadStatus();
                                AddCommandStats();
                                this.connection.Dispose();
                                this.connection = null;
                                Thread.Sleep(7000);
                            }

                            try
                            {
                                this.connection = this.MainForm.GetConfiguredConnection();
                            }
                            catch (Exception)
                            {
                                // This break leaves the switch, not the while loop, so the next
                                // pass retries with a null connection; this failure is not counted
                                // as an error.
                                break;
                            }

                            // If init throws, the outer catch counts an error, and the opened
                            // connection stays set, so the next pass issues its status reads on
                            // it.
                            this.connection.ObdarioInit();

                            AddCommandStats();

                            break;
                    }
                }
                catch (Exception ex)
                {
                    this.lastError = ex.Message;
                    lock (stateLock)
                        numberOfErrors++;
                }

                // The cap is checked only after a whole pass, so a log-read pass can push the
                // count past the cap.
                if (this.maxIterations != null && this.numberOfIterations >= this.maxIterations.Value)
                {
                    break;
                }
            }

            // Whatever connection is still open when the loop ends is disposed by the worker.
            if (this.connection != null)
            {
                this.connection.Dispose();
                this.connection = null;
            }
        }

        private void cmdStop_Click(object sender, EventArgs e)
        {
            this.terminated = true;
            // Join blocks the UI until the current command returns, which in the WLAN mode can
            // include the 7000 ms pause.
            testThread.Join();
            SetStartedState(false);
        }

        private void timUpdateState_Tick(object sender, EventArgs e)
        {
            lock (stateLock)
            {
                // The arguments are not in placeholder order: {1} is the error count, shown after
                // the per-interval count {4}.
                this.txtState.Text = string.Format("Commands OK: {0}\r\n... with retries: {2}\r\n... last duration: {3} ms\r\n... OK/sec: {4}\r\nCommands failed: {1}\r\n... last error: {5}",
                    this.numberOfIterations, this.numberOfErrors, this.numberOfCommandRetries,
                    (int)this.lastDuration.TotalMilliseconds, this.commandsInInterval, this.lastError);

                // Resetting here makes the next tick show only the commands from its own interval.
                this.commandsInInterval = 0;
            }
        }

        private void groupBox3_Enter(object sender, EventArgs e)
        {

        }

        private void groupBox2_Enter(object sender, EventArgs e)
        {

        }

        private void radHybridEepromInit_CheckedChanged(object sender, EventArgs e)
        {

        }
    }
}
