/*
 * Asks the web service to change the user's password, sending the current and new passwords
 * URL-encoded. It returns true only for the exact reply "1", and false on any exception.
 */
using System;

namespace BLL
{
    public class changepassOperation
    {
        public static bool change(Model.Users user,string newpass)
        {
            try
            {
                return DAL.WebService.Operation("op=changepsw&mobileno=" + user.mobileno + "&cardinfo=" + DAL.WebService.UrlEncode(user.password) + "&psw=" + DAL.WebService.UrlEncode(newpass)).Equals("1");
            }
            catch
            {
                return false;
            }
        }
    }
}
