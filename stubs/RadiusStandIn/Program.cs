// Stands in for the relay server (Radius) as a console program on 127.0.0.1, e.g.
//   mono RadiusStandIn.exe --port 5000 --wcf-port 5001 --user u1:pw1 --adapter A1=127.0.0.1:4001
// (--port: TLS for RadiusConnection/RMsgSession, --wcf-port: net.tcp for RadiusWcfConnection/WcfSession).
// The client (RMsgSession) accepts its certificate once Mono trusts ca.crt:
//   cert-sync --user ca.crt   (or, as root, copy it to /usr/local/share/ca-certificates/ and run update-ca-certificates)
using System;
using System.Collections.Generic;
using System.Threading;

namespace RadiusStandIn
{
	static class Program
	{
		static int Main(string[] args)
		{
			int port = 5000;
			int wcfPort = 0;
			var users = new Dictionary<string, string>();
			var adapters = new Dictionary<string, string>();
			try
			{
				for (int i = 0; i < args.Length; i += 2)
				{
					string value = args[i + 1];
					if (args[i] == "--port")
						port = int.Parse(value);
					else if (args[i] == "--wcf-port")
						wcfPort = int.Parse(value);
					else if (args[i] == "--user")
						users.Add(value.Split(':')[0], value.Substring(value.IndexOf(':') + 1));
					else if (args[i] == "--adapter")
						adapters.Add(value.Split('=')[0], value.Substring(value.IndexOf('=') + 1));
					else
						throw new ArgumentException(args[i]);
				}
			}
			catch (Exception)
			{
				Console.WriteLine("usage: RadiusStandIn [--port N] [--wcf-port N] --user name:password ... --adapter id=host:port ...");
				return 1;
			}
			var relay = new RelayServer(users, adapters);
			Console.WriteLine("RadiusStandIn: TLS 127.0.0.1:{0}", relay.Start(port));
			if (wcfPort != 0)
			{
				WcfUserSessions.Start(relay, wcfPort);
				Console.WriteLine("RadiusStandIn: net.tcp://127.0.0.1:{0}/Radius", wcfPort);
			}
			Thread.Sleep(Timeout.Infinite);
			return 0;
		}
	}
}
