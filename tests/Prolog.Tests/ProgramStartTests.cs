/*
 * Starts the program on a real X display and drives its main form in process. The start test runs
 * the built executable under mono with HOME and ProgramData pointed at a new temporary folder. It
 * finds the program's new top-level window through raw X11 calls, checks the database version
 * written there, closes the window with a window-manager close message and checks the log. The
 * other tests build a MainForm and reach its private members through call, which the other test
 * classes also use.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using DbServices;
using DevExpress.XtraBars;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using Xunit;

namespace Prolog.Tests
{
    /// <summary>
    /// The start on a fresh data folder (Prolog.exe run on the test's display) and the node table's
    /// views. Both need a display (the test command runs under xvfb-run).
    /// </summary>
    [Collection("DbService")]
    public class ProgramStartTests
    {
        readonly DbFixture db;

        public ProgramStartTests(DbFixture db) { this.db = db; }

        /// <summary>
        /// Looks the name up as a method first, then as a field, then as a property, public or not.
        /// A field that holds null falls through to the property lookup. No argument types are
        /// given, so only names that are not overloaded can be invoked.
        /// </summary>
        internal static object call(object o, string name, params object[] args)
        {
            var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            var m = o.GetType().GetMethod(name, flags);
            return m != null ? m.Invoke(o, args) : o.GetType().GetField(name, flags)?.GetValue(o) ?? o.GetType().GetProperty(name, flags).GetValue(o);
        }

        /// <summary>
        /// X11 client calls for the start test: open the display from the environment (a null
        /// name), list the root's children, read titles, and send and flush the close message.
        /// </summary>
        [DllImport("libX11")] static extern IntPtr XOpenDisplay(IntPtr name);
        [DllImport("libX11")] static extern IntPtr XDefaultRootWindow(IntPtr dpy);
        [DllImport("libX11")] static extern int XQueryTree(IntPtr dpy, IntPtr w, out IntPtr root, out IntPtr parent, out IntPtr children, out int n);
        [DllImport("libX11")] static extern int XFetchName(IntPtr dpy, IntPtr w, out IntPtr name);
        [DllImport("libX11")] static extern IntPtr XInternAtom(IntPtr dpy, string name, bool onlyIfExists);
        [DllImport("libX11")] static extern int XSendEvent(IntPtr dpy, IntPtr w, bool propagate, IntPtr mask, long[] ev);
        [DllImport("libX11")] static extern int XFlush(IntPtr dpy);
        [DllImport("libX11")] static extern int XCloseDisplay(IntPtr dpy);

        /// <summary>
        /// The top-level windows of that title on the display.
        /// </summary>
        static IEnumerable<IntPtr> windows(IntPtr dpy, string title)
        {
            // children points at n window ids, read below as pointer-sized values. Because this is
            // an iterator, each enumeration queries the display again, which lets the wait loop
            // see a window that appears later.
            XQueryTree(dpy, XDefaultRootWindow(dpy), out _, out _, out var children, out int n);
            for (int i = 0; i < n; i++)
            {
                var w = Marshal.ReadIntPtr(children, i * IntPtr.Size);
                // XFetchName returns non-zero only for a window with a title, so untitled windows
                // are skipped.
                if (XFetchName(dpy, w, out var name) != 0 && Marshal.PtrToStringAnsi(name) == title)
                    yield return w;
            }
        }

        [Fact]
        public void FreshDataFolderGetsTheCurrentDatabaseAndTheMainWindow()
        {
            var home = Path.Combine(Path.GetTempPath(), "prolog-start-" + Guid.NewGuid().ToString("N"));
            var data = Path.Combine(home, "Galsanor", "PrologNET");
            Directory.CreateDirectory(home);
            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../Prolog/bin/Release/Prolog.exe");
            var psi = new ProcessStartInfo("mono", Path.GetFullPath(exe)) { UseShellExecute = false };
            // Both variables point at the temporary home, so the program creates its database and
            // logs under data, where the checks below look for them.
            psi.EnvironmentVariables["ProgramData"] = psi.EnvironmentVariables["HOME"] = home;
            var dpy = XOpenDisplay(IntPtr.Zero);
            // this process's own main window of the other test may still be on the display
            var before = windows(dpy, "Пролог").ToList();
            var p = Process.Start(psi);
            try
            {
                var end = DateTime.Now.AddSeconds(60);
                IntPtr w;
                // Polls every 200 ms for a titled window that is not in before. It stops early if
                // the process exits; after 60 seconds w stays zero and the assert fails.
                while ((w = windows(dpy, "Пролог").Except(before).FirstOrDefault()) == IntPtr.Zero && !p.HasExited && DateTime.Now < end)
                    Thread.Sleep(200);
                Assert.NotEqual(IntPtr.Zero, w);
                using (var c = new SQLiteConnection("Data Source=" + Path.Combine(data, Globals.MainDbFilename)))
                {
                    c.Open();
                    // The newest row of the version table must equal the version the code expects,
                    // so the fresh database reached the current schema.
                    Assert.Equal((long)DbService.app_DB_version, new SQLiteCommand("select max(ver) from _dbVersion", c).ExecuteScalar());
                }

                // closed as a window manager closes it: ClientMessage WM_PROTOCOLS / WM_DELETE_WINDOW
                var ev = new long[24];
                // The slots follow XClientMessageEvent with one 64-bit slot per field: type in 0,
                // window in 4, message_type in 5, format 32 in 6 and the first data word in 7. All
                // other slots stay zero.
                ev[0] = 33;
                ev[4] = (long)w;
                ev[5] = (long)XInternAtom(dpy, "WM_PROTOCOLS", false);
                ev[6] = 32;
                ev[7] = (long)XInternAtom(dpy, "WM_DELETE_WINDOW", false);
                XSendEvent(dpy, w, false, IntPtr.Zero, ev);
                XFlush(dpy);
                // The program must exit within 20 seconds and leave exactly one log file, since
                // Single throws otherwise, and that file must hold the expected shutdown text.
                Assert.True(p.WaitForExit(20000));
                Assert.Contains("штатное завершение", File.ReadAllText(Directory.GetFiles(Path.Combine(data, "Logs"), "*.log").Single()));
            }
            finally
            {
                // This also runs after a failed assert: a program that is still running is killed
                // before its home folder is deleted.
                if (!p.HasExited)
                    p.Kill();
                XCloseDisplay(dpy);
                Directory.Delete(home, true);
            }
        }

        [Fact]
        public void NodeTableViewIsSavedAndApplied()
        {
            using (var form = new MainForm())
            {
                call(form, "ReloadNodes");
                form.refreshUserLayoutsList();
                form.applyStdLayout(MainForm.stdLayoutFull);
                var view = (GridView)call(form, "nodesView");
                Assert.True(view.Columns["connType"].Visible);

                // The hidden column and the grouping are saved as a user layout, which writes an
                // XML file named after it under the Views folder.
                view.Columns["comment"].Visible = false;
                view.Columns["clientName"].Group();
                call(form, "saveLayout", "Мой");
                Assert.True(File.Exists(Path.Combine(Globals.appDataDir, "Views", "Мой.xml")));

                // The generic layout must undo all three changes, so the later apply is seen to
                // restore them from the file.
                form.applyStdLayout(MainForm.stdLayoutGeneric);
                Assert.False(view.Columns["connType"].Visible);
                Assert.True(view.Columns["comment"].Visible);
                Assert.Empty(view.GroupedColumns);

                call(form, "applyLayout", "Мой");
                Assert.Equal("Мой", call(form, "activeLayoutName"));
                Assert.True(view.Columns["connType"].Visible);
                Assert.False(view.Columns["comment"].Visible);
                Assert.False(view.Columns["id"].Visible);
                Assert.Equal("clientName", view.GroupedColumns.Single().FieldName);

                call(form, "deleteUserLayout", "Мой");
                Assert.False(File.Exists(Path.Combine(Globals.appDataDir, "Views", "Мой.xml")));
            }
        }

        /// <summary>
        /// A user attribute put into a node's cell of the node table is stored, changed, and removed
        /// when cleared.
        /// </summary>
        [Fact]
        public void NodePropertyCellIsSaved()
        {
            // The attribute is added through the EF context. The node table then shows it in a
            // column named with the service's prefix followed by the attribute name.
            var prop = new Property { name = "Room" };
            using (var ef = new PrologContext()) { ef.Properties.Add(prop); ef.SaveChanges(); }
            int nodeId = db.AddNode(Galsanor.Meters.Meter.SPT941_20, "94123");
            try
            {
                using (var form = new MainForm())
                {
                    call(form, "ReloadNodes");
                    form.applyStdLayout(MainForm.stdLayoutFull);
                    var view = (GridView)call(form, "nodesView");
                    var col = view.Columns[DbService.Instance.userPropertyFieldPrefix + "Room"];
                    var row = (Node)view.GetRow(view.LocateByValue("id", nodeId));
                    // Here 101 adds the value, 102 replaces it so there is still one row, and the
                    // empty string removes it, leaving no stored row and an empty Properties list.
                    foreach (var v in new[] { "101", "102", "" })
                    {
                        // The arguments are built through their non-public constructor from the
                        // column, the row object, the new value and false, and handed straight to
                        // the handler.
                        var e = Activator.CreateInstance(typeof(CustomColumnDataEventArgs), BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { col, row, v, false }, null);
                        call(form, "nodesView_CustomUnboundColumnData", view, e);
                        using (var ef = new PrologContext())
                            Assert.Equal(v == "" ? new string[0] : new[] { v }, ef.NodeProperties.Where(x => x.nodeId == nodeId).Select(x => x.value).ToArray());
                        Assert.Equal(v == "" ? 0 : 1, row.Properties.Count);
                    }
                }
            }
            finally
            {
                // The attribute is looked up again by id in a new context, because prop was
                // tracked by a context that is already disposed.
                DbService.Instance.RemoveNodes(new[] { nodeId });
                using (var ef = new PrologContext()) { ef.Properties.Remove(ef.Properties.Find(prop.id)); ef.SaveChanges(); }
            }
        }

        /// <summary>
        /// Grouped by clients (the toolbar's toggle), a focused client group row offers only the
        /// client's deletion.
        /// </summary>
        [Fact]
        public void ClientGroupRowOffersOnlyClientDeletion()
        {
            using (var form = new MainForm())
            {
                call(form, "ReloadNodes");
                form.applyStdLayout(MainForm.stdLayoutFull);
                var view = (GridView)call(form, "nodesView");
                ((BarButtonItem)call(form, "barButtonTreeViewNodes")).Down = true;
                call(form, "barButtonTreeViewNodes_Click", null, null);

                // Group rows have negative handles, and -1 is the first of them: a client group
                // once the toggle has grouped the table.
                view.FocusedRowHandle = -1;
                Assert.True(view.IsGroupRow(view.FocusedRowHandle));
                Assert.True(((BarItem)call(form, "barButtonDeleteClient")).Enabled);
                Assert.False(((BarItem)call(form, "barButtonProperties")).Enabled);
            }
        }
    }
}
