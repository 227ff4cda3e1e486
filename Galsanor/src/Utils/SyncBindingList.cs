using System;
using System.ComponentModel;
using System.Threading;

namespace Galsanor.Utils
{
	/// <summary>
	/// A BindingList that may be changed from any thread: every change runs on the thread
	/// (synchronization context) that created the list, so bound controls see it there.
	/// </summary>
	public class SyncBindingList<T> : BindingList<T>
	{
		private readonly SynchronizationContext ctx = SynchronizationContext.Current;

		private void run(Action a)
		{
			if (ctx == null || ctx == SynchronizationContext.Current)
				a();
			else
				ctx.Send(_ => a(), null);
		}

		protected override void InsertItem(int index, T item) { run(() => base.InsertItem(index, item)); }
		protected override void RemoveItem(int index) { run(() => base.RemoveItem(index)); }
		protected override void SetItem(int index, T item) { run(() => base.SetItem(index, item)); }
		protected override void ClearItems() { run(() => base.ClearItems()); }
	}
}
