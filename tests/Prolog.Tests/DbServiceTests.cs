/*
 * Runs DbService against one SQLite database that DbFixture builds once and shares with every
 * class marked [Collection("DbService")], under a fresh temporary folder set as ProgramData.
 * DbFixture points ProgramData at that folder, creates the empty database, calls Init and adds one
 * client. Every node added through AddNode belongs to that client. The tests store and read meter
 * data, parameter snapshots and comm log lines, remove nodes, and start again in a second
 * AppDomain. Because the database and the DbService.Instance singleton outlive each test, the
 * tests give their nodes their own mtrId values and check results by node id rather than expecting
 * empty tables.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using DbServices;
using Galsanor.Comms.Connections;
using Galsanor.Meters;
using NLog;
using Prolog;
using Xunit;

namespace Prolog.Tests
{
    /// <summary>
    /// One database for the DbService singleton, made as PrologMain makes it on a first start.
    /// </summary>
    public class DbFixture : IDisposable
    {
        /// <summary>
        /// The Guid in "N" form makes a folder name no other run uses; Dispose deletes the whole
        /// folder, database included.
        /// </summary>
        readonly string programData = Path.Combine(Path.GetTempPath(), "prolog-tests-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Set once in the constructor; AddNode attaches every node to this client, so nodes need
        /// no client of their own.
        /// </summary>
        public readonly int clientId;

        public DbFixture()
        {
            // This has to run before Globals.dbFilename is first read on the next line, so that
            // the database path falls inside the temporary folder.
            Environment.SetEnvironmentVariable("ProgramData", programData);
            // The file is created before Init runs. NextStartKeepsTheData later calls Init alone
            // on this same file.
            DbService.Instance.CreateEmptyDatabase(Globals.dbFilename);
            DbService.Instance.Init();
            using (var ef = new PrologContext())
            {
                var client = new Client { name = "Абонент" };
                ef.Clients.Add(client);
                ef.SaveChanges();
                // SaveChanges fills in the generated key, so client.id is valid only after it.
                clientId = client.id;
            }
        }

        /// <summary>
        /// A node of the fixture's client as the node dialogs save it; port: its TCP line on 127.0.0.1.
        /// </summary>
        public int AddNode(Meter mtr, string mtrId, int? port = null, Action<Node> more = null)
        {
            using (var ef = new PrologContext())
            {
                var node = Node.Create(mtr);
                // For example, SPG761 with mtrId "4" gets the name "СПГ761 4", which
                // NextStartKeepsTheData expects back.
                node.name = mtr.Caption + " " + mtrId;
                node.mtrId = mtrId;
                node.clientId = clientId;
                // Without a port the node has no Bus, which is enough for tests that only store
                // and read data and never open a line.
                if (port != null)
                    node.Bus = new Bus { proto = mtr.BusType, ConnectionType = ConnectionType.TCP, address = "127.0.0.1:" + port };
                // Runs after the standard fields are set, so a caller can override them, such as
                // mtrNT or pollInterval, before the single insert.
                more?.Invoke(node);
                ef.Nodes.Add(node);
                ef.SaveChanges();
                return node.id;
            }
        }

        /// <summary>
        /// The start of the hour n hours before this one.
        /// </summary>
        public static DateTime HoursAgo(int n)
        {
            var now = DateTime.Now;
            // Drops the minutes, seconds and fractions of local time, then steps back whole hours.
            // At 14:37, HoursAgo(8) is 06:00, and AddHours carries the result across midnight when
            // needed.
            return new DateTime(now.Year, now.Month, now.Day, now.Hour, 0, 0).AddHours(-n);
        }

        public void Dispose()
        {
            Directory.Delete(programData, true);
        }
    }

    /// <summary>
    /// xunit keeps one DbFixture for all classes in this collection and does not run them in
    /// parallel, which the shared singleton needs.
    /// </summary>
    [CollectionDefinition("DbService")]
    public class DbCollection : ICollectionFixture<DbFixture>
    {
    }

    [Collection("DbService")]
    public class DbServiceTests
    {
        /// <summary>
        /// Two consecutive days at midnight; readOut writes one day-archive row for each of them.
        /// </summary>
        static readonly DateTime day1 = new DateTime(2024, 3, 1), day2 = day1.AddDays(1);
        readonly DbFixture db;

        public DbServiceTests(DbFixture db)
        {
            this.db = db;
        }

        /// <summary>
        /// What MtrReader hands over after reading the day archive and the parameters.
        /// </summary>
        static MeterData readOut(Meter mtr, string mtrId)
        {
            var md = new MeterData { meter = mtr };
            md.info.id = mtrId;
            // The test checks that node.mtrNT comes back as 3, so InsertMeterData copies this
            // value onto the node.
            md.info.nt = 3;
            var ar = new IntervalArchive(mtr, ArchiveType.Day);
            var fields = mtr.GetStorageColumns(MtrDataType.Day);
            // Each storage column is added as a string column. It carries an ArchiveField built
            // from its tag definition and channel number under FLD_EXTPROP_KEY, which ties the
            // column to what it holds.
            foreach (var f in fields)
                ar.Table.Columns.Add(f.FieldName, typeof(string)).ExtendedProperties[Archive.FLD_EXTPROP_KEY] =
                    new ArchiveField((ArchiveFieldDef)f.TagDef, f.Channel.No);
            foreach (var tm in new[] { day1, day2 })
            {
                var row = ar.Table.NewRow();
                // Column 0 holds the time and column 1 the first storage column; the other columns
                // stay empty.
                row[0] = tm;
                // The value is the day number plus ".5" as a string: "1.5" for day1 and "2.5" for
                // day2. The test reads 2.5 back as a number from the second row.
                row[1] = tm.Day + ".5";
                ar.Table.Rows.Add(row);
            }
            md.archives.Add(ArchiveType.Day, ar);
            var errors = new ServiceArchive(mtr, ArchiveType.ErrorsLog);
            // One error-log record at day2; SelectEvents must return exactly this record for the
            // node.
            errors.Records.Add(new ServiceRecord { tm = day2, @event = "НС01", description = "начало" });
            md.archives.Add(ArchiveType.ErrorsLog, errors);
            // Every Totals column gets 7.0 stamped at day2, so a totals select on day2 returns one
            // row whose first value column is 7.0.
            md.totalTags = mtr.GetStorageColumns(MtrDataType.Totals).Select(x => new DataTag((DataTagDef)x.TagDef, x.Channel.No) { Value = 7.0, TimeStamp = day2 }).ToList();
            // The same hash is kept in info and in the snapshot's MHash. FindParamsByMHash later
            // looks it up as "mh" plus the mtrId, for example "mh1SPT943".
            md.info.mtrParamsHash = "mh" + mtrId;
            md.bd = new MtrParamsSnapshot(mtr) { MHash = md.info.mtrParamsHash };
            foreach (var t in md.bd)
            {
                // Every parameter tag holds the mtrId, so the test can check all values with one
                // Assert.All.
                t.Value = mtrId;
                t.TimeStamp = day2;
            }
            return md;
        }

        // SPT961 (Galsanor6) is stored by field name, SPT943 (Galsanor4L) gets calculated columns on select
        [Theory]
        [InlineData("SPT943")]
        [InlineData("SPT961")]
        public void MeterDataComesBackFromTheNode(string model)
        {
            var mtr = Meter.FromTypeString("T" + model);
            var nodeId = db.AddNode(mtr, "1" + model);
            bool isNew;
            // isNew is false and the returned node is the one added above, so InsertMeterData
            // matched the data to the existing node by meter and mtrId instead of creating a new
            // one.
            var node = DbService.Instance.InsertMeterData(readOut(mtr, "1" + model), out isNew);

            Assert.False(isNew);
            Assert.Equal(nodeId, node.id);
            Assert.Equal((byte)3, node.mtrNT);
            // The range starts a day before day1 and ends at day2; the result holds both rows, so
            // the end day is included.
            var data = DbService.Instance.SelectIntervalData(mtr, nodeId, MtrDataType.Day, day1.AddDays(-1), day2);
            Assert.Equal(new[] { day1, day2 }, data.Rows.Cast<DataRow>().Select(r => (DateTime)r["tm"]));
            var col = mtr.GetStorageColumns(MtrDataType.Day)[0].FieldName;
            Assert.Equal(2.5, Convert.ToDouble(data.Rows[1][col]));
            // Looked up by mtrId rather than node id; it gives the time of the latest stored day
            // row.
            Assert.Equal(day2, DbService.Instance.GetArchiveDataEnd(mtr, "1" + model, MtrDataType.Day));
            Assert.Equal("НС01", DbService.Instance.SelectEvents(nodeId, day1, day2).Rows.Cast<DataRow>().Single()["event"]);
            var totals = DbService.Instance.SelectIntervalData(mtr, nodeId, MtrDataType.Totals, day2, day2);
            // Column 1 of the single totals row is the first Totals column, written as 7.0 in
            // readOut.
            Assert.Equal(7.0, Convert.ToDouble(totals.Rows.Cast<DataRow>().Single()[1]));
            var bds = DbService.Instance.SelectParamSnapshots(mtr, nodeId, DateTime.MinValue, DateTime.MaxValue);
            Assert.Equal(day2, Assert.Single(bds).Timestamp);
            Assert.All(bds[0], t => Assert.Equal("1" + model, t.Value));

            // the next poll finds the same parameters by their hash and reads only the device time
            int foundId;
            DateTime? foundTm;
            // Returns the id and timestamp of the snapshot already stored with this hash.
            DbService.Instance.FindParamsByMHash(mtr, "1" + model, "mh1" + model, out foundId, out foundTm);
            // This MeterData has no archives, totals or bd, only a reference to the found snapshot
            // with a new time one hour after day2.
            var next = new MeterData { meter = mtr, bdRef = new MtrParamsSnapshotReference(foundId, foundTm.Value, day2.AddHours(1)) };
            next.info.id = "1" + model;
            DbService.Instance.InsertMeterData(next, out isNew);
            bds = DbService.Instance.SelectParamSnapshots(mtr, nodeId, DateTime.MinValue, DateTime.MaxValue);
            // There is still one snapshot, now stamped an hour after day2, so a reference moves
            // the stored snapshot's time instead of adding a row.
            Assert.Equal(day2.AddHours(1), Assert.Single(bds).Timestamp);
        }

        // the retry after SQLite rejects a batch stores NULL for NaN and infinity
        [Fact]
        public void RetryClearsNaN()
        {
            // An empty row laid out like SPT961's day storage. Column 4 has to accept a double for
            // the NaN assignment to succeed.
            var row = DbService.Instance.GetArchiveContainer(Meter.SPT961, MtrDataType.Day).NewRow();
            row[4] = double.NaN;
            // ValidateRealsInRow is a non-public instance method, so it is reached by reflection
            // on the singleton.
            typeof(DbService).GetMethod("ValidateRealsInRow", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(DbService.Instance, new object[] { row });
            Assert.Equal(DBNull.Value, row[4]);
        }

        [Fact]
        public void MonthTimelineReturns()
        {
            var t = new DataTable();
            t.Columns.Add("tm", typeof(DateTime));
            // Run on a worker task so that a call that never returns shows up as Wait giving false
            // after five seconds, rather than blocking the whole run. The table has only a tm
            // column.
            Assert.True(System.Threading.Tasks.Task.Run(() => DbService.Instance.IntervalDataSetTimeline(t, ArchiveType.Month, day1, day2)).Wait(5000));
        }

        [Fact]
        public void DatabaseVersionIsRead()
        {
            // The stored version must have app_DB_version as its major part and 0 as its minor
            // part.
            Assert.Equal(new Version(DbService.app_DB_version, 0), DbService.Instance.GetDatabaseVersion());
        }

        [Theory]
        [InlineData("C1.E")]
        [InlineData("P2.t")]
        [InlineData("R.E")]
        public void EUdefKeepsItsAddress(string addr)
        {
            // Each address form must come back unchanged, joined to the unit with "=".
            Assert.Equal(addr + "=ГДж", new EUdef(addr, "ГДж").ToString());
        }

        /// <summary>
        /// A comm log line as MonitorTask.Log writes it, through the logging of PrologMain.configureLogging.
        /// </summary>
        static void writeCommLog(int nodeId, string message)
        {
            var ei = new LogEventInfo(LogLevel.Info, "MonitorTask", message);
            // The nodeId property ties the line to a node: GetCommLog(nodeId) returns it, and the
            // other node's line stays separate.
            ei.Properties["nodeId"] = nodeId;
            LogManager.GetLogger("MonitorTask").Log(ei);
        }

        [Fact]
        public void RemovedNodeTakesItsDataAndCommLog()
        {
            var mtr = Meter.SPT943;
            var nodeId = db.AddNode(mtr, "2");
            // A second node with its own comm log line, to show that RemoveNodes leaves nodes it
            // was not given alone.
            var keptId = db.AddNode(mtr, "3");
            bool isNew;
            DbService.Instance.InsertMeterData(readOut(mtr, "2"), out isNew);
            using (var ef = new PrologContext())
            {
                // The node is pointed at one of its own polls through activePollId, so RemoveNodes
                // must delete a node and a poll that refer to each other.
                var poll = new Poll { nodeId = nodeId, begin = day2 };
                ef.Polls.Add(poll);
                ef.SaveChanges();
                var node = ef.Nodes.Find(nodeId);
                node.activePollId = poll.id;
                // The node found here is already tracked; marking it Modified makes SaveChanges
                // write its columns, activePollId included.
                ef.Entry(node).State = System.Data.Entity.EntityState.Modified;
                ef.SaveChanges();
            }
            // configureLogging is a non-public static method of PrologMain in the program's
            // assembly, which is found through MainForm.
            typeof(MainForm).Assembly.GetType("Prolog.PrologMain").GetMethod("configureLogging", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            writeCommLog(nodeId, "задача опроса активна");
            writeCommLog(keptId, "задача опроса остановлена");
            // Drops the configuration so that later tests do not write into CommLog; the assertion
            // below shows the line has already been stored.
            LogManager.Configuration = null;
            Assert.Equal("задача опроса активна", Assert.Single(DbService.Instance.GetCommLog(nodeId)).message);

            DbService.Instance.RemoveNodes(new[] { nodeId });

            // After removal the node's comm log, interval rows, snapshots, node row, polls and
            // Columns rows are all gone, while the kept node's log line remains.
            Assert.Empty(DbService.Instance.GetCommLog(nodeId));
            Assert.Single(DbService.Instance.GetCommLog(keptId));
            Assert.Empty(DbService.Instance.SelectIntervalData(mtr, nodeId, MtrDataType.Day, day1.AddDays(-1), day2).Rows);
            Assert.Empty(DbService.Instance.SelectParamSnapshots(mtr, nodeId, DateTime.MinValue, DateTime.MaxValue));
            using (var ef = new PrologContext())
            {
                Assert.Null(ef.Nodes.Find(nodeId));
                Assert.DoesNotContain(ef.Polls, x => x.nodeId == nodeId);
                Assert.DoesNotContain(ef.Columns, x => x.nodeId == nodeId);
            }
        }

        [Fact]
        public void CommLogLineWithoutPollOrMessageIsRead()
        {
            var nodeId = db.AddNode(Meter.SPT943, "6");
            // A raw insert that fills only nodeId and ts, leaving pollId and message NULL;
            // GetCommLog must turn those NULLs into nulls.
            var cmd = new System.Data.SQLite.SQLiteCommand("INSERT INTO CommLog(nodeId, ts) VALUES(@n, @ts)", DbService.Instance.commLogDbConnection);
            cmd.Parameters.AddWithValue("@n", nodeId);
            cmd.Parameters.AddWithValue("@ts", day1);
            cmd.ExecuteNonQuery();
            var entry = Assert.Single(DbService.Instance.GetCommLog(nodeId));
            Assert.Null(entry.pollId);
            Assert.Null(entry.message);
        }

        [Fact]
        public void NextStartKeepsTheData()
        {
            var nodeId = db.AddNode(Meter.SPG761, "4");
            // Static fields are separate in each AppDomain, so DbService.Instance starts fresh
            // there. ProgramData is process-wide, so the new domain opens the same database file.
            var nextStart = AppDomain.CreateDomain("next start", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                // The callback must be static and runs in the other domain, so the node id goes
                // in, and the name comes out, through the domain's data slots.
                nextStart.SetData("nodeId", nodeId);
                nextStart.DoCallBack(initAndFindTheNode);
                Assert.Equal("СПГ761 4", nextStart.GetData("name"));
            }
            finally
            {
                // Unloaded in finally so that a failed assertion does not leave the second domain
                // alive.
                AppDomain.Unload(nextStart);
            }
        }

        /// <summary>
        /// PrologMain on a start with the database in place: Init alone.
        /// </summary>
        static void initAndFindTheNode()
        {
            // Init runs without CreateEmptyDatabase, as on a start where the database already
            // exists; the node added from the first domain must still be there.
            DbService.Instance.Init();
            using (var ef = new PrologContext())
                AppDomain.CurrentDomain.SetData("name", ef.Nodes.Find((int)AppDomain.CurrentDomain.GetData("nodeId"))?.name);
        }
    }
}
