namespace Galsanor.Comms.Radius.Messaging
{
	/// <summary>
	/// Options of a frame, header byte 4.
	/// </summary>
	public enum FrameOptions : byte
	{
		Default = 0
	}
}
