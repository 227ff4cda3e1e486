using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTab;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using Galsanor.Comms;
using Galsanor.Comms.Connections;
using Galsanor.Comms.Win;
using Galsanor.WinUtils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO.Ports;
using System.Linq;
using System.Windows.Forms;

namespace Prolog
{
    public partial class NodeEditForm : XtraForm
    {
        private void clientLookUpEdit_ButtonPressed(object sender, ButtonPressedEventArgs e)
        {
            if (e.Button.Kind == DevExpress.XtraEditors.Controls.ButtonPredefines.Ellipsis  && clientLookUpEdit.EditValue is int clientSelectedId)
            {
                DbServices.Client client = ef.Clients.Find(clientSelectedId);
                if (client != null)
                {
                    using (var frm = new ClientEditForm(client.id))
                    {
                        if (frm.ShowDialog() == DialogResult.OK)
                        {
                            // The client is re-read from the database so that a renamed client
                            // shows its new name in the lookup.
                            ef.Entry(client).Reload(); // refresh changed client name 
                            clientsBindingSource.ResetBindings(false);
                        }
                    }
                }
            }
            else if (e.Button.Kind == DevExpress.XtraEditors.Controls.ButtonPredefines.Plus)
            {
                using (ClientWizard wiz = new ClientWizard())
                {
                    if (wiz.ShowDialog() == DialogResult.OK)
                    {
                        // The newly created client becomes the node's client.
                        clientLookUpEdit.EditValue = wiz.NewObjectId;
                    }
                }
            }
        }

        private void buttonAttrsEditor_Click(object sender, EventArgs e)
        {            
            MainForm.Instance.barButtonCustomPropsDict_ItemClick(null, null);
            // Custom attributes are re-read because the dictionary editor may have changed them.
            refreshCustomAttrs(node);
        }


        private void getTemplateBindings()
        {
            string mtrTypeStr = node.Meter.GetType().Name;
            var templates = TemplateManager.Templates.Where(x => x.meterType == mtrTypeStr).ToList();
            var bindings = ef.NodeTemplateBindings.Where(b => b.nodeId == node.id).ToList();


            templatesBindingsList = new List<LocalTemplateBinding>();
            foreach (Template t in templates)
            {
                bool bound = bindings.Any(binding => binding.templateName == t.id);
                templatesBindingsList.Add(new LocalTemplateBinding() { template = t, name = t.id, description = t.description, bound = bound });
            }

            // Bindings whose template no longer exists stay listed as bound with a null template,
            // so they can still be seen and unbound. gridViewTemplates_RowStyle greys them out.
            foreach (var nonExistBinding in bindings.Where(x => TemplateManager.Find(x.templateName) == null))
            {
                templatesBindingsList.Add(new LocalTemplateBinding() { template = null, name = nonExistBinding.templateName, description = "[шаблон отсутствует]", bound = true});
            }

            gridTemplateBindings.DataSource = new BindingList<LocalTemplateBinding>( templatesBindingsList);
        }

        private void buttonManageTemplates_Click(object sender, EventArgs e)
        {
            // The data context is replaced after the template dialog closes, so pending edits are
            // saved first. With OKCancel, closing the box returns Cancel and aborts. Tracking is
            // off in this context, so edits are detected before asking.
            ef.ChangeTracker.DetectChanges();
            if (ef.ChangeTracker.HasChanges() || bindingsChanged)
            {
                DialogResult r = MessageBox.Show("Сохранить изменения свойств узла?", Application.ProductName, MessageBoxButtons.OKCancel);
                if (r == DialogResult.OK) finalize();
                else if (r == DialogResult.Cancel) return;
            }

            var focusedBinding = gridViewTemplates.GetFocusedRow() as LocalTemplateBinding;

            string tpFile = null;  
            if (focusedBinding != null && focusedBinding.template != null && !String.IsNullOrEmpty(focusedBinding.template.FileName))
            {
                tpFile = focusedBinding.template.FileName;
            }

            using (var frm = new TemplateManagementForm(node.id, tpFile))
            {
                frm.ShowDialog();

                // A fresh context is used so that bindings changed by the template dialog are read
                // from the database and not from cached entities. The node is attached to it, so
                // later edits are saved by finalize; its bindings loaded before are dropped, or,
                // attached with it, they would stand for the database's.
                ef = new DbServices.PrologContext();
                node.TemplateBindings.Clear();
                ef.Nodes.Attach(node);
                getTemplateBindings();

                if (tpFile != null)
                {
                    // focus edited template
                    var binding = templatesBindingsList.SingleOrDefault(x => x.template != null && x.template.FileName == tpFile);
                    if (binding != null)
                    {
                        var row = gridViewTemplates.FindRow(binding);
                        if (row >= 0)
                        {
                            gridViewTemplates.FocusedRowHandle = row;
                        }
                    }
                }
            }

        }

