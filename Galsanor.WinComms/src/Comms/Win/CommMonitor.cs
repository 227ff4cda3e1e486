using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Galsanor.Comms.Connections;

namespace Galsanor.Comms.Win {
    /// <summary>
    /// Traffic viewer: one window listing every connection's bytes and log messages as they happen
    /// (Connection.OnMonitorEvent). Ctrl+Alt+M opens it from anywhere once registered.
    /// </summary>
    public static class CommMonitor {
        const int MAX_LINES = 5000;
        const int HOTKEY_ID = 0x4D4D;
        const int WM_HOTKEY = 0x0312;
        const uint MOD_ALT = 1, MOD_CONTROL = 2;

        static Form form;
        static bool lastDarkTheme;
        static HotkeyWindow hotkeyWindow;

        [DllImport("user32.dll")]
        static extern bool RegisterHotKey(IntPtr hWnd, int id, uint fsModifiers, uint vk);

        [DllImport("user32.dll")]
        static extern bool UnregisterHotKey(IntPtr hWnd, int id);

        class HotkeyWindow : NativeWindow {
            protected override void WndProc(ref Message m) {
                if (m.Msg == WM_HOTKEY && (int)m.WParam == HOTKEY_ID)
                    Start(lastDarkTheme);
                base.WndProc(ref m);
            }
        }

        // Mono has no global hotkey API (user32) off Windows, so there this does nothing.
        public static void RegisterCtrlAltM() {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT || hotkeyWindow != null)
                return;
            hotkeyWindow = new HotkeyWindow();
            hotkeyWindow.CreateHandle(new CreateParams());
            RegisterHotKey(hotkeyWindow.Handle, HOTKEY_ID, MOD_CONTROL | MOD_ALT, (uint)Keys.M);
        }

        public static void UnregisterCtrlAltM() {
            if (hotkeyWindow == null)
                return;
            UnregisterHotKey(hotkeyWindow.Handle, HOTKEY_ID);
            hotkeyWindow.DestroyHandle();
            hotkeyWindow = null;
        }

        /// <summary>
        /// Opens the viewer, or brings it forward if it is already open.
        /// </summary>
        public static void Start(bool darkTheme) {
            lastDarkTheme = darkTheme;
            if (form != null) {
                form.Activate();
                return;
            }
            var list = new ListBox {
                Dock = DockStyle.Fill,
                Font = new Font(FontFamily.GenericMonospace, 9f),
                HorizontalScrollbar = true,
                IntegralHeight = false,
                BackColor = darkTheme ? Color.FromArgb(30, 30, 30) : SystemColors.Window,
                ForeColor = darkTheme ? Color.Gainsboro : SystemColors.WindowText
            };
            form = new Form { Text = "Монитор обмена", Size = new Size(800, 450), ShowIcon = false };
            form.Controls.Add(list);

            Action<Connection, string> onEvent = (conn, text) => {
                var line = string.Format("{0:HH:mm:ss.fff} [{1}] {2}", DateTime.Now, conn, text);
                // The viewer may be closing: a lost line must not disturb the connection.
                try {
                    list.BeginInvoke(new Action(() => {
                        if (list.Items.Count >= MAX_LINES)
                            list.Items.RemoveAt(0);
                        list.TopIndex = list.Items.Add(line);
                    }));
                } catch (InvalidOperationException) {
                }
            };
            form.HandleCreated += delegate { Connection.OnMonitorEvent += onEvent; };
            form.FormClosed += delegate {
                Connection.OnMonitorEvent -= onEvent;
                form = null;
            };
            form.Show();
        }
    }
}
