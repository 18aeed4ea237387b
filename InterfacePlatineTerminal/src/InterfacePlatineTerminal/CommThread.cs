/*
 * Runs a background worker that sends queued command bytes through a port supplied by a subclass,
 * and turns received bytes into framed packets or text events. Start creates a thread that opens
 * the port and writes queued commands, one per 50 ms, until Stop interrupts it. It then closes the
 * port and raises ThreadFinished. Received bytes sit in inBuffer/inBufferPos and are consumed by
 * ParsePacket. The timeout callback takes inBufferLock before it throws away an unfinished
 * response.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using OBRELIA.Obdario.Hybrid;

namespace InterfacePlatineTerminal
{
    class DebugEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    class AsciiReceivedEventArgs : EventArgs
    {
        public string Data { get; set; }
    }

    class PacketReceivedEventArgs : EventArgs
    {
        public byte[] Message { get; set; }
        public bool ChecksumValid { get; set; }
    }

    abstract class CommThread
    {
        private ASCIIEncoding encoding = new ASCIIEncoding();
        private Thread workThread = null;
        private Queue<byte[]> commandQueue = new Queue<byte[]>();

        /// <summary>
        /// Made with the callback-only Timer constructor, so it does not fire until a Change call
        /// arms it.
        /// </summary>
        protected Timer timeoutTimer;
        /// <summary>
        /// ParsePacket replaces this array with a new one of the same length, so its size stays
        /// 512.
        /// </summary>
        protected byte[] inBuffer = new byte[512];
        protected int inBufferPos = 0;
        /// <summary>
        /// Guards inBuffer and inBufferPos between the receive path and the timeout timer. It is
        /// a fixed object because ParsePacket swaps inBuffer.
        /// </summary>
        protected readonly object inBufferLock = new object();

        public uint ModuleAddress { get; set; }
        public byte ModuleVersion { get; set; }

        protected abstract void InitPort();
        protected abstract void ExitPort();
        protected abstract void Write(byte[] buffer);

        public event EventHandler<PacketReceivedEventArgs> PacketReceived;
        public event EventHandler<AsciiReceivedEventArgs> AsciiReceived;
        public event EventHandler<DebugEventArgs> Debug;
        public event EventHandler ThreadFinished;

        public CommThread()
        {
            ModuleAddress = 0;
            ModuleVersion = 0x60;

            timeoutTimer = new Timer(timTimeout_Timer);
        }

        public void Start()
        {
            // Work sets workThread back to null when it ends, so Start can create a new thread
            // after a previous one has finished.
            if (workThread == null)
            {
                workThread = new Thread(Work);
                workThread.Start();
            }
        }

        public void Stop()
        {
            if (workThread != null)
            {
                // The interrupt raises ThreadInterruptedException at the worker's next Sleep,
                // which the catch in Work swallows before the finally closes the port.
                workThread.Interrupt();
            }
        }

        public void SendCommand(byte[] command)
        {
            lock (commandQueue)
            {
                commandQueue.Enqueue(command);
            }
        }

        void Work()
        {
            try
            {
                InitPort();

                inBufferPos = 0;
                while (true)
                {
                    byte[] commandBytes = null;
                    lock (commandQueue)
                    {
                        if (commandQueue.Count > 0)
                        {
                            commandBytes = commandQueue.Dequeue();
                        }
                    }

                    if (commandBytes != null)
                    {
                        Write(commandBytes);
                    }

                    // Limits sending to at most one queued command per 50 ms, and is where a Stop
                    // interrupt normally lands.
                    Thread.Sleep(50);
                }
            }
            catch (ThreadInterruptedException)
            {
                /* Do nothing */
            }
            catch (Exception ex)
            {
                ReportDebug("Exception: {0}", ex.Message);
            }
            finally
            {
                ExitPort();
            }

            try
            {
                // An interrupt that arrives while the thread is not blocked stays pending until
                // the next blocking call; this short sleep absorbs it before ThreadFinished
                // handlers run.
                Thread.Sleep(1);
            }
            catch (ThreadInterruptedException)
            {
                /* Do nothing */
            }

            /* Report end of thread */
            if (ThreadFinished != null)
            {
                // Raised with null instead of an EventArgs instance.
                ThreadFinished(this, null);
            }
            workThread = null;
        }

        /// <summary>
        /// Runs on a thread-pool thread, separate from the worker thread.
        /// </summary>
        void timTimeout_Timer(object state)
        {
            // The same lock as the receive path, so the buffer is not cleared while a read is
            // being parsed.
            lock (inBufferLock)
            {
                if (inBufferPos > 0)
                {
                    var sb = new StringBuilder();
                    for (int i = 0; i < inBufferPos; i++)
                    {
                        // Builds a spaced hex dump, e.g. bytes 42 and 7 give "2A 07 ".
                        sb.AppendFormat("{0:X2} ", inBuffer[i]);
                    }

                    ReportDebug("Discarding incomplete response (timeout):");
                    ReportDebug(sb.ToString());
                    ReportDebug("{0}", encoding.GetString(inBuffer, 0, inBufferPos));

                    inBufferPos = 0;
                }
            }
        }

        /// <summary>
        /// Takes one frame from the front of inBuffer. It returns true when bytes remain, so
        /// callers loop until false. A frame is byte 42, a length byte L of at least 5, then L more
        /// bytes, the last being the checksum. For L = 5 the frame is 7 bytes long.
        /// </summary>
        protected bool ParsePacket()
        {
            if (inBufferPos < 1)
            {
                /* Nothing in buffer, give up */
                return false;
            }

            // Any data not starting with the frame byte is decoded as UTF-8 text and the whole
            // buffer is dropped, which resynchronises on the next read.
            if (inBuffer[0] != 42)
            {
                /* Buffer content not aligned with frame start, report it as text */
                var handler = AsciiReceived;
                if (handler != null)
                {
                    handler(this, new AsciiReceivedEventArgs()
                    {
                        Data = Encoding.UTF8.GetString(inBuffer, 0, inBufferPos)
                    });
                }
                inBufferPos = 0;

                return false;
            }

            if (inBufferPos < 2)
            {
                /* Request too small to continue, give up (not enough data available) */
                return false;
            }

            if (inBuffer[1] < 5)
            {
                /* Invalid length byte received, give up (resync) */
                ReportDebug("Invalid length byte: {0:X2} {1:X2} ... ({2} bytes omitted)", inBuffer[0], inBuffer[1], inBufferPos - 2);
                inBufferPos = 0;

                return false;
            }

            /* Correct request received? */
            int requestLength = inBuffer[1] + 2;
            // A partial frame stays in the buffer, and false tells the caller to wait for more
            // bytes.
            if (inBufferPos < requestLength)
            {
                /* Request not complete, give up (wait for more bytes) */
                return false;
            }

            /* Extract request from in buffer */
            byte[] message = new byte[requestLength];
            Array.Copy(inBuffer, message, requestLength);

            /* Shift buffer */
            byte[] newBuffer = new byte[inBuffer.Length];
            // Moves the leftover bytes to the front. With inBufferPos 10 and requestLength 7,
            // three bytes remain at index 0 and inBufferPos becomes 3.
            Array.Copy(inBuffer, requestLength, newBuffer, 0, inBuffer.Length - requestLength);
            inBufferPos -= requestLength;
            inBuffer = newBuffer;

            /* Compute checksum */
            byte[] body = new byte[requestLength - 1];
            // Copies every byte except the trailing checksum. For requestLength 7, Checksum then
            // gets offset 1 and count 5, which skips the start byte.
            Array.Copy(message, body, requestLength - 1);

            /* Check checksum */
            var checksum = HybridProtocol.Checksum(body, 1, requestLength - 2);
            var checksumValid = checksum == message[requestLength - 1];

            /* Report packet */
            {
                var handler = PacketReceived;
                if (handler != null)
                {
                    handler(this, new PacketReceivedEventArgs()
                    {
                        Message = message,
                        ChecksumValid = checksumValid
                    });
                }
            }

            /* Continue parsing if data remains */
            return (inBufferPos > 0);
        }

        /// <summary>
        /// The string is only formatted when a Debug handler is attached. Callers must escape
        /// literal braces in format.
        /// </summary>
        protected void ReportDebug(string format, params object[] args)
        {
            var handler = Debug;
            if (handler != null)
            {
                handler(this, new DebugEventArgs() { Message = string.Format(format, args) });
            }
        }
    }
}
