/*
 * Sends raw MessageExchanger frames over a loopback TCP pair and checks which callbacks the
 * receiving exchanger hands to OnCallback. Frame serializes one callback to bytes through an
 * exchanger that writes to a memory stream, so a test can damage or split frames before sending
 * them. receiver records the bus ids that arrive. The cases are a damaged header, several frames
 * in one write, and a frame of the whole buffer's size that comes after stray bytes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Galsanor.Comms.Radius;
using Galsanor.Comms.Radius.Messaging;
using Xunit;

namespace Prolog.Tests
{
	public class RadiusMessagingTests
	{
		/// <summary>
		/// The listener is stopped once its one connection is accepted. a is the connecting side,
		/// which the tests write to, and b is the accepted side, which receives.
		/// </summary>
		static void SocketPair(out NetworkStream a, out NetworkStream b)
		{
			var l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			var c = new TcpClient();
			c.Connect(IPAddress.Loopback, ((IPEndPoint)l.LocalEndpoint).Port);
			var s = l.AcceptTcpClient();
			l.Stop();
			a = c.GetStream();
			b = s.GetStream();
		}

		static byte[] Frame(Callback cb)
		{
			var ms = new MemoryStream();
			new MessageExchanger(ms, 1000).DoCallback(cb);
			return ms.ToArray();
		}

		/// <summary>
		/// Receives on ss, noting each bus id that arrives; arrived is set when last comes.
		/// </summary>
		static MessageExchanger receiver(Stream ss, string last, List<string> got, ManualResetEvent arrived)
		{
			var rx = new MessageExchanger(ss, 5000);
			// The callback runs on the receiver's thread, so got is locked both here and where the
			// test reads it.
			rx.OnCallback = (mx, cb) => { lock (got) got.Add(((DataReceived)cb).busId); if (((DataReceived)cb).busId == last) arrived.Set(); };
			rx.Start();
			return rx;
		}

		[Fact]
		public void FrameWithDamagedHeaderIsSkipped()
		{
			SocketPair(out var cs, out var ss);
			var got = new List<string>();
			var arrived = new ManualResetEvent(false);
			var rx = receiver(ss, "good", got, arrived);

			byte[] bad = Frame(new DataReceived { busId = "bad", data = new byte[] { 7 } });
			bad[5] ^= 0x5A; // a header byte covered by the header CRC
			// The frames are written one at a time with pauses. The damaged frame must be dropped
			// while the good frame right after it is still found.
			foreach (var f in new[] { bad, Frame(new DataReceived { busId = "good", data = new byte[] { 8 } }), Frame(new DataReceived { busId = "next" }) })
			{
				cs.Write(f, 0, f.Length);
				cs.Flush();
				Thread.Sleep(150);
			}

			Assert.True(arrived.WaitOne(5000));
			lock (got) Assert.DoesNotContain("bad", got);
			rx.Stop();
			cs.Close();
		}

		[Fact]
		public void FramesReadTogetherAreAllDelivered()
		{
			SocketPair(out var cs, out var ss);
			var got = new List<string>();
			var arrived = new ManualResetEvent(false);
			var rx = receiver(ss, "second", got, arrived);

			byte[] bad = Frame(new DataReceived { busId = "bad" });
			bad[5] ^= 0x5A;
			var all = new MemoryStream();
			foreach (var f in new[] { bad, Frame(new DataReceived { busId = "first" }), Frame(new DataReceived { busId = "second" }) })
				all.Write(f, 0, f.Length);
			// A single write puts all three frames into the stream together. The damaged frame is
			// dropped and the two good ones come out in order.
			cs.Write(all.ToArray(), 0, (int)all.Length);

			Assert.True(arrived.WaitOne(3000));
			lock (got) Assert.Equal(new[] { "first", "second" }, got);
			rx.Stop();
			cs.Close();
		}

		// Stray bytes that fill the buffer are dropped; a frame of the buffer's whole size is delivered
		// when its last byte comes apart.
		[Fact]
		public void FrameFillingTheWholeBufferIsDelivered()
		{
			SocketPair(out var cs, out var ss);
			var arrived = new ManualResetEvent(false);
			var rx = new MessageExchanger(ss, 5000);
			rx.OnCallback = (mx, cb) => arrived.Set();
			rx.Start();

			byte[] big = Frame(new DataReceived { busId = "b", data = new byte[12000] });
			// The first frame measures the overhead around a one-character id. Padding the id by
			// 16384 minus that length gives exactly 16384 bytes, which the assert checks. For
			// example, a 12040-byte first frame gives an id of 4345 characters, 4344 more than
			// before.
			big = Frame(new DataReceived { busId = new string('b', 16384 - big.Length + 1), data = new byte[12000] });
			Assert.Equal(16384, big.Length);
			// 16384 zero bytes go first as stray data. Then the frame is written without its last
			// byte, and the callback must fire once that byte arrives.
			cs.Write(new byte[16384], 0, 16384);
			Thread.Sleep(150);
			cs.Write(big, 0, big.Length - 1);
			Thread.Sleep(150);
			cs.Write(big, big.Length - 1, 1);

			Assert.True(arrived.WaitOne(3000));
			rx.Stop();
			cs.Close();
		}
	}
}
