using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;

namespace Galsanor.Comms.Radius.Messaging
{
	/// <summary>
	/// assigning id client: Id++ (увеличиваем id при формировании запроса) примечание: начальное значение id=0
	/// assigning id server: matching_request.Id (копируем id запроса в поле id ответа)
	///
	/// клиент увеличивает id для запросов
	/// сервер определяет id ответа по id запроса
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1, Size = 16)]
	class FrameHeader
	{
		/// <summary>
		/// Every frame starts with these four ASCII bytes; the receiver scans for them to find a
		/// frame start after stray bytes.
		/// </summary>
		public static readonly byte[] FRAME_MARKER = Encoding.ASCII.GetBytes("!MSG");

		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
		public readonly byte[] frameStart;		// кадр

		[MarshalAs(UnmanagedType.U1)] public readonly FrameOptions frameOptions;
		[MarshalAs(UnmanagedType.U1)] public readonly byte reserved1;
		[MarshalAs(UnmanagedType.U1)] public readonly byte reserved2;
		[MarshalAs(UnmanagedType.U1)] public readonly byte reserved3;
		[MarshalAs(UnmanagedType.U1)] public readonly byte reserved4;
		[MarshalAs(UnmanagedType.U1)] public readonly byte reserved5;

		/// <summary>
		/// The marshalled layout is 4 marker + 1 options + 5 reserved + 4 length + 2 crc = 16
		/// bytes. Static fields take no room in it. FRAME_MARKER must stay declared above, since
		/// static fields initialize in text order.
		/// </summary>
		public static readonly int Length = Marshal.SizeOf(new FrameHeader(0, FrameOptions.Default));

		[MarshalAs(UnmanagedType.U4)] public readonly int payloadLength;	// длина данных после заголовка

		[MarshalAs(UnmanagedType.U2)] public readonly ushort crc16;		// crc всех полей кроме crc

		public FrameHeader()
		{ }

		public FrameHeader(int payloadLen, FrameOptions options)
		{
			frameStart = FrameHeader.FRAME_MARKER;
			payloadLength = payloadLen;
			frameOptions = options;
		}

		public static FrameHeader FromByteArray(byte[] buf, int offset)
		{
			IntPtr ptr = Marshal.AllocHGlobal(FrameHeader.Length);
			Marshal.Copy(buf, offset, ptr, FrameHeader.Length);
			FrameHeader fh = new FrameHeader();
			Marshal.PtrToStructure(ptr, fh);
			Marshal.FreeHGlobal(ptr);
			return fh;
		}

		public byte[] AsByteArray()
		{
			int s = Marshal.SizeOf(this);

			byte[] bytes = new byte[s];
			IntPtr ptr = Marshal.AllocHGlobal(s);

			Marshal.StructureToPtr(this, ptr, true);
			Marshal.Copy(ptr, bytes, 0, s);
			Marshal.FreeHGlobal(ptr);

			// The last two bytes hold the CRC of the first 14, in machine byte order; whatever the
			// crc16 field held is overwritten.
			BitConverter.GetBytes(CRC16(bytes, 0, s - 2)).CopyTo(bytes, s - 2);

			return bytes;
		}

		/// <summary>
		/// CRC-16, polynomial 0x1021, initial value 0, MSB first, no final XOR (the XMODEM form).
		/// Empty input gives 0.
		/// </summary>
		public static ushort CRC16(byte[] buf, int offset, int len)
		{
			ushort crc = 0;

			while (len-- > 0)
			{
				crc ^= (ushort)(buf[offset++] << 8);
				for (byte j = 0; j < 8; j++)
				{
					if ((crc & 0x8000) != 0)
						crc = (ushort)((crc << 1) ^ 0x1021);
					else
						crc <<= 1;
				}
			}
			return crc;
		}
	}
}
