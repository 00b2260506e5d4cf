/*
 * A keyword record with an id, a group and a name, all starting at zero or empty. In top-keyword
 * results the group field carries the view count.
 */
namespace PelroVel_DAL
{
    public class c_Keyword
    {
        public int keyword_id = 0;
        public int keyword_group = 0;
        public string keyword_name = "";

        public c_Keyword()
        {
        }
    }
}
