/*
 * Writes a card's head image as PNG into the UserHead folder beside the assembly, under the user's
 * mobile number or as temp.png. It can also delete that temp file. Each save first copies the
 * image into a new Bitmap.
 */
using System.Reflection;
using System.IO;
using System.Drawing;

namespace BLL
{
    public class saveHead
    {
        public static void delTemp()
        {
            string temp = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            if (File.Exists(temp + "/UserHead/temp.png"))
            {
                File.Delete(temp + "/UserHead/temp.png");
            }
        }
        public static void save(Model.Users user,Model.Card card)
        {
            new Bitmap(card.headimage).Save(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "/UserHead/" + user.mobileno + ".png", System.Drawing.Imaging.ImageFormat.Png);

        }
        public static void saveTemp(Model.Users user, Model.Card card)
        {
            new Bitmap(card.headimage).Save(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "/UserHead/temp.png", System.Drawing.Imaging.ImageFormat.Png);
        }
    }
}