        private void repositoryItemCheckEdit1_CheckStateChanged(object sender, EventArgs e)
        {
            // The checkbox value is committed to the row at once. Otherwise it would stay in the
            // editor until focus leaves the cell.
            gridViewTemplates.PostEditor();
            bindingsChanged = true;
        }

        private void gridViewCustomProps_ValidatingEditor(object sender, BaseContainerValidateEditorEventArgs e)
        {
            if (gridViewCustomProps.FocusedColumn == colvalue)
            {
                // An empty value is accepted for the custom property value column.
                if (e.Value == null || e.Value.ToString() == "")
                {
                    e.Valid = true;
                }
            }
        }

        private void gridViewTemplates_RowStyle(object sender, RowStyleEventArgs e)
        {
            if (e.RowHandle < 0)
                return;

            if (((LocalTemplateBinding)gridViewTemplates.GetRow(e.RowHandle)).template == null)
            {
                e.Appearance.ForeColor = Color.Gray; // template with thiss id does not exist 
                e.HighPriority = true;
            }
        }

        private void busLookUpEdit_Popup(object sender, EventArgs e)
        {
            var ed = (SearchLookUpEdit)sender;
            // Galsanor6 meters use SPbus and all others RSbus. Only lines of that protocol are
            // offered.
            var busType = node.Meter is Galsanor.Meters.Galsanor6 ? Galsanor.Meters.BusProtocolType.SPbus : Galsanor.Meters.BusProtocolType.RSbus;
            var proto = busType.ToString();
            ed.Properties.View.ActiveFilterString = string.Format("[proto] = '{0}'", proto);
        }

        private void treeList_BeforeCollapse(object sender, BeforeCollapseEventArgs e)
        {
            // The tree always stays fully expanded.
            e.CanCollapse = false;
        }

        private void treeList_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
        {
            TreeListNode selectedNode = treeList.FocusedNode;
            // Top-level tree nodes are groups. Focusing one moves the focus to its first child.
            if (selectedNode.Level == 0 && selectedNode.Nodes.Count > 0)
            {
                selectedNode = selectedNode.Nodes[0];
                treeList.SelectNode(selectedNode);
            }

            string tabId = Convert.ToString(selectedNode.Tag);
            if (String.IsNullOrEmpty(tabId))
                return;

            XtraTabPage tabPage = null;
            foreach(XtraTabPage p in tabControl.TabPages)
            {
                // A tree node's Tag must match a tab page Tag, ignoring case. Otherwise an
                // exception is thrown.
                if(p.Tag != null && p.Tag.ToString().Equals(tabId, StringComparison.OrdinalIgnoreCase))
                {
                    tabPage = p;
                    break;
                }
            }


            if(tabPage != null)
            {
                tabControl.SelectedTabPage = tabPage;
            }
            else
            {
                throw new Exception("tab page '" + tabId + "' not found");
            }
        }

        private void treeList_NodeCellStyle(object sender, GetCustomNodeCellStyleEventArgs e)
        {
            if(e.Node.Focused)
            { 
                e.Appearance.BackColor = treeList.Appearance.SelectedRow.BackColor;
            }
        }

        private void cbPollInterval_CustomDisplayText_1(object sender, CustomDisplayTextEventArgs e)
        {
            if (e.Value is PollInterval)
            {
                e.DisplayText = ((PollInterval)e.Value).Caption;
            }            
        }

