/*
 * Sends exception text to a remote web page and hands back the page's reply as a string.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Net;
using System.IO;

namespace NS_PelroVel
{
    public class SyncManager
    {
        private string host_name = "bookmark-service.example";
        public SyncManager()
        {
            

        }



        /// <summary>
        /// Sends p_exception as the URL-encoded EXC query value of an HTTP GET and returns the
        /// response body as text. Any failure, from building the request to reading the reply, is
        /// swallowed and yields an empty string, so callers cannot tell a failed send from an empty
        /// reply.
        /// </summary>
        public string SubmitException(string p_exception)
        {
            string returnValue = "";
            try
            {
                string requestString = "http://" + host_name + "/Acct/Interface/Exception.aspx?EXC="
                    + System.Web.HttpUtility.UrlEncode(p_exception);
                WebRequest wr = WebRequest.Create(requestString);
                //send request
                WebResponse ws = wr.GetResponse();
                //grab response
                Stream ers = ws.GetResponseStream();
                StreamReader wsr = new StreamReader(ers);
                // creat string from stream
                returnValue = wsr.ReadToEnd();
                wsr.Close();

            }
            catch (Exception)
            {
            }
            return returnValue;
        }


    }
}
