/*
 * Talks to StandInMeter over local TCP at the protocol and reader level. One damaged and one
 * dropped reply must raise checksum and timeout errors that the reader retries to a complete read.
 * A purge failure after a failed attempt must end the read with Error. read runs a full MtrReader
 * read of the hour archive for start..start+5. Its callbacks report DateTime.MinValue as the
 * stored data end and -1 with no time for any snapshot lookup.
 */
using System;
using System.IO;
using Galsanor.Comms.Connections;
using Galsanor.Comms.Protocols.M4;
using Galsanor.Comms.Protocols.SPBus;
using Galsanor.Meters;
using Galsanor.WinComms;
using MeterStandIn;
using Xunit;
using Xunit.Abstractions;

namespace Prolog.Tests
{
	// Globals (read by MtrReader) builds its paths from %ProgramData%, which the DbService fixture sets
	[Collection("DbService")]
	public class MeterReadingTests
	{

		readonly ITestOutputHelper output;

		public MeterReadingTests(ITestOutputHelper output)
		{
			this.output = output;
		}

		MtrReader read(StandInMeter s)
		{
			var conn = new TCPConnection(2000, "127.0.0.1", (ushort)s.Port);
			conn.Open();
			var start = DbFixture.HoursAgo(8);
			var reader = new MtrReader(s.Meter, null, null, null, null, new MtrReadSet(s.Meter, new[] { MtrDataType.Hour }), start, start.AddHours(5),
				(m, id, dt) => DateTime.MinValue,
				(Meter m, string id, string hash, out int nodeId, out DateTime? ts) => { nodeId = -1; ts = null; });
			// Reader log events go to the xunit output; when there is no message, the exception's
			// message is written instead.
			reader.OnLogEvent += (r, lvl, msg, exc) => output.WriteLine("{0}: {1}", lvl, msg ?? exc.Message);
			string diag;
			var result = reader.ReadAll(conn, out diag);
			conn.Close();
			// diag is shown as the failure message when the read does not end OK.
			Assert.True(result == ReaderResult.OK, diag);
			return reader;
		}

		[Fact]
		public void DamagedAndMissingAnswersGiveRetryableErrors()
		{
			foreach (var m in new[] { Meter.SPT941_20, Meter.SPG761 })
			{
				var s = new StandInMeter(m, 1) { Output = TextWriter.Null };
				s.Start(0);
				// A 300 ms timeout keeps the dropped-reply case short.
				var conn = new TCPConnection(300, "127.0.0.1", (ushort)s.Port);
				conn.Open();
				// Galsanor4 meters speak M4Protocol; the others speak SPBusProtocol.
				var proto = m is Galsanor4 ? (Galsanor.Comms.Protocols.Protocol)new M4Protocol(0) : new SPBusProtocol(true);
				proto.connection = conn;
				object state;
				// The next reply is damaged, so GetDeviceClock fails with a checksum error at
				// Error severity.
				s.DamageReplies = 1;
				var exc = Assert.Throws<ECommException>(() => proto.GetDeviceClock(m, null, null));
				Assert.Equal(CommError.Checksum, exc.Reason);
				Assert.Equal(ExcSeverity.Error, exc.Severity);
				// The next reply is dropped, so the request times out; the following call gets an
				// answer and returns the same Meter.
				s.DropReplies = 1;
				exc = Assert.Throws<ECommException>(() => proto.GetMeterType(null, null, out state));
				Assert.Equal(CommError.Timeout, exc.Reason);
				Assert.Same(m, proto.GetMeterType(null, null, out state));
				// Three requests went out and only the last good answer counts as received; one
				// checksum failure and one timeout were counted.
				Assert.Equal(new[] { 3, 1, 1, 1 }, new[] { proto.packetsSent, proto.packetsRcvd, proto.rxCRCs, proto.rxTimeouts });
				conn.Close();

				// the reader retries such failures and completes the read
				s.DamageReplies = 1;
				// rxCRCs of 1 on the reader's protocol shows the one damaged reply was met and
				// retried while the read still ended OK.
				Assert.Equal(1, read(s).proto.rxCRCs);
				s.Stop();
			}
		}

		class PurgeFails : TCPConnection
		{
			public PurgeFails(int port) : base(2000, "127.0.0.1", (ushort)port) { }
			protected override void purge(PurgeFlags flags)
			{
				// Only the transmit purge fails; other purges run as usual.
				if (flags == PurgeFlags.TX) throw new NotSupportedException("purge failed");
				base.purge(flags);
			}
		}

		[Fact]
		public void FailedPurgeAfterAFailedAttemptEndsTheRead()
		{
			var s = new StandInMeter(Meter.SPT941_20, 1) { Output = TextWriter.Null };
			s.Start(0);
			var conn = new PurgeFails(s.Port);
			conn.Open();
			var reader = new MtrReader(s.Meter, null, null, null, null, new MtrReadSet(s.Meter, new[] { MtrDataType.Hour }), null, null,
				(m, id, dt) => DateTime.MinValue,
				(Meter m, string id, string hash, out int nodeId, out DateTime? ts) => { nodeId = -1; ts = null; });
			// The damaged reply forces a retry, whose purge throws; the read then ends with Error,
			// and diag holds the exception's message.
			s.DamageReplies = 1;
			string diag;
			Assert.Equal(ReaderResult.Error, reader.ReadAll(conn, out diag));
			Assert.Equal("purge failed", diag);
			conn.Close();
			s.Stop();
		}
	}
}
