/*
 * Shows CommLog entries in a grid bound to a BindingList. Attach(nodeId) loads a node's stored
 * entries. Attach(task) loads the list returned by the task's Subscribe and then appends each
 * later entry on the UI thread. Every Attach detaches first, which unsubscribes any previous task
 * and clears the list; disposing the control also unsubscribes. After each fill or append the
 * current cell moves to the last row, bringing the newest entry into view.
 */
using System.ComponentModel;
using System.Windows.Forms;
using DbServices;

namespace Prolog.Monitor
{
    /// <summary>
    /// A node's communication log (CommLog table): stored entries of a node, or those of a running
    /// poll task followed live.
    /// </summary>
    public class CommLogFrame : UserControl
    {
        readonly DataGridView grid = new DataGridView
        {
            Dock = DockStyle.Fill,
            ReadOnly = true,
            AllowUserToAddRows = false,
            AllowUserToDeleteRows = false,
            RowHeadersVisible = false,
            AutoGenerateColumns = false,
            SelectionMode = DataGridViewSelectionMode.FullRowSelect,
        };
        readonly BindingList<CommLogEntry> entries = new BindingList<CommLogEntry>();
        /// <summary>
        /// Non-null only while a running task is being followed. add drops entries while it is
        /// null.
        /// </summary>
        MonitorTask task;

        public CommLogFrame()
        {
            grid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "ts", HeaderText = "Время", Width = 140, DefaultCellStyle = { Format = "dd.MM.yyyy HH:mm:ss.fff" } });
            grid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "level", HeaderText = "Уровень", Width = 60 });
            grid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "message", HeaderText = "Сообщение", AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill });
            grid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "extInfo", HeaderText = "Подробности", Width = 200 });
            grid.DataSource = entries;
            Controls.Add(grid);
        }

        /// <summary>
        /// Shows the stored log of a node.
        /// </summary>
        public void Attach(int nodeId)
        {
            Detach();
            fill(DbService.Instance.GetCommLog(nodeId));
        }

        /// <summary>
        /// Shows the stored log of the task's node and follows the task's new entries.
        /// </summary>
        public void Attach(MonitorTask task)
        {
            Detach();
            this.task = task;
            // The subscription callback is marshalled with BeginInvoke, so each entry is added on
            // the UI thread.
            fill(task.Subscribe(le => BeginInvoke(new MethodInvoker(() => add(le)))));
        }

        public void Detach()
        {
            task?.Unsubscribe();
            task = null;
            entries.Clear();
        }

        void fill(System.Collections.Generic.IList<CommLogEntry> list)
        {
            // List change events are switched off during the bulk add, so ResetBindings rebuilds
            // the grid once instead of once per entry.
            entries.RaiseListChangedEvents = false;
            foreach (var le in list)
                entries.Add(le);
            entries.RaiseListChangedEvents = true;
            entries.ResetBindings();
            if (grid.RowCount > 0)
                grid.CurrentCell = grid.Rows[grid.RowCount - 1].Cells[0];
        }

        void add(CommLogEntry le)
        {
            // An entry posted just before a Detach can still arrive afterwards; with no task set
            // it is ignored.
            if (task == null)
                return;
            entries.Add(le);
            grid.CurrentCell = grid.Rows[grid.RowCount - 1].Cells[0];
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                task?.Unsubscribe();
            base.Dispose(disposing);
        }
    }
}
