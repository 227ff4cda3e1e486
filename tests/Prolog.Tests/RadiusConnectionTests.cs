/*
 * Runs RadiusConnection, RadiusWcfConnection and RadiusSession against a RelayServer from
 * RadiusStandIn that knows one user and one address. A test that needs the WCF variant puts a
 * service host in front of the relay. Each test opens a link, sends data, logs in or queries,
 * checks the result, and then stops the servers it started.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.Threading;
using Galsanor.Comms.Connections;
using Galsanor.Comms.Radius;
using Galsanor.Comms.Radius.Messaging;
using RadiusStandIn;
using Xunit;

namespace Prolog.Tests
{
	// The relay's certificate is trusted once Mono trusts stubs/RadiusStandIn/ca.crt (see Program.cs there).
	public class RadiusConnectionTests
	{
		internal static RelayServer StartRelay(int meterPort, out int port)
		{
			// Only user u1 with password pw1 is accepted, and the only address, A1, leads to the
			// given meter port on loopback. Start(0) lets the system choose the port, which is
			// returned through port.
			var relay = new RelayServer(new Dictionary<string, string> { { "u1", "pw1" } },
				new Dictionary<string, string> { { "A1", "127.0.0.1:" + meterPort } });
			port = relay.Start(0);
			return relay;
		}

		internal static ServiceHost StartWcf(RelayServer relay, out int port)
		{
			// A listener bound to port 0 and then stopped yields a port that was free a moment
			// ago, and the WCF host is started on that port.
			var free = new TcpListener(IPAddress.Loopback, 0);
			free.Start();
			port = ((IPEndPoint)free.LocalEndpoint).Port;
			free.Stop();
			return WcfUserSessions.Start(relay, port);
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void BytesSentThroughTheRelayComeBackFromTheEchoMeter(bool wcf)
		{
			var meter = new TcpListener(IPAddress.Loopback, 0);
			meter.Start();
			// The echo meter accepts one client and writes back each chunk it reads. When the link
			// closes, Read returns 0 and the thread ends.
			var echo = new Thread(() =>
			{
				using (var s = meter.AcceptTcpClient().GetStream())
				{
					var b = new byte[256];
					int n;
					while ((n = s.Read(b, 0, b.Length)) > 0)
						s.Write(b, 0, n);
				}
			});
			echo.Start();
			var relay = StartRelay(((IPEndPoint)meter.LocalEndpoint).Port, out int port);
			ServiceHost host = null;
			if (wcf)
				host = StartWcf(relay, out port);
			var conn = wcf ? new RadiusWcfConnection(5000, "127.0.0.1", (ushort)port, "u1", "pw1", "A1", 2)
				: new RadiusConnection(5000, "127.0.0.1", (ushort)port, "u1", "pw1", "A1", 2);

			conn.Open();
			conn.Send(new byte[] { 0x10, 0x01, 0xFF, 0x42 });
			var got = new byte[4];
			conn.Read(got, 0, 4);
			conn.Close();

			Assert.Equal(new byte[] { 0x10, 0x01, 0xFF, 0x42 }, got);
			host?.Close();
			relay.Stop();
			meter.Stop();
			// The echo thread ends only once its meter link is closed, so joining it checks that
			// closing the connection and stopping the servers released that link.
			Assert.True(echo.Join(5000));
		}

		[Fact]
		public void WrongPasswordIsRefused()
		{
			var relay = StartRelay(1, out int port);
			var conn = new RadiusConnection(5000, "127.0.0.1", (ushort)port, "u1", "wrong", "A1", 2);

			var exc = Assert.Throws<ECommException>(() => conn.Open());

			Assert.Equal(ExcSeverity.Stop, exc.Severity);
			Assert.Equal(ConnectionState.Disconnected, conn.State);
			relay.Stop();
		}

		// A server that refuses the login and keeps the link open sees the client close it.
		[Fact]
		public void RefusedLoginClosesTheLink()
		{
			var server = new TcpListener(IPAddress.Loopback, 0);
			server.Start();
			var closed = new ManualResetEvent(false);
			new Thread(() =>
			{
				var ssl = new SslStream(server.AcceptTcpClient().GetStream());
				// The server presents the relay's own certificate, read by reflection from
				// RadiusStandIn's ServerCertificate type, so the client accepts it just as it
				// accepts the relay.
				ssl.AuthenticateAsServer(new X509Certificate2(Convert.FromBase64String((string)typeof(RelayServer).Assembly
					.GetType("RadiusStandIn.ServerCertificate").GetField("Pfx").GetValue(null))));
				var mx = new MessageExchanger(ssl, 5000);
				// Hello gets a ServerHello with a 16-byte challenge and result 0. Every other
				// request, the login included, gets a bare Response with result 1, and the link is
				// left open.
				mx.OnRequest = (x, rq) => x.Respond(rq, rq is Hello ? new ServerHello { Challenge = new byte[16] } : new Response(), rq is Hello ? 0 : 1);
				// A channel failure on the server side is how the client closing the link shows up
				// here.
				mx.OnChannelFailure = x => closed.Set();
				mx.Start();
			}) { IsBackground = true }.Start();
			var conn = new RadiusConnection(5000, "127.0.0.1", (ushort)((IPEndPoint)server.LocalEndpoint).Port, "u1", "pw1", "A1", 2);

			Assert.Throws<ECommException>(() => conn.Open());

			Assert.True(closed.WaitOne(3000));
			server.Stop();
		}

		[Fact]
		public void RefusedBusQueryReturnsTheFailedResult()
		{
			var relay = StartRelay(1, out int port);
			// The session logs in to the relay directly. The query about bus A1/2 must then come
			// back with a non-zero result and connected set to false.
			RadiusSession session = RadiusManager.GetServerSession(typeof(RMsgSession), "127.0.0.1", port, "u1", "pw1");

			CallResult r = session.IsBusConnected("A1/2", out bool connected);

			session.Close();
			relay.Stop();
			Assert.NotEqual(0, r.Result);
			Assert.False(connected);
		}
	}
}
