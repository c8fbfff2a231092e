/*
 * Starts the main window the way the program does and checks start-up behaviour: demonstration
 * mode without a licence, the recent-projects list and its limit, and how command-line arguments
 * choose the project to open. Start loads settings and the licence, overrides two settings and
 * builds the form. Show displays the form and pumps messages so the work Load queues actually
 * runs, collecting the captions of the dialogs it raises. Recent reads the paths back out of the
 * Open Recent submenu. Serialize produces the XML strings that a licence response carries.
 */
using BRASATEC.Application;
using BRASATEC.Application.Licensing;
using BRASATEC.Forms.MBC;
using BRASATEC.MBCWin;

namespace BRASATEC.Tests
{
    public class StartTests
    {
        /// <summary>
        /// Loads settings and licence as the start does, with the given start-up option and recent
        /// list (the settings file is not written), and creates the main window.
        /// </summary>
        private static ApplicationForm Start(StartupOption option, string[] astrRecent, params string[] args)
        {
            // Settings are loaded first, so the option and recent list set next override whatever
            // the load read.
            App.Load();
            App.AppSettings.StartupOption = option;
            App.AppSettings.MostRecentlyUsed = astrRecent;
            // args reach the form the way the command line would pass them.
            return new ApplicationForm(args);
        }

        /// <summary>
        /// Shows the window and runs its start-up work, which Load posts to follow it, closing
        /// every dialog it raises; returns those dialogs' captions.
        /// </summary>
        private static List<string> Show(ApplicationForm form)
        {
            // DoEvents pumps pending messages, so the start-up work posted by Load runs inside
            // Answering, which closes its dialogs and records their captions.
            return Study.Answering(() => { form.Show(); System.Windows.Forms.Application.DoEvents(); }, f => null);
        }

        private static string[] Recent(ApplicationForm form)
        {
            var file = (ToolStripMenuItem)form.MainMenuStrip.Items[0];
            var recent = file.DropDownItems.OfType<ToolStripMenuItem>().First(i => i.Text == "Open &Recent");
            // Each item's text has a prefix before the first space; the path is everything after
            // it, so paths that contain spaces stay whole.
            return recent.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text.Substring(i.Text.IndexOf(' ') + 1)).ToArray();
        }

        [Fact]
        public void WithoutAVerifiedLicenceItRunsAsDemonstration()
        {
            // The test relies on no licence file existing where the program looks for it.
            Assert.False(File.Exists(App.LicenseFileName));
            using (ApplicationForm form = Start(StartupOption.LoadLastUsed, new string[0]))
            {
                string strDesigned = form.Text;
                Assert.Empty(Show(form));
                // The title is rebuilt on the window's timer.
                Study.WaitUntil(() => form.Text != strDesigned);
                Assert.Equal("MBC (Demonstration)", form.Text);
            }
            // Demonstration mode limits respondents to 50.
            Assert.Equal(50, App.LicenseInfo.GetLimit("MaxRespondents"));

            // A licence file whose response, registration and subscription carry no signatures.
            var registration = new Registration { Data = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("me\nJanuary 01, 2020\nMBC,1")) };
            var subscription = new LicenseSubscription { ProductID = "MBC", Serial = "1", Expiration = System.DateTime.Now.AddYears(1) };
            var response = new RegistrationRequestResponse
            {
                RegistrationResponses = new[] { Serialize(registration) },
                SubscriptionResponses = new[] { Serialize(subscription) }
            };
            // Verify fails because nothing is signed, and loading the same response from a file
            // still gives a demo licence.
            Assert.False(response.Verify());

            // A random temporary file, which the finally block removes even when an assertion
            // fails.
            string strFile = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                File.WriteAllText(strFile, response.ToXmlString());
                var license = new MBCv1License();
                license.Load(strFile, "MBC");
                Assert.Equal(LicenseTypes.Demo, license.LicenseType);
            }
            finally
            {
                File.Delete(strFile);
            }
        }

        [Fact]
        public void RecentProjectsKeepTheNewestFirstUpToTheLimit()
        {
            string[] astrFiles = Enumerable.Range(1, 12).Select(i => "/nowhere/p" + i + ".mbc").ToArray();
            // The stored list has blanks before and after the 12 paths. The blanks are dropped,
            // and only the first 10 paths are kept, in order.
            using (ApplicationForm form = Start(StartupOption.ShowWizard, new[] { "" }.Concat(astrFiles).Concat(new[] { "", "" }).ToArray()))
            {
                // With the wizard start-up option, the only dialog raised is Open Project.
                Assert.Equal(new[] { "Open Project" }, Show(form));
                Assert.Equal(astrFiles.Take(10), Recent(form));
                form.Close();
            }
            // Closing the form writes the trimmed list back into the settings.
            Assert.Equal(astrFiles.Take(10), App.AppSettings.MostRecentlyUsed);

            // With a limit of 3, adding c moves it to the front, giving c, a, b. Adding d puts it
            // first and drops b, giving d, c, a.
            var mru = new MRUMenuManager { MaxMRUEntries = 3 };
            mru.Initialize(f => { }, new ToolStripMenuItem(), new[] { "a", "b", "c" });
            mru.Add("c");
            mru.Add("d");
            Assert.Equal(new[] { "d", "c", "a" }, mru.GetFileList());
        }

        [Fact]
        public void TheFirstArgumentIsTheProjectToOpenUnlessItIsTrace()
        {
            // Both files are missing: the one tried is reported and dropped from the recent list.
            string strRecent = "/nowhere/recent.mbc";
            // The project path given as an argument is tried instead of the recent entry. Because
            // it is missing, it is reported, and the recent list is left as it was.
            using (ApplicationForm form = Start(StartupOption.LoadLastUsed, new[] { strRecent }, "/nowhere/arg.mbc"))
            {
                Assert.Equal(new[] { "Project not found" }, Show(form));
                Assert.Equal(new[] { strRecent }, Recent(form));
            }
            // With /trace first, the recent project is tried instead of the argument; it is
            // missing, so it is reported and removed from the list.
            using (ApplicationForm form = Start(StartupOption.LoadLastUsed, new[] { strRecent }, "/trace", "/nowhere/arg.mbc"))
            {
                Assert.Equal(new[] { "Project not found" }, Show(form));
                Assert.Empty(Recent(form));
            }
        }

        private static string Serialize<T>(T obj)
        {
            // The empty default namespace gives the plain XML text that the response's arrays
            // hold.
            using (var writer = new StringWriter())
            {
                new System.Xml.Serialization.XmlSerializer(typeof(T), "").Serialize(writer, obj);
                return writer.ToString();
            }
        }
    }
}
