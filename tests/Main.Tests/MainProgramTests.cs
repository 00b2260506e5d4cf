/*
 * Tests main-program logic that runs without its windows: page counts, the analytics timeline and
 * most-used report, string encryption with a password, and moving, ranking and removing a slide.
 * The extern alias main refers to the main program's assembly, and its classes are brought in
 * through using aliases. The constructor calls Test_Db.Fresh, and xUnit creates a new instance for
 * every test, so each test starts on a freshly made database.
 */
extern alias main;
using System;
using System.IO;
using System.Linq;
using PelroVel.Tests;
using PelroVel_DAL;
using Xunit;
using Analytics_Manager = main::NS_PelroVel.Analytics_Manager;
using EncryptionManager = main::NS_PelroVel.EncryptionManager;
using ObjectsOnScreen_Manager = main::NS_PelroVel.ObjectsOnScreen_Manager;

namespace Main.Tests
{
    /// <summary>
    /// What the main program's jobs compute outside its windows. Classes that touch Model_Global
    /// need WPF, which Mono does not have.
    /// </summary>
    public class MainProgramTests
    {
        public MainProgramTests()
        {
            Test_Db.Fresh();
        }

        [Fact]
        public void Pages_count_a_partly_filled_last_page_and_never_fall_below_one()
        {
            ObjectsOnScreen_Manager screen = new ObjectsOnScreen_Manager();
            // With 4 and 3 as the last arguments, 25 items give 3 pages and 24 give 2, as a count
            // of 12 per page rounded up would. Zero items still give 1 page.
            Assert.Equal(3, screen.GetNumberOfPages(25, 4, 3));
            Assert.Equal(2, screen.GetNumberOfPages(24, 4, 3));
            Assert.Equal(1, screen.GetNumberOfPages(0, 4, 3));
        }

        [Fact]
        public void The_timeline_holds_the_links_opened_in_the_last_24_hours()
        {
            Analytics_Manager analytics = new Analytics_Manager(DateTime.Now);
            analytics.AddNewAnalyticsRecord(new c_Analytics { o_clickType = ClickType.Link, o_visitTime = DateTime.Now.AddHours(-25), o_Link_ID = 4 });
            // The first record is 25 hours old and falls outside the window. The second is 5
            // minutes old and falls inside it, so Single expects exactly that one back, with its
            // link, category and click type unchanged.
            analytics.AddNewAnalyticsRecord(new c_Analytics { o_clickType = ClickType.Link, o_visitTime = DateTime.Now.AddMinutes(-5), o_Link_ID = 7, o_Category_ID = 2 });

            c_Analytics visit = new Analytics_Manager(DateTime.Now).links_usage_for_last_24_hours().Single();
            Assert.Equal(7, visit.o_Link_ID);
            Assert.Equal(2, visit.o_Category_ID);
            Assert.Equal(ClickType.Link, visit.o_clickType);
            // The records are kept in an XML file in the data folder, named from the current month
            // and year.
            Assert.True(File.Exists(Path.Combine(Test_Db.PelroVelDir, "data", "ANALYTICS_" + DateTime.Now.Month + "_" + DateTime.Now.Year + ".xml")));
        }

        [Fact]
        public void The_most_used_links_report_holds_the_20_most_opened()
        {
            Link_Manager links = new Link_Manager();
            // The ranks run from 101 to 121, so l21 ranks highest and l1 lowest. The report must
            // hold 20 of the 21 links, highest rank first, and leave l1 out.
            for (int i = 1; i <= 21; i++)
                links.AddNewLink(new c_Link { o_href = "http://l" + i + ".example/", o_text = "l" + i, o_rank = 100 + i });

            var top = new Analytics_Manager(DateTime.Now).top_20_most_used_links();

            Assert.Equal(20, top.Count);
            Assert.Equal("l21", top[0].o_text);
            Assert.DoesNotContain(top, l => l.o_text == "l1");
        }

        [Fact]
        public void Sync_credentials_are_encrypted_with_the_password()
        {
            string sent = EncryptionManager.EncryptString("user@example", "secret");

            Assert.NotEqual("user@example", sent);
            Assert.Equal("user@example", EncryptionManager.DecryptString(sent, "secret"));
            // A wrong password must not give back the plain text, and input that is not Base64
            // must make DecryptString return null rather than throw.
            Assert.NotEqual("user@example", EncryptionManager.DecryptString(sent, "other"));
            Assert.Null(EncryptionManager.DecryptString("not base64", "secret"));
        }

        [Fact]
        public void A_moved_slide_keeps_its_place_and_the_1903_sync_marker_and_is_removed()
        {
            Slide_Management slides = new Slide_Management();
            c_Slide slide = new c_Slide { o_img = "s.png", o_page = 1, o_X = 20, o_Y = 40, o_rank = 3 };
            slides.AddNewSlide(slide);

            // The position, sync date and rank are changed in memory and then stored through
            // UpdateSlidePosition and SlideRankPlusOne. Reading the slide back checks that the
            // fractional X of 120.5 and the 1903 date survive, and that the rank went from 3 to 4.
            slide.o_X = 120.5;
            slide.o_Y = 80;
            slide.o_dateSynced = new DateTime(1903, 1, 1);
            slides.UpdateSlidePosition(slide);
            slides.SlideRankPlusOne(slide);

            c_Slide stored = slides.Get_SlidesList_ForPage(1, "NewToOld").Single();
            Assert.Equal(120.5, stored.o_X);
            Assert.Equal(80, stored.o_Y);
            Assert.Equal(1903, stored.o_dateSynced.Year);
            Assert.Equal(4, stored.o_rank);

            // Removing by o_id must leave page 1 empty, which shows AddNewSlide wrote the new id
            // back into the object.
            slides.RemoveSlide(slide.o_id);
            Assert.Empty(slides.Get_SlidesList_ForPage(1, "NewToOld"));
        }
    }
}
