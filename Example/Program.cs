using System;
using System.Drawing.Imaging;
using System.IO;
using BLL;
using Model;

// A first run of the library against the card service: initial password, log on, my card drawn
// to a PNG file, and the inbox.
// Usage: mono Example.exe <service address> <mobile number>
class Program
{
    static int Main(string[] args)
    {
        DAL.WebService.ServiceUrl = args[0];
        Users user = new Users();
        user.mobileno = args[1];

        string sent = sendInitPassword.send(user.mobileno);
        if (sent != "1")
        {
            Console.WriteLine("No password: " + sent);
            return 1;
        }
        Console.Write("Password texted to " + user.mobileno + ": ");
        user.password = Console.ReadLine().Trim();
        string logged = logon.go(user);
        if (logged != "1")
        {
            Console.WriteLine("Log on refused: " + logged);
            return 1;
        }

        Card card = getmycard.get(user);
        if (card.headimage == null)
            card.headimage = readDefaultHead.read();
        string png = Path.GetFullPath("mycard.png");
        drawcard.Draw(card).Save(png, ImageFormat.Png);
        Console.WriteLine("My card (" + card.name + "): " + png);

        Card[] inbox = inboxOperation.getInboxCards(user, "");
        Console.WriteLine("Inbox: " + inboxOperation.maxnum + " cards");
        foreach (Card received in inbox)
            Console.WriteLine("  " + received.name + " " + received.mobileno);
        return 0;
    }
}
