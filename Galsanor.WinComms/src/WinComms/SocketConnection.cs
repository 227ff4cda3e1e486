using System.Net.Sockets;
using Galsanor.Comms.Connections;

namespace Galsanor.WinComms {
    /// <summary>
    /// What the TCP and UDP links share: the peer's host and port and a connected socket.
    /// </summary>
    public abstract class SocketConnection : Connection {
        protected readonly string host;
        protected readonly ushort port;
        protected Socket socket;

        protected SocketConnection(int timeout, string host, ushort port) : base(timeout) {
            this.host = host;
            this.port = port;
        }

        // Shutdown first: it wakes a read blocked on another thread, Close alone does not under Mono.
        protected override void close() {
            if (socket == null)
                return;
            try {
                socket.Shutdown(SocketShutdown.Both);
            } catch (SocketException) {
            }
            socket.Close();
        }

        protected override void write(byte[] data) {
            socket.Send(data);
        }
    }
}
