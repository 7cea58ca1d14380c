/*
 * Provides small static checks: whether uuid.dat or card.dat exists beside the executing assembly,
 * whether card.dat belongs to a given user, and how a mobile number or IMSI maps to a carrier
 * code. The codes 0, 1 and 2 from checkTypeByMobile and checkTypeByIMSI are the values that
 * sendEcard.sendMMS takes as its type to choose an MMSC. Both methods return 3 for anything they
 * do not match.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Reflection;
using DAL;
using Model;

namespace BLL
{
    public class hasUUID
    {
        public static bool has()
        {
            // Only existence is checked, so an empty file still counts.
            if (File.Exists(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "/uuid.dat"))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    public class hasLocalCard
    {
        public static bool has()
        {
            if (File.Exists(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "/card.dat"))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public static bool has(Users user)
        {
            string pathString = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "/card.dat";
            if (File.Exists(pathString))
            {
                //文件存在直接读取
                StreamReader sr = new StreamReader(pathString, System.Text.Encoding.Default);
                string line = sr.ReadLine();
                sr.Close();
                // card.dat holds one line in which the segment after the first '$' is the card and
                // field 1 of that segment is the mobile number, as writecard lays it out. An empty
                // file makes line null, and Split then throws.
                string[] strs1 = line.Split('$');
                string[] strs2 = strs1[1].Split('§');
                if (strs2[1] == user.mobileno)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }
    }

    public class checkMobileno
    {
        public static bool check(string mobile)
        {
            try
            {
                // The first character is tested on the raw string but the length after Trim, so a
                // leading space fails. An empty or null string throws and falls to the catch,
                // which returns false.
                if (mobile.Substring(0, 1).Equals("1") & mobile.Trim().Length == 11)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        public static int checkTypeByMobile(string mobile)
        {
            // Needs at least three characters, otherwise Substring throws and nothing here catches
            // it.
            string prefix = mobile.Substring(0, 3);
            List<string> cmm = new List<string>();
            cmm.Add("134");
            cmm.Add("135");
            cmm.Add("136");
            cmm.Add("137");
            cmm.Add("138");
            cmm.Add("139");
            cmm.Add("150");
            cmm.Add("151");
            cmm.Add("152");
            cmm.Add("188");

            List<string> cun = new List<string>();
            cun.Add("130");
            cun.Add("131");
            cun.Add("132");
            cun.Add("155");
            cun.Add("156");
            cun.Add("186");

            List<string> ctc = new List<string>();
            ctc.Add("133");
            ctc.Add("153");
            ctc.Add("189");

            if (cmm.Contains(prefix))
            {
                return 0;
            }
            else if (cun.Contains(prefix))
            {
                return 1;
            }
            else if (ctc.Contains(prefix))
            {
                return 2;
            }
            else
            {
                return 3;
            }
        }

        public static int checkTypeByIMSI(string imsi)
        {
            // At least five digits are needed: the first three are the country code and the next
            // two the network code.
            if (imsi.Length > 4)
            {
                string mcc = imsi.Substring(0, 3);
                string mnc = imsi.Substring(3, 2);

                if (mcc == "460")
                {
                    if (mnc == "00" | mnc == "02" | mnc == "07")
                    {
                        return 0;
                    }
                    else if (mnc == "01" | mnc == "06" | mnc == "09")
                    {
                        return 1;
                    }
                    else
                    {
                        // Under this country code any unlisted network gives 2, whereas
                        // checkTypeByMobile gives 3 for unlisted prefixes.
                        return 2;
                    }
                }
                else
                {
                    return 3;
                }
            }
            else
            {
                return 3;
            }
        }
    }
}
