using System;
using System.Collections.Generic;
using System.Text;
using Galsanor.Comms.Connections;
using Galsanor.Comms.Protocols.M4;
using Galsanor.Comms.Protocols.SPBus;
using Galsanor.Meters;

namespace Galsanor.Comms.Protocols
{
	/// <summary>
	/// A meter protocol over a Connection.
	/// </summary>
	public abstract class Protocol
	{
		/// <summary>
		/// Galsanor4 meters count archive time from here (two-digit years are 20yy).
		/// </summary>
		public static readonly DateTime LGK_ERA_START = new DateTime(2000, 1, 1);

		// rates tried, in this order, when autodetection scans a serial line
		static readonly BaudRate[] SCAN_RATES = { BaudRate.br2400, BaudRate.br9600, BaudRate.br19200, BaudRate.br4800, BaudRate.br1200, BaudRate.br38400, BaudRate.br57600, BaudRate.br115200 };

		/// <summary>
		/// Text inside frames (tag values, SPbus records) is in the DOS Cyrillic code page.
		/// </summary>
		internal static readonly Encoding TEXT = Encoding.GetEncoding(866);

		public enum ProtoEvent
		{
			packetSent,
			packetReceived,
			rxTimeout,
			rxCRC
		}

		public event Action<ProtoEvent> OnEvent;

		public int packetsSent, packetsRcvd, rxTimeouts, rxCRCs, genErrs;

		Connection conn;
		volatile bool cancelled;

		/// <summary>
		/// The link to the meter; assigning it starts a new session, so the counters restart.
		/// </summary>
		public Connection connection
		{
			get { return conn; }
			set
			{
				conn = value;
				packetsSent = packetsRcvd = rxTimeouts = rxCRCs = genErrs = 0;
			}
		}

		/// <summary>
		/// Default answer timeout in ms for a bus protocol over a kind of connection.
		/// </summary>
		public static int GetDefaultTimeout(BusProtocolType proto, ConnectionType connType)
		{
			int t;
			switch (connType)
			{
				case ConnectionType.Serial: t = 2000; break;
				case ConnectionType.Modem: t = 5000; break;
				case ConnectionType.Radius: t = 10000; break;
				default: t = 3000; break;
			}
			// SPbus answers are longer text frames.
			return proto == BusProtocolType.SPbus ? t * 3 / 2 : t;
		}

		/// <summary>
		/// CRC-16 (polynomial 0x1021, MSB first, XMODEM form) of count bytes, continued from crc.
		/// </summary>
		public static void CRC16(ref ushort crc, byte[] buf, int offset, int count)
		{
			while (count-- > 0)
			{
				crc ^= (ushort)(buf[offset++] << 8);
				for (int j = 0; j < 8; j++)
					crc = (crc & 0x8000) != 0 ? (ushort)((crc << 1) ^ 0x1021) : (ushort)(crc << 1);
			}
		}

		/// <summary>
		/// Finds the meter on conn: asks for its type over each protocol allowed (RSbus, SPbus with
		/// addresses to nt, SPbus without addresses) and, when baud is 0 on a serial line, at each
		/// rate. Returns null when nothing answers; idBytes are the meter's identification bytes.
		/// </summary>
		public static Meter AutodetectSPT(Connection conn, BaudRate baud, int timeout, bool probeRS, bool probeSP, bool probeSP2,
			Action<string> onProbe, byte? nt, out byte[] idBytes, out int foundBaudrate, out string diag)
		{
			conn.ReadTimeout = timeout;
			var protos = new List<Protocol>();
			if (probeRS)
				protos.Add(new M4Protocol(default(BaudRate)));
			if (probeSP)
				protos.Add(new SPBusProtocol(false));
			if (probeSP2)
				protos.Add(new SPBusProtocol(true));
			diag = "прибор не ответил";
			foreach (var rate in baud == 0 && conn.BaudRate != 0 ? SCAN_RATES : new[] { baud })
			{
				if (rate != 0)
					conn.BaudRate = rate;
				foreach (var p in protos)
				{
					onProbe?.Invoke(string.Format("{0}{1}", p, rate == 0 ? "" : ", " + (int)rate + " bps"));
					p.connection = conn;
					try
					{
						object devState;
						var m = p.GetMeterType(null, p is SPBusProtocol ? nt ?? 0 : nt, out devState);
						idBytes = (byte[])devState;
						foundBaudrate = (int)conn.BaudRate;
						diag = null;
						return m;
					}
					catch (ECommException exc) when (exc.Severity != ExcSeverity.Reset)
					{
						diag = p + ": " + exc.Message;
					}
				}
			}
			idBytes = null;
			foundBaudrate = 0;
			return null;
		}

