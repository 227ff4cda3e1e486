using System.ComponentModel;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraLayout;
using Prolog.Monitor;

namespace Prolog
{
    partial class MainForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;
        private System.Windows.Forms.ImageList imagesForColumnHeaders;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.imagesForColumnHeaders = new System.Windows.Forms.ImageList(this.components);
            this.navBarSmallImageList = new System.Windows.Forms.ImageList(this.components);
            this.layoutControl1 = new LayoutControl();
            this.layoutControlGroup1 = new LayoutControlGroup();
            this.dockManager = new DevExpress.XtraBars.Docking.DockManager(this.components);
            this.barAndDockingController = new DevExpress.XtraBars.BarAndDockingController(this.components);
            this.barManager = new DevExpress.XtraBars.BarManager(this.components);
            this.barToolbox = new DevExpress.XtraBars.Bar();
            this.barLbManageADS = new BarLargeButtonItem();
            this.barLbReadDevice = new BarLargeButtonItem();
            this.barLBMonitor = new DevExpress.XtraBars.BarLargeButtonItem();
            this.barMainMenu = new DevExpress.XtraBars.Bar();
            this.barMenuFile = new DevExpress.XtraBars.BarSubItem();
            this.barButtonItemOpenDb = new BarButtonItem();
            this.barButtonDatabaseImport = new BarButtonItem();
            this.barButtonExit = new DevExpress.XtraBars.BarButtonItem();
            this.barSubItemNodeManagement = new DevExpress.XtraBars.BarSubItem();
            this.barButtonProperties = new BarButtonItem();
            this.barButtonShowData = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonPollNow = new BarButtonItem();
            this.barButtonLiveTags = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonCreateNode = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonDeleteNode = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonCreateClient = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonDeleteClient = new DevExpress.XtraBars.BarButtonItem();
            this.barMenuData = new DevExpress.XtraBars.BarSubItem();
            this.barButtonDeleteAll = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemMassAddNodes = new DevExpress.XtraBars.BarButtonItem();
            this.barMenuTools = new DevExpress.XtraBars.BarSubItem();
            this.barButtonItemClientsEditor = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemCustomPropsEdit = new BarButtonItem();
            this.barButtonItemTemplateManager = new BarButtonItem();
            this.barSubItem1 = new BarSubItem();
            this.barButtonCommMonitor = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonShowLog = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonOpenDataFolder = new DevExpress.XtraBars.BarButtonItem();
            this.Системная = new DevExpress.XtraBars.BarSubItem();
            this.barCheckItemThemeSystem = new DevExpress.XtraBars.BarCheckItem();
            this.barCheckItemThemeLight = new DevExpress.XtraBars.BarCheckItem();
            this.barCheckItemThemeDark = new DevExpress.XtraBars.BarCheckItem();
            this.barMenuHelp = new DevExpress.XtraBars.BarSubItem();
            this.barButtonHelpProlog = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemHelpFR = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonHelpAbout = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonCheckUpdates = new DevExpress.XtraBars.BarButtonItem();
            this.bar2 = new DevExpress.XtraBars.Bar();
            this.barButtonTreeViewNodes = new DevExpress.XtraBars.BarLargeButtonItem();
            this.barButtonViews = new DevExpress.XtraBars.BarLargeButtonItem();
            this.popupMenuViews = new DevExpress.XtraBars.PopupMenu(this.components);
            this.barButtonItemSaveLayout = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemRemoveLayout = new DevExpress.XtraBars.BarButtonItem();
            this.barLargeButtonReports = new BarLargeButtonItem();
            this.popupMenuReports = new DevExpress.XtraBars.PopupMenu(this.components);
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.barButtonCommsLog = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemClientProps = new DevExpress.XtraBars.BarButtonItem();
            this.barSubItem2 = new DevExpress.XtraBars.BarSubItem();
            this.barCheckItem3 = new BarCheckItem();
            this.repositoryItemEditSearch = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.repositoryItemSearchControl1 = new DevExpress.XtraEditors.Repository.RepositoryItemSearchControl();
            this.grid = new DevExpress.XtraGrid.GridControl();
            this.nodeBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.nodesView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.colId = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colClient = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colMeter = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colMeterId = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colLocation = new GridColumn();
            this.colServiceCo = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colResponsible = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colEngineer = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colComment = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colProvider = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colNextVerifyDate = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colUuCode = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colClockDiff = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colMtrNT = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colConnType = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colConnAddress = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colPollInterval = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colReadSet = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colLastollTime = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colPollHealth = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemImageComboBoxPollHealth = new RepositoryItemImageComboBox();
            this.imageListTaskHealth = new System.Windows.Forms.ImageList(this.components);
            this.toolTipController1 = new DevExpress.Utils.ToolTipController(this.components);
            this.connectionBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.navBarLargeImageList = new System.Windows.Forms.ImageList(this.components);
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.imageListMeters = new System.Windows.Forms.ImageList(this.components);
            this.barSubItem3 = new DevExpress.XtraBars.BarSubItem();
            this.barButtonItem6 = new DevExpress.XtraBars.BarButtonItem();
            this.popupMenuNode = new DevExpress.XtraBars.PopupMenu(this.components);
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.bar3 = new DevExpress.XtraBars.Bar();
            this.popupMenuClient = new DevExpress.XtraBars.PopupMenu(this.components);
            this.timerFormLife = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dockManager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuViews)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuReports)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemEditSearch)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemSearchControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nodeBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nodesView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemImageComboBoxPollHealth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.connectionBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuNode)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuClient)).BeginInit();
            this.SuspendLayout();
            // 
            // imagesForColumnHeaders
            // 
            this.imagesForColumnHeaders.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imagesForColumnHeaders.ImageStream")));
            this.imagesForColumnHeaders.TransparentColor = System.Drawing.Color.Transparent;
            this.imagesForColumnHeaders.Images.SetKeyName(0, "abon");
            this.imagesForColumnHeaders.Images.SetKeyName(1, "node");
            this.imagesForColumnHeaders.Images.SetKeyName(2, "meter");
            this.imagesForColumnHeaders.Images.SetKeyName(3, "id");
            this.imagesForColumnHeaders.Images.SetKeyName(4, "provider");
            this.imagesForColumnHeaders.Images.SetKeyName(5, "person");
            this.imagesForColumnHeaders.Images.SetKeyName(6, "repair");
            this.imagesForColumnHeaders.Images.SetKeyName(7, "location");
            // 
            // navBarSmallImageList
            // 
            this.navBarSmallImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("navBarSmallImageList.ImageStream")));
            this.navBarSmallImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.navBarSmallImageList.Images.SetKeyName(0, "archives_16.png");
            this.navBarSmallImageList.Images.SetKeyName(1, "calendar_view_month_16.png");
            this.navBarSmallImageList.Images.SetKeyName(2, "archive_hour_16.png");
            this.navBarSmallImageList.Images.SetKeyName(3, "error_16.png");
            this.navBarSmallImageList.Images.SetKeyName(4, "day_16.png");
            this.navBarSmallImageList.Images.SetKeyName(5, "month_16.png");
            this.navBarSmallImageList.Images.SetKeyName(6, "archive_izm_16.png");
            this.navBarSmallImageList.Images.SetKeyName(7, "archive_ns_16.png");
            this.navBarSmallImageList.Images.SetKeyName(8, "archive_pwr_16.png");
            // 
            // layoutControl1
            // 
            this.layoutControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutControl1.Location = new System.Drawing.Point(0, 0);
            this.layoutControl1.Name = "layoutControl1";
            this.layoutControl1.Root = this.layoutControlGroup1;
            this.layoutControl1.Size = new System.Drawing.Size(180, 120);
            this.layoutControl1.TabIndex = 0;
            this.layoutControl1.Text = "layoutControl1";
            // 
            // layoutControlGroup1
            // 
            this.layoutControlGroup1.CustomizationFormText = "layoutControlGroup1";
            this.layoutControlGroup1.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.layoutControlGroup1.GroupBordersVisible = false;
            this.layoutControlGroup1.Name = "layoutControlGroup1";
            this.layoutControlGroup1.Size = new System.Drawing.Size(180, 120);
            this.layoutControlGroup1.TextVisible = false;
            // 
            // dockManager
            // 
            this.dockManager.Controller = this.barAndDockingController;
            this.dockManager.Form = this;
            this.dockManager.MenuManager = this.barManager;
            this.dockManager.TopZIndexControls.AddRange(new string[] {
            "DevExpress.XtraBars.BarDockControl",
            "DevExpress.XtraBars.StandaloneBarDockControl",
            "System.Windows.Forms.StatusBar",
            "DevExpress.XtraBars.Ribbon.RibbonStatusBar",
            "DevExpress.XtraBars.Ribbon.RibbonControl"});
            // 
            // barAndDockingController
            // 
            this.barAndDockingController.PropertiesBar.AllowLinkLighting = false;
            // 
            // barManager
            // 
            this.barManager.AllowCustomization = false;
            this.barManager.AllowQuickCustomization = false;
            this.barManager.AllowShowToolbarsPopup = false;
            this.barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.barToolbox,
            this.barMainMenu,
            this.bar2});
            this.barManager.Categories.AddRange(new DevExpress.XtraBars.BarManagerCategory[] {
            new DevExpress.XtraBars.BarManagerCategory("File", new System.Guid("1171df9f-ad4b-47ea-9619-a89db48c283b")),
            new DevExpress.XtraBars.BarManagerCategory("Tools", new System.Guid("ddf02dd1-3b17-4569-830b-e43a1d243a22")),
            new DevExpress.XtraBars.BarManagerCategory("Help", new System.Guid("ae1460bb-30bf-4a3e-98a8-7740c7d2fb22")),
            new DevExpress.XtraBars.BarManagerCategory("Node", new System.Guid("dc9b7175-a8b4-4f75-ab66-2da7f71b7395"))});
            this.barManager.Controller = this.barAndDockingController;
            this.barManager.DockControls.Add(this.barDockControlTop);
            this.barManager.DockControls.Add(this.barDockControlBottom);
            this.barManager.DockControls.Add(this.barDockControlLeft);
            this.barManager.DockControls.Add(this.barDockControlRight);
            this.barManager.DockManager = this.dockManager;
            this.barManager.Form = this;
            this.barManager.Images = this.imagesForColumnHeaders;
            this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.barMenuFile,
            this.barMenuHelp,
            this.barButtonHelpProlog,
            this.barButtonHelpAbout,
            this.barLbManageADS,
            this.barButtonExit,
            this.barLbReadDevice,
            this.barMenuData,
            this.barButtonDatabaseImport,
            this.barButtonCreateNode,
            this.barButtonDeleteNode,
            this.barButtonDeleteAll,
            this.barLBMonitor,
            this.barMenuTools,
            this.barButtonPollNow,
            this.barButtonViews,
            this.barButtonItemTemplateManager,
            this.barButtonItemCustomPropsEdit,
            this.barButtonShowData,
            this.barButtonProperties,
            this.barButtonLiveTags,
            this.barButtonCommMonitor,
            this.barButtonItemMassAddNodes,
            this.barButtonCommsLog,
            this.barSubItemNodeManagement,
            this.barButtonCreateClient,
            this.barButtonDeleteClient,
            this.barButtonItemSaveLayout,
            this.barButtonItemRemoveLayout,
            this.barButtonItemClientsEditor,
            this.barButtonTreeViewNodes,
            this.barButtonItemClientProps,
            this.barButtonItemHelpFR,
            this.barSubItem2,
            this.barButtonCheckUpdates,
            this.barLargeButtonReports,
            this.barSubItem1,
            this.barButtonShowLog,
            this.barButtonOpenDataFolder,
            this.Системная,
            this.barCheckItemThemeLight,
            this.barCheckItemThemeDark,
            this.barCheckItem3,
            this.barCheckItemThemeSystem,
            this.barButtonItemOpenDb});
            this.barManager.MainMenu = this.barMainMenu;
            this.barManager.MaxItemId = 103;
            this.barManager.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemEditSearch,
            this.repositoryItemSearchControl1});
            // 
            // barToolbox
            // 
            this.barToolbox.BarName = "Инструменты";
            this.barToolbox.DockCol = 0;
            this.barToolbox.DockRow = 1;
            this.barToolbox.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.barToolbox.FloatLocation = new System.Drawing.Point(682, 331);
            this.barToolbox.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barLbManageADS),
            new DevExpress.XtraBars.LinkPersistInfo(this.barLbReadDevice),
            new DevExpress.XtraBars.LinkPersistInfo(this.barLBMonitor)});
            this.barToolbox.OptionsBar.AllowQuickCustomization = false;
            this.barToolbox.Text = "Tools";
            // 
            // barLbManageADS
            // 
            this.barLbManageADS.Caption = "Загрузка данных с накопителей";
            this.barLbManageADS.CategoryGuid = new System.Guid("ddf02dd1-3b17-4569-830b-e43a1d243a22");
            this.barLbManageADS.Hint = "Загрузка данных с накопителей (АДС91, мобильные устройства)";
            this.barLbManageADS.Id = 10;
            this.barLbManageADS.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("barLbManageADS.ImageOptions.Image")));
            this.barLbManageADS.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("barLbManageADS.ImageOptions.LargeImage")));
            this.barLbManageADS.Name = "barLbManageADS";
            this.barLbManageADS.ShowCaptionOnBar = false;
            this.barLbManageADS.ItemClick += new ItemClickEventHandler(this.barButtonManageADS90_ItemClick);
            // 
            // barLbReadDevice
            // 
            this.barLbReadDevice.Caption = "Ручной опрос";
            this.barLbReadDevice.CategoryGuid = new System.Guid("ddf02dd1-3b17-4569-830b-e43a1d243a22");
            this.barLbReadDevice.Hint = "Прочитать данные прибора, подключенного к модему / COM порту";
            this.barLbReadDevice.Id = 25;
            this.barLbReadDevice.ImageOptions.Image = global::Prolog.Properties.Resources.com_port;
            this.barLbReadDevice.ImageOptions.LargeImage = global::Prolog.Properties.Resources.com_port;
            this.barLbReadDevice.Name = "barLbReadDevice";
            this.barLbReadDevice.ShowCaptionOnBar = false;
            this.barLbReadDevice.ItemClick += new ItemClickEventHandler(this.barButtonReadUnknownMeter_ItemClick);
            // 
            // barLBMonitor
            // 
            this.barLBMonitor.Caption = "Служба опроса";
            this.barLBMonitor.Hint = "Сервис опроса узлов";
            this.barLBMonitor.Id = 39;
            this.barLBMonitor.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("barLBMonitor.ImageOptions.Image")));
            this.barLBMonitor.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("barLBMonitor.ImageOptions.LargeImage")));
            this.barLBMonitor.Name = "barLBMonitor";
            this.barLBMonitor.ShowCaptionOnBar = false;
            this.barLBMonitor.ItemClick += new ItemClickEventHandler(this.barLBMonitorClick);
            // 
            // barMainMenu
            // 
            this.barMainMenu.BarName = "Main menu";
            this.barMainMenu.DockCol = 0;
            this.barMainMenu.DockRow = 0;
            this.barMainMenu.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.barMainMenu.FloatLocation = new System.Drawing.Point(280, 216);
            this.barMainMenu.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barMenuFile),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSubItemNodeManagement),
            new DevExpress.XtraBars.LinkPersistInfo(this.barMenuData),
            new DevExpress.XtraBars.LinkPersistInfo(this.barMenuTools),
            new DevExpress.XtraBars.LinkPersistInfo(this.barMenuHelp)});
            this.barMainMenu.OptionsBar.AllowQuickCustomization = false;
            this.barMainMenu.OptionsBar.MultiLine = true;
            this.barMainMenu.Text = "Main menu";
            // 
            // barMenuFile
            // 
            this.barMenuFile.Caption = "&Файл";
            this.barMenuFile.CategoryGuid = new System.Guid("1171df9f-ad4b-47ea-9619-a89db48c283b");
            this.barMenuFile.Id = 0;
            this.barMenuFile.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemOpenDb),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonDatabaseImport),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonExit, true)});
            this.barMenuFile.Name = "barMenuFile";
            this.barMenuFile.Popup += new System.EventHandler(this.barMenuFile_Popup);
            // 
            // barButtonItemOpenDb
            // 
            this.barButtonItemOpenDb.Caption = "Открыть стороннюю базу данных (потребуется перезапуск)";
            this.barButtonItemOpenDb.Id = 102;
            this.barButtonItemOpenDb.Name = "barButtonItemOpenDb";
            this.barButtonItemOpenDb.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            this.barButtonItemOpenDb.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItemOpenDb_ItemClick);
            // 
            // barButtonDatabaseImport
            // 
            this.barButtonDatabaseImport.Caption = "Импорт базы данных ПРОЛОГ версии 3";
            this.barButtonDatabaseImport.Id = 31;
            this.barButtonDatabaseImport.Name = "barButtonDatabaseImport";
            this.barButtonDatabaseImport.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.databaseImport_Click);
            // 
            // barButtonExit
            // 
            this.barButtonExit.Caption = "Выход";
            this.barButtonExit.CategoryGuid = new System.Guid("1171df9f-ad4b-47ea-9619-a89db48c283b");
            this.barButtonExit.Id = 15;
            this.barButtonExit.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.F4 | System.Windows.Forms.Keys.Alt));
            this.barButtonExit.Name = "barButtonExit";
            this.barButtonExit.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonExit_ItemClick);
            // 
            // barSubItemNodeManagement
            // 
            this.barSubItemNodeManagement.Caption = "Управление";
            this.barSubItemNodeManagement.Id = 69;
            this.barSubItemNodeManagement.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonProperties, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonShowData),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonPollNow),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonLiveTags),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonCreateNode, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonDeleteNode),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonCreateClient, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonDeleteClient)});
            this.barSubItemNodeManagement.Name = "barSubItemNodeManagement";
            this.barSubItemNodeManagement.Popup += new System.EventHandler(this.barSubItemNodeManagement_Popup);
            // 
            // barButtonProperties
            // 
            this.barButtonProperties.Caption = "Свойства узла";
            this.barButtonProperties.CategoryGuid = new System.Guid("dc9b7175-a8b4-4f75-ab66-2da7f71b7395");
            this.barButtonProperties.Id = 55;
            this.barButtonProperties.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("barButtonProperties.ImageOptions.Image")));
            this.barButtonProperties.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("barButtonProperties.ImageOptions.LargeImage")));
            this.barButtonProperties.ItemShortcut = new DevExpress.XtraBars.BarShortcut(System.Windows.Forms.Keys.Space);
            this.barButtonProperties.Name = "barButtonProperties";
            this.barButtonProperties.ShortcutKeyDisplayString = "(Пробел)";            
            this.barButtonProperties.ItemClick += new ItemClickEventHandler(this.barButtonProperties_ItemClick);
            // 
            // barButtonShowData
            // 
            this.barButtonShowData.Caption = "Показать данные";
            this.barButtonShowData.CategoryGuid = new System.Guid("dc9b7175-a8b4-4f75-ab66-2da7f71b7395");
            this.barButtonShowData.Id = 54;
            this.barButtonShowData.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("barButtonShowData.ImageOptions.Image")));
            this.barButtonShowData.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("barButtonShowData.ImageOptions.LargeImage")));
            this.barButtonShowData.Name = "barButtonShowData";
            this.barButtonShowData.ShortcutKeyDisplayString = "(Enter)";
            this.barButtonShowData.ItemClick += new ItemClickEventHandler(this.barButtonShowData_ItemClick);
            // 
            // barButtonPollNow
            // 
            this.barButtonPollNow.Caption = "Ручной опрос";
            this.barButtonPollNow.CategoryGuid = new System.Guid("dc9b7175-a8b4-4f75-ab66-2da7f71b7395");
            this.barButtonPollNow.Id = 43;
            this.barButtonPollNow.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("barButtonPollNow.ImageOptions.Image")));
            this.barButtonPollNow.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("barButtonPollNow.ImageOptions.LargeImage")));
            this.barButtonPollNow.Name = "barButtonPollNow";
            this.barButtonPollNow.ItemClick += new ItemClickEventHandler(this.barButtonPollNow_ItemClick);
            //
            // barButtonLiveTags
            // 
            this.barButtonLiveTags.Caption = "Текущие значения";
            this.barButtonLiveTags.CategoryGuid = new System.Guid("dc9b7175-a8b4-4f75-ab66-2da7f71b7395");
            this.barButtonLiveTags.Id = 56;
            this.barButtonLiveTags.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("barButtonLiveTags.ImageOptions.Image")));
            this.barButtonLiveTags.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("barButtonLiveTags.ImageOptions.LargeImage")));
            this.barButtonLiveTags.Name = "barButtonLiveTags";
            this.barButtonLiveTags.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonLiveTags_ItemClick);
            //
            // barButtonCreateNode
            // 
            this.barButtonCreateNode.Caption = "Создать узел";
            this.barButtonCreateNode.CategoryGuid = new System.Guid("dc9b7175-a8b4-4f75-ab66-2da7f71b7395");
            this.barButtonCreateNode.GroupIndex = 3;
            this.barButtonCreateNode.Id = 33;
            this.barButtonCreateNode.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("barButtonCreateNode.ImageOptions.Image")));
            this.barButtonCreateNode.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("barButtonCreateNode.ImageOptions.LargeImage")));
            this.barButtonCreateNode.Name = "barButtonCreateNode";
            this.barButtonCreateNode.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonCreateNode_ItemClick);
            // 
            // barButtonDeleteNode
            // 
            this.barButtonDeleteNode.Caption = "Удалить узел";
            this.barButtonDeleteNode.CategoryGuid = new System.Guid("dc9b7175-a8b4-4f75-ab66-2da7f71b7395");
            this.barButtonDeleteNode.Id = 34;
            this.barButtonDeleteNode.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("barButtonDeleteNode.ImageOptions.Image")));
            this.barButtonDeleteNode.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("barButtonDeleteNode.ImageOptions.LargeImage")));
            this.barButtonDeleteNode.Name = "barButtonDeleteNode";
            this.barButtonDeleteNode.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonDeleteNode_ItemClick);
            // 
            // barButtonCreateClient
            // 
            this.barButtonCreateClient.Caption = "Создать абонента";
            this.barButtonCreateClient.Id = 70;
            this.barButtonCreateClient.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("barButtonCreateClient.ImageOptions.Image")));
            this.barButtonCreateClient.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("barButtonCreateClient.ImageOptions.LargeImage")));
            this.barButtonCreateClient.Name = "barButtonCreateClient";
            this.barButtonCreateClient.ItemClick += new ItemClickEventHandler(this.barButtonCreateClient_ItemClick);
            // 
            // barButtonDeleteClient
            // 
            this.barButtonDeleteClient.Caption = "Удалить абонента";
            this.barButtonDeleteClient.Id = 71;
            this.barButtonDeleteClient.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("barButtonDeleteClient.ImageOptions.Image")));
            this.barButtonDeleteClient.Name = "barButtonDeleteClient";
            this.barButtonDeleteClient.ItemClick += new ItemClickEventHandler(this.barButtonDeleteClient_ItemClick);
            // 
            // barMenuData
            // 
            this.barMenuData.Caption = "Данные";
            this.barMenuData.Id = 29;
            this.barMenuData.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barLbManageADS),
            new DevExpress.XtraBars.LinkPersistInfo(this.barLbReadDevice),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonDeleteAll, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemMassAddNodes)});
            this.barMenuData.Name = "barMenuData";
            // 
            // barButtonDeleteAll
            // 
            this.barButtonDeleteAll.Caption = "Стереть все данные";
            this.barButtonDeleteAll.Id = 35;
            this.barButtonDeleteAll.ImageOptions.ImageIndex = 14;
            this.barButtonDeleteAll.Name = "barButtonDeleteAll";
            this.barButtonDeleteAll.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonDeleteAll_ItemClick);
            // 
            // barButtonItemMassAddNodes
            // 
            this.barButtonItemMassAddNodes.Caption = "mass add fake 940 nodes";
            this.barButtonItemMassAddNodes.Id = 63;
            this.barButtonItemMassAddNodes.Name = "barButtonItemMassAddNodes";
            this.barButtonItemMassAddNodes.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItemTestMassAddNodes_ItemClick_1);
            // 
            // barMenuTools
            // 
            this.barMenuTools.Caption = "Инструменты";
            this.barMenuTools.Id = 41;
            this.barMenuTools.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemClientsEditor),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemCustomPropsEdit),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemTemplateManager),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSubItem1, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.Системная)});
            this.barMenuTools.Name = "barMenuTools";
            // 
            // barButtonItemClientsEditor
            // 
            this.barButtonItemClientsEditor.Caption = "Справочник абонентов";
            this.barButtonItemClientsEditor.Id = 79;
            this.barButtonItemClientsEditor.Name = "barButtonItemClientsEditor";
            this.barButtonItemClientsEditor.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            this.barButtonItemClientsEditor.ItemClick += new ItemClickEventHandler(this.barButtonItemClientsEditor_ItemClick);
            // 
            // barButtonItemCustomPropsEdit
            // 
            this.barButtonItemCustomPropsEdit.Caption = "Справочник атрибутов узлов";
            this.barButtonItemCustomPropsEdit.Id = 53;
            this.barButtonItemCustomPropsEdit.Name = "barButtonItemCustomPropsEdit";
            this.barButtonItemCustomPropsEdit.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonCustomPropsDict_ItemClick);
            // 
            // barButtonItemTemplateManager
            // 
            this.barButtonItemTemplateManager.Caption = "Управление шаблонами отчётов";
            this.barButtonItemTemplateManager.Id = 51;
            this.barButtonItemTemplateManager.Name = "barButtonItemTemplateManager";
            this.barButtonItemTemplateManager.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonReportManagenent_ItemClick);
            // 
            // barSubItem1
            // 
            this.barSubItem1.Caption = "Отладка";
            this.barSubItem1.Id = 91;
            this.barSubItem1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonCommMonitor),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonShowLog, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonOpenDataFolder)});
            this.barSubItem1.Name = "barSubItem1";
            // 
            // barButtonCommMonitor
            // 
            this.barButtonCommMonitor.Caption = "Монитор обмена";
            this.barButtonCommMonitor.Id = 61;
            this.barButtonCommMonitor.ItemShortcut = new DevExpress.XtraBars.BarShortcut(((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.M | System.Windows.Forms.Keys.Control)
                        | System.Windows.Forms.Keys.Alt))));
            this.barButtonCommMonitor.Name = "barButtonCommMonitor";
            this.barButtonCommMonitor.ShowItemShortcut = DevExpress.Utils.DefaultBoolean.True;
            
            this.barButtonCommMonitor.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonCommMonitor_ItemClick);
            // 
            // barButtonShowLog
            // 
            this.barButtonShowLog.Caption = "Открыть протокол работы";
            this.barButtonShowLog.Id = 92;
            this.barButtonShowLog.Name = "barButtonShowLog";
            this.barButtonShowLog.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonShowLog_ItemClick);
            // 
            // barButtonOpenDataFolder
            // 
            this.barButtonOpenDataFolder.Caption = "Открыть папку данных программы";
            this.barButtonOpenDataFolder.Id = 93;
            this.barButtonOpenDataFolder.Name = "barButtonOpenDataFolder";
            this.barButtonOpenDataFolder.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonOpenDataFolder_ItemClick);
            // 
            // Системная
            // 
            this.Системная.Caption = "Тема";
            this.Системная.Id = 94;
            this.Системная.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barCheckItemThemeSystem),
            new DevExpress.XtraBars.LinkPersistInfo(this.barCheckItemThemeLight),
            new DevExpress.XtraBars.LinkPersistInfo(this.barCheckItemThemeDark)});
            this.Системная.Name = "Системная";
            // 
            // barCheckItemThemeSystem
            // 
            this.barCheckItemThemeSystem.Caption = "Системная";
            this.barCheckItemThemeSystem.GroupIndex = 1;
            this.barCheckItemThemeSystem.Id = 101;
            this.barCheckItemThemeSystem.Name = "barCheckItemThemeSystem";
            this.barCheckItemThemeSystem.Tag = "System";
            this.barCheckItemThemeSystem.CheckedChanged += new ItemClickEventHandler(this.barCheckItemTheme_CheckedChanged);
            // 
            // barCheckItemThemeLight
            // 
            this.barCheckItemThemeLight.Caption = "Светлая";
            this.barCheckItemThemeLight.GroupIndex = 1;
            this.barCheckItemThemeLight.Id = 98;
            this.barCheckItemThemeLight.Name = "barCheckItemThemeLight";
            this.barCheckItemThemeLight.Tag = "Light";
            this.barCheckItemThemeLight.CheckedChanged += new ItemClickEventHandler(this.barCheckItemTheme_CheckedChanged);
            // 
            // barCheckItemThemeDark
            // 
            this.barCheckItemThemeDark.Caption = "Тёмная";
            this.barCheckItemThemeDark.GroupIndex = 1;
            this.barCheckItemThemeDark.Id = 99;
            this.barCheckItemThemeDark.Name = "barCheckItemThemeDark";
            this.barCheckItemThemeDark.Tag = "Dark";
            this.barCheckItemThemeDark.CheckedChanged += new ItemClickEventHandler(this.barCheckItemTheme_CheckedChanged);
            // 
            // barMenuHelp
            // 
            this.barMenuHelp.Caption = "&Справка";
            this.barMenuHelp.CategoryGuid = new System.Guid("ae1460bb-30bf-4a3e-98a8-7740c7d2fb22");
            this.barMenuHelp.Id = 1;
            this.barMenuHelp.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonHelpProlog),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemHelpFR, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonHelpAbout),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonCheckUpdates, true)});
            this.barMenuHelp.Name = "barMenuHelp";
            // 
            // barButtonHelpProlog
            // 
            this.barButtonHelpProlog.Caption = "Справка программы";
            this.barButtonHelpProlog.CategoryGuid = new System.Guid("ae1460bb-30bf-4a3e-98a8-7740c7d2fb22");
            this.barButtonHelpProlog.Id = 6;
            this.barButtonHelpProlog.ImageOptions.ImageIndex = 9;
            this.barButtonHelpProlog.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.F1));
            this.barButtonHelpProlog.Name = "barButtonHelpProlog";
            this.barButtonHelpProlog.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;

            // barButtonItemHelpFR
            // 
            this.barButtonItemHelpFR.Caption = "Справка дизайнера отчётов";
            this.barButtonItemHelpFR.Id = 85;
            this.barButtonItemHelpFR.Name = "barButtonItemHelpFR";
            this.barButtonItemHelpFR.ItemClick += barButtonItemHelpFR_ItemClick;
            // 
            // barButtonHelpAbout
            // 
            this.barButtonHelpAbout.Caption = "О программе";
            this.barButtonHelpAbout.CategoryGuid = new System.Guid("ae1460bb-30bf-4a3e-98a8-7740c7d2fb22");
            this.barButtonHelpAbout.Id = 7;
            this.barButtonHelpAbout.Name = "barButtonHelpAbout";
            this.barButtonHelpAbout.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonHelpAbout_ItemClick);
            // 
            // barButtonCheckUpdates
            // 
            this.barButtonCheckUpdates.Caption = "Проверить обновления";
            this.barButtonCheckUpdates.Id = 88;
            this.barButtonCheckUpdates.Name = "barButtonCheckUpdates";
            this.barButtonCheckUpdates.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonCheckUpdates_ItemClick);
            // 
            // bar2
            // 
            this.bar2.BarName = "ViewsBar";
            this.bar2.DockCol = 1;
            this.bar2.DockRow = 1;
            this.bar2.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar2.FloatLocation = new System.Drawing.Point(537, 211);
            this.bar2.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonTreeViewNodes),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonViews),
            new DevExpress.XtraBars.LinkPersistInfo(this.barLargeButtonReports, true)});
            this.bar2.Offset = 160;
            this.bar2.OptionsBar.AllowQuickCustomization = false;
            this.bar2.OptionsBar.AllowRename = true;
            this.bar2.Text = "ViewsBar";
            // 
            // barButtonTreeViewNodes
            // 
            this.barButtonTreeViewNodes.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
            this.barButtonTreeViewNodes.Caption = "Группировка по абонентам";
            this.barButtonTreeViewNodes.Id = 83;
            this.barButtonTreeViewNodes.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("barButtonTreeViewNodes.ImageOptions.Image")));
            this.barButtonTreeViewNodes.Name = "barButtonTreeViewNodes";
            this.barButtonTreeViewNodes.ItemClick += this.barButtonTreeViewNodes_Click;
            // 
            // barButtonViews
            // 
            this.barButtonViews.ActAsDropDown = true;
            this.barButtonViews.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.DropDown;
            this.barButtonViews.Caption = "Виды";
            this.barButtonViews.DropDownControl = this.popupMenuViews;
            this.barButtonViews.GroupIndex = 2;
            this.barButtonViews.Hint = "Режимы отображения таблицы узлов";
            this.barButtonViews.Id = 46;
            this.barButtonViews.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("barButtonViews.ImageOptions.Image")));
            this.barButtonViews.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("barButtonViews.ImageOptions.LargeImage")));
            this.barButtonViews.Name = "barButtonViews";
            this.barButtonViews.ShowCaptionOnBar = false;
            // 
            // popupMenuViews
            // 
            this.popupMenuViews.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemSaveLayout),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemRemoveLayout)});
            this.popupMenuViews.Manager = this.barManager;
            this.popupMenuViews.Name = "popupMenuViews";
            this.popupMenuViews.BeforePopup += new System.ComponentModel.CancelEventHandler(this.popupMenuViews_BeforePopup);
            // 
            // barButtonItemSaveLayout
            // 
            this.barButtonItemSaveLayout.Caption = "Сохранить текущий вид как";
            this.barButtonItemSaveLayout.Id = 76;
            this.barButtonItemSaveLayout.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("barButtonItemSaveLayout.ImageOptions.Image")));
            this.barButtonItemSaveLayout.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("barButtonItemSaveLayout.ImageOptions.LargeImage")));
            this.barButtonItemSaveLayout.Name = "barButtonItemSaveLayout";
            this.barButtonItemSaveLayout.ItemClick += new ItemClickEventHandler(this.barButtonSaveView_ItemClick);
            // 
            // barButtonItemRemoveLayout
            // 
            this.barButtonItemRemoveLayout.Caption = "Удалить вид";
            this.barButtonItemRemoveLayout.Id = 77;
            this.barButtonItemRemoveLayout.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("barButtonItemRemoveLayout.ImageOptions.Image")));
            this.barButtonItemRemoveLayout.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("barButtonItemRemoveLayout.ImageOptions.LargeImage")));
            this.barButtonItemRemoveLayout.Name = "barButtonItemRemoveLayout";
            this.barButtonItemRemoveLayout.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItemRemoveLayout_ItemClick);
            // 
            // barLargeButtonReports
            // 
            this.barLargeButtonReports.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.DropDown;
            this.barLargeButtonReports.Caption = "Отчёт";
            this.barLargeButtonReports.CloseSubMenuOnClickMode = DevExpress.Utils.DefaultBoolean.False;
            this.barLargeButtonReports.DropDownControl = this.popupMenuReports;
            this.barLargeButtonReports.Id = 89;
            this.barLargeButtonReports.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("barLargeButtonReports.ImageOptions.Image")));
            this.barLargeButtonReports.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("barLargeButtonReports.ImageOptions.LargeImage")));
            this.barLargeButtonReports.Name = "barLargeButtonReports";
            this.barLargeButtonReports.ShowCaptionOnBar = false;
            this.barLargeButtonReports.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barLargeButtonReports_ItemClick);
            // 
            // popupMenuReports
            // 
            this.popupMenuReports.MenuDrawMode = DevExpress.XtraBars.MenuDrawMode.LargeImagesTextDescription;
            this.popupMenuReports.Name = "popupMenuReports";
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Manager = this.barManager;
            this.barDockControlTop.Size = new System.Drawing.Size(1249, 61);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 787);
            this.barDockControlBottom.Manager = this.barManager;
            this.barDockControlBottom.Size = new System.Drawing.Size(1249, 0);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 61);
            this.barDockControlLeft.Manager = this.barManager;
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 726);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(1249, 61);
            this.barDockControlRight.Manager = this.barManager;
            this.barDockControlRight.Size = new System.Drawing.Size(0, 726);
            // 
            // barButtonCommsLog
            // 
            this.barButtonCommsLog.Caption = "Журнал связи";
            this.barButtonCommsLog.Id = 67;
            this.barButtonCommsLog.Name = "barButtonCommsLog";
            this.barButtonCommsLog.ItemClick += new ItemClickEventHandler(this.barButtonCommsLog_ItemClick);
            // 
            // barButtonItemClientProps
            // 
            this.barButtonItemClientProps.Caption = "Свойства абонента";
            this.barButtonItemClientProps.Id = 84;
            this.barButtonItemClientProps.Name = "barButtonItemClientProps";
            this.barButtonItemClientProps.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItemClientProps_ItemClick);
            // 
            // barSubItem2
            // 
            this.barSubItem2.Caption = "Управление";
            this.barSubItem2.Id = 87;
            this.barSubItem2.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonCreateClient),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonCreateNode),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonDeleteClient),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonDeleteNode)});
            this.barSubItem2.Name = "barSubItem2";
            // 
            // barCheckItem3
            // 
            this.barCheckItem3.Caption = "barCheckItem3";
            this.barCheckItem3.Id = 100;
            this.barCheckItem3.Name = "barCheckItem3";
            // 
            // repositoryItemEditSearch
            // 
            this.repositoryItemEditSearch.AutoHeight = false;
            this.repositoryItemEditSearch.Name = "repositoryItemEditSearch";
            // 
            // repositoryItemSearchControl1
            // 
            this.repositoryItemSearchControl1.AutoHeight = false;
            this.repositoryItemSearchControl1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Repository.ClearButton(),
            new DevExpress.XtraEditors.Repository.SearchButton()});
            this.repositoryItemSearchControl1.Client = this.grid;
            this.repositoryItemSearchControl1.FindDelay = 700;
            this.repositoryItemSearchControl1.Name = "repositoryItemSearchControl1";
            this.repositoryItemSearchControl1.NullValuePrompt = "Введите текст для поиска";
            // 
            // grid
            // 
            this.grid.DataSource = this.nodeBindingSource;
            this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grid.EmbeddedNavigator.Buttons.Append.Visible = false;
            this.grid.EmbeddedNavigator.Buttons.CancelEdit.Visible = false;
            this.grid.EmbeddedNavigator.Buttons.Edit.Visible = false;
            this.grid.EmbeddedNavigator.Buttons.EndEdit.Visible = false;
            this.grid.EmbeddedNavigator.Buttons.Remove.Visible = false;
            this.grid.EmbeddedNavigator.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.grid.Location = new System.Drawing.Point(2, 2);
            this.grid.MainView = this.nodesView;
            this.grid.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.grid.Name = "grid";
            this.grid.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemImageComboBoxPollHealth});
            this.grid.Size = new System.Drawing.Size(1245, 722);
            this.grid.TabIndex = 14;
            this.grid.ToolTipController = this.toolTipController1;
            this.grid.UseEmbeddedNavigator = true;
            this.grid.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.nodesView});
            // 
            // nodeBindingSource
            // 
            this.nodeBindingSource.DataSource = typeof(DbServices.Node);
            // 
            // nodesView
            // 
            this.nodesView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colId,
            this.colName,
            this.colClient,
            this.colMeter,
            this.colMeterId,
            this.colLocation,
            this.colServiceCo,
            this.colResponsible,
            this.colEngineer,
            this.colComment,
            this.colProvider,
            this.colNextVerifyDate,
            this.colUuCode,
            this.colClockDiff,
            this.colMtrNT,
            this.colConnType,
            this.colConnAddress,
            this.colPollInterval,
            this.colReadSet,
            this.colLastollTime,
            this.colPollHealth});
            this.nodesView.CustomizationFormBounds = new System.Drawing.Rectangle(1252, 615, 315, 271);
            this.nodesView.DetailHeight = 511;
            this.nodesView.FixedLineWidth = 3;
            this.nodesView.GridControl = this.grid;
            this.nodesView.GroupFormat = "[#image]{1} {2}";
            this.nodesView.Images = this.imagesForColumnHeaders;
            this.nodesView.Name = "nodesView";
            this.nodesView.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.False;
            this.nodesView.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.False;
            this.nodesView.OptionsBehavior.AllowIncrementalSearch = true;
            this.nodesView.OptionsBehavior.Editable = false;
            this.nodesView.OptionsEditForm.ShowOnDoubleClick = DevExpress.Utils.DefaultBoolean.False;
            this.nodesView.OptionsEditForm.ShowOnEnterKey = DevExpress.Utils.DefaultBoolean.False;
            this.nodesView.OptionsEditForm.ShowOnF2Key = DevExpress.Utils.DefaultBoolean.True;
            this.nodesView.OptionsFind.AlwaysVisible = true;
            this.nodesView.OptionsFind.FindDelay = 350;
            this.nodesView.OptionsView.ColumnAutoWidth = false;
            this.nodesView.OptionsView.ShowDetailButtons = false;
            this.nodesView.CustomDrawGroupRow += meterGridView_CustomDrawGroupRow;
            this.nodesView.RowCellStyle += this.nodesView_RowCellStyle;
            this.nodesView.PopupMenuShowing += nodeGridView_PopupMenuShowing;
            this.nodesView.FocusedRowChanged += new FocusedRowChangedEventHandler(this.nodesView_FocusedRowChanged);
            this.nodesView.ValidateRow += new ValidateRowEventHandler(this.nodesView_ValidateRow);
            this.nodesView.CustomColumnSort += new CustomColumnSortEventHandler(this.nodesView_CustomColumnSort);
            this.nodesView.CustomUnboundColumnData += this.nodesView_CustomUnboundColumnData;
            this.nodesView.CustomColumnDisplayText += new CustomColumnDisplayTextEventHandler(this.nodesView_CustomColumnDisplayText);
            this.nodesView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.nodesView_KeyDown);
            this.nodesView.DoubleClick += new System.EventHandler(this.nodesView_DoubleClick);
            this.nodesView.Layout += new System.EventHandler(this.nodesView_Layout);
            // 
            // colId
            // 
            this.colId.Caption = "ID";
            this.colId.FieldName = "id";
            this.colId.MinWidth = 30;
            this.colId.Name = "colId";
            this.colId.Visible = true;
            this.colId.VisibleIndex = 0;
            this.colId.Width = 58;
            // 
            // colName
            // 
            this.colName.Caption = "Узел";
            this.colName.FieldName = "name";
            this.colName.MinWidth = 30;
            this.colName.Name = "colName";
            this.colName.Visible = true;
            this.colName.VisibleIndex = 2;
            this.colName.Width = 193;
            // 
            // colClient
            // 
            this.colClient.Caption = "Абонент";
            this.colClient.FieldName = "clientName";
            this.colClient.MinWidth = 30;
            this.colClient.Name = "colClient";
            this.colClient.Visible = true;
            this.colClient.VisibleIndex = 1;
            this.colClient.Width = 112;
            // 
            // colMeter
            // 
            this.colMeter.Caption = "Прибор";
            this.colMeter.FieldName = "meterName";
            this.colMeter.MinWidth = 30;
            this.colMeter.Name = "colMeter";
            this.colMeter.Visible = true;
            this.colMeter.VisibleIndex = 3;
            this.colMeter.Width = 112;
            // 
            // colMeterId
            // 
            this.colMeterId.Caption = "Ид. прибора";
            this.colMeterId.FieldName = "mtrId";
            this.colMeterId.MinWidth = 30;
            this.colMeterId.Name = "colMeterId";
            this.colMeterId.Visible = true;
            this.colMeterId.VisibleIndex = 4;
            this.colMeterId.Width = 112;
            // 
            // colLocation
            // 
            this.colLocation.Caption = "Адрес";
            this.colLocation.FieldName = "location";
            this.colLocation.MinWidth = 30;
            this.colLocation.Name = "colLocation";
            this.colLocation.Visible = true;
            this.colLocation.VisibleIndex = 5;
            this.colLocation.Width = 112;
            // 
            // colServiceCo
            // 
            this.colServiceCo.Caption = "Обслуживающая";
            this.colServiceCo.FieldName = "serviceCo";
            this.colServiceCo.MinWidth = 30;
            this.colServiceCo.Name = "colServiceCo";
            this.colServiceCo.Visible = true;
            this.colServiceCo.VisibleIndex = 6;
            this.colServiceCo.Width = 112;
            // 
            // colResponsible
            // 
            this.colResponsible.Caption = "Ответственный";
            this.colResponsible.FieldName = "responsible";
            this.colResponsible.MinWidth = 30;
            this.colResponsible.Name = "colResponsible";
            this.colResponsible.Visible = true;
            this.colResponsible.VisibleIndex = 7;
            this.colResponsible.Width = 112;
            // 
            // colEngineer
            // 
            this.colEngineer.Caption = "Инженер";
            this.colEngineer.FieldName = "engineer";
            this.colEngineer.MinWidth = 30;
            this.colEngineer.Name = "colEngineer";
            this.colEngineer.Visible = true;
            this.colEngineer.VisibleIndex = 8;
            this.colEngineer.Width = 112;
            // 
            // colComment
            // 
            this.colComment.Caption = "Примечание";
            this.colComment.FieldName = "comment";
            this.colComment.MinWidth = 30;
            this.colComment.Name = "colComment";
            this.colComment.Visible = true;
            this.colComment.VisibleIndex = 9;
            this.colComment.Width = 112;
            // 
            // colProvider
            // 
            this.colProvider.Caption = "Снабжающая";
            this.colProvider.FieldName = "provider";
            this.colProvider.MinWidth = 30;
            this.colProvider.Name = "colProvider";
            this.colProvider.Visible = true;
            this.colProvider.VisibleIndex = 10;
            this.colProvider.Width = 112;
            // 
            // colNextVerifyDate
            // 
            this.colNextVerifyDate.Caption = "След. поверка";
            this.colNextVerifyDate.FieldName = "nextVerifyDate";
            this.colNextVerifyDate.MinWidth = 30;
            this.colNextVerifyDate.Name = "colNextVerifyDate";
            this.colNextVerifyDate.Visible = true;
            this.colNextVerifyDate.VisibleIndex = 11;
            this.colNextVerifyDate.Width = 112;
            // 
            // colUuCode
            // 
            this.colUuCode.Caption = "Код УУ";
            this.colUuCode.FieldName = "uuCode";
            this.colUuCode.MinWidth = 30;
            this.colUuCode.Name = "colUuCode";
            this.colUuCode.Visible = true;
            this.colUuCode.VisibleIndex = 12;
            this.colUuCode.Width = 112;
            // 
            // colClockDiff
            // 
            this.colClockDiff.Caption = "Разн. времени ";
            this.colClockDiff.FieldName = "ClockDiff";
            this.colClockDiff.MinWidth = 30;
            this.colClockDiff.Name = "colClockDiff";
            this.colClockDiff.ToolTip = "Разница времени прибора и компьютера, осуществляющего опрос (дн.чч:мм:cc)";
            this.colClockDiff.Visible = true;
            this.colClockDiff.VisibleIndex = 13;
            this.colClockDiff.Width = 112;
            // 
            // colMtrNT
            // 
            this.colMtrNT.Caption = "NT";
            this.colMtrNT.FieldName = "mtrNT";
            this.colMtrNT.MinWidth = 30;
            this.colMtrNT.Name = "colMtrNT";
            this.colMtrNT.ToolTip = "сетевой адрес прибора";
            this.colMtrNT.Visible = true;
            this.colMtrNT.VisibleIndex = 14;
            this.colMtrNT.Width = 112;
            // 
            // colConnType
            // 
            this.colConnType.Caption = "Подключение";
            this.colConnType.FieldName = "connType";
            this.colConnType.MinWidth = 30;
            this.colConnType.Name = "colConnType";
            this.colConnType.ToolTip = "Вид связи";
            this.colConnType.Visible = true;
            this.colConnType.VisibleIndex = 15;
            this.colConnType.Width = 112;
            // 
            // colConnAddress
            // 
            this.colConnAddress.Caption = "Адрес соединения";
            this.colConnAddress.CustomizationCaption = "Адрес подкл.";
            this.colConnAddress.FieldName = "connAddress";
            this.colConnAddress.MinWidth = 30;
            this.colConnAddress.Name = "colConnAddress";
            this.colConnAddress.ToolTip = "Адрес для удалённого подключения к прибору";
            this.colConnAddress.Visible = true;
            this.colConnAddress.VisibleIndex = 16;
            this.colConnAddress.Width = 112;
            // 
            // colPollInterval
            // 
            this.colPollInterval.Caption = "Период опроса";
            this.colPollInterval.FieldName = "pollInterval.Caption";
            this.colPollInterval.MinWidth = 30;
            this.colPollInterval.Name = "colPollInterval";
            this.colPollInterval.Visible = true;
            this.colPollInterval.VisibleIndex = 17;
            this.colPollInterval.Width = 112;
            // 
            // colReadSet
            // 
            this.colReadSet.Caption = "Набор данных";
            this.colReadSet.FieldName = "readSet";
            this.colReadSet.MinWidth = 30;
            this.colReadSet.Name = "colReadSet";
            this.colReadSet.ToolTip = "Набор данных, читающихся при каждом опросе";
            this.colReadSet.Visible = true;
            this.colReadSet.VisibleIndex = 18;
            this.colReadSet.Width = 112;
            // 
            // colLastollTime
            // 
            this.colLastollTime.Caption = "Посл. авто-опрос";
            this.colLastollTime.DisplayFormat.FormatString = "dd.MM.yyyy HH:mm";
            this.colLastollTime.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.colLastollTime.FieldName = "LastPoll.end";
            this.colLastollTime.MinWidth = 150;
            this.colLastollTime.Name = "colLastollTime";
            this.colLastollTime.ToolTip = "Время последнего успешного опроса узла в автоматическом режиме (опросы в ручном р" +
    "ежиме в данном поле не учитываются)";
            this.colLastollTime.Visible = true;
            this.colLastollTime.VisibleIndex = 19;
            this.colLastollTime.Width = 150;
            // 
            // colPollHealth
            // 
            this.colPollHealth.Caption = "Авт.опрос";
            this.colPollHealth.ColumnEdit = this.repositoryItemImageComboBoxPollHealth;
            this.colPollHealth.FieldName = "PollHealth";
            this.colPollHealth.MinWidth = 37;
            this.colPollHealth.Name = "colPollHealth";
            this.colPollHealth.ToolTip = "Состояние авто-опросов узла по раписанию";
            this.colPollHealth.Visible = true;
            this.colPollHealth.VisibleIndex = 20;
            this.colPollHealth.Width = 50; 
            // 
            // repositoryItemImageComboBoxPollHealth
            // 
            this.repositoryItemImageComboBoxPollHealth.AutoHeight = false;
            this.repositoryItemImageComboBoxPollHealth.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemImageComboBoxPollHealth.GlyphAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.repositoryItemImageComboBoxPollHealth.Name = "repositoryItemImageComboBoxPollHealth";
            this.repositoryItemImageComboBoxPollHealth.ReadOnly = true;
            this.repositoryItemImageComboBoxPollHealth.SmallImages = this.imageListTaskHealth;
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
            // toolTipController1
            // 
            this.toolTipController1.GetActiveObjectInfo += new DevExpress.Utils.ToolTipControllerGetActiveObjectInfoEventHandler(this.toolTipController1_GetActiveObjectInfo);
            // 
            // connectionBindingSource
            // 
            this.connectionBindingSource.DataSource = typeof(DbServices.Bus);
            // 
            // navBarLargeImageList
            // 
            this.navBarLargeImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("navBarLargeImageList.ImageStream")));
            this.navBarLargeImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.navBarLargeImageList.Images.SetKeyName(0, "archives.png");
            this.navBarLargeImageList.Images.SetKeyName(1, "calendar_view_month.png");
            this.navBarLargeImageList.Images.SetKeyName(2, "archive_hour.png");
            this.navBarLargeImageList.Images.SetKeyName(3, "error.png");
            this.navBarLargeImageList.Images.SetKeyName(4, "day.png");
            this.navBarLargeImageList.Images.SetKeyName(5, "month.png");
            this.navBarLargeImageList.Images.SetKeyName(6, "archive_ns.png");
            this.navBarLargeImageList.Images.SetKeyName(7, "archive_pwr.png");
            this.navBarLargeImageList.Images.SetKeyName(8, "archive_izm.png");
            // 
            // panelControl1
            // 
            this.panelControl1.Controls.Add(this.grid);
            this.panelControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelControl1.Location = new System.Drawing.Point(0, 61);
            this.panelControl1.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new System.Drawing.Size(1249, 726);
            this.panelControl1.TabIndex = 17;
            // 
            // imageListMeters
            // 
            this.imageListMeters.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListMeters.ImageStream")));
            this.imageListMeters.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListMeters.Images.SetKeyName(0, "СПГ741");
            this.imageListMeters.Images.SetKeyName(1, "СПГ742");
            this.imageListMeters.Images.SetKeyName(2, "СПГ761");
            this.imageListMeters.Images.SetKeyName(3, "СПГ761.1/2");
            this.imageListMeters.Images.SetKeyName(4, "СПГ762");
            this.imageListMeters.Images.SetKeyName(5, "СПГ762.1/2");
            this.imageListMeters.Images.SetKeyName(6, "СПГ763");
            this.imageListMeters.Images.SetKeyName(7, "СПГ763.1/2");
            this.imageListMeters.Images.SetKeyName(8, "СПТ941");
            this.imageListMeters.Images.SetKeyName(9, "СПТ941.10/11");
            this.imageListMeters.Images.SetKeyName(10, "СПТ942");
            this.imageListMeters.Images.SetKeyName(11, "СПТ943");
            this.imageListMeters.Images.SetKeyName(12, "СПТ961");
            this.imageListMeters.Images.SetKeyName(13, "СПТ961.1/2");
            this.imageListMeters.Images.SetKeyName(14, "СПТ961М");
            this.imageListMeters.Images.SetKeyName(15, "СПТ943rev3");
            this.imageListMeters.Images.SetKeyName(16, "СПТ961.1М/2М");
            // 
            // barSubItem3
            // 
            this.barSubItem3.Caption = "Справка: Пролог.NET";
            this.barSubItem3.Id = 2;
            this.barSubItem3.Name = "barSubItem3";
            // 
            // barButtonItem6
            // 
            this.barButtonItem6.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
            this.barButtonItem6.Caption = "view1";
            this.barButtonItem6.GroupIndex = 2;
            this.barButtonItem6.Id = 46;
            this.barButtonItem6.Name = "barButtonItem6";
            // 
            // popupMenuNode
            // 
            this.popupMenuNode.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonProperties),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.KeyTip, this.barButtonShowData, "", false, true, true, 0, null, DevExpress.XtraBars.BarItemPaintStyle.Standard, "", ""),
            new DevExpress.XtraBars.LinkPersistInfo(this.barLargeButtonReports),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemClientProps),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonPollNow, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonLiveTags),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonCommsLog),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSubItem2)});
            this.popupMenuNode.Manager = this.barManager;
            this.popupMenuNode.Name = "popupMenuNode";
            this.popupMenuNode.BeforePopup += new System.ComponentModel.CancelEventHandler(this.popupMenuNode_BeforePopup);
            // 
            // bar1
            // 
            this.bar1.BarName = "Custom 6";
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 2;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar1.Text = "Custom 6";
            // 
            // bar3
            // 
            this.bar3.BarName = "Custom 6";
            this.bar3.DockCol = 0;
            this.bar3.DockRow = 2;
            this.bar3.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar3.Text = "Custom 6";
            // 
            // popupMenuClient
            // 
            this.popupMenuClient.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemClientProps),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonDeleteClient),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonCreateNode, true)});
            this.popupMenuClient.Manager = this.barManager;
            this.popupMenuClient.Name = "popupMenuClient";
            // 
            // timerFormLife
            // 
            this.timerFormLife.Enabled = true;
            this.timerFormLife.Interval = 300;
            this.timerFormLife.Tick += new System.EventHandler(this.timerFormLife_Tick);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(1249, 787);
            this.Controls.Add(this.panelControl1);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("MainForm.IconOptions.Icon")));
            this.LookAndFeel.TouchUIMode = DevExpress.Utils.DefaultBoolean.False;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Пролог";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.Shown += new System.EventHandler(this.MainForm_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dockManager)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuViews)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuReports)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemEditSearch)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemSearchControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nodeBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nodesView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemImageComboBoxPollHealth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.connectionBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuNode)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuClient)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private DevExpress.XtraLayout.LayoutControl layoutControl1;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup1;
        private DevExpress.XtraBars.Docking.DockManager dockManager;
        private DevExpress.XtraBars.BarAndDockingController barAndDockingController;
        private DevExpress.XtraEditors.PanelControl panelControl1;
        private System.Windows.Forms.ImageList navBarSmallImageList;
        private System.Windows.Forms.ImageList navBarLargeImageList;
        private System.Windows.Forms.ImageList imageListMeters;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarManager barManager;
        private DevExpress.XtraBars.Bar barToolbox;
        private DevExpress.XtraBars.Bar barMainMenu;
        private DevExpress.XtraBars.BarSubItem barMenuFile;
        private DevExpress.XtraBars.BarSubItem barMenuHelp;
        private DevExpress.XtraBars.BarButtonItem barButtonHelpProlog;
        private DevExpress.XtraBars.BarButtonItem barButtonHelpAbout;
        private DevExpress.XtraBars.BarSubItem barSubItem3;
        private DevExpress.XtraBars.BarLargeButtonItem barLbManageADS;
        private DevExpress.XtraBars.BarButtonItem barButtonExit;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemEditSearch;
        private DevExpress.XtraBars.BarLargeButtonItem barLbReadDevice;
        private DevExpress.XtraBars.BarSubItem barMenuData;
        private DevExpress.XtraBars.BarButtonItem barButtonDatabaseImport;
        private DevExpress.XtraBars.BarButtonItem barButtonCreateNode;
        private DevExpress.XtraBars.BarButtonItem barButtonDeleteNode;
        private DevExpress.XtraBars.BarButtonItem barButtonDeleteAll;
        private DevExpress.XtraBars.BarLargeButtonItem barLBMonitor;
        private DevExpress.XtraBars.BarSubItem barMenuTools;
        private DevExpress.XtraBars.BarButtonItem barButtonPollNow;
        private DevExpress.XtraEditors.Repository.RepositoryItemSearchControl repositoryItemSearchControl1;
        private DevExpress.XtraBars.Bar bar2;
        private DevExpress.XtraBars.BarLargeButtonItem barButtonViews;
        private DevExpress.XtraBars.BarButtonItem barButtonItem6;
        private DevExpress.XtraBars.BarButtonItem barButtonItemTemplateManager;
        private DevExpress.XtraGrid.GridControl grid;
        public DevExpress.XtraGrid.Views.Grid.GridView nodesView;
        private System.Windows.Forms.BindingSource nodeBindingSource;
        private DevExpress.XtraBars.BarButtonItem barButtonItemCustomPropsEdit;
        private System.Windows.Forms.BindingSource connectionBindingSource;
        private DevExpress.XtraBars.BarButtonItem barButtonShowData;
        private DevExpress.XtraBars.BarButtonItem barButtonProperties;
        private DevExpress.XtraBars.PopupMenu popupMenuNode;
        private DevExpress.XtraBars.BarButtonItem barButtonLiveTags;
        private DevExpress.XtraBars.BarButtonItem barButtonCommMonitor;
        private DevExpress.XtraBars.Bar bar1;
        private DevExpress.XtraBars.Bar bar3;
        private DevExpress.XtraBars.BarButtonItem barButtonItemMassAddNodes;
        private DevExpress.XtraBars.PopupMenu popupMenuViews;
        private DevExpress.Utils.ToolTipController toolTipController1;
        private DevExpress.XtraBars.BarButtonItem barButtonCommsLog;
        private DevExpress.XtraBars.BarSubItem barSubItemNodeManagement;
        private DevExpress.XtraBars.PopupMenu popupMenuClient;
        private DevExpress.XtraBars.BarButtonItem barButtonCreateClient;
        private DevExpress.XtraBars.BarButtonItem barButtonDeleteClient;
        private DevExpress.XtraBars.BarButtonItem barButtonItemSaveLayout;
        private DevExpress.XtraBars.BarButtonItem barButtonItemRemoveLayout;
        private DevExpress.XtraBars.BarButtonItem barButtonItemClientsEditor;
        private DevExpress.XtraGrid.Columns.GridColumn colId;
        private DevExpress.XtraGrid.Columns.GridColumn colName;
        private DevExpress.XtraGrid.Columns.GridColumn colClient;
        private DevExpress.XtraGrid.Columns.GridColumn colMeter;
        private DevExpress.XtraGrid.Columns.GridColumn colMeterId;
        private DevExpress.XtraGrid.Columns.GridColumn colLocation;
        private DevExpress.XtraGrid.Columns.GridColumn colServiceCo;
        private DevExpress.XtraGrid.Columns.GridColumn colResponsible;
        private DevExpress.XtraGrid.Columns.GridColumn colEngineer;
        private DevExpress.XtraGrid.Columns.GridColumn colComment;
        private DevExpress.XtraGrid.Columns.GridColumn colProvider;
        private DevExpress.XtraGrid.Columns.GridColumn colNextVerifyDate;
        private DevExpress.XtraGrid.Columns.GridColumn colUuCode;
        private DevExpress.XtraGrid.Columns.GridColumn colClockDiff;
        private DevExpress.XtraGrid.Columns.GridColumn colMtrNT;
        private DevExpress.XtraGrid.Columns.GridColumn colConnType;
        private DevExpress.XtraGrid.Columns.GridColumn colConnAddress;
        private DevExpress.XtraGrid.Columns.GridColumn colPollInterval;
        private DevExpress.XtraGrid.Columns.GridColumn colReadSet;
        private DevExpress.XtraGrid.Columns.GridColumn colLastollTime;
        private DevExpress.XtraBars.BarLargeButtonItem barButtonTreeViewNodes;
        private System.Windows.Forms.Timer timerFormLife;
        private DevExpress.XtraBars.BarButtonItem barButtonItemClientProps;
        private DevExpress.XtraBars.BarButtonItem barButtonItemHelpFR;
        private DevExpress.XtraBars.BarSubItem barSubItem2;
        private DevExpress.XtraBars.BarButtonItem barButtonCheckUpdates;
        private DevExpress.XtraBars.BarLargeButtonItem barLargeButtonReports;
        private DevExpress.XtraBars.PopupMenu popupMenuReports;
        private DevExpress.XtraGrid.Columns.GridColumn colPollHealth;
        private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox repositoryItemImageComboBoxPollHealth;
        private System.Windows.Forms.ImageList imageListTaskHealth;
        private DevExpress.XtraBars.BarSubItem barSubItem1;
        private DevExpress.XtraBars.BarButtonItem barButtonShowLog;
        private DevExpress.XtraBars.BarButtonItem barButtonOpenDataFolder;
        private DevExpress.XtraBars.BarSubItem Системная;
        private DevExpress.XtraBars.BarCheckItem barCheckItemThemeSystem;
        private DevExpress.XtraBars.BarCheckItem barCheckItemThemeLight;
        private DevExpress.XtraBars.BarCheckItem barCheckItemThemeDark;
        private DevExpress.XtraBars.BarCheckItem barCheckItem3;
        private DevExpress.XtraBars.BarButtonItem barButtonItemOpenDb;
    }
}
