/*
 * Sends confirmation requests to the web service with the user's mobile number and URL-encoded
 * password: allsave names no card, while save2 names one card by mobile and id. Both calls discard
 * the reply.
 */
namespace BLL
{
    public class confirmNewCard
    {
        public static void allconfirm(Model.Users user)
        {
            DAL.WebService.Operation("op=allsave&mobileno=" + user.mobileno + "&psw=" + DAL.WebService.UrlEncode(user.password));
        }

        public static void confirm(Model.Users user,string mobile,string id)
        {
            DAL.WebService.Operation("op=save2&mobileno=" + user.mobileno + "&psw=" + DAL.WebService.UrlEncode(user.password) + "&mobile=" + DAL.WebService.UrlEncode(mobile) +"&id="+DAL.WebService.UrlEncode(id));
        }
    }
}
