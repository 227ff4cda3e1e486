using System.Windows.Forms;

namespace Galsanor.WinUtils
{
	public static class FormExtensions
	{
		/// <summary>
		/// Shows the form, restores it from the taskbar and brings it to the front (Show alone does
		/// not activate it).
		/// </summary>
		public static void ShowEx(this Form f)
		{
			f.Show();
			if (f.WindowState == FormWindowState.Minimized)
				f.WindowState = FormWindowState.Normal;
			f.BringToFront();
			f.Activate();
		}

		/// <summary>
		/// Makes sure the form is on screen: visible, not minimized and inside a screen's work area.
		/// </summary>
		public static void EnsureShown(this Form f)
		{
			if (!f.Visible)
				f.Show();
			if (f.WindowState == FormWindowState.Minimized)
				f.WindowState = FormWindowState.Normal;
			if (!Screen.FromControl(f).WorkingArea.IntersectsWith(f.Bounds))
				f.Location = Screen.PrimaryScreen.WorkingArea.Location;
			f.Activate();
		}
	}
}
