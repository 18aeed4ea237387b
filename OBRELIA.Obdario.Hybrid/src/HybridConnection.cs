/*
 * Drives a hybrid module over a stream or socket with framed byte commands. Each command array
 * comes from HybridProtocol and goes through SendRawCommand, which writes it, reads back a reply
 * that starts with the echoed command, checks the echo and checksum, and retries on failure.
 * ObdarioInit has to run first: it caches the module address, type, version, MEKM master entry and
 * Capabilities, and most command methods depend on these. An optional background hold thread sends
 * keep-alive commands once no command has run for HoldAfter ms, sharing holdLock and
 * lastCommandTime with the regular commands. When a read times out after init, AnalyzeTimeout
 * rereads identity data to tell a swapped module from an unsupported command.
 */
using System;
using System.IO;
using log4net;
using System.Threading;
using OBRELIA.Util.Logging;
using System.Net.Sockets;
using System.Diagnostics;

namespace OBRELIA.Obdario.Hybrid
{
    /// <summary>
    /// Adds the hybrid command protocol to StreamConnection; ReadTimeout, Write, Read, ReadExact
    /// and ClearInBuffer are inherited and not declared here.
    /// </summary>
    public class HybridConnection : StreamConnection
    {
        #region Members & Properties

        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Number of the 12-byte EEPROM cell that ReadMekmMaster reads and WriteMekmMaster writes.
        /// Being static, it is shared by every connection.
        /// </summary>
        private static int MekmMasterMemoryPosition = 1;

        /// <summary>
        /// Stays non-null from the moment the setter starts the thread until a later switch to Off
        /// joins it. It is not cleared when the thread ends on its own, so after a module loss a
        /// new thread starts only once the mode has been set to Off and back.
        /// </summary>
        private Thread holdThread = null;
        /// <summary>
        /// Serializes SendRawCommand, Sleep, ReadObdarioResponse, ClearCrash and each hold step.
        /// Monitor locks are reentrant, so a method that already holds it, like ClearCrash, can
        /// still call SendRawCommand.
        /// </summary>
        protected object holdLock = new object();
        /// <summary>
        /// Time of the last real activity, set by DelayHold and possibly in the future. The hold
        /// thread sends nothing until HoldAfter ms have passed since this time.
        /// </summary>
        private DateTime lastCommandTime = DateTime.MinValue;
        /// <summary>
        /// True only while AnalyzeTimeout runs. SendRawCommand then makes a single try and skips
        /// analysis of its own, so an analysis can never start another analysis.
        /// </summary>
        private bool inTimeoutAnalysis = false;
        /// <summary>
        /// Index of the flash block cached by ReadRawFromFlash. The value -1 marks an empty cache,
        /// because valid block addresses start at 0.
        /// </summary>
        private int lastFlashBlockPos = -1;
        private byte[] lastFlashBlockContent;

        private HoldMode autoHoldMode = HoldMode.Off;
        /// <summary>
        /// Auto Hold mode to keep module alive.
        /// </summary>
        public HoldMode AutoHoldMode
        {
            get
            {
                return autoHoldMode;
            }
            set 
            {
                // HoldMode changed?
                if (value != autoHoldMode)
                {
                    // Start holding thread
                    log.Debug("Setting AutoHoldMode to "+value);
                    // The field is set before the thread is started or joined. HoldThread loops
                    // while the mode is not Off, so the new value has to be visible first for Join
                    // to return.
                    autoHoldMode = value;

                    // Start Holdmode?
                    if (autoHoldMode != HoldMode.Off && holdThread == null)
                    {
                        // Resets the idle clock so the first hold command goes out HoldAfter ms
                        // after holding is enabled, not at once.
                        DelayHold();
                        holdThread = new Thread(new ThreadStart(HoldThread));
                        holdThread.Start();
                    }
                    else if (autoHoldMode == HoldMode.Off && holdThread != null)
                    {
                        log.Debug("Waiting for hold thread to join");
                        // Blocks the caller until the hold thread sees Off, which can take the
                        // rest of its current sleep plus any command still in progress. Switching
                        // from one non-Off mode to another starts no thread; the running thread
                        // picks up the new mode when it next reads it.
                        holdThread.Join();
                        holdThread = null;
                    }
                }
            }
        }

        /// <summary>
        /// Becomes true only at the end of a successful ObdarioInit. It stops SendRawCommand from
        /// analysing timeouts while the cached identity data is still missing.
        /// </summary>
        bool obdarioInited = false;

        /// <summary>
        /// Backing delegate, raised from the hold thread when it gives up holding.
        /// </summary>
        private EventHandler moduleLost;
        /// <summary>
        /// Event which is fired if connected module is lost (wrong Address or no Response)
        /// </summary>
        public event EventHandler ModuleLost 
        {
            // Lock-free add: it reads the current delegate and builds the combined list. The list
            // is published only if no other thread replaced the field in between; otherwise the
            // loop retries with the fresher value.
            add
            {
                EventHandler handler;
                do
                {
                    handler = moduleLost;
                    EventHandler newHandler = (EventHandler)Delegate.Combine(handler, value);
                    if (handler == Interlocked.CompareExchange(ref moduleLost, newHandler, handler))
                        break;
                }
                while (true);
            }
            // Same compare-and-swap loop using Delegate.Remove. Removing a handler that was never
            // added leaves the list unchanged.
            remove 
            {
                EventHandler handler;
                do
                {
                    handler = moduleLost;
                    EventHandler newHandler = (EventHandler)Delegate.Remove(handler, value);
                    if (handler == Interlocked.CompareExchange(ref moduleLost, newHandler, handler))
                        break;
                }
                while (true);
            }
        }

        /// <summary>
        /// HoldAfter tells how much time has to pass before Hold takes over.
        /// </summary>
        public int HoldAfter { get; set; }
        /// <summary>
        /// HoldCommandFrequency tells how much time shall pass between two hold commands.
        /// </summary>
        public int HoldCommandFrequency { get; set; }
        /// <summary>
        /// Address of the connected module.
        /// </summary>
        public uint ModuleAddress { get; private set; }
        /// <summary>
        /// HybridType of the connected module.
        /// </summary>
        public byte HybridType { get; private set; }
        /// <summary>
        /// HybridVersion of the connected module.
        /// </summary>
        public byte HybridVersion { get; private set; }
        /// <summary>
        /// Capabilities of the connected module.
        /// </summary>
        public HybridCapabilities Capabilities { get; private set; }
        /// <summary>
        /// MekmMasterEntry currently stored in the Hybrid.
        /// </summary>
        public MekmMasterEntry MekmMasterEntry { get; private set; }

        /// <summary>
        /// Gets a readable representation of the HybridType AND HybridVersion obtained by querying the Hardware
        /// </summary>
        public string ReadableVersion
        {
            get
            {
                // The type byte is shown as a character and the version as two uppercase hex
                // digits, so a version of 89 appears as "59" after the dash.
                return ((char)HybridType) + "-" + HybridVersion.ToString("X2");
            }
        }

