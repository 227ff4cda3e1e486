/*
 * Runs and tracks polling of one node. A reader is built for the node's meter, one poll attempt
 * runs on a long-running task over a connection supplied by the owner, and the outcome goes back
 * to the owner. RunAsync starts doPoll, which opens the connection, reads through the reader, adds
 * traffic and error counters to the node's active poll, then closes the connection and releases
 * commResource. It then awaits owner.afterPollAttempt before returning to Idle. Failed connects
 * back off exponentially through connectionDelayedTill, which keeps Expired false until it passes.
 * Log entries go to NLog and, under thisLogLock, to at most one subscriber.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using DbServices;
using Galsanor;
using Galsanor.Comms.Connections;
using LogLevel = Galsanor.LogLevel;
using System.Threading;
using NLog;

namespace Prolog.Monitor
{
    public class MonitorTask
    {
        private MonitorService owner;
        public Node node { get; set; }
        public Bus bus { get; set; }
        public object Tag;
        private static readonly NLog.Logger Logger = LogManager.GetLogger("MonitorTask");

        public string busRealtimeState { get; set; }
        /// <summary>
        /// Gives DateTime.MinValue when there is no active poll or it has no recorded attempt yet.
        /// </summary>
        public DateTime pollLastAttemptTime
        {
            get
            {
                if (node.ActivePoll != null)
                    if (node.ActivePoll.lastTryTime.HasValue)
                        return node.ActivePoll.lastTryTime.Value;

                return DateTime.MinValue;
            }
        }

        public NodePollHealth Health { get { return node.PollHealth; } }

        private MonitorTaskState _state;
        public MonitorTaskState State
        {
            get { return _state; }
            private set { _state = value; }
        }
        public string disableReason { get; private set; }
        public PollInterval pollInterval { get { return node.pollInterval; } }
        public string Phase { get { return Reader?.CurrentPhase; } }
        private Connection conn;



        /// <summary>
        /// Caps RelativeAge at 200 percent of the poll interval.
        /// </summary>
        private int MAX_REL_AGE = 200;
        /// <summary>
        /// Guards onLogEvent, and keeps logger writes and subscriber calls in the same order across
        /// threads.
        /// </summary>
        private object thisLogLock = new object();

        public delegate void LogEventDelegate(CommLogEntry le);
        private LogEventDelegate onLogEvent = null;


        public MonitorTask(MonitorService owner, Node n)
        {
            this.owner = owner;
            this.node = n;
            State = MonitorTaskState.Idle;
            RebindNode();
        }

        /// <summary>
        /// Throws unless Idle, so a running poll never has its reader swapped. The old reader's
        /// handler is removed first, so its events stop reaching Log. A node without a bus gets a
        /// null local address.
        /// </summary>
        public void RebindNode()
        {
            if (State != MonitorTaskState.Idle)
                throw new Exception("попытка изменить активную задачу опроса");
            bus = node.Bus;
            if (Reader != null)
                Reader.OnLogEvent -= new MtrReader.LogEventDelegate(Reader_OnLogEvent);
            Reader = new MtrReader(node.Meter, bus == null ? null : bus.localAddr, node.mtrNT, null, node.mtrId, node.ReadSet, null, null,
                       DbService.Instance.GetArchiveDataEnd, DbService.Instance.FindParamsByMHash);
            Reader.OnLogEvent += new MtrReader.LogEventDelegate(Reader_OnLogEvent);
        }

        /// <summary>
        /// Counts as a failed try of the active poll. The message depends on the connection type.
        /// The five-minute delay makes Expired return false until it passes.
        /// </summary>
        internal void OnCommResourceUnavailable()
        {
            if (node.ActivePoll != null)
                node.ActivePoll.tryCount++;
            var excepInfo = "ошибка получения коммуникационного ресурса";
            if (bus.ConnectionType == ConnectionType.Modem)
                excepInfo = "модемы не обнаружены";
            if (bus.ConnectionType == ConnectionType.Serial)
                excepInfo = "порт '" + bus.address + "' недоступен";
            Log(LogLevel.Error, excepInfo, null);
            connectionDelayedTill = DateTime.Now.AddMinutes(5);
        }
        public double Progress
        {
            get
            {
                // Returns 0 while no reader exists.
                return Reader?.GetProgress() ?? 0;
            }
        }
        /// <summary>
        /// Seconds since the last poll, or 0 when polling is off. A node never polled is measured
        /// from DateTime.MinValue, which exceeds int.MaxValue and is clamped to it.
        /// </summary>
        public int Age
        {
            get
            {
                if (pollInterval == PollInterval.off)
                    return 0;
                var deltaSec = (DateTime.Now - (node.lastPollTime ?? DateTime.MinValue)).TotalSeconds;
                if (deltaSec > int.MaxValue) return int.MaxValue;
                return (int)deltaSec;
            }
        }
        public int RelativeAge
        {
            get
            {
                if (pollInterval == PollInterval.off)
                    return 0;
                // Age as a percentage of the interval: with a 60 s interval, Age 90 gives 150,
                // while Age 200 gives 333 and is capped to 200.
                return (int)Math.Min(MAX_REL_AGE, Age / pollInterval.TimeSpan.TotalSeconds * 100);
            }
        }
        /// <summary>
        /// An active connection delay wins over everything. Otherwise a node never polled is due at
        /// once, and a polled one is due once nextPollTime has passed, which assumes nextPollTime
        /// is set whenever lastPollTime is.
        /// </summary>
        public bool Expired
        {
            get
            {
                if (connectionDelayedTill.HasValue && DateTime.Now < connectionDelayedTill.Value)
                    return false;
                if (pollInterval != PollInterval.off)
                {
                    if (node.lastPollTime.HasValue)
                        return node.nextPollTime.Value < DateTime.Now;
                    else
                        return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Counts come from the connection of the latest attempt and are 0 before the first one.
        /// </summary>
        public int RxCount { get { if (conn == null) return 0; return conn.RxByteCount; } }
        public int TxCount { get { if (conn == null) return 0; return conn.TxByteCount; } }
        public MtrReader Reader { get; private set; }

        public override string ToString()
        {
            return string.Format("{0} id={1}", node.name, node.id);
        }

        private DateTime? connectionDelayedTill;

        /// <summary>
        /// Tags the entry with nodeId and pollId when present. An ECommException supplies its
        /// ExtendedInfo as extInfo only if non-empty; any other exception supplies its type name
        /// and stack trace. The exception message is appended unless it is empty or equals the
        /// message. Any failure while logging is swallowed, so logging cannot break a poll.
        /// </summary>
        internal void Log(LogLevel level, string message, Exception exception)
        {
            try
            {
                var ei = new LogEventInfo(LogLevelConverter.Convert(level), "", message ?? "");
                ei.Exception = exception;
                ei.Properties["nodeId"] = node.id;
                if (node.ActivePoll != null)
                    ei.Properties["pollId"] = node.ActivePoll.id;
                string extInfo = null;
                if (exception != null)
                {
                    if (exception is ECommException)
                    {
                        if (!string.IsNullOrEmpty(((ECommException)exception).ExtendedInfo))
                            ei.Properties["extInfo"] = extInfo = ((ECommException)exception).ExtendedInfo;
                    }
                    else
                        ei.Properties["extInfo"] = extInfo = exception.GetType().Name + ":" + exception.StackTrace;
                    if (!string.IsNullOrEmpty(exception.Message) && exception.Message != message)
                    {
                        if (!string.IsNullOrEmpty(ei.Message))
                            ei.Message += ": " + exception.Message;
                        else
                            ei.Message = exception.Message;
                    }
                }
                lock (thisLogLock)
                {
                    Logger.Log(ei);
                    if (onLogEvent != null)
                        onLogEvent(new CommLogEntry()
                        {
                            ts = ei.TimeStamp,
                            pollId = node.ActivePoll?.id,
                            level = ei.Level.ToString(),
                            message = ei.Message,
                            extInfo = extInfo
                        });
                }
            }
            catch
            {
                //ignore
            }
        }

        void Conn_OnLogEvent(LogLevel level, string message, Exception exc)
        {
            Log(level, message, exc);
        }
        void Reader_OnLogEvent(MtrReader reader, LogLevel level, string msg, Exception exc)
        {
            Log(level, msg, exc);
        }

        /// <summary>
        /// Only one subscriber is allowed; a second call throws until Unsubscribe. The stored log
        /// is read under the lock, so entries logged meanwhile wait and reach the new subscriber
        /// after the snapshot, not inside it.
        /// </summary>
        internal IList<CommLogEntry> Subscribe(LogEventDelegate logEventProcessor)
        {
            lock (thisLogLock)
            {
                if (onLogEvent != null) throw new Exception("attempt to subscribe twice");
                onLogEvent = logEventProcessor;
                return DbService.Instance.GetCommLog(node.id, 0);
            }
        }

        public void Unsubscribe()
        {
            lock (thisLogLock)
                onLogEvent = null;
        }

        // запускается в отдельном потоке
        private async Task doPoll(Connection connection)
        {

            // Runs on the long-running thread started by RunAsync. It expects node.ActivePoll to
            // be set and commResource to be held, since both are used without checks below.
            Thread.CurrentThread.Name = string.Format("poll_nodeId_{0}", node.id);


            // Kept in a field so RxCount and TxCount report this attempt; statistics are reset so
            // counts cover only this attempt.
            conn = connection;
            conn.ResetStatistics();
            conn.OnLogEvent += Conn_OnLogEvent;

            State = MonitorTaskState.Connecting;

            // The try is counted before opening, so a failed open still counts.
            node.ActivePoll.tryCount++;
            node.ActivePoll.lastTryTime = DateTime.Now;
            var conn_ok = false;
            try
            {
                // If cancelled already, Open is skipped and conn_ok depends only on the
                // connection's current state.
                if (!cts.Token.IsCancellationRequested)
                {
                    if (conn is ModemConnection)
                        Thread.Sleep(1500);
                    conn.Open();
                }
                conn_ok = (conn.State == ConnectionState.Connected);

            }
            catch (Exception exc)
            {
                conn_ok = false;
                // Only a Stop-severity comm error disables the task; other failures just count as
                // a failed connect.
                if (exc is ECommException && ((ECommException)exc).Severity == ExcSeverity.Stop)
                    Disable(exc.Message);
            }

            var readRes = ReaderResult.Undefined;
            string readError = null;
            if (!conn_ok)
            {
                // Backoff doubles per failed connect: 2, 4, 8, … 256 seconds, then 512 is capped
                // to 300.
                connDelay = connDelay == 0 ? 2 : connDelay * 2;
                if (connDelay > MAX_CONN_DELAY) connDelay = MAX_CONN_DELAY;
                connectionDelayedTill = DateTime.Now.AddSeconds(connDelay);
            }
            else if (!cts.Token.IsCancellationRequested)
            {
                // A successful connect clears the backoff and the delay window.
                connDelay = 0;
                connectionDelayedTill = null;
                State = MonitorTaskState.Polling;
                readRes = Reader.ReadAll(conn, out readError);
                // Counters accumulate over every attempt of the same active poll.
                node.ActivePoll.bytesRcvd += conn.RxByteCount;
                node.ActivePoll.bytesSent += conn.TxByteCount;
                node.ActivePoll.pktsRcvd += Reader.proto.packetsRcvd;
                node.ActivePoll.pktsSent += Reader.proto.packetsSent;
                node.ActivePoll.errTimeouts += Reader.proto.rxTimeouts;
                node.ActivePoll.errCrcs += Reader.proto.rxCRCs;
                node.ActivePoll.errsOther += Reader.proto.genErrs;
            }

            // Runs whatever the outcome, so the connection is closed and the resource released
            // after failures too.
            conn.Close();
            lock (this)
            {
                commResource.Release();
                commResource = null;
            }

            // Only OK sets end and so completes the poll; CriticalFail disables the task with the
            // reader's error; other results leave the poll open for a later retry.
            if (readRes == ReaderResult.OK)
            {
                State = MonitorTaskState.ProcessingResults;
                node.ActivePoll.end = DateTime.Now;
            }
            else if (readRes == ReaderResult.CriticalFail)
            {
                Disable(readError);
            }
            // Evaluated before the owner's post-processing runs.
            var pollCompleted = node.ActivePoll.end != null || !Enabled;

            // The owner handles the attempt before the task returns to Idle, so waiting on
            // pollSysTask also waits for this step.
            await owner.afterPollAttempt(this);

            // The reader keeps its partial progress across retries and is reset only when the poll
            // completed or the task was disabled.
            if (pollCompleted)
                Reader.Reset();
            State = MonitorTaskState.Idle;

        }

        public bool NodeInfoChanged { get; internal set; }

        /// <summary>
        /// A fresh token source is made per run. State becomes Polling before the thread starts, so
        /// the task already counts as busy. Unwrap makes the returned task finish when async doPoll
        /// finishes, not at its first await.
        /// </summary>
        internal Task RunAsync(Connection connection)
        {
            cts = new CancellationTokenSource();
            State = MonitorTaskState.Polling;
            pollSysTask = Task.Factory.StartNew(() => doPoll(connection), cts.Token, TaskCreationOptions.LongRunning, TaskScheduler.Default).Unwrap();
            return pollSysTask;
        }

        private Task pollSysTask;

        private CancellationTokenSource cts;
        public CommResource commResource;

        public TaskCompletionSource<bool> postProcessed;
        /// <summary>
        /// Current backoff in seconds; 0 after a successful connect or before any failure.
        /// </summary>
        private int connDelay;
        private const int MAX_CONN_DELAY = 300;


        /// <summary>
        /// Backed by node.pollEnabled, so enabling and disabling change the node itself.
        /// </summary>
        public bool Enabled
        {
            get { return node.pollEnabled; }
            set { node.pollEnabled = value; }
        }


        /// <summary>
        /// Acts only on a real change: clears the reason, logs and notifies the owner.
        /// </summary>
        public void Enable()
        {
            if (!Enabled)
            {
                Enabled = true;
                disableReason = null;
                Log(LogLevel.Info, "задача опроса активна", null);
                owner.NotifyTaskChanged(this);
            }
        }

        /// <summary>
        /// Does nothing when already disabled, so the first reason is kept.
        /// </summary>
        public void Disable(string reason)
        {
            if (Enabled)
            {
                disableReason = reason;
                Enabled = false;
                Log(LogLevel.Warn, "задача опроса остановлена: " + reason, null);
                owner.NotifyTaskChanged(this);
            }
        }

        /// <summary>
        /// The token stops a poll that has not yet opened or read, and Reader.Cancel stops a read
        /// in progress. WaitFor then lets doPoll finish before Idle is forced and the owner
        /// notified.
        /// </summary>
        public void Cancel()
        {
            cts?.Cancel();
            if (Reader != null && Reader.State == ReaderState.Reading)
                Reader.Cancel();
            WaitFor();
            State = MonitorTaskState.Idle;
            owner.NotifyTaskChanged(this);
        }
        /// <summary>
        /// Returns at once when no poll has been started, since pollSysTask is then null.
        /// </summary>
        internal void WaitFor()
        {
            // The poll ends only after the scheduler thread has post-processed its attempt, so
            // the scheduler thread itself does not wait for it.
            if (Thread.CurrentThread.ManagedThreadId != owner.srvThreadId)
                pollSysTask?.Wait();
        }
    }
}
