/*
 * User control that builds a two-column table of label and text box for each Pipe property marked
 * with NameInReportAttribute, using the attribute's text as the label and any DescriptionAttribute
 * as a tooltip. Assigning PipeInfo rebuilds the table for the new pipe, and each text box is
 * data-bound so edits go straight back into that pipe object. PipeNo only sets the group caption,
 * and ContentSize lets the host size itself to the table.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DbServices;

namespace Prolog
{
    /// <summary>
    /// Edits one pipe of a node (its flow, temperature and pressure sensors): every reported field
    /// of Pipe.
    /// </summary>
    public class PipePropsFrame : UserControl
    {
        readonly GroupBox group = new GroupBox { AutoSize = true };
        readonly TableLayoutPanel table = new TableLayoutPanel { ColumnCount = 2, AutoSize = true, Dock = DockStyle.Fill };
        Pipe pipe;

        public PipePropsFrame()
        {
            group.Controls.Add(table);
            Controls.Add(group);
        }

        /// <summary>
        /// Write-only; it changes nothing but the caption.
        /// </summary>
        public int PipeNo { set { group.Text = "Трубопровод " + value; } }

        public Pipe PipeInfo
        {
            get { return pipe; }
            set
            {
                pipe = value;
                // Clearing first keeps a second assignment from appending another full set of
                // rows.
                table.Controls.Clear();
                foreach (var pi in typeof(Pipe).GetProperties())
                {
                    var nr = pi.GetCustomAttribute<NameInReportAttribute>();
                    if (nr == null)
                        continue;
                    var tb = new TextBox { Width = 160 };
                    // The value is written to the pipe when the box validates, usually on leaving
                    // it; a null property shows as empty text.
                    var b = new Binding("Text", pipe, pi.Name, true, DataSourceUpdateMode.OnValidation, "");
                    // Empty text is stored back as null rather than as an empty or zero value.
                    b.DataSourceNullValue = null;
                    // Nullable dates show as day.month.year, without time.
                    if (pi.PropertyType == typeof(DateTime?))
                        b.FormatString = "dd.MM.yyyy";
                    tb.DataBindings.Add(b);
                    table.Controls.Add(new Label { Text = nr.NameInReport, AutoSize = true, Anchor = AnchorStyles.Left });
                    table.Controls.Add(tb);
                    var descr = pi.GetCustomAttribute<DescriptionAttribute>();
                    if (descr != null)
                        new ToolTip().SetToolTip(tb, descr.Description);
                }
            }
        }

        public Size ContentSize => group.PreferredSize;
    }
}
