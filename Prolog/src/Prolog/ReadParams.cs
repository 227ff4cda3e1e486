using System;
using Galsanor.Comms.Connections;
using Galsanor.Meters;

namespace Prolog
{
    public enum SessionType
    {
        /// <summary>
        /// Read the chosen data and store it.
        /// </summary>
        Poll,
        /// <summary>
        /// Show the meter's current values.
        /// </summary>
        LiveTags
    }

    /// <summary>
    /// What a manual read does: ManualReadForm fills it in and hands it to ManualReader.
    /// </summary>
    public abstract class MRParams
    {
        public SessionType SessionType = SessionType.Poll;
        public MtrReadSet ReadSet;
        public DateTime? start;
        public DateTime? end;
        /// <summary>
        /// M4 archive partition, 0xFFFF: the current one.
        /// </summary>
        public ushort M4Partition = 0xFFFF;
    }

    /// <summary>
    /// A read of a meter that is not in the database, over a connection given by hand.
    /// </summary>
    public class AnyReadParams : MRParams
    {
        public ConnectionType ConnType = ConnectionType.Serial;
        public string PortName;
        public string PhoneNo;
        public string ModemName;
        public BaudRate? BaudRate;
        public BusProtocolType? ProtocolType;
        public byte? NT;
    }

    /// <summary>
    /// A read of a node of the database, over its bus.
    /// </summary>
    public class NodeReadParams : MRParams
    {
        public DbServices.Node node;
    }
}