        private void cbPollInterval_BeforePopup(object sender, EventArgs e)
        {
            // Holding Ctrl and Shift while opening the list adds the full interval list, once per
            // form.
            if (Control.ModifierKeys.HasFlag(Keys.Control) &&
                Control.ModifierKeys.HasFlag(Keys.Shift) &&
                !hiddenPollIntervalsShown)
            {
                cbPollInterval.Properties.Items.Clear();
                cbPollInterval.Properties.Items.AddRange(PollInterval.All.ToArray());
                hiddenPollIntervalsShown = true;
            }
        }

        private void textEditName_TextChanged(object sender, EventArgs e)
        {
            // Setting Text raises TextChanged again. The second pass finds nothing to trim, so it
            // stops there.
            textEditName.Text = textEditName.Text?.TrimStart();
        }

 
        private void ConnEditor_ctor()
        {
            // Tab headers are hidden because the radio group chooses the page.
            xtraTabControl.ShowTabHeader = DevExpress.Utils.DefaultBoolean.False;

            radioGroupConnType.SelectedIndex = -1;
            portLookupEdit.Properties.DataSource = ports;

            busLookupTimer = new Timer();
            busLookupTimer.Enabled = false;
            busLookupTimer.Interval = 250;
            busLookupTimer.Tick += new EventHandler(busLookupTimerElapsedProc);

            setRightLookupEditorProps(lookUpEditPhoneNo);
            setRightLookupEditorProps(lookupEditIPAddr);
            setRightLookupEditorProps(lookupEditRadAddr);
            
        }

        private void setRightLookupEditorProps(LookUpEdit le)
        {
            // This lets the user type an address that is not in the list.
            le.Properties.AcceptEditorTextAsNewValue = DefaultBoolean.True;
            le.Properties.SearchMode = DevExpress.XtraEditors.Controls.SearchMode.AutoFilter;
            le.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.Standard;
        }


        public bool ConnEditor_HasBeenShown
        {
            get;
            private set; 
        }

        public void ConnEditor_Show()
        {

            // The connection editor is set up only once per form. Later calls keep the user's
            // edits.
            if (ConnEditor_HasBeenShown) return;

            ConnEditor_ctor();

            ConnEditor_HasBeenShown = true;

            // The meter address is kept in nt until validation, and node.mtrNT is written only in
            // setNodeBusProps.
            nt = node.mtrNT;
            if (meter is Galsanor.Meters.Galsanor6)
            {
                spinEditNT.Properties.MaxValue = 29;
                spinEditLocalNT.Properties.MaxValue = 157;
            }
            else if (meter is Galsanor.Meters.Galsanor4)
            {
                spinEditNT.Properties.MaxValue = 99;
            }
            itemLocalAddr.Enabled = meter is Galsanor.Meters.Galsanor6;
            checkedComboBoxEditModems.Properties.Items.Clear();
            checkedComboBoxEditModems.Properties.Items.AddRange(ModemManager.Instance.Modems.ToArray());

            showConnectionProps(node.Bus);
            showBusProps(node.Bus);
        }

