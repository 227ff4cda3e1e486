/*
 * Template manager window whose grid is bound to the shared TemplateManager.Templates list, so
 * adding, renaming or removing a template changes that list and the grid follows. Every button
 * acts on the selected row. Rename and remove accept only templates whose file lies in the user
 * template folder. Add loads the chosen file to validate it, then copies it into that folder.
 * Preview and design build a ReportP for the optional node with a period ending today or a month
 * on.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace Prolog
{
    /// <summary>
    /// "Управление шаблонами отчётов": lists the installed and the user's templates, adds a template
    /// file to the user's ones, renames a user template (the nodes bound to it stay bound) and
    /// removes one, previews a template (with a node's data when opened for a node, else with
    /// sample data) and opens it in the designer (installed templates read-only).
    /// </summary>
    public class TemplateManagementForm : Form
    {
        /// <summary>
        /// Null when opened without a node; passed unchanged to every ReportP.Prepare.
        /// </summary>
        readonly int? nodeId;
        readonly DataGridView grid = new DataGridView
        {
            Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, AllowUserToDeleteRows = false,
            AutoGenerateColumns = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect, MultiSelect = false,
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
        };

        /// <summary>
        /// No node and no preselected template.
        /// </summary>
        public TemplateManagementForm() : this(null, null) { }

        public TemplateManagementForm(int? nodeId, string templateFile)
        {
            this.nodeId = nodeId;
            Text = "Шаблоны отчётов";
            StartPosition = FormStartPosition.CenterParent;
            Size = new System.Drawing.Size(760, 420);
            grid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "id", HeaderText = "Шаблон" });
            grid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "description", HeaderText = "Описание" });
            grid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "meterType", HeaderText = "Прибор" });
            grid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "ReportType", HeaderText = "Вид" });
            grid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "FileName", HeaderText = "Файл" });
            // AutoGenerateColumns is off, so only the five columns above are shown.
            grid.DataSource = TemplateManager.Templates;

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36 };
            buttons.Controls.Add(button("Добавить...", add));
            buttons.Controls.Add(button("Переименовать...", rename));
            buttons.Controls.Add(button("Удалить", remove));
            buttons.Controls.Add(button("Просмотр", preview));
            buttons.Controls.Add(button("Дизайнер", design));
            buttons.Controls.Add(button("Закрыть", (s, e) => Close()));
            Controls.Add(grid);
            Controls.Add(buttons);
            Load += (s, e) =>
            {
                // The row is preselected on Load by an exact, case-sensitive file name match; a
                // null or unknown name leaves the grid's default selection.
                var t = TemplateManager.Templates.FirstOrDefault(x => x.FileName == templateFile);
                if (t != null)
                    grid.CurrentCell = grid.Rows[TemplateManager.Templates.IndexOf(t)].Cells[0];
            };
            // The list is shared by every manager: a closed one lets go of it, or its grid would
            // still follow the list's later changes and fail on them.
            FormClosed += (s, e) => grid.DataSource = null;
        }

        static Button button(string text, EventHandler click)
        {
            var b = new Button { Text = text, AutoSize = true };
            b.Click += click;
            return b;
        }

        /// <summary>
        /// Null when no row is current or its item is not a Template.
        /// </summary>
        Template current => grid.CurrentRow?.DataBoundItem as Template;

        /// <summary>
        /// A template counts as the user's when its folder equals the full user folder path,
        /// compared case-insensitively; the trailing separator is trimmed because GetDirectoryName
        /// returns the folder without one.
        /// </summary>
        static bool isUserTemplate(Template t) =>
            Path.GetDirectoryName(t.FileName).Equals(Path.GetFullPath(TemplateManager.USER_TEMPLATES_DIR).TrimEnd(Path.DirectorySeparatorChar), StringComparison.OrdinalIgnoreCase);

        void add(object sender, EventArgs e)
        {
            using (var dlg = new OpenFileDialog { Filter = "Шаблоны отчётов|*" + TemplateManager.TEMPLATE_EXT })
            {
                if (dlg.ShowDialog(this) != DialogResult.OK)
                    return;
                var dest = Path.Combine(TemplateManager.USER_TEMPLATES_DIR, Path.GetFileName(dlg.FileName));
                try
                {
                    // Loading the source first makes an unreadable file fail before anything is
                    // copied, and lets its id be checked against templates already listed.
                    var t = new Template(dlg.FileName);
                    if (TemplateManager.Find(t.id) != null)
                        throw new Exception("шаблон '" + t.id + "' уже есть");
                    Directory.CreateDirectory(TemplateManager.USER_TEMPLATES_DIR);
                    // File.Copy does not overwrite, so an existing file of that name throws and is
                    // reported below.
                    File.Copy(dlg.FileName, dest);
                    // The template is reloaded from the copy so its FileName lies in the user
                    // folder and later rename and remove accept it.
                    TemplateManager.Add(new Template(dest));
                }
                catch (Exception ex)
                {
                    MessageBox.Show(this, "Шаблон не добавлен: " + ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        /// <summary>
        /// The selected template when it is a user's one; an installed one is refused with that message (null).
        /// </summary>
        Template currentUserTemplate(string refusal)
        {
            var t = current;
            if (t != null && !isUserTemplate(t))
            {
                MessageBox.Show(this, refusal, Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return null;
            }
            return t;
        }

        void rename(object sender, EventArgs e)
        {
            var t = currentUserTemplate("Установленный с программой шаблон не переименовывается");
            if (t == null)
                return;
            // The current id is offered as the default; a null result becomes empty text and ends
            // the rename, as does an unchanged name.
            var name = Convert.ToString(XtraInputBox.Show(new XtraInputBoxArgs(this, "Новое имя шаблона '" + t.id + "':", Text, t.id))).Trim();
            if (name == "" || name == t.id)
                return;
            try
            {
                TemplateManager.Rename(t, name);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "Шаблон не переименован: " + ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        void remove(object sender, EventArgs e)
        {
            var t = currentUserTemplate("Установленный с программой шаблон не удаляется");
            if (t == null)
                return;
            if (MessageBox.Show(this, "Удалить шаблон '" + t.id + "'?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;
            // The file goes first, then the list entry, which drops the row from the grid.
            File.Delete(t.FileName);
            TemplateManager.Remove(t);
        }

        void preview(object sender, EventArgs e)
        {
            var t = current;
            if (t == null)
                return;
            var rp = new ReportP(t);
            // The preview covers yesterday plus one day, or plus one month for a monthly template.
            var start = DateTime.Today.AddDays(-1);
            using (new Galsanor.WinUtils.WaitCursor())
                rp.Prepare(nodeId, start, t.ReportType == ReportType.Month ? start.AddMonths(1) : start.AddDays(1), ReportIntervalMode.Fixed);
            rp.Show(this);
        }

        void design(object sender, EventArgs e)
        {
            var t = current;
            if (t == null)
                return;
            var rp = new ReportP(t);
            // The designer always gets yesterday to today and opens installed templates with the
            // flag set from isUserTemplate.
            rp.Prepare(nodeId, DateTime.Today.AddDays(-1), DateTime.Today, ReportIntervalMode.Fixed);
            rp.DesignReport(!isUserTemplate(t));
        }
    }
}
