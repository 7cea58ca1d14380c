/*
 * Downloads the user's newly received cards and parses them into Card objects, fetching a 50×50
 * head thumbnail for each. Each thumbnail is cached on disk under the card's mobile number. The
 * reply is split on '|', its second piece on '$', and each '$' entry after the first on '§'. Field
 * 11 of an entry is Base64 text, which is split again on '§' into the contact details.
 */
using System;
using System.Reflection;
using System.IO;

namespace BLL
{
    public class getNewCard
    {
        public static Model.Card[] get(Model.Users user)
        {
            string temp = DAL.WebService.Operation("op=download2&mobileno=" + user.mobileno + "&psw=" + DAL.WebService.UrlEncode(user.password));

            // The '$' piece at index 0 is skipped, so N cards arrive as N+1 pieces. A reply with
            // no '|' throws an index exception out of get.
            string[] temp0 = temp.Split(new char[]{'|'});
            string[] temp1 = temp0[1].Split(new char[]{'$'});

            Model.Card[] cards = new Model.Card[temp1.Length - 1];

            for (int i = 0; i < cards.Length; i++)
            {
                string[] temp2 = temp1[i + 1].Split(new char[]{'§'});

                Model.Card card = new Model.Card();
                card.cardid = temp2[0];
                string imageurl = temp2[1];
                card.backimg = temp2[2];
                card.styleindex = temp2[4];
                // The decoded details are read by position, with 0–11 for contact fields and 22
                // for the creation time, so the text must split into at least 23 pieces.
                string[] temp3 = DAL.WebService.DecodeBase64(temp2[11]).Split(new char[]{'§'});
                card.name = temp3[0];
                card.mobileno = temp3[1];
                card.duty = temp3[2];
                card.telephone = temp3[3];
                card.email = temp3[4];
                card.fax = temp3[5];
                card.company = temp3[6];
                card.dept = temp3[7];
                card.website = temp3[8];
                card.companyadress = temp3[9];
                card.remark = temp3[10];
                card.postcode = temp3[11];
                card.createtime = temp3[22];
                // Marks each card as coming from this download.
                card.cardtype = "new";




                if (imageurl.Trim() != "")
                {
                    // The downloaded picture is cropped to 50×50 first, so the cached file holds
                    // the thumbnail rather than the original.
                    card.headimage = convertImage.convert(DAL.WebService.ReadUrlPic(imageurl));
                    // The mobile number becomes the file name, so a null or empty number, or one
                    // containing \, / or :, skips the save and keeps files directly in UserHead.
                    if (isFileName(card.mobileno))
                    {
                        card.headimage.Save(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "/UserHead/" + card.mobileno + ".png", System.Drawing.Imaging.ImageFormat.Png);
                    }
                }
                else
                {
                    // A blank image link falls back to the default head thumbnail.
                    card.headimage = readDefaultHead.read();
                }
                cards[i] = card;
            }

            

            return cards;
        }

        private static bool isFileName(string name)
        {
            return name != null && name.Length > 0 && name.IndexOfAny(new char[] { '\\', '/', ':' }) < 0;
        }
    }
}
