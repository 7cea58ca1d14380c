/*
 * Downloads the user's cards with a download2 request and turns each record into a Card, fetching
 * head images as it goes. Only the reply text before the first '|' is parsed. That text is split
 * on '$' with segment 0 skipped, and each record's fields are split on '§'.
 */
using System;
using DAL;
using Model;
using System.Reflection;
using System.IO;

namespace BLL
{
    public class getUpdate
    {
        public static Card[] get(Users user)
        {
            string result = WebService.Operation("op=download2&mobileno=" + user.mobileno + "&psw=" + WebService.UrlEncode(user.password));
            string[] strarr = result.Split('|')[0].Split('$');
            Card[] cards = new Card[strarr.Length - 1];

            for (int i = 0; i < cards.Length; i++)
            {
                string[] tmpstringarr = strarr[i + 1].Split('§');
                Card card = new Card();
                card.cardid = tmpstringarr[0];
                string headurl = tmpstringarr[1];
                card.backimg = tmpstringarr[2];
                card.styleindex = tmpstringarr[4];
                // Field 11 is a Base64 card body laid out like card.dat's card segment: name to
                // postcode are fields 0 to 11, and the creation time is field 22.
                string[] cardstringarr = WebService.DecodeBase64(tmpstringarr[11]).Split('§');
                card.name = cardstringarr[0];
                card.mobileno = cardstringarr[1];
                card.duty = cardstringarr[2];
                card.telephone = cardstringarr[3];
                card.email = cardstringarr[4];
                card.fax = cardstringarr[5];
                card.company = cardstringarr[6];
                card.dept = cardstringarr[7];
                card.website = cardstringarr[8];
                card.companyadress = cardstringarr[9];
                card.remark = cardstringarr[10];
                card.postcode = cardstringarr[11];
                card.createtime = cardstringarr[22];
                card.cardtype = "update";

                if (headurl.Trim() != "")
                {
                    // A non-blank URL is downloaded and saved as UserHead/<mobileno>.png, except
                    // when the number holds a path separator or colon. A blank URL gives the
                    // default head.
                    card.headimage = convertImage.convert(WebService.ReadUrlPic(headurl));
                    if (isHeadFileName(card.mobileno))
                    {
                        card.headimage.Save(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "/UserHead/" + card.mobileno + ".png", System.Drawing.Imaging.ImageFormat.Png);
                    }
                }
                else
                {
                    card.headimage = readDefaultHead.read();
                }

                cards[i] = card;
            }
            return cards;
        }

        private static bool isHeadFileName(string name)
        {
            return name != null && name.IndexOfAny(new char[] { '\\', '/', ':' }) < 0;
        }
    }
}
