using System;
using System.Data;
using System.IO;
using System.Linq;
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

		static StandInMeter startMeter(Meter m)
		{
			var s = new StandInMeter(m, 1) { Output = TextWriter.Null };
			s.Start(0);
			return s;
		}

		MeterData read(StandInMeter s, byte? nt, DateTime start, DateTime end, out MtrReader reader)
		{
			var conn = new TCPConnection(2000, "127.0.0.1", (ushort)s.Port);
			conn.Open();
			reader = new MtrReader(s.Meter, null, nt, null, null, new MtrReadSet(s.Meter, new[] { MtrDataType.Hour, MtrDataType.Totals }), start, end,
				(m, id, dt) => DateTime.MinValue,
				(Meter m, string id, string hash, out int nodeId, out DateTime? ts) => { nodeId = -1; ts = null; });
			reader.OnLogEvent += (r, lvl, msg, exc) => output.WriteLine("{0}: {1}", lvl, msg ?? exc.Message);
			string diag;
			var result = reader.ReadAll(conn, out diag);
			conn.Close();
			Assert.True(result == ReaderResult.OK, diag);
			var d = reader.Data;
			output.WriteLine("{0}, ИД {1}, часы {2:dd.MM.yyyy HH:mm:ss}", d.meter.Caption, d.info.id, DateTime.Now + d.info.clockDiff);
			foreach (var t in d.bd.Take(6).Concat(d.totalTags ?? Enumerable.Empty<DataTag>()).Take(9))
				output.WriteLine("  {0} = {1} {2}", t.FieldName, t.Value is byte[] ? BitConverter.ToString((byte[])t.Value) : t.Value, t.EU);
			var table = ((IntervalArchive)d.archives[ArchiveType.Hour]).Table;
			foreach (DataRow row in table.Rows)
				output.WriteLine("  {0:dd.MM HH:mm} {1}", row[0], string.Join(" ", row.ItemArray.Skip(1).Take(6).Select(x => x is byte[] ? "0x" + BitConverter.ToString((byte[])x).Replace("-", "") : Convert.ToString(x))));
			return d;
		}

		static void checkHourArchive(MeterData d, DateTime start, string field, int ch)
		{
			var ar = (IntervalArchive)d.archives[ArchiveType.Hour];
			var times = ar.Table.Rows.Cast<DataRow>().Select(r => (DateTime)r[0]).OrderBy(x => x).ToArray();
			Assert.Equal(Enumerable.Range(0, 6).Select(h => start.AddHours(h)), times);
			var fields = ar.Fields;
			int col = Enumerable.Range(0, fields.Count).First(i => fields[i] != null && fields[i].FieldName == field);
			var def = (ArchiveFieldDef)fields[col].def;
			foreach (DataRow r in ar.Table.Rows)
				Assert.Equal(StandInMeter.ArchiveValue(def, ch, (DateTime)r[0]), r[col]);
		}

		static DateTime hoursAgo(int n)
		{
			var now = DateTime.Now;
			return new DateTime(now.Year, now.Month, now.Day, now.Hour, 0, 0).AddHours(-n);
		}

		[Fact]
		public void ReaderReadsAnM4Meter()
		{
			var s = startMeter(Meter.SPT941_20);
			var start = hoursAgo(8);
			MtrReader reader;
			var d = read(s, null, start, start.AddHours(5), out reader);
			s.Stop();

			Assert.Equal("1001", d.info.id);
			Assert.Equal((byte)1, d.info.nt);
			Assert.Equal("AB12", d.info.mtrParamsHash);
			Assert.InRange(d.info.clockDiff.Value.TotalSeconds, -5, 5);
			Assert.Equal("1", d.bd.FindTag("ОБЩ", "СР").Value);
			Assert.Equal("Гкал", d.bd.FindTag("ОБЩ", "AQ").EU);
			checkHourArchive(d, start, "t1", 0);
			Assert.Equal(0, reader.proto.rxCRCs + reader.proto.rxTimeouts + reader.proto.genErrs);
		}

		[Fact]
		public void ReaderReadsAnSPBusMeter()
		{
			var s = startMeter(Meter.SPG761);
			var start = hoursAgo(8);
			MtrReader reader;
			var d = read(s, 1, start, start.AddHours(5), out reader);
			s.Stop();

			Assert.Equal("1001", d.info.id);
			Assert.Equal("01", d.info.hwRev);
			Assert.InRange(d.info.clockDiff.Value.TotalSeconds, -5, 5);
			var v = d.totalTags.First(x => x.FieldName == "V т01");
			Assert.IsType<double>(v.Value);
			Assert.Equal("м3", v.EU);
			checkHourArchive(d, start, "t т02", 2);
		}

		[Fact]
		public void DamagedAndMissingAnswersGiveRetryableErrors()
		{
			foreach (var m in new[] { Meter.SPT941_20, Meter.SPG761 })
			{
				var s = startMeter(m);
				var conn = new TCPConnection(300, "127.0.0.1", (ushort)s.Port);
				conn.Open();
				var proto = m is Galsanor4 ? (Galsanor.Comms.Protocols.Protocol)new M4Protocol(0) : new SPBusProtocol(true);
				proto.connection = conn;
				object state;
				s.DamageReplies = 1;
				var exc = Assert.Throws<ECommException>(() => proto.GetDeviceClock(m, null, null));
				Assert.Equal(CommError.Checksum, exc.Reason);
				Assert.Equal(ExcSeverity.Error, exc.Severity);
				s.DropReplies = 1;
				exc = Assert.Throws<ECommException>(() => proto.GetMeterType(null, null, out state));
				Assert.Equal(CommError.Timeout, exc.Reason);
				Assert.Same(m, proto.GetMeterType(null, null, out state));
				Assert.Equal(new[] { 3, 1, 1, 1 }, new[] { proto.packetsSent, proto.packetsRcvd, proto.rxCRCs, proto.rxTimeouts });
				conn.Close();

				// the reader retries such failures and completes the read
				s.DamageReplies = 1;
				MtrReader reader;
				var start = hoursAgo(8);
				read(s, null, start, start.AddHours(5), out reader);
				Assert.Equal(1, reader.proto.rxCRCs);
				s.Stop();
			}
		}
	}
}
