using System.Collections.Generic;
using System.Linq;

namespace Galsanor.Meters
{
	/// <summary>
	/// A meter model and its catalogue: channels, tags, archives and archive fields. Each model is
	/// one class T&lt;model&gt; with one instance; the class name is stored in the database.
	/// </summary>
	public abstract class Meter
	{
		public static readonly Meter SPT940 = new TSPT940();
		public static readonly Meter SPT941 = new TSPT941();
		public static readonly Meter SPT941_10 = new TSPT941_10();
		public static readonly Meter SPT941_20 = new TSPT941_20();
		public static readonly Meter SPT942 = new TSPT942();
		public static readonly Meter SPT943 = new TSPT943();
		public static readonly Meter SPT943rev3 = new TSPT943rev3();
		public static readonly Meter SPT944 = new TSPT944();
		public static readonly Meter SPG740 = new TSPG740();
		public static readonly Meter SPG741 = new TSPG741();
		public static readonly Meter SPG742 = new TSPG742();
		public static readonly Meter SPT961 = new TSPT961();
		public static readonly Meter SPT961M = new TSPT961M();
		public static readonly Meter SPT961_1 = new TSPT961_1();
		public static readonly Meter SPT961_1M = new TSPT961_1M();
		public static readonly Meter SPT962 = new TSPT962();
		public static readonly Meter SPT963 = new TSPT963();
		public static readonly Meter SPG761 = new TSPG761();
		public static readonly Meter SPG761_1 = new TSPG761_1();
		public static readonly Meter SPG761_3 = new TSPG761_3();
		public static readonly Meter SPG762 = new TSPG762();
		public static readonly Meter SPG762_1 = new TSPG762_1();
		public static readonly Meter SPG763 = new TSPG763();
		public static readonly Meter SPG763_1 = new TSPG763_1();
		public static readonly Meter SPE542 = new TSPE542();
		public static readonly Meter SPE543 = new TSPE543();

		public static IEnumerable<Meter> SupportedMeters { get; } = new[] {
			SPT940, SPT941, SPT941_10, SPT941_20, SPT942, SPT943, SPT943rev3, SPT944,
			SPG740, SPG741, SPG742,
			SPT961, SPT961M, SPT961_1, SPT961_1M, SPT962, SPT963,
			SPG761, SPG761_1, SPG761_3, SPG762, SPG762_1, SPG763, SPG763_1,
			SPE542, SPE543 };

		/// <summary>
		/// The meter whose class is named typeName (e.g. "TSPT941_20"), or null.
		/// </summary>
		public static Meter FromTypeString(string typeName)
		{
			return SupportedMeters.FirstOrDefault(x => x.GetType().Name == typeName);
		}

		private readonly List<ChannelDef> channels = new List<ChannelDef>();
		private readonly List<ArchiveDef> archives = new List<ArchiveDef>();
		private readonly List<ArchiveFieldDef> archiveFields = new List<ArchiveFieldDef>();
		protected readonly Dictionary<ImportantTag, DataTagDef[]> wellKnown = new Dictionary<ImportantTag, DataTagDef[]>();

		protected Meter(string caption, MeasureKind mk, int maxGroups, int maxChannels)
		{
			Caption = caption;
			MeasureKind = mk;
			MaxGroups = maxGroups;
			MaxChannels = maxChannels;
		}

		public string Caption { get; private set; }
		public abstract BusProtocolType BusType { get; }
		public MeasureKind MeasureKind { get; private set; }
		public bool SupportedByProlog4 { get { return true; } }
		public bool InDevelopment { get { return false; } }
		public virtual bool SupportsParamsDbChecksum { get { return false; } }
		/// <summary>
		/// Groups: heat inputs "ТВ" (RSbus), consumers (SPbus).
		/// </summary>
		public int MaxGroups { get; private set; }
		/// <summary>
		/// Channels: pipes (sensors) of T/G meters, metering channels of E meters.
		/// </summary>
		public int MaxChannels { get; private set; }
		public TagDefCollection Tags { get; } = new TagDefCollection();
		public IEnumerable<ArchiveDef> Archives { get { return archives; } }
		public IEnumerable<ArchiveFieldDef> ArchiveFields { get { return archiveFields; } }
		public IEnumerable<ChannelDef> Channels { get { return channels; } }

