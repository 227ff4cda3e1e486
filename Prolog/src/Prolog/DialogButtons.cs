/*
 * Puts a dialog's body in place and adds a right-to-left strip of buttons at the bottom, with
 * Cancel rightmost and OK to its left. OK runs the given handler and answers Enter. Cancel closes
 * with DialogResult.Cancel and answers Escape.
 */
using System;
using System.Windows.Forms;

namespace Prolog
{
    /// <summary>
    /// The body and the cancel/OK row at the bottom of the program's small dialogs.
    /// </summary>
    internal static class DialogButtons
    {
        internal static void Add(Form form, Control body, string okText, EventHandler ok, string cancelText = "Отмена")
        {
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            var cancel = new Button { Text = cancelText, DialogResult = DialogResult.Cancel };
            // OK has no DialogResult, so only the handler decides whether the form closes.
            var okButton = new Button { Text = okText };
            okButton.Click += ok;
            buttons.Controls.AddRange(new Control[] { cancel, okButton });
            // The body is added before the bottom strip, so the strip docks first and a Fill body
            // takes the rest.
            form.Controls.Add(body);
            form.Controls.Add(buttons);
            form.AcceptButton = okButton;
            form.CancelButton = cancel;
        }
    }
}
