using Prolog.Monitor;
namespace Prolog {
    partial class NodeEditForm {
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            DevExpress.XtraEditors.Controls.EditorButtonImageOptions editorButtonImageOptions1 = new DevExpress.XtraEditors.Controls.EditorButtonImageOptions();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject12 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject13 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject14 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject15 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.XtraEditors.Controls.EditorButtonImageOptions editorButtonImageOptions2 = new DevExpress.XtraEditors.Controls.EditorButtonImageOptions();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject16 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject17 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject18 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject19 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.XtraEditors.Controls.EditorButtonImageOptions editorButtonImageOptions3 = new DevExpress.XtraEditors.Controls.EditorButtonImageOptions();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject20 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject21 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject22 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject23 = new DevExpress.Utils.SerializableAppearanceObject();
            MtrReadSet mtrReadSet1 = new MtrReadSet();
            DevExpress.XtraEditors.Controls.EditorButtonImageOptions editorButtonImageOptions4 = new DevExpress.XtraEditors.Controls.EditorButtonImageOptions();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject24 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject25 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject26 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject27 = new DevExpress.Utils.SerializableAppearanceObject();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NodeEditForm));
            DevExpress.XtraEditors.Controls.EditorButtonImageOptions editorButtonImageOptions5 = new DevExpress.XtraEditors.Controls.EditorButtonImageOptions();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject28 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject29 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject30 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject31 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.XtraEditors.Controls.EditorButtonImageOptions editorButtonImageOptions6 = new DevExpress.XtraEditors.Controls.EditorButtonImageOptions();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject32 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject33 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject34 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject35 = new DevExpress.Utils.SerializableAppearanceObject();
            gridTemplateBindings = new DevExpress.XtraGrid.GridControl();
            gridViewTemplates = new DevExpress.XtraGrid.Views.Grid.GridView();
            colTemplateName = new DevExpress.XtraGrid.Columns.GridColumn();
            colTemplateDescription = new DevExpress.XtraGrid.Columns.GridColumn();
            repositoryItemMemoExEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemMemoExEdit();
            colBound = new DevExpress.XtraGrid.Columns.GridColumn();
            repositoryItemCheckEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            textEditName = new DevExpress.XtraEditors.TextEdit();
            nodeBindingSource = new System.Windows.Forms.BindingSource(components);
            layoutControl1 = new DevExpress.XtraLayout.LayoutControl();
            memoEditComment = new DevExpress.XtraEditors.MemoEdit();
            textEdit5 = new DevExpress.XtraEditors.TextEdit();
            dateEditProvContractDate = new DevExpress.XtraEditors.DateEdit();
            textEditResponsible = new DevExpress.XtraEditors.TextEdit();
            textEditFrmSummer = new DevExpress.XtraEditors.TextEdit();
            textEditAddress = new DevExpress.XtraEditors.TextEdit();
            clientLookUpEdit = new DevExpress.XtraEditors.SearchLookUpEdit();
            clientsBindingSource = new System.Windows.Forms.BindingSource(components);
            searchLookUpEdit2View = new DevExpress.XtraGrid.Views.Grid.GridView();
            colname = new DevExpress.XtraGrid.Columns.GridColumn();
            colorg = new DevExpress.XtraGrid.Columns.GridColumn();
            coladdress = new DevExpress.XtraGrid.Columns.GridColumn();
            textEditProvider = new DevExpress.XtraEditors.TextEdit();
            textEditFrmWinter = new DevExpress.XtraEditors.TextEdit();
            textEdit4 = new DevExpress.XtraEditors.TextEdit();
            dateEdit1 = new DevExpress.XtraEditors.DateEdit();
            textEditProvContractNo = new DevExpress.XtraEditors.TextEdit();
            textEditContrFlow = new DevExpress.XtraEditors.TextEdit();
            textEditEngineer = new DevExpress.XtraEditors.TextEdit();
            textEditSI = new DevExpress.XtraEditors.TextEdit();
            textEditContrLoad = new DevExpress.XtraEditors.TextEdit();
            Root = new DevExpress.XtraLayout.LayoutControlGroup();
            layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlItem2 = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlItem3 = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlItem4 = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlItem5 = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlItem6 = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlItem7 = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlItem8 = new DevExpress.XtraLayout.LayoutControlItem();
            layoutContrFlow = new DevExpress.XtraLayout.LayoutControlItem();
            layoutContrLoad = new DevExpress.XtraLayout.LayoutControlItem();
            layoutSI = new DevExpress.XtraLayout.LayoutControlItem();
            emptySpaceItem2 = new DevExpress.XtraLayout.EmptySpaceItem();
            layoutFrmWinter = new DevExpress.XtraLayout.LayoutControlItem();
            layoutFrmSummer = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlItem14 = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlItem15 = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlItem16 = new DevExpress.XtraLayout.LayoutControlItem();
            emptySpaceItem5 = new DevExpress.XtraLayout.EmptySpaceItem();
            layoutControlItem17 = new DevExpress.XtraLayout.LayoutControlItem();
            emptySpaceItem7 = new DevExpress.XtraLayout.EmptySpaceItem();
            busesBindingSource = new System.Windows.Forms.BindingSource(components);
            readSetFrame = new ReadSetFrame();
            buttonCancel = new DevExpress.XtraEditors.SimpleButton();
            layoutControlForm = new DevExpress.XtraLayout.LayoutControl();
            buttonOk = new DevExpress.XtraEditors.SimpleButton();
            tabControl = new DevExpress.XtraTab.XtraTabControl();
            tabPageGeneral = new DevExpress.XtraTab.XtraTabPage();
            _tabPageMeter = new DevExpress.XtraTab.XtraTabPage();
            layoutControl2 = new DevExpress.XtraLayout.LayoutControl();
            textEditMeterSerialNo = new DevExpress.XtraEditors.TextEdit();
            textEditMeterType = new DevExpress.XtraEditors.TextEdit();
            textEdit2 = new DevExpress.XtraEditors.TextEdit();
            textEdit3 = new DevExpress.XtraEditors.TextEdit();
            textEditMeterId = new DevExpress.XtraEditors.TextEdit();
            dateEditMtrEOV = new DevExpress.XtraEditors.DateEdit();
            layoutControlGroup1 = new DevExpress.XtraLayout.LayoutControlGroup();
            layoutControlItem18 = new DevExpress.XtraLayout.LayoutControlItem();
            emptySpaceItem6 = new DevExpress.XtraLayout.EmptySpaceItem();
            layoutControlItem20 = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlItem21 = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlItem22 = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlItem19 = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlItem9 = new DevExpress.XtraLayout.LayoutControlItem();
            emptySpaceItem3 = new DevExpress.XtraLayout.EmptySpaceItem();
            emptySpaceItem4 = new DevExpress.XtraLayout.EmptySpaceItem();
            _tabPageUserAttrs = new DevExpress.XtraTab.XtraTabPage();
            layoutControl3 = new DevExpress.XtraLayout.LayoutControl();
            gridCustomProps = new DevExpress.XtraGrid.GridControl();
            nodePropsBindingSource = new System.Windows.Forms.BindingSource(components);
            gridViewCustomProps = new DevExpress.XtraGrid.Views.Grid.GridView();
            colPropertyName = new DevExpress.XtraGrid.Columns.GridColumn();
            colvalue = new DevExpress.XtraGrid.Columns.GridColumn();
            propGridToolTipController = new DevExpress.Utils.ToolTipController(components);
            buttonAttrsEditor = new DevExpress.XtraEditors.SimpleButton();
            layoutControlGroup2 = new DevExpress.XtraLayout.LayoutControlGroup();
            layoutControlItem24 = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlItem23 = new DevExpress.XtraLayout.LayoutControlItem();
            emptySpaceItem9 = new DevExpress.XtraLayout.EmptySpaceItem();
            tabPageComms = new DevExpress.XtraTab.XtraTabPage();
            layoutControl5 = new DevExpress.XtraLayout.LayoutControl();
            spinEditTimeout = new DevExpress.XtraEditors.SpinEdit();
            buttonBusNodes = new DevExpress.XtraEditors.SimpleButton();
            spinEditLocalNT = new DevExpress.XtraEditors.SpinEdit();
            spinEditNT = new DevExpress.XtraEditors.SpinEdit();
            xtraTabControl = new DevExpress.XtraTab.XtraTabControl();
            xtraTabPageOffline = new DevExpress.XtraTab.XtraTabPage();
            labelControl2 = new DevExpress.XtraEditors.LabelControl();
            xtraTabPageSerial = new DevExpress.XtraTab.XtraTabPage();
            layoutControl6 = new DevExpress.XtraLayout.LayoutControl();
            comboBoxBaudRate = new DevExpress.XtraEditors.ComboBoxEdit();
            portLookupEdit = new DevExpress.XtraEditors.LookUpEdit();
            layoutControlGroup6 = new DevExpress.XtraLayout.LayoutControlGroup();
            layoutControlItem29 = new DevExpress.XtraLayout.LayoutControlItem();
            emptySpaceItem13 = new DevExpress.XtraLayout.EmptySpaceItem();
            layoutControlItem30 = new DevExpress.XtraLayout.LayoutControlItem();
            xtraTabPageModem = new DevExpress.XtraTab.XtraTabPage();
            dataLayoutControl1 = new DevExpress.XtraDataLayout.DataLayoutControl();
            checkedComboBoxEditModems = new DevExpress.XtraEditors.CheckedComboBoxEdit();
            lookUpEditPhoneNo = new DevExpress.XtraEditors.LookUpEdit();
            layoutControlGroup7 = new DevExpress.XtraLayout.LayoutControlGroup();
            layoutControlItem31 = new DevExpress.XtraLayout.LayoutControlItem();
            emptySpaceItem14 = new DevExpress.XtraLayout.EmptySpaceItem();
            layoutControlItemModems = new DevExpress.XtraLayout.LayoutControlItem();
            xtraTabPageIP = new DevExpress.XtraTab.XtraTabPage();
            layoutControl7 = new DevExpress.XtraLayout.LayoutControl();
            numericUpDownIPPort = new DevExpress.XtraEditors.SpinEdit();
            lookupEditIPAddr = new DevExpress.XtraEditors.LookUpEdit();
            layoutControlGroup8 = new DevExpress.XtraLayout.LayoutControlGroup();
            emptySpaceItem15 = new DevExpress.XtraLayout.EmptySpaceItem();
            emptySpaceItem16 = new DevExpress.XtraLayout.EmptySpaceItem();
            layoutControlItem32 = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlItem33 = new DevExpress.XtraLayout.LayoutControlItem();
            xtraTabPageRadius = new DevExpress.XtraTab.XtraTabPage();
            layoutControl8 = new DevExpress.XtraLayout.LayoutControl();
            lookupEditRadAddr = new DevExpress.XtraEditors.LookUpEdit();
            textEditRadAdapterId = new DevExpress.XtraEditors.TextEdit();
            textEditRadPassword = new DevExpress.XtraEditors.TextEdit();
            textEditRadUsername = new DevExpress.XtraEditors.TextEdit();
            numericUpDownRadPort = new DevExpress.XtraEditors.SpinEdit();
            layoutControlGroup9 = new DevExpress.XtraLayout.LayoutControlGroup();
            layoutControlItem35 = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlItem36 = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlItem37 = new DevExpress.XtraLayout.LayoutControlItem();
            emptySpaceItem17 = new DevExpress.XtraLayout.EmptySpaceItem();
            emptySpaceItem18 = new DevExpress.XtraLayout.EmptySpaceItem();
            emptySpaceItem19 = new DevExpress.XtraLayout.EmptySpaceItem();
            layoutControlItem38 = new DevExpress.XtraLayout.LayoutControlItem();
            emptySpaceItem20 = new DevExpress.XtraLayout.EmptySpaceItem();
            layoutControlItem41 = new DevExpress.XtraLayout.LayoutControlItem();
            radioGroupConnType = new DevExpress.XtraEditors.RadioGroup();
            cbPollInterval = new DevExpress.XtraEditors.ComboBoxEdit();
            layoutControlGroup5 = new DevExpress.XtraLayout.LayoutControlGroup();
            layoutControlItem27 = new DevExpress.XtraLayout.LayoutControlItem();
            emptySpaceItem11 = new DevExpress.XtraLayout.EmptySpaceItem();
            emptySpaceItem12 = new DevExpress.XtraLayout.EmptySpaceItem();
            layoutControlGroup10 = new DevExpress.XtraLayout.LayoutControlGroup();
            layoutControlItem28 = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlItem39 = new DevExpress.XtraLayout.LayoutControlItem();
            groupBus = new DevExpress.XtraLayout.LayoutControlGroup();
            layoutControlItem40 = new DevExpress.XtraLayout.LayoutControlItem();
            itemLocalAddr = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlItem42 = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlItem43 = new DevExpress.XtraLayout.LayoutControlItem();
            emptySpaceItem21 = new DevExpress.XtraLayout.EmptySpaceItem();
            emptySpaceItem22 = new DevExpress.XtraLayout.EmptySpaceItem();
            tabPageCommsLog = new DevExpress.XtraTab.XtraTabPage();
            commLogFrame = new CommLogFrame();
            tabPageReportTemplates = new DevExpress.XtraTab.XtraTabPage();
            layoutControl4 = new DevExpress.XtraLayout.LayoutControl();
            buttonManageTemplates = new DevExpress.XtraEditors.SimpleButton();
            layoutControlGroup3 = new DevExpress.XtraLayout.LayoutControlGroup();
            layoutControlItem25 = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlItem26 = new DevExpress.XtraLayout.LayoutControlItem();
            emptySpaceItem10 = new DevExpress.XtraLayout.EmptySpaceItem();
            tabPageSensors = new DevExpress.XtraTab.XtraTabPage();
            xtraScrollableControlPipes = new DevExpress.XtraEditors.XtraScrollableControl();
            xtraTabPageReadSet = new DevExpress.XtraTab.XtraTabPage();
            treeList = new DevExpress.XtraTreeList.TreeList();
            treeListColumn1 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            layoutControlGroup4 = new DevExpress.XtraLayout.LayoutControlGroup();
            layoutControlItem10 = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlItem11 = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlItem12 = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlItem13 = new DevExpress.XtraLayout.LayoutControlItem();
            emptySpaceItem1 = new DevExpress.XtraLayout.EmptySpaceItem();
            emptySpaceItem8 = new DevExpress.XtraLayout.EmptySpaceItem();
            ((System.ComponentModel.ISupportInitialize)(gridTemplateBindings)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(gridViewTemplates)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(repositoryItemMemoExEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(repositoryItemCheckEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(textEditName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(nodeBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControl1)).BeginInit();
            layoutControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(memoEditComment.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(textEdit5.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(dateEditProvContractDate.Properties.CalendarTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(dateEditProvContractDate.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(textEditResponsible.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(textEditFrmSummer.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(textEditAddress.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(clientLookUpEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(clientsBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(searchLookUpEdit2View)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(textEditProvider.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(textEditFrmWinter.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(textEdit4.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(dateEdit1.Properties.CalendarTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(dateEdit1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(textEditProvContractNo.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(textEditContrFlow.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(textEditEngineer.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(textEditSI.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(textEditContrLoad.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(Root)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem8)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutContrFlow)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutContrLoad)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutSI)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(emptySpaceItem2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutFrmWinter)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutFrmSummer)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem14)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem15)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem16)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(emptySpaceItem5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem17)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(emptySpaceItem7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(busesBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlForm)).BeginInit();
            layoutControlForm.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(tabControl)).BeginInit();
            tabControl.SuspendLayout();
            tabPageGeneral.SuspendLayout();
            _tabPageMeter.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(layoutControl2)).BeginInit();
            layoutControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(textEditMeterSerialNo.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(textEditMeterType.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(textEdit2.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(textEdit3.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(textEditMeterId.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(dateEditMtrEOV.Properties.CalendarTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(dateEditMtrEOV.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlGroup1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem18)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(emptySpaceItem6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem20)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem21)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem22)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem19)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem9)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(emptySpaceItem3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(emptySpaceItem4)).BeginInit();
            _tabPageUserAttrs.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(layoutControl3)).BeginInit();
            layoutControl3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(gridCustomProps)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(nodePropsBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(gridViewCustomProps)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlGroup2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem24)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem23)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(emptySpaceItem9)).BeginInit();
            tabPageComms.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(layoutControl5)).BeginInit();
            layoutControl5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(spinEditTimeout.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(spinEditLocalNT.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(spinEditNT.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(xtraTabControl)).BeginInit();
            xtraTabControl.SuspendLayout();
            xtraTabPageOffline.SuspendLayout();
            xtraTabPageSerial.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(layoutControl6)).BeginInit();
            layoutControl6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(comboBoxBaudRate.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(portLookupEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlGroup6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem29)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(emptySpaceItem13)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem30)).BeginInit();
            xtraTabPageModem.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(dataLayoutControl1)).BeginInit();
            dataLayoutControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(checkedComboBoxEditModems.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(lookUpEditPhoneNo.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlGroup7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem31)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(emptySpaceItem14)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItemModems)).BeginInit();
            xtraTabPageIP.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(layoutControl7)).BeginInit();
            layoutControl7.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(numericUpDownIPPort.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(lookupEditIPAddr.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlGroup8)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(emptySpaceItem15)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(emptySpaceItem16)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem32)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem33)).BeginInit();
            xtraTabPageRadius.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(layoutControl8)).BeginInit();
            layoutControl8.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(lookupEditRadAddr.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(textEditRadAdapterId.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(textEditRadPassword.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(textEditRadUsername.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(numericUpDownRadPort.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlGroup9)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem35)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem36)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem37)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(emptySpaceItem17)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(emptySpaceItem18)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(emptySpaceItem19)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem38)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(emptySpaceItem20)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem41)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(radioGroupConnType.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(cbPollInterval.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlGroup5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem27)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(emptySpaceItem11)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(emptySpaceItem12)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlGroup10)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem28)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem39)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(groupBus)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem40)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(itemLocalAddr)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem42)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem43)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(emptySpaceItem21)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(emptySpaceItem22)).BeginInit();
            tabPageCommsLog.SuspendLayout();
            tabPageReportTemplates.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(layoutControl4)).BeginInit();
            layoutControl4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(layoutControlGroup3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem25)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem26)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(emptySpaceItem10)).BeginInit();
            tabPageSensors.SuspendLayout();
            xtraTabPageReadSet.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(treeList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlGroup4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem10)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem11)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem12)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem13)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(emptySpaceItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(emptySpaceItem8)).BeginInit();
            SuspendLayout();
            // 
            // gridTemplateBindings
            // 
            gridTemplateBindings.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            gridTemplateBindings.EmbeddedNavigator.Margin = new System.Windows.Forms.Padding(6);
            gridTemplateBindings.Location = new System.Drawing.Point(12, 38);
            gridTemplateBindings.MainView = gridViewTemplates;
            gridTemplateBindings.Margin = new System.Windows.Forms.Padding(6);
            gridTemplateBindings.Name = "gridTemplateBindings";
            gridTemplateBindings.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] { repositoryItemMemoExEdit1, repositoryItemCheckEdit1 });
            gridTemplateBindings.Size = new System.Drawing.Size(575, 382);
            gridTemplateBindings.TabIndex = 1;
            gridTemplateBindings.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { gridViewTemplates });
            // 
            // gridViewTemplates
            // 
            gridViewTemplates.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] { colTemplateName, colTemplateDescription, colBound });
            gridViewTemplates.DetailHeight = 768;
            gridViewTemplates.GridControl = gridTemplateBindings;
            gridViewTemplates.Name = "gridViewTemplates";
            gridViewTemplates.OptionsDetail.AllowExpandEmptyDetails = true;
            gridViewTemplates.OptionsView.ShowGroupPanel = false;
            gridViewTemplates.RowStyle += new DevExpress.XtraGrid.Views.Grid.RowStyleEventHandler(gridViewTemplates_RowStyle);
            // 
            // colTemplateName
            // 
            colTemplateName.Caption = "Название шаблона";
            colTemplateName.FieldName = "name";
            colTemplateName.MinWidth = 45;
            colTemplateName.Name = "colTemplateName";
            colTemplateName.OptionsColumn.AllowEdit = false;
            colTemplateName.OptionsColumn.ReadOnly = true;
            colTemplateName.Visible = true;
            colTemplateName.VisibleIndex = 0;
            colTemplateName.Width = 436;
            // 
            // colTemplateDescription
            // 
            colTemplateDescription.Caption = "Описание";
            colTemplateDescription.ColumnEdit = repositoryItemMemoExEdit1;
            colTemplateDescription.FieldName = "description";
            colTemplateDescription.MinWidth = 45;
            colTemplateDescription.Name = "colTemplateDescription";
            colTemplateDescription.OptionsColumn.AllowEdit = false;
            colTemplateDescription.OptionsColumn.ReadOnly = true;
            colTemplateDescription.Visible = true;
            colTemplateDescription.VisibleIndex = 1;
            colTemplateDescription.Width = 505;
            // 
            // repositoryItemMemoExEdit1
            // 
            repositoryItemMemoExEdit1.AutoHeight = false;
            repositoryItemMemoExEdit1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            repositoryItemMemoExEdit1.Name = "repositoryItemMemoExEdit1";
            repositoryItemMemoExEdit1.ShowIcon = false;
            // 
            // colBound
            // 
            colBound.Caption = "Привязка";
            colBound.ColumnEdit = repositoryItemCheckEdit1;
            colBound.FieldName = "bound";
            colBound.MinWidth = 45;
            colBound.Name = "colBound";
            colBound.ToolTip = "Использовать шаблон для данного узла";
            colBound.Visible = true;
            colBound.VisibleIndex = 2;
            colBound.Width = 168;
            // 
            // repositoryItemCheckEdit1
            // 
            repositoryItemCheckEdit1.AutoHeight = false;
            repositoryItemCheckEdit1.Name = "repositoryItemCheckEdit1";
            repositoryItemCheckEdit1.CheckStateChanged += new System.EventHandler(repositoryItemCheckEdit1_CheckStateChanged);
            // 
            // textEditName
            // 
            textEditName.DataBindings.Add(new System.Windows.Forms.Binding("EditValue", nodeBindingSource, "name", true));
            textEditName.Location = new System.Drawing.Point(126, 12);
            textEditName.Margin = new System.Windows.Forms.Padding(6);
            textEditName.Name = "textEditName";
            textEditName.Size = new System.Drawing.Size(461, 20);
            textEditName.StyleController = layoutControl1;
            textEditName.TabIndex = 0;
            textEditName.TextChanged += new System.EventHandler(textEditName_TextChanged);
            // 
            // nodeBindingSource
            // 
            nodeBindingSource.DataSource = typeof(DbServices.Node);
            // 
            // layoutControl1
            // 
            layoutControl1.Controls.Add(memoEditComment);
            layoutControl1.Controls.Add(textEdit5);
            layoutControl1.Controls.Add(dateEditProvContractDate);
            layoutControl1.Controls.Add(textEditResponsible);
            layoutControl1.Controls.Add(textEditFrmSummer);
            layoutControl1.Controls.Add(textEditName);
            layoutControl1.Controls.Add(textEditAddress);
            layoutControl1.Controls.Add(clientLookUpEdit);
            layoutControl1.Controls.Add(textEditProvider);
            layoutControl1.Controls.Add(textEditFrmWinter);
            layoutControl1.Controls.Add(textEdit4);
            layoutControl1.Controls.Add(dateEdit1);
            layoutControl1.Controls.Add(textEditProvContractNo);
            layoutControl1.Controls.Add(textEditContrFlow);
            layoutControl1.Controls.Add(textEditEngineer);
            layoutControl1.Controls.Add(textEditSI);
            layoutControl1.Controls.Add(textEditContrLoad);
            layoutControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            layoutControl1.Location = new System.Drawing.Point(0, 0);
            layoutControl1.Margin = new System.Windows.Forms.Padding(2);
            layoutControl1.Name = "layoutControl1";
            layoutControl1.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new System.Drawing.Rectangle(1792, 1050, 975, 600);
            layoutControl1.Root = Root;
            layoutControl1.Size = new System.Drawing.Size(599, 432);
            layoutControl1.TabIndex = 41;
            layoutControl1.Text = "layoutControl1";
            // 
            // memoEditComment
            // 
            memoEditComment.DataBindings.Add(new System.Windows.Forms.Binding("EditValue", nodeBindingSource, "comment", true));
            memoEditComment.Location = new System.Drawing.Point(126, 314);
            memoEditComment.Margin = new System.Windows.Forms.Padding(6);
            memoEditComment.Name = "memoEditComment";
            memoEditComment.Size = new System.Drawing.Size(461, 68);
            memoEditComment.StyleController = layoutControl1;
            memoEditComment.TabIndex = 17;
            // 
            // textEdit5
            // 
            textEdit5.DataBindings.Add(new System.Windows.Forms.Binding("EditValue", nodeBindingSource, "serviceCo", true));
            textEdit5.Location = new System.Drawing.Point(126, 242);
            textEdit5.Margin = new System.Windows.Forms.Padding(6);
            textEdit5.Name = "textEdit5";
            textEdit5.Size = new System.Drawing.Size(461, 20);
            textEdit5.StyleController = layoutControl1;
            textEdit5.TabIndex = 34;
            textEdit5.ToolTip = "Обслуживающая организация";
            // 
            // dateEditProvContractDate
            // 
            dateEditProvContractDate.DataBindings.Add(new System.Windows.Forms.Binding("EditValue", nodeBindingSource, "provContractDate", true));
            dateEditProvContractDate.EditValue = null;
            dateEditProvContractDate.Location = new System.Drawing.Point(415, 146);
            dateEditProvContractDate.Margin = new System.Windows.Forms.Padding(6);
            dateEditProvContractDate.Name = "dateEditProvContractDate";
            dateEditProvContractDate.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            dateEditProvContractDate.Properties.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            dateEditProvContractDate.Size = new System.Drawing.Size(172, 20);
            dateEditProvContractDate.StyleController = layoutControl1;
            dateEditProvContractDate.TabIndex = 10;
            // 
            // textEditResponsible
            // 
            textEditResponsible.DataBindings.Add(new System.Windows.Forms.Binding("EditValue", nodeBindingSource, "responsible", true));
            textEditResponsible.Location = new System.Drawing.Point(126, 266);
            textEditResponsible.Margin = new System.Windows.Forms.Padding(6);
            textEditResponsible.Name = "textEditResponsible";
            textEditResponsible.Size = new System.Drawing.Size(461, 20);
            textEditResponsible.StyleController = layoutControl1;
            textEditResponsible.TabIndex = 11;
            // 
            // textEditFrmSummer
            // 
            textEditFrmSummer.DataBindings.Add(new System.Windows.Forms.Binding("EditValue", nodeBindingSource, "frmSummer", true));
            textEditFrmSummer.Location = new System.Drawing.Point(415, 218);
            textEditFrmSummer.Margin = new System.Windows.Forms.Padding(6);
            textEditFrmSummer.Name = "textEditFrmSummer";
            textEditFrmSummer.Size = new System.Drawing.Size(172, 20);
            textEditFrmSummer.StyleController = layoutControl1;
            textEditFrmSummer.TabIndex = 32;
            // 
            // textEditAddress
            // 
            textEditAddress.DataBindings.Add(new System.Windows.Forms.Binding("EditValue", nodeBindingSource, "location", true));
            textEditAddress.Location = new System.Drawing.Point(126, 36);
            textEditAddress.Margin = new System.Windows.Forms.Padding(6);
            textEditAddress.Name = "textEditAddress";
            textEditAddress.Size = new System.Drawing.Size(461, 20);
            textEditAddress.StyleController = layoutControl1;
            textEditAddress.TabIndex = 2;
            // 
            // clientLookUpEdit
            // 
            clientLookUpEdit.DataBindings.Add(new System.Windows.Forms.Binding("EditValue", nodeBindingSource, "clientId", true));
            clientLookUpEdit.EditValue = "[нет]";
            clientLookUpEdit.Location = new System.Drawing.Point(126, 60);
            clientLookUpEdit.Margin = new System.Windows.Forms.Padding(6);
            clientLookUpEdit.Name = "clientLookUpEdit";
            clientLookUpEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo, "", -1, true, true, false, editorButtonImageOptions1, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject12, serializableAppearanceObject13, serializableAppearanceObject14, serializableAppearanceObject15, "Выбрать", null, null, DevExpress.Utils.ToolTipAnchor.Default), new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Ellipsis, "", -1, true, true, false, editorButtonImageOptions2, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject16, serializableAppearanceObject17, serializableAppearanceObject18, serializableAppearanceObject19, "Редактировать", null, null, DevExpress.Utils.ToolTipAnchor.Default), new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Plus, "", -1, true, true, false, editorButtonImageOptions3, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject20, serializableAppearanceObject21, serializableAppearanceObject22, serializableAppearanceObject23, "Добавить нового абонента", null, null, DevExpress.Utils.ToolTipAnchor.Default) });
            clientLookUpEdit.Properties.DataSource = clientsBindingSource;
            clientLookUpEdit.Properties.DisplayMember = "name";
            clientLookUpEdit.Properties.KeyMember = "id";
            clientLookUpEdit.Properties.NullText = "[не присвоен]";
            clientLookUpEdit.Properties.PopupView = searchLookUpEdit2View;
            clientLookUpEdit.Properties.ShowClearButton = false;
            clientLookUpEdit.Properties.ValueMember = "id";
            clientLookUpEdit.Size = new System.Drawing.Size(461, 20);
            clientLookUpEdit.StyleController = layoutControl1;
            clientLookUpEdit.TabIndex = 19;
            clientLookUpEdit.ButtonPressed += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(clientLookUpEdit_ButtonPressed);
            // 
            // clientsBindingSource
            // 
            clientsBindingSource.DataSource = typeof(DbServices.Client);
            // 
            // searchLookUpEdit2View
            // 
            searchLookUpEdit2View.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] { colname, colorg, coladdress });
            searchLookUpEdit2View.DetailHeight = 768;
            searchLookUpEdit2View.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.RowFocus;
            searchLookUpEdit2View.Name = "searchLookUpEdit2View";
            searchLookUpEdit2View.OptionsSelection.EnableAppearanceFocusedCell = false;
            searchLookUpEdit2View.OptionsView.ShowGroupPanel = false;
            // 
            // colname
            // 
            colname.FieldName = "name";
            colname.MinWidth = 45;
            colname.Name = "colname";
            colname.Visible = true;
            colname.VisibleIndex = 0;
            colname.Width = 168;
            // 
            // colorg
            // 
            colorg.FieldName = "org";
            colorg.MinWidth = 45;
            colorg.Name = "colorg";
            colorg.Visible = true;
            colorg.VisibleIndex = 1;
            colorg.Width = 168;
            // 
            // coladdress
            // 
            coladdress.FieldName = "address";
            coladdress.MinWidth = 45;
            coladdress.Name = "coladdress";
            coladdress.Visible = true;
            coladdress.VisibleIndex = 2;
            coladdress.Width = 168;
            // 
            // textEditProvider
            // 
            textEditProvider.DataBindings.Add(new System.Windows.Forms.Binding("EditValue", nodeBindingSource, "provider", true));
            textEditProvider.Location = new System.Drawing.Point(126, 98);
            textEditProvider.Margin = new System.Windows.Forms.Padding(6);
            textEditProvider.Name = "textEditProvider";
            textEditProvider.Size = new System.Drawing.Size(461, 20);
            textEditProvider.StyleController = layoutControl1;
            textEditProvider.TabIndex = 4;
            textEditProvider.ToolTip = "Снабжающая организация";
            // 
            // textEditFrmWinter
            // 
            textEditFrmWinter.DataBindings.Add(new System.Windows.Forms.Binding("EditValue", nodeBindingSource, "frmWinter", true));
            textEditFrmWinter.Location = new System.Drawing.Point(126, 218);
            textEditFrmWinter.Margin = new System.Windows.Forms.Padding(6);
            textEditFrmWinter.Name = "textEditFrmWinter";
            textEditFrmWinter.Size = new System.Drawing.Size(171, 20);
            textEditFrmWinter.StyleController = layoutControl1;
            textEditFrmWinter.TabIndex = 30;
            // 
            // textEdit4
            // 
            textEdit4.DataBindings.Add(new System.Windows.Forms.Binding("EditValue", nodeBindingSource, "uuCode", true));
            textEdit4.Location = new System.Drawing.Point(126, 122);
            textEdit4.Margin = new System.Windows.Forms.Padding(6);
            textEdit4.Name = "textEdit4";
            textEdit4.Size = new System.Drawing.Size(171, 20);
            textEdit4.StyleController = layoutControl1;
            textEdit4.TabIndex = 20;
            // 
            // dateEdit1
            // 
            dateEdit1.DataBindings.Add(new System.Windows.Forms.Binding("EditValue", nodeBindingSource, "nextVerifyDate", true));
            dateEdit1.EditValue = null;
            dateEdit1.Location = new System.Drawing.Point(415, 122);
            dateEdit1.Margin = new System.Windows.Forms.Padding(6);
            dateEdit1.Name = "dateEdit1";
            dateEdit1.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            dateEdit1.Properties.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            dateEdit1.Size = new System.Drawing.Size(172, 20);
            dateEdit1.StyleController = layoutControl1;
            dateEdit1.TabIndex = 23;
            // 
            // textEditProvContractNo
            // 
            textEditProvContractNo.DataBindings.Add(new System.Windows.Forms.Binding("EditValue", nodeBindingSource, "provContractName", true));
            textEditProvContractNo.Location = new System.Drawing.Point(126, 146);
            textEditProvContractNo.Margin = new System.Windows.Forms.Padding(6);
            textEditProvContractNo.Name = "textEditProvContractNo";
            textEditProvContractNo.Size = new System.Drawing.Size(171, 20);
            textEditProvContractNo.StyleController = layoutControl1;
            textEditProvContractNo.TabIndex = 6;
            // 
            // textEditContrFlow
            // 
            textEditContrFlow.DataBindings.Add(new System.Windows.Forms.Binding("EditValue", nodeBindingSource, "contrFlow", true));
            textEditContrFlow.Location = new System.Drawing.Point(126, 170);
            textEditContrFlow.Margin = new System.Windows.Forms.Padding(6);
            textEditContrFlow.Name = "textEditContrFlow";
            textEditContrFlow.Size = new System.Drawing.Size(171, 20);
            textEditContrFlow.StyleController = layoutControl1;
            textEditContrFlow.TabIndex = 24;
            // 
            // textEditEngineer
            // 
            textEditEngineer.DataBindings.Add(new System.Windows.Forms.Binding("EditValue", nodeBindingSource, "engineer", true));
            textEditEngineer.Location = new System.Drawing.Point(126, 290);
            textEditEngineer.Margin = new System.Windows.Forms.Padding(6);
            textEditEngineer.Name = "textEditEngineer";
            textEditEngineer.Size = new System.Drawing.Size(461, 20);
            textEditEngineer.StyleController = layoutControl1;
            textEditEngineer.TabIndex = 13;
            // 
            // textEditSI
            // 
            textEditSI.DataBindings.Add(new System.Windows.Forms.Binding("EditValue", nodeBindingSource, "provSchema", true));
            textEditSI.Location = new System.Drawing.Point(126, 194);
            textEditSI.Margin = new System.Windows.Forms.Padding(6);
            textEditSI.Name = "textEditSI";
            textEditSI.Size = new System.Drawing.Size(171, 20);
            textEditSI.StyleController = layoutControl1;
            textEditSI.TabIndex = 28;
            // 
            // textEditContrLoad
            // 
            textEditContrLoad.DataBindings.Add(new System.Windows.Forms.Binding("EditValue", nodeBindingSource, "contrLoad", true));
            textEditContrLoad.Location = new System.Drawing.Point(415, 170);
            textEditContrLoad.Margin = new System.Windows.Forms.Padding(6);
            textEditContrLoad.Name = "textEditContrLoad";
            textEditContrLoad.Size = new System.Drawing.Size(172, 20);
            textEditContrLoad.StyleController = layoutControl1;
            textEditContrLoad.TabIndex = 26;
            // 
            // Root
            // 
            Root.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            Root.GroupBordersVisible = false;
            Root.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] { layoutControlItem1, layoutControlItem2, layoutControlItem3, layoutControlItem4, layoutControlItem5, layoutControlItem6, layoutControlItem7, layoutControlItem8, layoutContrFlow, layoutContrLoad, layoutSI, emptySpaceItem2, layoutFrmWinter, layoutFrmSummer, layoutControlItem14, layoutControlItem15, layoutControlItem16, emptySpaceItem5, layoutControlItem17, emptySpaceItem7 });
            Root.Name = "Root";
            Root.Size = new System.Drawing.Size(599, 432);
            Root.TextVisible = false;
            // 
            // layoutControlItem1
            // 
            layoutControlItem1.Control = textEditName;
            layoutControlItem1.Location = new System.Drawing.Point(0, 0);
            layoutControlItem1.Name = "layoutControlItem1";
            layoutControlItem1.Size = new System.Drawing.Size(579, 24);
            layoutControlItem1.Text = "Название узла";
            layoutControlItem1.TextSize = new System.Drawing.Size(102, 13);
            // 
            // layoutControlItem2
            // 
            layoutControlItem2.Control = textEditAddress;
            layoutControlItem2.Location = new System.Drawing.Point(0, 24);
            layoutControlItem2.Name = "layoutControlItem2";
            layoutControlItem2.Size = new System.Drawing.Size(579, 24);
            layoutControlItem2.Text = "Адрес";
            layoutControlItem2.TextSize = new System.Drawing.Size(102, 13);
            // 
            // layoutControlItem3
            // 
            layoutControlItem3.Control = clientLookUpEdit;
            layoutControlItem3.Location = new System.Drawing.Point(0, 48);
            layoutControlItem3.Name = "layoutControlItem3";
            layoutControlItem3.Size = new System.Drawing.Size(579, 24);
            layoutControlItem3.Text = "Абонент";
            layoutControlItem3.TextSize = new System.Drawing.Size(102, 13);
            // 
            // layoutControlItem4
            // 
            layoutControlItem4.Control = textEditProvider;
            layoutControlItem4.Location = new System.Drawing.Point(0, 86);
            layoutControlItem4.Name = "layoutControlItem4";
            layoutControlItem4.Size = new System.Drawing.Size(579, 24);
            layoutControlItem4.Text = "Снабжающая";
            layoutControlItem4.TextSize = new System.Drawing.Size(102, 13);
            // 
            // layoutControlItem5
            // 
            layoutControlItem5.Control = textEdit4;
            layoutControlItem5.Location = new System.Drawing.Point(0, 110);
            layoutControlItem5.Name = "layoutControlItem5";
            layoutControlItem5.Size = new System.Drawing.Size(289, 24);
            layoutControlItem5.Text = "Код узла учёта";
            layoutControlItem5.TextSize = new System.Drawing.Size(102, 13);
            // 
            // layoutControlItem6
            // 
            layoutControlItem6.Control = dateEdit1;
            layoutControlItem6.Location = new System.Drawing.Point(289, 110);
            layoutControlItem6.Name = "layoutControlItem6";
            layoutControlItem6.Size = new System.Drawing.Size(290, 24);
            layoutControlItem6.Text = "Дата след. поверки";
            layoutControlItem6.TextSize = new System.Drawing.Size(102, 13);
            // 
            // layoutControlItem7
            // 
            layoutControlItem7.Control = textEditProvContractNo;
            layoutControlItem7.Location = new System.Drawing.Point(0, 134);
            layoutControlItem7.Name = "layoutControlItem7";
            layoutControlItem7.Size = new System.Drawing.Size(289, 24);
            layoutControlItem7.Text = "№ договора";
            layoutControlItem7.TextSize = new System.Drawing.Size(102, 13);
            // 
            // layoutControlItem8
            // 
            layoutControlItem8.Control = dateEditProvContractDate;
            layoutControlItem8.Location = new System.Drawing.Point(289, 134);
            layoutControlItem8.Name = "layoutControlItem8";
            layoutControlItem8.Size = new System.Drawing.Size(290, 24);
            layoutControlItem8.Text = "Дата договора";
            layoutControlItem8.TextSize = new System.Drawing.Size(102, 13);
            // 
            // layoutContrFlow
            // 
            layoutContrFlow.Control = textEditContrFlow;
            layoutContrFlow.Location = new System.Drawing.Point(0, 158);
            layoutContrFlow.Name = "layoutContrFlow";
            layoutContrFlow.Size = new System.Drawing.Size(289, 24);
            layoutContrFlow.Text = "Дог. расход";
            layoutContrFlow.TextSize = new System.Drawing.Size(102, 13);
            // 
            // layoutContrLoad
            // 
            layoutContrLoad.Control = textEditContrLoad;
            layoutContrLoad.Location = new System.Drawing.Point(289, 158);
            layoutContrLoad.Name = "layoutContrLoad";
            layoutContrLoad.Size = new System.Drawing.Size(290, 24);
            layoutContrLoad.Text = "Дог. нагрузка";
            layoutContrLoad.TextSize = new System.Drawing.Size(102, 13);
            // 
            // layoutSI
            // 
            layoutSI.Control = textEditSI;
            layoutSI.Location = new System.Drawing.Point(0, 182);
            layoutSI.Name = "layoutSI";
            layoutSI.Size = new System.Drawing.Size(289, 24);
            layoutSI.Text = "Схема измерений";
            layoutSI.TextSize = new System.Drawing.Size(102, 13);
            // 
            // emptySpaceItem2
            // 
            emptySpaceItem2.AllowHotTrack = false;
            emptySpaceItem2.Location = new System.Drawing.Point(289, 182);
            emptySpaceItem2.Name = "emptySpaceItem2";
            emptySpaceItem2.Size = new System.Drawing.Size(290, 24);
            emptySpaceItem2.TextSize = new System.Drawing.Size(0, 0);
            // 
            // layoutFrmWinter
            // 
            layoutFrmWinter.Control = textEditFrmWinter;
            layoutFrmWinter.Location = new System.Drawing.Point(0, 206);
            layoutFrmWinter.Name = "layoutFrmWinter";
            layoutFrmWinter.Size = new System.Drawing.Size(289, 24);
            layoutFrmWinter.Text = "Формула \"зима\"";
            layoutFrmWinter.TextSize = new System.Drawing.Size(102, 13);
            // 
            // layoutFrmSummer
            // 
            layoutFrmSummer.Control = textEditFrmSummer;
            layoutFrmSummer.Location = new System.Drawing.Point(289, 206);
            layoutFrmSummer.Name = "layoutFrmSummer";
            layoutFrmSummer.Size = new System.Drawing.Size(290, 24);
            layoutFrmSummer.Text = "Формула \"лето\"";
            layoutFrmSummer.TextSize = new System.Drawing.Size(102, 13);
            // 
            // layoutControlItem14
            // 
            layoutControlItem14.Control = textEdit5;
            layoutControlItem14.Location = new System.Drawing.Point(0, 230);
            layoutControlItem14.Name = "layoutControlItem14";
            layoutControlItem14.Size = new System.Drawing.Size(579, 24);
            layoutControlItem14.Text = "Обслуживающая";
            layoutControlItem14.TextSize = new System.Drawing.Size(102, 13);
            // 
            // layoutControlItem15
            // 
            layoutControlItem15.Control = textEditResponsible;
            layoutControlItem15.Location = new System.Drawing.Point(0, 254);
            layoutControlItem15.Name = "layoutControlItem15";
            layoutControlItem15.Size = new System.Drawing.Size(579, 24);
            layoutControlItem15.Text = "Ответственный";
            layoutControlItem15.TextSize = new System.Drawing.Size(102, 13);
            // 
            // layoutControlItem16
            // 
            layoutControlItem16.Control = textEditEngineer;
            layoutControlItem16.Location = new System.Drawing.Point(0, 278);
            layoutControlItem16.Name = "layoutControlItem16";
            layoutControlItem16.Size = new System.Drawing.Size(579, 24);
            layoutControlItem16.Text = "Сервис-инженер";
            layoutControlItem16.TextSize = new System.Drawing.Size(102, 13);
            // 
            // emptySpaceItem5
            // 
            emptySpaceItem5.AllowHotTrack = false;
            emptySpaceItem5.Location = new System.Drawing.Point(0, 72);
            emptySpaceItem5.Name = "emptySpaceItem5";
            emptySpaceItem5.Size = new System.Drawing.Size(579, 14);
            emptySpaceItem5.TextSize = new System.Drawing.Size(0, 0);
            // 
            // layoutControlItem17
            // 
            layoutControlItem17.Control = memoEditComment;
            layoutControlItem17.Location = new System.Drawing.Point(0, 302);
            layoutControlItem17.Name = "layoutControlItem17";
            layoutControlItem17.Size = new System.Drawing.Size(579, 72);
            layoutControlItem17.Text = "Примечание";
            layoutControlItem17.TextSize = new System.Drawing.Size(102, 13);
            // 
            // emptySpaceItem7
            // 
            emptySpaceItem7.AllowHotTrack = false;
            emptySpaceItem7.Location = new System.Drawing.Point(0, 374);
            emptySpaceItem7.Name = "emptySpaceItem7";
            emptySpaceItem7.Size = new System.Drawing.Size(579, 38);
            emptySpaceItem7.TextSize = new System.Drawing.Size(0, 0);
            // 
            // busesBindingSource
            // 
            busesBindingSource.DataSource = typeof(DbServices.Bus);
            // 
            // readSetFrame
            // 
            readSetFrame.Location = new System.Drawing.Point(10, 10);
            readSetFrame.Margin = new System.Windows.Forms.Padding(9, 10, 9, 10);
            readSetFrame.Meter = null;
            readSetFrame.Name = "readSetFrame";
            readSetFrame.ProtocolType = null;
            readSetFrame.Set = mtrReadSet1;
            readSetFrame.Size = new System.Drawing.Size(371, 153);
            readSetFrame.TabIndex = 34;
            // 
            // buttonCancel
            // 
            buttonCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            buttonCancel.Location = new System.Drawing.Point(660, 473);
            buttonCancel.Margin = new System.Windows.Forms.Padding(6);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new System.Drawing.Size(92, 22);
            buttonCancel.StyleController = layoutControlForm;
            buttonCancel.TabIndex = 5;
            buttonCancel.Text = "Отмена";
            buttonCancel.Click += new System.EventHandler(buttonCancel_Click);
            // 
            // layoutControlForm
            // 
            layoutControlForm.Controls.Add(buttonCancel);
            layoutControlForm.Controls.Add(buttonOk);
            layoutControlForm.Controls.Add(tabControl);
            layoutControlForm.Controls.Add(treeList);
            layoutControlForm.Dock = System.Windows.Forms.DockStyle.Fill;
            layoutControlForm.Location = new System.Drawing.Point(0, 0);
            layoutControlForm.Margin = new System.Windows.Forms.Padding(1);
            layoutControlForm.Name = "layoutControlForm";
            layoutControlForm.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new System.Drawing.Rectangle(2403, 766, 975, 600);
            layoutControlForm.Root = layoutControlGroup4;
            layoutControlForm.Size = new System.Drawing.Size(764, 507);
            layoutControlForm.TabIndex = 41;
            layoutControlForm.Text = "layoutControl5";
            // 
            // buttonOk
            // 
            buttonOk.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            buttonOk.Location = new System.Drawing.Point(558, 473);
            buttonOk.Margin = new System.Windows.Forms.Padding(6);
            buttonOk.Name = "buttonOk";
            buttonOk.Size = new System.Drawing.Size(87, 22);
            buttonOk.StyleController = layoutControlForm;
            buttonOk.TabIndex = 4;
            buttonOk.Text = "OK";
            buttonOk.Click += new System.EventHandler(buttonOk_Click);
            // 
            // tabControl
            // 
            tabControl.Location = new System.Drawing.Point(151, 12);
            tabControl.Margin = new System.Windows.Forms.Padding(6);
            tabControl.Name = "tabControl";
            tabControl.SelectedTabPage = tabPageGeneral;
            tabControl.Size = new System.Drawing.Size(601, 457);
            tabControl.TabIndex = 40;
            tabControl.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] { tabPageGeneral, _tabPageMeter, _tabPageUserAttrs, tabPageComms, tabPageCommsLog, tabPageReportTemplates, tabPageSensors, xtraTabPageReadSet });
            tabControl.Tag = "node_user_attrs";
            tabControl.SelectedPageChanged += new DevExpress.XtraTab.TabPageChangedEventHandler(tabControl_SelectedPageChanged);
            // 
            // tabPageGeneral
            // 
            tabPageGeneral.Controls.Add(layoutControl1);
            tabPageGeneral.Margin = new System.Windows.Forms.Padding(6);
            tabPageGeneral.Name = "tabPageGeneral";
            tabPageGeneral.Size = new System.Drawing.Size(599, 432);
            tabPageGeneral.Tag = "node_common";
            tabPageGeneral.Text = "Общие";
            // 
            // _tabPageMeter
            // 
            _tabPageMeter.Controls.Add(layoutControl2);
            _tabPageMeter.Margin = new System.Windows.Forms.Padding(6);
            _tabPageMeter.Name = "_tabPageMeter";
            _tabPageMeter.Size = new System.Drawing.Size(599, 432);
            _tabPageMeter.Tag = "node_meter";
            _tabPageMeter.Text = "Прибор";
            // 
            // layoutControl2
            // 
            layoutControl2.Controls.Add(textEditMeterSerialNo);
            layoutControl2.Controls.Add(textEditMeterType);
            layoutControl2.Controls.Add(textEdit2);
            layoutControl2.Controls.Add(textEdit3);
            layoutControl2.Controls.Add(textEditMeterId);
            layoutControl2.Controls.Add(dateEditMtrEOV);
            layoutControl2.Dock = System.Windows.Forms.DockStyle.Fill;
            layoutControl2.Location = new System.Drawing.Point(0, 0);
            layoutControl2.Margin = new System.Windows.Forms.Padding(2);
            layoutControl2.Name = "layoutControl2";
            layoutControl2.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new System.Drawing.Rectangle(1923, 324, 975, 600);
            layoutControl2.Root = layoutControlGroup1;
            layoutControl2.Size = new System.Drawing.Size(599, 432);
            layoutControl2.TabIndex = 34;
            layoutControl2.Text = "layoutControlMtrInfo";
            // 
            // textEditMeterSerialNo
            // 
            textEditMeterSerialNo.DataBindings.Add(new System.Windows.Forms.Binding("EditValue", nodeBindingSource, "mtrSerialNo", true));
            textEditMeterSerialNo.Location = new System.Drawing.Point(400, 103);
            textEditMeterSerialNo.Margin = new System.Windows.Forms.Padding(6);
            textEditMeterSerialNo.Name = "textEditMeterSerialNo";
            textEditMeterSerialNo.Properties.ReadOnly = true;
            textEditMeterSerialNo.Size = new System.Drawing.Size(120, 20);
            textEditMeterSerialNo.StyleController = layoutControl2;
            textEditMeterSerialNo.TabIndex = 33;
            // 
            // textEditMeterType
            // 
            textEditMeterType.Location = new System.Drawing.Point(178, 79);
            textEditMeterType.Margin = new System.Windows.Forms.Padding(6);
            textEditMeterType.Name = "textEditMeterType";
            textEditMeterType.Properties.ReadOnly = true;
            textEditMeterType.Size = new System.Drawing.Size(342, 20);
            textEditMeterType.StyleController = layoutControl2;
            textEditMeterType.TabIndex = 21;
            // 
            // textEdit2
            // 
            textEdit2.DataBindings.Add(new System.Windows.Forms.Binding("EditValue", nodeBindingSource, "mtrRH", true));
            textEdit2.Location = new System.Drawing.Point(400, 127);
            textEdit2.Margin = new System.Windows.Forms.Padding(6);
            textEdit2.Name = "textEdit2";
            textEdit2.Properties.ReadOnly = true;
            textEdit2.Size = new System.Drawing.Size(120, 20);
            textEdit2.StyleController = layoutControl2;
            textEdit2.TabIndex = 27;
            // 
            // textEdit3
            // 
            textEdit3.DataBindings.Add(new System.Windows.Forms.Binding("EditValue", nodeBindingSource, "mtrRD", true));
            textEdit3.Location = new System.Drawing.Point(178, 127);
            textEdit3.Margin = new System.Windows.Forms.Padding(6);
            textEdit3.Name = "textEdit3";
            textEdit3.Properties.ReadOnly = true;
            textEdit3.Size = new System.Drawing.Size(119, 20);
            textEdit3.StyleController = layoutControl2;
            textEdit3.TabIndex = 25;
            // 
            // textEditMeterId
            // 
            textEditMeterId.DataBindings.Add(new System.Windows.Forms.Binding("EditValue", nodeBindingSource, "mtrId", true));
            textEditMeterId.Location = new System.Drawing.Point(178, 103);
            textEditMeterId.Margin = new System.Windows.Forms.Padding(6);
            textEditMeterId.Name = "textEditMeterId";
            textEditMeterId.Size = new System.Drawing.Size(119, 20);
            textEditMeterId.StyleController = layoutControl2;
            textEditMeterId.TabIndex = 23;
            // 
            // dateEditMtrEOV
            // 
            dateEditMtrEOV.DataBindings.Add(new System.Windows.Forms.Binding("EditValue", nodeBindingSource, "mtrEOV", true));
            dateEditMtrEOV.EditValue = null;
            dateEditMtrEOV.Location = new System.Drawing.Point(178, 174);
            dateEditMtrEOV.Margin = new System.Windows.Forms.Padding(2);
            dateEditMtrEOV.Name = "dateEditMtrEOV";
            dateEditMtrEOV.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            dateEditMtrEOV.Properties.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            dateEditMtrEOV.Size = new System.Drawing.Size(119, 20);
            dateEditMtrEOV.StyleController = layoutControl2;
            dateEditMtrEOV.TabIndex = 34;
            // 
            // layoutControlGroup1
            // 
            layoutControlGroup1.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            layoutControlGroup1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] { layoutControlItem18, emptySpaceItem6, layoutControlItem20, layoutControlItem21, layoutControlItem22, layoutControlItem19, layoutControlItem9, emptySpaceItem3, emptySpaceItem4 });
            layoutControlGroup1.Name = "Root";
            layoutControlGroup1.Size = new System.Drawing.Size(599, 432);
            layoutControlGroup1.Spacing = new DevExpress.XtraLayout.Utils.Padding(67, 67, 67, 67);
            layoutControlGroup1.TextVisible = false;
            // 
            // layoutControlItem18
            // 
            layoutControlItem18.Control = textEditMeterType;
            layoutControlItem18.Location = new System.Drawing.Point(0, 0);
            layoutControlItem18.Name = "layoutControlItem18";
            layoutControlItem18.Size = new System.Drawing.Size(445, 24);
            layoutControlItem18.Text = "Тип прибора";
            layoutControlItem18.TextSize = new System.Drawing.Size(87, 13);
            // 
            // emptySpaceItem6
            // 
            emptySpaceItem6.AllowHotTrack = false;
            emptySpaceItem6.Location = new System.Drawing.Point(0, 119);
            emptySpaceItem6.Name = "emptySpaceItem6";
            emptySpaceItem6.Size = new System.Drawing.Size(445, 159);
            emptySpaceItem6.TextSize = new System.Drawing.Size(0, 0);
            // 
            // layoutControlItem20
            // 
            layoutControlItem20.Control = textEditMeterId;
            layoutControlItem20.Location = new System.Drawing.Point(0, 24);
            layoutControlItem20.Name = "layoutControlItem20";
            layoutControlItem20.Size = new System.Drawing.Size(222, 24);
            layoutControlItem20.Text = "Идентификатор";
            layoutControlItem20.TextSize = new System.Drawing.Size(87, 13);
            // 
            // layoutControlItem21
            // 
            layoutControlItem21.Control = textEdit3;
            layoutControlItem21.Location = new System.Drawing.Point(0, 48);
            layoutControlItem21.Name = "layoutControlItem21";
            layoutControlItem21.Size = new System.Drawing.Size(222, 24);
            layoutControlItem21.Text = "Расчётные сутки";
            layoutControlItem21.TextSize = new System.Drawing.Size(87, 13);
            // 
            // layoutControlItem22
            // 
            layoutControlItem22.Control = textEdit2;
            layoutControlItem22.Location = new System.Drawing.Point(222, 48);
            layoutControlItem22.Name = "layoutControlItem22";
            layoutControlItem22.Size = new System.Drawing.Size(223, 24);
            layoutControlItem22.Text = "Расчётный час";
            layoutControlItem22.TextSize = new System.Drawing.Size(87, 13);
            // 
            // layoutControlItem19
            // 
            layoutControlItem19.Control = textEditMeterSerialNo;
            layoutControlItem19.Location = new System.Drawing.Point(222, 24);
            layoutControlItem19.Name = "layoutControlItem19";
            layoutControlItem19.Size = new System.Drawing.Size(223, 24);
            layoutControlItem19.Text = "Зав. №";
            layoutControlItem19.TextSize = new System.Drawing.Size(87, 13);
            // 
            // layoutControlItem9
            // 
            layoutControlItem9.Control = dateEditMtrEOV;
            layoutControlItem9.Location = new System.Drawing.Point(0, 95);
            layoutControlItem9.Name = "layoutControlItem9";
            layoutControlItem9.Size = new System.Drawing.Size(222, 24);
            layoutControlItem9.Text = "Оконч. поверки";
            layoutControlItem9.TextSize = new System.Drawing.Size(87, 13);
            // 
            // emptySpaceItem3
            // 
            emptySpaceItem3.AllowHotTrack = false;
            emptySpaceItem3.Location = new System.Drawing.Point(0, 72);
            emptySpaceItem3.MaxSize = new System.Drawing.Size(397, 23);
            emptySpaceItem3.MinSize = new System.Drawing.Size(397, 23);
            emptySpaceItem3.Name = "emptySpaceItem3";
            emptySpaceItem3.Size = new System.Drawing.Size(445, 23);
            emptySpaceItem3.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            emptySpaceItem3.TextSize = new System.Drawing.Size(0, 0);
            // 
            // emptySpaceItem4
            // 
            emptySpaceItem4.AllowHotTrack = false;
            emptySpaceItem4.Location = new System.Drawing.Point(222, 95);
            emptySpaceItem4.Name = "emptySpaceItem4";
            emptySpaceItem4.Size = new System.Drawing.Size(223, 24);
            emptySpaceItem4.TextSize = new System.Drawing.Size(0, 0);
            // 
            // _tabPageUserAttrs
            // 
            _tabPageUserAttrs.Controls.Add(layoutControl3);
            _tabPageUserAttrs.Margin = new System.Windows.Forms.Padding(4);
            _tabPageUserAttrs.Name = "_tabPageUserAttrs";
            _tabPageUserAttrs.Size = new System.Drawing.Size(599, 432);
            _tabPageUserAttrs.Tag = "node_attrs";
            _tabPageUserAttrs.Text = "Атрибуты";
            // 
            // layoutControl3
            // 
            layoutControl3.Controls.Add(gridCustomProps);
            layoutControl3.Controls.Add(buttonAttrsEditor);
            layoutControl3.Dock = System.Windows.Forms.DockStyle.Fill;
            layoutControl3.Location = new System.Drawing.Point(0, 0);
            layoutControl3.Margin = new System.Windows.Forms.Padding(2);
            layoutControl3.Name = "layoutControl3";
            layoutControl3.Root = layoutControlGroup2;
            layoutControl3.Size = new System.Drawing.Size(599, 432);
            layoutControl3.TabIndex = 7;
            layoutControl3.Text = "layoutControl3";
            // 
            // gridCustomProps
            // 
            gridCustomProps.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            gridCustomProps.DataSource = nodePropsBindingSource;
            gridCustomProps.EmbeddedNavigator.Margin = new System.Windows.Forms.Padding(6);
            gridCustomProps.Location = new System.Drawing.Point(12, 38);
            gridCustomProps.MainView = gridViewCustomProps;
            gridCustomProps.Margin = new System.Windows.Forms.Padding(6);
            gridCustomProps.Name = "gridCustomProps";
            gridCustomProps.Size = new System.Drawing.Size(575, 382);
            gridCustomProps.TabIndex = 6;
            gridCustomProps.ToolTipController = propGridToolTipController;
            gridCustomProps.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { gridViewCustomProps });
            // 
            // nodePropsBindingSource
            // 
            nodePropsBindingSource.DataSource = typeof(DbServices.NodeProperty);
            // 
            // gridViewCustomProps
            // 
            gridViewCustomProps.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] { colPropertyName, colvalue });
            gridViewCustomProps.DetailHeight = 768;
            gridViewCustomProps.GridControl = gridCustomProps;
            gridViewCustomProps.Name = "gridViewCustomProps";
            gridViewCustomProps.OptionsView.ShowGroupPanel = false;
            gridViewCustomProps.SortInfo.AddRange(new DevExpress.XtraGrid.Columns.GridColumnSortInfo[] { new DevExpress.XtraGrid.Columns.GridColumnSortInfo(colPropertyName, DevExpress.Data.ColumnSortOrder.Ascending) });
            gridViewCustomProps.ValidatingEditor += new DevExpress.XtraEditors.Controls.BaseContainerValidateEditorEventHandler(gridViewCustomProps_ValidatingEditor);
            // 
            // colPropertyName
            // 
            colPropertyName.Caption = "Свойство";
            colPropertyName.FieldName = "Property.name";
            colPropertyName.MinWidth = 45;
            colPropertyName.Name = "colPropertyName";
            colPropertyName.Visible = true;
            colPropertyName.VisibleIndex = 0;
            colPropertyName.Width = 495;
            // 
            // colvalue
            // 
            colvalue.Caption = "Значение";
            colvalue.FieldName = "value";
            colvalue.MinWidth = 45;
            colvalue.Name = "colvalue";
            colvalue.Visible = true;
            colvalue.VisibleIndex = 1;
            colvalue.Width = 571;
            // 
            // propGridToolTipController
            // 
            propGridToolTipController.GetActiveObjectInfo += new DevExpress.Utils.ToolTipControllerGetActiveObjectInfoEventHandler(propGridToolTipController_GetActiveObjectInfo);
            // 
            // buttonAttrsEditor
            // 
            buttonAttrsEditor.Location = new System.Drawing.Point(12, 12);
            buttonAttrsEditor.Margin = new System.Windows.Forms.Padding(6);
            buttonAttrsEditor.Name = "buttonAttrsEditor";
            buttonAttrsEditor.Size = new System.Drawing.Size(190, 22);
            buttonAttrsEditor.StyleController = layoutControl3;
            buttonAttrsEditor.TabIndex = 5;
            buttonAttrsEditor.Text = "Справочник атрибутов";
            buttonAttrsEditor.Click += new System.EventHandler(buttonAttrsEditor_Click);
            // 
            // layoutControlGroup2
            // 
            layoutControlGroup2.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            layoutControlGroup2.GroupBordersVisible = false;
            layoutControlGroup2.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] { layoutControlItem24, layoutControlItem23, emptySpaceItem9 });
            layoutControlGroup2.Name = "layoutControlGroup2";
            layoutControlGroup2.Size = new System.Drawing.Size(599, 432);
            layoutControlGroup2.TextVisible = false;
            // 
            // layoutControlItem24
            // 
            layoutControlItem24.Control = gridCustomProps;
            layoutControlItem24.Location = new System.Drawing.Point(0, 26);
            layoutControlItem24.Name = "layoutControlItem24";
            layoutControlItem24.Size = new System.Drawing.Size(579, 386);
            layoutControlItem24.TextSize = new System.Drawing.Size(0, 0);
            layoutControlItem24.TextVisible = false;
            // 
            // layoutControlItem23
            // 
            layoutControlItem23.Control = buttonAttrsEditor;
            layoutControlItem23.Location = new System.Drawing.Point(0, 0);
            layoutControlItem23.Name = "layoutControlItem23";
            layoutControlItem23.Size = new System.Drawing.Size(194, 26);
            layoutControlItem23.TextSize = new System.Drawing.Size(0, 0);
            layoutControlItem23.TextVisible = false;
            // 
            // emptySpaceItem9
            // 
            emptySpaceItem9.AllowHotTrack = false;
            emptySpaceItem9.Location = new System.Drawing.Point(194, 0);
            emptySpaceItem9.Name = "emptySpaceItem9";
            emptySpaceItem9.Size = new System.Drawing.Size(385, 26);
            emptySpaceItem9.TextSize = new System.Drawing.Size(0, 0);
            // 
            // tabPageComms
            // 
            tabPageComms.Controls.Add(layoutControl5);
            tabPageComms.Margin = new System.Windows.Forms.Padding(4);
            tabPageComms.Name = "tabPageComms";
            tabPageComms.Size = new System.Drawing.Size(599, 432);
            tabPageComms.Tag = "comms_settings";
            tabPageComms.Text = "Опрос";
            // 
            // layoutControl5
            // 
            layoutControl5.Controls.Add(spinEditTimeout);
            layoutControl5.Controls.Add(buttonBusNodes);
            layoutControl5.Controls.Add(spinEditLocalNT);
            layoutControl5.Controls.Add(spinEditNT);
            layoutControl5.Controls.Add(xtraTabControl);
            layoutControl5.Controls.Add(radioGroupConnType);
            layoutControl5.Controls.Add(cbPollInterval);
            layoutControl5.Dock = System.Windows.Forms.DockStyle.Fill;
            layoutControl5.Location = new System.Drawing.Point(0, 0);
            layoutControl5.Name = "layoutControl5";
            layoutControl5.Root = layoutControlGroup5;
            layoutControl5.Size = new System.Drawing.Size(599, 432);
            layoutControl5.TabIndex = 39;
            layoutControl5.Text = "layoutControl5";
            // 
            // spinEditTimeout
            // 
            spinEditTimeout.EditValue = new decimal(new int[] { 2000, 0, 0, 0 });
            spinEditTimeout.Location = new System.Drawing.Point(475, 388);
            spinEditTimeout.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            spinEditTimeout.Name = "spinEditTimeout";
            spinEditTimeout.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo), new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Undo, "", -1, true, true, false, editorButtonImageOptions4, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject24, serializableAppearanceObject25, serializableAppearanceObject26, serializableAppearanceObject27, "Сброс в значение по умолчанию", null, null, DevExpress.Utils.ToolTipAnchor.Default) });
            spinEditTimeout.Properties.DisplayFormat.FormatString = "n0";
            spinEditTimeout.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            spinEditTimeout.Properties.EditFormat.FormatString = "0";
            spinEditTimeout.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            spinEditTimeout.Properties.Increment = new decimal(new int[] { 500, 0, 0, 0 });
            spinEditTimeout.Properties.IsFloatValue = false;
            spinEditTimeout.Properties.MaskSettings.Set("mask", "n0");
            spinEditTimeout.Properties.MaxValue = new decimal(new int[] { 60000, 0, 0, 0 });
            spinEditTimeout.Properties.MinValue = new decimal(new int[] { 2000, 0, 0, 0 });
            spinEditTimeout.Properties.NullText = "[по умолчанию]";
            spinEditTimeout.Size = new System.Drawing.Size(100, 20);
            spinEditTimeout.StyleController = layoutControl5;
            spinEditTimeout.TabIndex = 41;
            spinEditTimeout.ToolTip = "Время ожидания ответа прибора (мс)";
            spinEditTimeout.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(spinEditTimeout_ButtonClick);
            // 
            // buttonBusNodes
            // 
            buttonBusNodes.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("buttonBusNodes.ImageOptions.Image")));
            buttonBusNodes.Location = new System.Drawing.Point(376, 362);
            buttonBusNodes.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            buttonBusNodes.Name = "buttonBusNodes";
            buttonBusNodes.Size = new System.Drawing.Size(199, 22);
            buttonBusNodes.StyleController = layoutControl5;
            buttonBusNodes.TabIndex = 65;
            buttonBusNodes.Text = "Конфигурация магистрали";
            buttonBusNodes.ToolTip = "Список узлов, использующих  данное соединение";
            buttonBusNodes.Click += new System.EventHandler(buttonBusNodes_Click);
            // 
            // spinEditLocalNT
            // 
            spinEditLocalNT.EditValue = new decimal(new int[] { 0, 0, 0, 0 });
            spinEditLocalNT.Location = new System.Drawing.Point(133, 386);
            spinEditLocalNT.Name = "spinEditLocalNT";
            spinEditLocalNT.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.True;
            editorButtonImageOptions6.Image = ((System.Drawing.Image)(resources.GetObject("editorButtonImageOptions6.Image")));
            spinEditLocalNT.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo), new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Clear, "", -1, true, true, false, editorButtonImageOptions5, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject28, serializableAppearanceObject29, serializableAppearanceObject30, serializableAppearanceObject31, "Не использовать локальный адрес", null, null, DevExpress.Utils.ToolTipAnchor.Default), new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph, "", -1, true, true, false, editorButtonImageOptions6, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject32, serializableAppearanceObject33, serializableAppearanceObject34, serializableAppearanceObject35, "Справка по назначению адресов в СПСети", null, null, DevExpress.Utils.ToolTipAnchor.Default) });
            spinEditLocalNT.Properties.DisplayFormat.FormatString = "#00";
            spinEditLocalNT.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            spinEditLocalNT.Properties.EditFormat.FormatString = "00";
            spinEditLocalNT.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            spinEditLocalNT.Properties.IsFloatValue = false;
            spinEditLocalNT.Properties.MaskSettings.Set("mask", "#00");
            spinEditLocalNT.Properties.MaxValue = new decimal(new int[] { 255, 0, 0, 0 });
            spinEditLocalNT.Properties.NullText = "[не использовать]";
            spinEditLocalNT.Size = new System.Drawing.Size(164, 20);
            spinEditLocalNT.StyleController = layoutControl5;
            spinEditLocalNT.TabIndex = 60;
            spinEditLocalNT.ToolTip = "Локальный сетевой адрес (компьютера) в СПСети, назначается только при при прямом доступе к магистрали без маркерного цикла";
            spinEditLocalNT.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(spinEditLocalNT_ButtonClick);
            spinEditLocalNT.Spin += new DevExpress.XtraEditors.Controls.SpinEventHandler(spinEditLocalNT_Spin);
            // 
            // spinEditNT
            // 
            spinEditNT.EditValue = new decimal(new int[] { 0, 0, 0, 0 });
            spinEditNT.Location = new System.Drawing.Point(133, 362);
            spinEditNT.Margin = new System.Windows.Forms.Padding(14);
            spinEditNT.Name = "spinEditNT";
            spinEditNT.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.True;
            spinEditNT.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            spinEditNT.Properties.DisplayFormat.FormatString = "#00";
            spinEditNT.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            spinEditNT.Properties.EditFormat.FormatString = "00";
            spinEditNT.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            spinEditNT.Properties.IsFloatValue = false;
            spinEditNT.Properties.MaskSettings.Set("mask", "#00");
            spinEditNT.Properties.MaxValue = new decimal(new int[] { 255, 0, 0, 0 });
            spinEditNT.Properties.NullText = "[не задан]";
            spinEditNT.Size = new System.Drawing.Size(164, 20);
            spinEditNT.StyleController = layoutControl5;
            spinEditNT.TabIndex = 54;
            spinEditNT.ToolTip = "Сетевой адрес прибора";
            // 
            // xtraTabControl
            // 
            xtraTabControl.Location = new System.Drawing.Point(24, 113);
            xtraTabControl.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            xtraTabControl.Name = "xtraTabControl";
            xtraTabControl.SelectedTabPage = xtraTabPageOffline;
            xtraTabControl.Size = new System.Drawing.Size(551, 200);
            xtraTabControl.TabIndex = 41;
            xtraTabControl.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] { xtraTabPageOffline, xtraTabPageSerial, xtraTabPageModem, xtraTabPageIP, xtraTabPageRadius });
            // 
            // xtraTabPageOffline
            // 
            xtraTabPageOffline.Controls.Add(labelControl2);
            xtraTabPageOffline.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            xtraTabPageOffline.Name = "xtraTabPageOffline";
            xtraTabPageOffline.Size = new System.Drawing.Size(549, 175);
            xtraTabPageOffline.Text = "offline";
            // 
            // labelControl2
            // 
            labelControl2.Appearance.Options.UseTextOptions = true;
            labelControl2.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            labelControl2.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            labelControl2.Dock = System.Windows.Forms.DockStyle.Fill;
            labelControl2.Location = new System.Drawing.Point(0, 0);
            labelControl2.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            labelControl2.Name = "labelControl2";
            labelControl2.Size = new System.Drawing.Size(549, 175);
            labelControl2.TabIndex = 0;
            labelControl2.Text = "Без удалённого доступа";
            // 
            // xtraTabPageSerial
            // 
            xtraTabPageSerial.Controls.Add(layoutControl6);
            xtraTabPageSerial.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            xtraTabPageSerial.Name = "xtraTabPageSerial";
            xtraTabPageSerial.Size = new System.Drawing.Size(549, 175);
            xtraTabPageSerial.Text = "COM";
            // 
            // layoutControl6
            // 
            layoutControl6.Controls.Add(comboBoxBaudRate);
            layoutControl6.Controls.Add(portLookupEdit);
            layoutControl6.Dock = System.Windows.Forms.DockStyle.Fill;
            layoutControl6.Location = new System.Drawing.Point(0, 0);
            layoutControl6.Name = "layoutControl6";
            layoutControl6.Root = layoutControlGroup6;
            layoutControl6.Size = new System.Drawing.Size(549, 175);
            layoutControl6.TabIndex = 34;
            layoutControl6.Text = "layoutControl6";
            // 
            // comboBoxBaudRate
            // 
            comboBoxBaudRate.Location = new System.Drawing.Point(94, 57);
            comboBoxBaudRate.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            comboBoxBaudRate.Name = "comboBoxBaudRate";
            comboBoxBaudRate.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            comboBoxBaudRate.Properties.DropDownRows = 10;
            comboBoxBaudRate.Properties.Items.AddRange(new object[] { "600", "1200", "2400", "4800", "9600", "19200", "38400", "57600", "115200" });
            comboBoxBaudRate.Size = new System.Drawing.Size(423, 20);
            comboBoxBaudRate.StyleController = layoutControl6;
            comboBoxBaudRate.TabIndex = 30;
            // 
            // portLookupEdit
            // 
            portLookupEdit.Location = new System.Drawing.Point(94, 33);
            portLookupEdit.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            portLookupEdit.Name = "portLookupEdit";
            portLookupEdit.Properties.AcceptEditorTextAsNewValue = DevExpress.Utils.DefaultBoolean.True;
            portLookupEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            portLookupEdit.Properties.Columns.AddRange(new DevExpress.XtraEditors.Controls.LookUpColumnInfo[] { new DevExpress.XtraEditors.Controls.LookUpColumnInfo("Port", "Порт", 100, DevExpress.Utils.FormatType.None, "", true, DevExpress.Utils.HorzAlignment.Default, DevExpress.Data.ColumnSortOrder.None, DevExpress.Utils.DefaultBoolean.Default), new DevExpress.XtraEditors.Controls.LookUpColumnInfo("Description", "Описание", 300, DevExpress.Utils.FormatType.None, "", true, DevExpress.Utils.HorzAlignment.Default, DevExpress.Data.ColumnSortOrder.None, DevExpress.Utils.DefaultBoolean.Default) });
            portLookupEdit.Properties.DropDownRows = 8;
            portLookupEdit.Properties.KeyMember = "Port";
            portLookupEdit.Properties.NullText = "";
            portLookupEdit.Properties.SearchMode = DevExpress.XtraEditors.Controls.SearchMode.OnlyInPopup;
            portLookupEdit.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.Standard;
            portLookupEdit.Properties.UseAdvancedMode = DevExpress.Utils.DefaultBoolean.False;
            portLookupEdit.Properties.UseDropDownRowsAsMaxCount = true;
            portLookupEdit.Size = new System.Drawing.Size(423, 20);
            portLookupEdit.StyleController = layoutControl6;
            portLookupEdit.TabIndex = 29;
            portLookupEdit.BeforePopup += new System.EventHandler(portLookupEdit_BeforePopup);
            portLookupEdit.EditValueChanged += new System.EventHandler(this.connectionAddressChanged);
            portLookupEdit.CustomDisplayText += new DevExpress.XtraEditors.Controls.CustomDisplayTextEventHandler(portLookupEdit_CustomDisplayText);
            // 
            // layoutControlGroup6
            // 
            layoutControlGroup6.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            layoutControlGroup6.GroupBordersVisible = false;
            layoutControlGroup6.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] { layoutControlItem29, emptySpaceItem13, layoutControlItem30 });
            layoutControlGroup6.Name = "Root";
            layoutControlGroup6.Padding = new DevExpress.XtraLayout.Utils.Padding(30, 30, 31, 31);
            layoutControlGroup6.Size = new System.Drawing.Size(549, 175);
            layoutControlGroup6.TextVisible = false;
            // 
            // layoutControlItem29
            // 
            layoutControlItem29.Control = portLookupEdit;
            layoutControlItem29.Location = new System.Drawing.Point(0, 0);
            layoutControlItem29.Name = "layoutControlItem1";
            layoutControlItem29.Size = new System.Drawing.Size(489, 24);
            layoutControlItem29.Text = "COM порт";
            layoutControlItem29.TextSize = new System.Drawing.Size(50, 13);
            // 
            // emptySpaceItem13
            // 
            emptySpaceItem13.AllowHotTrack = false;
            emptySpaceItem13.Location = new System.Drawing.Point(0, 48);
            emptySpaceItem13.Name = "emptySpaceItem1";
            emptySpaceItem13.Size = new System.Drawing.Size(489, 65);
            emptySpaceItem13.TextSize = new System.Drawing.Size(0, 0);
            // 
            // layoutControlItem30
            // 
            layoutControlItem30.Control = comboBoxBaudRate;
            layoutControlItem30.Location = new System.Drawing.Point(0, 24);
            layoutControlItem30.Name = "layoutControlItem2";
            layoutControlItem30.Size = new System.Drawing.Size(489, 24);
            layoutControlItem30.Text = "Скорость";
            layoutControlItem30.TextSize = new System.Drawing.Size(50, 13);
            // 
            // xtraTabPageModem
            // 
            xtraTabPageModem.Controls.Add(dataLayoutControl1);
            xtraTabPageModem.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            xtraTabPageModem.Name = "xtraTabPageModem";
            xtraTabPageModem.Size = new System.Drawing.Size(549, 175);
            xtraTabPageModem.Text = "модем";
            // 
            // dataLayoutControl1
            // 
            dataLayoutControl1.Controls.Add(checkedComboBoxEditModems);
            dataLayoutControl1.Controls.Add(lookUpEditPhoneNo);
            dataLayoutControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            dataLayoutControl1.Location = new System.Drawing.Point(0, 0);
            dataLayoutControl1.Name = "dataLayoutControl1";
            dataLayoutControl1.Root = layoutControlGroup7;
            dataLayoutControl1.Size = new System.Drawing.Size(549, 175);
            dataLayoutControl1.TabIndex = 21;
            dataLayoutControl1.Text = "dataLayoutControl1";
            // 
            // checkedComboBoxEditModems
            // 
            checkedComboBoxEditModems.Location = new System.Drawing.Point(128, 57);
            checkedComboBoxEditModems.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            checkedComboBoxEditModems.Name = "checkedComboBoxEditModems";
            checkedComboBoxEditModems.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            checkedComboBoxEditModems.Properties.NullText = "[Любой]";
            checkedComboBoxEditModems.Properties.SelectAllItemCaption = "(Отметить все)";
            checkedComboBoxEditModems.Size = new System.Drawing.Size(389, 20);
            checkedComboBoxEditModems.StyleController = dataLayoutControl1;
            checkedComboBoxEditModems.TabIndex = 21;
            checkedComboBoxEditModems.ToolTip = "Модемы, используемые при опросе узла";
            checkedComboBoxEditModems.CustomDisplayText += new DevExpress.XtraEditors.Controls.CustomDisplayTextEventHandler(checkedComboBoxEditModems_CustomDisplayText);
            // 
            // lookUpEditPhoneNo
            // 
            lookUpEditPhoneNo.Location = new System.Drawing.Point(128, 33);
            lookUpEditPhoneNo.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            lookUpEditPhoneNo.Name = "lookUpEditPhoneNo";
            lookUpEditPhoneNo.Properties.AcceptEditorTextAsNewValue = DevExpress.Utils.DefaultBoolean.True;
            lookUpEditPhoneNo.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            lookUpEditPhoneNo.Properties.DropDownRows = 12;
            lookUpEditPhoneNo.Properties.ImmediatePopup = true;
            lookUpEditPhoneNo.Properties.NullText = "";
            lookUpEditPhoneNo.Properties.PopupFilterMode = DevExpress.XtraEditors.PopupFilterMode.StartsWith;
            lookUpEditPhoneNo.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.Standard;
            lookUpEditPhoneNo.Properties.UseDropDownRowsAsMaxCount = true;
            lookUpEditPhoneNo.Size = new System.Drawing.Size(389, 20);
            lookUpEditPhoneNo.StyleController = dataLayoutControl1;
            lookUpEditPhoneNo.TabIndex = 20;
            lookUpEditPhoneNo.EditValueChanged += new System.EventHandler(this.connectionAddressChanged);
            // 
            // layoutControlGroup7
            // 
            layoutControlGroup7.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            layoutControlGroup7.GroupBordersVisible = false;
            layoutControlGroup7.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] { layoutControlItem31, emptySpaceItem14, layoutControlItemModems });
            layoutControlGroup7.Name = "Root";
            layoutControlGroup7.Padding = new DevExpress.XtraLayout.Utils.Padding(30, 30, 31, 31);
            layoutControlGroup7.Size = new System.Drawing.Size(549, 175);
            layoutControlGroup7.TextVisible = false;
            // 
            // layoutControlItem31
            // 
            layoutControlItem31.Control = lookUpEditPhoneNo;
            layoutControlItem31.Location = new System.Drawing.Point(0, 0);
            layoutControlItem31.Name = "layoutControlItem2";
            layoutControlItem31.Size = new System.Drawing.Size(489, 24);
            layoutControlItem31.Text = "Номер телефона";
            layoutControlItem31.TextSize = new System.Drawing.Size(84, 13);
            // 
            // emptySpaceItem14
            // 
            emptySpaceItem14.AllowHotTrack = false;
            emptySpaceItem14.Location = new System.Drawing.Point(0, 48);
            emptySpaceItem14.Name = "emptySpaceItem9";
            emptySpaceItem14.Size = new System.Drawing.Size(489, 65);
            emptySpaceItem14.TextSize = new System.Drawing.Size(0, 0);
            // 
            // layoutControlItemModems
            // 
            layoutControlItemModems.Control = checkedComboBoxEditModems;
            layoutControlItemModems.Location = new System.Drawing.Point(0, 24);
            layoutControlItemModems.Name = "layoutControlItemModems";
            layoutControlItemModems.Size = new System.Drawing.Size(489, 24);
            layoutControlItemModems.Text = "Модем";
            layoutControlItemModems.TextSize = new System.Drawing.Size(84, 13);
            // 
            // xtraTabPageIP
            // 
            xtraTabPageIP.Controls.Add(layoutControl7);
            xtraTabPageIP.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            xtraTabPageIP.Name = "xtraTabPageIP";
            xtraTabPageIP.Size = new System.Drawing.Size(549, 175);
            xtraTabPageIP.Text = "TCP/UDP";
            // 
            // layoutControl7
            // 
            layoutControl7.Controls.Add(numericUpDownIPPort);
            layoutControl7.Controls.Add(lookupEditIPAddr);
            layoutControl7.Dock = System.Windows.Forms.DockStyle.Fill;
            layoutControl7.Location = new System.Drawing.Point(0, 0);
            layoutControl7.Name = "layoutControl7";
            layoutControl7.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new System.Drawing.Rectangle(889, 0, 650, 400);
            layoutControl7.Root = layoutControlGroup8;
            layoutControl7.Size = new System.Drawing.Size(549, 175);
            layoutControl7.TabIndex = 14;
            layoutControl7.Text = "layoutControl3";
            // 
            // numericUpDownIPPort
            // 
            numericUpDownIPPort.EditValue = new decimal(new int[] { 1, 0, 0, 0 });
            numericUpDownIPPort.Location = new System.Drawing.Point(119, 57);
            numericUpDownIPPort.Name = "numericUpDownIPPort";
            numericUpDownIPPort.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            numericUpDownIPPort.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            numericUpDownIPPort.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            numericUpDownIPPort.Properties.MaskSettings.Set("mask", "d");
            numericUpDownIPPort.Properties.MaxValue = new decimal(new int[] { 65535, 0, 0, 0 });
            numericUpDownIPPort.Size = new System.Drawing.Size(87, 20);
            numericUpDownIPPort.StyleController = layoutControl7;
            numericUpDownIPPort.TabIndex = 23;
            numericUpDownIPPort.EditValueChanged += new System.EventHandler(this.connectionAddressChanged);
            // 
            // lookupEditIPAddr
            // 
            lookupEditIPAddr.Location = new System.Drawing.Point(119, 33);
            lookupEditIPAddr.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            lookupEditIPAddr.Name = "lookupEditIPAddr";
            lookupEditIPAddr.Properties.AcceptEditorTextAsNewValue = DevExpress.Utils.DefaultBoolean.True;
            lookupEditIPAddr.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            lookupEditIPAddr.Properties.DropDownRows = 12;
            lookupEditIPAddr.Properties.NullText = "";
            lookupEditIPAddr.Properties.SearchMode = DevExpress.XtraEditors.Controls.SearchMode.AutoSuggest;
            lookupEditIPAddr.Properties.UseDropDownRowsAsMaxCount = true;
            lookupEditIPAddr.Size = new System.Drawing.Size(398, 20);
            lookupEditIPAddr.StyleController = layoutControl7;
            lookupEditIPAddr.TabIndex = 22;
            lookupEditIPAddr.EditValueChanged += new System.EventHandler(this.connectionAddressChanged);
            // 
            // layoutControlGroup8
            // 
            layoutControlGroup8.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            layoutControlGroup8.GroupBordersVisible = false;
            layoutControlGroup8.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] { emptySpaceItem15, emptySpaceItem16, layoutControlItem32, layoutControlItem33 });
            layoutControlGroup8.Name = "Root";
            layoutControlGroup8.Padding = new DevExpress.XtraLayout.Utils.Padding(30, 30, 31, 31);
            layoutControlGroup8.Size = new System.Drawing.Size(549, 175);
            layoutControlGroup8.TextVisible = false;
            // 
            // emptySpaceItem15
            // 
            emptySpaceItem15.AllowHotTrack = false;
            emptySpaceItem15.Location = new System.Drawing.Point(178, 24);
            emptySpaceItem15.Name = "emptySpaceItem2";
            emptySpaceItem15.Size = new System.Drawing.Size(311, 24);
            emptySpaceItem15.TextSize = new System.Drawing.Size(0, 0);
            // 
            // emptySpaceItem16
            // 
            emptySpaceItem16.AllowHotTrack = false;
            emptySpaceItem16.Location = new System.Drawing.Point(0, 48);
            emptySpaceItem16.Name = "emptySpaceItem3";
            emptySpaceItem16.Size = new System.Drawing.Size(489, 65);
            emptySpaceItem16.TextSize = new System.Drawing.Size(0, 0);
            // 
            // layoutControlItem32
            // 
            layoutControlItem32.Control = lookupEditIPAddr;
            layoutControlItem32.Location = new System.Drawing.Point(0, 0);
            layoutControlItem32.Name = "layoutControlItem3";
            layoutControlItem32.Size = new System.Drawing.Size(489, 24);
            layoutControlItem32.Text = "Адрес сервера";
            layoutControlItem32.TextSize = new System.Drawing.Size(75, 13);
            // 
            // layoutControlItem33
            // 
            layoutControlItem33.Control = numericUpDownIPPort;
            layoutControlItem33.Location = new System.Drawing.Point(0, 24);
            layoutControlItem33.Name = "layoutControlItem7";
            layoutControlItem33.Size = new System.Drawing.Size(178, 24);
            layoutControlItem33.Text = "Порт";
            layoutControlItem33.TextSize = new System.Drawing.Size(75, 13);
            // 
            // xtraTabPageRadius
            // 
            xtraTabPageRadius.Controls.Add(layoutControl8);
            xtraTabPageRadius.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            xtraTabPageRadius.Name = "xtraTabPageRadius";
            xtraTabPageRadius.Size = new System.Drawing.Size(549, 175);
            xtraTabPageRadius.Text = "Радиус";
            // 
            // layoutControl8
            // 
            layoutControl8.Controls.Add(lookupEditRadAddr);
            layoutControl8.Controls.Add(textEditRadAdapterId);
            layoutControl8.Controls.Add(textEditRadPassword);
            layoutControl8.Controls.Add(textEditRadUsername);
            layoutControl8.Controls.Add(numericUpDownRadPort);
            layoutControl8.Dock = System.Windows.Forms.DockStyle.Fill;
            layoutControl8.Location = new System.Drawing.Point(0, 0);
            layoutControl8.Name = "layoutControl8";
            layoutControl8.Root = layoutControlGroup9;
            layoutControl8.Size = new System.Drawing.Size(549, 175);
            layoutControl8.TabIndex = 40;
            layoutControl8.Text = "layoutControl4";
            // 
            // lookupEditRadAddr
            // 
            lookupEditRadAddr.Location = new System.Drawing.Point(119, 33);
            lookupEditRadAddr.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            lookupEditRadAddr.Name = "lookupEditRadAddr";
            lookupEditRadAddr.Properties.AcceptEditorTextAsNewValue = DevExpress.Utils.DefaultBoolean.True;
            lookupEditRadAddr.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            lookupEditRadAddr.Properties.DropDownRows = 12;
            lookupEditRadAddr.Properties.NullText = "";
            lookupEditRadAddr.Properties.SearchMode = DevExpress.XtraEditors.Controls.SearchMode.AutoSearch;
            lookupEditRadAddr.Properties.UseDropDownRowsAsMaxCount = true;
            lookupEditRadAddr.Size = new System.Drawing.Size(169, 20);
            lookupEditRadAddr.StyleController = layoutControl8;
            lookupEditRadAddr.TabIndex = 34;
            lookupEditRadAddr.EditValueChanged += new System.EventHandler(this.connectionAddressChanged);
            // 
            // textEditRadAdapterId
            // 
            textEditRadAdapterId.Location = new System.Drawing.Point(119, 104);
            textEditRadAdapterId.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            textEditRadAdapterId.Name = "textEditRadAdapterId";
            textEditRadAdapterId.Size = new System.Drawing.Size(70, 20);
            textEditRadAdapterId.StyleController = layoutControl8;
            textEditRadAdapterId.TabIndex = 33;
            textEditRadAdapterId.ToolTip = "Идентификатор адаптера на сервере \"Радиус\"";
            textEditRadAdapterId.EditValueChanged += new System.EventHandler(this.connectionAddressChanged);
            // 
            // textEditRadPassword
            // 
            textEditRadPassword.Location = new System.Drawing.Point(389, 57);
            textEditRadPassword.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            textEditRadPassword.Name = "textEditRadPassword";
            textEditRadPassword.Size = new System.Drawing.Size(128, 20);
            textEditRadPassword.StyleController = layoutControl8;
            textEditRadPassword.TabIndex = 31;
            // 
            // textEditRadUsername
            // 
            textEditRadUsername.Location = new System.Drawing.Point(119, 57);
            textEditRadUsername.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            textEditRadUsername.Name = "textEditRadUsername";
            textEditRadUsername.Size = new System.Drawing.Size(169, 20);
            textEditRadUsername.StyleController = layoutControl8;
            textEditRadUsername.TabIndex = 30;
            textEditRadUsername.EditValueChanged += new System.EventHandler(this.connectionAddressChanged);
            // 
            // numericUpDownRadPort
            // 
            numericUpDownRadPort.EditValue = new decimal(new int[] { 9000, 0, 0, 0 });
            numericUpDownRadPort.Location = new System.Drawing.Point(389, 33);
            numericUpDownRadPort.Name = "numericUpDownRadPort";
            numericUpDownRadPort.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            numericUpDownRadPort.Properties.MaskSettings.Set("mask", "d");
            numericUpDownRadPort.Properties.MaxValue = new decimal(new int[] { 65535, 0, 0, 0 });
            numericUpDownRadPort.Size = new System.Drawing.Size(128, 20);
            numericUpDownRadPort.StyleController = layoutControl8;
            numericUpDownRadPort.TabIndex = 35;
            numericUpDownRadPort.EditValueChanged += new System.EventHandler(this.connectionAddressChanged);
            // 
            // layoutControlGroup9
            // 
            layoutControlGroup9.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            layoutControlGroup9.GroupBordersVisible = false;
            layoutControlGroup9.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] { layoutControlItem35, layoutControlItem36, layoutControlItem37, emptySpaceItem17, emptySpaceItem18, emptySpaceItem19, layoutControlItem38, emptySpaceItem20, layoutControlItem41 });
            layoutControlGroup9.Name = "Root";
            layoutControlGroup9.Padding = new DevExpress.XtraLayout.Utils.Padding(30, 30, 31, 31);
            layoutControlGroup9.Size = new System.Drawing.Size(549, 175);
            layoutControlGroup9.TextVisible = false;
            // 
            // layoutControlItem35
            // 
            layoutControlItem35.Control = textEditRadUsername;
            layoutControlItem35.Location = new System.Drawing.Point(0, 24);
            layoutControlItem35.Name = "layoutControlItem3";
            layoutControlItem35.Size = new System.Drawing.Size(260, 24);
            layoutControlItem35.Text = "Пользователь";
            layoutControlItem35.TextSize = new System.Drawing.Size(75, 13);
            // 
            // layoutControlItem36
            // 
            layoutControlItem36.Control = textEditRadPassword;
            layoutControlItem36.Location = new System.Drawing.Point(270, 24);
            layoutControlItem36.Name = "layoutControlItem4";
            layoutControlItem36.Size = new System.Drawing.Size(219, 24);
            layoutControlItem36.Text = "Пароль";
            layoutControlItem36.TextSize = new System.Drawing.Size(75, 13);
            // 
            // layoutControlItem37
            // 
            layoutControlItem37.Control = textEditRadAdapterId;
            layoutControlItem37.Location = new System.Drawing.Point(0, 71);
            layoutControlItem37.Name = "layoutControlItem6";
            layoutControlItem37.Size = new System.Drawing.Size(161, 42);
            layoutControlItem37.Text = "Ид. адаптера";
            layoutControlItem37.TextSize = new System.Drawing.Size(75, 13);
            // 
            // emptySpaceItem17
            // 
            emptySpaceItem17.AllowHotTrack = false;
            emptySpaceItem17.Location = new System.Drawing.Point(161, 71);
            emptySpaceItem17.Name = "emptySpaceItem1";
            emptySpaceItem17.Size = new System.Drawing.Size(328, 42);
            emptySpaceItem17.TextSize = new System.Drawing.Size(0, 0);
            // 
            // emptySpaceItem18
            // 
            emptySpaceItem18.AllowHotTrack = false;
            emptySpaceItem18.Location = new System.Drawing.Point(260, 24);
            emptySpaceItem18.Name = "emptySpaceItem12";
            emptySpaceItem18.Size = new System.Drawing.Size(10, 24);
            emptySpaceItem18.TextSize = new System.Drawing.Size(0, 0);
            // 
            // emptySpaceItem19
            // 
            emptySpaceItem19.AllowHotTrack = false;
            emptySpaceItem19.Location = new System.Drawing.Point(0, 48);
            emptySpaceItem19.MaxSize = new System.Drawing.Size(0, 23);
            emptySpaceItem19.MinSize = new System.Drawing.Size(15, 23);
            emptySpaceItem19.Name = "emptySpaceItem2";
            emptySpaceItem19.Size = new System.Drawing.Size(489, 23);
            emptySpaceItem19.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            emptySpaceItem19.TextSize = new System.Drawing.Size(0, 0);
            // 
            // layoutControlItem38
            // 
            layoutControlItem38.Control = lookupEditRadAddr;
            layoutControlItem38.Location = new System.Drawing.Point(0, 0);
            layoutControlItem38.Name = "layoutControlItem5";
            layoutControlItem38.Size = new System.Drawing.Size(260, 24);
            layoutControlItem38.Text = "Адрес сервера";
            layoutControlItem38.TextSize = new System.Drawing.Size(75, 13);
            // 
            // emptySpaceItem20
            // 
            emptySpaceItem20.AllowHotTrack = false;
            emptySpaceItem20.Location = new System.Drawing.Point(260, 0);
            emptySpaceItem20.Name = "emptySpaceItem8";
            emptySpaceItem20.Size = new System.Drawing.Size(10, 24);
            emptySpaceItem20.TextSize = new System.Drawing.Size(0, 0);
            // 
            // layoutControlItem41
            // 
            layoutControlItem41.Control = numericUpDownRadPort;
            layoutControlItem41.ControlAlignment = System.Drawing.ContentAlignment.TopLeft;
            layoutControlItem41.CustomizationFormText = "Порт";
            layoutControlItem41.Location = new System.Drawing.Point(270, 0);
            layoutControlItem41.Name = "layoutControlItem41";
            layoutControlItem41.Size = new System.Drawing.Size(219, 24);
            layoutControlItem41.Text = "Порт";
            layoutControlItem41.TextSize = new System.Drawing.Size(75, 13);
            // 
            // radioGroupConnType
            // 
            radioGroupConnType.Location = new System.Drawing.Point(24, 69);
            radioGroupConnType.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            radioGroupConnType.Name = "radioGroupConnType";
            radioGroupConnType.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] { new DevExpress.XtraEditors.Controls.RadioGroupItem(null, "[Нет]"), new DevExpress.XtraEditors.Controls.RadioGroupItem("", "COM порт"), new DevExpress.XtraEditors.Controls.RadioGroupItem("Modem", "Модем"), new DevExpress.XtraEditors.Controls.RadioGroupItem(null, "TCP"), new DevExpress.XtraEditors.Controls.RadioGroupItem(null, "UDP"), new DevExpress.XtraEditors.Controls.RadioGroupItem(null, "Радиус") });
            radioGroupConnType.Properties.ItemsLayout = DevExpress.XtraEditors.RadioGroupItemsLayout.Flow;
            radioGroupConnType.Size = new System.Drawing.Size(551, 40);
            radioGroupConnType.StyleController = layoutControl5;
            radioGroupConnType.TabIndex = 58;
            radioGroupConnType.SelectedIndexChanged += new System.EventHandler(this.radioGroupConnType_SelectedIndexChanged);
            // 
            // cbPollInterval
            // 
            cbPollInterval.DataBindings.Add(new System.Windows.Forms.Binding("EditValue", nodeBindingSource, "pollInterval", true));
            cbPollInterval.Location = new System.Drawing.Point(286, 12);
            cbPollInterval.Margin = new System.Windows.Forms.Padding(6);
            cbPollInterval.Name = "cbPollInterval";
            cbPollInterval.Properties.AutoComplete = false;
            cbPollInterval.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            cbPollInterval.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            cbPollInterval.Properties.CustomItemDisplayText += new DevExpress.XtraEditors.CustomItemDisplayTextEventHandler(cbPollInterval_Properties_CustomItemDisplayText);
            cbPollInterval.Size = new System.Drawing.Size(129, 20);
            cbPollInterval.StyleController = layoutControl5;
            cbPollInterval.TabIndex = 37;
            cbPollInterval.BeforePopup += new System.EventHandler(cbPollInterval_BeforePopup);
            cbPollInterval.CustomDisplayText += new DevExpress.XtraEditors.Controls.CustomDisplayTextEventHandler(cbPollInterval_CustomDisplayText_1);
            // 
            // layoutControlGroup5
            // 
            layoutControlGroup5.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            layoutControlGroup5.GroupBordersVisible = false;
            layoutControlGroup5.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] { layoutControlItem27, emptySpaceItem11, emptySpaceItem12, layoutControlGroup10, groupBus });
            layoutControlGroup5.Name = "layoutControlGroup5";
            layoutControlGroup5.Size = new System.Drawing.Size(599, 432);
            layoutControlGroup5.TextVisible = false;
            // 
            // layoutControlItem27
            // 
            layoutControlItem27.Control = cbPollInterval;
            layoutControlItem27.Location = new System.Drawing.Point(165, 0);
            layoutControlItem27.Name = "layoutControlItem27";
            layoutControlItem27.Size = new System.Drawing.Size(242, 24);
            layoutControlItem27.Text = "Интервал опроса";
            layoutControlItem27.TextSize = new System.Drawing.Size(97, 13);
            // 
            // emptySpaceItem11
            // 
            emptySpaceItem11.AllowHotTrack = false;
            emptySpaceItem11.Location = new System.Drawing.Point(0, 0);
            emptySpaceItem11.Name = "emptySpaceItem11";
            emptySpaceItem11.Size = new System.Drawing.Size(165, 24);
            emptySpaceItem11.TextSize = new System.Drawing.Size(0, 0);
            // 
            // emptySpaceItem12
            // 
            emptySpaceItem12.AllowHotTrack = false;
            emptySpaceItem12.Location = new System.Drawing.Point(407, 0);
            emptySpaceItem12.Name = "emptySpaceItem12";
            emptySpaceItem12.Size = new System.Drawing.Size(172, 24);
            emptySpaceItem12.TextSize = new System.Drawing.Size(0, 0);
            // 
            // layoutControlGroup10
            // 
            layoutControlGroup10.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] { layoutControlItem28, layoutControlItem39 });
            layoutControlGroup10.Location = new System.Drawing.Point(0, 24);
            layoutControlGroup10.Name = "layoutControlGroup10";
            layoutControlGroup10.Size = new System.Drawing.Size(579, 293);
            layoutControlGroup10.Text = "Соединение";
            // 
            // layoutControlItem28
            // 
            layoutControlItem28.Control = radioGroupConnType;
            layoutControlItem28.Location = new System.Drawing.Point(0, 0);
            layoutControlItem28.MaxSize = new System.Drawing.Size(0, 44);
            layoutControlItem28.MinSize = new System.Drawing.Size(54, 44);
            layoutControlItem28.Name = "layoutControlItem28";
            layoutControlItem28.Size = new System.Drawing.Size(555, 44);
            layoutControlItem28.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            layoutControlItem28.TextSize = new System.Drawing.Size(0, 0);
            layoutControlItem28.TextVisible = false;
            // 
            // layoutControlItem39
            // 
            layoutControlItem39.Control = xtraTabControl;
            layoutControlItem39.Location = new System.Drawing.Point(0, 44);
            layoutControlItem39.Name = "layoutControlItem39";
            layoutControlItem39.Size = new System.Drawing.Size(555, 204);
            layoutControlItem39.TextSize = new System.Drawing.Size(0, 0);
            layoutControlItem39.TextVisible = false;
            // 
            // groupBus
            // 
            groupBus.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] { layoutControlItem40, itemLocalAddr, layoutControlItem42, layoutControlItem43, emptySpaceItem21, emptySpaceItem22 });
            groupBus.Location = new System.Drawing.Point(0, 317);
            groupBus.Name = "groupBus";
            groupBus.Size = new System.Drawing.Size(579, 95);
            groupBus.Text = "Магистраль";
            // 
            // layoutControlItem40
            // 
            layoutControlItem40.Control = spinEditNT;
            layoutControlItem40.Location = new System.Drawing.Point(0, 0);
            layoutControlItem40.Name = "layoutControlItem40";
            layoutControlItem40.Size = new System.Drawing.Size(277, 24);
            layoutControlItem40.Text = "Адрес прибора";
            layoutControlItem40.TextSize = new System.Drawing.Size(97, 13);
            // 
            // itemLocalAddr
            // 
            itemLocalAddr.Control = spinEditLocalNT;
            itemLocalAddr.Location = new System.Drawing.Point(0, 24);
            itemLocalAddr.Name = "itemLocalAddr";
            itemLocalAddr.Size = new System.Drawing.Size(277, 26);
            itemLocalAddr.Text = "Адрес компьютера";
            itemLocalAddr.TextSize = new System.Drawing.Size(97, 13);
            // 
            // layoutControlItem42
            // 
            layoutControlItem42.Control = buttonBusNodes;
            layoutControlItem42.Location = new System.Drawing.Point(352, 0);
            layoutControlItem42.MaxSize = new System.Drawing.Size(203, 26);
            layoutControlItem42.MinSize = new System.Drawing.Size(203, 26);
            layoutControlItem42.Name = "layoutControlItem42";
            layoutControlItem42.Size = new System.Drawing.Size(203, 26);
            layoutControlItem42.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            layoutControlItem42.TextSize = new System.Drawing.Size(0, 0);
            layoutControlItem42.TextVisible = false;
            // 
            // layoutControlItem43
            // 
            layoutControlItem43.Control = spinEditTimeout;
            layoutControlItem43.Location = new System.Drawing.Point(376, 26);
            layoutControlItem43.Name = "layoutControlItem43";
            layoutControlItem43.Size = new System.Drawing.Size(179, 24);
            layoutControlItem43.Text = "Таймаут, мс";
            layoutControlItem43.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.CustomSize;
            layoutControlItem43.TextSize = new System.Drawing.Size(70, 13);
            layoutControlItem43.TextToControlDistance = 5;
            // 
            // emptySpaceItem21
            // 
            emptySpaceItem21.AllowHotTrack = false;
            emptySpaceItem21.Location = new System.Drawing.Point(277, 0);
            emptySpaceItem21.Name = "emptySpaceItem21";
            emptySpaceItem21.Size = new System.Drawing.Size(75, 26);
            emptySpaceItem21.TextSize = new System.Drawing.Size(0, 0);
            // 
            // emptySpaceItem22
            // 
            emptySpaceItem22.AllowHotTrack = false;
            emptySpaceItem22.Location = new System.Drawing.Point(277, 26);
            emptySpaceItem22.Name = "emptySpaceItem22";
            emptySpaceItem22.Size = new System.Drawing.Size(99, 24);
            emptySpaceItem22.TextSize = new System.Drawing.Size(0, 0);
            // 
            // tabPageCommsLog
            // 
            tabPageCommsLog.Controls.Add(commLogFrame);
            tabPageCommsLog.Margin = new System.Windows.Forms.Padding(4);
            tabPageCommsLog.Name = "tabPageCommsLog";
            tabPageCommsLog.Size = new System.Drawing.Size(599, 432);
            tabPageCommsLog.Tag = "comms_log";
            tabPageCommsLog.Text = "Связь журнал";
            // 
            // commLogFrame
            // 
            commLogFrame.Dock = System.Windows.Forms.DockStyle.Fill;
            commLogFrame.Location = new System.Drawing.Point(0, 0);
            commLogFrame.Margin = new System.Windows.Forms.Padding(43, 24, 43, 24);
            commLogFrame.Name = "commLogFrame";
            commLogFrame.Size = new System.Drawing.Size(599, 432);
            commLogFrame.TabIndex = 0;
            // 
            // tabPageReportTemplates
            // 
            tabPageReportTemplates.Controls.Add(layoutControl4);
            tabPageReportTemplates.Margin = new System.Windows.Forms.Padding(4);
            tabPageReportTemplates.Name = "tabPageReportTemplates";
            tabPageReportTemplates.Size = new System.Drawing.Size(599, 432);
            tabPageReportTemplates.Tag = "template_bindings";
            tabPageReportTemplates.Text = "Привязки шаблонов";
            // 
            // layoutControl4
            // 
            layoutControl4.Controls.Add(gridTemplateBindings);
            layoutControl4.Controls.Add(buttonManageTemplates);
            layoutControl4.Dock = System.Windows.Forms.DockStyle.Fill;
            layoutControl4.Location = new System.Drawing.Point(0, 0);
            layoutControl4.Margin = new System.Windows.Forms.Padding(2);
            layoutControl4.Name = "layoutControl4";
            layoutControl4.Root = layoutControlGroup3;
            layoutControl4.Size = new System.Drawing.Size(599, 432);
            layoutControl4.TabIndex = 3;
            layoutControl4.Text = "layoutControl4";
            // 
            // buttonManageTemplates
            // 
            buttonManageTemplates.Location = new System.Drawing.Point(12, 12);
            buttonManageTemplates.Margin = new System.Windows.Forms.Padding(6);
            buttonManageTemplates.Name = "buttonManageTemplates";
            buttonManageTemplates.Size = new System.Drawing.Size(201, 22);
            buttonManageTemplates.StyleController = layoutControl4;
            buttonManageTemplates.TabIndex = 2;
            buttonManageTemplates.Text = "Управление шаблонами отчётов";
            buttonManageTemplates.Click += new System.EventHandler(buttonManageTemplates_Click);
            // 
            // layoutControlGroup3
            // 
            layoutControlGroup3.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            layoutControlGroup3.GroupBordersVisible = false;
            layoutControlGroup3.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] { layoutControlItem25, layoutControlItem26, emptySpaceItem10 });
            layoutControlGroup3.Name = "layoutControlGroup3";
            layoutControlGroup3.Size = new System.Drawing.Size(599, 432);
            layoutControlGroup3.TextVisible = false;
            // 
            // layoutControlItem25
            // 
            layoutControlItem25.Control = buttonManageTemplates;
            layoutControlItem25.Location = new System.Drawing.Point(0, 0);
            layoutControlItem25.Name = "layoutControlItem25";
            layoutControlItem25.Size = new System.Drawing.Size(205, 26);
            layoutControlItem25.TextSize = new System.Drawing.Size(0, 0);
            layoutControlItem25.TextVisible = false;
            // 
            // layoutControlItem26
            // 
            layoutControlItem26.Control = gridTemplateBindings;
            layoutControlItem26.Location = new System.Drawing.Point(0, 26);
            layoutControlItem26.Name = "layoutControlItem26";
            layoutControlItem26.Size = new System.Drawing.Size(579, 386);
            layoutControlItem26.TextSize = new System.Drawing.Size(0, 0);
            layoutControlItem26.TextVisible = false;
            // 
            // emptySpaceItem10
            // 
            emptySpaceItem10.AllowHotTrack = false;
            emptySpaceItem10.Location = new System.Drawing.Point(205, 0);
            emptySpaceItem10.Name = "emptySpaceItem10";
            emptySpaceItem10.Size = new System.Drawing.Size(374, 26);
            emptySpaceItem10.TextSize = new System.Drawing.Size(0, 0);
            // 
            // tabPageSensors
            // 
            tabPageSensors.Controls.Add(xtraScrollableControlPipes);
            tabPageSensors.Margin = new System.Windows.Forms.Padding(4);
            tabPageSensors.Name = "tabPageSensors";
            tabPageSensors.Size = new System.Drawing.Size(599, 432);
            tabPageSensors.Tag = "node_sensors";
            tabPageSensors.Text = "Датчики";
            // 
            // xtraScrollableControlPipes
            // 
            xtraScrollableControlPipes.Appearance.BackColor = System.Drawing.Color.Transparent;
            xtraScrollableControlPipes.Appearance.Options.UseBackColor = true;
            xtraScrollableControlPipes.Dock = System.Windows.Forms.DockStyle.Fill;
            xtraScrollableControlPipes.Location = new System.Drawing.Point(0, 0);
            xtraScrollableControlPipes.Margin = new System.Windows.Forms.Padding(2);
            xtraScrollableControlPipes.Name = "xtraScrollableControlPipes";
            xtraScrollableControlPipes.Size = new System.Drawing.Size(599, 432);
            xtraScrollableControlPipes.TabIndex = 1;
            // 
            // xtraTabPageReadSet
            // 
            xtraTabPageReadSet.Appearance.PageClient.BackColor = System.Drawing.Color.Khaki;
            xtraTabPageReadSet.Appearance.PageClient.Options.UseBackColor = true;
            xtraTabPageReadSet.Controls.Add(readSetFrame);
            xtraTabPageReadSet.Margin = new System.Windows.Forms.Padding(2);
            xtraTabPageReadSet.Name = "xtraTabPageReadSet";
            xtraTabPageReadSet.Size = new System.Drawing.Size(599, 432);
            xtraTabPageReadSet.Tag = "comms_set";
            xtraTabPageReadSet.Text = "Набор данных";
            // 
            // treeList
            // 
            treeList.AutoFillColumn = treeListColumn1;
            treeList.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] { treeListColumn1 });
            treeList.FixedLineWidth = 1;
            treeList.HorzScrollStep = 1;
            treeList.Location = new System.Drawing.Point(12, 12);
            treeList.Margin = new System.Windows.Forms.Padding(6);
            treeList.MinWidth = 45;
            treeList.Name = "treeList";
            treeList.BeginUnboundLoad();
            treeList.AppendNode(new object[] { "Узел" }, -1);
            treeList.AppendNode(new object[] { "Общие" }, 0, "node_common");
            treeList.AppendNode(new object[] { "Прибор" }, 0, "node_meter");
            treeList.AppendNode(new object[] { "Датчики" }, 0, "node_sensors");
            treeList.AppendNode(new object[] { "Польз. атрибуты" }, 0, "node_attrs");
            treeList.AppendNode(new object[] { "Опрос" }, -1);
            treeList.AppendNode(new object[] { "Параметры" }, 5, "comms_settings");
            treeList.AppendNode(new object[] { "Набор данных" }, 5, "comms_set");
            treeList.AppendNode(new object[] { "Журнал" }, 5, "comms_log");
            treeList.AppendNode(new object[] { "Отчёты" }, -1);
            treeList.AppendNode(new object[] { "Привязка шаблонов" }, 9, "template_bindings");
            treeList.EndUnboundLoad();
            treeList.OptionsView.AutoWidth = false;
            treeList.OptionsView.FocusRectStyle = DevExpress.XtraTreeList.DrawFocusRectStyle.RowFocus;
            treeList.OptionsView.RootCheckBoxStyle = DevExpress.XtraTreeList.NodeCheckBoxStyle.None;
            treeList.OptionsView.ShowFilterPanelMode = DevExpress.XtraTreeList.ShowFilterPanelMode.Never;
            treeList.OptionsView.ShowTreeLines = DevExpress.Utils.DefaultBoolean.True;
            treeList.ShowButtonMode = DevExpress.XtraTreeList.ShowButtonModeEnum.ShowAlways;
            treeList.Size = new System.Drawing.Size(135, 457);
            treeList.TabIndex = 39;
            treeList.TreeLevelWidth = 12;
            treeList.TreeViewColumn = treeListColumn1;
            treeList.ViewStyle = DevExpress.XtraTreeList.TreeListViewStyle.TreeView;
            treeList.NodeCellStyle += new DevExpress.XtraTreeList.GetCustomNodeCellStyleEventHandler(treeList_NodeCellStyle);
            treeList.BeforeCollapse += new DevExpress.XtraTreeList.BeforeCollapseEventHandler(treeList_BeforeCollapse);
            treeList.FocusedNodeChanged += new DevExpress.XtraTreeList.FocusedNodeChangedEventHandler(treeList_FocusedNodeChanged);
            // 
            // treeListColumn1
            // 
            treeListColumn1.Caption = "treeListColumn1";
            treeListColumn1.FieldName = "treeListColumn1";
            treeListColumn1.MinWidth = 36;
            treeListColumn1.Name = "treeListColumn1";
            treeListColumn1.OptionsColumn.AllowMoveToCustomizationForm = false;
            treeListColumn1.OptionsColumn.AllowSize = false;
            treeListColumn1.OptionsColumn.AllowSort = false;
            treeListColumn1.ShowButtonMode = DevExpress.XtraTreeList.ShowButtonModeEnum.ShowAlways;
            treeListColumn1.UnboundDataType = typeof(string);
            treeListColumn1.Visible = true;
            treeListColumn1.VisibleIndex = 0;
            treeListColumn1.Width = 133;
            // 
            // layoutControlGroup4
            // 
            layoutControlGroup4.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            layoutControlGroup4.GroupBordersVisible = false;
            layoutControlGroup4.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] { layoutControlItem10, layoutControlItem11, layoutControlItem12, layoutControlItem13, emptySpaceItem1, emptySpaceItem8 });
            layoutControlGroup4.Name = "Root";
            layoutControlGroup4.Size = new System.Drawing.Size(764, 507);
            layoutControlGroup4.TextVisible = false;
            // 
            // layoutControlItem10
            // 
            layoutControlItem10.Control = treeList;
            layoutControlItem10.Location = new System.Drawing.Point(0, 0);
            layoutControlItem10.Name = "layoutControlItem10";
            layoutControlItem10.Size = new System.Drawing.Size(139, 461);
            layoutControlItem10.TextSize = new System.Drawing.Size(0, 0);
            layoutControlItem10.TextVisible = false;
            // 
            // layoutControlItem11
            // 
            layoutControlItem11.Control = tabControl;
            layoutControlItem11.Location = new System.Drawing.Point(139, 0);
            layoutControlItem11.Name = "layoutControlItem11";
            layoutControlItem11.Size = new System.Drawing.Size(605, 461);
            layoutControlItem11.TextSize = new System.Drawing.Size(0, 0);
            layoutControlItem11.TextVisible = false;
            // 
            // layoutControlItem12
            // 
            layoutControlItem12.Control = buttonOk;
            layoutControlItem12.Location = new System.Drawing.Point(546, 461);
            layoutControlItem12.Name = "layoutControlItem12";
            layoutControlItem12.Size = new System.Drawing.Size(91, 26);
            layoutControlItem12.TextSize = new System.Drawing.Size(0, 0);
            layoutControlItem12.TextVisible = false;
            // 
            // layoutControlItem13
            // 
            layoutControlItem13.Control = buttonCancel;
            layoutControlItem13.Location = new System.Drawing.Point(648, 461);
            layoutControlItem13.Name = "layoutControlItem13";
            layoutControlItem13.Size = new System.Drawing.Size(96, 26);
            layoutControlItem13.TextSize = new System.Drawing.Size(0, 0);
            layoutControlItem13.TextVisible = false;
            // 
            // emptySpaceItem1
            // 
            emptySpaceItem1.AllowHotTrack = false;
            emptySpaceItem1.Location = new System.Drawing.Point(0, 461);
            emptySpaceItem1.Name = "emptySpaceItem1";
            emptySpaceItem1.Size = new System.Drawing.Size(546, 26);
            emptySpaceItem1.TextSize = new System.Drawing.Size(0, 0);
            // 
            // emptySpaceItem8
            // 
            emptySpaceItem8.AllowHotTrack = false;
            emptySpaceItem8.Location = new System.Drawing.Point(637, 461);
            emptySpaceItem8.Name = "emptySpaceItem8";
            emptySpaceItem8.Size = new System.Drawing.Size(11, 26);
            emptySpaceItem8.TextSize = new System.Drawing.Size(0, 0);
            // 
            // NodeEditForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = buttonCancel;
            this.ClientSize = new System.Drawing.Size(764, 507);
            this.Controls.Add(layoutControlForm);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "NodeEditForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "NodeEditForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(NodeEditForm_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(NodeEditForm_FormClosed);
            this.Shown += new System.EventHandler(NodeEditForm_Shown);
            ((System.ComponentModel.ISupportInitialize)(gridTemplateBindings)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(gridViewTemplates)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(repositoryItemMemoExEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(repositoryItemCheckEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(textEditName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(nodeBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControl1)).EndInit();
            layoutControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(memoEditComment.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(textEdit5.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(dateEditProvContractDate.Properties.CalendarTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(dateEditProvContractDate.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(textEditResponsible.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(textEditFrmSummer.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(textEditAddress.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(clientLookUpEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(clientsBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(searchLookUpEdit2View)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(textEditProvider.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(textEditFrmWinter.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(textEdit4.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(dateEdit1.Properties.CalendarTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(dateEdit1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(textEditProvContractNo.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(textEditContrFlow.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(textEditEngineer.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(textEditSI.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(textEditContrLoad.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(Root)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem8)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutContrFlow)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutContrLoad)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutSI)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(emptySpaceItem2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutFrmWinter)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutFrmSummer)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem14)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem15)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem16)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(emptySpaceItem5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem17)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(emptySpaceItem7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(busesBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlForm)).EndInit();
            layoutControlForm.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(tabControl)).EndInit();
            tabControl.ResumeLayout(false);
            tabPageGeneral.ResumeLayout(false);
            _tabPageMeter.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(layoutControl2)).EndInit();
            layoutControl2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(textEditMeterSerialNo.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(textEditMeterType.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(textEdit2.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(textEdit3.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(textEditMeterId.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(dateEditMtrEOV.Properties.CalendarTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(dateEditMtrEOV.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlGroup1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem18)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(emptySpaceItem6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem20)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem21)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem22)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem19)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem9)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(emptySpaceItem3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(emptySpaceItem4)).EndInit();
            _tabPageUserAttrs.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(layoutControl3)).EndInit();
            layoutControl3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(gridCustomProps)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(nodePropsBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(gridViewCustomProps)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlGroup2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem24)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem23)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(emptySpaceItem9)).EndInit();
            tabPageComms.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(layoutControl5)).EndInit();
            layoutControl5.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(spinEditTimeout.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(spinEditLocalNT.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(spinEditNT.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(xtraTabControl)).EndInit();
            xtraTabControl.ResumeLayout(false);
            xtraTabPageOffline.ResumeLayout(false);
            xtraTabPageSerial.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(layoutControl6)).EndInit();
            layoutControl6.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(comboBoxBaudRate.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(portLookupEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlGroup6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem29)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(emptySpaceItem13)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem30)).EndInit();
            xtraTabPageModem.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(dataLayoutControl1)).EndInit();
            dataLayoutControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(checkedComboBoxEditModems.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(lookUpEditPhoneNo.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlGroup7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem31)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(emptySpaceItem14)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItemModems)).EndInit();
            xtraTabPageIP.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(layoutControl7)).EndInit();
            layoutControl7.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(numericUpDownIPPort.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(lookupEditIPAddr.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlGroup8)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(emptySpaceItem15)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(emptySpaceItem16)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem32)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem33)).EndInit();
            xtraTabPageRadius.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(layoutControl8)).EndInit();
            layoutControl8.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(lookupEditRadAddr.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(textEditRadAdapterId.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(textEditRadPassword.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(textEditRadUsername.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(numericUpDownRadPort.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlGroup9)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem35)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem36)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem37)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(emptySpaceItem17)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(emptySpaceItem18)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(emptySpaceItem19)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem38)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(emptySpaceItem20)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem41)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(radioGroupConnType.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(cbPollInterval.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlGroup5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem27)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(emptySpaceItem11)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(emptySpaceItem12)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlGroup10)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem28)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem39)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(groupBus)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem40)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(itemLocalAddr)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem42)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem43)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(emptySpaceItem21)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(emptySpaceItem22)).EndInit();
            tabPageCommsLog.ResumeLayout(false);
            tabPageReportTemplates.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(layoutControl4)).EndInit();
            layoutControl4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(layoutControlGroup3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem25)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem26)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(emptySpaceItem10)).EndInit();
            tabPageSensors.ResumeLayout(false);
            xtraTabPageReadSet.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(treeList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlGroup4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem10)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem11)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem12)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem13)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(emptySpaceItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(emptySpaceItem8)).EndInit();
            ResumeLayout(false);
        }

        #endregion
    }
}
