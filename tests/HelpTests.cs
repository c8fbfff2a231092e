/*
 * Checks three application features against real shared state: a preferences dialog that saves
 * only on OK, the update check against a local Python server, and manual registration responses.
 * The preferences test keeps the settings file's earlier text and, in its finally block, either
 * writes it back or deletes the new file. Each test calls App.Load first, and the preferences test
 * calls it again at the end. FreePort and StartStandIn give a loopback port and a server listening
 * on it; the StandIn they return must be disposed to kill that child process.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using BRASATEC.Application;
using BRASATEC.Application.Licensing;
using BRASATEC.Forms.MBC;
using BRASATEC.MBCWin;

namespace BRASATEC.Tests
{
    public class HelpTests
    {
        [Fact]
        public void PreferencesChangeNothingUntilOkWhichSavesThem()
        {
            App.Load();
            // The settings file lives beside the licence file; its earlier text, or null if it did
            // not exist, is what the finally block restores.
            string strFile = Path.Combine(Path.GetDirectoryName(App.LicenseFileName), "MBCSettings.xml");
            string strOld = File.Exists(strFile) ? File.ReadAllText(strFile) : null;
            try
            {
                // Read before the dialog opens, so the check after OK can show that the stored
                // option changed.
                StartupOption before = App.AppSettings.StartupOption;
                using (var form = new ApplicationSettingsForm())
                {
                    form.Show();
                    var chk = (CheckBox)form.Controls.Find("chkLoadLastUsed", true).Single();
                    // Toggling gives a value different from the stored one, whichever it was.
                    chk.Checked = !chk.Checked;
                    // Finds the LOG box by its text among the panel's children; Cast<CheckBox>
                    // requires every child to be a CheckBox.
                    var log = form.Controls.Find("panelFiles", true).Single().Controls.Cast<CheckBox>().Single(c => c.Text == "LOG");
                    log.Checked = false;
                    // While the form is open, its edits have not reached App.AppSettings.
                    Assert.Equal(before, App.AppSettings.StartupOption);

                    ((Button)form.Controls.Find("btnOK", true).Single()).PerformClick();
                }

                // A new ApplicationSettings loads from disk, so these asserts check what OK saved
                // rather than the in-memory settings.
                var read = new ApplicationSettings();
                Assert.True(read.Load());
                Assert.NotEqual(before, read.StartupOption);
                Assert.False(read.GetFileOption("LOG"));
                // ALP was not touched in the dialog, and it reads back as on.
                Assert.True(read.GetFileOption("ALP"));
            }
            finally
            {
                // With no file before the test, the one OK wrote is removed; otherwise the old
                // text goes back, and App.Load rereads it.
                if (strOld == null)
                {
                    File.Delete(strFile);
                }
                else
                {
                    File.WriteAllText(strFile, strOld);
                }
                App.Load();
            }
        }

        [Fact]
        public void UpdateCheckTellsCurrentNewerOrUnreachable()
        {
            App.Load();
            // Nothing listens on this port yet, so the first two checks fail to connect.
            int iPort = FreePort();
            App.AppSettings.UpdateServiceAddress = "http://localhost:" + iPort + "/";

            // Nothing listens yet: said when asked, silent at start.
            Assert.StartsWith("The update service at http://localhost:" + iPort + "/ could not be reached", App.GetUpdateAnswer(true));
            // With false, an unreachable service gives null rather than a message.
            Assert.Null(App.GetUpdateAnswer(false));

            // The server answers the running version, so the check reports it as current.
            using (StartStandIn(iPort, App.Version.ToString()))
            {
                Assert.Equal("This version of MBC (1.0.0.0) is current.", App.GetUpdateAnswer(true));
                Assert.Null(App.GetUpdateAnswer(false));
            }

            // The first server has been killed; the second runs on a newly chosen port.
            iPort = FreePort();
            App.AppSettings.UpdateServiceAddress = "http://localhost:" + iPort + "/";
            using (StartStandIn(iPort, "1.2"))
            {
                // A newer version is reported even when the argument is false.
                Assert.Equal("A newer version of MBC is available: version 1.2. This is version 1.0.0.0.", App.GetUpdateAnswer(false));
            }
        }

        [Fact]
        public void MadeUpRegistrationResponsesAreRefusedAndTheProgramStaysADemo()
        {
            App.Load();
            // A response built by hand; ToZippedXml turns it into text that the dialog parses as a
            // successful response.
            var made = new RegistrationRequestResponse
            {
                RegistrationResponses = new[] { "made up" },
                SubscriptionResponses = new[] { "<LicenseSubscription><ProductID>MBC</ProductID><Serial>1</Serial></LicenseSubscription>" }
            };

            RegistrationRequestResponse garbage, response;
            using (var dlg = new ManualRegistrationForm())
            {
                Control txt = dlg.Controls.Find("txtUnlockCode", true).Single();
                txt.Text = "not a response";
                // Response is read after each text change, so each parse result is kept.
                garbage = dlg.Response;
                txt.Text = made.ToZippedXml();
                response = dlg.Response;
            }

            // Unparsable text fails both steps; the parsed made-up response succeeds as a parse
            // but Register still refuses it, writes no licence file and leaves the licence type at
            // Demo.
            Assert.False(garbage.Success);
            Assert.False(LicenseManagerApp.Register(garbage));
            Assert.True(response.Success);
            Assert.False(LicenseManagerApp.Register(response));
            Assert.False(File.Exists(App.LicenseFileName));
            Assert.Equal(LicenseTypes.Demo, App.LicenseInfo.LicenseType);
        }

        private static int FreePort()
        {
            // Port 0 lets the operating system choose a free loopback port; stopping the listener
            // releases it for the server.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int iPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return iPort;
        }

        /// <summary>
        /// Starts stubs/UpdateService on the port, answering the version, and waits until it listens.
        /// </summary>
        private static StandIn StartStandIn(int iPort, string strVersion)
        {
            // Climbs from the test assembly's directory until one holds
            // stubs/UpdateService/update_service.py.
            var dir = new FileInfo(typeof(HelpTests).Assembly.Location).Directory;
            while (!File.Exists(Path.Combine(dir.FullName, "stubs", "UpdateService", "update_service.py")))
            {
                dir = dir.Parent;
            }

            // Runs python3 directly, with UseShellExecute false, passing the quoted script path,
            // the port and the version to answer.
            var process = Process.Start(new ProcessStartInfo("python3", string.Format("\"{0}\" {1} {2}", Path.Combine(dir.FullName, "stubs", "UpdateService", "update_service.py"), iPort, strVersion)) { UseShellExecute = false });
            var sw = Stopwatch.StartNew();
            while (true)
            {
                try
                {
                    // A successful connection means the server listens; it is closed at once and
                    // the process is handed to StandIn.
                    using (new TcpClient("localhost", iPort))
                    {
                        return new StandIn(process);
                    }
                }
                catch (SocketException) when (sw.ElapsedMilliseconds < 10000)
                {
                    // Refused connections are retried every 50 ms; after 10 seconds the filter
                    // stops matching and the SocketException propagates.
                    Thread.Sleep(50);
                }
            }
        }

        /// <summary>
        /// Ends the stand-in it started.
        /// </summary>
        private sealed class StandIn : IDisposable
        {
            private readonly Process process;

            public StandIn(Process process)
            {
                this.process = process;
            }

            public void Dispose()
            {
                // Waiting for exit after Kill makes sure the process has ended before its handle
                // is disposed.
                this.process.Kill();
                this.process.WaitForExit();
                this.process.Dispose();
            }
        }
    }
}
