/*
 * Edits a Bus entity inside a DevExpress grid edit form. When the control becomes visible with a
 * Bus set, it binds to it and builds a connection sub-editor matching its ConnectionType. On
 * validation it writes the local address and the sub-editor's settings back to the Bus, and
 * cancels if the sub-editor rejects them.
 */
using DbServices;
using Galsanor.Comms.Connections;
using Galsanor.Meters;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using Prolog.ConnEdits;

namespace Prolog
{
	public partial class BusEditor : DevExpress.XtraGrid.Views.Grid.EditFormUserControl, IEntityEditor
	{
		private UserControl connEditFrame;

		public Bus Bus { get; private set; }

		public BusEditor()
		{
			InitializeComponent();
		}

		#region IEntityEditor Members

		public object entity {
			get { return Bus; }
			// The cast throws for anything that is not a Bus, while a null Bus makes onShow return
			// at once.
			set { Bus = (Bus)value; }
		}

		#endregion

		private void BusEditor_Load(object sender, System.EventArgs e)
		{
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			// The frame is rebuilt from Bus.address on every show, replacing the previous one.
			if (Visible && !Disposing) {
				onShow();
			}
		}

		private void onShow()
		{
			if (DesignMode || Bus == null) return;
			busBindingSource.DataSource = Bus;

			checkEditLocalAddr.Visible = Bus.proto == BusProtocolType.SPbus;
			checkEditLocalAddr.Checked = Bus.localAddr!=null;
			// Setting Checked to its current value raises no event, so the handler is called
			// directly to sync the address editor's visibility.
			checkEditLocalAddr_CheckedChanged(null, null);

			//  Выберем правильный интерфейс для чтения
			if (Bus.ConnectionType == ConnectionType.Modem) {
				connEditFrame = new ModemFrameControl(Bus.address);
			} else if (Bus.ConnectionType == ConnectionType.Serial) {
				connEditFrame = new COMFrameControl(Bus.address, (int)Bus.baudRate);
			} else if (Bus.ConnectionType == ConnectionType.TCP || Bus.ConnectionType == ConnectionType.UDP) {
				// TCP and UDP addresses are "host:port". Anything else becomes host "?" and port
				// 0, but a non-numeric port still makes Convert.ToInt32 throw.
				string[] parts = Bus.address.Split(':');
				if (parts.Length != 2) {
					parts = new string[] { "?", "0" };
				}
				connEditFrame = new IPFrameControl(
					Bus.ConnectionType, 
					parts[0], Convert.ToInt32(parts[1]));
			} else if (Bus.ConnectionType == ConnectionType.Radius) {
				string host;
				ushort port;
				string login, password, adapterId;
				int lineId;
				RadiusConnection.SplitAddr(Bus.address, out host, out port, out login, out password, out adapterId, out lineId);
				// The password comes from Bus.password, not from the parsed address.
				connEditFrame = new RadiusFrameControl(host, port, login, Bus.password, adapterId);
			}

			// Disposing a control removes it from connGroupControl, so repeatedly disposing index
			// 0 clears the old frame.
			while (connGroupControl.Controls.Count > 0)
				connGroupControl.Controls[0].Dispose();
			if (connEditFrame != null) {
				connGroupControl.Controls.Add(connEditFrame);
				connEditFrame.Dock = DockStyle.Fill;
			}
		}

		/// <summary>
		/// The local address is written to Bus before the connection frame is checked, so it stays
		/// changed even when validation fails. SetBusProps runs only after ValidateValues succeeds.
		/// </summary>
		private bool validate()
		{
			// Адрес шины
			if (checkEditLocalAddr.Visible && checkEditLocalAddr.Checked)
				Bus.localAddr = (byte)spinEditLocalNT.Value;
			else
				Bus.localAddr = null;

			// Интерфейс
			IConnectionEditFrame ief = (IConnectionEditFrame)connEditFrame;
			bool done;
			string msg;
			ief.ValidateValues(out done, out msg);
			if (!done) {
				MessageBox.Show(msg,
					Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}

			ief.SetBusProps(Bus);
			return true;
		}

		private void checkEditLocalAddr_CheckedChanged(object sender, EventArgs e)
		{
			spinEditLocalNT.Visible = checkEditLocalAddr.Visible && checkEditLocalAddr.Checked;
			if (spinEditLocalNT.Visible && spinEditLocalNT.EditValue == null) {
				// An empty address editor starts at 0 when shown, so validate has a number to
				// store.
				spinEditLocalNT.EditValue = 0;
			}
		}

		private void spinEditTimeout_ButtonClick(object sender, ButtonPressedEventArgs e)
		{
			// The Undo button stores 0 in Bus.Timeout and shows that value in the editor.
			if (e.Button.Kind == DevExpress.XtraEditors.Controls.ButtonPredefines.Undo) {
				Bus.Timeout = 0;
				spinEditTimeout.EditValue = Bus.Timeout;
			}
		}

		private void BusEditor_Validating(object sender, CancelEventArgs e)
		{
			// Validating the control commits the address and connection settings to Bus. Rejected
			// settings keep the editor open.
			e.Cancel = !validate();
		}
	}
}
