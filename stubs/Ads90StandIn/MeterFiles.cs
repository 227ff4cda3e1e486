// Stands in for the ADS90 reading a Galsanor4M (M4) or Galsanor6 (SPbus) meter: polls a
// StandInMeter on 127.0.0.1 and keeps its answers as an .AL/.MH file, a 64-byte header (the
// meter's identification) followed by the answers, as ADSFile reads them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Galsanor.Comms.Protocols;
using Galsanor.Comms.Protocols.M4;
using Galsanor.Comms.Protocols.SPBus;
using Galsanor.Meters;
using MeterStandIn;

namespace Ads90StandIn
{
	public static class MeterFiles
	{
		const int HEADER_SIZE = 64;

		// M4 block numbers of the file (ADSFile.M4BlockID), the packet ID being channel * 100 + block
		const byte PARAMS = 0, TOTALS = 3, HOUR = 4, DAY = 5, MONTH = 6, PARAMS_LOG = 7, NS_LOG = 8, CONTROL = 9;

		public static byte[] Build(Meter meter, bool al, string id)
		{
			var m = new StandInMeter(meter, 1) { Id = id, Output = TextWriter.Null };
			m.Start(0);
			try
			{
				using (var c = new TcpClient { NoDelay = true })
				{
					c.Connect(IPAddress.Loopback, m.Port);
					var s = c.GetStream();
					Action<byte[], int, int> read = (b, o, n) =>
					{
						for (int k; n > 0; o += k, n -= k)
							if ((k = s.Read(b, o, n)) == 0)
								throw new EndOfStreamException();
					};
					Action<byte[]> send = rq => s.Write(rq, 0, rq.Length);
					var f = new List<byte>();
					if (meter is Galsanor4M)
						build4M((Galsanor4M)meter, al, send, read, f);
					else
						build6((Galsanor6)meter, al, send, read, f);
					return f.ToArray();
				}
			}
			finally
			{
				m.Stop();
			}
		}

		static byte[] header(IEnumerable<byte> start)
		{
			var h = Enumerable.Repeat((byte)0xFF, HEADER_SIZE).ToArray();
			start.ToArray().CopyTo(h, 0);
			return h;
		}

		static void build4M(Galsanor4M mtr, bool al, Action<byte[]> send, Action<byte[], int, int> read, List<byte> f)
		{
			Func<byte, M4Opcode, List<byte>, M4Packet> ask = (id, op, data) =>
			{
				send(new M4Packet { NT = 1, Extended = true, ID = id, FunctionCode = op, Data = data.ToArray() }.ToBytes());
				return M4Packet.Read(read, false);
			};
			f.AddRange(header(new byte[] { 0x10, 0xFF, 0x3F }.Concat(mtr.ModelId)));
			int pos = 0;
			var clock = (DateTime)M4Packet.GetValue(ask(0, M4Opcode.ReadClock, new List<byte>()).Data, ref pos);
			var channels = mtr.MaxGroups == 1 ? new[] { 0 } : Enumerable.Range(0, mtr.MaxGroups + 1).ToArray();
			foreach (var ch in channels)
				foreach (var kind in new[] { TagKind.Parameter, TagKind.TotalCtr })
				{
					var ords = mtr.Tags.All.Where(x => x.Kind == kind && x.ChannelDef.Start == (ch == 0 ? 0 : 1)).Select(x => x.Ordinal).ToArray();
					if (ords.Length == 0)
						continue;
					var rq = new List<byte>();
					for (int o = ords.Min(); o <= ords.Max(); o++)
						rq.AddRange(new[] { (byte)ch, (byte)kind }.Concat(BitConverter.GetBytes((ushort)o)));
					var blk = (byte)(ch * 100 + (kind == TagKind.Parameter ? PARAMS : TOTALS));
					var a = ask(blk, M4Opcode.ReadTags, rq);
					if (ch == 0 && kind == TagKind.TotalCtr)
					{
						// the totals of channel 0 come after the meter's clock, time and date
						var d = new List<byte>();
						foreach (var v in new object[] { clock, clock.ToString("HH-mm-ss"), clock.ToString("dd-MM-yy") })
							M4Packet.PutValue(d, v);
						a.Data = d.Concat(a.Data).ToArray();
					}
					f.AddRange(a.ToBytes());
				}
			var archives = new[] {
				Tuple.Create(HOUR, ArchiveType.Hour, clock.AddHours(-72), 72), Tuple.Create(DAY, ArchiveType.Day, clock.AddDays(-40), 40),
				Tuple.Create(MONTH, ArchiveType.Month, clock.AddMonths(-14), 14), Tuple.Create(CONTROL, ArchiveType.Control, clock.AddDays(-40), 40),
				Tuple.Create(NS_LOG, ArchiveType.ErrorsLog, clock.AddDays(-3), 10), Tuple.Create(PARAMS_LOG, ArchiveType.ParamsLog, clock.AddDays(-20), 10) };
			foreach (var ar in archives.Where(x => al || x.Item2 != ArchiveType.Hour))
			{
				var cd = mtr.Archives.First(x => x.ArchiveType == ar.Item2).ChannelDef;
				for (int ch = cd.Start; ch < cd.Start + cd.Count; ch++)
				{
					var rq = new List<byte> { (byte)ch, (byte)Array.IndexOf(M4Protocol.ArchiveCodes, ar.Item2), 0xFF, 0xFF };
					M4Packet.PutValue(rq, ar.Item3);
					rq.Add((byte)ar.Item4);
					f.AddRange(ask((byte)(ch * 100 + ar.Item1), M4Opcode.ReadArchive, rq).ToBytes());
				}
			}
		}

