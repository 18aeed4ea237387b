/*
 * Tests that TcpClientThread, pointed at a loopback listener, sends a command to the wire
 * unchanged and splits two reply frames sent in one write into two PacketReceived events. The
 * second event has ChecksumValid false.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using OBRELIA.Obdario.Hybrid;
using Xunit;

namespace InterfacePlatineTerminal.Tests
{
    public class CommThreadTests
    {
        [Fact]
        public void TcpClientThreadSplitsTwoFramesOfOneReadAndFlagsABadChecksum()
        {
            // Port 0 lets the system pick a free port, which the thread then reads from
            // LocalEndpoint.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var thread = new TcpClientThread { HostName = "127.0.0.1", Port = ((IPEndPoint)listener.LocalEndpoint).Port };
            var packets = new List<PacketReceivedEventArgs>();
            // The count reaches zero only after both frames are raised, and the 5-second Wait
            // turns a missing frame into a failure instead of a hang.
            var received = new CountdownEvent(2);
            // The handler runs on the thread's own receive thread, so the list is locked.
            thread.PacketReceived += (s, e) => { lock (packets) packets.Add(e); received.Signal(); };
            thread.Start();
            try
            {
                using (var server = listener.AcceptTcpClient())
                {
                    // The reply follows the command, as on the wire: by then the thread has reset its buffer.
                    var command = HybridProtocol.BuildGetModuleAddressCommand();
                    thread.SendCommand(command);
                    var sent = new byte[command.Length];
                    // A single Read may return fewer bytes than asked, so reading repeats until
                    // the whole command has arrived.
                    for (int n = 0; n < sent.Length; )
                        n += server.GetStream().Read(sent, n, sent.Length - n);
                    Assert.Equal(command, sent);
                    // Address reply: the echoed command, address 1234, checksum over the frame.
                    var good = new byte[] { 0x2A, 0x07, 0x00, 0x00, 0x7A, 0x00, 0x12, 0x34, 0x00 };
                    // The checksum covers indices 1 to 7, leaving out the leading 0x2A and its own
                    // slot at index 8.
                    good[8] = HybridProtocol.Checksum(good, 1, 7);
                    var bad = (byte[])good.Clone();
                    // XOR with 0xFF flips every bit, so the bad byte differs from the good one
                    // whatever the checksum is.
                    bad[8] ^= 0xFF;
                    var both = new byte[good.Length + bad.Length];
                    good.CopyTo(both, 0);
                    bad.CopyTo(both, good.Length);
                    server.GetStream().Write(both, 0, both.Length);

                    Assert.True(received.Wait(5000));
                    Assert.Equal(good, packets[0].Message);
                    Assert.True(packets[0].ChecksumValid);
                    Assert.Equal(bad, packets[1].Message);
                    Assert.False(packets[1].ChecksumValid);
                }
            }
            finally
            {
                // Stopping both in finally keeps a failed assertion from leaving the thread or the
                // port open for later tests.
                thread.Stop();
                listener.Stop();
            }
        }
    }
}
