/*
 * Passes every constructor argument unchanged to RadiusConnection, reports "WCF" as the transport
 * name and names WcfSession as the session class.
 */
using System;
using Galsanor.Comms.Radius.Messaging;
using Galsanor.Comms.Win;

namespace Galsanor.Comms.Connections {
    public class RadiusWcfConnection : RadiusConnection {
        public RadiusWcfConnection(int readTimeout, string serverHost, ushort serverPort, string username, string password, string adapterId,
            int lineId)
          : base(readTimeout, serverHost, serverPort, username, password, adapterId, lineId) {
        }


        protected override string transportProtocolName { get { return "WCF"; } }


        /// <summary>
        /// Returns a type, not an instance; WcfSession routes server data and timeslot callbacks to
        /// connections by bus id.
        /// </summary>
        protected override Type getSessionType() {
            return typeof(WcfSession);
        }
    }
}
