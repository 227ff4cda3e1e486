using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Galsanor.Comms.Connections;

namespace Galsanor.WinComms {
    /// <summary>
    /// TCP client link to host:port (e.g. a GSM/Ethernet converter in front of the meter bus).
    /// </summary>
    public class TCPConnection : SocketConnection {
        const int CONNECT_TIMEOUT = 15000;


        public TCPConnection(int timeout, string host, ushort port) : base(timeout, host, port) {
        }

        protected override void open() {
            var addr = Dns.GetHostAddresses(host)[0];
            socket = new Socket(addr.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
            var ar = socket.BeginConnect(addr, port, null, null);
            if (!ar.AsyncWaitHandle.WaitOne(CONNECT_TIMEOUT))
                throw new TimeoutException("истекло время ожидания подключения");
            socket.EndConnect(ar);
            socket.NoDelay = true;
        }

        protected override int read(byte[] buffer, int offset, int count, int timeout) {
            if (!socket.Poll(timeout * 1000, SelectMode.SelectRead))
                return 0;
            int n = socket.Receive(buffer, offset, count, SocketFlags.None);
            if (n == 0)
                throw new IOException("соединение закрыто удалённой стороной");
            return n;
        }

        // Bytes already handed to TCP cannot be taken back, so only RX is purged.
        protected override void purge(PurgeFlags flags) {
            if ((flags & PurgeFlags.RX) != 0 && socket.Available > 0)
                socket.Receive(new byte[socket.Available]);
        }

        public override string ToString() {
            return string.Format("TCP {0}:{1}", host, port);
        }
    }
}
