// Stand-in for the hardware: the Hybrid module's state and its answers to the framed protocol.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using OBRELIA.Obdario.Hybrid;
using OBRELIA.Util.Logging;

namespace ObdarioDevice
{
    public class Device
    {
        public ushort Address = 0x1234;
        public byte HybridType = 70;
        public byte HybridVersion = 0x20;
        public bool Echo = true;
        /// <summary>A command the device takes in but does not answer, as a module that misses it.</summary>
        public MEKCommand? Unanswered;

        byte status = (byte)(StatusBits.NotCrash | StatusBits.NotSeat | StatusBits.LedGreen);
        byte statusAddress;
        byte crashAndLed;
        byte battery;
        bool repairMode;
        TimeSpan clockOffset = TimeSpan.Zero;
        long usageTime, effUsageTime;
        byte[] eventsTimer = new byte[12];
        readonly Dictionary<MaintenanceTimerType, byte[]> maintenanceTimers = new Dictionary<MaintenanceTimerType, byte[]>();
        readonly Dictionary<int, byte[]> eeprom7 = new Dictionary<int, byte[]>();
        readonly Dictionary<int, byte[]> eeprom12 = new Dictionary<int, byte[]>();
        readonly Dictionary<int, byte[]> flash = new Dictionary<int, byte[]>();
        public readonly Cs3 Cs3;

        public Device()
        {
            Cs3 = new Cs3(this);
            // Cell 0 holds the module's own transponder; 0xFFFF config block 0 points block 1 to
            // cell 8000 with 3 config blocks; block 2 (cell 7999) allows 999 transponders.
            eeprom7[0] = MEKConverter.ConvertTransponderToTrData(4711, false, true);
            eeprom7[0xFFFF] = new byte[] { 0x1F, 0x40, 3, 0x1F, 0x3C, 0, 0 };
            eeprom7[8000] = new byte[] { 5, 3, 2, 0, 10, 0, 0 };
            eeprom7[7999] = new byte[] { 0x03, 0xE7, 0x1B, 0x55, 0, 0, 0 };
            EraseFlashMemory();
        }

        public DateTime Now { get { return DateTime.Now + clockOffset; } }

        public void Serve(TcpClient client)
        {
            using (client)
            {
                var stream = client.GetStream();
                try
                {
                    byte[] command;
                    while ((command = ReadCommand(stream)) != null)
                    {
                        var replies = new List<byte[]>();
                        lock (this)
                        {
                            Handle(command, replies);
                        }
                        for (int i = 0; i < replies.Count; i++)
                        {
                            // The first reply continues the command's frame: without echo only the
                            // bytes behind the command go out.
                            var bytes = i == 0 && !Echo ? replies[0].Skip(command.Length).ToArray() : replies[i];
                            Console.WriteLine("> " + LogHelper.BytesToHexString(bytes));
                            stream.Write(bytes, 0, bytes.Length);
                        }
                    }
                }
                catch (IOException)
                {
                }
            }
            Console.WriteLine("Client gone");
        }

        /// <summary>
        /// Reads one command frame; null when the client has closed. Frames with an unknown
        /// command or a wrong checksum are printed and dropped.
        /// </summary>
        byte[] ReadCommand(Stream stream)
        {
            while (true)
            {
                int start = stream.ReadByte();
                if (start < 0) return null;
                if (start != 0x2A)
                {
                    Console.WriteLine("< skipped {0:X2}", start);
                    continue;
                }
                var header = new byte[5];
                header[0] = 0x2A;
                if (!ReadExact(stream, header, 1, 4)) return null;
                int payload = PayloadLength((MEKCommand)header[4], header[1]);
                if (payload < 0)
                {
                    Thread.Sleep(50);
                    var rest = new byte[512];
                    int n = ((NetworkStream)stream).DataAvailable ? stream.Read(rest, 0, rest.Length) : 0;
                    Console.WriteLine("< {0} {1} (unknown command, no answer)", LogHelper.BytesToHexString(header), LogHelper.BytesToHexString(rest, 0, n));
                    continue;
                }
                var frame = new byte[5 + payload + 1];
                header.CopyTo(frame, 0);
                if (!ReadExact(stream, frame, 5, payload + 1)) return null;
                Console.WriteLine("< " + LogHelper.BytesToHexString(frame));
                if (HybridProtocol.Checksum(frame, 1, frame.Length - 2) != frame[frame.Length - 1])
                {
                    Console.WriteLine("  wrong checksum, no answer");
                    continue;
                }
                return frame;
            }
        }

