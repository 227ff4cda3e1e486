using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DbServices;
using DevExpress.XtraEditors;
using Galsanor.Comms.Connections;
using Galsanor.Meters;
using Xunit;

namespace Prolog.Tests
{
    [Collection("DbService")]
    public class NodeJobsTests
    {
        readonly DbFixture db;

        public NodeJobsTests(DbFixture db)
        {
            this.db = db;
        }

        /// <summary>
        /// A node saved on a TCP line as NodeEditForm's connection page saves it; the line is found by
        /// its type and address and goes with its last node.
        /// </summary>
        [Fact]
        public void TcpLineGoesWithItsLastNode()
        {
            const string addr = "127.0.0.1:4111";
            int nodeId = db.AddNode(Meter.SPT941_20, "94120", 4111);
            Assert.True(DbService.Instance.BusExists(ConnectionType.TCP, addr));
            Assert.False(DbService.Instance.BusExists(ConnectionType.UDP, addr));

            DbService.Instance.RemoveNodes(new[] { nodeId });
            DbService.Instance.CleanupOrphanedBuses();

            Assert.False(DbService.Instance.BusExists(ConnectionType.TCP, addr));
        }

        /// <summary>
        /// Runs the action, closing each message box that it shows.
        /// </summary>
        static void closingMessages(Action action)
        {
            using (var t = new Timer { Interval = 100, Enabled = true })
            {
                t.Tick += (s, e) => Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList().ForEach(f => f.Close());
                action();
            }
        }

        /// <summary>
        /// The node editor tells its VisibleChanged handlers when shown, keeps a space typed at the
        /// end of the name (a name of several words), and stays open when the database refuses the
        /// save (here a client that does not exist).
        /// </summary>
        [Fact]
        public void NodeEditorShowsTypesAndStaysOpenOnRefusedSave()
        {
            int nodeId = db.AddNode(Meter.SPT941_20, "94121");
            using (var form = new NodeEditForm(nodeId))
            {
                int changes = 0;
                form.VisibleChanged += (s, e) => changes++;
                form.Show();
                Assert.Equal(1, changes);

                var name = (TextEdit)ProgramStartTests.call(form, "textEditName");
                name.Text = "Main ";
                Assert.Equal("Main ", name.Text);

                ((Node)ProgramStartTests.call(form, "node")).clientId = 999999;
                closingMessages(() => ProgramStartTests.call(form, "buttonOk_Click", null, EventArgs.Empty));
                Assert.NotEqual(DialogResult.OK, form.DialogResult);
            }
        }

        /// <summary>
        /// The line editor keeps its designed size, tells its VisibleChanged handlers, and refuses
        /// to be left with settings its frame rejects (a modem line without a number).
        /// </summary>
        [Fact]
        public void BusEditorKeepsLayoutAndRefusesBadSettings()
        {
            using (var form = new Form())
            {
                var ed = new BusEditor { entity = new Bus { ConnectionType = ConnectionType.Modem, address = "" } };
                Assert.Equal(new Size(505, 395), ed.Size);
                int changes = 0;
                ed.VisibleChanged += (s, e) => changes++;
                form.Controls.Add(ed);
                form.Show();
                Assert.True(changes > 0);

                var args = new CancelEventArgs();
                closingMessages(() => ProgramStartTests.call(ed, "BusEditor_Validating", ed, args));
                Assert.True(args.Cancel);
            }
        }
    }
}
