/*
 * Carries one write: a channel, an ordinal, a value and an optional flag.
 */
using Galsanor.Comms;
using Galsanor.Comms.Protocols.M4;
using RSC = Galsanor.Comms.Radius.Messaging;

namespace Galsanor.Comms.Protocols.M4
{
	public class TagWriteData
	{
		public int channel;
		public int ordinal;
		public object value;
		public bool? oper;
	}
}
