using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Model;
using Xunit;

// The library keeps its files beside BLL.dll and its state in static fields: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BLL.Tests
{
    // Each test starts with no card.dat, uuid.dat, config.dat or saved head pictures.
    public abstract class Fixture
    {
        public static readonly string Dir = Path.GetDirectoryName(typeof(logon).Assembly.Location);
        // The card service stand-in, in process on a free loopback port.
        public static readonly CardService.Service Service;
        static int lastNumber;

        static Fixture()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Service = new CardService.Service(port);
            Service.Start();
            DAL.WebService.ServiceUrl = Service.Url;
        }

        protected Fixture()
        {
            foreach (string file in new[] { "card.dat", "uuid.dat", "config.dat" })
                File.Delete(Path.Combine(Dir, file));
            foreach (string head in Directory.GetFiles(Path.Combine(Dir, "UserHead"), "1*.png"))
                File.Delete(head);
        }

        public static string NewNumber()
        {
            return "137" + (++lastNumber).ToString("00000000");
        }

        // A new account, made through the BLL's own call, with the password the stand-in texted.
        public static Users NewUser()
        {
            Users user = new Users();
            user.mobileno = NewNumber();
            Assert.Equal("1", sendInitPassword.send(user.mobileno));
            user.password = Service.PasswordOf(user.mobileno);
            return user;
        }

        // A new account whose card is saved on the service, as a user does it: fetch, fill in, save.
        public static Card UserWithCard(Users user, string name)
        {
            getmycard.get(user); //writes card.dat, whose skin saveMyCard keeps
            Card mine = Sample(user.mobileno, name);
            mine.backimg = "2";
            mine.styleindex = "3";
            mine.headimage = Solid(60, 40, Color.Red);
            Assert.True(saveMyCard.save(user, mine));
            return getmycard.get(user);
        }

        public static Card Sample(string mobileno, string name)
        {
            Card card = new Card();
            card.name = name;
            card.mobileno = mobileno;
            card.duty = "经理";
            card.telephone = "010-12345678";
            card.email = name + "@example.com";
            card.fax = "";
            card.company = "示例公司";
            card.dept = "销售部";
            card.website = "www.example.com";
            card.companyadress = "示例路2号";
            card.remark = "";
            card.postcode = "100000";
            return card;
        }

        public static Bitmap Solid(int width, int height, Color color)
        {
            Bitmap b = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(b))
                g.Clear(color);
            return b;
        }
    }
}
