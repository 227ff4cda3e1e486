using System;
using System.Runtime.InteropServices;

namespace Galsanor.WinUtils
{
	/// <summary>
	/// Keeps the system (and optionally the display) awake while polling runs.
	/// </summary>
	public static class SleepUtil
	{
		[Flags]
		private enum ExecutionState : uint
		{
			SystemRequired = 0x00000001,
			DisplayRequired = 0x00000002,
			Continuous = 0x80000000
		}

		[DllImport("kernel32.dll")]
		private static extern ExecutionState SetThreadExecutionState(ExecutionState esFlags);

		public static void PreventSleep(bool keepDisplay)
		{
			var flags = ExecutionState.Continuous | ExecutionState.SystemRequired;
			if (keepDisplay)
				flags |= ExecutionState.DisplayRequired;
			set(flags);
		}

		public static void AllowSleep()
		{
			set(ExecutionState.Continuous);
		}

		private static void set(ExecutionState flags)
		{
			// there is no such call outside Windows: nothing to keep awake there
			if (Environment.OSVersion.Platform != PlatformID.Unix)
				SetThreadExecutionState(flags);
		}
	}
}
