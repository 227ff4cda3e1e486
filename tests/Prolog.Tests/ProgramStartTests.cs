using System.IO;
using System.Linq;
using System.Reflection;
using DbServices;
using DevExpress.XtraBars;
using DevExpress.XtraGrid.Views.Grid;
using Xunit;

namespace Prolog.Tests
{
    /// <summary>
    /// The start on a fresh data folder (the fixture makes the database as PrologMain does) and the
    /// node table's views. MainForm needs a display (the test command runs under xvfb-run).
    /// </summary>
    [Collection("DbService")]
    public class ProgramStartTests
    {
        public ProgramStartTests(DbFixture db) { }

        static object call(object o, string name, params object[] args)
        {
            var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            var m = o.GetType().GetMethod(name, flags);
            return m != null ? m.Invoke(o, args) : o.GetType().GetField(name, flags)?.GetValue(o) ?? o.GetType().GetProperty(name, flags).GetValue(o);
        }

        [Fact]
        public void FreshFolderGetsCurrentDatabaseAndNoExamples()
        {
            Assert.True(File.Exists(Globals.dbFilename));
            using (var ef = new PrologContext())
                Assert.Equal(DbService.app_DB_version, ef.DbVersion.Max(v => v.ver));
            // PrologMain imports Data/examples.mdb only when it exists; here it does not.
            Assert.False(File.Exists(Path.Combine(Globals.miscDataDir, "examples.mdb")));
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

                view.Columns["comment"].Visible = false;
                view.Columns["clientName"].Group();
                call(form, "saveLayout", "Мой");
                Assert.True(File.Exists(Path.Combine(Globals.appDataDir, "Views", "Мой.xml")));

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

                view.FocusedRowHandle = -1;
                Assert.True(view.IsGroupRow(view.FocusedRowHandle));
                Assert.True(((BarItem)call(form, "barButtonDeleteClient")).Enabled);
                Assert.False(((BarItem)call(form, "barButtonProperties")).Enabled);
            }
        }
    }
}
