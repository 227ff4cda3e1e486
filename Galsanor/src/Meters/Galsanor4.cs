using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Galsanor.Meters
{
	/// <summary>
	/// RSbus (M4 protocol) meters. Channel 0 is "ОБЩ"; meters with two heat inputs have channels
	/// "ТВ1", "ТВ2". A tag is addressed by its channel and, within the block of its kind
	/// (parameters, totals, info), by Ordinal; archive fields by Ordinal within the record.
	/// </summary>
	public abstract class Galsanor4 : Meter
	{
		// units chosen by the value of the "ЕИ/<quantity>" parameter
		private static readonly Dictionary<string, string[]> EU_CHOICES = new Dictionary<string, string[]> {
			{ "P", new[] { "кгс/см²", "МПа", "бар" } },
			{ "Q", new[] { "Гкал", "ГДж", "МВт·ч" } } };

		// name, units (T meters; G meters in the second table)
		private static readonly string[][] PARAMS_T = { new[] { "СП", "" }, new[] { "tх", "°C" }, new[] { "Pх", "{P}" } };
		private static readonly string[][] PARAMS_G = { new[] { "СП", "" }, new[] { "Pб", "{P}" }, new[] { "tс", "°C" } };
		private static readonly string[][] TOTALS_T = { new[] { "V1", "м³" }, new[] { "V2", "м³" }, new[] { "M1", "т" }, new[] { "M2", "т" }, new[] { "Q", "{Q}" }, new[] { "Ти", "ч" } };
		private static readonly string[][] TOTALS_G = { new[] { "Vр", "м³" }, new[] { "V", "м³" }, new[] { "Ти", "ч" } };

		private static readonly object[][] ARCHIVE_T = {
			new object[] { "t1", "°C", StdVar.T }, new object[] { "t2", "°C", StdVar.T },
			new object[] { "V1", "м³", StdVar.unknown }, new object[] { "V2", "м³", StdVar.unknown },
			new object[] { "M1", "т", StdVar.unknown }, new object[] { "M2", "т", StdVar.unknown },
			new object[] { "Q", "{Q}", StdVar.unknown }, new object[] { "НС", "", StdVar.NS } };
		private static readonly object[][] ARCHIVE_G = {
			new object[] { "P", "{P}", StdVar.P }, new object[] { "t", "°C", StdVar.T },
			new object[] { "Vр", "м³", StdVar.unknown }, new object[] { "V", "м³", StdVar.unknown },
			new object[] { "НС", "", StdVar.NS } };

		protected const string PARAM_DBTYPE = "varchar(128)";

		/// <summary>
		/// The three identification bytes the meter answers with.
		/// </summary>
		public byte[] ModelId { get; private set; }
		/// <summary>
		/// "ОБЩ", and "ТВ" for two-input meters (the same as common for one-input ones).
		/// </summary>
		protected readonly ChannelDef common, group;

		protected Galsanor4(string caption, MeasureKind mk, int maxGroups, int maxChannels, params byte[] modelId)
			: base(caption, mk, maxGroups, maxChannels)
		{
			ModelId = modelId;
			common = addChannel(ChannelKind.Common, 0, 1, "ОБЩ");
			group = maxGroups == 1 ? common : addChannel(ChannelKind.TV, 1, maxGroups, "ТВ");
			bool t = mk == MeasureKind.T;

			wellKnown[ImportantTag.Ident] = new[] { param(common, "ИД", "") };
			wellKnown[ImportantTag.NetAddr] = new[] { param(common, "NT", "") };
			wellKnown[ImportantTag.RDay] = new[] { param(common, "СР", "") };
			wellKnown[ImportantTag.RHour] = new[] { param(common, "ЧР", "") };
			wellKnown[ImportantTag.EngUnits] = (t ? new[] { "P", "Q" } : new[] { "P" }).Select(q => param(common, "ЕИ/" + q, "")).ToArray();
			foreach (var p in t ? PARAMS_T : PARAMS_G)
				param(group, p[0], p[1]);
			foreach (var p in t ? TOTALS_T : TOTALS_G)
				tag(group, p[0], p[1], TagKind.TotalCtr, "float");

			var fields = t ? ARCHIVE_T : ARCHIVE_G;
			foreach (var at in new[] { ArchiveType.Hour, ArchiveType.Day, ArchiveType.Month })
				for (int i = 0; i < fields.Length; i++)
					archiveField(at, (string)fields[i][0], i, (string)fields[i][1], (StdVar)fields[i][2]);
		}

		public override BusProtocolType BusType { get { return BusProtocolType.RSbus; } }
		public abstract int MaxBaudRate { get; }
		public abstract bool SupportsBaudRateChangeRequests { get; }

		protected abstract TagDef4 newTagDef();
		protected abstract ArchiveFieldDef4 newArchiveFieldDef();

		protected DataTagDef tag(ChannelDef cd, string name, string units, TagKind kind, string dbType)
		{
			var d = newTagDef();
			d.Units = units;
			return addTag(d, name, name, -1, kind, cd, dbType);
		}

		protected DataTagDef param(ChannelDef cd, string name, string units)
		{
			return tag(cd, name, units, TagKind.Parameter, PARAM_DBTYPE);
		}

		protected void archiveField(ArchiveType at, string name, int ordinal, string units, StdVar sv)
		{
			var f = newArchiveFieldDef();
			f.Units = units;
			addArchiveField(f, at, name, ordinal, group, sv == StdVar.NS ? "binary(4)" : "float", sv);
		}

		internal override string nameOfChannel(ChannelDef cd, int no)
		{
			return cd.Kind == ChannelKind.Common ? cd.Prefix : cd.Prefix + no;
		}

		internal override string fieldName(TagDef td, int channel)
		{
			return channel == 0 ? td.Name : td.ChannelDef.Prefix + channel + "_" + td.Name;
		}

		internal override string address(DataTag t)
		{
			return t.FieldName;
		}

		/// <summary>
		/// The meter model with these identification bytes, or null.
		/// </summary>
		public static Meter MeterTypeFromResponse(byte b3, byte b4, byte b5)
		{
			return SupportedMeters.OfType<Galsanor4>().FirstOrDefault(x => x.ModelId.SequenceEqual(new[] { b3, b4, b5 }));
		}

		/// <summary>
		/// Units text: a placeholder "{X}" is looked up in euDict, anything else is literal.
		/// </summary>
		public static string getEU(Dictionary<string, string> euDict, string units)
		{
			if (units == null || !units.StartsWith("{"))
				return units ?? "";
			string eu;
			return euDict != null && euDict.TryGetValue(units.Trim('{', '}'), out eu) ? eu : "";
		}

		/// <summary>
		/// The units of each quantity, chosen by the values of the "ЕИ/&lt;quantity&gt;" tags.
		/// </summary>
		public Dictionary<string, string> BuildEUDict(DataTag[] engUnitsTags)
		{
			var d = new Dictionary<string, string>();
			foreach (var t in engUnitsTags)
			{
				var q = t.Name.Substring(t.Name.IndexOf('/') + 1);
				int choice;
				string[] choices;
				if (EU_CHOICES.TryGetValue(q, out choices) && int.TryParse(Convert.ToString(t.Value), out choice) && choice >= 0 && choice < choices.Length)
					d[q] = choices[choice];
			}
			return d;
		}

		/// <summary>
		/// The meter's clock from the values of its date and time tags, "dd-MM-yy" and "HH-mm-ss".
		/// </summary>
		public static DateTime CombineDateTime(string date, string time)
		{
			return DateTime.ParseExact(date + "/" + time, "dd-MM-yy/HH-mm-ss", CultureInfo.InvariantCulture);
		}

		public string GetNSDescription(int code)
		{
			return "нештатная ситуация НС" + code.ToString("00");
		}

		/// <summary>
		/// Text of a fault event given as text ("05", "НС05", "1-05"): the number after the last
		/// non-digit.
		/// </summary>
		public string GetNSDescription(string ev)
		{
			var digits = new string((ev ?? "").Reverse().TakeWhile(char.IsDigit).Reverse().ToArray());
			return digits.Length == 0 ? ev : GetNSDescription(int.Parse(digits));
		}
	}

	/// <summary>
	/// RSbus meters of the older line (whose archives are also read from the storage unit as a
	/// flash image).
	/// </summary>
	public abstract class Galsanor4L : Galsanor4
	{
		protected Galsanor4L(string caption, MeasureKind mk, int maxGroups, int maxChannels, params byte[] modelId)
			: base(caption, mk, maxGroups, maxChannels, modelId)
		{
			addArchive(new ArchiveDef4L(), ArchiveType.Hour, 1080, group);
			addArchive(new ArchiveDef4L(), ArchiveType.Day, 184, group);
			addArchive(new ArchiveDef4L(), ArchiveType.Month, 48, group);
			addArchive(new ArchiveDef4L(), ArchiveType.ErrorsLog, 500, group);
			addArchive(new ArchiveDef4L(), ArchiveType.ParamsLog, 500, group);
			addArchive(new ArchiveDef4L { poorMans942 = true }, ArchiveType.Hour, 720, group);
			addArchive(new ArchiveDef4L { poorMans942 = true }, ArchiveType.Day, 92, group);
			addArchive(new ArchiveDef4L { poorMans942 = true }, ArchiveType.Month, 24, group);

			// parameter slots are numbered across ОБЩ and ТВ
			var commonParams = Tags.All.Count(x => x.Kind == TagKind.Parameter && x.ChannelDef == common);
			if (group != common)
				foreach (var t in Tags.All.Where(x => x.Kind == TagKind.Parameter && x.ChannelDef == group))
					t.Ordinal += commonParams;
			foreach (TagDef4L t in Tags.All.Where(x => x.Kind == TagKind.TotalCtr))
			{
				t.address = TOTALS_ADDR + t.Ordinal * SizeOf(BinaryType.Float);
				t.channelOffset = TOTALS_CH2_OFFSET;
			}
			foreach (ArchiveFieldDef4L f in ArchiveFields)
			{
				f.FieldOffset = f.Ordinal * SizeOf(BinaryType.Float);
				f.InternalType = f.StdVar == StdVar.NS ? BinaryType.NSFlags : BinaryType.Float;
			}
			var defs = Archives.Cast<ArchiveDef4L>().ToArray();
			var addr = ARCHIVES_ADDR;
			foreach (var a in defs.Where(x => x.ArchiveType.IsServiceArchive))
				addr = place(a, addr, SizeOf(a.ArchiveType == ArchiveType.ErrorsLog ? BinaryType.NSRecord : BinaryType.ParamsLogRecord));
			foreach (var poor in new[] { false, true })
			{
				var intervalAddr = addr;
				foreach (var a in defs.Where(x => x.ArchiveType.IsIntervalArchive && x.poorMans942 == poor))
					intervalAddr = place(a, intervalAddr, ArchiveFields.Count(x => x.ArchiveType == a.ArchiveType) * SizeOf(BinaryType.Float));
			}
		}

		/*
		 * Flash image of the meter as the storage unit's .AL/.MH files carry it (the files hold
		 * ranges of it, getAdsFileLayout; 0xFF is erased flash). 0x000: system area, the hardware
		 * revision digit at 0x010, a byte per parameter slot at 0x100 + slot (1: operational).
		 * 0x200: parameters, 4-byte slot n at 0x200 + 4n, ТВ2's at slot n + 50. 0x400: totals, a
		 * Float at 0x400 + 4·Ordinal, ТВ2's 0x40 further. 0x800 on: the error and parameter logs,
		 * then the hour, day and month archives (the reduced SPT942 set from the same address),
		 * for each channel Capacity 4-byte record headers (year - 2000, month, day, hour), then
		 * Capacity records of RecordSize bytes, field at FieldOffset. Times are seconds since
		 * 2000-01-01 (uint); log records start with their time.
		 */
		private const int HWREV_ADDR = 0x10;
		private const int OPER_FLAGS_ADDR = 0x100;
		private const int PARAMS_ADDR = 0x200;
		private const int TOTALS_ADDR = 0x400;
		private const int TOTALS_CH2_OFFSET = 0x40;
		private const int ARCHIVES_ADDR = 0x800;
		private static readonly DateTime TIME_ORIGIN = new DateTime(2000, 1, 1);

		public enum BinaryType
		{
			Float,
			Time,
			/// <summary>
			/// The 4 fault bytes of an archive record.
			/// </summary>
			NSFlags,
			/// <summary>
			/// Time, fault code byte, 3 spare bytes.
			/// </summary>
			NSRecord,
			/// <summary>
			/// Time, parameter slot (ushort), 2 spare bytes, new value (Float).
			/// </summary>
			ParamsLogRecord
		}

		private static int place(ArchiveDef4L a, int addr, int recordSize)
		{
			a.RecordSize = recordSize;
			for (int ch = 0; ch < a.ChannelDef.Count; ch++)
			{
				int? hdr = null;
				if (a.ArchiveType.IsIntervalArchive)
				{
					hdr = addr;
					addr += a.Capacity * 4;
				}
				if (ch == 0)
				{
					a.HeadersAddr = hdr;
					a.RecordsAddr = addr;
				}
				else
				{
					a.HeadersAddr2 = hdr;
					a.RecordsAddr2 = addr;
				}
				addr += a.Capacity * recordSize;
			}
			return addr;
		}

		public static int SizeOf(BinaryType t)
		{
			switch (t)
			{
				case BinaryType.NSRecord: return 8;
				case BinaryType.ParamsLogRecord: return 12;
				default: return 4;
			}
		}

		/// <summary>
		/// The value of type t at offset: double (Float), DateTime? (Time, null when erased),
		/// byte[] (NSFlags), text (NSRecord: "НС05", ParamsLogRecord: "slot=value").
		/// </summary>
		public static object GetValue(BinaryType t, byte[] img, int offset)
		{
			switch (t)
			{
				case BinaryType.Float:
					return (double)BitConverter.ToSingle(img, offset);
				case BinaryType.Time:
					var s = BitConverter.ToUInt32(img, offset);
					return s == uint.MaxValue ? (DateTime?)null : TIME_ORIGIN.AddSeconds(s);
				case BinaryType.NSFlags:
					return img.Skip(offset).Take(4).ToArray();
				case BinaryType.NSRecord:
					return "НС" + img[offset + 4].ToString("00");
				default:
					return BitConverter.ToUInt16(img, offset + 4) + "=" +
						Convert.ToString(GetValue(BinaryType.Float, img, offset + 8), CultureInfo.InvariantCulture);
			}
		}

		/// <summary>
		/// A parameter's value and whether it is operational.
		/// </summary>
		public static object GetValue(BinaryType t, byte[] img, int offset, out bool oper)
		{
			oper = img[OPER_FLAGS_ADDR + (offset - PARAMS_ADDR) / 4] == 1;
			return GetValue(t, img, offset);
		}

		/// <summary>
		/// Time of an archive record from its header, null when the slot is erased. Day records
		/// are stamped at the reporting hour rh, month records also rd days on.
		/// </summary>
		public static DateTime? syncHeaderToDatetime(ArchiveType at, byte rd, byte rh, byte[] img, int offset)
		{
			if (img[offset] == 0xFF)
				return null;
			if (at == ArchiveType.Hour)
				return new DateTime(2000 + img[offset], img[offset + 1], img[offset + 2], img[offset + 3], 0, 0);
			if (at == ArchiveType.Day)
				return new DateTime(2000 + img[offset], img[offset + 1], img[offset + 2]).AddHours(rh);
			return new DateTime(2000 + img[offset], img[offset + 1], 1).AddHours(rh).AddDays(rd);
		}

		/// <summary>
		/// Hardware revision from the file data (its first range starts at flash address 0).
		/// </summary>
		public string getHwRevFromImage(byte[] data)
		{
			return ((char)data[HWREV_ADDR]).ToString();
		}

		/// <summary>
		/// The flash ranges a file holds, in file order: .AL all of the image, .MH all but the hour
		/// records.
		/// </summary>
		public IEnumerable<FlashRange> getAdsFileLayout(bool isAL, string hwRev)
		{
			var poor = (this == SPT942 && hwRev == "4") || hwRev == "6";
			var defs = Archives.Cast<ArchiveDef4L>().Where(x => x.ArchiveType.IsServiceArchive || x.poorMans942 == poor).ToArray();
			var end = defs.Max(x => (x.RecordsAddr2 ?? x.RecordsAddr) + x.Capacity * x.RecordSize);
			var hour = defs.Single(x => x.ArchiveType == ArchiveType.Hour);
			var skip = isAL ? new int[0] : new[] { hour.RecordsAddr, hour.RecordsAddr2 }.Where(x => x != null).Select(x => x.Value);
			var r = new List<FlashRange>();
			var start = 0;
			foreach (var s in skip)
			{
				r.Add(new FlashRange { Start = start, Length = s - start });
				start = s + hour.Capacity * hour.RecordSize;
			}
			r.Add(new FlashRange { Start = start, Length = end - start });
			return r;
		}

		public override int MaxBaudRate { get { return 9600; } }
		public override bool SupportsBaudRateChangeRequests { get { return false; } }
		protected override TagDef4 newTagDef() { return new TagDef4L(); }
		protected override ArchiveFieldDef4 newArchiveFieldDef() { return new ArchiveFieldDef4L(); }

		/// <summary>
		/// Heat meters: the temperature difference dt = t1 - t2 of each input, after t2.
		/// </summary>
		public IEnumerable<CalcFieldDef> GetCalculatedFields()
		{
			if (MeasureKind != MeasureKind.T)
				yield break;
			for (int ch = MaxGroups == 1 ? 0 : 1; ch <= (MaxGroups == 1 ? 0 : MaxGroups); ch++)
			{
				yield return new CalcFieldDef {
					Meter = this, Name = "dt", ChannelDef = group, DbType = "float", StdVar = StdVar.T, ElementType = typeof(double),
					channelNo = ch, eu = "°C",
					insertAfter = fieldName(ArchiveFields.First(x => x.Name == "t2"), ch),
					expression = string.Format("[{0}]-[{1}]", fieldName(ArchiveFields.First(x => x.Name == "t1"), ch), fieldName(ArchiveFields.First(x => x.Name == "t2"), ch)) };
			}
		}
	}

	/// <summary>
	/// RSbus meters of the M4 line: control archive, power log, params checksum, archive partitions.
	/// </summary>
	public abstract class Galsanor4M : Galsanor4
	{
		protected Galsanor4M(string caption, MeasureKind mk, int maxGroups, int maxChannels, params byte[] modelId)
			: base(caption, mk, maxGroups, maxChannels, modelId)
		{
			wellKnown[ImportantTag.Model] = new[] { tag(common, "Мод", "", TagKind.Info, PARAM_DBTYPE) };
			wellKnown[ImportantTag.ParamsCSum] = new[] { tag(common, "КСБД", "", TagKind.Info, "binary(2)") };
			tag(common, "Part", "", TagKind.Info, PARAM_DBTYPE);
			// two-group meters: a common operating time heads the ОБЩ totals (after the clock)
			if (group != common)
				tag(common, "Ти", "ч", TagKind.TotalCtr, "float");
			var totals = Tags.All.Where(x => x.Kind == TagKind.TotalCtr && x.Name != "Ти").ToArray();
			for (int i = 0; i < totals.Length; i++)
				archiveField(ArchiveType.Control, totals[i].Name, i, ((TagDef4)totals[i]).Units, StdVar.unknown);
			addArchive(new ArchiveDef4M(), ArchiveType.Hour, 1440, group);
			addArchive(new ArchiveDef4M(), ArchiveType.Day, 366, group);
			addArchive(new ArchiveDef4M(), ArchiveType.Month, 48, group);
			addArchive(new ArchiveDef4M(), ArchiveType.Control, 366, group);
			addArchive(new ArchiveDef4M(), ArchiveType.ErrorsLog, 1000, group);
			addArchive(new ArchiveDef4M(), ArchiveType.ParamsLog, 1000, group);
			addArchive(new ArchiveDef4M(), ArchiveType.PowerLog, 1000, group);
		}

		public override bool SupportsParamsDbChecksum { get { return true; } }
		public override int MaxBaudRate { get { return 57600; } }
		public override bool SupportsBaudRateChangeRequests { get { return true; } }
		protected override TagDef4 newTagDef() { return new TagDef4M(); }
		protected override ArchiveFieldDef4 newArchiveFieldDef() { return new ArchiveFieldDef4(); }
	}

	public class FlashRange
	{
		public int Start;
		public int Length;
	}

	public class TSPT941 : Galsanor4L { internal TSPT941() : base("СПТ941", MeasureKind.T, 1, 3, 0x09, 0x41, 0x00) { } }
	public class TSPT941_10 : Galsanor4L { internal TSPT941_10() : base("СПТ941.10", MeasureKind.T, 1, 3, 0x09, 0x41, 0x10) { } }
	public class TSPT942 : Galsanor4L { internal TSPT942() : base("СПТ942", MeasureKind.T, 2, 6, 0x09, 0x42, 0x00) { } }
	public class TSPT943 : Galsanor4L { internal TSPT943() : base("СПТ943", MeasureKind.T, 2, 6, 0x09, 0x43, 0x00) { } }
	public class TSPG741 : Galsanor4L
	{
		// parameters whose slot depends on the "СП" scheme
		private static readonly string[] SCHEME_PARAMS = { "Pб", "tс" };

		internal TSPG741() : base("СПГ741", MeasureKind.G, 1, 2, 0x07, 0x41, 0x00)
		{
			foreach (var name in SCHEME_PARAMS)
				((TagDef4L)FindTag(ChannelKind.Common, name)).address = -1;
		}

		/// <summary>
		/// Parameter slot of a scheme-dependent parameter under scheme spValue: 20 + 10·СП on.
		/// </summary>
		public static int? GetMappedDBParamOrdinal(string fieldName, byte spValue)
		{
			var i = Array.IndexOf(SCHEME_PARAMS, fieldName);
			return i < 0 ? (int?)null : 20 + 10 * spValue + i;
		}
	}

	public class TSPT940 : Galsanor4M { internal TSPT940() : base("СПТ940", MeasureKind.T, 1, 2, 0x09, 0x40, 0x00) { } }
	public class TSPT943rev3 : Galsanor4M { internal TSPT943rev3() : base("СПТ943 вер.3", MeasureKind.T, 2, 6, 0x09, 0x43, 0x03) { } }
	public class TSPT944 : Galsanor4M { internal TSPT944() : base("СПТ944", MeasureKind.T, 2, 6, 0x09, 0x44, 0x00) { } }
	public class TSPG740 : Galsanor4M { internal TSPG740() : base("СПГ740", MeasureKind.G, 1, 2, 0x07, 0x40, 0x00) { } }
	public class TSPG742 : Galsanor4M { internal TSPG742() : base("СПГ742", MeasureKind.G, 1, 2, 0x07, 0x42, 0x00) { } }

	public class TSPT941_20 : Galsanor4M
	{
		internal TSPT941_20() : base("СПТ941.20", MeasureKind.T, 1, 3, 0x09, 0x41, 0x20)
		{
			// added in a later firmware: the last columns of TSPT941_20_Params
			param(common, "AV3", "м³");
			param(common, "AM3", "т");
			param(common, "AQ", "{Q}");
			param(common, "AQг", "{Q}");
		}
	}
}
