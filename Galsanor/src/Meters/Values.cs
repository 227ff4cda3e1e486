using System;

namespace Galsanor.Meters
{
	public class Channel
	{
		public int No { get; private set; }
		/// <summary>
		/// "ОБЩ", "ТВ1" (RSbus meters); "0", "т1", "п2" (SPbus meters).
		/// </summary>
		public string Name { get; private set; }
		public ChannelKind Kind { get; private set; }

		internal Channel(int no, string name, ChannelKind kind)
		{
			No = no;
			Name = name;
			Kind = kind;
		}

		public override string ToString()
		{
			return Name;
		}
	}

	/// <summary>
	/// A definition bound to a channel number.
	/// </summary>
	public class Tag
	{
		public readonly TagDef def;
		public Channel Channel { get; private set; }
		public string EU { get; set; }

		public Tag(TagDef def, int channel)
		{
			this.def = def;
			Channel = new Channel(channel, def.Meter.nameOfChannel(def.ChannelDef, channel), def.ChannelDef.Kind);
		}

		public int Ordinal { get { return def.Ordinal; } }
		public string Name { get { return def.Name; } }
		/// <summary>
		/// Name of the storage column.
		/// </summary>
		public string FieldName { get { return def.Meter.fieldName(def, Channel.No); } }

		public override string ToString()
		{
			return FieldName;
		}
	}

	public class DataTag : Tag
	{
		public new readonly DataTagDef def;
		public object Value { get; set; }
		/// <summary>
		/// When the value was read; MinValue while it is not.
		/// </summary>
		public DateTime TimeStamp { get; set; }
		public int? Index { get; private set; }
		/// <summary>
		/// The value is an operational one (changeable while the meter runs).
		/// </summary>
		public bool Oper;

		public DataTag(DataTagDef def, int channel) : this(def, channel, null)
		{
		}

		public DataTag(DataTagDef def, int channel, int? index) : base(def, channel)
		{
			this.def = def;
			Index = index;
		}

		/// <summary>
		/// Column name in the parameter snapshot table; unique within a snapshot.
		/// </summary>
		public string Address { get { return def.Meter.address(this); } }
	}

	public class ArchiveField : Tag
	{
		private string caption;

		public ArchiveField(ArchiveFieldDef def, int channel) : base(def, channel)
		{
		}

		public string Caption
		{
			get { return caption ?? Name; }
			set { caption = value; }
		}
	}

	/// <summary>
	/// What the reader learns about a meter during the handshake.
	/// </summary>
	public class VitalInfo
	{
		public string id;
		public string hwRev;
		public string hwSerial;
		public string mtrParamsHash;
		public byte? nt;
		public byte? rd;
		public byte? rh;
		public TimeSpan? clockDiff;
	}
}
