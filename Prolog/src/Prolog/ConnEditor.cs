/*
 * A WinForms user control for editing how a meter node reaches its bus. It covers the connection
 * kind (offline, COM port, modem, TCP/UDP or Radius), the address fields for that kind, and
 * bus-level settings: timeout, the meter's network address and the computer's local address. Show
 * loads a node and fills the editors from its Bus. While the user edits address fields,
 * connectionAddressChanged restarts a 250 ms timer whose tick runs performBusLookup; it looks in
 * the context for an existing Bus with the same protocol, kind and address, and if one is found it
 * shows that bus's settings and node count. validate reads the editors back into the private
 * fields, checks them, including address uniqueness among the bus's other nodes, and only then
 * calls setNodeBusProps to write them into the node and its Bus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DbServices;
using Galsanor.Comms.Connections;
using Galsanor.Comms.Protocols;
using Galsanor.Comms.Win;
using Galsanor.Meters;
using Galsanor.WinUtils;

namespace Prolog
{
    public partial class ConnEditor : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Data source of portLookupEdit. It is replaced by a new list each time the COM ports are
        /// re-read, and the editor is rebound to that new list.
        /// </summary>
        List<ComPortRef> ports = new List<ComPortRef>();
        /// <summary>
        /// Suggestion sets for the three address lookups. Each is built on the first visit to its
        /// tab page and then kept; null means not loaded yet. A HashSet folds duplicate addresses
        /// shared by several buses into one entry.
        /// </summary>
        HashSet<string> phoneNumbers;
        HashSet<string> ipAddresses;
        HashSet<string> radAddresses;

        private Node node;
        /// <summary>
        /// Source of buses and nodes for the suggestion lists, the bus lookup and the uniqueness
        /// checks. It is set only by Show.
        /// </summary>
        private PrologContext ef;
        private Meter meter;
        /// <summary>
        /// Meter network address on the bus; null means none is given. It comes from the node in
        /// Show and is replaced in validate.
        /// </summary>
        private byte? nt;
        /// <summary>
        /// Current connection kind. It is always the radio group's selected index minus one.
        /// </summary>
        private ConnectionType connType;
        /// <summary>
        /// Working copy of the connection settings. showConnectionProps fills it from a non-offline
        /// bus, validate overwrites it from the editors, and setNodeBusProps copies it into the
        /// node's Bus.
        /// </summary>
        private string address;
        private BaudRate? baudRate;
        private string password;
        private byte? localAddr;
        private int timeout;
        private string[] modems;
        /// <summary>
        /// Text that checkedComboBoxEditModems shows while no modem is checked, which validate
        /// stores as a null modem list.
        /// </summary>
        private const string ANY_MODEM_STR = "[Любой доступный]";
        /// <summary>
        /// True while showConnectionProps fills the editors. Their change events then neither reset
        /// connType nor start a bus lookup.
        /// </summary>
        private bool suspendEvents = false;
        /// <summary>
        /// Bus matching the current settings: the node's own bus from Show, or the one found by
        /// performBusLookup. When it is null, setNodeBusProps creates a new Bus instead of updating
        /// a shared one.
        /// </summary>
        private Bus selectedBus = null;
        /// <summary>
        /// One-shot debounce timer for the bus lookup, armed by connectionAddressChanged.
        /// </summary>
        private System.Windows.Forms.Timer busLookupTimer;
        /// <summary>
        /// Help text shown by the glyph button of spinEditLocalNT.
        /// </summary>
        private string spbusHelp =
            "    К магистрали может быть подключено до 30 абонентов. Каждому абоненту должен быть "
            + "задан уникальный адрес из диапазона от 0 до 29. Адреса следует назначать от нуля "
            + "подряд, без пропусков."
            + Environment.NewLine
            + "    Помимо магистрального интерфейса приборы имеют "
            + "дополнительный интерфейс (RS232 / оптопорт) и осуществляют ретрансляцию магистральных сообщений в этот "
            + "интерфейс и обратно в магистраль. Адрес дополнительного интерфейса формируется из магистрального "
            + "адреса соответствующего прибора добавлением 128 (установлен старший бит в адресном байте). Таким "
            + "образом, дополнительные адреса могут принимать значения из диапазона от 128 до 157."
            + Environment.NewLine
            + "    К магистрали помимо приборов может быть подключен и компьютер напрямую (посредством "
            + "адаптера RS485). В этом случае он является таким же абонентом, как и приборы, и "
            + "ему следует назначить собственный уникальный адрес.";

        public ConnEditor()
        {
            InitializeComponent();

            // Tab headers are hidden, so the page changes only through the connection kind radio
            // group.
            xtraTabControl.ShowTabHeader = DevExpress.Utils.DefaultBoolean.False;

            // The SelectedIndexChanged handler ignores negative indexes, so this clears the
            // selection without switching pages or starting a lookup.
            radioGroupConnType.SelectedIndex = -1;

            // Binds the empty list until the COM page or its popup loads the real ports.
            portLookupEdit.Properties.DataSource = ports;

            // This is a Windows Forms timer, so Tick runs on the UI thread and performBusLookup
            // can touch controls directly.
            busLookupTimer = new System.Windows.Forms.Timer();
            busLookupTimer.Enabled = false;
            busLookupTimer.Interval = 250;
            busLookupTimer.Tick += busLookupTimerElapsedProc;

            // Overrides the search modes set in the designer, so all three address lookups filter
            // as the user types and keep typed text that is not in their list.
            setRightLookupEditorProps(lookUpEditPhoneNo);
            setRightLookupEditorProps(lookupEditIPAddr);
            setRightLookupEditorProps(lookupEditRadAddr);
        }

        /// <summary>
        /// Makes a lookup editor accept free text as its value, filter its list while typing, and
        /// allow typing in the text box.
        /// </summary>
        private void setRightLookupEditorProps(DevExpress.XtraEditors.LookUpEdit le)
        {
            le.Properties.AcceptEditorTextAsNewValue = DevExpress.Utils.DefaultBoolean.True;
            le.Properties.SearchMode = DevExpress.XtraEditors.Controls.SearchMode.AutoFilter;
            le.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.Standard;
        }

        /// <summary>
        /// Set by Show, even for a null node. Until then validate returns null at once and writes
        /// nothing.
        /// </summary>
        public bool HasBeenShown { get; private set; }

        /// <summary>
        /// Stores the context and node, fits the address ranges and modem list to the node's meter,
        /// then shows the node's bus. With a null node only the context and node are stored and the
        /// editors stay as they were.
        /// </summary>
        public void Show(PrologContext ef, Node n)
        {
            HasBeenShown = true;

            this.ef = ef;
            this.node = n;
            if (n == null)
                return;
            
            meter = n.Meter;
            nt = n.mtrNT;

            if (this.meter is Galsanor6)
            {
                // Новая модель -- можно устанавливать магистральный адрес до 29,
                // локальный адрес -- до 157 (128+29)
                spinEditNT.Properties.MaxValue = 29;
                // Any meter that is neither of these two models keeps the designer maximum of 255
                // for both editors.
                spinEditLocalNT.Properties.MaxValue = 157;
            }
            else if (this.meter is Galsanor4)
            {
                // Старая модель
                spinEditNT.Properties.MaxValue = 99;
            }

            // validate reads the local address only while this editor is visible, so for every
            // other model localAddr ends up null.
            labelLocalNT.Visible = spinEditLocalNT.Visible = (this.meter is Galsanor6); // магистральный адрес в настройках только у новой модели

            #region Список модемов

            // The list is cleared first so repeated Show calls do not add the modems twice.
            checkedComboBoxEditModems.Properties.Items.Clear();
            checkedComboBoxEditModems.Properties.Items.AddRange(ModemManager.Instance.Modems.ToArray());
            #endregion

            // This order matters: showConnectionProps sets connType, and showBusProps uses
            // connType for the Offline check and the default timeout.
            showConnectionProps(n.Bus);
            showBusProps(n.Bus);
        }

        /// <summary>
        /// Loads the suggestion data a page needs, then selects that page. The COM list is read on
        /// every call; the other lists are read once.
        /// </summary>
        private void showTabPage(DevExpress.XtraTab.XtraTabPage page)
        {
            // Any exception while loading is swallowed, so the page is still selected with
            // whatever data source it already had.
            try
            {
                // Предварительная загрузка всех параметров из БД
                if (page == xtraTabPageSerial)
                    portLookupEdit.Properties.DataSource = ports = SerialPortUITypeEditor.GetComPorts();
                else if (page == xtraTabPageModem)
                {
                    if (phoneNumbers == null)
                    {
                        // Phone numbers are limited to modem buses using the same bus protocol as
                        // the node's meter.
                        phoneNumbers = new HashSet<string>(ef.Buses.Where(x => 
                            x.proto == node.Meter.BusType && 
                            x.connType == ConnectionType.Modem.ToString()).Select(x => x.address));
                        lookUpEditPhoneNo.Properties.DataSource = phoneNumbers;
                    }
                }
                else if (page == xtraTabPageIP)
                {
                    if (ipAddresses == null)
                    {
                        // TCP and UDP addresses from every protocol are used. Each stored address
                        // has the form host:port, and only the host is kept, so "srv:4001" adds
                        // "srv".
                        var straddrs = ef.Buses.Where(x => x.connType == ConnectionType.TCP.ToString() ||
                            x.connType == ConnectionType.UDP.ToString()).Select(x => x.address).ToArray();

                        ipAddresses = new HashSet<string>();
                        foreach (var straddr in straddrs)
                        {
                            // Split always returns at least one element, so the check only skips
                            // addresses with an empty host part.
                            string[] parts = straddr.Split(new char[] { ':' });
                            if (parts.Length > 0 && !String.IsNullOrEmpty(parts[0]))
                                ipAddresses.Add(parts[0]);
                        }

                        lookupEditIPAddr.Properties.DataSource = ipAddresses;
                    }
                }
                else if (page == xtraTabPageRadius)
                {
                    if (radAddresses == null)
                    {
                        // Radius addresses are packed strings. RadiusConnection.SplitAddr unpacks
                        // each one, and only the server part is offered.
                        var straddrs = ef.Buses.Where(x => x.connType == ConnectionType.Radius.ToString()).Select(x => x.address).ToArray();

                        radAddresses = new HashSet<string>();
                        foreach (var straddr in straddrs)
                        {
                            string addr, un, pw, adpId;
                            ushort port;
                            int lineId;
                            Galsanor.Comms.Connections.RadiusConnection.SplitAddr(straddr, out addr, out port, out un, out pw, out adpId, out lineId);
                            if (!String.IsNullOrEmpty(addr))
                                radAddresses.Add(addr);
                        }

                        lookupEditRadAddr.Properties.DataSource = radAddresses;
                    }
                }

            }
            catch
            { }

            // Runs after the try block, so the page switch happens even when loading failed.
            xtraTabControl.SelectedTabPage = page;
        }

        private void portLookupEdit_BeforePopup(object sender, EventArgs e)
        {
            // Автоматически обнаруживаем COM порты, поэтому перезагрузим коллекцию каждый раз при фокусе на редакторе
            portLookupEdit.Properties.DataSource = ports = SerialPortUITypeEditor.GetComPorts();
        }

        /// <summary>
        /// Loads the connection kind and settings of bus b into the radio group, the tab page and
        /// its editors, with events suspended.
        /// </summary>
        private void showConnectionProps(Bus b)
        {
            suspendEvents = true;
            // A null bus means Offline. The settings fields are then not overwritten and keep
            // their earlier values.
            connType = b == null ? ConnectionType.Offline : b.ConnectionType;
            if (connType != ConnectionType.Offline)
            {
                address = b.address;
                baudRate = b.baudRate;
                password = b.password;
                localAddr = b.localAddr;
                timeout = b.Timeout;
                modems = b.Modems;
            }
            // The radio item order must match the enum order, because
            // radioGroupConnType_SelectedIndexChanged turns the index back into the kind by
            // subtracting one.
            radioGroupConnType.SelectedIndex = (int)connType + 1; // -1 для NULL
            switch (connType)
            {
                case ConnectionType.Offline:
                    showTabPage(xtraTabPageOffline);
                    break;
                case ConnectionType.Serial:
                    showTabPage(xtraTabPageSerial);
                    portLookupEdit.EditValue = address;
                    break;
                case ConnectionType.Modem:
                    showTabPage(xtraTabPageModem);
                    lookUpEditPhoneNo.EditValue = address;
                    break;
                case ConnectionType.TCP:
                case ConnectionType.UDP:
                    showTabPage(xtraTabPageIP);
                    // The stored form is host:port. With fewer than two parts the IP editors keep
                    // their previous values.
                    string[] parts = (address ?? "").Split(new char[] {':'});
                    if (parts.Length >= 2)
                    {
                        lookupEditIPAddr.EditValue = parts[0];
                        numericUpDownIPPort.Value =  Convert.ToInt32(parts[1]);
                    }
                    break;
                case ConnectionType.Radius:
                    showTabPage(xtraTabPageRadius);
                    // A stored address that fails to parse leaves the Radius editors partly
                    // filled, because the exception is swallowed. The password is not part of the
                    // address; showConnectionNonKeyProps fills it in.
                    if (!String.IsNullOrEmpty(address))
                    {
                        try
                        {
                            string addr, un, pw, adpId;
                            ushort port;
                            int lineId;
                            Galsanor.Comms.Connections.RadiusConnection.SplitAddr(address, out addr, out port, out un, out pw, out adpId, out lineId);
                            lookupEditRadAddr.EditValue = addr;
                            numericUpDownRadPort.Value = port;
                            textEditRadUsername.EditValue = un;
                            textEditRadAdapterId.EditValue = adpId;
                        }
                        catch
                        { }
                    }

                    break;
            }

            showConnectionNonKeyProps(b);

            // Events are turned back on only after every editor has been set.
            suspendEvents = false;
        }

        /// <summary>
        /// Shows the settings that are not part of the bus address: baud rate, Radius password and
        /// modem selection. performBusLookup calls it too, so a found bus brings its settings into
        /// the editors. A null bus leaves the editors unchanged.
        /// </summary>
        private void showConnectionNonKeyProps(Bus bus)
        {
            if (bus == null)
                return;

            switch (connType)
            {
                case ConnectionType.Serial:
                    // The enum value cast to int gives the combo text, for example "9600".
                    // validate turns that text back into BaudRate.
                    comboBoxBaudRate.EditValue = bus.baudRate.HasValue ? ((int)bus.baudRate.Value).ToString() : null;
                    break;

                case ConnectionType.Radius:
                    textEditRadPassword.EditValue = bus.password;
                    break;

                case ConnectionType.Modem:
                    if (bus.Modems != null)
                    {
                        // Each listed modem is checked exactly when its name is in the bus's list.
                        // A null list leaves the check marks as they were.
                        foreach (var ch in checkedComboBoxEditModems.Properties.Items.ToArray())
                            ch.CheckState = bus.Modems.Contains(((Modem)ch.Value).Name) ? CheckState.Checked : CheckState.Unchecked;
                    }
                    break;
            }
        }

        /// <summary>
        /// Shows the bus section for bus b: title with id and node count, timeout, the two
        /// addresses, and whether the configuration button is enabled. It also makes b the
        /// selectedBus.
        /// </summary>
        private void showBusProps(Bus b)
        {
            groupBus.Text = "Магистраль " + (b == null ? "" : String.Format("(ID: {0})", b.id));

            this.selectedBus = b;

            // Bus settings have no meaning without a connection, so the group is disabled for
            // Offline.
            bool busEditable = (connType != ConnectionType.Offline);
            groupBus.Enabled = busEditable;
            if (!busEditable)
            {
                spinEditNT.EditValue = null;
                spinEditLocalNT.EditValue = null;
            }

            // With no bus, the timeout falls back to the default for the meter's bus protocol and
            // the current connection kind.
            spinEditTimeout.Value = b == null ? Protocol.GetDefaultTimeout(meter.BusType, connType) : b.Timeout;

            // Поиск и отображение узлов, подключенных к данной магистрали

            int busId = b == null ? -1 : b.id;
            // The count includes the edited node if it is already attached to this bus.
            var busNodes = getBusNodes(busId);
            if (b != null)
                groupBus.Text += String.Format(" (приборов: {0})", busNodes.Count);

            // The meter address comes from the nt field, not from the bus, because it belongs to
            // the node.
            spinEditNT.EditValue = nt;
            spinEditLocalNT.EditValue = (b == null ? (byte?)null : b.localAddr);

            buttonBusNodes.Enabled = (selectedBus != null);
        }

        // Чтобы в popup_окне выводились просто тексты
        private void portLookupEdit_CustomDisplayText(object sender, DevExpress.XtraEditors.Controls.CustomDisplayTextEventArgs e)
        {
            // Rows of the port list are ComPortRef objects. Only their Port text is displayed.
            if (e.Value is ComPortRef)
                e.DisplayText = ((ComPortRef)e.Value).Port;
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
        }

        /// <summary>
        /// Возвращает текст ошибки, если она произошла, иначе null
        /// </summary>
        public string validate()
        {
            if (!HasBeenShown)
                return null;

            string com, addr, un, pw, adpId;
            int ipPort;
            ushort port;

            switch (connType)
            {
                case ConnectionType.Serial:
                    // Text is read rather than EditValue, so a typed port name that is not in the
                    // list is accepted.
                    com = portLookupEdit.Text;
                    if (String.IsNullOrEmpty(com) || comboBoxBaudRate.SelectedIndex < 0)
                        return "необходимо выбрать порт и скорость обмена";

                    this.address = com;
                    // The combo holds rate text, so "9600" becomes 9600 and is cast to BaudRate.
                    this.baudRate = (BaudRate)Convert.ToUInt32(comboBoxBaudRate.EditValue);
                    break;
                case ConnectionType.Modem:
                    var pn = lookUpEditPhoneNo.Text;
                    if (String.IsNullOrEmpty(pn))
                        return "необходимо задать телефонный номер модема на стороне прибора";

                    this.address = pn;
                    if (checkedComboBoxEditModems.EditValue == null)
                    {
                        modems = null; // значит, любой модем
                        break;
                    }

                    // Otherwise the names of the checked modems are stored.
                    var items = new List<string>();
                    foreach (var item in checkedComboBoxEditModems.Properties.Items.ToArray())
                    {
                        if (item.CheckState == CheckState.Checked)
                            items.Add(((Modem)item.Value).Name);
                    }
                    modems = items.ToArray();

                    break;

                case ConnectionType.TCP:
                case ConnectionType.UDP:
                    addr = lookupEditIPAddr.Text;
                    if (String.IsNullOrEmpty(addr))
                        return "необходимо указать адрес сервера";

                    ipPort = Convert.ToUInt16(numericUpDownIPPort.Value);
                    if (ipPort <= 0 || ipPort > 65535)
                        return "необходимо задать порт сервера";

                    // For example, host "srv" and port 4001 give "srv:4001". This is the same form
                    // that showConnectionProps splits and that getCurrentAddress builds.
                    this.address = String.Format("{0}:{1}", addr, ipPort);
                    break;
                case ConnectionType.Radius:
                    addr = lookupEditRadAddr.Text;
                    if (String.IsNullOrEmpty(addr))
                        return "необходимо указать адрес сервера";
                    // The Radius fields are checked in order: server, port, user, password,
                    // adapter id. The first empty one is reported. The password is kept out of the
                    // packed address and stored separately in Bus.password.
                    port = Convert.ToUInt16(numericUpDownRadPort.Value);
                    if (port <= 0 || port > 65535)
                        return "необходимо задать TCP порт сервера";

                    un = textEditRadUsername.Text;
                    if (String.IsNullOrEmpty(un))
                        return "необходимо ввести имя пользователя системы Radius";

                    pw = textEditRadPassword.Text;
                    if (String.IsNullOrEmpty(pw))
                        return "необходимо ввести пароль пользователя системы Radius";

                    adpId = textEditRadAdapterId.Text;
                    if (String.IsNullOrEmpty(adpId))
                        return "необходимо указать идентификатор адаптера";

                    // The last argument is 1 for RSbus meters and 2 for all others.
                    this.address = RadiusConnection.CombineAddr(addr, port, un, adpId,
                        this.meter.BusType == BusProtocolType.RSbus ? 1 : 2);
                    this.password = pw;
                    break;

                case ConnectionType.Offline:
                    break;
                default:
                    throw new NotSupportedException();
            }

            // Cleared first so a value from an earlier call does not carry over. localAddr stays
            // null unless its editor is visible and enabled, which means Galsanor6 only.
            this.nt = null;
            this.localAddr = null;
            if (this.connType != ConnectionType.Offline)
            {
                // Timeout is read only for non-offline kinds; for Offline the field keeps its last
                // value.
                this.timeout = (int)Convert.ToUInt32(spinEditTimeout.EditValue);

                byte tmp;
                byte? newNT = null;
                // The value goes through a string, so an empty editor or a value outside 0 to 255
                // leaves newNT null.
                if (byte.TryParse(Convert.ToString(spinEditNT.EditValue), out tmp))
                    newNT = tmp;

                // Проверка на уникальность
                if (this.selectedBus != null && !newNT.HasValue && this.selectedBus.Nodes != null &&
                    this.selectedBus.Nodes.ToArray().Any(x => x.id != node.id))
                    return "К магистрали подключено несколько приборов, необходимо указать сетевой адрес прибора";
                // Reached only when an address was given or no other node shares the selected bus.
                this.nt = newNT;
                
                // The computer's local address is read only for Galsanor6, the only model whose
                // address editor Show makes visible.
                if (spinEditLocalNT.Visible && spinEditLocalNT.Enabled)
                {
                    // An empty editor means the computer takes no address on the bus.
                    this.localAddr = spinEditLocalNT.EditValue == null ? (byte?) null :
                        Convert.ToByte(spinEditLocalNT.EditValue);
                    if (this.localAddr.HasValue && this.localAddr == this.nt)
                        return "Адрес прибора не может совпадать с адресом компьютера";
                }

                if (this.selectedBus != null)
                {
                    // Both addresses are compared with the addresses of the other nodes on the
                    // bus. For example, if node A already uses 3 and this node is given 3, the
                    // message names A.
                    Node[] allOtherBusNodes = getBusNodes(this.selectedBus.id).Where(x => x.id != node.id).ToArray();

                    var conflictNode = allOtherBusNodes.FirstOrDefault(x => x.mtrNT.HasValue && x.mtrNT.Value == nt.Value);
                    if (conflictNode != null)
                        return String.Format("Сетевой адрес прибора {0:00} не уникален: конфликт с узлом '{1}'. " +
                            "Укажите другой сетевой адрес прибора.", nt.Value, conflictNode.name);

                    if (localAddr.HasValue)
                    {
                        conflictNode = allOtherBusNodes.FirstOrDefault(x => x.mtrNT.HasValue && x.mtrNT.Value == localAddr.Value);
                        if (conflictNode != null)
                            return String.Format("Сетевой адрес компьютера {0:00} не уникален: конфликт с узлом '{1}'. " +
                                "Укажите другой сетевой адрес компьютера.", localAddr.Value, conflictNode.name);
                    }
                }
            }

            // The node is written only after every check has passed. A failing call returns its
            // message and leaves the node and bus unchanged.
            setNodeBusProps();
            return null;
        }

        /// <summary>
        /// Writes the validated fields into the node. Offline detaches the node from any bus.
        /// Otherwise the node gets selectedBus, which other nodes may share, so address, timeout
        /// and local address changes reach them too. With no selectedBus a new Bus is created with
        /// the meter's protocol.
        /// </summary>
        private void setNodeBusProps()
        {
            if (connType == ConnectionType.Offline)
            {
                node.Bus = null;
                node.busId = null;
                return;
            }

            if (selectedBus != null)
                node.Bus = selectedBus;
            else
                node.Bus = new Bus{proto = node.Meter.BusType, ConnectionType = connType};

            if (node.Bus == null)
                return;

            node.mtrNT = nt;
            node.Bus.ConnectionType = connType;
            node.Bus.address = address;
            // Only the setting that belongs to the chosen kind is written, so the bus's other
            // settings keep their values.
            switch (connType)
            {
                case ConnectionType.Serial:
                    node.Bus.baudRate = baudRate;
                    break;
                case ConnectionType.Radius:
                    node.Bus.password = password;
                    break;
                case ConnectionType.Modem:
                    node.Bus.Modems = modems;
                    break;
            }

            node.Bus.localAddr = localAddr;
            node.Bus.Timeout = timeout;
        }

        /// <summary>
        /// The Undo button resets the timeout to the default for the meter's protocol and the
        /// current connection kind.
        /// </summary>
        private void spinEditTimeout_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            if (e.Button.Kind == DevExpress.XtraEditors.Controls.ButtonPredefines.Undo)
                spinEditTimeout.EditValue =  Protocol.GetDefaultTimeout(meter.BusType, connType);
        }

        /// <summary>
        /// Turns the selected radio index into connType, shows the matching page, and starts an
        /// immediate bus lookup. The sender is passed on so that connectionAddressChanged skips the
        /// debounce.
        /// </summary>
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

        /// <summary>
        /// Builds the address from the editors in the form stored in Bus.address, without
        /// validation. It returns null when a required part is missing, so the lookup then finds no
        /// bus. For example, TCP "srv" with port 4001 gives "srv:4001".
        /// </summary>
        private string getCurrentAddress()
        {
            switch (connType)
            {
                case ConnectionType.Offline:
                    return null;
                case ConnectionType.Serial:
                    return Convert.ToString(portLookupEdit.EditValue);
                case ConnectionType.Modem:
                    return Convert.ToString(lookUpEditPhoneNo.EditValue);
                case ConnectionType.TCP:
                case ConnectionType.UDP:
                    return String.IsNullOrEmpty(lookupEditIPAddr.Text) || numericUpDownIPPort.Value == 0 ? null :
                        Convert.ToString(lookupEditIPAddr.EditValue) + ":" + numericUpDownIPPort.Value;
                case ConnectionType.Radius:
                    return String.IsNullOrEmpty(lookupEditRadAddr.Text) ||
                        numericUpDownRadPort.Value == 0 ||
                        String.IsNullOrEmpty(textEditRadUsername.Text) ||
                        String.IsNullOrEmpty(textEditRadAdapterId.Text) ?
                    null : RadiusConnection.CombineAddr(Convert.ToString(lookupEditRadAddr.EditValue),
                    (ushort)numericUpDownRadPort.Value, Convert.ToString(textEditRadUsername.EditValue),
                    Convert.ToString(textEditRadAdapterId.EditValue),
                    this.meter.BusType == BusProtocolType.RSbus ? 1 : 2);
                
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Finds the stored bus that matches the meter's protocol, the connection kind and the
        /// trimmed address (ignoring case), then shows its settings. When nothing matches, the bus
        /// is null, selectedBus is cleared and validate will create a new bus.
        /// </summary>
        private void performBusLookup()
        {
            // A timer tick can arrive after the control is disposed. Its controls must not be
            // touched then.
            if (this.IsDisposed || this.Disposing)
                return;

            string connTypeStr;
            string currentAddress;

            try
            {
                currentAddress = getCurrentAddress();

                connTypeStr = this.connType.ToString();

                // Попытаемся найти магистраль, совпадающую по физ. протоколу, типу канала и адресу
                Bus bus = null;
                if (connType != ConnectionType.Offline)
                {
                    if (!String.IsNullOrWhiteSpace(currentAddress))
                    {
                        currentAddress = currentAddress.Trim();
                        // SingleOrDefault throws when several buses match. The catch below
                        // swallows that and leaves the display as it was.
                        bus = ef.Buses.SingleOrDefault(x => x.proto == this.meter.BusType && x.connType == connTypeStr && x.address.Equals(currentAddress, StringComparison.OrdinalIgnoreCase));
                    }
                }

                showConnectionNonKeyProps(bus); // покажем несохраняемые настройки соединения (если есть)

                showBusProps(bus);
            }
            catch
            { }
        }

        /// <summary>
        /// The timer is disabled first, so each start of it causes at most one lookup.
        /// </summary>
        private void busLookupTimerElapsedProc(object sender, EventArgs e)
        {
            busLookupTimer.Enabled = false;

            this.performBusLookup();
        }

        /// <summary>
        /// Debounces address edits. Stop followed by Start restarts the 250 ms interval, so each
        /// keystroke pushes the lookup back until typing pauses.
        /// </summary>
        private void connectionAddressChanged(object sender, EventArgs e)
        {
            if (suspendEvents)
                return;

            // При изменении типа соединения -- переключение сразу пробуем
            if (sender == radioGroupConnType)
            {
                busLookupTimerElapsedProc(null, null);
                return;
            }

            // Остальные ситуации обрабатываем с таймаутом, пока пользователь не закончил ввод
            busLookupTimer.Stop();
            busLookupTimer.Start();
        }


        /// <summary>
        /// Nodes whose bus has the given id. Show passes -1 when there is no bus.
        /// </summary>
        private List<Node> getBusNodes(int busId)
        {
            return this.ef.Nodes.Where(x => x.Bus.id == busId).ToList();
        }

        /// <summary>
        /// Lists the nodes on the selected bus in a message box, sorted by address. Nodes without
        /// an address sort as -1 and appear first as "??". For Galsanor6 the computer's local
        /// address is added as an entry with a null node, so addresses 0 and 2 with local address 1
        /// list as 0, computer, 2. The local address is taken from the localAddr field, not from
        /// the editor.
        /// </summary>
        private void buttonBusNodes_Click(object sender, EventArgs e)
        {
            if (this.selectedBus == null)
                return;

            // Узлы для магистрали, отсортированные по сетевому адресу + локальный адрес магистрали (если есть)
            var busNodes = getBusNodes(this.selectedBus.id).Select(x => new Tuple<int, Node>(x.mtrNT ?? -1, x)).ToList();

            StringBuilder message = new StringBuilder("Конфигурация магистрали:\r\n\r\n");

            if (node.Meter is Galsanor6 && localAddr.HasValue)
                busNodes.Add(new Tuple<int, Node>(localAddr.Value, null));

            // Subtraction is a safe comparer here because the keys are byte values or -1.
            busNodes.Sort((a, b) => a.Item1 - b.Item1);

            foreach (var nodeAndAddr in busNodes)
            {
                var n = nodeAndAddr.Item2;
                if (n == null) // локальный адрес компьютера на данной магистрали
                    message.AppendLine(String.Format("NT {0:00}: компьютер", nodeAndAddr.Item1));
                else
                {
                    string s = n.mtrNT.HasValue ? n.mtrNT.Value.ToString("00") : "??";
                    message.AppendLine("NT " + s + ": узел '" + n.name + "', прибор " + n.Meter.Caption + ", ИД " + n.mtrId);
                }
            }

            MessageBox.Show(message.ToString(), System.Windows.Forms.Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void spinEditLocalNT_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            // Clear sets the local address to null, meaning the computer takes no address, then
            // moves focus to the bus-nodes button.
            if (e.Button.Kind == DevExpress.XtraEditors.Controls.ButtonPredefines.Clear)
            {
                spinEditLocalNT.EditValue = null;
                buttonBusNodes.Focus();
                return;
            }

            if (e.Button.Kind == DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph)
                MessageBox.Show(spbusHelp, "Адресация СПСети", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Spinning skips the range between 29 and 128. Up from 29 goes to 128, down from 128 goes
        /// to 29, and Handled stops the normal one-step change. Values inside that gap can still be
        /// typed.
        /// </summary>
        private void spinEditLocalNT_Spin(object sender, DevExpress.XtraEditors.Controls.SpinEventArgs e)
        {
            int cVal = (int)spinEditLocalNT.Value;
            if (e.IsSpinUp)
            {
                if (cVal == 29)
                {
                    spinEditLocalNT.EditValue = 128;
                    e.Handled = true;
                }
            }
            else
            {
                if (cVal == 128)
                {
                    spinEditLocalNT.EditValue = 29;
                    e.Handled = true;
                }
            }
        }

        private void checkedComboBoxEditModems_CustomDisplayText(object sender, DevExpress.XtraEditors.Controls.CustomDisplayTextEventArgs e)
        {
            // An empty value means no modem is checked, which validate stores as "any modem".
            if (String.IsNullOrEmpty(Convert.ToString(e.Value)))
                e.DisplayText = ANY_MODEM_STR;
        }
    }
}
