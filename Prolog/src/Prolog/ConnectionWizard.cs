/*
 * Guides the user through creating a device bus connection: choose a protocol, then a connection
 * type, then fill one type-specific parameter page, then finish. Validating the protocol page
 * creates the Bus object, and later pages fill it in order: the type page sets ConnectionType, and
 * each parameter page copies its frame's values in through SetBusProps. SelectedPageChanging
 * reroutes Next and Back so that, between the type page and completion, only the page for
 * Bus.ConnectionType is shown. Each parameter page rejects a connection whose type and address
 * already exist, and entering the completion page saves the Bus through the context.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraWizard;
using Galsanor.Comms.Connections;
using Galsanor.Meters;

namespace Prolog
{
	public partial class ConnectionWizard : Form, INewEntityWizard
	{
		DbServices.PrologContext ef;
		/// <summary>
		/// When set, the protocol page is preset from this value and its choice is locked.
		/// </summary>
		BusProtocolType? predefinedProto;

		public DbServices.Bus Bus { get; private set; }
		/// <summary>
		/// Null until the protocol page has validated and created Bus.
		/// </summary>
		public Object NewObjectId { get { return Bus?.id; } }

		public ConnectionWizard()
		{
			InitializeComponent();
			this.ef = new DbServices.PrologContext();
		}
		public ConnectionWizard(BusProtocolType proto)
			: this()
		{
			this.predefinedProto = proto;
		}

		/// <summary>
		/// TCP and UDP share one IP page; any other type throws.
		/// </summary>
		WizardPage getPageByConnType(ConnectionType ct)
		{
			switch(ct)
			{
				case ConnectionType.Serial:
					return this.pageSerial;
				case ConnectionType.TCP:
				case ConnectionType.UDP:
					return this.pageIP;
				case ConnectionType.Modem:
					return this.pageModem;
				case ConnectionType.Radius:
					return this.pageRadius;
			}
			throw new Exception("connection type not supported yet");
		}

		/// <summary>
		/// Pages are listed as protocol, type, serial, IP, modem, Radius, completion, so default
		/// navigation would pass through every parameter page. Forward from the type page jumps to
		/// the matching page, and forward from any parameter page jumps to completion. Backward is
		/// the reverse; for example, with Modem selected, Back from completion returns to pageModem
		/// rather than pageRadius.
		/// </summary>
		private void wizard_SelectedPageChanging(object sender, WizardPageChangingEventArgs e)
		{
			if(e.Direction == Direction.Forward)
			{
				if(e.PrevPage == this.wizardPageConnType)
					e.Page = this.getPageByConnType(this.Bus.ConnectionType);
				else if(e.PrevPage == this.pageSerial || e.PrevPage == this.pageIP || e.PrevPage == this.pageModem || e.PrevPage == this.pageRadius)
					e.Page = this.pageCompletion;
			}
			else if(e.Direction == Direction.Backward)
			{
				if(e.PrevPage == this.pageSerial || e.PrevPage == this.pageIP || e.PrevPage == this.pageModem || e.PrevPage == this.pageRadius)
					e.Page = this.wizardPageConnType;
				else if(e.PrevPage == this.pageCompletion)
					e.Page = this.getPageByConnType(this.Bus.ConnectionType);
			}
		}

		private void wizard_SelectedPageChanged(object sender, WizardPageChangedEventArgs e)
		{
			if(e.Page == this.wizardPageProtocol)
			{
				if(this.predefinedProto != null)
				{
					if(this.predefinedProto.Value == BusProtocolType.RSbus)
						this.checkEditM4.Checked = true;
					// The SPNet box is set to the opposite of the M4 box.
					this.checkEditSPNet.Checked = !this.checkEditM4.Checked;
				}
				// Both boxes are disabled when a protocol is predefined.
				this.checkEditM4.Enabled = this.predefinedProto == null;
				this.checkEditSPNet.Enabled = this.checkEditM4.Enabled;
			}
		}

		private void wizardPageProto_PageValidating(object sender, WizardPageValidatingEventArgs e)
		{
			if(this.checkEditM4.Checked == false && this.checkEditSPNet.Checked == false)
			{
				e.Valid = false;
				e.ErrorText = "необходимо выбрать тип протокола";
			}
			else
			{
				// A new Bus is built every time Next passes this page, so any connection type and
				// parameters set on an earlier pass are discarded.
				this.Bus = new DbServices.Bus() { proto = this.checkEditM4.Checked ? BusProtocolType.RSbus : BusProtocolType.SPbus };
			}
		}

		private void wizardPageProto_PageInit(object sender, EventArgs e)
		{
			// The handler ignores its arguments; calling it here sets AllowNext for the page's
			// starting state.
			checkEditProto_CheckStateChanged(null, null);
		}

		private void checkEditProto_CheckStateChanged(object sender, EventArgs e)
		{
			this.wizardPageProtocol.AllowNext = this.checkEditM4.Checked || this.checkEditSPNet.Checked;
		}

		private void wizardPageConnType_PageInit(object sender, EventArgs e)
		{
			checkEditConnType_CheckStateChanged(null, null);
		}

		private void checkEditConnType_CheckStateChanged(object sender, EventArgs e)
		{
			// Next stays disabled until one of the five types is checked.
			this.wizardPageConnType.AllowNext = this.checkEditModem.Checked || this.checkEditRadius.Checked || this.checkEditSerial.Checked || this.checkEditTCP.Checked || this.checkEditUDP.Checked;
		}

		private void wizardPageConnType_PageValidating(object sender, WizardPageValidatingEventArgs e)
		{
			// Going back leaves Bus untouched.
			if(e.Direction == Direction.Backward)
				return;
			if(this.checkEditSerial.Checked) Bus.ConnectionType = ConnectionType.Serial;
			else if(this.checkEditRadius.Checked) Bus.ConnectionType = ConnectionType.Radius;
			else if(this.checkEditTCP.Checked) Bus.ConnectionType = ConnectionType.TCP;
			else if(this.checkEditUDP.Checked) Bus.ConnectionType = ConnectionType.UDP;
			else if(this.checkEditModem.Checked) Bus.ConnectionType = ConnectionType.Modem;
			else
			{
				e.Valid = false;
				e.ErrorText = "не задан тип соединения";
			}
		}

		private void wizardPageSerial_PageInit(object sender, EventArgs e)
		{
		}

		private void pageSerial_PageValidating(object sender, WizardPageValidatingEventArgs e)
		{
			if(e.Direction == Direction.Backward)
				return;
			bool valid;
			string errorMsg;
			// The frame's own checks run first; the duplicate check comes after SetBusProps
			// because it reads Bus.address.
			this.comFrame.ValidateValues(out valid, out errorMsg);
			e.Valid = valid;
			e.ErrorText = errorMsg;
			if(!valid)
				return;
			this.comFrame.SetBusProps(this.Bus);
			this.checkIfConnectionExists(e);
		}

		private void wizardPageTCP_PageInit(object sender, EventArgs e)
		{
			// The page title is built from the enum name, for example "Параметры UDP соединения".
			this.ipFrame.ConnectionType = Bus.ConnectionType;
			this.pageIP.Text = "Параметры " + Bus.ConnectionType.ToString() + " соединения";
		}

		private void wizardPageIP_PageValidating(object sender, WizardPageValidatingEventArgs e)
		{
			if(e.Direction == Direction.Backward)
				return;
			bool valid;
			string errorMsg;
			this.ipFrame.ValidateValues(out valid, out errorMsg);
			e.Valid = valid;
			e.ErrorText = errorMsg;
			if(!valid)
				return;
			this.ipFrame.SetBusProps(this.Bus);
			this.checkIfConnectionExists(e);
		}

		private void pageModem_PageInit(object sender, EventArgs e)
		{
		}

		private void pageModem_PageValidating(object sender, WizardPageValidatingEventArgs e)
		{
			if(e.Direction == Direction.Backward)
				return;
			bool valid;
			string errorMsg;
			this.modemFrame.ValidateValues(out valid, out errorMsg);
			e.Valid = valid;
			e.ErrorText = errorMsg;
			if(!valid)
				return;
			this.modemFrame.SetBusProps(this.Bus);
			this.checkIfConnectionExists(e);
		}

		private void pageRadius_PageValidating(object sender, WizardPageValidatingEventArgs e)
		{
			if(e.Direction == Direction.Backward)
				return;
			bool valid;
			string errorMsg;
			this.radiusFrame.ValidateValues(out valid, out errorMsg);
			e.Valid = valid;
			// ErrorText is only written when the values are invalid.
			if(!valid)
			{
				e.ErrorText = errorMsg;
				return;
			}
			this.radiusFrame.SetBusProps(this.Bus);
			this.checkIfConnectionExists(e);
		}

		private void checkIfConnectionExists(WizardPageValidatingEventArgs e)
		{
			// A bus with the same address counts as a duplicate only when its ConnectionType also
			// matches.
			var foundInLocalDb = DbServices.DbService.Instance.BusExists(this.Bus.ConnectionType, this.Bus.address);
			if(foundInLocalDb)
			{
				e.Valid = false;
				e.ErrorText = string.Format("Такое подключение уже существует.\r\nИспользуйте существующее подключение или задайте другой адрес");
			}
		}

		private void pageCompletion_PageInit(object sender, EventArgs e)
		{
			// The Bus is saved when the completion page opens, and Back is then disabled so the
			// saved Bus is not edited and added again.
			this.ef.Buses.Add(this.Bus);
			this.ef.SaveChanges();
			this.pageCompletion.AllowBack = false;
		}
	}
}
