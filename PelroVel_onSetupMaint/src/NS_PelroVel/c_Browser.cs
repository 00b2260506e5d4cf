/*
 * Pairs a browser's display name with its executable path.
 */
namespace NS_PelroVel
{
    public class c_Browser
    {
        public string o_BrowserName = "";
        public string o_BrowserPath = "";
    }
}
