namespace Galsanor.Comms.Connections
{
	/// <summary>
	/// Why an exchange failed. Timeout and Checksum are worth a retry.
	/// </summary>
	public enum CommError
	{
		Unspecified,
		Timeout,
		Checksum,
		NotConnected,
		InvalidUserNameOrPassword
	}

	/// <summary>
	/// What the reader does after a failure: Error retries, Reset ends the read with an error,
	/// Stop ends it with no retry, WaitRadius waits for the relay server's bus and tries again.
	/// </summary>
	public enum ExcSeverity
	{
		Error,
		Stop,
		Reset,
		WaitRadius
	}
}
