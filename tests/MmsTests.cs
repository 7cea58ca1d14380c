/*
 * Tests the card sending paths: MMS through a test MMSC, SMS through the Pocket Outlook sent
 * folder, and the MMessage and MMSender classes directly. The tests check the recipient address
 * form, the text and SMIL inside the package and how the subject is encoded. They also cover the
 * rule of one SMIL file per message, reading a part while another stream holds the file, and
 * refusal of oversized or incomplete packages before anything is posted.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.WindowsMobile.PocketOutlook;
using Xunit;

namespace BLL.Tests
{
    public class MmsTests : Fixture
    {
        [Fact]
        public void SendMmsPostsTheCardToTheMmsc()
        {
            UserWithCard(NewUser(), "张三");
            config.MmscUrl = Service.Url + "mmsc";
            // The finally block resets the MMSC URL even when the send or its assertion fails.
            try
            {
                Assert.Equal("successful", sendEcard.sendMMS("13900000001", "欧阳张三丰", 0));
            }
            finally
            {
                config.MmscUrl = "";
            }
            // Last() takes the newest message the test service recorded, which is the one just
            // sent.
            CardService.Service.Mms mms = Service.MmsReceived.Last();
            // The plain number passed to sendMMS reaches the MMSC as "+86" plus the number with a
            // "/TYPE=PLMN" suffix.
            Assert.Equal(new[] { "+8613900000001/TYPE=PLMN" }, mms.To);
            string text = Encoding.UTF8.GetString(mms.Data);
            Assert.Contains("姓名：张三", text);
            Assert.Contains("<smil>", text);
            //a subject of 32 bytes with its charset and end takes the quoted length form
            byte[] subject = Encoding.UTF8.GetBytes("欧阳张三丰的电子名片");
            // Scans the package byte by byte for the UTF-8 subject; First throws if the subject is
            // absent. The subject is 10 characters of 3 bytes each, which is 30 bytes, plus the
            // charset byte and the end byte, giving 32 (0x20), the third checked byte.
            int at = Enumerable.Range(0, mms.Data.Length).First(i => mms.Data.Skip(i).Take(subject.Length).SequenceEqual(subject));
            Assert.Equal(new byte[] { 0x96, 0x1F, 0x20, 0xEA }, mms.Data.Skip(at - 4).Take(4));
        }

        [Fact]
        public void SendSmsTextsTheFilledFieldsOfTheCard()
        {
            UserWithCard(NewUser(), "张三");
            Assert.True(sendEcard.sendSMS("13900000002"));
            // A fresh OutlookSession reads the SMS sent folder, and Last() picks the message just
            // sent.
            SmsMessage sms = new OutlookSession().SmsAccount.Sent.Last();
            Assert.Equal("13900000002", sms.To);
            Assert.StartsWith("姓名：张三\n手机：", sms.Body);
            Assert.Contains("电话：010-12345678\n", sms.Body);
            // The body must hold the name line first and the phone line, and no fax label at all.
            Assert.DoesNotContain("传真", sms.Body);
        }

        [Fact]
        public void MessageNeedsOneSmilFile()
        {
            MMessage mms = new MMessage();
            mms.AddFile(Path.Combine(Dir, "MMS/mms.png"));
            // Without a SMIL part MakeMMSContent throws, and a second SMIL file is refused when it
            // is added, so a message holds exactly one.
            Assert.Throws<Exception>(() => mms.MakeMMSContent());
            mms.AddFile(Path.Combine(Dir, "MMS/mms.smil"));
            Assert.NotEmpty(mms.MakeMMSContent());
            Assert.Throws<Exception>(() => mms.AddFile(Path.Combine(Dir, "MMS/mms.smil")));
        }

        [Fact]
        public void PartIsTypedAndReadWhileAnotherProgramHoldsTheFile()
        {
            string head = Path.Combine(Path.GetTempPath(), "HEAD.PNG");
            File.Copy(Path.Combine(Dir, "MMS/mms.png"), head, true);
            MMessage mms = new MMessage();
            mms.AddFile(Path.Combine(Dir, "MMS/mms.smil"));
            mms.AddFile(head);
            byte[] content;
            // The stream holds the file with read sharing, so MakeMMSContent must open it for
            // reading only and allow other readers.
            using (new FileStream(head, FileMode.Open, FileAccess.Read, FileShare.Read))
                content = mms.MakeMMSContent();
            // Latin-1 maps each byte to one character, so the byte layout of the package can be
            // checked with string methods.
            Encoding latin1 = Encoding.GetEncoding("iso-8859-1");
            string text = latin1.GetString(content);
            // The part header carries the type found from the upper-case .PNG name, followed by
            // the file name in angle brackets.
            Assert.Contains("image/png\0\u00C0\"<HEAD.PNG>", text);
            Assert.EndsWith(latin1.GetString(File.ReadAllBytes(head)), text);
        }

        [Fact]
        public void SenderRefusesAPackageOver50KOrWithAMissingFile()
        {
            string big = Path.Combine(Path.GetTempPath(), "big.png");
            // 51200 bytes is 50 × 1024, so with the SMIL added the package is over 50K.
            File.WriteAllBytes(big, new byte[51200]);
            MMessage mms = new MMessage();
            mms.AddTo("13900000003");
            mms.AddFile(Path.Combine(Dir, "MMS/mms.smil"));
            mms.AddFile(big);
            MMSender sender = new MMSender();
            sender.SetMMSC(Service.Url + "mmsc");
            sender.SetProxy("");
            int received = Service.MmsReceived.Count;
            Assert.Equal("The package is too large!", sender.Send(mms));
            // The unchanged count shows a refused package is never posted to the MMSC.
            Assert.Equal(received, Service.MmsReceived.Count);

            mms = new MMessage();
            mms.AddTo("13900000003");
            mms.AddFile(Path.Combine(Dir, "MMS/mms.smil"));
            mms.AddFile(Path.Combine(Dir, "MMS/missing.png"));
            // A missing part is reported by a message that names the file, and again nothing is
            // posted.
            Assert.Contains("missing.png", sender.Send(mms));
            Assert.Equal(received, Service.MmsReceived.Count);
        }
    }
}
