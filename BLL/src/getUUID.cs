/*
 * Asks the service for the UUID of a mobile number. A reply starting with '-' counts as success,
 * and the text after its first colon becomes uuidno. Any other reply fills both fields with the
 * same fixed failure marker, which callers can compare against. An empty reply makes Substring
 * throw to the caller.
 */
using System;
using Model;
using DAL;

namespace BLL
{
    public class getUUID
    {
        public static UUID get(string Mobileno)
        {
            UUID uuid;
            string result = WebService.Operation("op=checkuser&mobileno=" + Mobileno);
            //检查是否返回正确
            if (result.Substring(0, 1).Equals("-"))
            {
                //正确返回
                uuid = new UUID();
                uuid.mobileno = Mobileno;
                uuid.uuidno = result.Split(':')[1];
                return uuid;
            }
            else
            {
                //错误返回
                uuid = new UUID();
                uuid.uuidno = "失败";
                uuid.mobileno = "失败";
                return uuid;
            }
        }
    }
}
