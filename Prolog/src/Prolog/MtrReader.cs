/*
 * Reads one meter over a given connection as a fixed sequence of phases and collects the results
 * into a MeterData object. The constructor picks the bus protocol from the meter's bus type. It
 * then builds one phase object per kind of data, each with a progress weight and a procedure. It
 * keeps the handshake and parameters phases, plus whichever archive and totals phases the read set
 * asks for and the meter supports. ReadAll runs the kept phases in order and retries a failing
 * phase after a pause until it has failed too often at the same overall progress. The handshake
 * must run first, because it fills mtrData.info (clock offset, identifier, parameter hash), which
 * later phases need for time ranges, lookups and timestamps.
 */
using Galsanor;
using Galsanor.Comms;
using Galsanor.Comms.Connections;
using Galsanor.Comms.Protocols;
using Galsanor.Comms.Protocols.M4;
using Galsanor.Meters;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Prolog
{
    /// <summary>
    /// One instance serves one read at a time: State is Reading while ReadAll runs, and Reset and
    /// ReadAll throw unless it is Idle.
    /// </summary>
    public class MtrReader
    {
        internal const int REQ_TAGS_COUNT = 32;

        public delegate void ReadProgressDelegate(MtrReader reader);

        /// <summary>
        /// msg is null when only an exception is logged, and exc is null for plain messages.
        /// </summary>
        public delegate void LogEventDelegate(MtrReader reader, LogLevel level, string msg, Exception exc);
        /// <summary>
        /// Chosen once in the constructor: M4Protocol for RSbus meters, SPBusProtocol for SPbus
        /// meters.
        /// </summary>
        public readonly Protocol proto;

        /// <summary>
        /// Returns the stored end of an archive, which becomes the default read start;
        /// DateTime.MinValue from it means nothing is stored.
        /// </summary>
        ArchiveEndingGetterDelegate archiveEndingGetterFunc = null;
        /// <summary>
        /// May be null; readParamsPhaseProc invokes it only through a null-conditional call.
        /// </summary>
        MeterParamsFinderDelegate paramsFinderFunc = null;

        /// <summary>
        /// Always begins with the handshake phase and then the parameters phase, followed by the
        /// selected archive and totals phases in constructor order.
        /// </summary>
        internal readonly MtrReadPhase[] phases;

        /// <summary>
        /// Set when ReadAll starts; calcArEndTime uses it as a candidate archive end for Galsanor4
        /// meters.
        /// </summary>
        public DateTime readStarted;
        public DateTime readEnded;

        public event ReadProgressDelegate OnProgress;
        public event LogEventDelegate OnLogEvent;

        Meter meter;
        /// <summary>
        /// Both addresses are passed to every protocol call; a null dstNT also makes the SPbus
        /// protocol constructor receive true.
        /// </summary>
        byte? srcNT;
        byte? dstNT;
        string givenDevId;
        /// <summary>
        /// Caller-given archive range; null on either side means it is derived from the meter and
        /// stored data.
        /// </summary>
        DateTime? start, end;

        /// <summary>
        /// Device clock as read during the handshake, possibly DateTime.MinValue; it anchors
        /// archive end times and suggested start times.
        /// </summary>
        DateTime mtrClockAtReadStart;
        MeterData mtrData = null;
        public MeterData Data { get { return mtrData; } }

        internal HandshakePhase handshakePhase;
        internal ReadIntervalArchivePhase readHoursPhase;
        internal ReadIntervalArchivePhase readDaysPhase;
        internal ReadIntervalArchivePhase readMonthsPhase;
        internal ReadIntervalArchivePhase readCtrlPhase;
        internal ReadServiceArchivePhase readNSPhase;
        internal ReadServiceArchivePhase readIzmPhase;
        internal ReadServiceArchivePhase readPwrPhase;
        internal ReadTotalsPhase readTotalsPhase;
        internal ReadParamsPhase readParamsPhase;

        /// <summary>
        /// Checked before each attempt of a phase procedure and during retry pauses; Reset clears
        /// it.
        /// </summary>
        bool cancelled = false;

        /// <summary>
        /// Cancels current operation (async, returns immidiately)
        /// </summary>
        public void Cancel()
        {
            // Sets the flag and cancels the protocol, then polls State every 100 ms for up to 150
            // polls (15 seconds), so the caller is blocked until ReadAll's finally block sets Idle
            // or the wait runs out.
            Log(LogLevel.Warn, "Отменено пользователем", null);
            cancelled = true;
            proto.Cancel();
            for (int i = 0; i < 15 * 10; i++)
            {
                if (State == ReaderState.Idle)
                    break;
                System.Threading.Thread.Sleep(100);
            }

            // Reset throws on an active reader, so it runs only once the read has ended.
            if (State == ReaderState.Idle)
                Reset();
        }

        internal MtrReadPhase currPhase;

        /// <summary>
        /// Overall progress at the most recent failure; -1 after a successful attempt means no
        /// failure is pending.
        /// </summary>
        double progressAtLastFail = -1;

        /// <summary>
        /// A phase gives up only after this many failures in a row at one unchanged overall
        /// progress.
        /// </summary>
        private const int MAX_SEQUENTIAL_FAILS = 7;
        /// <summary>
        /// Ensures the restored-connection message is logged at most once per failure; every
        /// attempt, successful or not, clears it.
        /// </summary>
        private bool commsRestoredMsgShown = false;
        /// <summary>
        /// Counts failures at the same overall progress; it restarts at 1 whenever progress moved
        /// between two failures, so a phase that keeps advancing can fail any number of times.
        /// </summary>
        int sequentialFailsCount;

        public MtrReader(Meter mtrType, byte? srcNt, byte? dstNT, BaudRate? targetBaudRate, string devId, MtrReadSet readSet,
            DateTime? start, DateTime? end, ArchiveEndingGetterDelegate ArchiveEndGetter, MeterParamsFinderDelegate paramsFinder)
        {
            meter = mtrType;
            this.srcNT = srcNt;
            this.dstNT = dstNT;

            this.start = start;
            this.end = end;
            this.givenDevId = devId;

            // A null target baud rate falls back to default(BaudRate); any bus type other than
            // RSbus or SPbus makes construction throw.
            switch (meter.BusType)
            {
                case BusProtocolType.RSbus: proto = new M4Protocol(targetBaudRate.HasValue ? targetBaudRate.Value : default(BaudRate)); break;
                case BusProtocolType.SPbus: proto = new Galsanor.Comms.Protocols.SPBus.SPBusProtocol(!dstNT.HasValue); break;
                default: throw new Exception("unsupported protocol");
            }

            // Lets the reader log when packets arrive again after a failed attempt.
            proto.OnEvent += Proto_OnEvent;

            archiveEndingGetterFunc = ArchiveEndGetter;
            paramsFinderFunc = paramsFinder;
            // The numeric weights only set each phase's share of overall progress; for example,
            // the hour archive at 1000 outweighs the handshake at 15.
            handshakePhase = new HandshakePhase("идентификация прибора", 15, handshakePhaseProc);
            readHoursPhase = new ReadIntervalArchivePhase(MtrDataType.Hour, "часовые", "чтение часового архива", 1000, readIntervalArchivePhaseProc);
            readDaysPhase = new ReadIntervalArchivePhase(MtrDataType.Day, "суточные", "чтение суточного архива", 300, readIntervalArchivePhaseProc);
            readMonthsPhase = new ReadIntervalArchivePhase(MtrDataType.Month, "месячные", "чтение месячного архива", 30, readIntervalArchivePhaseProc);
            readCtrlPhase = new ReadIntervalArchivePhase(MtrDataType.Control, "контрольный", "чтение контрольного архива", 300, readIntervalArchivePhaseProc);
            readNSPhase = new ReadServiceArchivePhase(MtrDataType.Errors, "нештатные", "чтение архива НС", 200, readServiceArchivePhaseProc);
            readIzmPhase = new ReadServiceArchivePhase(MtrDataType.ParamChanges, "изм. БД", "чтение архива изменений БД", 200, readServiceArchivePhaseProc);
            readPwrPhase = new ReadServiceArchivePhase(MtrDataType.PowerBreaks, "перерывы питания", "чтение архива перерывов питания", 200, readServiceArchivePhaseProc);
            readTotalsPhase = new ReadTotalsPhase(MtrDataType.Totals, "тотальные", "чтение тотальных", 10, readTotalsPhaseProc);
            readParamsPhase = new ReadParamsPhase(MtrDataType.Params, "настроечные", "чтение БД прибора", 100, readParamsPhaseProc);

            MtrReadPhase[] aphases = { readHoursPhase, readDaysPhase, readMonthsPhase, readCtrlPhase, readNSPhase, readIzmPhase, readPwrPhase, readTotalsPhase };

            var ph = new List<MtrReadPhase>();
            ph.Add(handshakePhase);
            ph.Add(readParamsPhase);

            foreach (var phitem in aphases)
            {
                // A phase is kept when the read set contains its data type, and either that type
                // has no archive type (as with totals) or the meter has that archive.
                if (readSet.Contains(phitem.storType))
                {
                    if ((phitem.storType.MtrArchiveType == null) || meter.HasArchive(phitem.storType.MtrArchiveType))
                    {
                        // Totals are left out whenever the meter has a Control archive.
                        if (phitem.storType != MtrDataType.Totals || !meter.HasArchive(ArchiveType.Control))
                            ph.Add(phitem);
                    }
                }
            }

            phases = ph.ToArray();
            // Reset throws unless State is Idle, so State must be set first.
            State = ReaderState.Idle;
            Reset();
        }

        /// <summary>
        /// Logs once when a packet is received while the current phase has at least one recorded
        /// failure.
        /// </summary>
        void Proto_OnEvent(Protocol.ProtoEvent eventType)
        {
            if (sequentialFailsCount > 0)
            {
                if (eventType == Protocol.ProtoEvent.packetReceived)
                {
                    if (!commsRestoredMsgShown)
                    {
                        Log(LogLevel.Debug, "связь восстановлена", null);
                        commsRestoredMsgShown = true;
                    }
                }
            }
        }

        public ReaderState State { get; private set; }

        public string CurrentPhase
        {
            get
            {
                if (currPhase == null) return "";
                return currPhase.name;
            }
        }

        /// <summary>
        /// Retry pause used when an exception has WaitRadius severity, instead of the usual one
        /// second.
        /// </summary>
        const int RADIUS_BUS_WAIT_TIME = 15; // seconds

        /// <summary>
        /// Clears every phase's completion and progress, the current phase, the collected data and
        /// the cancellation flag, so the next ReadAll starts from the beginning.
        /// </summary>
        public void Reset()
        {
            if (State != ReaderState.Idle) throw new InvalidOperationException("попытка сброса активного объекта Reader");
            foreach (var phase in phases)
            {
                phase.completed = false;
                phase.progress = 0.0f;
            }
            currPhase = null;
            mtrData = null;
            cancelled = false;
        }

        /// <summary>
        /// Returns OK with null diagnostics when every phase finishes; otherwise it returns
        /// Cancelled, Error or CriticalFail with a message in diagnostics.
        /// </summary>
        public ReaderResult ReadAll(Connection conn, out string diagnostics)
        {
            proto.connection = conn;

            proto.Reset();

            if (State != ReaderState.Idle)
                throw new InvalidOperationException("попытка повторного использования активного объекта Reader");

            // Because this also clears the cancellation flag, a Cancel issued before ReadAll does
            // not stop the new read.
            Reset();

            // A fresh MeterData per run; the phase procedures fill it, and retries find what
            // earlier attempts already stored.
            mtrData = new MeterData() { meter = this.meter };

            readStarted = DateTime.Now;
            State = ReaderState.Reading;

            try
            {
                foreach (var phase in phases)
                {
                    if (phase.completed)
                        continue;
                    currPhase = phase;
                    if (OnProgress != null)
                        OnProgress(this);

                    // The fail counter is per phase, so failures in an earlier phase do not count
                    // against this one.
                    sequentialFailsCount = 0;

                    Log(LogLevel.Info, "=== " + phase.actionName + " ===");

                    while (true)
                    {
                        // Checked before every attempt, including retries, so a dropped connection
                        // ends the read with Error.
                        if (conn.State != ConnectionState.Connected)
                        {
                            diagnostics = "нет подключения";
                            Log(LogLevel.Error, diagnostics);
                            return ReaderResult.Error;
                        }
                        try
                        {
                            if (cancelled)
                                throw new OperationCanceledException();
                            // Phase procedures keep their position in the phase object and in
                            // mtrData, so a retry resumes a partly read archive or tag list
                            // instead of starting it again.
                            phase.procedure();
                            commsRestoredMsgShown = false;
                            sequentialFailsCount = 0;
                            progressAtLastFail = -1;
                            break;
                        }
                        catch (Exception exc)
                        {
                            commsRestoredMsgShown = false;
                            // If two failures both happen at 12.5% overall progress, the count
                            // becomes 2; if the next attempt reaches 13% and then fails, the count
                            // restarts at 1 from that point.
                            if (GetProgress() == progressAtLastFail)
                                sequentialFailsCount++;
                            else
                            {
                                sequentialFailsCount = 1;
                                progressAtLastFail = GetProgress();
                            }

                            // Cancellation is checked before any retry decision, and it ends the
                            // read without logging the exception.
                            if (cancelled || exc is OperationCanceledException)
                            {
                                diagnostics = "отмена";
                                return ReaderResult.Cancelled;
                            }

                            LogLevel lvl = LogLevel.Error;
                            // goodForRepeat only lowers the log level here; whether to retry is
                            // decided below by severity and the fail count.
                            CommError[] repeatables = { CommError.Timeout, CommError.Checksum };
                            bool goodForRepeat = false;
                            bool waitRadiusBus = false;
                            if (exc is ECommException)
                            {
                                var cex = (ECommException)exc;
                                goodForRepeat = repeatables.Contains(cex.Reason);
                                if (cex.Severity == ExcSeverity.WaitRadius)
                                {
                                    goodForRepeat = true;
                                    waitRadiusBus = true;
                                }

                                if (goodForRepeat)
                                    lvl = LogLevel.Warn;
                                if (cex.Severity == ExcSeverity.Stop)
                                    lvl = LogLevel.Fatal;
                            }

                            // An invalid modem port handle replaces the original exception with a
                            // Reset-severity one, so the read ends with Error instead of retrying.
                            if (conn is ModemConnection && !((ModemConnection)conn).port.IsHandleValid)
                            {
                                lvl = LogLevel.Error;
                                exc = new ECommException(ExcSeverity.Reset, CommError.NotConnected, "обрыв соединения");
                            }

                            Log(lvl, exc);
                            diagnostics = exc.Message;

                            if (exc is ECommException)
                            {
                                var ecomm = exc as ECommException;
                                // Stop severity ends the read as CriticalFail and Reset severity
                                // as Error; any other exception falls through to the retry logic.
                                if (ecomm.Severity == ExcSeverity.Stop) return ReaderResult.CriticalFail;
                                if (ecomm.Severity == ExcSeverity.Reset) return ReaderResult.Error;
                            }

                            // Below the limit, the read pauses in 100 ms slices while watching the
                            // cancellation flag. It then purges the transmit queue and reruns the
                            // phase. For WaitRadius the pause is 15 × 10 = 150 slices, and the
                            // seventh failure at the same progress returns Error.
                            if (sequentialFailsCount < MAX_SEQUENTIAL_FAILS)
                            {
                                // Подождём немного и попробуем снова
                                int wc = waitRadiusBus ? RADIUS_BUS_WAIT_TIME : 1; // seconds
                                for (int i = 0; i < wc * 10; i++)
                                {
                                    if (cancelled)
                                        return ReaderResult.Cancelled;
                                    System.Threading.Thread.Sleep(100);
                                }
                                try
                                {
                                    conn.PurgeComms(PurgeFlags.TX);
                                }
                                catch (Exception pexc)
                                {
                                    // A failed purge ends the read with Error; the phase stays
                                    // unread.
                                    Log(LogLevel.Error, pexc);
                                    diagnostics = pexc.Message;
                                    return ReaderResult.Error;
                                }
                                continue;
                            }
                            else
                                return ReaderResult.Error;
                        } // outer catch

                    } // while
                    // Forces the phase to 100% even if its procedure reported less.
                    phase.progress = 100.0f;
                    phase.completed = true;
                    if (OnProgress != null)
                        OnProgress(this);
                }
                diagnostics = null;
                return ReaderResult.OK;
            }
            catch (Exception exc)
            {
                // Catches exceptions raised outside the per-attempt handler, such as from
                // OnProgress or OnLogEvent subscribers, and reports them as CriticalFail.
                string description = "необработанное исключение в Reader.ReadAll: " + exc.Message;
                Log(LogLevel.Fatal, description, exc);
                diagnostics = description;
                return ReaderResult.CriticalFail;
            }
            finally
            {
                // Runs on every exit, including early returns. Setting Idle lets Cancel and Reset
                // proceed; the comm session is closed and a Radius connection's bus is released.
                currPhase = null;
                State = ReaderState.Idle;
                readEnded = DateTime.Now;
                proto.CloseCommSession(this.srcNT, this.dstNT);
                if (conn is RadiusConnection rconn)
                {
                    rconn.checkReleaseBus(true);
                }
            }
        }

        /// <summary>
        /// Does nothing when no one is subscribed to OnLogEvent.
        /// </summary>
        private void Log(LogLevel level, string message, Exception exc = null)
        {
            if (OnLogEvent != null)
                OnLogEvent(this, level, message, exc);
        }
        private void Log(LogLevel level, Exception exc)
        {
            if (OnLogEvent != null)
                OnLogEvent(this, level, null, exc);
        }

        /// <summary>
        /// Clamps values above 100 but not below 0; currPhase must be set, so this is only valid
        /// while a phase procedure runs.
        /// </summary>
        internal void updateProgress(double phaseProgress)
        {
            if (phaseProgress > 100)
                phaseProgress = 100;
            currPhase.progress = phaseProgress;
            if (OnProgress != null)
                OnProgress(this);

        }

        /// <summary>
        /// Returns read progress (from curr.op. or total)
        /// </summary>
        /// <returns></returns>
        public double GetProgress()
        {
            // Weighted average of phase progress in percent. With handshake (15) at 100, params
            // (100) at 50 and hours (1000) at 0, the total is 1500 + 5000 = 6500 over 111500,
            // which gives 5.83%.
            double weight = 0;
            double total = 0;
            foreach (var phase in phases)
            {
                total += phase.progress * phase.weight;
                weight += phase.weight * 100;
            }
            return total / weight * 100;
        }

        void handshakePhaseProc()
        {
            // Each handshake attempt starts from a reset protocol state.
            proto.Reset();

            VitalInfo mtrInfo = new VitalInfo();
            object devState;

            Meter m = proto.GetMeterType(this.srcNT, this.dstNT, out devState);
            if (m != meter)
            {
                // Stop severity makes ReadAll return CriticalFail without retrying.
                throw new ECommException(ExcSeverity.Stop, CommError.Unspecified, string.Format("Несоответствие типа прибора. Ожидаемый тип прибора: {0}, фактический: {1} (NT={2})", meter.Caption, m.Caption, Convert.ToString(this.dstNT)));
            }

            // The offset is device time minus PC time, so it is positive when the device runs
            // ahead; DateTime.MinValue is treated as an unknown clock.
            mtrClockAtReadStart = proto.GetDeviceClock(this.meter, this.srcNT, this.dstNT);
            if (mtrClockAtReadStart != DateTime.MinValue)
                mtrInfo.clockDiff = mtrClockAtReadStart - DateTime.Now;
            else
                mtrInfo.clockDiff = null;

            this.mtrData.info = mtrInfo;

            // read some vital information
            var wellKnown = mtrData.meter.GetWellKnownTags();

            var wellKnownList = new List<DataTag>();
            foreach (var kv in wellKnown)
                wellKnownList.AddRange(kv.Value);

            proto.UpdateTags(this.srcNT, this.dstNT, wellKnownList.ToArray());

            foreach (var kv in wellKnown)
            {
                string tagValue = Convert.ToString(kv.Value[0].Value);
                switch (kv.Key)
                {
                    case ImportantTag.Ident:
                        mtrInfo.id = tagValue; break;
                    case ImportantTag.Model:
                        mtrInfo.hwRev = tagValue; break;
                    case ImportantTag.NetAddr:
                        mtrInfo.nt = mtrData.meter.GetNTFromTag(tagValue); break;
                    case ImportantTag.RDay:
                        {
                            byte val;
                            // Billing day values are accepted only from 1 to 28 and hour values
                            // only from 0 to 23; anything else leaves the field unset.
                            if (byte.TryParse(tagValue, out val) && val > 0 && val <= 28)
                                mtrInfo.rd = val;
                            break;
                        }
                    case ImportantTag.RHour:
                        {
                            byte val;
                            if (byte.TryParse(tagValue, out val) && val <= 23)
                                mtrInfo.rh = val;
                            break;
                        }
                    case ImportantTag.SerialNo: mtrInfo.hwSerial = tagValue; break;
                    case ImportantTag.ParamsCSum:
                        {
                            if (kv.Value[0].Value is byte[])
                            {
                                // A byte array checksum is reversed and written as hex without
                                // dashes; for example, bytes 12 34 become "3412".
                                var barray = Enumerable.Reverse((byte[])kv.Value[0].Value).ToArray();
                                mtrInfo.mtrParamsHash = BitConverter.ToString(barray).Replace("-", "");
                            }
                            else
                                mtrInfo.mtrParamsHash = tagValue;
                            break;
                        }
                }
            }
            string opt_hw_rev = String.IsNullOrEmpty(mtrData.info.hwRev) ? "" : " мод. " + mtrData.info.hwRev;
            // Shows the caller's destination address if given, otherwise the address read from the
            // meter.
            byte? ntFin = this.dstNT == null ? mtrData.info.nt : this.dstNT;
            string msgText = string.Format("прибор " + mtrData.meter.Caption + opt_hw_rev + ", ИД=" + mtrData.info.id);
            if (ntFin != null) msgText += ", NT=" + ntFin.Value;
            Log(LogLevel.Info, msgText);

            if (mtrInfo.clockDiff != null)
            {
                // Warns only when the absolute offset exceeds Globals.ALLOWED_CLOCK_DIFF_SEC;
                // negative ticks mean the device clock is behind the PC.
                if (Math.Abs(mtrInfo.clockDiff.Value.TotalSeconds) > Globals.ALLOWED_CLOCK_DIFF_SEC)
                {
                    msgText = string.Format("часы прибора {0} компьютера на {1:d\\д\\ hh\\ч\\ mm\\м}",
                        mtrInfo.clockDiff.Value.Ticks < 0 ? "отстают от времени" : "опережают время",
                        new TimeSpan(Math.Abs(mtrInfo.clockDiff.Value.Ticks)));
                    msgText += " (время прибора: " + mtrClockAtReadStart.ToString("dd.MM.yyyy HH:mm:ss)");
                    Log(LogLevel.Warn, msgText);
                }
            }

            // An identifier mismatch is a Stop-severity error, so it ends the read as
            // CriticalFail.
            if (!string.IsNullOrEmpty(givenDevId) && !mtrInfo.id.Equals(givenDevId))
            {
                throw new ECommException(ExcSeverity.Stop, CommError.Unspecified,
                    string.Format("ИД прибора '{0}' отличается от ожидаемого '{1}'", mtrInfo.id, givenDevId));
            }

            // archive partition management (M4/M4.01)
            if (meter is Galsanor4M)
            {
                // Looks for the single info tag named "part"; SingleOrDefault throws if the meter
                // defines more than one.
                var infoPart = meter.Tags.All.SingleOrDefault(x => x.Kind == TagKind.Info && x.Name.ToLower() == "part");
                if (infoPart != null)
                {
                    var m4proto = (Galsanor.Comms.Protocols.M4.M4Protocol)this.proto;
                    DataTag t = new DataTag(infoPart, 0);
                    proto.UpdateTags(this.srcNT, this.dstNT, t);
                    string dataStorPartitionStr = t.Value == null ? "null" : Convert.ToString(t.Value);
                    string m4protoPartitionStr = "текущий архивный раздел прибора: " + dataStorPartitionStr;
                    // When ArchivePartition is not 0xFFFF, the partition chosen for reading is
                    // logged alongside the meter's current one.
                    if (m4proto.ArchivePartition != 0xFFFF)
                        m4protoPartitionStr += $", выбранный для чтения архивный раздел: {m4proto.ArchivePartition}";
                    Log(LogLevel.Info, m4protoPartitionStr);
                }
            }
        }

        /// <summary>
        /// Null entries in the input stay null in the result.
        /// </summary>
        private string[] tagsToStrs(DataTag[] tags)
        {
            var ar = new string[tags.Length];
            for (int i = 0; i < tags.Length; i++)
            {
                var tag = tags[i];
                if (tag != null)
                    ar[i] = Convert.ToString(tag.Value);
            }
            return ar;
        }

        /// <summary>
        /// Estimates the current device time from PC time plus the handshake offset; with no known
        /// offset it is PC time.
        /// </summary>
        DateTime getDeviceTime() => mtrData.info.clockDiff == null ? DateTime.Now : DateTime.Now + mtrData.info.clockDiff.Value;

        DateTime calcArEndTime(DateTime? et)
        { // the archive is not in the DB yet, so we determine archive time area
            // On Galsanor4 with no caller end, the end is the later of the PC read start time and
            // the device clock. On Galsanor6 the end is capped at the device clock. Any other
            // meter type throws.
            if (meter is Galsanor4)
            {
                if (et == null)
                    return new DateTime(Math.Max(readStarted.Ticks, mtrClockAtReadStart.Ticks));
                return et.Value;
            }
            if (meter is Galsanor6)
            {
                DateTime realEnd = et == null ? mtrClockAtReadStart : et.Value;
                if (realEnd > mtrClockAtReadStart)
                    realEnd = mtrClockAtReadStart;

                return realEnd;
            }
            throw new NotImplementedException();
        }

        /// <summary>
        /// An explicit caller start wins; otherwise the stored archive end for this meter,
        /// identifier and data type is used, and DateTime.MinValue from that lookup falls back to
        /// suggestStartTime.
        /// </summary>
        DateTime calcArStartTime(Archive a, MtrDataType dataType, DateTime? st)
        {
            DateTime realStart = st == null ? archiveEndingGetterFunc(this.meter, mtrData.info.id.ToString(), dataType) : st.Value;
            if (realStart == DateTime.MinValue)
            {
                realStart = suggestStartTime(a);
            }
            return realStart;
        }

        /// <summary>
        /// The first attempt reads the archive definition, registers it in mtrData.archives and
        /// fixes the time range. Later attempts find the registered archive and continue with the
        /// same range and read state. The protocol is called repeatedly until it reports there is
        /// nothing more to read.
        /// </summary>
        void readIntervalArchivePhaseProc()
        {
            var ph = (ReadIntervalArchivePhase)currPhase;

            IntervalArchive ar = null;
            Archive arTmp;
            if (mtrData.archives.TryGetValue(ph.storType.MtrArchiveType, out arTmp))
                ar = (IntervalArchive)arTmp;
            if (ar == null)
            {
                ar = proto.ReadIntervalArchiveDef(mtrData.meter, this.srcNT, this.dstNT, ph.storType.MtrArchiveType, out ph.readStateObj);
                mtrData.archives.Add(ph.storType.MtrArchiveType, ar);

                ph.end = calcArEndTime(this.end);
                ph.start = calcArStartTime(ar, ph.storType, this.start);
                // A start later than the end is clamped to the end.
                if (ph.start > ph.end) ph.start = ph.end;
            }

            bool cont;
            do
            {
                float progress;
                cont = proto.ReadIntervalArchive(this.meter, this.srcNT, this.dstNT, ar, ph.start, ph.end, ref ph.readStateObj, out progress);
                updateProgress(progress);
            }
            while (cont);
        }

        /// <summary>
        /// When the meter has no definition for the archive, the suggestion is the current PC time.
        /// </summary>
        DateTime suggestStartTime(Archive ar)
        {
            var def = meter.Archives.FirstOrDefault(x => x.ArchiveType == ar.ArchiveType);
            if (def == null)
                return DateTime.Now;

            // Galsanor4 archives always start at Protocol.LGK_ERA_START.
            if (ar.Meter is Galsanor4)
                return Protocol.LGK_ERA_START;

            int count = def.Capacity;
            // Hour archives are always started 744 hours back, whatever their capacity.
            if (def.ArchiveType == ArchiveType.Hour) count = 744;

            // Offsets count back from the device clock at read start. For example, a Day archive
            // with capacity 100 starts 100 days before it, and service archives start three months
            // before it.
            DateTime tmr = mtrClockAtReadStart;
            if (def.ArchiveType == ArchiveType.Hour) return tmr.AddHours(-count);
            if (def.ArchiveType == ArchiveType.Day) return tmr.AddDays(-count);
            if (def.ArchiveType == ArchiveType.Month) return tmr.AddMonths(-count);
            if (ar.ArchiveType.IsServiceArchive) return tmr.AddMonths(-3);
            throw new Exception("unsupported archive");
        }

        /// <summary>
        /// Same resume pattern as the interval archive phase, except that the archive is created
        /// locally and the read state starts as null.
        /// </summary>
        void readServiceArchivePhaseProc()
        {
            var ph = (ReadServiceArchivePhase)currPhase;
            ServiceArchive ar = null;
            Archive arTmp;
            if (mtrData.archives.TryGetValue(ph.storType.MtrArchiveType, out arTmp))
                ar = (ServiceArchive)arTmp;
            if (ar == null)
            {
                ar = new ServiceArchive(this.meter, ph.storType.MtrArchiveType);
                mtrData.archives.Add(ph.storType.MtrArchiveType, ar);
                ph.readStateObj = null;

                ph.end = calcArEndTime(this.end);
                ph.start = calcArStartTime(ar, ph.storType, this.start);
                if (ph.start > ph.end) ph.start = ph.end;
            }

            bool cont;
            do
            {
                float progress;
                cont = proto.ReadServiceArchive(this.meter, this.srcNT, this.dstNT, ar, ph.start, ph.end, ref ph.readStateObj, out progress);
                updateProgress(progress);
            }
            while (cont);
        }

        /// <summary>
        /// The totals tag list is built once per run from the meter's storage columns, so a retry
        /// reuses it and skips tags already stamped.
        /// </summary>
        void readTotalsPhaseProc()
        {
            var ph = (ReadTotalsPhase)currPhase;

            if (mtrData.totalTags == null)
            {
                mtrData.totalTags = new List<DataTag>();
                var allTotalCols = this.meter.GetStorageColumns(MtrDataType.Totals).Select(x => new DataTag(x.TagDef as DataTagDef, x.Channel.No));
                mtrData.totalTags.AddRange(allTotalCols);
            }

            updateTagList(ph, mtrData.totalTags);
        }

        /// <summary>
        /// Before reading, asks the finder for a stored snapshot matching the identifier and
        /// parameter hash. If one is found, only a reference stamped with device time is stored and
        /// the phase ends without reading. Otherwise a new snapshot is filled, and its hash is set
        /// only after every tag has been read.
        /// </summary>
        void readParamsPhaseProc()
        {
            var ph = (ReadParamsPhase)currPhase;
            if (mtrData.bd == null)
            {
                Nullable<DateTime> snapTime = null;
                int id = -1;
                paramsFinderFunc?.Invoke(meter, mtrData.info.id, mtrData.info.mtrParamsHash, out id, out snapTime);
                if (id >= 0 && snapTime.HasValue)
                {
                    mtrData.bdRef = new MtrParamsSnapshotReference(id, snapTime.Value, getDeviceTime());
                    return;
                }
                mtrData.bd = new MtrParamsSnapshot(this.meter);
            }

            updateTagList(ph, mtrData.bd);
            mtrData.bd.MHash = mtrData.info.mtrParamsHash;
        }

        /// <summary>
        /// Requests tags whose timestamp is still DateTime.MinValue in batches of up to 24, then
        /// stamps each batch with device time so a retry skips them. With 50 unread tags, batches
        /// end at indices 23, 47 and 49, and progress goes 48, 96, 100.
        /// </summary>
        void updateTagList(MtrReadPhase ph, IEnumerable<DataTag> tagList)
        {
            int reqTagCount = 24;
            var nowTags = new List<DataTag>(reqTagCount);

            var tgArray = tagList.ToArray();
            for (int i = 0; i < tgArray.Length; i++)
            {
                DataTag tag = tgArray[i];
                if (tag.TimeStamp == DateTime.MinValue)
                    nowTags.Add(tag);

                // The final index always triggers a request, even if the batch is empty because
                // every tag was already stamped.
                if (nowTags.Count == reqTagCount || i == tgArray.Length - 1)
                {
                    proto.UpdateTags(this.srcNT, this.dstNT, nowTags.ToArray());

                    foreach (var t in nowTags)
                        t.TimeStamp = getDeviceTime();

                    nowTags.Clear();

                    updateProgress((double)(i + 1) * 100 / tgArray.Length);
                }
            }
        }
    }

    /// <summary>
    /// Holds one phase's identity, weight, procedure and progress; ReadAll sets currPhase before
    /// calling the procedure, which reads its own state back through currPhase.
    /// </summary>
    internal abstract class MtrReadPhase
    {
        internal readonly MtrDataType storType;
        internal readonly string name;
        internal readonly string actionName;
        internal readonly int weight;
        internal System.Action procedure;
        internal bool completed;
        private double _prg;
        /// <summary>
        /// A NaN value calls Debugger.Break before being stored.
        /// </summary>
        public double progress
        {
            get
            {
                return _prg;
            }
            set
            {
                if (Double.IsNaN(value))
                    System.Diagnostics.Debugger.Break();
                _prg = value;
            }
        }
        
        internal MtrReadPhase(MtrDataType AType, string Name, string ActionName, int Weight, System.Action proc)
        {
            storType = AType;
            name = Name;
            actionName = ActionName;
            weight = Weight;
            this.procedure = proc;
            this.completed = false;
            this.progress = 0.0f;
        }

        public override string ToString() => $"{name} ({progress:0.00}%)";
    }

    /// <summary>
    /// Has no data type and uses its name as its action name.
    /// </summary>
    internal class HandshakePhase : MtrReadPhase 
    {
        internal HandshakePhase(string Name, int Weight, System.Action proc) 
            : base(null, Name, Name, Weight, proc) { }
    }
    
    /// <summary>
    /// start, end and readStateObj carry over between retries; Reset does not clear them, but it
    /// clears mtrData, so the next run's first attempt sets them again.
    /// </summary>
    internal abstract class ReadArchivePhase : MtrReadPhase
    {
        public DateTime start;
        public DateTime end;
        public object readStateObj = null;
        
        internal ReadArchivePhase(MtrDataType AType, string Name, string ActionName, int Weight, System.Action proc) 
            : base(AType, Name, ActionName, Weight, proc) { }
    }
    
    internal class ReadIntervalArchivePhase : ReadArchivePhase
    {
        internal ReadIntervalArchivePhase(MtrDataType AType, string Name, string ActionName, int Weight, System.Action proc) 
            : base(AType, Name, ActionName, Weight, proc)
        {
            // Only interval archive types are accepted.
            if (!AType.IsIntervalArchive)
                throw new ArgumentException("wrong archive type");
        }
    }
    
    internal class ReadServiceArchivePhase : ReadArchivePhase
    {
        internal ReadServiceArchivePhase(MtrDataType AType, string Name, string ActionName, int Weight, System.Action proc) 
            : base(AType, Name, ActionName, Weight, proc)
        {
            // Only service archive types are accepted.
            if (!AType.IsServiceArchive)
                throw new ArgumentException("wrong archive type");
        }
    }

    internal class ReadTotalsPhase : MtrReadPhase
    {
        internal ReadTotalsPhase(MtrDataType AType, string Name, string ActionName, int Weight, System.Action proc) 
            : base(AType, Name, ActionName, Weight, proc)
        {
            // Only the Totals data type is accepted.
            if (AType != MtrDataType.Totals)
                throw new ArgumentException("wrong type");
        }
    }
    
    internal class ReadParamsPhase : MtrReadPhase
    {
        internal ReadParamsPhase(MtrDataType AType, string Name, string ActionName, int Weight, System.Action proc) 
            : base(AType, Name, ActionName, Weight, proc)
        {
            // Only the Params data type is accepted.
            if (AType != MtrDataType.Params)
                throw new ArgumentException("wrong type");
        }
    }

}
