/*
 * Keeps one shared Radius session for each combination of type, address, port, user and password,
 * and tracks the bus connections that use it. RadiusManager creates sessions by reflection, caches
 * them by session id and opens them on every GetServerSession call; a failed open drops the cache
 * entry. Connections register by bus id. When the last one unregisters, or Close is called, the
 * session closes its transport, sends each remaining connection a zero time slot, closes it and
 * removes itself from the manager. The static bus operations find a session by id and forward the
 * call to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galsanor.Comms.Connections;
using System.Net.Sockets;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Galsanor.Comms.Radius.Messaging;
using System.IO;
using System.Security.Cryptography;
using RSC = Galsanor.Comms.Radius.Messaging;

namespace Galsanor.Comms.Radius
{
	#region RadiusSession

	public abstract class RadiusSession
	{
		protected string srvHost { get; private set; }
		protected ushort srvTcpPort { get; private set; }
		protected string username { get; private set; }
		protected string password { get; private set; }
		protected string clientDescription { get; private set; }
		protected string cltDesc;
		protected const int OPERATION_TIMEOUT = 10000;

		public string sessionId { get; private set; }
		protected Dictionary<string, RadiusConnection> connections = new Dictionary<string, RadiusConnection>();
		protected string serverVersion;
		public string ServerVersion { get { return serverVersion; } }

		public static string makeSessionId(Type sessionType, string address, int port, string username, string password)
		{
			if (!typeof(RadiusSession).IsAssignableFrom(sessionType))
				throw new ArgumentException("wrong radius session type");
			// Example: an RMsgSession for user u, password p, host h and port 5000 gives
			// "Galsanor.Comms.Radius.RMsgSession$u:p@h:5000"; the same five inputs always give the
			// same id.
			return string.Format("{0}${1}:{2}@{3}:{4}", sessionType.FullName, username, password, address, port);
		}

		public RadiusSession(string address, int port, string username, string password, string clientDescription)
		{
			this.srvHost = address;
			// The cast keeps only the low 16 bits; for example, 70000 becomes 4464.
			this.srvTcpPort = (ushort)port;
			this.username = username;
			this.password = password;
			this.clientDescription = clientDescription;

			this.sessionId = makeSessionId(this.GetType(), address, port, username, password);
		}

		public abstract void Open();
		protected abstract void closeSession();

		#region множество соединений для сеанса

		public void RegisterConnection(RadiusConnection rc)
		{
			if (rc == null)
				throw new ArgumentException("connection cannot be null");

			// Bus ids are unique within a session, and a second registration of the same rBusId
			// throws instead of replacing the first.
			lock (connections)
			{
				if (connections.ContainsKey(rc.rBusId))
					throw new ECommException(ExcSeverity.Stop, CommError.Unspecified,
						string.Format("внутренняя ошибка: повторная регистрация соединения '{0}'", rc.rBusId));

				connections.Add(rc.rBusId, rc);
			}
		}

		public void UnregisterConnection(RadiusConnection rc)
		{
			if (rc == null)
				throw new ArgumentException("connection cannot be null");

			lock (connections)
			{
				if (!connections.ContainsKey(rc.rBusId))
					rc.Log(LogLevel.Debug, string.Format("connection '{0}' is not registered within this session", rc.rBusId), null);
				else
					connections.Remove(rc.rBusId);

				// This check runs even when the connection was not registered, so unregistering
				// from an empty session closes it.
				if (connections.Count == 0)
					Close();
			}
		}

		#endregion

		public void Close()
		{
			// The lock is reentrant on one thread, so Close can be reached from
			// UnregisterConnection while the lock is already held.
			lock (connections)
			{
				// Errors from closing the transport are ignored so that the connections are still
				// closed and the session is still removed.
				try { this.closeSession(); } catch { }

				// ToArray takes a snapshot, so changes to the map during rc.Close cannot break the
				// loop.
				foreach (RadiusConnection rc in connections.Values.ToArray())
				{
					// Each connection gets a zero-length slot with no owner change before it is
					// closed.
					rc.OnTimeslot(TimeSpan.FromMilliseconds(0), false);
					rc.Close();
				}
				connections.Clear();

				RadiusManager.UnregisterSession(this);
			}
		}

		#region прикладные операции

		public abstract CallResult AcquireBus(string busId, out int queuePosition);

		public abstract CallResult ReleaseBus(string busId);

		public abstract CallResult Send(string busId, byte[] data);

		public abstract CallResult IsBusConnected(string busId, out bool isConnected);

		#endregion
	}

	#endregion

	#region RadiusManager, статический класс

	public static class RadiusManager
	{
		private static object idLock = new object();
		private static Dictionary<string, RadiusSession> sessions = new Dictionary<string, RadiusSession>();

		static RadiusManager()
		{
			System.Reflection.AssemblyName assemblyName = (System.Reflection.Assembly.GetEntryAssembly() ?? System.Reflection.Assembly.GetExecutingAssembly()).GetName();
			// Version is in assemblyName.Version
			RadiusManager.exeDesc = String.Format("{0} v{1}",
					System.IO.Path.GetFileName(assemblyName.Name),
					assemblyName.Version);
		}

		internal static string exeDesc;

		/// <summary>
		/// получает или создаёт серверный сеанс
		/// </summary>
		public static RadiusSession GetServerSession(Type sessionType, string address, int port, string username, string password, string clientDescription = null)
		{
			RadiusSession session;
			string sessionId = RadiusSession.makeSessionId(sessionType, address, port, username, password);

			lock (sessions)
			{
				if (!sessions.TryGetValue(sessionId, out session))
				{
					// The default description is the entry assembly's file name and version,
					// followed by the session type name.
					if (string.IsNullOrEmpty(clientDescription))
						clientDescription = RadiusManager.exeDesc + ", " + sessionType.Name;

					// The type needs a public constructor that takes (string, int, string, string,
					// string) in this order.
					session = (RadiusSession)Activator.CreateInstance(
						sessionType, 
						new object[] { address, port, username, password, clientDescription }
						);

					sessions.Add(session.sessionId, session);
				}
			}

			try
			{
				// Open runs outside the sessions lock, for new and cached sessions alike;
				// RMsgSession's lock and stream check make repeat calls return quickly.
				session.Open();
			}
			catch
			{
				// Removing the entry means the next call with the same details builds a new
				// session object instead of rethrowing the stored failure.
				RadiusManager.UnregisterSession(session);
				throw;
			}

			return session;
		}

		/// <summary>
		/// Removes by the session's id; an id that is not present is ignored.
		/// </summary>
		public static void UnregisterSession(RadiusSession s)
		{
			lock (sessions)
			{
				sessions.Remove(s.sessionId);
			}
		}

		#region прикладные операции, методы сессии

		public static CallResult AcquireBus(string sessionId, string busId, out int queuedPos)
		{
			RadiusSession session;
			lock (sessions)
				sessions.TryGetValue(sessionId, out session);
			if (session == null)
			{
				queuedPos = -1;
				// An unknown session id gives this fixed negative code with no message, and a
				// queue position of -1.
				return new CallResult(-2147221488, null);
			}
			return session.AcquireBus(busId, out queuedPos);
		}

		public static CallResult ReleaseBus(string sessionId, string busId)
		{
			RadiusSession session;
			lock (sessions)
				sessions.TryGetValue(sessionId, out session);
			if (session == null)
			{
				return new CallResult(-2147221488, null);
			}
			return session.ReleaseBus(busId);
		}

		public static CallResult Send(string sessionId, string busId, byte[] data)
		{
			RadiusSession session;
			lock (sessions)
				sessions.TryGetValue(sessionId, out session);
			if (session == null)
			{
				return new CallResult(-2147221488, null);
			}
			return session.Send(busId, data);
		}

		#endregion
	}

	#endregion
}
