/*
 * Editors for the address part of a bus connection: COM port with baud rate, TCP/UDP host and
 * port, modem phone number, and a relay server account with an adapter. The base class lays out
 * caption and editor rows in a two-column table. Each frame implements IConnectionEditFrame:
 * ValidateValues reports whether the inputs are complete, and SetBusProps writes them into a Bus.
 * SetBusProps expects valid input; the COM frame casts the selected baud rate and would fail on
 * none.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DbServices;
using Galsanor.Comms.Connections;
using Galsanor.Meters;

namespace Prolog.ConnEdits
{
    /// <summary>
    /// Base of the connection editing frames of BusEditor and ConnectionWizard: a caption beside
    /// each editor.
    /// </summary>
    public class ConnectionFrameBase : UserControl
    {
        readonly TableLayoutPanel table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(8) };

        protected ConnectionFrameBase()
        {
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 120));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            Controls.Add(table);
        }

        /// <summary>
        /// Adds a caption in the first column and the control in the second, one row per call;
        /// returns the control so callers can keep it in a field.
        /// </summary>
        protected T row<T>(string caption, T c) where T : Control
        {
            c.Dock = DockStyle.Fill;
            table.Controls.Add(new Label { Text = caption, AutoSize = true, Anchor = AnchorStyles.Left });
            table.Controls.Add(c);
            return c;
        }
    }

    /// <summary>
    /// A COM port and its baud rate.
    /// </summary>
    public class COMFrameControl : ConnectionFrameBase, IConnectionEditFrame
    {
        readonly ComboBox comboPort;
        readonly ComboBox comboBaud;

        public COMFrameControl()
        {
            comboPort = row("COM порт", new ComboBox());
            comboPort.Items.AddRange(Galsanor.WinUtils.SerialPortUITypeEditor.GetComPorts().Select(x => (object)x.Port).ToArray());
            comboBaud = row("Скорость", new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList });
            // Members whose value is not positive are left out of the list.
            comboBaud.Items.AddRange(Enum.GetValues(typeof(BaudRate)).Cast<object>().Where(x => (int)x > 0).ToArray());
            // 9600 is preselected; the second constructor can replace it.
            comboBaud.SelectedItem = BaudRate.br9600;
        }

        public COMFrameControl(string port, int baudRate) : this()
        {
            comboPort.Text = port;
            comboBaud.SelectedItem = (BaudRate)baudRate;
        }

        public void ValidateValues(out bool valid, out string errorText)
        {
            valid = comboPort.Text.Trim().Length > 0 && comboBaud.SelectedItem != null;
            errorText = valid ? null : "Не задан порт или скорость";
        }

        public void SetBusProps(Bus bus)
        {
            bus.address = comboPort.Text.Trim();
            bus.baudRate = (BaudRate)comboBaud.SelectedItem;
        }
    }

    /// <summary>
    /// The host and port of a TCP or UDP connection.
    /// </summary>
    public class IPFrameControl : ConnectionFrameBase, IConnectionEditFrame
    {
        readonly TextBox textHost;
        readonly NumericUpDown numPort;

        public ConnectionType ConnectionType { get; set; } = ConnectionType.TCP;

        public IPFrameControl()
        {
            textHost = row("IP адрес / имя", new TextBox());
            numPort = row("Порт", new NumericUpDown { Minimum = 1, Maximum = 65535 });
        }

        public IPFrameControl(ConnectionType connectionType, string host, int port) : this()
        {
            ConnectionType = connectionType;
            textHost.Text = host;
            // Math.Max lifts a stored 0 to 1, since Value must lie within Minimum..Maximum or the
            // setter throws.
            numPort.Value = Math.Max(numPort.Minimum, port);
        }

        public void ValidateValues(out bool valid, out string errorText)
        {
            valid = textHost.Text.Trim().Length > 0 && !textHost.Text.Contains(":");
            errorText = valid ? null : "Некорректный адрес";
        }

        public void SetBusProps(Bus bus)
        {
            // TCP unless the constructor or the caller set another type.
            bus.ConnectionType = ConnectionType;
            bus.address = textHost.Text.Trim() + ":" + numPort.Value;
        }
    }

    /// <summary>
    /// The phone number a modem dials.
    /// </summary>
    public class ModemFrameControl : ConnectionFrameBase, IConnectionEditFrame
    {
        readonly TextBox textPhone;

        public ModemFrameControl()
        {
            textPhone = row("Телефон", new TextBox());
        }

        public ModemFrameControl(string phone) : this()
        {
            textPhone.Text = phone;
        }

        public void ValidateValues(out bool valid, out string errorText)
        {
            valid = textPhone.Text.Trim().Length > 0;
            errorText = valid ? null : "Не задан номер телефона";
        }

        public void SetBusProps(Bus bus)
        {
            bus.address = textPhone.Text.Trim();
        }
    }

    /// <summary>
    /// A relay server's address and account and the adapter the meter is on.
    /// </summary>
    public class RadiusFrameControl : ConnectionFrameBase, IConnectionEditFrame
    {
        readonly TextBox textHost, textLogin, textPassword, textAdapter;
        readonly NumericUpDown numPort;

        public RadiusFrameControl()
        {
            textHost = row("Сервер", new TextBox());
            numPort = row("Порт", new NumericUpDown { Minimum = 1, Maximum = 65535 });
            textLogin = row("Пользователь", new TextBox());
            textPassword = row("Пароль", new TextBox { UseSystemPasswordChar = true });
            textAdapter = row("Адаптер", new TextBox());
        }

        public RadiusFrameControl(string host, ushort port, string login, string password, string adapterId) : this()
        {
            textHost.Text = host;
            numPort.Value = Math.Max(numPort.Minimum, port);
            textLogin.Text = login;
            textPassword.Text = password;
            textAdapter.Text = adapterId;
        }

        public void ValidateValues(out bool valid, out string errorText)
        {
            // The password is not checked and may be empty.
            valid = textHost.Text.Trim().Length > 0 && textLogin.Text.Trim().Length > 0 && textAdapter.Text.Trim().Length > 0;
            errorText = valid ? null : "Не заданы сервер, пользователь или адаптер";
        }

        public void SetBusProps(Bus bus)
        {
            // The last argument is 1 for an RSbus bus and 2 for any other protocol.
            bus.address = RadiusConnection.CombineAddr(textHost.Text.Trim(), (ushort)numPort.Value, textLogin.Text.Trim(), textAdapter.Text.Trim(),
                bus.proto == BusProtocolType.RSbus ? 1 : 2);
            // Kept apart from the address and, unlike the other fields, not trimmed.
            bus.password = textPassword.Text;
        }
    }
}
