/*
 * Opens a link either in a separate video player program or in a web browser. When p_OpenPopup is
 * "1", it starts PelroVel-Video.exe from the directory of the running assembly, passes the link id
 * as the only argument, and returns at once. Otherwise it looks up a browser path by name in the
 * current user's settings and starts that browser with the URL, or hands the URL to the shell.
 * Only the browser path then switches the window to small-screen mode.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Security;
using System.IO;
using System.Reflection;

namespace NS_PelroVel
{
    public class Browser_Manager
    {
        private static Process i_PlayerProcess;

        public static void Open_Link(String p_LinkUrl, int link_id, String p_OpenPopup, String p_BrowserName = "")
        {
            String o_BrowserPath = "";
          

            //If link is empty, just exit
            if (p_LinkUrl == "") { return; }

            if (p_OpenPopup == "1")
            {
                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.FileName = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\PelroVel-Video.exe";
                startInfo.Arguments = link_id.ToString();
           
                i_PlayerProcess = Process.Start(startInfo);


                return;
            }

            if(p_BrowserName != ""){
                // Every entry is checked, so if several browsers share the name, the last match's
                // path is used.
                foreach(PelroVel_DAL.c_Browser row in Model_Global.o_currUserSetting.o_browsers_arr){
                    if (row.o_BrowserName == p_BrowserName)
                    {
                        o_BrowserPath = row.o_BrowserPath;
                    }
                }
            }

            if (o_BrowserPath != "")
            {
                Process.Start(o_BrowserPath, p_LinkUrl);
            }
            else
            {
                // With no configured path, the URL itself is started, so the shell's default
                // handler for it chooses the program.
                Process.Start(p_LinkUrl);
            }
        
            NS_PelroVel.application_run_sequence.window_size_management.OpenWindowSmallScreen();

          
        }
    }
}