        private void showTabPage(XtraTabPage page)
        {
            // Lookup failures are swallowed, so the page below is still selected even if a list
            // could not be loaded.
            try
            {
                if (page == xtraTabPageSerial)
                {
                    // Serial ports are enumerated again on every visit because ports can appear or
                    // disappear. The other lists are built once per form and cached.
                    portLookupEdit.Properties.DataSource = ports = Galsanor.WinUtils.SerialPortUITypeEditor.GetComPorts();
                }
                else if (page == xtraTabPageModem)
                {
                    if (phoneNumbers == null)
                    {
                        // Only phone numbers from buses of this meter's protocol are offered. The
                        // IP and Radius lists below are not filtered by protocol.
                        phoneNumbers = new HashSet<string>(ef.Buses.Where(x => x.proto == node.Meter.BusType && x.connType == ConnectionType.Modem.ToString()).Select(x => x.address));
                        lookUpEditPhoneNo.Properties.DataSource =  phoneNumbers;
                    }
                }
                else if (page == xtraTabPageIP)
                {
                    if (ipAddresses == null)
                    {
                        var addresses = ef.Buses.Where(x=> x.connType == ConnectionType.TCP.ToString() || x.connType == ConnectionType.UDP.ToString()).Select(x => x.address).ToArray();
                        ipAddresses = new HashSet<string>();
                        foreach (string addr in addresses)
                        {
                            // Only the host part before the first ':' is kept, so several ports on
                            // one host give one entry.
                            var items = addr.Split(':');
                            if (items.Length > 0 && !String.IsNullOrEmpty(items[0]))
                                ipAddresses.Add(items[0]);
                        }
                        lookupEditIPAddr.Properties.DataSource =   ipAddresses;
                    }
                }
                else if (page == xtraTabPageRadius)
                {
                    if (radAddresses == null)
                    {
                        var addresses = ef.Buses.Where(x => x.connType == ConnectionType.Radius.ToString()).Select(x => x.address).ToArray();
                        radAddresses = new HashSet<string>();
                        foreach (string addr in addresses)
                        {
                            Galsanor.Comms.Connections.RadiusConnection.SplitAddr(addr, out var srv, out var port, out var usr, out var pwd, out var adp, out var lineId);
                            if (!String.IsNullOrEmpty(srv))
                                radAddresses.Add(srv);
                        }
                        lookupEditRadAddr.Properties.DataSource = radAddresses;
                    }
                }
            }
            catch { }
            
            xtraTabControl.SelectedTabPage = page;
           
        }



        private void portLookupEdit_BeforePopup(object sender, EventArgs e)
        {
            portLookupEdit.Properties.DataSource = ports = Galsanor.WinUtils.SerialPortUITypeEditor.GetComPorts();
        }

        private void showConnectionProps(DbServices.Bus b)
        {

            // While this flag is set, radioGroupConnType_SelectedIndexChanged returns early.
            // Setting SelectedIndex below therefore does not switch tabs again or call
            // connectionAddressChanged.
            suspendEvents = true;

            // A node without a bus is shown as offline.
            connType = b?.ConnectionType ?? ConnectionType.Offline;
            if (connType != ConnectionType.Offline)
            {
               
                // These fields are filled only for a connected node. For offline they keep
                // whatever values they had.
                address = b.address;
                baudRate = b.baudRate;
                password = b.password;
                localAddr = b.localAddr;
                timeout = b.Timeout;
                modems = b.Modems;
            }
            // The radio index is always the enum value plus one.
            // radioGroupConnType_SelectedIndexChanged subtracts one, so the two places must change
            // together.
            radioGroupConnType.SelectedIndex = ((int)connType) + 1;

            switch (connType)
            {
                case ConnectionType.Offline:
                    showTabPage(xtraTabPageOffline);
                    break;
                case ConnectionType.Serial:
                    showTabPage(xtraTabPageSerial);
                    portLookupEdit.EditValue = (address);
                    break;
                case ConnectionType.Modem:
                    showTabPage(xtraTabPageModem);
                    lookUpEditPhoneNo.EditValue = (address);
                    break;
                case ConnectionType.TCP:
                case ConnectionType.UDP:
                    showTabPage(xtraTabPageIP);
                    // A missing address becomes an empty string. With fewer than two parts the IP
                    // fields are left untouched.
                    var parts = (address ?? "").Split(':');
                    if (parts.Length >= 2)
                    {
                        lookupEditIPAddr.EditValue = (parts[0]);
                        // Text after the colon that is not a number makes Convert.ToInt32 throw.
                        numericUpDownIPPort.Value = Convert.ToInt32(parts[1]);
                    }
                    break;
                case ConnectionType.Radius:
                    showTabPage(xtraTabPageRadius);
                    if (!String.IsNullOrEmpty(address))                    
                    { 
                        try
                        {
                            Galsanor.Comms.Connections.RadiusConnection.SplitAddr(address, out var srv, out var port, out var usr, out var pwd, out var adp, out var lineId);
                            lookupEditRadAddr.EditValue = srv;
                            numericUpDownRadPort.Value = port;
                            textEditRadUsername.EditValue = usr;
                            textEditRadAdapterId.EditValue = adp;
                        }
                        catch
                        {

                        }
                    }
                    break;
            }

            showConnectionNonKeyProps(b);
            suspendEvents = false;
        }