        static bool ReadExact(Stream stream, byte[] buffer, int offset, int count)
        {
            while (count > 0)
            {
                int n = stream.Read(buffer, offset, count);
                if (n <= 0) return false;
                offset += n;
                count -= n;
            }
            return true;
        }

        /// <summary>
        /// The payload a command carries, from its code and length byte; -1 for a code this
        /// module does not know.
        /// </summary>
        static int PayloadLength(MEKCommand command, int lengthByte)
        {
            switch (command)
            {
                case MEKCommand.GetVersion:
                case MEKCommand.GetModuleAddress:
                case MEKCommand.GetModuleStatus:
                case MEKCommand.ReadClock:
                case MEKCommand.ReadEventsTimer:
                case MEKCommand.ReadUsageTime:
                case MEKCommand.ReadEffUsageTime:
                    return 0;
                case MEKCommand.ReadMaintenanceTimer:
                    return 1;
                case MEKCommand.ReadFlash:
                case MEKCommand.EraseFlash:
                case MEKCommand.ReadEEProm7Byte:
                case MEKCommand.ReadEEProm12Byte:
                    return 2;
                case MEKCommand.AccCommand:
                case MEKCommand.IfCommand:
                    return lengthByte - 6;
                case MEKCommand.WriteDmTime:
                    return lengthByte == 18 ? 12 : lengthByte - 5;
                case MEKCommand.SpecialFunction:
                case MEKCommand.SetStatusAddress:
                case MEKCommand.ModuleReset:
                case MEKCommand.SetOfflineTimer:
                case MEKCommand.SetRelaisAnsLed:
                case MEKCommand.ProgramModuleAddress:
                case MEKCommand.WriteEEProm7Byte:
                case MEKCommand.WriteEEProm12Byte:
                case MEKCommand.WriteMaintenanceTimer:
                case MEKCommand.WriteEventsTimer:
                case MEKCommand.SetClock:
                case MEKCommand.ClearCrash:
                case MEKCommand.WriteUsageTime:
                case MEKCommand.WriteEffUsageTime:
                    return lengthByte - 5;
                default:
                    return -1;
            }
        }

