/*
 * Sends the locally stored card to another phone, either as an MMS built from files in the MMS
 * folder beside the assembly or as a plain SMS. Both methods read the card with readlocalcard.read
 * and list each non-blank field as a labelled line, in the same fixed order from name to remark.
 * sendMMS writes that text to con.txt and attaches it with mms.smil and mms.png. sendSMS sends the
 * text through the Outlook session's SMS account.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.IO;
using Model;
using DAL;
using Microsoft.WindowsMobile.PocketOutlook;
using System.Reflection;

namespace BLL
{
    public class sendEcard
    {
        public static string sendMMS(string mobileno, string name,int type)
        {
            try
            {
                string imgFile = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "/MMS/mms.png";
                string smilFile = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "/MMS/mms.smil";
                string conFile = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "/MMS/con.txt";
                // The MMS text starts with a fixed invitation paragraph and a blank line before
                // the field list.
                string con = "您的好友给您发送了一张“电子名片”。您通过www.namecontacts.example下载软件客户端，即可保存这张带头像的名片至通讯录。" + "\n\n";

                Card card = readlocalcard.read();
                // A field that is empty or only spaces is left out. A null field throws, and the
                // method then returns "error".
                if (!card.name.Trim().Equals(""))
                {
                    con += "姓名：" + card.name + "\n";
                }
                if (!card.mobileno.Trim().Equals(""))
                {
                    con += "手机：" + card.mobileno + "\n";
                }
                if (!card.email.Trim().Equals(""))
                {
                    con += "邮箱：" + card.email + "\n";
                }
                if (!card.duty.Trim().Equals(""))
                {
                    con += "职务：" + card.duty + "\n";
                }
                if (!card.dept.Trim().Equals(""))
                {
                    con += "部门：" + card.dept + "\n";
                }
                if (!card.company.Trim().Equals(""))
                {
                    con += "公司：" + card.company + "\n";
                }
                if (!card.companyadress.Trim().Equals(""))
                {
                    con += "地址：" + card.companyadress + "\n";
                }
                if (!card.telephone.Trim().Equals(""))
                {
                    con += "电话：" + card.telephone + "\n";
                }
                if (!card.fax.Trim().Equals(""))
                {
                    con += "传真：" + card.fax + "\n";
                }
                if (!card.postcode.Trim().Equals(""))
                {
                    con += "邮编：" + card.postcode + "\n";
                }
                if (!card.website.Trim().Equals(""))
                {
                    con += "网站：" + card.website + "\n";
                }
                if (!card.remark.Trim().Equals(""))
                {
                    con += "备注：" + card.remark + "\n";
                }

                // con.txt is overwritten on every send, in the system default encoding.
                StreamWriter sw = new StreamWriter(conFile, false, System.Text.Encoding.Default);
                sw.Write(con);
                sw.Flush();
                sw.Close();

                MMSender mmsend = new MMSender();
                // type is a carrier code such as checkMobileno returns. The values 0, 1 and 2 each
                // select a built-in MMSC and proxy, and any other value sets neither.
                if (type == 0)
                {
                    mmsend.SetMMSC("http://mmsc.monternet.com");
                    mmsend.SetProxy("10.0.0.172:80");
                }
                if (type == 1)
                {
                    mmsend.SetMMSC("http://mms.myuni.com.cn");
                    mmsend.SetProxy("10.0.0.172:80");
                }
                if (type == 2)
                {
                    mmsend.SetMMSC("http://mmsc.vnet.mobi");
                    mmsend.SetProxy("10.0.0.200:80");
                }
                // This check runs last, so a non-empty config.MmscUrl overrides whatever the type
                // chose, and its proxy is set even when empty.
                if (config.MmscUrl != "")
                {
                    mmsend.SetMMSC(config.MmscUrl);
                    mmsend.SetProxy(config.MmsProxy);
                }
                MMessage mms = new MMessage();
                // The subject is the given name followed by a fixed suffix.
                mms.SetSubject(name + "的电子名片");
                mms.AddTo(mobileno);
                mms.AddFile(smilFile);
                mms.AddFile(imgFile);
                mms.AddFile(conFile);
                // Returns whatever MMSender.Send reports. Any exception in the whole method
                // becomes the string "error".
                return mmsend.Send(mms);
            }
            catch
            {
                return "error";
            }
        }

        public static bool sendSMS(string mobileno)
        {
            try
            {
                string con = "";
                Card card = readlocalcard.read();
                // Builds the same field list as sendMMS without the invitation text, so a card
                // with only blank fields sends an empty message.
                if (!card.name.Trim().Equals(""))
                {
                    con += "姓名：" + card.name + "\n";
                }
                if (!card.mobileno.Trim().Equals(""))
                {
                    con += "手机：" + card.mobileno + "\n";
                }
                if (!card.email.Trim().Equals(""))
                {
                    con += "邮箱：" + card.email + "\n";
                }
                if (!card.duty.Trim().Equals(""))
                {
                    con += "职务：" + card.duty + "\n";
                }
                if (!card.dept.Trim().Equals(""))
                {
                    con += "部门：" + card.dept + "\n";
                }
                if (!card.company.Trim().Equals(""))
                {
                    con += "公司：" + card.company + "\n";
                }
                if (!card.companyadress.Trim().Equals(""))
                {
                    con += "地址：" + card.companyadress + "\n";
                }
                if (!card.telephone.Trim().Equals(""))
                {
                    con += "电话：" + card.telephone + "\n";
                }
                if (!card.fax.Trim().Equals(""))
                {
                    con += "传真：" + card.fax + "\n";
                }
                if (!card.postcode.Trim().Equals(""))
                {
                    con += "邮编：" + card.postcode + "\n";
                }
                if (!card.website.Trim().Equals(""))
                {
                    con += "网站：" + card.website + "\n";
                }
                if (!card.remark.Trim().Equals(""))
                {
                    con += "备注：" + card.remark + "\n";
                }
                // The session is opened only after the text is built, so a failure while reading
                // the card never opens it.
                OutlookSession outlookSession = new OutlookSession();
                SmsMessage message = new SmsMessage(mobileno, con);
                outlookSession.SmsAccount.Send(message);
                outlookSession.Dispose();
                // true means only that Send returned without throwing, not that the message
                // arrived. Any exception gives false.
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
