/*
 * Browser name and path pair; both start as empty strings.
 */
using System;

namespace PelroVel_DAL
{
    public class c_Browser
    {
        public String o_BrowserName = "";
        public String o_BrowserPath = "";
    }
}
