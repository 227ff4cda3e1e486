// Stands in for the relay server (Radius): logs clients in over TLS, lends each adapter line (bus)
// to one client at a time, queueing the others, and relays bytes between the owner and the meter
// at the adapter's TCP address.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using Galsanor.Comms.Radius;
using Galsanor.Comms.Radius.Messaging;

namespace RadiusStandIn
{
	public class RelayServer
	{
		const int SLOT_MS = 60000;

		readonly IDictionary<string, string> users;
		readonly IDictionary<string, string> adapters;
		readonly Dictionary<string, Bus> buses = new Dictionary<string, Bus>();
		readonly X509Certificate2 certificate = new X509Certificate2(Convert.FromBase64String(ServerCertificate.Pfx));
		readonly RandomNumberGenerator rng = RandomNumberGenerator.Create();
		TcpListener listener;

		class Bus
		{
			public string id;
			public Client owner;
			public List<Client> queue = new List<Client>();
			public TcpClient meter;
		}

		/// <summary>
		/// A user's link: callback delivers TimeSlot and DataReceived to it, close (TLS only, a WCF
		/// client closes its own session) sends it away.
		/// </summary>
		internal class Client
		{
			public Action<Callback> callback;
			public Action close;
			public string user;
			public byte[] challenge;
			public bool loggedIn;
		}

		/// <param name="users">user name → password</param>
		/// <param name="adapters">adapter id → "host:port" of its meter</param>
		public RelayServer(IDictionary<string, string> users, IDictionary<string, string> adapters)
		{
			this.users = users;
			this.adapters = adapters;
		}

		/// <summary>Listens on 127.0.0.1:port (0: any free port) and returns the port.</summary>
		public int Start(int port)
		{
			listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			new Thread(acceptLoop) { IsBackground = true }.Start();
			return ((IPEndPoint)listener.LocalEndpoint).Port;
		}

		/// <summary>Stops listening and drops the meter links.</summary>
		public void Stop()
		{
			listener.Stop();
			lock (buses)
				foreach (Bus bus in buses.Values)
					bus.meter?.Close();
		}

		void acceptLoop()
		{
			while (true)
			{
				TcpClient tc;
				try
				{
					tc = listener.AcceptTcpClient();
				}
				catch (Exception)
				{
					return;
				}
				ThreadPool.QueueUserWorkItem(_ => serve(tc));
			}
		}

		void serve(TcpClient tc)
		{
			var ssl = new SslStream(tc.GetStream());
			try
			{
				ssl.AuthenticateAsServer(certificate);
			}
			catch (Exception exc)
			{
				Console.WriteLine("TLS: " + exc.Message);
				tc.Close();
				return;
			}
			var mx = new MessageExchanger(ssl, 10000);
			var c = new Client { callback = mx.DoCallback, close = mx.Stop };
			mx.OnRequest = (x, rq) => Handle(c, rq, r => mx.Respond(rq, r, r.Result, r.Message));
			mx.OnChannelFailure = x => Drop(c);
			mx.Start();
		}

