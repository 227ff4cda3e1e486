using System;
using System.Globalization;
using System.Linq;

namespace Galsanor.Meters
{
	/// <summary>
	/// SPbus meters. Channel 0 is common ("0"); channels are pipes "т1".. (E meters: "к1"..),
	/// groups are consumers "п1".. (E meters: "г1"..). A tag is addressed by its channel number
	/// and parameter number (Ordinal; 0-99 common, 100-199 channel, 200-299 group), Key being that
	/// number as "NNN", or "NNNнII" for element II of an indexed parameter. Archives are addressed
	/// by ArchiveDef6.Ordinal, their fields by parameter number.
	/// </summary>
	public abstract class Galsanor6 : Meter
	{
		// key, name, kind of the common tags of every model; the well-known ones are picked by key below
		private static readonly object[][] COMMON_TAGS = {
			new object[] { "003", "NT", TagKind.Parameter }, new object[] { "008", "ИД", TagKind.Parameter },
			new object[] { "024", "ЧР", TagKind.Parameter }, new object[] { "025", "СР", TagKind.Parameter },
			new object[] { "031н00", "СП", TagKind.Parameter }, new object[] { "054н06", "КСБД", TagKind.Parameter },
			new object[] { "099н00", "Мод", TagKind.Parameter },
			new object[] { "060", "Время", TagKind.Info }, new object[] { "061", "Дата", TagKind.Info } };

		// ordinal, name, kind of channel (or group), StdVar; totals repeat the V/M/Q/W ones
		private static readonly object[][] FIELDS_T = {
			new object[] { 156, "t", ChannelKind.Channel, StdVar.T }, new object[] { 157, "P", ChannelKind.Channel, StdVar.P },
			new object[] { 160, "V", ChannelKind.Channel, StdVar.unknown }, new object[] { 161, "M", ChannelKind.Channel, StdVar.unknown },
			new object[] { 262, "Q", ChannelKind.Group, StdVar.unknown } };
		private static readonly object[][] FIELDS_G = {
			new object[] { 156, "t", ChannelKind.Channel, StdVar.T }, new object[] { 157, "P", ChannelKind.Channel, StdVar.P },
			new object[] { 160, "Vр", ChannelKind.Channel, StdVar.unknown }, new object[] { 163, "V", ChannelKind.Channel, StdVar.unknown } };
		private static readonly object[][] FIELDS_E = {
			new object[] { 160, "W", ChannelKind.Channel, StdVar.unknown }, new object[] { 260, "W", ChannelKind.Group, StdVar.unknown } };

		private const int ORD_NS = 70;

		protected Galsanor6(string caption, MeasureKind mk, int maxGroups, int maxChannels)
			: base(caption, mk, maxGroups, maxChannels)
		{
			bool e = mk == MeasureKind.E;
			var common = addChannel(ChannelKind.Common, 0, 1, "");
			var chans = addChannel(ChannelKind.Channel, 1, maxChannels, e ? "к" : "т");
			var groups = addChannel(ChannelKind.Group, 1, maxGroups, e ? "г" : "п");
			Func<ChannelKind, ChannelDef> cd = k => k == ChannelKind.Channel ? chans : groups;

			foreach (var t in COMMON_TAGS)
				addTag(new DataTagDef6(), (string)t[1], (string)t[0], int.Parse(((string)t[0]).Substring(0, 3)), (TagKind)t[2], common, "varchar(128)");
			wellKnown[ImportantTag.NetAddr] = new[] { FindTag(ChannelKind.Common, "003") };
			wellKnown[ImportantTag.Ident] = new[] { FindTag(ChannelKind.Common, "008") };
			wellKnown[ImportantTag.RHour] = new[] { FindTag(ChannelKind.Common, "024") };
			wellKnown[ImportantTag.RDay] = new[] { FindTag(ChannelKind.Common, "025") };
			wellKnown[ImportantTag.ParamsCSum] = new[] { FindTag(ChannelKind.Common, "054н06") };
			wellKnown[ImportantTag.Model] = new[] { FindTag(ChannelKind.Common, "099н00") };

			var fields = e ? FIELDS_E : mk == MeasureKind.G ? FIELDS_G : FIELDS_T;
			foreach (var f in fields.Where(x => (StdVar)x[3] == StdVar.unknown))
				addTag(new DataTagDef6(), (string)f[1], ((int)f[0]).ToString("000"), (int)f[0], TagKind.TotalCtr, cd((ChannelKind)f[2]), "float");

			int n = 0;
			foreach (var at in new[] { ArchiveType.Hour, ArchiveType.Day, ArchiveType.Month })
			{
				addArchive(new ArchiveDef6 { Ordinal = 65530 + 2 * n++ }, at, at == ArchiveType.Hour ? 1080 : at == ArchiveType.Day ? 365 : 48, common);
				foreach (var f in fields)
					addArchiveField(new ArchiveFieldDef(), at, (string)f[1], (int)f[0], cd((ChannelKind)f[2]), "float", (StdVar)f[3]);
				if (!e)
					addArchiveField(new ArchiveFieldDef(), at, "НС", ORD_NS, common, "varchar(8)", StdVar.NS);
			}
			// the older G models' storage-unit files also hold archive 65528 of day records
			if (mk == MeasureKind.G && !(this is Galsanor6N))
				addArchive(new ArchiveDef6 { Ordinal = 65528 }, ArchiveType.Day, 24, common);
			addArchive(new ArchiveDef6 { Ordinal = 65521 }, ArchiveType.ErrorsLog, 500, common);
			addArchive(new ArchiveDef6 { Ordinal = 65522 }, ArchiveType.ParamsLog, 500, common);
			addArchive(new ArchiveDef6 { Ordinal = 65523 }, ArchiveType.PowerLog, 500, common);
		}

