/*
 * Lets the user pick a source (an ADS90 accumulator on a serial port, a WPD mobile device, or
 * files chosen on disk), lists its data files as checked items, then fetches, parses and stores
 * the checked ones. Listing and loading go through run(), which disables the controls, does the
 * work on a pool thread and restores the controls on the UI thread afterwards. Listing builds
 * SourceFile entries whose fetch delegate does the reading later, so a file is read only when it
 * is loaded. The link and wpd fields keep the listed source open for loading and erasing.
 * closeSources releases them before each new listing and when the form closes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using DbServices;
using Galsanor.ADS;
using NLog;
using Prolog.WPD;

namespace Prolog
{
    /// <summary>
    /// Загрузка данных с накопителей: файлы .AL/.MH накопителя АДС90 (сервисное соединение на
    /// COM-порту), мобильного устройства (WPD) или с диска разбираются и записываются в узлы
    /// своих приборов; ход работы и ошибки идут в журнал.
    /// </summary>
    public class ADSFileLoaderForm : Form
    {
        private static Logger logger = LogManager.GetLogger("ADSFileLoaderForm");

        /// <summary>
        /// A file the chosen source holds; fetch gives its contents.
        /// </summary>
        private class SourceFile
        {
            public string Name;
            public int Size;
            /// <summary>
            /// Called on the worker thread by loadFile: ReadAllBytes for disk files, a download
            /// through the link for the accumulator, GetObject for WPD. WPD entries leave Size at
            /// 0.
            /// </summary>
            public Func<byte[]> fetch;
        }

        private readonly RadioButton rbAds = new RadioButton { Text = "Накопитель АДС90, порт:", AutoSize = true, Checked = true };
        private readonly ComboBox cbPort = new ComboBox { Width = 120 };
        private readonly RadioButton rbWpd = new RadioButton { Text = "Мобильное устройство", AutoSize = true };
        private readonly RadioButton rbDisk = new RadioButton { Text = "Файлы на диске", AutoSize = true };
        private readonly Button btnList = new Button { Text = "Обзор", AutoSize = true };
        private readonly ListView lvFiles = new ListView { View = View.Details, CheckBoxes = true, FullRowSelect = true, Dock = DockStyle.Fill };
        private readonly Button btnLoad = new Button { Text = "Загрузить выбранные", AutoSize = true };
        /// <summary>
        /// Disabled at first; the run continuation enables it only while a link is open.
        /// </summary>
        private readonly Button btnErase = new Button { Text = "Очистить накопитель", AutoSize = true, Enabled = false };
        private readonly Button btnCancel = new Button { Text = "Отмена", AutoSize = true, Enabled = false };
        private readonly ProgressBar progress = new ProgressBar { Dock = DockStyle.Bottom, Height = 16 };

        /// <summary>
        /// A new source is made for each run; the Cancel button and closeSources cancel the current
        /// one and do nothing before the first run.
        /// </summary>
        private CancellationTokenSource cts;
        /// <summary>
        /// Set by listAds on the worker thread; read by erase and by the run continuation.
        /// </summary>
        private AdsLink link;
        private WPDManager wpd;

        public ADSFileLoaderForm()
        {
            Text = "Загрузка данных с накопителей";
            Size = new Size(560, 440);
            StartPosition = FormStartPosition.CenterParent;

            // Ports are read once. The combo stays editable and its Text is what listFiles uses,
            // so a typed port name works too.
            cbPort.Items.AddRange(SerialPort.GetPortNames());
            if (cbPort.Items.Count > 0)
                cbPort.SelectedIndex = 0;
            lvFiles.Columns.Add("Файл", 260);
            lvFiles.Columns.Add("Размер", 100, HorizontalAlignment.Right);

            var top = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            top.Controls.AddRange(new Control[] { rbAds, cbPort, rbWpd, rbDisk, btnList });
            var bottom = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft };
            bottom.Controls.AddRange(new Control[] { btnCancel, btnLoad, btnErase });
            // lvFiles is added first so it is docked last and fills the space the panels and the
            // progress bar leave; bottom, added last, is docked first at the very bottom, with
            // progress above it.
            Controls.Add(lvFiles);
            Controls.Add(top);
            Controls.Add(progress);
            Controls.Add(bottom);

            btnList.Click += (s, e) => listFiles();
            btnLoad.Click += (s, e) => loadFiles();
            btnErase.Click += (s, e) => erase();
            btnCancel.Click += (s, e) => cts?.Cancel();
            FormClosed += (s, e) => closeSources();
            Shown += (s, e) => LogForm.ShowLog();
        }

        private void closeSources()
        {
            cts?.Cancel();
            link?.Dispose();
            link = null;
            wpd?.Dispose();
            wpd = null;
        }

        /// <summary>
        /// Runs work off the UI thread with the controls locked; errors go to the log.
        /// </summary>
        private void run(string what, Action<CancellationToken> work, Action done = null)
        {
            cts = new CancellationTokenSource();
            var token = cts.Token;
            foreach (var b in new Control[] { btnList, btnLoad, btnErase, rbAds, rbWpd, rbDisk, cbPort })
                b.Enabled = false;
            btnCancel.Enabled = true;
            // Task.Run gets no token, so an OperationCanceledException from work faults the task
            // and is logged like any other error. The continuation is scheduled on the context
            // captured here on the UI thread, so it may touch controls.
            Task.Run(() => work(token)).ContinueWith(t =>
            {
                if (t.Exception != null)
                    logger.Error("{0}: {1}", what, t.Exception.InnerException.Message);
                foreach (var b in new Control[] { btnList, btnLoad, rbAds, rbWpd, rbDisk, cbPort })
                    b.Enabled = true;
                btnErase.Enabled = link != null;
                btnCancel.Enabled = false;
                progress.Value = 0;
                // Runs after the controls are restored, whether work succeeded or not.
                done?.Invoke();
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private void showProgress(int percent)
        {
            // Called from worker threads (the AdsLink callback and the loading loop), so the
            // update is posted to the UI thread; the clamp keeps Value within the bar's 0..100
            // range, outside which the setter throws.
            BeginInvoke((Action)(() => progress.Value = Math.Max(0, Math.Min(100, percent))));
        }

        private void listFiles()
        {
            closeSources();
            lvFiles.Items.Clear();
            var files = new List<SourceFile>();
            // Disk files need no worker: names and sizes come straight from the dialog.
            if (rbDisk.Checked)
            {
                using (var dlg = new OpenFileDialog { Multiselect = true, Filter = "Файлы АДС90 (*.al;*.mh;*.alp;*.mhp)|*.al;*.mh;*.alp;*.mhp;*.AL;*.MH;*.ALp;*.MHp|Все файлы|*.*" })
                {
                    if (dlg.ShowDialog(this) != DialogResult.OK)
                        return;
                    foreach (var fn in dlg.FileNames)
                        files.Add(new SourceFile { Name = Path.GetFileName(fn), Size = (int)new FileInfo(fn).Length, fetch = () => File.ReadAllBytes(fn) });
                }
                showFiles(files);
                return;
            }
            // Control values are read here, on the UI thread, because the worker must not touch
            // controls.
            var portName = cbPort.Text;
            var fromAds = rbAds.Checked;
            run("Чтение каталога", token =>
            {
                if (fromAds)
                    listAds(portName, token, files);
                else
                    listWpd(files);
            }, () => showFiles(files));
        }

        private void listAds(string portName, CancellationToken token, List<SourceFile> files)
        {
            logger.Info("Подключение к АДС90 на порту {0}", portName);
            link = new AdsLink(portName, token, (sender, op, percent) => showProgress(percent));
            // Erase is offered only for an accumulator that answered.
            try { link.Handshake(); }
            catch { link.Dispose(); link = null; throw; }
            link.ReceiveDirectory();
            // The fetch closures capture this instance rather than the field, which closeSources
            // sets to null.
            var l = link;
            for (int i = 0; i < l.FileCount; i++)
            {
                var ae = l[i];
                // Size is the file's byte range in the accumulator, e.g. Start 4096 and End 6144
                // give 2048. fetch downloads into ae.Data and returns it.
                files.Add(new SourceFile { Name = ae.Name, Size = ae.End - ae.Start, fetch = () => { l.DownloadFile(ae); return ae.Data; } });
            }
            logger.Info("В накопителе {0} файлов", l.FileCount);
        }

        private void listWpd(List<SourceFile> files)
        {
            wpd = new WPDManager();
            var devices = wpd.EnumerateStorageDevices();
            if (devices.Length == 0)
                logger.Warn("Мобильные устройства не найдены");
            foreach (var dev in devices)
            {
                dev.Open();
                collectWpd(dev, new WPDObject { type = WPDObjectType.Device }, files);
            }
        }

        /// <summary>
        /// Walks the object tree depth-first from the device root, descending into every object
        /// that is not a file and keeping files with an AL, MH, ALp or MHp extension in any letter
        /// case.
        /// </summary>
        private void collectWpd(WPDDevice dev, WPDObject obj, List<SourceFile> files)
        {
            // A local copy so the fetch closures keep the manager after the field is cleared.
            var m = wpd;
            foreach (var child in m.EnumChildren(dev, obj))
            {
                if (child.type != WPDObjectType.File)
                {
                    collectWpd(dev, child, files);
                    continue;
                }
                var name = child.origFilename ?? child.name ?? "";
                var ext = Path.GetExtension(name).ToLower();
                if (ext == ".al" || ext == ".mh" || ext == ".alp" || ext == ".mhp")
                    files.Add(new SourceFile { Name = name, fetch = () => m.GetObject(dev.content, child.objectId) });
            }
        }

        private void showFiles(List<SourceFile> files)
        {
            foreach (var f in files)
                lvFiles.Items.Add(new ListViewItem(new[] { f.Name, f.Size > 0 ? f.Size.ToString() : "" }) { Tag = f, Checked = true });
        }

        private void loadFiles()
        {
            var files = lvFiles.CheckedItems.Cast<ListViewItem>().Select(x => (SourceFile)x.Tag).ToArray();
            if (files.Length == 0)
                return;
            run("Загрузка", token =>
            {
                int loaded = 0;
                for (int i = 0; i < files.Length; i++)
                {
                    // Cancellation is checked before each file, not inside one.
                    token.ThrowIfCancellationRequested();
                    if (loadFile(files[i]))
                        loaded++;
                    // Integer percent of files done; with 3 files it goes 33, 66, 100, overwriting
                    // any download percent the link reported.
                    showProgress((i + 1) * 100 / files.Length);
                }
                logger.Info("Загружено файлов: {0} из {1}", loaded, files.Length);
            });
        }

        /// <summary>
        /// Downloads, parses and stores one file; a damaged one is reported and skipped.
        /// </summary>
        private bool loadFile(SourceFile f)
        {
            MeterData md;
            string diags;
            try
            {
                logger.Info("{0}: чтение", f.Name);
                // fetch does the download here, on the worker. Parse returns null for a damaged
                // file and explains why in diags.
                md = new ADSFile(f.Name, f.fetch()).Parse(out diags);
            }
            catch (OperationCanceledException)
            {
                // Rethrown so cancellation ends the whole loop instead of counting this file as
                // failed.
                throw;
            }
            catch (Exception e)
            {
                logger.Error("{0}: {1}", f.Name, e.Message);
                return false;
            }
            if (md == null)
            {
                logger.Error("{0}: файл поврежден и пропущен: {1}", f.Name, diags);
                return false;
            }
            bool newNode;
            // Exceptions from storing are not caught here, so they end the whole loading run. A
            // new node makes the main form reload its node list on the UI thread.
            var node = DbService.Instance.InsertMeterData(md, out newNode);
            logger.Info("{0}: данные прибора {1} №{2} записаны в узел \"{3}\"{4}", f.Name, md.meter.Caption, md.info.id, node.name,
                newNode ? " (новый узел)" : "");
            if (newNode)
                BeginInvoke((Action)MainForm.Instance.ReloadNodes);
            return true;
        }

        private void erase()
        {
            if (MessageBox.Show(this, "Удалить все файлы из накопителя?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;
            // Captured before the worker starts, since the field can change.
            var l = link;
            run("Очистка накопителя", token =>
            {
                l.Erase();
                logger.Info("Накопитель очищен");
            }, () => lvFiles.Items.Clear());
        }
    }
}
