using System;
using System.Collections.Generic;

namespace Galsanor.Meters
{
	/// <summary>
	/// A set of channels of one kind: numbers Start..Start+Count-1, named after Prefix.
	/// </summary>
	public class ChannelDef
	{
		public ChannelKind Kind { get; internal set; }
		public int Start { get; internal set; }
		public int Count { get; internal set; }
		public string Prefix { get; internal set; }
	}

	/// <summary>
	/// Definition of a field or tag of a meter model.
	/// </summary>
	public abstract class TagDef
	{
		public Meter Meter { get; internal set; }
		public string Name { get; internal set; }
		public int Ordinal { get; internal set; }
		public ChannelDef ChannelDef { get; internal set; }
		/// <summary>
		/// SQL type of the storage column, e.g. "float", "binary(4)", "varchar(128)".
		/// </summary>
		public string DbType { get; internal set; }
		public StdVar StdVar { get; internal set; }
		public Type ElementType { get; internal set; }
	}

	/// <summary>
	/// A tag read from the meter. Key finds it within its channel: the name for RSbus meters,
	/// the parameter number "NNN" or "NNNнII" (index II) for SPbus meters.
	/// </summary>
	public class DataTagDef : TagDef
	{
		public string Key { get; internal set; }
		public TagKind Kind { get; internal set; }
	}

	public class TagDef4 : DataTagDef
	{
		/// <summary>
		/// Literal units, or a placeholder "{P}"/"{Q}" resolved by Galsanor4.getEU.
		/// </summary>
		public string Units { get; internal set; }
	}

	public class TagDef4L : TagDef4
	{
		/// <summary>
		/// Flash address of a total; negative for an SPG741 parameter whose slot the "СП" scheme
		/// chooses (TSPG741.GetMappedDBParamOrdinal); null for other parameters (slot = Ordinal).
		/// </summary>
		public int? address;
		/// <summary>
		/// How much further the value of channel 2 lies.
		/// </summary>
		public int? channelOffset;
		public Galsanor4L.BinaryType internalType;
	}

	public class TagDef4M : TagDef4
	{
	}

	public class DataTagDef6 : DataTagDef
	{
	}

	/// <summary>
	/// A column computed from other archive columns (DataColumn expression).
	/// </summary>
	public class CalcFieldDef : TagDef
	{
		public int channelNo;
		public string insertAfter;
		public string expression;
		public string eu;
	}

	public class ArchiveDef
	{
		public ArchiveType ArchiveType { get; internal set; }
		/// <summary>
		/// Number of records the meter keeps.
		/// </summary>
		public int Capacity { get; internal set; }
		public ChannelDef ChannelDef { get; internal set; }
	}

	public class ArchiveDef4L : ArchiveDef
	{
		/// <summary>
		/// The reduced layout of some SPT942 revisions.
		/// </summary>
		public bool poorMans942;
		/// <summary>
		/// Flash addresses of the record headers and records of the first channel and of channel 2.
		/// </summary>
		public int? HeadersAddr, HeadersAddr2;
		public int RecordsAddr;
		public int? RecordsAddr2;
		public int RecordSize;
	}

	public class ArchiveDef4M : ArchiveDef
	{
	}

	public class ArchiveDef6 : ArchiveDef
	{
		/// <summary>
		/// SPbus archive number.
		/// </summary>
		public int Ordinal { get; internal set; }
	}

	public class ArchiveFieldDef : TagDef
	{
		public ArchiveType ArchiveType { get; internal set; }
	}

	public class ArchiveFieldDef4 : ArchiveFieldDef
	{
		public string Units { get; internal set; }
	}

	public class ArchiveFieldDef4L : ArchiveFieldDef4
	{
		/// <summary>
		/// Offset within the record.
		/// </summary>
		public int FieldOffset;
		public Galsanor4L.BinaryType InternalType;
	}

	public class TagDefCollection
	{
		private readonly List<DataTagDef> all = new List<DataTagDef>();

		public IEnumerable<DataTagDef> All { get { return all; } }

		internal void Add(DataTagDef d)
		{
			all.Add(d);
		}
	}
}