        private void showConnectionNonKeyProps(DbServices.Bus bus)
        {
            if (bus == null)
                return;

            if (connType == ConnectionType.Serial)
            {
                comboBoxBaudRate.EditValue = bus.baudRate.HasValue ? Convert.ToString((int)bus.baudRate.Value) : null;
            }
            else if (connType == ConnectionType.Radius)
            {
                textEditRadPassword.EditValue = bus.password;
            }
            else if (connType == ConnectionType.Modem)
            {
                if (bus.Modems != null)
                {
                    foreach (CheckedListBoxItem i in checkedComboBoxEditModems.Properties.Items.ToArray())
                    {
                        i.CheckState = bus.Modems.Contains(((Modem)i.Value).Name) ? CheckState.Checked : CheckState.Unchecked;
                    }
                }
            }
            
        }

        private void showBusProps(DbServices.Bus b)
        {
            groupBus.Text = "Магистраль " + (b != null ? $"(ID: {b.id})" : "");

            selectedBus = b;

            var connected = connType != ConnectionType.Offline;
            groupBus.Enabled = connected;
            if (!connected)
            {
                spinEditNT.EditValue = null;
                spinEditLocalNT.EditValue = null;
            }
            

            // Without a bus, the protocol's default timeout for the chosen connection type is
            // shown.
            spinEditTimeout.Value = b != null ? b.Timeout : Galsanor.Comms.Protocols.Protocol.GetDefaultTimeout(meter.BusType, connType);

            int busId = b != null ? b.id : -1;
            var busNodes = getBusNodes(busId);
            if (b != null)
            {
                groupBus.Text += $" (приборов: {busNodes.Count})";
            }
            spinEditNT.EditValue = nt;
            spinEditLocalNT.EditValue = b?.localAddr;

            buttonBusNodes.Enabled = selectedBus != null;
        }
        private void portLookupEdit_CustomDisplayText(object sender, CustomDisplayTextEventArgs e)
        {
            if (e.Value is ComPortRef)
            {
                e.DisplayText = ((ComPortRef)e.Value).Port;
            }
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (Visible && !Disposing)
            {   
                if (DesignMode)
                {
                    return;
                }
            }
        }

