/*
 * Collects read parameters in a two-column table of labels and controls. On OK it writes them back
 * into the given MRParams and passes that to ManualReader.internalDoRead. For AnyReadParams the
 * connection fields are shown and prefilled from the params. For NodeReadParams the data choice is
 * based on the node's meter and read set. Both cases share the session kind, the optional period
 * and the ReadSetFrame. While the read runs the form hides itself and shows the log window, then
 * sets DialogResult.OK.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Galsanor.Comms.Connections;
using Galsanor.Meters;

namespace Prolog
{
    /// <summary>
    /// "Ручной опрос": asks how to reach the meter (for a meter not in the database), what to read
    /// and for which period, then runs the read through ManualReader.
    /// </summary>
    public class ManualReadForm : Form
    {
        readonly MRParams rp;
        readonly TableLayoutPanel table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(8), AutoScroll = true };
        readonly ComboBox comboConnType = list(ConnectionType.Serial, ConnectionType.Modem, ConnectionType.TCP, ConnectionType.UDP);
        readonly ComboBox comboPort = new ComboBox { Dock = DockStyle.Fill };
        readonly TextBox textAddress = new TextBox { Dock = DockStyle.Fill };
        readonly ComboBox comboModem = new ComboBox { Dock = DockStyle.Fill, DropDownStyle = ComboBoxStyle.DropDownList };
        /// <summary>
        /// The speed list starts with the string авто, followed by every BaudRate value above zero,
        /// boxed. ok_Click tells these apart by type.
        /// </summary>
        readonly ComboBox comboBaud = list(new object[] { "авто" }.Concat(Enum.GetValues(typeof(BaudRate)).Cast<object>().Where(x => (int)x > 0)).ToArray());
        readonly ComboBox comboProto = list("авто", BusProtocolType.RSbus, BusProtocolType.SPbus);
        readonly TextBox textNT = new TextBox { Dock = DockStyle.Fill };
        readonly RadioButton radioPoll = new RadioButton { Text = "опрос архивов", Checked = true, AutoSize = true };
        readonly RadioButton radioLive = new RadioButton { Text = "текущие значения", AutoSize = true };
        readonly CheckBox checkPeriod = new CheckBox { Text = "период", AutoSize = true };
        readonly DateTimePicker dtFrom = new DateTimePicker { Format = DateTimePickerFormat.Short, Enabled = false };
        readonly DateTimePicker dtTo = new DateTimePicker { Format = DateTimePickerFormat.Short, Enabled = false };
        readonly ReadSetFrame readSetFrame = new ReadSetFrame();

        /// <summary>
        /// Makes a fixed drop-down list with its first item preselected.
        /// </summary>
        static ComboBox list(params object[] items)
        {
            var cb = new ComboBox { Dock = DockStyle.Fill, DropDownStyle = ComboBoxStyle.DropDownList };
            cb.Items.AddRange(items);
            cb.SelectedIndex = 0;
            return cb;
        }

        public ManualReadForm(MRParams rp)
        {
            this.rp = rp;
            StartPosition = FormStartPosition.CenterParent;
            Size = new System.Drawing.Size(440, 560);
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 120));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            var rpa = rp as AnyReadParams;
            if (rpa != null)
            {
                Text = "Опрос прибора";
                comboConnType.SelectedItem = rpa.ConnType;
                comboPort.Items.AddRange(Galsanor.WinUtils.SerialPortUITypeEditor.GetComPorts().Select(x => (object)x.Port).ToArray());
                comboPort.Text = rpa.PortName;
                textAddress.Text = rpa.PhoneNo;
                comboModem.Items.AddRange(Galsanor.Comms.Win.ModemManager.Instance.Modems.Select(x => (object)x.Name).ToArray());
                if (comboModem.Items.Count > 0)
                    comboModem.SelectedIndex = 0;
                // The stored speed is selected only if the list contains it, so a BaudRate that is
                // not above zero leaves авто selected.
                if (rpa.BaudRate.HasValue && comboBaud.Items.Contains(rpa.BaudRate.Value))
                    comboBaud.SelectedItem = rpa.BaudRate.Value;
                if (rpa.ProtocolType.HasValue)
                    comboProto.SelectedItem = rpa.ProtocolType.Value;
                textNT.Text = rpa.NT?.ToString();
                row("Подключение", comboConnType);
                row("COM порт", comboPort);
                row("Адрес (IP:порт) / телефон", textAddress);
                row("Модем", comboModem);
                row("Скорость", comboBaud);
                row("Протокол", comboProto);
                row("Сетевой адрес (NT)", textNT);
            }
            else
            {
                // Any params that are not AnyReadParams are cast to NodeReadParams.
                var node = ((NodeReadParams)rp).node;
                Text = "Опрос узла " + node.name;
                readSetFrame.Meter = node.Meter;
                // The node's own read set is used when the params carry none.
                rp.ReadSet = rp.ReadSet ?? node.ReadSet;
            }
            readSetFrame.Set = rp.ReadSet;
            readSetFrame.Size = readSetFrame.ContentSize;
            var kind = new FlowLayoutPanel { AutoSize = true };
            kind.Controls.AddRange(new Control[] { radioPoll, radioLive });
            row("Вид опроса", kind);
            // The dates can be edited only while the period box is checked.
            checkPeriod.CheckedChanged += (s, e) => dtFrom.Enabled = dtTo.Enabled = checkPeriod.Checked;
            dtFrom.Value = DateTime.Today.AddMonths(-1);
            row("", checkPeriod);
            row("с", dtFrom);
            row("по", dtTo);
            row("Данные", readSetFrame);

            DialogButtons.Add(this, table, "Опросить", ok_Click);
        }

        /// <summary>
        /// Each call adds a label cell and a control cell. Because the table has two columns, every
        /// call fills one row, in call order.
        /// </summary>
        void row(string caption, Control c)
        {
            table.Controls.Add(new Label { Text = caption, AutoSize = true, Anchor = AnchorStyles.Left });
            table.Controls.Add(c);
        }

        void ok_Click(object sender, EventArgs e)
        {
            var rpa = rp as AnyReadParams;
            if (rpa != null)
            {
                byte nt = 0;
                // A blank NT is allowed and means no address. Non-blank text must parse as a byte
                // (0–255); otherwise a warning is shown and the dialog stays open.
                if (textNT.Text.Trim().Length > 0 && !byte.TryParse(textNT.Text.Trim(), out nt))
                {
                    MessageBox.Show(this, "Некорректный сетевой адрес", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                rpa.NT = textNT.Text.Trim().Length > 0 ? nt : (byte?)null;
                rpa.ConnType = (ConnectionType)comboConnType.SelectedItem;
                rpa.PortName = comboPort.Text;
                rpa.PhoneNo = textAddress.Text.Trim();
                rpa.ModemName = comboModem.SelectedItem as string;
                // авто and the other non-enum choices become null for both speed and protocol.
                rpa.BaudRate = comboBaud.SelectedItem is BaudRate ? (BaudRate)comboBaud.SelectedItem : (BaudRate?)null;
                rpa.ProtocolType = comboProto.SelectedItem is BusProtocolType ? (BusProtocolType)comboProto.SelectedItem : (BusProtocolType?)null;
            }
            rp.SessionType = radioLive.Checked ? SessionType.LiveTags : SessionType.Poll;
            rp.ReadSet = readSetFrame.Set;
            rp.start = checkPeriod.Checked ? dtFrom.Value.Date : (DateTime?)null;
            // The end is midnight after the chosen last day, so that whole day is covered. Days D
            // to E give the range D 00:00 to E+1 00:00.
            rp.end = checkPeriod.Checked ? dtTo.Value.Date.AddDays(1) : (DateTime?)null;
            // The dialog hides and the log shows before the read starts on this thread.
            // DialogResult is set only after internalDoRead returns.
            Hide();
            LogForm.ShowLog();
            ManualReader.internalDoRead(rp);
            DialogResult = DialogResult.OK;
        }
    }
}
