/*
 * Tests the import of browser bookmark exports. Each test writes an HTML file with Export, runs
 * BookmarkImportManagement.Import_Bookmarks on it and checks the categories and links that reach
 * the database. The constructor gives every test a fresh database with its links removed, so the
 * lists read back hold only what the import added. One test also runs
 * BookmarkImport_Helper.Download_Default_Image to check how thumbnails are chosen for imported
 * links. Another checks that a file with no bookmarks is refused and adds nothing.
 */
using System;
using System.IO;
using System.Linq;
using PelroVel.Tests;
using PelroVel_DAL;
using PelroVel_Maintenance;
using Xunit;

namespace Maintenance.Tests
{
    /// <summary>
    /// The import of a browser's bookmarks export into the database.
    /// </summary>
    public class ImportTests
    {
        private readonly Link_Manager o_links = new Link_Manager();

        public ImportTests()
        {
            Test_Db.Fresh();
            // The installer seeds the "How It Works" link; these tests start with none.
            foreach (c_Link link in o_links.Get_AllLinksList())
                o_links.RemoveLink(link.o_id);
        }

        /// <summary>
        /// Every call writes to the same bookmarks.html in the test folder, overwriting any earlier
        /// export, and returns its path for Import_Bookmarks.
        /// </summary>
        private string Export(string p_text)
        {
            string path = Path.Combine(Test_Db.PelroVelDir, "bookmarks.html");
            File.WriteAllText(path, p_text);
            return path;
        }

        /// <summary>
        /// Turns a category's links into "text=href" strings in OldToNew order, so one assert
        /// checks names, addresses and import order together.
        /// </summary>
        private string[] Links(int p_category)
        {
            return o_links.GetLinksListByCategory(p_category, "OldToNew").Select(l => l.o_text + "=" + l.o_href).ToArray();
        }

        [Fact]
        public void Folders_become_categories_with_their_links_and_top_level_links_have_none()
        {
            // This export mixes the cases the importer must handle. There is a folder with a
            // nested subfolder, a DD note that is not a bookmark, an HR line, an encoded &amp; in
            // a title, a raw & in a query string, and a link outside any folder.
            string path = Export(@"<!DOCTYPE NETSCAPE-Bookmark-file-1>
<META HTTP-EQUIV=""Content-Type"" CONTENT=""text/html; charset=UTF-8"">
<TITLE>Bookmarks</TITLE>
<H1>Bookmarks</H1>
<DL><p>
    <DT><H3 FOLDED ADD_DATE=""1"">News</H3>
    <DL><p>
        <DT><A HREF=""http://news.example/?a=1&b=2"" ADD_DATE=""2"">News</A>
        <DT><H3>Sub</H3>
        <DL><p>
            <DT><A HREF=""http://sub.example/"">Deep</A>
        </DL><p>
        <DD>A note that is no bookmark
        <DT><A HREF=""http://mail.example/"">Shop &amp; Save</A>
    </DL><p>
    <HR>
    <DT><A HREF=""http://top.example/"">Top</A>
</DL><p>
");
            Assert.True(new BookmarkImportManagement().Import_Bookmarks(path));

            // Category 0 exists without any import, so it is filtered out to leave only the
            // imported folders.
            c_Category[] cats = new Category_Manager().Get_AllCategoriesList("OldToNew").Where(c => c.o_id != 0).ToArray();
            Assert.Equal(new[] { "News", "Sub" }, cats.Select(c => c.o_name));
            // Deep lives in the nested folder, so it must go only to Sub and not to News. The
            // title's &amp; must be decoded to & while the href keeps its raw &.
            Assert.Equal(new[] { "News=http://news.example/?a=1&b=2", "Shop & Save=http://mail.example/" }, Links(cats[0].o_id));
            Assert.Equal(new[] { "Deep=http://sub.example/" }, Links(cats[1].o_id));
            // A link outside every folder is stored under category 0.
            Assert.Equal(new[] { "Top=http://top.example/" }, Links(0));
        }

        [Fact]
        public void Imported_links_get_the_thumbnail_the_service_has_for_their_domain()
        {
            // The web services' stand-in holds a thumbnail for thumbs.example only.
            string thumbs = Path.Combine(Environment.GetEnvironmentVariable("WEB_SERVICES_DATA"), "DOMAIN_LINK");
            Directory.CreateDirectory(thumbs);
            File.WriteAllBytes(Path.Combine(thumbs, "thumbs.example.png"), new byte[] { 1, 2, 3 });
            // The Import/imgs folder must exist before the import, because the downloaded
            // thumbnail is saved there.
            Directory.CreateDirectory(Path.Combine(Test_Db.PelroVelDir, "Import", "imgs"));
            new BookmarkImportManagement().Import_Bookmarks(Export("<DL><p>\n<DT><A HREF=\"http://thumbs.example/a\">A</A>\n<DT><A HREF=\"http://thumbs.example/b\">B</A>\n<DT><A HREF=\"http://none.example/\">C</A>\n</DL><p>\n"));
            // A link with an image of its own keeps it.
            c_Link own = o_links.GetLinksListByCategory(0, "OldToNew")[1];
            own.o_img = "own.png";
            o_links.UpdateLink(own);

            new NS_PelroVel.BookmarkImport_Helper().Download_Default_Image(null);

            string[] imgs = o_links.GetLinksListByCategory(0, "OldToNew").Select(l => l.o_img).ToArray();
            // A's image must be the service's bytes 1, 2, 3. B keeps own.png. C, whose domain has
            // no thumbnail, gets Fav-LinksDefault.png.
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Path.Combine(Test_Db.PelroVelDir, "Import", "imgs", imgs[0])));
            Assert.Equal(new[] { "own.png", "Fav-LinksDefault.png" }, imgs.Skip(1));
        }

        [Fact]
        public void A_file_that_is_no_bookmarks_export_is_reported_as_failed()
        {
            // Text without a bookmark list must make Import_Bookmarks return false, and no links
            // may be stored.
            Assert.False(new BookmarkImportManagement().Import_Bookmarks(Export("just some text\nand no bookmarks\n")));
            Assert.Empty(o_links.Get_AllLinksList());
        }
    }
}
