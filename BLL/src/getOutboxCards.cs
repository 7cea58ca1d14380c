/*
 * Fetches one page of the cards the user has sent and parses the reply into Card objects. The
 * paging counts are recorded in static fields shared by every caller.
 */
using System;

namespace BLL
{
    public class getOutboxCards
    {
        /// <summary>
        /// curnum and maxnum are overwritten by each reply. pernum is set only when offset is
        /// empty, so it keeps that first page's count across later pages.
        /// </summary>
        public static int curnum;
        public static int maxnum;
        public static int pernum;
        public static Model.Card[] Get(Model.Users user, string offset)
        {

            string[] strarr = DAL.WebService.Operation("op=mysendbox&mobileno=" + user.mobileno + "&psw=" + DAL.WebService.UrlEncode(user.password) + "&offset=" + offset).Split(new char[]{'$'});
            try
            {

                // The first '$' piece is a count header. For example, "35:10" sets maxnum to 35
                // and curnum to 10. A malformed header is swallowed and leaves the previous
                // values.
                string[] tmpnum = strarr[0].Split(new char[] { ':' });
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
            // Every later piece is one card split on '§', read by position up to index 10.
            Model.Card[] cards = new Model.Card[strarr.Length - 1];
            for (int i = 0; i < cards.Length; i++)
            {
                string[] onecard = strarr[i + 1].Split(new char[] { '§' });

                Model.Card card = new Model.Card();
                card.cardid = onecard[0];
                card.backimg = onecard[1];
                card.styleindex = onecard[2];
                // Convert.ToBoolean accepts only "True" or "False" in any case; any other text
                // throws out of Get.
                card.hasread = Convert.ToBoolean(onecard[4]);
                card.name = onecard[9];
                card.mobileno = onecard[10];

                card.createtime = onecard[8];
                cards[i] = card;
            }
            return cards;
            
        }
    }
}
