/*
 * Runs ManualReader's poll procedures and the main window's reading forms against StandInMeter
 * instances on local TCP ports, then checks the nodes and archive rows they leave in the shared
 * fixture database. A test that needs a meter starts its own StandInMeter with an id from a static
 * counter, so nodes found by mtrId do not clash across tests; Dispose stops it. The constructor
 * sends ManualReader's Info-and-above records to an in-memory target, so failures can print the
 * log and tests can look for lines in it. poll calls the non-public poll procedures by reflection
 * and reads their success flag, which lets most tests run without the forms.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DbServices;
using Galsanor.Comms.Connections;
using Galsanor.Meters;
using MeterStandIn;
using NLog;
using NLog.Config;
using NLog.Targets;
using Xunit;
using static Prolog.Tests.DbFixture;

namespace Prolog.Tests
{
	/// <summary>
	/// The main window's reading jobs: "Ручной опрос" of an unknown meter and of a node, "Текущие
	/// значения", "Показать данные". Detection and the forms need a display (DISPLAY).
	/// </summary>
	[Collection("DbService")]
	public class ManualReadTests : IDisposable
	{
		/// <summary>
		/// Static and incremented for each meter started, so every StandInMeter in the run gets a
		/// different Id.
		/// </summary>
		static int nextId = 9100;
		readonly DbFixture db;
		/// <summary>
		/// The layout keeps only the message, so entries in Logs can be compared with plain string
		/// equality or StartsWith.
		/// </summary>
		readonly MemoryTarget log = new MemoryTarget { Layout = "${message}" };
		StandInMeter meter;

		public ManualReadTests(DbFixture db)
		{
			this.db = db;
			var config = new LoggingConfiguration();
			config.AddRule(NLog.LogLevel.Info, NLog.LogLevel.Fatal, log, "ManualReader");
			// This replaces the global configuration for the test; Dispose sets it back to null.
			LogManager.Configuration = config;
		}

		public void Dispose()
		{
			// meter is null in tests that start no meter, such as
			// NoRateChosenLastTimeLeavesTheRateOpen.
			meter?.Stop();
			LogManager.Configuration = null;
		}

		void startMeter(Meter m)
		{
			meter = new StandInMeter(m, 1) { Output = TextWriter.Null, Id = (nextId++).ToString() };
			// Started with port 0; the port actually used is read afterwards from meter.Port.
			meter.Start(0);
		}

		/// <summary>
		/// The poll ManualReader.internalDoRead runs on its task (MainForm's part after it is left out).
		/// </summary>
		static bool poll(MRParams rp)
		{
			// AnyReadParams selects the unknown-meter procedure; any other MRParams selects the
			// node procedure.
			var proc = rp is AnyReadParams ? "pollUnknownMeterProc" : "pollGivenNodeProc";
			var r = typeof(ManualReader).GetMethod(proc, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { rp });
			// The procedure returns an object whose non-public pollSuccess field holds the
			// outcome.
			return (bool)r.GetType().GetField("pollSuccess", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(r);
		}

		/// <summary>
		/// What ManualReadForm hands over for a meter on TCP, the hour archive of start..end.
		/// </summary>
		static AnyReadParams tcpRead(int port, byte? nt, DateTime start, DateTime end)
		{
			return new AnyReadParams { ConnType = ConnectionType.TCP, PhoneNo = "127.0.0.1:" + port, NT = nt,
				ReadSet = new MtrReadSet(null, new[] { MtrDataType.Hour }), start = start, end = end };
		}

		Node findNode()
		{
			using (var ef = new PrologContext())
				return ef.Nodes.SingleOrDefault(x => x.mtrId == meter.Id);
		}

		static int hourRows(Node node)
		{
			return DbService.Instance.SelectIntervalData(node.Meter, node.id, MtrDataType.Hour, HoursAgo(24), DateTime.Now).Rows.Count;
		}

		/// <summary>
		/// The node's hours start..start+5 are stored with the stand-in meter's values.
		/// </summary>
		internal static void assertHours(Node node, DateTime start)
		{
			var col = node.Meter.GetStorageColumns(MtrDataType.Hour).First(c => c.TagDef is ArchiveFieldDef);
			// The query starts an hour before start and ends at start+5. The result must be
			// exactly the six hours start..start+5, each value matching StandInMeter.ArchiveValue
			// for that field, channel and hour. With start at 06:00 that is 06:00 to 11:00.
			var rows = DbService.Instance.SelectIntervalData(node.Meter, node.id, MtrDataType.Hour, start.AddHours(-1), start.AddHours(5)).Rows.Cast<DataRow>().ToList();
			Assert.Equal(Enumerable.Range(0, 6).Select(h => start.AddHours(h)), rows.Select(r => (DateTime)r["tm"]));
			foreach (var r in rows)
				Assert.Equal(Convert.ToDouble(StandInMeter.ArchiveValue((ArchiveFieldDef)col.TagDef, col.Channel.No, (DateTime)r["tm"])), Convert.ToDouble(r[col.FieldName]));
		}

		/// <summary>
		/// A node made in the node editor, its bus TCP to the meter, loaded as ManualReader.PollSingleNode loads it.
		/// </summary>
		Node configuredNode(Meter m)
		{
			startMeter(m);
			// mtrNT is set to 1 through the callback before the insert, and the bus points at the
			// meter's port.
			int id = db.AddNode(m, meter.Id, meter.Port, x => x.mtrNT = 1);
			var ctx = new PrologContext();
			var n = ctx.Nodes.Find(id);
			// Bus is loaded explicitly so the poll can open the node's connection from node.Bus.
			ctx.Entry(n).Reference(x => x.Bus).Load();
			return n;
		}

		bool pollNode(Node node, DateTime start, DateTime end)
		{
			return poll(new NodeReadParams { node = node, ReadSet = new MtrReadSet(node.Meter, new[] { MtrDataType.Hour }), start = start, end = end });
		}

		static void waitFor(Func<bool> done, int ms)
		{
			var sw = Stopwatch.StartNew();
			while (!done() && sw.ElapsedMilliseconds < ms)
			{
				// DoEvents lets form timers and grid updates run on this thread while waiting. At
				// the timeout the method just returns, and the caller's assertion reports the
				// failure.
				Application.DoEvents();
				System.Threading.Thread.Sleep(50);
			}
		}

		[Theory]
		[InlineData("SPT941_20", null)]
		[InlineData("SPG761", (byte)1)]
		public void UnknownMeterIsDetectedReadAndRegistered(string model, byte? nt)
		{
			var m = Meter.FromTypeString("T" + model);
			startMeter(m);
			// Reading start..start+5 asks for six hourly rows, all complete hours before now.
			var start = HoursAgo(8);

			Assert.True(poll(tcpRead(meter.Port, nt, start, start.AddHours(5))), string.Join("\n", log.Logs));

			// Detection must log a line made of the fixed text and the meter's Caption.
			Assert.Contains("обнаружен " + m.Caption, log.Logs);
			var node = findNode();
			// Same, not Equal: Meter objects are single instances per type, so the node must
			// resolve to the very object it was read as.
			Assert.Same(m, node.Meter);
			// mtrNT ends up 1 whether nt was passed as 1 or left null.
			Assert.Equal((byte)1, node.mtrNT);
			Assert.Equal("01", node.mtrModel);
			// The stored clock difference must be within five seconds either way of this machine's
			// clock.
			Assert.InRange(node.ClockDiff.Value.TotalSeconds, -5, 5);
			Assert.Equal("AB12", Assert.Single(DbService.Instance.SelectParamSnapshots(m, node.id, DateTime.MinValue, DateTime.MaxValue)).MHash);
			assertHours(node, start);
		}

		[Fact]
		public void NoRateChosenLastTimeLeavesTheRateOpen()
		{
			var settings = (System.Configuration.ApplicationSettingsBase)typeof(ManualReader).Assembly.GetType("Prolog.Properties.Settings").GetProperty("Default").GetValue(null);
			// 0 as the last direct-read rate must leave rp.BaudRate null; rate starts as br300, so
			// a tick that never reads it fails the test.
			settings["LastDirectReadBaudRate"] = 0;
			BaudRate? rate = BaudRate.br300;
			var timer = new Timer { Interval = 100 };
			// PollAny blocks while its form is open. This Windows Forms timer ticks inside that
			// message loop, reads the form's rp field and closes the form so PollAny returns.
			timer.Tick += (s, e) =>
			{
				var f = Application.OpenForms.OfType<ManualReadForm>().FirstOrDefault();
				if (f == null) return;
				timer.Stop();
				rate = ((AnyReadParams)typeof(ManualReadForm).GetField("rp", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f)).BaudRate;
				f.Close();
			};
			timer.Start();
			ManualReader.PollAny();
			Assert.Null(rate);
		}

		[Fact]
		public void ReadFailsAndSaysSoWhenNothingAnswers()
		{
			startMeter(Meter.SPT941_20);
			// Stopped at once, so the port has a number but nothing listens on it.
			meter.Stop();
			int nodes = new PrologContext().Nodes.Count();

			Assert.False(poll(tcpRead(meter.Port, null, HoursAgo(8), HoursAgo(3))));

			Assert.Contains(log.Logs, x => x.StartsWith("TCP 127.0.0.1:" + meter.Port + ": ошибка подключения"));
			// The node count is unchanged, so a failed read registers no node.
			Assert.Equal(nodes, new PrologContext().Nodes.Count());
		}

		[Fact]
		public void NodePollAddsNewArchiveRows()
		{
			var start = HoursAgo(8);
			var node = configuredNode(Meter.SPT941_20);
			Assert.True(pollNode(node, start, start.AddHours(3)), string.Join("\n", log.Logs));
			// start..start+3 stores four hourly rows.
			Assert.Equal(4, hourRows(node));

			Assert.True(pollNode(node, start, start.AddHours(6)));

			// The second read covers start..start+6 and gives seven rows, not eleven, so hours
			// already stored are not duplicated.
			Assert.Equal(7, hourRows(node));
		}

		[Fact]
		public void EditAfterARelayPollIsInTheFile()
		{
			var start = HoursAgo(8);
			var node = configuredNode(Meter.SPT941_20);
			var relay = RadiusConnectionTests.StartRelay(meter.Port, out int _);
			var host = RadiusConnectionTests.StartWcf(relay, out int port);
			// The node is switched from TCP to a Radius bus whose address comes from CombineAddr,
			// with the password kept separately.
			node.Bus.ConnectionType = ConnectionType.Radius;
			node.Bus.address = RadiusConnection.CombineAddr("127.0.0.1", (ushort)port, "u1", "A1", 1);
			node.Bus.password = "pw1";
			Assert.True(pollNode(node, start, start.AddHours(3)), string.Join("\n", log.Logs));
			host.Close();
			relay.Stop();

			node.Bus.password = "bad";
			using (var ef = new PrologContext())
			{
				// node.Bus was loaded by another context, so it is attached here as Modified and
				// saved.
				ef.Entry(node.Bus).State = System.Data.Entity.EntityState.Modified;
				ef.SaveChanges();
			}

			// A separate connection to the database file shows that the new password reached the
			// file itself.
			using (var file = new SQLiteConnection("Data Source=" + Globals.dbFilename))
			{
				file.Open();
				var cmd = new SQLiteCommand("SELECT password FROM Buses WHERE id=@id", file);
				cmd.Parameters.AddWithValue("@id", node.Bus.id);
				Assert.Equal("bad", cmd.ExecuteScalar());
			}
		}

		[Fact]
		public void LiveValuesAreShownAndRefreshed()
		{
			var node = configuredNode(Meter.SPG761);
			using (var f = new LiveTagsForm(new NodeReadParams { node = node }))
			{
				f.Show();
				var grid = f.Controls.OfType<DataGridView>().Single();
				// Finds the row whose cell 1 is the given name and returns the formatted text of
				// cell 2, or null when no such row exists.
				Func<string, string> value = name => grid.Rows.Cast<DataGridViewRow>().Where(r => (string)r.Cells[1].Value == name)
					.Select(r => Convert.ToString(r.Cells[2].FormattedValue)).FirstOrDefault();
				waitFor(() => !string.IsNullOrEmpty(value("Время")), 10000);
				var first = value("Время");
				Assert.Equal(meter.Id, value("ИД"));
				// The "Время" value must change within ten seconds, which shows the form refreshes
				// on its own.
				waitFor(() => value("Время") != first, 10000);
				Assert.NotEqual(first, value("Время"));
				f.Close();
			}
		}

		[Fact]
		public void NodeDataIsShown()
		{
			var start = HoursAgo(6);
			var node = configuredNode(Meter.SPT941_20);
			Assert.True(pollNode(node, start, start.AddHours(3)));
			using (var f = new DataViewForm(node.id))
			{
				f.Show();
				// DoEvents lets the form finish loading its data before the tabs are read.
				Application.DoEvents();
				var hours = f.Controls.OfType<TabControl>().Single().TabPages[0];

				// The tab text carries the row count in parentheses, four for start..start+3.
				Assert.Equal("часовой архив (4)", hours.Text);
				Assert.Equal(4, ((DataGridView)hours.Controls[0]).Rows.Count);
				f.Close();
			}
		}
	}
}
