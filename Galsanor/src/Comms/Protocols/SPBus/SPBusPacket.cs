using System;
using System.Collections.Generic;
using System.Linq;
using Galsanor.Comms.Connections;

namespace Galsanor.Comms.Protocols.SPBus
{
	/// <summary>
	/// Function codes; a read is answered with its "Write"/data counterpart or with Error.
	/// </summary>
	public enum BusOperation : byte
	{
		WriteParam = 0x03,
		ReadLog = 0x0E,
		Log = 0x0F,
		WriteIdxParam = 0x14,
		Slice = 0x16,
		ReadSlice = 0x18,
		ReadSliceLayout = 0x19,
		SliceLayout = 0x1A,
		ReadParam = 0x1D,
		Error = 0x21
	}

	/// <summary>
	/// One SPbus frame (layout in SPBusProtocol.cs): a function code and text records.
	/// </summary>
	public class SPBusPacket
	{
		const byte DLE = 0x10, SOH = 0x01, STX = 0x02, ETX = 0x03, ISI = 0x1F, HT = 0x09;
		const char FF = '\f';

		[Flags]
		public enum ParseFlags
		{
			None = 0,
			/// <summary>the packet starts at DLE STX (records stored without their header)</summary>
			ExpectNoHeader = 1
		}

		public class Record
		{
			public readonly List<string> Fields = new List<string>();
			public string this[int i] { get { return Fields[i]; } }
			public int FieldCount { get { return Fields.Count; } }
		}

		public byte? Dad, Sad;
		public BusOperation Func;
		public IList<Record> Records = new List<Record>();
		/// <summary>
		/// Bytes taken from the buffer by Parse.
		/// </summary>
		public int Length;

		public static byte[] Build(byte? dad, byte? sad, BusOperation func, IEnumerable<string[]> records)
		{
			var f = new List<byte> { DLE, SOH };
			if (dad.HasValue)
			{
				f.Add(dad.Value);
				f.Add(sad ?? 0);
			}
			f.AddRange(new[] { DLE, ISI, (byte)func, DLE, STX });
			foreach (var r in records)
			{
				f.Add(HT);
				f.AddRange(Protocol.TEXT.GetBytes(string.Join(FF.ToString(), r)));
			}
			f.Add(DLE);
			f.Add(ETX);
			ushort crc = 0;
			Protocol.CRC16(ref crc, f.ToArray(), 2, f.Count - 2);
			f.Add((byte)(crc >> 8));
			f.Add((byte)crc);
			return f.ToArray();
		}

		public static SPBusPacket Parse(byte[] buf, int offset)
		{
			return Parse(buf, offset, ParseFlags.None);
		}

		public static SPBusPacket Parse(byte[] buf, int offset, ParseFlags flags)
		{
			int pos = offset;
			var p = Read((b, o, n) =>
			{
				if (pos + n > buf.Length)
					throw format("пакет не завершён");
				Array.Copy(buf, pos, b, o, n);
				pos += n;
			}, flags);
			p.Length = pos - offset;
			return p;
		}

		static ECommException format(string message)
		{
			return new ECommException(ExcSeverity.Error, CommError.Unspecified, "ошибка формата пакета SPbus: " + message);
		}

		/// <summary>
		/// Receives one frame with read (which fills exactly count bytes), skipping bytes before
		/// DLE SOH. ECommException(Checksum) when the CRC does not match.
		/// </summary>
		public static SPBusPacket Read(Action<byte[], int, int> read, ParseFlags flags)
		{
			var one = new byte[1];
			var f = new List<byte>();
			Func<byte> next = () =>
			{
				read(one, 0, 1);
				f.Add(one[0]);
				return one[0];
			};
			Action<byte, byte> expect = (a, b) =>
			{
				if (next() != a || next() != b)
					throw format("нарушена структура");
			};
			var p = new SPBusPacket();
			if ((flags & ParseFlags.ExpectNoHeader) == 0)
			{
				for (byte prev = 0, c = next(); prev != DLE || c != SOH; prev = c, c = next())
				{
				}
				f.Clear();
				byte a = next(), b = next();
				if (a != DLE || b != ISI)
				{
					p.Dad = a;
					p.Sad = b;
					expect(DLE, ISI);
				}
				p.Func = (BusOperation)next();
			}
			expect(DLE, STX);
			int bodyStart = f.Count;
			while (next() != DLE)
			{
			}
			if (next() != ETX)
				throw format("нарушена структура");
			var crc = new byte[2];
			read(crc, 0, 2);
			ushort check = 0;
			Protocol.CRC16(ref check, f.ToArray(), 0, f.Count);
			if (check != (ushort)((crc[0] << 8) | crc[1]))
				throw new ECommException(ExcSeverity.Error, CommError.Checksum, "ошибка CRC");
			var text = Protocol.TEXT.GetString(f.ToArray(), bodyStart, f.Count - bodyStart - 2);
			foreach (var r in text.Split((char)HT).Skip(1))
			{
				var rec = new Record();
				rec.Fields.AddRange(r.Split(FF));
				p.Records.Add(rec);
			}
			return p;
		}
	}

	/// <summary>
	/// A column of an interval archive as the meter describes it.
	/// </summary>
	public class ArchiveDescriptorElement
	{
		public string name;
		public int ordinal;
		public int channel;
		public string eu;
	}

	/// <summary>
	/// An event log record: its time, the event and its details.
	/// </summary>
	public class ArchiveRecord
	{
		public DateTime time;
		public string value;
		public string description;
	}
}
