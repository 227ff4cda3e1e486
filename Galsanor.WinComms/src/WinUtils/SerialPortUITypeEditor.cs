using System.Collections.Generic;
using System.Drawing.Design;
using System.IO.Ports;
using System.Linq;

namespace Galsanor.WinUtils
{
	/// <summary>
	/// A serial port of the system, e.g. "COM3".
	/// </summary>
	public class ComPortRef
	{
		public string Port { get; private set; }

		public ComPortRef(string port)
		{
			Port = port;
		}

		public override string ToString()
		{
			return Port;
		}
	}

	/// <summary>
	/// Lists the system's serial ports for port pickers.
	/// </summary>
	public class SerialPortUITypeEditor : UITypeEditor
	{
		public static List<ComPortRef> GetComPorts()
		{
			return SerialPort.GetPortNames().Distinct().OrderBy(x => x.Length).ThenBy(x => x)
				.Select(x => new ComPortRef(x)).ToList();
		}
	}
}
