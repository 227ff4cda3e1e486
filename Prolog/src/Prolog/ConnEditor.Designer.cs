namespace Prolog
{
    partial class ConnEditor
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            DevExpress.XtraEditors.Controls.EditorButtonImageOptions editorButtonImageOptions1 = new DevExpress.XtraEditors.Controls.EditorButtonImageOptions();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject1 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject2 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject3 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject4 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.XtraEditors.Controls.EditorButtonImageOptions editorButtonImageOptions2 = new DevExpress.XtraEditors.Controls.EditorButtonImageOptions();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject5 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject6 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject7 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject8 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.XtraEditors.Controls.EditorButtonImageOptions editorButtonImageOptions3 = new DevExpress.XtraEditors.Controls.EditorButtonImageOptions();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConnEditor));
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject9 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject10 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject11 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject12 = new DevExpress.Utils.SerializableAppearanceObject();
            this.spinEditTimeout = new DevExpress.XtraEditors.SpinEdit();
            this.spinEditNT = new DevExpress.XtraEditors.SpinEdit();
            this.radioGroupConnType = new DevExpress.XtraEditors.RadioGroup();
            this.xtraTabControl = new DevExpress.XtraTab.XtraTabControl();
            this.xtraTabPageOffline = new DevExpress.XtraTab.XtraTabPage();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.xtraTabPageSerial = new DevExpress.XtraTab.XtraTabPage();
            this.layoutControl2 = new DevExpress.XtraLayout.LayoutControl();
            this.comboBoxBaudRate = new DevExpress.XtraEditors.ComboBoxEdit();
            this.portLookupEdit = new DevExpress.XtraEditors.LookUpEdit();
            this.layoutControlGroup1 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem4 = new DevExpress.XtraLayout.LayoutControlItem();
            this.emptySpaceItem4 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.layoutControlItem6 = new DevExpress.XtraLayout.LayoutControlItem();
            this.xtraTabPageModem = new DevExpress.XtraTab.XtraTabPage();
            this.dataLayoutControl1 = new DevExpress.XtraDataLayout.DataLayoutControl();
            this.checkedComboBoxEditModems = new DevExpress.XtraEditors.CheckedComboBoxEdit();
            this.lookUpEditPhoneNo = new DevExpress.XtraEditors.LookUpEdit();
            this.layoutControlGroup2 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem2 = new DevExpress.XtraLayout.LayoutControlItem();
            this.emptySpaceItem3 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.emptySpaceItem9 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.layoutControlItemModems = new DevExpress.XtraLayout.LayoutControlItem();
            this.emptySpaceItem5 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.xtraTabPageIP = new DevExpress.XtraTab.XtraTabPage();
            this.layoutControl3 = new DevExpress.XtraLayout.LayoutControl();
            this.lookupEditIPAddr = new DevExpress.XtraEditors.LookUpEdit();
            this.layoutControlGroup3 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.emptySpaceItem6 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.emptySpaceItem7 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.layoutControlItem3 = new DevExpress.XtraLayout.LayoutControlItem();
            this.xtraTabPageRadius = new DevExpress.XtraTab.XtraTabPage();
            this.layoutControl4 = new DevExpress.XtraLayout.LayoutControl();
            this.lookupEditRadAddr = new DevExpress.XtraEditors.LookUpEdit();
            this.textEditRadAdapterId = new DevExpress.XtraEditors.TextEdit();
            this.textEditRadPassword = new DevExpress.XtraEditors.TextEdit();
            this.numericUpDownRadPort = new System.Windows.Forms.NumericUpDown();
            this.textEditRadUsername = new DevExpress.XtraEditors.TextEdit();
            this.layoutControlGroup4 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem12 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem13 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem14 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem16 = new DevExpress.XtraLayout.LayoutControlItem();
            this.emptySpaceItem1 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.emptySpaceItem12 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.emptySpaceItem2 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.layoutControlItem5 = new DevExpress.XtraLayout.LayoutControlItem();
            this.emptySpaceItem8 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.spinEditLocalNT = new DevExpress.XtraEditors.SpinEdit();
            this.emptySpaceItem10 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.groupConn = new DevExpress.XtraEditors.GroupControl();
            this.groupBus = new DevExpress.XtraEditors.GroupControl();
            this.labelLocalNT = new DevExpress.XtraEditors.LabelControl();
            this.labelNT = new DevExpress.XtraEditors.LabelControl();
            this.buttonBusNodes = new DevExpress.XtraEditors.SimpleButton();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.numericUpDownIPPort = new DevExpress.XtraEditors.SpinEdit();
            this.layoutControlItem7 = new DevExpress.XtraLayout.LayoutControlItem();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditTimeout.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditNT.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radioGroupConnType.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl)).BeginInit();
            this.xtraTabControl.SuspendLayout();
            this.xtraTabPageOffline.SuspendLayout();
            this.xtraTabPageSerial.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl2)).BeginInit();
            this.layoutControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxBaudRate.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.portLookupEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem6)).BeginInit();
            this.xtraTabPageModem.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataLayoutControl1)).BeginInit();
            this.dataLayoutControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkedComboBoxEditModems.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lookUpEditPhoneNo.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem9)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemModems)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem5)).BeginInit();
            this.xtraTabPageIP.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl3)).BeginInit();
            this.layoutControl3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lookupEditIPAddr.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).BeginInit();
            this.xtraTabPageRadius.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl4)).BeginInit();
            this.layoutControl4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lookupEditRadAddr.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditRadAdapterId.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditRadPassword.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRadPort)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditRadUsername.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem12)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem13)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem14)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem16)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem12)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem8)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditLocalNT.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem10)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupConn)).BeginInit();
            this.groupConn.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupBus)).BeginInit();
            this.groupBus.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownIPPort.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem7)).BeginInit();
            this.SuspendLayout();
            // 
            // spinEditTimeout
            // 
            this.spinEditTimeout.EditValue = new decimal(new int[] { 2000, 0, 0, 0 });
            this.spinEditTimeout.Location = new System.Drawing.Point(138, 42);
            this.spinEditTimeout.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.spinEditTimeout.Name = "spinEditTimeout";
            this.spinEditTimeout.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo),
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Undo, "", -1, true, true, false, editorButtonImageOptions1, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject1, serializableAppearanceObject2, serializableAppearanceObject3, serializableAppearanceObject4, "Сброс в значение по умолчанию", null, null, DevExpress.Utils.ToolTipAnchor.Default)});
            this.spinEditTimeout.Properties.DisplayFormat.FormatString = "n0";
            this.spinEditTimeout.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.spinEditTimeout.Properties.EditFormat.FormatString = "0";
            this.spinEditTimeout.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.spinEditTimeout.Properties.Increment = new decimal(new int[] { 500, 0, 0, 0 });
            this.spinEditTimeout.Properties.IsFloatValue = false;
            this.spinEditTimeout.Properties.MaskSettings.Set("mask", "n0");
            this.spinEditTimeout.Properties.MaxValue = new decimal(new int[] { 60000, 0, 0, 0 });
            this.spinEditTimeout.Properties.MinValue = new decimal(new int[] { 2000, 0, 0, 0 });
            this.spinEditTimeout.Properties.NullText = "[по умолчанию]";
            this.spinEditTimeout.Size = new System.Drawing.Size(140, 20);
            this.spinEditTimeout.TabIndex = 36;
            this.spinEditTimeout.ToolTip = "Время ожидания ответа прибора (мс)";
            this.spinEditTimeout.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.spinEditTimeout_ButtonClick);
            // 
            // spinEditNT
            // 
            this.spinEditNT.EditValue = new decimal(new int[] { 0, 0, 0, 0 });
            this.spinEditNT.Location = new System.Drawing.Point(138, 81);
            this.spinEditNT.Margin = new System.Windows.Forms.Padding(14);
            this.spinEditNT.Name = "spinEditNT";
            this.spinEditNT.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.True;
            this.spinEditNT.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spinEditNT.Properties.DisplayFormat.FormatString = "#00";
            this.spinEditNT.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.spinEditNT.Properties.EditFormat.FormatString = "00";
            this.spinEditNT.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.spinEditNT.Properties.IsFloatValue = false;
            this.spinEditNT.Properties.MaskSettings.Set("mask", "#00");
            this.spinEditNT.Properties.MaxValue = new decimal(new int[] { 255, 0, 0, 0 });
            this.spinEditNT.Properties.NullText = "[не задан]";
            this.spinEditNT.Size = new System.Drawing.Size(140, 20);
            this.spinEditNT.TabIndex = 53;
            this.spinEditNT.ToolTip = "Сетевой адрес прибора";
            // 
            // radioGroupConnType
            // 
            this.radioGroupConnType.Location = new System.Drawing.Point(12, 42);
            this.radioGroupConnType.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.radioGroupConnType.Name = "radioGroupConnType";
            this.radioGroupConnType.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
            new DevExpress.XtraEditors.Controls.RadioGroupItem(null, "[Нет]"),
            new DevExpress.XtraEditors.Controls.RadioGroupItem("", "COM порт"),
            new DevExpress.XtraEditors.Controls.RadioGroupItem("Modem", "Модем"),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(null, "TCP"),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(null, "UDP"),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(null, "Радиус")});
            this.radioGroupConnType.Size = new System.Drawing.Size(559, 36);
            this.radioGroupConnType.TabIndex = 57;
            this.radioGroupConnType.SelectedIndexChanged += new System.EventHandler(this.radioGroupConnType_SelectedIndexChanged);
            // 
            // xtraTabControl
            // 
            this.xtraTabControl.Location = new System.Drawing.Point(12, 88);
            this.xtraTabControl.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.xtraTabControl.Name = "xtraTabControl";
            this.xtraTabControl.SelectedTabPage = this.xtraTabPageOffline;
            this.xtraTabControl.Size = new System.Drawing.Size(559, 182);
            this.xtraTabControl.TabIndex = 1;
            this.xtraTabControl.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.xtraTabPageOffline,
            this.xtraTabPageSerial,
            this.xtraTabPageModem,
            this.xtraTabPageIP,
            this.xtraTabPageRadius});
            // 
            // xtraTabPageOffline
            // 
            this.xtraTabPageOffline.Controls.Add(this.labelControl2);
            this.xtraTabPageOffline.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.xtraTabPageOffline.Name = "xtraTabPageOffline";
            this.xtraTabPageOffline.Size = new System.Drawing.Size(557, 157);
            this.xtraTabPageOffline.Text = "offline";
            // 
            // labelControl2
            // 
            this.labelControl2.Appearance.Options.UseTextOptions = true;
            this.labelControl2.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.labelControl2.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.labelControl2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelControl2.Location = new System.Drawing.Point(0, 0);
            this.labelControl2.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(557, 157);
            this.labelControl2.TabIndex = 0;
            this.labelControl2.Text = "Без удалённого доступа";
            // 
            // xtraTabPageSerial
            // 
            this.xtraTabPageSerial.Controls.Add(this.layoutControl2);
            this.xtraTabPageSerial.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.xtraTabPageSerial.Name = "xtraTabPageSerial";
            this.xtraTabPageSerial.Size = new System.Drawing.Size(557, 157);
            this.xtraTabPageSerial.Text = "COM";
            // 
            // layoutControl2
            // 
            this.layoutControl2.Controls.Add(this.comboBoxBaudRate);
            this.layoutControl2.Controls.Add(this.portLookupEdit);
            this.layoutControl2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutControl2.Location = new System.Drawing.Point(0, 0);
            this.layoutControl2.Name = "layoutControl2";
            this.layoutControl2.Root = this.layoutControlGroup1;
            this.layoutControl2.Size = new System.Drawing.Size(557, 157);
            this.layoutControl2.TabIndex = 34;
            this.layoutControl2.Text = "layoutControl2";
            // 
            // comboBoxBaudRate
            // 
            this.comboBoxBaudRate.Location = new System.Drawing.Point(94, 57);
            this.comboBoxBaudRate.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.comboBoxBaudRate.Name = "comboBoxBaudRate";
            this.comboBoxBaudRate.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboBoxBaudRate.Properties.DropDownRows = 10;
            this.comboBoxBaudRate.Properties.Items.AddRange(new object[] {
            "600",
            "1200",
            "2400",
            "4800",
            "9600",
            "19200",
            "38400",
            "57600",
            "115200"});
            this.comboBoxBaudRate.Size = new System.Drawing.Size(431, 20);
            this.comboBoxBaudRate.StyleController = this.layoutControl2;
            this.comboBoxBaudRate.TabIndex = 30;
            // 
            // portLookupEdit
            // 
            this.portLookupEdit.Location = new System.Drawing.Point(94, 33);
            this.portLookupEdit.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.portLookupEdit.Name = "portLookupEdit";
            this.portLookupEdit.Properties.AcceptEditorTextAsNewValue = DevExpress.Utils.DefaultBoolean.True;
            this.portLookupEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.portLookupEdit.Properties.Columns.AddRange(new DevExpress.XtraEditors.Controls.LookUpColumnInfo[] {
            new DevExpress.XtraEditors.Controls.LookUpColumnInfo("Port", "Порт", 100, DevExpress.Utils.FormatType.None, "", true, DevExpress.Utils.HorzAlignment.Default, DevExpress.Data.ColumnSortOrder.None, DevExpress.Utils.DefaultBoolean.Default),
            new DevExpress.XtraEditors.Controls.LookUpColumnInfo("Description", "Описание", 300, DevExpress.Utils.FormatType.None, "", true, DevExpress.Utils.HorzAlignment.Default, DevExpress.Data.ColumnSortOrder.None, DevExpress.Utils.DefaultBoolean.Default)});
            this.portLookupEdit.Properties.DropDownRows = 8;
            this.portLookupEdit.Properties.KeyMember = "Port";
            this.portLookupEdit.Properties.NullText = "";
            this.portLookupEdit.Properties.SearchMode = DevExpress.XtraEditors.Controls.SearchMode.OnlyInPopup;
            this.portLookupEdit.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.Standard;
            this.portLookupEdit.Properties.UseAdvancedMode = DevExpress.Utils.DefaultBoolean.False;
            this.portLookupEdit.Properties.UseDropDownRowsAsMaxCount = true;
            this.portLookupEdit.Size = new System.Drawing.Size(431, 20);
            this.portLookupEdit.StyleController = this.layoutControl2;
            this.portLookupEdit.TabIndex = 29;
            this.portLookupEdit.BeforePopup += new System.EventHandler(this.portLookupEdit_BeforePopup);
            this.portLookupEdit.EditValueChanged += new System.EventHandler(this.connectionAddressChanged);
            this.portLookupEdit.CustomDisplayText += new DevExpress.XtraEditors.Controls.CustomDisplayTextEventHandler(this.portLookupEdit_CustomDisplayText);
            // 
            // layoutControlGroup1
            // 
            this.layoutControlGroup1.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.layoutControlGroup1.GroupBordersVisible = false;
            this.layoutControlGroup1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem4,
            this.emptySpaceItem4,
            this.layoutControlItem6});
            this.layoutControlGroup1.Name = "Root";
            this.layoutControlGroup1.Padding = new DevExpress.XtraLayout.Utils.Padding(30, 30, 31, 31);
            this.layoutControlGroup1.Size = new System.Drawing.Size(557, 157);
            this.layoutControlGroup1.TextVisible = false;
            // 
            // layoutControlItem4
            // 
            this.layoutControlItem4.Control = this.portLookupEdit;
            this.layoutControlItem4.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem4.Name = "layoutControlItem1";
            this.layoutControlItem4.Size = new System.Drawing.Size(497, 24);
            this.layoutControlItem4.Text = "COM порт";
            this.layoutControlItem4.TextSize = new System.Drawing.Size(50, 13);
            // 
            // emptySpaceItem4
            // 
            this.emptySpaceItem4.AllowHotTrack = false;
            this.emptySpaceItem4.Location = new System.Drawing.Point(0, 48);
            this.emptySpaceItem4.Name = "emptySpaceItem1";
            this.emptySpaceItem4.Size = new System.Drawing.Size(497, 47);
            this.emptySpaceItem4.TextSize = new System.Drawing.Size(0, 0);
            // 
            // layoutControlItem6
            // 
            this.layoutControlItem6.Control = this.comboBoxBaudRate;
            this.layoutControlItem6.Location = new System.Drawing.Point(0, 24);
            this.layoutControlItem6.Name = "layoutControlItem2";
            this.layoutControlItem6.Size = new System.Drawing.Size(497, 24);
            this.layoutControlItem6.Text = "Скорость";
            this.layoutControlItem6.TextSize = new System.Drawing.Size(50, 13);
            // 
            // xtraTabPageModem
            // 
            this.xtraTabPageModem.Controls.Add(this.dataLayoutControl1);
            this.xtraTabPageModem.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.xtraTabPageModem.Name = "xtraTabPageModem";
            this.xtraTabPageModem.Size = new System.Drawing.Size(557, 157);
            this.xtraTabPageModem.Text = "модем";
            // 
            // dataLayoutControl1
            // 
            this.dataLayoutControl1.Controls.Add(this.checkedComboBoxEditModems);
            this.dataLayoutControl1.Controls.Add(this.lookUpEditPhoneNo);
            this.dataLayoutControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataLayoutControl1.Location = new System.Drawing.Point(0, 0);
            this.dataLayoutControl1.Name = "dataLayoutControl1";
            this.dataLayoutControl1.Root = this.layoutControlGroup2;
            this.dataLayoutControl1.Size = new System.Drawing.Size(557, 157);
            this.dataLayoutControl1.TabIndex = 21;
            this.dataLayoutControl1.Text = "dataLayoutControl1";
            // 
            // checkedComboBoxEditModems
            // 
            this.checkedComboBoxEditModems.Location = new System.Drawing.Point(128, 86);
            this.checkedComboBoxEditModems.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.checkedComboBoxEditModems.Name = "checkedComboBoxEditModems";
            this.checkedComboBoxEditModems.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.checkedComboBoxEditModems.Properties.NullText = "[Любой]";
            this.checkedComboBoxEditModems.Properties.SelectAllItemCaption = "(Отметить все)";
            this.checkedComboBoxEditModems.Size = new System.Drawing.Size(397, 20);
            this.checkedComboBoxEditModems.StyleController = this.dataLayoutControl1;
            this.checkedComboBoxEditModems.TabIndex = 21;
            this.checkedComboBoxEditModems.ToolTip = "Модемы, используемые при опросе узла";
            this.checkedComboBoxEditModems.CustomDisplayText += new DevExpress.XtraEditors.Controls.CustomDisplayTextEventHandler(this.checkedComboBoxEditModems_CustomDisplayText);
            // 
            // lookUpEditPhoneNo
            // 
            this.lookUpEditPhoneNo.Location = new System.Drawing.Point(128, 52);
            this.lookUpEditPhoneNo.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.lookUpEditPhoneNo.Name = "lookUpEditPhoneNo";
            this.lookUpEditPhoneNo.Properties.AcceptEditorTextAsNewValue = DevExpress.Utils.DefaultBoolean.True;
            this.lookUpEditPhoneNo.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.lookUpEditPhoneNo.Properties.DropDownRows = 12;
            this.lookUpEditPhoneNo.Properties.ImmediatePopup = true;
            this.lookUpEditPhoneNo.Properties.NullText = "";
            this.lookUpEditPhoneNo.Properties.PopupFilterMode = DevExpress.XtraEditors.PopupFilterMode.StartsWith;
            this.lookUpEditPhoneNo.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.Standard;
            this.lookUpEditPhoneNo.Properties.UseDropDownRowsAsMaxCount = true;
            this.lookUpEditPhoneNo.Size = new System.Drawing.Size(397, 20);
            this.lookUpEditPhoneNo.StyleController = this.dataLayoutControl1;
            this.lookUpEditPhoneNo.TabIndex = 20;
            this.lookUpEditPhoneNo.EditValueChanged += new System.EventHandler(this.connectionAddressChanged);
            // 
            // layoutControlGroup2
            // 
            this.layoutControlGroup2.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.layoutControlGroup2.GroupBordersVisible = false;
            this.layoutControlGroup2.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem2,
            this.emptySpaceItem3,
            this.emptySpaceItem9,
            this.layoutControlItemModems,
            this.emptySpaceItem5});
            this.layoutControlGroup2.Name = "Root";
            this.layoutControlGroup2.Padding = new DevExpress.XtraLayout.Utils.Padding(30, 30, 31, 31);
            this.layoutControlGroup2.Size = new System.Drawing.Size(557, 157);
            this.layoutControlGroup2.TextVisible = false;
            // 
            // layoutControlItem2
            // 
            this.layoutControlItem2.Control = this.lookUpEditPhoneNo;
            this.layoutControlItem2.Location = new System.Drawing.Point(0, 19);
            this.layoutControlItem2.Name = "layoutControlItem2";
            this.layoutControlItem2.Size = new System.Drawing.Size(497, 24);
            this.layoutControlItem2.Text = "Номер телефона";
            this.layoutControlItem2.TextSize = new System.Drawing.Size(84, 13);
            // 
            // emptySpaceItem3
            // 
            this.emptySpaceItem3.AllowHotTrack = false;
            this.emptySpaceItem3.Location = new System.Drawing.Point(0, 0);
            this.emptySpaceItem3.Name = "emptySpaceItem3";
            this.emptySpaceItem3.Size = new System.Drawing.Size(497, 19);
            this.emptySpaceItem3.TextSize = new System.Drawing.Size(0, 0);
            // 
            // emptySpaceItem9
            // 
            this.emptySpaceItem9.AllowHotTrack = false;
            this.emptySpaceItem9.Location = new System.Drawing.Point(0, 77);
            this.emptySpaceItem9.Name = "emptySpaceItem9";
            this.emptySpaceItem9.Size = new System.Drawing.Size(497, 18);
            this.emptySpaceItem9.TextSize = new System.Drawing.Size(0, 0);
            // 
            // layoutControlItemModems
            // 
            this.layoutControlItemModems.Control = this.checkedComboBoxEditModems;
            this.layoutControlItemModems.Location = new System.Drawing.Point(0, 53);
            this.layoutControlItemModems.Name = "layoutControlItemModems";
            this.layoutControlItemModems.Size = new System.Drawing.Size(497, 24);
            this.layoutControlItemModems.Text = "Модем";
            this.layoutControlItemModems.TextSize = new System.Drawing.Size(84, 13);
            // 
            // emptySpaceItem5
            // 
            this.emptySpaceItem5.AllowHotTrack = false;
            this.emptySpaceItem5.Location = new System.Drawing.Point(0, 43);
            this.emptySpaceItem5.Name = "emptySpaceItem5";
            this.emptySpaceItem5.Size = new System.Drawing.Size(497, 10);
            this.emptySpaceItem5.TextSize = new System.Drawing.Size(0, 0);
            // 
            // xtraTabPageIP
            // 
            this.xtraTabPageIP.Controls.Add(this.layoutControl3);
            this.xtraTabPageIP.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.xtraTabPageIP.Name = "xtraTabPageIP";
            this.xtraTabPageIP.Size = new System.Drawing.Size(557, 157);
            this.xtraTabPageIP.Text = "TCP/UDP";
            // 
            // layoutControl3
            // 
            this.layoutControl3.Controls.Add(this.numericUpDownIPPort);
            this.layoutControl3.Controls.Add(this.lookupEditIPAddr);
            this.layoutControl3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutControl3.Location = new System.Drawing.Point(0, 0);
            this.layoutControl3.Name = "layoutControl3";
            this.layoutControl3.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new System.Drawing.Rectangle(889, 0, 650, 400);
            this.layoutControl3.Root = this.layoutControlGroup3;
            this.layoutControl3.Size = new System.Drawing.Size(557, 157);
            this.layoutControl3.TabIndex = 14;
            this.layoutControl3.Text = "layoutControl3";
            // 
            // lookupEditIPAddr
            // 
            this.lookupEditIPAddr.Location = new System.Drawing.Point(119, 33);
            this.lookupEditIPAddr.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.lookupEditIPAddr.Name = "lookupEditIPAddr";
            this.lookupEditIPAddr.Properties.AcceptEditorTextAsNewValue = DevExpress.Utils.DefaultBoolean.True;
            this.lookupEditIPAddr.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.lookupEditIPAddr.Properties.DropDownRows = 12;
            this.lookupEditIPAddr.Properties.NullText = "";
            this.lookupEditIPAddr.Properties.SearchMode = DevExpress.XtraEditors.Controls.SearchMode.AutoSuggest;
            this.lookupEditIPAddr.Properties.UseDropDownRowsAsMaxCount = true;
            this.lookupEditIPAddr.Size = new System.Drawing.Size(406, 20);
            this.lookupEditIPAddr.StyleController = this.layoutControl3;
            this.lookupEditIPAddr.TabIndex = 22;
            this.lookupEditIPAddr.EditValueChanged += new System.EventHandler(this.connectionAddressChanged);
            // 
            // layoutControlGroup3
            // 
            this.layoutControlGroup3.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.layoutControlGroup3.GroupBordersVisible = false;
            this.layoutControlGroup3.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.emptySpaceItem6,
            this.emptySpaceItem7,
            this.layoutControlItem3,
            this.layoutControlItem7});
            this.layoutControlGroup3.Name = "Root";
            this.layoutControlGroup3.Padding = new DevExpress.XtraLayout.Utils.Padding(30, 30, 31, 31);
            this.layoutControlGroup3.Size = new System.Drawing.Size(557, 157);
            this.layoutControlGroup3.TextVisible = false;
            // 
            // emptySpaceItem6
            // 
            this.emptySpaceItem6.AllowHotTrack = false;
            this.emptySpaceItem6.Location = new System.Drawing.Point(248, 24);
            this.emptySpaceItem6.Name = "emptySpaceItem2";
            this.emptySpaceItem6.Size = new System.Drawing.Size(249, 24);
            this.emptySpaceItem6.TextSize = new System.Drawing.Size(0, 0);
            // 
            // emptySpaceItem7
            // 
            this.emptySpaceItem7.AllowHotTrack = false;
            this.emptySpaceItem7.Location = new System.Drawing.Point(0, 48);
            this.emptySpaceItem7.Name = "emptySpaceItem3";
            this.emptySpaceItem7.Size = new System.Drawing.Size(497, 47);
            this.emptySpaceItem7.TextSize = new System.Drawing.Size(0, 0);
            // 
            // layoutControlItem3
            // 
            this.layoutControlItem3.Control = this.lookupEditIPAddr;
            this.layoutControlItem3.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem3.Name = "layoutControlItem3";
            this.layoutControlItem3.Size = new System.Drawing.Size(497, 24);
            this.layoutControlItem3.Text = "Адрес сервера";
            this.layoutControlItem3.TextSize = new System.Drawing.Size(75, 13);
            // 
            // xtraTabPageRadius
            // 
            this.xtraTabPageRadius.Controls.Add(this.layoutControl4);
            this.xtraTabPageRadius.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.xtraTabPageRadius.Name = "xtraTabPageRadius";
            this.xtraTabPageRadius.Size = new System.Drawing.Size(557, 157);
            this.xtraTabPageRadius.Text = "Радиус";
            // 
            // layoutControl4
            // 
            this.layoutControl4.Controls.Add(this.lookupEditRadAddr);
            this.layoutControl4.Controls.Add(this.textEditRadAdapterId);
            this.layoutControl4.Controls.Add(this.textEditRadPassword);
            this.layoutControl4.Controls.Add(this.numericUpDownRadPort);
            this.layoutControl4.Controls.Add(this.textEditRadUsername);
            this.layoutControl4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutControl4.Location = new System.Drawing.Point(0, 0);
            this.layoutControl4.Name = "layoutControl4";
            this.layoutControl4.Root = this.layoutControlGroup4;
            this.layoutControl4.Size = new System.Drawing.Size(557, 157);
            this.layoutControl4.TabIndex = 40;
            this.layoutControl4.Text = "layoutControl4";
            // 
            // lookupEditRadAddr
            // 
            this.lookupEditRadAddr.Location = new System.Drawing.Point(119, 33);
            this.lookupEditRadAddr.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.lookupEditRadAddr.Name = "lookupEditRadAddr";
            this.lookupEditRadAddr.Properties.AcceptEditorTextAsNewValue = DevExpress.Utils.DefaultBoolean.True;
            this.lookupEditRadAddr.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.lookupEditRadAddr.Properties.DropDownRows = 12;
            this.lookupEditRadAddr.Properties.NullText = "";
            this.lookupEditRadAddr.Properties.SearchMode = DevExpress.XtraEditors.Controls.SearchMode.AutoSearch;
            this.lookupEditRadAddr.Properties.UseDropDownRowsAsMaxCount = true;
            this.lookupEditRadAddr.Size = new System.Drawing.Size(166, 20);
            this.lookupEditRadAddr.StyleController = this.layoutControl4;
            this.lookupEditRadAddr.TabIndex = 34;
            this.lookupEditRadAddr.EditValueChanged += new System.EventHandler(this.connectionAddressChanged);
            // 
            // textEditRadAdapterId
            // 
            this.textEditRadAdapterId.Location = new System.Drawing.Point(119, 104);
            this.textEditRadAdapterId.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.textEditRadAdapterId.Name = "textEditRadAdapterId";
            this.textEditRadAdapterId.Size = new System.Drawing.Size(166, 20);
            this.textEditRadAdapterId.StyleController = this.layoutControl4;
            this.textEditRadAdapterId.TabIndex = 33;
            this.textEditRadAdapterId.ToolTip = "Идентификатор адаптера на сервере \"Радиус\"";
            this.textEditRadAdapterId.EditValueChanged += new System.EventHandler(this.connectionAddressChanged);
            // 
            // textEditRadPassword
            // 
            this.textEditRadPassword.Location = new System.Drawing.Point(407, 57);
            this.textEditRadPassword.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.textEditRadPassword.Name = "textEditRadPassword";
            this.textEditRadPassword.Size = new System.Drawing.Size(118, 20);
            this.textEditRadPassword.StyleController = this.layoutControl4;
            this.textEditRadPassword.TabIndex = 31;
            // 
            // numericUpDownRadPort
            // 
            this.numericUpDownRadPort.Location = new System.Drawing.Point(407, 33);
            this.numericUpDownRadPort.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.numericUpDownRadPort.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            this.numericUpDownRadPort.Name = "numericUpDownRadPort";
            this.numericUpDownRadPort.Size = new System.Drawing.Size(118, 21);
            this.numericUpDownRadPort.TabIndex = 29;
            this.numericUpDownRadPort.Value = new decimal(new int[] { 9000, 0, 0, 0 });
            this.numericUpDownRadPort.ValueChanged += new System.EventHandler(this.connectionAddressChanged);
            // 
            // textEditRadUsername
            // 
            this.textEditRadUsername.Location = new System.Drawing.Point(119, 57);
            this.textEditRadUsername.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.textEditRadUsername.Name = "textEditRadUsername";
            this.textEditRadUsername.Size = new System.Drawing.Size(166, 20);
            this.textEditRadUsername.StyleController = this.layoutControl4;
            this.textEditRadUsername.TabIndex = 30;
            this.textEditRadUsername.EditValueChanged += new System.EventHandler(this.connectionAddressChanged);
            // 
            // layoutControlGroup4
            // 
            this.layoutControlGroup4.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.layoutControlGroup4.GroupBordersVisible = false;
            this.layoutControlGroup4.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem12,
            this.layoutControlItem13,
            this.layoutControlItem14,
            this.layoutControlItem16,
            this.emptySpaceItem1,
            this.emptySpaceItem12,
            this.emptySpaceItem2,
            this.layoutControlItem5,
            this.emptySpaceItem8});
            this.layoutControlGroup4.Name = "Root";
            this.layoutControlGroup4.Padding = new DevExpress.XtraLayout.Utils.Padding(30, 30, 31, 31);
            this.layoutControlGroup4.Size = new System.Drawing.Size(557, 157);
            this.layoutControlGroup4.TextVisible = false;
            // 
            // layoutControlItem12
            // 
            this.layoutControlItem12.Control = this.numericUpDownRadPort;
            this.layoutControlItem12.Location = new System.Drawing.Point(288, 0);
            this.layoutControlItem12.Name = "layoutControlItem2";
            this.layoutControlItem12.Size = new System.Drawing.Size(209, 24);
            this.layoutControlItem12.Text = "Порт";
            this.layoutControlItem12.TextSize = new System.Drawing.Size(75, 13);
            // 
            // layoutControlItem13
            // 
            this.layoutControlItem13.Control = this.textEditRadUsername;
            this.layoutControlItem13.Location = new System.Drawing.Point(0, 24);
            this.layoutControlItem13.Name = "layoutControlItem3";
            this.layoutControlItem13.Size = new System.Drawing.Size(257, 24);
            this.layoutControlItem13.Text = "Пользователь";
            this.layoutControlItem13.TextSize = new System.Drawing.Size(75, 13);
            // 
            // layoutControlItem14
            // 
            this.layoutControlItem14.Control = this.textEditRadPassword;
            this.layoutControlItem14.Location = new System.Drawing.Point(288, 24);
            this.layoutControlItem14.Name = "layoutControlItem4";
            this.layoutControlItem14.Size = new System.Drawing.Size(209, 24);
            this.layoutControlItem14.Text = "Пароль";
            this.layoutControlItem14.TextSize = new System.Drawing.Size(75, 13);
            // 
            // layoutControlItem16
            // 
            this.layoutControlItem16.Control = this.textEditRadAdapterId;
            this.layoutControlItem16.Location = new System.Drawing.Point(0, 71);
            this.layoutControlItem16.Name = "layoutControlItem6";
            this.layoutControlItem16.Size = new System.Drawing.Size(257, 24);
            this.layoutControlItem16.Text = "Ид. адаптера";
            this.layoutControlItem16.TextSize = new System.Drawing.Size(75, 13);
            // 
            // emptySpaceItem1
            // 
            this.emptySpaceItem1.AllowHotTrack = false;
            this.emptySpaceItem1.Location = new System.Drawing.Point(257, 71);
            this.emptySpaceItem1.Name = "emptySpaceItem1";
            this.emptySpaceItem1.Size = new System.Drawing.Size(240, 24);
            this.emptySpaceItem1.TextSize = new System.Drawing.Size(0, 0);
            // 
            // emptySpaceItem12
            // 
            this.emptySpaceItem12.AllowHotTrack = false;
            this.emptySpaceItem12.Location = new System.Drawing.Point(257, 24);
            this.emptySpaceItem12.Name = "emptySpaceItem12";
            this.emptySpaceItem12.Size = new System.Drawing.Size(31, 24);
            this.emptySpaceItem12.TextSize = new System.Drawing.Size(0, 0);
            // 
            // emptySpaceItem2
            // 
            this.emptySpaceItem2.AllowHotTrack = false;
            this.emptySpaceItem2.Location = new System.Drawing.Point(0, 48);
            this.emptySpaceItem2.MaxSize = new System.Drawing.Size(0, 23);
            this.emptySpaceItem2.MinSize = new System.Drawing.Size(15, 23);
            this.emptySpaceItem2.Name = "emptySpaceItem2";
            this.emptySpaceItem2.Size = new System.Drawing.Size(497, 23);
            this.emptySpaceItem2.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.emptySpaceItem2.TextSize = new System.Drawing.Size(0, 0);
            // 
            // layoutControlItem5
            // 
            this.layoutControlItem5.Control = this.lookupEditRadAddr;
            this.layoutControlItem5.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem5.Name = "layoutControlItem5";
            this.layoutControlItem5.Size = new System.Drawing.Size(257, 24);
            this.layoutControlItem5.Text = "Адрес сервера";
            this.layoutControlItem5.TextSize = new System.Drawing.Size(75, 13);
            // 
            // emptySpaceItem8
            // 
            this.emptySpaceItem8.AllowHotTrack = false;
            this.emptySpaceItem8.Location = new System.Drawing.Point(257, 0);
            this.emptySpaceItem8.Name = "emptySpaceItem8";
            this.emptySpaceItem8.Size = new System.Drawing.Size(31, 24);
            this.emptySpaceItem8.TextSize = new System.Drawing.Size(0, 0);
            // 
            // spinEditLocalNT
            // 
            this.spinEditLocalNT.EditValue = new decimal(new int[] { 0, 0, 0, 0 });
            this.spinEditLocalNT.Location = new System.Drawing.Point(429, 81);
            this.spinEditLocalNT.Name = "spinEditLocalNT";
            this.spinEditLocalNT.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.True;
            editorButtonImageOptions3.Image = ((System.Drawing.Image)(resources.GetObject("editorButtonImageOptions4.Image")));
            this.spinEditLocalNT.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo),
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Clear, "", -1, true, true, false, editorButtonImageOptions2, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject5, serializableAppearanceObject6, serializableAppearanceObject7, serializableAppearanceObject8, "Не использовать локальный адрес", null, null, DevExpress.Utils.ToolTipAnchor.Default),
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph, "", -1, true, true, false, editorButtonImageOptions3, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject9, serializableAppearanceObject10, serializableAppearanceObject11, serializableAppearanceObject12, "Справка по назначению адресов в СПСети", null, null, DevExpress.Utils.ToolTipAnchor.Default)});
            this.spinEditLocalNT.Properties.DisplayFormat.FormatString = "#00";
            this.spinEditLocalNT.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.spinEditLocalNT.Properties.EditFormat.FormatString = "00";
            this.spinEditLocalNT.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.spinEditLocalNT.Properties.IsFloatValue = false;
            this.spinEditLocalNT.Properties.MaskSettings.Set("mask", "#00");
            this.spinEditLocalNT.Properties.MaxValue = new decimal(new int[] { 255, 0, 0, 0 });
            this.spinEditLocalNT.Properties.NullText = "[не использовать]";
            this.spinEditLocalNT.Size = new System.Drawing.Size(109, 20);
            this.spinEditLocalNT.TabIndex = 59;
            this.spinEditLocalNT.ToolTip = "Локальный сетевой адрес (компьютера) в СПСети, назначается только при при прямом доступе к магистрали без маркерного цикла";
            this.spinEditLocalNT.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.spinEditLocalNT_ButtonClick);
            this.spinEditLocalNT.Spin += new DevExpress.XtraEditors.Controls.SpinEventHandler(this.spinEditLocalNT_Spin);
            // 
            // emptySpaceItem10
            // 
            this.emptySpaceItem10.AllowHotTrack = false;
            this.emptySpaceItem10.Location = new System.Drawing.Point(0, 120);
            this.emptySpaceItem10.Name = "emptySpaceItem10";
            this.emptySpaceItem10.Size = new System.Drawing.Size(591, 41);
            this.emptySpaceItem10.TextSize = new System.Drawing.Size(0, 0);
            // 
            // groupConn
            // 
            this.groupConn.Controls.Add(this.xtraTabControl);
            this.groupConn.Controls.Add(this.radioGroupConnType);
            this.groupConn.Location = new System.Drawing.Point(4, 5);
            this.groupConn.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.groupConn.Name = "groupConn";
            this.groupConn.Size = new System.Drawing.Size(586, 288);
            this.groupConn.TabIndex = 59;
            this.groupConn.Text = "Соединение";
            // 
            // groupBus
            // 
            this.groupBus.Controls.Add(this.labelLocalNT);
            this.groupBus.Controls.Add(this.labelNT);
            this.groupBus.Controls.Add(this.buttonBusNodes);
            this.groupBus.Controls.Add(this.labelControl1);
            this.groupBus.Controls.Add(this.spinEditTimeout);
            this.groupBus.Controls.Add(this.spinEditLocalNT);
            this.groupBus.Controls.Add(this.spinEditNT);
            this.groupBus.Location = new System.Drawing.Point(4, 303);
            this.groupBus.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.groupBus.Name = "groupBus";
            this.groupBus.Size = new System.Drawing.Size(586, 118);
            this.groupBus.TabIndex = 0;
            this.groupBus.Text = "Магистраль";
            // 
            // labelLocalNT
            // 
            this.labelLocalNT.Location = new System.Drawing.Point(319, 84);
            this.labelLocalNT.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.labelLocalNT.Name = "labelLocalNT";
            this.labelLocalNT.Size = new System.Drawing.Size(97, 13);
            this.labelLocalNT.TabIndex = 63;
            this.labelLocalNT.Text = "Адрес компьютера";
            // 
            // labelNT
            // 
            this.labelNT.Location = new System.Drawing.Point(54, 84);
            this.labelNT.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.labelNT.Name = "labelNT";
            this.labelNT.Size = new System.Drawing.Size(76, 13);
            this.labelNT.TabIndex = 62;
            this.labelNT.Text = "Адрес прибора";
            // 
            // buttonBusNodes
            // 
            this.buttonBusNodes.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("buttonBusNodes.ImageOptions.Image")));
            this.buttonBusNodes.Location = new System.Drawing.Point(319, 35);
            this.buttonBusNodes.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.buttonBusNodes.Name = "buttonBusNodes";
            this.buttonBusNodes.Size = new System.Drawing.Size(219, 33);
            this.buttonBusNodes.TabIndex = 64;
            this.buttonBusNodes.Text = "Конфигурация магистрали";
            this.buttonBusNodes.ToolTip = "Список узлов, использующих  данное соединение";
            this.buttonBusNodes.Click += new System.EventHandler(this.buttonBusNodes_Click);
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(70, 45);
            this.labelControl1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(60, 13);
            this.labelControl1.TabIndex = 37;
            this.labelControl1.Text = "Таймаут, мс";
            // 
            // numericUpDownIPPort
            // 
            this.numericUpDownIPPort.EditValue = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDownIPPort.Location = new System.Drawing.Point(119, 57);
            this.numericUpDownIPPort.Name = "numericUpDownIPPort";
            this.numericUpDownIPPort.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.numericUpDownIPPort.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.numericUpDownIPPort.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.numericUpDownIPPort.Properties.MaskSettings.Set("mask", "d");
            this.numericUpDownIPPort.Properties.MaxValue = new decimal(new int[] { 65535, 0, 0, 0 });
            this.numericUpDownIPPort.Size = new System.Drawing.Size(157, 20);
            this.numericUpDownIPPort.StyleController = this.layoutControl3;
            this.numericUpDownIPPort.TabIndex = 23;
            this.numericUpDownIPPort.EditValueChanged += new System.EventHandler(this.connectionAddressChanged);
            // 
            // layoutControlItem7
            // 
            this.layoutControlItem7.Control = this.numericUpDownIPPort;
            this.layoutControlItem7.Location = new System.Drawing.Point(0, 24);
            this.layoutControlItem7.Name = "layoutControlItem7";
            this.layoutControlItem7.Size = new System.Drawing.Size(248, 24);
            this.layoutControlItem7.Text = "Порт";
            this.layoutControlItem7.TextSize = new System.Drawing.Size(75, 13);
            // 
            // ConnEditor
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.groupBus);
            this.Controls.Add(this.groupConn);
            this.Margin = new System.Windows.Forms.Padding(6);
            this.Name = "ConnEditor";
            this.Size = new System.Drawing.Size(594, 426);
            ((System.ComponentModel.ISupportInitialize)(this.spinEditTimeout.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditNT.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radioGroupConnType.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl)).EndInit();
            this.xtraTabControl.ResumeLayout(false);
            this.xtraTabPageOffline.ResumeLayout(false);
            this.xtraTabPageSerial.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl2)).EndInit();
            this.layoutControl2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxBaudRate.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.portLookupEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem6)).EndInit();
            this.xtraTabPageModem.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataLayoutControl1)).EndInit();
            this.dataLayoutControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.checkedComboBoxEditModems.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lookUpEditPhoneNo.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem9)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemModems)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem5)).EndInit();
            this.xtraTabPageIP.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl3)).EndInit();
            this.layoutControl3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.lookupEditIPAddr.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).EndInit();
            this.xtraTabPageRadius.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl4)).EndInit();
            this.layoutControl4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.lookupEditRadAddr.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditRadAdapterId.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditRadPassword.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRadPort)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditRadUsername.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem12)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem13)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem14)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem16)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem12)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem8)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditLocalNT.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem10)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupConn)).EndInit();
            this.groupConn.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.groupBus)).EndInit();
            this.groupBus.ResumeLayout(false);
            this.groupBus.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownIPPort.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem7)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraEditors.SpinEdit spinEditTimeout;
        private DevExpress.XtraTab.XtraTabControl xtraTabControl;
        private DevExpress.XtraTab.XtraTabPage xtraTabPageSerial;
        private DevExpress.XtraTab.XtraTabPage xtraTabPageModem;
        private DevExpress.XtraTab.XtraTabPage xtraTabPageIP;
        private DevExpress.XtraTab.XtraTabPage xtraTabPageRadius;
        private DevExpress.XtraLayout.LayoutControl layoutControl2;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxBaudRate;
        private DevExpress.XtraEditors.LookUpEdit portLookupEdit;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem4;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem4;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem6;
        private DevExpress.XtraDataLayout.DataLayoutControl dataLayoutControl1;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup2;
        private DevExpress.XtraLayout.LayoutControl layoutControl3;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup3;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem6;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem7;
        private DevExpress.XtraLayout.LayoutControl layoutControl4;
        private DevExpress.XtraEditors.TextEdit textEditRadAdapterId;
        private DevExpress.XtraEditors.TextEdit textEditRadPassword;
        private System.Windows.Forms.NumericUpDown numericUpDownRadPort;
        private DevExpress.XtraEditors.TextEdit textEditRadUsername;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup4;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem12;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem13;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem14;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem16;
        private DevExpress.XtraEditors.SpinEdit spinEditNT;
        private DevExpress.XtraEditors.RadioGroup radioGroupConnType;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem2;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem1;
        private DevExpress.XtraEditors.SpinEdit spinEditLocalNT;
        private DevExpress.XtraTab.XtraTabPage xtraTabPageOffline;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem12;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem10;
        private DevExpress.XtraEditors.GroupControl groupBus;
        private DevExpress.XtraEditors.LabelControl labelLocalNT;
        private DevExpress.XtraEditors.LabelControl labelNT;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.GroupControl groupConn;
        private DevExpress.XtraEditors.SimpleButton buttonBusNodes;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.LookUpEdit lookUpEditPhoneNo;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem2;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem3;
        private DevExpress.XtraEditors.LookUpEdit lookupEditIPAddr;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem3;
        private DevExpress.XtraEditors.LookUpEdit lookupEditRadAddr;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem5;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem8;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem9;
        private DevExpress.XtraEditors.CheckedComboBoxEdit checkedComboBoxEditModems;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemModems;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem5;
        private DevExpress.XtraEditors.SpinEdit numericUpDownIPPort;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem7;
    }
}
