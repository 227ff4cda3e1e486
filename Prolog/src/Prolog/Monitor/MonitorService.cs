/*
 * Runs one polling scheduler that keeps a MonitorTask for each pollable database node and starts a
 * connection for each task that is enabled, idle and expired, using a resource from the pool for
 * its bus connection type. The constructor prepares SQLite commands, fills the TCP, UDP, Radius,
 * serial and modem pools, builds tasks from the Nodes table and starts a background scheduler
 * thread; Start and Stop only set the State that the thread checks. Node-table and modem change
 * events arrive on other threads, and node changes are queued for the scheduler to apply. Finished
 * attempts come back through afterPollAttempt and are written to the database on the scheduler
 * thread. The tasks dictionary is guarded by locking it, and the node event queue and the
 * post-processing queue each have their own lock.
 */
using DbServices;
using Galsanor;
using Galsanor.Comms.Connections;
using Galsanor.Comms.Win;
using Galsanor.WinComms;
using Galsanor.WinUtils;
using NLog;
using Prolog.Properties;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.SQLite;
using System.IO.Ports;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

namespace Prolog.Monitor
{
    /// <summary>
    /// With a single instance and single concurrency, WCF dispatches service calls one at a time,
    /// but the scheduler thread still runs beside them, so the shared collections below keep their
    /// own locks.
    /// </summary>
    [ServiceBehavior(
        InstanceContextMode = InstanceContextMode.Single,
        ConcurrencyMode = ConcurrencyMode.Single
    )]
    public class MonitorService : IDisposable
    {
        /// <summary>
        /// Kinds of change reported to task-list subscribers: Added by createTask, Removed by
        /// removeTask and Changed by NotifyTaskChanged.
        /// </summary>
        public enum TaskListChangeType
        {
            Added,
            Removed,
            Changed
        }

        /// <summary>
        /// Number of slots the constructor creates in each of the TCP and UDP pools; the Radius
        /// pool gets the next count.
        /// </summary>
        const int MAX_IP_SLOTS = 32;
        const int MAX_RADIUS_SLOTS = 32;

        /// <summary>
        /// Guards only the lazy creation in the Instance getter; the constructor assigns the static
        /// field without taking this lock.
        /// </summary>
        static object instLock = new object();

        /// <summary>
        /// Server-wide MonitorService instance.
        /// Assigned at constructor if not assigned yet (i.e. singleton)
        /// </summary>
        public static MonitorService Instance
        {
            // The first call constructs the service, which also starts the scheduler thread; later
            // calls return the same object.
            get
            {
                lock (instLock)
                {
                    if (instance == null)
                    {
                        instance = new MonitorService();
                    }
                    return instance;
                }
            }
        }
        static MonitorService instance = null;

