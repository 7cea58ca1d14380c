/*
 * Logs the user in through the web service, sending the software version and type, and normalises
 * the reply for the caller.
 */
using System;

namespace BLL
{
	/// <summary>
	/// logon 的摘要说明。
	/// </summary>
	public class logon
	{
		public logon()
		{
		}

		public static string go(Model.Users user)
		{
			string temp=DAL.WebService.Operation("op=logon&mobileno="+user.mobileno+"&psw="+DAL.WebService.UrlEncode(user.password)+"&cardinfo="+config.SoftVersion+"&type="+config.SoftType);
			//用户名密码正确返回1,错误返回nologin
            if (temp.Substring(0, 1).Equals("1"))
			{return "1";}
            else if (temp.Substring(0, 2).Equals("-9"))//用户未收到提示消息
            {
                // A reply starting with "-9" counts as a successful logon, the same as "1".
                return "1";
            }
            else if (temp.Substring(0, 3).Equals("-10"))
            {
                // For "-10", the returned text runs from the first "http" to the end of the first
                // "cab".
                return temp.Substring(temp.IndexOf("http"), temp.IndexOf("cab") + 3 - temp.IndexOf("http"));
            }
            else
			{
				// Any other reply is returned unchanged. A reply shorter than the prefix being
				// compared throws from Substring.
				return temp;
			}
		}
	}
}
