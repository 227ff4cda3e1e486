using System;
using System.IO;
using System.Net.Sockets;

namespace Galsanor.Comms.Connections
{
	/// <summary>
	/// A byte link to a bus (port, modem, TCP/UDP, relay server). Subclasses supply the transport;
	/// this class keeps the state, the byte counters and turns transport failures into
	/// ECommException(Reset, NotConnected).
	/// </summary>
	public abstract class Connection
	{
		/// <summary>
		/// The connection's own log messages (connect, close, modem dialing).
		/// </summary>
		public event Action<LogLevel, string, Exception> OnLogEvent;

		/// <summary>
		/// Every log message and every block of bytes sent or received by any connection, as one
		/// line of text ("TX 10 01 ...", "RX ...", "Info: ..."); CommMonitor shows them.
		/// </summary>
		public static event Action<Connection, string> OnMonitorEvent;

		public ConnectionState State { get; protected set; }

		/// <summary>
		/// Wait for incoming data in ms: for the first byte and for each later block of Read.
		/// </summary>
		public int ReadTimeout { get; set; }

		public int RxByteCount { get; private set; }
		public int TxByteCount { get; private set; }

		protected Connection(int readTimeout)
		{
			ReadTimeout = readTimeout;
		}

		/// <summary>
		/// Rate of a serial line, 0 where the link has none; setting it on such a link throws
		/// NotSupportedException.
		/// </summary>
		public virtual BaudRate BaudRate
		{
			get { return default(BaudRate); }
			set { throw new NotSupportedException(); }
		}

		protected abstract void open();
		protected abstract void close();
		protected abstract void write(byte[] data);
		/// <summary>Copies 1..count received bytes, waiting up to timeout ms; 0 when nothing came.</summary>
		protected abstract int read(byte[] buffer, int offset, int count, int timeout);
		protected abstract void purge(PurgeFlags flags);

		/// <summary>
		/// Connects; on failure logs it, closes again and throws ECommException(Reset, NotConnected).
		/// </summary>
		public void Open()
		{
			State = ConnectionState.Connecting;
			try
			{
				open();
				State = ConnectionState.Connected;
				Log(LogLevel.Info, "соединение установлено: " + this, null);
			}
			catch (Exception exc)
			{
				State = ConnectionState.Disconnected;
				try { close(); } catch { }
				// the callers (manual read, polling service) report the failure through OnLogEvent
				var ce = exc as ECommException ?? new ECommException(ExcSeverity.Reset, CommError.NotConnected, string.Format("{0}: ошибка подключения: {1}", this, exc.Message));
				Log(LogLevel.Error, ce.Message, null);
				if (ce == exc)
					throw;
				throw ce;
			}
		}

		/// <summary>
		/// Disconnects; may be called from another thread to break off a blocked Open or read.
		/// </summary>
		public void Close()
		{
			var was = State;
			State = ConnectionState.Disconnected;
			try { close(); } catch (Exception exc) when (isLinkError(exc)) { }
			if (was != ConnectionState.Disconnected)
				Log(LogLevel.Info, "соединение закрыто: " + this, null);
		}

		/// <summary>
		/// Sends all of data; ECommException(Reset, NotConnected) when the link is down.
		/// </summary>
		public void Send(byte[] data)
		{
			checkConnected();
			try
			{
				write(data);
			}
			catch (Exception exc) when (isLinkError(exc))
			{
				throw linkLost(exc);
			}
			TxByteCount += data.Length;
			monitorBytes("TX", data, 0, data.Length);
		}

		/// <summary>
		/// Receives 1..count (count >= 1) bytes into buffer and returns their number; ECommException(Error, Timeout)
		/// when nothing comes within ReadTimeout, ECommException(Reset, NotConnected) when the link is down.
		/// </summary>
		public int Receive(byte[] buffer, int offset, int count)
		{
			checkConnected();
			int n;
			try
			{
				n = read(buffer, offset, count, ReadTimeout);
			}
			catch (Exception exc) when (isLinkError(exc))
			{
				throw linkLost(exc);
			}
			if (n == 0 && State != ConnectionState.Connected)
				throw linkLost(null);
			if (n == 0)
				throw new ECommException(ExcSeverity.Error, CommError.Timeout, "нет ответа (таймаут " + ReadTimeout + " мс)");
			RxByteCount += n;
			monitorBytes("RX", buffer, offset, n);
			return n;
		}

		/// <summary>
		/// Receives exactly count bytes (Receive repeated); the same exceptions as Receive.
		/// </summary>
		public void Read(byte[] buffer, int offset, int count)
		{
			while (count > 0)
			{
				int n = Receive(buffer, offset, count);
				offset += n;
				count -= n;
			}
		}

		/// <summary>
		/// Drops unread input (RX) and/or unsent output (TX).
		/// </summary>
		public void PurgeComms(PurgeFlags flags)
		{
			checkConnected();
			try
			{
				purge(flags);
			}
			catch (Exception exc) when (isLinkError(exc))
			{
				throw linkLost(exc);
			}
		}

		public void ResetStatistics()
		{
			RxByteCount = 0;
			TxByteCount = 0;
		}

		public void Log(LogLevel level, string message, Exception exc)
		{
			OnLogEvent?.Invoke(level, message, exc);
			OnMonitorEvent?.Invoke(this, level + ": " + message + (exc == null ? "" : " (" + exc.Message + ")"));
		}

		void monitorBytes(string direction, byte[] buffer, int offset, int count)
		{
			var handler = OnMonitorEvent;
			if (handler != null)
				handler(this, direction + " " + BitConverter.ToString(buffer, offset, count).Replace('-', ' '));
		}

		void checkConnected()
		{
			if (State != ConnectionState.Connected)
				throw new ECommException(ExcSeverity.Reset, CommError.NotConnected, "нет подключения");
		}

		static bool isLinkError(Exception exc)
		{
			return exc is IOException || exc is SocketException || exc is ObjectDisposedException || exc is InvalidOperationException;
		}

		// A failure after Close (from another thread) is reported as the close, not as a fault.
		ECommException linkLost(Exception exc)
		{
			bool closedHere = State != ConnectionState.Connected;
			State = ConnectionState.Disconnected;
			return new ECommException(ExcSeverity.Reset, CommError.NotConnected, closedHere ? "соединение закрыто" : "обрыв соединения: " + exc.Message);
		}
	}
}
