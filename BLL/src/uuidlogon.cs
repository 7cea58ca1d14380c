/*
 * Logs in by device id and password. It succeeds only when the reply is at least 11 characters
 * long and its first 11 characters equal the UUID's stored mobile number.
 */
using System;

namespace BLL
{
    public class uuidlogon
    {
        public static bool go(Model.UUID uuid,Model.Users user)
        {
            string result = DAL.WebService.Operation("op=uuidlogon&id=" + uuid.uuidno + "&psw=" + DAL.WebService.UrlEncode(user.password) + "&cardinfo="+config.SoftVersion+"&type="+config.SoftType);
            //right: the bound mobile number; else nologin
            return result.Length >= 11 && result.Substring(0, 11).Equals(uuid.mobileno);
        }
    }
}
