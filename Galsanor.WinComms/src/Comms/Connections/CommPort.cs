using System;
using System.IO.Ports;

namespace Galsanor.Comms.Connections {
    /// <summary>
    /// The serial port under a WinPortConnection or a ModemConnection.
    /// </summary>
    public class CommPort {
        internal readonly SerialPort serial;

        /// <summary>
        /// Set once a modem is online: losing the carrier (DCD) then counts as a dropped line.
        /// </summary>
        internal bool carrierRequired;

        internal CommPort(string portName, int baudRate, System.IO.Ports.StopBits stopBits) {
            serial = new SerialPort(portName, baudRate, Parity.None, 8, stopBits);
        }

        /// <summary>
        /// False once the port is closed or a modem line has dropped.
        /// </summary>
        public bool IsHandleValid {
            get { return serial.IsOpen && (!carrierRequired || serial.CDHolding); }
        }

        internal void Open() {
            carrierRequired = false;
            serial.Open();
        }

        internal void Close() {
            serial.Close();
        }

        internal void Write(byte[] data) {
            serial.Write(data, 0, data.Length);
        }

        internal int Read(byte[] buffer, int offset, int count, int timeout) {
            serial.ReadTimeout = timeout;
            try {
                return serial.Read(buffer, offset, count);
            } catch (TimeoutException) {
                return 0;
            }
        }

        internal void Purge(PurgeFlags flags) {
            if ((flags & PurgeFlags.RX) != 0)
                serial.DiscardInBuffer();
            if ((flags & PurgeFlags.TX) != 0)
                serial.DiscardOutBuffer();
        }
    }
}
