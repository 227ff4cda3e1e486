/*
 * Fills a FastReport template with one meter node's interval data, period totals, and node, client
 * and meter-database values, then shows the report, opens the designer or renders a preview image.
 * Prepare runs the steps in order: it clears old parameters, loads the node, and calls prepareData
 * to build the detail table dtData. It then calls prepareSummary, which reads dtData to fill the
 * "Итог" source, so prepareData must run first. When no node is given, rows of random values stand
 * in for real data so a template can still be designed. Values reach the report as parameters with
 * dotted names and as tables bound by name through updateReportDataSource.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Data;
using System.Reflection;
using FastReport;
using FastReport.Data;
using FastReport.Export.Image;
using System.Drawing;
using System.IO;
using NLog;
using System.Windows.Forms;
using Galsanor.Meters;
using Galsanor.Utils;
using Galsanor.WinUtils;

namespace Prolog {

    /// <summary>
    /// Обеспечивает построение отчётов в соответствии с шаблоном ReportT или ReportG
    /// </summary>
    public class ReportP {

        /// <summary>
        /// These three properties read through to the template on every access, so they always
        /// reflect the template passed to the constructor.
        /// </summary>
        private ReportType reportType { get { return template.ReportType; } }
        private Galsanor.Meters.Meter meter { get { return template.Meter; } }
        private FastReport.Report frReport { get { return template.Report; } }

        /// <summary>
        /// Each ReportP creates its own database context in the constructor; Prepare and
        /// AddCustomProperties use it to find the node and read the property definitions.
        /// </summary>
        private DbServices.PrologContext ef;

        private Template template;

        /// <summary>
        /// Set once in the constructor from the report type. Master is the archive one level
        /// coarser than the rows; detail is the archive each report row comes from.
        /// </summary>
        private Galsanor.Meters.ArchiveType detailArchiveType, masterArchiveType;
        /// <summary>
        /// Detail rows for the current period, written by prepareData. It may be null when there is
        /// no node and the meter lacks the detail archive, and prepareSummary then returns without
        /// building totals.
        /// </summary>
        private DataTable dtData;

        /// <summary>
        /// Static, so designer settings are shared by every ReportP instance in the process,
        /// including the DontSaveReport flag that DesignReport sets.
        /// </summary>
        private static FastReport.EnvironmentSettings frEnv;
        private static Logger logger;

        /// <summary>
        /// Number of abnormal-situation flag characters read from a Galsanor6 string value, and the
        /// length of the bool array and string that accumulate and finalize build from it.
        /// </summary>
        private const int X6_ARCH_NS_LEN = 8;

        /// <summary>
        /// Prefix for report-level parameters, used for the period bounds and the summary-source
        /// flag.
        /// </summary>
        private const string rptPropPrefix = "Отчёт.";

        static ReportP() {
            frEnv = new FastReport.EnvironmentSettings();
            logger = LogManager.GetLogger(typeof(ReportP).Name);
            frEnv.DesignerSettings.ShowInTaskbar = true;
            frEnv.UseRibbonUI = false;
        }

        /// <summary>
        /// One generator per instance, shared by every fakeRow call so successive rows get
        /// different values.
        /// </summary>
        private Random rnd = new Random();

        /// <summary>
        /// Созд.объект, отвечающий за генерацию отчётов 
        /// </summary>
        /// <param name="template">шаблон отчёта - FR-шаблон</param>
        public ReportP(Template template) {
            // The context is created before the template is stored, but the archive types below
            // read the report type through the template and so must come after the assignment.
            ef = new DbServices.PrologContext();

            this.template = template;

            // A month report lists daily rows and totals them against the month archive. Any other
            // type lists hourly rows against the day archive.
            if (reportType == ReportType.Month) {
                masterArchiveType = ArchiveType.Month;
                detailArchiveType = ArchiveType.Day;
            } else {
                masterArchiveType = ArchiveType.Day;
                detailArchiveType = ArchiveType.Hour;
            }
        }

        /// <summary>
        /// Добавляет свойства в словарь шаблона
        /// </summary>
        /// <param name="type"></param>
        /// <param name="instance"></param>
        /// <param name="path"></param>
        /// <param name="typesToIgnore"></param>
        private void AddObjectToDict(System.Type type, object instance, string path, System.Type[] typesToIgnore = null) {
            // Only public instance properties are considered. With a null instance every value is
            // null, so the parameter names still reach the dictionary for the designer.
            PropertyInfo[] info = type.GetProperties(BindingFlags.Instance | BindingFlags.Public);
            foreach (PropertyInfo p in info) {
                object propVal = instance != null ? p.GetValue(instance) : null;

                // Used by Prepare to keep Pipe-typed properties of a node out of the "Узел."
                // group, since the pipes are added separately as "Узел.ТрN.".
                if (typesToIgnore != null && typesToIgnore.Contains(p.PropertyType)) continue;

                BrowsableAttribute brAttr = p.GetCustomAttribute<BrowsableAttribute>();
                // A property is skipped when it carries [Browsable(false)]; having no Browsable
                // attribute counts as visible.
                if (brAttr == null || brAttr.Browsable) {
                    string propName = p.Name;
                    NameInReportAttribute nirAttr = (NameInReportAttribute)p.GetCustomAttribute(typeof(NameInReportAttribute));
                    // Only properties with a NameInReport attribute become parameters. The
                    // attribute's text, not the C# property name, forms the parameter name.
                    if (nirAttr != null) {
                        propName = nirAttr.NameInReport;
                        // Spaces are turned into underscores so the name can be used as a
                        // parameter path; for example, "Тип узла" under path "Узел." becomes
                        // "Узел.Тип_узла".
                        propName = propName.Replace(' ', '_');
                        string path1 = path + propName;
                        frReport.SetParameterValue(path1, propVal);

                        FastReport.Data.Parameter p1 = frReport.GetParameter(path1);

                        DescriptionAttribute description = (DescriptionAttribute)p.GetCustomAttribute(typeof(DescriptionAttribute), false);
                        if (description != null) {
                            p1.Description = description.Description;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Открывает шаблон отчёта в дизайнере
        /// </summary>
        /// <param name="readOnlyMode">запрет сохранения шаблона</param>
        /// <returns></returns>
        public bool DesignReport(bool readOnlyMode) {
            // Sets the flag on the shared static settings, so it stays in effect for later
            // designer sessions until it is set again.
            frEnv.DesignerSettings.Restrictions.DontSaveReport = readOnlyMode;
            return frReport.Design();
        }

        /// <summary>
        /// Добавляет значения строки таблицы в параметры отчёта
        /// </summary>
        /// <param name="paramGroupName"></param>
        /// <param name="columns"></param>
        /// <param name="row"></param>
        private void AddDatarowAsParams(string paramGroupName, DataColumnCollection columns, DataRow row) {
            // Each column becomes one parameter named group plus "." plus the column caption. A
            // null row still creates every name, with null values.
            foreach (DataColumn c in columns) {
                string paramName = paramGroupName + "." + c.Caption;
                frReport.SetParameterValue(paramName, row == null ? null : row[c]);
            }
        }

        /// <summary>
        /// генерация фэйкового значения в каждой колонке таблицы dt
        /// </summary>
        /// <param name="r">строка dataTable</param>
        private void fakeRow(DataRow r) {
            // Read-only columns and types not listed below, such as the DateTime time column, keep
            // the values makeTimeline gave them.
            foreach (DataColumn c in r.Table.Columns) {
                if (!c.ReadOnly) {
                    if (c.DataType == typeof(float) || c.DataType == typeof(double)) {
                        // Floating columns get values in the range [0, 10).
                        r[c] = rnd.NextDouble() * 10;
                    } else if (c.DataType == typeof(byte) || c.DataType == typeof(int)) {
                        // Random.Next never returns a negative value, so the remainder lies
                        // between 0 and 99.
                        r[c] = rnd.Next() % 100;
                    } else if (c.DataType == typeof(byte[])) {
                        // Flag columns get four random bytes, each between 0 and 63.
                        byte[] b = new byte[4];
                        for (int i = 0; i < b.Length; i++) {
                            b[i] = (byte)(rnd.Next() % 64);
                        }
                        r[c] = b;
                    }
                }
            }
        }

        /// <summary>
        /// Создаёт таблицу с данными на тот случай, если G11-данные отсутствуют, и нужно просто вывести БД прибора
        /// </summary>
        /// <returns></returns>
        private DataTable generateArtificialData(DateTime start, DateTime end) {
            // This picks the same archive as detailArchiveType does in the constructor. Without
            // that archive on the meter there is nothing to imitate, and the method returns null.
            ArchiveType dataArType = reportType == ReportType.Month ? ArchiveType.Day : ArchiveType.Hour;
            if (!meter.Archives.Any(x => x.ArchiveType == dataArType))
                return null;

            MtrDataType pdType = MtrDataType.FromMeterArchiveType(dataArType);
            DataTable tbl = DbServices.DbService.Instance.GetArchiveContainer(meter, pdType);

            if (meter is Galsanor4L && pdType.IsIntervalArchive) {
                DbServices.DbService.AppendCalculatedColumns((Galsanor4L)meter, pdType, tbl);
            }

            // These are the table's key columns and are not shown in a report.
            // DataColumnCollection.Remove throws when the name is missing, so "nodeId" and "ar"
            // must exist, while "ci" is checked first.
            tbl.Columns.Remove("nodeId");
            tbl.Columns.Remove("ar");
            if (tbl.Columns.IndexOf("ci") >= 0)
                tbl.Columns.Remove("ci");

            // After this call the table holds one row for every detail interval between start and
            // end, sorted by time.
            makeTimeline(ref tbl, start, end, reportType);

            List<DataRow> selectedRows = new List<DataRow>();
            // Every row except the last two gets random values; the last two keep what
            // makeTimeline wrote.
            for (int i = 0; i < tbl.Rows.Count - 2; i++) {
                selectedRows.Add(tbl.Rows[i]);
            }

            foreach (var row in selectedRows) {
                fakeRow(row);
            }

            return tbl;
        }

        /// <summary>
        /// Обновляет источник данных отчёта
        /// </summary>
        /// <param name="reportDatasourceName"></param>
        /// <param name="table"></param>
        private void updateReportDataSource(string reportDatasourceName, DataTable table) {
            // When the template already defines a table source with this name, its column list is
            // rebuilt from the new table so that it matches the new columns.
            TableDataSource dt = frReport.Dictionary.DataSources.FindByName(reportDatasourceName) as TableDataSource;
            if (dt != null) {
                dt.Table = table;
                // Columns are named by ColumnName, while AddDatarowAsParams and the "ЕИ." and
                // "БД." parameters use Caption or ColumnName as each needs.
                dt.Columns.Clear();

                foreach (DataColumn c in table.Columns) {
                    FastReport.Data.Column frC = new FastReport.Data.Column();
                    frC.DataType = c.DataType;
                    frC.Name = c.ColumnName;

                    dt.Columns.Add(frC);
                }
            }
            // Registration runs even when the template had no such source, so a new source with
            // this name is created and enabled.
            frReport.RegisterData(table, reportDatasourceName);
            frReport.GetDataSource(reportDatasourceName).Enabled = true;
        }

        /// <summary>
        /// Приводит таблицу данных к непрерывной интервальной области, в отсутствующие записи пишет DBNull.Value
        /// </summary>
        /// <param name="dTable"></param>
        /// <param name="st"></param>
        /// <param name="en"></param>
        /// <param name="rpt"></param>
        private void makeTimeline(ref DataTable dTable, DateTime st, DateTime en, ReportType rpt) {
            // The time range is cut into detailArchiveType steps whatever report type is passed
            // in.
            DbServices.DbService.Instance.IntervalDataSetTimeline(dTable, detailArchiveType, st, en);

            // Sorting through DefaultView yields a new table, which is why the table is passed by
            // ref and the caller's variable is replaced.
            dTable.DefaultView.Sort = "tm ASC";
            dTable = dTable.DefaultView.ToTable();
        }

        /// <summary>
        /// Опрашивает БД на предмет интервальных данных
        /// </summary>
        /// <param name="node">узел</param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        private void prepareData(DbServices.Node node, DateTime start, DateTime end) {
            if (node != null) {
                // Real data for the node's detail archive over [start, end].
                dtData = DbServices.DbService.Instance.SelectIntervalData(node.Meter, node.id,
                    MtrDataType.FromMeterArchiveType(detailArchiveType), start, end);

                //гарантируем что dtData будет иметь строку на каждый день/час (даже если полностью пустую с DBNull) (это облегчает работу FR)
                makeTimeline(ref dtData, start, end, reportType);
            } else {
                dtData = generateArtificialData(start, end);
            }

            // The table is exposed under the detail archive's acronym, so a template for month
            // reports and one for day reports read different source names.
            updateReportDataSource(detailArchiveType.Acronym, dtData);
        }

        #region ------------- вспомогательные функции ------------------

        /// <summary>
        /// функция накопления значений (суммирования, ИЛИ, ...) с учётом null значений и различных типов
        /// </summary>
        /// <param name="acc"></param>
        /// <param name="varType"></param>
        /// <param name="value"></param>
        /// <param name="nonNullsCtr"></param>
        /// <returns></returns>
        /// <remarks>
        /// НС и СП НЕ суммируем, а выставляем в true. Хотя следовало бы для НС предусмотреть режим ИЛИ
        /// </remarks>
        private object accumulate(object acc, StdVar varType, object value, ref int nonNullsCtr) {
            // Nulls are not counted, so averages in finalize divide only by the rows that hold a
            // value.
            if (value == null || value == DBNull.Value)
                return acc;

            nonNullsCtr++;
            // Any numeric type is added as a double; for example, int 5 followed by float 2.5
            // gives 7.5. The previous value must already be a double here, which holds as long as
            // a column does not mix numeric values with other kinds.
            if (value is float || value is double || value is int || value is long || value is short || value is byte) {
                if (acc == null)
                    return Convert.ToDouble(value);
                else
                    return (double)acc + Convert.ToDouble(value);

            } else if (varType == StdVar.NS) {
                // Galsanor4 flags are OR-ed byte by byte across rows. A flag set in any hour or
                // day stays set in the total.
                if (value is byte[] && meter is Galsanor4) {
                    if (acc == null) {
                        // A copy, so the ORs below leave the first row's array as it was.
                        return ((byte[])value).Clone();
                    } else {
                        byte[] accBytes = (byte[])acc;
                        byte[] valBytes = (byte[])value;
                        for (int i = 0; i < accBytes.Length; i++) {
                            accBytes[i] |= valBytes[i];
                        }
                        return accBytes;
                    }

                } else if (value is string && meter is Galsanor6) {
                    bool[] accBools;
                    if (acc is bool[])
                        accBools = (bool[])acc;
                    else
                        accBools = new bool[X6_ARCH_NS_LEN];
                    // A Galsanor6 flag value is a string of '0' and '1'. Each '1' among the first
                    // eight characters sets that position; for example, "1000" then "0010" give
                    // true at positions 0 and 2.
                    string s = Convert.ToString(value).Trim();
                    // Strings shorter than eight characters touch only their own positions, and
                    // longer ones are cut at eight.
                    for (int i = 0; i < Math.Min(s.Length, X6_ARCH_NS_LEN); i++) {
                        if (s[i] == '1') accBools[i] = true;
                    }
                    return accBools;
                }

            } else if (varType == StdVar.SP) {
                // For SP the total is the last non-null value met in row order.
                return value;
            }

            // Reached for any other variable type with values of other types, and also for NS on
            // other meter types. The exception ends Prepare through its catch.
            throw new NotImplementedException($"метод накопления не реализован для стандартного типа переменной '{varType}'");
        }

        /// <summary>
        /// функция, "закругляющая" суммы значений, 
        /// </summary>
        /// <param name="acc"></param>
        /// <param name="nonNullCount"></param>
        /// <param name="varType"></param>
        /// <returns></returns>
        private object finalize(object acc, int nonNullCount, StdVar varType) {
            // Pressure, temperature and flow columns P, T and G are averaged over the non-null
            // rows; other numeric columns stay as sums. For example, P values 2, null and 4 give a
            // sum of 6 over 2 values, so 3.
            if (acc is double && nonNullCount > 0) {
                switch (varType) {
                    case StdVar.P:
                    case StdVar.T:
                    case StdVar.G:
                        return ((double)acc / nonNullCount);
                }
            } else if (varType == StdVar.NS && acc is bool[]) {
                // Turns the Galsanor6 bool array back into an eight-character flag string;
                // positions 0 and 2 set give "10100000".
                string result = "";
                var bits = (bool[])acc;
                for (int i = 0; i < X6_ARCH_NS_LEN; i++)
                    result += bits[i] ? "1" : "0";
                return result;
            }
            return acc;
        }

        /// <summary>
        /// Рассчитывает итоги и заполняет таблицу итогов
        /// </summary>
        /// <param name="nodeId"></param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="calcAllowed"></param>
        /// <param name="summaryIsFromMeter"></param>
        private void prepareSummary(int? nodeId, DateTime start, DateTime end, bool calcAllowed, out bool summaryIsFromMeter) {
            DataTable summaryTable = null;
            summaryIsFromMeter = false;

            if (dtData == null)
                return;

            // t0 becomes the end of one whole period starting at start, such as one month after
            // the first day of a month.
            DateTime t0 = start; //начало периода
            if (reportType == ReportType.Month)
                t0 = t0.AddMonths(1);  //конец периода
            else if (reportType == ReportType.Day)
                t0 = t0.AddDays(1);  //конец периода
            else
                throw new NotImplementedException("unexpected report type");

            // The meter's own totals are only looked up when the requested range is exactly one
            // whole month or day; for example, a range from the 1st of a month to the 1st of the
            // next.
            bool wholeUnit = t0 == end;

            #region инициализация работы с итоговой строкой

            // The meter's summary is read from the master archive at the end timestamp. Otherwise
            // summaryTable is an empty copy of dtData's columns.
            if (nodeId.HasValue && wholeUnit) {
                // Reads the master archive record stamped at end, which is where the meter stores
                // the total for the period that just closed.
                summaryTable = DbServices.DbService.Instance.SelectIntervalData(meter, nodeId.Value,
                                        MtrDataType.FromMeterArchiveType(masterArchiveType), end, end);
                summaryIsFromMeter = summaryTable.Rows.Count > 0;
            } else {
                // Copies the columns but no rows, so the empty check below chooses to calculate.
                summaryTable = dtData.Clone();
            }
            #endregion

            // Totals are calculated only when the meter supplied none and the interval mode is
            // Free; otherwise an empty or meter-supplied table is bound as it is.
            if (summaryTable.Rows.Count == 0 && calcAllowed) {
                #region расчёт суммы
                StdVar[] tComponentType = new StdVar[dtData.Columns.Count];
                int[] nonNullsCtr = new int[dtData.Columns.Count]; //счётчик ненулевых значений для каждой колонки таблицы, нужен для расчёта среднего значения
                object[] accum = new object[dtData.Columns.Count]; //значения для суммирования по строкам

                //определение типов столбцов
                for (int i = 1; i < dtData.Columns.Count; i++) {
                    // The StdVar of each column comes from the DbField stored in its "fieldInfo"
                    // extended property. Columns without it are unknown, which accumulate only
                    // handles for numeric values.
                    DbField fi = dtData.Columns[i].ExtendedProperties["fieldInfo"] as DbField;
                    if (fi != null) {
                        tComponentType[i] = fi.StdVar;
                    } else {
                        tComponentType[i] = StdVar.unknown;
                    }
                }

                //обнуление аккумуляторов
                accum[0] = end;

                //накопление колонок
                foreach (DataRow r in dtData.Rows) {
                    // Column 0 is skipped here and in finalize, because it holds the time and is
                    // set to end before accumulating.
                    for (int i = 1; i < dtData.Columns.Count; i++) {
                        accum[i] = accumulate(accum[i], tComponentType[i], r[i], ref nonNullsCtr[i]);
                    }
                }

                //делим накопленные значения на число строк, чтобы получить среднее значение
                for (int i = 1; i < dtData.Columns.Count; i++) {
                    accum[i] = finalize(accum[i], nonNullsCtr[i], tComponentType[i]);
                }

                //указываем, что итоги рассчитаны программно 
                summaryTable.Rows.Add(accum);
                // Set again because a meter query may have returned an empty table, leaving
                // summaryIsFromMeter false but the table its own.
                summaryIsFromMeter = false;
                #endregion
            }

            // Always binds "Итог", even when the table has no rows, so the template's total band
            // finds the source.
            updateReportDataSource("Итог", summaryTable);
        }

        #endregion

        /// <summary>
        /// Обновление всех данных всех параметров перед генерацией отчёта
        /// </summary>
        /// <param name="nodeId">
        /// если -1, генерируются искусственные данные. 
        /// генератор искусственных данных не обновляет БД и не занимается имитацией технического учёта, 
        /// просто генерирует интервальные данные, для целей редактирования шаблона
        /// </param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        public void Prepare(int? nodeId, DateTime start, DateTime end, ReportIntervalMode iMode) {
            try {
                //удаляем все параметры из FastReport.Report
                for (int i = 0; i < frReport.Dictionary.ChildObjects.Count; i++) {
                    // Removing a child shifts the later items down, so the index steps back to
                    // avoid skipping the next one.
                    FastReport.Base p = frReport.Dictionary.ChildObjects[i];
                    if (p is Parameter) {
                        frReport.Dictionary.RemoveChild(p);
                        i--;
                    }
                }

                // A null nodeId leaves node null, which leads prepareData to generate random rows
                // and the property sections below to use empty objects.
                DbServices.Node node = null;
                if (nodeId.HasValue) {
                    node = ef.Nodes.Find(nodeId);
                    node.FullLoad(ef);
                }

                // Must run before prepareSummary, which totals dtData, and before the unit loop
                // below.
                prepareData(node, start, end);

                //свойства, связанные с суммарными данными
                string paramNameTmp = rptPropPrefix + "ИтогИзПрибора";
                // Only the Free interval mode allows calculated totals.
                prepareSummary(nodeId, start, end, iMode == ReportIntervalMode.Free, out bool summaryIsFromMeter);

                frReport.SetParameterValue(paramNameTmp, summaryIsFromMeter);

                frReport.GetParameter(paramNameTmp).Description = "True означает что итоговые значения загружены из соответствующего архива прибора, False - итоговые рассчитаны программой";

                //свойства, связанные с единицами измерения
                if (dtData != null) {
                    // Each column's unit comes from its "eu" extended property; a missing unit
                    // shows as "!ЕИ", so the template still prints something visible.
                    foreach (DataColumn col in dtData.Columns) {
                        object eu = col.ExtendedProperties["eu"];
                        if (eu == null)
                            eu = "!ЕИ";
                        frReport.SetParameterValue(string.Format("ЕИ.{0}", col.ColumnName), eu.ToString());
                    }
                    frReport.GetParameter("ЕИ").Description = "Единицы измерения";
                }


                //свойства, связанные с границами периода
                frReport.SetParameterValue(rptPropPrefix + "Начало", start);
                frReport.SetParameterValue(rptPropPrefix + "Конец", end);

                //свойства узла
                Type nodeType = node?.GetType();
                // Without a node, the node type is chosen by the meter's measure kind, so the
                // designer still sees the right "Узел." parameter names with null values.
                if (nodeType == null) {
                    switch (meter.MeasureKind) {
                        case MeasureKind.T:
                            nodeType = typeof(DbServices.NodeT);
                            break;
                        case MeasureKind.G:
                            nodeType = typeof(DbServices.NodeG);
                            break;
                        case MeasureKind.E:
                            nodeType = typeof(DbServices.NodeE);
                            break;
                        default:
                            throw new NotImplementedException();
                    }
                }
                // Pipe properties are left out here and added below under per-pipe prefixes.
                AddObjectToDict(nodeType, node, "Узел.", new Type[] { typeof(DbServices.Pipe) });
                if (meter.MeasureKind == MeasureKind.G || meter.MeasureKind == MeasureKind.T) {
                    // Without a node a blank NodeT supplies the pipe objects, so the six pipe
                    // groups still appear.
                    DbServices.Node tNode = node != null ? node : new DbServices.NodeT();
                    for (int i = 0; i < 6; i++) {
                        // Pipes are numbered from 1 in parameter names, giving "Узел.Тр1." through
                        // "Узел.Тр6." for indexes 0 to 5.
                        AddObjectToDict(typeof(DbServices.Pipe), tNode.pipes[i], $"Узел.Тр{i + 1}.", null);
                    }
                }
                //свойства доп.параметров узла
                AddCustomProperties(node);

                //свойство прибора (дата последнего считывания конфигурации БД из прибора)
                DateTime meterSigChange = new DateTime(2000, 1, 1);
                // Without a node the parameter keeps the fixed default time set above.
                if (node != null) {
                    meterSigChange = DbServices.DbService.Instance.GetArchiveDataEnd(node.Meter, node.mtrId, MtrDataType.ParamChanges);
                }
                frReport.SetParameterValue("Узел.ИзмБД", meterSigChange);
                frReport.GetParameter("Узел.ИзмБД").Description = "Время последнего изменения БД прибора (по архиву изменений)";

                //свойства абонента
                AddObjectToDict(typeof(DbServices.Client), node != null ? node.Client : null, "Абонент.");


                // Start and end readings are taken within ±12 hours of each period bound into the
                // "…Нач" and "…Кон" data sources. Galsanor6 without a Control archive reads the
                // master archive instead.
                if (meter.HasArchive(ArchiveType.Control) || meter is Galsanor6) {  //уст. счётчики
                    // Both source names are built from the Control acronym even when another
                    // archive is read, so a template uses the same names for every meter.
                    string dsName1 = MtrDataType.Control.Acronym + "Нач";
                    string dsName2 = MtrDataType.Control.Acronym + "Кон";

                    // Galsanor6 meters without a Control archive read the master archive instead.
                    var arcType = meter.HasArchive(ArchiveType.Control) ? MtrDataType.Control : MtrDataType.FromMeterArchiveType(masterArchiveType);
                    // A window of 12 hours on each side of the period start, so a reading stamped
                    // near the bound is still found; nodeId -1 stands for no node.
                    DataTable dt = DbServices.DbService.Instance.SelectIntervalData(meter, nodeId != null ? (int)nodeId : -1, arcType, start.AddHours(-12), start.AddHours(12));
                    updateReportDataSource(dsName1, dt);

                    DataTable dt2 = DbServices.DbService.Instance.SelectIntervalData(meter, nodeId != null ? (int)nodeId : -1, arcType, end.AddHours(-12), end.AddHours(12));
                    updateReportDataSource(dsName2, dt2);
                }


                //свойства БД

                DataTable dtSigData = DbServices.DbService.Instance.SelectParamSnapshots(
                    meter, node != null ? node.id : -1, DateTime.MinValue, DateTime.MaxValue).AsDataTable();
                // The psObj column is dropped before the remaining columns become "БД."
                // parameters.
                dtSigData.Columns.Remove("psObj");

                // Finds the snapshot whose time lies nearest to end, in either direction. Because
                // of <=, a tie goes to the later row in table order; for example, snapshots 2
                // hours before and 2 hours after end both match, and the second one read wins.
                DataRow dtSigRow = null;
                long? dtSigRowDelta = null;
                foreach (DataRow r in dtSigData.Rows) {
                    long delta = (Math.Abs(((DateTime)r["tm"] - end).Ticks));
                    if (dtSigRowDelta == null || delta <= dtSigRowDelta) {
                        dtSigRow = r;
                        dtSigRowDelta = delta;
                    }
                }
                foreach (DataColumn c in dtSigData.Columns) {
                    string varName = "БД." + c.Caption;
                    string value = null;
                    if (dtSigRow != null) {
                        // The '·' character is turned into a space in the text placed in the
                        // report.
                        value = Convert.ToString(dtSigRow[c]).Replace('·', ' ');
                    }

                    // Every column gets a parameter; when there are no snapshots each value is
                    // null.
                    frReport.SetParameterValue(varName, value);
                }

                //подключаем Prolog.dll к шаблону отчёта, чтобы получить доступ к внутренним функциям из ReportT
                string PrologDllFn = Path.GetFileName(Assembly.GetExecutingAssembly().Location);
                // The name is added only once, so repeated Prepare calls do not add duplicate
                // references for report scripts.
                if (!frReport.ReferencedAssemblies.Contains(PrologDllFn)) {
                    List<string> refAsms = new List<string>(frReport.ReferencedAssemblies);
                    refAsms.Add(PrologDllFn);
                    frReport.ReferencedAssemblies = refAsms.ToArray();
                }

                //параметр-указатель на объект ReportP, чтобы к нему можно было обратиться из отчёта 
                frReport.SetParameterValue("rpt", this);
                // These restrictions keep the "rpt" parameter from being edited, moved or deleted
                // in the designer while leaving it visible.
                frReport.GetParameter("rpt").Restrictions = ( //при открытии шаблона отчёта в визарде, параметр видим, но недоступен для редактирования
                    Restrictions.DontMove | Restrictions.DontModify | Restrictions.DontEdit | Restrictions.DontDelete | Restrictions.HideAllProperties);
            } catch (Exception x) {
                // Errors are logged and shown but not rethrown, so Prepare returns normally and
                // the parameters set before the failure stay in the report.
                string msg = "Ошибка подготовки отчёта";
                logger.Error(x, msg);
                MessageBox.Show($"{msg}:\r\n{x.Message}", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Creates a "Узел.Доп." parameter for every defined property, then fills in the node's own
        /// values.
        /// </summary>
        private void AddCustomProperties(DbServices.Node node) {
            // Every definition is first set to an empty string, so templates always find the name.
            // The node's values below must follow and overwrite these blanks.
            foreach (var prop in ef.Properties) {
                frReport.SetParameterValue($"Узел.Доп.{prop.name}", "");
            }

            // Each value is turned into text with ToString.
            if (node != null) {
                foreach (var nodeProp in node.Properties) {
                    frReport.SetParameterValue($"Узел.Доп.{nodeProp.Property.name}", nodeProp.value.ToString());
                }
            }
        }

        /// <summary>
        /// генерация превью
        /// </summary>
        /// <returns></returns>
        internal static Image GetPreview(FastReport.Report frTemplate) {
            // Any failure during prepare, export or resize gives null instead of an image.
            try {
                // The template is prepared as it stands; it does not go through this class's
                // Prepare first.
                frTemplate.Prepare();

                ImageExport ex = new ImageExport();
                ex.OpenAfterExport = false;
                ex.ImageFormat = ImageExportFormat.Png;
                ex.PageRange = FastReport.PageRange.PageNumbers;
                // Only page 1 is exported, as PNG, into memory.
                ex.PageNumbers = "1";
                using (MemoryStream m = new MemoryStream()) {
                    frTemplate.Export(ex, m);
                    Image preview;
                    using (Bitmap page = new Bitmap(m))
                        preview = ImageResizer.Resize(page, new Size(300, 300), true);
                    // The reduced image is also stored as the report's own picture, and that same
                    // image is returned.
                    frTemplate.ReportInfo.Picture = preview;
                    return preview;
                }

            } catch (Exception) {
                // Errors here are not logged or shown.
                return null;
            }
        }

        /// <summary>
        /// Report errors are logged and shown in a message box, as in Prepare, and not passed to
        /// the caller.
        /// </summary>
        internal void Show(IWin32Window parentWindow) {
            try {
                frReport.Show(true, parentWindow);
            } catch (Exception x) {
                string msg = "Ошибка построения отчёта";
                logger.Error(x, msg);
                MessageBox.Show($"{msg}:\r\n{x.Message}", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        public DataTable GetHours(DateTime start, DateTime end) {
            return null;
        }

        /// <summary>
        /// Lists the numbers of the set bits in the flag bytes, joined with commas, or "-" when
        /// none is set.
        /// </summary>
        public static string FormatNS(byte[] flags) {
            if (flags == null)
                return null;

            // BitArray counts from the lowest bit of the first byte; bytes 0x05 and 0x01 set bits
            // 0, 2 and 8 and give "0,2,8".
            System.Collections.BitArray bits = new System.Collections.BitArray(flags);

            List<int> bitNums = new List<int>();
            for (int i = 0; i < bits.Length; i++) {
                if (bits[i])
                    bitNums.Add(i);
            }

            string result = Conversions.ArrayToString(bitNums, ",");
            if (result.Length == 0) {
                result = "-";
            }
            return result;
        }

        /// <summary>
        /// Returns one of three caller-given texts: ifNull for null, haveNS when any byte is
        /// non-zero, and noNS otherwise, which includes an empty array.
        /// </summary>
        public static string FormatNS(byte[] flags, string ifNull, string noNS, string haveNS) {
            if (flags == null)
                return ifNull;
            foreach (var b in flags) {
                if (b != 0)
                    return haveNS;
            }
            return noNS;
        }
    }
}
