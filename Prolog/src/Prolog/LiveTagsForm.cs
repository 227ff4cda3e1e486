/*
 * Reads a meter's current tag values in a background task and shows them in a grid, refreshed
 * every REFRESH_MS. Shown opens the log window and starts poll as a long-running task. Poll opens
 * a connection from the read params and gets the meter and addresses, either from the node or by
 * detecting the device for hand-entered parameters. It then builds one tag per channel of every
 * tag definition and reads them in batches in a loop. All UI changes go through BeginInvoke, and
 * closing the form cancels cts and closes the connection, which ends the loop.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Galsanor.Comms.Connections;
using Galsanor.Comms.Protocols;
using Galsanor.Meters;
using NLog;

namespace Prolog
{
    /// <summary>
    /// "Текущие значения": connects to the meter (a node's, or one found on a connection given by
    /// hand), reads all its tags and reads them again every few seconds until the form closes.
    /// </summary>
    public class LiveTagsForm : Form
    {
        static readonly Logger logger = LogManager.GetLogger("LiveTagsForm");
        const int REFRESH_MS = 3000;

        readonly MRParams rp;
        readonly BindingList<DataTag> tags = new BindingList<DataTag>();
        readonly DataGridView grid = new DataGridView
        {
            Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, AllowUserToDeleteRows = false,
            AutoGenerateColumns = false, RowHeadersVisible = false,
        };
        readonly Label labelState = new Label { Dock = DockStyle.Bottom, Height = 22 };
        /// <summary>
        /// Shared by the poll thread and the UI thread. It is cancelled on closing, which stops
        /// both the loop and the wait between rounds.
        /// </summary>
        readonly CancellationTokenSource cts = new CancellationTokenSource();
        /// <summary>
        /// Set by the poll task, and closed both by the poll task and by OnFormClosing.
        /// </summary>
        Connection connection;

        public LiveTagsForm(MRParams rp)
        {
            this.rp = rp;
            Text = "Текущие значения";
            StartPosition = FormStartPosition.CenterParent;
            Size = new System.Drawing.Size(640, 520);
            grid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "Channel", HeaderText = "Канал", Width = 60 });
            grid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "Name", HeaderText = "Параметр", Width = 120 });
            grid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "Value", HeaderText = "Значение", AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill });
            grid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "EU", HeaderText = "Ед.изм.", Width = 70 });
            // Byte array values are shown as hex without dashes, so the bytes 1A and 02 appear as
            // 1A02.
            grid.CellFormatting += (s, e) => { if (e.Value is byte[]) { e.Value = BitConverter.ToString((byte[])e.Value).Replace("-", ""); e.FormattingApplied = true; } };
            grid.DataSource = tags;
            Controls.Add(grid);
            Controls.Add(labelState);
            Shown += (s, e) => { LogForm.ShowLog(); Task.Factory.StartNew(poll, TaskCreationOptions.LongRunning); };
        }

        void state(string text)
        {
            // Posts the text to the UI thread, and does nothing once the form is disposed.
            if (!IsDisposed)
                BeginInvoke(new Action(() => labelState.Text = text));
        }

        void poll()
        {
            try
            {
                connection = ManualReader.CreateConnection(rp);
                if (connection == null)
                    throw new Exception("не удалось создать подключение");
                state("подключение...");
                connection.Open();
                Meter meter;
                // src stays null for hand-entered parameters. dst is either the node's NT or the
                // NT typed in the form.
                byte? src = null, dst;
                var nrp = rp as NodeReadParams;
                if (nrp != null)
                {
                    meter = nrp.node.Meter;
                    src = nrp.node.Bus.localAddr;
                    dst = nrp.node.mtrNT;
                }
                else
                {
                    bool baudrateFixed = false;
                    meter = ManualReader.DetectDevice((AnyReadParams)rp, logger, connection, ref baudrateFixed);
                    dst = ((AnyReadParams)rp).NT;
                    if (meter == null)
                        throw new Exception("прибор не обнаружен");
                }
                // An MtrReader is created here only for its protocol object, which is then pointed
                // at the connection already opened above.
                Protocol proto = new MtrReader(meter, src, dst, null, null, new MtrReadSet(), null, null, null, null).proto;
                proto.connection = connection;
                // Makes one DataTag per channel in each definition's range, so a definition with
                // ChannelDef.Start 1 and Count 3 yields channels 1, 2 and 3.
                var all = meter.Tags.All.SelectMany(d => Enumerable.Range(d.ChannelDef.Start, d.ChannelDef.Count).Select(ch => new DataTag(d, ch))).ToList();
                // Tags are added to the bound list on the UI thread, because changes to the
                // BindingList update the grid.
                BeginInvoke(new Action(() => { Text = "Текущие значения: " + meter.Caption; all.ForEach(tags.Add); }));
                while (!cts.IsCancellationRequested)
                {
                    // Tags are read REQ_TAGS_COUNT at a time, and cancellation is checked between
                    // batches. For example, with 25 tags and a batch size of 10, the requests
                    // cover tags 0–9, 10–19 and 20–24.
                    for (int i = 0; i < all.Count && !cts.IsCancellationRequested; i += MtrReader.REQ_TAGS_COUNT)
                        proto.UpdateTags(src, dst, all.Skip(i).Take(MtrReader.REQ_TAGS_COUNT).ToArray());
                    state("обновлено " + DateTime.Now.ToString("HH:mm:ss"));
                    // UpdateTags changes the DataTag objects in place, so ResetBindings is what
                    // makes the grid show the new values.
                    BeginInvoke(new Action(() => tags.ResetBindings()));
                    // Waits REFRESH_MS between rounds but returns at once when cancellation is
                    // requested.
                    cts.Token.WaitHandle.WaitOne(REFRESH_MS);
                }
            }
            catch (Exception ex)
            {
                // Errors raised after the form has started closing are neither logged nor shown.
                if (!cts.IsCancellationRequested)
                {
                    logger.Error(ex, "ошибка чтения текущих значений: " + ex.Message);
                    state("ошибка: " + ex.Message);
                }
            }
            finally
            {
                connection?.Close();
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Cancelling before closing the connection makes poll treat the resulting failure as
            // shutdown and not as an error.
            cts.Cancel();
            connection?.Close();
            base.OnFormClosing(e);
        }
    }
}
