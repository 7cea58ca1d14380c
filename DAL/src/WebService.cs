/*
 * Static HTTP client for the card service. Form-encoded operation queries and multipart card
 * uploads both go through Post, which sends the bytes with WebClient and decodes the reply as
 * UTF-8. Pictures are fetched by GET and turned into Images. Every URL is built from the static
 * ServiceUrl, so changing it redirects all later requests.
 */
using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text;

namespace DAL
{
    /// <summary>
    /// The card service over HTTP; the wire formats are those of shared/PROTOCOL.md.
    /// </summary>
    public class WebService
    {
        //the service's address, set by the caller; its pictures are served at ServiceUrl + "pic"
        public static string ServiceUrl = "http://localhost:8080/";

        public static string Operation(string query)
        {
            // The query is sent as given, so callers must already have URL-encoded its values, for
            // instance with UrlEncode; nothing here escapes them.
            return Post(ServiceUrl, "application/x-www-form-urlencoded", Encoding.UTF8.GetBytes(query));
        }

        public static string UrlEncode(string s)
        {
            return WebUtility.UrlEncode(s);
        }

        public static string EncodeBase64(string s)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(s));
        }

        public static string DecodeBase64(string s)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(s));
        }

        public static Image ReadUrlPic(string url)
        {
            using (WebClient client = new WebClient())
            {
                // The whole response is read into memory before decoding. The MemoryStream is left
                // open, which GDI+ needs for as long as the Image lives. An unreachable URL, or a
                // body that is not a picture, throws.
                return Image.FromStream(new MemoryStream(client.DownloadData(url)));
            }
        }

        public static Image ReadPic(string query)
        {
            return ReadUrlPic(ServiceUrl + "pic?" + query);
        }

        //uploads the card's fields and its head picture as multipart/form-data; "1" when saved
        public static string PostTemplete(Model.Card card, string headFile)
        {
            // A fresh random boundary for each upload makes a clash with field text or picture
            // bytes unlikely.
            string boundary = "----" + Guid.NewGuid().ToString("N");
            string[] fields = {
                "name", card.name, "mobileno", card.mobileno, "duty", card.duty, "telephone", card.telephone,
                "email", card.email, "fax", card.fax, "company", card.company, "dept", card.dept,
                "website", card.website, "companyadress", card.companyadress, "remark", card.remark,
                "postcode", card.postcode, "backimg", card.backimg, "styleindex", card.styleindex, "cardid", card.cardid };
            StringBuilder head = new StringBuilder();
            // fields holds name/value pairs flat, so i steps by 2: fields[0] is "name" and
            // fields[1] is card.name.
            for (int i = 0; i < fields.Length; i += 2)
            {
                head.Append("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + fields[i] + "\"\r\n\r\n" + fields[i + 1] + "\r\n");
            }
            // The picture part is declared image/png whatever the file holds. Its raw bytes follow
            // this header, not as text.
            head.Append("--" + boundary + "\r\nContent-Disposition: form-data; name=\"head\"; filename=\"" + Path.GetFileName(headFile) + "\"\r\nContent-Type: image/png\r\n\r\n");

            MemoryStream body = new MemoryStream();
            byte[] part = Encoding.UTF8.GetBytes(head.ToString());
            body.Write(part, 0, part.Length);
            part = File.ReadAllBytes(headFile);
            body.Write(part, 0, part.Length);
            // The leading CRLF ends the picture bytes, and the trailing "--" marks the last part.
            part = Encoding.UTF8.GetBytes("\r\n--" + boundary + "--\r\n");
            body.Write(part, 0, part.Length);
            return Post(ServiceUrl + "upload", "multipart/form-data; boundary=" + boundary, body.ToArray());
        }

        private static string Post(string url, string contentType, byte[] data)
        {
            using (WebClient client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = contentType;
                // A non-success HTTP status makes UploadData throw a WebException instead of
                // returning a reply.
                return Encoding.UTF8.GetString(client.UploadData(url, "POST", data));
            }
        }
    }
}
