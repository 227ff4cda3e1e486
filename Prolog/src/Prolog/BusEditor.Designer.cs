namespace Prolog
{
	partial class BusEditor
	{
		private System.ComponentModel.IContainer components;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			DevExpress.XtraEditors.Controls.EditorButtonImageOptions editorButtonImageOptions1 = new DevExpress.XtraEditors.Controls.EditorButtonImageOptions();
			DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject1 = new DevExpress.Utils.SerializableAppearanceObject();
			DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject2 = new DevExpress.Utils.SerializableAppearanceObject();
			DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject3 = new DevExpress.Utils.SerializableAppearanceObject();
			DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject4 = new DevExpress.Utils.SerializableAppearanceObject();
			this.connGroupControl = new DevExpress.XtraEditors.GroupControl();
			this.groupControl2 = new DevExpress.XtraEditors.GroupControl();
			this.spinEditTimeout = new DevExpress.XtraEditors.SpinEdit();
			this.label1 = new System.Windows.Forms.Label();
			this.checkEditLocalAddr = new DevExpress.XtraEditors.CheckEdit();
			this.label3 = new System.Windows.Forms.Label();
			this.textEditConnType = new DevExpress.XtraEditors.TextEdit();
			this.label12 = new System.Windows.Forms.Label();
			this.textEditProto = new DevExpress.XtraEditors.TextEdit();
			this.spinEditLocalNT = new DevExpress.XtraEditors.SpinEdit();
			this.busBindingSource = new System.Windows.Forms.BindingSource(this.components);
			((System.ComponentModel.ISupportInitialize)(this.connGroupControl)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.groupControl2)).BeginInit();
			this.groupControl2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.spinEditTimeout.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.checkEditLocalAddr.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.textEditConnType.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.textEditProto.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.spinEditLocalNT.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.busBindingSource)).BeginInit();
			this.SuspendLayout();
			// 
			// connGroupControl
			// 
			this.SetBoundPropertyName(this.connGroupControl, "");
			this.connGroupControl.Location = new System.Drawing.Point(2, 142);
			this.connGroupControl.Name = "connGroupControl";
			this.connGroupControl.Size = new System.Drawing.Size(500, 250);
			this.connGroupControl.TabIndex = 36;
			this.connGroupControl.Text = "Настройки подключения";
			// 
			// groupControl2
			// 
			this.SetBoundPropertyName(this.groupControl2, "");
			this.groupControl2.Controls.Add(this.spinEditTimeout);
			this.groupControl2.Controls.Add(this.label1);
			this.groupControl2.Controls.Add(this.checkEditLocalAddr);
			this.groupControl2.Controls.Add(this.label3);
			this.groupControl2.Controls.Add(this.textEditConnType);
			this.groupControl2.Controls.Add(this.label12);
			this.groupControl2.Controls.Add(this.textEditProto);
			this.groupControl2.Controls.Add(this.spinEditLocalNT);
			this.groupControl2.Location = new System.Drawing.Point(2, 3);
			this.groupControl2.Name = "groupControl2";
			this.groupControl2.Size = new System.Drawing.Size(500, 121);
			this.groupControl2.TabIndex = 35;
			this.groupControl2.Text = "Шина";
			// 
			// spinEditTimeout
			// 
			this.SetBoundPropertyName(this.spinEditTimeout, "");
			this.spinEditTimeout.DataBindings.Add(new System.Windows.Forms.Binding("EditValue", this.busBindingSource, "Timeout", true));
			this.spinEditTimeout.EditValue = new decimal(new int[] { 2000, 0, 0, 0 });
			this.spinEditTimeout.Location = new System.Drawing.Point(93, 74);
			this.spinEditTimeout.Name = "spinEditTimeout";
			this.spinEditTimeout.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
				new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo),
				new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Undo, "", -1, true, true, false, editorButtonImageOptions1, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject1, serializableAppearanceObject2, serializableAppearanceObject3, serializableAppearanceObject4, "Сброс в значение по умолчанию", null, null, DevExpress.Utils.ToolTipAnchor.Default)});
			this.spinEditTimeout.Properties.Increment = new decimal(new int[] { 500, 0, 0, 0 });
			this.spinEditTimeout.Properties.IsFloatValue = false;
			this.spinEditTimeout.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.None;
			this.spinEditTimeout.Properties.MaxValue = new decimal(new int[] { 60000, 0, 0, 0 });
			this.spinEditTimeout.Properties.MinValue = new decimal(new int[] { 2000, 0, 0, 0 });
			this.spinEditTimeout.Properties.NullText = "[по умолчанию]";
			this.spinEditTimeout.Size = new System.Drawing.Size(100, 20);
			this.spinEditTimeout.TabIndex = 36;
			this.spinEditTimeout.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.spinEditTimeout_ButtonClick);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.SetBoundPropertyName(this.label1, "");
			this.label1.Location = new System.Drawing.Point(17, 78);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(67, 13);
			this.label1.TabIndex = 35;
			this.label1.Text = "Таймаут, мс";
			// 
			// checkEditLocalAddr
			// 
			this.SetBoundPropertyName(this.checkEditLocalAddr, "");
			this.checkEditLocalAddr.Location = new System.Drawing.Point(221, 75);
			this.checkEditLocalAddr.Name = "checkEditLocalAddr";
			this.checkEditLocalAddr.Properties.Caption = "Использовать \"собственный\" адрес";
			this.checkEditLocalAddr.Size = new System.Drawing.Size(205, 20);
			this.checkEditLocalAddr.TabIndex = 33;
			this.checkEditLocalAddr.CheckedChanged += new System.EventHandler(this.checkEditLocalAddr_CheckedChanged);
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.SetBoundPropertyName(this.label3, "");
			this.label3.Location = new System.Drawing.Point(225, 38);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(78, 13);
			this.label3.TabIndex = 30;
			this.label3.Text = "Подключение";
			// 
			// textEditConnType
			// 
			this.SetBoundPropertyName(this.textEditConnType, "");
			this.textEditConnType.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.busBindingSource, "ConnectionTypeStr", true));
			this.textEditConnType.Location = new System.Drawing.Point(309, 35);
			this.textEditConnType.Name = "textEditConnType";
			this.textEditConnType.Properties.ReadOnly = true;
			this.textEditConnType.Size = new System.Drawing.Size(172, 20);
			this.textEditConnType.TabIndex = 31;
			// 
			// label12
			// 
			this.label12.AutoSize = true;
			this.SetBoundPropertyName(this.label12, "");
			this.label12.Location = new System.Drawing.Point(18, 38);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(56, 13);
			this.label12.TabIndex = 18;
			this.label12.Text = "Протокол";
			// 
			// textEditProto
			// 
			this.SetBoundPropertyName(this.textEditProto, "");
			this.textEditProto.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.busBindingSource, "protoStr", true));
			this.textEditProto.Location = new System.Drawing.Point(93, 35);
			this.textEditProto.Name = "textEditProto";
			this.textEditProto.Properties.ReadOnly = true;
			this.textEditProto.Size = new System.Drawing.Size(100, 20);
			this.textEditProto.TabIndex = 21;
			// 
			// spinEditLocalNT
			// 
			this.SetBoundPropertyName(this.spinEditLocalNT, "");
			this.spinEditLocalNT.DataBindings.Add(new System.Windows.Forms.Binding("EditValue", this.busBindingSource, "localAddr", true));
			this.spinEditLocalNT.EditValue = new decimal(new int[] { 0, 0, 0, 0 });
			this.spinEditLocalNT.Location = new System.Drawing.Point(432, 75);
			this.spinEditLocalNT.Name = "spinEditLocalNT";
			this.spinEditLocalNT.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.True;
			this.spinEditLocalNT.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
				new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.spinEditLocalNT.Properties.DisplayFormat.FormatString = "00";
			this.spinEditLocalNT.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
			this.spinEditLocalNT.Properties.EditFormat.FormatString = "00";
			this.spinEditLocalNT.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
			this.spinEditLocalNT.Properties.IsFloatValue = false;
			this.spinEditLocalNT.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.None;
			this.spinEditLocalNT.Properties.MaxValue = new decimal(new int[] { 255, 0, 0, 0 });
			this.spinEditLocalNT.Properties.NullText = "?";
			this.spinEditLocalNT.Size = new System.Drawing.Size(49, 20);
			this.spinEditLocalNT.TabIndex = 4;
			// 
			// busBindingSource
			// 
			this.busBindingSource.DataSource = typeof(DbServices.Bus);
			// 
			// BusEditor
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add(this.connGroupControl);
			this.Controls.Add(this.groupControl2);
			this.Name = "BusEditor";
			this.Size = new System.Drawing.Size(505, 395);
			this.Load += new System.EventHandler(this.BusEditor_Load);
			this.Validating += new System.ComponentModel.CancelEventHandler(this.BusEditor_Validating);
			((System.ComponentModel.ISupportInitialize)(this.connGroupControl)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.groupControl2)).EndInit();
			this.groupControl2.ResumeLayout(false);
			this.groupControl2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.spinEditTimeout.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.checkEditLocalAddr.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.textEditConnType.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.textEditProto.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.spinEditLocalNT.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.busBindingSource)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.BindingSource busBindingSource;
		private DevExpress.XtraEditors.GroupControl connGroupControl;
		private DevExpress.XtraEditors.GroupControl groupControl2;
		private DevExpress.XtraEditors.SpinEdit spinEditTimeout;
		private System.Windows.Forms.Label label1;
		private DevExpress.XtraEditors.CheckEdit checkEditLocalAddr;
		private System.Windows.Forms.Label label3;
		private DevExpress.XtraEditors.TextEdit textEditConnType;
		private System.Windows.Forms.Label label12;
		private DevExpress.XtraEditors.TextEdit textEditProto;
		private DevExpress.XtraEditors.SpinEdit spinEditLocalNT;
	}
}
