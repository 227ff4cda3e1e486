// RSbus (M4) frames. Short: 10 NT func data cs 16, cs = low byte of 0xFFFF minus NT, func and
// data; only Handshake (request 4 zero bytes, answer the 3 model id bytes) and Error (1 byte code)
// use it. Extended: 10 NT 90 ID attr len(UInt16 LE, opcode included) opcode data CRC(hi, lo),
// CRC16 over NT..data; the answer repeats NT (the meter's own when asked at 0xFF), ID and opcode,
// or carries opcode Error. Data (values coded as in M4Packet.PutValue):
//   ReadTags     request: per tag channel, TagKind, ordinal (UInt16 LE); answer: the values in order
//   ReadClock    request: none; answer: the time
//   ReadArchive  request: channel, archive code (index in ArchiveCodes), partition (UInt16 LE,
//                0xFFFF current), from (time value), count; answer: up to count records from
//                "from" on, each: number of items, time (or no value), interval start, values
//   SetBaudRate  request and answer: the rate (Int32 LE); both sides switch after the answer
using System;
using System.Collections.Generic;
using System.Linq;
using Galsanor.Comms.Connections;
using Galsanor.Meters;

namespace Galsanor.Comms.Protocols.M4
{
	public class M4Protocol : Protocol
	{
		/// <summary>
		/// Archive codes on the wire: the index in this list.
		/// </summary>
		public static readonly ArchiveType[] ArchiveCodes = { ArchiveType.Hour, ArchiveType.Day, ArchiveType.Month, ArchiveType.Control, ArchiveType.ErrorsLog, ArchiveType.ParamsLog, ArchiveType.PowerLog };

		// archive records asked for in one request
		const int RECORDS_PER_REQUEST = 16;

		readonly BaudRate targetBaudRate;
		BaudRate sessionStartRate;
		byte seq;
		Dictionary<string, string> euDict;

		/// <summary>
		/// The archive partition to read, 0xFFFF for the current one.
		/// </summary>
		public ushort ArchivePartition { get; set; } = 0xFFFF;

		/// <param name="targetBaudRate">rate to switch a serial line to after the handshake, 0: keep it</param>
		public M4Protocol(BaudRate targetBaudRate)
		{
			this.targetBaudRate = targetBaudRate;
		}

		public override string ToString()
		{
			return "М4";
		}

		public override void Reset()
		{
			base.Reset();
			euDict = null;
		}

		class Cursor
		{
			public int channel;
			public DateTime from;
		}

		static M4Packet checkError(M4Packet answer)
		{
			if (answer.FunctionCode == M4Opcode.Error)
				throw badAnswer("прибор вернул код ошибки " + answer.Data[0]);
			return answer;
		}

		M4Packet request(byte? dst, M4Opcode op, byte[] data)
		{
			var rq = new M4Packet { NT = dst ?? 0xFF, Extended = true, ID = ++seq, FunctionCode = op, Data = data };
			return exchange(rq.ToBytes(), () =>
			{
				var a = checkError(M4Packet.Read(connection.Read, false));
				if (!a.Extended || (dst.HasValue && a.NT != dst) || a.ID != rq.ID || a.FunctionCode != op)
					throw badAnswer("ответ не соответствует запросу");
				return a;
			});
		}

		public override Meter GetMeterType(byte? src, byte? dst, out object devState)
		{
			var rq = new M4Packet { NT = dst ?? 0xFF, FunctionCode = M4Opcode.Handshake, Data = new byte[4] };
			var a = exchange(rq.ToBytes(), () => checkError(M4Packet.Read(connection.Read, false)));
			devState = a.Data;
			var m = Galsanor4.MeterTypeFromResponse(a.Data[0], a.Data[1], a.Data[2]) as Galsanor4;
			if (m == null)
				throw new ECommException(ExcSeverity.Stop, CommError.Unspecified, "неизвестный тип прибора: " + BitConverter.ToString(a.Data));
			var rate = connection.BaudRate;
			if (targetBaudRate != 0 && rate != 0 && rate != targetBaudRate && m.SupportsBaudRateChangeRequests)
			{
				request(dst, M4Opcode.SetBaudRate, BitConverter.GetBytes((int)targetBaudRate));
				connection.BaudRate = targetBaudRate;
				if (sessionStartRate == 0)
					sessionStartRate = rate;
			}
			return m;
		}

