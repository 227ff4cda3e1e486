// SPbus frames: DLE SOH [DAD SAD] DLE ISI FNC DLE STX records DLE ETX CRC(hi, lo), with DLE 10,
// SOH 01, ISI 1F, STX 02, ETX 03; CRC16 over the bytes after DLE SOH up to ETX. Without
// addresses the frame goes to whichever meter is on the line. A record is HT (09) and its text
// fields (code page 866) separated by FF (0C). A value ending in "?" has none; unit "б/р" is
// none. Times are "HH-mm-ss/dd-MM-yy". Requests and answers (records in brackets):
//   ReadParam       (ch, param[, index])...            -> WriteParam (ch, param[, index]) (value[, eu])...
//   ReadSliceLayout (archive)                          -> SliceLayout (archive) (ch, param, name, eu)...
//   ReadSlice       (archive) (time)                   -> Slice: the last record at or before time:
//                   (its time) (time of the one before) (value)... ; a gap has the one value "?",
//                   times with no record are "?"
//   ReadLog         (archive) (from)                   -> Log (archive, erased) (time, event, details)...
//                   the records from "from" on, at most LOG_RECORDS; an absent log: (archive) (?)
//   any request                                        -> Error (code, text)
// Parameter 099 (no index) answers the version, "<model caption> <revision>".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Galsanor.Comms.Connections;
using Galsanor.Meters;

namespace Galsanor.Comms.Protocols.SPBus
{
	public class SPBusProtocol : Protocol
	{
		const string TIME_FORMAT = "HH-mm-ss/dd-MM-yy";
		public const int LOG_RECORDS = 8;

		readonly bool noDstAddress;

		/// <param name="noDstAddress">frames carry no addresses</param>
		public SPBusProtocol(bool noDstAddress)
		{
			this.noDstAddress = noDstAddress;
		}

		public override string ToString()
		{
			return noDstAddress ? "SPbus без адреса" : "SPbus";
		}

		public static string FormatTime(DateTime t)
		{
			return t.ToString(TIME_FORMAT, CultureInfo.InvariantCulture);
		}

		static DateTime parseTime(string s)
		{
			return s.EndsWith("?") ? DateTime.MinValue : Galsanor6.TimeStringToDateTime(s);
		}

		SPBusPacket request(byte? src, byte? dst, BusOperation op, BusOperation answer, params string[][] records)
		{
			var rq = SPBusPacket.Build(noDstAddress ? null : (byte?)(dst ?? 0), src ?? 0, op, records);
			return exchange(rq, () =>
			{
				var a = SPBusPacket.Read(connection.Read, SPBusPacket.ParseFlags.None);
				if (a.Func == BusOperation.Error)
					throw badAnswer("прибор вернул ошибку: " + string.Join(" ", a.Records.SelectMany(x => x.Fields)));
				if (a.Func != answer || a.Records.Count == 0)
					throw badAnswer("ответ не соответствует запросу");
				return a;
			});
		}

		/// <summary>
		/// The model named in a version text; hwRev gets the revision after it.
		/// </summary>
		public static Meter MeterTypeFromResponse(string version, out string hwRev)
		{
			int sp = version.LastIndexOf(' ');
			hwRev = sp < 0 ? "" : version.Substring(sp + 1);
			var model = sp < 0 ? version : version.Substring(0, sp);
			return Meter.SupportedMeters.OfType<Galsanor6>().FirstOrDefault(x => x.Caption == model);
		}

		public override Meter GetMeterType(byte? src, byte? dst, out object devState)
		{
			var a = request(src, dst, BusOperation.ReadParam, BusOperation.WriteParam, new[] { "0", "099" });
			if (a.Records.Count < 2)
				throw badAnswer("нет версии прибора в ответе");
			var version = a.Records[1][0];
			devState = TEXT.GetBytes(version);
			string hwRev;
			var m = MeterTypeFromResponse(version, out hwRev);
			if (m == null)
				throw new ECommException(ExcSeverity.Stop, CommError.Unspecified, "неизвестный тип прибора: " + version);
			return m;
		}

