// Stands in for a meter: the console program that starts a StandInMeter of the model given.
using System;
using System.Linq;
using System.Threading;
using Galsanor.Meters;

namespace MeterStandIn
{
	static class Program
	{
		const string USAGE = "mono MeterStandIn.exe --model <модель, напр. SPT941_20 или SPG761> [--port 4001] [--nt 1] [--id 1001]";

		static int Main(string[] args)
		{
			string model = null, id = "1001";
			int port = 4001;
			byte nt = 1;
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				switch (args[i])
				{
					case "--model": model = args[i + 1]; break;
					case "--port": port = int.Parse(args[i + 1]); break;
					case "--nt": nt = byte.Parse(args[i + 1]); break;
					case "--id": id = args[i + 1]; break;
				}
			}
			var meter = Meter.FromTypeString("T" + model);
			if (meter == null)
			{
				Console.Error.WriteLine(USAGE);
				Console.Error.WriteLine("модели: " + string.Join(", ", Meter.SupportedMeters.Select(x => x.GetType().Name.Substring(1))));
				return 1;
			}
			var s = new StandInMeter(meter, nt) { Id = id };
			s.Start(port);
			Console.WriteLine("{0} ({1}), NT={2}, ИД={3}: 127.0.0.1:{4} TCP и UDP", meter.Caption, meter.BusType, nt, id, s.Port);
			Thread.Sleep(Timeout.Infinite);
			return 0;
		}
	}
}
