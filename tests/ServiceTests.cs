/*
 * Exercises the client operations against the test service of the fixture, each test building
 * fresh accounts with NewUser and chaining real calls. The areas covered are the initial password,
 * logon with password or device id, password change, storing and fetching cards, sending cards and
 * reading the inbox and outbox, new and updated card notices, contact backup, feedback and map
 * URLs. Several checks read shared counters such as curnum, maxnum and pernum right after the call
 * that sets them, so the order of calls matters.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using Microsoft.WindowsMobile.PocketOutlook;
using Model;
using Xunit;

namespace BLL.Tests
{
    public class ServiceTests : Fixture
    {
        [Fact]
        public void InitialPasswordMakesTheAccountAndRefusesWhatIsNoNumber()
        {
            Users user = NewUser();
            // A new account gets a password of exactly six digits.
            Assert.Matches("^[0-9]{6}$", user.password);
            // A five-digit input is not answered with "1", the success value.
            Assert.NotEqual("1", sendInitPassword.send("12345"));
        }

        [Fact]
        public void LogonChecksThePasswordAndTheVersion()
        {
            Users user = NewUser();
            Assert.Equal("1", logon.go(user));
            Service.LatestVersion = "2.1";
            try
            {
                // When the service reports a newer version, logon returns the download URL of that
                // client cab instead of "1". The finally block restores "2.0" for later tests.
                Assert.Equal(Service.Url + "setup/client2.1.cab", logon.go(user));
            }
            finally
            {
                Service.LatestVersion = "2.0";
            }
            user.password += "0";
            Assert.Equal("nologin", logon.go(user));
        }

        [Fact]
        public void LogonWithTheDeviceId()
        {
            Users user = NewUser();
            UUID got = getUUID.get(user.mobileno);
            // A device id is 32 characters long; it is written locally and read back for logon,
            // which still needs the right password.
            Assert.Equal(32, got.uuidno.Length);
            writeuuid.write(got.uuidno, got.mobileno);
            Assert.True(uuidlogon.go(readLocalUUID.read(), user));
            Assert.False(uuidlogon.go(readLocalUUID.read(), new Users { mobileno = user.mobileno, password = "0" }));
            // For a number without an account, the uuidno field carries "失败" instead of an id.
            Assert.Equal("失败", getUUID.get(NewNumber()).uuidno);
        }

        [Fact]
        public void ChangePasswordNeedsTheOldOne()
        {
            Users user = NewUser();
            Assert.True(changepassOperation.change(user, "654321"));
            // A second change made with the same object is refused. Logon succeeds only once the
            // password is set to the new value.
            Assert.False(changepassOperation.change(user, "111111"));
            user.password = "654321";
            Assert.Equal("1", logon.go(user));
        }

        [Fact]
        public void MyCardOfANewAccountIsTheDefaultCard()
        {
            Users user = NewUser();
            Assert.Equal(getGarnevanCard.get().name, getmycard.get(user).name);
            // Fetching the card of a new account also leaves a card stored locally.
            Assert.True(hasLocalCard.has());
        }

        [Fact]
        public void SavedCardComesBackFromTheServiceAndCardFile()
        {
            Users user = NewUser();
            Card card = UserWithCard(user, "张三");
            // These are the eleven fields of the sample card, including backimg "2" and styleindex
            // "3"; the head image is checked by the red pixel at (25, 25).
            Assert.Equal(new[] { "张三", user.mobileno, "经理", "010-12345678", "张三@example.com", "示例公司", "销售部", "示例路2号", "100000", "2", "3" },
                new[] { card.name, card.mobileno, card.duty, card.telephone, card.email, card.company, card.dept, card.companyadress, card.postcode, card.backimg, card.styleindex });
            Assert.Equal(Color.Red.ToArgb(), ((Bitmap)card.headimage).GetPixel(25, 25).ToArgb());

            // After the head image file is deleted, readlocalcard must still return the red head.
            File.Delete(readLocalHead.getHeadString(user.mobileno));
            Card local = readlocalcard.read();
            Assert.Equal(new[] { "张三", card.cardid }, new[] { local.name, local.cardid });
            Assert.Equal(Color.Red.ToArgb(), ((Bitmap)local.headimage).GetPixel(25, 25).ToArgb());

            // Another account can fetch the card by its id. A wrong password gets the default card
            // instead.
            Card other = getmycard.get(NewUser(), card.cardid);
            Assert.Equal(new[] { "张三", card.cardid }, new[] { other.name, other.cardid });
            Assert.Equal(Color.Red.ToArgb(), ((Bitmap)other.headimage).GetPixel(25, 25).ToArgb());
            Assert.Equal(getGarnevanCard.get().name, getmycard.get(new Users { mobileno = user.mobileno, password = "0" }, card.cardid).name);
        }

        [Fact]
        public void SaveMyCardFailsForAnUnknownNumber()
        {
            Users user = NewUser();
            getmycard.get(user);
            Card card = Sample(NewNumber(), "张三");
            card.headimage = Solid(50, 50, Color.Red);
            // Saving is refused when the card carries a number other than that of the account.
            Assert.False(saveMyCard.save(user, card));
        }

        [Fact]
        public void CardsSentByTheServiceArriveInTheInbox()
        {
            Users sender = NewUser(), receiver = NewUser();
            UserWithCard(sender, "张三");
            Assert.True(sendSystemCard.send(sender, Sample(receiver.mobileno, "李四")));
            sendSystemCard.send(sender, receiver.mobileno, "李四");
            sendSystemCard.sendMMS(sender, receiver.mobileno, "李四");
            sendSystemCard.sendSMS(sender, receiver.mobileno, "李四");
            // The card overload, the number overload, the MMS path and the SMS path each add one
            // card from 张三, giving 4.
            Assert.Equal(4, inboxOperation.getInboxCards(receiver, "").Count(c => c.name == "张三"));

            StringWriter printed = new StringWriter();
            TextWriter stdout = Console.Out;
            // Console output is redirected so the error line can be captured, then restored.
            Console.SetOut(printed);
            sendSystemCard.uploaderror(sender, receiver.mobileno, "李四", "a&b");
            Console.SetOut(stdout);
            // The printed line ends with the name, number and message, with the & left as is.
            Assert.Contains("李四:" + receiver.mobileno + "): a&b", printed.ToString());
        }

        [Fact]
        public void InboxComesInPagesAndCardsCanBeDeleted()
        {
            Users sender = NewUser(), other = NewUser(), receiver = NewUser();
            Card card = UserWithCard(sender, "张三");
            UserWithCard(other, "王五");
            for (int i = 0; i < 6; i++)
                sendSystemCard.send(sender, receiver.mobileno, "李四");
            sendSystemCard.send(other, receiver.mobileno, "李四");

            Card[] page = inboxOperation.getInboxCards(receiver, "");
            // Seven cards are in the inbox. The first page, requested with "", holds 5 of them,
            // curnum becomes 5, and maxnum counts all 7.
            Assert.Equal(new[] { 5, 5, 7 }, new[] { page.Length, inboxOperation.curnum, inboxOperation.maxnum });
            // The newest card comes first, so 王五, sent last, precedes the 张三 cards.
            Assert.Equal(new[] { "王五", "张三" }, page.Take(2).Select(c => c.name));
            Card first = page[1];
            Assert.Equal(new[] { card.cardid, "2", "3", sender.mobileno }, new[] { first.cardid, first.backimg, first.styleindex, first.mobileno });
            Assert.False(first.hasread);
            Assert.Equal(Color.Red.ToArgb(), ((Bitmap)first.headimage).GetPixel(25, 25).ToArgb());

            // Passing "5" starts after the first five cards. That leaves 2 cards, and curnum
            // becomes 5 + 2 = 7.
            page = inboxOperation.getInboxCards(receiver, "5");
            Assert.Equal(new[] { 2, 7, 5 }, new[] { page.Length, inboxOperation.curnum, inboxOperation.pernum });

            // All six copies share 张三's card id, and one delete removes them all. A repeated
            // delete returns false, leaving only 王五.
            Assert.True(inboxOperation.deletCard(card.cardid, receiver));
            Assert.False(inboxOperation.deletCard(card.cardid, receiver));
            Assert.Equal("王五", inboxOperation.getInboxCards(receiver, "").Single().name);
        }

        [Fact]
        public void RepliedCardIsMarkedInTheInbox()
        {
            Users sender = NewUser(), receiver = NewUser();
            UserWithCard(sender, "张三");
            sendSystemCard.send(sender, receiver.mobileno, "李四");
            Assert.False(inboxOperation.getInboxCards(receiver, "").Single().hasreply);
            sendSystemCard.send(receiver, sender.mobileno, "张三");
            // Once the receiver sends a card back to the sender, the received card is flagged as
            // replied.
            Assert.True(inboxOperation.getInboxCards(receiver, "").Single().hasreply);
        }

        [Fact]
        public void InboxDetailsAreReadFromTheCardTexts()
        {
            // Both texts are split on §. In the first, name, mobile number, duty, company, address
            // and postcode are read at positions 0, 1, 2, 6, 9 and 11. In the second, backimg,
            // styleindex and cardid are read at positions 1, 3 and 5, because the text starts with
            // a separator.
            Card card = inboxOperation.getDetails("张三§13800000000§经理§010-1§a@b.c§§公司§部门§www§地址§§100000§§§§§§§§§§§2026-01-01§", "§4§§2§§1009§");
            Assert.Equal(new[] { "张三", "13800000000", "经理", "公司", "地址", "4", "2", "1009" },
                new[] { card.name, card.mobileno, card.duty, card.company, card.companyadress, card.backimg, card.styleindex, card.cardid });
            // With no image data in either text, the head image still comes back at 50 by 50.
            Assert.Equal(new Size(50, 50), card.headimage.Size);
        }

        [Fact]
        public void OutboxShowsWhenTheReceiverOpenedTheCard()
        {
            Users sender = NewUser(), receiver = NewUser();
            Card card = UserWithCard(sender, "张三");
            sendSystemCard.send(sender, receiver.mobileno, "李四");
            Card sent = getOutboxCards.Get(sender, "").Single();
            Assert.Equal(new[] { card.cardid, "李四", receiver.mobileno }, new[] { sent.cardid, sent.name, sent.mobileno });
            Assert.False(sent.hasread);
            // With one sent card, the current, total and per-page counters of the outbox are all
            // 1.
            Assert.Equal(new[] { 1, 1, 1 }, new[] { getOutboxCards.curnum, getOutboxCards.maxnum, getOutboxCards.pernum });

            // The card counts as read once the receiver fetches it by its id. This shows in the
            // sender's outbox and in the receiver's inbox.
            getmycard.get(receiver, card.cardid);
            Assert.True(getOutboxCards.Get(sender, "").Single().hasread);
            Assert.True(inboxOperation.getInboxCards(receiver, "").Single().hasread);
        }

        [Fact]
        public void NewCardsUntilSavedThenUpdates()
        {
            Users sender = NewUser(), other = NewUser(), unsaved = NewUser(), receiver = NewUser();
            Card card = UserWithCard(sender, "张三");
            UserWithCard(other, "王五");
            sendSystemCard.send(sender, receiver.mobileno, "李四");
            sendSystemCard.send(other, receiver.mobileno, "李四");
            sendSystemCard.send(unsaved, receiver.mobileno, "李四");

            // Only senders with a stored card appear, so the send from the account with no card
            // adds nothing.
            Card[] fresh = getNewCard.get(receiver);
            // The names are sorted with 张三 first before comparing; fresh[0] is then read as 张三's
            // card with type "new".
            Assert.Equal(new[] { "张三", "王五" }, fresh.Select(c => c.name).OrderByDescending(n => n == "张三"));
            Assert.Equal(new[] { "new", card.cardid, "2", "3", "经理" }, new[] { fresh[0].cardtype, fresh[0].cardid, fresh[0].backimg, fresh[0].styleindex, fresh[0].duty });
            Assert.Empty(getUpdate.get(receiver));

            // Confirming one sender's card leaves only the other. allconfirm then clears the rest.
            confirmNewCard.confirm(receiver, sender.mobileno, card.cardid);
            Assert.Equal("王五", getNewCard.get(receiver).Single().name);
            confirmNewCard.allconfirm(receiver);
            Assert.Empty(getNewCard.get(receiver));

            // Storing a changed card for a sender already confirmed produces an "update" entry
            // carrying the new name.
            UserWithCard(sender, "张三丰");
            Card update = getUpdate.get(receiver).Single();
            Assert.Equal(new[] { "张三丰", "update" }, new[] { update.name, update.cardtype });
            Assert.Equal(Color.Red.ToArgb(), ((Bitmap)update.headimage).GetPixel(25, 25).ToArgb());
            confirmNewCard.allconfirm(receiver);
            Assert.Empty(getUpdate.get(receiver));
        }

        [Fact]
        public void ContactsAreBackedUpAndGivenBack()
        {
            Users user = NewUser();
            Card card = Sample(NewNumber(), "赵六");
            saveToPhone.save(card);
            // The reported count must match the number of Pocket Outlook contacts, including the
            // one just saved.
            int count = backupOperation.PimItemsCount();
            Assert.Equal(new OutlookSession().Contacts.Items.Count, count);

            Assert.Equal(count, backupOperation.backup(user));
            string[] list = backupOperation.backupList(user);
            // The first entry is the number of backups and the second is the time of the backup,
            // used to fetch and delete it.
            Assert.Equal("1", list[0]);
            DateTime time = DateTime.Parse(list[1]);
            Card back = backupOperation.backupCards(user, time).Single(c => c.mobileno == card.mobileno);
            Assert.Equal(new[] { "赵六", "经理", "010-12345678", "赵六@example.com", "示例公司", "销售部", "示例路2号", "100000" },
                new[] { back.name, back.duty, back.telephone, back.email, back.company, back.dept, back.companyadress, back.postcode });

            Assert.True(backupOperation.delBackup(user, time));
            Assert.False(backupOperation.delBackup(user, time));
            // With its only backup deleted, the list holds just "0". A backup with a wrong
            // password returns -1.
            Assert.Equal(new[] { "0" }, backupOperation.backupList(user));
            user.password += "0";
            Assert.Equal(-1, backupOperation.backup(user));
        }

        [Fact]
        public void FeedbackAndMap()
        {
            Users user = NewUser();
            Assert.True(feedbackOperation.send("很好用 & 100%"));
            // The map URL is the service URL plus "map?q=" and the escaped address, so the space
            // and & are percent-encoded.
            Assert.Equal(Service.Url + "map?q=" + Uri.EscapeDataString("示例路2号 A&B"), getMap.getMapUrl(user, "示例路2号 A&B"));
        }
    }
}
