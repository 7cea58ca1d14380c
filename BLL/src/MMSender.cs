/*
 * Posts the binary body of an MMS message over HTTP to a configured endpoint, optionally through a
 * proxy, and reports the outcome as text. SetMMSC and SetProxy overwrite the stored endpoint and
 * proxy, and Send reads them when it runs. Send asks the MMessage for its encoded bytes, posts
 * them, and returns "successful" on a 200 reply. Otherwise it returns a size message or its
 * progress log, with any exception message appended to the log.
 */
using System;
using System.Text;
using System.Net;
using System.Windows.Forms;
using System.IO;

namespace BLL
{
    public class MMSender
    {
        //the country mobile operator need to change
        private string sMmscUrl="http://mmsc.vnet.mobi";
        /// <summary>
        /// Send sets a proxy only when this string is non-empty. An empty string leaves the
        /// request's default proxy setting in place.
        /// </summary>
        private string sProxyUrl = "10.0.0.200:80";

        public MMSender()
        {

        }

        public void SetMMSC(string szUrl)
        {
            sMmscUrl = szUrl;
        }
        public void SetProxy(string szUrl)
        {
            sProxyUrl = szUrl;
        }

        public String Send(MMessage mm)
        {
            System.Text.StringBuilder sbRet = new System.Text.StringBuilder("");

            try
            {
                byte[] byContent = mm.MakeMMSContent();
                // The size limit is checked before any network work, and oversized content returns
                // a message instead of throwing.
                if (byContent.Length > 51200)
                {
                    return "The package is too large!";
                }

                

                sbRet.Append("Create url\r\n");
                WebRequest wbRq = WebRequest.Create(sMmscUrl);

                sbRet.Append("Create Ok\r\n");

                HttpWebRequest http = (HttpWebRequest)wbRq;

                // The headers are cleared first so that only the content type, accept and
                // keep-alive settings made below go out with the request.
                wbRq.Headers.Clear();

                if (sProxyUrl.Length > 0)
                {
                    wbRq.Proxy = new WebProxy(sProxyUrl);
                }


                sbRet.Append("proxy ok\r\n");

                wbRq.ContentType = "application/vnd.wap.mms-message";
                http.Accept = "application/vnd.wap.mms-message,text/plain,*/*";
                wbRq.Method = "POST";
                wbRq.Timeout = 15000;
                http.KeepAlive = false;
                http.ContentLength = byContent.Length;


                // ContentLength was already set to the full body length, so the whole array must
                // be written and the stream closed before GetResponse.
                Stream Output = wbRq.GetRequestStream();
                Output.Write(byContent, 0, byContent.Length);
                Output.Close();

                WebResponse wbResp = wbRq.GetResponse();
                HttpWebResponse httpResp = (HttpWebResponse)wbResp;
                // Only a 200 status replaces the progress log with "successful". Any other status
                // that does not throw falls through and returns the log unchanged.
                if (httpResp.StatusCode == HttpStatusCode.OK)
                {
                    StreamReader streamReader = new StreamReader(wbResp.GetResponseStream());
                    

                        // The reply body is read and discarded, so only the status code decides
                        // success.
                        streamReader.ReadToEnd();
                    
                    
                    streamReader.Close();
                    
                    sbRet = new StringBuilder("successful");

                }
                wbResp.Close();

            }
            catch(Exception ex)
            {                
                // Exceptions are reported through the returned text rather than rethrown. This
                // includes the one MakeMMSContent throws when no SMIL file was added, and
                // file-read failures.
                sbRet.Append(ex.Message);


            }

            return sbRet.ToString();
        }
    }
}
