/*
 * Dialog that collects a new node's name, client, meter type and meter id, checks them against the
 * database and inserts the node. The constructor fills the client list from the database and the
 * meter list from the supported meters. ok_Click runs the checks in a fixed order and shows the
 * first failure while leaving the dialog open. When every check passes it saves the node, stores
 * its id in NewNodeID and sets DialogResult to OK, so a caller should read NewNodeID only after an
 * OK result.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DbServices;
using Galsanor.Meters;

namespace Prolog
{
    /// <summary>
    /// Creates a node: its name, client, meter type and meter id. Its connection is set up afterwards in
    /// NodeEditForm.
    /// </summary>
    public class NodeWizard : Form
    {
        readonly TextBox textName = new TextBox { Dock = DockStyle.Fill };
        /// <summary>
        /// DisplayMember and ValueMember make SelectedValue the chosen client's id, which ok_Click
        /// casts to int for node.clientId.
        /// </summary>
        readonly ComboBox comboClient = new ComboBox { Dock = DockStyle.Fill, DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = "name", ValueMember = "id" };
        readonly TextBox textMtrId = new TextBox { Dock = DockStyle.Fill };
        readonly ComboBox comboMeter = new ComboBox { Dock = DockStyle.Fill, DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = "Caption" };

        /// <summary>
        /// Stays null until ok_Click has saved a node.
        /// </summary>
        public int? NewNodeID { get; private set; }

        public NodeWizard(Client client)
        {
            Text = "Новый узел учёта";
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = false;
            Size = new System.Drawing.Size(420, 220);
            using (var db = new PrologContext())
                comboClient.DataSource = db.Clients.OrderBy(x => x.name).ToList();
            // Only meters flagged SupportedByProlog4 and not InDevelopment can be picked, sorted
            // by caption.
            comboMeter.DataSource = Meter.SupportedMeters.Where(m => m.SupportedByProlog4 && !m.InDevelopment).OrderBy(m => m.Caption).ToList();

            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 5, Padding = new Padding(8) };
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 90));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            table.Controls.Add(new Label { Text = "Узел", AutoSize = true, Anchor = AnchorStyles.Left });
            table.Controls.Add(textName);
            table.Controls.Add(new Label { Text = "Абонент", AutoSize = true, Anchor = AnchorStyles.Left });
            table.Controls.Add(comboClient);
            table.Controls.Add(new Label { Text = "Прибор", AutoSize = true, Anchor = AnchorStyles.Left });
            table.Controls.Add(comboMeter);
            table.Controls.Add(new Label { Text = "ИД прибора", AutoSize = true, Anchor = AnchorStyles.Left });
            table.Controls.Add(textMtrId);
            DialogButtons.Add(this, table, "Создать", ok_Click);
            // The preselection is applied on Load, once the bound combo has its items, and only
            // when a client was passed in.
            if (client != null)
                Load += (s, e) => comboClient.SelectedValue = client.id;
        }

        void ok_Click(object sender, EventArgs e)
        {
            var name = textName.Text.Trim();
            var mtrId = textMtrId.Text.Trim();
            var meter = (Meter)comboMeter.SelectedItem;
            // The runtime class name of the chosen meter is the type key used in the duplicate
            // check below; the node itself is created from the meter object.
            var mtrType = meter.GetType().Name;
            using (var db = new PrologContext())
            {
                // The else-if chain stops at the first failure, so empty name and empty meter id
                // report only the name, and the database queries run only when the checks before
                // them pass.
                string err = null;
                if (name.Length == 0)
                    err = "Не задано имя узла";
                else if (comboClient.SelectedValue == null)
                    err = "Не выбран абонент";
                else if (db.Nodes.Any(x => x.name == name))
                    err = "Узел '" + name + "' уже существует";
                else if (mtrId.Length == 0)
                    err = "Не задан идентификатор прибора";
                else if (db.Nodes.Any(x => x.mtrType == mtrType && x.mtrId == mtrId))
                    err = "Прибор " + meter.Caption + " с ИД '" + mtrId + "' уже есть в базе";
                // Without DialogResult being set, returning here keeps the dialog open for
                // correction.
                if (err != null)
                {
                    MessageBox.Show(this, err, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                var node = Node.Create(meter);
                node.name = name;
                node.mtrId = mtrId;
                node.clientId = (int)comboClient.SelectedValue;
                node.tm = DateTime.Now;
                db.Nodes.Add(node);
                db.SaveChanges();
                // Read after SaveChanges, once the insert has run, so the caller gets the stored
                // node's id.
                NewNodeID = node.id;
            }
            // Setting DialogResult closes the modal dialog with OK.
            DialogResult = DialogResult.OK;
        }
    }
}
