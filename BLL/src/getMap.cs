/*
 * Requests a map link for an address from the web service, sending the address Base64-encoded and
 * then URL-encoded, and returns the raw reply.
 */
namespace BLL
{
    public class getMap
    {
        public static string getMapUrl(Model.Users u, string address)
        {
            string adr = DAL.WebService.UrlEncode(DAL.WebService.EncodeBase64(address));
            return DAL.WebService.Operation("op=googlemap&mobileno=" + u.mobileno + "&psw=" + DAL.WebService.UrlEncode(u.password) + "&cardinfo=" + adr);
        }
    }
}