		public override DateTime GetDeviceClock(Meter meter, byte? src, byte? dst)
		{
			var time = new DataTag(meter.FindTag(ChannelKind.Common, "060"), 0);
			var date = new DataTag(meter.FindTag(ChannelKind.Common, "061"), 0);
			UpdateTags(src, dst, time, date);
			if (time.Value == null || date.Value == null)
				return DateTime.MinValue;
			return Galsanor6.TimeStringToDateTime(time.Value + "/" + date.Value);
		}

		// channel, parameter number and index ("NNNнII") of a tag
		static string[] address(DataTag t)
		{
			var key = t.def.Key;
			var ch = t.Channel.No.ToString();
			return key.Length > 4 ? new[] { ch, key.Substring(0, 3), key.Substring(4) } : new[] { ch, key };
		}

		public override void UpdateTags(byte? src, byte? dst, params DataTag[] tags)
		{
			if (tags.Length == 0)
				return;
			var addrs = tags.Select(address).ToArray();
			var a = request(src, dst, BusOperation.ReadParam, BusOperation.WriteParam, addrs);
			if (a.Records.Count != 2 * tags.Length)
				throw badAnswer("число значений в ответе не совпадает с запросом");
			for (int i = 0; i < tags.Length; i++)
			{
				if (!a.Records[2 * i].Fields.SequenceEqual(addrs[i]))
					throw badAnswer("ответ не соответствует запросу");
				var v = a.Records[2 * i + 1];
				double d;
				if (v[0].EndsWith("?"))
					tags[i].Value = null;
				else if (tags[i].def.DbType == "float" && double.TryParse(v[0], NumberStyles.Float, CultureInfo.InvariantCulture, out d))
					tags[i].Value = d;
				else
					tags[i].Value = v[0];
				tags[i].EU = v.FieldCount > 1 && v[1] != "б/р" ? v[1] : null;
			}
		}

		public static ArchiveDescriptorElement[] ParseArchiveDescriptorPacket(SPBusPacket pkt, out int archiveNo)
		{
			archiveNo = int.Parse(pkt.Records[0][0]);
			return pkt.Records.Skip(1).Select(r => new ArchiveDescriptorElement {
				channel = int.Parse(r[0]), ordinal = int.Parse(r[1]), name = r[2], eu = r.FieldCount > 3 ? r[3] : null }).ToArray();
		}

		/// <summary>
		/// The values of a Slice answer, empty for a gap; tm is the record's time, tmPrev that of
		/// the record before (MinValue: none).
		/// </summary>
		public static string[] ParseArchiveRecordPacket(SPBusPacket pkt, out DateTime tm, out DateTime tmPrev, bool unknownAsNull)
		{
			tm = parseTime(pkt.Records[0][0]);
			tmPrev = parseTime(pkt.Records[1][0]);
			if (pkt.Records.Count == 3 && pkt.Records[2][0] == "?")
				return new string[0];
			return pkt.Records.Skip(2).Select(r => unknownAsNull && r[0].EndsWith("?") ? null : r[0]).ToArray();
		}

		public static IEnumerable<ArchiveRecord> ParseArchivePacket(SPBusPacket pkt, out int archiveNo, out string erase)
		{
			archiveNo = int.Parse(pkt.Records[0][0]);
			erase = pkt.Records[0].FieldCount > 1 ? pkt.Records[0][1] : null;
			return pkt.Records.Skip(1).Select(r => new ArchiveRecord {
				time = parseTime(r[0]), value = r.FieldCount > 1 ? r[1] : null, description = r.FieldCount > 2 ? r[2] : null }).ToList();
		}

		static string archiveNo(Meter meter, ArchiveType at)
		{
			return ((ArchiveDef6)meter.Archives.First(x => x.ArchiveType == at)).Ordinal.ToString();
		}