		public bool HasArchive(ArchiveType at)
		{
			return archives.Any(x => x.ArchiveType == at);
		}

		/// <summary>
		/// New tags for a parameter snapshot: channel by channel, each in catalogue order. This is
		/// the column order of the _Params table.
		/// </summary>
		public DataTag[] getBasicParams()
		{
			var defs = Tags.All.Where(x => x.Kind == TagKind.Parameter).ToArray();
			return channels.SelectMany(cd => Enumerable.Range(cd.Start, cd.Count)
					.SelectMany(ch => defs.Where(d => d.ChannelDef == cd).Select(d => new DataTag(d, ch))))
				.ToArray();
		}

		/// <summary>
		/// New tags (on their first channel) for the tags the reader needs first.
		/// </summary>
		public virtual Dictionary<ImportantTag, DataTag[]> GetWellKnownTags()
		{
			return wellKnown.ToDictionary(kv => kv.Key, kv => kv.Value.Select(d => new DataTag(d, d.ChannelDef.Start)).ToArray());
		}

		public byte? GetNTFromTag(string value)
		{
			byte nt;
			return byte.TryParse(value, out nt) ? nt : (byte?)null;
		}

		public string GetDisplayFormat(TagDef td)
		{
			return td.DbType == "float" ? "0.###" : null;
		}

		public DataTagDef FindTag(ChannelKind kind, string key)
		{
			return Tags.All.FirstOrDefault(x => x.ChannelDef.Kind == kind && x.Key == key);
		}

		/// <summary>
		/// The tag with this key on the channel named channelName ("ОБЩ", "ТВ1", "0", "т1", ...).
		/// </summary>
		public DataTagDef FindTag(string channelName, string key)
		{
			return Tags.All.FirstOrDefault(x => x.Key == key &&
				Enumerable.Range(x.ChannelDef.Start, x.ChannelDef.Count).Any(ch => nameOfChannel(x.ChannelDef, ch) == channelName));
		}

		internal abstract string nameOfChannel(ChannelDef cd, int no);
		internal abstract string fieldName(TagDef td, int channel);
		internal abstract string address(DataTag t);

		protected ChannelDef addChannel(ChannelKind kind, int start, int count, string prefix)
		{
			var cd = new ChannelDef { Kind = kind, Start = start, Count = count, Prefix = prefix };
			channels.Add(cd);
			return cd;
		}

		/// <summary>
		/// Adds a tag; its ordinal is given, or (ordinal &lt; 0) the next one among the tags of the
		/// same kind and channel set.
		/// </summary>
		protected T addTag<T>(T d, string name, string key, int ordinal, TagKind kind, ChannelDef cd, string dbType, StdVar sv = StdVar.unknown) where T : DataTagDef
		{
			d.Meter = this;
			d.Name = name;
			d.Key = key;
			d.Ordinal = ordinal >= 0 ? ordinal : Tags.All.Count(x => x.Kind == kind && x.ChannelDef == cd);
			d.Kind = kind;
			d.ChannelDef = cd;
			d.DbType = dbType;
			d.StdVar = sv;
			d.ElementType = dbType == "float" ? typeof(double) : typeof(string);
			Tags.Add(d);
			return d;
		}

		protected void addArchive(ArchiveDef a, ArchiveType at, int capacity, ChannelDef cd)
		{
			a.ArchiveType = at;
			a.Capacity = capacity;
			a.ChannelDef = cd;
			archives.Add(a);
		}

		protected T addArchiveField<T>(T f, ArchiveType at, string name, int ordinal, ChannelDef cd, string dbType, StdVar sv) where T : ArchiveFieldDef
		{
			f.Meter = this;
			f.ArchiveType = at;
			f.Name = name;
			f.Ordinal = ordinal;
			f.ChannelDef = cd;
			f.DbType = dbType;
			f.StdVar = sv;
			f.ElementType = dbType == "float" ? typeof(double) : dbType.StartsWith("binary") ? typeof(byte[]) : typeof(string);
			archiveFields.Add(f);
			return f;
		}

		public override string ToString()
		{
			return Caption;
		}
	}
}
