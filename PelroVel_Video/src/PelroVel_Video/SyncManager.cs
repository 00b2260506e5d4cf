/*
 * Sends an HTTP GET to a remote interface, carrying one URL-encoded query value, and returns the
 * response body as text. Every exception is dropped, so a failure returns an empty string, just
 * like an empty reply does, and callers cannot tell the two apart. TestConnection sends p_GUID,
 * and SubmitException sends the exception text.
 */
using System;
using System.Web;
using System.Net;

namespace PelroVel_Video
{
    public class SyncManager
    {
        public SyncManager()
        {


        }
  
        /// <summary>
        /// Test connection to server.
        /// </summary>
        public string TestConnection(string p_GUID)
        {
            string output = "";
            try
            {
                // UrlEncode keeps characters such as & or spaces in the value from breaking the
                // query string.
                string url = "http://sync-service.example/Acct/Interface/Interface.aspx?GUID=" + HttpUtility.UrlEncode(p_GUID);
                WebRequest requestObjGet = WebRequest.Create(url);

                WebResponse responseObjGet = requestObjGet.GetResponse();
                System.IO.Stream stream1 = responseObjGet.GetResponseStream();
                System.IO.StreamReader sr = new System.IO.StreamReader(stream1);
                output = sr.ReadToEnd();
                sr.Close();

            }
            catch (Exception )
            {
            }


            return output;
        }

        public string SubmitException(string p_exception)
        {
            string output = "";
            try
            {
                // Long exception text goes into the URL as it is, so its length is bound only by
                // what the request and server accept.
                string url = "http://sync-service.example/Acct/Interface/Exception.aspx?EXC=" + HttpUtility.UrlEncode(p_exception);
                WebRequest requestObjGet = WebRequest.Create(url);

                WebResponse responseObjGet = requestObjGet.GetResponse();
                System.IO.Stream stream1 = responseObjGet.GetResponseStream();
                System.IO.StreamReader sr = new System.IO.StreamReader(stream1);
                output = sr.ReadToEnd();
                sr.Close();

            }
            catch (Exception)
            {
            }


            return output;
        }
    }
}
