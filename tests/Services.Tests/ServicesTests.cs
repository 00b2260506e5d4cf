using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using PelroVel_DAL;
using PelroVel_onSetupMaint;
using Xunit;

namespace PelroVel.Tests
{
    /// <summary>
    /// The programs' calls to the web services, against the running stand-in (stubs/WebServices), which
    /// they reach through http_proxy. WEB_SERVICES_DATA names the stand-in's data folder, where the
    /// reports it keeps are read. Each test uses an account and links of its own.
    /// </summary>
    public class ServicesTests
    {
        /// <summary>
        /// Old is a fixed date long past, so any link or slide stamped with it counts as never
        /// synced.
        /// </summary>
        private static readonly DateTime Old = new DateTime(2001, 1, 1);
        /// <summary>
        /// xUnit makes a new instance for each test, so every test gets its own account.
        /// </summary>
        private readonly string o_account = Guid.NewGuid().ToString();

        public ServicesTests() { Test_Db.Fresh(); }

        private static string ServiceFile(string p_name)
        {
            // Throws if WEB_SERVICES_DATA is unset, because Path.Combine rejects a null path.
            return Path.Combine(Environment.GetEnvironmentVariable("WEB_SERVICES_DATA"), p_name);
        }

        /// <summary>
        /// Stores a link with a unique name and href. The three-byte image is written only when
        /// p_withImage is true, so callers can make an upload fail by leaving it missing.
        /// </summary>
        private static c_Link NewLink(bool p_withImage, DateTime p_synced)
        {
            string name = Guid.NewGuid().ToString();
            c_Link link = new c_Link { o_href = "http://" + name + ".example/", o_text = name, o_img = name + ".png", o_archived = "0", o_dateCreated = DateTime.Now, o_dateSynced = p_synced };
            if (p_withImage) File.WriteAllBytes(Path.Combine(Test_Db.PelroVelDir, "imgs", link.o_img), new byte[] { 1, 2, 3 });
            // The id returned by the store is copied back so later lookups find this row.
            link.o_id = new Link_Manager().AddNewLink(link);
            return link;
        }

        private static bool SyncedNow(c_Link p_link)
        {
            // A one-minute window tolerates clock drift between the sync and the check, while
            // still telling a fresh stamp from Old or from hours ago.
            return new Link_Manager().GetLinkByID(p_link.o_id).o_dateSynced > DateTime.Now.AddMinutes(-1);
        }

        [Fact]
        public void A_link_is_uploaded_once_then_its_data_is_sent()
        {
            c_Link link = NewLink(true, Old);
            new SyncManager().SyncSingleFile(new object[] { o_account, link });
            Assert.True(SyncedNow(link));

            // The service holds the link already, so a second upload is refused; its data is taken.
            link.o_dateSynced = Old;
            // The stored row is reset as well, since SyncedNow reads the database and not this
            // object.
            new Link_Manager().UpdateLink(link);
            new SyncManager().SyncSingleFile(new object[] { o_account, link });
            // A refused upload leaves dateSynced at Old. The edit call then sends only the data
            // and stamps it.
            Assert.False(SyncedNow(link));
            new SyncManager().SyncSingleFile_Edit(new object[] { o_account, link });
            Assert.True(SyncedNow(link));
        }

        [Fact]
        public void Sync_all_uploads_links_synced_over_a_day_ago_and_sends_the_others_data()
        {
            c_Link old = NewLink(true, DateTime.Now.AddDays(-3));
            c_Link recent = NewLink(false, DateTime.Now.AddHours(-1));
            c_Link oldWithoutImage = NewLink(false, DateTime.Now.AddDays(-3));

            // With a one-day cutoff, "old" (3 days) is uploaded and "recent" (1 hour) only sends
            // its data, so its missing image does not matter.
            new SyncManager().SyncAllFiles(new object[] { o_account, new List<c_Link> { old, recent, oldWithoutImage } });

            Assert.True(SyncedNow(old));
            Assert.True(SyncedNow(recent));
            // Its upload fails, as its image is missing.
            Assert.False(SyncedNow(oldWithoutImage));
        }

