using System;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Galsanor.Comms.Win {
    /// <summary>
    /// Modal progress of a long task: starts the task when shown, closes when it ends; the cancel
    /// button calls the given action and the form waits for the task to finish.
    /// </summary>
    public class ProgressForm : Form {
        public enum Options {
            None
        }

        readonly Task task;
        readonly Action onCancel;
        readonly ProgressBar progressBar;
        readonly Button buttonCancel;

        public ProgressForm(Task task, Action onCancel) : this(task, onCancel, Options.None) {
        }

        public ProgressForm(Task task, Action onCancel, Options options) {
            this.task = task;
            this.onCancel = onCancel;

            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ControlBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(400, 80);
            progressBar = new ProgressBar { Location = new Point(12, 12), Size = new Size(376, 23) };
            buttonCancel = new Button { Text = "Отмена", Location = new Point(313, 45), Size = new Size(75, 23) };
            buttonCancel.Click += delegate { cancel(); };
            Controls.Add(progressBar);
            Controls.Add(buttonCancel);
            CancelButton = buttonCancel;
        }

        protected override void OnShown(EventArgs e) {
            base.OnShown(e);
            task.ContinueWith(t => BeginInvoke(new Action(Close)));
            task.Start();
        }

        protected override void OnFormClosing(FormClosingEventArgs e) {
            // Alt+F4 and the like cancel the task; the form closes when the task has ended.
            if (!task.IsCompleted) {
                e.Cancel = true;
                cancel();
            }
            base.OnFormClosing(e);
        }

        void cancel() {
            if (!buttonCancel.Enabled)
                return;
            buttonCancel.Enabled = false;
            onCancel?.Invoke();
        }

        /// <summary>
        /// Percent done, 0..100; may be called from any thread.
        /// </summary>
        public void SetProgress(int pct) {
            if (InvokeRequired) {
                BeginInvoke(new Action<int>(SetProgress), pct);
                return;
            }
            progressBar.Value = Math.Max(0, Math.Min(100, pct));
        }
    }
}
