/*
 * Tests the data layer's managers against a database that the installer's setup has just created.
 * They cover links, link order and expiry, keywords, categories and profiles, slides and slide
 * pages, user settings, and image resizing. The constructor runs Test_Db.Fresh and removes the
 * seeded links, and xUnit creates a new instance per test, so each test starts from the same
 * near-empty state. AddLink stores a link with fixed defaults and returns its id. Ids turns any
 * list of links into ids so that order can be compared.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using PelroVel_DAL;
using Xunit;

namespace PelroVel.Tests
{
    /// <summary>
    /// The data layer's jobs, each on a database that the installer's own step has just made.
    /// </summary>
    public class DataLayerTests
    {
        private Link_Manager o_links = new Link_Manager();

        public DataLayerTests()
        {
            Test_Db.Fresh();
            // The installer seeds the "How It Works" link; these tests start with none.
            foreach (c_Link link in o_links.Get_AllLinksList())
                o_links.RemoveLink(link.o_id);
        }

        /// <summary>
        /// Without an expiry the link gets 1900-01-01, which the expiry test shows is left
        /// unarchived. The href is built from the text, so each text gives its own address.
        /// </summary>
        private int AddLink(string p_text, int p_category = 0, double p_value = 0, DateTime? p_expires = null)
        {
            return o_links.AddNewLink(new c_Link
            {
                o_href = "http://" + p_text + ".example/", o_text = p_text, o_category = p_category, o_value = p_value,
                o_archived = "0", o_dateCreated = DateTime.Now, o_dateExipred = p_expires ?? new DateTime(1900, 1, 1)
            });
        }

        private static int[] Ids(IEnumerable<c_Link> p_links)
        {
            return p_links.Select(l => l.o_id).ToArray();
        }

        [Fact]
        public void Links_are_added_updated_found_and_removed()
        {
            int id = AddLink("Alpha", 5, 12.5);
            int other = AddLink("Gamma", 6, 40);
            Assert.True(id > 0);

            c_Link link = o_links.GetLinkByID(id);
            Assert.Equal(12.5, link.o_value);
            link.o_text = "Beta";
            o_links.UpdateLink(link);
            Assert.Equal("Beta", o_links.GetLinkByID(id).o_text);

            Assert.Equal(new[] { id }, Ids(o_links.GetLinksListByCategory(5, "NewToOld")));
            // The lower-case search "BET" finds "Beta", so the text search ignores case.
            Assert.Equal(new[] { id }, Ids(o_links.GetLinksListBySearchString("BET", "NewToOld")));
            // The range applies to o_value: Alpha's 12.5 falls outside 20 to 50 and Gamma's 40
            // falls inside.
            Assert.Equal(new[] { other }, Ids(o_links.GetLinksListByRange(20, 50, "NewToOld")));
            // Beta matches the search string but its value of 12.5 is outside the range, so the
            // result is empty: both conditions must hold.
            Assert.Empty(o_links.GetLinksListByRangeSS("beta", 20, 50, "NewToOld"));

            Keyword_Management keywords = new Keyword_Management();
            int keyword = keywords.AddNewKeyword(new c_Keyword { keyword_name = "news" });
            keywords.AddNewLinkKeyword(new c_LinkKeyword { keyword_id = keyword, link_id = other });
            Assert.Equal(new[] { other }, Ids(o_links.GetAllLinksByKeyword(keyword)));

            o_links.RemoveLink(id);
            // A removed id gives back a link whose o_id is 0, not null.
            Assert.Equal(0, o_links.GetLinkByID(id).o_id);
        }

        [Fact]
        public void Link_order_is_changed_and_cleaned_up()
        {
            int first = AddLink("one"), second = AddLink("two"), third = AddLink("three");
            o_links.CleanupLinkOrder();
            // After cleanup, the three new links are ordered 1, 2, 3 in the order they were added.
            Assert.Equal(new[] { first, second, third }, Ids(o_links.GetLinksList("CustomOrder", "0")));

            c_Link moved = o_links.GetLinkByID(third);
            moved.o_order = 1;
            // Giving the third link the first link's order of 1 and dropping it there moves it to
            // the front. After cleanup the orders are renumbered 1, 2, 3.
            o_links.UpdateLinkOrder(moved, o_links.GetLinkByID(first));
            o_links.CleanupLinkOrder();
            Assert.Equal(new[] { third, first, second }, Ids(o_links.GetLinksList("CustomOrder", "0")));
            Assert.Equal(new[] { 1, 2, 3 }, o_links.GetLinksList("CustomOrder", "0").Select(l => l.o_order));

            // Now that orders no longer follow ids, a link dropped on the last one takes its place.
            moved.o_order = 3;
            // The order is now third 1, first 2, second 3. The moved link takes order 3 from
            // second, which is pushed to 4. With no cleanup, first keeps 2, so the orders read 2,
            // 3, 4.
            o_links.UpdateLinkOrder(moved, o_links.GetLinkByID(second));
            Assert.Equal(new[] { first, third, second }, Ids(o_links.GetLinksList("CustomOrder", "0")));
            Assert.Equal(new[] { 2, 3, 4 }, o_links.GetLinksList("CustomOrder", "0").Select(l => l.o_order));
        }

        [Fact]
        public void Expired_links_are_archived_and_links_with_no_expiry_stay()
        {
            int expired = AddLink("old", 0, 0, DateTime.Now.AddDays(-1));
            int later = AddLink("later", 0, 0, DateTime.Now.AddDays(1));
            int never = AddLink("never");

            // Only the link that expired yesterday moves to the archived list "-1". The link due
            // tomorrow and the one with the 1900 date stay in "0".
            o_links.ArchiveExpiredLinks();

            Assert.Equal(new[] { later, never }, Ids(o_links.GetLinksList("OldToNew", "0")));
            Assert.Equal(new[] { expired }, Ids(o_links.GetLinksList("OldToNew", "-1")));
        }

        [Fact]
        public void Keywords_of_links_and_slides_are_kept_once_per_name()
        {
            Keyword_Management keywords = new Keyword_Management();
            int id = keywords.AddNewKeyword(new c_Keyword { keyword_name = "Travel" });
            // Adding "travel" returns the id of "Travel", so keyword names are matched without
            // regard to case and kept only once.
            Assert.Equal(id, keywords.AddNewKeyword(new c_Keyword { keyword_name = "travel" }));
            int link = AddLink("trip");

            keywords.AddNewLinkKeyword(new c_LinkKeyword { keyword_id = id, link_id = link });
            // Slide id 7 is not stored as a slide; the keyword link is kept and read back anyway.
            keywords.AddNewSlideKeyword(new c_SlideKeyword { keyword_id = id, slide_id = 7 });
            keywords.incViewNum(id);

            Assert.Equal("Travel", keywords.getLinkKeywords(link).Single().keyword_name);
            Assert.Equal(7, keywords.getSlideKeywords(7).Single().slide_id);
            // One call to incViewNum shows up as a keyword_group of 1 in the top-keyword results.
            Assert.Equal(1, keywords.getTopKeywords().Single().keyword_group);
            // The search matches part of a name: "rav" finds "Travel".
            Assert.Equal(id, keywords.getSearchKeywords("rav").Single().keyword_id);

            keywords.RemoveLinkKeyword(id, link);
            Assert.Empty(keywords.getLinkKeywords(link));
        }

        [Fact]
        public void Categories_and_profiles_are_kept_in_order()
        {
            Profile_Management profiles = new Profile_Management();
            int profile = profiles.AddNewProfile(new c_Profile { o_Profile_Name = "Work" });
            Assert.Equal(new[] { "All", "Work" }, profiles.GetProfilesList("NewToOld").Select(p => p.o_Profile_Name));
            profiles.UpdateProfile(new c_Profile { o_Profile_ID = profile, o_Profile_Name = "Home" });
            Assert.Equal("Home", profiles.GetProfileByID(profile).o_Profile_Name);
            profiles.RemoveProfile(profile);
            // A removed profile is read back with ID 0 rather than null.
            Assert.Equal(0, profiles.GetProfileByID(profile).o_Profile_ID);

            Category_Manager categories = new Category_Manager();
            int a = categories.AddNewCategory(new c_Category { o_name = "A", o_order = 1, o_profile_id = profile });
            int b = categories.AddNewCategory(new c_Category { o_name = "B", o_order = 2 });
            int c = categories.AddNewCategory(new c_Category { o_name = "C", o_order = 3 });

            c_Category moved = categories.GetCategoryByID(c);
            moved.o_order = 1;
            // C is given A's order of 1 and dropped on A. After cleanup the list reads 0, C, A, B,
            // with category 0 fixed at order 0 ahead of the numbered ones.
            categories.UpdateCategoryOrder(moved, categories.GetCategoryByID(a));
            categories.CleanupCategoriesOrder();
            List<c_Category> list = categories.GetCategoriesList("CustomOrder", "0");
            Assert.Equal(new[] { 0, c, a, b }, list.Select(x => x.o_id));
            Assert.Equal(new[] { 0, 1, 2, 3 }, list.Select(x => x.o_order));
            // Only A belongs to the new profile, yet category 0 also appears in that profile's
            // list.
            Assert.Equal(new[] { 0, a }, categories.GetCategoriesList("NewToOld", profile.ToString()).Select(x => x.o_id));

            moved.o_rank = 4;
            // With its rank set to 4 and then raised by one, C becomes the most visited category.
            categories.CategoryRankPlusOne(moved);
            Assert.Equal(c, categories.Get_Top20_CategoriesList("TopVisited", "0").First().o_id);

            categories.RemoveCategory(b);
            Assert.Equal(new[] { 0, c, a }, categories.Get_AllCategoriesList("NewToOld").Select(x => x.o_id));
        }

        [Fact]
        public void Slides_and_their_pages_move_to_the_next_page_together()
        {
            Slide_Management slides = new Slide_Management();
            SlidePage_Management pages = new SlidePage_Management();
            c_Slide slide = new c_Slide { o_img = "a.png", o_page = 1, o_X = 10.5, o_Y = 20 };
            int id = slides.AddNewSlide(slide);
            Assert.Equal(id, slide.o_id);
            pages.AddNewSlidePage(new c_SlidePage { o_pageID = 1, o_href = "p1" });

            // Both managers must be shifted, one for the slides and one for the pages. This moves
            // page 1 to page 2 with the slide's fractional X and the page's href kept.
            slides.ShiftSlidesPageToNextPage();
            pages.ShiftSlidesPageToNextPage();

            Assert.Equal(2, slides.Get_SlidePagesNum());
            Assert.Equal(10.5, slides.Get_SlidesList_ForPage(2, "NewToOld").Single().o_X);
            c_SlidePage page = pages.GetSlidePageBy_PageID(2);
            Assert.Equal("p1", page.o_href);

            page.o_href = "p2";
            pages.UpdateSlidePage(page);
            Assert.Equal("p2", pages.GetSlidePageBy_PageID(2).o_href);

            slide.o_text = "moved";
            slides.UpdateSlide(slide);
            Keyword_Management keywords = new Keyword_Management();
            int keyword = keywords.AddNewKeyword(new c_Keyword { keyword_name = "slides" });
            keywords.AddNewSlideKeyword(new c_SlideKeyword { keyword_id = keyword, slide_id = id });
            Assert.Equal("moved", slides.Get_SlidesList_ForKeyword(keyword, "NewToOld").Single().o_text);
        }

        [Fact]
        public void Settings_are_saved_and_read_back()
        {
            UserSettings_Manager manager = new UserSettings_Manager();
            c_UserSettings settings = manager.GetUserSettings();
            // "Q+A" is the key combination that the fresh database is seeded with.
            Assert.Equal("Q+A", settings.o_KeysCombination);

            settings.o_Order = "TopVisited";
            settings.o_CurrentProfile = 3;
            // Order and CurrentProfile are saved together and read back by a new call. This covers
            // one string column and the single integer column.
            manager.SaveUserSettings(settings);

            c_UserSettings read = manager.GetUserSettings();
            Assert.Equal("TopVisited", read.o_Order);
            Assert.Equal(3, read.o_CurrentProfile);

            File.Delete(Path.Combine(Test_Db.PelroVelDir, "data", "pelrovel.sdf"));
            // With the database file deleted, Open throws inside SaveUserSettings, which then
            // reports false.
            Assert.False(manager.SaveUserSettings(read));
        }

        [Fact]
        public void An_image_is_resized_and_cropped_in_place()
        {
            string path = Path.Combine(Test_Db.PelroVelDir, "imgs", "shot.png");
            using (Bitmap bitmap = new Bitmap(100, 50))
            {
                // The red pixel sits at (60,30). Doubling the size to 200x100 moves it to about
                // (120,60). Cropping a 40x20 area from (110,50) places it near (10,10), so (11,11)
                // must still be mostly red.
                bitmap.SetPixel(60, 30, Color.Red);
                bitmap.Save(path, ImageFormat.Png);
            }
            Image_Resize_Manager manager = new Image_Resize_Manager();

            Assert.True(manager.Resize_Image(path, 200, 100, ImageFormat.Png));
            Assert.True(manager.Crop_Image(path, 40, 20, ImageFormat.Png, 110, 50));

            // The file is read into memory first, so the Bitmap does not hold a lock on the file.
            using (Bitmap result = new Bitmap(new MemoryStream(File.ReadAllBytes(path))))
            {
                Assert.Equal(new Size(40, 20), result.Size);
                Assert.True(result.GetPixel(11, 11).R > 100);
            }
            // A missing file makes Resize_Image return false instead of throwing.
            Assert.False(manager.Resize_Image(path + ".missing", 10, 10, ImageFormat.Png));
        }
    }
}
