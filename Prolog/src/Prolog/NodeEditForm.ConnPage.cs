/*
 * Connection page handlers of the node editor. Edits to the connection address restart
 * busLookupTimer. When the timer fires, or at once when the connection type radio group changes,
 * performBusLookup searches the stored buses for one matching the meter's bus protocol, the
 * connection type and the trimmed address, ignoring case. It then shows that bus's settings. The
 * other handlers list a bus's nodes sorted by network address, clear or explain the local NT
 * editor, and make its spin buttons jump between 29 and 128.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DbServices;
using DevExpress.XtraEditors;
using Galsanor.Comms.Connections;
using Galsanor.Meters;

namespace Prolog
{
    /// <summary>
    /// The members of the connection page that the designer and NodeEditForm.Pages.cs call, as
    /// ConnEditor has them.
    /// </summary>
    public partial class NodeEditForm : XtraForm
    {
        private void performBusLookup()
        {
            // The timer can fire while the form is closing; in that case nothing is looked up.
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
                // With an offline connection or a blank address, bus stays null and null is passed
                // to both show methods.
                if (connType != ConnectionType.Offline)
                {
                    if (!String.IsNullOrWhiteSpace(currentAddress))
                    {
                        currentAddress = currentAddress.Trim();
                        // SingleOrDefault throws if more than one bus matches. The catch below
                        // then ends the lookup without showing anything.
                        bus = ef.Buses.SingleOrDefault(x => x.proto == this.meter.BusType && x.connType == connTypeStr && x.address.Equals(currentAddress, StringComparison.OrdinalIgnoreCase));
                    }
                }

                showConnectionNonKeyProps(bus); // покажем несохраняемые настройки соединения (если есть)

                showBusProps(bus);
            }
            catch
            { }
        }

        private void busLookupTimerElapsedProc(object sender, EventArgs e)
        {
            // The timer is used one-shot: it is disabled before the lookup so it does not repeat.
            busLookupTimer.Enabled = false;

            this.performBusLookup();
        }

        private void connectionAddressChanged(object sender, EventArgs e)
        {
            if (suspendEvents)
                return;

            // При изменении типа соединения -- переключение сразу пробуем
            if (sender == radioGroupConnType)
            {
                // A change of connection type triggers the lookup at once instead of waiting for
                // the timer.
                busLookupTimerElapsedProc(null, null);
                return;
            }

            // Остальные ситуации обрабатываем с таймаутом, пока пользователь не закончил ввод
            busLookupTimer.Stop();
            // Stop followed by Start restarts the delay, so the lookup runs only after edits pause
            // for the timer's full interval.
            busLookupTimer.Start();
        }


        private List<Node> getBusNodes(int busId)
        {
            return this.ef.Nodes.Where(x => x.Bus.id == busId).ToList();
        }

        private void buttonBusNodes_Click(object sender, EventArgs e)
        {
            if (this.selectedBus == null)
                return;

            // Узлы для магистрали, отсортированные по сетевому адресу + локальный адрес магистрали (если есть)
            var busNodes = getBusNodes(this.selectedBus.id).Select(x => new Tuple<int, Node>(x.mtrNT ?? -1, x)).ToList();

            StringBuilder message = new StringBuilder("Конфигурация магистрали:\r\n\r\n");

            // For a Galsanor6 meter with a local address set, the computer is added as an entry
            // with a null node at that address.
            if (node.Meter is Galsanor6 && localAddr.HasValue)
                busNodes.Add(new Tuple<int, Node>(localAddr.Value, null));

            // Sorts by ascending address. Nodes without an NT carry -1 and come first, so nodes at
            // 5, none and 2 plus the computer at 7 list as none, 2, 5, 7.
            busNodes.Sort((a, b) => a.Item1 - b.Item1);

            foreach (var nodeAndAddr in busNodes)
            {
                var n = nodeAndAddr.Item2;
                if (n == null) // локальный адрес компьютера на данной магистрали
                    message.AppendLine(String.Format("NT {0:00}: компьютер", nodeAndAddr.Item1));
                else
                {
                    // A node without an NT is shown as ??.
                    string s = n.mtrNT.HasValue ? n.mtrNT.Value.ToString("00") : "??";
                    message.AppendLine("NT " + s + ": узел '" + n.name + "', прибор " + n.Meter.Caption + ", ИД " + n.mtrId);
                }
            }

            MessageBox.Show(message.ToString(), System.Windows.Forms.Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void spinEditLocalNT_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            if (e.Button.Kind == DevExpress.XtraEditors.Controls.ButtonPredefines.Clear)
            {
                // Clear empties the value and moves focus to the bus nodes button.
                spinEditLocalNT.EditValue = null;
                buttonBusNodes.Focus();
                return;
            }

            // The glyph button shows the addressing help text.
            if (e.Button.Kind == DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph)
                MessageBox.Show(spbusHelp, "Адресация СПСети", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void spinEditLocalNT_Spin(object sender, DevExpress.XtraEditors.Controls.SpinEventArgs e)
        {
            // Spinning up from 29 jumps straight to 128, and spinning down from 128 goes back to
            // 29. The spin buttons therefore skip 30–127, and e.Handled stops the default step.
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
            // An empty modem selection is displayed as ANY_MODEM_STR.
            if (String.IsNullOrEmpty(Convert.ToString(e.Value)))
                e.DisplayText = ANY_MODEM_STR;
        }
    }
}
