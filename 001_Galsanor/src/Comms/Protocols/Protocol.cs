using Galsanor.Comms.Connections;
using Galsanor.Meters;

namespace Galsanor.Comms.Protocols
{
	/// <summary>
	/// A meter protocol over a Connection.
	/// </summary>
	public abstract class Protocol
	{
		/// <summary>
		/// Default answer timeout in ms for a bus protocol over a kind of connection.
		/// </summary>
		public static int GetDefaultTimeout(BusProtocolType proto, ConnectionType connType)
		{
			int t;
			switch (connType)
			{
				case ConnectionType.Serial: t = 1000; break;
				case ConnectionType.Modem: t = 5000; break;
				case ConnectionType.Radius: t = 10000; break;
				default: t = 3000; break;
			}
			// SPbus answers are longer text frames.
			return proto == BusProtocolType.SPbus ? t * 3 / 2 : t;
		}
	}
}
