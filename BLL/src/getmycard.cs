/*
 * Loads the user's own card from the web service, falling back to BLL.getGarnevanCard.get() when
 * the reply does not start with '1'. The overload without an id hands the payload to
 * writecard.write and then parses the first line of card.dat beside the assembly. It also falls
 * back when that line's contact piece has no '§', and it caches the head thumbnail on disk. The id
 * overload parses the reply in memory. Both split on '$' and then '§', taking contact fields from
 * the second piece and the image, background, style and id from the third.
 */
using System;
using System.Text;
using System.IO;
using System.Reflection;

namespace BLL
{
    public class getmycard
    {
        public static Model.Card get(Model.Users user)
        {
            string str = DAL.WebService.Operation("op=getmycard2&mobileno=" + user.mobileno + "&psw=" + DAL.WebService.UrlEncode(user.password));
            // A successful reply is "1" plus one separator character, which Substring(2) drops. An
            // empty reply throws from Substring.
            if (str.Substring(0, 1).Equals("1"))
            {
                // card.dat is read straight after this call, so parsing relies on the file's first
                // line holding the payload just passed in.
                writecard.write(str.Substring(2));

                Model.Card tempcard = new Model.Card();
                string path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

                // The file is read with the system default encoding, and only its first line is
                // used.
                StreamReader sr = new StreamReader(path + "/card.dat", System.Text.Encoding.Default);
                string line = sr.ReadLine();
                sr.Close();
                string[] card = line.Split(new char[] { '$' });


                string[] card1 = card[1].Split(new char[] { '§' });
                string[] card2 = card[2].Split(new char[] { '§' });
                // A contact piece without any '§' is treated as no stored card, and the fallback
                // card is returned.
                if (card1.Length <= 1)
                {
                    return BLL.getGarnevanCard.get();
                }
                // Contact fields are read by position, with 0–11 and 22 for the creation time, so
                // the piece needs at least 23 fields.
                tempcard.name = card1[0];
                tempcard.mobileno = card1[1];
                tempcard.duty = card1[2];
                tempcard.telephone = card1[3];
                tempcard.email = card1[4];
                tempcard.fax = card1[5];
                tempcard.company = card1[6];
                tempcard.dept = card1[7];
                tempcard.website = card1[8];
                tempcard.companyadress = card1[9];
                tempcard.remark = card1[10];
                tempcard.postcode = card1[11];
                tempcard.createtime = card1[22];

                if (card2[0].Trim() != "")
                {
                    // The image field is a link containing "fileId=". The 32 characters after it,
                    // together with card2[5] as folderId, form the query for ReadPic. The same
                    // card2[5] also becomes cardid below.
                    tempcard.headimage = convertImage.convert(DAL.WebService.ReadPic("fileId=" + card2[0].Substring(card2[0].IndexOf("fileId=") + 7, 32) + "&folderId=" + card2[5]));
                    if (isFileName(tempcard.mobileno))
                    {
                        tempcard.headimage.Save(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "/UserHead/" + tempcard.mobileno + ".png", System.Drawing.Imaging.ImageFormat.Png);
                    }
                }
                else
                {
                    tempcard.headimage = readDefaultHead.read();
                }
                // The third piece is laid out as 0 image link, 1 background, 3 style index and 5
                // id, so it needs at least six fields.
                tempcard.backimg = card2[1];
                tempcard.styleindex = card2[3];
                tempcard.cardid = card2[5];
                return tempcard;
            }
            else
            {
                return BLL.getGarnevanCard.get();
            }
        }
        /// <summary>
        /// Unlike the other overload, an id lookup keeps empty contact fields instead of falling
        /// back when the contact piece has no separators. It also passes the image link whole to
        /// ReadUrlPic and never saves the thumbnail to disk.
        /// </summary>
        public static Model.Card get(Model.Users user, string id)
        {
            Model.Card tempcard = new Model.Card();
            string str = DAL.WebService.Operation("op=getmycard2&mobileno=" + user.mobileno + "&psw=" + DAL.WebService.UrlEncode(user.password) + "&id=" + id);
            if (!str.Substring(0, 1).Equals("1"))
            {
                return BLL.getGarnevanCard.get();
            }
            string[] card = str.Substring(2).Split(new char[] { '$' });
            string[] card1 = card[1].Split(new char[] { '§' });
            string[] card2 = card[2].Split(new char[] { '§' });
            if (card1.Length > 1)
            {
                tempcard.name = card1[0];
                tempcard.mobileno = card1[1];
                tempcard.duty = card1[2];
                tempcard.telephone = card1[3];
                tempcard.email = card1[4];
                tempcard.fax = card1[5];
                tempcard.company = card1[6];
                tempcard.dept = card1[7];
                tempcard.website = card1[8];
                tempcard.companyadress = card1[9];
                tempcard.remark = card1[10];
                tempcard.postcode = card1[11];
                tempcard.createtime = card1[22];
            }

            if (card2[0].Trim() != "")
            {
                tempcard.headimage = convertImage.convert(DAL.WebService.ReadUrlPic(card2[0]));
            }
            else
            {
                tempcard.headimage = readDefaultHead.read();
            }
            tempcard.backimg = card2[1];
            tempcard.styleindex = card2[3];
            tempcard.cardid = card2[5];
            return tempcard;
        }

        /// <summary>
        /// Rejects null, empty, and any name containing \, / or :, so a saved head always lands
        /// directly in UserHead.
        /// </summary>
        private static bool isFileName(string name)
        {
            return name != null && name.Length > 0 && name.IndexOfAny(new char[] { '\\', '/', ':' }) < 0;
        }
    }
}