        /// <summary>
        /// The constructor is public, so a direct new also registers itself as the singleton, and a
        /// second construction throws. The steps run in a fixed order: commands, pools, tasks
        /// loaded from the database, node-change subscription, and only then the scheduler thread.
        /// </summary>
        public MonitorService()
        {
            if (instance != null)
            {
                throw new Exception("this class should not have multiple instances");
            }

            // main intialization of monitoring thread
            instance = this;
            logger = LogManager.GetLogger(typeof(MonitorService).Name);
            dbs = DbService.Instance;
            // The commands below are bound to dbs.dbConnection, so the database service is
            // initialised before they are created.
            dbs.Init();


            #region Preparing SQLite commands
            // Creates a poll row with all counters at zero and returns the new row id, which
            // createNewPoll reads through ExecuteScalar.
            insNewPollCmd = new SQLiteCommand(@"INSERT INTO POLLS(nodeId, comp, begin, tryCount, bytesSent, bytesRcvd, pktsSent, pktsRcvd, errTimeouts, errCrcs, errsOther) VALUES(@nodeId, @comp, @begin, 0,0,0,0,0,0,0,0) RETURNING id", dbs.dbConnection);
            insNewPollCmd.Parameters.Add("@nodeId", DbType.UInt32);
            insNewPollCmd.Parameters.Add("@comp", DbType.String);
            insNewPollCmd.Parameters.Add("@begin", DbType.DateTime);

            // Writes the end time and every counter of one poll row, found by @pollId;
            // updatePollRecord runs it after each attempt, finished or not.
            updPollCmd = new SQLiteCommand(@"UPDATE POLLS SET end=@end, tryCount=@tryCount, bytesSent=@bytesSent, bytesRcvd=@bytesRcvd, 
                                            pktsSent=@pktsSent, pktsRcvd=@pktsRcvd, errTimeouts=@errTimeouts, errCrcs=@errCrcs, errsOther=@errsOther 
                                            WHERE id=@pollId", dbs.dbConnection);
            updPollCmd.Parameters.Add("@pollId", DbType.Int32);
            updPollCmd.Parameters.Add("@end", DbType.DateTime);
            updPollCmd.Parameters.Add("@tryCount", DbType.Int32);
            updPollCmd.Parameters.Add("@bytesSent", DbType.Int32);
            updPollCmd.Parameters.Add("@bytesRcvd", DbType.Int32);
            updPollCmd.Parameters.Add("@pktsSent", DbType.Int32);
            updPollCmd.Parameters.Add("@pktsRcvd", DbType.Int32);
            updPollCmd.Parameters.Add("@errTimeouts", DbType.Int32);
            updPollCmd.Parameters.Add("@errCrcs", DbType.Int32);
            updPollCmd.Parameters.Add("@errsOther", DbType.Int32);

            // Writes both poll pointers of one node row; createNewPoll and postProcessTask call it
            // after changing either pointer.
            updNodeCmd = new SQLiteCommand("UPDATE Nodes SET lastPollId=@lastPollId, activePollId=@activePollId WHERE id=@nodeId", dbs.dbConnection);
            updNodeCmd.Parameters.Add("@nodeId", DbType.Int32);
            updNodeCmd.Parameters.Add("@lastPollId", DbType.Int32);
            updNodeCmd.Parameters.Add("@activePollId", DbType.Int32);
            #endregion


            #region init Comm. Resource lists
            // TCP pool init
            CommResourceList tcps = new CommResourceList();
            // The scheduler looks up pools by the bus connection type, so every type a bus can use
            // needs an entry in commsDict.
            commsDict.Add(ConnectionType.TCP, tcps);

            // UDP pool init
            CommResourceList udps = new CommResourceList();
            commsDict.Add(ConnectionType.UDP, udps);

            // Radius restssl pool init
            CommResourceList radius = new CommResourceList();
            commsDict.Add(ConnectionType.Radius, radius);

            // setup maximum possible numer of ip resources (tcp/udp):
            for (int i = 0; i < MAX_IP_SLOTS; i++)
            {
                // IP slots are named tcp_0 to tcp_31 and udp_0 to udp_31 and carry no modem; each
                // resource is given the list it belongs to.
                tcps.Add(new CommResource(tcps, ConnectionType.TCP, "tcp_" + i, null));
                udps.Add(new CommResource(udps, ConnectionType.UDP, "udp_" + i, null));
            }
            // Radius restssl pool init
            for (int i = 0; i < MAX_RADIUS_SLOTS; i++)
            {
                radius.Add(new CommResource(radius, ConnectionType.Radius, "radius_" + i, null));
            }

            // Serial ports pool init
            CommResourceList serials = new CommResourceList();
            commsDict.Add(ConnectionType.Serial, serials);
            // The serial pool is built once from the port names present at construction; Distinct
            // drops any name reported twice.
            var ports = SerialPort.GetPortNames().Distinct();
            foreach (string p in ports)
            {
                serials.Add(new CommResource(serials, ConnectionType.Serial, p, null));
            }

            // Modem pool init
            CommResourceList modems = new CommResourceList();
            commsDict.Add(ConnectionType.Modem, modems);
            // The same case-insensitive exclusion check is used here, in ModemPoolChanged and in
            // getModems.
            var excl = GetExcludedModems();
            foreach (var m in ModemManager.Instance.Modems)
            {
                if (!excl.Contains(m.Name, StringComparer.OrdinalIgnoreCase))
                {
                    addModemResource(m);
                }
            }
            // subscribe to modem events
            ModemManager.Instance.OnModemsChanged += ModemPoolChanged;

            #endregion

            #region initial task list initialization from DB
            // Buses and Clients are loaded into the same context first, so Entity Framework fix-up
            // can already fill each node's Bus and Client before createTask checks them.
            using (PrologContext ef = new PrologContext())
            {
                ef.Buses.Load();
                ef.Clients.Load();
                ef.Nodes.Load();
                foreach (var n in ef.Nodes)
                {
                    // createTask skips nodes that are not pollable and ids that already have a
                    // task.
                    createTask(ef, n);
                }
            }
            // From here on, inserts, updates and deletes in the Nodes table are only queued; the
            // scheduler thread applies them on its next pass.
            dbs.OnNodesChanged += NodesTableChanged;
            #endregion

            // Configure NLog subsystem
            var logCfg = new NLog.Config.InstallationContext();
            // Runs the install step for the targets of the current NLog configuration.
            LogManager.Configuration.Install(logCfg);

            // Units table could end up with orphaned commLoganyway 
            // We don't have to preserve these, but we have to remove them 
            // before running cleanup procedures that would otherwise fail on 
            // foreign key constraints.
            DbService.Instance.DeleteOrphanedCommEvents();

            // The flag is set before the thread starts so its loop runs; Dispose clears it to end
            // the loop.
            threadRunAllowed = true;
            schedThread = new Thread(schedulerThreadProc);
            // A background thread does not keep the process alive on its own.
            schedThread.IsBackground = true;
            schedThread.Start();

        }

        /// <summary>
        /// Dictionary reflecting DB Nodes - Tasks relation
        /// </summary>
        Dictionary<int, MonitorTask> tasks = new Dictionary<int, MonitorTask>();


        #region Control

        public enum SrvState
        {
            Stopped = 0,
            Running = 1,
        }

        internal readonly DbService dbs;

        Thread schedThread = null;

        /// <summary>
        /// Raised synchronously on the thread that calls Start or Stop, once for each set, even
        /// when the state does not change.
        /// </summary>
        public event Action<SrvState> onServerStateChanged = null;
        SrvState _state = SrvState.Stopped;
        public SrvState State
        {
            private set
            {
                _state = value;
                onServerStateChanged?.Invoke(value);
            }
            get
            {
                return _state;
            }
        }

        /// <summary>
        /// Gets Server Run flag
        /// </summary>
        public bool IsRunning { get { return _state == SrvState.Running; } }

        /// <summary>
        /// Only sets the state; the scheduler thread is already running and begins starting tasks
        /// on its next pass, at most about 333 ms later when it was sleeping.
        /// </summary>
        public void Start()
        {
            State = SrvState.Running;
        }

        public void Stop()
        {
            State = SrvState.Stopped;
            // State is set to Stopped first so the scheduler starts no new connections while
            // running tasks are being cancelled. A task is checked under its own lock, which the
            // scheduler holds from its State check until the task runs. The tasks are cancelled
            // outside the lock on tasks, which the scheduler needs to post-process their attempts.
            MonitorTask[] tl;
            lock (tasks)
                tl = tasks.Values.ToArray();
            foreach (var task in tl)
            {
                bool active;
                // Only Connecting and Polling tasks are cancelled; Idle tasks are left as they
                // are, and the scheduler will not start them while State is Stopped.
                lock (task)
                    active = task.State == MonitorTaskState.Connecting || task.State == MonitorTaskState.Polling;
                if (active)
                {
                    task.Cancel();
                }
            }
        }
        #endregion // main control & initialization.
        #region logging

        /// <summary>
        /// Names are split on commas and not trimmed, so the setting "A, B" excludes "A" and " B"
        /// but not "B".
        /// </summary>
        public static string[] GetExcludedModems() => (Settings.Default.ExcludedModems ?? "").Split(',');

        #endregion


        #region private items

        /// <summary>
        /// Static, but assigned by the constructor.
        /// </summary>
        static NLog.Logger logger;

        /// <summary>
        /// These commands share one connection and reuse their parameter objects, so they are only
        /// used from the scheduler thread, through createNewPoll and postProcessTask.
        /// </summary>
        SQLiteCommand insNewPollCmd, updPollCmd, updNodeCmd;

        /// <summary>
        /// One queued change notification for a row of the Nodes table: the row id and the kind of
        /// change.
        /// </summary>
        internal struct NodeEvent
        {
            internal int nodeId;
            internal UpdateEventType eventType;
        }
        /// <summary>
        /// Filled by NodesTableChanged on any thread and drained by the scheduler in
        /// _processNodeListChanges.
        /// </summary>
        ConcurrentQueue<NodeEvent> nodesEvents = new ConcurrentQueue<NodeEvent>();

        /// <summary>
        /// Runs under the tasks lock, which the scheduler already holds when it calls this from
        /// _processNodeListChanges; the Monitor lock is re-entrant, so this nests. References are
        /// loaded before the pollable and duplicate checks, so they are loaded even when no task is
        /// made.
        /// </summary>
        void createTask(PrologContext ef, Node n)
        {

            lock (tasks)
            {
                if (n.Bus == null)
                {
                    // Bus is loaded only when missing, while the client (for a node added after
                    // start-up) and both poll references are always reloaded.
                    ef.Entry<Node>(n).Reference(x => x.Bus).Load();
                }

                ef.Entry<Node>(n).Reference(x => x.Client).Load();
                ef.Entry<Node>(n).Reference(x => x.LastPoll).Load();
                ef.Entry<Node>(n).Reference(x => x.ActivePoll).Load();

                // If node 7 already has a task, the references are loaded on the entity passed in,
                // but the existing task keeps its own node object; updates reach it through
                // NodeInfoChanged instead.
                if (!tasks.ContainsKey(n.id) && n.Pollable)
                {
                    var task = new MonitorTask(this, n);
                    tasks.Add(task.node.id, task);
                    // The delegate is copied and invoked inside try/catch, so a failing subscriber
                    // cannot stop the task from being added.
                    var td = taskChangedEvt;
                    try
                    {
                        td?.Invoke(task, TaskListChangeType.Added);
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// An Idle task is simply dropped; a Connecting or Polling task is disabled and cancelled
        /// first, still under the tasks lock, then dropped and reported as Removed.
        /// </summary>
        void removeTask(int nodeId)
        {
            lock (tasks)
            {

                MonitorTask task;
                if (tasks.TryGetValue(nodeId, out task))
                {

                    if (task.State == MonitorTaskState.Connecting || task.State == MonitorTaskState.Polling)
                    {
                        task.Disable("узел удалён");
                        task.Cancel();
                    }

                    tasks.Remove(nodeId);
                    var td = taskChangedEvt;

                    try
                    {
                        td?.Invoke(task, TaskListChangeType.Removed);
                    }
                    catch { }
                }
            }
        }



        /// <summary>
        /// Places single modem resource to commLists
        /// Sets priority for all pending instances
        /// </summary>
        void addModemResource(Modem m)
        {
            // The resource is named after the modem, and ModemPoolChanged uses the same name to
            // remove it.
            var lst = commsDict[ConnectionType.Modem];
            lst.Add(new CommResource(lst, ConnectionType.Modem, m.Name, m));
            // The property is read back after being set; if it stays false, extended modem
            // diagnostics are not available, and a warning is logged saying that administrator
            // mode is needed.
            m.LoggingEnabled = true;
            if (!m.LoggingEnabled)
            {
                logger.Warn("модем '" + m.Name + "': расширенная диагностика недоступна, для включения требуется запуск в режиме администратора");
            }
        }


        /// <summary>
        /// List of Modem interfaces grouping Prolog, Monitor and Radius resources
        /// </summary>
        internal Modem[] getModems()
        {
            // Returns the modems themselves after the exclusion filter, not the pool resources, so
            // whether a modem is busy is not reflected here.
            string[] excl = GetExcludedModems();
            var result = new List<Modem>();
            foreach (Modem m in ModemManager.Instance.Modems)
            {
                if (!excl.Contains(m.Name, StringComparer.OrdinalIgnoreCase))
                {
                    result.Add(m);
                }
            }
            return result.ToArray();
        }

        #endregion

        #region QUERY

        /// <summary>
        /// Invoked from createTask, removeTask and NotifyTaskChanged; handlers may run on the
        /// scheduler thread.
        /// </summary>
        event TaskListChangeDelegate taskChangedEvt;

        /// <summary>
        /// Provides InstanceContext-free subscribe/unsubscribe methods.
        /// Could be called from anywhere in the monitoring client
        /// </summary>
        public delegate void TaskListChangeDelegate(MonitorTask task, TaskListChangeType evtType);


        /// <summary>
        /// Subscribing and taking the snapshot both happen under the tasks lock, so a task added
        /// after the snapshot is reported to the new subscriber as Added rather than missed.
        /// Passing null removes every subscriber and returns null.
        /// </summary>
        public MonitorTask[] SubscribeTasks(TaskListChangeDelegate evtReceiver)
        {
            lock (tasks)
            {
                if (evtReceiver != null)     // subscribe
                {
                    taskChangedEvt += evtReceiver;
                    // return copy of tasks array:
                    return tasks.Values.ToArray();
                }
                else // unsubscribe all
                {
                    taskChangedEvt = null;
                    return null;
                }
            }
        }

        /// <summary>
        /// Clears every subscriber at once, without taking the tasks lock.
        /// </summary>
        internal void Unsubscribe()
        {
            taskChangedEvt = null;
        }

        Dictionary<ConnectionType, CommResourceList> commsDict = new Dictionary<ConnectionType, CommResourceList>();

        #endregion // QUERY

        /// <summary>
        /// Модем добавлен/удалён в/из системы 
        /// </summary>
        void ModemPoolChanged(ModemsChangedEventType evtType, Modem m)
        {
            // Runs on whatever thread raises OnModemsChanged, not on the scheduler thread.
            switch (evtType)
            {
                case ModemsChangedEventType.ModemAdded:
                    {
                        // An excluded modem is kept out of the pool, as at start-up.
                        if (!GetExcludedModems().Contains(m.Name, StringComparer.OrdinalIgnoreCase))
                            addModemResource(m);
                        break;
                    }
                case ModemsChangedEventType.ModemRemoved:
                    {
                        // Removes the pool resource by modem name; an excluded modem was never
                        // added.
                        commsDict[ConnectionType.Modem].Remove(m.Name);
                        break;
                    }
            }

        }

        /// <summary>
        /// Recent first comparer function used to sort wait to proceed task order
        /// </summary>
        internal static int idleTasksComparer(MonitorTask t1, MonitorTask t2)
        {
            // Both tasks must be Idle, or ArgumentException is thrown; List.Sort passes such an
            // exception on wrapped in InvalidOperationException. A negative result puts t1 first.
            if (t1.State != MonitorTaskState.Idle || t2.State != MonitorTaskState.Idle)
            {
                throw new ArgumentException("task in non-waiting state passed to sort routine");
            }

            // Continuing unfinished polls takes priority
            bool t1a = t1.node.ActivePoll != null && !t1.node.ActivePoll.Done && t1.node.ActivePoll.pktsRcvd > 0;
            bool t2a = t2.node.ActivePoll != null && !t2.node.ActivePoll.Done && t2.node.ActivePoll.pktsRcvd > 0;

            if (t1a != t2a)
            {
                // With t1a false and t2a true the result is 1 - 0 = 1, so t2, the resumable task,
                // sorts first.
                return Convert.ToInt32(t2a) - Convert.ToInt32(t1a);
            }
            else if (t1a && t2a)
            {
                // Among resumable polls, the one whose last attempt is older goes first; Math.Sign
                // turns the long tick difference into -1, 0 or 1 without int overflow.
                return Math.Sign(t1.pollLastAttemptTime.Ticks - t2.pollLastAttemptTime.Ticks);
            }

            // A larger RelativeAge goes first: ages 5 for t1 and 3 for t2 give 3 - 5 = -2, so t1
            // is placed ahead.
            var n = t2.RelativeAge - t1.RelativeAge;
            if (n != 0)
            {
                return n;
            }
            else if (t1.pollLastAttemptTime != t2.pollLastAttemptTime)
            {
                return Math.Sign(t1.pollLastAttemptTime.Ticks - t2.pollLastAttemptTime.Ticks);
            }
            // The last tie-break is by node id, lower first, so equal tasks still get a fixed
            // order.
            return t1.node.id - t2.node.id;
        }

        /// <summary>
        /// Очередь задач для обработки в потоке планировщика
        /// </summary>
        Queue<MonitorTask> taskProcessQueue = new Queue<MonitorTask>();


        /// <summary>
        /// Called by the scheduler under the tasks lock, in two phases. First it applies queued
        /// events: Insert creates a task, Delete removes it, and Update flags an existing task or
        /// creates one that is missing, for example for a node that has become pollable. Then it
        /// reloads the node of each idle flagged task.
        /// </summary>
        void _processNodeListChanges()
        {
            // Only this consumer takes the lock; producers enqueue without it, which the
            // concurrent queue allows.
            lock (nodesEvents)
            {
                while (nodesEvents.Count > 0)
                {
                    if (nodesEvents.TryDequeue(out NodeEvent evt))
                    {
                        using (PrologContext ef = new PrologContext())
                        {
                            MonitorTask task = null;
                            tasks.TryGetValue(evt.nodeId, out task);
                            // Find returns null when the row is already gone by the time the event
                            // is handled; an Insert for such a row is ignored.
                            Node node = ef.Nodes.Find(evt.nodeId);

                            if (evt.eventType == UpdateEventType.Insert && node != null)
                            {
                                createTask(ef, node);
                            }
                            if (evt.eventType == UpdateEventType.Delete)
                            {
                                removeTask(evt.nodeId);
                            }
                            else if (evt.eventType == UpdateEventType.Update)
                            {
                                if (task != null)
                                {
                                    // The node object of a running task is not swapped here; the
                                    // flag waits for the second phase once the task is Idle.
                                    task.NodeInfoChanged = true;
                                }
                                else if (node != null)
                                {
                                    createTask(ef, node);
                                }
                            }
                        }
                    }
                }
            }

            // Flagged tasks that are still Connecting or Polling are skipped and picked up on a
            // later pass.
            var taskArr = tasks.Values.Where(t => t.State == MonitorTaskState.Idle && t.NodeInfoChanged).ToArray();
            if (taskArr.Length > 0)
            {
                using (PrologContext ef = new PrologContext())
                {
                    foreach (var t in taskArr)
                    {
                        // The flag is cleared before the lookup, so if the row no longer exists
                        // the task keeps its old node.
                        t.NodeInfoChanged = false;
                        Node n = ef.Nodes.Find(t.node.id);
                        if (n != null)
                        {
                            // References are loaded while this short-lived context is open,
                            // because the entity outlives the context once it is stored in the
                            // task.
                            ef.Entry<Node>(n).Reference(x => x.Client).Load();
                            ef.Entry<Node>(n).Reference(x => x.Bus).Load();
                            ef.Entry<Node>(n).Reference(x => x.LastPoll).Load();
                            ef.Entry<Node>(n).Reference(x => x.ActivePoll).Load();
                            t.node = n;

                            if (n.Pollable)
                            {
                                // A node that is still pollable is rebound to its task; one that
                                // is no longer pollable loses its task.
                                t.RebindNode();
                            }
                            else
                            {
                                removeTask(n.id);
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Scheduler worker thread
        /// </summary>
        void schedulerThreadProc()
        {
            // The thread id is saved so postProcessTask can check that it runs only on this
            // thread.
            Thread.CurrentThread.Name = "Prolog_MonitorService_Scheduler";
            srvThreadId = Thread.CurrentThread.ManagedThreadId;
            logger.Trace("поток планировщика запущен, узлов в очереди: {0}", tasks.Count);

            SleepUtil.PreventSleep(false);

            // Each pass applies node changes, starts due tasks when Running, post-processes at
            // most one finished attempt, and sleeps when none of this did work.
            while (threadRunAllowed)
            {
                bool work = false;
                try
                {
                    lock (tasks)
                    {
                        _processNodeListChanges();
                    }

                    if (State == SrvState.Running)
                    {
                        // select idle tasks that have session expired
                        List<MonitorTask> tl;
                        lock (tasks)
                        {
                            // Disabled tasks and tasks that are busy or not yet expired are left
                            // out; the rest are sorted by idleTasksComparer, and that order
                            // decides which task gets a free resource first.
                            tl = tasks.Values.Where(t => t.Enabled && t.State == MonitorTaskState.Idle && t.Expired).ToList();
                            tl.Sort(idleTasksComparer);
                        }

                        foreach (var task in tl)
                        {
                            if (task.commResource != null)
                            {
                                // Throwing here ends the current pass; the outer catch logs it,
                                // and the remaining tasks wait for the next pass.
                                throw new Exception("node " + task.node.name + " should not hold commResource in idle state!");
                            }
                            lock (task)
                            {
                                // Stop may have run since the tasks were selected.
                                if (State != SrvState.Running)
                                    break;
                                // The poll row is created lazily before the first connection and
                                // stays active across retries until an attempt sets its end time.
                                if (task.node.ActivePoll == null) // creating initial Poll record in DB for node
                                {
                                    try
                                    {
                                        createNewPoll(task.node);
                                    }
                                    catch (Exception E)
                                    {
                                        // probably it happens after node was deleted 
                                        task.Log(Galsanor.LogLevel.Error, "ошибка инициализации задачи опроса", E);
                                        // After a failure the task is skipped for this pass; it
                                        // stays Idle and expired, so the next pass retries it.
                                        task.node.ActivePoll = null;
                                        continue;
                                    }
                                }
                                // A bus whose connection type has no pool makes this lookup throw,
                                // which ends the pass through the outer catch.
                                var cl = commsDict[task.bus.ConnectionType];

                                CommResourceAcquireResult found;
                                if (task.bus.ConnectionType == ConnectionType.Radius)
                                {
                                    // The slots are named "radius_N", not by bus address: any free one serves.
                                    found = cl.AcquireAnyOf(task, null, out task.commResource);
                                }
                                else
                                {
                                    string[] sources = null;
                                    if (task.bus.ConnectionType == ConnectionType.Modem)
                                    {
                                        // A modem bus may use only the modems named in its list;
                                        // null sources lets any free resource serve.
                                        sources = task.bus.Modems;
                                    }
                                    found = cl.AcquireAnyOf(task, sources, out task.commResource);
                                }

                                // OK with a resource starts the attempt; Unavailable records the
                                // failed attempt at once on this thread; any other result leaves
                                // the task Idle so it is tried on a later pass.
                                if (found == CommResourceAcquireResult.OK && task.commResource != null)
                                {
                                    var connLogMsg = string.Format("подключение к '" + task.bus.address + "'");
                                    if (task.bus.ConnectionType == ConnectionType.Modem)
                                    {
                                        connLogMsg += ", модем '" + task.commResource.modem.Name + "'";
                                    }
                                    // tryCount counts earlier attempts, so a new poll with
                                    // tryCount 0 is logged as attempt 1.
                                    connLogMsg += ", попытка " + (task.node.ActivePoll.tryCount + 1);
                                    logger.Info(connLogMsg);

                                    // good to proceed
                                    var conn = ConnectionHelper.CreateConnection(task.bus.ConnectionType, task.bus.address, task.bus.Timeout, task.commResource.modem?.Name, task.bus.baudRate, task.bus.password);
                                    // RunAsync is not awaited; the result of the attempt returns
                                    // through afterPollAttempt and taskProcessQueue.
                                    task.RunAsync(conn);
                                    // Marking work skips the idle sleep, so the next pass starts
                                    // at once.
                                    work = true;
                                }
                                else if (found == CommResourceAcquireResult.Unavailable)
                                {
                                    task.OnCommResourceUnavailable();
                                    postProcessTask(task);
                                }
                            }
                        }

                    }

                    // обработка результатов опроса узлов, собранных в taskProcessQueue
                    MonitorTask postTask = null;
                    // Post-processing runs while this lock is held, so an afterPollAttempt call
                    // made meanwhile waits to enqueue.
                    lock (taskProcessQueue)
                    {
                        if (taskProcessQueue.Count > 0)
                        {
                            // взять задачу из очереди
                            postTask = taskProcessQueue.Dequeue();
                            work = true;
                            try
                            {
                                postProcessTask(postTask);
                            }
                            catch (Exception E)
                            {
                                logger.Error(E, "ошибка пост-обработки результатов опроса узла '{0}'", postTask.node.name);
                            }
                            // Set even when post-processing failed, so the code awaiting
                            // afterPollAttempt always resumes; its continuation may run inline on
                            // this thread while the queue lock is still held.
                            postTask.postProcessed.SetResult(true);
                        }
                    }
                }
                catch (Exception E)
                {
                    // Exceptions raised after Dispose has cleared the flag are not logged.
                    if (threadRunAllowed)
                    {
                        logger.Error(E, "необработанное исключение в потоке планировщика опроса");
                    }
                }


                // ждём если нечего делать
                if (threadRunAllowed && !work)
                {
                    // The 333 ms wait also limits how quickly a pass reacts to Start, new node
                    // events and shutdown.
                    Thread.Sleep(333);
                }



            } // while(threadRunAllowed)

            SleepUtil.AllowSleep();
        }

        /// <summary>
        /// Zero until the scheduler thread sets it at start.
        /// </summary>
        internal int srvThreadId;


        /// <summary>
        /// Requires a node with no active poll in either field. For example, if the insert returns
        /// id 42, the node's activePollId becomes 42, lastPollId is unchanged, and both are written
        /// to the Nodes row.
        /// </summary>
        void createNewPoll(Node node)
        {

            if (node.ActivePoll != null || node.activePollId.HasValue)
            {
                throw new Exception("node already has active poll");
            }
            Poll p = new Poll();
            p.nodeId = node.id;
            p.comp = Environment.MachineName;
            p.begin = DateTime.Now;

            insNewPollCmd.Parameters["@nodeId"].Value = p.nodeId;
            insNewPollCmd.Parameters["@comp"].Value = p.comp;
            insNewPollCmd.Parameters["@begin"].Value = p.begin;
            // ExecuteScalar returns the id as a boxed value; Convert.ToInt32 narrows it to the int
            // used in the model.
            p.id = Convert.ToInt32(insNewPollCmd.ExecuteScalar());
            node.ActivePoll = p;
            node.activePollId = p.id;
            updateNodePollDetails(node);

            logger.Trace($"Poll id={p.id} created for nodeId={node.id} '{node.name}'");

        }

        /// <summary>
        /// end can still be null here for an attempt that has not finished the poll.
        /// </summary>
        void updatePollRecord(Poll poll)
        {
            updPollCmd.Parameters["@pollId"].Value = poll.id;
            updPollCmd.Parameters["@end"].Value = poll.end;
            updPollCmd.Parameters["@tryCount"].Value = poll.tryCount;
            updPollCmd.Parameters["@bytesSent"].Value = poll.bytesSent;
            updPollCmd.Parameters["@bytesRcvd"].Value = poll.bytesRcvd;
            updPollCmd.Parameters["@pktsSent"].Value = poll.pktsSent;
            updPollCmd.Parameters["@pktsRcvd"].Value = poll.pktsRcvd;
            updPollCmd.Parameters["@errTimeouts"].Value = poll.errTimeouts;
            updPollCmd.Parameters["@errCrcs"].Value = poll.errCrcs;
            updPollCmd.Parameters["@errsOther"].Value = poll.errsOther;

            updPollCmd.ExecuteNonQuery();
        }

        void updateNodePollDetails(Node node)
        {
            updNodeCmd.Parameters["@nodeId"].Value = node.id;
            updNodeCmd.Parameters["@lastPollId"].Value = node.lastPollId;
            updNodeCmd.Parameters["@activePollId"].Value = node.activePollId;
            updNodeCmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Safe to call from the database service's event thread because it only enqueues; the work
        /// happens on the next scheduler pass.
        /// </summary>
        public void NodesTableChanged(int rowId, UpdateEventType evtType)
        {
            NodeEvent evt = new NodeEvent { nodeId = rowId, eventType = evtType };
            nodesEvents.Enqueue(evt);
        }


        /// <summary>
        /// Пишет в БД историю - строку таблицу Poll
        /// Производит очистку журналов давностью > 3 месяцев 
        /// </summary>
        /// <param name="mt"></param>
        void postProcessTask(MonitorTask mt)
        {
            // The prepared commands and their reused parameters are shared, so calls from any
            // other thread are refused.
            if (Thread.CurrentThread.ManagedThreadId != srvThreadId)
            {
                throw new Exception("should only be called from scheduler thread");
            }

            // The poll row is written after every attempt, finished or not, so counters are saved
            // between retries.
            updatePollRecord(mt.node.ActivePoll);

            // A poll with an end time is finished: it becomes the node's last poll and the active
            // poll is cleared, so the next run creates a new poll row.
            if (mt.node.ActivePoll.end.HasValue && mt.node != null)
            {

                mt.node.lastPollId = mt.node.ActivePoll.id;
                mt.node.LastPoll = mt.node.ActivePoll;
                mt.node.activePollId = null;
                mt.node.ActivePoll = null;

                logger.Log(NLog.LogLevel.Info, $"Опрос узла '{mt.node.name}' (id={mt.node.id}) завершён'. Следующий опрос узла в {mt.node.nextPollTime.Value}");

                updateNodePollDetails(mt.node);

                // Meter data read during the poll is stored, and the clock difference and readings
                // from the returned node are copied onto the task's node so it matches the
                // database.
                if (mt.Reader.Data != null)
                {
                    Node n = DbService.Instance.InsertMeterData(mt.Reader.Data, out bool duplicate);
                    mt.node.ClockDiff = n.ClockDiff;
                    mt.node.mtrRD = n.mtrRD;
                    mt.node.mtrRH = n.mtrRH;
                }
            }

            //  нотифицировать о готовности полл записи
            //  переход задачи в состояние "ожидание"

            try
            {
                // Subscriber exceptions are swallowed so that the log cleanup below still runs.
                NotifyTaskChanged(mt);
            }
            catch { }

            // The node's current active and last polls are protected from cleanup; after a
            // finished poll only lastPollId remains, e.g. [42].
            var polllist = new List<int>();
            if (mt.node.activePollId != null)
            {
                polllist.Add(mt.node.activePollId.Value);
            }
            if (mt.node.lastPollId != null)
            {
                polllist.Add(mt.node.lastPollId.Value);
            }

            //  выполняем процедуру удаления старых логов,
            //  при этом все логи записи опроса узла  чей возраст  > 3 месяцев - удаляются
            //  в случае если задан лимит записей (по умолчанию 100000) будут удаляться
            //  старые записи пока кол-во записей не станет < лимита
            dbs.CleanupCommLogs(mt.node.id, DateTime.Now.AddDays(-90), polllist.ToArray());
        }



        /// <summary>
        /// Это вызывается после завершения опроса - устанавливается HARD flag на завершенном poll task
        /// И сигнализация в основную очередь - что работу закончили 
        /// </summary>
        internal async Task afterPollAttempt(MonitorTask mt)
        {
            // A new completion source is set up in the same lock as the enqueue, so the scheduler
            // never dequeues a task without one.
            lock (taskProcessQueue)
            {
                mt.postProcessed = new TaskCompletionSource<bool>();
                taskProcessQueue.Enqueue(mt);
            }

            // Completes only after the scheduler thread has run postProcessTask for this task.
            await mt.postProcessed.Task;
        }








        /// <summary>
        /// узел подлежит опросу по расписанию
        /// </summary>
        public event Action<int> PollTaskChanged;

        /// <summary>
        /// PollTaskChanged is raised first; if its handler throws, the Changed event for task-list
        /// subscribers is skipped, and the exception is swallowed.
        /// </summary>
        internal void NotifyTaskChanged(MonitorTask task)
        {
            try
            {
                PollTaskChanged?.Invoke(task.node.id);
                taskChangedEvt?.Invoke(task, TaskListChangeType.Changed);
            }
            catch
            {

            }
        }


        bool threadRunAllowed;
        public void Dispose()
        {
            // Unsubscribing first stops new node and modem events. Clearing the flag ends the loop
            // after the current pass, which may block for up to 5 seconds before the thread is
            // aborted.
            dbs.OnNodesChanged -= NodesTableChanged;
            ModemManager.Instance.OnModemsChanged -= ModemPoolChanged;
            threadRunAllowed = false;

            // On timeout the thread is aborted.
            if (schedThread != null && !schedThread.Join(5000))
            {
                schedThread.Abort();
            }
        }
    }
}
