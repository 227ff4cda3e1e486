using System;
using System.Collections.Generic;
using System.Threading;
using System.IO;
using System.Text;
using Galsanor.Comms;

namespace Galsanor.Comms.Radius.Messaging
{
	/// <summary>
	/// Frames messages over one stream. A background loop routes responses by Id to waiting Request
	/// calls, and requests and callbacks to the handlers.
	/// </summary>
	public class MessageExchanger
	{
		/// <summary>
		/// Таймаут одиночного запроса
		/// </summary>
		private int requestTimeout;

		private Stream stream;

		public Action<MessageExchanger, Request> OnRequest;
		public Action<MessageExchanger, Callback> OnCallback;
		public Action<MessageExchanger> OnChannelFailure;

		/// <summary>
		/// A frame must fit whole: the payload may be at most 16384 - 16 = 16368 bytes, or the
		/// header is discarded.
		/// </summary>
		private byte[] buf = new byte[16384];
		private int bPtr = 0;

		private Dictionary<int, rcvSlot> responseWaitDict = new Dictionary<int, rcvSlot>();

		internal class rcvSlot
		{
			internal Response respMsg = null;
			internal ManualResetEvent evnt = new ManualResetEvent(false);
		}

		public MessageExchanger(Stream transportStream, int operationTimeout)
		{
			this.stream = transportStream;
			this.requestTimeout = operationTimeout;
		}

		public void Start()
		{
			this.startReceiveTask();
		}

		/// <summary>
		/// runAllowed is cleared first so the receive loop's finally does not report a deliberate
		/// stop as a failure; closing the stream ends its pending Read.
		/// </summary>
		public void Stop()
		{
			this.runAllowed = false;
			try { this.stream?.Close(); } catch { }
		}

		private void startReceiveTask()
		{
			this.runAllowed = true;

			System.Threading.Tasks.Task.Factory.StartNew(
				() =>
				{
					this.messageReceiver();
				},
				System.Threading.Tasks.TaskCreationOptions.LongRunning
			);
		}

		private int readAvailable()
		{
			if (this.bPtr == this.buf.Length)
				this.bPtr = 0;

			int rcvd = this.stream.Read(this.buf, this.bPtr, this.buf.Length - this.bPtr);
			this.bPtr += rcvd;

			return rcvd;
		}

		private bool runAllowed = false;
		internal void messageReceiver()
		{
			try
			{
				while (runAllowed)
				{
					// ждём заголовок
					int markerIndex = -1;
					// Scans the buffered bytes first, then reads until a marker sits at index 0 and
					// a whole header is buffered; a marker found further on is shifted down to 0.
					do
					{
						if (markerIndex < 0)
						{
							// ищем заголовок
							markerIndex = this.Search(this.buf, this.bPtr, FrameHeader.FRAME_MARKER);
							if (markerIndex > 0)
							{
								// сдвигаем заголовок в начало:
								Array.Copy(this.buf, markerIndex, this.buf, 0, this.bPtr - markerIndex);
								this.bPtr -= markerIndex;
								markerIndex = 0;
							}
						}

						if ((markerIndex < 0 || this.bPtr < FrameHeader.Length) && this.readAvailable() == 0)
							return;
					} while (markerIndex < 0 || this.bPtr < FrameHeader.Length);

					// разбираем заголовок:
					FrameHeader fh = FrameHeader.FromByteArray(buf, 0);

					// считаем crc16 заголовка:
					if (FrameHeader.CRC16(this.buf, 0, FrameHeader.Length - 2) != fh.crc16)
					{
						// Wiping the marker makes the next scan pass this spot instead of finding
						// the same bad header again.
						this.buf[0] = this.buf[1] = this.buf[2] = this.buf[3] = 0x00;
						continue;
					}

					// длина данных должна помещаться в буфер приёма:
					if (fh.payloadLength < 0 || fh.payloadLength > this.buf.Length - FrameHeader.Length)
					{
						this.buf[0] = this.buf[1] = this.buf[2] = this.buf[3] = 0x00;
						continue;
					}

					int totalLength = FrameHeader.Length + fh.payloadLength;
					// Blocks until the whole payload is buffered; end of stream ends the loop.
					while (this.bPtr < totalLength)
					{
						if (this.readAvailable() == 0)
							return;
					}

					// уже весь пакет (заголовок + данные) в буфере
					// парсим xml-данные в RMessage:
					Message m = Message.FromXML(
						Encoding.UTF8.GetString(this.buf, FrameHeader.Length, fh.payloadLength)
						);

					this.processMessage(m);

					//смещаем буфер на длину обработанного пакета:
					Array.Copy(this.buf, totalLength, this.buf, 0, this.bPtr - totalLength);
					this.bPtr -= totalLength;
				}
			}
			catch
			{
			}
			finally
			{
				// Failure is reported only when Stop was not called first, e.g. the server closed
				// the stream or a message failed to parse.
				if (this.runAllowed)
					this.OnChannelFailure?.Invoke(this);

				this.Stop();
			}
		}

