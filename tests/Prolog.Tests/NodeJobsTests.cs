using System.Data.Entity;
using System.Linq;
using DbServices;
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
            int nodeId;
            using (var ef = new PrologContext())
            {
                var node = Node.Create(Meter.SPT941_20);
                node.name = "на линии";
                node.mtrId = "94120";
                node.clientId = db.clientId;
                node.Bus = new Bus { proto = node.Meter.BusType, ConnectionType = ConnectionType.TCP, address = addr };
                ef.Nodes.Add(node);
                ef.SaveChanges();
                nodeId = node.id;
            }
            Assert.True(DbService.Instance.BusExists(ConnectionType.TCP, addr));
            Assert.False(DbService.Instance.BusExists(ConnectionType.UDP, addr));

            DbService.Instance.RemoveNodes(new[] { nodeId });
            DbService.Instance.CleanupOrphanedBuses();

            Assert.False(DbService.Instance.BusExists(ConnectionType.TCP, addr));
        }

        /// <summary>
        /// MainForm deletes a client only when Client.Nodes is empty (the database would take its nodes along).
        /// </summary>
        [Fact]
        public void ClientShowsItsNodes()
        {
            using (var ef = new PrologContext())
            {
                var empty = new Client { name = "без узлов" };
                ef.Clients.Add(empty);
                var node = Node.Create(Meter.SPG761);
                node.name = "у абонента";
                node.mtrId = "761001";
                node.clientId = db.clientId;
                ef.Nodes.Add(node);
                ef.SaveChanges();
            }
            // loaded as MainForm.ReloadNodes loads them
            using (var ef = new PrologContext())
            {
                ef.Clients.Load();
                ef.Nodes.Load();
                Assert.NotEmpty(ef.Clients.Find(db.clientId).Nodes);
                Assert.Empty(ef.Clients.Single(x => x.name == "без узлов").Nodes);
            }
        }
    }
}
