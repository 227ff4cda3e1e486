/*
 * Runs a Radius session over TLS. Open connects a TcpClient, wraps it in an SslStream that accepts
 * a certificate only when there are no policy errors, starts a MessageExchanger and authenticates
 * by challenge and response. Each bus operation sends one request and blocks until its response
 * arrives. Server callbacks are routed by bus id to the registered connections, and a transport
 * failure closes the whole session. A failed open is remembered, so later Open calls on the same
 * object rethrow it.
 */
using System;
using Galsanor.Comms.Connections;
using System.Net.Sockets;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Galsanor.Comms.Radius.Messaging;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using RSC = Galsanor.Comms.Radius.Messaging;

namespace Galsanor.Comms.Radius
{
	#region RMsgSession

	public class RMsgSession : RadiusSession
	{
		public RMsgSession(string address, int port, string username, string password, string clientDescription)
			: base(address, port, username, password, clientDescription)
		{ }

		private Stream stream;
		private MessageExchanger mx;
		System.Exception sessionOpenException = null;
		/// <summary>
		/// Runs under the connections lock; once the stream exists, later calls return at once, so
		/// the connect and login happen at most once per object.
		/// </summary>
		public override void Open()
		{
			lock (connections)
			{
				if (sessionOpenException != null)
					throw sessionOpenException;

				if (this.stream == null)
				{
					TcpClient tc = null;
					try
					{
						tc = new TcpClient();
						tc.Connect(this.srvHost, this.srvTcpPort);

						this.stream = new SslStream(
							tc.GetStream(),
							false,
							(o, cert, chain, sslPolicyErrors) => { return sslPolicyErrors == SslPolicyErrors.None; }
						);
						((SslStream)this.stream).AuthenticateAsClient(this.srvHost);

						this.mx = new RSC.MessageExchanger(this.stream, RMsgSession.OPERATION_TIMEOUT);
						this.mx.OnCallback += this.onCallbackMessageReceived;
						this.mx.OnChannelFailure += this.onTransportChannelFailure;

						this.mx.Start();
						// Authentication must follow Start, because Request blocks until the
						// receive loop delivers the matching response.
						if (!this.performAuthentication())
							throw new ECommException(ExcSeverity.Stop, CommError.Unspecified, "ошибка подключения к серверу Radius: неправильное имя пользователя или пароль");
					}
					catch (System.Exception ex)
					{
						// The receive loop, the stream and the socket of a failed open are closed here:
						// the manager drops this session without Close.
						this.mx?.Stop();
						tc?.Close();
						// Kept so that a retry on this object fails the same way instead of
						// connecting again.
						sessionOpenException = ex;
						throw;
					}
				}
			}
		}

		private void onTransportChannelFailure(MessageExchanger exchanger)
		{
			this.Close();
		}

		private bool performAuthentication()
		{
			Hello hello = new Hello()
			{
				Username = this.username,
				ClientDescription = this.clientDescription
			};

			RSC.Response helloResponse;
			mx.Request(hello, out helloResponse);
			// If no reply arrives in time, Request throws TimeoutException before this line is
			// reached.
			ServerHello sHello = (ServerHello)helloResponse;

			if (sHello == null)
				throw new TimeoutException("ошибка аутентификации");

			// Example: the server's Challenge is hashed with HMAC-SHA1 keyed by the ASCII
			// password, giving a 20-byte digest; a Result of 0 in the reply counts as accepted.
			HMACSHA1 hmac = new HMACSHA1(Encoding.ASCII.GetBytes(this.password));
			byte[] respData = hmac.ComputeHash(sHello.Challenge);

			Authenticate authenticate = new Authenticate()
			{
				ResponseData = respData
			};

			RSC.Response authResponse;
			RSC.CallResult result = mx.Request(authenticate, out authResponse);
			return result.Result == 0;
		}

		private void onCallbackMessageReceived(MessageExchanger exchanger, RSC.Callback callback)
		{
			try
			{
				if (callback is TimeSlot)
				{
					TimeSlot ts = (TimeSlot)callback;
					RadiusConnection msgConn;
					// Only the lookup holds the lock, so the connection's handler runs without the
					// session's lock.
					lock (this.connections)
						this.connections.TryGetValue(ts.busId, out msgConn);
					if (msgConn != null)
					{
						msgConn.OnTimeslot(TimeSpan.FromMilliseconds(ts.intervalMs), ts.busOwnerChanged);
					}
				}
				else if (callback is DataReceived)
				{
					DataReceived drd = (DataReceived)callback;
					RadiusConnection msgConn;
					lock (this.connections)
						this.connections.TryGetValue(drd.busId, out msgConn);
					if (msgConn != null)
					{
						msgConn.OnData(drd.data);
					}
				}
				else
				{
					// The catch below swallows this, so an unknown callback is dropped and never
					// reaches the exchanger.
					throw new Exception("rcvd unsupported callback message " + callback.GetType().Name);
				}

			}
			catch (Exception)
			{
			}
		}

		protected override void closeSession()
		{
			this.mx.Stop();
		}

		#region прикладные методы

		public override CallResult AcquireBus(string busIdToAcquire, out int queuePosition)
		{
			AcquireBus ab = new AcquireBus()
			{ busId = busIdToAcquire };

			RSC.Response response;
			CallResult r = this.mx.Request(ab, out response);
			AcquireBusResult abr = response as AcquireBusResult;

			// The position is -1 when the reply is not an AcquireBusResult, for example a plain
			// Response built by Respond for an error.
			queuePosition = (abr != null) ? abr.queuePosition : -1;

			return r;
		}

		public override CallResult ReleaseBus(string _busId)
		{
			ReleaseBus rb = new ReleaseBus()
			{ busId = _busId };

			RSC.Response response;
			return this.mx.Request(rb, out response);
		}

		public override CallResult Send(string _busId, byte[] _data)
		{
			SendData sd = new SendData()
			{
				busId = _busId,
				data = _data
			};

			RSC.Response response;
			return this.mx.Request(sd, out response);
		}

		public override CallResult IsBusConnected(string _busId, out bool isConnected)
		{
			IsBusConnected p = new IsBusConnected()
			{ busId = _busId };

			RSC.Response response;
			CallResult r = this.mx.Request(p, out response);
			// False when the reply is not an IsBusConnectedAnswer.
			isConnected = (response as IsBusConnectedAnswer)?.connected ?? false;

			return r;
		}
		#endregion
	}
	#endregion
}
