using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Galsanor.Comms.Win;

namespace Galsanor.Comms.Connections {
    /// <summary>
    /// Dial-up link through a Windows modem: AT commands on the modem's COM port.
    /// </summary>
    public class ModemConnection : Connection {
        // Modems take the DTE rate from the AT commands, so one fast rate fits all of them.
        const int MODEM_BAUD = 115200;
        const int COMMAND_TIMEOUT = 5000;
        const int DIAL_TIMEOUT = 60000;
        static readonly string[] failureAnswers = { "NO CARRIER", "BUSY", "NO DIALTONE", "NO DIAL TONE", "NO ANSWER", "ERROR" };

        readonly string modemName;
        readonly string phoneNo;

        /// <summary>
        /// The modem's port; null until Open has found the modem.
        /// </summary>
        public CommPort port;

        public ModemConnection(int timeout, string modemName, string phoneNo) : base(timeout) {
            this.modemName = modemName;
            this.phoneNo = phoneNo;
        }

        protected override void open() {
            var modem = ModemManager.Instance.Modems.FirstOrDefault(m => m.Name == modemName);
            if (modem == null || modem.PortName == null)
                throw new ECommException(ExcSeverity.Reset, CommError.NotConnected, "модем '" + modemName + "' не найден");
            port = new CommPort(modem.PortName, MODEM_BAUD, System.IO.Ports.StopBits.One);
            port.serial.DtrEnable = true;
            port.serial.RtsEnable = true;
            port.Open();
            command("ATZ", "OK", COMMAND_TIMEOUT);
            command("ATD" + phoneNo, "CONNECT", DIAL_TIMEOUT);
            // the '\n' that ends the CONNECT line
            port.Read(new byte[1], 0, 1, 200);
            port.carrierRequired = true;
        }

        /// <summary>
        /// Sends an AT command and reads the modem's answer lines until one starts with expected.
        /// </summary>
        void command(string cmd, string expected, int timeout) {
            Log(LogLevel.Debug, "модем <- " + cmd, null);
            port.Write(Encoding.ASCII.GetBytes(cmd + "\r"));
            var deadline = DateTime.Now.AddMilliseconds(timeout);
            var line = new StringBuilder();
            var b = new byte[1];
            while (true) {
                int left = (int)(deadline - DateTime.Now).TotalMilliseconds;
                if (left <= 0 || port.Read(b, 0, 1, left) == 0)
                    throw new ECommException(ExcSeverity.Reset, CommError.NotConnected, "модем не ответил на " + cmd);
                if (b[0] != '\r' && b[0] != '\n') {
                    line.Append((char)b[0]);
                    continue;
                }
                if (line.Length == 0)
                    continue;
                var answer = line.ToString();
                line.Clear();
                Log(LogLevel.Debug, "модем -> " + answer, null);
                if (answer.StartsWith(expected))
                    return;
                if (failureAnswers.Any(f => answer.StartsWith(f)))
                    throw new ECommException(ExcSeverity.Reset, CommError.NotConnected, "модем: " + answer);
            }
        }

        /// <summary>
        /// Hangs up (guard time, +++, ATH) if the line is up, then closes the port.
        /// </summary>
        protected override void close() {
            if (port == null)
                return;
            try {
                if (port.carrierRequired && port.IsHandleValid) {
                    Thread.Sleep(1100);
                    port.Write(Encoding.ASCII.GetBytes("+++"));
                    Thread.Sleep(1100);
                    port.Write(Encoding.ASCII.GetBytes("ATH\r"));
                    Thread.Sleep(500);
                }
            } finally {
                port.Close();
            }
        }

        protected override void write(byte[] data) {
            port.Write(data);
        }

        protected override int read(byte[] buffer, int offset, int count, int timeout) {
            int n = port.Read(buffer, offset, count, timeout);
            if (n == 0 && !port.IsHandleValid)
                throw new IOException("обрыв связи");
            return n;
        }

        protected override void purge(PurgeFlags flags) {
            port.Purge(flags);
        }

        public override string ToString() {
            return string.Format("модем '{0}', {1}", modemName, phoneNo);
        }
    }
}
