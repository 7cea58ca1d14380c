using System;

namespace BLL
{
    public class uuidlogon
    {
        public static bool go(Model.UUID uuid,Model.Users user)
        {
            string temp = DAL.WebService.Operation("op=uuidlogon&id=" + uuid.uuidno + "&psw=" + DAL.WebService.UrlEncode(user.password) + "&cardinfo="+config.SoftVersion+"&type="+config.SoftType);
            //right: the bound mobile number; else nologin
            return temp.Length >= 11 && temp.Substring(0, 11).Equals(uuid.mobileno);
        }
    }
}
