/*
 * Wraps either a connected Socket or a Stream behind one byte-oriented read/write API with a
 * millisecond read timeout, for text-style request/response exchanges. Read is the single
 * primitive behind ReadExact, ReadLine, WaitFor and ClearInBuffer, and it maps socket and stream
 * failures into ConnectionClosedException or ResponseTimeoutException. Higher-level reads carry
 * any partial data in the exception they throw. WaitFor and ClearInBuffer change the shared
 * ReadTimeout for their duration and then restore it. Writes go out immediately, with no batching.
 */
using System;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using log4net;
using OBRELIA.Util.Logging;
using System.IO;
namespace OBRELIA.Obdario.Hybrid
{
    public class StreamConnection : IDisposable
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Exactly one of _stream and _socket is non-null, set by the chosen constructor; Read and
        /// Write branch on Socket being null.
        /// </summary>
        private Stream _stream;
        public Stream Stream { get { return _stream; } private set { _stream = value; } }
        private Socket _socket;
        public Socket Socket { get { return _socket; } private set { _socket = value; } }
        /// <summary>
        /// Milliseconds; each Read call waits at most this long, and ReadExact and ReadLine also
        /// use it as their overall deadline.
        /// </summary>
        private int readTimeout;
        public int ReadTimeout
        {
            get { return readTimeout; }
            set { readTimeout = value; }
        }

        /// <summary>
        /// Used by WriteString and WaitFor; ReadLine ignores it and maps each byte straight to a
        /// char.
        /// </summary>
        protected Encoding encoding = Encoding.ASCII;

        public StreamConnection(Socket socket, Encoding encoding = null)
        {
            Stream = null;
            Socket = socket;
            if (encoding != null)
                this.encoding = encoding;
            try
            {
                // Disabling Nagle sends short commands at once instead of holding them to merge
                // with later writes; failure is only logged.
                Socket.NoDelay = true;
            }
            catch (SocketException e)
            {
                log.Info("Error disabling nagle algorithm", e);
            }
            ReadTimeout = 2000;
        }

        public StreamConnection(Stream stream, Encoding encoding = null)
        {
            Stream = stream;
            Socket = null;
            if (encoding != null)
                this.encoding = encoding;
            ReadTimeout = 2000;
        }

        /// <summary>
        /// Discards whatever input is already waiting, and returns as soon as nothing arrives
        /// within 1 ms.
        /// </summary>
        public void ClearInBuffer()
        {
            int oldReadTimeout = ReadTimeout;
            // A 1 ms timeout makes each read return almost at once, so draining stops when a read
            // returns 0 bytes or throws ObdarioIOException.
            ReadTimeout = 1;
            byte[] buffer = new byte[1024];
            try
            {
                int len;
                do
                {
                    len = this.Read(buffer, 0, 1024);
                }
                while (len > 0);
            }
            catch (ObdarioIOException)
            {
                // ignore
            }
            ReadTimeout = oldReadTimeout;
        }

        public int Read(byte[] buffer, int offset, int count)
        {
            if (Socket != null)
            {
                // Poll takes microseconds, so the 2000 ms default becomes 2,000,000. Poll is also
                // true when the peer has closed, and Receive then returns 0.
                if (Socket.Poll(ReadTimeout * 1000, SelectMode.SelectRead))
                {
                    try
                    {
                        return Socket.Receive(buffer, offset, count, SocketFlags.None);
                    }
                    catch (SocketException e)
                    {
                        throw new ConnectionClosedException(e);
                    }
                }
                throw new ResponseTimeoutException(null);
            }
            try
            {
                // Set on every call because callers such as WaitFor change ReadTimeout between
                // reads.
                Stream.ReadTimeout = ReadTimeout;
                return Stream.Read(buffer, offset, count);
            }
            catch (Exception e)
            {
                // Only IO and timeout errors become ResponseTimeoutException; anything else
                // propagates unchanged.
                if (e is IOException || e is TimeoutException)
                    throw new ResponseTimeoutException(e);
                throw;
            }
        }

        public void ReadExact(byte[] buffer, int offset, int count)
        {
            // The deadline is fixed once, but a single Read may block up to ReadTimeout itself, so
            // the total wait can be nearly twice ReadTimeout.
            DateTime timeout = DateTime.Now.AddMilliseconds(ReadTimeout);
            int cur_offset = 0;
            do
            {
                int size = this.Read(buffer, offset + cur_offset,
                    count - cur_offset);
                // A 0-byte read means the peer closed; the bytes received so far are attached to
                // the exception.
                if (size == 0)
                    throw new ConnectionClosedException(null).WithBuffer(
                        buffer, offset, cur_offset);
                cur_offset += size;
                if (log.IsDebugEnabled) log.DebugFormat("Read {0} bytes, buffer: {1}", size, LogHelper.BytesToHexString(buffer, 0, cur_offset));
                // Example: count 8, reads of 3 then 5 bytes give cur_offset 3, then 8, and the
                // method returns.
                if (cur_offset == count)
                    return;
            }
            while (DateTime.Now < timeout);
            // if we exited the while loop because of a timeout,we were not able to read the exact bytes wanted
            throw new ResponseTimeoutException(null).WithBuffer(buffer, offset,
                cur_offset);
        }

