/*
 * Uploads a card together with a temporary head image, then saves the head and deletes the temp
 * file whatever the result; writecard runs only when the service replies "1".
 */
using System;
using Model;

namespace BLL
{
    public class saveMyCard
    {
        public static bool save(Users user, Card card)
        {
            BLL.saveHead.saveTemp(user, card);
            string result = DAL.WebService.PostTemplete(card, System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "/UserHead/" + "temp.png");
            BLL.saveHead.save(user,card);
            BLL.saveHead.delTemp();
            if (result.Equals("1"))
            {
                writecard.write(card);
                return true;
            }
            else
                return false;
        }
    }
}