		/// <summary>
		/// Switches the meter and the line back to the rate the session started at.
		/// </summary>
		public override void CloseCommSession(byte? srcNT, byte? dstNT)
		{
			if (sessionStartRate == 0)
				return;
			try
			{
				request(dstNT, M4Opcode.SetBaudRate, BitConverter.GetBytes((int)sessionStartRate));
			}
			catch (ECommException)
			{
			}
			catch (OperationCanceledException)
			{
			}
			if (connection.State == ConnectionState.Connected)
				connection.BaudRate = sessionStartRate;
			sessionStartRate = 0;
		}

		public override DateTime GetDeviceClock(Meter meter, byte? src, byte? dst)
		{
			int pos = 0;
			return M4Packet.GetValue(request(dst, M4Opcode.ReadClock, new byte[0]).Data, ref pos) as DateTime? ?? DateTime.MinValue;
		}

		public override void UpdateTags(byte? src, byte? dst, params DataTag[] tags)
		{
			if (tags.Length == 0)
				return;
			loadEU(dst, (Galsanor4)tags[0].def.Meter);
			readValues(dst, tags);
			foreach (var t in tags)
				t.EU = Galsanor4.getEU(euDict, ((TagDef4)t.def).Units);
		}

		// the units chosen in the meter, read once per session
		void loadEU(byte? dst, Galsanor4 m)
		{
			if (euDict != null)
				return;
			var eu = m.GetWellKnownTags()[ImportantTag.EngUnits];
			readValues(dst, eu);
			euDict = m.BuildEUDict(eu);
		}

		void readValues(byte? dst, DataTag[] tags)
		{
			var data = new List<byte>();
			foreach (var t in tags)
			{
				data.Add((byte)t.Channel.No);
				data.Add((byte)t.def.Kind);
				data.AddRange(BitConverter.GetBytes((ushort)t.Ordinal));
			}
			int unknown;
			var values = parseM4TagsPacket(request(dst, M4Opcode.ReadTags, data.ToArray()), out unknown).ToArray();
			if (values.Length != tags.Length)
				throw badAnswer("число значений в ответе не совпадает с запросом");
			for (int i = 0; i < tags.Length; i++)
				tags[i].Value = values[i];
		}

		/// <summary>
		/// The values of a ReadTags answer in order; unknown counts those without a value.
		/// </summary>
		public static IEnumerable<object> parseM4TagsPacket(M4Packet pkt, out int unknown)
		{
			var r = new List<object>();
			for (int pos = 0; pos < pkt.Data.Length;)
				r.Add(M4Packet.GetValue(pkt.Data, ref pos));
			unknown = r.Count(x => x == null);
			return r;
		}

		/// <summary>
		/// The records of a ReadArchive answer; dataOk is false when the data are malformed (the
		/// records before the fault are returned).
		/// </summary>
		public static IEnumerable<M4ArchiveRecord> parseArchivePacket(M4Packet pkt, out bool dataOk)
		{
			var r = new List<M4ArchiveRecord>();
			dataOk = true;
			try
			{
				for (int pos = 0; pos < pkt.Data.Length;)
				{
					var items = new object[pkt.Data[pos++]];
					for (int i = 0; i < items.Length; i++)
						items[i] = M4Packet.GetValue(pkt.Data, ref pos);
					if (items.Length < 2 || !(items[1] is DateTime))
					{
						dataOk = false;
						break;
					}
					r.Add(new M4ArchiveRecord { dt = items[0] as DateTime? ?? DateTime.MinValue, intervalMark = (DateTime)items[1], values = items.Skip(2).ToArray() });
				}
			}
			catch (Exception exc) when (exc is ECommException || exc is IndexOutOfRangeException)
			{
				dataOk = false;
			}
			return r;
		}

		/// <summary>
		/// An event log record: a fault code (ErrorsLog), else the event text and its details.
		/// </summary>
		public static ServiceRecord archiveRecToServiceRec(Galsanor4 mtr, ArchiveType at, int channel, M4ArchiveRecord rec)
		{
			string prefix = channel == 0 ? "" : "ТВ" + channel + " ";
			var sr = new ServiceRecord { tm = rec.dt != DateTime.MinValue ? rec.dt : rec.intervalMark };
			if (at == ArchiveType.ErrorsLog)
			{
				int code = Convert.ToInt32(rec.values[0]);
				sr.@event = prefix + "НС" + code.ToString("00");
				sr.description = mtr.GetNSDescription(code);
			}
			else
			{
				sr.@event = prefix + Convert.ToString(rec.values[0]);
				sr.description = rec.values.Length > 1 ? Convert.ToString(rec.values[1]) : null;
			}
			return sr;
		}

