// Stand-in for the card service and for a carrier's MMSC, which can't be had here: an HttpListener
// on 127.0.0.1 that answers every op of shared/PROTOCOL.md from its own state, kept in memory.
// Start: mono CardService.exe <port> [latest client version]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

namespace CardService
{
    public class Service
    {
        const int PageSize = 5;
        static readonly Encoding Latin1 = Encoding.GetEncoding(28591);

        class Account
        {
            public string Mobile, Password, Uuid, CardId;
            public string Info = "", HeadFileId = "", BackImg = "1", StyleIndex = "1";
            public int Version;
            public List<Backup> Backups = new List<Backup>();
        }

        class Delivery
        {
            public Account From;
            public string To, ToName;
            public DateTime Time;
            public bool HasRead, HasReply, Deleted;
        }

        class Backup
        {
            public DateTime Time;
            public string[] Contacts;
        }

        public class Mms
        {
            public List<string> To = new List<string>();
            public byte[] Data;
        }

        public string LatestVersion = "2.0";
        public readonly List<Mms> MmsReceived = new List<Mms>();
        readonly string prefix;
        readonly HttpListener listener = new HttpListener();
        readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();
        readonly Dictionary<string, byte[]> pictures = new Dictionary<string, byte[]>();
        readonly List<Delivery> deliveries = new List<Delivery>();
        //cards held, by the holder's number: owner's number -> version saved, -1 while new (received, not saved)
        readonly Dictionary<string, Dictionary<string, int>> held = new Dictionary<string, Dictionary<string, int>>();
        readonly Random random = new Random();
        int lastCardId = 1000;

        public Service(int port)
        {
            prefix = "http://127.0.0.1:" + port + "/";
        }

        public string Url { get { return prefix; } }