        /// <summary>
        /// Maximum number of tries for a command.
        /// </summary>
        public int MaxCommandTries { get; set; }
        /// <summary>
        /// Number of retries the last successful command needed.
        /// </summary>
        public int RetriesNeededForLastCommand { get; private set; }
        /// <summary>
        /// Duration of the last successful command.
        /// </summary>
        public TimeSpan DurationOfLastCommand { get; private set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Both constructors hand the transport to the base class and then apply the same defaults.
        /// </summary>
        public HybridConnection(Stream stream) : base(stream)
        {
            SetDefaults();
        }

        public HybridConnection(Socket socket) : base(socket)
        {
            SetDefaults();
        }

        private void SetDefaults()
        {
            // Times are in milliseconds. Address 0 only lasts until ObdarioInit replaces it.
            ReadTimeout = 2000;
            // With 3 tries, a normal command waits 400 ms before the second try and 2000 ms before
            // the third (see the retry delay in SendRawCommand).
            MaxCommandTries = 3;
            HoldAfter = 2000;
            HoldCommandFrequency = 300;
            ModuleAddress = 0; // == Broadcast at init
        }

        #endregion

        #region Obdario implementation

        /// <summary>
        /// Order matters. The address is read first because GetVersion and ReadMekmMaster build
        /// their commands with ModuleAddress. While these run, obdarioInited is still false, so
        /// their timeouts are retried without analysis.
        /// </summary>
        public void ObdarioInit()
        {
            ModuleAddress = GetModuleAddress();
            GetVersionResponse response = GetVersion();
            HybridType = response.ModuleType;
            HybridVersion = response.ModuleVersion;
            MekmMasterEntry = ReadMekmMaster();

            // Accepts type bytes 68 to 70. An unsupported type throws after address, type, version
            // and MEKM entry are already stored, but Capabilities and obdarioInited stay
            // unchanged.
            if (HybridType < 68 || HybridType > 70)
                throw new NotSupportedException(String.Format("Hybrid type not supported: {0:X2}", HybridType));

            // Capabilities is null until this line, so any method that queries it needs a
            // completed ObdarioInit.
            Capabilities = HybridCapabilities.ForVersion(HybridType, HybridVersion);

            obdarioInited = true;
        }

        /// <summary>
        /// Sends one command and returns the full reply, retried up to maxTries. The command's byte
        /// 1 is its length byte and byte 4 its command code. ModuleChangedException and
        /// CommandNotSupportedException from AnalyzeTimeout end it early, and a closed connection
        /// ends the tries at once. Otherwise the last recorded failure is thrown after the lock is
        /// released.
        /// </summary>
        public byte[] SendRawCommand(byte[] commandBytes, bool simulateEcho = false, bool holdCommand = false)
        {
            // Check if start byte is correct
            if(commandBytes[0] != 42)
                throw new ArgumentException("Invalid start char");

            // Get command bytes length
            int commandBytesLength = commandBytes[1];
            // Workaround for Hybrid bug
            MEKCommand currentCommand = (MEKCommand) commandBytes[4];
            
            // The expected reply size is the command's length byte plus 2, and it includes the
            // echoed command bytes. For example, a length byte of 10 means 12 bytes are read. For
            // WriteDmTime with length byte 18, the rule gives 20 bytes but 19 are expected.
            int expectedResponseLength;
            if (currentCommand == MEKCommand.WriteDmTime && commandBytesLength == 18)
            {
                log.Debug("Hybrid workaround: Expecting 0x13 bytes although length byte sent was 0x12");
                expectedResponseLength = 19;
            }
            else
            {
                expectedResponseLength = commandBytesLength + 2;
            }
            
            // During timeout analysis only one try is made, so nested reads fail fast into
            // AnalyzeTimeout's handlers. If MaxCommandTries is 0 or less, the loop never runs and
            // the final throw gets a null lastException, which raises NullReferenceException.
            var maxTries = inTimeoutAnalysis ? 1 : MaxCommandTries;

            // Create exception variable that can be set when try fails.
            ObdarioIOException lastException = null;

            // The lock covers all tries and the retry pauses, so the hold thread cannot put a hold
            // command between a retry's buffer clear and its write.
            lock (holdLock)
            {
                // Start measure time
                var stopwatch = Stopwatch.StartNew();

                // Command try loop
                for (var tryNr = 0; tryNr < maxTries; tryNr++)
                {
                    // Check if this is a retry
                    if (tryNr > 0)
                    {
                        // Hold commands retry after HoldCommandFrequency. Other commands wait 2000
                        // ms before tries 2, 5, 8 and so on, and 400 ms before all other retries.
                        log.Debug("Retry " + tryNr);
                        int currentDelay;
                        if (holdCommand)
                        {
                            currentDelay = HoldCommandFrequency;
                        }
                        else
                        {
                            if (tryNr % 3 == 2)
                                currentDelay = 2000; // Wait 2 seconds
                            else
                                currentDelay = 400; // Wait 0.4 seconds
                        }
                        // Sleep also refreshes lastCommandTime. ClearInBuffer drops late bytes
                        // from the failed try so they cannot shift the next reply.
                        Sleep(currentDelay);
                        ClearInBuffer();
                    }

                    // Send command to ObdaRio or RadioMaster
                    Write(commandBytes, 0, commandBytes.Length);

                    // Read command response

                    // Create response variable, initialized with an approriate buffer
                    var response = new Byte[expectedResponseLength];
                    // Start index for reading. With simulateEcho the command is copied in as if
                    // echoed and only the remaining bytes are read from the stream; in that case
                    // the echo check below always passes.
                    var offset = 0;

                    // Check if first Read is expected to return the command echo
                    if (simulateEcho)
                    {
                        log.DebugFormat("Simulate Echo");
                        commandBytes.CopyTo(response, 0);
                        offset = commandBytes.Length;
                    }

                    // ConnectionClosedException is caught before ObdarioIOException, as the
                    // language requires, because it is assigned to an ObdarioIOException variable
                    // and so derives from it. A closed connection ends the loop at once; other I/O
                    // errors are recorded and lead to the next try.
                    try
                    {
                        // Read response command bytes
                        ReadExact(response, offset, expectedResponseLength -offset);
                    }
                    catch (ConnectionClosedException e) 
                    {
                        log.Debug("Connection closed");
                        lastException = e;
                        break; // No Sleeping, getting a new connection might help
                    }
                    catch (ObdarioIOException e)
                    {
                        log.Debug("IoException in Read: " + e.Message);
                        lastException = e;
                        if (e.Buffer != null)
                        {
                            log.Debug("Buffer: " + LogHelper.BytesToHexString(e.Buffer));
                        }
                        // Analysis needs the address and the MEKM master entry cached by
                        // ObdarioInit, so it is skipped before init has completed.
                        // ModuleChangedException and CommandNotSupportedException thrown from here
                        // leave this method at once, without further tries.
                        if (obdarioInited && !inTimeoutAnalysis)
                            if (!holdCommand) // no timeout analysis if this is a holdCommand. This ensures, that the timeout analysis does not disturb the hold loops regualarity. And the next try (a real command get triggered a few ms earlier anyway)
                                AnalyzeTimeout(lastException, commandBytes, (tryNr == maxTries-1));
                        // Skips the echo and checksum checks for this try; the finally block below
                        // still runs first.
                        continue; // Next Try
                    }
                    finally
                    {
                        // A real command refreshes the idle clock whether its read succeeded or
                        // failed, so holding pauses for HoldAfter ms after it. Hold commands leave
                        // the clock alone so holding keeps its rhythm.
                        if (!holdCommand)
                            DelayHold();
                    }
                    var echoOk = true;

                    // Check echo
                    for (int j = 0; j < commandBytes.Length; j++)
                    {
                        // The reply has to begin with every byte that was sent. The first mismatch
                        // rejects this try.
                        if (commandBytes[j] != response[j])
                        {
                            echoOk = false;
                            break;
                        }
                    }
                    if (!echoOk)
                    {
                        log.Info("Wrong echo.");
                        // Only the part actually read from the stream, starting at offset, is
                        // attached to the exception.
                        lastException = new ObdarioProtocolException(ObdarioProtocolExceptionType.EchoMismatch).WithBuffer(response, offset, expectedResponseLength - offset);
                        continue;
                    }

                    // Check Checksum of response
                    byte checksum = HybridProtocol.Checksum(response, 1, response.Length - 2);
                    if (checksum != response[response.Length - 1])
                    {
                        log.Info("Wrong checksum.");
                        lastException = new ObdarioProtocolException(ObdarioProtocolExceptionType.InvalidCs2).WithBuffer(response, offset, expectedResponseLength - offset);
                        continue;
                    }

                    // Everything seemed fine if we're here

                    // Measure Duration
                    stopwatch.Stop();
                    // The stopwatch started before the loop, so the duration includes failed tries
                    // and retry pauses.
                    DurationOfLastCommand = stopwatch.Elapsed;
                    // Zero when the first try succeeded, 2 when the third did.
                    RetriesNeededForLastCommand = tryNr;

                    return response;
                }
            }
            // last try also failed
            throw lastException;
        }

        /// <summary>
        /// Decides why a read timed out by rereading the module address and MEKM master entry. A
        /// different address, or a different entry on two reads in a row, throws
        /// ModuleChangedException. Unchanged data on the last try throws
        /// CommandNotSupportedException; otherwise it returns and the caller retries. Timeouts and
        /// protocol errors during these reads are logged and swallowed; other exception types
        /// propagate out of SendRawCommand.
        /// </summary>
        private void AnalyzeTimeout(ObdarioIOException exception, byte[] commandBytes, bool lastTry)
        {
            log.Debug("Analyze Timeout");
            var oldAddress = ModuleAddress;
            // Set before the first read so the nested SendRawCommand calls make a single try and
            // do not analyse again.
            inTimeoutAnalysis = true;
            try
            {
                // Do reads
                ClearInBuffer();
                // The address command carries no module address, so it works even if the stored
                // one is stale. A swallowed timeout here leaves ModuleAddress unchanged, because
                // the assignment does not happen.
                ModuleAddress = GetModuleAddress();

                // Read with the freshly stored address. If the address differs, ModuleAddress
                // keeps the new value when ModuleChangedException is thrown.
                MekmMasterEntry mekmMasterEntry = ReadMekmMaster();
                
                if (oldAddress != ModuleAddress)
                {
                    log.Info("Module address changed during timeout => wrong module connected");
                    throw new ModuleChangedException();
                }
                // Module Address is still the same
                
                if (!mekmMasterEntry.Equals(MekmMasterEntry))
                {
                    // MEKM data changed?
                    // Check a second time because sometimes there are sporadic bit errors which could cause this difference
                    mekmMasterEntry = ReadMekmMaster();
                    // Only a mismatch on two consecutive reads counts as a module change.
                    if (!mekmMasterEntry.Equals(MekmMasterEntry))
                    {
                        log.Info("MEKM master entry changed during timeout => wrong module connected");
                        throw new ModuleChangedException();
                    }
                }
                // MEKM Master Data is the still the same
                
                // Command is not supported?
                if (lastTry)
                {
                    log.Warn("Command not supported");
                    // Carries the original timeout as inner exception and the sent command bytes
                    // as its buffer.
                    throw new CommandNotSupportedException(exception).WithBuffer(commandBytes, 0, commandBytes.Length);
                }
                else
                {
                    // Guess bit error caused the timeout => ignore and retry
                }
            }
            catch (ResponseTimeoutException)
            {
                log.Debug("Ignoring timeout during analysis");
            }
            catch (ObdarioProtocolException e)
            {
                log.DebugFormat("Ignoring {0} during analysis", e.ExceptionType);
            }
            finally
            {
                // Runs on every exit path, including the thrown exceptions, so later commands
                // regain their full retry count.
                inTimeoutAnalysis = false;
            }
        }

        #endregion

        /// <summary>
        /// A positive futureDelay pushes the start of holding further out. For example, 1000 with
        /// HoldAfter 2000 delays the first hold command to about 3000 ms from now.
        /// </summary>
        protected void DelayHold(int futureDelay = 0)
        {
            this.lastCommandTime = DateTime.Now.AddMilliseconds(futureDelay);
        }

        /// <summary>
        /// Holding the lock keeps the hold thread silent during the pause. DelayHold afterwards
        /// starts the idle count from the end of the pause, not from its start.
        /// </summary>
        public void Sleep(int millisecondsTimeout)
        {
            lock (holdLock)
            {
                log.DebugFormat("Sleeping for {0} ms", millisecondsTimeout);
                Thread.Sleep(millisecondsTimeout);
                DelayHold();
            }
        }

        /// <summary>
        /// The outer loop covers one idle period at a time. The inner loop sends a hold command
        /// every HoldCommandFrequency ms while the connection stays idle past HoldAfter, and exits
        /// when a real command intervenes or the mode becomes Off. A changed address or any
        /// exception raises ModuleLost and ends the thread.
        /// </summary>
        private void HoldThread()
        {
            bool holding = false;
            try
            {
                while (AutoHoldMode != HoldMode.Off)
                {
                    // Checking at half the idle limit means that, with HoldAfter 2000, holding
                    // starts between about 2000 and 3000 ms after the last command.
                    Thread.Sleep(HoldAfter / 2);
                    // In BlinkAlternating the value starts at Led2 and is flipped to Led1 before
                    // the first send. Other special-function modes light both LEDs. The value
                    // resets with each idle period.
                    SpecialFunctionRequest blinkLed = AutoHoldMode == HoldMode.BlinkAlternating ? SpecialFunctionRequest.Led2 : SpecialFunctionRequest.Led1 | SpecialFunctionRequest.Led2;
                    // Captured per idle period; a polled address that differs from it counts as a
                    // lost module.
                    uint startAddress = this.ModuleAddress;
                    while (true)
                    {
                        lock (holdLock)
                        {
                            // The test runs inside the lock so it sees the lastCommandTime written
                            // by any command that just finished on another thread.
                            if (lastCommandTime.AddMilliseconds(HoldAfter) >= DateTime.Now || AutoHoldMode == HoldMode.Off)
                                break;
                            if (!holding)
                            {
                                log.Debug("Started holding...");
                                holding = true;
                            }
                            try
                            {
                                // Falls back to address polling when special functions are
                                // unsupported. If ObdarioInit has not run, Capabilities is null,
                                // which ends holding through the catch below.
                                if (AutoHoldMode == HoldMode.GetModuleAddress || !Capabilities.SupportsSpecialFunction())
                                {
                                    // Sent as a hold command: retries use HoldCommandFrequency, no
                                    // timeout analysis runs, and the idle clock is not refreshed.
                                    uint moduleAddress = GetModuleAddressToHold();
                                    if (moduleAddress != startAddress)
                                    {
                                        log.DebugFormat("Module address changed -> Stop holding");
                                        // Subscribers run on the hold thread while holdLock is
                                        // held.
                                        if (moduleLost != null)
                                            moduleLost(this, null);
                                        // Abort to prevent errors caused by hardware passsword
                                        return;
                                    }
                                }
                                else
                                {
                                    if (AutoHoldMode == HoldMode.BlinkAlternating)
                                    {
                                        // Toggles between the two LEDs on each hold command.
                                        blinkLed = blinkLed == SpecialFunctionRequest.Led1
                                            ? SpecialFunctionRequest.Led2
                                            : SpecialFunctionRequest.Led1;
                                    }
                                    SpecialFunctionToHold(blinkLed);
                                }
                            }
                            catch (Exception e)
                            {
                                // Any failure, including NotSupportedException or retries running
                                // out, ends holding and raises ModuleLost.
                                log.Debug("Exception -> Abort holding", e);
                                if (this.moduleLost != null)
                                    this.moduleLost(this, null);
                                return; // Abort to prevent errors caused by hardware passsword
                            }
                        }
                        // The pause sits outside the lock so other threads can send commands
                        // between hold commands. Their DelayHold makes the next idle check break
                        // out of this loop.
                        Thread.Sleep(HoldCommandFrequency);
                    }
                    if (holding)
                    {
                        holding = false;
                        log.Debug("Stopped holding...");
                    }
                }
            }
            catch(Exception e)
            {
                // Catches what escapes the inner handler, such as an exception thrown by a
                // ModuleLost subscriber. It logs the exception and lets the thread end.
                log.Error("Uncatched exception", e);
            }
        }

        /// <summary>
        /// Reads one standalone frame in stages: first the start and length bytes, then the rest as
        /// given by the length byte, then a checksum check. A length byte of at most 255 gives at
        /// most 257 bytes, so the 512-byte buffer holds a frame. The deadline applies to the whole
        /// frame and is checked before each read.
        /// </summary>
        public ObdarioResponse ReadObdarioResponse()
        {

            var response = new Byte[512];
            int bytesRead = 0;
            // Read 2 Bytes first
            int responseLength = 2;

            lock (holdLock)
            {
                DateTime timeoutTime = DateTime.Now.AddMilliseconds(ReadTimeout);
                while (true)
                {
                    if (bytesRead < responseLength)
                    {
                        if (DateTime.Now >= timeoutTime)
                            throw new ResponseTimeoutException(null);

                        // Asks only for the bytes still missing up to the current target length.
                        var bytesReadNow = Read(response, bytesRead, responseLength - bytesRead);
                        bytesRead += bytesReadNow;
                        // A zero-byte read means end of stream, which leads to
                        // ConnectionClosedException.
                        if (bytesReadNow == 0)
                        {
                            // End of stream reached
                            break; // => throw ConnectionClosedException below
                        }
                        // Incoming data also counts as activity, so the hold thread stays quiet
                        // while a frame arrives.
                        DelayHold();
                        if (log.IsDebugEnabled)
                        {
                            log.DebugFormat("Read {0}", LogHelper.BytesToHexString(response, 0, bytesRead));
                        }
                    }
                    // Keeps reading until the current target is reached: first 2 bytes, then the
                    // full frame.
                    if (bytesRead < responseLength)
                        continue;

                    // Next Response expected
                    // Check if start byte is correct
                    if (response[0] != 42)
                        throw new ObdarioProtocolException(ObdarioProtocolExceptionType.StartByteWrong).WithBuffer(response, 0, bytesRead);
                    // Get response bytes length
                    responseLength = response[1] + 2;
                    // Example: a length byte of 8 gives a 10-byte frame, so reading continues
                    // until 10 bytes are in the buffer.
                    if (bytesRead >= responseLength)
                    {

                        // Response seems complete

                        // Verify checksum
                        var checksum = HybridProtocol.Checksum(response, 1, responseLength - 2);
                        // The checksum runs from byte 1 and is compared with the frame's last
                        // byte.
                        if (checksum != response[responseLength - 1])
                        {
                            log.Info("Wrong checksum.");
                            // If byte 6 holds the start byte value, the first 6 bytes are
                            // discarded and parsing restarts from that point. For example, 14
                            // bytes read leave 8, and the length is recomputed from the new byte
                            // 1.
                            if (response[6] == 42)
                            {
                                // Crash Workaround => Hybrid returns old log entry => remove it
                                Array.Copy(response, 6, response, 0, bytesRead - 6);
                                bytesRead -= 6;
                                continue;
                            }
                            throw new ObdarioProtocolException(ObdarioProtocolExceptionType.InvalidCs2).WithBuffer(response, 0, responseLength);
                        }

                        // Response is complete and fine.
                        var realResponse = new Byte[responseLength];
                        // Only the frame is returned; extra bytes, which the shift above can leave
                        // behind, are dropped.
                        Array.Copy(response, realResponse, responseLength);

                        return new ObdarioResponse(realResponse);
                    }
                }

            }
            throw new ConnectionClosedException(null);
        }

        #region Obdario Commands

        /// <summary>
        /// Sent GetVersion Obdario command
        /// </summary>
        /// <returns>GetVersionResponse</returns>
        public GetVersionResponse GetVersion()
        {
            // Built with the current ModuleAddress, so ObdarioInit reads the address first.
            var commandBytes = HybridProtocol.BuildGetVersionCommand(ModuleAddress);

            var response = SendRawCommand(commandBytes);

            // Data: AA 02 CF 20 80 08 ZZ ZZ CS1 CS2
            //                         |----|

            var moduleType = response[6];
            // Type and version sit at reply bytes 6 and 7, the positions marked in the data layout
            // above.
            var moduleVersion = response[7];

            var output = new GetVersionResponse {ModuleType = moduleType, ModuleVersion = moduleVersion};

            log.DebugFormat("GetVersion: " + output.ReadableModuleTypeVersion);

            return output;

        }

        /// <summary>
        /// Needs Capabilities from ObdarioInit and throws NotSupportedException when the module
        /// lacks special functions.
        /// </summary>
        public void SpecialFunction(SpecialFunctionRequest leds)
        {
            if (!Capabilities.SupportsSpecialFunction())
                throw new NotSupportedException();
            SendRawCommand(HybridProtocol.BuildSpecialFunctionCommand(ModuleAddress, leds));
        }

        /// <summary>
        /// Same as SpecialFunction, but sent as a hold command: retries wait HoldCommandFrequency,
        /// no timeout analysis runs, and the idle clock is not refreshed.
        /// </summary>
        public void SpecialFunctionToHold(SpecialFunctionRequest leds)
        {
            if (!Capabilities.SupportsSpecialFunction())
                throw new NotSupportedException();
            const bool holdCommand = true;
            SendRawCommand(HybridProtocol.BuildSpecialFunctionCommand(ModuleAddress, leds), false, holdCommand);
        }

        public void SetStatusAddress(DataOutputFormat dof)
        {
            SendRawCommand(HybridProtocol.BuildSetStatusAddressCommand(ModuleAddress, dof));
        }
        
        public void ResetHybrid()
        {
            SendRawCommand(HybridProtocol.BuildResetModuleCommand(ModuleAddress));
        }

        /// <summary>
        /// The address is read big-endian from reply bytes 6 and 7, so 0x12 and 0x34 give 4660.
        /// </summary>
        public uint GetModuleAddress()
        {
            byte[] response = SendRawCommand(HybridProtocol.BuildGetModuleAddressCommand());
            return (uint)response[6] * 256 + response[7];
        }

        /// <summary>
        /// Hold-command variant of GetModuleAddress, used by the hold thread so polling does not
        /// reset the idle clock.
        /// </summary>
        private uint GetModuleAddressToHold()
        {
            byte[] response;

            response = SendRawCommand(HybridProtocol.BuildGetModuleAddressCommand(), false, true);
            return (uint)response[6] * 256 + response[7];
        }

        public void SetOfflineTimer(byte deadTime, byte pauseTime, byte relaisTime)
        {
            SendRawCommand(HybridProtocol.BuildSetOfflineTimerCommand(ModuleAddress, deadTime, pauseTime, relaisTime));
        }

        public ModuleStatus GetModuleStatus()
        {
            // Takes only the status part of the extended status reply.
            GetExtendedModuleStatusResponse resp = GetExtendedModuleStatus();
            return resp.ModuleStatus;
        }

        /// <summary>
        /// The length argument of the status request depends on the hardware: 21 for modules with
        /// F10 commands, 8 for type 68 from version 89 or any type from 69, and 7 otherwise. For
        /// example, type 68 version 88 without F10 support gets 7.
        /// </summary>
        public GetExtendedModuleStatusResponse GetExtendedModuleStatus()
        {
            byte[] response;
            if (Capabilities.SupportsF10Commands()) // >= F-10
            { 
                response = SendRawCommand(HybridProtocol.BuildGetStatusCommand(ModuleAddress, 21));
            }
            else if ((HybridType == 68 && HybridVersion >= 89) || HybridType >= 69) // F-09 ab 89 oder >= F-12
            {
                response = SendRawCommand(HybridProtocol.BuildGetStatusCommand(ModuleAddress, 8));
            }
            else // < F-09
            {
                response = SendRawCommand(HybridProtocol.BuildGetStatusCommand(ModuleAddress, 7));
            }

            var result = new GetExtendedModuleStatusResponse(response);
            log.Debug("GetModuleStatus: " + result);
            return result;
        }


        /// <summary>
        /// Battery config and repair mode must both be given or both be omitted, and two-relay
        /// support is required. Modules with F10 commands need both values. Older modules given
        /// both only log a warning and get the short command, so the two values are not sent.
        /// </summary>
        public void SetRelaisAndLed(ModuleStatus status, CrashAndLedStatus crashAndLedConfig, BatteryState? batteryConfig = null, bool? repairMode = null)
        {
            
            // Check battery and repair Mode
            if ((batteryConfig == null) ^ (repairMode == null))
            {
                throw new NotSupportedException("Must specifiy both battery config and repair mode or none");
            }

            if (!Capabilities.SupportsTwoRelaisCommands())
                throw new NotSupportedException("Hybrid does not support command");

            bool impliedPreF10Command = batteryConfig != null && repairMode != null;

            if (impliedPreF10Command && !Capabilities.SupportsF10Commands())
            {
                log.Warn("Hardware does not support battery config and repair Mode");
            }
            else if (!impliedPreF10Command && Capabilities.SupportsF10Commands())
            {
                throw new ArgumentNullException("Must provide battery config and repair mode for >= F-10 module");

            }
            
            
            if (Capabilities.SupportsF10Commands())
            {
                log.DebugFormat("SetRelaisAndLed (>= F-10) {0} {1} {2} {3}", status, crashAndLedConfig, batteryConfig, repairMode);
                // The checks above ensure both nullable values are set on this path.
                SendRawCommand(HybridProtocol.BuildSetRelaisAndLedCommand(ModuleAddress, status, crashAndLedConfig, batteryConfig.Value, repairMode.Value));
            }
            else
            {
                log.DebugFormat("SetRelaisAndLed (< F-10) {0} {1}", status, crashAndLedConfig);
                SendRawCommand(HybridProtocol.BuildSetRelaisAndLedCommand(ModuleAddress, status, crashAndLedConfig));
            }
        }

        public void WriteEventsTimer(EventsTimerConfiguration eventsTimerConfig)
        {
            log.Info("Write events timer: " + eventsTimerConfig);
            if (!Capabilities.SupportsEventsTimer())
                throw new NotSupportedException();
            SendRawCommand(HybridProtocol.BuildWriteEventsTimerCommand(ModuleAddress, eventsTimerConfig));
        }

        /// <summary>
        /// The 12 configuration bytes start at reply byte 6.
        /// </summary>
        public EventsTimerConfiguration ReadEventsTimer()
        {
            log.Info("Read events timer");
            if (!Capabilities.SupportsEventsTimer())
                throw new NotSupportedException();
            var result = SendRawCommand(HybridProtocol.BuildReadEventsTimerCommand(ModuleAddress));
            var timerConfigBytes = new byte[12];
            // Strip protocol
            Array.Copy(result, 6, timerConfigBytes, 0, 12);
            var eventsTimerConfig = new EventsTimerConfiguration(timerConfigBytes);
            log.Debug("Read events timer: " + eventsTimerConfig);
            return eventsTimerConfig;
        }

        /// <summary>
        /// Reads one flash block from large-memory hybrids, with valid addresses 0 to 0xFFFC, and
        /// caches the last block read. A repeated address returns the cached array itself unless
        /// forceRead is set. With verifyRead it reads again until two consecutive replies agree.
        /// </summary>
        public byte[] ReadRawFromFlash(int blockAddress, bool forceRead = false, bool verifyRead = false)
        {
            if (!Capabilities.UsesLargeMemory())
                throw new NotSupportedException();

            if (blockAddress < 0 || blockAddress > 0xFFFC)
            {
                log.ErrorFormat("Invalid block address {0:X4}", blockAddress);
                throw new ArgumentOutOfRangeException("blockAddress");
            }

            // Need to refetch?
            if(blockAddress != lastFlashBlockPos || forceRead)
            {
                // Need to refetch
                log.DebugFormat("Fetching flash block [{0:X4},{1:X4}]", blockAddress, blockAddress+3);
                
                var response = SendRawCommand(HybridProtocol.BuildReadLogFromFlashCommand(ModuleAddress, blockAddress));

                // Verify read in order to prohibit fast blocks being accepted
                if (verifyRead)
                {
                    while (true)
                    {
                        // On a mismatch, the newer reply becomes the reference and another read
                        // follows, so the loop ends only once two reads in a row agree.
                        var verificationResponse = SendRawCommand(HybridProtocol.BuildReadLogFromFlashCommand(ModuleAddress, blockAddress));
                        var isEqual = true;
                        for (var i = 0; i < response.Length; i++)
                        {
                            if (response[i] != verificationResponse[i])
                            {
                                isEqual = false;
                                break;
                            }
                        }
                        if (isEqual)
                            break;
                        log.WarnFormat("Verify read got different result at block address {0:X4}. A = {1} B = {2}", blockAddress, LogHelper.BytesToHexString(response), LogHelper.BytesToHexString(verificationResponse));
                        response = verificationResponse;
                    }
                }
                // re/set lastFlashBlock
                lastFlashBlockContent = response;
                lastFlashBlockPos = blockAddress;
            }
            
            return lastFlashBlockContent;
        }

        /// <summary>
        /// A block holds four 16-byte entries after an 8-byte header, as the offset shows. Example:
        /// position 0x0106 gives relative index 2 and block 0x0104, so the entry starts at byte 8 +
        /// 2 * 16 = 40.
        /// </summary>
        public LogEntry ReadLogEntryFromFlash(int logPos, bool forceRead = false, bool verifyRead = false)
        {
            // Calculate block address
            var relativeBlockAddress = logPos % 4;
            var blockAddress = logPos - relativeBlockAddress;

            // Check if the last block should be returned again.
            var response = ReadRawFromFlash(blockAddress, forceRead, verifyRead);

            // Extract Log Entry
           
            var logEntry = LogEntry.ParseFromFlash(response, 8 + relativeBlockAddress * 16);

            log.DebugFormat("Read log entry @ {0:X4}: {1}", logPos, logEntry);

            return logEntry;

        }

        /// <summary>
        /// The log pointer is bytes 8 and 9 of block 0, big-endian. The read goes through the same
        /// cache as log entries in that block.
        /// </summary>
        public int ReadConfigFromFlash(bool forceRead = false, bool verifyRead = false)
        {
            var response = ReadRawFromFlash(0, forceRead, verifyRead);

            var logPointer = response[8] * 256 + response[9];
            
            log.DebugFormat("ReadConfigFromFlash LogPointer={0:X4}", logPointer);

            return logPointer;
        }

        /// <summary>
        /// The timeout is raised to 20000 ms for the erase and restored in finally, even when the
        /// command fails. Reply byte 8 equal to 0 means success. The following Sleep holds the lock
        /// and postpones holding.
        /// </summary>
        public bool EraseFlash()
        {
            var oldTimeout = ReadTimeout;
            ReadTimeout = 20000;
            try
            {
                byte[] response = SendRawCommand(HybridProtocol.BuildEraseFlashCommand(ModuleAddress, HybridType, HybridVersion));
                byte result = response[8];
                log.DebugFormat("EraseFlash returned {0:X2}", result);
                Sleep(300);
                return result == 0;
            }
            finally
            {
                ReadTimeout = oldTimeout;
            }


        }

        /// <summary>
        /// ModuleAddress changes only if the command returns without throwing. The command is built
        /// from the new address alone.
        /// </summary>
        public void ProgramModuleAddress(uint newAddress)
        {
            SendRawCommand(HybridProtocol.BuildProgramModuleAddressCommand(newAddress));
            ModuleAddress = newAddress;
        }

        public void WriteEEPromData7Byte(int cellNr, byte[] data)
        {
            SendRawCommand(HybridProtocol.BuildWriteEEPromData7ByteCommand(ModuleAddress, cellNr, data));
        }


        /// <summary>
        /// Packs the seven fields into a 7-byte EEPROM cell in this fixed order.
        /// </summary>
        public void WriteConfigBlock1(int configBlock1Address, ConfigBlock1 block1)
        {
            var block1Content = new byte[7];

            block1Content[0] = block1.WaitEmergencyTime;
            block1Content[1] = block1.WaiteBeforeRelais;
            block1Content[2] = block1.RelaisOnTime;
            block1Content[3] = block1.V4050Prefix;
            block1Content[4] = block1.MasterCount;
            block1Content[5] = block1.Reserved1;
            block1Content[6] = block1.Reserved2;

            WriteEEPromData7Byte(configBlock1Address, block1Content);
        }

        public void WriteConfigBlock2(int configBlock1Address, ConfigBlock2 block2)
        {
            log.DebugFormat("Writing highest user {0:X4}, logCount {1:X4}, logEntry: {2:X4}, configByte: {3:X2}", block2.HighestTransponderEntry, block2.LogbookLength, block2.LogbookPointer, block2.EasyIdentConfig);

            // Block 2 is stored in the cell just below block 1.
            var block2Address = configBlock1Address - 1;

            var block2Content = new byte[7];
            // Each 16-bit value is split high byte first: 0x0123 becomes 0x01, 0x23.
            block2Content[0] = (byte) (block2.HighestTransponderEntry / 256);
            block2Content[1] = (byte) (block2.HighestTransponderEntry % 256);
            block2Content[2] = (byte) (block2.LogbookLength / 256);
            block2Content[3] = (byte) (block2.LogbookLength % 256);

            block2Content[4] = (byte) (block2.LogbookPointer / 256);
            block2Content[5] = (byte) (block2.LogbookPointer % 256);

            block2Content[6] = block2.EasyIdentConfig;

            WriteEEPromData7Byte(block2Address, block2Content);
        }

        public byte[] ReadConfigData(int cellNr)
        {

            var response = SendRawCommand(HybridProtocol.BuildReadConfigDataCommand(ModuleAddress, cellNr));

            var block = new byte[7];
            // The 7 data bytes start at reply byte 8.
            Array.Copy(response, 8, block, 0, 7);

            return block;
        }

        public ConfigBlock0 ReadConfigBlock0()
        {
            // The fixed cell value 0xFFFF is passed as the cell number for block 0.
            const int relativeConfigAddress = 0xFFFF;

            var response = SendRawCommand(HybridProtocol.BuildReadConfigDataCommand(ModuleAddress, relativeConfigAddress));

            return ConfigBlock0.FromBytes(response);

        }

        public ConfigBlock1 ReadConfigBlock1(int configBlock1Address)
        {

            var response = SendRawCommand(HybridProtocol.BuildReadConfigDataCommand(ModuleAddress, configBlock1Address));

            return ConfigBlock1.FromBytes(response);

        }

        public ConfigBlock2 ReadConfigBlock2(int configBlock1Address)
        {

            // Uses the same cell-below-block-1 rule as WriteConfigBlock2.
            var block2Address = configBlock1Address - 1;

            var response = SendRawCommand(HybridProtocol.BuildReadConfigDataCommand(ModuleAddress, block2Address));

            return ConfigBlock2.FromBytes(response);

        }



        public void WriteMaintenanceTimerDuration(MaintenanceTimerType timer, long warningDuration, long alarmDuration, long dueDuration)
        {
            // Requires F10 commands, a non-negative warning duration and a due duration within
            // 0xFFFFFFFFFF, the largest five-byte value.
            var neededCapabilities = Capabilities.SupportsF10Commands();
            if (!neededCapabilities)
                throw new NotSupportedException();
            if (warningDuration < 0)
                throw new ArgumentOutOfRangeException("warningDuration must not be negative");
            if (dueDuration > 0xFFFFFFFFFFL)
                throw new ArgumentOutOfRangeException("dueDuration over hardware limit specified");

            log.DebugFormat("WriteMaintenanceTimerDuration {0}: {1}, {2}, {3}", timer, warningDuration, alarmDuration, dueDuration);
            SendRawCommand(HybridProtocol.BuildWriteMaintenanceTimerCommand(ModuleAddress, timer, warningDuration, alarmDuration, dueDuration));
        }

        public void WriteMaintenanceTimerTime(DateTime warningTime, DateTime alarmTime, DateTime dueTime)
        {
            log.DebugFormat("WriteMaintenanceTimerTime {0}, {1}, {2}", warningTime, alarmTime, dueTime);
            SendRawCommand(HybridProtocol.BuildWriteMaintenanceTimerCommand(ModuleAddress, MaintenanceTimerType.Time, warningTime, alarmTime, dueTime));
        }

        public MaintenanceTimerDurationConfig ReadMaintenanceTimerDuration(MaintenanceTimerType timer)
        {
            // The Time timer has its own reader. Durations here are three 5-byte fields at reply
            // bytes 7, 12 and 17, with the state byte at 22.
            if (timer == MaintenanceTimerType.Time)
                throw new ArgumentOutOfRangeException("timer 'time' must not be used with this function");
            byte[] data = SendRawCommand(HybridProtocol.BuildReadMaintenanceTimerCommand(ModuleAddress, timer));

            var result = new MaintenanceTimerDurationConfig
            {
                WarningDuration = MEKConverter.ParseDuration(data, 7, 5),
                AlarmDuration = MEKConverter.ParseDuration(data, 12, 5),
                DueDuration = MEKConverter.ParseDuration(data, 17, 5), 
                State = (MaintenanceTimerState)data[22]
            };
            
            log.DebugFormat("ReadMaintenanceTimerDuration {0}: {1}", timer, result);
            return result;
        }

        public MaintenanceTimerTimeConfig ReadMaintenanceTimerTime()
        {
            byte[] result = SendRawCommand(HybridProtocol.BuildReadMaintenanceTimerCommand(ModuleAddress, MaintenanceTimerType.Time));
            // Three time values at reply bytes 7, 11 and 15, with the state byte at 19.
            var config = new MaintenanceTimerTimeConfig
            {
                WarningTime = MEKConverter.ParseEKMTime(result, 7),
                AlarmTime = MEKConverter.ParseEKMTime(result, 11),
                DueTime = MEKConverter.ParseEKMTime(result, 15),
                State = (MaintenanceTimerState)result[19]
            };
            return config;
        }

        public void SetClock(DateTime newTime)
        {
            SendRawCommand(HybridProtocol.BuildSetClockCommand(ModuleAddress, newTime));
        }

        public DateTime ReadClock()
        {
            var data = SendRawCommand(HybridProtocol.BuildReadClockCommand(ModuleAddress));
            // The time starts at reply byte 6. A parse result of null is turned into a
            // FormatException.
            var time = MEKConverter.ParseEKMTime(data, 6);
            if (time == null)
                throw new FormatException("Hybrid time");
            return time.Value;
        }

        /// <summary>
        /// Compares with UtcNow by default. The result is positive when the module clock is ahead
        /// and is truncated toward zero, so 2.9 s ahead gives 2. DateTime subtraction ignores Kind,
        /// so a passed comparisonTime must use the same time base as the module clock.
        /// </summary>
        public long ReadClockTimeDiff(DateTime? comparisonTime = null)
        {
            if (comparisonTime == null)
                comparisonTime = DateTime.UtcNow;
            var time = ReadClock();
            return (long) (time - comparisonTime.Value).TotalSeconds;
        }



        public void WriteEEPromData12ByteRaw(int cellNr, byte[] data)
        {
            SendRawCommand(HybridProtocol.BuildWriteEEPromData12ByteCommand(ModuleAddress, cellNr, data));
        }

        public void WriteEEPromData12ByteTransponder(int cellNr, long transponderNr, bool redLED, bool relais, byte reservedByte, DateTime expirationDate)
        {
            SendRawCommand(HybridProtocol.BuildWriteEEPromData12ByteCommand(ModuleAddress, cellNr, transponderNr, redLED, relais, reservedByte, expirationDate));
        }

        public void WriteEEPromData12ByteEndmarker(int cellNr, DateTime writeDate)
        {
            // An end marker is a transponder entry with number -1, both outputs off, reserved byte
            // 255 and the given date.
            const int transponderNr = -1;
            const bool redLED = false;
            const bool relais = false;
            const byte reservedByte = 255;
            WriteEEPromData12ByteTransponder(cellNr, transponderNr, redLED, relais, reservedByte, writeDate);
        }

        public void WriteMekmMaster(MekmMasterEntry entry)
        {
            log.DebugFormat("WriteMekmMaster");
            // The cached entry is replaced only after the write returns, so later timeout analysis
            // compares against the new value.
            SendRawCommand(HybridProtocol.BuildWriteEEPromMekmMasterCommand(ModuleAddress, MekmMasterMemoryPosition, entry.MekmDbId, entry.UpdateNr, entry.UpdateTimestamp));
            this.MekmMasterEntry = entry;
        }

        public byte[] ReadEEPromData12Byte(int cellNr)
        {
            var response = SendRawCommand(HybridProtocol.BuildReadEEPromData12ByteCommand(ModuleAddress, cellNr));

            var block = new byte[12];
            // The 12 data bytes start at reply byte 8.
            Array.Copy(response, 8, block, 0, 12);

            return block;
        }

        public LogEntry ReadLogEntryFromEEProm(int cellNr)
        {
            byte[] logContent = ReadEEPromData12Byte(cellNr);

            return LogEntry.ParseFromEEPROM(logContent, 0);
        }

        /// <summary>
        /// Reads the identity data that ObdarioInit caches and AnalyzeTimeout compares against.
        /// </summary>
        public MekmMasterEntry ReadMekmMaster()
        {
            byte[] response = ReadEEPromData12Byte(MekmMasterMemoryPosition);

            // Data:
            int dbid = response[0] * 0x1000000 + response[1] * 0x10000 + response[2] * 0x100 + response[3];
            // Both numbers are big-endian 4-byte values: bytes 00 00 01 02 give 258. In the
            // default unchecked context, a first byte of 0x80 or more wraps to a negative int.
            int updateNr = response[4] * 0x1000000 + response[5] * 0x10000 + response[6] * 0x100 + response[7];
            // The timestamp follows at bytes 8 to 11 and may be null.
            DateTime? updateTimestamp = MEKConverter.ParseEKMTime(response, 8);

            var result = new MekmMasterEntry
            {
                MekmDbId = dbid,
                UpdateNr = updateNr,
                UpdateTimestamp = updateTimestamp
            };

            log.DebugFormat("ReadMekmMaster DbId={0}, UpdateNr={1}, UpdateTimestamp={2}", result.MekmDbId, result.UpdateNr, result.UpdateTimestamp);

            return result;
        }

        public void WriteDmTimes(int t1, int t2, int t3, int t4, int t5)
        {
            if (!Capabilities.SupportsDmTimes())
                throw new NotSupportedException();
            // Five-value form; the overload below adds a sixth value. Both require DM-time
            // support.
            SendRawCommand(HybridProtocol.BuildWriteDmTimesCommand(ModuleAddress, t1, t2, t3, t4, t5));
        }

        public void WriteDmTimes(int t1, int t2, int t3, int t4, int t5, int t6)
        {
            if (!Capabilities.SupportsDmTimes())
                throw new NotSupportedException();
            SendRawCommand(HybridProtocol.BuildWriteDmTimesCommand(ModuleAddress, t1, t2, t3, t4, t5, t6));
        }

        public void ClearCrash()
        {
            // The lock is held across both commands so no hold command can run between reading the
            // config and clearing the crash. Nested SendRawCommand calls take the same lock again,
            // which Monitor allows.
            lock (holdLock)
            {
                byte[] dataResponse = SendRawCommand(HybridProtocol.BuildReadEEPromData7ByteCommand(ModuleAddress, 0));

                // Extract config bytes
                var configData = new byte[7];
                // The 7 config bytes from cell 0 start at reply byte 8 and are sent back unchanged
                // in the clear command.
                Array.Copy(dataResponse, 8, configData, 0, 7);

                SendRawCommand(HybridProtocol.BuildClearCrashCommand(ModuleAddress, configData));
            }
        }

        public void WriteBtrCount(long newValue)
        {
            log.DebugFormat("WriteBtrCount {0}", newValue);
            var originalAddress = ModuleAddress;
            // On hardware that needs it, the module is reprogrammed to the fixed address 0xFFAE,
            // the count command is built with that address, and the original address is restored
            // in finally. If the restore throws, its exception replaces any earlier one and
            // ModuleAddress stays at the fixed value.
            var needHack = Capabilities.NeedsSpecialVersionForSetBtr();
            if (needHack)
            {
                // Use global module address
                // User has to ensure that only one module is connected
                ProgramModuleAddress(0xFFAE);
            }
            try
            {
                byte[] command = HybridProtocol.BuildSetBtrCommand(ModuleAddress, newValue);
                SendRawCommand(command);
            }
            finally
            {
                if (needHack)
                {
                    // Use original, also when the command failed
                    ProgramModuleAddress(originalAddress);
                }
            }
        }

        public long ReadBtrCount()
        {
            log.Debug("ReadBtr");
            byte[] response = SendRawCommand(HybridProtocol.BuildReadBtrCountCommand(ModuleAddress));
            // The count is a 5-byte value starting at reply byte 6.
            long result = MEKConverter.ParseDuration(response, 6, 5);
            log.Debug("ReadBtr " + result);
            return result;
        }

        public void WriteEffBtrCount(long newValue)
        {
            var originalAddress = ModuleAddress;
            // Same temporary address switch and restore as in WriteBtrCount.
            var needHack = Capabilities.NeedsSpecialVersionForSetBtr();
            if (needHack)
            {
                // Use global module address
                // User has to ensure that only one module is connected
                ProgramModuleAddress(0xFFAE);
            }
            try
            {
                byte[] command = HybridProtocol.BuildSetEffectiveBtrCommand(ModuleAddress, newValue);
                SendRawCommand(command);
            }
            finally
            {
                if (needHack)
                {
                    // Use original, also when the command failed
                    ProgramModuleAddress(originalAddress);
                }
            }
        }

        public long ReadEffBtrCount()
        {

            byte[] response = SendRawCommand(HybridProtocol.BuildReadEffBtrCountCommand(ModuleAddress));
            // Same 5-byte layout at reply byte 6 as ReadBtrCount.
            return MEKConverter.ParseDuration(response, 6, 5);
        }

        public MemoryPartition ReadMemoryPartiton()
        {
            // Block 0 supplies the block 1 address, and block 2 sits one cell below block 1, so
            // the reads must follow this order.
            var block0 = ReadConfigBlock0();
            var block1Address = block0.ConfigBlock1Address;
            var block1 = ReadConfigBlock1(block1Address);
            var block2 = ReadConfigBlock2(block1Address);

            if (Capabilities.UsesLargeMemory())
            {
                // forceRead bypasses the flash cache so the pointer reflects the module's current
                // state.
                var logEntryPointer = ReadConfigFromFlash(forceRead: true);

                return MemoryPartition.CreateForLargeMemHybrid(HybridType, block1, block2, logEntryPointer);
            }
            else
            {
                return MemoryPartition.CreateForRegularHybrid(block0, block1, block2);
            }
        }
        #endregion
    }
}
