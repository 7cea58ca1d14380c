/*
 * Backs up the phone's contacts to the web service and reads backups back through
 * WebService.Operation requests that carry the user's mobile number and URL-encoded password.
 * backup serialises the contacts with ReadAllPimItems and uploads them. backupList, backupCards
 * and delBackup list backups, fetch the cards of one backup named by its timestamp, and delete
 * one. Replies are plain text: '$' separates records and '§' separates fields, and backupCards
 * skips the segment before the first '$'.
 */
using System;
using Microsoft.WindowsMobile.PocketOutlook;
using System.Windows.Forms;
using DAL;
using Model;

namespace BLL
{
    public class backupOperation
    {
        public static int backup(Users user)
        {
            try
            {
                string result = WebService.Operation("op=exchangebackup&mobileno=" + user.mobileno + "&psw=" + WebService.UrlEncode(user.password) + "&cardinfo=" + ReadAllPimItems());
                // A reply starting with "1" is success, and the number after the first colon is
                // returned, so "1:25" gives 25. Any other reply gives -1, as does any exception,
                // including one from reading contacts.
                if (result.Substring(0, 1).Equals("1"))
                {
                    return Convert.ToInt32(result.Split(':')[1]);
                }
                else
                {
                    return -1;
                }
            }
            catch
            {
                return -1;
            }
        }

        public static Card[] backupCards(Users user,DateTime dt)
        {
            // The backup is named by its time in yyMMdd-HH:mm:ss form, the same form delBackup
            // sends. Unlike in backup, failures here are not caught.
            string[] strarr = WebService.Operation("op=checkrenew&mobileno=" + user.mobileno + "&psw=" + WebService.UrlEncode(user.password) + "&time=" + dt.ToString("yyMMdd-HH:mm:ss")).Split('$');
            // Segment 0 is skipped, so a reply with no '$' gives an empty array. Each record needs
            // at least 12 '§' fields, otherwise indexing throws.
            Card[] cards = new Card[strarr.Length - 1];

            for (int i = 0; i < cards.Length; i++)
            {
                string[] tmpstringarr = strarr[i + 1].Split('§');
                Card card = new Card();
                card.name = tmpstringarr[0];
                card.mobileno = tmpstringarr[1];
                card.duty = tmpstringarr[2];
                card.telephone = tmpstringarr[3];
                card.email = tmpstringarr[4];
                card.fax = tmpstringarr[5];
                card.company = tmpstringarr[6];
                card.dept = tmpstringarr[7];
                card.website = tmpstringarr[8];
                card.companyadress = tmpstringarr[9];
                card.remark = tmpstringarr[10];
                card.postcode = tmpstringarr[11];
                cards[i] = card;
            }
            return cards;
        }

        public static string[] backupList(Users user)
        {
            string result = WebService.Operation("op=renew&mobileno=" + user.mobileno + "&psw=" + WebService.UrlEncode(user.password));
            // The header segment stays at index 0 of the result, ahead of the entries.
            return result.Split('$');
        }

        public static bool delBackup(Users user,DateTime dt)
        {
            // Returns true only when the whole reply is exactly "1".
            return WebService.Operation("op=delbackup&mobileno=" + user.mobileno + "&psw=" + WebService.UrlEncode(user.password) + "&time=" + dt.ToString("yyMMdd-HH:mm:ss")).Equals("1");
        }

        public static int PimItemsCount()
        {
            using (OutlookSession outlookSession = new OutlookSession())
                return outlookSession.Contacts.Items.Count;
        }

        static string ReadAllPimItems()
        {
            string cardinfo = "";
            OutlookSession outlookSession = new OutlookSession();
            foreach (Contact card in outlookSession.Contacts.Items)
            {
                // LastName and FirstName are joined with no separator as field 0, and fields 1 to
                // 11 follow the order backupCards reads back. Fields 12 and 18 are left empty, the
                // home fields follow, and each contact ends with '$'.
                cardinfo
                    += card.LastName
                    + card.FirstName
                    + "§" + card.MobileTelephoneNumber
                    + "§" + card.Title
                    + "§" + card.BusinessTelephoneNumber
                    + "§" + card.Email1Address
                    + "§" + card.BusinessFaxNumber
                    + "§" + card.CompanyName
                    + "§" + card.Department
                    + "§" + card.WebPage
                    + "§" + card.BusinessAddressStreet
                    + "§" + card.Body
                    + "§" + card.BusinessAddressPostalCode
                    + "§§" + card.Nickname
                    + "§" + card.HomeTelephoneNumber
                    + "§" + card.Home2TelephoneNumber
                    + "§" + card.Email2Address
                    + "§" + card.HomeFaxNumber
                    + "§§" + card.HomeAddressStreet
                    + "§" + card.Birthday
                    + "§$";
            }
            outlookSession.Dispose();

            // The whole text is Base64-encoded and then URL-encoded so it travels as one query
            // parameter.
            cardinfo = WebService.UrlEncode(WebService.EncodeBase64(cardinfo));
            return cardinfo;
        }
    }
}
