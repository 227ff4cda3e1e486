using System.ComponentModel;

namespace Galsanor.Meters
{
	/// <summary>
	/// What a channel groups: the meter as a whole, a pipe/channel, a consumer/group, or (RSbus
	/// meters) a heat input "ТВ".
	/// </summary>
	public enum ChannelKind
	{
		Common,
		Channel,
		Group,
		TV
	}

	/// <summary>
	/// Measured medium: heat (T), gas (G), electricity (E).
	/// </summary>
	public enum MeasureKind
	{
		unknown,
		T,
		G,
		E
	}

	public enum TagKind
	{
		/// <summary>a setting of the meter's database, kept in parameter snapshots</summary>
		Parameter,
		/// <summary>a totalizer, kept in the Totals table</summary>
		TotalCtr,
		/// <summary>current state, not stored</summary>
		Info
	}

	/// <summary>
	/// Tags the reader needs before anything else (Meter.GetWellKnownTags).
	/// </summary>
	public enum ImportantTag
	{
		Ident,
		Model,
		NetAddr,
		RDay,
		RHour,
		SerialNo,
		ParamsCSum,
		EngUnits
	}

	/// <summary>
	/// The physical kind of a field, which decides how reports sum it: P, T and G are averaged,
	/// NS flags are OR-ed, SP keeps the last value, the rest are added up.
	/// </summary>
	public enum StdVar
	{
		unknown,
		NS,
		SP,
		P,
		T,
		G
	}

	public enum BusProtocolType
	{
		[Description("RSbus (М4)")]
		RSbus = 0,
		[Description("SPbus")]
		SPbus = 1,
		SP_MASTER_PROTOCOL = SPbus
	}
}
