using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading;
using Galsanor.Comms.Radius;
using Galsanor.Comms.Radius.Messaging;

namespace Galsanor.Comms.Connections
{
	/// <summary>
	/// A line of a relay server's adapter, lent to one client at a time. The bus is acquired on
	/// Open; bytes go out through the session and the meter's bytes come back through OnData.
	/// While the bus is queued, writes raise ECommException(WaitRadius).
	/// </summary>
	public class RadiusConnection : Connection
	{
		static readonly Regex addrFormat = new Regex(@"^(?<user>[^:@]*)(:(?<pw>[^@]*))?@(?<host>[^:/]*):(?<port>\d{1,5})/(?<adp>[^/]*)/(?<line>\d+)$");

		readonly string serverHost;
		readonly ushort serverPort;
		readonly string username;
		readonly string password;
		readonly string adapterId;
		readonly int lineId;

		RadiusSession session;
		readonly object sync = new object();
		readonly Queue<byte> rx = new Queue<byte>();
		bool busAcquired;
		int queuePos;
		// End of the current time slot; null until the server grants one.
		DateTime? slotEnd;

		public RadiusConnection(int readTimeout, string serverHost, ushort serverPort, string username, string password, string adapterId,
			int lineId)
			: base(readTimeout)
		{
			this.serverHost = serverHost;
			this.serverPort = serverPort;
			this.username = username;
			this.password = password;
			this.adapterId = adapterId;
			this.lineId = lineId;
		}

		public string rBusId { get { return adapterId + "/" + lineId; } }

		protected virtual string transportProtocolName { get { return "TLS"; } }

		protected virtual Type getSessionType()
		{
			return typeof(RMsgSession);
		}

		/// <summary>
		/// The stored form "user@host:port/adapterId/line"; the password is kept apart (Bus.password).
		/// </summary>
		public static string CombineAddr(string host, ushort port, string user, string adapterId, int lineId)
		{
			return string.Format("{0}@{1}:{2}/{3}/{4}", user, host, port, adapterId, lineId);
		}

		/// <summary>
		/// Reads the stored form and the older "user:password@host:port/adapterId/line" (password
		/// null when absent). An address of another form leaves host, user and adapterId null.
		/// </summary>
		public static void SplitAddr(string addr, out string host, out ushort port, out string user, out string password, out string adapterId,
			out int lineId)
		{
			Match m = addrFormat.Match(addr ?? "");
			ushort.TryParse(m.Groups["port"].Value, out port);
			int.TryParse(m.Groups["line"].Value, out lineId);
			host = m.Success ? m.Groups["host"].Value : null;
			user = m.Success ? m.Groups["user"].Value : null;
			password = m.Groups["pw"].Success ? m.Groups["pw"].Value : null;
			adapterId = m.Success ? m.Groups["adp"].Value : null;
		}

		protected override void open()
		{
			RadiusSession s = RadiusManager.GetServerSession(getSessionType(), serverHost, serverPort, username, password);
			s.RegisterConnection(this);
			session = s;
			acquireBus();
		}

		protected override void close()
		{
			checkReleaseBus(true);
			RadiusSession s = session;
			session = null;
			lock (sync)
				Monitor.PulseAll(sync);
			if (s != null)
				s.UnregisterConnection(this);
		}

		protected override void write(byte[] data)
		{
			waitBus();
			CallResult r = session.Send(rBusId, data);
			if (r == null || r.Result != 0)
				throw new ECommException(ExcSeverity.Reset, CommError.NotConnected, "Radius: ошибка передачи: " + r?.Message);
		}

		protected override int read(byte[] buffer, int offset, int count, int timeout)
		{
			DateTime deadline = DateTime.Now.AddMilliseconds(timeout);
			lock (sync)
			{
				while (rx.Count == 0 && session != null)
				{
					TimeSpan left = deadline - DateTime.Now;
					if (left <= TimeSpan.Zero || !Monitor.Wait(sync, left))
						break;
				}
				int n = Math.Min(count, rx.Count);
				for (int i = 0; i < n; i++)
					buffer[offset + i] = rx.Dequeue();
				return n;
			}
		}

		protected override void purge(PurgeFlags flags)
		{
			if ((flags & PurgeFlags.RX) != 0)
				lock (sync)
					rx.Clear();
		}

		void acquireBus()
		{
			lock (sync)
				slotEnd = null;
			int pos;
			CallResult r = session.AcquireBus(rBusId, out pos);
			if (r == null || pos < 0)
				throw new ECommException(ExcSeverity.Reset, CommError.NotConnected, string.Format("Radius: шина {0} недоступна: {1}", rBusId, r?.Message));
			busAcquired = true;
			queuePos = pos;
			Log(LogLevel.Debug, string.Format("Radius: запрос шины {0}, позиция в очереди {1}", rBusId, pos), null);
		}

		// A slot that ran out is given back and asked for again; the bus must be ours within ReadTimeout.
		void waitBus()
		{
			checkReleaseBus(false);
			if (!busAcquired)
				acquireBus();
			DateTime deadline = DateTime.Now.AddMilliseconds(ReadTimeout);
			lock (sync)
			{
				while (!(DateTime.Now < slotEnd))
				{
					TimeSpan left = deadline - DateTime.Now;
					if (left <= TimeSpan.Zero || !Monitor.Wait(sync, left))
						throw new ECommException(ExcSeverity.WaitRadius, CommError.Unspecified,
							string.Format("Radius: шина {0} занята, позиция в очереди {1}", rBusId, queuePos));
				}
			}
		}

		/// <summary>
		/// Gives the bus back to the server: always when force, otherwise only when its time slot has
		/// run out. Failures are logged, not thrown (it runs when a read ends).
		/// </summary>
		public void checkReleaseBus(bool force)
		{
			RadiusSession s = session;
			lock (sync)
			{
				if (s == null || !busAcquired || !force && !(slotEnd <= DateTime.Now))
					return;
				busAcquired = false;
				slotEnd = null;
			}
			try
			{
				CallResult r = s.ReleaseBus(rBusId);
				if (r == null || r.Result != 0)
					Log(LogLevel.Warn, string.Format("Radius: шина {0} не освобождена: {1}", rBusId, r?.Message), null);
			}
			catch (Exception exc)
			{
				Log(LogLevel.Warn, "Radius: ошибка освобождения шины " + rBusId, exc);
			}
		}

		/// <summary>
		/// The server lends the bus for interval; a zero slot means the bus is no longer ours.
		/// </summary>
		public void OnTimeslot(TimeSpan interval, bool busOwnerChanged)
		{
			lock (sync)
			{
				slotEnd = DateTime.Now + interval;
				if (interval <= TimeSpan.Zero)
					busAcquired = false;
				Monitor.PulseAll(sync);
			}
			Log(LogLevel.Debug, string.Format("Radius: тайм-слот {0} мс{1}", interval.TotalMilliseconds, busOwnerChanged ? ", шина передана" : ""), null);
		}

		public void OnData(byte[] data)
		{
			lock (sync)
			{
				foreach (byte b in data)
					rx.Enqueue(b);
				Monitor.PulseAll(sync);
			}
		}

		public override string ToString()
		{
			return string.Format("Radius ({0}) {1}", transportProtocolName, CombineAddr(serverHost, serverPort, username, adapterId, lineId));
		}
	}
}