		/// <summary>
		/// Clears the state of a previous (failed or cancelled) exchange.
		/// </summary>
		public virtual void Reset()
		{
			cancelled = false;
		}

		/// <summary>
		/// Makes the next exchange throw OperationCanceledException (returns at once).
		/// </summary>
		public void Cancel()
		{
			cancelled = true;
		}

		/// <summary>
		/// Ends the session with the meter (restores what the session changed).
		/// </summary>
		public virtual void CloseCommSession(byte? srcNT, byte? dstNT)
		{
		}

		/// <summary>
		/// The model that answers; ECommException(Stop) for a model the catalogue does not hold.
		/// devState gets the identification bytes.
		/// </summary>
		public abstract Meter GetMeterType(byte? src, byte? dst, out object devState);

		/// <summary>
		/// The meter's clock, DateTime.MinValue when it has no value.
		/// </summary>
		public abstract DateTime GetDeviceClock(Meter meter, byte? src, byte? dst);

		/// <summary>
		/// Reads Value (and EU) of the tags in one exchange; a tag without a value gets null.
		/// </summary>
		public abstract void UpdateTags(byte? src, byte? dst, params DataTag[] tags);

		/// <summary>
		/// The empty archive with the columns the meter keeps; readState starts a new read.
		/// </summary>
		public abstract IntervalArchive ReadIntervalArchiveDef(Meter meter, byte? src, byte? dst, ArchiveType at, out object readState);

		/// <summary>
		/// Reads the next part of the records between start and end into ar; true while more
		/// remains. After a failure, a call with the same readState goes on where the last one
		/// stopped.
		/// </summary>
		public abstract bool ReadIntervalArchive(Meter meter, byte? src, byte? dst, IntervalArchive ar, DateTime start, DateTime end, ref object readState, out float progressPct);

		/// <summary>
		/// As ReadIntervalArchive, for an event log (readState null starts a new read).
		/// </summary>
		public abstract bool ReadServiceArchive(Meter meter, byte? src, byte? dst, ServiceArchive ar, DateTime start, DateTime end, ref object readState, out float progressPct);

		/// <summary>
		/// Sends a request and receives its answer with receive, counting packets and failures.
		/// </summary>
		protected T exchange<T>(byte[] request, Func<T> receive)
		{
			if (cancelled)
				throw new OperationCanceledException();
			conn.PurgeComms(PurgeFlags.RX);
			conn.Send(request);
			packetsSent++;
			OnEvent?.Invoke(ProtoEvent.packetSent);
			try
			{
				var answer = receive();
				packetsRcvd++;
				OnEvent?.Invoke(ProtoEvent.packetReceived);
				return answer;
			}
			catch (ECommException exc)
			{
				if (exc.Reason == CommError.Timeout)
				{
					rxTimeouts++;
					OnEvent?.Invoke(ProtoEvent.rxTimeout);
				}
				else if (exc.Reason == CommError.Checksum)
				{
					rxCRCs++;
					OnEvent?.Invoke(ProtoEvent.rxCRC);
				}
				else if (exc.Reason != CommError.NotConnected)
					genErrs++;
				throw;
			}
		}

		/// <summary>
		/// The progress in percent of a read of start..end that reached t.
		/// </summary>
		protected static float progressOf(DateTime start, DateTime end, DateTime t)
		{
			if (end <= start)
				return 100;
			return (float)Math.Max(0, Math.Min(100, (t - start).Ticks * 100.0 / (end - start).Ticks));
		}

		protected static ECommException badAnswer(string message)
		{
			return new ECommException(ExcSeverity.Error, CommError.Unspecified, message);
		}
	}
}
