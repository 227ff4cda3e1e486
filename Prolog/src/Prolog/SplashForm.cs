/*
 * Borderless start-up window, centred on screen and kept out of the taskbar, that shows the
 * product name and a status line below it. setLoadingStateMsg updates that line and can be called
 * from a thread other than the form's.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Prolog
{
    /// <summary>
    /// Shown on its own thread while the program starts; tells what start-up is doing.
    /// </summary>
    internal class SplashForm : Form
    {
        readonly Label labelState = new Label { Dock = DockStyle.Bottom, Height = 24, TextAlign = ContentAlignment.MiddleLeft };

        public SplashForm()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            Size = new Size(400, 140);
            Controls.Add(new Label { Dock = DockStyle.Fill, Text = Application.ProductName, Font = new Font(Font.FontFamily, 20), TextAlign = ContentAlignment.MiddleCenter });
            Controls.Add(labelState);
        }

        internal void setLoadingStateMsg(string msgText)
        {
            // From another thread the text is posted with BeginInvoke, so the caller does not wait
            // for the form's thread.
            if (InvokeRequired)
                BeginInvoke(new Action(() => labelState.Text = msgText));
            else
                labelState.Text = msgText;
        }
    }
}
