using System;
using System.Windows.Forms;

namespace Galsanor.WinUtils
{
	/// <summary>
	/// Shows the hourglass cursor until disposed, then restores the previous one.
	/// </summary>
	public class WaitCursor : IDisposable
	{
		private readonly Cursor saved;

		public WaitCursor()
		{
			saved = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;
		}

		public void Dispose()
		{
			Cursor.Current = saved;
		}
	}
}
