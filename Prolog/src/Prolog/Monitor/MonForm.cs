/*
 * Shows the monitor service's polling tasks in a grid, with a communication log for the selected
 * task, a tray icon and a toolbar switch that starts or stops polling. On first show the form
 * subscribes to the service's task list, copies it into an observable collection bound to the
 * grid, and puts a TaskDispInfo in each task's Tag. Service callbacks may come from other threads
 * and are passed to the UI thread with BeginInvoke. A 200 ms timer compares each visible task with
 * its cached TaskDispInfo and repaints only the activity or progress cells that changed. Closing
 * while polling runs hides the form to the tray instead of closing it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using DevExpress.XtraBars;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraGrid.Views.Base;

using Galsanor.Utils;
using Galsanor.WinUtils;
using DbServices;

namespace Prolog.Monitor
{
    public partial class MonForm : Form
    {
        /// <summary>
        /// Display cache kept in each MonitorTask.Tag. rowId is the grid row handle the task got
        /// when added (rows are refreshed by the handle they have now), and the prev counters hold
        /// the Rx/Tx totals seen at the last paint of the activity cell.
        /// </summary>
        internal class TaskDispInfo
        {
            internal int rowId;
            internal MonitorTaskState State;
            internal string Phase;
            internal int Progress = 0;

            /// <summary>
            /// RxOn and TxOn hold the light state last drawn; the timer compares fresh values
            /// against them to decide whether to repaint.
            /// </summary>
            internal bool RxOn;
            internal int prevRxCnt;

            internal bool TxOn;
            internal int prevTxCnt;
        }

        /// <summary>
        /// The grid is bound to this collection, and CustomColumnDisplayText indexes it by
        /// list-source row, so it must stay in the same order as the binding source list.
        /// </summary>
        private ObservableCollection<MonitorTask> tasksList;

        /// <summary>
        /// Set once closing gets past the keep-running check, so the timer does not call Close a
        /// second time.
        /// </summary>
        private bool isClosing;
        /// <summary>
        /// True while monitorStateChanged sets the switch from code, so the CheckedChanged handler
        /// does not start or stop the service in response.
        /// </summary>
        private bool ignoreSwitchEvents;

        public MonForm()
        {
            InitializeComponent();
            Visible = false;

            Text = notifyIcon.Text = Title;

            // The activity column is fixed at 1.25 times the LED image width, e.g. a 16 px image
            // gives a 20 px column.
            colRxTx.MaxWidth =
                colRxTx.MinWidth = colRxTx.Width = (int) (imageListLights.ImageSize.Width * 1.25);

            setupPollHealthComboBox(repositoryItemImageComboBoxTaskHealth);

            colId.Visible = false;
            // Signalled only after the form is fully built.
            PrologMain.monFormReady.Set();
        }

        /// <summary>
        /// AddEnum adds one item per NodePollHealth value, and item n gets image n, so the enum
        /// order must match the order of images in the image list.
        /// </summary>
        internal static void setupPollHealthComboBox(
            DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox rci)
        {
            rci.AddEnum<NodePollHealth>();
            for (int n = 0; n < rci.Items.Count; n++)
                rci.Items[n].ImageIndex = n;
        }

        private readonly string Title = Application.ProductName + " - опрос приборов";

        private void notifyMonRunning()
        {
            // LastMonNotify is stored as DateTime ticks; the current time is written back after
            // the balloon is shown.
            var lastNfTime = new DateTime(Properties.Settings.Default.LastMonNotify);
            notifyIcon.ShowBalloonTip(4, Title, "опрос приборов работает в фоновом режиме", ToolTipIcon.Info);
            Properties.Settings.Default.LastMonNotify = DateTime.Now.Ticks;
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Rows are tagged by index just after binding, which still matches the service's order.
        /// The timer is enabled only once every task has its TaskDispInfo.
        /// </summary>
        private void MonForm_Shown(object sender, EventArgs e)
        {
            var tasks = PrologMain.monSvc.SubscribeTasks(OnTaskListChanged);
            tasksList = new ObservableCollection<MonitorTask>(tasks);
            tasksBindingSource.DataSource = tasksList;

            for (int n = 0; n < tasksView.RowCount; n++)
                (tasksView.GetRow(n) as MonitorTask).Tag = new TaskDispInfo { rowId = n };

            timerFormLife.Enabled = true;
            monitorStateChanged();
        }

        /// <summary>
        /// May be called from any thread; off the UI thread it queues itself and returns at once.
        /// </summary>
        internal void monitorStateChanged()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action(monitorStateChanged));
                return;
            }

            notifyIcon.Visible = PrologMain.monSvc.IsRunning;

            ignoreSwitchEvents = true;
            barToggleSwitchSvc.Checked = PrologMain.monSvc.IsRunning;
            ignoreSwitchEvents = false;
        }

        /// <summary>
        /// Added: DataRowCount is read before the add, so with 3 rows the new task gets rowId 3,
        /// the handle it takes when appended. Any other change type needs an existing TaskDispInfo
        /// and throws otherwise.
        /// </summary>
        private void OnTaskListChanged(MonitorTask task, MonitorService.TaskListChangeType evtType)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<MonitorTask, MonitorService.TaskListChangeType>(OnTaskListChanged),
                    new object[] { task, evtType });
                return;
            }

            if (evtType == MonitorService.TaskListChangeType.Added)
            {
                task.Tag = new TaskDispInfo { rowId = tasksView.DataRowCount };
                tasksList.Add(task);
            }
            else if (evtType == MonitorService.TaskListChangeType.Removed)
            {
                tasksList.Remove(task);
            }
            else
            {
                if (!(task.Tag is TaskDispInfo))
                    throw new Exception("TaskDispInfo not initialized");

                // The row is looked up now, since removals and sorting move the rows. A task
                // already removed from the list has no row.
                int rowId = tasksView.FindRow(task);
                if (rowId < 0)
                    return;

                tasksView.RefreshRow(rowId);
            }

            // Run for every change type, after the row-level update.
            tasksView.RefreshData();
        }

        private void showStatsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.ShowEx();
        }

        private void toolStripMenuItemShowProlog_Click(object sender, EventArgs e)
        {
            PrologMain.showMainForm();
        }

        private void notifyIcon_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            showStatsToolStripMenuItem_Click(this, new EventArgs());
        }

        /// <summary>
        /// Exceptions inside the loop end the current tick without a message; the next tick tries
        /// again.
        /// </summary>
        private void timerFormLife_Tick(object sender, EventArgs e)
        {
            if (PrologMain.appClosing)
            {
                timerFormLife.Enabled = false;
                if (!isClosing) Close();
                return;
            }

            try
            {
                if (!Visible || !PrologMain.monSvc.IsRunning)
                    return;

                var lstTask = getDisplayedTasks();
                for (int n = 0; n < lstTask.Count; n++)
                {
                    var t = lstTask[n];
                    var node = t.node;
                    TaskDispInfo ps = (TaskDispInfo)t.Tag;
                    if (ps == null)
                        continue;

                    // prevRxCnt and prevTxCnt are advanced only when the cell is painted. For
                    // example, prevRxCnt 10 and RxCount 12 give rxOn true, and the cell is
                    // repainted if it was drawn off. That paint stores 12, so the next tick, with
                    // no new traffic, turns the light off.
                    bool rxOn = t.RxCount > ps.prevRxCnt;
                    bool txOn = t.TxCount > ps.prevTxCnt;
                    int rowId = tasksView.FindRow(t);
                    if (rxOn != ps.RxOn || txOn != ps.TxOn)
                        tasksView.RefreshRowCell(rowId, colRxTx);

                    // The non-short-circuit | evaluates all three comparisons. Progress is
                    // compared as an int, so a change from 41.3 to 41.8 causes no repaint.
                    if (t.State != ps.State |
                        t.Phase != ps.Phase |
                        (int) t.Progress != ps.Progress)
                    {
                        tasksView.RefreshRowCell(rowId, colAdvProgress);
                        ps.State = t.State;
                        ps.Phase = t.Phase;
                        ps.Progress = (int) t.Progress;
                    }
                }
            }
            catch { /*ignore*/ }
        }

        /// <summary>
        /// Collects the tasks of every row whose visibility is not Hidden. Off the UI thread it
        /// calls itself synchronously through Invoke.
        /// </summary>
        private List<MonitorTask> getDisplayedTasks()
        {
            if (InvokeRequired)
                return (List<MonitorTask>) Invoke(new Func<List<MonitorTask>>(getDisplayedTasks));

            var lst = new List<MonitorTask>();
            for (int n = 0; n < tasksView.RowCount; n++)
            {
                if (tasksView.IsRowVisible(n) != DevExpress.XtraGrid.Views.Grid.RowVisibleState.Hidden)
                {
                    var t = tasksView.GetRow(n) as MonitorTask;
                    lst.Add(t);
                }
            }

            return lst;
        }

        private void nodesView_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Only the activity column is custom drawn. The default background is drawn first, then
        /// one LED image on top.
        /// </summary>
        private void nodesView_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
        {
            var t = tasksView.GetRow(e.RowHandle) as MonitorTask;
            if (t == null) return;
            var di = t.Tag as TaskDispInfo;
            if (di == null) return;
            if (e.Column != colRxTx) return;

            e.DefaultDraw();

            // Painting is what advances the previous counters; the timer only decides when a paint
            // is needed.
            di.RxOn = t.RxCount > di.prevRxCnt;
            di.TxOn = t.TxCount > di.prevTxCnt;
            di.prevRxCnt = t.RxCount;
            di.prevTxCnt = t.TxCount;

            if (t.State == MonitorTaskState.Idle)
                di.TxOn = di.RxOn = false;

            // Bit 1 is Tx and bit 2 is Rx, so the index selects one of the four LED images: Rx
            // only gives 2, both give 3.
            int ix = 0;
            if (di.TxOn) ix |= 1;
            if (di.RxOn) ix |= 2;

            // Centres the image: a 40 px wide cell with a 16 px image gives an offset of 12.
            int wr = (e.Bounds.Width - imageListLights.ImageSize.Width) / 2;
            int hr = (e.Bounds.Height - imageListLights.ImageSize.Height) / 2;

            e.Cache.DrawImageUnscaled(
                imageListLights.Images[ix],
                new Point(e.Bounds.X + wr, e.Bounds.Y + hr));
        }

        private void nodesView_CustomColumnDisplayText(object sender, CustomColumnDisplayTextEventArgs e)
        {
            if (e.Column == colAdvProgress)
            {
                // ListSourceRowIndex is the position in the bound list, not the view row, so it is
                // checked against tasksList before use.
                if (e.ListSourceRowIndex < 0 || e.ListSourceRowIndex >= tasksList.Count)
                    return;

                var task = tasksList[e.ListSourceRowIndex];
                if (string.IsNullOrEmpty(task.Phase))
                {
                    e.DisplayText = task.State.GetDescription();
                    return;
                }

                // {0:0} rounds the progress value, e.g. 57.6 becomes "58% - " followed by the
                // phase.
                e.DisplayText = string.Format("{0:0}% - {1}", e.Value, task.Phase);
            }
        }

        private void tasksView_SelectionChanged(object sender, DevExpress.Data.SelectionChangedEventArgs e)
        {
            // The log is always detached first and reattached only when exactly one row is
            // selected.
            commLogFrame.Detach();
            if (tasksView.SelectedRowsCount != 1)
                return;
            int rowId = tasksView.GetSelectedRows()[0];
            var task = tasksView.GetRow(rowId) as MonitorTask;
            if (task == null)
                return;

            commLogFrame.Attach(task);
        }

        private void MonForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // While polling runs and the application is not exiting, the close is cancelled and
            // the form goes to the tray with a balloon.
            if (PrologMain.monSvc.IsRunning && !PrologMain.appClosing)
            {
                e.Cancel    = true;
                isClosing   = false;
                Hide(); notifyMonRunning();
                return;
            }

            // On a real close the log frame is detached and the task-list subscription is dropped.
            isClosing = true;
            commLogFrame.Detach();
            PrologMain.monSvc.Unsubscribe();
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // exitAll is called only when polling runs and the user confirms with OK.
            if (PrologMain.monSvc.IsRunning &&
                MessageBox.Show(
                    "Выполняется опрос приборов.\r\nПрекратить опрос и закрыть приложение?",
                    Application.ProductName,
                    MessageBoxButtons.OKCancel,
                    MessageBoxIcon.Warning) == DialogResult.OK)
                PrologMain.exitAll();
        }

        private void tasksView_PopupMenuShowing(object sender, DevExpress.XtraGrid.Views.Grid.PopupMenuShowingEventArgs e)
        {
            // The row under the cursor is focused first, so getFocusedTask and
            // popupMenuTask_BeforePopup both see that task.
            if (e.HitInfo.InRow)
            {
                (sender as DevExpress.XtraGrid.Views.Grid.GridView).FocusedRowHandle = e.HitInfo.RowHandle;
                if (getFocusedTask() == null)
                    return;

                popupMenuTask.ShowPopup(grid.PointToScreen(e.Point));
            }
        }

        private MonitorTask getFocusedTask()
        {
            return tasksView.GetRow(tasksView.FocusedRowHandle) as MonitorTask;
        }

        private void barButtonStop_ItemClick(object sender, ItemClickEventArgs e)
        {
            var task = getFocusedTask();
            if (task == null) return;

            // The task is disabled with a reason text before its current work is cancelled.
            using (new WaitCursor())
            {
                task.Disable("по команде пользователя");
                task.Cancel();
            }
        }

        private void barButtonResume_ItemClick(object sender, ItemClickEventArgs e)
        {
            var task = getFocusedTask();
            if (task == null) return;

            task.Enable();
        }

        private void popupMenuTask_BeforePopup(object sender, CancelEventArgs e)
        {
            var task = getFocusedTask();
            if (task == null) return;

            // Exactly one of the two menu items is enabled, chosen by the task's current Enabled
            // state.
            barButtonResume.Enabled = !task.Enabled;
            barButtonStop.Enabled = task.Enabled;
        }

        private void barToggleSwitchSvc_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            if (ignoreSwitchEvents) return;
            using(new WaitCursor())
            {
                if (barToggleSwitchSvc.Checked)
                    PrologMain.startMon();
                else
                    PrologMain.stopMon();

                // The new switch state is saved as MonEnabled after starting or stopping the
                // service.
                Properties.Settings.Default.MonEnabled = barToggleSwitchSvc.Checked;
                Properties.Settings.Default.Save();
            }
        }

        private void MonForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Hides the tray icon once the form has actually closed.
            notifyIcon.Visible = false;
        }
    }
}
