/*
 * xUnit tests of the library's offline parts: display ratios, card drawing, head-picture cropping,
 * the local config, uuid, card and head files, number classification, and writing cards into the
 * Pocket Outlook contact store. Each test inherits Fixture, whose constructor clears those files
 * first, so assertions of absence at a test's start rely on it. Colour checks read single pixels
 * from drawn or saved bitmaps and compare them by ARGB value.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.WindowsMobile.PocketOutlook;
using Model;
using Xunit;

namespace BLL.Tests
{
    public class LocalTests : Fixture
    {
        [Fact]
        public void DisplayModeAndRatiosOnThePhoneScreen()
        {
            // Both ratio methods fill their ref arguments. Resetting width and height to 0 between
            // the calls shows that the second call sets them itself rather than keeping the first
            // call's values.
            Assert.Equal(DisplayMode.Portrait, DisplayManager.GetDisplayMode());
            float width = 0, height = 0;
            DisplayManager.GetDisplayRatiosByScreenSize(ref width, ref height);
            Assert.Equal(new[] { 1f, 1f }, new[] { width, height });
            width = height = 0;
            using (Form form = new Form())
                DisplayManager.GetDisplayRatiosByDpi(form, ref width, ref height);
            Assert.Equal(new[] { 1f, 1f }, new[] { width, height });
        }

        [Fact]
        public void DrawPutsTheHeadWhereEachStyleWantsItOnTheBackground()
        {
            Card card = Sample("13800000000", "张三");
            card.headimage = Solid(50, 50, Color.Red);
            card.backimg = "2";
            // The background is sampled at (0,0) of 2.png and compared with the drawn card's
            // top-right pixel (219,0), a spot the test expects no style to cover.
            Color background = new Bitmap(Path.Combine(Dir, "CardImages/2.png")).GetPixel(0, 0);
            // These are the expected top-left corners of the head for styles 1 to 5. The checked
            // pixel is 25 px in from the corner, the centre of the 50×50 head; for style 1 that is
            // (183,60).
            Point[] heads = { new Point(158, 35), new Point(8, 15), new Point(158, 25), new Point(8, 15), new Point(10, 10) };
            for (int style = 1; style <= 5; style++)
            {
                card.styleindex = style.ToString();
                Bitmap drawn = drawcard.Draw(card);
                // Every style yields a 220×132 card, whatever the head's size.
                Assert.Equal(new Size(220, 132), drawn.Size);
                Assert.Equal(background.ToArgb(), drawn.GetPixel(219, 0).ToArgb());
                Assert.Equal(Color.Red.ToArgb(), drawn.GetPixel(heads[style - 1].X + 25, heads[style - 1].Y + 25).ToArgb());
            }

            // A backimg with no matching file must fall back to the background of 1.png.
            card.backimg = "missing";
            Color first = new Bitmap(Path.Combine(Dir, "CardImages/1.png")).GetPixel(0, 0);
            Assert.Equal(first.ToArgb(), drawcard.Draw(card).GetPixel(219, 0).ToArgb());
        }

        [Fact]
        public void ConvertCutsTheMiddleSquareOfWideAndTallPictures()
        {
            // The red square spans x 25 to 74, the middle 50×50 of this 100×50 picture, with blue
            // margins left and right. The rotated copy is 50×100 with the square in the middle, so
            // both orientations and the file-path overload must give an all-red 50×50 head.
            Bitmap wide = Solid(100, 50, Color.Blue);
            using (Graphics g = Graphics.FromImage(wide))
                g.FillRectangle(Brushes.Red, 25, 0, 50, 50);
            Bitmap tall = new Bitmap(wide);
            tall.RotateFlip(RotateFlipType.Rotate90FlipNone);
            string tallFile = Path.Combine(Path.GetTempPath(), "tall.png");
            tall.Save(tallFile);
            foreach (Bitmap head in new[] { convertImage.convert(wide), convertImage.convert(tall), convertImage.convert(tallFile) })
            {
                Assert.Equal(new Size(50, 50), head.Size);
                // Sampling near opposite corners detects a crop shifted toward either blue margin.
                Assert.Equal(Color.Red.ToArgb(), head.GetPixel(1, 1).ToArgb());
                Assert.Equal(Color.Red.ToArgb(), head.GetPixel(48, 48).ToArgb());
            }
        }

        [Fact]
        public void ConfigIsWrittenAndReadBack()
        {
            // With config.dat deleted by the fixture, getConfig still returns a config, and its
            // IsAutoLogin is false.
            Assert.False(systemconfigOperation.getConfig().IsAutoLogin);
            SystemConfig sc = new SystemConfig();
            sc.IsRemeberPass = true;
            sc.IsAutoLogin = false;
            sc.Mobileno = "13800000000";
            sc.Password = "123456";
            sc.Type = 2;
            systemconfigOperation.writeConfig(sc);
            SystemConfig read = systemconfigOperation.getConfig();
            // Every written field, including the integer Type, must survive the round trip through
            // the file.
            Assert.Equal(new object[] { true, false, "13800000000", "123456", 2 }, new object[] { read.IsRemeberPass, read.IsAutoLogin, read.Mobileno, read.Password, read.Type });
        }

        [Fact]
        public void UuidIsKeptUntilDeleted()
        {
            // This starts false only because the fixture deleted uuid.dat.
            Assert.False(hasUUID.has());
            writeuuid.write("0123456789abcdef0123456789abcdef", "13800000000");
            Assert.True(hasUUID.has());
            UUID uuid = readLocalUUID.read();
            Assert.Equal("0123456789abcdef0123456789abcdef", uuid.uuidno);
            Assert.Equal("13800000000", uuid.mobileno);
            writeuuid.del();
            Assert.False(hasUUID.has());
        }

        [Fact]
        public void WithoutCardFileTheDefaultCardIsRead()
        {
            Assert.False(hasLocalCard.has());
            Assert.Equal(getGarnevanCard.get().name, readlocalcard.read().name);
        }

        [Fact]
        public void WrittenCardIsReadBackWithItsSkin()
        {
            // The string form seeds card.dat with cardid 1001 between its § marks. Sample sets no
            // cardid, so the 1001 read back must survive from this first write, while the Card's
            // own backimg 4 and styleindex 5 replace 2 and 3.
            writecard.write("$$§2§§3§§1001§");
            Card card = Sample("13800000000", "张三");
            card.backimg = "4";
            card.styleindex = "5";
            writecard.write(card);

            Card read = readlocalcard.read();
            Assert.Equal(new[] { "张三", "13800000000", "经理", "010-12345678", "张三@example.com", "", "示例公司", "销售部", "www.example.com", "示例路2号", "", "100000", "4", "5", "1001" },
                new[] { read.name, read.mobileno, read.duty, read.telephone, read.email, read.fax, read.company, read.dept, read.website, read.companyadress, read.remark, read.postcode, read.backimg, read.styleindex, read.cardid });
            Assert.NotEmpty(read.createtime);
            Users user = new Users();
            user.mobileno = "13800000000";
            // hasLocalCard(user) is expected to compare the stored card's number with the user's,
            // so a different number gives false.
            Assert.True(hasLocalCard.has(user));
            user.mobileno = "13800000001";
            Assert.False(hasLocalCard.has(user));
        }

        [Fact]
        public void HeadIsSavedAndReadLocally()
        {
            Users user = new Users();
            user.mobileno = "13800000000";
            Card card = Sample(user.mobileno, "张三");
            card.headimage = Solid(50, 50, Color.Green);
            Assert.False(hasLocalHead.has(user.mobileno));
            saveHead.save(user, card);
            Assert.True(hasLocalHead.has(user.mobileno));
            // getHeadString gives the path of the head file that save wrote for this number.
            Assert.True(File.Exists(readLocalHead.getHeadString(user.mobileno)));
            Assert.Equal(Color.Green.ToArgb(), readLocalHead.read(user.mobileno).GetPixel(10, 10).ToArgb());

            // The temporary head goes to the fixed UserHead/temp.png, not to the file for this
            // number.
            saveHead.saveTemp(user, card);
            Assert.True(File.Exists(Path.Combine(Dir, "UserHead/temp.png")));
            saveHead.delTemp();
            Assert.False(File.Exists(Path.Combine(Dir, "UserHead/temp.png")));
        }

        [Fact]
        public void NumberChecks()
        {
            Assert.True(checkMobileno.check("13800000000"));
            Assert.False(checkMobileno.check("23800000000"));
            Assert.False(checkMobileno.check("1380000000"));
            Assert.False(checkMobileno.check(""));
            // The expected classes by prefix are 0 for 138 and 188, 1 for 130 and 186, 2 for 133
            // and 189, and 3 for 170.
            Assert.Equal(new[] { 0, 0, 1, 1, 2, 2, 3 }, new[] { "13800000000", "18800000000", "13000000000", "18600000000", "13300000000", "18900000000", "17000000000" }.Select(checkMobileno.checkTypeByMobile));
            // The expected IMSI classes are 0 for 46000 and 46002, 1 for 46001 and 2 for 46003.
            // The 310 prefix and the too-short "4600" both give 3.
            Assert.Equal(new[] { 0, 0, 1, 2, 3, 3 }, new[] { "460001234567890", "460021234567890", "460011234567890", "460031234567890", "310001234567890", "4600" }.Select(checkMobileno.checkTypeByIMSI));
        }

        [Fact]
        public void SaveToPhoneAddsThenUpdatesTheContact()
        {
            Card card = Sample(NewNumber(), "李四");
            // The head is saved under the card's number beforehand and is expected to become the
            // contact's picture, as the green check below confirms.
            saveHead.save(new Users { mobileno = card.mobileno }, new Card { headimage = Solid(50, 50, Color.Green) });
            // The stub contact store is static for the whole process, so contacts from earlier
            // tests remain. Counting first makes the assertion relative, and NewNumber keeps this
            // contact's number unique.
            ContactCollection items = new OutlookSession().Contacts.Items;
            int before = items.Count;
            saveToPhone.save(card);
            card.name = "李四二";
            saveToPhone.save(card);

            // The second save must update the same contact, not add one, so there is exactly one
            // more than before, found by mobile number.
            Assert.Equal(before + 1, items.Count);
            Contact saved = items.Cast<Contact>().Single(c => c.MobileTelephoneNumber == card.mobileno);
            // LastName and FileAs both hold the name from the second save.
            Assert.Equal(new[] { "李四二", "李四二", "经理", "010-12345678", "李四@example.com", "示例公司", "销售部", "示例路2号", "100000" },
                new[] { saved.LastName, saved.FileAs, saved.Title, saved.BusinessTelephoneNumber, saved.Email1Address, saved.CompanyName, saved.Department, saved.BusinessAddressStreet, saved.BusinessAddressPostalCode });
            Assert.Equal(Color.Green.ToArgb(), saved.Picture.GetPixel(5, 5).ToArgb());
        }

        [Fact]
        public void RestoreToPhoneAddsThenUpdatesTheContact()
        {
            Card card = Sample(NewNumber(), "王五");
            ContactCollection items = new OutlookSession().Contacts.Items;
            int before = items.Count;
            saveToPhone.restoreToPhone(card);
            card.duty = "总监";
            saveToPhone.restoreToPhone(card);
            Assert.Equal(before + 1, items.Count);
            // The Title shows that the second call's duty reached the stored contact.
            Assert.Equal("总监", items.Cast<Contact>().Single(c => c.MobileTelephoneNumber == card.mobileno).Title);
        }
    }
}
