/*
 * A dialog whose text boxes are bound to one Client held in the form's own PrologContext. The OK
 * handler trims the name, checks that it is filled in and unique, then adds or updates the row and
 * closes only if saving succeeded. ClientWizard passes in a new Client, so the same code creates
 * one.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DbServices;

namespace Prolog
{
    /// <summary>
    /// Edits a client (абонент): every field of the Client table; the name must be filled in and
    /// unique. OK saves it.
    /// </summary>
    public class ClientEditForm : Form
    {
        protected readonly PrologContext db = new PrologContext();
        protected readonly Client client;
        /// <summary>
        /// Property names of Client; each needs a matching property, or GetProperty returns null
        /// and bindAll throws.
        /// </summary>
        static readonly string[] fields = { "name", "org", "address", "phone", "email", "person", "comment" };

        /// <summary>
        /// null skips binding in the base constructor, since the client is loaded from this form's
        /// context first; an unknown id leaves client null and the next line throws.
        /// </summary>
        public ClientEditForm(int clientId) : this(null)
        {
            client = db.Clients.Find(clientId);
            Text = "Абонент: " + client.name;
            bindAll();
        }

        protected ClientEditForm(Client newClient)
        {
            client = newClient;
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = false;
            Size = new System.Drawing.Size(460, 330);
            if (client != null)
                bindAll();
        }

        void bindAll()
        {
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(8) };
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 110));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            foreach (var f in fields)
            {
                var dn = (DisplayNameAttribute)typeof(Client).GetProperty(f).GetCustomAttributes(typeof(DisplayNameAttribute), true).FirstOrDefault();
                var nr = (NameInReportAttribute)typeof(Client).GetProperty(f).GetCustomAttributes(typeof(NameInReportAttribute), true).FirstOrDefault();
                var tb = new TextBox { Name = f, Dock = DockStyle.Fill, Multiline = f == "comment", Height = f == "comment" ? 60 : 20 };
                // Changes reach client on every keystroke, so save() reads the typed values
                // directly.
                tb.DataBindings.Add("Text", client, f, false, DataSourceUpdateMode.OnPropertyChanged, "");
                // The caption comes from DisplayName, else NameInReport, else the bare property
                // name.
                table.Controls.Add(new Label { Text = dn?.DisplayName ?? nr?.NameInReport ?? f, AutoSize = true, Anchor = AnchorStyles.Left });
                table.Controls.Add(tb);
            }
            DialogButtons.Add(this, table, "OK", (s, e) => { if (save()) DialogResult = DialogResult.OK; });
        }

        bool save()
        {
            // Trimmed before both checks, so "  Abc " is checked and stored as "Abc".
            client.name = client.name?.Trim();
            string err = null;
            if (string.IsNullOrEmpty(client.name))
                err = "Не задано название абонента";
            else if (db.Clients.Any(x => x.name == client.name && x.id != client.id))
                err = "Абонент '" + client.name + "' уже существует";
            if (err != null)
            {
                MessageBox.Show(this, err, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            // A new client from the wizard is not tracked yet and is added; one loaded by Find is
            // tracked and marked Modified.
            if (db.Entry(client).State == System.Data.Entity.EntityState.Detached)
                db.Clients.Add(client);
            else
                db.Entry(client).State = System.Data.Entity.EntityState.Modified;
            db.SaveChanges();
            return true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                db.Dispose();
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Creates a client.
    /// </summary>
    public class ClientWizard : ClientEditForm, INewEntityWizard
    {
        public ClientWizard() : base(new Client())
        {
            Text = "Новый абонент";
        }

        /// <summary>
        /// Read after OK closes the wizard, once save() has stored the client.
        /// </summary>
        public object NewObjectId => client.id;
    }
}
