/*
 * Checks a mobile number with the service; a reply such as "-2:message" returns "message", and any
 * other reply returns "1".
 */
using System;

namespace BLL
{
    public class sendInitPassword
    {
        public static string send(string mobileno)
        {
            string result = DAL.WebService.Operation("op=checkuser2&mobileno=" + mobileno+"&type="+config.SoftType+"&cardinfo="+config.SoftVersion);
            if (result.Substring(0, 1).Equals("-"))
            {
                return result.Split(':')[1];
            }
            else
                return "1";
        }
    }
}
