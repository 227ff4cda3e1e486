using System;
using System.Runtime.InteropServices;

namespace Galsanor.WinUtils
{
	/// <summary>
	/// Progress shown on the window's taskbar button (Windows 7 taskbar, ITaskbarList3).
	/// </summary>
	public static class TaskbarProgress
	{
		/// <summary>
		/// Passed unchanged to SetProgressState, so the values must stay the ones the shell
		/// expects.
		/// </summary>
		public enum TaskbarStates
		{
			NoProgress = 0,
			Indeterminate = 0x1,
			Normal = 0x2,
			Error = 0x4,
			Paused = 0x8
		}

		/// <summary>
		/// COM calls go by vtable slot. The methods must keep this order, including the inherited
		/// ones before the progress calls, and none may be removed.
		/// </summary>
		[ComImport, Guid("ea1afb91-9e28-4b86-90e9-9e9f8a5eefaf"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		private interface ITaskbarList3
		{
			[PreserveSig] void HrInit();
			[PreserveSig] void AddTab(IntPtr hwnd);
			[PreserveSig] void DeleteTab(IntPtr hwnd);
			[PreserveSig] void ActivateTab(IntPtr hwnd);
			[PreserveSig] void SetActiveAlt(IntPtr hwnd);
			[PreserveSig] void MarkFullscreenWindow(IntPtr hwnd, [MarshalAs(UnmanagedType.Bool)] bool fFullscreen);
			[PreserveSig] void SetProgressValue(IntPtr hwnd, ulong ullCompleted, ulong ullTotal);
			[PreserveSig] void SetProgressState(IntPtr hwnd, TaskbarStates state);
		}

		[ComImport, Guid("56fdf344-fd6d-11d0-958a-006097c9a090"), ClassInterface(ClassInterfaceType.None)]
		private class TaskbarInstance
		{
		}

		/// <summary>
		/// Created once, when the class is first used. If creation fails, every later use throws
		/// TypeInitializationException.
		/// </summary>
		private static readonly ITaskbarList3 taskbar = (ITaskbarList3)new TaskbarInstance();

		public static void SetState(IntPtr hwnd, TaskbarStates state)
		{
			taskbar.SetProgressState(hwnd, state);
		}

		public static void SetValue(IntPtr hwnd, int value, int max)
		{
			// value and max must not be negative, because the ulong cast turns -1 into
			// 18446744073709551615.
			taskbar.SetProgressValue(hwnd, (ulong)value, (ulong)max);
		}
	}
}
