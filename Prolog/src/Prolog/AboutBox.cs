/*
 * Shows the product name, assembly version and data folder, with an OK button.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace Prolog
{
    /// <summary>
    /// "О программе": the program's name, version and data folder.
    /// </summary>
    internal class AboutBox : Form
    {
        public AboutBox()
        {
            Text = "О программе";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            Size = new Size(420, 200);
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            // Added before the button, so the button is docked first at the bottom and the label
            // fills the rest.
            Controls.Add(new Label
            {
                Dock = DockStyle.Fill,
                Padding = new Padding(12),
                Text = $"{Application.ProductName}\r\nверсия {Assembly.GetExecutingAssembly().GetName().Version}\r\n\r\nПапка данных: {Globals.appDataDir}"
            });
            Controls.Add(ok);
            // Enter closes the dialog with OK through the button's DialogResult.
            AcceptButton = ok;
        }
    }
}
