/*
 * Exception hierarchy for Obdario I/O. Every type can carry a copy of the raw bytes involved,
 * which ToString adds as hex. ModuleGoneException groups connection loss, socket password
 * problems, timeouts and module changes. ModuleErrorException groups replies the module gave but
 * that could not be used, such as unsupported commands, ACC NAKs and protocol errors.
 * OrderAbortedException derives directly from the base.
 */
using System;
using OBRELIA.Util.Logging;

namespace OBRELIA.Obdario.Hybrid {
	public abstract class ObdarioIOException : ApplicationException {
		public byte[] Buffer { get; private set; }

		public ObdarioIOException(string message, Exception innerException) : base(message, innerException) { }

		/// <summary>
		/// Copies the given slice, so later changes to the caller's buffer do not affect it; a
		/// length of zero or less clears Buffer. Returns the same exception, so the call can be
		/// chained in a throw statement, as AccConnection does.
		/// </summary>
		public ObdarioIOException WithBuffer(byte[] buffer, int offset, int length) {
			if (length > 0) {
				Buffer = new byte[length];
				Array.Copy(buffer, offset, Buffer, 0, length);
			} else {
				Buffer = null;
			}
			return this;
		}

		/// <summary>
		/// The hex dump is appended only when a buffer was attached.
		/// </summary>
		public override string ToString() {
			return base.ToString() + (Buffer != null ? ", Buffer: " + LogHelper.BytesToHexString(Buffer) : "");
		}
	}

	/// <summary>
	/// Catching this type covers all the ways a module stops being reachable, including the
	/// password failures below.
	/// </summary>
	public abstract class ModuleGoneException : ObdarioIOException {
		public ModuleGoneException(string message, Exception innerException = null) : base(message, innerException) { }
	}
	public class ConnectionClosedException : ModuleGoneException {
		public ConnectionClosedException(Exception innerException = null) : base("Underlying connection closed", innerException) { }
	}
	public abstract class SocketPasswordException : ModuleGoneException {
		public SocketPasswordException(string message, Exception innerException = null) : base(message, innerException) { }
	}
	public class SocketPasswordWrongException : SocketPasswordException {
		public SocketPasswordWrongException(Exception innerException = null) : base("Socket password not accepted", innerException) { }
	}
	public class SocketPasswordRequiredException : SocketPasswordException {
		public SocketPasswordRequiredException(Exception innerException = null) : base("Socket password required but not configured", innerException) { }
	}
	public class NoSocketPasswortConfiguredException : SocketPasswordException {
		public NoSocketPasswortConfiguredException(Exception innerException = null) : base("Socket password configured but not requested", innerException) { }
	}

	public class ResponseTimeoutException : ModuleGoneException {
		public ResponseTimeoutException(Exception innerException = null) : base("Timeout", innerException) { }
	}
	public class ModuleChangedException : ModuleGoneException {
		public ModuleChangedException() : base("ModuleChanged") { }
	}

	public class ModuleErrorException : ObdarioIOException {
		public ModuleErrorException(string message, Exception innerException = null) : base(message, innerException) { }
	}
	public class CommandNotSupportedException : ModuleErrorException {
		public CommandNotSupportedException(Exception innerException) : base("Command not supported", innerException) { }
	}
	public class AccNAKException : ModuleErrorException {
		public AccNAKException() : base("ACC NAK") { }
	}

	public class ObdarioProtocolException : ModuleErrorException {
		public ObdarioProtocolExceptionType ExceptionType { get; internal set; }
		/// <summary>
		/// The message is the name of the enum value, so the exception type is readable in logs
		/// without further context.
		/// </summary>
		public ObdarioProtocolException(ObdarioProtocolExceptionType type) : base(type.ToString()) {
			ExceptionType = type;
		}
	}

	public class OrderAbortedException : ObdarioIOException {
		public OrderAbortedException() : base("Order has been aborted.", null) { }
	}
}
