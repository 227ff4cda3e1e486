/*
 * Exercises MonitorService, the process's single polling scheduler, on the fixture database. A
 * node added to the database and announced through NotifyNodesChanged gets a MonitorTask, which
 * the service reports through SubscribeTasks into a static dictionary keyed by node id. The
 * service is made once and shared by all tests of the class; tests that run it call Start and call
 * Stop in finally. Other tests drive CommResourceList and the modem pool directly through
 * non-public members by reflection.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Configuration;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using DbServices;
using Galsanor.Comms.Connections;
using Galsanor.Comms.Win;
using Galsanor.Meters;
using MeterStandIn;
using Prolog.Monitor;
using Xunit;

namespace Prolog.Tests
{
    /// <summary>
    /// The polling service (one per process, as in the program) on the database of the fixture,
    /// polling nodes on TCP 127.0.0.1 served by the meter stand-in.
    /// </summary>
    [Collection("DbService")]
    public class MonitorTests
    {
        /// <summary>
        /// Static so it lives as long as svc; a later report for the same node id replaces the
        /// earlier task.
        /// </summary>
        static readonly ConcurrentDictionary<int, MonitorTask> tasks = new ConcurrentDictionary<int, MonitorTask>();
        /// <summary>
        /// xunit makes a new class instance for each test, so the service and its subscription are
        /// kept in statics and set up by the first constructor only.
        /// </summary>
        static MonitorService svc;
        readonly DbFixture db;

        public MonitorTests(DbFixture db)
        {
            this.db = db;
            if (svc == null)
            {
                // the program configures logging before it makes the service
                if (NLog.LogManager.Configuration == null)
                    NLog.LogManager.Configuration = new NLog.Config.LoggingConfiguration();
                svc = MonitorService.Instance;
                svc.SubscribeTasks((t, e) => tasks[t.node.id] = t);
            }
        }

        static int freePort()
        {
            // Port 0 makes the system pick a free port, which is closed again at once, so connects
            // to it fail until a meter starts listening there.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            var port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>
        /// A node as the node dialogs make it: TCP bus on 127.0.0.1, hourly polling; the service
        /// is told as MainForm tells it.
        /// </summary>
        MonitorTask addNode(Meter mtr, string mtrId, int port)
        {
            int id = db.AddNode(mtr, mtrId, port, x => x.pollInterval = PollInterval.i1hr);
            // The task appears on another thread after this notification, so waitFor polls the
            // dictionary for it.
            DbService.Instance.NotifyNodesChanged(id, System.Data.SQLite.UpdateEventType.Insert);
            return waitFor(() => tasks.TryGetValue(id, out var t) ? t : null);
        }

        static T waitFor<T>(Func<T> f, int seconds = 20) where T : class
        {
            var end = DateTime.Now.AddSeconds(seconds);
            T r;
            // Checks every 100 ms until the result is non-null or the time runs out, then asserts
            // non-null. Callers return "" for a condition that holds and null otherwise.
            while ((r = f()) == null && DateTime.Now < end)
                Thread.Sleep(100);
            Assert.NotNull(r);
            return r;
        }

        static Poll pollRow(int pollId)
        {
            // A new context on each call reads the poll row from the database rather than from a
            // cache.
            using (var ef = new PrologContext())
                return ef.Polls.Find(pollId);
        }

        [Fact]
        public void DueNodeIsPolledAndAFailedOneRetried()
        {
            var port = freePort();
            var task = addNode(Meter.SPT941_20, "4101", port);
            // never polled: due at once
            Assert.True(task.Enabled && task.Expired);
            StandInMeter meter = null;
            svc.Start();
            try
            {
                // nothing listens yet: the attempt fails and the poll stays open, not due for a while
                var poll = waitFor(() => task.State == MonitorTaskState.Idle ? task.node.ActivePoll : null);
                waitFor(() => pollRow(poll.id).tryCount == 1 ? "" : null);
                Assert.Null(pollRow(poll.id).end);
                Assert.Null(task.node.lastPollTime);
                Assert.False(task.Expired);

                // the retry (a few seconds on) reaches the meter and completes the same poll
                meter = new StandInMeter(Meter.SPT941_20, 1) { Id = "4101", Output = TextWriter.Null };
                meter.Start(port);
                // lastPollId becomes the same poll id, so the retry completed the open poll
                // instead of starting a new one; its tryCount is 2.
                waitFor(() => task.node.lastPollId == poll.id ? "" : null);
                var done = pollRow(poll.id);
                Assert.NotNull(done.end);
                Assert.Equal(2, done.tryCount);

                // polled: due again only after the next full hour
                Assert.False(task.Expired);
                // The next full hour after the end: an end at 14:37:10 gives 15:00, and
                // nextPollTime must fall between 15:00 and 15:02.
                var next = done.end.Value.Date.AddHours(done.end.Value.Hour + 1);
                Assert.InRange(task.node.nextPollTime.Value, next, next.AddMinutes(2));
            }
            finally
            {
                svc.Stop();
                meter?.Stop();
            }
        }

        static object call(object o, string name, params object[] args)
        {
            // Finds a non-public instance method by name alone and invokes it.
            return o.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, args);
        }

        static MonitorTask idleTask(string address)
        {
            // The task only carries an address for the channel tests and is never stored or
            // started.
            var n = Node.Create(Meter.SPT941_20);
            n.Bus = new Bus { address = address };
            return new MonitorTask(svc, n);
        }

        [Fact]
        public void ChannelIsTakenOnlyWhenFreeAndGivenBackAsHeld()
        {
            MonitorTask a = idleTask("127.0.0.1:1"), b = idleTask("127.0.0.1:2");
            var list = new CommResourceList();
            var com1 = new CommResource(list, ConnectionType.Serial, "COM1", null);
            call(list, "Add", com1);
            // The third parameter is written by the method, and Invoke copies it back into
            // args[2].
            var args = new object[] { a, null, null };
            Assert.Equal(CommResourceAcquireResult.OK, call(list, "AcquireAnyOf", args));
            Assert.Same(com1, args[2]);
            // the only channel is held for another address
            args = new object[] { b, null, null };
            // COM1 is held for a's address, so b gets Busy and no resource.
            Assert.Equal(CommResourceAcquireResult.Busy, call(list, "AcquireAnyOf", args));
            Assert.Null(args[2]);

            // the port is replaced while a holds it: b takes the new channel and keeps it when a lets go
            var com1b = new CommResource(list, ConnectionType.Serial, "COM1", null);
            call(list, "Add", com1b);
            Assert.Equal(CommResourceAcquireResult.OK, call(list, "AcquireAnyOf", b, null, null));
            call(com1, "Release");
            Assert.Same(b, com1b.occupiedBy);
            // and removed while b holds it
            call(list, "Remove", "COM1");
            call(com1b, "Release");
            Assert.Null(com1b.occupiedBy);
        }

        [Fact]
        public void ExcludedModemPluggedInIsNotUsed()
        {
            var settings = (ApplicationSettingsBase)typeof(MonitorService).Assembly.GetType("Prolog.Properties.Settings").GetProperty("Default").GetValue(null);
            // The previous setting is saved here and restored in finally.
            var was = settings["ExcludedModems"];
            settings["ExcludedModems"] = "Modem X";
            var modems = ((IDictionary)typeof(MonitorService).GetField("commsDict", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(svc))[ConnectionType.Modem];
            try
            {
                foreach (var name in new[] { "Modem X", "Modem Y" })
                    call(svc, "ModemPoolChanged", ModemsChangedEventType.ModemAdded,
                        Activator.CreateInstance(typeof(Modem), BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { "none", name, null }, null));
                // The excluded modem gives Unavailable even though it is in the pool, while the
                // other is acquired.
                Assert.Equal(CommResourceAcquireResult.Unavailable, call(modems, "AcquireAnyOf", null, new[] { "Modem X" }, null));
                Assert.Equal(CommResourceAcquireResult.OK, call(modems, "AcquireAnyOf", null, new[] { "Modem Y" }, null));
            }
            finally
            {
                settings["ExcludedModems"] = was;
                // Both modems are removed so the shared service's modem pool is left as it was.
                call(modems, "Remove", "Modem X");
                call(modems, "Remove", "Modem Y");
            }
        }

        /// <summary>
        /// A node's poll stopped from the monitor window while it is read (Disable, Cancel):
        /// Cancel returns only once the scheduler has closed the attempt (held off here by its lock).
        /// </summary>
        [Fact]
        public void CancelReturnsWhenTheRunningAttemptIsClosed()
        {
            // Connects succeed, but nothing ever replies, so the read stays in progress until
            // cancelled.
            var silent = new TcpListener(IPAddress.Loopback, 0);    // connects, never answers
            silent.Start();
            var task = addNode(Meter.SPT941_20, "4103", ((IPEndPoint)silent.LocalEndpoint).Port);
            // The service's tasks field serves as the scheduler lock held below.
            var schedLock = typeof(MonitorService).GetField("tasks", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(svc);
            svc.Start();
            try
            {
                waitFor(() => task.Reader.State == ReaderState.Reading ? "" : null);
                var poll = task.node.ActivePoll;
                task.Disable("по команде пользователя");
                System.Threading.Tasks.Task cancel;
                lock (schedLock)
                {
                    // Cancel runs on another task because it blocks until the scheduler closes the
                    // attempt.
                    cancel = System.Threading.Tasks.Task.Run(() => task.Cancel());
                    waitFor(() => task.Reader.State == ReaderState.Idle ? "" : null);
                    // While the lock is held the reader has stopped, yet Cancel has not returned
                    // after one second.
                    Assert.False(cancel.Wait(1000));
                }
                // Once the lock is released, Cancel returns, the task is Idle and the attempt
                // counts once.
                Assert.True(cancel.Wait(10000));
                Assert.Equal(MonitorTaskState.Idle, task.State);
                Assert.Equal(1, pollRow(poll.id).tryCount);
            }
            finally
            {
                svc.Stop();
                silent.Stop();
            }
        }

        [Fact]
        public void PollResultIsStored()
        {
            var mtr = Meter.SPG761;
            var meter = new StandInMeter(mtr, 1) { Id = "4102", Output = TextWriter.Null };
            meter.Start(0);
            var task = addNode(mtr, "4102", meter.Port);
            svc.Start();
            try
            {
                waitFor(() => task.node.lastPollId.HasValue ? "" : null);
            }
            finally
            {
                svc.Stop();
                meter.Stop();
            }

            var poll = pollRow(task.node.lastPollId.Value);
            Assert.Equal(task.node.id, poll.nodeId);
            Assert.NotNull(poll.end);
            Assert.Equal(1, poll.tryCount);
            // Received packet and byte counts are stored with the poll.
            Assert.True(poll.pktsRcvd > 0 && poll.bytesRcvd > 0);
            using (var ef = new PrologContext())
            {
                var n = ef.Nodes.Find(task.node.id);
                Assert.Equal(poll.id, n.lastPollId);
                // In the database the finished poll is recorded as the last poll, and no poll
                // remains active.
                Assert.Null(n.activePollId);
            }

            // The poll stored the hours from eight hours ago onward with StandInMeter's values.
            ManualReadTests.assertHours(task.node, DbFixture.HoursAgo(8));
        }
    }
}
