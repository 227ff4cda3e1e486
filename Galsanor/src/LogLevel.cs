namespace Galsanor
{
	/// <summary>
	/// Severity of a library log event (Connection.OnLogEvent, RadiusConnection.Log, MtrReader).
	/// </summary>
	public enum LogLevel
	{
		Trace,
		Debug,
		Info,
		Warn,
		Error,
		Fatal
	}
}
