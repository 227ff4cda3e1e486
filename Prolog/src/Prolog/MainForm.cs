/*
 * Shows every node from the database in a DevExpress grid, plus one extra row for each client that
 * has no nodes, and sends menu, toolbar and context-menu commands to dialogs that create, edit,
 * delete, poll or report on the focused node. ReloadNodes rebuilds NodesList and NodesDict from a
 * fresh context. Updates for a single node, raised by the poll service or the database service, go
 * through fullReloadNode, which swaps that entry and refreshes only its grid row. Grid views are
 * either predefined names starting with '*', built in code, or XML files in the Views folder; a
 * view changed and left unsaved is written as CURR_LAYOUT_NAME on close. Row focus sets
 * selectedNode, which drives the report drop-down and which node commands are enabled.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Data.Entity;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Media;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.Drawing;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraLayout;
using Galsanor.Comms.Win;
using Galsanor.WinUtils;
using Galsanor.WinUtils.Themes;
using NLog;
using Prolog.MdbImport;
using Prolog.Monitor;
using Prolog.Properties;
using Globals = Prolog.Globals;

namespace Prolog
{
    public partial class MainForm : XtraForm
    {
        /// <summary>
        /// Captured on the UI thread in the constructor; mi_ProgressHandler uses it to run progress
        /// updates from the import worker thread on the UI thread.
        /// </summary>
        private SynchronizationContext syncContext;
        static MainForm _instance;
        /// <summary>
        /// Set by the constructor, so it refers to the most recently constructed main form.
        /// </summary>
        public static MainForm Instance { get { return _instance; } }

        /// <summary>
        /// At most one data window per node id; an entry is added when the window opens and removed
        /// in DataViewForm_Closed.
        /// </summary>
        private Dictionary<int, DataViewForm> openDataViewForms = new Dictionary<int, DataViewForm>();

        /// <summary>
        /// Screen DPI divided by 96, so 144 DPI gives 1.5 and 96 DPI gives 1.
        /// </summary>
        public static double dpiScalingFactor;

        //Устанавливается при закрытии всей программы
        bool formIsClosing = false;

        /// <summary>
        /// Data source of nodeBindingSource; holds the context's nodes plus placeholder entries
        /// with id -1 for clients that have no nodes.
        /// </summary>
        ObservableCollection<DbServices.Node> NodesList;
        /// <summary>
        /// Real nodes only (id &gt;= 0), keyed by id; rebuilt on every ReloadNodes and patched by
        /// fullReloadNode.
        /// </summary>
        Dictionary<int, DbServices.Node> NodesDict;
        /// <summary>
        /// User-defined property definitions; filled by ReloadNodes and read by the unbound-column
        /// code, so that code needs a completed ReloadNodes first.
        /// </summary>
        internal List<DbServices.Property> PropertiesList;

        /// <summary>
        /// Created on the first group-row draw and reused after that.
        /// </summary>
        private GridPainter _GridPainterGroups;
        MemoryStream defaultNodesLayout = new MemoryStream();

        /// <summary>
        /// Replaced on each import; mi_ProgressHandler writes progress into whichever instance is
        /// current.
        /// </summary>
        ProgressForm mdbImportProgressForm;

        //Сорс, позволяющий прервать входящую задачу - для импорта БД ПРОЛОГ v.3
        private CancellationTokenSource mdbImportCancelSource = null;

        //Для механизма отключения воздействия событий таблицы на соответствующие им элементы интерфейса меню и кнопок
        private bool suspendCltGroupingEvents = false;

        //Последний выбранный узел --- ставится в обработчике FocusedRowChanged
        DbServices.Node selectedNode = null;

        /// <summary>
        /// Caps how many rows BestFitColumns measures when the full standard view is applied.
        /// </summary>
        const int BEST_FIT_MAX_ROWS = 50;

        /// <summary>
        /// Tag value that fillReportsList puts on the report button when the focused node has no
        /// template that can be resolved; the button is disabled in that case.
        /// </summary>
        const string NO_BOUND_TEMPLATES = "[none]";

        /// <summary>
        /// True while MainForm_Shown sets the theme check items from the current theme, so their
        /// CheckedChanged handler does not switch and save the theme again.
        /// </summary>
        bool dontSaveTheme = false;

        //logger
        static Logger logger = LogManager.GetLogger(typeof(MainForm).Name);

        /// <summary>
        /// A '*'-prefixed predefined name, a user view file name, or CURR_LAYOUT_NAME once the grid
        /// has been changed by hand; stored in settings on close and applied on the next start.
        /// </summary>
        internal string activeLayoutName { get; private set; }
        /// <summary>
        /// Set by any grid Layout event and cleared whenever a view is applied; if still set on
        /// close, the grid is saved under CURR_LAYOUT_NAME.
        /// </summary>
        bool layoutChanged = false;

        /// <summary>
        /// Any change to the grid layout (column moved, sort, grouping) marks the view as the
        /// unsaved current one.
        /// </summary>
        private void nodesView_Layout(object sender, System.EventArgs e)
        {
            this.layoutChanged = true;
            this.activeLayoutName = MainForm.CURR_LAYOUT_NAME;
        }

        public MainForm() {
            _instance = this;
            logger.Trace("MainForm() ->");

            InitializeComponent();
            // WinForms installs its synchronization context once the first control exists, so this
            // is read after InitializeComponent to get a UI-thread context.
            this.syncContext = SynchronizationContext.Current;
            this.Icon = PrologMain.appIcon;

            // Turns off DevExpress animations for the whole application.
            WindowsFormsSettings.AnimationMode = AnimationMode.DisableAll;            
            // The graphics object is used only to read the horizontal DPI; for example, 120 DPI
            // gives a factor of 1.25.
            using (var g = this.CreateGraphics())
                dpiScalingFactor = g.DpiX / 96;

            // These two commands are hidden at runtime whatever the designer sets.
            barButtonItemMassAddNodes.Visibility = BarItemVisibility.Never;
            barButtonDeleteAll.Visibility = BarItemVisibility.Never;
            // The id column stays in the grid because fullReloadNode reads it and focusAtNode
            // locates rows by "id", but it is hidden and kept out of the column chooser.
            colId.Visible = false;
            colId.OptionsColumn.ShowInCustomizationForm = false;
            // The report-designer help item is enabled only when its help file is present.
            barButtonItemHelpFR.Enabled = File.Exists(Globals.frHelpFile);
            MonForm.setupPollHealthComboBox(repositoryItemImageComboBoxPollHealth);
            logger.Trace("<- MainForm()");
        }

        /// <summary>
        /// Declared async void because it awaits the old-database import; the splash screen is
        /// already hidden by that point.
        /// </summary>
        private async void MainForm_Shown(object sender, EventArgs e)
        {
            logger.Trace("MainForm.Shown() ->");
            // When the data directory is overridden, the title shows which directory is open.
            if (PrologMain.dataDirOverride)
                this.Text = this.Text + " - " + Globals.appDataDir;
            try
            {
                PrologMain.SetSplashMsg("Загрузка учётных данных узлов и абонентов...");
                using (new WaitCursor())
                {
                    // Must run before a view is applied, because applyStdLayout iterates
                    // PropertiesList, which ReloadNodes fills.
                    ReloadNodes();

                    // An empty saved name falls back to the generic standard view;
                    // refreshUserLayoutsList runs first so user view names are known.
                    var actLayoutName = Properties.Settings.Default.NodesActiveLayout;
                    refreshUserLayoutsList();
                    if (!string.IsNullOrEmpty(actLayoutName))
                        this.applyLayout(actLayoutName);
                    else
                        this.applyStdLayout(MainForm.stdLayoutGeneric);
                }
            }
            finally
            {
                // In finally, so the splash screen closes even if loading nodes or applying the
                // view throws.
                PrologMain.SetSplashMsg("bye");
                PrologMain.hideSplash();
            }

            this.EnsureShown();
            // Only for a database created on this start: if an old-version .mdb exists under
            // Program Files\Prolog\MDB, the user is asked whether to import it. The flag is then
            // cleared whatever the answer, so the question comes up at most once per run.
            if (PrologMain.dbCreatedNew) {
                var mdbPath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFiles), "Prolog\\MDB\\prolog.mdb");
                var needConvert = File.Exists(mdbPath);
                logger.Trace($"файл БД Пролог v3.x '{mdbPath}'{(needConvert ? " " : " не ")}обнаружен");
                if (needConvert)
                {
                    if (MessageBox.Show("Импортировать базу данных предыдущей версии Пролог v3.x ?", Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {                        
                        // Awaited so the rest of startup (monitor hookup, NodeDataChanged
                        // subscription) runs only after the import and its reload have finished.
                        await interactiveImportMDB(mdbPath);
                    } else
                    {
                        logger.Info($"отказ от импорта БД предыдущей версии Пролог v3.x");
                    }
                }
                PrologMain.dbCreatedNew = false;
            }
            // Registered here and unregistered in MainForm_FormClosing.
            CommMonitor.RegisterCtrlAltM();
            // Colours the monitor button and, if the poll service is running, subscribes to its
            // poll-task notifications.
            monitorStateChanged();
            if (Settings.Default.MonEnabled)
                this.ShowMonitorForm();            

            // The handler checks formIsClosing and disposal before it posts any work, so events
            // that arrive during shutdown are ignored.
            DbServices.DbService.Instance.NodeDataChanged += onNodeDataChanged;

            // The guard is raised around the three assignments because setting Checked fires
            // barCheckItemTheme_CheckedChanged.
            this.dontSaveTheme = true;
            this.barCheckItemThemeSystem.Checked = PrologMain.Theme == ThemeKind.System;
            this.barCheckItemThemeLight.Checked = PrologMain.Theme == ThemeKind.Light;
            this.barCheckItemThemeDark.Checked = PrologMain.Theme == ThemeKind.Dark;
            this.dontSaveTheme = false;
            logger.Trace("<- MainForm.Shown()");
        }        

        /// <summary>
        /// Safe to call from any thread: off the UI thread it re-posts itself with BeginInvoke and
        /// returns at once. Each call creates a new MonForm and stores it in PrologMain.monForm.
        /// </summary>
        public void ShowMonitorForm()
        {
            logger.Trace("ShowMonitorForm()");
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action(ShowMonitorForm));
                return;
            }
            PrologMain.monForm = new MonForm();
            PrologMain.monForm.FormClosed += MonForm_FormClosed;
            PrologMain.monForm.ShowEx(); // Show() не активирует окно
        }

        /// <summary>
        /// If the main window is hidden when the monitor window closes, the whole program exits; if
        /// the main window is visible, nothing happens.
        /// </summary>
        private void MonForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (!Visible) // Дочернее окно скрылось. Главное - нет. Монитор запущен в основном интерфейсе.
            {
                PrologMain.exitAll(); // Закрыть основной интерфейс
            }
        }

        /// <summary>
        /// While the poll service runs and no full exit was requested, closing only hides the
        /// window and cancels the close, so polling keeps going. A real close stops node-change
        /// processing, removes the hotkey and monitor subscription, and saves the view state.
        /// </summary>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (PrologMain.monSvc.IsRunning && !PrologMain.appClosing) // Если монитор захотел закрыть основной интерфейс
            {
                e.Cancel = true;
                this.Hide();
                return;
            }

            // Set first so onNodeDataChanged stops posting refreshes to a form that is shutting
            // down.
            this.formIsClosing = true;
            CommMonitor.UnregisterCtrlAltM();
            if (PrologMain.monSvc.IsRunning)
                PrologMain.monSvc.PollTaskChanged -= MonSvc_PollTaskChanged;
            // A hand-changed view is written to the CURR_LAYOUT_NAME file; because that name has
            // no '*', applyLayout reloads it from the file on the next start.
            if (layoutChanged)
                saveLayout(MainForm.CURR_LAYOUT_NAME);
            Prolog.Properties.Settings.Default.NodesActiveLayout = activeLayoutName;
            Prolog.Properties.Settings.Default.Save();

        }


        private void testReport()
        {
        }

        //Полностью перечитывает данные узла из БД (в т.ч. все последние архивы соответствующей схемы и глубины)
        private DbServices.Node fullReloadNode(int nodeId)
        {
            DbServices.Node updNode;
            // A short-lived context loads the node and its related data; the returned entity
            // outlives the context, so everything the grid shows must be loaded here.
            using (var ctx = new DbServices.PrologContext())
            {
                updNode = ctx.Nodes.Find(nodeId);
                if (updNode == null)
                    return null;
                updNode.FullLoad(ctx);
            }

            var cnt = NodesList.Count();
            for (int i = 0; i < cnt; ++i)
                if (NodesList[i].id == updNode.id)
                {
                    NodesList.RemoveAt(i);
                    NodesList.Insert(i, updNode);
                    NodesDict[updNode.id] = updNode;
                    break;
                }            

            //вероятно, узел переместился в таблице - находим его строку снова            
            for (int i = 0; i < nodesView.DataRowCount; ++i)                
                if (updNode.id == (int)nodesView.GetRowCellValue(i, colId))                   
                {
                    updNode.uiRowId = i;
                    break;
                }

            return updNode;
        }

        //Помогает при иерархическом обновлении из БД. Берет таблицу current и обновляет её содержимое значениями из updated.
        //Строки current, не существующие в updated, - удаляются
        void SyncTables(DataTable current, DataTable updated)
        {
            current.Merge(updated);

            // Rows are collected first and removed afterwards, because removing by index inside
            // the loop would skip the row that moves into the freed slot.
            var rowsToRemove = new List<DataRow>();
            
            for (int i = 0; i < current.Rows.Count; ++i)
            {
                var currRow = current.Rows[i];
                var pk = currRow[current.PrimaryKey[0]];
                if (updated.Rows.Find(pk) == null)
                    rowsToRemove.Add(currRow);
            }
           
            foreach (var row in rowsToRemove)
                current.Rows.Remove(row);
        }

        /// <summary>
        /// Rebuilds the whole node list from a new context and swaps it into the grid, then
        /// recomputes row handles and the property columns. Every create, delete or edit command in
        /// this form ends by calling it.
        /// </summary>
        internal void ReloadNodes()
        {
            using (var dbContext = new DbServices.PrologContext())
            {
                // Grid redraws and data updates are suspended while the data source is replaced.
                grid.BeginUpdate();
                nodesView.BeginDataUpdate();
                //Перечитывает все учетные данные и меняет таблицу, возможно, частично.

                //загружаем все связанные данные
                dbContext.Buses.Load();               
                dbContext.Clients.Load();     
                PropertiesList = dbContext.Properties.ToList();
                dbContext.NodeProperties.Load();
                dbContext.Nodes.Load();
                dbContext.Polls.Load();                

                NodesList = new ObservableCollection<DbServices.Node>(dbContext.Nodes.Local);
                // NodesDict starts empty and receives real nodes only. Clients that have no nodes
                // are added to NodesList as placeholder Node entries with id -1, so they still
                // appear as rows and as client groups. Handlers in this form skip rows with id <
                // 0.
                NodesDict = new Dictionary<int, DbServices.Node>();
                //грузим абонентов без узлов - это технические записи - ID будет равен -1
                foreach (var c in dbContext.Clients.Where(x => x.Nodes.Count == 0).ToList())
                    NodesList.Add(new DbServices.Node(c) { id = -1 });

                nodeBindingSource.DataSource = NodesList;
                nodesView.EndDataUpdate();
                grid.EndUpdate();

                //находим отображаемые строки и заполняем словарь узлов
                foreach (var n in NodesList)
                {
                    // Row handles are taken after EndDataUpdate so they match the current sorting
                    // and grouping.
                    if (n.id >= 0)
                    {
                        n.uiRowId = nodesView.FindRow(n);
                        NodesDict.Add(n.id, n);
                    }
                }
            }
            // After a reload, the unbound columns are aligned with the new property set, and
            // RefreshData makes the grid request their values again.
            NodeCustomPropertiesSetChanged();
            nodesView.RefreshData();
        }

        void navBarItemView_LinkPressed(object sender, DevExpress.XtraNavBar.NavBarLinkEventArgs e)
        {
        }

        void navBarItem6_LinkPressed(object sender, DevExpress.XtraNavBar.NavBarLinkEventArgs e)
        {
            var fc = this.nodesView.FocusedRowHandle;
        }

        /// <summary>
        /// Draws group rows by hand so the grouped column's header image appears between the expand
        /// button and the group text. The text is set to "[#image]" for the default painter call
        /// and restored right after, so the painter draws the background and button but not the
        /// caption. For example, a button at X=10 with width 12 puts the image at X=26 and the
        /// group value at X=46. Setting Handled stops the grid from drawing the row again.
        /// </summary>
        private void meterGridView_CustomDrawGroupRow(object sender, DevExpress.XtraGrid.Views.Base.RowObjectCustomDrawEventArgs e)
        {
            if (_GridPainterGroups == null)
                _GridPainterGroups = new GridPainter(nodesView);
            var info = (GridGroupRowInfo)e.Info;

            string originalText = info.GroupText;
            info.GroupText = "[#image]";
            _GridPainterGroups.ElementsPainter.GroupRow.DrawGroupRowBackground(e.Info);
            ObjectPainter.DrawObject(e.Cache, _GridPainterGroups.ElementsPainter.GroupRow, e.Info);
            info.GroupText = originalText;


            Rectangle r = info.ButtonBounds;
            r.X = r.Right + 4;
            // The view's Images is the header image list set in the designer; the index comes from
            // ImageIndexAttribute in applyStdLayout, and a negative index means no image is drawn.
            ImageList imgList = (ImageList)info.ViewInfo.View.Images;
            if (info.Column.ImageIndex >= 0)
            {
                e.Cache.DrawImageUnscaled(imgList.Images[info.Column.ImageIndex], r);
            }
            r.X = r.Right + 8;
            r.Width = info.Bounds.Right - r.Right;
            r.Offset(0, 0);
            info.CreateEditorInfo(r, info.Appearance.GetForeColor());
            ObjectPainter.DrawObject(e.Cache, info.CreatePainter(), info.EditorInfo);

            e.Handled = true;
        }

        private void barButtonExit_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.Close();
        }

        private void barButtonHelpAbout_ItemClick(object sender, ItemClickEventArgs e)
        {
            var frm = new AboutBox();
            frm.ShowDialog();
        }

        private void barButtonReadUnknownMeter_ItemClick(object sender, ItemClickEventArgs e)
        {
            ManualReader.PollAny();
        }

        //Обновляет то или иное подразделение после успешного опроса
        internal void afterSuccessfulManualRead(int nodeId, bool nodeJustRegistered)
        {
            if (nodeJustRegistered)
                this.ReloadNodes();
            else
            {
                DbServices.Node updNode = fullReloadNode(nodeId);
                if (updNode != null)
                    nodesView.RefreshRow(updNode.uiRowId);
            }

            focusAtNode(nodeId);
        }

        private void barButtonManageADS90_ItemClick(object sender, ItemClickEventArgs e)
        {
            using (var frm = new ADSFileLoaderForm())
            {
                frm.ShowDialog();
            }
        }

        /// <summary>
        /// Finds the row by the hidden id field, scrolls it into view, focuses it and selects it.
        /// </summary>
        void focusAtNode(int nodeId)
        {
            var rowHandle = nodesView.LocateByValue("id", nodeId);
            nodesView.MakeRowVisible(rowHandle);
            nodesView.FocusedRowHandle = rowHandle;
            nodesView.SelectRow(rowHandle);

        }

        private void barButtonCreateNode_ItemClick(object sender, ItemClickEventArgs e)
        {
            // The wizard gets the client of the single selected row, or null. On OK, the list is
            // reloaded before the new node is focused, because the node has no row until then; the
            // editor then opens on its communication settings page.
            using (var frm = new NodeWizard(getSelectedClient()))
            {
                if (frm.ShowDialog() == DialogResult.OK)
                {
                    ReloadNodes();
                    focusAtNode(frm.NewNodeID.Value);
                    ShowNodeEditorForFocusedRow(NodeEditForm.StartPage.CommSettings);
                    DbServices.DbService.Instance.NotifyNodesChanged(frm.NewNodeID.Value, System.Data.SQLite.UpdateEventType.Insert);
                }
            }
        }

        /// <summary>
        /// Every selected row is collected, for both the confirmation text and the id array passed
        /// to RemoveNodes. After removal, buses left without nodes are cleaned up and the list is
        /// reloaded.
        /// </summary>
        private void barButtonDeleteNode_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (nodesView.SelectedRowsCount > 0)
            {
                var selectedRows = nodesView.GetSelectedRows();
                var sel = new List<DbServices.Node>();
                var sb = new StringBuilder();
                foreach (var r in selectedRows)
                {
                    var n = nodesView.GetRow(r) as DbServices.Node;
                    sel.Add(n);
                    sb.AppendFormat("\"{0}\"\n", n.name);
                }

                if (MessageBox.Show("Будут удалены следующие узлы и все относящиеся к ним данные:\n" + sb.ToString() + "\nПодтвердите операцию удаления", Application.ProductName, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) != DialogResult.OK)
                    return;

                using (new WaitCursor())
                {
                    nodesView.BeginUpdate();
                    DbServices.DbService.Instance.RemoveNodes(sel.Select(x => x.id).ToArray());
                    nodesView.ClearSelection();
                    nodesView.EndUpdate();
                }
                DbServices.DbService.Instance.CleanupOrphanedBuses();
                ReloadNodes();
            }
        }

        /// <summary>
        /// Given to ProgressForm as its cancel callback; it cancels the token that Import receives.
        /// </summary>
        private void onRequestImportCancellation()
        {
            mdbImportCancelSource.Cancel();
        }

        //Основная функция импорта данных из БД ПРОЛОГ v.3 (.mdb)
        //Вызывается асинхронно
        private async Task interactiveImportMDB(string filename)
        {
            try
            {
                nodesView.BeginUpdate();
                grid.DataSource = null;
                MDBImporter mi = new MDBImporter();
                mi.OnProgress += mi_ProgressHandler;
                mdbImportCancelSource = new CancellationTokenSource();

                // Storage for meter data is checked or created on the worker thread before the
                // import reads the file.
                var task = new Task(() =>
                {
                    DbServices.DbService.Instance.checkCreateMetersStorage();
                    mi.Import(filename, DbServices.DbService.Instance, mdbImportCancelSource.Token);
                });

                mdbImportProgressForm = new ProgressForm(task, onRequestImportCancellation);
                mdbImportProgressForm.Text = "импорт базы данных Пролог v3.x";
                mdbImportProgressForm.ShowDialog();

                await task;
            }
            finally
            {
                TaskbarProgress.SetValue(this.Handle, 0, 1);
                TaskbarProgress.SetState(this.Handle, TaskbarProgress.TaskbarStates.NoProgress);
                grid.DataSource = nodeBindingSource;
                nodesView.EndUpdate();
                this.ReloadNodes(); //и вне зависимости типа ошибки - перечитываем.                
            }
        }

        /// <summary>
        /// async void event handler; the dialog is disposed only after the awaited import has
        /// finished.
        /// </summary>
        private async void databaseImport_Click(object sender, ItemClickEventArgs e)
        {
            using (OpenFileDialog ofd = new OpenFileDialog())
            {
                ofd.Filter = "База данных MS Access|*.mdb";
                if (ofd.ShowDialog() == DialogResult.OK)
                    await interactiveImportMDB(ofd.FileName);
            }
        }

        /// <summary>
        /// Raised on the import thread with a percentage from 0 to 100. Send blocks that thread
        /// until the UI has applied the value. At 100 the taskbar shows the paused state and the
        /// system asterisk sound plays.
        /// </summary>
        private void mi_ProgressHandler(int progress)
        {
            syncContext.Send(delegate (object @object)
            {
                this.mdbImportProgressForm.SetProgress(progress);
                TaskbarProgress.SetValue(this.Handle, progress, 100);
                if (progress.Equals(100))
                {
                    TaskbarProgress.SetState(this.Handle, TaskbarProgress.TaskbarStates.Paused);
                    System.Media.SystemSounds.Asterisk.Play();
                }
            }, null);
        }


        private void mi_LogEvent(object sender, string logMessage)
        {
        }

        /// <summary>
        /// Removes all nodes and their data, then recreates empty meter storage and cleans the
        /// communication logs before reloading. The constructor hides this item.
        /// </summary>
        private void barButtonDeleteAll_ItemClick(object sender, ItemClickEventArgs e)
        {
            using (new WaitCursor())
            {
                using (var ctx = new DbServices.PrologContext())
                {
                    ctx.Buses.RemoveRange(ctx.Buses.ToList());
                    DbServices.DbService.Instance.RemoveNodes(ctx.Nodes.Select(x => x.id).ToArray());
                }
                DbServices.DbService.Instance.DeleteData();
                DbServices.DbService.Instance.checkCreateMetersStorage();
                DbServices.DbService.Instance.CleanupCommLogs();
                ReloadNodes();
            }
        }

        /// <summary>
        /// Aligns the user-property columns with PropertiesList in two passes. Each property
        /// without a column gets a hidden unbound column named prefix + name, which can then be
        /// shown from the column chooser. Each prefixed column whose name is no longer a property
        /// is removed. For example, properties {A, B} with columns for A and C end with columns for
        /// A and B.
        /// </summary>
        internal void NodeCustomPropertiesSetChanged()
        {
            var pset = new HashSet<string>(PropertiesList.Select(x => x.name));

            //добавим недостающие колонки
            foreach (var n in pset)
            {
                var fdName = DbServices.DbService.Instance.userPropertyFieldPrefix + n;
                if (nodesView.Columns[fdName] == null)
                {
                    var col = nodesView.Columns.AddVisible(fdName);

                    col.UnboundType = DevExpress.Data.UnboundColumnType.String;
                    col.Width = 30;
                    col.Caption = n;
                    col.VisibleIndex = nodesView.Columns.Count;
                    col.Visible = false;
                }
            }

            //удалим неффективные свойства
            for (int i = 0; i < nodesView.Columns.Count; ++i)
            {
                var col = nodesView.Columns[i];
                if (col.FieldName.StartsWith(DbServices.DbService.Instance.userPropertyFieldPrefix))
                {
                    var nm = col.FieldName.Substring(DbServices.DbService.Instance.userPropertyFieldPrefix.Length);
                    if (!pset.Contains(nm))
                    {
                        nodesView.Columns.Remove(col);
                        // Removing a column shifts later ones down by one, so the index is stepped
                        // back to avoid skipping the next column.
                        --i;
                    }
                }
            }
        }

        private void barButtonReports_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.barButtonReportManagenent_ItemClick(sender, e);
        }

        /// <summary>
        /// A right-click on a data row focuses that row first, so the node menu's BeforePopup
        /// computes item states for the clicked node. Group rows get the client menu only when the
        /// grid is grouped by clientName alone.
        /// </summary>
        private void nodeGridView_PopupMenuShowing(object sender, DevExpress.XtraGrid.Views.Grid.PopupMenuShowingEventArgs e)
        {
            //Получаем ссылку на GridView
            DevExpress.XtraGrid.Views.Grid.GridView view = sender as DevExpress.XtraGrid.Views.Grid.GridView;

            if (e.HitInfo.InDataRow)
            {
                view.FocusedRowHandle = e.HitInfo.RowHandle;
                popupMenuNode.ShowPopup(grid.PointToScreen(e.Point));
            }
            else
                if (e.HitInfo.InGroupRow && view.GroupedColumns.Count == 1 && view.GroupedColumns[0].FieldName == "clientName")
                popupMenuClient.ShowPopup(grid.PointToScreen(e.Point));
        }

        private void toolStripMenuItemReportTest_Click(object sender, EventArgs e)
        {
        }

        private void barButtonReportManagenent_ItemClick(object sender, ItemClickEventArgs e)
        {
            using (var frm = new TemplateManagementForm())
                frm.ShowDialog();
            // A template renamed or removed there changes the node's reports.
            fillReportsList();
        }
        

        /// <summary>
        /// Supplies and stores the values of user-property columns; the property name is the field
        /// name with the prefix removed. On get, a node without that property shows nothing. On
        /// set, a non-empty value with no record creates one (Added), an empty value removes the
        /// record (Deleted), and any other value updates it (Modified). The change is saved at once
        /// through a new context. Placeholder rows and a missing PropertiesList are ignored.
        /// </summary>
        private void nodesView_CustomUnboundColumnData(object sender, CustomColumnDataEventArgs e)
        {
            var row = e.Row as DbServices.Node;
            if (row == null || row.id < 0 || row.Properties == null || PropertiesList == null)
                return;
            string propName = e.Column.FieldName.Substring(DbServices.DbService.Instance.userPropertyFieldPrefix.Length);
            if (string.IsNullOrWhiteSpace(propName))
                return;

            // SingleOrDefault throws if two property definitions share a name, so property names
            // must be unique.
            var prop = PropertiesList.SingleOrDefault(x => x.name == propName);
            if (prop == null)
                return;

            var nodeProp = row.Properties.SingleOrDefault(x=>x.propId == prop.id);
            if (nodeProp == null && e.IsGetData)
                return;

            if (e.IsGetData)
                e.Value = nodeProp.value;
            else
            if (e.IsSetData)
            {
                var state = EntityState.Modified;
                if (nodeProp == null && Convert.ToString(e.Value) != string.Empty)
                {
                    nodeProp = new DbServices.NodeProperty() { nodeId = row.id, propId = prop.id, Property = prop, Node = row };
                    row.Properties.Add(nodeProp);
                    state = EntityState.Added;
                }
                if (nodeProp == null)
                    return;
                nodeProp.value = Convert.ToString(e.Value);
                if (nodeProp.value == string.Empty)
                {
                    row.Properties.Remove(nodeProp);
                    state = EntityState.Deleted;
                }

                using (var dbn = new DbServices.PrologContext())
                {   
                    // The node graph is attached as unchanged, and then only the property record's
                    // state is set, so SaveChanges writes just that one insert, update or delete.
                    dbn.Nodes.Attach(row);
                    dbn.Entry(nodeProp).State = state;
                    dbn.SaveChanges();
                }
            }
        }

        /// <summary>
        /// On OK, a full reload picks up added or removed properties and rebuilds their columns.
        /// </summary>
        public void barButtonCustomPropsDict_ItemClick(object sender, ItemClickEventArgs e)
        {
            using (var editForm = new CollectionEditForm("Атрибуты узлов, определяемые пользователем", typeof(DbServices.Property), new string[] { "name", "description" }, new string[] { "name" }))
            {
                editForm.ShowDialog();
                if (editForm.DialogResult == DialogResult.OK)
                    ReloadNodes();
            }
        }

        private void barButtonItemClientsEditor_ItemClick(object sender, ItemClickEventArgs e)
        {
        }

        /// <summary>
        /// Each row validation puts the grid's editing mode back to the default.
        /// </summary>
        private void nodesView_ValidateRow(object sender, ValidateRowEventArgs e)
        {
            nodesView.OptionsBehavior.EditingMode = DevExpress.XtraGrid.Views.Grid.GridEditingMode.Default;
        }

        /// <summary>
        /// Double-clicking a group row does nothing; on a data row it opens the node's data window.
        /// </summary>
        private void nodesView_DoubleClick(object sender, EventArgs e)
        {
            if (nodesView.IsGroupRow(nodesView.FocusedRowHandle))
                return;
            this.barButtonShowData_ItemClick(this, null);
        }

        private void nodesView_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
                this.barButtonShowData_ItemClick(this, null);
        }

        /// <summary>
        /// Works on the focused row and skips placeholder rows. An already open data window for the
        /// node is brought to the front instead of opening a second one.
        /// </summary>
        private void barButtonShowData_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (nodesView.SelectedRowsCount > 0)
            {
                var n = nodesView.GetRow(nodesView.FocusedRowHandle) as DbServices.Node;
                if (n == null || n.id < 0)
                    return;

                using (new WaitCursor())
                {
                    //если уже открыто окно для выбранного прибора - подсвечиваем его, иначе - создаем новое
                    if (openDataViewForms.ContainsKey(n.id))                        
                        openDataViewForms[n.id].ShowEx();                        
                    else                    
                    {
                        var frm = new DataViewForm(n.id);
                        frm.FormClosed += DataViewForm_Closed;
                        openDataViewForms.Add(n.id, frm);
                        frm.Show();
                    }
                }
            }
        }

        /// <summary>
        /// The key is the closed window's node id, so the map stays in step with the open windows.
        /// </summary>
        private void DataViewForm_Closed(object sender, FormClosedEventArgs e)
        {
            int nid = ((DataViewForm)sender).node.id;
            if (openDataViewForms.ContainsKey(nid))
                openDataViewForms.Remove(nid);
        }

        /// <summary>
        /// Buses left without nodes after an edit are removed before the list is reloaded.
        /// </summary>
        internal void AfterNodeEdit(int nodeId)
        {
            DbServices.DbService.Instance.CleanupOrphanedBuses();
            ReloadNodes();
        }

        /// <summary>
        /// Opens the editor modally at the requested page for the focused real node; placeholder
        /// and group rows are ignored.
        /// </summary>
        private void ShowNodeEditorForFocusedRow(NodeEditForm.StartPage initialPage = NodeEditForm.StartPage.Default)
        {
            var n = nodesView.GetRow(nodesView.FocusedRowHandle) as DbServices.Node;
            if (n == null || n.id < 0)
                return;

            using (var frm = new NodeEditForm(n.id))
            {
                frm.ShowDialog(initialPage);
            }
            // The editor's template manager may have renamed or removed the node's templates.
            fillReportsList();
        }

        private void barButtonProperties_ItemClick(object sender, ItemClickEventArgs e)
        {
            ShowNodeEditorForFocusedRow();
        }

        private void barButtonPollNow_ItemClick(object sender, ItemClickEventArgs e)
        {
            // The button is enabled only for a focused data row whose node has a bus.
            ManualReader.PollSingleNode((nodesView.GetRow(nodesView.FocusedRowHandle) as DbServices.Node).id);
        }

        private void barButtonLiveTags_ItemClick(object sender, ItemClickEventArgs e)
        {
            //Показать набор мгновенных параметров

            var n = nodesView.GetRow(nodesView.FocusedRowHandle) as DbServices.Node;
            if (n == null || n.id < 0)
                return;
            // The live-values form receives the focused node wrapped in a NodeReadParams.
            NodeReadParams readParams = new NodeReadParams();
            readParams.node = n;
            using (var frm = new LiveTagsForm(readParams))
                frm.ShowDialog();
        }

        private void barButtonCommMonitor_ItemClick(object sender, ItemClickEventArgs e)
        {
            CommMonitor.Start(PrologMain.DarkTheme);
        }

        private void nodesView_CustomColumnSort(object sender, CustomColumnSortEventArgs e)
        {
        }

        /// <summary>
        /// Disables every node command except "create node", then enables commands to match the
        /// focus. A client group row, when grouped by clientName only, allows deleting the client.
        /// A data row enables node commands by what the node has: the properties editor needs a
        /// real node, polling and live values need a bus, and deleting the client needs a client.
        /// </summary>
        private void setNodeManagementItemsState()
        {
            //блокировка и показ при повторном блокировании
            var focused = nodesView.GetFocusedRow();
            this.barButtonCreateNode.Enabled = true;
            this.barButtonDeleteClient.Enabled = false;
            this.barButtonProperties.Enabled = false;
            this.barButtonShowData.Enabled = false;
            this.barButtonDeleteNode.Enabled = false;
            this.barButtonDeleteClient.Enabled = false;
            this.barButtonCommsLog.Enabled = false;
            this.barButtonPollNow.Enabled = false;
            this.barButtonLiveTags.Enabled = false;

            if (nodesView.IsGroupRow(nodesView.FocusedRowHandle))
            {
                if (nodesView.GroupedColumns.Count == 1 && nodesView.GroupedColumns[0].FieldName == "clientName")
                {
                    this.barButtonDeleteClient.Enabled = true;
                }
            }
            else if (nodesView.IsDataRow(nodesView.FocusedRowHandle) && focused is DbServices.Node)
            {
                selectedNode = ((DbServices.Node)focused);
                this.barButtonProperties.Enabled = selectedNode != null && selectedNode.id >= 0;
                this.barButtonShowData.Enabled = selectedNode != null;
                this.barButtonDeleteNode.Enabled = selectedNode != null;
                this.barButtonDeleteClient.Enabled = selectedNode != null && selectedNode.Client != null;
                this.barButtonCommsLog.Enabled = selectedNode != null;
                this.barButtonPollNow.Enabled = selectedNode != null && selectedNode.Bus != null;
                this.barButtonLiveTags.Enabled = selectedNode != null && selectedNode.Bus != null;
            }

            //позиция переключателя иерархического представления
            if (!suspendCltGroupingEvents)
                this.barButtonTreeViewNodes.Down = nodesView.GroupedColumns.Any(x => x.FieldName == "clientName");
        }

        /// <summary>
        /// Clears all grouping and, if the toggle is down, groups by client; the suspend flag keeps
        /// focus events raised during this from flipping the toggle.
        /// </summary>
        private void barButtonTreeViewNodes_Click(object sender, ItemClickEventArgs e)
        {
            suspendCltGroupingEvents = true;
            nodesView.ClearGrouping();
            if (barButtonTreeViewNodes.Down)
                nodesView.Columns["clientName"].Group();
            suspendCltGroupingEvents = false;
        }

        /// <summary>
        /// selectedNode becomes the focused real node, or null for group rows and placeholder
        /// clients; the report list is rebuilt before the command states.
        /// </summary>
        private void nodesView_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
        {
            var focused = nodesView.GetFocusedRow();
            if (nodesView.IsDataRow(nodesView.FocusedRowHandle) && focused is DbServices.Node)
            {
                selectedNode = (focused as DbServices.Node);
                //на случай выбора скрытого абонента
                if (selectedNode.id<0)
                    selectedNode = null;
            }
            else
                selectedNode = null;

            this.fillReportsList();
            this.setNodeManagementItemsState();
        }

        /// <summary>
        /// Command states are recomputed just before the menu opens, so they match the current
        /// focus.
        /// </summary>
        private void barSubItemNodeManagement_Popup(object sender, EventArgs e)
        {
            this.setNodeManagementItemsState();
        }

        private void popupMenuNode_BeforePopup(object sender, CancelEventArgs e)
        {
            this.setNodeManagementItemsState();
        }

        private void barLargeButtonTemplateMgmt_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.barButtonReportManagenent_ItemClick(null, null);
        }

        private void barButtonSwitchViewClick(object sender, ItemClickEventArgs e)
        {
            // The clicked item's Tag holds the predefined view name.
            applyStdLayout(Convert.ToString(e.Item.Tag));
        }

        /// <summary>
        /// Predefined view names start with '*'; applyLayout and saveCurrentLayoutAs rely on that
        /// prefix to tell them from file-based views, and menus show the names without it.
        /// </summary>
        public const string stdLayoutGeneric = "*Стандартный";
        public const string stdLayoutFull = "*Полный";
        public readonly string[] PredefinedLayouts = { stdLayoutGeneric, stdLayoutFull };

        /// <summary>
        /// Columns left visible by the generic standard view; every other column is hidden.
        /// </summary>
        internal static readonly HashSet<string> viewColsStd = new HashSet<string> { "clientName", "name", "meterName", "mtrModel", "mtrId", "location", "serviceCo", "responsible", "engineer", "comment", "provider", "nextVerifyDate", "uuCode" };
        internal static readonly HashSet<string> viewColsComms = new HashSet<string> { "clientName", "name", "meterName", "mtrId", "ClockDiff", "mtrNT", "connType", "connAddress", "pollIntervalStr", "ReadSet", "busRealtimeState", "lastOkPollTime", "lastPollResultCode", "nextPollTime" };

        /// <summary>
        /// Supplies a tooltip only when no other tooltip is set and the mouse is over a cell whose
        /// field is ReadSet holding an MtrReadSet: the cell text is the title and the set's
        /// description is the body.
        /// </summary>
        private void toolTipController1_GetActiveObjectInfo(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e)
        {
            if (e.Info == null && e.SelectedControl == grid)
            {
                GridView view = grid.FocusedView as GridView;
                var info = view.CalcHitInfo(e.ControlMousePosition);

                if (info.InRowCell && info.Column.FieldName == "ReadSet")
                {
                    var text = view.GetRowCellDisplayText(info.RowHandle, info.Column);
                    MtrReadSet rs = view.GetRowCellValue(info.RowHandle, info.Column) as MtrReadSet;
                    if (rs != null)
                    {
                        e.Info = new ToolTipControlInfo(text, rs.ContentsDescription());
                    }
                }
            }
        }

        private void barButtonCommsLog_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.ShowNodeEditorForFocusedRow(NodeEditForm.StartPage.CommsLog);
        }

        private void barButtonCreateClient_ItemClick(object sender, ItemClickEventArgs e)
        {
            using (var frm = new ClientWizard())
                if (frm.ShowDialog() == DialogResult.OK)
                    this.ReloadNodes();
        }

        /// <summary>
        /// Returns null unless exactly one row is selected and that row is a node with a client.
        /// </summary>
        private DbServices.Client getSelectedClient()
        {
            if (nodesView.SelectedRowsCount != 1)
                return null;
            var r = nodesView.GetSelectedRows()[0];
            var n = nodesView.GetRow(r) as DbServices.Node;
            if (n == null || n.Client == null)
                return null;
            return n.Client;
        }

        /// <summary>
        /// A client that still has nodes is refused with a warning; otherwise it is removed by id
        /// through a new context and the list is reloaded.
        /// </summary>
        private void barButtonDeleteClient_ItemClick(object sender, ItemClickEventArgs e)
        {
            var c = getSelectedClient();
            if (c == null)
                return;
            if (c.Nodes.Count() > 0)
            {
                MessageBox.Show( "Невозможно удалить абонента, у которого есть узлы", Application.ProductName, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                return;
            }

            using (var dbc = new DbServices.PrologContext())
            {
                dbc.Clients.Remove(dbc.Clients.Find(c.id));
                dbc.SaveChanges();
            }
            ReloadNodes();
        }

        private void barButtonSaveView_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.saveCurrentLayoutAs();
        }

        /// <summary>
        /// Adds one check item per view name. GroupIndex 1 makes the items mutually exclusive, and
        /// the item for the active view starts checked. Tag keeps the full name, '*' included, for
        /// applyLayout, and the first item of each call starts a separator group.
        /// </summary>
        private void addLayoutGroupItems(string[] items)
        {
            for (int i = 0; i < items.Length; ++i)
            {
                var n = items[i];
                var menuItem = new BarCheckItem(barManager, n == activeLayoutName);
                menuItem.GroupIndex = 1;
                menuItem.Caption = n.TrimStart('*');
                menuItem.Tag = n;
                menuItem.ItemClick += (s, ce) =>
                {
                    applyLayout(ce.Item.Tag.ToString());
                };
                popupMenuViews.AddItem(menuItem).BeginGroup = i==0;                
            }
        }

        /// <summary>
        /// Rebuilds the view list each time the menu opens. Old view items are removed from both
        /// the menu and the bar manager, so items do not pile up across openings. The current
        /// unsaved view is listed only while it is active, and "remove" is enabled only when user
        /// views exist.
        /// </summary>
        private void popupMenuViews_BeforePopup(object sender, CancelEventArgs e)
        {
            foreach (var l in popupMenuViews.ItemLinks.ToArray())
            {
                if (l.Item != barButtonItemRemoveLayout && l.Item != barButtonItemSaveLayout)
                {
                    popupMenuViews.ItemLinks.Remove(l);
                    barManager.Items.Remove(l.Item);
                }
            }

            addLayoutGroupItems(this.PredefinedLayouts);
            addLayoutGroupItems(userLayouts.ToArray());
            if (activeLayoutName == CURR_LAYOUT_NAME)
                addLayoutGroupItems(new string[] { CURR_LAYOUT_NAME });

            barButtonItemSaveLayout.Enabled = true;
            barButtonItemRemoveLayout.Enabled = userLayouts.Count > 0;
        }

        /// <summary>
        /// Names of the view files in the Views folder, without extension and without
        /// CURR_LAYOUT_NAME; replaced by refreshUserLayoutsList.
        /// </summary>
        private static List<string> userLayouts;
        /// <summary>
        /// File name for the view saved automatically on close; users cannot save under it, and it
        /// is never listed as a user view.
        /// </summary>
        const string CURR_LAYOUT_NAME = "текущий";

        /// <summary>
        /// Asks for a user view name and deletes its file; a name with no matching file, for
        /// example after cancelling, is ignored. If the deleted view was active, the generic
        /// standard view is applied.
        /// </summary>
        private void barButtonItemRemoveLayout_ItemClick(object sender, ItemClickEventArgs e)
        {
            var xb = new XtraInputBoxArgs(this, "Выберите вид который требуется удалить", "Удаление вида", null);
            var cb = new ComboBoxEdit();
            cb.Properties.Items.AddRange(userLayouts);
            xb.Editor = cb;
            var res = Convert.ToString(XtraInputBox.Show(xb));
            this.deleteUserLayout(res);
            if (this.activeLayoutName == res)
                this.applyStdLayout(MainForm.stdLayoutGeneric);
        }

        private void barButtonItemTestMassAddNodes_ItemClick_1(object sender, ItemClickEventArgs e)
        {
        }

        /// <summary>
        /// Highlights clock differences beyond the allowed limit in either direction, because the
        /// absolute value is compared: a meter two minutes ahead and one two minutes behind are
        /// treated alike. Dark themes get yellow text, light themes a pale yellow background.
        /// </summary>
        private void nodesView_RowCellStyle(object sender, RowCellStyleEventArgs e)
        {
            if (e.Column.FieldName == "ClockDiff" && e.CellValue is TimeSpan)
            {
                if (Math.Abs(((TimeSpan)e.CellValue).TotalSeconds) > Globals.ALLOWED_CLOCK_DIFF_SEC)
                {
                    if (PrologMain.DarkTheme)
                        e.Appearance.ForeColor = Color.Yellow;
                    else
                        e.Appearance.BackColor = ControlPaint.LightLight(Color.Yellow);
                }
            }
        }

        const string viewsLayoutsFolder = "Views";

        /// <summary>
        /// Computed once when the type is initialised, from the data directory at that time.
        /// </summary>
        static string viewsLayoutsDir = Path.Combine(Globals.appDataDir, viewsLayoutsFolder);

        /// <summary>
        /// Creates the Views folder if it is missing and lists its .xml files without extension,
        /// leaving out the automatically saved current view.
        /// </summary>
        public void refreshUserLayoutsList()
        {
            userLayouts = new List<string>();

            Directory.CreateDirectory(viewsLayoutsDir);

            var di = new DirectoryInfo(viewsLayoutsDir);
            foreach (var x in di.GetFiles("*.xml"))
                userLayouts.Add(Path.GetFileNameWithoutExtension(x.Name));
            userLayouts.Remove(CURR_LAYOUT_NAME);
        }

        /// <summary>
        /// For example, "Мой" maps to &lt;appDataDir&gt;\Views\Мой.xml. ChangeExtension replaces
        /// any extension already in the name, so "a.b" maps to a.xml.
        /// </summary>
        string getLayoutFilePath(string layoutName)
        {
            return Path.ChangeExtension(Path.Combine(Globals.appDataDir, viewsLayoutsFolder, layoutName), "xml");
        }

        /// <summary>
        /// Names starting with '*' are built in code; other names load from their XML file, and a
        /// missing file leaves the grid and the active name unchanged. The restored layout may show
        /// the id column, so it is hidden again. The name is set after the restore and the changed
        /// flag is cleared last, so any Layout event raised by these steps does not mark the view
        /// as changed.
        /// </summary>
        internal void applyLayout(string layoutName)
        {
            if (layoutName.StartsWith("*"))
                applyStdLayout(layoutName);
            else
            {
                var fpath = getLayoutFilePath(layoutName);
                if (File.Exists(fpath))
                {
                    nodesView.RestoreLayoutFromXml(fpath);
                    this.activeLayoutName = layoutName;
                }
            }
            colId.Visible = false;
            colId.OptionsColumn.ShowInCustomizationForm = false;
            this.layoutChanged = false;
        }

        /// <summary>
        /// Does nothing if the file does not exist; otherwise deletes it and rebuilds the user view
        /// list.
        /// </summary>
        internal void deleteUserLayout(string layoutName)
        {
            var fpath = getLayoutFilePath(layoutName);
            if (File.Exists(fpath))
            {
                File.Delete(fpath);
                refreshUserLayoutsList();
            }
        }

        /// <summary>
        /// Only hides columns; columns in the set keep their current visibility. The column list is
        /// copied first.
        /// </summary>
        private void hideColumnsExcept(HashSet<string> visibleColNames)
        {
            foreach (var v in nodesView.Columns.ToArray())
                if (!visibleColNames.Contains(v.FieldName))
                    v.Visible = false;
        }

        /// <summary>
        /// Builds a predefined view from scratch; an unknown name falls back to the full view.
        /// Grouping and sorting are cleared, every column is shown in its original order, and a
        /// column is added for each user property whose name matches no existing caption. Grouping
        /// is then allowed only on a fixed list of fields. The generic view hides columns outside
        /// viewColsStd. Columns are best-fitted, and tooltips and header images are copied from
        /// attributes on Node properties.
        /// </summary>
        public void applyStdLayout(string stdLayoutName)
        {
            if (!PredefinedLayouts.Contains(stdLayoutName))
                stdLayoutName = MainForm.stdLayoutFull;

            nodesView.BeginUpdate();
            this.suspendCltGroupingEvents = true;
            nodesView.ClearGrouping();
            nodesView.ClearSorting();
            this.suspendCltGroupingEvents = false;

            var preDefined = new HashSet<string>();
            //show all columns
            foreach (GridColumn gc in nodesView.Columns)
            {
                gc.Visible = true;
                gc.VisibleIndex = gc.AbsoluteIndex;
                preDefined.Add(gc.Caption);
            }

            // Columns are matched to properties by caption, not by field name, so a property named
            // like a built-in caption gets no extra column.
            foreach (var p in PropertiesList)
                if (!preDefined.Contains(p.name))
                {
                    var col = nodesView.Columns.Add();
                    col.Caption = p.name;
                    col.Name = col.FieldName = DbServices.DbService.Instance.userPropertyFieldPrefix + p.name;
                    col.UnboundType = DevExpress.Data.UnboundColumnType.String;
                    col.Visible = true;
                }

            var groupable = new string[] { "clientName", "meterName", "responsible", "serviceCo", "engineer", "provider", "connType", "pollIntervalStr" };
            foreach (GridColumn col in nodesView.Columns)
                col.OptionsColumn.AllowGroup = groupable.Contains(col.FieldName) ? DefaultBoolean.True : DefaultBoolean.False;

            if (stdLayoutName == MainForm.stdLayoutFull)
                nodesView.OptionsView.BestFitMaxRowCount = BEST_FIT_MAX_ROWS;

            else
            
            if (stdLayoutName == MainForm.stdLayoutGeneric)
                hideColumnsExcept(viewColsStd);

            nodesView.OptionsView.ColumnAutoWidth = false;
            nodesView.BestFitColumns();

            // Only field names that are direct Node properties get a tooltip or image; a nested
            // path such as "LastPoll.end" matches no property.
            var nType = typeof(DbServices.Node);
            foreach (GridColumn gc in nodesView.Columns)
            {
                var prop = nType.GetProperty(gc.FieldName);
                if (prop != null)
                {
                    var descr = (DescriptionAttribute)prop.GetCustomAttribute(typeof(DescriptionAttribute));
                    if (descr != null)
                        gc.ToolTip = descr.Description;

                    var img = (ImageIndexAttribute)prop.GetCustomAttribute(typeof(ImageIndexAttribute));
                    if (img != null)
                        gc.ImageOptions.ImageIndex = img.ImageIndex;
                }
            }
            colId.Visible = false;
            colId.OptionsColumn.ShowInCustomizationForm = false;
            nodesView.EndUpdate();            

            // The name is set after EndUpdate, so a Layout event fired during the rebuild does not
            // leave CURR_LAYOUT_NAME as the active name.
            this.activeLayoutName = stdLayoutName;
            this.layoutChanged = false;
        }

        /// <summary>
        /// Overwrites the file if it exists, makes this the active view and rebuilds the user view
        /// list; MainForm_FormClosing calls it with CURR_LAYOUT_NAME.
        /// </summary>
        internal void saveLayout(string layoutName)
        {
            Directory.CreateDirectory(viewsLayoutsDir);

            var fpath = getLayoutFilePath(layoutName);
            nodesView.SaveLayoutToXml(fpath);
            this.activeLayoutName = layoutName;
            this.refreshUserLayoutsList();
        }

        internal void saveCurrentLayoutAs()
        {
            string newLayoutName;

            // The box is pre-filled with the active user view name, and left empty when the active
            // view is predefined, the current unsaved one, or not set.
            var preSelectName = (activeLayoutName == null || activeLayoutName.StartsWith("*") || this.activeLayoutName == MainForm.CURR_LAYOUT_NAME )? "" : this.activeLayoutName;

            var xb = new XtraInputBoxArgs(this, "Выберите существующий вид или введите название для нового вида", "Сохранение текущего вида", null);
            var cb = new ComboBoxEdit();
            cb.Properties.Items.AddRange(userLayouts);
            cb.Text = preSelectName;
            xb.Editor = cb;

            // Repeats until the save succeeds. Cancelling or entering a blank name returns without
            // saving. Names equal to a predefined name (including its '*') or to the current-view
            // name are rejected case-insensitively. A save error is shown and the box reappears.
            while (true)
            {
                newLayoutName = Convert.ToString(XtraInputBox.Show(xb));
                if (string.IsNullOrWhiteSpace(newLayoutName))
                    return;
                newLayoutName = newLayoutName.Trim();

                if (this.PredefinedLayouts.Any(x => x.ToLower() == newLayoutName.ToLower()) || newLayoutName.Equals(CURR_LAYOUT_NAME, StringComparison.OrdinalIgnoreCase))
                    MessageBox.Show("Название вида совпадает с одним из предопределённых. Введите другое имя.", "Ошибка сохранения вида", MessageBoxButtons.OK, MessageBoxIcon.Error);
                else
                {                    
                    try
                    {
                        saveLayout(newLayoutName);
                    }
                    catch (Exception xe)
                    {
                        MessageBox.Show(xe.Message, "Ошибка сохранения вида", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        continue;
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// The monitor button turns light green while the poll service runs; otherwise it takes the
        /// normal background of the manual-poll button. Subscription to poll-task changes happens
        /// only while the service runs.
        /// </summary>
        public void monitorStateChanged()
        {
            //Это все-таки хак ;)
            barLBMonitor.ItemAppearance.Normal.BackColor = PrologMain.monSvc.IsRunning ? ControlPaint.LightLight(Color.LimeGreen) : barLbReadDevice.ItemAppearance.Normal.BackColor;
            if (PrologMain.monSvc.IsRunning) {
                PrologMain.monSvc.PollTaskChanged += MonSvc_PollTaskChanged;
            }
        }

        /// <summary>
        /// Raised off the UI thread; it re-posts itself with BeginInvoke and then reloads and
        /// repaints just that node's row.
        /// </summary>
        private void MonSvc_PollTaskChanged(int nodeId)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action<int>(MonSvc_PollTaskChanged), nodeId);
                return;
            }
            DbServices.Node updNode = fullReloadNode(nodeId);
            if (updNode != null)
                nodesView.RefreshRow(updNode.uiRowId);
        }

        private void barLBMonitorClick(object sender, ItemClickEventArgs e)
        {
            PrologMain.showMonForm();
        }

        /// <summary>
        /// Ignored once the form is closing or disposed. The refresh is posted with BeginInvoke, so
        /// the caller does not wait, and any exception from reloading the node is swallowed.
        /// </summary>
        private void onNodeDataChanged(int nodeId)
        {
            if (formIsClosing || this.Disposing || this.IsDisposed)
                return;
            this.BeginInvoke((Action)delegate ()
            {
                try
                {
                    DbServices.Node updNode = fullReloadNode(nodeId);
                    if (updNode != null)
                        nodesView.RefreshRow(updNode.uiRowId);
                }
                catch { }
            });
        }

        /// <summary>
        /// Runs on the designer timer (300 ms). WaitOne(0) checks the global flag without blocking;
        /// when it is set, it is reset and the window is shown. When the program is exiting, the
        /// timer stops and the form closes, and MainForm_FormClosing then does not cancel because
        /// appClosing is set.
        /// </summary>
        private void timerFormLife_Tick(object sender, EventArgs e)
        {
            //Отображает форму при запросе
            if (PrologMain.prologGlobalFlag.WaitOne(0))
            {
                PrologMain.prologGlobalFlag.Reset();
                this.ShowEx();
            }

            //Обрабатывает запрос на завершение
            if (PrologMain.appClosing)
            {
                this.timerFormLife.Enabled = false;                
                if (!this.formIsClosing)
                    this.Close();
            }
        }

        private void nodesView_CustomColumnDisplayText(object sender, CustomColumnDisplayTextEventArgs e)
        {
        }

        /// <summary>
        /// Edits the client of the focused row and reloads the list on OK.
        /// </summary>
        private void barButtonItemClientProps_ItemClick(object sender, ItemClickEventArgs e)
        {
            var n = nodesView.GetRow(nodesView.FocusedRowHandle) as DbServices.Node;
            if (n == null || n.Client == null)
                return;
            using (var frm = new ClientEditForm(n.Client.id))
                if (frm.ShowDialog() == DialogResult.OK)
                    ReloadNodes();
        }

        #region Справка по FastReport.Net Designer

        private void barButtonItemHelpFR_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (File.Exists(Globals.frHelpFile))
                if (Environment.OSVersion.Platform == PlatformID.Unix) // Mono's shell execute no longer hands a document to xdg-open
                    Process.Start("xdg-open", "\"" + Globals.frHelpFile + "\"");
                else
                    Process.Start(Globals.frHelpFile);
        }

        #endregion

        private void barButtonCheckUpdates_ItemClick(object sender, ItemClickEventArgs e)
        {
            Updater.CheckUpdate(false);
        }

        /// <summary>
        /// Rebuilds the report drop-down for selectedNode. Each bound template name is resolved
        /// through TemplateManager, and names that resolve to nothing are skipped. With no
        /// templates left, the button is disabled and tagged NO_BOUND_TEMPLATES. Otherwise the
        /// previous report items are removed from both the menu and the bar manager, and one item
        /// per template is added, captioned and tagged with its id. Month and day templates get
        /// their own large icons.
        /// </summary>
        void fillReportsList()
        {
            //Определяем список отчётов, относящихся к этому абоненту/узлу.
            this.barLargeButtonReports.Enabled = false;
            this.barLargeButtonReports.Tag = null;
            this.barLargeButtonReports.ButtonStyle = BarButtonStyle.Default;
            if (this.selectedNode == null)
                return;

            List<Template> tlist = new List<Template>();            
            using (var dbc = new DbServices.PrologContext())
            {
                // The node came from another context, so it is attached to this one only to load
                // its template bindings.
                // Bindings loaded before are dropped: attached again they would keep their old
                // template names over the database's (a template renamed since).
                selectedNode.TemplateBindings?.Clear();
                dbc.Nodes.Attach(this.selectedNode);
                dbc.Entry(selectedNode).Collection(x => x.TemplateBindings).Load();
            }

            foreach (var tb in selectedNode.TemplateBindings)
            {
                var t = TemplateManager.Find(tb.templateName);
                if (t != null)
                    tlist.Add(t);
            }

            if (tlist.Count == 0)
            {
                this.barLargeButtonReports.Tag = NO_BOUND_TEMPLATES;
                this.barLargeButtonReports.Enabled = false;
                return;
            }

            this.barLargeButtonReports.Enabled = true;
            this.barLargeButtonReports.ButtonStyle = BarButtonStyle.DropDown;
            this.barLargeButtonReports.Hint = "";
            foreach (BarItemLink l in this.popupMenuReports.ItemLinks)
                this.barManager.Items.Remove(l.Item);
            this.popupMenuReports.ItemLinks.Clear();
            this.popupMenuReports.LinksPersistInfo.Clear();

            foreach (var t in tlist)
            {
                var item = new BarButtonItem(this.barManager, t.id);
                item.Description = t.description;
                item.ItemClick += Report_ItemClick;
                item.Tag = t.id;
                if (t.ReportType == ReportType.Month)
                    item.LargeGlyph = Prolog.Properties.Resources.calendar_32x32;
                else
                    if (t.ReportType == ReportType.Day)
                    item.LargeGlyph = Prolog.Properties.Resources.weekview_32x32;
                this.popupMenuReports.AddItem(item);
            }
        }

        /// <summary>
        /// The item's Tag holds the template id set in fillReportsList.
        /// </summary>
        private void Report_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.doReport((string)e.Item.Tag);
        }

        /// <summary>
        /// A preset archive date comes from the focused row's "tm" field only when the grid is
        /// bound to a DataView, or to a BindingSource over a DataView or DataTable. With
        /// nodeBindingSource over NodesList as set in ReloadNodes, neither branch matches and the
        /// date stays null.
        /// </summary>
        private void doReport(string templateName)
        {
            DateTime? arcDate = null;
            var gv = (GridView)this.grid.FocusedView;
            if (gv.FocusedRowHandle >= 0)
            {
                DataView dv = null;
                if (gv.DataSource is DataView)
                    dv = (DataView)gv.DataSource;
                else
                    if (gv.DataSource is BindingSource)
                {
                    var bs = (BindingSource)gv.DataSource;
                    if (bs.DataSource is DataView)
                        dv = (DataView)bs.DataSource;
                    else
                    if (bs.DataSource is DataTable)
                        dv = ((DataTable)bs.DataSource).DefaultView;
                }
                if (dv != null)
                    arcDate = (DateTime)dv[gv.FocusedRowHandle]["tm"];
            }

            using (var frm = new ReportParamsForm(this.selectedNode.id, templateName, arcDate))
                frm.ShowDialog();
        }

        /// <summary>
        /// Does nothing without a selected node or when the bar manager reports no highlighted
        /// link. A non-empty string Tag is used directly as the report to run; otherwise the
        /// drop-down opens.
        /// </summary>
        private void barLargeButtonReports_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (this.selectedNode == null)
                return;
            if (this.barManager.HighlightedLink == null)
                return;
            if (this.barLargeButtonReports.Tag is string && !string.IsNullOrEmpty((string)this.barLargeButtonReports.Tag))
            {
                this.doReport(barLargeButtonReports.Tag as string);
            }
            else
                ((BarButtonItemLink)e.Link).ShowPopup();            
        }

        private void barButtonShowLog_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Opens the program's log file.
            NotepadHelper.ShowFile(PrologMain.nlogFileName);
        }

        private void barButtonOpenDataFolder_ItemClick(object sender, ItemClickEventArgs e)
        {
            Process.Start("explorer.exe", Globals.appDataDir);
        }

        private void barCheckItemTheme_CheckedChanged(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (!this.dontSaveTheme)
            {
                // The check item's Tag ("System", "Light" or "Dark") is parsed into ThemeKind.
                PrologMain.SwitchTheme((ThemeKind)Enum.Parse(typeof(ThemeKind), Convert.ToString((sender as DevExpress.XtraBars.BarCheckItem).Tag)), true);
            }
        }

        private void barMenuFile_Popup(object sender, EventArgs e)
        {
            // The "open another database" item shows only when both Ctrl and Shift are held as the
            // File menu opens.
            barButtonItemOpenDb.Visibility = (Control.ModifierKeys.HasFlag(Keys.Control) && Control.ModifierKeys.HasFlag(Keys.Shift)) ? BarItemVisibility.Always : BarItemVisibility.Never;
        }

        /// <summary>
        /// The dialog opens on the main database file name; cancelling or choosing a file that does
        /// not exist does nothing. Otherwise the program restarts on the directory that holds the
        /// chosen file.
        /// </summary>
        private void barButtonItemOpenDb_ItemClick(object sender, ItemClickEventArgs e)
        {
            string dbPath = null;
            using (var ofd = new OpenFileDialog())
            {
                ofd.FileName = Globals.MainDbFilename;
                ofd.Filter = "База данных ПРОЛОГ.NET|*.db3";
                if (ofd.ShowDialog() == DialogResult.OK)
                    dbPath = Path.GetFullPath(ofd.FileName);
            }
            if (string.IsNullOrEmpty(dbPath) || !File.Exists(dbPath))
                return;
            PrologMain.RestartWithAnotherDB(Path.GetDirectoryName(dbPath));
        }
    }
}
