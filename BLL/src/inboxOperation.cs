/*
 * Reads the user's inbox of received cards page by page, loads one card's full details, and
 * deletes cards, all through WebService.Operation. getInboxCards also updates the public static
 * paging counters curnum, pernum and maxnum, so they hold the values from the last page fetched.
 * Head images come from the local cache first and then from the service, where a downloaded image
 * is stored under UserHead for the card's number. Otherwise the default head is used.
 */
using System;
using System.Windows.Forms;
using System.IO;
using Microsoft.WindowsMobile.PocketOutlook;
using System.Resources;
using System.Reflection;
using DAL;
using Model;

namespace BLL
{
    public class inboxOperation
    {
        public static int curnum;//当前已下载的名片数
        public static int pernum;//每页显示的数量
        public static int maxnum;//当前收件箱名片总数

        //删除收件箱的名片
        public static bool deletCard(string delid, Users user)
        {
            // Returns true only when the reply is exactly "1".
            return WebService.Operation("op=delreceivebox&mobileno=" + user.mobileno + "&psw=" + WebService.UrlEncode(user.password) + "&id=" + delid).Equals("1");
        }

        //获取收件箱名片的详细（头像，名片主样式）
        public static Card getDetails(string cardinfo, string styleinfo)
        {
            //名片信息
            string[] strcard = cardinfo.Split('§');
            //样式信息
            string[] strstyle = styleinfo.Split('§');

            Card card = new Card();
            card.name = strcard[0];
            card.mobileno = strcard[1];
            card.duty = strcard[2];
            card.telephone = strcard[3];
            card.email = strcard[4];
            card.fax = strcard[5];
            card.company = strcard[6];
            card.dept = strcard[7];
            card.website = strcard[8];
            card.companyadress = strcard[9];
            card.remark = strcard[10];
            card.postcode = strcard[11];
            if (hasLocalHead.has(card.mobileno))
            {
                card.headimage = readLocalHead.read(card.mobileno);
            }
            else
            {
                if (strstyle[0].Trim() != "")
                {
                    // The file id is the 32 characters after "fileId=" in style field 0. Style
                    // field 5 is the folder id and is also used below as cardid.
                    card.headimage = convertImage.convert(WebService.ReadPic("fileId=" + strstyle[0].Substring(strstyle[0].IndexOf("fileId=") + 7, 32) + "&folderId=" + strstyle[5]));
                    // Numbers containing a backslash, '/' or ':' are not saved, so the file name
                    // stays inside UserHead. The image is still returned either way.
                    if (isHeadFileName(card.mobileno))
                    {
                        card.headimage.Save(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "/UserHead/" + card.mobileno + ".png", System.Drawing.Imaging.ImageFormat.Png);
                    }
                }
                else
                {
                    card.headimage = readDefaultHead.read();
                }
            }
            //背景图片
            card.backimg = strstyle[1];
            card.styleindex = strstyle[3];
            card.cardid = strstyle[5];
            return card;
        }

        //获取收件箱列表
        public static Card[] getInboxCards(Users user, string offset)
        {
            string[] strarr = WebService.Operation("op=myreceivebox&mobileno=" + user.mobileno + "&psw=" + WebService.UrlEncode(user.password) + "&offset=" + offset).Split('$');
            try
            {
                // The header has the form "total:count", and an empty offset marks the first page,
                // which also sets pernum. For example, "37:10" gives maxnum 37, curnum 10 and
                // pernum 10. A malformed header is ignored, and the counters keep their old
                // values.
                string[] tmpnum = strarr[0].Split(':');
                if (offset == "")
                {
                    pernum = Convert.ToInt32(tmpnum[1]);
                }
                curnum = Convert.ToInt32(tmpnum[1]);
                maxnum = Convert.ToInt32(tmpnum[0]);
            }
            catch
            {
            }

            Card[] cards = new Card[strarr.Length - 1];
            for (int i = 0; i < cards.Length; i++)
            {
                string[] tmpstringarr = strarr[i + 1].Split('§');
                Card card = new Card();
                card.cardid = tmpstringarr[0];
                card.backimg = tmpstringarr[1];
                card.styleindex = tmpstringarr[2];
                // Convert.ToBoolean needs the text True or False in any letter case, otherwise it
                // throws.
                card.hasread = Convert.ToBoolean(tmpstringarr[4]);
                card.hasreply = Convert.ToBoolean(tmpstringarr[5]);
                card.name = tmpstringarr[7];
                card.mobileno = tmpstringarr[8];
                string headurl = tmpstringarr[9];

                // Uses the same lookup order as getDetails: cached head, then URL download, then
                // the default head.
                if (hasLocalHead.has(card.mobileno))
                {
                    card.headimage = readLocalHead.read(card.mobileno);
                }
                else
                {
                    if (headurl.Trim() != "")
                    {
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
                }

                cards[i] = card;

            }
            return cards;
        }

        private static bool isHeadFileName(string name)
        {
            // Rejects null and any name holding a path separator or colon.
            return name != null && name.IndexOfAny(new char[] { '\\', '/', ':' }) < 0;
        }
    }
}
