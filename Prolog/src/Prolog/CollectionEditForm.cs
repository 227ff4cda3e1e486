/*
 * A grid editing every row of one entity type that is chosen at run time. The rows come from the
 * set's Local collection through an EF binding list, so rows added, changed or deleted in the grid
 * become changes in the context. OK commits pending edits, checks each key column for empty and
 * repeated values, then saves all changes at once. Cancel closes without saving, and the context
 * is disposed with the form.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data.Entity;
using System.Linq;
using System.Windows.Forms;
using DbServices;

namespace Prolog
{
    /// <summary>
    /// Edits every row of one table of the database (an entity type of PrologContext): the given
    /// columns are shown, the key columns must be filled in and unique. OK saves the changes.
    /// </summary>
    public class CollectionEditForm : Form
    {
        readonly PrologContext db = new PrologContext();
        readonly Type entityType;
        readonly string[] keyColumns;
        /// <summary>
        /// Rows are added through the Add button; deleting a row in the grid removes it from Local,
        /// so it is deleted on save.
        /// </summary>
        readonly DataGridView grid = new DataGridView { AllowUserToAddRows = false, Dock = DockStyle.Fill, AutoGenerateColumns = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill };
        readonly BindingSource bs = new BindingSource();

        public CollectionEditForm(string caption, Type entityType, string[] columns, string[] keyColumns)
        {
            this.entityType = entityType;
            this.keyColumns = keyColumns;
            Text = caption;
            StartPosition = FormStartPosition.CenterParent;
            Size = new System.Drawing.Size(600, 400);

            var set = db.Set(entityType);
            set.Load();
            // ToBindingList is generic and the type is known only at run time, so it is called
            // through reflection. The list stays in sync with set.Local.
            bs.DataSource = typeof(ObservableCollectionExtensions).GetMethod("ToBindingList").MakeGenericMethod(entityType).Invoke(null, new[] { set.Local });
            // Supplies a new entity through the type's parameterless constructor.
            bs.AddingNew += (s, e) => e.NewObject = Activator.CreateInstance(entityType);
            foreach (var c in columns)
            {
                var dn = (DisplayNameAttribute)entityType.GetProperty(c).GetCustomAttributes(typeof(DisplayNameAttribute), true).FirstOrDefault();
                grid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = c, HeaderText = dn?.DisplayName ?? c });
            }
            grid.DataSource = bs;

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            var cancel = new Button { Text = "Отмена", DialogResult = DialogResult.Cancel };
            var ok = new Button { Text = "OK" };
            ok.Click += ok_Click;
            var add = new Button { Text = "Добавить" };
            add.Click += (s, e) => { bs.AddNew(); grid.Focus(); };
            buttons.Controls.AddRange(new Control[] { cancel, ok, add });
            Controls.Add(grid);
            Controls.Add(buttons);
            // OK has no DialogResult, so the form stays open until validation passes.
            CancelButton = cancel;
        }

        void ok_Click(object sender, EventArgs e)
        {
            // Pending cell edits are committed so validation and saving see them.
            grid.EndEdit();
            bs.EndEdit();
            foreach (var k in keyColumns)
            {
                var pi = entityType.GetProperty(k);
                // Convert.ToString turns null into an empty string, so a missing value counts as
                // empty.
                var values = ((IEnumerable)bs.List).Cast<object>().Select(x => Convert.ToString(pi.GetValue(x))).ToList();
                // First empty or repeated value, e.g. "A", "B", "A" gives "A".
                var bad = values.FirstOrDefault(v => string.IsNullOrWhiteSpace(v) || values.Count(x => x == v) > 1);
                if (bad != null)
                {
                    MessageBox.Show(this, string.IsNullOrWhiteSpace(bad) ? "Не заполнено поле '" + k + "'" : "Значение '" + bad + "' повторяется",
                        Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }
            db.ChangeTracker.DetectChanges();
            db.SaveChanges();
            DialogResult = DialogResult.OK;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                db.Dispose();
            base.Dispose(disposing);
        }
    }
}
