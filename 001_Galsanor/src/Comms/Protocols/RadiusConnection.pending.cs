// Placeholder until the relay-server work (issue 11) brings the real RadiusConnection into
// src/Comms/Connections: MtrReader releases the bus of one. Delete this file on that merge.
namespace Galsanor.Comms.Connections
{
	public abstract class RadiusConnection : Connection
	{
		protected RadiusConnection(int readTimeout) : base(readTimeout)
		{
		}

		public abstract void checkReleaseBus(bool force);
	}
}
