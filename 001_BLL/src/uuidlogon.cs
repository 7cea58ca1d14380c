using System;

namespace BLL
{
    public class uuidlogon
    {
        public static bool go(Model.UUID uuid,Model.Users user)
        {
            return DAL.WebService.Operation("op=uuidlogon&id=" + uuid.uuidno + "&psw=" + user.password + "&cardinfo="+config.SoftVersion+"&type="+config.SoftType).Substring(0, 11).Equals(uuid.mobileno);
        }
    }
}
