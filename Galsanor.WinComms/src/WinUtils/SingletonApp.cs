using System.Threading;

namespace Galsanor.WinUtils
{
	/// <summary>
	/// Single-instance check on a named event: the first process creates it, later ones open it.
	/// </summary>
	public static class SingletonApp
	{
		public static EventWaitHandle GetEvent(string name, out bool isFirstInstance)
		{
			return new EventWaitHandle(false, EventResetMode.ManualReset, name, out isFirstInstance);
		}
	}
}
