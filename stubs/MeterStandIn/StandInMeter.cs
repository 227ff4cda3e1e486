// Stands in for a meter of the catalogue on a line: answers RSbus (M4) or SPbus requests (by the
// model's bus) on 127.0.0.1 over TCP and UDP, computing its clock (the PC's), tag values, totals
// and archive records from the time asked; prints one line per request.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Galsanor.Comms.Connections;
using Galsanor.Comms.Protocols;
using Galsanor.Comms.Protocols.M4;
using Galsanor.Comms.Protocols.SPBus;
using Galsanor.Meters;

namespace MeterStandIn
{
	public class StandInMeter
	{
		public readonly Meter Meter;
		public readonly byte NT;
		public string Id = "1001";
		/// <summary>
		/// The next so many answers go out with a damaged check / are not sent (line faults).
		/// </summary>
		public int DamageReplies, DropReplies;
		public int Port { get; private set; }
		/// <summary>
		/// Where the line per request goes.
		/// </summary>
		public TextWriter Output = Console.Out;

		TcpListener tcp;
		UdpClient udp;
		readonly List<TcpClient> clients = new List<TcpClient>();

		public StandInMeter(Meter meter, byte nt)
		{
			Meter = meter;
			NT = nt;
		}

		/// <summary>
		/// Listens on 127.0.0.1:port (0: a free port) over TCP and UDP.
		/// </summary>
		public void Start(int port)
		{
			tcp = new TcpListener(IPAddress.Loopback, port);
			tcp.Start();
			Port = ((IPEndPoint)tcp.LocalEndpoint).Port;
			udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, Port));
			run(acceptLoop);
			run(udpLoop);
		}

		public void Stop()
		{
			tcp.Stop();
			udp.Close();
			lock (clients)
				clients.ForEach(c => c.Close());
		}

		static void run(ThreadStart loop)
		{
			new Thread(loop) { IsBackground = true }.Start();
		}

		void acceptLoop()
		{
			try
			{
				while (true)
				{
					var c = tcp.AcceptTcpClient();
					lock (clients)
						clients.Add(c);
					run(() => serve(c));
				}
			}
			// InvalidOperationException: stopped before this thread began listening
			catch (Exception exc) when (exc is SocketException || exc is ObjectDisposedException || exc is InvalidOperationException)
			{
			}
		}

		void serve(TcpClient c)
		{
			try
			{
				var s = c.GetStream();
				Action<byte[], int, int> read = (b, o, n) =>
				{
					for (int k; n > 0; o += k, n -= k)
						if ((k = s.Read(b, o, n)) == 0)
							throw new EndOfStreamException();
				};
				while (true)
				{
					var a = answer(read, "TCP");
					if (a != null)
						s.Write(a, 0, a.Length);
				}
			}
			catch (Exception exc) when (exc is IOException || exc is ObjectDisposedException)
			{
				c.Close();
			}
		}

		void udpLoop()
		{
			try
			{
				while (true)
				{
					var ep = new IPEndPoint(IPAddress.Any, 0);
					var d = udp.Receive(ref ep);
					int pos = 0;
					try
					{
						var a = answer((b, o, n) =>
						{
							if (pos + n > d.Length)
								throw new EndOfStreamException();
							Array.Copy(d, pos, b, o, n);
							pos += n;
						}, "UDP");
						if (a != null)
							udp.Send(a, a.Length, ep);
					}
					catch (EndOfStreamException)
					{
						log("UDP", "неполный кадр");
					}
				}
			}
			catch (Exception exc) when (exc is SocketException || exc is ObjectDisposedException)
			{
			}
		}

		void log(string transport, string what)
		{
			Output.WriteLine("{0:HH:mm:ss.fff} {1} {2}", DateTime.Now, transport, what);
		}

		// reads one request and returns the answer to send (null: none)
		byte[] answer(Action<byte[], int, int> read, string transport)
		{
			byte[] a;
			string what;
			try
			{
				a = Meter.BusType == BusProtocolType.RSbus ? answerM4(M4Packet.Read(read, true), out what) : answerSP(SPBusPacket.Read(read, SPBusPacket.ParseFlags.None), out what);
			}
			catch (Exception exc) when (!(exc is IOException || exc is ObjectDisposedException))
			{
				log(transport, "ошибка в запросе: " + exc.Message);
				return null;
			}
			if (a != null && Interlocked.Decrement(ref DropReplies) >= 0)
			{
				a = null;
				what += " (ответ не послан)";
			}
			else if (a != null && Interlocked.Decrement(ref DamageReplies) >= 0)
			{
				a[a.Length - 2] ^= 0x5A;
				what += " (ответ испорчен)";
			}
			log(transport, what);
			return a;
		}

		byte[] answerM4(M4Packet rq, out string what)
		{
			what = "М4 " + rq.FunctionCode;
			if (rq.NT != NT && rq.NT != 0xFF)
			{
				what += ": NT=" + rq.NT + ", не нам";
				return null;
			}
			var now = DateTime.Now;
			var data = new List<byte>();
			switch (rq.FunctionCode)
			{
				case M4Opcode.Handshake:
					return new M4Packet { NT = NT, FunctionCode = M4Opcode.Handshake, Data = ((Galsanor4)Meter).ModelId }.ToBytes();
				case M4Opcode.ReadClock:
					M4Packet.PutValue(data, now);
					break;
				case M4Opcode.SetBaudRate:
					// The rate asked is only echoed back and nothing changes on the line, while a
					// meter on a serial line goes over to that baud rate.
					data.AddRange(rq.Data);
					break;
				case M4Opcode.ReadTags:
					for (int i = 0; i + 4 <= rq.Data.Length; i += 4)
					{
						int ch = rq.Data[i], ord = BitConverter.ToUInt16(rq.Data, i + 2);
						var d = Meter.Tags.All.FirstOrDefault(x => (byte)x.Kind == rq.Data[i + 1] && x.Ordinal == ord && ch >= x.ChannelDef.Start && ch < x.ChannelDef.Start + x.ChannelDef.Count);
						M4Packet.PutValue(data, d == null ? null : tagValue(d, ch, now));
					}
					what += ": " + rq.Data.Length / 4;
					break;
				case M4Opcode.ReadArchive:
					{
						int ch = rq.Data[0], pos = 4;
						var at = M4Protocol.ArchiveCodes[rq.Data[1]];
						var from = (DateTime)M4Packet.GetValue(rq.Data, ref pos);
						var times = recordTimes(at, from, now).Take(rq.Data[pos]).ToList();
						foreach (var t in times)
						{
							var items = new List<object> { t, t };
							if (at.IsIntervalArchive)
								items.AddRange(Meter.ArchiveFields.Where(x => x.ArchiveType == at).OrderBy(x => x.Ordinal).Select(f => ArchiveValue(f, ch, t)));
							else
								items.AddRange(logValues(at));
							data.Add((byte)items.Count);
							items.ForEach(v => M4Packet.PutValue(data, v));
						}
						what += string.Format(": {0} канал {1} с {2:dd.MM.yy HH:mm}, записей {3}", at, ch, from, times.Count);
						break;
					}
				default:
					return new M4Packet { NT = NT, FunctionCode = M4Opcode.Error, Data = new byte[] { 1 } }.ToBytes();
			}
			return new M4Packet { NT = NT, Extended = true, ID = rq.ID, FunctionCode = rq.FunctionCode, Data = data.ToArray() }.ToBytes();
		}

		byte[] answerSP(SPBusPacket rq, out string what)
		{
			what = "SPbus " + rq.Func + ":";
			if (rq.Dad.HasValue && rq.Dad != NT)
			{
				what += " адрес " + rq.Dad + ", не нам";
				return null;
			}
			var now = DateTime.Now;
			var recs = new List<string[]>();
			var op = BusOperation.Error;
			foreach (var r in rq.Records)
				what += " " + string.Join("/", r.Fields);
			switch (rq.Func)
			{
				case BusOperation.ReadParam:
					op = BusOperation.WriteParam;
					foreach (var r in rq.Records)
					{
						recs.Add(r.Fields.ToArray());
						recs.Add(paramValue(r, now));
					}
					break;
				case BusOperation.ReadSliceLayout:
					op = BusOperation.SliceLayout;
					recs.Add(new[] { rq.Records[0][0] });
					recs.AddRange(columns(archive(rq)).Select(c => new[] { c.Channel.No.ToString(), c.Ordinal.ToString(), c.FieldName, eu(c.def) }));
					break;
				case BusOperation.ReadSlice:
					{
						op = BusOperation.Slice;
						var at = archive(rq);
						var t = recordTimes(at, Protocol.LGK_ERA_START, Galsanor6.TimeStringToDateTime(rq.Records[1][0])).DefaultIfEmpty().Last();
						var first = recordTimes(at, Protocol.LGK_ERA_START, now).First();
						recs.Add(new[] { t < first ? "?" : SPBusProtocol.FormatTime(t) });
						recs.Add(new[] { t <= first ? "?" : SPBusProtocol.FormatTime(step(at, t, -1)) });
						if (t >= first)
							recs.AddRange(columns(at).Select(c => new[] { format(ArchiveValue((ArchiveFieldDef)c.def, c.Channel.No, t)) }));
						else
							recs.Add(new[] { "?" });
						break;
					}
				case BusOperation.ReadLog:
					{
						op = BusOperation.Log;
						var at = archive(rq);
						recs.Add(new[] { rq.Records[0][0], "" });
						foreach (var t in recordTimes(at, Galsanor6.TimeStringToDateTime(rq.Records[1][0]), now).Take(SPBusProtocol.LOG_RECORDS))
						{
							var v = logValues(at);
							recs.Add(new[] { SPBusProtocol.FormatTime(t), at == ArchiveType.ErrorsLog ? "НС" + ((double)v[0]).ToString("00") : (string)v[0], at == ArchiveType.ErrorsLog ? "начало" : (string)v[1] });
						}
						break;
					}
				default:
					recs.Add(new[] { "1", "неизвестная функция" });
					break;
			}
			return SPBusPacket.Build(rq.Dad.HasValue ? rq.Sad : null, NT, op, recs);
		}

		ArchiveType archive(SPBusPacket rq)
		{
			return Meter.Archives.OfType<ArchiveDef6>().First(x => x.Ordinal.ToString() == rq.Records[0][0]).ArchiveType;
		}

		// the columns of an SPbus interval archive: each field on each of its channels
		IEnumerable<ArchiveField> columns(ArchiveType at)
		{
			return Meter.ArchiveFields.Where(x => x.ArchiveType == at)
				.SelectMany(f => Enumerable.Range(f.ChannelDef.Start, f.ChannelDef.Count).Select(ch => new ArchiveField(f, ch)));
		}

		string[] paramValue(SPBusPacket.Record r, DateTime now)
		{
			if (r[1] == "099" && r.FieldCount == 2)
				return new[] { Meter.Caption + " 01" };
			var d = Meter.FindTag(Galsanor6.getChannelKind(int.Parse(r[1])), r.FieldCount > 2 ? r[1] + "н" + r[2] : r[1]);
			if (d == null)
				return new[] { "?" };
			var v = tagValue(d, int.Parse(r[0]), now);
			return v is double ? new[] { format(v), eu(d) } : new[] { (string)v };
		}

		static string format(object v)
		{
			return v is double ? ((double)v).ToString("0.###", CultureInfo.InvariantCulture) : Convert.ToString(v);
		}

		static string eu(TagDef d)
		{
			switch (d.StdVar)
			{
				case StdVar.T: return "°C";
				case StdVar.P: return "МПа";
				case StdVar.NS: return "б/р";
			}
			return d.Name.StartsWith("M") ? "т" : d.Name.StartsWith("Q") ? "ГДж" : d.Name.StartsWith("W") ? "кВтч" : "м3";
		}

		object tagValue(DataTagDef d, int ch, DateTime now)
		{
			if (d.Kind == TagKind.TotalCtr)
				return Math.Round((now - Protocol.LGK_ERA_START).TotalHours * rate(d, ch), 3);
			switch (d.Name)
			{
				case "ИД": return Id;
				case "NT": return NT.ToString();
				case "СР": return "1";
				case "Мод": return "01";
				// The database checksum is a fixed value here, whatever the settings, while a
				// meter computes it from the database it holds.
				case "КСБД": return Meter.BusType == BusProtocolType.RSbus ? (object)new byte[] { 0x12, 0xAB } : "AB12";
				case "Время": return now.ToString("HH-mm-ss");
				case "Дата": return now.ToString("dd-MM-yy");
			}
			// Every other current tag reads "0" here, where a meter reports what it measures or
			// has stored.
			return "0";
		}

		static double rate(TagDef d, int ch)
		{
			return 1 + d.Ordinal % 5 * 0.5 + ch * 0.1;
		}

		/// <summary>
		/// The value of an archive field on channel ch in the record of time t.
		/// </summary>
		public static object ArchiveValue(ArchiveFieldDef f, int ch, DateTime t)
		{
			// Archive values are computed from the record time alone, with a 25-hour sine, so the
			// same record always reads the same; a day-archive total at rate 2.6 lies between 24 ×
			// 2.6 × 0.7 ≈ 43.7 and 24 × 2.6 × 1.3 ≈ 81.1.
			double x = Math.Sin((t - Protocol.LGK_ERA_START).TotalHours * 2 * Math.PI / 25);
			switch (f.StdVar)
			{
				case StdVar.T: return Math.Round(60 + 10 * x - 5 * (f.Ordinal % 4) + ch, 2);
				case StdVar.P: return Math.Round(5 + 0.5 * x + 0.1 * ch, 3);
				case StdVar.NS: return f.ElementType == typeof(byte[]) ? (object)new byte[4] : "0";
			}
			double hours = f.ArchiveType == ArchiveType.Hour ? 1 : f.ArchiveType == ArchiveType.Month ? 720 : 24;
			return Math.Round(hours * rate(f, ch) * (1 + 0.3 * x), 3);
		}

		static object[] logValues(ArchiveType at)
		{
			return at == ArchiveType.ErrorsLog ? new object[] { 3.0 } : at == ArchiveType.ParamsLog ? new object[] { "СП", "1" } : new object[] { "перерыв питания", "5 мин" };
		}

		// log events recur with these periods, from the era start on
		static TimeSpan logPeriod(ArchiveType at)
		{
			return at == ArchiveType.ErrorsLog ? TimeSpan.FromHours(7) : at == ArchiveType.ParamsLog ? TimeSpan.FromDays(2) : TimeSpan.FromDays(3);
		}

		static DateTime floor(ArchiveType at, DateTime t)
		{
			if (at == ArchiveType.Hour)
				return new DateTime(t.Year, t.Month, t.Day, t.Hour, 0, 0);
			if (at == ArchiveType.Month)
				return new DateTime(t.Year, t.Month, 1);
			if (at.IsIntervalArchive)
				return t.Date;
			var p = logPeriod(at).Ticks;
			return Protocol.LGK_ERA_START.AddTicks((t - Protocol.LGK_ERA_START).Ticks / p * p);
		}

		static DateTime step(ArchiveType at, DateTime t, int n)
		{
			return at == ArchiveType.Hour ? t.AddHours(n) : at == ArchiveType.Month ? t.AddMonths(n) : at.IsIntervalArchive ? t.AddDays(n) : t.AddTicks(logPeriod(at).Ticks * n);
		}

		// times of the records kept (the last Capacity up to now) from "from" to "to", oldest first
		IEnumerable<DateTime> recordTimes(ArchiveType at, DateTime from, DateTime to)
		{
			var now = DateTime.Now;
			var last = floor(at, to < now ? to : now);
			var first = step(at, floor(at, now), 1 - Meter.Archives.First(x => x.ArchiveType == at).Capacity);
			var t = from <= first ? first : floor(at, from);
			for (t = t < from ? step(at, t, 1) : t; t <= last; t = step(at, t, 1))
				yield return t;
		}
	}
}
