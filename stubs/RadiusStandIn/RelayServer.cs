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

		class Client
		{
			public MessageExchanger mx;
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
			var c = new Client { mx = new MessageExchanger(ssl, 10000) };
			c.mx.OnRequest = (mx, rq) => onRequest(c, rq);
			c.mx.OnChannelFailure = mx => drop(c);
			c.mx.Start();
		}

		void onRequest(Client c, Request rq)
		{
			if (rq is Hello)
			{
				c.user = ((Hello)rq).Username;
				c.challenge = new byte[16];
				rng.GetBytes(c.challenge);
				c.mx.Respond(rq, new ServerHello { ProtocolVersion = 1, ServerInfo = "RadiusStandIn", Challenge = c.challenge }, 0);
				return;
			}
			if (rq is Authenticate)
			{
				string pw;
				c.loggedIn = c.challenge != null && users.TryGetValue(c.user ?? "", out pw)
					&& new HMACSHA1(Encoding.ASCII.GetBytes(pw)).ComputeHash(c.challenge).SequenceEqual(((Authenticate)rq).ResponseData);
				Console.WriteLine("{0}: {1}", c.user, c.loggedIn ? "вход выполнен" : "вход отклонён");
				c.mx.Respond(rq, c.loggedIn ? 0 : 1, c.loggedIn ? null : "неправильное имя пользователя или пароль");
				if (!c.loggedIn)
					c.mx.Stop();
				return;
			}
			if (!c.loggedIn)
			{
				c.mx.Stop();
				return;
			}
			lock (buses)
			{
				if (rq is AcquireBus)
					acquire(c, (AcquireBus)rq);
				else if (rq is ReleaseBus)
				{
					Bus bus;
					if (buses.TryGetValue(((ReleaseBus)rq).busId, out bus))
						free(bus, c);
					c.mx.Respond(rq, 0);
				}
				else if (rq is SendData)
					send(c, (SendData)rq);
				else
					c.mx.Respond(rq, 1, "запрос не поддерживается: " + rq.GetType().Name);
			}
		}

		void acquire(Client c, AcquireBus rq)
		{
			string adapterId = rq.busId.Split('/')[0];
			if (!adapters.ContainsKey(adapterId))
			{
				c.mx.Respond(rq, new AcquireBusResult { queuePosition = -1 }, 2, "адаптер не найден: " + adapterId);
				return;
			}
			Bus bus;
			if (!buses.TryGetValue(rq.busId, out bus))
				buses.Add(rq.busId, bus = new Bus { id = rq.busId });
			if (bus.owner == null || bus.owner == c)
			{
				c.mx.Respond(rq, new AcquireBusResult { queuePosition = 0 }, 0);
				grant(bus, c);
				return;
			}
			if (!bus.queue.Contains(c))
				bus.queue.Add(c);
			c.mx.Respond(rq, new AcquireBusResult { queuePosition = bus.queue.IndexOf(c) + 1 }, 0);
		}

		void grant(Bus bus, Client c)
		{
			bool changed = bus.owner != c;
			bus.owner = c;
			c.mx.DoCallback(new TimeSlot { busId = bus.id, intervalMs = SLOT_MS, busOwnerChanged = changed });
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

		void send(Client c, SendData rq)
		{
			Bus bus;
			if (!buses.TryGetValue(rq.busId, out bus) || bus.owner != c)
			{
				c.mx.Respond(rq, 3, "шина не выделена: " + rq.busId);
				return;
			}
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
				c.mx.Respond(rq, 4, "нет связи с адаптером: " + exc.Message);
				return;
			}
			c.mx.Respond(rq, 0);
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
						bus.owner?.mx.DoCallback(new DataReceived { busId = bus.id, data = buf.Take(n).ToArray() });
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

		void drop(Client c)
		{
			lock (buses)
				foreach (Bus bus in buses.Values)
					free(bus, c);
		}
	}
}