		/// <summary>
		/// Runs request rq of client c: the answer goes to respond, then any callbacks to the client.
		/// A client that fails to log in is sent away.
		/// </summary>
		internal void Handle(Client c, Request rq, Action<Response> respond)
		{
			if (rq is Hello)
			{
				c.user = ((Hello)rq).Username;
				c.challenge = new byte[16];
				rng.GetBytes(c.challenge);
				respond(new ServerHello { ProtocolVersion = 1, ServerInfo = "RadiusStandIn", Challenge = c.challenge });
				return;
			}
			if (rq is Authenticate)
			{
				string pw;
				c.loggedIn = c.challenge != null && users.TryGetValue(c.user ?? "", out pw)
					&& new HMACSHA1(Encoding.ASCII.GetBytes(pw)).ComputeHash(c.challenge).SequenceEqual(((Authenticate)rq).ResponseData);
				Console.WriteLine("{0}: {1}", c.user, c.loggedIn ? "вход выполнен" : "вход отклонён");
				respond(c.loggedIn ? new Response() : new Response { Result = 1, Message = "неправильное имя пользователя или пароль" });
				if (!c.loggedIn)
					c.close?.Invoke();
				return;
			}
			if (!c.loggedIn)
			{
				c.close?.Invoke();
				return;
			}
			lock (buses)
			{
				if (rq is AcquireBus)
					acquire(c, (AcquireBus)rq, respond);
				else if (rq is ReleaseBus)
				{
					Bus bus;
					if (buses.TryGetValue(((ReleaseBus)rq).busId, out bus))
						free(bus, c);
					respond(new Response());
				}
				else if (rq is SendData)
					respond(send(c, (SendData)rq));
				else
					respond(new Response { Result = 1, Message = "запрос не поддерживается: " + rq.GetType().Name });
			}
		}

		void acquire(Client c, AcquireBus rq, Action<Response> respond)
		{
			string adapterId = rq.busId.Split('/')[0];
			if (!adapters.ContainsKey(adapterId))
			{
				respond(new AcquireBusResult { queuePosition = -1, Result = 2, Message = "адаптер не найден: " + adapterId });
				return;
			}
			Bus bus;
			if (!buses.TryGetValue(rq.busId, out bus))
				buses.Add(rq.busId, bus = new Bus { id = rq.busId });
			if (bus.owner == null || bus.owner == c)
			{
				respond(new AcquireBusResult { queuePosition = 0 });
				grant(bus, c);
				return;
			}
			if (!bus.queue.Contains(c))
				bus.queue.Add(c);
			respond(new AcquireBusResult { queuePosition = bus.queue.IndexOf(c) + 1 });
		}

		void grant(Bus bus, Client c)
		{
			bool changed = bus.owner != c;
			bus.owner = c;
			c.callback(new TimeSlot { busId = bus.id, intervalMs = SLOT_MS, busOwnerChanged = changed });
		}

		void free(Bus bus, Client c)
		{
			bus.queue.Remove(c);
			if (bus.owner != c)
				return;
			bus.owner = null;
			if (bus.queue.Count > 0)
			{
				Client next = bus.queue[0];
				bus.queue.RemoveAt(0);
				grant(bus, next);
			}
		}

		Response send(Client c, SendData rq)
		{
			Bus bus;
			if (!buses.TryGetValue(rq.busId, out bus) || bus.owner != c)
				return new Response { Result = 3, Message = "шина не выделена: " + rq.busId };
			try
			{
				if (bus.meter == null)
				{
					string[] hp = adapters[bus.id.Split('/')[0]].Split(':');
					bus.meter = new TcpClient(hp[0], int.Parse(hp[1]));
					TcpClient meter = bus.meter;
					new Thread(() => relayMeter(bus, meter)) { IsBackground = true }.Start();
				}
				bus.meter.GetStream().Write(rq.data, 0, rq.data.Length);
			}
			catch (Exception exc)
			{
				bus.meter?.Close();
				bus.meter = null;
				return new Response { Result = 4, Message = "нет связи с адаптером: " + exc.Message };
			}
			return new Response();
		}

		void relayMeter(Bus bus, TcpClient meter)
		{
			var buf = new byte[4096];
			try
			{
				int n;
				while ((n = meter.GetStream().Read(buf, 0, buf.Length)) > 0)
				{
					lock (buses)
						bus.owner?.callback(new DataReceived { busId = bus.id, data = buf.Take(n).ToArray() });
				}
			}
			catch (Exception)
			{
			}
			lock (buses)
				if (bus.meter == meter)
					bus.meter = null;
			meter.Close();
		}

		internal void Drop(Client c)
		{
			lock (buses)
				foreach (Bus bus in buses.Values)
					free(bus, c);
		}
	}
}