        void Handle(byte[] command, List<byte[]> replies)
        {
            int address = command[2] * 256 + command[3];
            if (address != Address && address != 0)
            {
                Console.WriteLine("  for module {0:X4}, not for {1:X4}", address, Address);
                return;
            }
            var cmd = (MEKCommand)command[4];
            if (cmd == Unanswered) return;
            var p = command.Skip(5).Take(command.Length - 6).ToArray();
            // The answer fills the frame to the length byte + 2 (HybridConnection's WriteDmTime
            // workaround: one byte less for length byte 18).
            int total = cmd == MEKCommand.WriteDmTime && command[1] == 18 ? 19 : command[1] + 2;
            byte[] body = new byte[0];
            var after = new List<byte[]>();
            switch (cmd)
            {
                case MEKCommand.GetVersion: body = new[] { HybridType, HybridVersion }; break;
                case MEKCommand.GetModuleAddress: body = new[] { (byte)(Address >> 8), (byte)Address }; break;
                case MEKCommand.SpecialFunction: break;
                case MEKCommand.SetStatusAddress: statusAddress = p[0]; break;
                case MEKCommand.ModuleReset: break;
                case MEKCommand.SetOfflineTimer: break;
                case MEKCommand.GetModuleStatus: body = StatusBlock().Take(total - command.Length - 1).ToArray(); break;
                case MEKCommand.SetRelaisAnsLed:
                    status = p[0];
                    crashAndLed = p[1];
                    if (p.Length == 16)
                    {
                        battery = p[2];
                        repairMode = (p[5] & 1) != 0;
                    }
                    break;
                case MEKCommand.AccCommand:
                    bool hold = Encoding.ASCII.GetString(p) == "HoldON;";
                    body = new byte[] { (byte)(hold ? 0 : 1) };
                    if (hold)
                        after.Add(Detached(MEKCommand.AccStatus, Encoding.ASCII.GetBytes(string.Format("Ver:{0}-{1:X2};EkNr:{2:X};EkSt:{3:X};", (char)HybridType, HybridVersion, Address, status))));
                    break;
                case MEKCommand.IfCommand:
                    body = new byte[] { (byte)(p[0] == 2 ? 0 : 1) };
                    if (p[0] == 2)
                    {
                        foreach (var reply in Cs3.Handle(Encoding.ASCII.GetString(p, 3, p.Length - 3)))
                        {
                            var text = Encoding.ASCII.GetBytes(reply);
                            after.Add(Detached(MEKCommand.IfResponse, new byte[] { 0, p[0], p[2] }.Concat(text).ToArray()));
                        }
                    }
                    break;
                case MEKCommand.ReadFlash: body = FlashBlock(p[0] * 256 + p[1]); break;
                case MEKCommand.EraseFlash:
                    bool match = p[0] == HybridType && p[1] == HybridVersion;
                    if (match) EraseFlashMemory();
                    body = new byte[] { (byte)(match ? 0 : 1) };
                    break;
                case MEKCommand.ProgramModuleAddress:
                    // Each address byte comes with its two's complement as a check.
                    if ((byte)(p[0] + p[2]) == 0 && (byte)(p[1] + p[3]) == 0)
                        Address = (ushort)(p[0] * 256 + p[1]);
                    break;
                case MEKCommand.ReadEEProm7Byte: body = Cell(eeprom7, p[0] * 256 + p[1], 7); break;
                case MEKCommand.WriteEEProm7Byte: eeprom7[p[0] * 256 + p[1]] = p.Skip(2).ToArray(); break;
                case MEKCommand.ReadEEProm12Byte: body = Cell(eeprom12, p[0] * 256 + p[1], 12); break;
                case MEKCommand.WriteEEProm12Byte: eeprom12[p[0] * 256 + p[1]] = p.Skip(2).ToArray(); break;
                case MEKCommand.ReadMaintenanceTimer: body = MaintenanceTimer((MaintenanceTimerType)p[0]); break;
                case MEKCommand.WriteMaintenanceTimer: maintenanceTimers[(MaintenanceTimerType)p[0]] = p; break;
                case MEKCommand.ReadEventsTimer: body = eventsTimer; break;
                case MEKCommand.WriteEventsTimer: eventsTimer = p; break;
                case MEKCommand.ReadClock: body = MEKConverter.ConvertTimeToEKM(Now); break;
                case MEKCommand.SetClock:
                    var time = MEKConverter.ParseEKMTime(p, 0);
                    if (time != null) clockOffset = time.Value - DateTime.Now;
                    break;
                case MEKCommand.ClearCrash:
                    // Only the module's own transponder (cell 0) clears a crash.
                    if (p.SequenceEqual(Cell(eeprom7, 0, 7)))
                    {
                        status |= (byte)StatusBits.NotCrash;
                        crashAndLed &= unchecked((byte)~(CrashAndLedStatus.ActiveCrashSaved | CrashAndLedStatus.PassiveCrashSaved));
                        WriteFlashLogEntry(p);
                    }
                    break;
                case MEKCommand.WriteDmTime: break;
                case MEKCommand.ReadUsageTime: body = Duration(usageTime); break;
                case MEKCommand.WriteUsageTime: usageTime = MEKConverter.ParseDuration(p, 0, 5); break;
                case MEKCommand.ReadEffUsageTime: body = Duration(effUsageTime); break;
                case MEKCommand.WriteEffUsageTime: effUsageTime = MEKConverter.ParseDuration(p, 0, 5); break;
            }
            var frame = new byte[total];
            command.CopyTo(frame, 0);
            body.CopyTo(frame, command.Length);
            frame[total - 1] = HybridProtocol.Checksum(frame, 1, total - 2);
            replies.Add(frame);
            replies.AddRange(after);
        }

        /// <summary>
        /// A frame the module sends on its own: start byte, length, address, command, body, checksum.
        /// </summary>
        byte[] Detached(MEKCommand command, byte[] body)
        {
            var frame = new byte[6 + body.Length];
            frame[0] = 0x2A;
            frame[1] = (byte)(frame.Length - 2);
            frame[2] = (byte)(Address >> 8);
            frame[3] = (byte)Address;
            frame[4] = (byte)command;
            body.CopyTo(frame, 5);
            frame[frame.Length - 1] = HybridProtocol.Checksum(frame, 1, frame.Length - 2);
            return frame;
        }

