/*
 * Sends upload2 requests to the web service that name the recipient as a URL-encoded "name:mobile"
 * pair with a type code. Only the Card overload reports success, returning true when the reply is
 * exactly "1"; the other senders discard the reply.
 */
using System;

namespace BLL
{
    public class sendSystemCard
    {
        public static bool send(Model.Users user, Model.Card card)
        {
            string result=DAL.WebService.Operation("op=upload2&mobileno=" + user.mobileno + "&psw=" + DAL.WebService.UrlEncode(user.password) + "&destcard=" + DAL.WebService.UrlEncode(card.name + ":" + card.mobileno)+"&type=3");
            if (result.Equals("1"))
                return true;
            else
                return false;
        }
        /// <summary>
        /// Uses type 3, as the Card overload does, but takes the recipient directly.
        /// </summary>
        public static void send(Model.Users user, string mobile, string name)
        {
            DAL.WebService.Operation("op=upload2&mobileno=" + user.mobileno + "&psw=" + DAL.WebService.UrlEncode(user.password) + "&destcard=" + DAL.WebService.UrlEncode(name + ":" + mobile) + "&type=3");
        }

        /// <summary>
        /// Differs from send only in using type=2; sendSMS below uses type=1.
        /// </summary>
        public static void sendMMS(Model.Users user, string mobile, string name)
        {
            DAL.WebService.Operation("op=upload2&mobileno=" + user.mobileno + "&psw=" + DAL.WebService.UrlEncode(user.password) + "&destcard=" + DAL.WebService.UrlEncode(name + ":" + mobile) + "&type=2");
        }

        public static void sendSMS(Model.Users user, string mobile, string name)
        {
            DAL.WebService.Operation("op=upload2&mobileno=" + user.mobileno + "&psw=" + DAL.WebService.UrlEncode(user.password) + "&destcard=" + DAL.WebService.UrlEncode(name + ":" + mobile) + "&type=1");
        }

        /// <summary>
        /// Reports an error through op=errorupload with type=error, adding the URL-encoded debug
        /// text to the same recipient fields.
        /// </summary>
        public static void uploaderror(Model.Users user, string mobile, string name,string debug)
        {
            DAL.WebService.Operation("op=errorupload&mobileno=" + user.mobileno + "&psw=" + DAL.WebService.UrlEncode(user.password) + "&destcard=" + DAL.WebService.UrlEncode(name + ":" + mobile) + "&type=error&debug="+DAL.WebService.UrlEncode(debug));
        }
    }
}
