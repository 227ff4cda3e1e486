using System;
using System.ComponentModel;

namespace Galsanor.Comms.Connections
{
	/// <summary>
	/// Kind of a bus connection. The numbers match the connection radio group (index - 1) and the
	/// names are stored in Bus.connType.
	/// </summary>
	public enum ConnectionType
	{
		[Description("[Нет]")]
		Offline = -1,
		[Description("COM порт")]
		Serial = 0,
		[Description("Модем")]
		Modem = 1,
		[Description("TCP")]
		TCP = 2,
		[Description("UDP")]
		UDP = 3,
		[Description("Радиус")]
		Radius = 4
	}

	public enum ConnectionState
	{
		Disconnected,
		Connecting,
		Connected
	}

	/// <summary>
	/// Serial line rate; the value is the rate in bit/s, 0 means "not set".
	/// </summary>
	public enum BaudRate
	{
		br300 = 300,
		br600 = 600,
		br1200 = 1200,
		br2400 = 2400,
		br4800 = 4800,
		br9600 = 9600,
		br19200 = 19200,
		br38400 = 38400,
		br57600 = 57600,
		br115200 = 115200
	}

	/// <summary>
	/// Same values as System.IO.Ports.StopBits.
	/// </summary>
	public enum StopBits
	{
		None = 0,
		One = 1,
		Two = 2,
		OnePointFive = 3
	}

	[Flags]
	public enum PurgeFlags
	{
		TX = 1,
		RX = 2
	}
}
