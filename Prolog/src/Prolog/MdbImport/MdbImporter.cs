/*
 * Copies a legacy MDB database, read through OLE DB, into the target database through a DbService
 * and a PrologContext. Import checks the MDB version and turns Abonents rows into clients and
 * Nodes connection settings into buses. It then walks Nodes, creating or finding a target node for
 * each supported meter and filling it with meter info, interval archives, a control archive or
 * totals, event logs and parameter snapshots. Each step finds its source table in MSysTab by
 * legacy device type and archive number: 0 interval, 4 to 6 events, 7 parameters, 8 totals, 11
 * control. The connection, DbService and cancellation token are fields set by Import, so the
 * private steps work only during an Import call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.OleDb;
using System.Diagnostics;
using System.Threading;

using DbServices;

using NLog;

using Galsanor.Utils;
using Galsanor.Meters;
using Galsanor.Comms.Connections;

namespace Prolog.MdbImport
{
    /// <summary>
    /// The fields below are set by Import and read by every private import step. Import closes the
    /// connection and sets it to null when it ends, so the steps fail when called outside Import,
    /// and two Import calls running at once on one instance would share these fields.
    /// </summary>
    public class MDBImporter
    {
        private static NLog.Logger logger = LogManager.GetLogger(typeof(MDBImporter).Name);

        /// <summary>
        /// Receives a percentage. After each node imported without error it gets doneSteps * 99 /
        /// total, and it gets 100 once all nodes have been read: with 10 nodes in the table, the
        /// third success reports 29. Skipped and failed nodes still count in total, so the last
        /// value before 100 can stay below 99.
        /// </summary>
        public delegate void ProgressEvent(int progress);
        public ProgressEvent OnProgress;

        /// <summary>
        /// Created and opened in Import for the file's path. Every OleDbCommand and adapter in this
        /// class runs on it, and Import closes it and sets it to null in its finally block.
        /// </summary>
        OleDbConnection mdbConnection;
        /// <summary>
        /// Target database service passed to Import. All archive, totals, snapshot and meter-info
        /// writes go through it.
        /// </summary>
        DbService dbs = null;
        string legacyMdbFile;

        /// <summary>
        /// Copied from Import's argument after the connection opens; checkCancel reads it.
        /// </summary>
        CancellationToken cancellationToken;

        /// <summary>
        /// Maps the legacy numeric device type from Nodes.Type or MSysTab to a Meter for codes 1 to
        /// 23. For example, 9 gives Meter.SPT943, which Import may later refine to SPT943rev3.
        /// Import skips code 0 before calling this.
        /// </summary>
        internal static Meter DeviceTypeToMeterType(int legacyDevType)
        {
            switch (legacyDevType)
            {
                case 1: return Meter.SPT941;
                case 2: return Meter.SPT942;
                case 3: return Meter.SPT961;
                case 4: return Meter.SPG741;
                case 5: return Meter.SPG761;
                case 6: return Meter.SPT961M;
                case 7: return Meter.SPG762;
                case 8: return Meter.SPG763;
                case 9: return Meter.SPT943;
                case 10: return Meter.SPT941_10;
                case 11: return Meter.SPT961_1;
                case 12: return Meter.SPG761_1;
                case 13: return Meter.SPG762_1;
                case 14: return Meter.SPG763_1;
                case 15: return Meter.SPG742;
                case 16: return Meter.SPT941_20;
                case 17: return Meter.SPT961_1M;
                case 18: return Meter.SPT943rev3;
                case 19: return Meter.SPT944;
                case 20: return Meter.SPT962;
                case 21: return Meter.SPT963;
                case 22: return Meter.SPT940;
                case 23: return Meter.SPG740;

                // Any other code throws. In Import's node loop this call sits outside the per-node
                // try, so the outer catch logs the message and the whole import stops.
                default: throw new Exception("given legacy type not supported");
            }
        }



        /// <summary>
        /// меняем местами в массиве 2 элемента
        /// </summary>
        /// <param name="fields">массив, в котором следует поменять местами элементы</param>
        /// <param name="a">индекс элемента a (0-й базовый)</param>
        /// <param name="b">индекс элемента b (0-й базовый)</param>
        private static void swapFields(string[] fields, int a, int b)
        {
            string z = fields[a];
            fields[a] = fields[b];
            fields[b] = z;
        }

        /// <summary>
        /// извлечь имя таблицы для суточных/месячных/часовых/ТО и т.п. архивов для данного типа прибора из таблицы MSysTab MDB-базы
        /// </summary>
        /// <param name="legacyType">"тип" устройства для которого берется имя таблицы (время суток/месяца)</param>
        /// <param name="legacyArchive">"архив" устройства для которого извлекается имя таблицы</param>
        /// <param name="table">имя таблицы с основными данными</param>
        /// <param name="unitsTable">имя таблицы с единицами измерения</param>
        /// <returns>true, если такой архив существует для прибора заявленного типа</returns>
        private bool GetMDBIntervalArchiveName(int legacyType, int legacyArchive, out string table, out string unitsTable)
        {
            //---- формируем имена таблиц для дат архивов ----
            OleDbCommand cmd = new OleDbCommand("SELECT Table, Units FROM MSysTab WHERE dev=" + legacyType.ToString() + " AND arc=" + legacyArchive.ToString(),
                mdbConnection);
            // The outputs are set to empty strings before reading, so callers that ignore the
            // return value still get "" when MSysTab has no row for this type and archive.
            OleDbDataReader mdbRdr = cmd.ExecuteReader();
            table = "";
            unitsTable = "";
            try
            {
                // Only the first matching MSysTab row is used.
                if (mdbRdr.Read())
                {
                    table = mdbRdr[0].ToString();
                    unitsTable = mdbRdr[1].ToString();
                    return true;
                }
                return false;
            }
            finally
            {
                // The reader is closed on both return paths, before the caller issues its next
                // command on the same connection.
                mdbRdr.Close();
            }
        }

        /// <summary>
        /// импорт архивов событий
        /// </summary>
        /// <param name="legacyCID">ID устройства в текущей базе</param>
        /// <param name="nodeId">ID устройства в целевой базе данных</param>
        /// <param name="legacyDeviceType">тип прибора в базе МДБ</param>
        /// <param name="mtr">объект устройства из Galsanor.Meters</param>
        private void ImportServiceArchives(int legacyCID, int legacyDeviceType, int nodeId, Meter mtr)
        {
            // These arrays are parallel: index i pairs legacy archive number servArchNo[i] with
            // target type arTypes[i], so index 1 sends archive 5 to ArchiveType.PowerLog.
            int[] servArchNo = { 4, 5, 6 };
            ArchiveType[] arTypes = { ArchiveType.ParamsLog, ArchiveType.PowerLog, ArchiveType.ErrorsLog };
            MtrDataType[] dtypes = { MtrDataType.ParamChanges, MtrDataType.PowerBreaks, MtrDataType.Errors };


            for (int serviceArchIdx = 0; serviceArchIdx < servArchNo.Length; serviceArchIdx++)
            {
                int archNo = servArchNo[serviceArchIdx];
                string archTableName, unitsTableName;
                // Archives that MSysTab lacks for this device type are skipped without a message.
                if (GetMDBIntervalArchiveName(legacyDeviceType, archNo, out archTableName, out unitsTableName))
                {

                    DataTable data = new DataTable();
                    OleDbDataAdapter oda = new OleDbDataAdapter("SELECT * from " + archTableName + " WHERE parent_id=" + legacyCID.ToString(), mdbConnection);
                    // All rows of this node's archive are loaded at once into a DataTable, which
                    // lets Galsanor4 rows be read by column name below.
                    oda.Fill(data);
                    //---- исключаем parent_id из таблицы записей ----
                    data.Columns.Remove("PARENT_ID");

                    // Records are collected into one ServiceArchive and written with a single
                    // insert after the loop.
                    ServiceArchive sa = new ServiceArchive(mtr, arTypes[serviceArchIdx]);

                    foreach (DataRow row in data.Rows)
                    {
                        var rec = new ServiceRecord();
                        // Galsanor4 event rows are read by column name. A column that is absent for
                        // this type gives null here.
                        if (mtr is Galsanor4)
                        {
                            DataColumn chanCol = data.Columns["Ввод"];
                            DataColumn codeCol = data.Columns["Код"];
                            DataColumn typeCol = data.Columns["Тип"];
                            DataColumn changeCol = data.Columns["Изменение"];


                            rec.tm = (DateTime)row[0];
                            rec.@event = null;

                            // The event text comes from "Изменение" as it stands. Otherwise it is
                            // built from "Код" padded to two digits, prefixed with "НС" and
                            // followed by the "Тип" value, so code 5 with type "+" gives "НС05+".
                            if (changeCol!=null)
                            {
                                rec.@event = row[changeCol].ToString();
                            }
                            else if (codeCol != null)
                            {
                                string v = row[codeCol].ToString();
                                if (typeCol != null)
                                {
                                    rec.@event = string.Format("НС{0}{1}", v.PadLeft(2, '0'), row[typeCol].ToString());
                                }
                                else
                                {
                                    rec.@event = v;
                                }
                                // For text ending in '+', the two leading characters and the
                                // trailing sign are cut off and the rest is parsed as the code.
                                // "НС05+" has length 5, so Substring(2, 2) is "05" and
                                // GetNSDescription gets 5.
                                if (rec.@event.EndsWith("+"))
                                {
                                    int nsCode = Convert.ToInt32(rec.@event.Substring(2, rec.@event.Length - 3));
                                    rec.description = (mtr as Galsanor4).GetNSDescription(nsCode);
                                }
                            }
                            // The last character of the "Ввод" value is parsed as the channel
                            // digit and put in front of the event, so a value ending in 2 turns
                            // "НС05+" into "2-НС05+". A value whose last character is not a digit
                            // throws.
                            if (chanCol != null)
                            {
                                string v = row[chanCol].ToString();
                                int channel = Convert.ToInt32(v.Substring(v.Length - 1, 1));
                                rec.@event = channel.ToString() + "-" + rec.@event;
                            }

                            // Rows that got no text from any column take "<null>" as their event.
                            if (string.IsNullOrEmpty(rec.@event))
                            {
                                rec.@event = "<null>";
                            }

                        }
                        else if (mtr is Galsanor6)
                        {
                            // Galsanor6 rows are read by position: time, event, then description.
                            rec.tm = (DateTime)row[0];
                            rec.@event = Convert.ToString(row[1]);
                            // Archive 5 rows take the fixed description "ч"; the other archives
                            // read it from the third column.
                            if (archNo == 5)
                            {
                                rec.description = "ч";
                            }
                            else
                            {
                                rec.description = Convert.ToString(row[2]);
                            }
                        }
                        // Rows of meters that are neither Galsanor4 nor Galsanor6 are added with
                        // the fields a new ServiceRecord has.
                        sa.Records.Add(rec);
                    }

                    dbs.InsertServiceArchive(nodeId, sa, InsertFlags.DeleteExistingRecords | InsertFlags.BulkInsert);
                }


            }
        }

        /// <summary>
        /// подготовить 2 отсортированных и индексированных словаря по времени для заполнения недостющих значений параметров 
        /// RD и RH по данным срезов параметров
        /// </summary>
        /// <param name="mdbCID">ID устройства в базе МДБ</param>
        /// <param name="legacyType">тип прибора в базе МДБ</param>
        /// <param name="nodeRD">значение RD, установленное в узле базы</param>
        /// <param name="nodeRH">значение RH, установленное в узле базы</param>
        /// <param name="rdt">моменты времени значений RD</param>
        /// <param name="rdv">значения RD</param>
        /// <param name="rht">моменты времени значений RH</param>
        /// <param name="rhv">значения RH</param>
        private void BuildRdRhDictionaries(int mdbCID, int legacyType, int nodeRD, int nodeRH, out DateTime[] rdt, out int[] rdv, out DateTime[] rht, out int[] rhv)
        {
            // The dictionaries are sorted by time, so the arrays built at the end come out in
            // ascending order, as Array.BinarySearch in findNearest needs. A later value at the
            // same time replaces an earlier one.
            SortedDictionary<DateTime, int> rd = new SortedDictionary<DateTime, int>();
            SortedDictionary<DateTime, int> rh = new SortedDictionary<DateTime, int>();

            // A valid node value (RD 1 to 28, RH 0 to 23) is stored at DateTime.MaxValue, the last
            // key. findNearest then returns it for any time after the last recorded snapshot or
            // change.
            if (nodeRD >= 1 && nodeRD <= 28)
            {
                rd[DateTime.MaxValue] = nodeRD;
            }
            if (nodeRH >= 0 && nodeRH <= 23)
            {
                rh[DateTime.MaxValue] = nodeRH;
            }

            // Legacy type 1 returns empty arrays, dropping the node values just stored;
            // findNearest then falls back to its default argument for every record.
            if (legacyType == 1) // 941-e
            {
                rdt = new DateTime[0];
                rdv = new int[0];
                rht = new DateTime[0];
                rhv = new int[0];
                return;
            }

            string table, unitsTable;
            GetMDBIntervalArchiveName(legacyType, 7, out table, out unitsTable);
            // Parameter snapshots (archive 7) give the "СР" and "ЧР" values in force at each
            // snapshot time.
            OleDbCommand cmd = new OleDbCommand("SELECT Время, СР, ЧР FROM " + table + " WHERE parent_id=" + mdbCID.ToString(), mdbConnection);
            OleDbDataReader mdbRdr = cmd.ExecuteReader();
            while (mdbRdr.Read())
            {
                DateTime t = (DateTime)mdbRdr[0];
                byte snapshotRd = Convert.ToByte(mdbRdr[1]);
                byte snapshotRh = Convert.ToByte(mdbRdr[2]);
                // Out-of-range snapshot values are not stored. RH needs no lower check because it
                // is a byte.
                if (snapshotRd >= 1 && snapshotRd <= 28) {  rd[t] = snapshotRd; } 
                if (snapshotRh <= 23) { rh[t] = snapshotRh; } 
            }
            mdbRdr.Close();

            // Archive 4 is the parameter change log. When MSysTab has no such archive, the table
            // name is "" and this step is skipped.
            GetMDBIntervalArchiveName(legacyType, 4, out table, out unitsTable);
            if (table != "")
            {
                var rdTag = "CP";
                var rhTag = "ЧP";
                // The query keeps only entries whose first three characters are one of the two
                // tags followed by '=', compared as the tag strings stand.
                cmd = new OleDbCommand(string.Format("SELECT Время, Изменение FROM {0} WHERE parent_id={1} AND LEFT(Изменение, 3) IN ('{2}=', '{3}=')",
                    table, mdbCID.ToString(), rdTag, rhTag), mdbConnection);
                mdbRdr = cmd.ExecuteReader();
                while (mdbRdr.Read())
                {
                    DateTime eventTimeStamp = (DateTime)mdbRdr[0];
                    string[] parameterAssignment = mdbRdr[1].ToString().Split('=');
                    // The value is the two characters after '=': an entry rdTag + "=15" splits
                    // into the tag and "15", giving 15. A single-character value throws from
                    // Substring.
                    byte value = Convert.ToByte(parameterAssignment[1].Substring(0, 2));
                    string paramName = parameterAssignment[0].Trim();
                    if (paramName == rdTag && value >= 1 && value <= 31)
                    {
                        rd[eventTimeStamp] = value;
                    }
                    else if (paramName == rhTag && value >= 0 && value <= 23)
                    {
                        rh[eventTimeStamp] = value;
                    }
                }
                mdbRdr.Close();
            }


            // Both dictionaries are copied into parallel key and value arrays in ascending time
            // order: entries {t1: 15, MaxValue: 10} give rdt = [t1, MaxValue] and rdv = [15, 10].
            rdt = new DateTime[rd.Count];
            rdv = new int[rd.Count];
            var e = rd.GetEnumerator();
            int k = 0;
            while (e.MoveNext())
            {
                rdt[k] = e.Current.Key;
                rdv[k] = e.Current.Value;
                k++;
            }

            rht = new DateTime[rh.Count];
            rhv = new int[rh.Count];
            var e1 = rh.GetEnumerator();
            k = 0;
            while (e1.MoveNext())
            {
                rht[k] = e1.Current.Key;
                rhv[k] = e1.Current.Value;
                k++;
            }

        }

        /// <summary>
        /// строит ассоциативный массив единиц измерения соответствия кодов обозначениям для устройства из соответствующей таблицы базы МДБ
        /// </summary>        
        /// <param name="mdbCID">ID устройства в базе МДБ</param>
        /// <param name="mtr">устройство</param>
        /// <param name="unitsTable">имя таблицы в базе MDB</param>
        /// <param name="mdbRdr">выборка SELECT * from table1</param>
        /// <param name="rdrStartColumn">номер колонки в таблице с текущими данными, который соответствует первому полю таблицы с единицами измерения</param>
        /// <param name="fieldMap">список имен полей, соответствующих по позиции полям с единицами измерения</param>
        /// <param name="eus">построенный ассоциативный массив с единицами измерения</param>
        private void GetEUs(int mdbCID, Meter mtr, string unitsTable, OleDbDataReader mdbRdr, int rdrStartColumn, string[] fieldMap, 
            out EUdef[] eus)
        {
            var cmd = new OleDbCommand("SELECT * FROM " + unitsTable + " WHERE Parent_ID=@pid", mdbConnection);
            cmd.Parameters.AddWithValue("@pid", mdbCID);

            OleDbDataReader rdrUnits = cmd.ExecuteReader();
            List<string> dbFields = new List<string>(fieldMap.Length);
            List<EUdef> euList = new List<EUdef>(fieldMap.Length);

            if (rdrUnits.Read())
            {
                for (int col = 1; col < rdrUnits.FieldCount; col++)
                {
                    string key = rdrUnits.GetName(col);
                    string eu = rdrUnits[col].ToString().Trim();
                    eu = Conversions.normalizeEu(eu);
                    int pos = -1;
                    for (int i = rdrStartColumn; i < mdbRdr.FieldCount; i++)
                    {
                        if (mdbRdr.GetName(i) == key)
                        {
                            pos = i;
                            break;
                        }
                    }

                    if (eu != "" && pos != -1)
                    {
                        string def = fieldMap[pos - rdrStartColumn];
                        if ((mtr != Meter.SPT943) || (!dbFields.Contains(def)))
                        {
                            dbFields.Add(def);
                            euList.Add(new EUdef(def, eu));
                        }
                    }
                }
            }
            eus = euList.ToArray();
        }



        /// <summary>
        /// Rewrites a legacy column name into the form the target field definitions use. The "Vc_"
        /// replacement applies to every meter. SPG742 then has every "К" replaced in a name
        /// starting with "К". SPG761_1 and SPG762_1 have a leading "Vp_" or "Vр_" swapped for
        /// "Vо_", so "Vp_т1" becomes "Vо_т1". getEUInfo and ImportControlArchive apply it to units
        /// tables as well, so unit columns keep matching data columns.
        /// </summary>
        private string normColumnName(Meter m, string colName)
        {
            string newName = colName.Replace("Vc_", "Vс_");
            if (m == Meter.SPG742)
            {
                if (newName.StartsWith("К"))
                {
                    return newName.Replace("К", "K");
                }
            }
            if ((m == Meter.SPG761_1) || (m == Meter.SPG762_1))
            {
                if (newName.StartsWith("Vp_") || newName.StartsWith("Vр_"))
                {
                    return "Vо_" + newName.Substring(3, newName.Length - 3);
                }
            }
            return newName;
        }

        /// <summary>
        /// Copies the node's unit strings onto matching columns of data as
        /// ExtendedProperties["eu"], which setFieldsInfo and ImportTotals read later. Units columns
        /// are renamed by the same rules as data columns, then matched by name. A units column with
        /// no data column of that name is ignored. arType matters only for the Galsanor6 totals
        /// renaming.
        /// </summary>
        private void getEUInfo(Meter mtr, int mdbNodeId, MtrDataType arType, DataTable data, string unitsTableName)
        {
            DataTable dtEu = new DataTable();

            // The units table holds rows per node under Parent_ID; only the first row is read
            // below.
            OleDbDataAdapter oda = new OleDbDataAdapter("SELECT * FROM " + unitsTableName + " WHERE Parent_ID=" + mdbNodeId.ToString(), mdbConnection);
            oda.Fill(dtEu);
            //---- исключаем parent_id из таблицы записей ----
            dtEu.Columns.Remove("PARENT_ID");

            // These three columns are also removed from SPG763 data in ImportSyncData.
            // DataColumnCollection.Remove throws if a name is absent.
            if (mtr == Meter.SPG763) {
                dtEu.Columns.Remove("dP/Qo_т1");
                dtEu.Columns.Remove("dP/Qo_т2");
                dtEu.Columns.Remove("dP/Qo_т3");
            }


            DataTagDef[] totals = null;

            for (int col = 0; col < dtEu.Columns.Count; col++)
            {
                if (col < dtEu.Columns.Count)
                {
                    dtEu.Columns[col].ColumnName = normColumnName(mtr, dtEu.Columns[col].ColumnName);
                }

                // Galsanor6 totals units named "<ordinal>т<n>" or "<ordinal>п<n>" are renamed to the
                // counter's name, a space, the letter and a two-digit number. "3т1" becomes "<name
                // of counter 3> т01". A name with no single such letter, or with no counter of
                // that ordinal, keeps its old name.
                if ((mtr is Galsanor6) && (arType == MtrDataType.Totals))
                {
                    if (totals == null)
                    {
                        // The counter tags are looked up once per call, on the first column that
                        // reaches this point.
                        totals = mtr.Tags.All.Where(x => x.Kind == TagKind.TotalCtr).ToArray();
                    }
                    // чтобы допреобразовать номер канала поставленный не так как определено в настройках 942-го
                    string chMtr = dtEu.Columns[col].ColumnName;
                    string[] parts = chMtr.Split(new char[] { 'т', 'п' });
                    if (parts.Length == 2) {
                        int ord = Convert.ToInt32(parts[0]);
                        char t = chMtr[parts[0].Length];
                        int no = Convert.ToInt32(parts[1]);
                        // SingleOrDefault throws when two counters share the ordinal.
                        var ctr = totals.SingleOrDefault(x => x.Ordinal == ord);
                        if (ctr != null)
                        {
                            dtEu.Columns[col].ColumnName = string.Format("{0} {1}{2:D2}", ctr.Name, t, no);
                        }
                    }
                }
            }


            if (dtEu.Rows.Count > 0) // единицы измерения могут быть как в первой строке, так и отсутствовать ($ПУСТО$)
            {
                for (int col=0; col<dtEu.Columns.Count; col++)
                {
                    // Columns[name] returns null for an absent name, so unmatched units are
                    // skipped. The Caption used here follows ColumnName because no caption was set
                    // on the units table.
                    DataColumn c = data.Columns[dtEu.Columns[col].Caption];
                    if (c != null)
                    {
                        string eu = dtEu.Rows[0][col].ToString();
                        if (!string.IsNullOrWhiteSpace(eu))
                        {
                            // Apostrophes in the unit text are stored as degree signs.
                            c.ExtendedProperties["eu"] = eu.Replace('\'', '°');
                        }
                    }
                }

            }
        }


        /// <summary>
        /// импортирует суточную РД и часовую РЧ из таблицы парамеров
        /// </summary>
        private void ImportSyncData(int mdbCID, int legacyType, int newMtrID, 
            Meter mtr, ref int recordsProcessed)
        {
            // Splits the combined interval table (archive 0) into hour, day and month archives.
            // For Galsanor4L meters it moves day and month timestamps to the reporting day and hour
            // in force at each record.
            var timer = new System.Diagnostics.Stopwatch();
            timer.Start();

            string archTableName, unitsTableName;
            // Archive 0 holds hour, day and month rows in one table, told apart by its TYPE
            // column. The units table name is kept for getEUInfo.
            GetMDBIntervalArchiveName(legacyType, 0, out archTableName, out unitsTableName);

            int rd = 1, rh = 0;
            // RD and RH from the node row become the defaults for findNearest. They are clamped to
            // 1..31 and 0..23 and stay at 1 and 0 when NULL, so an RD of 40 becomes 31.
            OleDbCommand cmd = new OleDbCommand("SELECT rd FROM nodes WHERE id=" + mdbCID.ToString(), mdbConnection);
            var o = cmd.ExecuteScalar();
            if (o != DBNull.Value)
            {
                rd = Convert.ToInt32(o);
                if (rd < 1) rd = 1;
                if (rd > 31) rd = 31;
            }

            cmd = new OleDbCommand("SELECT rh FROM nodes WHERE id=" + mdbCID.ToString(), mdbConnection);
            o = cmd.ExecuteScalar();
            if (o != DBNull.Value)
            {
                rh = Convert.ToInt32(o);
                if (rh < 0) rh = 0;
                if (rh > 23) rh = 23;
            }


            DateTime[] rtds=null, rths=null;
            int[] rds=null, rhs=null;
            // Only Galsanor4L meters get timestamp correction below. For the others these arrays
            // stay null and findNearest is never called.
            if (mtr is Galsanor4L) 
            { // исключая 942-е, 943-е
                BuildRdRhDictionaries(mdbCID, legacyType, rd, rh, out rtds, out rds, out rths, out rhs);
            }

            var dtData = new DataTable();
            OleDbDataAdapter oda = new OleDbDataAdapter("SELECT * from " + archTableName + " WHERE parent_id=" + mdbCID.ToString(), mdbConnection);
            oda.Fill(dtData);
            //---- исключаем parent_id из таблицы записей ----
            dtData.Columns.Remove("PARENT_ID");

            // анализ колонок с контрольными суммами
            if (mtr is Galsanor4)
            {
                // NS and DS values are turned into byte arrays before any columns are copied into
                // the archives.
                transformNsDs(dtData);
            }

            // в таблице Т943_archive1 имеются избыточные столбцы
            // отсечем их
            if (mtr == Meter.SPT943)
            {
                // Only Meter.SPT943 loses these columns; a node refined to SPT943rev3 keeps them.
                remove43rev3Fields(dtData);
            }


            // В базе Т963/Т962/Т961.М имеются дублирующие столбцы
            if (mtr == Meter.SPG763)
            {
                dtData.Columns.Remove("dP/Qo_т1");
                dtData.Columns.Remove("dP/Qo_т2");
                dtData.Columns.Remove("dP/Qo_т3");
            }


            //----  анализ ассоциативного массива имен полей для корректной расстановки имен полей с ед. измерения ----
            int[] galsanor6Map = null;
            if (mtr is Galsanor6)
            {
                galsanor6Map = (mtr as Galsanor6).getMdbMap();
            }
            
            // Columns 0 and 1 are TYPE and the time, so data columns start at 2. galsanor6Map is
            // indexed from 0 at that column and needs an entry for every data column.
            for (int colNo = 2; colNo < dtData.Columns.Count; colNo++)
            {
                DataColumn c = dtData.Columns[colNo];
                c.ColumnName = normColumnName(mtr, c.ColumnName);
                if (mtr is Galsanor6)
                {
                    c.ExtendedProperties["ordinal"] = galsanor6Map[colNo - 2];
                }
            }


            // Units are attached to dtData before the three archives are created from it.
            // MtrDataType.Day is passed for all three; it changes nothing here, because only the
            // Galsanor6 totals rule in getEUInfo uses it.
            getEUInfo(mtr, mdbCID, MtrDataType.Day, dtData, unitsTableName);


            IntervalArchive hourArchive = new IntervalArchive(mtr, ArchiveType.Hour, dtData);
            IntervalArchive dayArchive = new IntervalArchive(mtr, ArchiveType.Day, dtData);
            IntervalArchive monthArchive = new IntervalArchive(mtr, ArchiveType.Month, dtData);

            // Indexed by the legacy TYPE value: 0 hour, 1 day, 2 none, 3 month. This is the same
            // layout as LegacyArchiveTypes.
            IntervalArchive[] archs = { hourArchive, dayArchive, null, monthArchive };
            foreach (var arc in archs)
            {
                if (arc != null)
                {
                    arc.Table.Columns.Remove("Время");
                    arc.Table.Columns.Remove("TYPE");
                }
            }


            // Load mode is turned on for the bulk row adds, and each table turns it off before its
            // insert.
            hourArchive.Table.BeginLoadData();
            dayArchive.Table.BeginLoadData();
            monthArchive.Table.BeginLoadData();

            for (int i = 0; i < dtData.Rows.Count; i++)
            {
                checkCancel();

                DataRow atomicRecord = dtData.Rows[i];
                // TYPE is read as a byte from column 0. Value 2 marks a record of another archive,
                // which is not imported here.
                byte legacyArchiveType = (byte)atomicRecord[0];
                if (legacyArchiveType == 2) continue; // запись архива ТО

                ArchiveType newType = (ArchiveType)LegacyArchiveTypes[legacyArchiveType];

                DateTime origTime = (DateTime)atomicRecord[1];
                if (mtr is Galsanor4L)
                {
                    DateTime correctedDateTime = origTime;

                    // тест для суточного и месячного архивов: сверить часы и дни,
                    // записанные в таблицах со значениями за момент даты/часа
                    if (legacyArchiveType == 1)
                    {
                        // A day record must be stamped at midnight; otherwise it is logged and
                        // dropped. Its hour becomes the RH in force: with rht = [t1, MaxValue] and
                        // rhs = [9, 10], a record before t1 gets hour 9 and one after t1 gets 10.
                        if (origTime.Hour != 0)
                        {
                            logger.Warn(" !!! ошибочная датировка записи суточного архива: " + origTime.ToString());
                            continue;
                        }
                        else
                        {
                            int hnew = findNearest(rths, rhs, correctedDateTime, rh);
                            correctedDateTime = new DateTime(correctedDateTime.Year, correctedDateTime.Month, correctedDateTime.Day,
                                hnew, 0, 0); // correct the hours, leave the days untouched
                        }
                    }
                    else if (legacyArchiveType == 3)
                    {
                        if (origTime.Day != 1 || origTime.Hour != 0)
                        {
                            logger.Warn(" !!! ошибочная датировка записи месячного архива: " + origTime.ToString());
                            continue;
                        }
                        else
                        {
                            // A month record must fall on the 1st at midnight. Its day and hour
                            // become the RD and RH in force, with the day capped at the month's
                            // length, so RD 30 in a 28-day February gives the 28th.
                            int dnew = findNearest(rtds, rds, correctedDateTime, rd);
                            int hnew = findNearest(rths, rhs, correctedDateTime, rh);
                            int dim = DateTime.DaysInMonth(correctedDateTime.Year, correctedDateTime.Month);
                            if (dnew > dim)
                            {
                                dnew = dim;
                            }
                            correctedDateTime = new DateTime(correctedDateTime.Year, correctedDateTime.Month, dnew,
                                hnew, 0, 0);
                        }
                    }
                    origTime = correctedDateTime;
                }
                // The time, corrected or not, is written back into the source row so the copy
                // below carries it.
                atomicRecord[1] = origTime;

                object[] newRow = new object[archs[legacyArchiveType].Table.Columns.Count];
                // The new row takes values from index 1 of the source row (the time) onward, as
                // many as the archive table has columns. The archive table's columns must
                // therefore follow dtData's order from the time column.
                Array.Copy(atomicRecord.ItemArray, 1, newRow, 0, newRow.Length);
                archs[legacyArchiveType].Table.Rows.Add(newRow);
                // Counts only rows added to an archive; TYPE 2 rows and dropped misdated rows are
                // not counted.
                recordsProcessed++;
            }

            for (int r = 0; r < archs.Length; r++)
            {
                if (archs[r] != null)
                {
                    DataTable dt = archs[r].Table;
                    dt.EndLoadData();

                    // The Latin NS/DS suffixes restored by transformNsDs are changed to the
                    // Russian ones only after loading.
                    renameNsDs(dt);

                    // normColumnName already turned "К" into "K" in SPG742 names; here K1 and K2
                    // get their target names.
                    if ((mtr == Meter.SPG742) && dt.Columns.Contains("K1"))
                    {
                        dt.Columns["K1"].ColumnName = "Kпр1";
                        dt.Columns["K2"].ColumnName = "Kпр2";
                    }

                    // Field definitions are attached to every archive table using the day field
                    // map.
                    setFieldsInfo(mtr, MtrDataType.Day, dt);

                    if (mtr is Galsanor6)
                    {
                        // For Galsanor6, the caption of each described column is cut at its first
                        // '_', so a caption "abc_1" becomes "abc". setFieldsInfo has already read
                        // the captions, so only later readers of the table see the short form.
                        for (int col = 1; col < dt.Columns.Count; col++)
                        {
                            DataColumn c = dt.Columns[col];
                            ArchiveField fldinfo = (ArchiveField)c.ExtendedProperties["fieldInfo"];
                            if (fldinfo != null)
                            {
                                string fn = c.ColumnName;
                                if (fn.Contains("_"))
                                {
                                    fn = fn.Split(new char[] { '_' })[0];
                                }
                                c.Caption = fn;
                            }
                        }
                    }

                    dbs.InsertIntervalArchive(mtr, newMtrID, archs[r], InsertFlags.DeleteExistingRecords | InsertFlags.BulkInsert);
                }
            }

            timer.Stop();
        }


        /// <summary>
        /// Attaches an ArchiveField to each column from index 1, under Archive.FLD_EXTPROP_KEY;
        /// column 0 is skipped. The ArchiveField is built from the meter's field definitions, its
        /// channel and the unit from "eu". ExtendedProperties.Add throws if the key is present, so
        /// a table can pass through here once. Meters that are neither Galsanor6 nor Galsanor4 get
        /// no field info.
        /// </summary>
        public static void setFieldsInfo(Meter m, MtrDataType arType, DataTable data)
        {

            if (m is Galsanor6)
            {
                for (int col = 1; col < data.Columns.Count; col++)
                {
                    // For Galsanor6 every column must carry the "ordinal" property; without it this
                    // cast throws.
                    int archiveNo = (int)data.Columns[col].ExtendedProperties["ordinal"];
                    // Single throws unless exactly one field definition has this archive type and
                    // ordinal.
                    var adef = m.ArchiveFields.Single(x => x.ArchiveType == arType.MtrArchiveType &&
                        x.Ordinal == archiveNo);
                    if (adef == null)
                    {
                        throw new Exception(string.Format("field {0} not found in field map", data.Columns[col].ColumnName));
                    }
                    string pname, pparm;
                    int channel;
                    // The channel comes from the column caption, parsed by
                    // Galsanor6.SplitVarCaption.
                    Galsanor6.SplitVarCaption(data.Columns[col].Caption, out pname, out pparm, out channel);
                    var fldinfo = new ArchiveField(adef, channel);
                    data.Columns[col].ExtendedProperties.Add(Archive.FLD_EXTPROP_KEY, fldinfo);
                    fldinfo.EU = (string)data.Columns[col].ExtendedProperties["eu"];
                }
            }
            else if (m is Galsanor4)
            {
                // Exactly one archive definition of this type must match. Galsanor4L definitions
                // marked poorMans942 are left out.
                var adef = m.Archives.Single(x => x.ArchiveType == arType.MtrArchiveType && 
                    ((x is ArchiveDef4M) || (!(x as ArchiveDef4L).poorMans942)));
                // Keys are normalised by RusStringToStableAlphabet and compared ignoring case, and
                // lookups below use the same normalisation. Two definitions with the same
                // normalised name make Add throw.
                var aFields = m.ArchiveFields.Where(x => x.ArchiveType == arType.MtrArchiveType);
                var map = new Dictionary<string, ArchiveFieldDef>(StringComparer.OrdinalIgnoreCase);
                foreach (var af in aFields)
                {
                    map.Add(Conversions.RusStringToStableAlphabet(af.Name), af);
                }

                for (int col = 1; col < data.Columns.Count; col++)
                {
                    String tag = data.Columns[col].ColumnName;
                    string name = tag;
                    int channel = 0;
                    // When channels are defined (ChannelDef.Start not 0), a name like "ТВ2_Q"
                    // gives channel 2 from its third character and the name "Q" from its fifth
                    // character on. Other names use channel 0. A name missing from the map throws
                    // below and fails the node's import.
                    if ((adef.ChannelDef.Start != 0) && (tag.StartsWith("ТВ")))
                    {
                        channel = Convert.ToInt32(tag.Substring(2, 1));
                        name = tag.Substring(4);
                    }
                    ArchiveFieldDef avdef;
                    if (map.TryGetValue(Conversions.RusStringToStableAlphabet(name), out avdef))
                    {
                        var fldinfo=new ArchiveField(avdef, channel);
                        data.Columns[col].ExtendedProperties.Add(Archive.FLD_EXTPROP_KEY, fldinfo);
                        fldinfo.EU = (string)data.Columns[col].ExtendedProperties["eu"];
                    }
                    else
                    {
                        throw new Exception(string.Format("field {0} not found in field map", data.Columns[col].Caption));
                    }
                }

            }

        }

        /// <summary>
        /// заменяет в именах колонок суффиксы NS и DS на русские
        /// </summary>
        private static void renameNsDs(DataTable rt)
        {
            // A caption ending in "NS" or "DS" gets the Russian suffix in both Caption and
            // ColumnName, so "ТВ1_NS" becomes "ТВ1_НС". Other columns are left alone.
            for (int col = 0; col < rt.Columns.Count; col++)
            {
                var c = rt.Columns[col];
                var lat = c.Caption;
                if (lat.EndsWith("NS") || lat.EndsWith("DS"))
                {
                    var russ = lat.Substring(0, lat.Length - 2) + (lat.EndsWith("NS") ? "НС" : "ДС");
                    c.Caption = russ;
                    c.ColumnName = russ;
                }
            }
        }


        private void ImportControlArchive(int mdbNodeID, int legacyDevType,
            int mtrId, Meter mtr, ref int recsProcessed)
        {
            string archiveTable, unitsTable;
            // Archive 11 is the control archive. Import calls this only for meters that have
            // ArchiveType.Control.
            GetMDBIntervalArchiveName(legacyDevType, 11, out archiveTable, out unitsTable);
            DataTable dt = new DataTable();
            OleDbDataAdapter oda = new OleDbDataAdapter("SELECT * from " + archiveTable + " WHERE parent_id=" + mdbNodeID.ToString(), mdbConnection);
            oda.Fill(dt);
            //---- исключаем parent_id из таблицы записей ----
            dt.Columns.Remove("PARENT_ID");

            DataTable dtUnits = new DataTable();
            OleDbDataAdapter oda1 = new OleDbDataAdapter("SELECT * FROM " + unitsTable + " WHERE Parent_ID=" + mdbNodeID.ToString(), mdbConnection);
            oda1.Fill(dtUnits);
            dtUnits.Columns.Remove("PARENT_ID");

            // TYPE is present in some control tables and not others, so it is removed only when
            // found.
            if ((dt.Columns.IndexOf("TYPE")) >=0) {
                 dt.Columns.Remove("TYPE");
            }


            // Both tables are renamed by the same rule. Positions need not line up, because units
            // are matched by name afterwards; units columns beyond dt's column count keep their
            // names.
            for (int i = 0; i < dt.Columns.Count; i++)
            {
                dt.Columns[i].ColumnName = normColumnName(mtr, dt.Columns[i].ColumnName);
                if (i < dtUnits.Columns.Count)
                {
                    dtUnits.Columns[i].ColumnName = normColumnName(mtr, dtUnits.Columns[i].ColumnName);
                }
            }

            if (dtUnits.Rows.Count > 0)
            {

                for (int c = 0; c < dtUnits.Columns.Count; c++)
                {
                    // Unit columns with no data column of that name are ignored; apostrophes
                    // become degree signs, as in getEUInfo.
                    DataColumn dc = dt.Columns[dtUnits.Columns[c].Caption];
                    if (dc != null)
                    {
                        string eu = dtUnits.Rows[0][c].ToString();
                        if (!string.IsNullOrWhiteSpace(eu))
                        {
                            dc.ExtendedProperties["eu"] = eu.Replace('\'', '°');
                        }
                    }
                }

            }


            if (mtr is Galsanor4)
            {
                // Galsanor4 NS/DS columns are converted to byte arrays and moved to the end of the
                // table before renaming.
                transformNsDs(dt);
            }

            renameNsDs(dt);

            IntervalArchive controlArchive = new IntervalArchive(mtr, ArchiveType.Control, dt);
            // Rows below are added with dt's full value arrays, so the archive table needs as many
            // columns as dt, in dt's order.
            controlArchive.Table.Columns.Remove("Время");
            setFieldsInfo(mtr, MtrDataType.Control, controlArchive.Table);


            foreach (DataRow row in dt.Rows)
            {
                controlArchive.Table.Rows.Add(row.ItemArray);
            }

            dbs.InsertIntervalArchive(mtr, mtrId, controlArchive, InsertFlags.DeleteExistingRecords | InsertFlags.BulkInsert);

            // Counts the rows in the control table after the insert.
            recsProcessed += controlArchive.Table.Rows.Count;
        }



        /// <summary>
        /// Drops the listed columns from a table where present; absent names are ignored.
        /// ImportSyncData and ImportTotals call it only when the meter is Meter.SPT943, not
        /// SPT943rev3.
        /// </summary>
        private static void remove43rev3Fields(DataTable dt)
        {
            var mustRemove = new string[]{"ТВ1_dt", "ТВ1_tв", "ТВ1_Tmin", "ТВ1_Tmax", "ТВ1_Tdt", "ТВ1_Tэп", "ТВ1_Tф", "ТВ1_Tн", "ТВ1_Tш", "ТВ1_DS", 
                        "ТВ2_dt", "ТВ2_tв", "ТВ2_Tmin", "ТВ2_Tmax", "ТВ2_Tdt", "ТВ2_Tэп", "ТВ2_Tф", "ТВ2_Tн", "ТВ2_Tш", "ТВ2_DS"};
            foreach (string tag in mustRemove)
            {
                if (dt.Columns.IndexOf(tag) >= 0)
                {
                    dt.Columns.Remove(tag);
                }
            }
        }

        /// <summary>
        /// Replaces each NS/DS column found with a byte[] column of the same name. A null stays
        /// null, a byte or int becomes the four bytes of BitConverter.GetBytes, and a string must
        /// start with '$' followed by hex digit pairs; any other type throws. The converted columns
        /// end up after all others, not in their old places.
        /// </summary>
        private void transformNsDs(DataTable t)
        {
            t.BeginLoadData();

            const string TMPSUF = "_tmp";

            var nsnames = new string[] { "NS", "DS", "ТВ1_NS", "ТВ2_NS", "ТВ1_DS", "ТВ2_DS" };

            var nsCols = new List<DataColumn>();
            var resultCols = new List<DataColumn>();

            foreach (var tag in nsnames)
            {
                if (t.Columns.Contains(tag))
                {
                    DataColumn ns = t.Columns[tag];
                    nsCols.Add(ns);
                    // A temporary byte[] column is added because the DataType of a column that
                    // already holds data cannot be changed.
                    DataColumn c = t.Columns.Add(t.Columns[tag].ColumnName + TMPSUF, typeof(Byte[]));
                    resultCols.Add(c);
                }
            }


            for (int row = 0; row < t.Rows.Count; row++)
            {
                for (int colNo = 0; colNo < nsCols.Count; colNo++)
                {
                    byte[] val = null;
                    object o = t.Rows[row].ItemArray[nsCols[colNo].Ordinal];
                    if (o == DBNull.Value)
                    {
                        val = null;
                    }
                    else if ((o is byte) || (o is int))
                    {
                        int v = Convert.ToInt32(o);
                        val = BitConverter.GetBytes(v);
                    }
                    else if (o is string)
                    {
                        string v = o as string;
                        if (!v.StartsWith("$"))
                        {
                            throw new Exception("wrong NS string format");
                        }
                        // Pairs are read left to right and stored from the end, so "$0102" gives
                        // [0x02, 0x01]. An odd last digit is ignored, so "$012" gives one byte.
                        val = new byte[(v.Length - 1) / 2];
                        for (int k = 0; k < val.Length; k++)
                        {
                            val[val.Length - 1 - k] = Convert.ToByte(v.Substring(1 + 2 * k, 2), 16);
                        }
                    }
                    else
                    {
                        throw new NotImplementedException(string.Format("NS of type {0} is unsupported yet", o.GetType()));
                    }
                    t.Rows[row][resultCols[colNo]] = val;
                }
            }

            t.AcceptChanges(); 
            // rename was not possible inside of LoadDataMode

            for (int colNo = 0; colNo < nsCols.Count; colNo++)
            {
                // Each original column is removed before its byte[] copy takes the freed name,
                // since two columns cannot share a name.
                string origName = nsCols[colNo].ColumnName;
                t.Columns.Remove(nsCols[colNo]);
                t.Columns[resultCols[colNo].Ordinal].ColumnName = origName;
            }

            t.EndLoadData();
        }


        /// <summary>
        /// импорт итоговых показаний для устаревших моделей приборов (начиная со "Логика-941", аналогов не имеющих,
        /// где итоги по-отдельности (Т961-1.37 и Т961-1.38 могут усреднять/вычитывать значения тепловычислителей)
        /// </summary>
        /// <param name="mdbCID">ID устройства в базе данных МДБ</param>
        /// <param name="legacyType">"устаревший" тип устройства</param>
        /// <param name="newMtrID">ID устройства в новой базе данных</param>
        /// <param name="mtr">устройство, куда импортируются итоги</param>
        private void ImportTotals(int mdbCID, int legacyType, int newMtrID, Meter mtr)
        {
            //------ табала itorgi содержит 2 записи для одного момента времени с итогами по тепловычислителям ТВ1 и ТВ2
            string totalsArchTableName, totalsUnitsTableName;
            // Archive 8 holds totals. Import calls this only for meters without a control archive.
            GetMDBIntervalArchiveName(legacyType, 8, out totalsArchTableName, out totalsUnitsTableName);

            DataTable dt = new DataTable();
            OleDbDataAdapter oda = new OleDbDataAdapter("SELECT * from " + totalsArchTableName + 
                " WHERE parent_id=" + mdbCID.ToString(), mdbConnection);
            oda.Fill(dt);
            //---- исключаем parent_id из таблицы записей ----
            dt.Columns.Remove("PARENT_ID");

            if (mtr == Meter.SPT943)
            {
                remove43rev3Fields(dt);
            }


            // "ТС" becomes "TC". Other names starting with "Т" but not "ТВ" have every "Т"
            // replaced by "T", so they match storage field names.
            for (int ci = 0; ci < dt.Columns.Count; ci++)
            {
                DataColumn dc = dt.Columns[ci];
                if (dc.ColumnName == "ТС")
                {
                    dc.ColumnName = "TC";
                }
                else
                {
                    if ((dc.ColumnName.StartsWith("Т")) &&
                        (!(dc.ColumnName.StartsWith("ТВ"))))
                    {
                        dc.ColumnName = dc.ColumnName.Replace('Т', 'T');
                    }
                }
            }
            // "Ти" is renamed to "Tи" when present.
            int tiIndex = dt.Columns.IndexOf("Ти");
            if (tiIndex >= 0)
            {
                dt.Columns[tiIndex].ColumnName = "Tи";
            }
            if (dt.Columns.IndexOf("Ти") >= 0)
            {
                dt.Columns[tiIndex].ColumnName = "Tи";
            }

            //--- заполняем ассоциативны словарь соответствия имен каналов/накопителей между старой и новой схемами
            DbField[] storageColumns = mtr.GetStorageColumns(MtrDataType.Totals);
            // fldMap is indexed like dt's columns. Entry 0, the time column, stays null and is
            // never read.
            DbField[] fldMap = new DbField[dt.Columns.Count];

            for (int col = 1; col < dt.Columns.Count; col++)
            {
                int ord, ch = -1;
                DataColumn c = dt.Columns[col];
                if (mtr is Galsanor6)
                {
                    // Galsanor6 names "<ordinal>т<channel>" or with 'п' are matched by ordinal and
                    // channel, so "3т1" finds ordinal 3 on channel 1. A name with neither letter
                    // stays unmapped and throws.
                    string[] parts = c.ColumnName.Split(new char[] { 'т', 'п' });
                    if (parts.Length > 1)
                    {
                        ord = Convert.ToInt32(parts[0]);
                        ch = Convert.ToInt32(parts[1]);
                        // The first storage column with this channel number and ordinal is taken.
                        fldMap[col] = storageColumns.FirstOrDefault(x => (x.Channel.No == ch) && (x.Ordinal == ord));
                    }
                }
                else if (mtr is Galsanor4)
                {
                    // A Galsanor4 column maps to the first storage field whose name normalises to
                    // the same string.
                    string latName = Conversions.RusStringToStableAlphabet(c.ColumnName);
                    fldMap[col] = storageColumns.FirstOrDefault(x => (Conversions.RusStringToStableAlphabet(x.FieldName) == latName));
                }
                // A data column with no storage field throws and fails the node's import. For
                // meters that are neither Galsanor6 nor Galsanor4 no column is mapped, so any data
                // column throws.
                if (fldMap[col] == null)
                {
                    throw new Exception(string.Format("totals: field {0} not found", c.ColumnName));
                }
                else
                {
                    // Columns take the storage field names, and getEUInfo then matches the units
                    // table against these names.
                    c.ColumnName = fldMap[col].FieldName;
                }
            }




            getEUInfo(mtr, mdbCID, MtrDataType.Totals, dt, totalsUnitsTableName);


            // Each row becomes one list of tags, one per data column, carrying the row's time, the
            // raw value and the column's unit. DBNull values are passed on as they are.
            var res = new List<List<DataTag>>();

            foreach (DataRow row in dt.Rows)
            {
                List<DataTag> tags = new List<DataTag>();
                DateTime timeStamp = (DateTime)row[0];
                for (int fldNo = 1; fldNo < dt.Columns.Count; fldNo++)
                {
                    DataTag t = new DataTag((DataTagDef)fldMap[fldNo].TagDef, fldMap[fldNo].Channel.No, null);
                    t.Value = row[fldNo];
                    t.EU = (string)dt.Columns[fldNo].ExtendedProperties["eu"];
                    t.TimeStamp = (DateTime)row[0];
                    tags.Add(t);
                }
                res.Add(tags);
            }

            dbs.InsertTotals(newMtrID, res.ToArray());
            
        }



        /// <summary>
        /// Returns the value at t if timestamps holds t, else the value at the first later
        /// timestamp, else defaultValue. With timestamps [t1, t3] and values [5, 7], a t before t1
        /// gives 5, a t between them gives 7, and a t after t3 gives the default. Timestamps must
        /// be ascending, as BuildRdRhDictionaries makes them; when its MaxValue entry is present,
        /// the default is not reached.
        /// </summary>
        private int findNearest(DateTime[] timestamps, int[] values, DateTime t, int defaultValue)
        {
            int i = Array.BinarySearch(timestamps, t);

            if (i >= 0)
            { // t exists in timestamps
                return values[i];
            }

            int wanted = ~i; //first timestamp greater than t, or timestamps.length
            if (wanted < values.Length)
            {
                return values[wanted];
            }
            return defaultValue;
        }



        /// <summary>
        /// Reads only the newest parameter snapshot of the node (archive 7, ordered by time
        /// descending). It passes the rd, rh, nt and hwRev values found there to
        /// dbs.UpdateMeterInfo. Nothing is updated when the node has no snapshot.
        /// </summary>
        private void UpdateMeterFromParameters(PrologContext ef, int mdbNodeID, int legacyDevType, DbServices.Node nr, Meter mtr)
        {
            string paramTable, unitsTable;
            DateTime t;
            GetMDBIntervalArchiveName(legacyDevType, 7, out paramTable, out unitsTable);

            OleDbCommand cmd = new OleDbCommand(string.Format("SELECT TOP 1 * FROM {0} WHERE parent_id={1} ORDER BY Время DESC", paramTable, mdbNodeID.ToString()), mdbConnection);
            OleDbDataReader rdrParams = cmd.ExecuteReader();

            if (rdrParams.Read())
            {
                // Column 1 is the snapshot time; values start at column 2.
                t = (DateTime)rdrParams[1];

                var info = new VitalInfo();

                for (int i = 2; i < rdrParams.FieldCount; i++)
                {
                    object v = rdrParams.GetValue(i);
                    // Any exception while reading one value, such as converting DBNull or
                    // non-numeric text, is swallowed and leaves that field unset.
                    try
                    {
                        if (mtr is Galsanor6)
                        {
                            // Galsanor6 values ending in '?' are treated as missing.
                            if ((v is string) && (v.ToString().EndsWith("?")))
                            {
                                v = null;
                            }
                            // Galsanor6 names split on 'н' or 'п' into parameter and channel
                            // numbers, so "025н00" gives 25 (RD) on channel 0. Parameter 24 sets
                            // RH and 99 sets the hardware revision.
                            var s = rdrParams.GetName(i).Split(new char[] { 'н', 'п' });
                            int par = Convert.ToInt32(s[0]);
                            int ch = 0;
                            if (s.Length > 1)
                            {
                                ch = Convert.ToInt32(s[1]);
                            }
                            switch (par)
                            {
                                case 24: info.rh = (v == null) ? (byte?)null : Convert.ToByte(v); break;
                                case 25: info.rd = (v == null) ? (byte?)null : Convert.ToByte(v); break;
                                case 99: info.hwRev = v.ToString(); break;
                            }
                        }
                        else
                        {
                            // Galsanor4 names are compared in upper case.
                            switch (rdrParams.GetName(i).ToUpper())
                            {
                                case "СП": break;

                                case "ТВ1_СП": break;

                                // The "СР", "ЧР" and "NT" columns set RD, RH and NT, with NULL
                                // giving a null value.
                                case "СР": info.rd = (v == DBNull.Value) ? (byte?)null : Convert.ToByte(v); break;

                                case "ЧР": info.rh = (v == DBNull.Value) ? (byte?)null : Convert.ToByte(v); break;

                                case "NT": info.nt = (v == DBNull.Value) ? (byte?)null : Convert.ToByte(v); break;
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }

                }

                dbs.UpdateMeterInfo(ef, nr, info);
            }
            rdrParams.Close();
        }



        Dictionary<string, Tuple<string, string>> readParamSnapshot(OleDbDataReader mdbRdr, Dictionary<string, string> eus)
        {
            var r = new Dictionary<string, Tuple<string, string>>();

            return r;
        }


        /// <summary>
        /// Turns each row of the node's parameter table (archive 7) into an MtrParamsSnapshot.
        /// Every column maps to a tag through FindTag, with a property and name built per meter
        /// kind, and the tag gets the value, unit and row time. All snapshots are inserted together
        /// with MergeClones, and nSnapshots reports their number. A column with no matching tag
        /// closes the reader and throws, failing the node.
        /// </summary>
        private void ImportParameters(int mdbNodeID, int legacyDevType, int nodeId,  Meter mtr, out int nSnapshots)
        {
            var timer = new System.Diagnostics.Stopwatch();
            timer.Start();

            string paramTable, paramUnitsTable;
            GetMDBIntervalArchiveName(legacyDevType, 7, out paramTable, out paramUnitsTable);
            // Units come from the first row of the units table, keyed by column name ignoring
            // case. Add throws when two names differ only in case.
            var eus = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (!string.IsNullOrEmpty(paramUnitsTable))
            {
                OleDbCommand cmd = new OleDbCommand(string.Format("SELECT * FROM {0} WHERE parent_id={1}", paramUnitsTable, mdbNodeID.ToString()), mdbConnection);
                OleDbDataReader rdrParamUnits = cmd.ExecuteReader();

                if (rdrParamUnits.Read())
                {
                    for (int i = 1; i < rdrParamUnits.FieldCount; i++)
                    {
                        eus.Add(rdrParamUnits.GetName(i), Conversions.normalizeEu(rdrParamUnits[i].ToString()));
                    }
                }
                rdrParamUnits.Close();
            }


            OleDbCommand cmd1 = new OleDbCommand(string.Format("SELECT * FROM {0} WHERE parent_id={1}", paramTable, mdbNodeID.ToString()), mdbConnection);
            OleDbDataReader rdrParams = cmd1.ExecuteReader();


            // Columns in skipTags are never imported. forbiddenTagsT943 applies only to
            // Meter.SPT943, after the channel prefix is removed.
            var skipTags = new HashSet<string>(new string[] {"FW", "PW", "054н54", "054н55", "054н56"});
            var forbiddenTagsT943 = new HashSet<string>(new string[] {"Уdt", "КУ2", "НУ2", "УВ2", "УН2", "ATmin", "ATmax", "ATэп", "ATф"});

            var paramSnapshots = new MtrParamsSnapshotList(mtr);

            while (rdrParams.Read())
            {
                var snapshot = new MtrParamsSnapshot(mtr);
                var eventTime = (DateTime)rdrParams[1];

                if (mtr == Meter.SPG741)
                {
                    var stageNo = Convert.ToInt32(rdrParams["СП"]);
                }

                for (int col = 2; col < rdrParams.FieldCount; col++)
                {
                    string colName = rdrParams.GetName(col);

                    if (skipTags.Contains(colName))
                    {
                        continue;
                    }

                    string colUnits = null;
                    if (eus.ContainsKey(colName))
                    {
                        colUnits = eus[colName];
                    }

                    object val = rdrParams[col];
                    // Date and time values are stored as text: "ДО" as dd-MM-yy, "ТО" as HH-mm-ss,
                    // and "ВМН" and "ВМК" as HH-mm.
                    if (colName == "ДО" && (val is DateTime)) {
                        val = ((DateTime)rdrParams[col]).ToString("dd-MM-yy");
                    }
                    if (colName == "ТО" && (val is DateTime))
                    {
                        val = ((DateTime)rdrParams[col]).ToString("HH-mm-ss");
                    }
                    if ((colName == "ВМН") || (colName == "ВМК")) {
                        if (val is DateTime)
                        {
                            val = ((DateTime)rdrParams[col]).ToString("HH-mm");
                        }
                    }


                    int ordinal = -100;
                    string property = "";

                    if (mtr is Galsanor4)
                    {
                        // "КСБД" is stored as the snapshot's MHash, not as a tag.
                        if (colName == "КСБД")
                        {
                            snapshot.MHash = Convert.ToString(val);
                            continue;
                        }

                        // "ТВ1_Q" gives property "ТВ", ordinal 1 and name "Q", looked up under
                        // "ТВ1". Names without the prefix use "ОБЩ".
                        if (colName.StartsWith("ТВ1_") || colName.StartsWith("ТВ2_"))
                        {
                            property = "ТВ";
                            ordinal = Convert.ToInt32(colName.Substring(2, 1)); // "TB1_xxx" -> 1 в позиции но-00
                            colName = colName.Substring(4);  // "xxx"
                        }
                        else {
                            property = "ОБЩ";
                            ordinal = 0;
                        }

                        // малой кровью - игнорируем ошибочные названия параметров для варианта настроек 941/942 у 943-го
                        if ((mtr == Meter.SPT943) && forbiddenTagsT943.Contains(colName))
                        {
                            continue;
                        }

                        if ((mtr == Meter.SPT943) || (mtr == Meter.SPT943rev3))
                        {
                            // For both SPT943 variants, "AT" is looked up as "AQ".
                            if (colName == "AT")
                            {
                                colName = "AQ";
                            }
                        }

                        // A name in round brackets is looked up with square brackets, so "(x)"
                        // becomes "[x]".
                        if (colName.StartsWith("(") && colName.EndsWith(")"))
                        {
                            colName = colName.Replace('(', '[').Replace(')', ']');
                        }
                    }
                    else if (mtr is Galsanor6)
                    {
                        string[] parts = colName.Split(new char[] { 'п', 'т' }); // для 55 ревизии - 'т', для возможных будущих - 'п'
                        if ((colName.Contains("п")) || (colName.Contains("т")))
                        {
                            property = colName.Substring(parts[0].Length, 1);
                            ordinal = Convert.ToInt32(parts[1]);
                            colName = parts[0];
                            continue;
                        }
                        else
                        {
                            property = "0";
                            ordinal = 0; 

                            // A bare "031" or "099" is looked up as "031н00" or "099н00" when the
                            // meter has that tag on channel "0".
                            if (colName == "031")
                            {
                                if ((mtr.FindTag("0", "031н00")) != null)
                                {
                                    colName = "031н00";
                                }
                            }
                            if (colName == "099")
                            {
                                if ((mtr.FindTag("0", "099н00")) != null)
                                {
                                    colName = "099н00";
                                }
                            }
                            string ms = Convert.ToString(val);
                            // A value of "054н06" that is present and does not end in '?' also
                            // becomes the snapshot's MHash; the column is still stored as a tag.
                            if (colName == "054н06" && !string.IsNullOrEmpty(ms) && !ms.EndsWith("?"))
                            {
                                snapshot.MHash = ms;
                            }
                        }
                    }


                    // Ordinal 0 uses the property alone, so Galsanor6 general columns look up "0"
                    // and Galsanor4 ones "ОБЩ".
                    string prop = ordinal == 0 ? property : property + ordinal.ToString();
                    DataTag t = snapshot.FindTag(prop, colName);

                    if (t == null)
                    {
                        rdrParams.Close();
                        throw new Exception(string.Format("параметр {0} не найден в списке настроечных параметров", colName));
                    }


                    // Float and double values are converted to float and written as
                    // invariant-culture text with up to eight decimals, so 1.5 gives "1.5" and 2.0
                    // gives "2".
                    if ((val is float) || (val is Double))
                    {
                        val = Convert.ToSingle(val).ToString("0.########", System.Globalization.CultureInfo.InvariantCulture);
                    }

                    if (val == DBNull.Value)
                    {
                        val = null;
                    }

                    // "м2" and "м3" in units become "м²" and "м³".
                    if (colUnits != null)
                    {
                        colUnits = colUnits.Replace("м2", "м²").Replace("м3", "м³");
                    }
                    t.Value = val;
                    t.EU = colUnits;
                    t.TimeStamp = eventTime;
                }

                // Galsanor4 units are recomputed from the snapshot's own values, replacing the units
                // read from the table.
                if (mtr is Galsanor4)
                {
                    recalcX4EUs(snapshot);
                }

                paramSnapshots.Add(snapshot);
            }
            rdrParams.Close();

            // Nothing is inserted for a node without snapshots.
            if (paramSnapshots.Count > 0)
            {
                dbs.InsertParamsSnapshots(nodeId, paramSnapshots, DbService.InsertParamsOptions.MergeClones);
            }
            nSnapshots = paramSnapshots.Count;

            timer.Stop();
        }


        /// <summary>
        /// Recomputes the unit of every tag in a Galsanor4 snapshot. The meter's EngUnits tags take
        /// their values from snapshot tags with the same channel and key. BuildEUDict turns them
        /// into a unit table, and each tag's unit comes from getEU with its TagDef4 Units. Any
        /// exception is swallowed, leaving the units as set so far.
        /// </summary>
        private void recalcX4EUs(MtrParamsSnapshot ps)
        {
            try
            {
                var m = ps.meter as Galsanor4;
                DataTag[] totalTags = null;
                // Meters without EngUnits tags keep the units read from the table.
                if (!m.GetWellKnownTags().TryGetValue(ImportantTag.EngUnits, out totalTags))
                {
                    return;
                }

                // fill-in totals from current values
                foreach (DataTag t in totalTags)
                {
                    var curval = ps.FindTag(t.Channel.Name, t.def.Key);
                    if (curval != null)
                    {
                        t.Value = curval.Value;
                    }
                }

                var d = m.BuildEUDict(totalTags);

                foreach (DataTag dt in ps)
                {
                    dt.EU = Galsanor4.getEU(d, (dt.def as TagDef4).Units);
                }

            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Creates or updates one client per Abonents row, matched by name, and returns them keyed
        /// by the legacy name for Import's node loop. Two rows with the same name make ac.Add
        /// throw, which ends the import in Import's outer catch.
        /// </summary>
        private Dictionary<string, Client> ImportAbonents(PrologContext ef)
        {
            logger.Info("импорт абонентов");
            var ac = new Dictionary<string, Client>();
            OleDbCommand cmdAbon = new OleDbCommand("select * from Abonents", mdbConnection);
            OleDbDataReader rdrAbon = cmdAbon.ExecuteReader();
            while (rdrAbon.Read())
            {
                var name = rdrAbon["Название"].ToString();
                var orgName = Convert.ToString(rdrAbon["Организация"]);
                var addr = Convert.ToString(rdrAbon["Адрес"]);
                var ph1 = Convert.ToString(rdrAbon["Телефон"]);
                var ph2 = Convert.ToString(rdrAbon["Телефон"]);

                // Each bank detail with a value is written as a "name: value" line ahead of the
                // comment, for example "ИНН: 123" followed by a line break.
                var details = new string[] { "ИНН", "ОКОНХ", "ОКПО", "РасчетныйСчет", "КоррСчет", "Банк", "БИК" };

                var contacts = Convert.ToString(rdrAbon["КонтЛицо"]);

                string det = "";
                for (int i = 0; i < details.Length; i++)
                {
                    object v = rdrAbon[details[i]];
                    if (v != null && v != DBNull.Value)
                    {
                        det = det + details[i] + ": " + v.ToString() + "\r\n";
                    }
                }
                string cmt = det + rdrAbon["Комментарий"].ToString();
                // SingleOrDefault throws if the target database already has two clients with this
                // name.
                var client = ef.Clients.SingleOrDefault(x => x.name == name);
                bool isNew = false;
                if (client == null)
                {
                    client = new Client();
                    isNew = true;
                }
                // Empty strings are stored as null.
                client.name = string.IsNullOrEmpty(name) ? null : name;
                client.org = string.IsNullOrEmpty(orgName) ? null : orgName;
                client.address = string.IsNullOrEmpty(addr) ? null : addr;
                client.phone = string.IsNullOrEmpty(ph1) ? null : ph1;
                client.email = string.IsNullOrEmpty(ph2) ? null : ph2;
                client.person = string.IsNullOrEmpty(contacts) ? null : contacts;
                client.comment = string.IsNullOrEmpty(cmt) ? null : cmt;
                if (isNew)
                {
                    ef.Clients.Add(client);
                }
                ac.Add(name, client);
            }

            // The default client for new nodes is added to the map when no abonent has its name,
            // because Import assigns it to nodes without an abonent.
            if (!ac.ContainsKey(Globals.NewNodesCltName))
            {
                Client c = DbService.Instance.getNewNodesDefaultClient(ef);
                ac.Add(c.name, c);
            }
            // Saved once after all rows, before Import reads the clients' ids.
            ef.SaveChanges();
            return ac;
        }


        /// <summary>
        /// returns string trimmed of whitespace or null if empty string or null provided as parameter
        /// </summary>
        private string nullStr(object o)
        {
            // Whitespace-only text and DBNull, whose ToString is empty, both give null.
            var s = o != null ? o.ToString().Trim() : null;
            return (s == null || s.Length <= 0) ? null : s;
        }


        /// <summary>
        /// импортирует в таблицу Buses из базы данных МДБ информацию о соединениях
        /// </summary>
        private void ImportConnections(PrologContext ef)
        {
            // Adds a bus for each node with a nonzero connection type and a non-empty address,
            // unless one with the same protocol, connection type and address already exists.
            // Changes are saved after every row.
            logger.Info("импорт соединений");

            OleDbCommand cmd = new OleDbCommand("SELECT * FROM Nodes LEFT JOIN Abonents ON Nodes.Abon_ID = Abonents.ID", mdbConnection);
            OleDbDataReader rdrN = cmd.ExecuteReader();

            // Column names are collected first because PCNT may be absent, and reading a missing
            // name through the reader's indexer throws.
            var colNames = new List<string>();
            for (int i = 0; i < rdrN.FieldCount; i++)
            {
                colNames.Add(rdrN.GetName(i));
            }

            while (rdrN.Read())
            {
                object legacyconnType = rdrN["ТипСвязи"];

                string addr = rdrN["АдресСоединения"].ToString().Trim();

                object localAddr = null;
                if (colNames.IndexOf("PCNT") >= 0)
                {
                    localAddr = rdrN["PCNT"];
                }

                // Only rows whose connection type is a byte above 0 get a bus; NULL and offline
                // rows are skipped.
                if (legacyconnType is byte && (byte)legacyconnType > 0)
                {
                    var meterType = DeviceTypeToMeterType(Convert.ToByte(rdrN["type"]));

                    Bus b = new Bus() { id = -1 };
                    b.proto = meterType.BusType;
                    b.ConnectionType = CodeToConnectionType((byte)legacyconnType);
                    if (string.IsNullOrEmpty(addr))
                    {
                        // continue skips the SaveChanges at the end of this iteration; earlier
                        // rows have already been saved.
                        continue;
                    }
                    b.address = addr;

                    if (b.ConnectionType == ConnectionType.Serial)
                    {
                        // PortSpeed is an index into this table, so 5 gives 9600. A missing,
                        // non-int or out-of-range value gives 2400.
                        int[] tabBaud = { 300, 600, 1200, 2400, 4800, 9600, 19200, 38400, 57600, 115200};

                        object pbo = rdrN["PortSpeed"];
                        if ((pbo is int) && (((int)pbo) >= 0) && (((int)pbo) < tabBaud.Length))
                        {
                            b.baudRate = (BaudRate)tabBaud[(int)pbo];
                        }
                        else
                        {
                            b.baudRate = BaudRate.br2400;
                        }
                    }
                    else if (b.ConnectionType == ConnectionType.Radius)
                    {
                        string simRas;
                        UInt16 port;
                        string user;
                        string pass;
                        string ado;
                        int channel;
                        // The old Radius address is rewritten in the new form, with the password
                        // kept apart. Import rewrites the node's address the same way, so its bus
                        // lookup finds this bus.
                        SplitRadiusAddrOld(addr, out simRas, out port, out user, out pass, out ado, out channel);
                        b.address = RadiusConnection.CombineAddr(simRas, port, user, ado, channel);
                        b.password = pass;
                    }

                    // PCNT becomes the local address only when it is an int from 0 to 255.
                    if (localAddr is int && (int)localAddr >= 0 && (int)localAddr <= 255)
                    {
                        b.localAddr = Convert.ToByte(localAddr);
                    }
                    else
                    {
                        b.localAddr = null;
                    }

                    // A bus carries one protocol, so two meter types sharing an address get a bus
                    // each, as Import's bus lookup for a new node expects.
                    bool exists = ef.Buses.Any(x => x.proto == b.proto && x.connType == b.connType && x.address == b.address);
                    if (!exists)
                    {
                        ef.Buses.Add(b);
                    }
                }

                ef.SaveChanges();
            }
        }

        public static void SplitRadiusAddrOld(string radAddr, out string address, out UInt16 port, out string user,
            out string password, out string adapterId, out int adsLine)
        {
            string[] a = radAddr.Split('@');
            string[] usr = a[0].Split(':');
            user = usr[0];
            if (usr.Length == 2)
            {
                password = usr[1];
            }
            else
            {
                password = null;
            }

            string[] lab = a[1].Split('/');
            adapterId = lab[1];
            adsLine = Convert.ToByte(lab[2]);

            string[] pa = lab[0].Split(':');
            address = pa[0];
            port = Convert.ToUInt16(pa[1]);
        }


        /// <summary>
        /// Maps the legacy ТипСвязи codes 0 to 5 to a ConnectionType, so 4 gives Radius. Other
        /// codes throw.
        /// </summary>
        private static ConnectionType CodeToConnectionType(byte connCode)
        {
            switch (connCode)
            {
                case 0:
                    return ConnectionType.Offline;
                case 1:
                    return ConnectionType.Modem;
                case 2:
                    return ConnectionType.TCP;
                case 3:
                    return ConnectionType.Serial;
                case 4:
                    return ConnectionType.Radius;
                case 5:
                    return ConnectionType.UDP;
                default:
                    throw new Exception("unknown connection type code");
            }
        }

        /// <summary>
        /// Tries the name, then name_1, name_2 and so on, ignoring case, until no saved node has
        /// it: with "A" and "a_1" taken, "A_2" is returned. Only saved nodes are checked, which is
        /// why Import saves each new node at once.
        /// </summary>
        private string CheckGenerateUniqueNodeName(PrologContext ef, string nodeName)
        {
            bool exists;
            var j = 0;
            string uniqueName;
            do
            {
                uniqueName = nodeName;
                if (j > 0)
                {
                    uniqueName += "_" + j.ToString();
                }
                exists = ef.Nodes.SingleOrDefault(x => x.name.Equals(uniqueName, StringComparison.OrdinalIgnoreCase)) != null;
                j++;
            } while (exists);
            return uniqueName;
        }


        /// <summary>
        /// Throws OperationCanceledException once cancellation is requested. Inside Import's
        /// per-node try it is caught without logging and the loop moves on. The next checkCancel at
        /// the top of the loop then throws to the outer catch, which logs the cancellation and ends
        /// the import.
        /// </summary>
        private void checkCancel()
        {
            if (cancellationToken.IsCancellationRequested)
            {
                throw new OperationCanceledException();
            }
        }


        public void Import(string legacyMdbPath, DbService dbs, CancellationToken cancellationToken)
        {
            this.dbs = dbs;
            
            PrologContext ef = new DbServices.PrologContext();

            legacyMdbFile = legacyMdbPath;
            // Opens the file through the Jet 4.0 OLE DB provider, with the path quoted inside the
            // connection string.
            mdbConnection = new OleDbConnection("Provider = Microsoft.Jet.OLEDB.4.0; Data Source = \"" + legacyMdbFile + "\";");
            try
            {
                mdbConnection.Open();
                this.cancellationToken = cancellationToken;

                logger.Info("импорт базы данных " + legacyMdbFile);

                // The version is major*10 + minor, so 3.5 gives 35. An older file is logged and
                // nothing is imported; the finally block still closes the connection.
                OleDbCommand verCmd = new OleDbCommand("select major*10+minor as version from MSysVersion", mdbConnection);
                int mdbVer = (int)verCmd.ExecuteScalar();
                if (mdbVer < 35)
                {
                    logger.Warn("Ошибка импорта. Версия импортируемой БД должна быть не ниже чем 3.5");
                    return;
                }

                // Clients and buses are imported first, so nodes created below can be linked to
                // them.
                var abonents = ImportAbonents(ef);
                checkCancel();

                ImportConnections(ef);
                checkCancel();

                OleDbCommand cmd1 = new OleDbCommand("SELECT Count(*) from nodes", mdbConnection);
                // All rows are counted, including type 0 and unsupported meters; this count is the
                // progress denominator.
                int total = (int)cmd1.ExecuteScalar();

                // Both tables have ID and Название columns, so fields are read with qualified
                // names such as "Nodes.ID".
                OleDbCommand cmd = new OleDbCommand("SELECT * FROM nodes LEFT JOIN abonents ON nodes.abon_id=abonents.id ORDER BY Nodes.Id", mdbConnection);

                OleDbDataReader rdrN = cmd.ExecuteReader();
                int doneSteps = 0;
                while (rdrN.Read())
                {
                    checkCancel();

                    int mdbNodeID = Convert.ToInt32(rdrN["Nodes.ID"]);
                    int mdbtype = (int)rdrN["Type"];

                    if (mdbtype == 0)
                    {
                        // "файл-сервер" - пропуск
                        continue;
                    }

                    var mtr = DeviceTypeToMeterType(mdbtype);

                    // особый случай - РиРСВ с модификацией алгоритма (только для варианта Т943)
                    if (mtr == Meter.SPT943)
                    {
                        // An SPT943 becomes SPT943rev3 when T943_ARCHIVE has a "ТВ1_Tш" column and
                        // the node has rows in T943_CTRL_ARCHIVE_UNITS or parameter rows with
                        // ATmin set. The SchemaOnly read with WHERE 1=0 fetches column information
                        // without data.
                        OleDbCommand qCmd = new OleDbCommand("SELECT * FROM T943_ARCHIVE WHERE 1=0", mdbConnection);
                        using (OleDbDataReader dr = qCmd.ExecuteReader(CommandBehavior.SchemaOnly))
                        {
                            var schema = dr.GetSchemaTable();
                            if (schema.Select("ColumnName='ТВ1_Tш'").Length == 1)
                            {
                                //прибор имеет поля "с расширенной вариацией"!
                                int legacyNCntrlUnits = (int)(new OleDbCommand(string.Format(
                                    "SELECT Count(*) FROM T943_CTRL_ARCHIVE_UNITS WHERE PARENT_ID={0}", mdbNodeID),
                                    mdbConnection)).ExecuteScalar();
                                int legacyNCntrlPars = (int)(new OleDbCommand(string.Format(
                                    "SELECT Count(*) FROM T943_PARAMETERS WHERE PARENT_ID={0} AND ([ТВ1_ATmin] IS NOT NULL OR [ТВ2_ATmin] IS NOT NULL)", mdbNodeID),
                                    mdbConnection)).ExecuteScalar();
                                if (legacyNCntrlUnits > 0 || legacyNCntrlPars > 0)
                                {
                                    mtr = Meter.SPT943rev3;
                                }
                            }
                        }
                    };


                    var devID = nullStr(rdrN["Device_ID"]);


                    var mtrName = mtr.GetType().Name;
                    // An existing node is matched by meter type name and device id. It keeps its
                    // settings, but its archives are imported again below.
                    DbServices.Node n = ef.Nodes.SingleOrDefault(x => (x.mtrType == mtrName) && (x.mtrId == devID));

                    string name = nullStr(rdrN["Nodes.Название"]);


                    // Meters with SupportedByProlog4 false are skipped and not counted in
                    // progress.
                    if (mtr.SupportedByProlog4)
                    {

                        if (n == null)
                        {
                            var uniqueName = CheckGenerateUniqueNodeName(ef, name);
                            n = DbServices.Node.Create(mtr);
                            n.mtrId = devID;
                            n.name = uniqueName;

                            object legacyConnType = rdrN["ТипСвязи"];
                            if ((legacyConnType != null) && (legacyConnType != DBNull.Value))
                            {
                                // The node is linked to the bus ImportConnections made for the
                                // same protocol, connection type and address. Radius addresses are
                                // first rewritten the same way as there.
                                ConnectionType connType = CodeToConnectionType((byte)legacyConnType);
                                string sAddr = Convert.ToString(rdrN["АдресСоединения"]);
                                if ((connType != ConnectionType.Offline) && (!string.IsNullOrEmpty(sAddr)))
                                {
                                    if (connType == ConnectionType.Radius)
                                    {
                                        UInt16 port;
                                        string host;
                                        string user;
                                        string pass;
                                        string ado;
                                        int channel;
                                        SplitRadiusAddrOld(sAddr, out host, out port, out user, out pass, out ado, out channel);
                                        sAddr = RadiusConnection.CombineAddr(host, port, user, ado, channel);
                                    }
                                    string connTypeStr = connType.ToString();
                                    Bus bus = ef.Buses.SingleOrDefault(x => (x.proto == mtr.BusType && x.connType == connTypeStr && x.address == sAddr));
                                    if (bus != null)
                                    {
                                        n.busId = bus.id;
                                    }
                                }
                            }


                            string abonentName = nullStr(rdrN["Abonents.Название"]);
                            if (string.IsNullOrEmpty(abonentName))
                            {
                                logger.Warn("отсутствует название абонента");
                                // Nodes without an abonent name go to the default new-nodes client
                                // that ImportAbonents put in the map.
                                n.clientId = abonents[Globals.NewNodesCltName].id;
                                n.Client = ef.Clients.Find(n.clientId);
                            }
                            else
                            {
                                n.clientId = abonents[abonentName].id;
                                n.Client = ef.Clients.Find(n.clientId);
                            }

                            // A numeric model of 100 or more loses 100, so "105" becomes "5".
                            // Other text is kept, and empty text becomes null.
                            string mname = rdrN["Модель"].ToString().Trim();
                            byte modnum = 0;
                            if (byte.TryParse(mname, out modnum))
                            {
                                if (modnum >= 100) modnum -= 100;
                                mname = modnum.ToString();
                            }
                            n.mtrModel = mname.Length > 0 ? mname : null;



                            if (rdrN["NT"] != DBNull.Value)
                            {
                                n.mtrNT = Convert.ToByte(rdrN["NT"]);
                            }

                            if (rdrN["RD"] != DBNull.Value)
                            {
                                n.mtrRD = Convert.ToByte(rdrN["RD"]);
                            }
                            // RD outside 1..28 and RH above 23 are stored as null.
                            if ((n.mtrRD != null) && ((n.mtrRD < 1) || (n.mtrRD > 28)))
                            {
                                n.mtrRD = null;
                            }
                            if (rdrN["RH"] != DBNull.Value)
                            {
                                n.mtrRH = Convert.ToByte(rdrN["RH"]);
                            }
                            if (n.mtrRH != null && (n.mtrRH > 23))
                            {
                                n.mtrRH = null;
                            }

                            n.location = nullStr(rdrN["Nodes.Адрес"]);
                            n.provider = nullStr(rdrN["ТеплоСнабОрг"]);
                            n.responsible = nullStr(rdrN["ОтвЛицо"]);
                            n.engineer = nullStr(rdrN["Инженер"]);
                            n.comment = nullStr(rdrN["Nodes.Комментарий"]);
                            // The comment is cut to 4095 characters.
                            if ((n.comment != null) && (n.comment.Length > 4095))
                            {
                                n.comment = n.comment.Substring(0, 4095);
                            }
                            // Nodes linked to a bus get a daily poll interval.
                            if (n.busId != null)
                            {
                                n.pollInterval = PollInterval.i1d;
                            }

                            try
                            {
                                // Saved at once so n.id exists for the archive inserts and the
                                // next unique-name check sees this name.
                                ef.Nodes.Add(n);
                                ef.SaveChanges();
                            }
                            catch (System.Data.Entity.Validation.DbEntityValidationException e)
                            {
                                var r = e.EntityValidationErrors.First();
                                // The node is not saved, so nothing can be imported into it.
                                logger.Error("узел '{0}' не сохранён: {1}", uniqueName, string.Join("; ", r.ValidationErrors.Select(x => x.ErrorMessage)));
                                // Detached so later SaveChanges calls do not try to save the
                                // rejected node again.
                                ef.Entry(n).State = System.Data.Entity.EntityState.Detached;
                                continue;
                            }

                        }
                        else
                        {
                            logger.Warn("повторно: {0} -> {1}", name, n.name);
                        }

                        checkCancel();
                        var timer = new System.Diagnostics.Stopwatch();
                        logger.Info("импорт узла '{0}' ({1} ИД={2}): ", name, mtr, devID);
                        timer.Start();

                        // This call is outside the per-node try, so an exception here ends the
                        // whole import in the outer catch.
                        UpdateMeterFromParameters(ef, mdbNodeID, mdbtype, n, mtr);
                        int recordsProcessed = 0;

                        int nSnapshots;

                        // The steps run in this order. An exception in any of them skips the rest
                        // of this node's steps and its progress step, while data already inserted
                        // for the node stays.
                        try
                        {
                            checkCancel();
                            ImportSyncData(mdbNodeID, mdbtype, n.id, mtr, ref recordsProcessed);

                            // A meter with a control archive gets it imported here and skips
                            // ImportTotals; other meters get totals instead.
                            if (mtr.HasArchive(ArchiveType.Control))
                            {
                                ImportControlArchive(mdbNodeID, mdbtype, n.id, mtr, ref recordsProcessed);
                            }
                            checkCancel();
                            ImportServiceArchives(mdbNodeID, mdbtype, n.id, mtr);

                            checkCancel();
                            if (!(mtr.HasArchive(ArchiveType.Control)))
                            {
                                ImportTotals(mdbNodeID, mdbtype, n.id, mtr);
                            }
                            checkCancel();
                            ImportParameters(mdbNodeID, mdbtype, n.id, mtr, out nSnapshots);
                        }
                        catch (Exception ex)
                        {
                            if (!(ex is OperationCanceledException))
                            {
                                logger.Error(ex);
                            }
                            continue;
                        }

                        timer.Stop();
                        logger.Info("OK ({0:F1} c)", timer.Elapsed.TotalSeconds);

                        doneSteps++;
                        if (OnProgress != null)
                        {
                            OnProgress(doneSteps * 99 / total);
                        }
                    }
                }
                // Closed only on normal completion; the finally block closes the connection in
                // every case.
                rdrN.Close();
                if (OnProgress != null)
                {
                    OnProgress(100);
                }
                logger.Info("импорт завершён");
            }
            catch (OperationCanceledException)
            {
                // Cancellation from the node loop or the version-to-connections steps ends here
                // with a warning.
                logger.Warn("отмена");
            }
            catch (Exception e)
            {
                // Any other exception that escapes the per-node try logs only its message and
                // stops the import.
                logger.Error(e.Message);
            }
            finally
            {
                mdbConnection.Close();
                mdbConnection = null;
                ef.Dispose();
                ef = null;
            }
        }

        public void updateTagDefs()
        {
        }


        /// <summary>
        /// Indexed by the TYPE byte of the archive 0 table, in the same layout as archs in
        /// ImportSyncData. Index 2 is null because those rows are skipped.
        /// </summary>
        private static object[] LegacyArchiveTypes =
        {
            ArchiveType.Hour, // 0
            ArchiveType.Day, // 1
            null, // 2
            ArchiveType.Month // 3
        };
                

    }
}
