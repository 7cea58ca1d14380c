/*
 * Loads and saves login settings in config.dat beside the assembly as one '|'-separated line:
 * remember flag, auto-login flag, mobile number, password and type. getConfig returns a default
 * SystemConfig when the file is missing.
 */
using System;
using System.Text;
using System.IO;
using System.Reflection;

namespace BLL
{
    public class systemconfigOperation
    {
        public static string configPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "/config.dat";
        public static Model.SystemConfig getConfig()
        {
            Model.SystemConfig sc = new Model.SystemConfig();
            if (File.Exists(configPath))
            {
                //文件存在直接读取
                StreamReader sr;
                sr = new StreamReader(configPath, System.Text.Encoding.Default);
                string line = sr.ReadLine();
                sr.Close();
                string[] theData = line.Split('|');
                // Only "0" means false, and any other text in a flag field reads as true.
                if (theData[0] == "0")
                {
                    sc.IsRemeberPass = false;
                }
                else
                {
                    sc.IsRemeberPass = true;
                }
                if (theData[1] == "0")
                {
                    sc.IsAutoLogin = false;
                }
                else
                {
                    sc.IsAutoLogin = true;
                }
                sc.Mobileno = theData[2];
                // The password is everything between field 2 and the last field, rejoined with
                // '|', so a password containing '|' survives the round trip. For example,
                // "1|0|m|a|b|2" gives password "a|b" and Type 2. A line with fewer than five
                // fields makes the count negative, and Join throws.
                sc.Password = string.Join("|", theData, 3, theData.Length - 4);
                sc.Type = Convert.ToInt16(theData[theData.Length - 1]);
                //把读到的数据存入对象
            }

            return sc;

        }

        public static void writeConfig(Model.SystemConfig sc)
        {
            //对象转化为字符串
            string rem;
            string auto;
            if (sc.IsRemeberPass)
            {
                rem = "1";
            }
            else
            {
                rem = "0";
            }
            if (sc.IsAutoLogin)
            {
                auto = "1";
            }
            else
            {
                auto = "0";
            }
            StreamWriter sw = new StreamWriter(configPath, false, System.Text.Encoding.Default);
            // Nothing is escaped here, and getConfig's rejoining of the middle fields is what
            // keeps the password intact.
            string toWrite = rem + "|" + auto + "|" + sc.Mobileno + "|" + sc.Password + "|" + sc.Type.ToString();
            sw.Write(toWrite);
            sw.Flush();
            sw.Close();

        }
    }
}