        /// <summary>
        /// Reads one byte at a time, so no bytes past the terminator are consumed. Either '\r' or
        /// '\n' ends a line, so "\r\n" yields the text and then an empty line on the next call.
        /// </summary>
        public string ReadLine()
        {
            StringBuilder line = new StringBuilder();
            DateTime timeout = DateTime.Now.AddMilliseconds(ReadTimeout);
            do
            {
                var buffer = new byte[1];
                int size;
                try
                {
                    size = this.Read(buffer, 0, 1);
                }
                catch (ObdarioIOException)
                {
                    // Any ObdarioIOException or end of data turns into a ResponseTimeoutException
                    // below, carrying the partial line.
                    break;
                }
                if (size == 0)
                    break;
                if (buffer[0] == '\n' || buffer[0] == '\r')
                    return line.ToString();
                line.Append((char)buffer[0]);
            }
            while (DateTime.Now < timeout);
            var lineInBytes = Encoding.ASCII.GetBytes(line.ToString());
            throw new ResponseTimeoutException(null).WithBuffer(
                lineInBytes, 0, lineInBytes.Length);
        }

        /// <summary>
        /// Used to ensure a good start right after a timeout error where you still have
        /// to read answers.
        /// Use this instead of ReadLine when possible to make sure you do't start with an
        /// empty line.
        /// </summary>
        /// <returns>string the next not empty line</returns>
        public string ReadNextNonEmptyLine()
        {
            string line = string.Empty;
            // Skips the empty line left by the second half of a "\r\n" pair. ReadLine throws when
            // no terminator arrives in time, so this loop ends either with text or with an
            // exception.
            while (line == string.Empty)
                line = ReadLine();
            return line;
        }

        public string WaitFor(string stringToWaitFor, int timeout = 2000)
        {
            log.Debug("WaitFor " + stringToWaitFor);
            DateTime timeoutDateTime = DateTime.Now.AddMilliseconds(timeout);
            int oldReadTimeout = ReadTimeout;
            // Short 50 ms polls let the loop check the overall deadline often.
            ReadTimeout = 50;
            try
            {
                var buffer = new byte[256];
                string currentContent = string.Empty;
                do
                {
                    int size;
                    try
                    {
                        size = this.Read(buffer, 0, buffer.Length);
                    }
                    catch (ResponseTimeoutException)
                    {
                        // In a do-while, continue jumps to the deadline check, so a quiet 50 ms
                        // poll just retries.
                        continue;
                    }
                    // Content accumulates across reads, so the target string is found even when it
                    // is split over two chunks; a 0-byte read adds nothing.
                    currentContent += encoding.GetString(buffer, 0, size);
                    if (currentContent.Contains(stringToWaitFor))
                        return currentContent;
                }
                while (DateTime.Now < timeoutDateTime);
                // if we exited the while loop because of a timeout, we didn't find the string
                var bytes = encoding.GetBytes(currentContent);
                throw new ResponseTimeoutException(null).WithBuffer(
                    bytes, 0, bytes.Length);
            }
            finally
            {
                ReadTimeout = oldReadTimeout;
            }
        }

        public void Write(byte[] buffer, int offset, int count)
        {
            if (log.IsDebugEnabled) log.DebugFormat("Write {0}", LogHelper.BytesToHexString(buffer, offset, count));
            if (Socket != null)
            {
                try
                {
                    Socket.Send(buffer, offset, count, SocketFlags.None);
                }
                catch (SocketException e)
                {
                    throw new ConnectionClosedException(e);
                }
            }
            else
            {
                Stream.Write(buffer, offset, count);
                // Flushing after every write keeps stream output from waiting in a buffer,
                // matching the no-delay socket path.
                Stream.Flush();
            }
            
        }

        public void WriteString(string str)
        {
            byte[] bytes = encoding.GetBytes(str);
            this.Write(bytes, 0, bytes.Length);
        }
        public void WriteByte(byte input)
        {
            byte[] buffer = new byte[1];  
            buffer[0] = input;
            this.Write(buffer, 0, 1);
        }

        /// <summary>
        /// Virtual so subclasses can release more resources. Closes whichever transport this
        /// instance was built with.
        /// </summary>
        public virtual void Dispose()
        {
            log.Debug("Dispose / Closing connection");
            if (Stream != null)
            {
                Stream.Dispose();
            }
            if (Socket != null)
            {
                Socket.Close();
            }
        }
    }
}
