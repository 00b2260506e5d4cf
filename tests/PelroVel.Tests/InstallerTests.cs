/*
 * Checks the installer's setup steps, each run through an onSetupMaint built by Installer and
 * handed to that step's Setup. Each test first calls Test_Db.Fresh, optionally with old XML files,
 * to reset the data folder and database. The assertions then read the result back through the
 * application's own managers. The first test moves old XML data into the database. The others
 * cover upgrading an older database, storing the user's setup choices, browser search, bookmark
 * import, and a full install followed by uninstall.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using System.Data.SqlServerCe;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using PelroVel_DAL;
using PelroVel_onSetupMaint;
using PelroVel_onSetupMaint.application_run_sequence;
using Xunit;

namespace PelroVel.Tests
{
    /// <summary>
    /// The installer's steps, each through onSetupMaint and its own Setup(installer). The old XML
    /// files are written in the format the old managers in PelroVel_onSetupMaint read.
    /// </summary>
    public class InstallerTests
    {
        /// <summary>
        /// Builds an installer whose context parameters come from name, value pairs. For ("EXCSUB",
        /// "1", "AUTOSTARTUP", "") the loop runs at i = 0 and i = 2. With an odd count the last
        /// name has no value, and the i + 1 &lt; Length test drops it.
        /// </summary>
        private static onSetupMaint Installer(params string[] p_parameters)
        {
            onSetupMaint installer = new onSetupMaint();
            installer.Context = new InstallContext();
            // Keys are assigned through the indexer, so a name given twice keeps its later value.
            for (int i = 0; i + 1 < p_parameters.Length; i += 2)
                installer.Context.Parameters[p_parameters[i]] = p_parameters[i + 1];
            return installer;
        }

        [Fact]
        public void A_first_install_migrates_the_old_xml_data_with_its_ids()
        {
            // Every old XML file is given, so all the data kinds move in a single first install.
            // The ids are chosen to differ so that a wrong lookup would show: link 5 points at
            // category 3 and profile 4, and slide 9 sits on page 2.
            Test_Db.Fresh(
                "LINKS.xml", "<LINKS LID='7'><link id='5' href='http://a.example/' text='A' img='a.png' category='3' rank='2' dateCreated='2012-01-02' profile='4' order='1' archived='0' openPopup='1' /><link id='8' href='http://b.example/' text='B' archived='1' /></LINKS>",
                "CATS.xml", "<CATEGORIES LID='3'><category id='3' name='News' img='n.png' dateCreated='2012-01-02' profile='4' order='1' rank='6' /></CATEGORIES>",
                "PROFILES.xml", "<PROFILES LID='4'><profile id='4' name='Work' /></PROFILES>",
                "SLIDES.xml", "<SLIDES LID='9'><slide id='9' href='http://s.example/' text='S' img='s.png' page='2' rank='1' X='10.5' Y='20' /></SLIDES>",
                "SLIDES_PAGE.xml", "<SLIDESPAGE LID='2'><slidePage id='2' href='p.png' pageGuid='g' pageID='2' /></SLIDESPAGE>",
                "SETTINGS_PL.xml", "<SETTINGS><PS LINK_ID='5' WX='1' WY='2' TO='3' LO='4' Z='1' BW='640' BH='480' PSize='1' /></SETTINGS>",
                "SETTINGS.xml", "<SETTINGS><KeyCombination value='Q+B' /><CategoriesLayout value='list' /><Order value='TopVisited' /></SETTINGS>");

            c_Link link = new Link_Manager().GetLinkByID(5);
            // Category and profile come back as numbers, while openPopup stays a string. Comparing
            // object arrays checks both the values and their types at once.
            Assert.Equal(new object[] { "A", 3, 4, "1" }, new object[] { link.o_text, link.o_category, link.o_profile_id, link.o_openPopup });
            Assert.Equal("News", new Category_Manager().GetCategoryByID(3).o_name);
            Assert.Equal("Work", new Profile_Management().GetProfileByID(4).o_Profile_Name);
            // Link 8 has only some of its attributes, so this shows a sparse row is still migrated
            // and keeps its archived flag.
            Assert.Equal("1", new Link_Manager().GetLinkByID(8).o_archived);
            c_Slide slide = new Slide_Management().Get_SlidesList_ForPage(2, "NewToOld").Single(s => s.o_id == 9);
            // X was written as '10.5' and must come back as the double 10.5, not truncated.
            Assert.Equal(new object[] { 10.5, "S" }, new object[] { slide.o_X, slide.o_text });
            Assert.Equal("p.png", new SlidePage_Management().GetSlidePageBy_PageID(2).o_href);
            c_UserSettings settings = new UserSettings_Manager().GetUserSettings();
            Assert.Equal(new[] { "Q+B", "list", "TopVisited" }, new[] { settings.o_KeysCombination, settings.o_CategoriesLayout, settings.o_Order });

            // New rows are numbered after the old ids.
            Assert.Equal(108, new Link_Manager().AddNewLink(new c_Link()));
            // The migration also puts the default link image into the imgs folder.
            Assert.True(File.Exists(Path.Combine(Test_Db.PelroVelDir, "imgs", "Fav-LinksDefault.png")));
        }

        [Fact]
        public void A_first_install_with_no_links_adds_the_how_it_works_link()
        {
            // With no old LINKS.xml the database starts empty, so the single link found must be
            // the one the install adds.
            Test_Db.Fresh();

            c_Link link = new Link_Manager().Get_AllLinksList().Single();
            Assert.Equal(1, link.o_id);
            // The image name is a fixed name that the install writes, and the next line checks
            // that the file exists under imgs.
            Assert.Equal("9c1f975c-6369-4e7c-9f22-91985f9d1084.png", link.o_img);
            Assert.True(File.Exists(Path.Combine(Test_Db.PelroVelDir, "imgs", link.o_img)));
        }

        [Fact]
        public void An_install_over_a_database_upgrades_it_and_files_slides_by_month()
        {
            Test_Db.Fresh();
            // An older database: LINKS without the expiry and value columns, and no keywords.
            SqlCeConnection conn = new SqlCeConnection(check_if_folders_exist.connString);
            conn.Open();
            foreach (string sql in new[] { "ALTER TABLE LINKS DROP COLUMN [dateExipred]", "ALTER TABLE LINKS DROP COLUMN [value]", "DROP TABLE KEYWORDS" })
                new SqlCeCommand(sql, conn).ExecuteNonQuery();
            conn.Close();
            string slide = Path.Combine(Test_Db.PelroVelDir, "slides", "s.png");
            File.WriteAllText(slide, "");
            // The write time decides the folder: 5 March 2014 gives "3_2014", month first with no
            // leading zero.
            File.SetLastWriteTime(slide, new DateTime(2014, 3, 5));

            check_if_folders_exist.Setup(Installer());

            Assert.True(File.Exists(Path.Combine(Test_Db.PelroVelDir, "slides", "3_2014", "s.png")));
            Assert.False(File.Exists(slide));
            // GetLinkByID reading link 1 again, and AddNewKeyword returning an id, show that the
            // dropped columns and the KEYWORDS table are back.
            Assert.Equal(1, new Link_Manager().GetLinkByID(1).o_id);
            Assert.True(new Keyword_Management().AddNewKeyword(new c_Keyword { keyword_name = "kept" }) > 0);
        }

        [Fact]
        public void Error_submitting_and_run_on_startup_store_the_setup_choices()
        {
            Test_Db.Fresh();

            // Both steps get the same parameters and each reads only its own. EXCSUB "1" is stored
            // as "1", and an empty AUTOSTARTUP is stored as "0".
            Setup_ErrorsSubmitting.Setup(Installer("EXCSUB", "1", "AUTOSTARTUP", ""));
            Setup_RunOnStartup.Setup(Installer("EXCSUB", "1", "AUTOSTARTUP", ""));

            c_UserSettings settings = new UserSettings_Manager().GetUserSettings();
            Assert.Equal("1", settings.o_SubmitExceptions);
            Assert.Equal("0", settings.o_AutoStartUp);
        }

        [Fact]
        public void The_browser_search_stores_what_it_finds_and_none_is_valid()
        {
            // The old settings name a browser that is not installed here, so after the search the
            // stored list must be empty rather than keep the old entry.
            Test_Db.Fresh("SETTINGS.xml", "<SETTINGS><Browsers chrome='chrome.exe' /></SETTINGS>");

            Search_For_Available_Browsers.Setup(Installer());

            Assert.Empty(new UserSettings_Manager().GetUserSettings().o_browsers_arr);
        }

        [Fact]
        public void Import_bookmarks_prepares_the_import_folder_only_when_chosen()
        {
            Test_Db.Fresh();
            string import = Path.Combine(Test_Db.PelroVelDir, "Import");

            // With IMPORTBOOKMARKS "0" the step must not create the Import folder at all.
            Import_Bookmarks.Setup(Installer("IMPORTBOOKMARKS", "0"));
            Assert.False(Directory.Exists(import));

            // When chosen, PATH points at an existing folder, and the step lays out Import/data
            // plus the default image under Import/imgs.
            Import_Bookmarks.Setup(Installer("IMPORTBOOKMARKS", "1", "PATH", Path.GetTempPath()));
            Assert.True(Directory.Exists(Path.Combine(import, "data")));
            Assert.True(File.Exists(Path.Combine(import, "imgs", "Fav-LinksDefault.png")));
        }

        [Fact]
        public void Install_runs_every_step_and_uninstall_deletes_the_data()
        {
            // A Windows machine with Internet Explorer 11 holds its version here.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Internet Explorer"))
            {
                // Version and svcVersion are set together, and svcVersion is the one that carries
                // the 11.
                key.SetValue("Version", "9.11.9600.19036");
                key.SetValue("svcVersion", "11.0.9600.19036");
            }
            Test_Db.Fresh();
            // IMPORTBOOKMARKS "0" keeps the full install from touching the import folder.
            onSetupMaint installer = Installer("EXCSUB", "0", "AUTOSTARTUP", "1", "IMPORTBOOKMARKS", "0");

            installer.Install(new Hashtable());

            c_UserSettings settings = new UserSettings_Manager().GetUserSettings();
            // PlayBrowserVersion "1" comes from the registry values written above, not from any
            // parameter.
            Assert.Equal(new[] { "0", "1", "1" }, new[] { settings.o_SubmitExceptions, settings.o_AutoStartUp, settings.o_PlayBrowserVersion });

            installer.Uninstall(new Hashtable());
            // Uninstall removes the whole PelroVel data folder, including the database that the
            // install just filled.
            Assert.False(Directory.Exists(Test_Db.PelroVelDir));
        }
    }
}
