using System;
using System.Linq;
using PelroVel_DAL;
using Xunit;

namespace PelroVel.Tests
{
    public class LinkTests
    {
        public LinkTests() { Test_Db.Fresh(); }

        private static c_Link NewLink(string p_text, int p_category = 0)
        {
            return new c_Link { o_href = "http://" + p_text + ".example/", o_text = p_text, o_category = p_category, o_archived = "0", o_dateCreated = DateTime.Now };
        }

        [Fact]
        public void Links_are_added_updated_found_and_removed()
        {
            Link_Manager manager = new Link_Manager();
            int id = manager.AddNewLink(NewLink("Alpha", 5));
            Assert.True(id > 0);

            c_Link link = manager.GetLinkByID(id);
            Assert.Equal("Alpha", link.o_text);
            link.o_text = "Beta";
            manager.UpdateLink(link);
            Assert.Equal("Beta", manager.GetLinkByID(id).o_text);

            Assert.Contains(manager.GetLinksListByCategory(5, "NewToOld"), l => l.o_id == id);
            Assert.Contains(manager.GetLinksListBySearchString("bet", "NewToOld"), l => l.o_id == id);

            manager.RemoveLink(id);
            Assert.Equal(0, manager.GetLinkByID(id).o_id);
        }
    }
}
