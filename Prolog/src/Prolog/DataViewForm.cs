/*
 * Loads one node with its meter and builds a tab with a read-only grid for each stored data kind:
 * the node's interval archives, params snapshots and events. Every tab is refilled from DbService
 * when the form loads and whenever Показать is pressed, using the chosen from/to range. Each tab's
 * Tag holds its MtrDataType, with null marking the events tab, and reload picks the matching
 * select from it. Grid headers take the DataTable column captions, and each tab title shows its
 * row count.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DbServices;

namespace Prolog
{
    /// <summary>
    /// "Показать данные": a node's stored data for a period, one tab per kind: its interval
    /// archives, its params snapshots and its events.
    /// </summary>
    public class DataViewForm : Form
    {
        public readonly Node node;
        readonly DateTimePicker dtFrom = new DateTimePicker { Format = DateTimePickerFormat.Custom, CustomFormat = "dd.MM.yyyy HH:mm", Width = 130 };
        readonly DateTimePicker dtTo = new DateTimePicker { Format = DateTimePickerFormat.Custom, CustomFormat = "dd.MM.yyyy HH:mm", Width = 130 };
        readonly TabControl tabs = new TabControl { Dock = DockStyle.Fill };

        public DataViewForm(int nodeId)
        {
            using (var db = new PrologContext())
            {
                // FullLoad runs while the context is still open, but the form reads node.Meter and
                // the name fields only after the context is disposed.
                node = db.Nodes.Find(nodeId);
                node.FullLoad(db);
            }
            Text = "Данные узла " + node.name + " (" + node.meterName + ")";
            Size = new System.Drawing.Size(900, 560);
            // The default range runs from today 00:00 one month back up to tomorrow 00:00, so it
            // includes all of today.
            dtTo.Value = DateTime.Today.AddDays(1);
            dtFrom.Value = DateTime.Today.AddMonths(-1);

            // Only the interval archive types that the node's meter has get a tab, in the order of
            // MtrDataType.All. The params and events tabs always follow them.
            foreach (var mdt in MtrDataType.All.Where(x => x.MtrArchiveType != null && x.MtrArchiveType.IsIntervalArchive && node.Meter.HasArchive(x.MtrArchiveType)))
                addTab(mdt.Description, mdt);
            addTab(MtrDataType.Params.Description, MtrDataType.Params);
            addTab("события", null);

            var top = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 32 };
            var show = new Button { Text = "Показать", AutoSize = true };
            show.Click += (s, e) => reload();
            top.Controls.AddRange(new Control[] { new Label { Text = "с", AutoSize = true, Padding = new Padding(0, 6, 0, 0) }, dtFrom,
                new Label { Text = "по", AutoSize = true, Padding = new Padding(0, 6, 0, 0) }, dtTo, show });
            // The Fill tab control is added before the Top panel, so the panel docks first and the
            // tabs take the remaining space.
            Controls.Add(tabs);
            Controls.Add(top);
            // Data is first fetched on Load, using the default range.
            Load += (s, e) => reload();
        }

        void addTab(string caption, MtrDataType mdt)
        {
            var page = new TabPage(caption) { Tag = mdt };
            page.Controls.Add(new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, AllowUserToDeleteRows = false });
            tabs.TabPages.Add(page);
        }

        void reload()
        {
            using (new Galsanor.WinUtils.WaitCursor())
            {
                foreach (TabPage page in tabs.TabPages)
                {
                    var mdt = (MtrDataType)page.Tag;
                    DataTable t;
                    // A null Tag means the events tab.
                    if (mdt == null)
                        t = DbService.Instance.SelectEvents(node.id, dtFrom.Value, dtTo.Value);
                    else if (mdt == MtrDataType.Params)
                    {
                        t = DbService.Instance.SelectParamSnapshots(node.Meter, node.id, dtFrom.Value, dtTo.Value).AsDataTable();
                        // The psObj column holds the snapshot object itself, so it is removed
                        // before binding and the grid shows only the time and the stored tag
                        // texts.
                        t.Columns.Remove("psObj");
                    }
                    else
                        t = DbService.Instance.SelectIntervalData(node.Meter, node.id, mdt, dtFrom.Value, dtTo.Value);
                    var grid = (DataGridView)page.Controls[0];
                    grid.DataSource = t;
                    foreach (DataGridViewColumn c in grid.Columns)
                        c.HeaderText = t.Columns[c.DataPropertyName]?.Caption ?? c.HeaderText;
                    // The title is rebuilt from the description each time rather than from the
                    // current Text, so repeated reloads don't stack counts. For example the events
                    // tab reads "события (12)".
                    page.Text = (mdt?.Description ?? "события") + " (" + t.Rows.Count + ")";
                }
            }
        }
    }
}
