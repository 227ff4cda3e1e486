using System.Drawing;
using System.Windows.Forms;

namespace Prolog
{
    /// <summary>
    /// The program's message log: the NLog RichTextBox target (FormName "LogForm", ControlName
    /// "rtbLog") writes into rtbLog and keeps messages until this form opens. The manual read, live
    /// values and data loading windows show it while they work.
    /// </summary>
    internal class LogForm : Form
    {
        internal readonly RichTextBox rtbLog = new RichTextBox { Name = "rtbLog", Dock = DockStyle.Fill, ReadOnly = true };

        public LogForm()
        {
            Name = "LogForm";
            Text = "Сообщения";
            Size = new Size(700, 400);
            Controls.Add(rtbLog);
        }

        internal static void ShowLog()
        {
            var f = Application.OpenForms["LogForm"] ?? new LogForm();
            f.Show();
        }
    }
}