		// one ReadArchive exchange for the cursor's channel; false when that channel is done
		bool readRecords(byte? dst, ArchiveType at, Cursor cur, DateTime end, Action<M4ArchiveRecord> take)
		{
			var data = new List<byte> { (byte)cur.channel, (byte)Array.IndexOf(ArchiveCodes, at) };
			data.AddRange(BitConverter.GetBytes(ArchivePartition));
			M4Packet.PutValue(data, cur.from);
			data.Add(RECORDS_PER_REQUEST);
			bool ok;
			var recs = parseArchivePacket(request(dst, M4Opcode.ReadArchive, data.ToArray()), out ok).ToList();
			if (!ok)
				throw badAnswer("ошибка формата архивной записи");
			foreach (var rec in recs)
			{
				var tm = rec.dt != DateTime.MinValue ? rec.dt : rec.intervalMark;
				if (tm > end)
					return false;
				take(rec);
				cur.from = tm.AddSeconds(1);
			}
			return recs.Count == RECORDS_PER_REQUEST;
		}

		// one exchange of a read over the archive's channels; progress and "more remains"
		bool readArchiveStep(Meter meter, byte? dst, ArchiveType at, DateTime start, DateTime end, ref object readState, out float progressPct, Action<int, M4ArchiveRecord> take)
		{
			var cd = meter.Archives.First(x => x.ArchiveType == at).ChannelDef;
			var cur = readState as Cursor ?? new Cursor { channel = cd.Start, from = start };
			readState = cur;
			if (!readRecords(dst, at, cur, end, r => take(cur.channel, r)))
			{
				cur.channel++;
				cur.from = start;
			}
			bool more = cur.channel < cd.Start + cd.Count;
			progressPct = more ? (cur.channel - cd.Start + progressOf(start, end, cur.from) / 100) * 100 / cd.Count : 100;
			return more;
		}

		public override IntervalArchive ReadIntervalArchiveDef(Meter meter, byte? src, byte? dst, ArchiveType at, out object readState)
		{
			var m = (Galsanor4)meter;
			loadEU(dst, m);
			var cd = m.Archives.First(x => x.ArchiveType == at).ChannelDef;
			var ar = new IntervalArchive(m, at);
			for (int ch = cd.Start; ch < cd.Start + cd.Count; ch++)
				foreach (var f in m.ArchiveFields.Where(x => x.ArchiveType == at).Cast<ArchiveFieldDef4>())
				{
					var af = new ArchiveField(f, ch) { EU = Galsanor4.getEU(euDict, f.Units) };
					ar.Table.Columns.Add(af.FieldName, f.ElementType).ExtendedProperties[Archive.FLD_EXTPROP_KEY] = af;
				}
			readState = null;
			return ar;
		}

		public override bool ReadIntervalArchive(Meter meter, byte? src, byte? dst, IntervalArchive ar, DateTime start, DateTime end, ref object readState, out float progressPct)
		{
			var cd = meter.Archives.First(x => x.ArchiveType == ar.ArchiveType).ChannelDef;
			int fieldCount = (ar.Table.Columns.Count - 1) / cd.Count;
			return readArchiveStep(meter, dst, ar.ArchiveType, start, end, ref readState, out progressPct, (ch, rec) =>
			{
				var tm = rec.dt != DateTime.MinValue ? rec.dt : rec.intervalMark;
				var row = ar.Table.Rows.Find(tm) ?? ar.Table.Rows.Add(tm);
				for (int i = 0; i < fieldCount && i < rec.values.Length; i++)
					row[1 + (ch - cd.Start) * fieldCount + i] = rec.values[i] ?? DBNull.Value;
			});
		}

		public override bool ReadServiceArchive(Meter meter, byte? src, byte? dst, ServiceArchive ar, DateTime start, DateTime end, ref object readState, out float progressPct)
		{
			return readArchiveStep(meter, dst, ar.ArchiveType, start, end, ref readState, out progressPct,
				(ch, rec) => ar.Records.Add(archiveRecToServiceRec((Galsanor4)meter, ar.ArchiveType, ch, rec)));
		}
	}
}
