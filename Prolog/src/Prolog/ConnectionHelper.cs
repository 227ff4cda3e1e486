/*
 * Builds the connection object for one of five link types, choosing the class and parsing the
 * address by connType; the caller passes the timeout and, where the type needs them, a modem name,
 * baud rate or Radius password.
 */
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
        public static Connection CreateConnection(ConnectionType connType, string address, int timeout, string modemName, BaudRate? baudRate, string radiusPassword)
        {
            switch (connType) {
                case ConnectionType.Serial:
                    // For Serial the address is passed unchanged as the port name, and baudRate
                    // must hold a value or .Value throws.
                    return new WinPortConnection(timeout, address, baudRate.Value, StopBits.One);
                case ConnectionType.TCP:
                case ConnectionType.UDP:
                    string[] part = address.Split(':');
                    var ip = part[0];
                    ushort port = Convert.ToUInt16(part[1]);
                    if (connType == ConnectionType.TCP) return new TCPConnection(timeout, ip, port);
                    else return new UDPConnection(timeout, ip, port);
                case ConnectionType.Modem:
                    return new ModemConnection(timeout, modemName, address);
                case ConnectionType.Radius:
                    string serverHost;
                    ushort serverPort;
                    string user;
                    string addrPassword;
                    string adapterId;
                    int lineId;
                    RadiusConnection.SplitAddr(address, out serverHost, out serverPort, out user, out addrPassword, out adapterId, out lineId);
                    // The password parsed out of the address goes unused; the Radius connection
                    // gets the separate radiusPassword argument.
                    return new RadiusWcfConnection(timeout, serverHost, serverPort, user, radiusPassword, adapterId, lineId);
                default:
                    throw new NotImplementedException();
            }
        }
    }
}