		/// <summary>
		/// Обработка полученного сообщения
		/// </summary>
		private void processMessage(Message m)
		{
			if (m is Request)
			{
				try
				{
					this.OnRequest?.Invoke(this, (Request)m);
				}
				catch
				{
				}
			}
			else if (m is Response)
			{
				Response resp = m as Response;
				// Responses with no waiting slot, e.g. after a timeout, are dropped.
				lock (this.responseWaitDict)
				{
					rcvSlot rs;
					if (this.responseWaitDict.TryGetValue(resp.Id, out rs))
					{
						rs.respMsg = resp;
						rs.evnt.Set();
					}
				}
			}
			else if (m is Callback)
			{
				try
				{
					this.OnCallback?.Invoke(this, (Callback)m);
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// ищет последоательность байт pattern в массиве байт src в первых srcLen байтах(не обязательно на всём буфере)
		/// </summary>
		private int Search(byte[] src, int srcLen, byte[] pattern)
		{
			// Only the first srcLen bytes are searched. If srcLen is shorter than the pattern,
			// this returns -1 at once.
			int maxFirstCharSlot = srcLen - pattern.Length + 1;
			for (int i = 0; i < maxFirstCharSlot; i++)
			{
				if (src[i] != pattern[0]) // compare only first byte
					continue;
				// found a match on first byte, now try to match rest of the pattern
				for (int j = pattern.Length - 1; j >= 1; j--)
				{
					if (src[i + j] != pattern[j]) break;
					if (j == 1) return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Помещает сообщение в канал
		/// </summary>
		private void sendMessage(Message m)
		{
			byte[] arr = m.AsFrame();
			// Locking the stream keeps frames from concurrent senders from interleaving.
			lock (this.stream)
			{
				try
				{
					this.stream.Write(arr, 0, arr.Length);
				}
				catch (Exception)
				{
					// Stop runs first, so the receive loop sees runAllowed false and does not
					// report the failure again.
					Stop();
					this.OnChannelFailure?.Invoke(this);
				}
			}
		}

		/// <summary>
		/// Static, so ids are unique across all exchangers in the process; the first is 0.
		/// </summary>
		static private int sequenceGen = 0;

		/// <summary>
		/// Синхронный вызов удалённого метода
		/// </summary>
		public CallResult Request(Request req, out Response response)
		{
			rcvSlot rs = new rcvSlot();
			lock (this.responseWaitDict)
			{
				req.Id = Interlocked.Increment(ref MessageExchanger.sequenceGen) - 1;
				this.responseWaitDict.Add(req.Id, rs);
			}

			try
			{
				this.sendMessage(req);

				if (rs.evnt.WaitOne(this.requestTimeout))
				{
					response = rs.respMsg;
					return new CallResult(rs.respMsg.Result, rs.respMsg.Message);
				}
				else
				{
					throw new TimeoutException("таймаут вызова удалённого метода");
				}
			}
			finally
			{
				lock (this.responseWaitDict)
				{
					this.responseWaitDict.Remove(req.Id);
					rs.evnt.Close();
				}
			}
		}

		public void DoCallback(Callback cm)
		{
			this.sendMessage(cm);
		}

		public void Respond(Request originatingRequest, int result, string resultDescription = null)
		{
			Respond(originatingRequest, new Response(), result, resultDescription);
		}

		public void Respond(Request originatingRequest, Response responseMsg, int result, string resultDescription = null)
		{
			responseMsg.Id = originatingRequest.Id;
			responseMsg.Result = result;
			responseMsg.Message = resultDescription;
			sendMessage(responseMsg);
		}
	}

	public class CallResult
	{
		public readonly int Result;
		public readonly string Message;
		public CallResult(int result, string message = null)
		{
			Result = result;
			Message = message;
		}
	}
}
