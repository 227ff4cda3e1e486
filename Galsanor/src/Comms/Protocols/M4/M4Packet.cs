using System;
using System.Collections.Generic;
using Galsanor.Comms.Connections;

namespace Galsanor.Comms.Protocols.M4
{
	public enum M4Opcode : byte
	{
		Error = 0x21,
		Handshake = 0x3F,
		ReadArchive = 0x41,
		SetBaudRate = 0x42,
		ReadClock = 0x43,
		ReadTags = 0x52
	}

	/// <summary>
	/// One RSbus frame (layouts in M4Protocol.cs).
	/// </summary>
	public class M4Packet
	{
		const byte DLE = 0x10, EXT = 0x90, END = 0x16;

		public byte NT;
		public bool Extended;
		public byte ID;
		public byte Attributes;
		public M4Opcode FunctionCode;
		public byte[] Data;
		public ushort Check;

		public byte[] ToBytes()
		{
			var f = new List<byte> { DLE, NT };
			if (Extended)
			{
				f.AddRange(new[] { EXT, ID, Attributes });
				f.AddRange(BitConverter.GetBytes((ushort)(Data.Length + 1)));
				f.Add((byte)FunctionCode);
				f.AddRange(Data);
				Check = 0;
				Protocol.CRC16(ref Check, f.ToArray(), 1, f.Count - 1);
				f.Add((byte)(Check >> 8));
				f.Add((byte)Check);
			}
			else
			{
				f.Add((byte)FunctionCode);
				f.AddRange(Data);
				Check = shortChecksum(f, 1, f.Count - 1);
				f.Add((byte)Check);
				f.Add(END);
			}
			return f.ToArray();
		}

		static byte shortChecksum(IList<byte> f, int offset, int count)
		{
			ushort cs = 0xFFFF;
			for (int i = offset; i < offset + count; i++)
				cs -= f[i];
			return (byte)cs;
		}

		/// <summary>
		/// Receives one frame with read (which fills exactly count bytes), skipping bytes before
		/// its start; a short frame's data length is that of a request or of an answer.
		/// ECommException(Checksum) when the check does not match.
		/// </summary>
		public static M4Packet Read(Action<byte[], int, int> read, bool request)
		{
			var h = new byte[3];
			do
				read(h, 0, 1);
			while (h[0] != DLE);
			read(h, 1, 2);
			var p = new M4Packet { NT = h[1] };
			if (h[2] == EXT)
			{
				var f = new byte[7];
				Array.Copy(h, f, 3);
				read(f, 3, 4);
				int len = BitConverter.ToUInt16(f, 5);
				if (len < 1)
					throw new ECommException(ExcSeverity.Error, CommError.Unspecified, "ошибка длины пакета");
				Array.Resize(ref f, 7 + len + 2);
				read(f, 7, len + 2);
				p.Extended = true;
				p.ID = f[3];
				p.Attributes = f[4];
				p.FunctionCode = (M4Opcode)f[7];
				p.Data = new byte[len - 1];
				Array.Copy(f, 8, p.Data, 0, p.Data.Length);
				p.Check = (ushort)((f[f.Length - 2] << 8) | f[f.Length - 1]);
				ushort crc = 0;
				Protocol.CRC16(ref crc, f, 1, f.Length - 3);
				if (crc != p.Check)
					throw new ECommException(ExcSeverity.Error, CommError.Checksum, "ошибка CRC");
			}
			else
			{
				p.FunctionCode = (M4Opcode)h[2];
				var f = new byte[3 + (p.FunctionCode == M4Opcode.Error ? 1 : request ? 4 : 3) + 2];
				Array.Copy(h, f, 3);
				read(f, 3, f.Length - 3);
				p.Data = new byte[f.Length - 5];
				Array.Copy(f, 3, p.Data, 0, p.Data.Length);
				p.Check = f[f.Length - 2];
				if (f[f.Length - 1] != END || p.Check != shortChecksum(f, 1, f.Length - 3))
					throw new ECommException(ExcSeverity.Error, CommError.Checksum, "ошибка контрольной суммы");
			}
			return p;
		}

		// value codes: 'N' no value, 'D' double (8 bytes), 'S' text and 'B' bytes (length byte and
		// bytes), 'T' time (6 bytes: year-2000, month, day, hour, minute, second)

		/// <summary>
		/// Appends a value (null, double, string, byte[] or DateTime) in its coded form.
		/// </summary>
		public static void PutValue(List<byte> buf, object v)
		{
			if (v == null)
				buf.Add((byte)'N');
			else if (v is DateTime)
			{
				var t = (DateTime)v < Protocol.LGK_ERA_START ? Protocol.LGK_ERA_START : (DateTime)v;
				buf.Add((byte)'T');
				buf.AddRange(new[] { (byte)(t.Year - 2000), (byte)t.Month, (byte)t.Day, (byte)t.Hour, (byte)t.Minute, (byte)t.Second });
			}
			else if (v is string || v is byte[])
			{
				var b = v as byte[] ?? Protocol.TEXT.GetBytes((string)v);
				buf.Add((byte)(v is string ? 'S' : 'B'));
				buf.Add((byte)b.Length);
				buf.AddRange(b);
			}
			else
			{
				buf.Add((byte)'D');
				buf.AddRange(BitConverter.GetBytes(Convert.ToDouble(v)));
			}
		}

		/// <summary>
		/// The value coded at data[pos]; pos moves past it.
		/// </summary>
		public static object GetValue(byte[] data, ref int pos)
		{
			char code = (char)data[pos++];
			int len = code == 'N' ? 0 : code == 'D' ? 8 : code == 'T' ? 6 : code == 'S' || code == 'B' ? data[pos++] : -1;
			if (len < 0 || pos + len > data.Length)
				throw new ECommException(ExcSeverity.Error, CommError.Unspecified, "ошибка формата данных");
			int at = pos;
			pos += len;
			switch (code)
			{
				case 'D': return BitConverter.ToDouble(data, at);
				case 'T':
					try
					{
						return new DateTime(2000 + data[at], data[at + 1], data[at + 2], data[at + 3], data[at + 4], data[at + 5]);
					}
					catch (ArgumentOutOfRangeException)
					{
						throw new ECommException(ExcSeverity.Error, CommError.Unspecified, "ошибка формата данных");
					}
				case 'S': return Protocol.TEXT.GetString(data, at, len);
				case 'B':
					var b = new byte[len];
					Array.Copy(data, at, b, 0, len);
					return b;
				default: return null;
			}
		}
	}

	/// <summary>
	/// One archive record: its time (MinValue: use intervalMark), the start of its interval and
	/// the field values in ordinal order.
	/// </summary>
	public class M4ArchiveRecord
	{
		public DateTime dt;
		public DateTime intervalMark;
		public object[] values;
	}
}
