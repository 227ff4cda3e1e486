using System.Net;
using System.Net.Sockets;
using Galsanor.Comms.Connections;

namespace Galsanor.WinComms {
    /// <summary>
    /// UDP link to host:port; datagrams are read as one byte stream.
    /// </summary>
    public class UDPConnection : SocketConnection {
        /// <summary>
        /// 65536 bytes holds any datagram a UDP length field allows, so one Receive always takes a
        /// whole datagram.
        /// </summary>
        readonly byte[] dgram = new byte[65536];
        /// <summary>
        /// dgram[dgramPos..dgramLen) is the unread rest of the last datagram. When the two are
        /// equal, it is used up.
        /// </summary>
        int dgramPos, dgramLen;

        public UDPConnection(int timeout, string host, ushort port) : base(timeout, host, port) {
        }

        protected override void open() {
            // Only the first resolved address is tried.
            var addr = Dns.GetHostAddresses(host)[0];
            socket = new Socket(addr.AddressFamily, SocketType.Dgram, ProtocolType.Udp);
            // Connect fixes the peer, so Receive takes only datagrams from host:port.
            socket.Connect(addr, port);
            dgramPos = dgramLen = 0;
        }

        protected override int read(byte[] buffer, int offset, int count, int timeout) {
            if (dgramPos == dgramLen) {
                // Poll wants microseconds, so a 500 ms timeout becomes 500000. Returns 0 when
                // nothing arrives in time.
                if (!socket.Poll(timeout * 1000, SelectMode.SelectRead))
                    return 0;
                dgramLen = socket.Receive(dgram);
                dgramPos = 0;
            }
            // A datagram longer than count is handed out over several reads.
            int n = System.Math.Min(count, dgramLen - dgramPos);
            System.Array.Copy(dgram, dgramPos, buffer, offset, n);
            dgramPos += n;
            return n;
        }

        // Sent datagrams cannot be taken back, so only RX is purged.
        protected override void purge(PurgeFlags flags) {
            if ((flags & PurgeFlags.RX) != 0) {
                dgramPos = dgramLen = 0;
                // Drains datagrams already queued, so the next read starts with fresh data.
                while (socket.Available > 0)
                    socket.Receive(dgram);
            }
        }

        public override string ToString() {
            return string.Format("UDP {0}:{1}", host, port);
        }
    }
}
