// Stands in for the relay server's WCF endpoint net.tcp://127.0.0.1:port/Radius (contract
// Radius.IUserSession, client Radius.Helper): the same logins and buses as the TLS endpoint.
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Galsanor.Comms.Radius;
using Galsanor.Comms.Radius.Messaging;
using CallResult = Radius.CallResult;

namespace RadiusStandIn
{
	[ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
	public class WcfUserSessions : Radius.IUserSession
	{
		readonly RelayServer relay;
		readonly Dictionary<string, RelayServer.Client> clients = new Dictionary<string, RelayServer.Client>();

		WcfUserSessions(RelayServer relay)
		{
			this.relay = relay;
		}

		public static ServiceHost Start(RelayServer relay, int port)
		{
			var host = new ServiceHost(new WcfUserSessions(relay), new Uri("net.tcp://127.0.0.1:" + port + "/Radius"));
			host.AddServiceEndpoint(typeof(Radius.IUserSession), new NetTcpBinding(SecurityMode.None), "");
			host.Open();
			// Mono's net.tcp listener leaves its transaction as this thread's ambient one (as the client's factory does)
			System.Transactions.Transaction.Current = null;
			return host;
		}

		// The calling session's client: made on its first call, dropped when its channel ends.
		RelayServer.Client client()
		{
			OperationContext ctx = OperationContext.Current;
			string id = ctx.SessionId;
			lock (clients)
			{
				RelayServer.Client c;
				if (clients.TryGetValue(id, out c))
					return c;
				var cb = ctx.GetCallbackChannel<Radius.IUserSessionCallback>();
				IContextChannel channel = ctx.Channel;
				c = new RelayServer.Client { callback = m => callback(cb, m) };
				EventHandler gone = (s, e) =>
				{
					lock (clients)
						clients.Remove(id);
					relay.Drop(c);
				};
				channel.Closed += gone;
				channel.Faulted += gone;
				clients.Add(id, c);
				return c;
			}
		}

		// A client that went away misses its callbacks, as over TLS.
		static void callback(Radius.IUserSessionCallback cb, Callback m)
		{
			try
			{
				if (m is TimeSlot)
				{
					var ts = (TimeSlot)m;
					cb.OnTimeslot(ts.busId, TimeSpan.FromMilliseconds(ts.intervalMs), ts.busOwnerChanged);
				}
				else
				{
					var d = (DataReceived)m;
					cb.OnData(d.busId, d.data);
				}
			}
			catch (Exception)
			{
			}
		}

		Response call(Request rq)
		{
			Response r = null;
			relay.Handle(client(), rq, x => r = x);
			return r;
		}

		static CallResult result(Response r)
		{
			return r == null ? null : new CallResult { result = r.Result, message = r.Message };
		}

		public byte[] Hello(string username, string clientDescription, out string serverVersion)
		{
			var r = (ServerHello)call(new Hello { Username = username, ClientDescription = clientDescription });
			serverVersion = r.ServerInfo;
			return r.Challenge;
		}

		public CallResult Authenticate(byte[] responseData)
		{
			return result(call(new Authenticate { ResponseData = responseData }));
		}

		public CallResult AcquireBus(string busId, out int queuePos)
		{
			var r = call(new AcquireBus { busId = busId }) as AcquireBusResult;
			queuePos = r != null ? r.queuePosition : -1;
			return result(r);
		}

		public CallResult ReleaseBus(string busId)
		{
			return result(call(new ReleaseBus { busId = busId }));
		}

		public CallResult Send(string busId, byte[] data)
		{
			return result(call(new SendData { busId = busId, data = data }));
		}

		public CallResult IsBusConnected(string busId, out bool isConnected)
		{
			isConnected = false;
			return result(call(new IsBusConnected { busId = busId }));
		}
	}
}