        public string ConnEditor_validate()
        {
            // If the connection editor was never opened, its fields hold nothing, and the node's
            // bus settings are left as loaded.
            if (!ConnEditor_HasBeenShown)
                return null;

            switch (connType)
            {
                case ConnectionType.Serial:
                    string portName = portLookupEdit.Text;
                    if (String.IsNullOrEmpty(portName) || comboBoxBaudRate.SelectedIndex < 0)
                        return "необходимо выбрать порт и скорость обмена";
                    address = portName;
                    baudRate = (BaudRate)Convert.ToUInt32(comboBoxBaudRate.EditValue);
                    goto case ConnectionType.Offline;

                case ConnectionType.Modem:
                    string phoneNo = lookUpEditPhoneNo.Text;
                    if (String.IsNullOrEmpty(phoneNo))
                    {
                        return "необходимо задать телефонный номер модема на стороне прибора";
                    }
                    address = phoneNo;

                    if (checkedComboBoxEditModems.EditValue == null)
                    {
                        modems = null;
                    }
                    else
                    {
                        var mdms = new List<string>();
                        foreach (CheckedListBoxItem i in checkedComboBoxEditModems.Properties.Items.ToArray())
                        {
                           if (i.CheckState == CheckState.Checked)
                                mdms.Add( ((Modem)i.Value).Name);
                        }
                        modems = mdms.ToArray();
                    }
                    goto case ConnectionType.Offline;
                case ConnectionType.TCP:
                case ConnectionType.UDP:
                    string ip = lookupEditIPAddr.Text;
                    if (String.IsNullOrEmpty(ip))
                    {
                        return "необходимо указать адрес сервера";
                    }
                    // Convert.ToUInt16 throws for values outside 0..65535 instead of returning
                    // them.
                    var ipPort = Convert.ToUInt16(numericUpDownIPPort.Value);
                    if (ipPort <= 0 || ipPort > 65535)
                    {
                        return "необходимо задать порт сервера";
                    }
                    address = $"{ip}:{ipPort}";
                    goto case ConnectionType.Offline;

                case ConnectionType.Radius:

                    string server = lookupEditRadAddr.Text;
                    if (String.IsNullOrEmpty(server))
                    {
                        return "необходимо указать адрес сервера";
                    }
                    var port = Convert.ToUInt16(numericUpDownRadPort.Value);
                    if (port <= 0 || port > 65535)
                    {
                        return "необходимо задать TCP порт сервера";
                    }
                    string username = textEditRadUsername.Text;
                    if (String.IsNullOrEmpty(username))
                    {
                        return "необходимо ввести имя пользователя системы Radius";
                    }
                    string pwd = textEditRadPassword.Text;
                    if (String.IsNullOrEmpty(pwd))
                    {
                        return "необходимо ввести пароль пользователя системы Radius";
                    }
                    string radId = textEditRadAdapterId.Text;
                    if (String.IsNullOrEmpty(radId))
                    {
                        return "необходимо указать идентификатор адаптера";
                    }

                    // getCurrentAddress builds the same combined address, with the last argument
                    // taken from the bus type.
                    address = Galsanor.Comms.Connections.RadiusConnection.CombineAddr(server, port, username, radId, meter.BusType == Galsanor.Meters.BusProtocolType.RSbus ? 1 : 2);

                    password = pwd;
                    goto case ConnectionType.Offline;       

                // Every connection case above fills in its address fields and then jumps here with
                // goto. This block is the shared tail: it clears nt and localAddr, so an offline
                // node keeps neither, and then it checks the addresses and writes them to the
                // node.
                case ConnectionType.Offline:
                    nt = null;
                    localAddr = null;
                    if (connType != ConnectionType.Offline)
                    {

                        timeout = (int)Convert.ToUInt32(spinEditTimeout.EditValue);

                        byte parsedNT;
                        byte? mtrNT = null;
                        if (byte.TryParse(Convert.ToString(spinEditNT.EditValue), out parsedNT))
                        {
                            mtrNT = parsedNT;
                        }

                        // A missing meter address is accepted only while this meter is the only
                        // node on the selected line. Once another node shares the line, each meter
                        // needs its own address.
                        if (selectedBus != null && mtrNT == null && selectedBus.Nodes != null && selectedBus.Nodes.Any(x => x.id != node.id))
                        {
                            return $"К магистрали подключено несколько приборов, необходимо указать сетевой адрес прибора";
                        }

                        nt = mtrNT;

                        // The computer address is read only when its field is usable. This field
                        // is enabled only for Galsanor6 meters, so for other meters localAddr stays
                        // null.
                        if(spinEditLocalNT.Visible && spinEditLocalNT.Enabled)
                        {
                            localAddr = spinEditLocalNT.EditValue != null ? Convert.ToByte(this.spinEditLocalNT.EditValue) : (byte?) null;
                            if(localAddr.HasValue && nt.HasValue && localAddr.Value == nt.Value)
                            {
                                return "Адрес прибора не может совпадать с адресом компьютера";
                            }
                        }
                       
                        if (selectedBus != null)
                        {
                            var  nodes =  getBusNodes(selectedBus.id).Where(x=> x.id != node.id).ToArray();

                            var conflictNode = nodes.FirstOrDefault(x => x.mtrNT != null && x.mtrNT.Value == nt.Value);
                            if (conflictNode != null)
                            {
                                // The address is padded to two digits, so 5 shows as "05".
                                return $"Сетевой адрес прибора {nt.Value:00} не уникален: конфликт с узлом '{conflictNode.name}'. Укажите другой сетевой адрес прибора." ;
                            }

                            if (localAddr != null)
                            { 
                                // The computer address is checked against the meter addresses of
                                // the other nodes, so a computer address may not equal any meter
                                // address on the line.
                                conflictNode = nodes.FirstOrDefault(x => x.mtrNT != null && x.mtrNT.Value == localAddr.Value);
                                if (conflictNode != null)
                                {
                                    return $"Сетевой адрес компьютера {localAddr.Value:00} не уникален: конфликт с узлом '{conflictNode.name}'. Укажите другой сетевой адрес компьютера.";
                                }
                            }
                        }
                    }
                    setNodeBusProps();
                    break;

                default:
                    throw new NotImplementedException();
            }

            return null;
        }

