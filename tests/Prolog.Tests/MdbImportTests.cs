/*
 * Checks MDBImporter rules that work on in-memory tables and strings. These cover how the combined
 * interval columns of a Galsanor6 meter land in storage columns, how an old Radius address is
 * split and rebuilt, and which connection type each numeric code gives. The interval test also
 * stores the mapped archive through DbService in the shared fixture database and reads it back by
 * column name.
 */
using System;
using System.Data;
using System.Reflection;
using DbServices;
using Galsanor.Comms.Connections;
using Galsanor.Meters;
using Prolog.MdbImport;
using Xunit;

namespace Prolog.Tests
{
    /// <summary>
    /// The rules of the older version's (.mdb) import that need no Access file.
    /// </summary>
    [Collection("DbService")]
    public class MdbImportTests
    {
        readonly DbFixture db;

        public MdbImportTests(DbFixture db)
        {
            this.db = db;
        }

        [Fact]
        public void LegacyIntervalColumnsOfAGalsanor6ModelLandInTheirStorageColumns()
        {
            // an SPG761 row of the combined interval table as ImportSyncData reads it: TYPE, time,
            // then each field for each pipe in turn, the fault flags last
            var mtr = Meter.SPG761;
            // Twelve columns: four fields for each of three pipes, grouped by field.
            var legacy = new[] { "t_т1", "t_т2", "t_т3", "P_т1", "P_т2", "P_т3", "Vр_т1", "Vр_т2", "Vр_т3", "V_т1", "V_т2", "V_т3" };
            var src = new DataTable();
            src.Columns.Add("TYPE", typeof(byte));
            src.Columns.Add("Время", typeof(DateTime));
            foreach (var name in legacy)
                src.Columns.Add(name, typeof(double));
            src.Columns.Add("НС", typeof(string));
            var map = ((Galsanor6)mtr).getMdbMap();
            // The table has 15 columns: TYPE, time, the twelve values and the fault flags. The map
            // needs one entry for each column after the first two, 13 in all.
            Assert.Equal(src.Columns.Count - 2, map.Length);
            for (int col = 2; col < src.Columns.Count; col++)
                src.Columns[col].ExtendedProperties["ordinal"] = map[col - 2];

            var day = new IntervalArchive(mtr, ArchiveType.Day, src);
            day.Table.Columns.Remove("Время");
            // After these removals, column 0 of the archive table holds the time and columns 1 to
            // 12 hold the legacy values in their order.
            day.Table.Columns.Remove("TYPE");
            var tm = new DateTime(2019, 5, 14, 10, 0, 0);
            var row = day.Table.NewRow();
            row[0] = tm;
            for (int i = 0; i < legacy.Length; i++)
                row[i + 1] = i + 0.5;
            day.Table.Rows.Add(row);
            MDBImporter.setFieldsInfo(mtr, MtrDataType.Day, day.Table);

            int nodeId = db.AddNode(mtr, "761");
            DbService.Instance.InsertIntervalArchive(mtr, nodeId, day, InsertFlags.DeleteExistingRecords | InsertFlags.BulkInsert);

            var stored = DbService.Instance.SelectIntervalData(mtr, nodeId, MtrDataType.Day, tm.AddDays(-1), tm).Rows[0];
            for (int i = 0; i < legacy.Length; i++)
                Assert.Equal(i + 0.5, Convert.ToDouble(stored[legacy[i].Replace("_т", " т0")]));
        }

        [Fact]
        public void OldRadiusAddressIsStoredWithoutItsPasswordAndOpensTheSameLine()
        {
            string host, user, password, adapterId;
            ushort port;
            int line;
            // The old form carries "user:password@host:port/adapter/line" in one string.
            MDBImporter.SplitRadiusAddrOld("u1:pw1@127.0.0.1:8090/A1/2", out host, out port, out user, out password, out adapterId, out line);
            var address = RadiusConnection.CombineAddr(host, port, user, adapterId, line);

            Assert.Equal("pw1", password);
            // The rebuilt address keeps user, host, port, adapter and line, but not the password.
            Assert.Equal("u1@127.0.0.1:8090/A1/2", address);
            // The password is passed on its own, and the connection opened from the new address
            // reports the same adapter and line.
            var conn = (RadiusConnection)ConnectionHelper.CreateConnection(ConnectionType.Radius, address, 1000, null, null, password);
            Assert.Equal("A1/2", conn.rBusId);
            Assert.Equal("Radius (WCF) u1@127.0.0.1:8090/A1/2", conn.ToString());
        }

        [Theory]
        [InlineData(0, ConnectionType.Offline)]
        [InlineData(1, ConnectionType.Modem)]
        [InlineData(2, ConnectionType.TCP)]
        [InlineData(3, ConnectionType.Serial)]
        [InlineData(4, ConnectionType.Radius)]
        [InlineData(5, ConnectionType.UDP)]
        public void OldConnectionCodeGivesTheBusConnectionType(byte code, ConnectionType expected)
        {
            // private static, reached only from a node row of the Access file
            var toType = typeof(MDBImporter).GetMethod("CodeToConnectionType", BindingFlags.NonPublic | BindingFlags.Static);
            // Codes 0 to 5 give the types in the order listed above.
            Assert.Equal(expected, (ConnectionType)toType.Invoke(null, new object[] { code }));
        }
    }
}
