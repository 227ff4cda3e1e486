namespace Prolog
{
	partial class ConnectionWizard
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.wizard = new DevExpress.XtraWizard.WizardControl();
			this.wizardPageProtocol = new DevExpress.XtraWizard.WelcomeWizardPage();
			this.checkEditSPNet = new DevExpress.XtraEditors.CheckEdit();
			this.checkEditM4 = new DevExpress.XtraEditors.CheckEdit();
			this.pageCompletion = new DevExpress.XtraWizard.CompletionWizardPage();
			this.wizardPageConnType = new DevExpress.XtraWizard.WizardPage();
			this.checkEditUDP = new DevExpress.XtraEditors.CheckEdit();
			this.checkEditRadius = new DevExpress.XtraEditors.CheckEdit();
			this.checkEditSerial = new DevExpress.XtraEditors.CheckEdit();
			this.checkEditTCP = new DevExpress.XtraEditors.CheckEdit();
			this.checkEditModem = new DevExpress.XtraEditors.CheckEdit();
			this.pageSerial = new DevExpress.XtraWizard.WizardPage();
			this.comFrame = new Prolog.ConnEdits.COMFrameControl();
			this.pageIP = new DevExpress.XtraWizard.WizardPage();
			this.ipFrame = new Prolog.ConnEdits.IPFrameControl();
			this.pageModem = new DevExpress.XtraWizard.WizardPage();
			this.modemFrame = new Prolog.ConnEdits.ModemFrameControl();
			this.pageRadius = new DevExpress.XtraWizard.WizardPage();
			this.radiusFrame = new Prolog.ConnEdits.RadiusFrameControl();
			((System.ComponentModel.ISupportInitialize)(this.wizard)).BeginInit();
			this.wizard.SuspendLayout();
			this.wizardPageProtocol.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.checkEditSPNet.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.checkEditM4.Properties)).BeginInit();
			this.wizardPageConnType.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.checkEditUDP.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.checkEditRadius.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.checkEditSerial.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.checkEditTCP.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.checkEditModem.Properties)).BeginInit();
			this.pageSerial.SuspendLayout();
			this.pageIP.SuspendLayout();
			this.pageModem.SuspendLayout();
			this.pageRadius.SuspendLayout();
			this.SuspendLayout();
			// 
			// wizard
			// 
			this.wizard.Controls.Add(this.wizardPageProtocol);
			this.wizard.Controls.Add(this.pageCompletion);
			this.wizard.Controls.Add(this.wizardPageConnType);
			this.wizard.Controls.Add(this.pageSerial);
			this.wizard.Controls.Add(this.pageIP);
			this.wizard.Controls.Add(this.pageModem);
			this.wizard.Controls.Add(this.pageRadius);
			this.wizard.Dock = System.Windows.Forms.DockStyle.Fill;
			this.wizard.ImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.wizard.Name = "wizard";
			this.wizard.Pages.AddRange(new DevExpress.XtraWizard.BaseWizardPage[] {
			this.wizardPageProtocol,
			this.wizardPageConnType,
			this.pageSerial,
			this.pageIP,
			this.pageModem,
			this.pageRadius,
			this.pageCompletion});
			this.wizard.Size = new System.Drawing.Size(554, 373);
			this.wizard.SelectedPageChanged += new DevExpress.XtraWizard.WizardPageChangedEventHandler(this.wizard_SelectedPageChanged);
			this.wizard.SelectedPageChanging += new DevExpress.XtraWizard.WizardPageChangingEventHandler(this.wizard_SelectedPageChanging);
			// 
			// wizardPageProtocol
			// 
			this.wizardPageProtocol.CausesValidation = true;
			this.wizardPageProtocol.Controls.Add(this.checkEditSPNet);
			this.wizardPageProtocol.Controls.Add(this.checkEditM4);
			this.wizardPageProtocol.IntroductionText = "Выберите протокол прибора, для которого создается подключение:";
			this.wizardPageProtocol.Name = "wizardPageProtocol";
			this.wizardPageProtocol.ProceedText = "Нажмите \"Далее\" чтобы продолжить";
			this.wizardPageProtocol.Size = new System.Drawing.Size(337, 241);
			this.wizardPageProtocol.Text = "Создание подключения";
			this.wizardPageProtocol.PageValidating += new DevExpress.XtraWizard.WizardPageValidatingEventHandler(this.wizardPageProto_PageValidating);
			this.wizardPageProtocol.PageInit += new System.EventHandler(this.wizardPageProto_PageInit);
			// 
			// checkEditSPNet
			// 
			this.checkEditSPNet.Location = new System.Drawing.Point(45, 92);
			this.checkEditSPNet.Name = "checkEditSPNet";
			this.checkEditSPNet.Properties.Caption = "СПСеть (приборы СПТ96x, СПГ76x, СПЕ)";
			this.checkEditSPNet.Properties.RadioGroupIndex = 0;
			this.checkEditSPNet.Size = new System.Drawing.Size(243, 20);
			this.checkEditSPNet.TabIndex = 2;
			this.checkEditSPNet.TabStop = false;
			this.checkEditSPNet.CheckStateChanged += new System.EventHandler(this.checkEditProto_CheckStateChanged);
			// 
			// checkEditM4
			// 
			this.checkEditM4.Location = new System.Drawing.Point(45, 67);
			this.checkEditM4.Name = "checkEditM4";
			this.checkEditM4.Properties.Caption = "протокол M4 (приборы 94x, 74x)";
			this.checkEditM4.Properties.RadioGroupIndex = 0;
			this.checkEditM4.Size = new System.Drawing.Size(200, 20);
			this.checkEditM4.TabIndex = 1;
			this.checkEditM4.TabStop = false;
			this.checkEditM4.CheckStateChanged += new System.EventHandler(this.checkEditProto_CheckStateChanged);
			// 
			// pageCompletion
			// 
			this.pageCompletion.FinishText = "Подключение успешно создано.";
			this.pageCompletion.Name = "pageCompletion";
			this.pageCompletion.Size = new System.Drawing.Size(337, 241);
			this.pageCompletion.Text = "Создание подключения";
			this.pageCompletion.PageInit += new System.EventHandler(this.pageCompletion_PageInit);
			// 
			// wizardPageConnType
			// 
			this.wizardPageConnType.Controls.Add(this.checkEditUDP);
			this.wizardPageConnType.Controls.Add(this.checkEditRadius);
			this.wizardPageConnType.Controls.Add(this.checkEditSerial);
			this.wizardPageConnType.Controls.Add(this.checkEditTCP);
			this.wizardPageConnType.Controls.Add(this.checkEditModem);
			this.wizardPageConnType.DescriptionText = "Выберите средство соединения с прибором:";
			this.wizardPageConnType.Name = "wizardPageConnType";
			this.wizardPageConnType.Size = new System.Drawing.Size(522, 230);
			this.wizardPageConnType.Text = "Тип соединения";
			this.wizardPageConnType.PageValidating += new DevExpress.XtraWizard.WizardPageValidatingEventHandler(this.wizardPageConnType_PageValidating);
			this.wizardPageConnType.PageInit += new System.EventHandler(this.wizardPageConnType_PageInit);
			// 
			// checkEditUDP
			// 
			this.checkEditUDP.Location = new System.Drawing.Point(216, 136);
			this.checkEditUDP.Name = "checkEditUDP";
			this.checkEditUDP.Properties.Caption = "UDP";
			this.checkEditUDP.Properties.RadioGroupIndex = 0;
			this.checkEditUDP.Size = new System.Drawing.Size(133, 20);
			this.checkEditUDP.TabIndex = 4;
			this.checkEditUDP.TabStop = false;
			this.checkEditUDP.ToolTip = "подключение к приборам, работающим в режиме \"UDP сервер\"";
			this.checkEditUDP.CheckStateChanged += new System.EventHandler(this.checkEditConnType_CheckStateChanged);
			// 
			// checkEditRadius
			// 
			this.checkEditRadius.Location = new System.Drawing.Point(216, 162);
			this.checkEditRadius.Name = "checkEditRadius";
			this.checkEditRadius.Properties.Caption = "система \"Радиус\"";
			this.checkEditRadius.Properties.RadioGroupIndex = 0;
			this.checkEditRadius.Size = new System.Drawing.Size(147, 20);
			this.checkEditRadius.TabIndex = 3;
			this.checkEditRadius.TabStop = false;
			this.checkEditRadius.ToolTip = "подключение к серверу системы \"Радиус\"";
			this.checkEditRadius.CheckStateChanged += new System.EventHandler(this.checkEditConnType_CheckStateChanged);
			// 
			// checkEditSerial
			// 
			this.checkEditSerial.Location = new System.Drawing.Point(216, 60);
			this.checkEditSerial.Name = "checkEditSerial";
			this.checkEditSerial.Properties.Caption = "COM - порт";
			this.checkEditSerial.Properties.RadioGroupIndex = 0;
			this.checkEditSerial.Size = new System.Drawing.Size(163, 20);
			this.checkEditSerial.TabIndex = 0;
			this.checkEditSerial.TabStop = false;
			this.checkEditSerial.ToolTip = "прямое подключение через последовательный порт RS-232";
			this.checkEditSerial.CheckStateChanged += new System.EventHandler(this.checkEditConnType_CheckStateChanged);
			// 
			// checkEditTCP
			// 
			this.checkEditTCP.Location = new System.Drawing.Point(216, 110);
			this.checkEditTCP.Name = "checkEditTCP";
			this.checkEditTCP.Properties.Caption = "TCP";
			this.checkEditTCP.Properties.RadioGroupIndex = 0;
			this.checkEditTCP.Size = new System.Drawing.Size(133, 20);
			this.checkEditTCP.TabIndex = 2;
			this.checkEditTCP.TabStop = false;
			this.checkEditTCP.ToolTip = "подключение к устройствам, напр. АДС98/99 или Moxa NPort, работающим в режиме \"TCP сервер\"";
			this.checkEditTCP.CheckStateChanged += new System.EventHandler(this.checkEditConnType_CheckStateChanged);
			// 
			// checkEditModem
			// 
			this.checkEditModem.Location = new System.Drawing.Point(216, 85);
			this.checkEditModem.Name = "checkEditModem";
			this.checkEditModem.Properties.Caption = "Модем";
			this.checkEditModem.Properties.RadioGroupIndex = 0;
			this.checkEditModem.Size = new System.Drawing.Size(200, 20);
			this.checkEditModem.TabIndex = 1;
			this.checkEditModem.TabStop = false;
			this.checkEditModem.ToolTip = "подключение через проводной или GSM модем";
			this.checkEditModem.CheckStateChanged += new System.EventHandler(this.checkEditConnType_CheckStateChanged);
			// 
			// pageSerial
			// 
			this.pageSerial.Controls.Add(this.comFrame);
			this.pageSerial.DescriptionText = "Выберите последовательный порт и скорость соединения";
			this.pageSerial.Name = "pageSerial";
			this.pageSerial.Size = new System.Drawing.Size(522, 230);
			this.pageSerial.Text = "Параметры COM-порта";
			this.pageSerial.PageValidating += new DevExpress.XtraWizard.WizardPageValidatingEventHandler(this.pageSerial_PageValidating);
			this.pageSerial.PageInit += new System.EventHandler(this.wizardPageSerial_PageInit);
			// 
			// comFrame
			// 
			this.comFrame.Location = new System.Drawing.Point(3, 3);
			this.comFrame.Name = "comFrame";
			this.comFrame.Size = new System.Drawing.Size(516, 222);
			this.comFrame.TabIndex = 0;
			// 
			// pageIP
			// 
			this.pageIP.Controls.Add(this.ipFrame);
			this.pageIP.DescriptionText = "Укажите адрес и порт сервера";
			this.pageIP.Name = "pageIP";
			this.pageIP.Size = new System.Drawing.Size(522, 230);
			this.pageIP.Text = "Параметры ___ соединения";
			this.pageIP.PageValidating += new DevExpress.XtraWizard.WizardPageValidatingEventHandler(this.wizardPageIP_PageValidating);
			this.pageIP.PageInit += new System.EventHandler(this.wizardPageTCP_PageInit);
			// 
			// ipFrame
			// 
			this.ipFrame.Location = new System.Drawing.Point(10, 0);
			this.ipFrame.Name = "ipFrame";
			this.ipFrame.Size = new System.Drawing.Size(500, 225);
			this.ipFrame.TabIndex = 0;
			// 
			// pageModem
			// 
			this.pageModem.Controls.Add(this.modemFrame);
			this.pageModem.DescriptionText = "Выберите модемы и укажите телефонный номер модема на стороне прибора";
			this.pageModem.Name = "pageModem";
			this.pageModem.Size = new System.Drawing.Size(522, 230);
			this.pageModem.Text = "Параметры модемного соединения";
			this.pageModem.PageValidating += new DevExpress.XtraWizard.WizardPageValidatingEventHandler(this.pageModem_PageValidating);
			this.pageModem.PageInit += new System.EventHandler(this.pageModem_PageInit);
			// 
			// modemFrame
			// 
			this.modemFrame.Location = new System.Drawing.Point(11, 0);
			this.modemFrame.Name = "modemFrame";
			this.modemFrame.Size = new System.Drawing.Size(500, 225);
			this.modemFrame.TabIndex = 0;
			// 
			// pageRadius
			// 
			this.pageRadius.Controls.Add(this.radiusFrame);
			this.pageRadius.DescriptionText = "Задайте параметры подключения к серверу";
			this.pageRadius.Name = "pageRadius";
			this.pageRadius.Size = new System.Drawing.Size(522, 230);
			this.pageRadius.Text = "Параметры подключения к серверу \"Радиус\"";
			this.pageRadius.PageValidating += new DevExpress.XtraWizard.WizardPageValidatingEventHandler(this.pageRadius_PageValidating);
			// 
			// radiusFrame
			// 
			this.radiusFrame.Location = new System.Drawing.Point(12, 2);
			this.radiusFrame.Name = "radiusFrame";
			this.radiusFrame.Size = new System.Drawing.Size(500, 225);
			this.radiusFrame.TabIndex = 0;
			// 
			// ConnectionWizard
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.ClientSize = new System.Drawing.Size(554, 373);
			this.Controls.Add(this.wizard);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "ConnectionWizard";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Мастер создания нового подключения";
			((System.ComponentModel.ISupportInitialize)(this.wizard)).EndInit();
			this.wizard.ResumeLayout(false);
			this.wizardPageProtocol.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.checkEditSPNet.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.checkEditM4.Properties)).EndInit();
			this.wizardPageConnType.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.checkEditUDP.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.checkEditRadius.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.checkEditSerial.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.checkEditTCP.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.checkEditModem.Properties)).EndInit();
			this.pageSerial.ResumeLayout(false);
			this.pageIP.ResumeLayout(false);
			this.pageModem.ResumeLayout(false);
			this.pageRadius.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		private DevExpress.XtraWizard.WizardControl wizard;
		private DevExpress.XtraWizard.WelcomeWizardPage wizardPageProtocol;
		private DevExpress.XtraWizard.CompletionWizardPage pageCompletion;
		private DevExpress.XtraEditors.CheckEdit checkEditSPNet;
		private DevExpress.XtraEditors.CheckEdit checkEditM4;
		private DevExpress.XtraWizard.WizardPage wizardPageConnType;
		private DevExpress.XtraEditors.CheckEdit checkEditRadius;
		private DevExpress.XtraEditors.CheckEdit checkEditSerial;
		private DevExpress.XtraEditors.CheckEdit checkEditTCP;
		private DevExpress.XtraEditors.CheckEdit checkEditModem;
		private DevExpress.XtraWizard.WizardPage pageSerial;
		private DevExpress.XtraWizard.WizardPage pageIP;
		private DevExpress.XtraWizard.WizardPage pageModem;
		private DevExpress.XtraWizard.WizardPage pageRadius;
		private Prolog.ConnEdits.COMFrameControl comFrame;
		private Prolog.ConnEdits.IPFrameControl ipFrame;
		private Prolog.ConnEdits.ModemFrameControl modemFrame;
		private Prolog.ConnEdits.RadiusFrameControl radiusFrame;
		private DevExpress.XtraEditors.CheckEdit checkEditUDP;
	}
}
