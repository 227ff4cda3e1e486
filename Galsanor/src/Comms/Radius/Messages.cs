/*
 * Defines the messages exchanged with the Radius server. The requests cover hello, authentication,
 * bus acquire and release, send, and connection check. The responses carry the server hello, queue
 * position and connection state, and the callbacks carry pushed time slots and received data.
 * Every public property is carried by Message's XML form.
 */
using Galsanor.Comms.Radius.Messaging;

namespace Galsanor.Comms.Radius
{
	public class Hello : Request
	{
		public string Username { get; set; }
		public string ClientDescription{get;set;}
	}

	public class ServerHello : Response
	{
		public int ProtocolVersion{get;set;}
		public string ServerInfo{get;set;}
		/// <summary>
		/// The client hashes these bytes with HMAC-SHA1 keyed by the password and sends the digest
		/// back as Authenticate.ResponseData.
		/// </summary>
		public byte[] Challenge{get;set;}
	}
	
	public class Authenticate : Request
	{
		public byte[] ResponseData{get;set;}
	}

	public class AcquireBus : Request
	{
		/// <summary>
		/// id соединения по предоставленным деталям подключения
		/// </summary>
		public string busId { get; set; }
	}

	public class AcquireBusResult : Response
	{
		/// <summary>
		/// назначенная позиция в очереди свободных слотов шлюза
		/// </summary>
		public int queuePosition { get; set; }
	}

	public class ReleaseBus : Request
	{
		public string busId { get; set; }
	}

	public class SendData : Request
	{
		public string busId { get; set; }
		public byte[] data { get; set; }
	}

	public class IsBusConnected : Request
	{
		public string busId { get; set; }
	}

	public class IsBusConnectedAnswer : Response
	{
		public bool connected { get; set; }
	}

	public class TimeSlot : Callback
	{
		public string busId { get; set; }
		/// <summary>
		/// Converted to a TimeSpan and passed with busOwnerChanged to the OnTimeslot of the
		/// connection registered under busId.
		/// </summary>
		public int intervalMs { get; set; }
		public bool busOwnerChanged { get; set; }
	}

	public class DataReceived : Callback
	{
		public string busId { get; set; }
		public byte[] data { get; set; }
	}
}