		public override IntervalArchive ReadIntervalArchiveDef(Meter meter, byte? src, byte? dst, ArchiveType at, out object readState)
		{
			var no = archiveNo(meter, at);
			int answeredNo;
			var layout = ParseArchiveDescriptorPacket(request(src, dst, BusOperation.ReadSliceLayout, BusOperation.SliceLayout, new[] { no }), out answeredNo);
			if (answeredNo.ToString() != no)
				throw badAnswer("ответ не соответствует запросу");
			var ar = new IntervalArchive(meter, at);
			foreach (var e in layout)
			{
				var fd = meter.ArchiveFields.FirstOrDefault(x => x.ArchiveType == at && x.Ordinal == e.ordinal);
				if (fd == null)
					throw new ECommException(ExcSeverity.Stop, CommError.Unspecified, "неизвестное поле архива: " + e.name);
				var af = new ArchiveField(fd, e.channel) { Caption = e.name, EU = e.eu };
				var c = ar.Table.Columns.Add(af.FieldName, fd.ElementType);
				c.Caption = e.name;
				c.ExtendedProperties[Archive.FLD_EXTPROP_KEY] = af;
			}
			readState = null;
			return ar;
		}

		/// <summary>
		/// Reads one record per call, from end back to start; readState is the time to ask next.
		/// </summary>
		public override bool ReadIntervalArchive(Meter meter, byte? src, byte? dst, IntervalArchive ar, DateTime start, DateTime end, ref object readState, out float progressPct)
		{
			var t = readState as DateTime? ?? end;
			var a = request(src, dst, BusOperation.ReadSlice, BusOperation.Slice, new[] { archiveNo(meter, ar.ArchiveType) }, new[] { FormatTime(t) });
			if (a.Records.Count < 3)
				throw badAnswer("ошибка формата архивной записи");
			DateTime tm, prev;
			var values = ParseArchiveRecordPacket(a, out tm, out prev, true);
			if (tm >= start && values.Length > 0)
			{
				if (values.Length != ar.Table.Columns.Count - 1)
					throw badAnswer("число значений записи не совпадает с описанием архива");
				var row = ar.Table.Rows.Find(tm);
				if (row == null)
				{
					// read backwards: each record goes before the ones read
					row = ar.Table.NewRow();
					row[0] = tm;
					ar.Table.Rows.InsertAt(row, 0);
				}
				for (int i = 0; i < values.Length; i++)
				{
					double d;
					if (values[i] == null)
						row[i + 1] = DBNull.Value;
					else if (ar.Table.Columns[i + 1].DataType != typeof(double))
						row[i + 1] = values[i];
					else
						row[i + 1] = double.TryParse(values[i], NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (object)d : DBNull.Value;
				}
			}
			bool more = tm >= start && prev != DateTime.MinValue && prev >= start;
			readState = prev;
			progressPct = more ? 100 - progressOf(start, end, prev) : 100;
			return more;
		}

		public override bool ReadServiceArchive(Meter meter, byte? src, byte? dst, ServiceArchive ar, DateTime start, DateTime end, ref object readState, out float progressPct)
		{
			var from = readState as DateTime? ?? start;
			var a = request(src, dst, BusOperation.ReadLog, BusOperation.Log, new[] { archiveNo(meter, ar.ArchiveType) }, new[] { FormatTime(from) });
			progressPct = 100;
			if (a.Records.Count == 2 && a.Records[1][0].EndsWith("?"))
				return false;
			int no;
			string erase;
			var recs = ParseArchivePacket(a, out no, out erase).ToList();
			foreach (var r in recs.Where(x => x.time <= end))
				ar.Records.Add(new ServiceRecord { tm = r.time, @event = r.value, description = r.description });
			if (recs.Count < LOG_RECORDS || recs.Last().time >= end)
				return false;
			readState = recs.Last().time.AddSeconds(1);
			progressPct = progressOf(start, end, recs.Last().time);
			return true;
		}
	}
}
