// Stands in for the ADS90 storage unit's service link: answers the handshake, directory, file
// and erase requests (0x10 NT code data checksum 0x16) over a stream, from the files it holds.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace Ads90StandIn
{
	public class Ads90
	{
		public class StoredFile
		{
			public string Name;	// up to 4 characters, code page 866
			public string Ext;	// "AL" or "MH"
			public bool Packed;
			public byte[] Data;
		}

		public readonly List<StoredFile> Files = new List<StoredFile>();
		// the directory is a table of this many 20-byte slots, unused ones erased (0xFF)
		private const int DIR_SLOTS = 32;
		private static readonly Encoding cp866 = Encoding.GetEncoding(866);
		// a slow line: each reply's header (0x10, NT, code and the length) goes out a byte at a time
		public bool ByteWiseHeader;

		/// <summary>
		/// Answers requests until the stream ends.
		/// </summary>
		public void Serve(Stream s)
		{
			var req = new byte[8];
			while (true)
			{
				int b;
				do
				{
					b = s.ReadByte();
					if (b < 0)
						return;
				} while (b != 0x10);
				for (int n = 0; n < req.Length; n += s.Read(req, n, req.Length - n)) { }
				byte nt = req[0], code = req[1];
				switch (code)
				{
					case 0x3F:
						reply(s, nt, code, new byte[] { 0x41, 0x5A, 0x01 }, false);
						break;
					case 0x60:
						reply(s, nt, code, directory(), true);
						break;
					case 0x61:
						var i = req[2] | req[3] << 8;
						if (i < Files.Count)
							reply(s, nt, code, Files[i].Data, true);
						else
							reply(s, nt, 0x21, new byte[] { 1 }, false);
						break;
					case 0x43:
						Files.Clear();
						reply(s, nt, code, new byte[0], false);
						break;
					default:
						reply(s, nt, 0x21, new byte[] { 2 }, false);
						break;
				}
			}
		}

		private byte[] directory()
		{
			var d = new List<byte>();
			var start = 0;
			using (var md5 = MD5.Create())
				foreach (var f in Files)
				{
					d.Add((byte)(f.Packed ? 0x40 : 0));
					d.AddRange(md5.ComputeHash(f.Data).Take(7));
					d.AddRange(cp866.GetBytes(f.Name.PadRight(4).Substring(0, 4)));
					d.AddRange(cp866.GetBytes(f.Ext.PadRight(2).Substring(0, 2)));
					d.AddRange(BitConverter.GetBytes(start).Take(3));
					start += f.Data.Length;
					d.AddRange(BitConverter.GetBytes(start).Take(3));
				}
			d.AddRange(Enumerable.Repeat((byte)0xFF, (DIR_SLOTS - Files.Count) * 20));
			return d.ToArray();
		}

		/// <summary>
		/// Directory and file replies carry a 3-byte length and a 2-byte checksum, the others
		/// one checksum byte; the checksum is 0xFFFF less every byte after 0x10.
		/// </summary>
		private void reply(Stream s, byte nt, byte code, byte[] data, bool withLength)
		{
			var m = new List<byte> { 0x10, nt, code };
			if (withLength)
				m.AddRange(BitConverter.GetBytes(data.Length).Take(3));
			m.AddRange(data);
			ushort cs = 0xFFFF;
			foreach (var b in m.Skip(1))
				cs -= b;
			m.Add((byte)cs);
			if (withLength)
				m.Add((byte)(cs >> 8));
			m.Add(0x16);
			var head = ByteWiseHeader ? (withLength ? 6 : 3) : 0;
			for (int o = 0; o < head; o++, Thread.Sleep(20))
			{
				s.Write(m.ToArray(), o, 1);
				s.Flush();
			}
			s.Write(m.ToArray(), head, m.Count - head);
			s.Flush();
		}
	}
}