        public static void Main(string[] args)
        {
            Service service = new Service(Convert.ToInt32(args[0]));
            if (args.Length > 1)
                service.LatestVersion = args[1];
            service.Start();
            Console.WriteLine("Card service stand-in at " + service.Url + ", MMSC at " + service.Url + "mmsc");
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            listener.Prefixes.Add(prefix);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        //the password the stand-in "texted" to this number
        public string PasswordOf(string mobile)
        {
            lock (this)
                return accounts[mobile].Password;
        }

        void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                try { Handle(context); }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                    context.Response.StatusCode = 500;
                    context.Response.Close();
                }
            }
        }

        void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            MemoryStream input = new MemoryStream();
            request.InputStream.CopyTo(input);
            byte[] body = input.ToArray();
            string type = request.ContentType ?? "";
            byte[] reply;
            lock (this)
            {
                if (type.StartsWith("application/vnd.wap.mms-message"))
                    reply = Utf8(ReceiveMms(body));
                else if (request.HttpMethod == "GET" && request.Url.AbsolutePath.EndsWith("/pic"))
                    pictures.TryGetValue(request.QueryString["fileId"] ?? "", out reply);
                else if (type.StartsWith("multipart/form-data"))
                    reply = Utf8(SaveCard(ParseMultipart(body, type.Substring(type.IndexOf("boundary=") + 9))));
                else
                    reply = Utf8(Operation(ParseForm(Encoding.UTF8.GetString(body))));
            }
            if (reply == null)
                context.Response.StatusCode = 404;
            else
                context.Response.OutputStream.Write(reply, 0, reply.Length);
            context.Response.Close();
        }

        string Operation(Dictionary<string, string> f)
        {
            string op = Field(f, "op"), mobile = Field(f, "mobileno"), cardinfo = Field(f, "cardinfo");
            Account me;
            accounts.TryGetValue(mobile, out me);
            switch (op)
            {
                case "checkuser2":
                    if (!(mobile.StartsWith("1") && mobile.Trim().Length == 11))
                        return "-1:" + mobile + " is not a mobile number";
                    if (me == null)
                    {
                        me = new Account { Mobile = mobile, Password = random.Next(1000000).ToString("000000"), CardId = (++lastCardId).ToString() };
                        accounts[mobile] = me;
                    }
                    Console.WriteLine("SMS to " + mobile + ": " + me.Password);
                    return "1";
                case "checkuser":
                    if (me == null)
                        return "0";
                    me.Uuid = Guid.NewGuid().ToString("N");
                    return "-1:" + me.Uuid;
                case "uuidlogon":
                    Account bound = accounts.Values.FirstOrDefault(a => a.Uuid != null && a.Uuid == Field(f, "id"));
                    return bound != null && bound.Password == Field(f, "psw") ? bound.Mobile : "nologin";
                case "changepsw":
                    if (me == null || me.Password != cardinfo)
                        return "0";
                    me.Password = Field(f, "psw");
                    return "1";
                case "feedback":
                    Console.WriteLine("Feedback: " + Decode64(cardinfo));
                    return "1";
            }
            if (me == null || me.Password != Field(f, "psw"))
                return "nologin";
            string id = Field(f, "id");
            switch (op)
            {
                case "logon":
                    return Older(cardinfo, LatestVersion) ? "-10:" + prefix + "setup/client" + LatestVersion + ".cab" : "1";
                case "getmycard2":
                    Account owner = id == "" ? me : accounts.Values.First(a => a.CardId == id);
                    foreach (Delivery d in Inbox(me).Where(d => d.From == owner))
                        d.HasRead = true;
                    return "1:$" + owner.Info + "$" + HeadUrl(owner) + "§" + owner.BackImg + "§§" + owner.StyleIndex + "§§" + owner.CardId + "§";
                case "upload2":
                    string dest = Field(f, "destcard");
                    Delivery sent = new Delivery { From = me, To = dest.Substring(dest.LastIndexOf(':') + 1), ToName = dest.Substring(0, dest.LastIndexOf(':')), Time = DateTime.Now };
                    foreach (Delivery d in Inbox(me).Where(d => d.From.Mobile == sent.To))
                        d.HasReply = true;
                    deliveries.Add(sent);
                    if (!HeldBy(sent.To).ContainsKey(me.Mobile))
                        HeldBy(sent.To)[me.Mobile] = -1;
                    return "1";
                case "errorupload":
                    Console.WriteLine("Error report from " + mobile + " (" + Field(f, "destcard") + "): " + Field(f, "debug"));
                    return "1";
                case "myreceivebox":
                    return Page(Inbox(me), Field(f, "offset"), d => new[] { d.From.CardId, d.From.BackImg, d.From.StyleIndex, "", d.HasRead.ToString(), d.HasReply.ToString(), "", Name(d.From), d.From.Mobile, HeadUrl(d.From) });
                case "mysendbox":
                    return Page(deliveries.Where(d => d.From == me).Reverse().ToList(), Field(f, "offset"), d => new[] { me.CardId, me.BackImg, me.StyleIndex, "", d.HasRead.ToString(), "", "", "", d.Time.ToString("yyyy-MM-dd HH:mm:ss"), d.ToName, d.To });
                case "delreceivebox":
                    List<Delivery> gone = Inbox(me).Where(d => d.From.CardId == id).ToList();
                    gone.ForEach(d => d.Deleted = true);
                    return gone.Count > 0 ? "1" : "0";
                case "download2":
                    return Held(me, v => v >= 0) + "|" + Held(me, v => v == -1);
                case "save2":
                    string holding = Field(f, "mobile");
                    if (!HeldBy(mobile).ContainsKey(holding) || accounts[holding].CardId != id)
                        return "0";
                    HeldBy(mobile)[holding] = accounts[holding].Version;
                    return "1";
                case "allsave":
                    foreach (string o in HeldBy(mobile).Keys.ToList())
                        HeldBy(mobile)[o] = accounts[o].Version;
                    return "1";
                case "exchangebackup":
                    Backup backup = new Backup { Time = DateTime.Now, Contacts = Decode64(cardinfo).Split(new[] { "§$" }, StringSplitOptions.RemoveEmptyEntries).Select(c => c + "§").ToArray() };
                    me.Backups.Add(backup);
                    return "1:" + backup.Contacts.Length;
                case "renew":
                    return List(me.Backups.Select(b => b.Time.ToString("yyyy-MM-dd HH:mm:ss")));
                case "checkrenew":
                    Backup found = me.Backups.FirstOrDefault(b => b.Time.ToString("yyMMdd-HH:mm:ss") == Field(f, "time"));
                    return List(found == null ? new string[0] : found.Contacts);
                case "delbackup":
                    return me.Backups.RemoveAll(b => b.Time.ToString("yyMMdd-HH:mm:ss") == Field(f, "time")) > 0 ? "1" : "0";
                case "googlemap":
                    return prefix + "map?q=" + Uri.EscapeDataString(Decode64(cardinfo));
            }
            return "0";
        }

        //stores the uploaded card for the account of its mobileno; holders of it get an update
        string SaveCard(Dictionary<string, byte[]> parts)
        {
            Func<string, string> text = name => parts.ContainsKey(name) ? Encoding.UTF8.GetString(parts[name]) : "";
            Account owner;
            if (!accounts.TryGetValue(text("mobileno"), out owner))
                return "0";
            string[] info = "name mobileno duty telephone email fax company dept website companyadress remark postcode".Split(' ').Select(text).ToArray();
            owner.Info = string.Join("§", info) + "§§§§§§§§§§§" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "§";
            owner.BackImg = text("backimg");
            owner.StyleIndex = text("styleindex");
            if (parts.ContainsKey("head") && parts["head"].Length > 0)
            {
                owner.HeadFileId = Guid.NewGuid().ToString("N");
                pictures[owner.HeadFileId] = parts["head"];
            }
            owner.Version++;
            return "1";
        }

        string ReceiveMms(byte[] pdu)
        {
            Mms mms = new Mms { Data = pdu };
            //the WAP headers, up to Content-Type (0x84): To is 0x97 with a text value
            int i = 0;
            while (i < pdu.Length && pdu[i] != 0x84)
            {
                byte header = pdu[i++];
                int start = i;
                if (pdu[i] < 0x1F)
                    i += 1 + pdu[i];
                else if (pdu[i] < 0x80)
                {
                    while (pdu[i] != 0)
                        i++;
                    i++;
                    if (header == 0x97)
                        mms.To.Add(Encoding.UTF8.GetString(pdu, start, i - start - 1));
                }
                else
                    i++;
            }
            MmsReceived.Add(mms);
            Console.WriteLine("MMS to " + string.Join(", ", mms.To) + ": " + pdu.Length + " bytes");
            return "";
        }

        List<Delivery> Inbox(Account me)
        {
            return deliveries.Where(d => d.To == me.Mobile && !d.Deleted).Reverse().ToList();
        }

        string Held(Account me, Func<int, bool> which)
        {
            return List(HeldBy(me.Mobile).Where(h => which(h.Value) && accounts[h.Key].Info != "" && (h.Value < 0 || accounts[h.Key].Version > h.Value)).Select(h => accounts[h.Key]).Select(a => string.Join("§",
                new[] { a.CardId, HeadUrl(a), a.BackImg, "", a.StyleIndex, "", "", "", "", "", "", Convert.ToBase64String(Encoding.UTF8.GetBytes(a.Info)) })));
        }

        Dictionary<string, int> HeldBy(string holder)
        {
            if (!held.ContainsKey(holder))
                held[holder] = new Dictionary<string, int>();
            return held[holder];
        }

        string Page(List<Delivery> all, string offset, Func<Delivery, string[]> entry)
        {
            int skip = offset == "" ? 0 : Convert.ToInt32(offset);
            List<Delivery> page = all.Skip(skip).Take(PageSize).ToList();
            return all.Count + ":" + (skip + page.Count) + string.Concat(page.Select(d => "$" + string.Join("§", entry(d))));
        }

        static string List(IEnumerable<string> items)
        {
            List<string> all = items.ToList();
            return all.Count + string.Concat(all.Select(s => "$" + s));
        }

        string HeadUrl(Account a)
        {
            return a.HeadFileId == "" ? "" : prefix + "pic?fileId=" + a.HeadFileId + "&folderId=" + a.CardId;
        }

        static string Name(Account a)
        {
            return a.Info.Split('§')[0];
        }

        static bool Older(string version, string latest)
        {
            Version mine, newest;
            return Version.TryParse(version, out mine) && Version.TryParse(latest, out newest) && mine < newest;
        }

        static string Field(Dictionary<string, string> f, string name)
        {
            string value;
            return f.TryGetValue(name, out value) ? value : "";
        }

        static string Decode64(string s)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(s));
        }

        static byte[] Utf8(string s)
        {
            return Encoding.UTF8.GetBytes(s);
        }

        static Dictionary<string, string> ParseForm(string body)
        {
            Dictionary<string, string> f = new Dictionary<string, string>();
            foreach (string pair in body.Split('&'))
            {
                int eq = pair.IndexOf('=');
                if (eq > 0)
                    f[pair.Substring(0, eq)] = WebUtility.UrlDecode(pair.Substring(eq + 1));
            }
            return f;
        }

        //multipart/form-data read as Latin-1, one char a byte, so that the picture's bytes come through whole
        static Dictionary<string, byte[]> ParseMultipart(byte[] body, string boundary)
        {
            Dictionary<string, byte[]> parts = new Dictionary<string, byte[]>();
            foreach (string part in Latin1.GetString(body).Split(new[] { "--" + boundary }, StringSplitOptions.None))
            {
                int headEnd = part.IndexOf("\r\n\r\n");
                int nameAt = part.IndexOf("name=\"");
                if (headEnd < 0 || nameAt < 0 || nameAt > headEnd)
                    continue;
                string name = part.Substring(nameAt + 6, part.IndexOf('"', nameAt + 6) - nameAt - 6);
                parts[name] = Latin1.GetBytes(part.Substring(headEnd + 4, part.Length - headEnd - 6));
            }
            return parts;
        }
    }
}
