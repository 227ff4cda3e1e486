using System;
using System.Diagnostics;

namespace Galsanor.WinUtils
{
	/// <summary>
	/// Opens a text file in the system's text viewer.
	/// </summary>
	public static class NotepadHelper
	{
		public static void ShowFile(string path)
		{
			if (Environment.OSVersion.Platform == PlatformID.Unix)
				Process.Start("xdg-open", "\"" + path + "\"");
			else
				Process.Start("notepad.exe", "\"" + path + "\"");
		}
	}
}