		static void build6(Galsanor6 mtr, bool al, Action<byte[]> send, Action<byte[], int, int> read, List<byte> f)
		{
			Func<BusOperation, IEnumerable<string[]>, byte[]> ask = (op, recs) =>
			{
				send(SPBusPacket.Build(null, null, op, recs));
				var a = SPBusPacket.Read(read, SPBusPacket.ParseFlags.None);
				return SPBusPacket.Build(null, null, a.Func, a.Records.Select(x => x.Fields.ToArray()));
			};
			Func<DataTagDef, int, string[]> addr = (d, ch) => d.Key.Length > 4 ? new[] { ch.ToString(), d.Key.Substring(0, 3), d.Key.Substring(4) } : new[] { ch.ToString(), d.Key };
			f.AddRange(header(ask(BusOperation.ReadParam, new[] { new[] { "0", "099" } })));
			var now = DateTime.Now;
			var sync = new List<int> { 65532 };
			if (al)
				sync.Insert(0, 65530);
			if (mtr.MeasureKind == MeasureKind.G && !(mtr is Galsanor6N))
				sync.Add(65528);
			sync.Add(65534);
			foreach (var ord in sync)
			{
				f.AddRange(ask(BusOperation.ReadSliceLayout, new[] { new[] { ord.ToString() } }));
				// the records newest first, as many as the storage unit keeps of this archive
				var n = ord == 65530 ? 840 : ord == 65532 ? 270 : 24;
				for (int i = 0; i < n; i++)
				{
					var t = ord == 65530 ? now.AddHours(-i) : ord == 65534 ? now.AddMonths(-i) : now.AddDays(-i);
					var full = ask(BusOperation.ReadSlice, new[] { new[] { ord.ToString() }, new[] { SPBusProtocol.FormatTime(t) } });
					// kept without the frame's header (from DLE STX on), its CRC over what is kept
					var body = full.Skip(5).Take(full.Length - 7).ToArray();
					ushort crc = 0;
					Protocol.CRC16(ref crc, body, 0, body.Length);
					f.AddRange(body.Concat(new[] { (byte)(crc >> 8), (byte)crc }));
				}
			}
			foreach (var ord in new[] { 65522, 65523, 65521 })
				f.AddRange(ask(BusOperation.ReadLog, new[] { new[] { ord.ToString() }, new[] { SPBusProtocol.FormatTime(now.AddDays(-30)) } }));
			var common = mtr.Tags.All.Where(x => x.ChannelDef.Kind == ChannelKind.Common);
			f.AddRange(ask(BusOperation.ReadParam, common.Where(x => x.Kind == TagKind.Parameter).Select(x => addr(x, 0))));
			f.AddRange(ask(BusOperation.ReadParam, common.Where(x => x.Kind == TagKind.Info).Select(x => addr(x, 0))));
			var totals = mtr.Tags.All.Where(x => x.Kind == TagKind.TotalCtr)
				.SelectMany(x => Enumerable.Range(x.ChannelDef.Start, x.ChannelDef.Count).Select(ch => addr(x, ch))).ToArray();
			for (int i = 0; i < 8; i++)
				f.AddRange(ask(BusOperation.ReadParam, totals.Skip(i * totals.Length / 8).Take((i + 1) * totals.Length / 8 - i * totals.Length / 8)));
		}
	}
}
