namespace Prolog.Monitor
{
    partial class MonForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MonForm));
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.contextMenuForNotifyIcon = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.showStatsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemShowProlog = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.grid = new DevExpress.XtraGrid.GridControl();
            this.tasksBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.tasksView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.colId = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colClient = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colMeter = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colMeterId = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colClockDiff = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colMtrNT = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colConnType = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colConnAddress = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colPollInterval = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colReadSet = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colAdvProgress = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemProgressBar1 = new DevExpress.XtraEditors.Repository.RepositoryItemProgressBar();
            this.colRxTx = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colLastPollTime = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colNextPoll = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colTaskHealth = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemImageComboBoxTaskHealth = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            this.imageListTaskHealth = new System.Windows.Forms.ImageList(this.components);
            this.timerFormLife = new System.Windows.Forms.Timer(this.components);
            this.splitContainerControl1 = new DevExpress.XtraEditors.SplitContainerControl();
            this.commLogFrame = new Prolog.Monitor.CommLogFrame();
            this.imageListLights = new System.Windows.Forms.ImageList(this.components);
            this.popupMenuTask = new DevExpress.XtraBars.PopupMenu(this.components);
            this.barButtonStop = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonResume = new DevExpress.XtraBars.BarButtonItem();
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.barToggleSwitchSvc = new DevExpress.XtraBars.BarToggleSwitchItem();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.contextMenuForNotifyIcon.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tasksBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tasksView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemProgressBar1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemImageComboBoxTaskHealth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1.Panel1)).BeginInit();
            this.splitContainerControl1.Panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1.Panel2)).BeginInit();
            this.splitContainerControl1.Panel2.SuspendLayout();
            this.splitContainerControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuTask)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.DataPropertyName = "State";
            this.dataGridViewTextBoxColumn1.HeaderText = "State";
            this.dataGridViewTextBoxColumn1.MinimumWidth = 8;
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            this.dataGridViewTextBoxColumn1.Width = 150;
            // 
            // notifyIcon
            // 
            this.notifyIcon.ContextMenuStrip = this.contextMenuForNotifyIcon;
            this.notifyIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon.Icon")));
            this.notifyIcon.Text = "notifyIcon1";
            this.notifyIcon.Visible = true;
            this.notifyIcon.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.notifyIcon_MouseDoubleClick);
            // 
            // contextMenuForNotifyIcon
            // 
            this.contextMenuForNotifyIcon.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.contextMenuForNotifyIcon.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.showStatsToolStripMenuItem,
            this.toolStripMenuItemShowProlog,
            this.toolStripSeparator1,
            this.exitToolStripMenuItem});
            this.contextMenuForNotifyIcon.Name = "contextMenuForNotifyIcon";
            this.contextMenuForNotifyIcon.Size = new System.Drawing.Size(235, 100);
            // 
            // showStatsToolStripMenuItem
            // 
            this.showStatsToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("showStatsToolStripMenuItem.Image")));
            this.showStatsToolStripMenuItem.Name = "showStatsToolStripMenuItem";
            this.showStatsToolStripMenuItem.Size = new System.Drawing.Size(234, 30);
            this.showStatsToolStripMenuItem.Text = "Показать менеджер опроса";
            this.showStatsToolStripMenuItem.Click += new System.EventHandler(this.showStatsToolStripMenuItem_Click);
            // 
            // toolStripMenuItemShowProlog
            // 
            this.toolStripMenuItemShowProlog.Name = "toolStripMenuItemShowProlog";
            this.toolStripMenuItemShowProlog.Size = new System.Drawing.Size(234, 30);
            this.toolStripMenuItemShowProlog.Text = "Открыть ПРОЛОГ";
            this.toolStripMenuItemShowProlog.Click += new System.EventHandler(this.toolStripMenuItemShowProlog_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(231, 6);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("exitToolStripMenuItem.Image")));
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(234, 30);
            this.exitToolStripMenuItem.Text = "Выход";
            this.exitToolStripMenuItem.ToolTipText = "Остановить опрос приборов";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // grid
            // 
            this.grid.DataSource = this.tasksBindingSource;
            this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grid.EmbeddedNavigator.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.grid.Location = new System.Drawing.Point(0, 0);
            this.grid.MainView = this.tasksView;
            this.grid.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.grid.Name = "grid";
            this.grid.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemImageComboBoxTaskHealth,
            this.repositoryItemProgressBar1});
            this.grid.Size = new System.Drawing.Size(1354, 595);
            this.grid.TabIndex = 15;
            this.grid.UseEmbeddedNavigator = true;
            this.grid.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.tasksView});
            // 
            // tasksBindingSource
            // 
            this.tasksBindingSource.DataSource = typeof(Prolog.Monitor.MonitorTask);
            // 
            // tasksView
            // 
            this.tasksView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colId,
            this.colName,
            this.colClient,
            this.colMeter,
            this.colMeterId,
            this.colClockDiff,
            this.colMtrNT,
            this.colConnType,
            this.colConnAddress,
            this.colPollInterval,
            this.colReadSet,
            this.colAdvProgress,
            this.colRxTx,
            this.colLastPollTime,
            this.colNextPoll,
            this.colTaskHealth});
            this.tasksView.CustomizationFormBounds = new System.Drawing.Rectangle(1252, 615, 315, 271);
            this.tasksView.DetailHeight = 511;
            this.tasksView.FixedLineWidth = 3;
            this.tasksView.GridControl = this.grid;
            this.tasksView.GroupFormat = "[#image]{1} {2}";
            this.tasksView.Name = "tasksView";
            this.tasksView.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.False;
            this.tasksView.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.False;
            this.tasksView.OptionsBehavior.AllowIncrementalSearch = true;
            this.tasksView.OptionsBehavior.Editable = false;
            this.tasksView.OptionsEditForm.ShowOnDoubleClick = DevExpress.Utils.DefaultBoolean.False;
            this.tasksView.OptionsEditForm.ShowOnEnterKey = DevExpress.Utils.DefaultBoolean.False;
            this.tasksView.OptionsEditForm.ShowOnF2Key = DevExpress.Utils.DefaultBoolean.True;
            this.tasksView.OptionsFind.FindDelay = 350;
            this.tasksView.OptionsView.ColumnAutoWidth = false;
            this.tasksView.OptionsView.ShowDetailButtons = false;
            this.tasksView.OptionsView.ShowGroupPanel = false;
            this.tasksView.CustomDrawCell += new DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventHandler(this.nodesView_CustomDrawCell);
            this.tasksView.PopupMenuShowing += new DevExpress.XtraGrid.Views.Grid.PopupMenuShowingEventHandler(this.tasksView_PopupMenuShowing);
            this.tasksView.SelectionChanged += new DevExpress.Data.SelectionChangedEventHandler(this.tasksView_SelectionChanged);
            this.tasksView.CustomColumnDisplayText += new DevExpress.XtraGrid.Views.Base.CustomColumnDisplayTextEventHandler(this.nodesView_CustomColumnDisplayText);
            this.tasksView.Click += new System.EventHandler(this.nodesView_Click);
            // 
            // colId
            // 
            this.colId.Caption = "ID";
            this.colId.FieldName = "node.id";
            this.colId.MinWidth = 30;
            this.colId.Name = "colId";
            this.colId.Visible = true;
            this.colId.VisibleIndex = 0;
            this.colId.Width = 58;
            // 
            // colName
            // 
            this.colName.Caption = "Узел";
            this.colName.FieldName = "node.name";
            this.colName.MinWidth = 30;
            this.colName.Name = "colName";
            this.colName.Visible = true;
            this.colName.VisibleIndex = 2;
            this.colName.Width = 193;
            // 
            // colClient
            // 
            this.colClient.Caption = "Абонент";
            this.colClient.FieldName = "node.Client.name";
            this.colClient.MinWidth = 30;
            this.colClient.Name = "colClient";
            this.colClient.Visible = true;
            this.colClient.VisibleIndex = 1;
            this.colClient.Width = 112;
            // 
            // colMeter
            // 
            this.colMeter.Caption = "Прибор";
            this.colMeter.FieldName = "node.meterName";
            this.colMeter.MinWidth = 30;
            this.colMeter.Name = "colMeter";
            this.colMeter.Visible = true;
            this.colMeter.VisibleIndex = 3;
            this.colMeter.Width = 112;
            // 
            // colMeterId
            // 
            this.colMeterId.Caption = "Ид. прибора";
            this.colMeterId.FieldName = "node.mtrId";
            this.colMeterId.MinWidth = 30;
            this.colMeterId.Name = "colMeterId";
            this.colMeterId.Visible = true;
            this.colMeterId.VisibleIndex = 4;
            this.colMeterId.Width = 112;
            // 
            // colClockDiff
            // 
            this.colClockDiff.Caption = "Разн. времени ";
            this.colClockDiff.FieldName = "node.ClockDiff";
            this.colClockDiff.MinWidth = 30;
            this.colClockDiff.Name = "colClockDiff";
            this.colClockDiff.ToolTip = "Разница времени прибора и компьютера, осуществляющего опрос (дн.чч:мм:cc)";
            this.colClockDiff.Visible = true;
            this.colClockDiff.VisibleIndex = 5;
            this.colClockDiff.Width = 112;
            // 
            // colMtrNT
            // 
            this.colMtrNT.Caption = "NT";
            this.colMtrNT.FieldName = "node.mtrNT";
            this.colMtrNT.MinWidth = 30;
            this.colMtrNT.Name = "colMtrNT";
            this.colMtrNT.ToolTip = "сетевой адрес прибора";
            this.colMtrNT.Visible = true;
            this.colMtrNT.VisibleIndex = 6;
            this.colMtrNT.Width = 112;
            // 
            // colConnType
            // 
            this.colConnType.Caption = "Подключение";
            this.colConnType.FieldName = "bus.connType";
            this.colConnType.MinWidth = 30;
            this.colConnType.Name = "colConnType";
            this.colConnType.ToolTip = "Вид связи";
            this.colConnType.Visible = true;
            this.colConnType.VisibleIndex = 7;
            this.colConnType.Width = 112;
            // 
            // colConnAddress
            // 
            this.colConnAddress.Caption = "Адрес соединения";
            this.colConnAddress.CustomizationCaption = "Адрес подкл.";
            this.colConnAddress.FieldName = "bus.address";
            this.colConnAddress.MinWidth = 30;
            this.colConnAddress.Name = "colConnAddress";
            this.colConnAddress.ToolTip = "Адрес для удалённого подключения к прибору";
            this.colConnAddress.Visible = true;
            this.colConnAddress.VisibleIndex = 8;
            this.colConnAddress.Width = 112;
            // 
            // colPollInterval
            // 
            this.colPollInterval.Caption = "Период опроса";
            this.colPollInterval.FieldName = "pollInterval.Caption";
            this.colPollInterval.MinWidth = 30;
            this.colPollInterval.Name = "colPollInterval";
            this.colPollInterval.Visible = true;
            this.colPollInterval.VisibleIndex = 9;
            this.colPollInterval.Width = 112;
            // 
            // colReadSet
            // 
            this.colReadSet.Caption = "Набор данных";
            this.colReadSet.FieldName = "node.ReadSet";
            this.colReadSet.MinWidth = 30;
            this.colReadSet.Name = "colReadSet";
            this.colReadSet.ToolTip = "Набор данных, читающихся при каждом опросе";
            this.colReadSet.Visible = true;
            this.colReadSet.VisibleIndex = 10;
            this.colReadSet.Width = 112;
            // 
            // colAdvProgress
            // 
            this.colAdvProgress.Caption = "Состояние";
            this.colAdvProgress.ColumnEdit = this.repositoryItemProgressBar1;
            this.colAdvProgress.FieldName = "Progress";
            this.colAdvProgress.MinWidth = 270;
            this.colAdvProgress.Name = "colAdvProgress";
            this.colAdvProgress.ToolTip = "Текущее состояние опроса узла";
            this.colAdvProgress.Visible = true;
            this.colAdvProgress.VisibleIndex = 12;
            this.colAdvProgress.Width = 270;
            // 
            // repositoryItemProgressBar1
            // 
            this.repositoryItemProgressBar1.Name = "repositoryItemProgressBar1";
            this.repositoryItemProgressBar1.ShowTitle = true;
            // 
            // colRxTx
            // 
            this.colRxTx.Caption = "Активность";
            this.colRxTx.FieldName = "busRealtimeState";
            this.colRxTx.MinWidth = 30;
            this.colRxTx.Name = "colRxTx";
            this.colRxTx.Visible = true;
            this.colRxTx.VisibleIndex = 11;
            this.colRxTx.Width = 112;
            // 
            // colLastPollTime
            // 
            this.colLastPollTime.Caption = "Посл. опрос";
            this.colLastPollTime.DisplayFormat.FormatString = "dd.MM.yyyy HH:mm";
            this.colLastPollTime.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.colLastPollTime.FieldName = "node.LastPoll.end";
            this.colLastPollTime.MinWidth = 150;
            this.colLastPollTime.Name = "colLastPollTime";
            this.colLastPollTime.ToolTip = "Время последнего успешного опроса узла";
            this.colLastPollTime.Visible = true;
            this.colLastPollTime.VisibleIndex = 13;
            this.colLastPollTime.Width = 150;
            // 
            // colNextPoll
            // 
            this.colNextPoll.Caption = "След. опрос";
            this.colNextPoll.DisplayFormat.FormatString = "dd.MM.yyyy HH:mm";
            this.colNextPoll.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.colNextPoll.FieldName = "node.nextPollTime";
            this.colNextPoll.MinWidth = 150;
            this.colNextPoll.Name = "colNextPoll";
            this.colNextPoll.ToolTip = "Расчётное время следующего опроса узла";
            this.colNextPoll.Visible = true;
            this.colNextPoll.VisibleIndex = 14;
            this.colNextPoll.Width = 150;
            // 
            // colTaskHealth
            // 
            this.colTaskHealth.Caption = "Статус";
            this.colTaskHealth.ColumnEdit = this.repositoryItemImageComboBoxTaskHealth;
            this.colTaskHealth.FieldName = "Health";
            this.colTaskHealth.MinWidth = 37;
            this.colTaskHealth.Name = "colTaskHealth";
            this.colTaskHealth.Visible = true;
            this.colTaskHealth.VisibleIndex = 15;
            this.colTaskHealth.Width = 61;
            // 
            // repositoryItemImageComboBoxTaskHealth
            // 
            this.repositoryItemImageComboBoxTaskHealth.AutoHeight = false;
            this.repositoryItemImageComboBoxTaskHealth.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemImageComboBoxTaskHealth.GlyphAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.repositoryItemImageComboBoxTaskHealth.Name = "repositoryItemImageComboBoxTaskHealth";
            this.repositoryItemImageComboBoxTaskHealth.NullText = "0";
            this.repositoryItemImageComboBoxTaskHealth.ReadOnly = true;
            this.repositoryItemImageComboBoxTaskHealth.ShowDropDown = DevExpress.XtraEditors.Controls.ShowDropDown.Never;
            this.repositoryItemImageComboBoxTaskHealth.SmallImages = this.imageListTaskHealth;
            // 
            // imageListTaskHealth
            // 
            this.imageListTaskHealth.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTaskHealth.ImageStream")));
            this.imageListTaskHealth.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListTaskHealth.Images.SetKeyName(0, "?");
            this.imageListTaskHealth.Images.SetKeyName(1, "ok");
            this.imageListTaskHealth.Images.SetKeyName(2, "error");
            this.imageListTaskHealth.Images.SetKeyName(3, "stop");
            // 
            // timerFormLife
            // 
            this.timerFormLife.Interval = 200;
            this.timerFormLife.Tick += new System.EventHandler(this.timerFormLife_Tick);
            // 
            // splitContainerControl1
            // 
            this.splitContainerControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerControl1.FixedPanel = DevExpress.XtraEditors.SplitFixedPanel.Panel2;
            this.splitContainerControl1.Horizontal = false;
            this.splitContainerControl1.Location = new System.Drawing.Point(0, 20);
            this.splitContainerControl1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.splitContainerControl1.Name = "splitContainerControl1";
            this.splitContainerControl1.Panel1.Controls.Add(this.grid);
            this.splitContainerControl1.Panel1.Text = "Panel1";
            this.splitContainerControl1.Panel2.Controls.Add(this.commLogFrame);
            this.splitContainerControl1.Panel2.Text = "Panel2";
            this.splitContainerControl1.Size = new System.Drawing.Size(1354, 836);
            this.splitContainerControl1.SplitterPosition = 231;
            this.splitContainerControl1.TabIndex = 16;
            // 
            // commLogFrame
            // 
            this.commLogFrame.Dock = System.Windows.Forms.DockStyle.Fill;
            this.commLogFrame.Location = new System.Drawing.Point(0, 0);
            this.commLogFrame.Margin = new System.Windows.Forms.Padding(6, 8, 6, 8);
            this.commLogFrame.Name = "commLogFrame";
            this.commLogFrame.Size = new System.Drawing.Size(1354, 231);
            this.commLogFrame.TabIndex = 1;
            // 
            // imageListLights
            // 
            this.imageListLights.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListLights.ImageStream")));
            this.imageListLights.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListLights.Images.SetKeyName(0, "led_00.png");
            this.imageListLights.Images.SetKeyName(1, "led_01.png");
            this.imageListLights.Images.SetKeyName(2, "led_10.png");
            this.imageListLights.Images.SetKeyName(3, "led_11.png");
            // 
            // popupMenuTask
            // 
            this.popupMenuTask.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonStop),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonResume)});
            this.popupMenuTask.Manager = this.barManager1;
            this.popupMenuTask.Name = "popupMenuTask";
            this.popupMenuTask.BeforePopup += new System.ComponentModel.CancelEventHandler(this.popupMenuTask_BeforePopup);
            // 
            // barButtonStop
            // 
            this.barButtonStop.Caption = "Остановить задачу";
            this.barButtonStop.Id = 1;
            this.barButtonStop.Name = "barButtonStop";
            this.barButtonStop.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonStop_ItemClick);
            // 
            // barButtonResume
            // 
            this.barButtonResume.Caption = "Возобновить задачу";
            this.barButtonResume.Id = 2;
            this.barButtonResume.Name = "barButtonResume";
            this.barButtonResume.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonResume_ItemClick);
            // 
            // barManager1
            // 
            this.barManager1.AllowCustomization = false;
            this.barManager1.AllowMoveBarOnToolbar = false;
            this.barManager1.AllowQuickCustomization = false;
            this.barManager1.AllowShowToolbarsPopup = false;
            this.barManager1.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar1});
            this.barManager1.DockControls.Add(this.barDockControlTop);
            this.barManager1.DockControls.Add(this.barDockControlBottom);
            this.barManager1.DockControls.Add(this.barDockControlLeft);
            this.barManager1.DockControls.Add(this.barDockControlRight);
            this.barManager1.Form = this;
            this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.barToggleSwitchSvc,
            this.barButtonStop,
            this.barButtonResume});
            this.barManager1.MaxItemId = 3;
            this.barManager1.OptionsLayout.AllowAddNewItems = false;
            // 
            // bar1
            // 
            this.bar1.BarName = "Control";
            this.bar1.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Top;
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 0;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barToggleSwitchSvc)});
            this.bar1.OptionsBar.AllowQuickCustomization = false;
            this.bar1.OptionsBar.DisableClose = true;
            this.bar1.OptionsBar.DisableCustomization = true;
            this.bar1.OptionsBar.UseWholeRow = true;
            this.bar1.Text = "Control";
            // 
            // barToggleSwitchSvc
            // 
            this.barToggleSwitchSvc.Caption = "Опрос";
            this.barToggleSwitchSvc.Id = 0;
            this.barToggleSwitchSvc.Name = "barToggleSwitchSvc";
            this.barToggleSwitchSvc.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.barToggleSwitchSvc_CheckedChanged);
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Manager = this.barManager1;
            this.barDockControlTop.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.barDockControlTop.Size = new System.Drawing.Size(1354, 20);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 856);
            this.barDockControlBottom.Manager = this.barManager1;
            this.barDockControlBottom.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.barDockControlBottom.Size = new System.Drawing.Size(1354, 0);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 20);
            this.barDockControlLeft.Manager = this.barManager1;
            this.barDockControlLeft.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 836);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(1354, 20);
            this.barDockControlRight.Manager = this.barManager1;
            this.barDockControlRight.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.barDockControlRight.Size = new System.Drawing.Size(0, 836);
            // 
            // MonForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(1354, 856);
            this.Controls.Add(this.splitContainerControl1);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.MinimumSize = new System.Drawing.Size(628, 444);
            this.Name = "MonForm";
            this.Text = "Менеджер опроса";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MonForm_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MonForm_FormClosed);
            this.Shown += new System.EventHandler(this.MonForm_Shown);
            this.contextMenuForNotifyIcon.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tasksBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tasksView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemProgressBar1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemImageComboBoxTaskHealth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1.Panel1)).EndInit();
            this.splitContainerControl1.Panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1.Panel2)).EndInit();
            this.splitContainerControl1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1)).EndInit();
            this.splitContainerControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuTask)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.NotifyIcon notifyIcon;
        private System.Windows.Forms.ContextMenuStrip contextMenuForNotifyIcon;
        private System.Windows.Forms.ToolStripMenuItem showStatsToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private DevExpress.XtraGrid.GridControl grid;
        public DevExpress.XtraGrid.Views.Grid.GridView tasksView;
        private DevExpress.XtraGrid.Columns.GridColumn colId;
        private DevExpress.XtraGrid.Columns.GridColumn colName;
        private DevExpress.XtraGrid.Columns.GridColumn colClient;
        private DevExpress.XtraGrid.Columns.GridColumn colMeter;
        private DevExpress.XtraGrid.Columns.GridColumn colMeterId;
        private DevExpress.XtraGrid.Columns.GridColumn colClockDiff;
        private DevExpress.XtraGrid.Columns.GridColumn colMtrNT;
        private DevExpress.XtraGrid.Columns.GridColumn colConnType;
        private DevExpress.XtraGrid.Columns.GridColumn colConnAddress;
        private DevExpress.XtraGrid.Columns.GridColumn colPollInterval;
        private DevExpress.XtraGrid.Columns.GridColumn colReadSet;
        internal DevExpress.XtraGrid.Columns.GridColumn colAdvProgress;
        private DevExpress.XtraEditors.Repository.RepositoryItemProgressBar repositoryItemProgressBar1;
        internal DevExpress.XtraGrid.Columns.GridColumn colRxTx;
        private DevExpress.XtraGrid.Columns.GridColumn colLastPollTime;
        private DevExpress.XtraGrid.Columns.GridColumn colTaskHealth;
        private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox repositoryItemImageComboBoxTaskHealth;
        private DevExpress.XtraGrid.Columns.GridColumn colNextPoll;
        internal System.Windows.Forms.Timer timerFormLife;
        private DevExpress.XtraEditors.SplitContainerControl splitContainerControl1;
        internal System.Windows.Forms.ImageList imageListLights;
        private System.Windows.Forms.BindingSource tasksBindingSource;
        private CommLogFrame commLogFrame;
        private System.Windows.Forms.ImageList imageListTaskHealth;
        private DevExpress.XtraBars.PopupMenu popupMenuTask;
        private DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.Bar bar1;
        private DevExpress.XtraBars.BarToggleSwitchItem barToggleSwitchSvc;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.BarButtonItem barButtonStop;
        private DevExpress.XtraBars.BarButtonItem barButtonResume;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemShowProlog;
    }
}
