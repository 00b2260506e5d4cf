/*
 * Holds one keyword record: id, group, name and link_id, all starting at zero or empty.
 */
namespace PelroVel_DAL
{
    public class c_LinkKeyword
    {
        public int keyword_id = 0;
        public int keyword_group = 0;
        public string keyword_name = "";
        public int link_id = 0;


        public c_LinkKeyword()
        {
        }
    }
}
