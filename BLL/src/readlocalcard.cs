/*
 * Loads the saved card from card.dat beside the assembly, or returns the getGarnevanCard card when
 * the file is absent or holds no contact fields. The first line is split on '$': section 1 holds
 * the contact fields and section 2 the skin settings, each split on '§'. The head image comes from
 * a local cache, a download or a default.
 */
using System;
using System.Text;
using Model;
using System.Reflection;
using System.IO;

namespace BLL
{
    public class readlocalcard
    {
        public static Card read()
        {
            Card card = new Card();
            string cardfile = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "/card.dat";

            if (File.Exists(cardfile))
            {
                StreamReader readcard = new StreamReader(cardfile, System.Text.Encoding.Default);
                string data = readcard.ReadLine();
                readcard.Close();
                string[] secdata = data.Split('$');
                string[] info = secdata[1].Split('§');
                string[] skin = secdata[2].Split('§');
                // More than one field counts as a saved card, and the code then reads up to index
                // 22, so at least 23 fields must be present.
                if (info.Length > 1)
                {
                    card.name = info[0];
                    card.mobileno = info[1];
                    card.duty = info[2];
                    card.telephone = info[3];
                    card.email = info[4];
                    card.fax = info[5];
                    card.company = info[6];
                    card.dept = info[7];
                    card.website = info[8];
                    card.companyadress = info[9];
                    card.remark = info[10];
                    card.postcode = info[11];
                    card.createtime = info[22];
                    // The cached UserHead file comes first. Otherwise, when skin[0] is not blank,
                    // the fileId is the 32 characters after "fileId=" (IndexOf plus its 7 letters)
                    // and the folder is skin[5]; the downloaded image is saved so later reads use
                    // the cache.
                    if (hasLocalHead.has(card.mobileno))
                        card.headimage = readLocalHead.read(card.mobileno);
                    else if (skin[0].Trim() != "")
                    {
                        card.headimage = convertImage.convert(DAL.WebService.ReadPic("fileId=" + skin[0].Substring(skin[0].IndexOf("fileId=") + 7, 32) + "&folderId=" + skin[5]));
                        card.headimage.Save(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "/UserHead/" + card.mobileno + ".png", System.Drawing.Imaging.ImageFormat.Png);
                    }
                    else
                        card.headimage = readDefaultHead.read();
                    // Skin fields 1, 3 and 5 supply the background, layout and card id.
                    card.backimg = skin[1];
                    card.styleindex = skin[3];
                    card.cardid = skin[5];
                    return card;
                }
                else
                {
                    return getGarnevanCard.get();
                }
            }

            else
            {
                return getGarnevanCard.get();
            }
        }
    }
}
