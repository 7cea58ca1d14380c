/*
 * Sends free-text feedback, Base64-encoded and then URL-encoded as one parameter. Returns true
 * only when the reply is exactly "1", and false on any other reply or exception.
 */
using System;
using DAL;

namespace BLL
{
    public class feedbackOperation
    {
        public static bool send(string con)
        {
            try
            {
                //数据先编码
                string uploadinfo = WebService.UrlEncode(WebService.EncodeBase64(con));
                //返回相应信息
                return WebService.Operation("op=feedback&cardinfo=" + uploadinfo).Equals("1");
            }
            catch
            {
                return false;
            }
        }
    }
}