        /// <summary>
        /// The 16-byte extended status; shorter status requests get its first bytes.
        /// </summary>
        byte[] StatusBlock()
        {
            var block = new byte[16];
            block[0] = status;
            block[1] = statusAddress;
            block[2] = crashAndLed;
            block[3] = HybridType;
            block[4] = HybridVersion;
            block[5] = (byte)(repairMode ? 1 : 0);
            block[8] = battery;
            block[9] = MaintenanceState(MaintenanceTimerType.Bhz);
            block[10] = MaintenanceState(MaintenanceTimerType.EffBhz);
            block[11] = MaintenanceState(MaintenanceTimerType.Time);
            MEKConverter.ConvertTimeToEKM(Now, block, 12);
            return block;
        }

        static byte[] Cell(Dictionary<int, byte[]> memory, int cell, int size)
        {
            byte[] data;
            return memory.TryGetValue(cell, out data) ? data : Enumerable.Repeat((byte)0xFF, size).ToArray();
        }

        static byte[] Duration(long value)
        {
            var bytes = new byte[5];
            MEKConverter.ConvertDurationToEKM(value, bytes, 0, 5);
            return bytes;
        }

        /// <summary>
        /// Three durations (or times) as written, then the state byte in the last place the
        /// reader looks (byte 15 for durations, byte 12 for times).
        /// </summary>
        byte[] MaintenanceTimer(MaintenanceTimerType timer)
        {
            var body = new byte[16];
            byte[] written;
            if (maintenanceTimers.TryGetValue(timer, out written))
                Array.Copy(written, 1, body, 0, 15);
            body[timer == MaintenanceTimerType.Time ? 12 : 15] = MaintenanceState(timer);
            if (timer == MaintenanceTimerType.Time) body[13] = body[14] = body[15] = 0;
            return body;
        }

        /// <summary>
        /// Which of warning, alarm and due a timer has reached: the usage counters against the
        /// durations, the clock against the times.
        /// </summary>
        byte MaintenanceState(MaintenanceTimerType timer)
        {
            byte[] written;
            if (!maintenanceTimers.TryGetValue(timer, out written)) return 0;
            byte state = 0;
            for (int i = 0; i < 3; i++)
            {
                bool reached;
                if (timer == MaintenanceTimerType.Time)
                {
                    var at = MEKConverter.ParseEKMTime(written, 1 + 4 * i);
                    reached = at != null && Now >= at.Value;
                }
                else
                {
                    long counter = timer == MaintenanceTimerType.Bhz ? usageTime : effUsageTime;
                    reached = counter >= MEKConverter.ParseDuration(written, 1 + 5 * i, 5);
                }
                if (reached) state |= (byte)(1 << i);
            }
            return state;
        }

        byte[] FlashBlock(int blockAddress)
        {
            byte[] block;
            if (!flash.TryGetValue(blockAddress, out block))
                flash[blockAddress] = block = Enumerable.Repeat((byte)0xFF, 64).ToArray();
            return block;
        }

        /// <summary>
        /// Erased flash reads 0xFF; the log pointer in block 0 starts again at position 4.
        /// </summary>
        void EraseFlashMemory()
        {
            flash.Clear();
            SetLogPointer(4);
        }

        void SetLogPointer(int position)
        {
            var block0 = FlashBlock(0);
            block0[0] = (byte)(position >> 8);
            block0[1] = (byte)position;
        }

        /// <summary>
        /// Logs a cleared crash in flash: a 16-byte entry at the log pointer, which then moves on.
        /// </summary>
        void WriteFlashLogEntry(byte[] transponder)
        {
            var block0 = FlashBlock(0);
            int position = block0[0] * 256 + block0[1];
            var entry = FlashBlock(position - position % 4);
            int offset = (position % 4) * 16;
            Array.Copy(transponder, 0, entry, offset + 4, 7);
            entry[offset + 11] = 0;
            MEKConverter.ConvertTimeToEKM(Now, entry, offset + 12);
            SetLogPointer(position + 1);
        }

        /// <summary>
        /// The CS-III reports a crash signal to the module: crash state, relais and red LED.
        /// </summary>
        internal void SignalCrash()
        {
            status = (byte)((status & ~(byte)(StatusBits.NotCrash | StatusBits.LedGreen)) | (byte)(StatusBits.Relais | StatusBits.LedRed));
            crashAndLed |= (byte)(CrashAndLedStatus.ActiveCrashSaved | CrashAndLedStatus.ActiveCrashRelais);
        }
    }
}
