using System;
using Galsanor.Comms.Connections;
using DbServices;
using Galsanor.WinComms;

namespace Prolog
{
    public class ConnectionHelper
    {
        /// <summary>
        /// Формирует описатель соединения.
        /// </summary>
        /// <param name="address">
        /// ИП: TCP/UDP - IP:порт; последовательный порт - номер;
        /// Радиус: Актив1:Порт1;Актив2:Порт2;[;Пассив1:Порт1;Пассив2:Порт2] 
        /// </param>
        public static Connection CreateConnection(ConnectionType сonnType, string address, int timeout, string modemName, BaudRate? baudRate, string radiusPassword)
        {
            switch (сonnType) {
                case ConnectionType.Serial:
                    // baudRate must be set for Serial, otherwise .Value throws
                    // InvalidOperationException. Here address is the port name.
                    return new WinPortConnection(timeout, address, baudRate.Value, StopBits.One);
                case ConnectionType.TCP:
                case ConnectionType.UDP:
                    string[] part = address.Split(':');
                    var ip = part[0];
                    ushort port = Convert.ToUInt16(part[1]);
                    if (сonnType == ConnectionType.TCP) return new TCPConnection(timeout, ip, port);
                    else return new UDPConnection(timeout, ip, port);
                case ConnectionType.Modem:
                    return new ModemConnection(timeout, modemName, address);
                case ConnectionType.Radius:
                    string eip;
                    ushort eport;
                    string user;
                    string realm;
                    string mip;
                    int mport;
                    RadiusConnection.SplitAddr(address, out eip, out eport, out user, out realm, out mip, out mport);
                    // radiusPassword is used only by the relay connection.
                    return new RadiusWcfConnection(timeout, eip, eport, user, radiusPassword, mip, mport);
                default:
                    // Any connection type not listed above throws.
                    throw new NotImplementedException();
            }
        }
    }
}
