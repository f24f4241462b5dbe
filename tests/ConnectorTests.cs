using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Example;
using Newtonsoft.Json.Linq;
using RepetierHostExtender.utils;
using RepetierServerConnector;
using Xunit;

namespace Tests
{
    public class ConnectorTests
    {
        private static StringWriter serverOutput = new StringWriter();
        /// <summary>
        /// Static initializers run in textual order, so serverOutput exists before StartServer
        /// redirects Console to it.
        /// </summary>
        private static object server = StartServer();
        private HostWindow host = new HostWindow();

        private static object StartServer()
        {
            // Synchronized because the server writes from socket threads while the tests read the
            // text.
            Console.SetOut(TextWriter.Synchronized(serverOutput));
            return RepetierServer.Program.Start(3344);
        }

        private static void WaitFor(Func<bool> done)
        {
            DateTime end = DateTime.Now.AddSeconds(10);
            // DoEvents lets posted answer callbacks run on this thread while it waits. The test
            // fails after 10 seconds.
            while (!done())
            {
                Assert.True(DateTime.Now < end, "timed out");
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        private void Start()
        {
            // This is set before Initialize so that RSConnector captures it and posts answers back
            // to this thread, which WaitFor pumps.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            Trans.host = host;
            new ServerConnector().Initialize(host);
            // The tests expect a separator, two server commands and the model info menu, plus two
            // extruders from the printer config. Each call replaces the static
            // ServerConnector.RSConnector with a new one.
            WaitFor(() => host.tools.DropDownItems.Count == 4 && ServerConnector.RSConnector.extruders.Count == 2);
        }

        private string Cell(int column, int row)
        {
            // Reads a cell of the last opened info window, where row 0 is the header.
            return ((TableLayoutPanel)RSInfo.form.Controls[0]).GetControlFromPosition(column, row).Text;
        }

        [Fact]
        public void StartPutsServerCommandsIntoRepetierTools()
        {
            Start();
            ToolStripItemCollection items = host.tools.DropDownItems;
            Assert.IsType<ToolStripSeparator>(items[0]);
            Assert.Equal("Backup", items[1].Text);
            Assert.Equal("Shutdown", items[2].Text);
        }

        [Fact]
        public void ClickingCommandWithoutConfirmRunsItOnServer()
        {
            Start();
            host.tools.DropDownItems[1].PerformClick();
            WaitFor(() => serverOutput.ToString().Contains("run external command 1 Backup"));
        }

        [Fact]
        public void UpdateReplacesOldItemsAndEmptyListAddsNone()
        {
            // No server is needed here, and Update reaches the menu only through Trans.host.
            Trans.host = host;
            RSExternalCommand.Update(JArray.Parse("[{'id': 1, 'name': 'Backup', 'confirm': ''}]"));
            RSExternalCommand.Update(JArray.Parse("[{'id': 7, 'name': 'Level', 'confirm': ''}, {'id': 8, 'name': 'Home', 'confirm': 'Sure?'}]"));
            // Two commands give three items, a separator plus both commands, and the earlier
            // Backup item is gone.
            Assert.Equal(3, host.tools.DropDownItems.Count);
            Assert.Equal("Level", host.tools.DropDownItems[1].Text);
            Assert.Equal("Home", host.tools.DropDownItems[2].Text);
            RSExternalCommand.Update(new JArray());
            // An empty list leaves no items at all, not even the separator.
            Assert.Empty(host.tools.DropDownItems);
        }

        [Fact]
        public void EachAnswerReachesTheCallbackOfItsRequest()
        {
            Start();
            Dictionary<string, JToken> answers = new Dictionary<string, JToken>();
            int thread = 0;
            // The thread id is recorded so the test can check that answers run on the test thread
            // rather than the socket's.
            RServerCallback callback = (request, data) =>
            {
                answers[(string)request["action"]] = data;
                thread = Thread.CurrentThread.ManagedThreadId;
            };
            // Both requests share one callback, and the request passed back tells which answer is
            // which.
            ServerConnector.RSConnector.SendRequest("listModels", new JObject(), callback);
            ServerConnector.RSConnector.SendRequest("getPrinterConfig", new JObject(), callback);
            WaitFor(() => answers.Count == 2);
            Assert.Equal("bracket", (string)answers["listModels"][0]["name"]);
            Assert.Equal(2, ((JArray)answers["getPrinterConfig"]["extruders"]).Count);
            Assert.Equal(Thread.CurrentThread.ManagedThreadId, thread);
        }

        [Fact]
        public void PrinterConfigExtrudersAreReadFromServer()
        {
            Start();
            Assert.Equal(1.75, ServerConnector.RSConnector.extruders[0].filamentDiameter);
            Assert.Equal(2.85, ServerConnector.RSConnector.extruders[1].filamentDiameter);
            Assert.Equal(280, ServerConnector.RSConnector.extruders[1].maxTemp);
        }

        [Fact]
        public void ModelInfoShowsWeightAndCostsPerExtruder()
        {
            Start();
            ToolStripMenuItem models = (ToolStripMenuItem)host.tools.DropDownItems[3];
            models.DropDownItems[0].PerformClick();
            // Columns 3, 4 and 5 hold volume, weight and costs for each extruder row, using the
            // filament first selected in that row.
            Assert.Equal(new[] { "2.9", "3.6", "0.07" }, new[] { Cell(3, 1), Cell(4, 1), Cell(5, 1) });
            Assert.Equal(new[] { "1.9", "2.4", "0.05" }, new[] { Cell(3, 2), Cell(4, 2), Cell(5, 2) });
            ((ComboBox)((TableLayoutPanel)RSInfo.form.Controls[0]).GetControlFromPosition(1, 1)).SelectedIndex = 1;
            Assert.Equal(new[] { "3.7", "0.09" }, new[] { Cell(4, 1), Cell(5, 1) });
            Assert.Equal("2.4", Cell(4, 2));
            RSInfo.form.Close();

            // With an empty price list no filament can be selected, so weight and costs are
            // expected to stay at zero.
            ServerConnector.prices = new List<FilamentPrice>();
            models.DropDownItems[0].PerformClick();
            Assert.Equal(new[] { "0.0", "0.00" }, new[] { Cell(4, 1), Cell(5, 1) });
            RSInfo.form.Close();
        }
    }
}
