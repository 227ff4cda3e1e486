// Stands in for an ADS90 storage unit on a serial line: makes the .AL/.MH files of a few
// meters (Galsanor4L, Galsanor4M, Galsanor6) and answers on the given tty (one end of a pty pair, see start.sh);
// with --write <folder> it only writes those files to the folder.
using System;
using System.IO;
using System.IO.Compression;
using Galsanor.Meters;

namespace Ads90StandIn
{
	public static class Program
	{
		public static Ads90.StoredFile[] MakeFiles(DateTime now)
		{
			var meters = new[] { (Galsanor4L)Meter.SPT941, (Galsanor4L)Meter.SPT943, (Galsanor4L)Meter.SPG741 };
			var files = new Ads90.StoredFile[meters.Length * 2 + 4];
			for (int i = 0; i < meters.Length; i++)
				for (int j = 0; j < 2; j++)
				{
					var data = Flash4L.BuildFile(meters[i], j == 0, 10001 + i, now, 72, 40, 14, 5);
					var packed = i == 1 && j == 1;
					if (packed)
					{
						var ms = new MemoryStream();
						using (var z = new GZipStream(ms, CompressionMode.Compress))
							z.Write(data, 0, data.Length);
						data = ms.ToArray();
					}
					files[i * 2 + j] = new Ads90.StoredFile { Name = "Д" + (i + 1).ToString("000"), Ext = j == 0 ? "AL" : "MH", Packed = packed, Data = data };
				}
			var others = new[] { Meter.SPT941_20, Meter.SPG761 };
			for (int i = 0; i < others.Length; i++)
				for (int j = 0; j < 2; j++)
					files[meters.Length * 2 + i * 2 + j] = new Ads90.StoredFile { Name = "Д" + (meters.Length + i + 1).ToString("000"), Ext = j == 0 ? "AL" : "MH",
						Data = MeterFiles.Build(others[i], j == 0, (10001 + meters.Length + i).ToString()) };
			return files;
		}

		public static void Main(string[] args)
		{
			var files = MakeFiles(DateTime.Now);
			if (args.Length == 2 && args[0] == "--write")
			{
				Directory.CreateDirectory(args[1]);
				foreach (var f in files)
					File.WriteAllBytes(Path.Combine(args[1], f.Name + "." + f.Ext + (f.Packed ? "p" : "")), f.Data);
				return;
			}
			var dev = new Ads90();
			dev.Files.AddRange(files);
			Console.WriteLine("АДС90: {0} файлов на {1}", files.Length, args[0]);
			using (var s = new FileStream(args[0], FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1))
				dev.Serve(s);
		}
	}
}
