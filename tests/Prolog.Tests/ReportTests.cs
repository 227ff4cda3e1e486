/*
 * Checks how ReportP prepares reports and how TemplateManager keeps its template list, against the
 * shared test database. template writes a minimal report file bound to a meter type and to the day
 * report type. nodeWithHours stores three hourly rows for a new node. Prepare then fills the
 * template's data sources and parameters, which the tests read back through source and
 * GetParameter. The template tests put files in the user templates folder, reload the manager, and
 * delete those files in finally blocks so that later tests see the installed set again.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using DbServices;
using DevExpress.XtraBars;
using DevExpress.XtraGrid.Views.Grid;
using FastReport.Data;
using Galsanor.Meters;
using Xunit;

namespace Prolog.Tests
{
    [Collection("DbService")]
    public class ReportTests
    {
        /// <summary>
        /// Every archive row and report period in these tests is built from this one day.
        /// </summary>
        static readonly DateTime day = new DateTime(2024, 5, 1);
        readonly DbFixture db;

        public ReportTests(DbFixture db)
        {
            this.db = db;
        }

        static Template template(string dir, string id, string meterType)
        {
            Directory.CreateDirectory(dir);
            var file = Path.Combine(dir, id + TemplateManager.TEMPLATE_EXT);
            // The report holds only a meter type, the day report type and one empty page, which is
            // enough for Template to load it and for Prepare to fill its data.
            File.WriteAllText(file, "<Report MeterType=\"" + meterType + "\" ReportType=\"Day\"><Page /></Report>");
            return new Template(file);
        }

        /// <summary>
        /// Three hours of a СПТ941.20: temperatures 60, 70 and none, volumes 1.5, 2.5 and 3, НС bits 0, 9 and none.
        /// </summary>
        int nodeWithHours()
        {
            var mtr = Meter.FromTypeString("TSPT941_20");
            int nodeId = db.AddNode(mtr, "14");
            var ar = new IntervalArchive(mtr, ArchiveType.Hour);
            // Only the t1, V1 and НС columns are added, each tagged with an ArchiveField for its
            // definition and channel. Rows below are added by position, so their values must
            // follow the order in which these columns are stored.
            foreach (var f in mtr.GetStorageColumns(MtrDataType.Hour).Where(x => x.FieldName == "t1" || x.FieldName == "V1" || x.FieldName == "НС"))
                ar.Table.Columns.Add(f.FieldName, typeof(object)).ExtendedProperties[Archive.FLD_EXTPROP_KEY] =
                    new ArchiveField((ArchiveFieldDef)f.TagDef, f.Channel.No);
            ar.Table.Rows.Add(day.AddHours(1), 60.0, 1.5, new[] { 0 });
            ar.Table.Rows.Add(day.AddHours(2), 70.0, 2.5, new[] { 9 });
            // The third hour has no temperature and no flags, so the summary skips it for t1 and
            // НС while V1 still counts it.
            ar.Table.Rows.Add(day.AddHours(3), null, 3.0, null);
            DbService.Instance.InsertIntervalArchive(mtr, nodeId, ar, InsertFlags.None);
            return nodeId;
        }

        /// <summary>
        /// Returns the DataTable behind one named table data source of the template's report.
        /// </summary>
        static DataTable source(Template t, string name) => ((TableDataSource)t.Report.GetDataSource(name)).Table;

        [Fact]
        public void SummaryOfAFreePeriodAveragesTemperaturesSumsVolumesAndJoinsFlags()
        {
            var nodeId = nodeWithHours();
            var t = template(Path.Combine(Path.GetTempPath(), "prolog-report-" + Guid.NewGuid().ToString("N")), "day", "TSPT941_20");

            new ReportP(t).Prepare(nodeId, day, day.AddHours(3), ReportIntervalMode.Free);

            Assert.Equal(new[] { day.AddHours(1), day.AddHours(2), day.AddHours(3) }, source(t, "Час").Rows.Cast<DataRow>().Select(r => (DateTime)r["tm"]));
            var sum = source(t, "Итог").Rows.Cast<DataRow>().Single();
            // t1 averages only the present values, (60 + 70) / 2 = 65, while V1 sums all three,
            // 1.5 + 2.5 + 3 = 7.
            Assert.Equal(65.0, (double)sum["t1"], 6);
            Assert.Equal(7.0, (double)sum["V1"], 6);
            // Flags are joined as a bit set. Bit 0 sets byte 0 to 1 and bit 9 sets bit 1 of byte
            // 1, giving 1, 2, 0, 0; the first hour alone gives 1, 0, 0, 0.
            Assert.Equal(new byte[] { 1, 2, 0, 0 }, (byte[])sum["НС"]);
            Assert.Equal(new byte[] { 1, 0, 0, 0 }, (byte[])source(t, "Час").Rows[0]["НС"]);
            Assert.False((bool)t.Report.GetParameter("Отчёт.ИтогИзПрибора").Value);

            // a fixed part of a day gets no summary of its own
            new ReportP(t).Prepare(nodeId, day, day.AddHours(3), ReportIntervalMode.Fixed);
            Assert.Empty(source(t, "Итог").Rows);
        }

        [Fact]
        public void HeatNodeReportHasItsPipes()
        {
            // The first pipe's diameter is set to 50, and pipeObjs is filled from pipes before the
            // node is stored, so that this value can reach the report parameter.
            var nodeId = db.AddNode(Meter.SPT941_20, "16", more: n => { n.pipes[0].dn = 50; n.pipeObjs = n.pipes.ToList(); });
            var t = template(Path.Combine(Path.GetTempPath(), "prolog-report-" + Guid.NewGuid().ToString("N")), "day", "TSPT941_20");

            new ReportP(t).Prepare(nodeId, day, day.AddDays(1), ReportIntervalMode.Fixed);

            Assert.Equal(50, (int)t.Report.GetParameter("Узел.Тр1.Диаметр").Value);
        }

        /// <summary>
        /// Integer values of an ordinary variable are summed (averaged for a temperature) like doubles.
        /// </summary>
        [Fact]
        public void SummaryTakesIntegerValues()
        {
            var t = template(Path.Combine(Path.GetTempPath(), "prolog-report-" + Guid.NewGuid().ToString("N")), "day", "TSPT941_20");
            var accumulate = typeof(ReportP).GetMethod("accumulate", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            var args = new object[] { 60.0, StdVar.T, 70, 1 };

            // accumulate adds 70 to 60.0 for a total of 130.0 and raises the count in args[3] from
            // 1 to 2, so an int value is taken just like a double.
            Assert.Equal(130.0, accumulate.Invoke(new ReportP(t), args));
            Assert.Equal(2, args[3]);
        }

        /// <summary>
        /// A user template renamed as the template manager renames it stays in its node's reports
        /// (MainForm's list, filled again when the manager closes); a rename to a name the node is
        /// still bound to (a removed template) is refused by the bindings and changes nothing.
        /// </summary>
        [Fact]
        public void RenamedUserTemplateStaysInItsNodesReports()
        {
            template(TemplateManager.USER_TEMPLATES_DIR, "old", "TSPT941_20");
            TemplateManager.Reload();
            // The node is bound to old, which has a file, and to gone, which has none, so its
            // reports menu lists only old.
            var nodeId = db.AddNode(Meter.SPT941_20, "15", more: n => n.TemplateBindings = new[] { new NodeTemplateBinding { templateName = "old" }, new NodeTemplateBinding { templateName = "gone" } });
            try
            {
                using (var form = new MainForm())
                {
                    ProgramStartTests.call(form, "ReloadNodes");
                    var view = (GridView)ProgramStartTests.call(form, "nodesView");
                    var reports = (PopupMenu)ProgramStartTests.call(form, "popupMenuReports");
                    view.FocusedRowHandle = view.LocateByValue("id", nodeId);
                    Assert.Equal(new[] { "old" }, reports.ItemLinks.Select(x => x.Item.Caption));

                    TemplateManager.Rename(TemplateManager.Find("old"), "new");
                    ProgramStartTests.call(form, "fillReportsList");

                    Assert.Equal(new[] { "new" }, reports.ItemLinks.Select(x => x.Item.Caption));

                    // gone is still bound to the node, so renaming new to it must throw and leave
                    // both the menu and new's file unchanged.
                    Assert.ThrowsAny<Exception>(() => TemplateManager.Rename(TemplateManager.Find("new"), "gone"));
                    ProgramStartTests.call(form, "fillReportsList");

                    Assert.Equal(new[] { "new" }, reports.ItemLinks.Select(x => x.Item.Caption));
                    Assert.True(File.Exists(TemplateManager.Find("new").FileName));
                }
            }
            finally
            {
                // Every name used is deleted whether its file exists or not, and the manager is
                // reloaded, even if a step above failed.
                foreach (var id in new[] { "old", "new", "gone" })
                    File.Delete(Path.Combine(TemplateManager.USER_TEMPLATES_DIR, id + TemplateManager.TEMPLATE_EXT));
                TemplateManager.Reload();
            }
        }

        [Fact]
        public void UserTemplateWithAnInstalledTemplatesIdIsRefused()
        {
            var installed = TemplateManager.Find("SPT941_20_Day");
            Directory.CreateDirectory(TemplateManager.USER_TEMPLATES_DIR);
            var copy = Path.Combine(TemplateManager.USER_TEMPLATES_DIR, installed.id + TemplateManager.TEMPLATE_EXT);
            File.Copy(installed.FileName, copy);
            try
            {
                // A user template with an installed template's id must make Reload throw, yet Find
                // must still return the installed file.
                Assert.Throws<ArgumentException>(() => TemplateManager.Reload());
                Assert.Equal(installed.FileName, TemplateManager.Find(installed.id).FileName);

                // the same at the program's start: the type initializer keeps the manager usable
                typeof(TemplateManager).TypeInitializer.Invoke(null, null);
                Assert.Equal(installed.FileName, TemplateManager.Find(installed.id).FileName);
            }
            finally
            {
                File.Delete(copy);
                TemplateManager.Reload();
            }
        }
    }
}
