using System;

namespace Galsanor.Comms.Connections
{
	/// <summary>
	/// A communication failure with its severity and reason.
	/// </summary>
	public class ECommException : Exception
	{
		public ExcSeverity Severity { get; private set; }
		public CommError Reason { get; private set; }

		/// <summary>
		/// Details for the log (e.g. the bytes received), may be null.
		/// </summary>
		public string ExtendedInfo { get; set; }

		public ECommException(ExcSeverity severity, CommError reason, string message)
			: base(message)
		{
			Severity = severity;
			Reason = reason;
		}
	}
}