		public override BusProtocolType BusType { get { return BusProtocolType.SPbus; } }

		internal override string nameOfChannel(ChannelDef cd, int no)
		{
			return cd.Kind == ChannelKind.Common ? "0" : cd.Prefix + no;
		}

		internal override string fieldName(TagDef td, int channel)
		{
			return td.ChannelDef.Kind == ChannelKind.Common ? td.Name : td.Name + " " + td.ChannelDef.Prefix + channel.ToString("00");
		}

		internal override string address(DataTag t)
		{
			return t.Channel.Kind == ChannelKind.Common ? t.def.Key : t.def.Key + t.Channel.Name;
		}

		/// <summary>
		/// The kind of channel a parameter number (or group of indexed parameters) belongs to.
		/// </summary>
		public static ChannelKind getChannelKind(int paramOrdinalOrGroup)
		{
			return paramOrdinalOrGroup < 100 ? ChannelKind.Common : paramOrdinalOrGroup < 200 ? ChannelKind.Channel : ChannelKind.Group;
		}

		/// <summary>
		/// The archive field ordinal of each data column of an older version's (.mdb) archive table,
		/// whose columns give each field of the catalogue for each of its channels in turn ("t_т1",
		/// "t_т2", .., "P_т1", .., "НС").
		/// </summary>
		public int[] getMdbMap()
		{
			return ArchiveFields.Where(x => x.ArchiveType == ArchiveType.Day).SelectMany(x => Enumerable.Repeat(x.Ordinal, x.ChannelDef.Count)).ToArray();
		}

		/// <summary>
		/// Splits a legacy column caption "Vр_т1" into name "Vр", channel letter "т" and channel 1;
		/// a caption without '_' is a common field (channel 0).
		/// </summary>
		public static void SplitVarCaption(string caption, out string name, out string channelLetter, out int channel)
		{
			var i = caption.LastIndexOf('_');
			name = i < 0 ? caption : caption.Substring(0, i);
			var ch = i < 0 ? "" : caption.Substring(i + 1);
			channelLetter = ch.Length > 0 ? ch.Substring(0, 1) : "";
			channel = ch.Length > 1 ? int.Parse(ch.Substring(1)) : 0;
		}

		/// <summary>
		/// The meter's clock from the values of its time and date parameters, "HH-mm-ss/dd-MM-yy".
		/// </summary>
		public static DateTime TimeStringToDateTime(string timeSlashDate)
		{
			return DateTime.ParseExact(timeSlashDate, "HH-mm-ss/dd-MM-yy", CultureInfo.InvariantCulture);
		}
	}

	/// <summary>
	/// SPbus meters of the newer line.
	/// </summary>
	public abstract class Galsanor6N : Galsanor6
	{
		protected Galsanor6N(string caption, MeasureKind mk, int maxGroups, int maxChannels)
			: base(caption, mk, maxGroups, maxChannels)
		{
		}
	}

	public class TSPT961 : Galsanor6 { internal TSPT961() : base("СПТ961", MeasureKind.T, 6, 12) { } }
	public class TSPT961M : Galsanor6 { internal TSPT961M() : base("СПТ961М", MeasureKind.T, 6, 12) { } }
	public class TSPT961_1 : Galsanor6 { internal TSPT961_1() : base("СПТ961.1", MeasureKind.T, 3, 6) { } }
	public class TSPT962 : Galsanor6 { internal TSPT962() : base("СПТ962", MeasureKind.T, 4, 8) { } }
	public class TSPG761 : Galsanor6 { internal TSPG761() : base("СПГ761", MeasureKind.G, 1, 3) { } }
	public class TSPG762 : Galsanor6 { internal TSPG762() : base("СПГ762", MeasureKind.G, 2, 6) { } }
	public class TSPG763 : Galsanor6 { internal TSPG763() : base("СПГ763", MeasureKind.G, 4, 12) { } }
	public class TSPE542 : Galsanor6 { internal TSPE542() : base("СПЕ542", MeasureKind.E, 8, 32) { } }
	public class TSPE543 : Galsanor6 { internal TSPE543() : base("СПЕ543", MeasureKind.E, 16, 64) { } }

	public class TSPT961_1M : Galsanor6N { internal TSPT961_1M() : base("СПТ961.1М", MeasureKind.T, 3, 6) { } }
	public class TSPT963 : Galsanor6N { internal TSPT963() : base("СПТ963", MeasureKind.T, 6, 12) { } }
	public class TSPG761_1 : Galsanor6N { internal TSPG761_1() : base("СПГ761.1", MeasureKind.G, 1, 3) { } }
	public class TSPG761_3 : Galsanor6N { internal TSPG761_3() : base("СПГ761.3", MeasureKind.G, 1, 3) { } }
	public class TSPG762_1 : Galsanor6N { internal TSPG762_1() : base("СПГ762.1", MeasureKind.G, 2, 6) { } }
	public class TSPG763_1 : Galsanor6N { internal TSPG763_1() : base("СПГ763.1", MeasureKind.G, 4, 12) { } }
}
