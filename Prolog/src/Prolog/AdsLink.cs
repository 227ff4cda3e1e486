/*
 * Talks to the device over a serial port using framed packets. Handshake opens the port and checks
 * the device ID, so it must come before ReceiveDirectory, DownloadFile and Erase. ReceiveDirectory
 * fills the list read through FileCount and the indexer, and DownloadFile fetches one listed entry
 * into its Data. Each of them reads its reply through RecvPacket, which verifies the checksum,
 * counts traffic in Stat and reports percent progress.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Text;
using System.Threading;

namespace Prolog 
{
	public class AdsDirEntry
	{
		/// <summary>
		/// Each directory slot in the GetDirectory reply takes this many bytes.
		/// </summary>
		public const int StructSize = 20;
		public bool Packed;
		public int Index;
		public string Hash;
		public string Name;
		public int Start;
		public int End;

		public byte[] Data;
	}

	/// <summary>
	/// Сервисное соединение с опросным модулем АДС90
	/// </summary>
	public class AdsLink : IDisposable
	{
		private AdsOperation currentAdsOp;
		/// <summary>
		/// Для предыдущей операции указывает, сколько байтов предполагалось передать, а сколько фактически передано
		/// </summary>
		public int BytesRead;
		public int BytesToRead;

		public void Dispose()
		{
			port.Close();
		}

		internal const int MAX_PAGE_BLOCK = 8;

		#region classes

		public class Packet4
		{
			public enum Code : byte
			{
				Handshake = 0x3F,
				GetDirectory = 0x60,
				GetFile = 0x61,
				Erase = 0x43,
				Error = 0x21
			}

			public byte NT;
			public Code Func;
			public byte[] Data;

			/// <summary>
			/// A result of -1 means the length is not fixed, so RecvPacket takes it from the reply
			/// header or from the caller.
			/// </summary>
			public static int LengthByOpcode(Code TypeCode)
			{
				switch (TypeCode) {
					case Code.Handshake: return 3; // ADS90 response
					case Code.Error: return 1;
					case Code.Erase: return 0;
				}
				return -1;
			}
		}

		// Contains cumulative statistics from an open port.
		public class BusStatistics
		{
			public int TxPktCount;
			public int RxPktCount;
			public int CrcErrors;
			public int Timeouts;
			public int Errors;
		}

		#endregion classes

		public const int PAGE_SIZE = 64; // 64 bytes
		public const int MAX_RAM_REQUEST = 64;
		
		private SerialPort port;
		private BusStatistics Stat = new BusStatistics();
		private DateTime LastIOTime = DateTime.MinValue;
		private CancellationToken cancelToken;
		private AdsProgressDelegate onProgress;

		private const int DEFAULT_READ_TIMEOUT = 1000;// ms
		private const int ADS_DEV_ID  = 0x5A41; // 23105

		/// <summary>
		/// Only configures the port; Handshake opens it. OnProgress is invoked without a null
		/// check, so it must be supplied.
		/// </summary>
		public AdsLink(string SerialPortName, CancellationToken CancelToken, AdsProgressDelegate OnProgress)
		{
			internalReset();

			port = new SerialPort(SerialPortName);
			port.BaudRate = 57600; // Fixed
			port.DataBits = 8;
			port.Parity = Parity.None;
			port.StopBits = StopBits.One;
			port.Handshake = System.IO.Ports.Handshake.None;

			port.ReadTimeout = DEFAULT_READ_TIMEOUT;
			cancelToken = CancelToken;
			onProgress = OnProgress;
		}

		public string PortName { get { return port.PortName; } }

		private int readPortC(byte[] buffer, int offset, int count)
		{
			// Cancellation is checked only before each read, so a read already waiting ends either
			// with data or with the port's read timeout.
			if (cancelToken.IsCancellationRequested) {
				throw new OperationCanceledException("отмена");
			}
			return port.Read(buffer, offset, count);
		}

		internal void SendPacket(Packet4 pkt)
		{
			// For a handshake to NT 0 with four zero data bytes, the checksum is 0xFFFF - 0x3F =
			// 0xFFC0, so the bytes sent are 10 00 3F 00 00 00 00 C0 16.
			byte[] Msg = new byte[3 + pkt.Data.Length + 2];

			Msg[0] = 0x10;
			Msg[1] = pkt.NT;
			Msg[2] = (byte)pkt.Func;

			Array.Copy(pkt.Data, 0, Msg, 3, pkt.Data.Length);

			ushort csum = 0xffff;
			UpdateCheckSum(ref csum, Msg, 1, pkt.Data.Length + 2);

			Msg[3 + pkt.Data.Length] = (byte)(csum & 0xff);
			Msg[3 + pkt.Data.Length + 1] = 0x16;

			port.Write(Msg, 0, 3 + pkt.Data.Length + 2);

			Stat.TxPktCount++;
		}

		private void FailOnErrorPacket(Packet4 p)
		{
			if (p.Func == Packet4.Code.Error) {
				Stat.Errors++;
				throw new Exception($"Прибор с NT={p.NT} вернул код ошибки {Convert.ToString(p.Data[0])}");
			}
		}

		internal void RecvPacket(Packet4 p, int ExpectedDataLength)
		{
			byte[] Buf = new byte[16];
			BytesRead = 0;

			DateTime start = DateTime.Now;
			while (true) {
				// Bytes before the 0x10 start byte are dropped. The elapsed-time check only ends a
				// stream of other bytes; silence ends in the port's TimeoutException.
				readPortC(Buf, 0, 1); // Синхронизируемся по please_answer

				if (Buf[0] == 0x10)
					break;

				TimeSpan span = DateTime.Now - start;
				if (span.TotalMilliseconds > DEFAULT_READ_TIMEOUT)
					throw new Exception("Timeout");
			}

			ushort CheckSumVal = 0xffff;

			// Loops until both the NT byte and the opcode byte have arrived, since Read may return
			// fewer bytes than asked.
			for (int r = 0; r < 2; r += readPortC(Buf, 1 + r, 2 - r)) { }

			p.NT = Buf[1];
			p.Func = (Packet4.Code)Buf[2];

			if (p.Func == Packet4.Code.Error) {
				p.Data = new byte[1];
			}

			CheckSumVal -= p.NT;
			CheckSumVal -= (byte)p.Func;

			int N = 0;
			bool two_byte_checksum = false;

			if (p.Func == Packet4.Code.GetDirectory || p.Func == Packet4.Code.GetFile) {
				for (int r = 0; r < 3; r += readPortC(Buf, 3 + r, 3 - r)) { }
				UpdateCheckSum(ref CheckSumVal, Buf, 3, 3);
				// Clearing the fourth byte turns the 3-byte length into an int, low byte first: 00
				// 01 00 gives 256.
				Buf[6] = 0;
				N = BitConverter.ToInt32(Buf, 3);
				BytesToRead = N;
				two_byte_checksum = true;

			} else {
				N = Packet4.LengthByOpcode(p.Func);
				if (N < 0) {
					if (ExpectedDataLength < 0)
						throw new Exception("data length need to be supplied");
					N = ExpectedDataLength;
				}
				two_byte_checksum = false;
			}

			p.Data = new byte[N];

			int n = 0;
			while (n < N) {
				int R = readPortC(p.Data, n, p.Data.Length - n);
				UpdateCheckSum(ref CheckSumVal, p.Data, n, R);

				n += R;
				BytesRead += R;
				// Progress is the percentage received so far: 512 of 2048 bytes gives 25. With
				// zero data bytes the loop is skipped, and only the final 100 is reported.
				onProgress(this, currentAdsOp, (int)(((double)n * 100) / N));
			}

			byte[] CsBlk = new byte[3];
			n = 0;
			// File and directory replies end with three bytes, and the first two are compared as
			// the low and high checksum bytes. Other replies end with two bytes, and only the
			// first is compared.
			int CsL = two_byte_checksum ? 3 : 2;

			while (n < CsL) {
				n += readPortC(CsBlk, n, CsL - n);
			}

			LastIOTime = DateTime.Now;
			Stat.RxPktCount++;

			if (CsBlk[0] != (CheckSumVal & 0xff) || (two_byte_checksum && (CsBlk[1] != ((CheckSumVal >> 8) & 0xff)))) {
				Stat.CrcErrors++;
				throw new Exception("Checksum");
			}
			// An error reply is raised only after its checksum passes, so a corrupted one counts
			// as a CRC error instead.
			FailOnErrorPacket(p);

			onProgress(this, currentAdsOp, 100);
		}

		public int FileCount { get { return files.Count; } }
		public AdsDirEntry this[int index] { get { return files[index]; } }
		List<AdsDirEntry> files = new List<AdsDirEntry>();

		public void internalReset()
		{
			LastIOTime = DateTime.MinValue;
		}

		public void Handshake()
		{
			port.Open();
			port.BreakState = true;
			Thread.Sleep(100);
			port.BreakState = false;
			port.DiscardInBuffer();
			port.DiscardOutBuffer();
			Packet4 pkt = new Packet4() {
				Func = Packet4.Code.Handshake,
				Data = new byte[4]
			}; 
			SendPacket(pkt);
			RecvPacket(pkt, -1);
			// The first two reply bytes form the device ID, low byte first.
			if ((pkt.Data[0] | pkt.Data[1] << 8) != ADS_DEV_ID) {
				throw new Exception("АДС90 не обнаружен");
			}
		}

		public void DownloadFile(AdsDirEntry ae)
		{
			currentAdsOp = AdsOperation.readFile;
			port.DiscardInBuffer();
			port.DiscardOutBuffer();
			// The request carries the slot index low byte first, then two zero bytes. The reply
			// length comes from its header, so the expected length passed below is not used.
			Packet4 pkt = new Packet4() {
				Func = Packet4.Code.GetFile,
				Data = new byte[] { (byte)(ae.Index & 0xFF), (byte)((ae.Index >> 8) & 0xFF), 0, 0 }
			};
			SendPacket(pkt);
			RecvPacket(pkt, pkt.Data.Length);
			ae.Data = new byte[pkt.Data.Length];
			pkt.Data.CopyTo(ae.Data, 0);
		}

		public void ReceiveDirectory()
		{
			currentAdsOp = AdsOperation.readDir;
			port.DiscardInBuffer();
			port.DiscardOutBuffer();
			BytesRead = 0;
			// RecvPacket overwrites this with the length from the reply header.
			BytesToRead = 256 * 1024 * 1024;

			Packet4 pkt = new Packet4() {
				Func = Packet4.Code.GetDirectory,
				Data = new byte[4]
			};
			SendPacket(pkt);
			RecvPacket(pkt, -1);

			files.Clear();

			// A trailing partial slot is ignored. Slots whose first byte has bit 7 set are
			// skipped, but Index stays the slot number, so DownloadFile still asks for the right
			// entry.
			for (int i = 0; i < pkt.Data.Length / AdsDirEntry.StructSize; i++) {
				int p = AdsDirEntry.StructSize * i;
				Encoding russian = Encoding.GetEncoding(866);
				if ((pkt.Data[p] & 0x80) == 0) {
					AdsDirEntry ae = new AdsDirEntry();
					ae.Index = i;
					ae.Packed = (pkt.Data[p] & 0x40) != 0;

					StringBuilder sb = new StringBuilder();
					for (int j = 1; j < 8; j++) {
						sb.AppendFormat("{0:X2}", pkt.Data[p + j]);
					}
					ae.Hash = sb.ToString();
					// The name is four code page 866 characters, a dot and two more, with each
					// part trimmed; packed entries get "p" appended.
					ae.Name = russian.GetString(pkt.Data, p + 8, 4).Trim() + "." + russian.GetString(pkt.Data, p + 12, 2).Trim();
					if (ae.Packed) {
						ae.Name += "p";
					}
					// Each read takes 4 bytes of the slot and is masked to the 3 bytes of the field;
					// End's read starts one byte before its field, so as to end with the slot, and is shifted down.
					ae.Start = BitConverter.ToInt32(pkt.Data, p + 14) & 0x00FFFFFF;
					ae.End = (BitConverter.ToInt32(pkt.Data, p + 16) >> 8) & 0x00FFFFFF;

					files.Add(ae);
				}
			}
		}

		public static void UpdateCheckSum(ref ushort CsumValue, byte[] Buf, int Start, int Len)
		{
			for (int i = 0; i < Len; i++) {
				// ushort arithmetic wraps, so 0x0000 minus 1 gives 0xFFFF.
				CsumValue -= Buf[Start + i];
			}
		}

		public void Erase()
		{
			currentAdsOp = AdsOperation.erase;
			port.DiscardInBuffer();
			port.DiscardOutBuffer();
			int timeout = port.ReadTimeout;
			// The erase reply gets 20 seconds. The previous timeout is restored in finally, even
			// when the reply fails.
			port.ReadTimeout = 20000;
			try {
				BytesRead = 0;
				BytesToRead = 256 * 1024 * 1024;
				Packet4 pkt = new Packet4() {
					Func = Packet4.Code.Erase,
					Data = new byte[4]
				};
				SendPacket(pkt);
				RecvPacket(pkt, -1);
			} finally {
				port.ReadTimeout = timeout;
			}
		}
}
}
