/*
 * Keeps a process-wide singleton over two SQLite databases: the main storage file and a separate
 * communication-log file. Init opens the main connection and brings its schema version up to
 * app_DB_version through the static upgradeScripts table, then opens or creates the CommLog
 * database; dbConnection is null until Init or CreateEmptyDatabase has run. Incoming meter data
 * enters through InsertMeterData, which registers the node and then hands interval, service,
 * parameter-snapshot and totals data to their insert methods, which write per-meter tables named
 * by makeTableName. Read methods such as SelectIntervalData reshape stored rows back into
 * DataTables with column metadata in ExtendedProperties. Raw SQL on dbConnection and Entity
 * Framework PrologContext instances are mixed, and many methods serialize access to the shared
 * connection by locking dbsLock.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Galsanor.Meters;
using Galsanor.Utils;
using Galsanor.WinUtils;
using NLog;
using Prolog;

namespace DbServices
{
    /// <summary>
    /// Only one instance can exist: the private constructor registers itself in the static instance
    /// field and throws if one is already there, and callers reach it through Instance.
    /// </summary>
    public class DbService
    {
        /// <summary>
        /// Shared monitor taken around most uses of dbConnection. Monitor locks are reentrant, so
        /// nested calls such as InsertMeterData to InsertIntervalArchive, which both lock it on the
        /// same thread, do not deadlock.
        /// </summary>
        public readonly object dbsLock = new object();
        /// <summary>
        /// псевдоним динамического свойства при выборке системной информации об узле
        /// </summary>
        public readonly string userPropertyFieldPrefix = "u_";
        /// <summary>
        /// Set by the constructor itself rather than by Instance, so any second construction
        /// throws. up1_2 also reads it to reach the live service from a static upgrade step.
        /// </summary>
        static private DbService instance = null;
        static private object instLock = new object();

        /// <summary>
        /// Private so that the only way in is Instance. The duplicate check protects the singleton
        /// invariant even if reflection or a second code path calls it.
        /// </summary>
        private DbService()
        {
            if (instance != null)
                throw new Exception("DbService should not be instantiated twice");
            instance = this;
        }

        /// <summary>
        /// Double-checked locking: the outer null test skips taking instLock once the singleton
        /// exists, and the inner test stops two threads that both passed the outer test from each
        /// building an instance.
        /// </summary>
        public static DbService Instance
        {
            get
            {
                if (instance == null)
                    lock (instLock)
                        if (instance == null)
                            instance = new DbService();
                return instance;
            }
        }

        /// <summary>
        /// возникает при добавлении или удалении узла из базы данных
        /// </summary>
        public event Action<int, UpdateEventType> OnNodesChanged;

        /// <summary>
        /// Raised per deleted node by RemoveNodes. Handler exceptions are swallowed so that a
        /// failing subscriber cannot abort the caller's loop. A multicast delegate stops at the
        /// first handler that throws, so subscribers after it are not called for that event.
        /// </summary>
        public void NotifyNodesChanged(int nodeId, UpdateEventType evtType)
        {
            try
            {
                OnNodesChanged?.Invoke(nodeId, evtType);
            }
            catch 
            {

            }            
        }

        /// <summary>
        /// One NLog logger per class, named with the short type name; shared by all static and
        /// instance members.
        /// </summary>
        private static Logger logger = LogManager.GetLogger(typeof(DbService).Name);

        /// <summary>
        /// Internal wrapper so other classes in the assembly can write to this service's log with
        /// an explicit level.
        /// </summary>
        internal void Log(LogLevel level, string message)
        {
            logger.Log(level, message);
        }

        /// <summary>
        /// Static flag: Init does its work once per process. It is set only after both connections
        /// open successfully, so an exception from the upgrade check leaves it false and a later
        /// Init call tries again from scratch.
        /// </summary>
        private static bool isInitialized = false;
        public void Init()
        {
            if (isInitialized)
                return;

            // The connection string comes from Globals with the second argument true;
            // CreateEmptyDatabase passes false for its own file.
            string connStr = Globals.GetConnectionString(Globals.dbFilename, true);
            logger.Info("Подключение к основной базе данных, строка подключения: {0}", connStr);
            // Opening and upgrading happen under dbsLock so no other locked method can use
            // dbConnection before its schema version has been checked.
            lock (dbsLock)
            {
                dbConnection = new SQLiteConnection(connStr);
                dbConnection.Open();
                // Must follow Open: the upgrade steps run transactions on dbConnection, while the
                // version row itself is read through a PrologContext.
                checkUpgradeDatabase();
            }

            // The comm-log database is opened outside dbsLock; its methods use commLogDbConnection
            // directly and do not take the lock.
            initCommLog();
            isInitialized = true;
        }

        /// <summary>
        /// Creates the log directory if needed, opens the comm-log file and creates the CommLog
        /// table with its index only when sqlite_master shows no such table. On an existing file
        /// nothing is altered, so column changes here do not reach older files.
        /// </summary>
        private void initCommLog()
        {
            logger.Info("Подключение к БД COMMLOG, строка подключения: {0}", Globals.commLogConnectionString);
            Directory.CreateDirectory(Globals.logDir);
            commLogDbConnection = new SQLiteConnection(Globals.commLogConnectionString);
            commLogDbConnection.Open();
            // tableExists is given this connection explicitly because the default archive checks
            // run against dbConnection.
            if (!tableExists("CommLog", commLogDbConnection))
            {
                // Column order matters: GetCommLog reads columns by position (0 id, 1 nodeId, 2
                // pollId, 3 ts, 4 level, 5 message, 6 extInfo).
                SQLiteCommand createCmd = new SQLiteCommand(@"
CREATE TABLE CommLog (
 id      INTEGER  PRIMARY KEY,
 nodeId  INT      NOT NULL,
 pollId  INT      NULL,
 ts      DATETIME NOT NULL,
 level   NVARCHAR,
 message NVARCHAR,
 extInfo NVARCHAR );", commLogDbConnection);
                createCmd.ExecuteNonQuery();
                // The composite index starts with nodeId, which fits GetCommLog and
                // CleanupCommLogs filtering by node and DeleteOrphanedCommEvents filtering on
                // nodeId.
                createCmd.CommandText = "CREATE INDEX IX_CommLog_prf ON CommLog (nodeId, pollId, ts);";
                createCmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Deletes any existing file at that path, lets Entity Framework build the schema with a
        /// forced Initialize(true), and stores one _dbVersion row equal to app_DB_version so a
        /// later checkUpgradeDatabase finds exactly one current row and runs no steps. It then
        /// creates the per-meter archive tables on a fresh connection and closes it. dbConnection
        /// is left pointing at that closed connection, not the one opened by Init.
        /// </summary>
        public void CreateEmptyDatabase(string filename)
        {
            Log(LogLevel.Info, "создание новой базы данных");
            string connStr = Globals.GetConnectionString(filename, false);

            if (File.Exists(filename))
            {
                File.Delete(filename);
            }

            // Creates the parent directory first because SQLite cannot create a file in a folder
            // that does not exist.
            Directory.CreateDirectory(Path.GetDirectoryName(filename));
            Log(LogLevel.Trace, "создание структуры PrologContext");
            using (var ctx = new PrologDbCreatorContext(connStr))
            {
                ctx.Database.Initialize(true);
                // Writing the version row through the same creator context means the schema and
                // its version are saved together by this SaveChanges.
                ctx.DbVersion.Add(new DbVersion() { ver = app_DB_version });
                ctx.SaveChanges();
            }
            Log(LogLevel.Trace, "создание хранилища данных приборов");

            dbConnection = new SQLiteConnection(connStr);
            dbConnection.Open();
            // Runs while dbConnection refers to the new file, because checkCreateMetersStorage and
            // tableExists both use the dbConnection property.
            checkCreateMetersStorage();
            dbConnection.Close();

            Log(LogLevel.Info, "новая база данных успешно создана");
        }

        /// <summary>
        /// Версия службы
        /// </summary>
        /// <returns></returns>
        public Version GetServiceVersion()
        {
            // Returns the version of the assembly that contains this class, which is independent
            // of the database file.
            return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
        }

        /// <summary>
        /// Версия БД
        /// </summary>
        /// <returns></returns>
        public Version GetDatabaseVersion()
        {
            // The file keeps one whole version number, so the minor part is 0.
            var verCmd = new SQLiteCommand("SELECT ver FROM _dbVersion ORDER BY ver DESC LIMIT 1", dbConnection);
            // Takes the highest stored ver. An empty _dbVersion table throws instead of returning
            // a default version.
            using (var rd = verCmd.ExecuteReader())
            {
                if (!rd.Read())
                    throw new Exception("database version corrupt");
                return new Version(Convert.ToInt32(rd[0]), 0);
            }
        }

        /// <summary>
        /// получить подключение к БД данных
        /// </summary>
        public SQLiteConnection dbConnection { get; private set; }
        
        /// <summary>
        /// Connection to the separate comm-log database opened by initCommLog; used only by the
        /// CommLog methods.
        /// </summary>
        public SQLiteConnection commLogDbConnection { get; private set; }
        
        /// <summary>
        /// Создает имя таблицы архива прибора
        /// </summary>
        /// <param name="m">прибор</param>
        /// <param name="ar">тип архива</param>
        /// <returns></returns>
        public string makeTableName(Meter m, MtrDataType ar)
        {
            // The result is the meter's runtime class name plus a suffix. For meters with
            // MeasureKind.E, Day and Month map to "_Day" and Hour maps to "_Min". Every other
            // interval archive of every other meter gets no suffix, so a non-E meter keeps all its
            // interval archives in one table and tells them apart by the ar column. Control,
            // Totals and Params get their own suffixes, and any other type throws. Example: an
            // E-kind meter class X with Hour gives "X_Min"; the same archive on a non-E class Y
            // gives "Y".
            string suf;
            if (ar.IsIntervalArchive && ar != MtrDataType.Control)
            {
                suf = "";
                if (m.MeasureKind == MeasureKind.E)
                    if (ar == MtrDataType.Day || ar == MtrDataType.Month)
                        suf = "_Day";
                    else if (ar == MtrDataType.Hour)
                        suf = "_Min";
            }
            else if (ar == MtrDataType.Control)
                suf = "_Control";
            else if (ar == MtrDataType.Totals)
                suf = "_Totals";
            else if (ar == MtrDataType.Params)
                suf = "_Params";
            else
                throw new Exception("unsupported archive data type");

            // GetType().Name omits the namespace, so two meter classes with the same short name
            // would map to the same table.
            return String.Format("{0}{1}", m.GetType().Name, suf);
        }

        /// <summary>
        /// ключевые поля архивов
        /// </summary>
        /// <returns></returns>
        public ColumnInfo[] getArchiveKeyColumns()
        {
            // These three columns are created first in every interval, totals and cluster table.
            // PrepareIntervalData writes them by position 0..2, and deleteIntersectingArchiveData
            // and the select methods filter on them by name.
            return new List<ColumnInfo>
                {
                    new ColumnInfo {name = "nodeId", dataType = "int", nullable = false},
                    new ColumnInfo {name = "ar", dataType = "tinyint", nullable = false},
                    new ColumnInfo {name = "tm", dataType = "datetime", nullable = false}
                }.ToArray();
        }

        /// <summary>
        /// Matches on the connection type's enum name and the address, both case-insensitively. The
        /// query runs under dbsLock on a no-tracking context and only tests whether a row exists.
        /// </summary>
        public bool BusExists(Galsanor.Comms.Connections.ConnectionType connType, string destAddr)
        {
            lock (dbsLock)
            {
                using (var ef = new PrologContext())
                {
                    string connTypeStr = connType.ToString();
                    return ef.Buses
                        .AsNoTracking()
                        .Any(x =>
                            x.connType.Equals(connTypeStr, StringComparison.OrdinalIgnoreCase) &&
                            x.address.Equals(destAddr, StringComparison.OrdinalIgnoreCase));

                }
            }
        }

        /// <summary>
        /// Создает архивные таблицы для приборов СПЕ542, СПЕ543
        /// </summary>
        /// <param name="m"></param>
        /// <param name="transaction"></param>
        private void checkCreateSPEIntvStorage(Meter m, SQLiteTransaction transaction)
        {
            // Builds the Hour and Day tables for E-kind meters in a cluster layout. Each row holds
            // 16 channels of every per-channel field and 4 groups of every group field, and the
            // extra key column ci numbers the block. Example: with 2 channel fields and 1 group
            // field a row has 32 channel columns plus 4 group columns, and channel 20 is stored in
            // block ci=1 as channel 04. PrepareIntervalData writes this layout and
            // expandClusteredData reads it back purely by column offset.
            MtrDataType[] dataTypes = {
                                          MtrDataType.Hour,
                                          MtrDataType.Day
                                      };
            foreach (MtrDataType ar in dataTypes)
            {
                var tableName = makeTableName(m, ar);
                // Tables that already exist are left untouched even if the meter's field list has
                // changed since they were created.
                if (!tableExists(tableName, dbConnection))
                {
                    var colInfoL = new List<ColumnInfo>();
                    colInfoL.AddRange(getArchiveKeyColumns());
                    // ci sits right after the three key columns; after SelectIntervalData drops
                    // nodeId and ar, it is column 1 and the data starts at column 2, which is
                    // where expandClusteredData begins copying.
                    colInfoL.Add(new ColumnInfo() {name = "ci", dataType = "tinyint", nullable = false});
                    var intvFieldDefs = m.ArchiveFields
                                         .Where(x => x.ArchiveType == ar.MtrArchiveType &&
                                             x.ChannelDef.Kind == ChannelKind.Channel)
                                         .ToArray();
                    var x6IntvFieldDefs = m.ArchiveFields
                                          .Where(x => x.ArchiveType == ar.MtrArchiveType &&
                                              x.ChannelDef.Kind == ChannelKind.Group)
                                          .ToArray();
                    var tags = new List<DbField>();
                    // Channel-major order (all fields of channel 1, then all of channel 2, ...)
                    // must match the loop order in expandClusteredData, which rebuilds names in
                    // the same order and copies by offset.
                    for (int c = 1; c <= 16; c++)
                    {
                        foreach (var fd in intvFieldDefs)
                        {
                            tags.Add(new DbField(fd, c));
                        }
                    }
                    // Group columns follow all 16 channel blocks, so they start at offset 16 ×
                    // channel-field count within the data part of a row.
                    for (int c = 1; c <= 4; c++)
                    {
                        foreach (var fd in x6IntvFieldDefs)
                        {
                            tags.Add(new DbField(fd, c));
                        }
                    }
                    foreach (var dbField in tags)
                    {
                        colInfoL.Add(new ColumnInfo() { name = dbField.FieldName, dataType = dbField.DbType, nullable = true });
                    }
                    var colsInfo = colInfoL.ToArray();
                    var sc = new StringBuilder("CREATE TABLE " + tableName + " (");
                    foreach (var c in colsInfo)
                    {
                        // Key columns become NOT NULL and data columns NULL. The nodeId column
                        // also gets a foreign key to Nodes(Id) with cascading update and delete,
                        // so the archive rows are tied to the node row.
                        sc.AppendFormat("\r\n[{0}] {1} {2}NULL", c.name, c.dataType, c.nullable ? "" : "NOT ");
                        if (c.name.Equals("nodeId", StringComparison.OrdinalIgnoreCase))
                            sc.AppendFormat(" CONSTRAINT [FK_{0}] REFERENCES Nodes(Id) ON UPDATE CASCADE ON DELETE CASCADE ", tableName);
                        sc.Append(",");
                    }
                    // ci is part of the primary key, so one timestamp of one node and archive can
                    // hold several blocks, one per 16 channels.
                    sc.AppendFormat("\r\nCONSTRAINT [PK_{0}] PRIMARY KEY (nodeId, ar, tm, ci))", tableName);
                    var cmd = new SQLiteCommand(sc.ToString(), dbConnection, transaction);
                    cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Parameterized lookup in sqlite_master. When no row matches, ExecuteScalar gives null,
        /// Convert.ToString turns that into an empty string, and the exact-case comparison returns
        /// false.
        /// </summary>
        private bool tableExists(string tableName, SQLiteConnection dbConn)
        {
            var cmd = new SQLiteCommand("SELECT name FROM sqlite_master WHERE type = 'table' AND name = @name", dbConn);
            cmd.Parameters.AddWithValue("@name", tableName);
            var foundName = Convert.ToString(cmd.ExecuteScalar());
            return foundName == tableName;
        }

        /// <summary>
        /// Создает архивные таблицы для выбранного прибора
        /// </summary>
        /// <param name="m"></param>
        /// <param name="transaction"></param>
        private void checkCreateStorage(Meter m, SQLiteTransaction transaction = null)
        {
            // Walks Day, Control, Totals and Params for one meter. A Totals table is made only for
            // meters without a Control archive, and the same rule decides in InsertMeterData
            // whether totals are written. Other types are skipped when the meter lacks the
            // matching archive; types whose MtrArchiveType is null are not skipped. Hour is not
            // listed because non-E meters share one interval table for all interval archives and
            // E-kind meters get Hour from the cluster builder.
            MtrDataType[] dataTypes = {
                                          MtrDataType.Day,
                                          MtrDataType.Control,
                                          MtrDataType.Totals,
                                          MtrDataType.Params
                                      };

            // Locked so that table creation cannot interleave with inserts on dbConnection;
            // reentrant when called from inside another locked method.
            lock (dbsLock)
            {
                foreach (MtrDataType dt in dataTypes)
                {
                    if (dt == MtrDataType.Totals)
                    {
                        if (m.HasArchive(ArchiveType.Control))
                            continue;
                    }
                    else
                    {
                        if (dt.MtrArchiveType != null && !m.HasArchive(dt.MtrArchiveType))
                            continue;
                    }

                    // For E-kind meters the Day step builds both cluster tables (Hour and Day).
                    // Params has its own column layout. Totals, and Control when it counts as an
                    // interval archive, use the plain interval layout.
                    if (dt == MtrDataType.Day && m.MeasureKind == MeasureKind.E)
                        checkCreateSPEIntvStorage(m, transaction);
                    else if (dt == MtrDataType.Params)
                        createParamsStorage(m, transaction);
                    else if (dt.IsIntervalArchive || dt == MtrDataType.Totals)
                        createIntervalStorage(m, dt, transaction);
                }
            }
        }

        /// <summary>
        /// Создает архивные таблицы для всех поддерживаемых приборов
        /// </summary>
        public void checkCreateMetersStorage()
        {
            // Only meters marked SupportedByProlog4 and not InDevelopment get tables. Existing
            // tables are skipped, so calling this again only adds tables that are missing.
            foreach (Meter m in Meter.SupportedMeters)
            {
                if (m.SupportedByProlog4 && !m.InDevelopment)
                    checkCreateStorage(m);
            }
        }

        /// <summary>
        /// запрос создания хранилища интервальных архивов
        /// </summary>
        /// <param name="m"></param>
        /// <param name="ar"></param>
        /// <param name="transaction"></param>
        private void createIntervalStorage(Meter m, MtrDataType ar, SQLiteTransaction transaction)
        {
            // Data columns come from m.GetStorageColumns(ar) in the meter's own order. Inserts
            // into this table are positional, so that order is the column order the insert code
            // relies on.
            var tableName = makeTableName(m, ar);
            var colInfo = new List<ColumnInfo>();
            colInfo.AddRange(getArchiveKeyColumns());
            DbField[] storageColumns = m.GetStorageColumns(ar);
            foreach (DbField dbField in storageColumns)
            {
                colInfo.Add(new ColumnInfo() { name = dbField.FieldName, dataType = dbField.DbType, nullable = true });
            }
            var colsInfo = colInfo.ToArray();
            // The column list is built before the existence check but is used only when the table
            // has to be created.
            if (!tableExists(tableName, dbConnection))
            {
                var sc = new StringBuilder("CREATE TABLE " + tableName + " (");
                foreach (var c in colsInfo)
                {
                    sc.AppendFormat("\r\n[{0}] {1} {2}NULL", c.name, c.dataType, c.nullable ? "" : "NOT ");
                    if (c.name.Equals("nodeId", StringComparison.OrdinalIgnoreCase))
                    {
                        sc.AppendFormat(" CONSTRAINT [FK_{0}] REFERENCES Nodes(Id) ON UPDATE CASCADE ON DELETE CASCADE ", tableName);
                    }
                    sc.Append(",");
                }
                // The key (nodeId, ar, tm) allows one row per node, archive code and timestamp;
                // for non-E meters that is what keeps Hour and Day rows apart in the shared table.
                sc.AppendFormat("\r\nCONSTRAINT [PK_{0}] PRIMARY KEY (nodeId, ar, tm))", tableName);
                var cmd = new SQLiteCommand(sc.ToString(), dbConnection, transaction);
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// запрос создания хранилища данных о параметрах прибора
        /// </summary>
        /// <param name="mtr"></param>
        /// <param name="transaction"></param>
        private void createParamsStorage(Meter mtr, SQLiteTransaction transaction = null)
        {
            // Params tables hold one row per node and snapshot time: nodeId, tm, hash, mHash and
            // then one nullable column per basic parameter, named by its tag Address.
            // InsertParamsSnapshot inserts by position, so the snapshot's field order must follow
            // getBasicParams.
            var tableName = makeTableName(mtr, MtrDataType.Params);
            var colInfo = new List<ColumnInfo>
            {
                new ColumnInfo { name = "nodeId", dataType = "int", nullable = false },
                new ColumnInfo { name = "tm", dataType = "datetime", nullable = false },
                new ColumnInfo { name = "hash", dataType = "string", nullable = false },
                new ColumnInfo {name = "mHash", dataType = "string", nullable = true}
            };
            var dbFields = mtr.getBasicParams();
            foreach (DataTag dbField in dbFields)
            {
                colInfo.Add(new ColumnInfo { name = dbField.Address, dataType = dbField.def.DbType, nullable = true });
            }
            ColumnInfo[] colsInfo = colInfo.ToArray();
            if (!tableExists(tableName, dbConnection))
            {
                var sc = new StringBuilder("CREATE TABLE " + tableName + " (");
                foreach (var c in colsInfo)
                {
                    // Column names are wrapped in single quotes here (brackets elsewhere); SQLite
                    // accepts a quoted string in this position as an identifier.
                    sc.AppendFormat("\r\n'{0}' {1} {2}NULL", c.name, c.dataType, c.nullable ? "" : "NOT ");
                    if (c.name.Equals("nodeId", StringComparison.OrdinalIgnoreCase))
                    {
                        sc.AppendFormat(" CONSTRAINT [FK_{0}] REFERENCES Nodes(Id) ON UPDATE CASCADE ON DELETE CASCADE ", tableName);
                    }
                    sc.Append(",");
                }
                // The key is (nodeId, tm) with no ar column, so INSERT OR REPLACE in
                // InsertParamsSnapshot overwrites any snapshot stored at the same node and time.
                sc.AppendFormat("\r\nCONSTRAINT [PK_{0}] PRIMARY KEY (nodeId, tm))", tableName);
                var cmd = new SQLiteCommand(sc.ToString(), dbConnection, transaction);
                cmd.ExecuteNonQuery();
            }

        }

        /// <summary>
        /// удаляет данные журнала связи по указанным одному или нескольким критериям
        /// </summary>
        public void CleanupCommLogs(int? nodeId = null, DateTime? toTime = null, int[] excludePollIds = null)
        {
            // Deletes from CommLog in the comm-log database and from Polls in the main database,
            // with the given filters joined by AND; with no arguments both tables are emptied.
            // excludePollIds applies only to Polls. Example: nodeId=5 and toTime=T produce "DELETE
            // FROM CommLog WHERE nodeId=@nid  AND ts<@t". Failures are logged, not thrown. The two
            // deletes run on different connections with no shared transaction, so the first can
            // succeed while the second fails.
            try
            {
                var cmd = new SQLiteCommand(commLogDbConnection);
                StringBuilder sc = new StringBuilder("DELETE FROM CommLog ");
                if (nodeId != null || toTime != null)
                    sc.Append("WHERE ");
                if (nodeId != null)
                {
                    sc.Append("nodeId=@nid ");
                    cmd.Parameters.AddWithValue("@nid", nodeId);
                }
                if (toTime != null)
                {
                    // The parameter count shows whether an earlier condition was written and an
                    // AND is needed.
                    if (cmd.Parameters.Count > 0)
                        sc.Append(" AND ");
                    sc.Append("ts<@t");
                    cmd.Parameters.AddWithValue("@t", toTime.Value);
                }
                cmd.CommandText = sc.ToString();
                cmd.ExecuteNonQuery();


                cmd = new SQLiteCommand(dbConnection);
                sc = new StringBuilder("DELETE FROM Polls ");
                if (nodeId != null || toTime != null || excludePollIds != null && excludePollIds.Length > 0)
                    sc.Append("WHERE ");
                if (nodeId != null)
                {
                    sc.Append("nodeId=@nid ");
                    cmd.Parameters.AddWithValue("@nid", nodeId);
                }
                if (toTime != null)
                {
                    if (cmd.Parameters.Count > 0)
                        sc.Append(" AND ");
                    // A poll is removed when either its begin or its end is before the cutoff, so
                    // a poll that started before T and ended after T is deleted too.
                    sc.Append("([begin]<@t OR [end]<@t)");
                    cmd.Parameters.AddWithValue("@t", toTime.Value);
                }
                if (excludePollIds != null && excludePollIds.Length > 0)
                {
                    if (cmd.Parameters.Count > 0)
                        sc.Append(" AND ");
                    // The excluded ids are integers written straight into the SQL as a
                    // comma-separated list rather than bound as parameters.
                    sc.Append("id NOT IN(" + Conversions.ArrayToString(excludePollIds, ",") + ")");
                }
                cmd.CommandText = sc.ToString();
                cmd.ExecuteNonQuery();

            }
            catch (Exception ex)
            {
                logger.Error(ex, "ошибка при очистке таблиц журнала связи");
            }
        }

        /// <summary>
        /// удаляет запись в журнале связи, если указанный прибор не существует
        /// </summary>
        public void DeleteOrphanedCommEvents()
        {
            // Loads every node id from the main database through Entity Framework, then deletes
            // comm-log rows whose nodeId is not in that list. The ids are spliced into the SQL
            // because the two databases use separate connections and cannot be joined. Errors are
            // only logged.
            try
            {
                using (var ef = new PrologContext())
                {
                    var storedNodeIds = ef.Nodes
                        .AsNoTracking()
                        .Select(x => x.id).ToList();

                    var sc = "DELETE FROM CommLog WHERE nodeId NOT IN (" + Conversions.ArrayToString(storedNodeIds, ",") + ");";
                    new SQLiteCommand(sc, commLogDbConnection).ExecuteNonQuery();
                }
            }
            catch(Exception ex)
            {
                logger.Error(ex, "deleteOrphanedCommEvents");
            }
        }

        /// <summary>
        /// Чтение журнала связи с прибором
        /// </summary>
        /// <returns></returns>
        public IList<CommLogEntry> GetCommLog(int nodeId, long fromId = 0)
        {
            // Returns a node's entries with id >= fromId in id order, so a caller can pass the
            // last id it saw plus one to fetch only new entries. Reads through commLogDbConnection
            // without dbsLock.
            var cmd = new SQLiteCommand("SELECT * FROM CommLog WHERE nodeId=@nodeId AND id>=@idSt ORDER BY id", commLogDbConnection);
            cmd.Parameters.AddWithValue("@nodeId", nodeId);
            cmd.Parameters.AddWithValue("@idSt", fromId);
            var rd = cmd.ExecuteReader();
            var rt = new List<CommLogEntry>();
            while (rd.Read())
            {
                // Casts follow how System.Data.SQLite maps the declared column types: id is
                // INTEGER and comes back as long, nodeId is INT and comes back as int, and a NULL
                // pollId becomes a null int? through the as cast.
                var item = new CommLogEntry()
                {
                    id = (long)rd[0],
                    nodeId = (int)rd[1],
                    pollId = rd[2] as int?,
                    ts = (DateTime)rd[3],
                    level = rd[4] as string,
                    message = rd[5] as string,
                    extInfo = rd[6] as string
                };
                rt.Add(item);
            }
            rd.Close();
            return rt;
        }

        /// <summary>
        /// Очищает БД данных
        /// </summary>
        public void DeleteData()
        {
            // Under dbsLock, drops the Day, Control and Totals tables that exist for every
            // supported meter, then deletes all rows from nodes, clients and buses. Params, Events
            // and the comm-log database are not touched. The table names come from makeTableName,
            // so for E-kind meters Day resolves to the "_Day" table.
            lock (dbsLock)
            {
                var supportedMeterTypes = Galsanor.Meters.Meter.SupportedMeters;
                MtrDataType[] metersDataTypes = new MtrDataType[] { MtrDataType.Day, MtrDataType.Control, MtrDataType.Totals };
                foreach (var mt in supportedMeterTypes)
                    foreach (MtrDataType dt in metersDataTypes)
                    {
                        var tableName = makeTableName(mt, dt);
                        var existsCmd = new SQLiteCommand("SELECT name FROM sqlite_master WHERE type = 'table' AND name = @name;", dbConnection);
                        existsCmd.Parameters.AddWithValue("@name", tableName);
                        object res = existsCmd.ExecuteScalar();
                        // ExecuteScalar gives null when sqlite_master has no matching row, so only
                        // tables that exist are dropped.
                        if (res != null && res != DBNull.Value)
                            new SQLiteCommand("DROP TABLE " + tableName, dbConnection)
                            .ExecuteNonQuery();
                    }
                // CommandTimeout 0 removes the command time limit for the three bulk deletes,
                // which run as one batch.
                new SQLiteCommand("delete from nodes; delete from clients; delete from buses;", dbConnection)
                    { CommandTimeout = 0 }
                    .ExecuteNonQuery();
            }
        }

        private void setParamsSize(SQLiteCommand command, DataTable dataTable)
        {
            for (int i = 0; i < command.Parameters.Count; i++)
            {
                var p = command.Parameters[i];
                if (p.DbType == DbType.AnsiStringFixedLength || p.DbType == DbType.AnsiString)
                    p.Size = 256;
                else if (p.DbType == DbType.Binary)
                    p.Size = 64;
            }
        }

        /// <summary>
        /// Runs a parameterized select under dbsLock into a DataTable. More than one row throws;
        /// zero rows returns an empty table, so callers check Rows.Count before reading a row.
        /// </summary>
        private DataTable selectUniqueRow(string selectCmd, SQLiteParameter[] parameters)
        {
            lock (dbsLock)
            {
                var cmd = new SQLiteCommand(selectCmd, dbConnection);
                cmd.Parameters.AddRange(parameters);
                var sda = new SQLiteDataAdapter(cmd);
                var dt = new DataTable("selectUniqueRow");
                sda.Fill(dt);
                if (dt.Rows.Count > 1)
                {
                    throw new Exception("выборка содержит больше одной записи");
                }

                return dt;
            }
        }

        /// <summary>
        /// Returns every property name defined in ObjProp for the entity type, left-joined with
        /// this object's values from the "&lt;entity&gt;Property" table; names with no stored value
        /// map to "". Example: entity "client" reads ClientProperty. The entity string is spliced
        /// into the table name, and a name returned twice makes Dictionary.Add throw.
        /// </summary>
        public Dictionary<string, string> GetCustomProps(string entity, int entityId)
        {
            lock (dbsLock)
            {
                var sc = new SQLiteCommand(
                    "SELECT pd.name, value FROM ObjProp pd " +
                    String.Format("LEFT JOIN (SELECT * FROM {0}Property WHERE objId = @oid) cp ON pd.objType = cp.objType AND pd.name=cp.name ", entity) +
                    "WHERE pd.objType=@ent ", dbConnection);
                sc.Parameters.AddWithValue("@oid", entityId);
                sc.Parameters.AddWithValue("@ent", entity);
                var rd = sc.ExecuteReader();
                var res = new Dictionary<string, string>();
                while (rd.Read())
                {
                    var key = rd[0].ToString();
                    var v = rd[1];
                    res.Add(key, v != DBNull.Value ? v as string : "");
                }
                rd.Close();
                return res;
            }
        }


        /// <summary>
        /// Удаление узлов
        /// </summary>
        /// <param name="nodeIds"></param>
        public void RemoveNodes(int[] nodeIds)
        {
            // Deletes each listed node through Entity Framework, saving after each one and then
            // clearing its comm-log and poll rows. OnNodesChanged fires for every id, including
            // ids with no node row. Archive rows are linked to Nodes by the cascading foreign keys
            // set up when the archive tables are created.
            if (nodeIds == null)
                throw new ArgumentException("argument cannot be null");

            lock (dbsLock)
            {
                using (var ef = new PrologContext())
                {
                    foreach (var nodeId in nodeIds)
                    {
                        var n = ef.Nodes.Find(nodeId);
                        if (n != null)
                        {
                            ef.Nodes.Remove(n);
                            ef.SaveChanges();
                            // Runs inside dbsLock; CleanupCommLogs catches its own errors, so a
                            // failed log cleanup does not stop the loop.
                            CleanupCommLogs(n.id, null, null);
                        }

                        NotifyNodesChanged(nodeId, UpdateEventType.Delete);
                    }
                }
            }
        }

        /// <summary>
        /// deletes all BUS records with no reference from node records
        /// </summary>
        public void CleanupOrphanedBuses()
        {
            // Loads the set of bus ids still referenced by any node (nulls dropped), then removes
            // every Bus row whose id is not in that set in one SaveChanges. Does not take dbsLock.
            using (var ef = new PrologContext())
            {
                HashSet<int> usedBusIds = 
                    new HashSet<int>(
                        ef.Nodes.Select(x => x.busId).Distinct().Where(x => x != null).Cast<int>()
                        );
                
                var forRemoval = ef.Buses.Where(b => !usedBusIds.Contains(b.id)).ToList();
                ef.Buses.RemoveRange(forRemoval);
                ef.SaveChanges();
            }
        }

        /// <summary>
        /// Edits property definitions in Properties: when both keys are given the definition is
        /// renamed, when oldKey is blank newKey is inserted, and otherwise (oldKey given, newKey
        /// blank) oldKey is deleted. Example: ("node", "", "Area") inserts an Area definition for
        /// nodes. Two blank keys take the insert branch with a blank name. Stored values in the
        /// per-entity property tables are not changed.
        /// </summary>
        public void ModifyCustomPropertySet(string entity, string oldKey, string newKey)
        {
            SQLiteCommand setCmd;
            if (!String.IsNullOrWhiteSpace(oldKey) && !String.IsNullOrWhiteSpace(newKey))
            {
                setCmd = new SQLiteCommand("UPDATE Properties SET name=@newName WHERE objType=@ent AND name=@oldname", dbConnection);
                setCmd.Parameters.AddWithValue("@newName", newKey);
                setCmd.Parameters.AddWithValue("@oldname", oldKey);
            }
            else if (String.IsNullOrWhiteSpace(oldKey))
            {
                setCmd = new SQLiteCommand("INSERT INTO Properties(objType, name) VALUES(@ent, @name)", dbConnection);
                setCmd.Parameters.AddWithValue("@name", newKey);
            }
            else
            {
                setCmd = new SQLiteCommand("DELETE FROM Properties WHERE objType=@ent AND name=@name", dbConnection);
                setCmd.Parameters.AddWithValue("@name", oldKey);
            }
            // @ent is added last because all three statements use it.
            setCmd.Parameters.AddWithValue("@ent", entity);
            setCmd.ExecuteNonQuery();
        }

        public void UpdateRecordByID(string tableName, object id, Dictionary<string, object> changes, SQLiteTransaction transaction)
        {
            lock (dbsLock)
            {
                SQLiteCommand cmd = new SQLiteCommand("", dbConnection, transaction);
                StringBuilder sql = new StringBuilder();
                foreach (var change in changes)
                {
                    sql.AppendFormat("[{0}]=@{0},", change.Key);
                    object val;
                    if (change.Value == null || change.Value is string && change.Value.ToString().Trim().Length == 0)
                        val = DBNull.Value;
                    else
                        val = change.Value.ToString();
                    cmd.Parameters.AddWithValue("@" + change.Key, val);
                }

                // Drops the trailing comma left by the loop.
                sql.Remove(sql.Length - 1, 1);
                cmd.CommandText = String.Format("UPDATE " + tableName + " SET {0} WHERE id=@IdParam", sql.ToString());
                cmd.Parameters.AddWithValue("@IdParam", id);
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// возвращает контейнер данных архива
        /// </summary>
        /// <param name="m"></param>
        /// <param name="aType"></param>
        /// <returns></returns>
        public DataTable GetArchiveContainer(Meter m, MtrDataType aType)
        {
            // "WHERE 1=0" returns no rows, but the adapter still fills the column schema, giving
            // an empty table that has the archive table's name and column order.
            // setStaticFieldInfo then attaches DbField metadata to the matching columns.
            var tn = makeTableName(m, aType);
            var dt = new DataTable(tn);
            var da = new SQLiteDataAdapter
                (new SQLiteCommand(String.Format("SELECT * FROM {0} WHERE 1=0", dt.TableName), dbConnection));
            da.Fill(dt);
            setStaticFieldInfo(dt, aType, m);
            return dt;
        }

        /// <summary>
        /// Used only on the retry path of InsertIntervalArchive. Starting at column 2 skips nodeId
        /// and ar. Infinite or NaN doubles and floats become NULL. Non-zero values smaller in
        /// magnitude than the given thresholds become 0. NaN is not then reset to 0, because
        /// Math.Abs(NaN) &lt; x is false.
        /// </summary>
        private void ValidateRealsInRow(DataRow r)
        {
            for (int i = 2; i < r.Table.Columns.Count; i++)
            {
                if (r[i] is double)
                {
                    var d = (double)r[i];
                    if (Double.IsInfinity(d) || Double.IsNaN(d))
                        r[i] = DBNull.Value;
                    if (d != 0 && Math.Abs(d) < 2.23e-308)
                        r[i] = 0;
                }
                else if (r[i] is float)
                {
                    var d = (float)r[i];
                    if (Single.IsNaN(d) || Single.IsInfinity(d))
                        r[i] = DBNull.Value;
                    if (d != 0 && Math.Abs(d) < 1.18e-38f)
                        r[i] = 0;
                }
                
            }
        }

        /// <summary>
        /// nodeId and ar are taken from the first row only, so every row is expected to belong to
        /// the same node and archive code. Existing rows are deleted over the closed range [min tm,
        /// max tm] of the batch. Example: new rows at 10:00, 11:00 and 12:00 also remove a stored
        /// row at 11:30 that the batch does not contain. DataTable.TableName names the target
        /// table, which GetArchiveContainer and InsertServiceArchive set to match. An empty table
        /// returns at once.
        /// </summary>
        public void deleteIntersectingArchiveData(SQLiteTransaction transaction,
                                                              DataTable archiveTable)
        {
            if (archiveTable == null)
                throw new ArgumentNullException("archiveTable");
            if (archiveTable.Rows.Count == 0)
                return;
            int nodeId = Convert.ToInt32(archiveTable.Rows[0]["nodeId"]);
            int ar = Convert.ToInt32(archiveTable.Rows[0]["ar"]);
            DateTime tMin = DateTime.MaxValue;
            DateTime tMax = DateTime.MinValue;
            var tIdx = archiveTable.Columns.IndexOf("tm");
            for (int i = 0; i < archiveTable.Rows.Count; i++)
            {
                var ti = (DateTime)archiveTable.Rows[i][tIdx];
                if (ti < tMin)
                    tMin = ti;
                if (ti > tMax)
                    tMax = ti;
            }
            // The tMin check guards against a batch whose timestamps never moved tMin below its
            // MaxValue start; with at least one row tMin <= tMax holds.
            if (tMin != DateTime.MinValue && tMin <= tMax)
            {
                var c = new SQLiteCommand(String.Format("DELETE FROM {0} WHERE nodeId=@nid AND ar=@ar AND tm>=@tMin AND tm<=@tMax", archiveTable.TableName), dbConnection, transaction);
                c.Parameters.AddWithValue("@nid", nodeId);
                c.Parameters.AddWithValue("@ar", ar);
                c.Parameters.AddWithValue("@tMin", tMin);
                c.Parameters.AddWithValue("@tMax", tMax);
                c.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Splits a trailing channel number off a column name by scanning back over digits.
        /// Example: "V17" gives head "V" and chNo 17. The first character is never treated as part
        /// of the number, and a name with no trailing digits makes Convert.ToInt32("") throw.
        /// </summary>
        private void splitX6ColumnName(string colName, out string head, out int chNo)
        {
            int i = colName.Length - 1;
            while (i > 0 && Char.IsDigit(colName[i]))
                i--;
            head = colName.Substring(0, i + 1);
            chNo = Convert.ToInt32(colName.Substring(i + 1));
        }

        /// <summary>
        /// Folds a channel number into 1..maxCh and writes it as two digits. Example with maxCh 16:
        /// "V17" gives "V01" and "V32" gives "V16", matching the block index (No-1)/16 = 1 chosen
        /// in PrepareIntervalData.
        /// </summary>
        private string colNumMod(string colName, int maxCh)
        {
            string head;
            int chNo;
            splitX6ColumnName(colName, out head, out chNo);
            return head + (((chNo - 1) % maxCh) + 1).ToString("00");
        }

        /// <summary>
        /// Converts one meter value to the destination column type. DBNull passes through. For
        /// non-string columns, blank strings and strings ending in "?" become NULL. An int[] is
        /// read as bit positions and packed into a byte array of binLength: bit p sets bit p%8 of
        /// byte p/8, and positions past the end are dropped. Double and Single use invariant
        /// culture, Int32 uses Convert.ToInt32. Any conversion error yields DBNull.
        /// </summary>
        private static object meterValueToDbType(object value, Type destType, int binLength)
        {
            if (value == DBNull.Value)
                return value;
            if (value is string && destType != typeof(string))
            {
                var s = value.ToString();
                if (String.IsNullOrWhiteSpace(s))
                    return DBNull.Value;
                if (s.EndsWith("?"))
                    return DBNull.Value;
            }

            try
            {
                if (value.GetType() != destType)
                {
                    if (value is int[])
                    {
                        // Example: bits {0, 9} with binLength 2 give bytes {0x01, 0x02}. When the
                        // column has no binary length, binLength is -1, the array allocation
                        // throws, and the catch returns DBNull.
                        var bytes = new byte[binLength];
                        var bits = value as int[];
                        foreach (var bitPos in bits)
                        {
                            var byteIndex = bitPos / 8;
                            var bitLoc = bitPos % 8;
                            if (byteIndex < bytes.Length)
                                bytes[byteIndex] |= (byte)(1 << bitLoc);
                        }

                        return bytes;
                    }

                    if (destType == typeof(Double))
                        return Convert.ToDouble(value, CultureInfo.InvariantCulture);
                    if (destType == typeof(Single))
                        return Convert.ToSingle(value, CultureInfo.InvariantCulture);
                    if (destType == typeof(Int32))
                        return Convert.ToInt32(value);
                }

                // Values already of the destination type, and types with no branch above, are
                // returned unchanged.
                return value;
            }
            catch (Exception)
            {
                return DBNull.Value;
            }
        }

        /// <summary>
        /// Reshapes a meter archive table (column 0 the timestamp, columns 1.. one per field) into
        /// rows of the DB table layout. Source columns are matched to destination columns by name
        /// after RusStringToStableAlphabet normalization, and an unmatched name throws. For SPE542
        /// and SPE543, channels above 16 and groups above 4 are moved to extra rows with ci set to
        /// the block index. Example: channel 20 goes to block 1 as channel 04.
        /// </summary>
        public DataTable PrepareIntervalData(Meter meter, int meterId, IntervalArchive ar)
        {
            var sqlData = GetArchiveContainer(meter, MtrDataType.FromMeterArchiveType(ar.ArchiveType));
            sqlData.BeginLoadData();
            // These arrays are indexed by source column; index 0 is the timestamp and stays unused
            // (block 0).
            var srcColToDstColIdx = new int[ar.Table.Columns.Count];
            var dbFields = new DbField[ar.Table.Columns.Count];
            var destRowIdx = new int[ar.Table.Columns.Count];
            Dictionary<string, int> dstCols = new Dictionary<string, int>();
            for (int i = 0; i < sqlData.Columns.Count; i++)
            {
                var dstCol = sqlData.Columns[i];
                // Destination names are normalized the same way as source names; two destination
                // columns that normalize to the same string make Add throw.
                dstCols.Add(dstCol.ColumnName.RusStringToStableAlphabet(), i);
            }

            for (int i = 1; i < ar.Table.Columns.Count; i++)
            {
                var srcCol = ar.Table.Columns[i];
                var dbField = dbFields[i] = new DbField(ar.Fields[i]);
                var colName = srcCol.ColumnName;
                // Galsanor6 archives are matched through the DbField's FieldName rather than the
                // source column's name.
                if (meter is Galsanor6)
                {
                    colName = dbField.FieldName;
                }
                if (ar.Meter == Meter.SPE542 || ar.Meter == Meter.SPE543)
                {
                    // (No-1)/16 gives the block: channels 1..16 are block 0 and 17..32 block 1.
                    // Groups use 4 per block, so group 5 is block 1.
                    if (dbFields[i].Channel.Kind == ChannelKind.Channel && dbFields[i].Channel.No > 16)
                    {
                        destRowIdx[i] = (dbFields[i].Channel.No - 1)/16;
                        colName = colNumMod(colName, 16);
                    }
                    if(dbFields[i].Channel.Kind == ChannelKind.Group && dbFields[i].Channel.No > 4)
                    {
                        destRowIdx[i] = (dbFields[i].Channel.No - 1) / 4;
                        colName = colNumMod(colName, 4);
                    }
                }
                var stableName = colName.RusStringToStableAlphabet();
                if (!dstCols.TryGetValue(stableName, out srcColToDstColIdx[i]))
                    throw new Exception("column " + colName + " not found");
                // Copies the source column's field descriptor onto the destination column,
                // replacing whatever setStaticFieldInfo put there.
                sqlData.Columns[srcColToDstColIdx[i]].ExtendedProperties[EXP_DBFIELD] =
                    srcCol.ExtendedProperties[EXP_DBFIELD];
                if (dbField.DbType != null && dbField.DbType.StartsWith("binary(", StringComparison.OrdinalIgnoreCase))
                {
                    // Reads N out of a "binary(N)" type string. Example: "binary(8)" has length 9,
                    // so Substring(7, 1) gives "8".
                    var binLen = Convert.ToInt32(dbField.DbType.Substring(7, dbField.DbType.Length - 8));
                    sqlData.Columns[srcColToDstColIdx[i]].ExtendedProperties[EXP_BINLENGTH_KEY] = binLen;
                }
            }
            // expand channels for х6
            var maxOffset = destRowIdx.Max();
            // maxOffset is the highest block index in use; for meters without clusters all indexes
            // are 0, so each source row becomes exactly one DB row. chIdx is -1 when the container
            // has no ci column.
            var chIdx = sqlData.Columns.IndexOf("ci");
            var arCode = MtrDataType.FromMeterArchiveType(ar.ArchiveType).Code;
            for (int i = 0; i < ar.Table.Rows.Count; i++)
            {
                var row = ar.Table.Rows[i];
                // One DB row per block is prepared for each source row; all of them share node,
                // archive code and timestamp and differ only in ci.
                var archiveRows = new List<DataRow>(maxOffset + 1);
                for (int rowOffset = 0; rowOffset <= maxOffset; rowOffset++)
                {
                    var aRow = sqlData.NewRow();
                    aRow.BeginEdit();
                    // Positions 0..2 are the key columns created from getArchiveKeyColumns in that
                    // order.
                    aRow[0] = meterId;
                    aRow[1] = arCode;
                    aRow[2] = (DateTime)row[0];
                    if (chIdx >= 0)
                        aRow[chIdx] = rowOffset;
                    archiveRows.Add(aRow);
                }
                for (int srcCol = 1; srcCol < ar.Table.Columns.Count; srcCol++)
                {
                    var val = row[srcCol];
                    // Null source values are skipped, so their DB columns stay DBNull in the new
                    // row.
                    if (val == DBNull.Value || val == null)
                        continue;
                    var dstRow = destRowIdx[srcCol];
                    var aRow = archiveRows[dstRow];
                    var dstCol = srcColToDstColIdx[srcCol];
                    var dstColumn = sqlData.Columns[dstCol];
                    // -1 marks a column with no declared binary length; meterValueToDbType then
                    // turns an int[] value into DBNull.
                    int binLength = -1;
                    if (dstColumn.ExtendedProperties.ContainsKey(EXP_BINLENGTH_KEY))
                    {
                        binLength = (int)dstColumn.ExtendedProperties[EXP_BINLENGTH_KEY];
                    }
                    aRow[dstCol] = meterValueToDbType(val, dstColumn.DataType, binLength);
                }
                foreach (var aRow in archiveRows)
                {
                    aRow.EndEdit();
                    sqlData.Rows.Add(aRow);
                }
            }
            sqlData.EndLoadData();
            return sqlData;
        }


        /// <summary>
        /// Stores per-column captions and units for a node and archive code in Columns, replacing
        /// the whole set only when the given timestamp is newer than the newest stored tm;
        /// otherwise it returns without changes. The delete and the inserts share one transaction.
        /// A caption that looks equal to the tag's name is stored as NULL. captions must have at
        /// least as many entries as tags.
        /// </summary>
        public void UpdateColumnDescriptions(int nodeId,
            MtrDataType st, Tag[] tags, string[] captions, DateTime timestamp)
        {
            var cmd = new SQLiteCommand(string.Format("SELECT MAX(tm) FROM Columns WHERE nodeId={0} AND ar={1};", nodeId, st.Code), dbConnection);
            // SQLite's MAX returns the stored text, not a DateTime.
            var o = cmd.ExecuteScalar();
            // If MAX returns anything other than a string (for example no rows at all), the check
            // does not apply and the set is replaced.
            if (o is string && DateTime.Parse((string) o, CultureInfo.InvariantCulture) >= timestamp)
                return;

            cmd.CommandText = string.Format("DELETE FROM Columns WHERE nodeId={0} AND ar={1};", nodeId, st.Code);
            var tr = dbConnection.BeginTransaction();
            try
            {
                cmd.Transaction = tr;
                cmd.ExecuteNonQuery();
                cmd.CommandText = string.Format(
                    "INSERT INTO Columns (nodeId,ar,fieldName,caption,eu,tm) VALUES ({0},{1},@fieldName,@caption,@eu,@tm)",
                    nodeId, st.Code);
                // Parameters are added in the order the loop indexes them: 0 fieldName, 1 caption,
                // 2 eu; @tm is fixed for all rows.
                cmd.Parameters.Add("@fieldName", DbType.String);
                cmd.Parameters.Add("@caption", DbType.String);
                cmd.Parameters.Add("@eu", DbType.String);
                cmd.Parameters.AddWithValue("@tm", timestamp);
                for (int tgNo = 0; tgNo < tags.Length; tgNo++)
                {
                    var tag = tags[tgNo];
                    cmd.Parameters[0].Value = tag.FieldName;
                    cmd.Parameters[1].Value = tag.Name.StringsLookEqual(captions[tgNo])
                        ?
                            (object) null
                        :       captions[tgNo];
                    cmd.Parameters[2].Value = tag.EU.normalizeEu();
                    cmd.ExecuteNonQuery();
                }

                // On any exception the transaction is rolled back and the exception rethrown, so
                // the old caption set stays intact.
                tr.Commit();
            }
            catch (Exception)
            {
                tr.Rollback();
                throw;
            }
        }

        /// <summary>
        /// Each list in tda is one totals snapshot taken at its first tag's TimeStamp. For each
        /// list, any row with the same node, Totals code and time is deleted and a new row
        /// inserted, all in one Serializable transaction. The meter, and so the table, comes from
        /// the first tag of the first list, and an empty first list returns without writing
        /// anything even if later lists have data.
        /// </summary>
        public void InsertTotals(int nodeId, 
            List<DataTag>[] tda)
        {
            if (tda == null || tda.Length == 0 || tda[0].Count == 0)
                return;

            var meter = tda[0][0].def.Meter;
            var tableName = makeTableName(meter, MtrDataType.Totals);
            var tr = dbConnection.BeginTransaction(IsolationLevel.Serializable);
            List<DataTag> latest = null;
            foreach (var td in tda)
            {
                // Empty lists in the middle of the array are skipped rather than ending the loop.
                if (td.Count == 0)
                    continue;
                try
                {
                    StringBuilder values = new StringBuilder();
                    StringBuilder fields = new StringBuilder();
                    for (int i = 0; i < td.Count; i++)
                    {
                        var t = td[i];
                        fields.AppendFormat("[{0}],", t.FieldName);
                        values.AppendFormat("@p{0},", i);
                    }

                    // Drops the trailing commas from the field and parameter lists.
                    fields.Remove(fields.Length - 1, 1);
                    values.Remove(values.Length - 1, 1);
                    // Delete then insert in one batch gives replace-by-key for (nodeId, ar, tm)
                    // without depending on the table's conflict clause.
                    var delCmd = "DELETE FROM [" + tableName + "] WHERE nodeId=@nodeId AND ar=@ar AND tm=@tm;";
                    var cmdSc = "INSERT INTO [" + tableName + "] (nodeId,ar,tm," + fields.ToString() + ") VALUES (@nodeId,@ar,@tm," + values.ToString() + ")";
                    var cmd = new SQLiteCommand(delCmd + cmdSc, dbConnection, tr);
                    cmd.Parameters.AddWithValue("@nodeId", nodeId);
                    cmd.Parameters.AddWithValue("@ar", MtrDataType.Totals.Code);
                    cmd.Parameters.AddWithValue("@tm", td[0].TimeStamp);
                    for (int i = 0; i < td.Count; i++)
                    {
                        // Null tag values are bound as DBNull so the column is stored as NULL.
                        cmd.Parameters.AddWithValue(String.Format("@p{0}", i), td[i].Value ?? DBNull.Value);
                    }

                    cmd.ExecuteNonQuery();
                    // Tracks the list with the latest timestamp; its tags become the column
                    // descriptions after commit.
                    if (latest == null || td[0].TimeStamp > latest[0].TimeStamp)
                        latest = td;
                }
                catch (SQLiteException)
                {
                    // Only SQLiteException rolls back here; other exception types leave this
                    // method without a rollback.
                    tr.Rollback();
                    throw;
                }

            }

            tr.Commit();
            // Captions are a new array of nulls, so each stored caption depends on how
            // StringsLookEqual compares the tag name with null. The timestamp gate inside means
            // older totals do not replace newer descriptions.
            UpdateColumnDescriptions(nodeId, MtrDataType.Totals, latest.ToArray(), new string[latest.Count], latest[0].TimeStamp);
        }

        /// <summary>
        /// Searches for a snapshot in the DB records having same hash (HASH and MHASH fields)
        /// </summary>
        /// <param name="meter"></param>
        /// <param name="mtrId"></param>
        /// <param name="mtrDbHash"></param>
        /// <param name="nodeId">is -1 if node does not exist in the DB</param>
        /// <param name="foundDbTimestamp">null if node or snapshot is not found</param>
        public void FindParamsByMHash(Meter meter, string mtrId, string mtrDbHash, 
            out int nodeId, 
            out DateTime? foundDbTimestamp)
        {
           
            // -1 and null are the not-found defaults the doc comment promises; they stay when the
            // node or snapshot is missing.
            nodeId = -1;
            foundDbTimestamp = null;
            string mtrTypeName;
            using (var ef = new PrologContext())
            {
                mtrTypeName = meter.GetType().Name;
                // Looks up the node by meter class name and device id; SingleOrDefault throws if
                // the pair matches more than one node.
                var n = ef.Nodes
                    .AsNoTracking()
                    .SingleOrDefault(x => x.mtrType == mtrTypeName && x.mtrId == mtrId);
                if (n != null)
                {
                    nodeId = n.id;
                }
            }
            
            if (nodeId >= 0)
            {
                var tableName = makeTableName(meter, MtrDataType.Params);
                // Only the first timestamp with this mHash is taken. foundDbTimestamp is set only
                // when the provider returns a DateTime; any other result leaves it null.
                var hashCmd =
                    new SQLiteCommand(
                        "SELECT DISTINCT tm FROM " + tableName + " WHERE nodeId=@nid AND [mHash]=@mhash LIMIT 1",
                        dbConnection);
                hashCmd.Parameters.AddWithValue("@nid", nodeId);
                hashCmd.Parameters.AddWithValue("@mhash", mtrDbHash);
                var tVal = hashCmd.ExecuteScalar();
                if (tVal is DateTime)
                    foundDbTimestamp = (DateTime) tVal;
            }
        }

        /// <summary>
        /// добавляем данные в БД из интервальных архивов: часовых и суточных
        /// </summary>
        /// <param name="nodeId"></param>
        /// <param name="iar"></param>
        /// <param name="flags"></param>
        /// <param name="meter"></param>
        public void InsertIntervalArchive(Meter meter, int nodeId, IntervalArchive iar, InsertFlags flags)
        {
            // Whole insert runs under dbsLock. Rows are prepared with PrepareIntervalData,
            // captions are refreshed from the archive's field list, and rows are then inserted one
            // by one into the table named by the prepared DataTable. The retry loop makes at most
            // two attempts: raw values first and, after a SQLiteException, values cleaned by
            // ValidateRealsInRow. A second failure is rethrown.
            lock (dbsLock)
            {
                if (iar == null)
                    return;

                var dt = PrepareIntervalData(meter, nodeId, iar);
                // Max over column 0 of the source table; on an empty table it returns null, and
                // the caption refresh is skipped.
                var lastRecordTm = iar.Table.AsEnumerable().Max(x => x[0]);
                if (lastRecordTm != null)
                {
                    var tags = iar.Fields.Where(x => x != null).ToArray();
                    var colDescriptions = tags.Select(x => x.Caption).ToArray();
                    var timestamp = (DateTime)lastRecordTm;
                    UpdateColumnDescriptions(nodeId, MtrDataType.FromMeterArchiveType(iar.ArchiveType), tags, colDescriptions, timestamp);
                }
                // Captions are updated even when no data rows result, for example an archive with
                // only a header.
                if (dt.Rows.Count == 0)
                    return;

                var calculatedDataWasTrimmed = false;
                SQLiteTransaction tr;
                while (true)
                {
                    // Each attempt opens its own transaction, so a failed attempt rolls back the
                    // range delete as well and the old rows come back.
                    tr = dbConnection.BeginTransaction(IsolationLevel.Serializable);
                    if (flags.HasFlag(InsertFlags.DeleteExistingRecords))
                    {
                        deleteIntersectingArchiveData(tr, dt);
                    }
                    try
                    {
                        var fieldMarks = new StringBuilder();
                        // The statement is "INSERT INTO [table] VALUES (@p0, @p1, ...)" with one
                        // parameter per container column. It depends on the DataTable having the
                        // table's own column order, which GetArchiveContainer guarantees because
                        // it reads that order with SELECT *.
                        var bcpCmd = new SQLiteCommand("", dbConnection, tr);
                        fieldMarks.AppendFormat("INSERT INTO [{0}] VALUES (", dt.TableName);
                        object empty = null;
                        for (int i = 0; i < dt.Columns.Count; i++)
                        {
                            var p = string.Format("@p{0}", i);
                            fieldMarks.Append(p + ",");
                            // byte[] columns get an explicit Binary parameter with size -1; other
                            // parameters start as null values and get their type from the assigned
                            // values.
                            if (dt.Columns[i].DataType == typeof (byte[]))
                            {
                                bcpCmd.Parameters.Add(p, DbType.Binary, -1);
                                continue;
                            }
                            bcpCmd.Parameters.AddWithValue(p, empty);
                        }

                        fieldMarks.Remove(fieldMarks.Length - 1, 1);
                        fieldMarks.Append(")");
                        bcpCmd.CommandText = fieldMarks.ToString();
                        foreach (DataRow dr in dt.Rows)
                        {
                            // Only the retry pass cleans NaN, infinite and tiny reals, so the
                            // first pass writes values unchanged.
                            if (calculatedDataWasTrimmed)
                                ValidateRealsInRow(dr);

                            for (int i = 0; i < bcpCmd.Parameters.Count; i++)
                            {
                                bcpCmd.Parameters[i].Value = dr[i];
                            }

                            bcpCmd.ExecuteNonQuery();
                        }

                        // Leaves the loop with the transaction still open; it is committed after
                        // the loop.
                        break; // successfully completed operation
                    }
                    catch (SQLiteException insEx)
                    {
                        Console.WriteLine(insEx.Message);
                        tr.Rollback();
                        flags &= ~(InsertFlags.BulkInsert); // disable bulk insert to report exceptions at row level
                        if (calculatedDataWasTrimmed) // cannot write clean calculated data either, so throw exception
                            throw;
                        // Marks that the next pass must clean values; if that pass also fails, the
                        // check above rethrows.
                        calculatedDataWasTrimmed = true;
                    }
                }
                // Commit happens only after a successful pass, inside dbsLock.
                tr.Commit();
            }
        }

        /// <summary>
        /// Copies service records into an in-memory "Events" table, normalizes timestamps and
        /// indexes with prepareServiceRecords, then inserts every row into Events in one
        /// transaction. With DeleteExistingRecords, stored events of this node and archive code in
        /// the batch's time range are deleted first. Null or empty archives return without touching
        /// the database.
        /// </summary>
        public void InsertServiceArchive(int nodeId, ServiceArchive svcArchive, InsertFlags flags)
        {
            if (svcArchive == null || svcArchive.Records.Count == 0)
                return;

            var svcTable = new DataTable("Events");
            svcTable.Columns.Add("nodeId", typeof (int));
            svcTable.Columns.Add("ar", typeof (byte));
            svcTable.Columns.Add("tm", typeof (DateTime));
            svcTable.Columns.Add("idx", typeof (short));
            svcTable.Columns.Add("event", typeof (string));
            svcTable.Columns.Add("info", typeof(string));
            svcTable.BeginLoadData();
            var arCode = MtrDataType.FromMeterArchiveType(svcArchive.ArchiveType).Code;
            // One object array is reused for every record; DataRowCollection.Add copies the values
            // into a new row, so reuse does not alias rows.
            var row = new object[6];
            row[0] = nodeId;
            row[1] = arCode;
            foreach (ServiceRecord r in svcArchive.Records)
            {
                row[2] = r.tm;
                // idx is a placeholder; prepareServiceRecords assigns the real sequence number per
                // second.
                row[3] = 0;
                row[4] = r.@event;
                row[5] = r.description;
                svcTable.Rows.Add(row);
            }

            prepareServiceRecords(svcTable);
            svcTable.EndLoadData();
            var tr = dbConnection.BeginTransaction();

            if (flags.HasFlag(InsertFlags.DeleteExistingRecords))
            {
                deleteIntersectingArchiveData(tr, svcTable);
            }

            // Parameters 0 and 1 are fixed per call; the loop fills parameters 2..5 from table
            // columns 2..5 (tm, idx, event, info), so both orders must match.
            var bcpCmd = new SQLiteCommand("INSERT INTO Events VALUES (@nid,@ar,@tm,@idx,@evt,@info);", dbConnection, tr);
            bcpCmd.Parameters.AddWithValue("@nid", nodeId);
            bcpCmd.Parameters.AddWithValue("@ar", arCode);
            bcpCmd.Parameters.Add("@tm", DbType.DateTime);
            bcpCmd.Parameters.Add("@idx", DbType.Int16);
            bcpCmd.Parameters.Add("@evt", DbType.String);
            bcpCmd.Parameters.Add("@info", DbType.String);
            // dbsLock covers only the insert loop and commit; the transaction and the optional
            // range delete start before it.
            lock (dbsLock)
            {
                try
                {
                    foreach (DataRow dr in svcTable.Rows)
                    {
                        for (int i = 2; i < bcpCmd.Parameters.Count; i++)
                        {
                            bcpCmd.Parameters[i].Value = dr[i];
                        }

                        bcpCmd.ExecuteNonQuery();
                    }
                }
                catch (Exception)
                {
                    tr.Rollback();
                    throw;
                }

                tr.Commit();
            }
        }

        /// <summary>
        /// Walks rows in tm order, cuts each timestamp down to whole seconds and numbers events
        /// sharing the same second 0, 1, 2... Example: 10:00:00.200, 10:00:00.700 and 10:00:01.100
        /// become (10:00:00, 0), (10:00:00, 1) and (10:00:01, 0). The idx value keeps such events
        /// distinct within one second. Event text longer than Event.MAX_LENGTH is cut to that
        /// length.
        /// </summary>
        private void prepareServiceRecords(DataTable svcTable)
        {
            svcTable.DefaultView.Sort = "tm";
            DateTime prev = DateTime.MinValue;
            int i = 0;
            var tmCol = svcTable.Columns["tm"];
            var idxCol = svcTable.Columns["idx"];
            var eventCol = svcTable.Columns["event"];
            foreach (DataRowView dr in svcTable.DefaultView)
            {
                DateTime cur = (DateTime)dr.Row[tmCol];
                cur = cur.AddMilliseconds(-cur.Millisecond);
                if (cur == prev)
                    i++;
                else
                {
                    prev = cur;
                    i = 0;
                }

                dr.Row[tmCol] = cur;
                dr.Row[idxCol] = i;
                string eventMessage = Convert.ToString(dr.Row[eventCol]);
                if (eventMessage.Length > Event.MAX_LENGTH)
                {
                    dr.Row[eventCol] = eventMessage.Substring(0, Event.MAX_LENGTH);
                }
            }

            // AcceptChanges marks every row Unchanged after the edits; rows are then read directly
            // by the insert loop.
            svcTable.AcceptChanges();
        }

        /// <summary>
        /// выбираем присутствующие в таблицах баз данных интервалы в указанном диапазоне
        /// </summary>        
        public List<DateTime> SelectIntervalDataTimestamps(Node node, MtrDataType archiveType, DateTime startTime, DateTime endTime)
        {
            // Clamps both bounds to years 2000..2100, then returns the stored timestamps in
            // (start, end] in ascending order for one node and archive code. The archive code is
            // needed because non-E meters keep several interval archives in one table.
            LimitDate(ref startTime);
            LimitDate(ref endTime);
            if (node == null)
                throw new ArgumentNullException();

            // node.Meter picks the table, so the node's meter type must have storage created for
            // this archive type.
            var tableName = makeTableName(node.Meter, archiveType);

            StringBuilder fields = new StringBuilder();
            fields.Append("tm");
            var queryBuilder = new StringBuilder("SELECT {0} FROM {1} WHERE nodeId=@nid AND ar=@artype AND tm>@start AND tm<=@end ");
            queryBuilder.Append("ORDER BY tm");

            var cmd = new SQLiteCommand(String.Format(queryBuilder.ToString(), fields.ToString(), tableName), dbConnection);
            cmd.Parameters.AddWithValue("@nid", node.id);
            cmd.Parameters.AddWithValue("@artype", archiveType.Code);
            cmd.Parameters.AddWithValue("@start", startTime);
            cmd.Parameters.AddWithValue("@end", endTime);

            List<DateTime> rt = new List<DateTime>();
            lock (dbsLock)
            {
                var rd = cmd.ExecuteReader();
                // The cast needs tm to come back as DateTime, which depends on the column's
                // declared datetime type.
                while (rd.Read())
                    rt.Add((DateTime)rd[0]);
                rd.Close();
            }
            return rt;
        }

        #region select data

        private HashSet<string> getFields(string tableName)
        {
            var cmd = new SQLiteCommand(
                String.Format("SELECT name FROM sys.columns WHERE object_id=OBJECT_ID('{0}')", tableName), dbConnection);
            var rd = cmd.ExecuteReader();
            var hs = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            while (rd.Read())
            {
                hs.Add(rd[0].ToString());
            }

            rd.Close();
            return hs;
        }

        /// <summary>
        /// создает записи с пустыми значениями для моментов времени внутри интервала, для которых записей НЕ существует    
        /// </summary>
        /// <param name="data"></param>
        /// <param name="archiveType"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        public void IntervalDataSetTimeline(DataTable data, ArchiveType archiveType, DateTime startTime, DateTime endTime)
        {
            // Adds rows holding only a timestamp for missing slots, walking backward from endTime
            // while iter > startTime. Hour archives step one hour and look for a row at exactly
            // that time. Day archives look for any row in (iter - 1 day, iter]: if none exists a
            // row at iter is added, and otherwise that row's hour is kept so that later daily
            // slots follow the same hour. Other archive types stop at once. MinValue and MaxValue
            // bounds throw.
            DateTime tStart = startTime, tEnd = endTime;
            if (tStart == DateTime.MinValue || tEnd == DateTime.MinValue ||
                tStart == DateTime.MaxValue || tEnd == DateTime.MaxValue)
                throw new ArgumentException();
            var times = data.Columns["tm"];
            data.BeginLoadData();
            // Initial daily slot hour: the end time's hour, or the hour of the table's last row
            // when there is one.
            var lastTimelen = tEnd.Hour;
            if (data.Rows.Count > 0)
            {
                lastTimelen = ((DateTime)data.Rows[data.Rows.Count - 1][times]).Hour;
            }

            var iter = tEnd;
            while (iter > tStart)
            {
                if (archiveType == Galsanor.Meters.ArchiveType.Day)
                {
                    // The filter uses the DataTable expression #date# syntax, formatted with
                    // invariant culture so the expression parser reads the dates.
                    var rows = data.Select(String.Format(CultureInfo.InvariantCulture, "tm>#{0}# AND tm<=#{1}#", iter.AddDays(-1), iter));
                    // LoadDataRow fills only the first column, which is tm after
                    // SelectIntervalData removed nodeId and ar; SetAdded makes the generated row
                    // appear as a new row.
                    if (rows.Length == 0)
                        data.LoadDataRow(new object[] { iter }, true).SetAdded();
                    else
                        lastTimelen = ((DateTime)rows[0]["tm"]).Hour;
                    // Example: iter on day D at 09:00 with an existing row on day D at 00:00 sets
                    // lastTimelen to 0, so the next iter is day D-1 at 00:00 and the next window
                    // is (D-2 00:00, D-1 00:00].
                    iter = new DateTime(iter.Year, iter.Month, iter.Day, lastTimelen, 0, 0).AddDays(-1);
                }
                else if (archiveType == Galsanor.Meters.ArchiveType.Hour)
                {
                    if (data.Select(String.Format(CultureInfo.InvariantCulture, "tm=#{0}#", iter)).Length == 0)
                        data.LoadDataRow(new object[] { iter }, true).SetAdded();
                    iter = iter.AddHours(-1);
                }
                else
                    break; // no slot step for other archive types
            }

            data.EndLoadData();
        }

        /// <summary>
        /// Example: year 1999 becomes 2000-01-01 and year 2101 becomes 2100-01-01; any date in year
        /// 2100 is kept since only years above 2100 are clamped.
        /// </summary>
        private void LimitDate(ref DateTime dt)
        {
            if (dt.Year < 2000)
                dt = new DateTime(2000, 1, 1);
            if (dt.Year > 2100)
                dt = new DateTime(2100, 1, 1);
        }

        

        /// <summary>
        /// Adds the meter's DbField and a caption equal to its FieldName to every DataTable column
        /// whose name matches one of the meter's known columns for this data type.
        /// ExtendedProperties.Add throws if a key is already present, so this must run only once
        /// per column. A meter listing the same FieldName twice makes the dictionary Add throw.
        /// </summary>
        private void setStaticFieldInfo(DataTable data, MtrDataType dataType, Meter mtr)
        {
            var knownColumns = new Dictionary<string, DbField>();
            foreach (DbField df in mtr.GetColumns(dataType))
                knownColumns.Add(df.FieldName, df);
            foreach (DataColumn c in data.Columns)
            {
                DbField df;
                if (knownColumns.TryGetValue(c.ColumnName, out df))
                {
                    c.ExtendedProperties.Add(EXP_DBFIELD, df);
                    c.ExtendedProperties.Add(EXP_CAPTION, df.FieldName);
                }
            }
        }

        /// <summary>
        /// Overrides captions with those stored in Columns by UpdateColumnDescriptions and adds the
        /// stored unit, matching by field name. A caption stored as NULL (same as the tag name)
        /// replaces the static caption with null.
        /// </summary>
        private void setDynamicFieldInfo(DataTable data, MtrDataType archiveType, int nodeId)
        {
            using (var ef = new PrologContext())
            {

                var storedColumns =
                    ef.Columns
                    .AsNoTracking()
                    .Where(x => x.nodeId == nodeId && x.ar == archiveType.Code).ToList();
                foreach (DataColumn dc in data.Columns)
                {
                    Column sqlCol = storedColumns.FirstOrDefault(x => x.fieldName == dc.ColumnName);
                    if (sqlCol != null)
                    {
                        dc.ExtendedProperties[EXP_CAPTION] = sqlCol.caption;
                        dc.ExtendedProperties.Add(EXP_EU, sqlCol.eu);
                    }
                }
            }
        }

        /// <summary>
        /// выбираем интервальные данные
        /// </summary>
        /// <returns></returns>
        public DataTable SelectIntervalData(Meter meter, int nodeId, MtrDataType archiveType, DateTime startTime, DateTime endTime)
        {
            // Reads one node's rows for one archive code from the meter's table: an exact tm match
            // when both bounds are equal, otherwise tm in (start, end]. nodeId and ar are dropped,
            // cluster tables are widened to one row per timestamp, tm becomes the primary key, and
            // static, stored and calculated column metadata is attached.
            LimitDate(ref startTime);
            LimitDate(ref endTime);

            var tableName = makeTableName(meter, archiveType);
            var data = new DataTable(meter.GetType() + "_" + nodeId);
            bool isCluster = (meter == Meter.SPE543 || meter == Meter.SPE542) && archiveType.IsIntervalArchive;
            var sc = new StringBuilder();
            sc.AppendFormat("SELECT * FROM {0} WHERE nodeId=@nid AND ar=@artype ", tableName);
            if (startTime == endTime)
                sc.Append("AND tm=@end");
            else
                sc.Append("AND tm>@start AND tm<=@end ");
            sc.Append(" ORDER BY tm");
            // For cluster tables, ordering by tm and then ci keeps the blocks of one timestamp
            // adjacent, which expandClusteredData needs to merge them into one row.
            if (isCluster)
                sc.Append(",ci");
            var cmd = new SQLiteCommand(sc.ToString(), dbConnection);

            cmd.Parameters.AddWithValue("@nid", nodeId);
            cmd.Parameters.AddWithValue("@artype", archiveType.Code);
            cmd.Parameters.AddWithValue("@start", startTime);
            cmd.Parameters.AddWithValue("@end", endTime);
            
            lock (dbsLock)
            {
                var sda = new SQLiteDataAdapter(cmd);
                sda.Fill(data);

            }
            // With nodeId and ar removed, tm is column 0 and, in cluster tables, ci is column 1;
            // later code relies on these positions.
            data.Columns.Remove("nodeId");
            data.Columns.Remove("ar");
            if (data.Columns.Contains("ci"))
            {
                data = expandClusteredData(meter, archiveType, data);
            }

            // Setting tm as the primary key throws if two rows share a timestamp, so non-cluster
            // tables must have one row per tm for the node and archive code.
            data.PrimaryKey = new[] { data.Columns["tm"] };
            data.DefaultView.Sort = "tm";
            setStaticFieldInfo(data, archiveType, meter);
            setDynamicFieldInfo(data, archiveType, nodeId);
            // Calculated columns are added for Galsanor4L interval archives only.
            if (meter is Galsanor4L && archiveType.IsIntervalArchive)
                AppendCalculatedColumns((Galsanor4L) meter, archiveType, data);
            return data;
        }
        
        /// <summary>
        /// Adds an expression column for each calculated field of a Galsanor4L meter right after
        /// the column named in insertAfter, and throws if that column is absent. The anchor index
        /// is looked up when each field is added, so a later field can be anchored to a calculated
        /// column added before it. DataTable computes the values from each expression.
        /// </summary>
        public static void AppendCalculatedColumns(Galsanor4L mtr4L, MtrDataType archiveType, DataTable table)
        {
            if (!archiveType.IsIntervalArchive)
                return;
            var calculatedFields = mtr4L.GetCalculatedFields();
            foreach (var calcField in calculatedFields)
            {
                var insertAfterIndex = table.Columns.IndexOf(calcField.insertAfter);
                if (insertAfterIndex < 0)
                    throw new Exception("cant insert calculated field");
                var calculatedDbField = new CalculatedDbField(calcField);
                var newCol = table.Columns.Add(calculatedDbField.FieldName, calcField.ElementType, calcField.expression);
                newCol.ExtendedProperties.Add(EXP_DBFIELD, calculatedDbField);
                newCol.ExtendedProperties.Add(EXP_EU, calculatedDbField.EU);
                newCol.SetOrdinal(insertAfterIndex + 1);
            }
        }

        /// <summary>
        /// Turns cluster rows (tm, ci, 16 channel blocks, 4 group blocks) into one wide row per
        /// timestamp: tm, then MaxChannels × channel fields, then MaxGroups × group fields, named
        /// "&lt;Name&gt; &lt;Prefix&gt;NN". Rows with equal tm merge into one row. Block ci is
        /// copied from offset 2 to 1 + ci × F × 16 for channels, and to 1 + (MaxChannels/16) × F ×
        /// 16 + ci × G × 4 for groups, where F and G are the field counts.
        /// </summary>
        private DataTable expandClusteredData(Meter m, MtrDataType archiveType, DataTable data)
        {
            var newDt = new DataTable(data.TableName);
            var tmCol = newDt.Columns.Add("tm", typeof(DateTime));
            newDt.BeginLoadData();
            var intvFieldDefs = m.ArchiveFields
                .Where(x => x.ArchiveType == archiveType.MtrArchiveType &&
                    x.ChannelDef.Kind == ChannelKind.Channel)
                .ToArray();
            var x6IntvFieldDefs = m.ArchiveFields
                .Where(x => x.ArchiveType == archiveType.MtrArchiveType &&
                    x.ChannelDef.Kind == ChannelKind.Group)
                .ToArray();
            // Number of 16-channel blocks, used to skip past all channel columns before the group
            // columns start. The offsets fit when MaxChannels is a multiple of 16 and MaxGroups
            // gives 4 groups per block.
            var maxGroupIdx = (m.MaxChannels / 16);
            for (int chIdx = 1; chIdx <= m.MaxChannels; chIdx++)
            {
                foreach (var fd in intvFieldDefs)
                {
                    string tagName = fd.Name + " " + fd.ChannelDef.Prefix + chIdx.ToString("00");
                    newDt.Columns.Add(tagName, fd.ElementType);
                }

            }
            //  x6
            for (int chIdx = 1; chIdx <= m.MaxGroups; chIdx++)
            {
                foreach (var fd in x6IntvFieldDefs)
                {
                    string tagName = fd.Name + " " + fd.ChannelDef.Prefix + chIdx.ToString("00");
                    newDt.Columns.Add(tagName, fd.ElementType);
                }
            }
            DataRow newRow = null;
            foreach (DataRow row in data.Rows)
            {
                DateTime curTime = (DateTime)row["tm"];
                DateTime rowTime = (newRow == null ? DateTime.MinValue : (DateTime)newRow["tm"]);
                // A new timestamp closes the current row; the first source row compares against
                // MinValue and so always starts a row.
                if (curTime != rowTime)
                {
                    newRow?.EndEdit();
                    newRow = null;
                }
                if (newRow == null)
                {
                    newRow = newDt.NewRow();
                    newDt.Rows.Add(newRow);
                    newRow.BeginEdit();
                    newRow["tm"] = row["tm"];
                }
                var channelPos = Convert.ToInt32(row["ci"]);
                int srcOffset = 2;
                // Example with F = 2, G = 1 and MaxChannels 32: block ci=1 channel values go to
                // columns 33..64, and its group values go to 1 + 2 × 32 + 4 = 69..72.
                int dstOffset = 1 + channelPos * (intvFieldDefs.Length * 16);
                for (int i = 0; i < intvFieldDefs.Length * 16; i++)
                {
                    newRow[dstOffset + i] = row[srcOffset + i];
                }

                 //x6
                srcOffset += intvFieldDefs.Length * 16;
                dstOffset = 1 + maxGroupIdx * (intvFieldDefs.Length * 16) + channelPos * (x6IntvFieldDefs.Length * 4);
                for (int i = 0; i < x6IntvFieldDefs.Length * 4; i++)
                {
                    newRow[dstOffset + i] = row[srcOffset + i];
                }
            }

            newRow?.EndEdit();
            // tm is unique here because merging leaves one row per timestamp.
            newDt.PrimaryKey = new[] { tmCol };
            newDt.EndLoadData();
            return newDt;
        }

        #endregion

        #region Syntesis

        /// <summary>
        /// Case-insensitive map from standard variable names to the way their values are
        /// summarized. Static and filled lazily on first use.
        /// </summary>
        private static Dictionary<string, SummaryType> summaryDict =
            new Dictionary<string, SummaryType>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Names not in the table return default(SummaryType), because TryGetValue overwrites rt on
        /// a miss.
        /// </summary>
        public SummaryType GetSummaryTypeForColumn(string stdVar)
        {
            setSummaryType();
            SummaryType rt = SummaryType.None;
            summaryDict.TryGetValue(stdVar, out rt);
            return rt;
        }

        void setSummaryType()
        {
            // A non-empty dictionary means it is already filled; the fill runs once per process.
            if (summaryDict.Count > 0) return;
            summaryDict.Add("NS", SummaryType.NsUintOr);
            summaryDict.Add("SP", SummaryType.Last);
            summaryDict.Add("tnv", SummaryType.Avg);
            summaryDict.Add("thv", SummaryType.Avg);
            summaryDict.Add("Phv", SummaryType.Avg);
            summaryDict.Add("Pb", SummaryType.Avg);
            summaryDict.Add("Ti", SummaryType.Sum);
            summaryDict.Add("To", SummaryType.Sum);
            summaryDict.Add("Tk", SummaryType.Sum);
            summaryDict.Add("P", SummaryType.Avg);
            summaryDict.Add("t", SummaryType.Avg);
            summaryDict.Add("dt", SummaryType.Avg);
            summaryDict.Add("G", SummaryType.Avg);
            summaryDict.Add("D1", SummaryType.Avg);
            summaryDict.Add("D2", SummaryType.Avg);
            summaryDict.Add("D3", SummaryType.Avg);
            summaryDict.Add("V", SummaryType.Sum);
            summaryDict.Add("M", SummaryType.Sum);
            summaryDict.Add("W", SummaryType.Sum);
            summaryDict.Add("dM", SummaryType.Sum);
            summaryDict.Add("dW", SummaryType.Sum);
            summaryDict.Add("Qg", SummaryType.Sum);
        }

        #endregion

        #region Events

        /// <summary>
        /// Returns one node's events with tm in (start, end]; MinValue and MaxValue leave that side
        /// unbounded. The default view sorts by tm and then idx, which keeps events within one
        /// second in their recorded order.
        /// </summary>
        public DataTable SelectEvents(int meterID, DateTime startTime, DateTime endTime)
        {
            lock (dbsLock)
            {
                SQLiteCommand cmd = new SQLiteCommand("", dbConnection);

                string qt = @"SELECT tm, idx, ar, event, info FROM Events WHERE nodeId=@nid";
                cmd.Parameters.AddWithValue("@nid", meterID);
                if (startTime != DateTime.MinValue)
                {
                    qt += " AND tm>@start";
                    cmd.Parameters.AddWithValue("@start", startTime);
                }

                if (endTime != DateTime.MaxValue)
                {
                    qt += " AND tm<=@end";
                    cmd.Parameters.AddWithValue("@end", endTime);
                }

                cmd.CommandText = qt;
                var result = new DataTable();
                var sda = new SQLiteDataAdapter(cmd);
                sda.Fill(result);
                result.TableName = "Events";
                result.DefaultView.Sort = "tm, idx";
                return result;
            }
        }
        #endregion

        #region Bulletins

        /// <summary>
        /// MergeClones is the only member and is zero, so a default InsertParamsOptions value
        /// selects the merge path in InsertParamsSnapshot.
        /// </summary>
        [Flags]
        public enum InsertParamsOptions
        {
            /// <summary>
            /// удалять дата-снепшоты с теми же хеш-значениями (данные дубируются)
            /// </summary>
            MergeClones = 0
        }

        /// <summary>
        /// All snapshots are written in one transaction that is committed after the loop; the
        /// transaction is passed down to every command.
        /// </summary>
        public void InsertParamsSnapshots(int nodeId, MtrParamsSnapshotList bds, InsertParamsOptions opts)
        {
            var trs = dbConnection.BeginTransaction();
            foreach(var bd in bds)
                InsertParamsSnapshot(nodeId, bd, opts, trs);

            trs.Commit();
        }

        /// <summary>
        /// With MergeClones, looks for a stored snapshot of the node with the same content hash in
        /// a seven-day window around the timestamp. On a match the snapshot is not inserted: an
        /// older match is moved to the new timestamp, a newer or equal one is kept. Otherwise the
        /// snapshot is written with INSERT OR REPLACE, so a row at the same node and time is
        /// overwritten. A null snapshot or negative nodeId throws.
        /// </summary>
        public void InsertParamsSnapshot(int nodeId, MtrParamsSnapshot bd, InsertParamsOptions opts, SQLiteTransaction trs = null)
        {
            if (bd == null || nodeId < 0)
                throw new ArgumentException("incorrect args");

            var tableName = makeTableName(bd.meter, MtrDataType.Params);
            if (opts == InsertParamsOptions.MergeClones)
            {
                var selCmd = new SQLiteCommand("SELECT tm FROM " + tableName + " WHERE nodeId=@nid AND (tm BETWEEN @tst AND @ten) AND hash=@hash",
                    dbConnection, trs);
                selCmd.Parameters.AddWithValue("@nid", nodeId);
                var dbHash = bd.CalcHash();
                selCmd.Parameters.AddWithValue("@hash", dbHash);
                // Window start is midnight of the snapshot's day minus DayOfYear % 7 days, and the
                // end is seven days later; BETWEEN includes both ends. Example: day-of-year 10
                // gives 10 % 7 = 3, so the window runs from midnight three days earlier to seven
                // days after that.
                DateTime startTime = (bd.Timestamp.Date).AddDays(-bd.Timestamp.DayOfYear % 7);
                DateTime endTime = startTime.AddDays(7);
                selCmd.Parameters.AddWithValue("@tst", startTime);
                selCmd.Parameters.AddWithValue("@ten", endTime);
                var reader = selCmd.ExecuteReader();
                while (reader.Read())
                {
                    var dbTime = reader.GetDateTime(0);
                    // Moving rather than inserting keeps one row per content hash in the window,
                    // dated at the newest sighting; the delete first removes any row already at
                    // the new time so the UPDATE cannot hit the (nodeId, tm) key.
                    if (dbTime < bd.Timestamp)
                    {
                        var updCmd = new SQLiteCommand(String.Format(
                            "DELETE FROM {0} WHERE nodeId=@nid AND tm=@newtm; " +
                            "UPDATE {0} SET tm=@newtm WHERE nodeId=@nid AND tm=@tm", tableName),
                            dbConnection, trs);
                        updCmd.Parameters.AddWithValue("@nid", nodeId);
                        updCmd.Parameters.AddWithValue("@tm", dbTime);
                        updCmd.Parameters.AddWithValue("@newtm", bd.Timestamp);
                        updCmd.ExecuteNonQuery();
                    }
                    // Only the first matching row is looked at; the method returns after it
                    // whether or not it was moved.
                    reader.Close();
                    return;
                }
                reader.Close();
            }

            var c = new SQLiteCommand("", dbConnection, trs);
            // Positional insert: nodeId, tm, hash and mHash, then one value per snapshot field in
            // bd's order, which has to match the Params table's column order.
            var sb = new StringBuilder("INSERT OR REPLACE INTO " + tableName + " VALUES(@nodeId, @tm, @hash, @mHash, ");
            c.Parameters.AddWithValue("@nodeId", nodeId);
            c.Parameters.AddWithValue("@tm", bd.Timestamp);
            c.Parameters.AddWithValue("@hash", bd.CalcHash());
            c.Parameters.AddWithValue("@mHash", bd.MHash);
            var allBdFields = bd.ToArray();
            for (int i = 0; i < allBdFields.Length; i++)
            {
                var pname = "@p" + i;
                sb.AppendFormat(pname + ",");
                var valEu = MtrParamsSnapshot.CombineValEU(allBdFields[i]);
                // Each field is stored as text combining value and unit; an empty combination is
                // stored as NULL.
                c.Parameters.AddWithValue(pname, !String.IsNullOrEmpty(valEu) ? valEu : (object)DBNull.Value);
            }

            sb.Remove(sb.Length -1, 1);
            sb.Append(") ");
            c.CommandText = sb.ToString();
            c.ExecuteNonQuery();

        }

        /// <summary>
        /// Reads one node's snapshots with tm in [start, end] in time order; MinValue and MaxValue
        /// leave that side open. The nodeId and hash columns are dropped before each row becomes a
        /// MtrParamsSnapshot; mHash is kept and gets a display caption for Galsanor4 meters that
        /// support a params checksum. InsertMeterData passes the same time as both bounds to get an
        /// exact match.
        /// </summary>
        public MtrParamsSnapshotList SelectParamSnapshots(Meter meter, int nodeId, DateTime startTime, DateTime endTime)
        {
            if (meter == null)
                throw new ArgumentException("'meter' arg cannot be null");
            var tableName = makeTableName(meter, MtrDataType.Params);
            var c = new SQLiteCommand("SELECT * FROM " + tableName + " WHERE nodeId=@nodeId", dbConnection);
            c.Parameters.AddWithValue("@nodeId", nodeId);
            if (startTime != DateTime.MinValue)
            {
                c.CommandText += " AND tm>=@stm";
                c.Parameters.AddWithValue("@stm", startTime);
            }
            if (endTime != DateTime.MaxValue)
            {
                c.CommandText += " AND tm<=@etm";
                c.Parameters.AddWithValue("@etm", endTime);
            }
            c.CommandText += " ORDER BY tm";
            MtrParamsSnapshotList rt = new MtrParamsSnapshotList(meter);

            var dt = new DataTable();
            using (var da = new SQLiteDataAdapter(c))
            {
                da.Fill(dt);
            }
            // The tm key is set before columns are removed; a duplicate tm in the result makes
            // this assignment throw.
            dt.PrimaryKey = new DataColumn[] {dt.Columns["tm"]};
            dt.Columns.Remove("nodeId");
            dt.Columns.Remove("hash");
            var idxMHash = dt.Columns.IndexOf("mHash");
            if (idxMHash >= 0)
            {
                var mHashCol = dt.Columns[idxMHash];
                if (meter is Galsanor4 && meter.SupportsParamsDbChecksum)
                    mHashCol.Caption = "КСБД";
            }

            foreach (DataRow dr in dt.Rows)
            {
                rt.Add(new MtrParamsSnapshot(meter, dr));
            }

            return rt;
        }

        /// <summary>
        /// Orders tags by channel number, then Ordinal, then Index when both tags have one.
        /// Example: channel 1 sorts before channel 2 whatever the ordinals; equal channel and
        /// ordinal with indexes 3 and 1 put the second tag first. A tag without Index compares
        /// equal at that step.
        /// </summary>
        private int paramTagsSorter(DataTag x, DataTag y)
        {
            if (x.Channel.No != y.Channel.No)
                return x.Channel.No - y.Channel.No;
            if(x.Ordinal != y.Ordinal)
                return x.Ordinal - y.Ordinal;
            if (x.Index != null)
            {
                if (y.Index != null)
                    return x.Index.Value - y.Index.Value;
            }
            return 0;
        }

        #endregion

        #region Clients
        /// <summary>
        /// регистрирует клиента управления АРМ
        /// </summary>
        /// <param name="clientName"></param>
        public void RegisterClient(string clientName)
        {
            // Inserts a client with the trimmed name under dbsLock. ExecuteScalar is used, but
            // nothing is read from its result.
            lock (dbsLock)
            {
                var cmd = new SQLiteCommand("INSERT INTO Client (cName) VALUES (@cltName)", dbConnection);
                cmd.Parameters.AddWithValue("@cltName", clientName.Trim());
                cmd.ExecuteScalar();
            }
        }

        /// <summary>
        /// Loads one client row by id and, when exactly one row is found, its custom properties for
        /// entity "client". userProps stays null when no client matches.
        /// </summary>
        public DataTable GetClientInfo(int clientId, out Dictionary<string, string> userProps)
        {
            userProps = null;
            var clientTable = 
            selectUniqueRow("SELECT * from Client WHERE id=@clid",
            new[] {  new SQLiteParameter("@clid", clientId) }
            );
            clientTable.TableName = "ClientInfo";
            if (clientTable.Rows.Count == 1)
            {
                userProps = GetCustomProps("client", (int)clientTable.Rows[0]["id"]);
            }

            return clientTable;
        }
        
        /// <summary>
        /// Same as GetClientInfo but matched by name; more than one client with the name makes
        /// selectUniqueRow throw.
        /// </summary>
        public DataTable GetClientInfoByName(string clientName, out Dictionary<string, string> userProps)
        {
            userProps = null;
            var clientTable =
                    selectUniqueRow("SELECT * from Client WHERE name=@name",
                    new[] {  new SQLiteParameter("@name", clientName) }
                    );
            clientTable.TableName = "ClientInfo";
            if (clientTable.Rows.Count == 1)
            {
                userProps = GetCustomProps("client", (int)clientTable.Rows[0]["id"]);
            }

            return clientTable;
        }

        

        /// <summary>
        /// выборка информации о клиентах
        /// </summary>
        /// <returns></returns>
        public DataTable SelectClients()
        {
            // The id primary key lets callers use Rows.Find on the returned table.
            lock (dbsLock)
            {
                var sda = new SQLiteDataAdapter("SELECT * FROM Client", dbConnection);
                var dt = new DataTable();
                dt.TableName = "Client";
                sda.Fill(dt);
                dt.PrimaryKey = new DataColumn[] { dt.Columns["id"] };
                return dt;
            }
        }

        /// <summary>
        /// выборка информации об узлах и их пользовательских свойствах
        /// </summary>
        /// <returns></returns>
        public DataTable SelectNodes()
        {
            // Inner join with meterType, so nodes without a matching meter type are left out;
            // client name and bus details come from left joins and can be null. Then one column
            // per node property definition is added, named with the "u_" prefix and captioned with
            // the bare name, and filled from NodeProperty.
            var sda = new SQLiteDataAdapter(@"SELECT Node.*, Client.Name clientName, Bus.connType, Bus.address FROM node JOIN meterType ON node.type=meterType.type LEFT JOIN Client ON Node.clientId=Client.Id LEFT JOIN BUS on Node.BusId=Bus.id", dbConnection);
            var dt = new DataTable("nodes");
            sda.Fill(dt);
            dt.PrimaryKey = new DataColumn[] { dt.Columns["id"] };

            dt.BeginLoadData();

            var cmd = new SQLiteCommand("SELECT * FROM Properties WHERE objType='node'", dbConnection);
            var rd = cmd.ExecuteReader();

            while (rd.Read())
            {
                var n = rd["name"].ToString();
                // Prefixing keeps user property columns from colliding with system columns of the
                // same name.
                dt.Columns.Add(userPropertyFieldPrefix + n).Caption = n;
            }
            rd.Close();

            lock (dbsLock)
            {
                // Ordering by objId lets the loop find each node's row once and reuse it for all
                // its properties.
                cmd = new SQLiteCommand("SELECT * FROM NodeProperty ORDER BY objId", dbConnection);
                rd = cmd.ExecuteReader();
                DataRow nodeRow = null;
                int lastId = -1;
                while (rd.Read())
                {
                    var objId = (int)rd["objId"];
                    var colName = userPropertyFieldPrefix + rd["name"];
                    var val = rd["value"].ToString();

                    // lastId is updated only when a node row is found, so an objId with no node
                    // row is looked up again for each of its properties and its values are
                    // dropped.
                    if (objId != lastId)
                    {
                        nodeRow = dt.Rows.Find(objId);
                    }

                    // The column name must exist; a NodeProperty name with no definition in
                    // Properties makes the row indexer throw.
                    if (nodeRow != null)
                    {
                        lastId = objId;
                        nodeRow[colName] = val;
                    }
                }

                rd.Close();
            }

            dt.EndLoadData();
            return dt;
        }

        /// <summary>
        /// выборка информации о клиентах
        /// </summary>
        /// <returns></returns>
        public DataTable SelectClientsA()
        {
            var cpd = new HashSet<string>();
            var cmd = new SQLiteCommand("SELECT * FROM Properties WHERE objType='client'", dbConnection);
            lock (dbsLock)
            {
                var rd = cmd.ExecuteReader();
                while (rd.Read())
                {
                    cpd.Add(rd["name"].ToString());
                }

                rd.Close();
            }

            var cpdt = new DataTable("cltProps");
            var sda = new SQLiteDataAdapter(new SQLiteCommand("SELECT objId, name, value FROM ClientProperty WHERE objType='client' ORDER BY objId, name", dbConnection));
            sda.Fill(cpdt);
            cpdt.PrimaryKey = new[] { cpdt.Columns["objId"], cpdt.Columns["name"] };

            sda = new SQLiteDataAdapter(
                new SQLiteCommand("SELECT * FROM Client", dbConnection));

            // The returned table holds the plain Client rows under the name ClientInfo.
            var dt = new DataTable();
            dt.TableName = "ClientInfo";
            sda.Fill(dt);
            return dt;
        }

        /// <summary>
        /// Longer inputs are cut and given a suffix of "_" plus the unpadded Base64 of the 4-byte
        /// string hash, which is 7 characters, so the result is exactly length characters. Example:
        /// a 30-character input with length 20 keeps its first 13 characters plus the suffix.
        /// Shorter inputs are returned as they are.
        /// </summary>
        private string limitLengthUnique(string input, int length)
        {
            if (input.Length > length)
            {
                var suffix = "_" + Convert.ToBase64String(BitConverter.GetBytes(input.GetHashCode())).TrimEnd('=');
                return input.Substring(0, length - suffix.Length) + suffix;
            }

            return input;
        }

        /// <summary>
        /// удаляет запись
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="id"></param>
        private void removeRecordByID(string tableName, int id)
        {
            // Both the table name and the integer id are written into the SQL text; no lock is
            // taken.
            new SQLiteCommand(String.Format("DELETE FROM {0} WHERE id={1}", tableName, id), dbConnection).ExecuteNonQuery();
        }

        
        /// <summary>
        /// удаляет запись прибора
        /// </summary>
        /// <param name="meterId"></param>
        public void DeleteMeter(int meterId)
        {
            // Removes the row with this id from the "meter" table.
            removeRecordByID("meter", meterId);
        }
        #endregion

        /// <summary>
        /// Finds the default client for new nodes by name, case-insensitively, or adds a new one to
        /// the given context without saving it. The caller's SaveChanges stores it together with
        /// the node that references it. More than one client with that name makes SingleOrDefault
        /// throw.
        /// </summary>
        internal Client getNewNodesDefaultClient(PrologContext ef)
        {
            var rt = ef.Clients.SingleOrDefault(
                x => x.name.Equals(Globals.NewNodesCltName, StringComparison.OrdinalIgnoreCase));
            if (rt == null)
            {
                rt = new Client
                {
                    name = Globals.NewNodesCltName,
                    comment = "Группа по умолчанию для автоматически создаваемых узлов"
                };
                ef.Clients.Add(rt);
            }

            return rt;
        }

        /// <summary>
        /// Returns the id of the node for this meter class and device id, creating it if missing. A
        /// new node gets a name unique among all nodes, case-insensitive: nodeName, then
        /// nodeName_1, nodeName_2 and so on, each built from the original name. Example: with "M_7"
        /// and "M_7_1" taken, the node becomes "M_7_2". nodeName returns the name actually used,
        /// and registeredNew tells whether a node was created.
        /// </summary>
        public int RegisterNode(Meter meter, string deviceId, ref string nodeName, out bool registeredNew)
        {
            var mtName = meter.GetType().Name;
            using (var ef = new PrologContext())
            {
                var existingNode = ef.Nodes
                    .AsNoTracking()
                    .SingleOrDefault(x => x.mtrType == mtName && x.mtrId == deviceId);
                if (existingNode == null)
                {
                    // All nodes are loaded into memory for the name check; the loop exits only
                    // when a free name is found.
                    var allNodes = ef.Nodes.ToList();
                    var n = nodeName;
                    for (int i = 1;; i++)
                        if (allNodes.Any(x => x.name.Equals(n, StringComparison.OrdinalIgnoreCase)))
                            n = String.Format("{0}_{1}", nodeName, i);
                        else
                            break;
                    nodeName = n;
                    existingNode = Node.Create(meter);
                    ef.Nodes.Add(existingNode);
                    existingNode.name = nodeName;
                    existingNode.mtrId = deviceId;
                    // The Client navigation property makes Entity Framework insert a new default
                    // client first and set the node's foreign key on SaveChanges. For an unsaved
                    // client the id copied on the next line is still the default.
                    existingNode.Client = getNewNodesDefaultClient(ef);
                    existingNode.clientId = existingNode.Client.id;
                    ef.SaveChanges();
                    registeredNew = true;
                }
                else
                {
                    registeredNew = false;
                    nodeName = existingNode.name;
                }

                return existingNode.id;
            }
        }

        public event Action<int> NodeDataChanged;

        /// <summary>
        /// Main entry point for one reading, run entirely under dbsLock. It registers or finds the
        /// node (default name "&lt;Caption&gt;_&lt;info id&gt;"), updates its info fields, and
        /// writes interval and service archives with range delete. Parameter snapshots are written
        /// with clone merging and totals only for meters without a Control archive. Archive kinds
        /// other than interval and service are ignored. NodeDataChanged is raised last and handler
        /// exceptions are swallowed.
        /// </summary>
        public Node InsertMeterData(MeterData md, out bool newNodeRegistered)
        {
            if (md == null)
                throw new ArgumentException();
            lock (dbsLock)
            {
                var nodeName = string.Format("{0}_{1}", md.meter.Caption, md.info.id);
                using (var ef = new PrologContext())
                {
                    var nodeId = RegisterNode(md.meter, md.info.id, ref nodeName, out newNodeRegistered);
                    // RegisterNode uses its own context, so the node is reloaded here into this
                    // context, which UpdateMeterInfo then saves.
                    var nodeRecord = ef.Nodes.Find(nodeId);
                    UpdateMeterInfo(ef, nodeRecord, md.info);

                    foreach (var kvp in md.archives)
                        if (kvp.Value is IntervalArchive)
                            InsertIntervalArchive(md.meter, nodeRecord.id, (IntervalArchive)kvp.Value, 
                                InsertFlags.DeleteExistingRecords | InsertFlags.BulkInsert);
                        else if (kvp.Value is ServiceArchive)
                            InsertServiceArchive(nodeRecord.id, 
                                (ServiceArchive)kvp.Value, 
                                InsertFlags.DeleteExistingRecords | InsertFlags.BulkInsert);

                    // A bdRef points to a snapshot already stored at refTimestamp; it is loaded
                    // and its fields re-stamped with the device time before the clone-merging
                    // insert below. When no unique stored snapshot is found, md.bd stays as it
                    // came in.
                    if (md.bdRef != null)
                    {
                        var bdRefs = SelectParamSnapshots(nodeRecord.Meter, nodeRecord.id, md.bdRef.refTimestamp, md.bdRef.refTimestamp);
                        if (bdRefs.Count == 1)
                        {
                            md.bd = bdRefs[0];
                            foreach (var f in md.bd)
                                f.TimeStamp = md.bdRef.deviceTime;
                        }
                    }

                    if (md.bd != null) 
                        InsertParamsSnapshot(nodeRecord.id, md.bd, InsertParamsOptions.MergeClones);

                    if (md.totalTags != null)
                    {
                        // Mirrors checkCreateStorage, which creates a Totals table only for meters
                        // without a Control archive.
                        if (md.meter.Archives.Any(x => x.ArchiveType == ArchiveType.Control) == false && // x1
                            md.totalTags.Count > 0)
                        {
                            InsertTotals(nodeRecord.id, new[] { md.totalTags });
                        }
                    }


                    try
                    {
                        NodeDataChanged?.Invoke(nodeRecord.id);
                    }
                    catch { }

                    return nodeRecord;
                }
                
            }
        }

        /// <summary>
        /// Inserts a row with every non-key column bound by name and returns last_insert_rowid()
        /// from the same batch as the new id. Only the final execute runs under dbsLock.
        /// </summary>
        private int InsertRow(string tableName, string keyFieldName, DataRow source)
        {
            var fields = new StringBuilder();
            var values = new StringBuilder();
            var cmd = new SQLiteCommand("", dbConnection);
            foreach (DataColumn column in source.Table.Columns)
            {
                var val = source[column];
                if (!column.ColumnName.Equals(keyFieldName, StringComparison.OrdinalIgnoreCase) && val != null)
                {
                    values.AppendFormat("@{0},", column.ColumnName);
                    fields.AppendFormat("[{0}],", column.ColumnName);
                    cmd.Parameters.AddWithValue("@" + column.ColumnName, val);
                }

            }
            fields.Remove(fields.Length - 1, 1);
            values.Remove(values.Length - 1, 1);
            // A row with no non-key columns leaves empty lists, and the Remove calls above would
            // throw before this point.
            var query = string.Format("INSERT INTO {0} ({1}) VALUES ({2}); SELECT last_insert_rowid();", tableName, fields.ToString(), values.ToString());
            cmd.CommandText = query;


            lock (dbsLock)
            {
                return Convert.ToInt32(cmd.ExecuteScalar());
            }
        }

        /// <summary>
        /// Updates every non-key column of the row identified by keyFieldName. Returns false when
        /// there is nothing to bind and true only when exactly one row changed, so a missing key
        /// also gives false.
        /// </summary>
        private bool UpdateRow(string tableName, string keyFieldName, DataRow source)
        {
            var cmd = new SQLiteCommand("", dbConnection);
            var query = new StringBuilder();
            query.AppendFormat("UPDATE {0} SET ", tableName);
            object primaryKey = null;
            foreach (DataColumn column in source.Table.Columns)
            {
                var val = source[column];
                if (column.ColumnName.Equals(keyFieldName, StringComparison.OrdinalIgnoreCase))
                {
                    primaryKey = val;
                }
                else
                {
                    query.AppendFormat("[{0}]=", column.ColumnName);
                    if (val != null)
                    {
                        query.AppendFormat("@{0},", column.ColumnName);
                        cmd.Parameters.AddWithValue("@" + column.ColumnName, val);
                    }
                    else
                    {
                        query.Append("null,");
                    }
                }
            }

            if (cmd.Parameters.Count == 0)
                return false;
            
            query.Remove(query.Length - 1, 1);
            query.Append(string.Format(" WHERE {0}=@pk ", keyFieldName));
            cmd.Parameters.AddWithValue("@pk", primaryKey);
            cmd.CommandText = query.ToString();

            lock (dbsLock)
            {
                return cmd.ExecuteNonQuery() == 1;
            }
        }

        /// <summary>
        /// A DBNull key means a new row: the insert returns the new id as a boxed int. Otherwise
        /// the update returns a boxed bool. Callers tell the cases apart with "is int".
        /// </summary>
        private object UpsertRow(string tableName, string keyFieldName, DataRow source)
        {
            if (source[keyFieldName] == (DBNull.Value))
                return InsertRow(tableName, keyFieldName, source);
            return UpdateRow(tableName, keyFieldName, source);
        }

        /// <summary>
        /// Saves a one-row node table by insert or update, then replaces the node's custom
        /// properties. Any other row count throws.
        /// </summary>
        public void UpdateNodeInfo(DataTable nodeInfo, Dictionary<string, string> userProps) 
        {
            if (nodeInfo.Rows.Count != 1)
                throw new Exception("UpdateNodeInfo: количество строк <> 1");
            var upserted = UpsertRow("Node", "id", nodeInfo.Rows[0]);
            // A new row's id is the one the insert returned.
            var nodeId = upserted is int ? (int)upserted : (int)nodeInfo.Rows[0]["id"];
            UpdateCustomProperties(nodeId, "node", userProps);
            
        }

        /// <summary>
        /// Joins values with commas, writing "#н/д" for null or empty entries. Example: {1, null,
        /// "x"} gives "1,#н/д,x". A null array returns null and an empty one returns "".
        /// </summary>
        private string objArrayToStr(object[] oa)
        {
            if (oa == null)
                return null;
            var sb = new StringBuilder();
            foreach (var o in oa)
            {
                var s = o == null ? "" : o.ToString();
                if (String.IsNullOrEmpty(s)) s = "#н/д";
                s += ",";
                sb.Append(s);
            }

            if (sb.Length > 0)
                sb.Remove(sb.Length - 1, 1);
            return sb.ToString();
        }

        /// <summary>
        /// Copies meter identity data onto the node and saves it. Empty model or serial strings and
        /// null fields keep the stored values, and mtrNT is only filled when the node has none yet,
        /// so the first value received stays. tm is set to local time on each call. Marking the
        /// entry Modified makes Entity Framework write all of the node's columns.
        /// </summary>
        public void UpdateMeterInfo(PrologContext ef, Node nr, VitalInfo meterInfo)
        {
            lock (dbsLock)
            {
                nr.tm = DateTime.Now;
                if (!String.IsNullOrEmpty(meterInfo.hwRev))
                    nr.mtrModel = meterInfo.hwRev;
                if (!String.IsNullOrEmpty(meterInfo.hwSerial))
                    nr.mtrSerialNo = meterInfo.hwSerial;
                if (meterInfo.nt != null)
                {
                    if (nr.mtrNT == null)
                        nr.mtrNT = meterInfo.nt;
                }
                if (meterInfo.rd != null)
                    nr.mtrRD = meterInfo.rd;
                if (meterInfo.rh != null)
                    nr.mtrRH = meterInfo.rh;
                if (meterInfo.clockDiff != null)
                    nr.ClockDiff = meterInfo.clockDiff;

                ef.Entry(nr).State = System.Data.Entity.EntityState.Modified;
                ef.SaveChanges();

            }
        }

        /// <summary>
        /// Replaces all custom property values of one object in "&lt;entity&gt;Property": delete
        /// every row for the id, then insert each pair, all in one transaction. A null dictionary
        /// leaves the stored values unchanged, while an empty one deletes them all.
        /// </summary>
        public void UpdateCustomProperties(int objID, string entity, Dictionary<string, string> customProps)
        {
            if (customProps == null)
                return;
            var t = dbConnection.BeginTransaction();
            lock (dbsLock)
            {
                try
                {
                    // The entity name is spliced into the table name, so it must be one that has a
                    // matching "<entity>Property" table, such as "node" or "client".
                    var rdel = new SQLiteCommand(String.Format("DELETE FROM {0}Property WHERE objID=@eid", entity), dbConnection, t);
                    rdel.Parameters.AddWithValue("@eid", objID);
                    rdel.ExecuteNonQuery();

                    var ins = new SQLiteCommand(String.Format("INSERT INTO {0}Property(objType, objId, name, value) VALUES(@objType, @eid, @name, @value)", entity), dbConnection, t);
                    ins.Parameters.AddWithValue("@objType", entity);
                    ins.Parameters.AddWithValue("@eid", objID);
                    ins.Parameters.Add("@name", DbType.String);
                    ins.Parameters.Add("@value", DbType.String);

                    foreach (KeyValuePair<string, string> item in customProps)
                    {
                        ins.Parameters["@name"].Value = item.Key;
                        ins.Parameters["@value"].Value = item.Value;
                        ins.ExecuteNonQuery();
                    }

                    t.Commit();
                }
                catch (Exception)
                {
                    // Errors roll back and are reported to the caller.
                    t.Rollback();
                    throw;
                }

            }
        }

        /// <summary>
        /// Saves a one-row client table and then its custom properties, under dbsLock. Any other
        /// row count is ignored silently, unlike UpdateNodeInfo, which throws.
        /// </summary>
        public void UpdateClientInfo(DataTable clientInfo, Dictionary<string, string> userProps)
        {
            lock (dbsLock)
            {
                if (clientInfo.Rows.Count == 1)
                {
                    var upserted = UpsertRow("Client", "id", clientInfo.Rows[0]);
                    var cltId = upserted is int ? (int)upserted : (int)clientInfo.Rows[0]["id"];
                    UpdateCustomProperties(cltId, "client", userProps);
                }
            }
        }

        /// <summary>
        /// Returns the newest stored tm for a meter's archive, or MinValue when the node is unknown
        /// or has no rows. Interval archives use the meter's table and service archives the Events
        /// table; other types throw.
        /// </summary>
        public DateTime GetArchiveDataEnd(Meter mtr, string mtrId, MtrDataType archiveType)
        {
            var cmdSel = new SQLiteCommand(
                "SELECT id FROM Nodes WHERE mtrType=@mtrType AND mtrId=@mtrId;", dbConnection);
            cmdSel.Parameters.AddWithValue("@mtrType", mtr.GetType().Name);
            cmdSel.Parameters.AddWithValue("@mtrId", mtrId ?? string.Empty);

            var nodeIdVal = cmdSel.ExecuteScalar();
            // SQLite returns integer ids as long; any other result, including null when no node
            // matches, means not found.
            if (!(nodeIdVal is long))
                return DateTime.MinValue;

            var nodeId = (int)(long)nodeIdVal;
            string tableName;

            if (archiveType.IsIntervalArchive)
                tableName = makeTableName(mtr, archiveType);
            else if (archiveType.IsServiceArchive)
                tableName = "Events";
            else
                throw new Exception("unsupported archive type");

            cmdSel.Parameters.Clear();
            cmdSel.CommandText = string.Format("SELECT MAX(tm) FROM {0} WHERE NodeID=@nid AND ar=@arType", tableName);
            cmdSel.Parameters.AddWithValue("@nid", nodeId);
            cmdSel.Parameters.AddWithValue("arType", archiveType.Code);
            object o = cmdSel.ExecuteScalar();
            if (o == null || o == DBNull.Value)
                return DateTime.MinValue;
            // MAX over a datetime column returns the stored text, so it is parsed with the exact
            // "yyyy-MM-dd HH:mm:ss" format; stored text in another format makes ParseExact throw.
            if (o is string)
            {
                return DateTime.ParseExact((string)o, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            }
            else
            {
                throw new Exception("unexpected datatype returned by SQLite datetime aggregate function");
            }
        }

        /// <summary>
        /// Upsert by name in one batch: update if present, insert only when no row has the name.
        /// The text is stored as UTF-16 bytes (Encoding.Unicode), which LoadReportTemplate decodes
        /// the same way.
        /// </summary>
        public void SaveReportTemplate(string name, string data)
        {
            var cmd =
                new SQLiteCommand(
                    "UPDATE Template SET data = @d WHERE name = @n; INSERT INTO Template (name, data) SELECT @n, @d WHERE NOT EXISTS (SELECT 1 FROM Template WHERE name = @n);",
                    dbConnection);
            cmd.Parameters.AddWithValue("@n", name);
            cmd.Parameters.AddWithValue("@d", Encoding.Unicode.GetBytes(data.ToCharArray()));
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// ExecuteScalar returns null when no template has this name, and null is then returned;
        /// otherwise the blob is decoded as UTF-16.
        /// </summary>
        public string LoadReportTemplate(string name)
        {
            var cmd = new SQLiteCommand("SELECT data FROM template WHERE name=@n", dbConnection);
            cmd.Parameters.AddWithValue("@n", name);
            object v = cmd.ExecuteScalar();
            if (v != null)
                return Encoding.Unicode.GetString((byte[]) v);
            else return null;
        }

        /// <summary>
        /// Keys used in DataColumn.ExtendedProperties to carry field metadata between the methods
        /// that prepare and select archive tables.
        /// </summary>
        public const string EXP_DBFIELD = "fieldInfo";
        public const string EXP_CAPTION = "caption";
        public const string EXP_EU = "eu";
        public const string EXP_ORDINAL = "ordinal";
        public const string EXP_DATATAG = "datatag";
        /// <summary>
        /// An int key never equals any of the string keys above, so the binary length entry cannot
        /// clash with them in the property table.
        /// </summary>
        public const int EXP_BINLENGTH_KEY = 1;
        
        /// <summary>
        /// Inserts one poll statistics record and, in the same batch, reads the node's pStat;
        /// ExecuteScalar returns the SELECT's value because the INSERT yields no rows. A NULL pStat
        /// comes back as "". An empty diagnostic message is stored as NULL.
        /// </summary>
        public string InsertPoll(int nodeID, string commResource, DateTime opStartTime, DateTime opEndTime,
            int bytesSent, int bytesReceived, int timeoutsCnt, 
            int crcErrorsCnt, int genErrorsCnt, 
            string result, string diagnosticMessage)
        {
            lock (dbsLock)
            {
                var cmd =
                    new SQLiteCommand(
                        "INSERT INTO Poll(nodeid, resource, opStart, opEnd, sent, rcvd, toutCnt, crcCnt, errCnt, result, diags) VALUES(@nodeid, @resource, @opStart, @opEnd, @sent, @rcvd, @toutCnt, @crcCnt, @errCnt, @result, @diags); SELECT IFNULL(pStat, '') FROM Node WHERE id=@nodeId",
                        dbConnection);
                cmd.Parameters.AddWithValue("@nodeId", nodeID);
                cmd.Parameters.AddWithValue("@resource", commResource);
                cmd.Parameters.AddWithValue("@opStart", opStartTime);
                cmd.Parameters.AddWithValue("@opEnd", opEndTime);
                cmd.Parameters.AddWithValue("@sent", bytesSent);
                cmd.Parameters.AddWithValue("@rcvd", bytesReceived);
                cmd.Parameters.AddWithValue("@toutCnt", timeoutsCnt);
                cmd.Parameters.AddWithValue("@crcCnt", crcErrorsCnt);
                cmd.Parameters.AddWithValue("@errCnt", genErrorsCnt);
                cmd.Parameters.AddWithValue("@result", result);
                cmd.Parameters.AddWithValue("@diags", string.IsNullOrEmpty(diagnosticMessage) ? (object)DBNull.Value : diagnosticMessage);
                return cmd.ExecuteScalar().ToString();
            }
        }

        /// <summary>
        /// The version of the storage DB that this service version understands 
        /// </summary>
        public const int app_DB_version = 2;

        /// <summary>
        /// Maps each target version to the step that reaches it from the version below. The static
        /// constructor requires that no key exceeds app_DB_version and that the highest key equals
        /// it.
        /// </summary>
        private static Dictionary<int, Action<SQLiteTransaction>> upgradeScripts =
            new Dictionary<int, Action<SQLiteTransaction>>();

        /// <summary>
        /// Requires exactly one _dbVersion row. A newer file is refused. An older one runs every
        /// step with a key above its version in ascending order, each in its own transaction that
        /// also sets ver to that step's key. Example: version 0 runs steps 1 then 2. A failing step
        /// is rolled back and rethrown, while steps committed before it stay applied.
        /// </summary>
        private void checkUpgradeDatabase()
        {
            using (var ef = new PrologContext())
            {
                var versions = ef.DbVersion.ToList();
                // Zero or several version rows throw instead of guessing which version applies.
                if (versions.Count != 1)
                    throw new Exception("некорректное количество записей версии БД");
                
                var currentDbVer = versions[0].ver;
                logger.Info($"текущая версия файла БД: {currentDbVer}, требуемая: {app_DB_version}");

                if (currentDbVer > app_DB_version)
                    throw new Exception("Файл базы данных предназначен для более новой версии программы");

                if (currentDbVer < app_DB_version)
                {
                    foreach (var updateStep in upgradeScripts.Where(x => x.Key > currentDbVer).OrderBy(x => x.Key).ToList())
                    {
                        var upgrading = updateStep.Value;
                        // Each step commits separately, so a later failure leaves the file at the
                        // last version reached and the next Init resumes from there.
                        var trans = dbConnection.BeginTransaction();
                        var reachingVer = updateStep.Key;
                        try
                        {
                            logger.Trace($"обновление структуры БД: v{currentDbVer} -> {reachingVer}");
                            upgrading(trans);
                            new SQLiteCommand($"update _dbVersion set ver={reachingVer}", dbConnection, trans).ExecuteNonQuery();
                            trans.Commit();
                            logger.Trace("успешно");

                        }
                        catch (Exception ex)
                        {
                            trans.Rollback();
                            throw new Exception($"ошибка обновления структуры БД с версии {currentDbVer} до {reachingVer}", ex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Registers the upgrade steps and checks the table against app_DB_version. A mismatch
        /// throws from the type initializer, so every later use of DbService fails with
        /// TypeInitializationException.
        /// </summary>
        static DbService()
        {
            upgradeScripts.Add(1, up0_1);
            upgradeScripts.Add(2, up1_2);
            if (upgradeScripts.Count == 0 ||
                upgradeScripts.Any(x => x.Key > app_DB_version) ||
                upgradeScripts.Max(x => x.Key) != app_DB_version)
            {
                throw new Exception("внутренняя ошибка обновления структуры базы данных");
            }
        }

        #region upgrade0_1
        private static void up0_1(SQLiteTransaction tr)
        {
            // Adds four varchar(128) columns to TSPT941_20_Params in one batch on the
            // transaction's connection. ALTER TABLE ADD fails if a column already exists, which is
            // why up1_2 checks first.
            string sqlCommand = "ALTER TABLE TSPT941_20_Params ADD [AV3] varchar(128); ALTER TABLE TSPT941_20_Params ADD [AM3] varchar(128); ALTER TABLE TSPT941_20_Params ADD [AQ] varchar(128); ALTER TABLE TSPT941_20_Params ADD [AQг] varchar(128);";
            var cmd = new SQLiteCommand(sqlCommand, tr.Connection, tr);
            cmd.ExecuteNonQuery();
        }
        #endregion

        #region upgrade1_2

        private static void up1_2(SQLiteTransaction tr)
        {
            if (Convert.ToInt32(new SQLiteCommand("SELECT COUNT(*) AS CNTREC FROM pragma_table_info('TSPT941_20_Params') WHERE name='AV3'", tr.Connection).ExecuteScalar()) == 0)
            {
                up0_1(tr); // стейп  0 -> 1 не был выполнен
            }

            // instance is set here because upgrades run from Init, which is always called on the
            // constructed singleton. checkCreateStorage adds only the SPG761_3 tables that do not
            // exist yet, inside this step's transaction.
            instance.checkCreateStorage(Meter.SPG761_3, tr);
        }
       
        #endregion

    }

}
