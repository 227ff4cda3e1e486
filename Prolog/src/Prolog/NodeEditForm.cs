/*
 * Lets the user edit one metering node (general data, meter settings, pipes, custom attributes,
 * read set, connection and report template bindings) and saves the result through a single
 * PrologContext that lives as long as the form. The constructor loads the node into that context
 * and binds the editors to it, then disables and unbinds the fields the meter kind lacks. A
 * hidden-header tab control is driven by a read-only tree, and ShowDialog(StartPage) must set
 * startPage before the Shown event focuses the matching tree node. Pressing OK runs validate and
 * then finalize, which folds custom properties and template bindings into the context, saves, and
 * notifies listeners. FormClosed disposes the context, so any edits that were not saved are
 * dropped.
 */
using CrashReporterDotNET;
using DbServices;
using Prolog.Monitor;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraLayout;
using DevExpress.XtraTab;
using DevExpress.XtraTreeList.Nodes;
using FastReport;
using Galsanor;
using Galsanor.Comms;
using Galsanor.Comms.Connections;
using Galsanor.Meters;
using Galsanor.Utils;
using Galsanor.WinComms;
using Galsanor.WinUtils;
using NLog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.SQLite;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace Prolog
{
    public partial class NodeEditForm : XtraForm
    {
        /// <summary>
        /// The entity being edited. It is tracked by ef, the editors bind to it through
        /// nodeBindingSource, and finalize saves it through the same context.
        /// </summary>
        DbServices.Node node;
        /// <summary>
        /// Built from node.mtrType. It supplies the caption shown for the meter type and the
        /// BusType that a chosen connection's protocol must match.
        /// </summary>
        Meter meter;
        /// <summary>
        /// The node's stored properties, plus one placeholder (Node = null) for each defined
        /// Property the node lacks. finalize uses Node and value to decide whether an entry is
        /// added, removed or left alone.
        /// </summary>
        List<DbServices.NodeProperty> customProps;
        /// <summary>
        /// The one context for the whole dialog. It is created in the constructor and disposed and
        /// set to null in FormClosed, and display-text handlers check it for null before using it.
        /// </summary>
        DbServices.PrologContext ef;
        /// <summary>
        /// The bus the node had when it was loaded, captured after the editors are bound.
        /// </summary>
        DbServices.Bus originalBus;
        /// <summary>
        /// Set by ShowDialog(StartPage) and read in NodeEditForm_Shown. If the plain ShowDialog()
        /// is used instead, it keeps the enum default, Default.
        /// </summary>
        StartPage startPage;
        bool ce_shown;
        private List<ComPortRef> ports = new List<ComPortRef>();
        /// <summary>
        /// Help text on bus addressing: up to 30 devices with addresses 0 to 29, and an
        /// auxiliary-interface address equal to the bus address plus 128. For example, bus address
        /// 5 answers as 133, which gives the range 128 to 157.
        /// </summary>
        string spbusHelp = "    К магистрали может быть подключено до 30 абонентов. Каждому абоненту должен быть задан уникальный адрес из диапазона от 0 до 29. Адреса следует назначать от нуля подряд, без пропусков.\r\n" +
                  "    Помимо магистрального интерфейса приборы имеют дополнительный интерфейс (RS232 / оптопорт) и осуществляют ретрансляцию магистральных сообщений в этот интерфейс и обратно в магистраль. Адрес дополнительного интерфейса формируется из магистрального адреса соответствующего прибора добавлением 128 (установлен старший бит в адресном байте). Таким образом, дополнительные адреса могут принимать значения из диапазона от 128 до 157.\r\n" +
                  "    К магистрали помимо приборов может быть подключен и компьютер напрямую (посредством адаптера RS485). В этом случае он является таким же абонентом, как и приборы, и ему следует назначить собственный уникальный адрес.";
        /// <summary>
        /// Shown whenever a poll-interval value or item is not a PollInterval, for example when no
        /// interval is set.
        /// </summary>
        const string NO_POLL_INTV_STR = "-";
        /// <summary>
        /// Filled by getTemplateBindings the first time the templates page is opened. If that page
        /// is never opened it stays null, and finalize skips the template bindings entirely.
        /// </summary>
        private List<LocalTemplateBinding> templatesBindingsList;
        private bool bindingsChanged;
        /// <summary>
        /// Static, so the choice is shared by every instance of the form. While it is false,
        /// intervals flagged hidden are not offered in cbPollInterval.
        /// </summary>
        private static bool hiddenPollIntervalsShown;

        public NodeEditForm(int nodeId)
        {
            this.InitializeComponent();

            this.ef = new PrologContext();

            // The node is fetched through this form's own context, so every edit bound to it is
            // tracked there and committed by finalize's SaveChanges.
            this.node = ef.Nodes.Find(nodeId);
            this.node.FullLoad(ef);
            this.Text = string.Format("Узел \"{0}\" ({1} {2})", node.name, node.Meter.Caption, node.mtrId);

            // Brings all NodeProperty rows into the context before refreshCustomAttrs reads
            // node.Properties.
            ef.NodeProperties.Load();
            // Both lists are taken once as snapshots, so clients or buses added elsewhere while
            // the dialog is open are not offered.
            clientsBindingSource.DataSource = ef.Clients.ToList();
            busesBindingSource.DataSource = ef.Buses.ToList();
            refreshCustomAttrs(node);

            // The displayed type is the meter caption, with the model appended when one is set.
            // For caption "X" and model "Y" this gives "X (мод. Y)".
            meter = Meter.FromTypeString(node.mtrType);
            string meterTypeText = meter.Caption;
            if (!string.IsNullOrEmpty(node.mtrModel))
            {
                meterTypeText = meterTypeText + " (мод. " + node.mtrModel + ")";
            }
            this.textEditMeterType.EditValue = meterTypeText;

            // Hidden intervals are added only when the static flag allows it, and the flag is read
            // once per form construction.
            cbPollInterval.Properties.Items.AddRange(
                PollInterval.All
                .Where(x => !x.hidden || hiddenPollIntervalsShown)
                .ToArray());

            readSetFrame.Meter = this.node.Meter;
            readSetFrame.Set = this.node.ReadSet;

            // Headers are hidden because the tree on the left is the only way to switch pages.
            this.tabControl.ShowTabHeader = DevExpress.Utils.DefaultBoolean.False;
            this.treeList.ExpandAll();

            // Only NodeT and NodeG nodes get pipe frames and the flow-contract field. All other
            // node kinds lose the sensors page.
            bool pipeMeter = node is DbServices.NodeT || node is DbServices.NodeG;
            if (pipeMeter)
            {
                XtraScrollableControl p = this.xtraScrollableControlPipes;
                // The frame count is capped by both the node's pipe array size and the meter's
                // channel count. For example, a meter with 2 channels gets 2 frames, indexed as
                // pipes[0] and pipes[1].
                int channelCount = Math.Min(DbServices.Node.MAX_PIPES, node.Meter.MaxChannels);
                const int DEFAULT_MARGIN = 20;
                // The margin scales with display DPI. With a factor of 1.5, the 20 px margin
                // becomes 30 px.
                int margin = (int)(DEFAULT_MARGIN * MainForm.dpiScalingFactor);
                int top = margin;
                // Frames are stacked top to bottom and numbered from 1, while node.pipes is
                // indexed from 0.
                for (int i = 0; i < channelCount; i++)
                {
                    PipePropsFrame ppf = new PipePropsFrame();
                    ppf.Name = "pipePropsFrame" + (i + 1).ToString();
                    ppf.PipeNo = i + 1;
                    ppf.PipeInfo = this.node.pipes[i];
                    ppf.Parent = p;
                    this.xtraScrollableControlPipes.Controls.Add(ppf);

                    // Each frame is centred horizontally. In a 600 px panel with 400 px of
                    // content, Left = (600 - 400) / 2 = 100. The frame is then sized to its
                    // content plus 5 px.
                    ppf.Left = (p.Width - ppf.ContentSize.Width) / 2;
                    ppf.Top = top;
                    ppf.Width = ppf.ContentSize.Width + 5;
                    ppf.Height = ppf.ContentSize.Height + 5;

                    // The next frame starts below this one plus one margin. With a 200 px frame
                    // and a 20 px margin, the second frame's top is 20 + 200 + 20 = 240.
                    top += ppf.Height + margin;
                }
            }
            else
            {
                // remove 'sensors' tree node
                treeList.Nodes.Remove(treeList.FindNode(x => Convert.ToString(x.Tag) == "node_sensors"));
            }

            // Flow-contract editing exists only for pipe meters.
            layoutContrFlow.Enabled = pipeMeter;
            textEditContrFlow.Enabled = pipeMeter;
            if (!textEditContrFlow.Enabled)
            {
                // Clearing the bindings keeps a disabled editor from reading or writing the node's
                // property once the node becomes the data source below.
                textEditContrFlow.DataBindings.Clear();
            }

            // Load contract, winter and summer values, and SI are specific to NodeT, so NodeG
            // nodes lose them as well as every non-pipe node.
            if ((node is DbServices.NodeT) == false)
            {
                layoutContrLoad.Enabled = false;
                textEditContrLoad.Enabled = false;
                textEditContrLoad.DataBindings.Clear();

                layoutFrmWinter.Enabled = false;
                textEditFrmWinter.Enabled = false;
                textEditFrmWinter.DataBindings.Clear();

                layoutFrmSummer.Enabled = false;
                textEditFrmSummer.Enabled = false;
                textEditFrmSummer.DataBindings.Clear();

                layoutSI.Enabled = false;
                textEditSI.Enabled = false;
                textEditSI.DataBindings.Clear();
            }

            // The node is bound only after the unwanted bindings have been cleared, so the removed
            // fields never touch it.
            nodeBindingSource.DataSource = node;

            // The tree serves purely as navigation and cannot be edited.
            treeList.OptionsBehavior.Editable = false;
            treeList.OptionsBehavior.ReadOnly = true;

            this.originalBus = node.Bus;

            // Sizes the read-set frame to its content and centres it in its page.
            this.readSetFrame.Width = this.readSetFrame.ContentSize.Width;
            this.readSetFrame.Height = this.readSetFrame.ContentSize.Height;
            this.readSetFrame.Left = (this.xtraTabPageReadSet.Width - this.readSetFrame.ContentSize.Width) / 2;
            this.readSetFrame.Top = (this.xtraTabPageReadSet.Height - this.readSetFrame.ContentSize.Height) / 2;
        }

        /// <summary>
        /// Focuses the tree node whose Tag equals the given tag. An unknown tag raises an exception
        /// rather than being ignored.
        /// </summary>
        private void selectTreeNodeByTag(string tag)
        {
            TreeListNode treeNode = this.treeList.FindNode(x => Convert.ToString(x.Tag) == tag);
            if (treeNode == null) throw new Exception("tree node with tag '" + tag + "' not found");
            this.treeList.FocusedNode = treeNode;
        }

        /// <summary>
        /// Translates startPage into the Tag of the matching tab page and focuses the tree node
        /// carrying the same tag. A StartPage member without a case here throws when the form is
        /// shown.
        /// </summary>
        private void NodeEditForm_Shown(object sender, EventArgs e)
        {
            string pageTag;
            switch (startPage)
            {
                case StartPage.Default:
                    {
                        pageTag = this.tabPageGeneral.Tag.ToString();
                        break;
                    }
                case StartPage.CommsLog:
                    {
                        pageTag = this.tabPageCommsLog.Tag.ToString();
                        break;
                    }
                case StartPage.TemplateBindings:
                    {
                        pageTag = this.tabPageReportTemplates.Tag.ToString();
                        break;
                    }
                case StartPage.CommSettings:
                    {
                        pageTag = this.tabPageComms.Tag.ToString();
                        break;
                    }
                default:
                    throw new Exception(string.Format("no handler for startPage={0}", startPage));
            }

            selectTreeNodeByTag(pageTag);
        }

        private void NodeEditForm_FormClosing(object sender, FormClosingEventArgs e)
        {
        }

        /// <summary>
        /// Setting ef to null lets connectionLookUpEdit_CustomDisplayText skip its lookups once the
        /// context is gone.
        /// </summary>
        private void NodeEditForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            this.ef.Dispose();
            this.ef = null;
        }

        /// <summary>
        /// Records the page to open on, then shows the form modally. The record has to happen
        /// before base.ShowDialog, because the Shown event reads startPage during that call.
        /// </summary>
        public DialogResult ShowDialog(StartPage initialPage)
        {
            this.startPage = initialPage;
            return base.ShowDialog();
        }
        /// <summary>
        /// Each member maps to one tab page in NodeEditForm_Shown.
        /// </summary>
        public enum StartPage
        {
            Default,
            CommsLog,
            TemplateBindings,
            CommSettings
        }

        /// <summary>
        /// The templates page reloads templates and bindings each time it is selected. The comms
        /// log follows this node only while its page is selected. The connection editor is built
        /// the first time the comms page is opened.
        /// </summary>
        private void tabControl_SelectedPageChanged(object sender, TabPageChangedEventArgs e)
        {
            if (this.tabControl.SelectedTabPage == this.tabPageReportTemplates)
            {
                // A user template with an installed template's id is refused, as at start.
                try { TemplateManager.Reload(); } catch (ArgumentException) { }
                this.getTemplateBindings();
                this.gridTemplateBindings.Cursor = null;
            }
            else if (this.tabControl.SelectedTabPage == this.tabPageCommsLog)
            {
                this.commLogFrame.Attach(node.id);
            }
            else if (this.tabControl.SelectedTabPage == this.tabPageComms && !ConnEditor_HasBeenShown)
            {
                this.ConnEditor_Show();
            }
            // Detach runs on every switch to any page other than the comms log, including switches
            // where nothing was attached.
            if (this.tabControl.SelectedTabPage != this.tabPageCommsLog)
            {
                this.commLogFrame.Detach();
            }
        }

        /// <summary>
        /// Text for the edit box itself. Anything that is not a PollInterval, such as null, shows
        /// "-".
        /// </summary>
        private void cbPollInterval_CustomDisplayText(object sender, CustomDisplayTextEventArgs e)
        {
            if (e.Value is PollInterval)
            {
                e.DisplayText = ((PollInterval)e.Value).Caption;
            }
            else
            {
                e.DisplayText = NO_POLL_INTV_STR;
            }
        }

        /// <summary>
        /// The same rule as cbPollInterval_CustomDisplayText, applied to the items in the dropdown
        /// list.
        /// </summary>
        private void cbPollInterval_Properties_CustomItemDisplayText(object sender, CustomItemDisplayTextEventArgs e)
        {
            if (e.Value is PollInterval)
            {
                e.DisplayText = ((PollInterval)e.Value).Caption;
            }
            else
            {
                e.DisplayText = NO_POLL_INTV_STR;
            }
        }

        /// <summary>
        /// The edit value is a bus id. A known bus shows its connection-type description and its
        /// own text, an unknown id shows "&lt;?&gt;", and a value that is not an int keeps the
        /// default text.
        /// </summary>
        private void connectionLookUpEdit_CustomDisplayText(object sender, CustomDisplayTextEventArgs e)
        {
            if (e.Value is int && ef != null)
            {
                DbServices.Bus bus = ef.Buses.Find(e.Value);
                if (bus != null)
                {
                    e.DisplayText = bus.ConnectionType.GetDescription() + ": " + bus.ToString();
                }
                else
                {
                    e.DisplayText = "<?>";
                }
            }
        }

        /// <summary>
        /// Renames protocol codes in the lookup grid, ignoring case. "spbus" becomes "СПСеть" and
        /// "rsbus" becomes "M4", and any other code keeps its own text.
        /// </summary>
        private void connectionLookUpEditView_CustomColumnDisplayText(object sender, CustomColumnDisplayTextEventArgs e)
        {
            if (e.Column.FieldName == "proto")
            {
                string proto = Convert.ToString(e.Value).ToLower();
                switch (proto)
                {
                    case "spbus":
                        e.DisplayText = "СПСеть";
                        break;
                    case "rsbus":
                        e.DisplayText = "M4";
                        break;
                }
            }
        }

        /// <summary>
        /// Refuses a bus whose proto differs from the meter's BusType and keeps the previous value.
        /// An id with no matching bus is accepted.
        /// </summary>
        private void connectionLookUpEdit_EditValueChanging(object sender, ChangingEventArgs e)
        {
            if (e.NewValue is int)
            {
                DbServices.Bus x = ef.Buses.Find(e.NewValue);
                if (x != null && meter.BusType != x.proto)
                {
                    e.Cancel = true;
                    MessageBox.Show("Протокол выбранного соединения отличается от протокола прибора. Выберите другое соединение", Application.ProductName,
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        /// <summary>
        /// The tooltip appears only over data cells of the custom-properties grid. Its title is the
        /// property name and its body is the property description.
        /// </summary>
        private void propGridToolTipController_GetActiveObjectInfo(object sender, DevExpress.Utils.ToolTipControllerGetActiveObjectInfoEventArgs e)
        {
            GridHitInfo hit = gridViewCustomProps.CalcHitInfo(e.ControlMousePosition);
            if (hit.HitTest != GridHitTest.RowCell) return;

            // we're ignoring the column, since the tooltip is the same no matter which column we're over
            // but in some situations you may want it to differ
            var row = gridViewCustomProps.GetRow(hit.RowHandle) as DbServices.NodeProperty;

            e.Info = new ToolTipControlInfo(row.Property.name, row.Property.description);
        }

        /// <summary>
        /// Starts from the node's stored properties and appends a detached placeholder for each
        /// defined property not yet present, matching by name. SingleOrDefault throws if two of the
        /// node's properties share a name.
        /// </summary>
        private void refreshCustomAttrs(DbServices.Node node)
        {
            this.customProps = node.Properties.ToList();
            foreach (DbServices.Property p in ef.Properties.ToList())
            {
                if (customProps.SingleOrDefault(x => x.Property.name == p.name) == null)
                {
                    customProps.Add(new DbServices.NodeProperty { Node = null, Property = p });
                }
            }
            this.nodePropsBindingSource.DataSource = customProps;
        }

        /// <summary>
        /// The dialog stays open when validation fails. finalize itself closes it by setting
        /// DialogResult.
        /// </summary>
        private void buttonOk_Click(object sender, EventArgs e)
        {
            if (validate())
            {
                finalize();
            }
        }

        /// <summary>
        /// Checks three rules in order and stops at the first failure: the meter id is not empty,
        /// no other node of the same meter type uses it, and ConnEditor_validate returns null. A
        /// connection error moves the user to the comms page before the message is shown.
        /// </summary>
        private bool validate()
        {
            string newMeterId = node.mtrId;
            if (string.IsNullOrEmpty(newMeterId))
            {
                MessageBox.Show("Не задан идентификатор прибора.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }
            // SingleOrDefault throws instead of returning when two or more other nodes already
            // share this type and id.
            DbServices.Node anotherNodeWithSameMeterId =
                ef.Nodes.SingleOrDefault(x => x.id != node.id && x.mtrType == node.mtrType && x.mtrId == newMeterId);
            if (anotherNodeWithSameMeterId != null)
            {
                MessageBox.Show("Прибор " + node.Meter.Caption + " с ИД=" + newMeterId + " уже есть в базе данных " +
                    "(узел '" + anotherNodeWithSameMeterId.name + "'.\r\nУкажите другой идентификатор.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }
            var errorMsg = ConnEditor_validate();
            if (errorMsg != null)
            {
                selectTreeNodeByTag(this.tabPageComms.Tag.ToString());
                MessageBox.Show(errorMsg, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Moves the editor state into the context (trimmed name, read set, custom properties,
        /// template bindings), then saves only if change tracking finds something. The node-name
        /// uniqueness check happens only on that save path.
        /// </summary>
        private void finalize()
        {
            // The name editor keeps spaces typed at the end, so the name is trimmed here.
            this.node.name = this.node.name?.Trim();

            // read-set
            this.node.ReadSet = this.readSetFrame.Set;

            //
            // properties
            //

            foreach (DbServices.NodeProperty prop in customProps)
            {
                // A placeholder that got a value is attached to the node. A stored property whose
                // value was blanked is deleted. A blank placeholder is ignored, and a stored
                // property with a value is saved through change tracking.
                if (prop.Node == null && !string.IsNullOrWhiteSpace(prop.value))
                {
                    this.node.Properties.Add(prop);
                }
                if (prop.Node != null && string.IsNullOrWhiteSpace(prop.value))
                {
                    this.ef.NodeProperties.Remove(prop);
                }
            }

            //
            // template bindings
            //
            
            if (templatesBindingsList != null)
            foreach (LocalTemplateBinding tb in templatesBindingsList)
            {
                // The stored binding is looked up in the database by the template name. A new
                // binding is created only for a checked entry that has no stored row, and an
                // unchecked entry deletes its stored row if there is one.
                DbServices.NodeTemplateBinding storedBinding = ef.NodeTemplateBindings.SingleOrDefault(x => x.nodeId == node.id && x.templateName == tb.name);
                if (tb.bound)
                {
                    if (storedBinding == null)
                    {
                        DbServices.NodeTemplateBinding b = new DbServices.NodeTemplateBinding { nodeId = node.id, templateName = tb.template.id };
                        ef.NodeTemplateBindings.Add(b);
                    }
                }
                else
                {
                    if (storedBinding != null)
                    {
                        ef.NodeTemplateBindings.Remove(storedBinding);
                    }
                }
            }

            this.bindingsChanged = false;


            //
            // commit
            //

            using (WaitCursor wc = new WaitCursor())
            {
                // Runs before DetectChanges, so whatever it changes on the tracked node is counted
                // in the HasChanges test.
                this.node.SavePipes();
                ef.ChangeTracker.DetectChanges();
                // When nothing changed, no name check or save happens, and the dialog still ends
                // with OK and calls AfterNodeEdit.
                if (ef.ChangeTracker.HasChanges())
                {
                    // Names are compared without regard to case, so "Node1" and "node1" clash.
                    DbServices.Node anotherNodeWithSameName =
                        ef.Nodes.Where(x => x.id != node.id && x.name.ToLower() == node.name.ToLower()).FirstOrDefault();
                    if (anotherNodeWithSameName != null)
                    {
                        MessageBox.Show("Узел с именем '" + anotherNodeWithSameName.name + "' уже существует, задайте другое имя", Application.ProductName,
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        // Returning here leaves the form open, and the edits already applied stay
                        // in the context for the next OK.
                        return;
                    }
                    try
                    {
                        ef.SaveChanges();
                    }
                    catch (Exception ex)
                    {
                        string errmsg = ex.Message;
                        // Walks down to the innermost exception, so the user sees the root error,
                        // for example the database message wrapped inside the Entity Framework
                        // update exceptions.
                        while (ex != null && ex.InnerException != null)
                        {
                            errmsg = ex.InnerException.Message;
                            ex = ex.InnerException;
                        }
                        MessageBox.Show("Ошибка при сохранении данных:\r\n\r\n" + errmsg, Application.ProductName,
                            MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        return;
                    }

                    // registering change
                    DbService.Instance.NotifyNodesChanged(this.node.id, UpdateEventType.Update);
                }
            }

            // Setting DialogResult on a modal form closes it, and FormClosed then disposes the
            // context.
            this.DialogResult = System.Windows.Forms.DialogResult.OK;

            MainForm.Instance.AfterNodeEdit(this.node.id);
        }

        /// <summary>
        /// Closing without finalize discards every edit, because the context is disposed without
        /// saving.
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Caption for the choice that lets any available modem be used.
        /// </summary>
        const string ANY_MODEM_STR = "[Любой доступный]";
        /// <summary>
        /// Being HashSets, these three collections hold each phone number or address only once.
        /// </summary>
        private HashSet<string> phoneNumbers;
        private HashSet<string> ipAddresses;
        private HashSet<string> radAddresses;
        /// <summary>
        /// byte? lets the value be absent rather than defaulting to zero.
        /// </summary>
        private byte? nt;
        private ConnectionType connType;
        private string address;
        private BaudRate? baudRate;
        private string password;
        private byte? localAddr;
        private int timeout;
        private string[] modems;
        private bool suspendEvents;
        private Bus selectedBus;
        System.Windows.Forms.Timer busLookupTimer;

        private System.ComponentModel.IContainer components;
        private TextEdit textEditName;
        private MemoEdit memoEditComment;
        private TextEdit textEditEngineer;
        private TextEdit textEditResponsible;
        private DateEdit dateEditProvContractDate;
        private TextEdit textEditProvContractNo;
        private TextEdit textEditProvider;
        private TextEdit textEditAddress;
        private BindingSource busesBindingSource;
        private SearchLookUpEdit clientLookUpEdit;
        private BindingSource clientsBindingSource;
        private GridView searchLookUpEdit2View;
        private GridColumn colname;
        private GridColumn colorg;
        private GridColumn coladdress;
        private BindingSource nodePropsBindingSource;
        private ToolTipController propGridToolTipController;
        private SimpleButton buttonCancel;
        private SimpleButton buttonOk;
        private BindingSource nodeBindingSource;
        private TextEdit textEditMeterType;
        private TextEdit textEdit3;
        private TextEdit textEditMeterId;
        private TextEdit textEdit2;
        private TextEdit textEditMeterSerialNo;
        private GridControl gridCustomProps;
        private GridView gridViewCustomProps;
        private GridColumn colPropertyName;
        private GridColumn colvalue;
        private SimpleButton buttonAttrsEditor;
        private ReadSetFrame readSetFrame;
        private GridControl gridTemplateBindings;
        private GridView gridViewTemplates;
        private GridColumn colTemplateName;
        private GridColumn colTemplateDescription;
        private RepositoryItemMemoExEdit repositoryItemMemoExEdit1;
        private GridColumn colBound;
        private RepositoryItemCheckEdit repositoryItemCheckEdit1;
        private SimpleButton buttonManageTemplates;
        private DateEdit dateEdit1;
        private TextEdit textEdit4;
        private TextEdit textEditContrLoad;
        private TextEdit textEditContrFlow;
        private TextEdit textEditSI;
        private TextEdit textEditFrmSummer;
        private TextEdit textEditFrmWinter;
        private TextEdit textEdit5;
        /// <summary>
        /// Navigation tree. Each node's Tag matches the Tag of a tab page, and selectTreeNodeByTag
        /// relies on that match.
        /// </summary>
        private DevExpress.XtraTreeList.TreeList treeList;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn1;
        /// <summary>
        /// Its headers are hidden in the constructor, and SelectedPageChanged drives the per-page
        /// loading.
        /// </summary>
        private XtraTabControl tabControl;
        private XtraTabPage tabPageGeneral;
        private XtraTabPage _tabPageMeter;
        private XtraTabPage _tabPageUserAttrs;
        private XtraTabPage tabPageComms;
        private XtraTabPage tabPageCommsLog;
        private XtraTabPage tabPageReportTemplates;
        private XtraTabPage tabPageSensors;
        private LayoutControl layoutControl1;
        private LayoutControlGroup Root;
        private LayoutControlItem layoutControlItem1;
        private LayoutControlItem layoutControlItem2;
        private LayoutControlItem layoutControlItem3;
        private LayoutControlItem layoutControlItem4;
        private LayoutControlItem layoutControlItem5;
        private LayoutControlItem layoutControlItem6;
        private LayoutControlItem layoutControlItem7;
        private LayoutControlItem layoutControlItem8;
        /// <summary>
        /// This item and layoutContrLoad, layoutSI, layoutFrmWinter and layoutFrmSummer are
        /// disabled by the constructor for meter kinds that lack these fields.
        /// </summary>
        private LayoutControlItem layoutContrFlow;
        private LayoutControlItem layoutContrLoad;
        private LayoutControlItem layoutSI;
        private EmptySpaceItem emptySpaceItem2;
        private LayoutControlItem layoutFrmWinter;
        private LayoutControlItem layoutFrmSummer;
        private LayoutControlItem layoutControlItem14;
        private LayoutControlItem layoutControlItem15;
        private LayoutControlItem layoutControlItem16;
        private EmptySpaceItem emptySpaceItem5;
        private LayoutControl layoutControl2;
        private LayoutControlGroup layoutControlGroup1;
        private LayoutControlItem layoutControlItem18;
        private EmptySpaceItem emptySpaceItem6;
        private LayoutControlItem layoutControlItem19;
        private LayoutControlItem layoutControlItem20;
        private LayoutControlItem layoutControlItem21;
        private LayoutControlItem layoutControlItem22;
        private LayoutControlItem layoutControlItem17;
        private LayoutControl layoutControlForm;
        private LayoutControlGroup layoutControlGroup4;
        private XtraTabPage xtraTabPageReadSet;
        private EmptySpaceItem emptySpaceItem7;
        /// <summary>
        /// Holds the PipePropsFrame controls created at runtime for pipe meters and stays empty for
        /// other meters.
        /// </summary>
        private XtraScrollableControl xtraScrollableControlPipes;
        private DateEdit dateEditMtrEOV;
        private LayoutControlItem layoutControlItem9;
        private EmptySpaceItem emptySpaceItem3;
        private EmptySpaceItem emptySpaceItem4;
        /// <summary>
        /// Attached to this node's id only while the comms-log page is selected.
        /// </summary>
        private CommLogFrame commLogFrame;
        /// <summary>
        /// Its items come from PollInterval.All, filtered by hiddenPollIntervalsShown, and its
        /// texts come from the two custom-display handlers.
        /// </summary>
        private ComboBoxEdit cbPollInterval;
        private LayoutControlItem layoutControlItem10;
        private LayoutControlItem layoutControlItem11;
        private LayoutControlItem layoutControlItem12;
        private LayoutControlItem layoutControlItem13;
        private EmptySpaceItem emptySpaceItem1;
        private EmptySpaceItem emptySpaceItem8;
        private LayoutControl layoutControl3;
        private LayoutControlGroup layoutControlGroup2;
        private LayoutControlItem layoutControlItem24;
        private LayoutControlItem layoutControlItem23;
        private EmptySpaceItem emptySpaceItem9;
        private LayoutControl layoutControl4;
        private LayoutControlGroup layoutControlGroup3;
        private LayoutControlItem layoutControlItem25;
        private LayoutControlItem layoutControlItem26;
        private EmptySpaceItem emptySpaceItem10;
        private LayoutControl layoutControl5;
        private LayoutControlGroup layoutControlGroup5;
        private LayoutControlItem layoutControlItem27;
        private EmptySpaceItem emptySpaceItem11;
        private EmptySpaceItem emptySpaceItem12;
        private RadioGroup radioGroupConnType;
        private LayoutControlItem layoutControlItem28;
        /// <summary>
        /// One page for each connection kind: offline, serial, modem, IP and xtraTabPageRadius.
        /// </summary>
        private XtraTabControl xtraTabControl;
        private XtraTabPage xtraTabPageOffline;
        private LabelControl labelControl2;
        private XtraTabPage xtraTabPageSerial;
        private LayoutControl layoutControl6;
        private ComboBoxEdit comboBoxBaudRate;
        private LookUpEdit portLookupEdit;
        private LayoutControlGroup layoutControlGroup6;
        private LayoutControlItem layoutControlItem29;
        private EmptySpaceItem emptySpaceItem13;
        private LayoutControlItem layoutControlItem30;
        private XtraTabPage xtraTabPageModem;
        private DevExpress.XtraDataLayout.DataLayoutControl dataLayoutControl1;
        private CheckedComboBoxEdit checkedComboBoxEditModems;
        private LookUpEdit lookUpEditPhoneNo;
        private LayoutControlGroup layoutControlGroup7;
        private LayoutControlItem layoutControlItem31;
        private EmptySpaceItem emptySpaceItem14;
        private LayoutControlItem layoutControlItemModems;
        private XtraTabPage xtraTabPageIP;
        private LayoutControl layoutControl7;
        private SpinEdit numericUpDownIPPort;
        private LookUpEdit lookupEditIPAddr;
        private LayoutControlGroup layoutControlGroup8;
        private EmptySpaceItem emptySpaceItem15;
        private EmptySpaceItem emptySpaceItem16;
        private LayoutControlItem layoutControlItem32;
        private LayoutControlItem layoutControlItem33;
        private XtraTabPage xtraTabPageRadius;
        private LayoutControl layoutControl8;
        private LookUpEdit lookupEditRadAddr;
        private TextEdit textEditRadAdapterId;
        private TextEdit textEditRadPassword;
        private TextEdit textEditRadUsername;
        private LayoutControlGroup layoutControlGroup9;
        private LayoutControlItem layoutControlItem35;
        private LayoutControlItem layoutControlItem36;
        private LayoutControlItem layoutControlItem37;
        private EmptySpaceItem emptySpaceItem17;
        private EmptySpaceItem emptySpaceItem18;
        private EmptySpaceItem emptySpaceItem19;
        private LayoutControlItem layoutControlItem38;
        private EmptySpaceItem emptySpaceItem20;
        private LayoutControlGroup layoutControlGroup10;
        private LayoutControlItem layoutControlItem39;
        private SpinEdit spinEditNT;
        private LayoutControlItem layoutControlItem40;
        private SpinEdit spinEditLocalNT;
        private LayoutControlGroup groupBus;
        private LayoutControlItem itemLocalAddr;
        private SimpleButton buttonBusNodes;
        private LayoutControlItem layoutControlItem42;
        private SpinEdit spinEditTimeout;
        private LayoutControlItem layoutControlItem43;
        private EmptySpaceItem emptySpaceItem21;
        private EmptySpaceItem emptySpaceItem22;
        private SpinEdit numericUpDownRadPort;
        private LayoutControlItem layoutControlItem41;
    }
}