        private void setNodeBusProps()
        {
            // An offline node is detached from its bus. The bus record itself is left unchanged.
            if (connType == ConnectionType.Offline)
            {                
                this.node.Bus = null;
                this.node.busId = null;
                return;
            }

            // An existing line is shared. Otherwise a new bus is created with the meter's
            // protocol.
            if (selectedBus != null)
            {
                node.Bus = selectedBus;
            }
            else
            {
                node.Bus = new DbServices.Bus()
                {
                    proto = node.Meter.BusType,
                    ConnectionType = connType
                };
            }

            if (node.Bus == null)
                return;

            node.mtrNT = nt;

            node.Bus.ConnectionType = connType;
            node.Bus.address = address;

            // Only the field that belongs to the current connection type is written. Fields of
            // other types keep their earlier values on the bus.
            if (connType == ConnectionType.Serial)
            {
                node.Bus.baudRate =baudRate;
            }
            else if (connType == ConnectionType.Radius)
            {
                node.Bus.password = password;
            }
            else if (connType == ConnectionType.Modem)
            {
                node.Bus.Modems = modems;
            }

            node.Bus.localAddr = localAddr;
            node.Bus.Timeout = timeout;
        }

        private void spinEditTimeout_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            if (e.Button.Kind == DevExpress.XtraEditors.Controls.ButtonPredefines.Undo)
            {
                spinEditTimeout.EditValue = Galsanor.Comms.Protocols.Protocol.GetDefaultTimeout(meter.BusType, connType);
            }
        }
 
        private void radioGroupConnType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (suspendEvents || radioGroupConnType.SelectedIndex < 0)
                return;

            if (!suspendEvents)
                connType = (ConnectionType)(radioGroupConnType.SelectedIndex - 1);

            switch (connType)
            {
                case ConnectionType.Offline:
                    showTabPage(xtraTabPageOffline);
                    break;
                case ConnectionType.Serial:
                    showTabPage(xtraTabPageSerial);
                    break;
                case ConnectionType.Modem:
                    showTabPage(xtraTabPageModem);
                    break;
                case ConnectionType.TCP:
                case ConnectionType.UDP:
                    showTabPage(xtraTabPageIP);
                    break;
                case ConnectionType.Radius:
                    showTabPage(xtraTabPageRadius);
                    break;
                default:
                    throw new Exception("unsuported ct");
            }
           
            connectionAddressChanged(sender, null);
        }

        private string getCurrentAddress()
        {
            switch (connType)
            {
                case ConnectionType.Offline:
                    return null;
                case ConnectionType.Serial:
                    return Convert.ToString(portLookupEdit.EditValue);
                case ConnectionType.Modem:
                    return Convert.ToString( lookUpEditPhoneNo.EditValue);
                case ConnectionType.TCP:
                case ConnectionType.UDP:                   
                    // An incomplete address gives null instead of a partial string.
                    if (String.IsNullOrEmpty(lookupEditIPAddr.Text) || numericUpDownIPPort.Value == 0)
                    {
                        return null;
                    }
                    return Convert.ToString(lookupEditIPAddr.EditValue ) + ":" + numericUpDownIPPort.Value;
                
                case ConnectionType.Radius:
                    if (String.IsNullOrEmpty(lookupEditRadAddr.Text) || numericUpDownRadPort.Value == 0 ||
                        String.IsNullOrEmpty(textEditRadUsername.Text) || 
                                    String.IsNullOrEmpty(textEditRadAdapterId.Text))
                    {
                        return null;
                    }

                    return Galsanor.Comms.Connections.RadiusConnection.CombineAddr(
                            Convert.ToString(lookupEditRadAddr.EditValue),
                            (ushort)numericUpDownRadPort.Value,
                            Convert.ToString(textEditRadUsername.EditValue), 
                            Convert.ToString(textEditRadAdapterId.EditValue),
                            meter.BusType == Galsanor.Meters.BusProtocolType.RSbus ? 1 : 2);

                default:
                    throw new NotImplementedException();
            }
        }

    }
}
