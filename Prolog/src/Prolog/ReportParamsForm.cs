/*
 * Dialog that asks for a report period and shows a node's report. The node's report hour and
 * report day are read once in the constructor, and start and end turn a picked day or month into
 * the exact period. The fixed mode takes a day or a month depending on the template's ReportType,
 * and the free mode takes any from-to range. Each click prepares and shows a new report while the
 * dialog stays open for more.
 */
using System;
using System.Windows.Forms;
using DbServices;

namespace Prolog
{
    /// <summary>
    /// Asks for a report's period (the day or month of a daily or monthly report, or any period)
    /// and shows the report of a node made by ReportP.
    /// </summary>
    public class ReportParamsForm : Form
    {
        readonly int nodeId;
        readonly Template template;
        readonly RadioButton radioFixed = new RadioButton { AutoSize = true, Checked = true };
        readonly RadioButton radioFree = new RadioButton { Text = "произвольный период", AutoSize = true };
        readonly DateTimePicker dtFixed = new DateTimePicker { Format = DateTimePickerFormat.Custom };
        readonly DateTimePicker dtFrom = new DateTimePicker { Format = DateTimePickerFormat.Custom, CustomFormat = "dd.MM.yyyy HH:mm", Enabled = false };
        readonly DateTimePicker dtTo = new DateTimePicker { Format = DateTimePickerFormat.Custom, CustomFormat = "dd.MM.yyyy HH:mm", Enabled = false };
        /// <summary>
        /// rh is the report hour (null gives 0); rd is the report day of a month, at least 1.
        /// </summary>
        readonly int rh, rd;

        public ReportParamsForm(int nodeId, string templateName, DateTime? arcDate)
        {
            this.nodeId = nodeId;
            template = TemplateManager.Find(templateName);
            using (var db = new PrologContext())
            {
                var node = db.Nodes.Find(nodeId);
                rh = node.mtrRH ?? 0;
                // Clamping to 1 keeps AddDays(rd - 1) from moving before the first of the month
                // when mtrRD is null or 0.
                rd = Math.Max(1, (int)(node.mtrRD ?? 1));
                Text = "Отчёт " + templateName + ": " + node.name;
            }
            var month = template.ReportType == ReportType.Month;
            radioFixed.Text = month ? "за месяц" : "за сутки";
            dtFixed.CustomFormat = month ? "MMMM yyyy" : "dd.MM.yyyy";
            // Without an archive date the dialog opens on yesterday.
            var date = arcDate ?? DateTime.Today.AddDays(-1);
            // A monthly picker always holds the first of the month, a daily one midnight of the
            // day.
            dtFixed.Value = month ? new DateTime(date.Year, date.Month, 1) : date.Date;
            // The free-range pickers start at the fixed period, so switching modes shows the same
            // period.
            dtFrom.Value = start(dtFixed.Value);
            dtTo.Value = end(dtFrom.Value);
            // The two radio buttons share a container and exclude each other, so handling
            // radioFree alone covers both switches.
            radioFree.CheckedChanged += (s, e) => { dtFrom.Enabled = dtTo.Enabled = radioFree.Checked; dtFixed.Enabled = !radioFree.Checked; };

            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = false;
            Size = new System.Drawing.Size(380, 220);
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(8) };
            table.Controls.AddRange(new Control[] { radioFixed, dtFixed, radioFree, new Label(), new Label { Text = "с", AutoSize = true }, dtFrom,
                new Label { Text = "по", AutoSize = true }, dtTo });
            DialogButtons.Add(this, table, "Отчёт", ok_Click, "Закрыть");
        }

        /// <summary>
        /// Start of the report day (the meter's report hour) or month (its report day and hour).
        /// </summary>
        DateTime start(DateTime d)
        {
            // For a monthly report with rd 5 and rh 10, any day of a month gives day 5 of that
            // month at 10:00; a daily report with rh 10 gives the picked day at 10:00.
            return template.ReportType == ReportType.Month ? new DateTime(d.Year, d.Month, 1).AddDays(rd - 1).AddHours(rh) : d.Date.AddHours(rh);
        }

        /// <summary>
        /// That monthly start of day 5 at 10:00 ends on day 5 of the next month at 10:00, and a
        /// daily one ends 24 hours later.
        /// </summary>
        DateTime end(DateTime st) => template.ReportType == ReportType.Month ? st.AddMonths(1) : st.AddDays(1);

        void ok_Click(object sender, EventArgs e)
        {
            var free = radioFree.Checked;
            // In fixed mode the period is recomputed from dtFixed, so values left in the
            // free-range pickers are ignored.
            var st = free ? dtFrom.Value : start(dtFixed.Value);
            var en = free ? dtTo.Value : end(st);
            var rp = new ReportP(template);
            using (new Galsanor.WinUtils.WaitCursor())
                rp.Prepare(nodeId, st, en, free ? ReportIntervalMode.Free : ReportIntervalMode.Fixed);
            rp.Show(this);
        }
    }
}
