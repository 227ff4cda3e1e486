namespace Galsanor.Comms.Connections {
    /// <summary>
    /// Direct serial port link (8 data bits, no parity).
    /// </summary>
    public class WinPortConnection : Connection {
        readonly CommPort port;

        public WinPortConnection(int timeout, string portName, BaudRate baudRate, StopBits stopBits) : base(timeout) {
            // The StopBits cast keeps the numeric value, so this StopBits enum must number its
            // members as System.IO.Ports.StopBits does.
            port = new CommPort(portName, (int)baudRate, (System.IO.Ports.StopBits)stopBits);
        }

        public override BaudRate BaudRate {
            // A rate with no BaudRate member comes back as an unnamed BaudRate value.
            get { return (BaudRate)port.serial.BaudRate; }
            set { port.serial.BaudRate = (int)value; }
        }

        protected override void open() {
            port.Open();
        }

        protected override void close() {
            port.Close();
        }

        protected override void write(byte[] data) {
            port.Write(data);
        }

        protected override int read(byte[] buffer, int offset, int count, int timeout) {
            return port.Read(buffer, offset, count, timeout);
        }

        protected override void purge(PurgeFlags flags) {
            port.Purge(flags);
        }

        public override string ToString() {
            return port.serial.PortName;
        }
    }
}
