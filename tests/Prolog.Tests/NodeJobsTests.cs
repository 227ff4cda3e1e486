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
            int nodeId = db.AddNode(Meter.SPT941_20, "94120", 4111);
            Assert.True(DbService.Instance.BusExists(ConnectionType.TCP, addr));
            Assert.False(DbService.Instance.BusExists(ConnectionType.UDP, addr));

            DbService.Instance.RemoveNodes(new[] { nodeId });
            DbService.Instance.CleanupOrphanedBuses();

            Assert.False(DbService.Instance.BusExists(ConnectionType.TCP, addr));
        }
    }
}