        [Fact]
        public void A_slide_and_its_page_are_uploaded_updated_and_removed()
        {
            c_SlidePage page = new c_SlidePage { o_pageGuid = Guid.NewGuid().ToString(), o_pageID = 7, o_dateCreated = DateTime.Now };
            new SlidePage_Management().AddNewSlidePage(page);
            // The page is read back so that it holds what was actually stored.
            page = new SlidePage_Management().GetSlidePageBy_PageID(7);
            c_Slide slide = new c_Slide { o_text = "Slide", o_img = Guid.NewGuid() + ".png", o_page = 7, o_dateCreated = DateTime.Now };
            // The slide image goes into a month_year folder named from its creation date, the same
            // layout the installer uses.
            string dir = Path.Combine(Test_Db.PelroVelDir, "slides", slide.o_dateCreated.Month + "_" + slide.o_dateCreated.Year);
            Directory.CreateDirectory(dir);
            File.WriteAllBytes(Path.Combine(dir, slide.o_img), new byte[] { 7, 8, 9 });
            new Slide_Management().AddNewSlide(slide);
            SyncManager sync = new SyncManager();

            sync.SyncSlide(new object[] { o_account, slide, page });
            // The service answers where it keeps the image, and serves it there.
            Assert.Equal(slide.o_href, new Slide_Management().Get_SlidesList_ForPage(7).Single().o_href);
            Assert.Equal(new byte[] { 7, 8, 9 }, new WebClient().DownloadData(slide.o_href));

            sync.SyncSlidePage(new object[] { o_account, page });
            // The page's href serves a document that lists the slide's image name.
            Assert.Contains(slide.o_img, new WebClient().DownloadString(new SlidePage_Management().GetSlidePageBy_PageID(7).o_href));

            slide.o_X = 10;
            // Resetting to Old makes sure the freshness checked next comes from SyncSlideUpdate.
            slide.o_dateSynced = Old;
            sync.SyncSlideUpdate(new object[] { o_account, slide, page });
            Assert.True(new Slide_Management().Get_SlidesList_ForPage(7).Single().o_dateSynced > DateTime.Now.AddMinutes(-1));

            sync.SyncSlideDelete(new object[] { o_account, slide.o_img });
            Assert.Throws<WebException>(() => new WebClient().DownloadData(slide.o_href));
        }

        [Fact]
        public void The_connection_test_succeeds()
        {
            Assert.Equal("SUCCESS", new SyncManager().TestConnection(o_account));
        }

        [Fact]
        public void Errors_are_reported_only_when_the_user_allows_it()
        {
            string sent = "Sent" + Guid.NewGuid(), kept = "Kept" + Guid.NewGuid();
            try
            {
                // o_currUserSetting is shared static state, so the finally block below clears it
                // even if WriteError throws.
                Root_Settings.o_currUserSetting.o_SubmitExceptions = "1";
                ErrorWriter.WriteError(sent, "it failed");
                Root_Settings.o_currUserSetting.o_SubmitExceptions = "0";
                ErrorWriter.WriteError(kept, "it failed");
            }
            finally { Root_Settings.o_currUserSetting.o_SubmitExceptions = ""; }

            string reports = File.ReadAllText(ServiceFile("exceptions.log"));
            // A sent report line holds a version prefix, then the name and the message, separated
            // by " | ".
            Assert.Contains("v4.3::" + sent + " | it failed | ", reports);
            Assert.DoesNotContain(kept, reports);
        }

        [Fact]
        public void The_install_is_reported()
        {
            // The installer reads Internet Explorer's version, as Windows has it; Mono keeps this
            // machine's registry in the folder named here.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Test_Db.Personal, "registry"));
            Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Internet Explorer").SetValue("Version", "11.0");
            // A missing log counts as zero installs. Other tests can add to the same log, so only
            // the increase is checked.
            Func<int> installs = () => File.Exists(ServiceFile("installs.log")) ? File.ReadAllLines(ServiceFile("installs.log")).Count(l => l.EndsWith(" INSTALL")) : 0;
            int before = installs();

            // The arguments are given command-line style, so the context parses "/AUTOSTARTUP=0"
            // into its parameters.
            new onSetupMaint { Context = new System.Configuration.Install.InstallContext(null, new[] { "/AUTOSTARTUP=0" }) }.Install(new Hashtable());

            Assert.True(installs() > before);
        }
    }
}
