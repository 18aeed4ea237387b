/*
 * Runs HybridConnection, AccConnection, IoControllerConnection and StreamConnection against a
 * TestDevice on the loopback port, and in two tests against a TcpListener that plays the module by
 * hand. Each TestDevice test creates its device before connecting, because Connect opens a socket
 * to the fixed port and nothing else listens there. Hybrid() hands back a connection whose
 * ObdarioInit has already run. MoveModule opens a second connection to the same device and changes
 * the module address behind the first connection. The timeout-analysis and auto-hold tests use it
 * to make the first connection lose its module.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using OBRELIA.Obdario.CrashRemote;
using OBRELIA.Obdario.Hybrid;
using Xunit;

namespace InterfacePlatineTerminal.Tests
{
    /// <summary>
    /// HybridConnection, AccConnection and IoControllerConnection over a socket to the stand-in device.
    /// </summary>
    public class LibraryTests
    {
        /// <summary>
        /// Returns a connected TCP socket. The default port is the one TestDevice's Server listens
        /// on. AFailedTryIsRetried and LinesAreReadOverASocket pass the port of their own listener
        /// instead.
        /// </summary>
        static Socket Connect(int port = 10001)
        {
            var socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            socket.Connect("127.0.0.1", port);
            return socket;
        }

        /// <summary>
        /// Initialising here lets tests read ModuleAddress, the version and capabilities at once.
        /// On a fresh TestDevice, the address read is 0x1234.
        /// </summary>
        static HybridConnection Hybrid()
        {
            var connection = new HybridConnection(Connect());
            connection.ObdarioInit();
            return connection;
        }

        /// <summary>
        /// Works only while the first connection stays open, so the tests rely on the server taking
        /// a second client. The using closes this second connection as soon as the address has been
        /// programmed.
        /// </summary>
        static void MoveModule(uint newAddress)
        {
            using (var other = Hybrid())
                other.ProgramModuleAddress(newAddress);
        }

        [Fact]
        public void InitReadsAddressVersionAndMasterAndRefusesUnknownTypes()
        {
            using (var device = new TestDevice())
            {
                // This passes a NetworkStream created with ownsSocket true, so closing the stream
                // also closes the socket. It shows that HybridConnection accepts a stream as well
                // as a socket.
                using (var connection = new HybridConnection(new NetworkStream(Connect(), true)))
                {
                    connection.ObdarioInit();
                    Assert.Equal(0x1234u, connection.ModuleAddress);
                    Assert.Equal("F-20", connection.ReadableVersion);
                    Assert.True(connection.Capabilities.SupportsF10Commands());
                    Assert.Equal(-1, connection.MekmMasterEntry.MekmDbId);
                    // The first try was answered, so no retries were counted, yet the measured
                    // duration is still above zero.
                    Assert.Equal(0, connection.RetriesNeededForLastCommand);
                    Assert.True(connection.DurationOfLastCommand > TimeSpan.Zero);
                }
                // Setting the type before a new connection is made means ObdarioInit reads it
                // fresh. This type is refused with NotSupportedException rather than initialised.
                device.Device.HybridType = 71;
                using (var connection = new HybridConnection(Connect()))
                    Assert.Throws<NotSupportedException>(() => connection.ObdarioInit());
            }
        }

        [Fact]
        public void StatusIsReadWithTheLengthTheModuleVersionAsksFor()
        {
            // Each triple is hybrid type, hybrid version and the expected status length in bytes.
            // For example, type 68 with version 0x50 yields a 2-byte status, and type 70 with
            // version 0x20 yields 16 bytes. A new TestDevice per case keeps settings from carrying
            // over between cases.
            foreach (var version in new[] { new byte[] { 68, 0x50, 2 }, new byte[] { 69, 0x20, 3 }, new byte[] { 70, 0x20, 16 } })
            {
                using (var device = new TestDevice())
                {
                    device.Device.HybridType = version[0];
                    device.Device.HybridVersion = version[1];
                    using (var connection = Hybrid())
                    {
                        var status = connection.GetExtendedModuleStatus();
                        Assert.Equal(version[2], status.RawData.Length);
                        Assert.False(status.ModuleStatus.IsCrash);
                        // Only the 16-byte status carries a CurrentTime. The shorter ones leave it
                        // null.
                        Assert.Equal(version[2] == 16, status.CurrentTime != null);
                    }
                }
            }
        }

        [Fact]
        public void RelaisLedStatusAddressAndSpecialCommandsReachTheModule()
        {
            using (new TestDevice())
            using (var connection = Hybrid())
            {
                // Every value written here is read back below. The raw status byte comes back as
                // 0x45, the final true comes back as RepairMode, and Format2 comes back as
                // StatusAddress 2.
                connection.SetRelaisAndLed(new ModuleStatus(0x45), CrashAndLedStatus.ActiveFlash, BatteryState.LoginPossible, true);
                connection.SetStatusAddress(DataOutputFormat.Format2);
                var status = connection.GetExtendedModuleStatus();
                Assert.Equal(0x45, (byte)status.ModuleStatus.RawStatus);
                Assert.Equal(CrashAndLedStatus.ActiveFlash, status.CrashAndLedStatus);
                Assert.Equal(BatteryState.LoginPossible, status.Battery);
                Assert.True(status.RepairMode);
                Assert.Equal(2, status.StatusAddress);
                // The overload without the repair flag is refused with NotSupportedException on
                // this module, even though the four-argument call above succeeded.
                Assert.Throws<NotSupportedException>(() => connection.SetRelaisAndLed(new ModuleStatus(0x45), CrashAndLedStatus.ActiveFlash, BatteryState.LoginPossible));

                // These four calls are checked only for completing without an exception. Unlike
                // MoveModule, the address change goes through this same connection, and the
                // connection still reaches the module at 0x4444 afterwards.
                connection.SpecialFunction(SpecialFunctionRequest.Led1);
                connection.SetOfflineTimer(1, 2, 3);
                connection.ResetHybrid();
                connection.ProgramModuleAddress(0x4444);
                Assert.Equal(0x4444u, connection.GetModuleAddress());
            }
        }

        [Fact]
        public void ClockIsSetReadAndCompared()
        {
            using (new TestDevice())
            using (var connection = Hybrid())
            {
                var time = new DateTime(2031, 2, 3, 4, 5, 6);
                // The module clock keeps running from the time it was set to. Both the read-back
                // and ReadClockTimeDiff may therefore be up to 2 seconds ahead, but never behind.
                connection.SetClock(time);
                Assert.InRange((connection.ReadClock() - time).TotalSeconds, 0, 2);
                Assert.InRange(connection.ReadClockTimeDiff(time), 0, 2);
            }
        }

        [Fact]
        public void EepromCellsReadBackWhatWasWritten()
        {
            using (new TestDevice())
            using (var connection = Hybrid())
            {
                // Writes a 7-byte cell at EEPROM address 500. ReadConfigData on the same address
                // returns the same seven bytes.
                connection.WriteEEPromData7Byte(500, new byte[] { 1, 2, 3, 4, 5, 6, 7 });
                Assert.Equal(new byte[] { 1, 2, 3, 4, 5, 6, 7 }, connection.ReadConfigData(500));

                var expires = new DateTime(2030, 1, 2, 3, 4, 0);
                // Only the transponder number and the expiry date are checked on read-back. The
                // two flags and the zero are passed but not verified.
                connection.WriteEEPromData12ByteTransponder(10, 123456789, true, false, 0, expires);
                var entry = connection.ReadLogEntryFromEEProm(10);
                Assert.Equal(123456789, entry.Transponder);
                Assert.Equal(expires, entry.Date);
                // Cell 11 gets an explicit end marker, while cell 12 was never written. Cell 12
                // still reads as an end marker, which is how a fresh device's unwritten log cells
                // read.
                connection.WriteEEPromData12ByteEndmarker(11, expires);
                Assert.True(connection.ReadLogEntryFromEEProm(11).IsEndMarker());
                Assert.True(connection.ReadLogEntryFromEEProm(12).IsEndMarker());

                var master = new MekmMasterEntry { MekmDbId = 77, UpdateNr = 3, UpdateTimestamp = expires };
                connection.WriteMekmMaster(master);
                Assert.Equal(master, connection.ReadMekmMaster());
                // A negative id has to survive the round trip as well, not just the positive 77.
                master.MekmDbId = -2;
                connection.WriteMekmMaster(master);
                Assert.Equal(master, connection.ReadMekmMaster());
            }
        }

        [Fact]
        public void ConfigBlocksAndMemoryPartition()
        {
            using (new TestDevice())
            using (var connection = Hybrid())
            {
                // On this device, block 0 points block 1 at 8000.
                var block0 = connection.ReadConfigBlock0();
                Assert.Equal(8000, block0.ConfigBlock1Address);
                connection.WriteConfigBlock1(block0.ConfigBlock1Address, new ConfigBlock1 { WaitEmergencyTime = 9, MasterCount = 20 });
                // Block 2 is written and read with the same base address as block 1.
                connection.WriteConfigBlock2(block0.ConfigBlock1Address, new ConfigBlock2 { HighestTransponderEntry = 1500, LogbookLength = 100, LogbookPointer = 7 });
                Assert.Equal(9, connection.ReadConfigBlock1(8000).WaitEmergencyTime);
                Assert.Equal(1500, connection.ReadConfigBlock2(8000).HighestTransponderEntry);

                // UpperTransponderBound reflects the HighestTransponderEntry of 1500 written just
                // above. OldestAndNextLogEntryPos is what the device reports (4), not the
                // LogbookPointer of 7 written into block 2.
                var partition = connection.ReadMemoryPartiton();
                Assert.Equal(1500, partition.UpperTransponderBound);
                Assert.Equal(4, partition.OldestAndNextLogEntryPos);
            }
        }

        [Fact]
        public void ClearCrashLogsInFlashWhichIsReadCachedVerifiedAndErased()
        {
            using (var device = new TestDevice())
            using (var connection = Hybrid())
            {
                // Sending the crash check straight to the device's CS3 handler, bypassing the
                // connection, sets the crash bit seen in the module status.
                device.Device.Cs3.Handle("CheckCrashSignal;");
                Assert.True(connection.GetModuleStatus().IsCrash);
                Assert.Equal(4, connection.ReadConfigFromFlash());
                connection.ClearCrash();
                Assert.False(connection.GetModuleStatus().IsCrash);

                // Without forceRead, the value cached by the earlier call comes back again (4).
                // Only forceRead with verifyRead fetches what the flash holds after ClearCrash,
                // which is 5.
                Assert.Equal(4, connection.ReadConfigFromFlash());
                Assert.Equal(5, connection.ReadConfigFromFlash(forceRead: true, verifyRead: true));
                Assert.Equal(4711, connection.ReadLogEntryFromFlash(4).Transponder);

                Assert.True(connection.EraseFlash());
                // forceRead is needed here too; otherwise entry 4 could come from the cache filled
                // before the erase.
                Assert.True(connection.ReadLogEntryFromFlash(4, forceRead: true).IsEndMarker());
            }
        }

        [Fact]
        public void TimersAndCountersReadBackWithTheirState()
        {
            using (new TestDevice())
            using (var connection = Hybrid())
            {
                var events = new EventsTimerConfiguration { EventMode = EventsTimerMode.RecordEvent1On, Event1HystOn = 5, Event2HystOff = 9 };
                connection.WriteEventsTimer(events);
                // The timer configuration is compared by its Payload bytes rather than by its
                // individual properties.
                Assert.Equal(events.Payload, connection.ReadEventsTimer().Payload);

                connection.WriteBtrCount(15);
                // 0x123456789A needs more than 32 bits, and it reads back unchanged.
                connection.WriteEffBtrCount(0x123456789A);
                Assert.Equal(15, connection.ReadBtrCount());
                Assert.Equal(0x123456789A, connection.ReadEffBtrCount());

                // Of the three durations, the second (20) comes back as AlarmDuration. With these
                // values, the device reports WarningActive.
                connection.WriteMaintenanceTimerDuration(MaintenanceTimerType.Bhz, 10, 20, 30);
                var durations = connection.ReadMaintenanceTimerDuration(MaintenanceTimerType.Bhz);
                Assert.Equal(20, durations.AlarmDuration);
                Assert.Equal(MaintenanceTimerState.WarningActive, durations.State);

                // The times are built from the module's own clock, not the PC's. That way, the due
                // time two days ahead is two days ahead on the module as well.
                var now = connection.ReadClock();
                connection.WriteMaintenanceTimerTime(now.AddDays(-1), now.AddDays(1), now.AddDays(2));
                var times = connection.ReadMaintenanceTimerTime();
                Assert.Equal(now.AddDays(2), times.DueTime);
                Assert.Equal(MaintenanceTimerState.WarningActive, times.State);

                // Both the five- and the six-value overloads are only checked for completing
                // without an exception.
                connection.WriteDmTimes(1, 2, 3, 4, 5);
                connection.WriteDmTimes(1, 2, 3, 4, 5, 6);
            }
        }

        [Fact]
        public void UsageCounterIsWrittenThroughATemporaryAddressWhereTheModuleNeedsIt()
        {
            using (var device = new TestDevice())
            {
                // With version 0x10, the usage counter is written through a temporary address.
                // After the write, the device and the connection are both back at 0x1234.
                device.Device.HybridVersion = 0x10;
                using (var connection = Hybrid())
                {
                    connection.WriteBtrCount(4242);
                    Assert.Equal(0x1234u, connection.ModuleAddress);
                    Assert.Equal(0x1234, device.Device.Address);
                    Assert.Equal(4242, connection.ReadBtrCount());

                    // A write that the module does not answer still moves it back to its own address.
                    device.Device.Unanswered = MEKCommand.WriteEffUsageTime;
                    connection.ReadTimeout = 300;
                    Assert.ThrowsAny<ObdarioIOException>(() => connection.WriteEffBtrCount(1));
                    Assert.Equal(0x1234, device.Device.Address);
                    Assert.Equal(0x1234u, connection.ModuleAddress);
                }
            }
        }

        [Fact]
        public void AFailedTryIsRetried()
        {
            // Port 0 lets the system pick a free port, which Connect reads back from
            // LocalEndpoint.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // The hand-written module reads the first 6-byte command and never answers it, so the
            // first try times out. It answers the second command with that command's six bytes,
            // the two data bytes 0x12 0x34, and a checksum from HybridProtocol.Checksum starting
            // at index 1. That single retry yields the 0x1234 address and a retry count of 1.
            var module = new Thread(() =>
            {
                using (var client = listener.AcceptTcpClient())
                {
                    var stream = client.GetStream();
                    var frame = new byte[9];
                    stream.Read(frame, 0, 6);
                    stream.Read(frame, 0, 6);
                    frame[6] = 0x12;
                    frame[7] = 0x34;
                    frame[8] = HybridProtocol.Checksum(frame, 1, 7);
                    stream.Write(frame, 0, 9);
                    // Keeps the socket open for a while after the reply, so that a closed
                    // connection does not interfere while the reply is read.
                    Thread.Sleep(500);
                }
            });
            module.Start();
            using (var connection = new HybridConnection(Connect(((IPEndPoint)listener.LocalEndpoint).Port)) { ReadTimeout = 300 })
            {
                Assert.Equal(0x1234u, connection.GetModuleAddress());
                Assert.Equal(1, connection.RetriesNeededForLastCommand);
                Assert.True(connection.DurationOfLastCommand > TimeSpan.FromMilliseconds(600));
            }
            // Join waits until the module thread has finished before the listener is stopped.
            module.Join();
            listener.Stop();
        }

        [Fact]
        public void TimeoutAnalysisTellsAnotherModuleFromAnUnsupportedCommand()
        {
            using (new TestDevice())
            using (var connection = Hybrid())
            {
                connection.ReadTimeout = 300;
                // This hand-built command goes to the module's real address but is not answered by
                // the device. The timeout analysis therefore finds the module still present and
                // reports CommandNotSupportedException.
                var unknown = HybridProtocol.CreateCommand(MEKCommand.GetFlashChecksum, 7, connection.ModuleAddress, null);
                Assert.Throws<CommandNotSupportedException>(() => connection.SendRawCommand(unknown));

                // After another connection moves the module to 0x2222, the old address no longer
                // answers, and the same analysis reports ModuleChangedException instead.
                MoveModule(0x2222);
                Assert.Throws<ModuleChangedException>(() => connection.ReadClock());
            }
        }

        [Fact]
        public void AutoHoldKeepsAskingAndReportsALostModule()
        {
            using (new TestDevice())
            using (var connection = Hybrid())
            {
                var lost = new ManualResetEventSlim();
                connection.ModuleLost += (sender, e) => lost.Set();
                // Hold commands start after HoldAfter and repeat at HoldCommandFrequency. During
                // the 700 ms wait they run several times against the unchanged module without
                // ModuleLost firing.
                connection.HoldAfter = 200;
                connection.HoldCommandFrequency = 50;
                connection.AutoHoldMode = HoldMode.GetModuleAddress;
                Thread.Sleep(700);
                Assert.False(lost.IsSet);
                // Once the module is moved, the next hold command finds no module at the old
                // address, and ModuleLost must fire within 3 seconds.
                MoveModule(0x3333);
                Assert.True(lost.Wait(3000));
                // Switches auto-hold off again before the connection is disposed.
                connection.AutoHoldMode = HoldMode.Off;
            }
        }

        [Fact]
        public void AccStatusComesFromTheModuleAndANakThrows()
        {
            using (new TestDevice())
            using (var acc = new AccConnection(Connect()))
            {
                // The status gives the same version and address that HybridConnection reads during
                // init.
                acc.ObdarioInit();
                var status = acc.AccGetStatus();
                Assert.Equal("F-20", status.Version);
                Assert.Equal(0x1234u, status.ModuleAddress);
                Assert.Equal(0x62, status.EkStatus);
                // The device rejects this unknown ACC command with a NAK, which surfaces as
                // AccNAKException.
                Assert.Throws<AccNAKException>(() => acc.SendRawAccCommandWithDetachedResponse("Foo;"));
            }
        }

        [Fact]
        public void Cs3CallsReadModuleStatusInfoProfileAndTeach()
        {
            using (var device = new TestDevice())
            using (var io = new IoControllerConnection(Connect()))
            {
                // Profile 2 is set up directly on the device's CS3 handler so the reads below have
                // known content. X:35 comes back as the flag set asserted below, C3 comes back as
                // Class3, and Para2 is never set, so XQ stays 0.
                device.Device.Cs3.Handle("SetPara1:P:2;S:5;X:35;Y:5;Z:5;M:1;V:1;C1:1|2|3|4|5;C2:6|7|8|9|10;C3:11|12|13|14|15;CO:1|2|3|1|2;");
                device.Device.Cs3.Handle("SetText:P:2;TEXT:Second;");
                Assert.Equal("000004660 / DLFTCS3B 1.0.1", io.Cs3ReadModuleID());
                Assert.StartsWith("OK:[Profile 1", io.Cs3ReadStatus());

                var profile = io.Cs3ReadProfile(2);
                Assert.Equal("Second", profile.TeachText);
                Assert.Equal(ChannelFlags.Active | ChannelFlags.AddToSum | ChannelFlags.AndVib | ChannelFlags.ForMaxTeach, profile.Para1.X);
                Assert.Equal(new[] { 11, 12, 13, 14, 15 }, profile.Para1.Class3);
                Assert.Equal(0, profile.Para2.XQ);

                var time = new DateTime(2030, 5, 6, 7, 8, 9);
                io.Cs3SetClock(time);
                // Teaching runs for at least 1.1 seconds, so the reported TeachDuration is at
                // least one second. The module time has to lie within 5 seconds after the time
                // set.
                io.Cs3StartTeach(2);
                Thread.Sleep(1100);
                io.Cs3StopTeach(2);
                var info = io.Cs3ReadInfo();
                Assert.Equal(2, info.Profile);
                Assert.InRange((info.ModuleTime - time).TotalSeconds, 0, 5);
                Assert.True(info.TeachDuration >= TimeSpan.FromSeconds(1));
            }
        }

        [Fact]
        public void Cs3LogbookIsReadEntryByEntry()
        {
            using (new TestDevice())
            using (var io = new IoControllerConnection(Connect()))
            {
                var from = new DateTime(2000, 1, 1);
                var to = new DateTime(2099, 12, 31);
                // With no crash logged yet, both the range read and the last-entry read return
                // null.
                Assert.Null(io.Cs3ReadLogEntries(from, to, 10));
                Assert.Null(io.Cs3ReadLastLogEntry());

                // Two crash signals make two log entries. Read with a limit of 10, the first entry
                // reports HasNext and the second does not. Read with a limit of 1, the first entry
                // reports no next entry even though two exist.
                io.Cs3TriggerCrashSignal();
                io.Cs3TriggerCrashSignal();
                Assert.True(io.Cs3ReadLogEntries(from, to, 10).HasNext);
                var last = io.Cs3ReadNextLogEntry();
                Assert.False(last.HasNext);
                Assert.NotNull(last.Date);
                Assert.False(io.Cs3ReadLogEntries(from, to, 1).HasNext);
                Assert.StartsWith("N:0;", io.Cs3ReadLastLogEntry());
                // The N:2 in the history statistics counts the two signals triggered above.
                Assert.Equal("HistStat:V:1;N:2;", io.Cs3ReadHistStat(1));
            }
        }

        [Fact]
        public void IfCommandsWorkWithoutEchoAndANegativeIfStatThrows()
        {
            // The device's echo is turned off and EchoExpected is false, so the connection reads
            // the response without waiting for an echo. A negative IfStat reply to the Ext
            // endpoint surfaces as IOException.
            using (new TestDevice(false))
            using (var io = new IoControllerConnection(Connect()) { EchoExpected = false })
            {
                Assert.StartsWith("000004660", io.Cs3ReadModuleID());
                Assert.Throws<IOException>(() => io.SendRawIfCommandWithDetachedResponse(IfEndpoints.Ext, 1, "GetInfo;"));
            }
        }

        [Fact]
        public void LinesAreReadOverASocket()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            using (var connection = new StreamConnection(Connect(((IPEndPoint)listener.LocalEndpoint).Port)))
            using (var controller = listener.AcceptTcpClient())
            {
                // The stream mixes \r\n and \n\r line ends and contains a blank line. ReadLine
                // returns "hello" without its terminator, and ReadNextNonEmptyLine skips the blank
                // line to return CS-III.
                var text = Encoding.ASCII.GetBytes("hello\r\n\r\nCS-III\r\nprepared [ServiceMode ON] do pin\n\rServiceMode ON\n\r");
                controller.GetStream().Write(text, 0, text.Length);
                Assert.Equal("hello", connection.ReadLine());
                Assert.Equal("CS-III", connection.ReadNextNonEmptyLine());
                // The first "ServiceMode ON" is followed by "]" rather than \n\r, so it does not
                // match. WaitFor returns everything up to and including the final "ServiceMode
                // ON\n\r".
                Assert.EndsWith("ServiceMode ON\n\r", connection.WaitFor("ServiceMode ON\n\r"));
                // Text that never arrives makes WaitFor throw ResponseTimeoutException after 200
                // ms.
                Assert.Throws<ResponseTimeoutException>(() => connection.WaitFor("ServiceMode OFF", 200));
            }
            listener.Stop();
        }
    }
}
