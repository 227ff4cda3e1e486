/*
 * Runs a manual read of a meter from the desktop UI. PollAny fills read parameters from the last
 * saved direct-read settings, and PollSingleNode fills them from a database node; each then shows
 * ManualReadForm. internalDoRead takes such parameters and, for a poll session, runs a poll
 * procedure on a long-running task behind a modal ProgressForm; other sessions open LiveTagsForm
 * instead. The poll procedures open a connection, autodetect the meter when it is unknown, read
 * through an MtrReader and hand the result to afterPoll, which stores the data in the database.
 * The static fields reader, connection, cancelled and progressForm are shared between the poll
 * task and the UI-side Cancel.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using DbServices;
using Galsanor;
using Galsanor.Comms.Connections;
using Galsanor.Comms.Protocols;
using Galsanor.Comms.Protocols.M4;
using Galsanor.Comms.Win;
using Galsanor.Meters;
using NLog;

namespace Prolog
{
    public static class ManualReader
    {
        public enum ReadType
        {
            PollArchives,
            MonitorLiveTags
        }

        /// <summary>
        /// Outcome of one poll. nodeId stays -1 unless afterPoll stores data, and nodeIsNew comes
        /// from the database insert.
        /// </summary>
        public class MeterPollResult
        {
            internal bool pollSuccess;
            internal int nodeId;
            internal bool nodeIsNew;
        }

        private static NLog.Logger logger = NLog.LogManager.GetLogger(typeof(ManualReader).Name);

        /// <summary>
        /// Set only while internalDoRead shows the progress dialog, and null otherwise.
        /// </summary>
        private static ProgressForm progressForm;

        /// <summary>
        /// Reset at the start of each poll, so Cancel acts at most once per poll.
        /// </summary>
        private static bool cancelled = false;

        private static object useLock = new object();

        /// <summary>
        /// Last reader built. cleanupAfterRead unsubscribes its events but does not clear it, and
        /// afterPoll reads reader.Data from it.
        /// </summary>
        private static MtrReader reader;

        /// <summary>
        /// Raised on the poll thread. Any exception, such as progressForm being null, is swallowed
        /// so progress reporting cannot abort the read.
        /// </summary>
        private static void reader_OnProgress(MtrReader reader)
        {
            try
            {
                progressForm.SetProgress((int)reader.GetProgress());
            }
            catch
            {
            }
        }

        /// <summary>
        /// Passed to ProgressForm as its cancel action. Without a reader, as during detection, it
        /// only logs. The open connection is closed in either case.
        /// </summary>
        internal static void Cancel()
        {
            if (!cancelled)
            {
                cancelled = true;
                if (reader != null)
                {
                    reader.Cancel();
                }
                else
                {
                    logger.Warn("Отменено пользователем");
                }
                if (connection != null)
                    connection.Close();
            }
        }

        /// <summary>
        /// Connection of the current poll, opened by a poll procedure and closed by
        /// cleanupAfterRead or Cancel.
        /// </summary>
        private static Galsanor.Comms.Connections.Connection connection;

        /// <summary>
        /// Runs on the poll task for a meter of unknown type. It creates and opens the connection,
        /// detects the device, optionally asks for a faster rate, reads everything, then stores the
        /// data through afterPoll. Every failure returns pollSuccess false with nodeId -1.
        /// </summary>
        private static MeterPollResult pollUnknownMeterProc(object o)
        {
            cancelled = false;

            AnyReadParams rp = (AnyReadParams)o;
            // Only poll sessions are handled here. Live tag sessions go to LiveTagsForm.
            if (rp.SessionType != SessionType.Poll)
                throw new ArgumentException();
            try
            {
                connection = CreateConnection(rp);

                if (connection == null)
                {
                    throw new Exception("не удалось создать подключение");
                }

                connection.OnLogEvent += connection_OnLogEvent;
                connection.Open();
                bool baudrateFixed = rp.BaudRate.HasValue;
                // DetectDevice sets baudrateFixed again from rp.BaudRate, so it is true only when
                // the operator chose a rate.
                var meter = ManualReader.DetectDevice(rp, logger, connection, ref baudrateFixed);
                // A cancel during detection ends the poll before any reader is built.
                if (cancelled)
                    return new MeterPollResult { pollSuccess = false, nodeId = -1 };
                if (meter == null)
                    return new MeterPollResult { pollSuccess = false, nodeId = -1 };
                BaudRate? requestBaudRate = null;
                // A faster rate is requested only when the operator left the baud rate open and
                // the meter is a Galsanor4 that accepts rate change requests.
                if (meter is Galsanor4 && !baudrateFixed && ((Galsanor4)meter).SupportsBaudRateChangeRequests)
                {
                    requestBaudRate = (BaudRate)((Galsanor4)meter).MaxBaudRate;
                }

                // Unlike pollGivenNodeProc, no bus address or meter id is passed here, and the
                // rate chosen above is handed on.
                reader = new MtrReader(meter, null, rp.NT, requestBaudRate, null,
                    rp.ReadSet, rp.start, rp.end, DbService.Instance.GetArchiveDataEnd, DbService.Instance.FindParamsByMHash);
                reader.OnProgress += new MtrReader.ReadProgressDelegate(reader_OnProgress);
                reader.OnLogEvent += new MtrReader.LogEventDelegate(reader_OnLogEvent);
                // The archive partition applies only when the reader uses the M4 protocol.
                if (reader.proto is Galsanor.Comms.Protocols.M4.M4Protocol)
                    ((Galsanor.Comms.Protocols.M4.M4Protocol)reader.proto).ArchivePartition = rp.M4Partition;


                string description;
                return afterPoll(reader.ReadAll(connection, out description), description);
            }
            catch (Exception exc)
            {
                // A failed connect (ECommException) is already logged by the connection.
                if (!(exc is ECommException))
                    logger.Error(exc, exc.Message);
                return new MeterPollResult { pollSuccess = false, nodeId = -1 };
            }
            finally
            {
                // The finally block runs after afterPoll has produced the return value, so the
                // data is stored before the handlers are detached and the connection is closed.
                cleanupAfterRead();
            }
        }

        /// <summary>
        /// Returns the first name in allowedModemNames that matches an installed modem, checked in
        /// list order. Otherwise it returns the first installed modem, and null when none is
        /// installed. Example: allowed {"A","B"} with installed {"B","C"} gives "B"; allowed {"X"}
        /// gives "B".
        /// </summary>
        public static string getAnyModem(string[] allowedModemNames)
        {
            string modemName = null;

            if (Galsanor.Comms.Win.ModemManager.Instance.Modems.Count == 0)
                return null;

            if (allowedModemNames != null)
            {
                foreach (var cmn in allowedModemNames)
                {
                    if (Galsanor.Comms.Win.ModemManager.Instance.Modems.FirstOrDefault(x => x.Name == cmn) != null)
                    {
                        modemName = cmn;
                        break;
                    }
                }
            }
            // Also reached when allowedModemNames is null or empty.
            if (string.IsNullOrEmpty(modemName))
                modemName = Galsanor.Comms.Win.ModemManager.Instance.Modems[0].Name;
            return modemName;
        }

        /// <summary>
        /// Polls a node whose meter is already known, so no detection step runs. The reader is
        /// built from the node's stored meter, bus address and ids before the connection is opened.
        /// </summary>
        private static MeterPollResult pollGivenNodeProc(object o)
        {
            NodeReadParams rp = (NodeReadParams)o;

            reader = new MtrReader(rp.node.Meter, rp.node.Bus.localAddr, rp.node.mtrNT, null, rp.node.mtrId,
                            rp.ReadSet, rp.start, rp.end, DbService.Instance.GetArchiveDataEnd, DbService.Instance.FindParamsByMHash);
            reader.OnProgress += new MtrReader.ReadProgressDelegate(reader_OnProgress);
            reader.OnLogEvent += new MtrReader.LogEventDelegate(reader_OnLogEvent);
            if (reader.proto is Galsanor.Comms.Protocols.M4.M4Protocol)
                ((Galsanor.Comms.Protocols.M4.M4Protocol)reader.proto).ArchivePartition = rp.M4Partition;
            try
            {
                // A null connection, such as when no modem is installed, becomes an exception. It
                // is logged and reported as a failed poll.
                connection = CreateConnection(rp);
                if (connection == null)
                {
                    throw new Exception("не удалось создать подключение");
                }
                connection.OnLogEvent += connection_OnLogEvent;
                connection.Open();
                string description;
                return afterPoll(reader.ReadAll(connection, out description), description);
            }
            catch (Exception exc)
            {
                // A failed connect (ECommException) is already logged by the connection.
                if (!(exc is ECommException))
                    logger.Error(exc, exc.Message);
                return new MeterPollResult { pollSuccess = false, nodeId = -1 };
            }
            finally
            {
                cleanupAfterRead();
            }
        }

        /// <summary>
        /// Builds an unopened connection for either kind of read parameters; any other MRParams
        /// type throws. For direct reads the timeout is the protocol default, with RSbus assumed
        /// when no protocol was chosen.
        /// </summary>
        internal static Galsanor.Comms.Connections.Connection CreateConnection(MRParams rp)
        {
            if (rp is AnyReadParams)
            {
                var rpa = (AnyReadParams)rp;
                int timeout = Protocol.GetDefaultTimeout(rpa.ProtocolType ?? Galsanor.Meters.BusProtocolType.RSbus, rpa.ConnType);
                // Serial connects to the port name. Every other connection type dials the phone
                // number. With no rate chosen, the connection opens at 2400 bps.
                return ConnectionHelper.CreateConnection(rpa.ConnType, rpa.ConnType == ConnectionType.Serial ? rpa.PortName : rpa.PhoneNo,
                    timeout, rpa.ModemName, rpa.BaudRate ?? BaudRate.br2400, null);
            }
            else if (rp is NodeReadParams)
            {
                NodeReadParams nrp = (NodeReadParams)rp;

                string modemName = null;
                // A modem is looked up only for modem buses. Returning null here makes the caller
                // abort the poll.
                if (nrp.node.Bus.ConnectionType == ConnectionType.Modem)
                {
                    modemName = ManualReader.getAnyModem(nrp.node.Bus.Modems);
                    if (string.IsNullOrEmpty(modemName))
                    {
                        logger.Error("Установленные модемы не обнаружены. Опрос невозможен.");
                        return null;
                    }
                }

                // Bus settings are used as stored, including the password, which direct reads pass
                // as null.
                return ConnectionHelper.CreateConnection(
                    nrp.node.Bus.ConnectionType,
                    nrp.node.Bus.address,
                    nrp.node.Bus.Timeout,
                    modemName,
                    nrp.node.Bus.baudRate,
                    nrp.node.Bus.password);
            }
            else
                throw new NotImplementedException();
        }

        /// <summary>
        /// Probes the open connection for a meter and returns it, or null when none is found, the
        /// meter is unsupported, or detection throws; each case is logged. It also sets
        /// baudrateFixed to whether a rate was given.
        /// </summary>
        internal static Galsanor.Meters.Meter DetectDevice(AnyReadParams rp, NLog.Logger logger, Galsanor.Comms.Connections.Connection connection,
            ref bool baudrateFixed)
        {
            Meter meter = null;
            int timeout = Protocol.GetDefaultTimeout(rp.ProtocolType ?? Galsanor.Meters.BusProtocolType.RSbus, rp.ConnType);
            if (rp.ConnType == Galsanor.Comms.Connections.ConnectionType.Serial)
            {
                // Serial probing uses a fixed 500 ms timeout. The read timeout is reset to the
                // detected meter's default once it is found.
                timeout = 500;
            }
            baudrateFixed = rp.BaudRate.HasValue;
            try
            {
                // With no protocol chosen, both RSbus and SPbus are probed. Choosing one disables
                // the other.
                bool rs = (!rp.ProtocolType.HasValue || rp.ProtocolType.Value == Galsanor.Meters.BusProtocolType.RSbus);
                bool sp = (!rp.ProtocolType.HasValue || rp.ProtocolType.Value == Galsanor.Meters.BusProtocolType.SPbus);
                logger.Info("поиск подключенного прибора");
                Application.DoEvents();

                byte[] idBytes;
                int foundBaudrate;
                string diagString;

                // A rate of 0 is passed when none was chosen. foundBaudrate reports the rate at
                // which the meter answered and is shown only for port connections.
                meter = Protocol.AutodetectSPT(connection, rp.BaudRate.HasValue ? rp.BaudRate.Value : 0,
                    timeout, rs, sp, sp, null,
                    rp.NT, out idBytes, out foundBaudrate, out diagString);

                if (meter != null)
                {
                    string successMsg = (connection is WinPortConnection ? string.Format("порт {0}, {1} bps: ", rp.PortName, foundBaudrate) : "");
                    successMsg += "обнаружен " + meter.Caption;
                    logger.Log(NLog.LogLevel.Info, successMsg);
                    // Returning null for an unsupported meter makes pollUnknownMeterProc report
                    // failure.
                    if (!meter.SupportedByProlog4)
                    {
                        logger.Fatal("прибор '" + meter.Caption + "' не поддерживается");
                        return null;
                    }
                    connection.ReadTimeout = Protocol.GetDefaultTimeout(meter.BusType, rp.ConnType);
                    return meter;
                }
                else
                    logger.Warn("прибор не обнаружен");
            }
            catch (Exception exc)
            {
                logger.Fatal(exc, exc.Message);
            }
            return null;
        }

        /// <summary>
        /// Translates library log levels into NLog levels so connection messages go to this class's
        /// logger.
        /// </summary>
        static void connection_OnLogEvent(Galsanor.LogLevel level, string message, Exception exc)
        {
                logger.Log(LogLevelConverter.Convert(level), exc, message);
        }

        /// <summary>
        /// Reader messages share the connection's logging path.
        /// </summary>
        static void reader_OnLogEvent(MtrReader reader, Galsanor.LogLevel level, string message, Exception exc = null)
        {
                    connection_OnLogEvent(level, message, exc);
        }

        /// <summary>
        /// Detaches this poll's handlers so the next poll, which builds a new reader and
        /// connection, does not log twice. Close errors are swallowed so the finally block cannot
        /// replace the poll result with an exception.
        /// </summary>
        private static void cleanupAfterRead()
        {
            if (reader != null)
            {
                reader.OnProgress -= reader_OnProgress;
                reader.OnLogEvent -= reader_OnLogEvent;
            }
            try
            {
                if (connection != null)
                {
                    connection.Close();
                    connection.OnLogEvent -= connection_OnLogEvent;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Maps the reader result to a poll result. OK stores reader.Data and marks success even if
        /// the insert throws, in which case nodeId stays -1. Cancelled and other results only log;
        /// diags is appended to the error when present.
        /// </summary>
        private static MeterPollResult afterPoll(ReaderResult rr,
            string diags)
        {
            MeterPollResult r = new MeterPollResult { nodeId = -1, nodeIsNew = false, pollSuccess = false };
            if (rr == ReaderResult.OK)
            {
                logger.Info("запись результатов опроса в базу данных");
                try
                {
                    var node = DbService.Instance.InsertMeterData(reader.Data, out r.nodeIsNew);
                    r.nodeId = node.id;
                }
                catch (Exception e)
                {
                    logger.Fatal(e);
                }
                logger.Info("опрос успешно завершён");
                r.pollSuccess = true;
            }
            else if (rr == ReaderResult.Cancelled)
            {
                logger.Error("отмена");
            }
            else
            {
                logger.Error("ошибка опроса" + (string.IsNullOrEmpty(diags) ? "" : ": " + diags));
            }
            return r;
        }

        /// <summary>
        /// Created here but not started; it is handed to ProgressForm.
        /// </summary>
        static Task<MeterPollResult> pollTask;

        internal static void internalDoRead(MRParams rp)
        {
            if (rp is AnyReadParams)
            {
                AnyReadParams rpa = (AnyReadParams)rp;
                // Direct-read choices are saved before the session type is checked, so live tag
                // sessions are remembered too. A missing baud rate is saved as 0.
                Prolog.Properties.Settings.Default.LastDirectReadBusType = rpa.ProtocolType.HasValue ?
                    rpa.ProtocolType.Value.ToString() : null;
                Prolog.Properties.Settings.Default.LastDirectReadPort = rpa.PortName;
                Prolog.Properties.Settings.Default.LastDirectReadBaudRate = rpa.BaudRate.HasValue ? (int)rpa.BaudRate.Value : 0;
                Prolog.Properties.Settings.Default.LastDirectReadDataset = rpa.ReadSet.ToString();
                Prolog.Properties.Settings.Default.Save();
            }
            if (rp.SessionType == SessionType.Poll)
            {
                Func<object, MeterPollResult> pollProc;
                if (rp is AnyReadParams)
                    pollProc = pollUnknownMeterProc;
                else
                    pollProc = pollGivenNodeProc;
                // LongRunning because a read blocks for the whole session.
                pollTask = new Task<MeterPollResult>(pollProc, rp, TaskCreationOptions.LongRunning);
                // progressForm must be assigned before the task reports progress. It is cleared
                // after disposal, and reader_OnProgress tolerates the null.
                using (progressForm = new ProgressForm(pollTask, new Action(Cancel), ProgressForm.Options.None))
                {
                    progressForm.ShowDialog();
                }
                progressForm = null;
                // After a successful poll, the main form receives the stored node id and whether
                // the node was new.
                if (pollTask != null && pollTask.IsCompleted && pollTask.Result.pollSuccess)
                {
                    MainForm.Instance.afterSuccessfulManualRead(pollTask.Result.nodeId, pollTask.Result.nodeIsNew);
                }
            }
            else
            {
                using (var ltf = new LiveTagsForm(rp))
                {
                    ltf.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Restores the last direct-read choices. An unparsable or empty bus type leaves
        /// ProtocolType null, which makes detection probe both protocols.
        /// </summary>
        public static void PollAny()
        {
            cancelled = false;
            lock (useLock)
            {
                var rp = new AnyReadParams();
                Galsanor.Meters.BusProtocolType busProtocolType;
                if (Enum.TryParse<Galsanor.Meters.BusProtocolType>(Properties.Settings.Default.LastDirectReadBusType, out busProtocolType))
                    rp.ProtocolType = busProtocolType;
                rp.PortName = Properties.Settings.Default.LastDirectReadPort;
                // A saved 0 means no rate was chosen.
                if (Properties.Settings.Default.LastDirectReadBaudRate != 0)
                    rp.BaudRate = (Galsanor.Comms.Connections.BaudRate)Properties.Settings.Default.LastDirectReadBaudRate;
                string rss = Properties.Settings.Default.LastDirectReadDataset;
                // No saved dataset means reading everything.
                if (String.IsNullOrEmpty(rss))
                    rp.ReadSet = new MtrReadSet(null, MtrReadSet.All);
                else
                    rp.ReadSet = new MtrReadSet(null, rss);
                using (ManualReadForm f = new ManualReadForm(rp))
                {
                    f.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Loads the node and eagerly loads its Bus, because CreateConnection and pollGivenNodeProc
        /// read node.Bus. The context stays open until the form closes.
        /// </summary>
        public static void PollSingleNode(int nodeId)
        {
            cancelled = false;
            using (PrologContext db = new PrologContext())
            lock (useLock)
            {
                var rp = new NodeReadParams();
                rp.node = db.Nodes.Find(nodeId);
                db.Entry(rp.node).Reference(x => x.Bus).Load();
                using (ManualReadForm f = new ManualReadForm(rp))
                {
                    f.ShowDialog();
                }
            }
        }
    }
}
