/*
 * Writes a Card into the device's Outlook contacts, either updating the first contact whose mobile
 * number equals the card's or adding a new one. save and restoreToPhone copy the same fields, but
 * only save also sets the contact picture from a locally cached head image. Each call opens its
 * own OutlookSession and disposes it at the end.
 */
using System;
using Microsoft.WindowsMobile.PocketOutlook;
using DAL;
using Model;

namespace BLL
{
    public class saveToPhone
    {
        //存储到手机接口
        public static void save(Card card)
        {
            bool hasweb = false;
            OutlookSession outlookSession = new OutlookSession();
            Contact savecard = new Contact();
            // The search stops at the first match, so when numbers are duplicated only the
            // earliest contact is changed.
            for (int i = 0; i < outlookSession.Contacts.Items.Count; i++)
            {
                if (outlookSession.Contacts.Items[i].MobileTelephoneNumber.Equals(card.mobileno))
                {
                    hasweb = true;
                    savecard = outlookSession.Contacts.Items[i];
                    break;
                }
            }
            // The whole name goes into LastName and FirstName is cleared, whereas backupOperation
            // joins LastName and FirstName.
            savecard.LastName = card.name;
            savecard.FirstName = "";
            savecard.FileAs = savecard.LastName;
            savecard.MobileTelephoneNumber = card.mobileno;
            savecard.Title = card.duty;
            savecard.BusinessTelephoneNumber = card.telephone;
            savecard.Email1Address = card.email;
            savecard.BusinessFaxNumber = card.fax;
            savecard.CompanyName = card.company;
            savecard.Department = card.dept;
            savecard.BusinessAddressStreet = card.companyadress;
            savecard.Body = card.remark;
            savecard.BusinessAddressPostalCode = card.postcode;
            // The picture is set only when a cached head exists, otherwise an existing contact
            // keeps its current picture.
            if (hasLocalHead.has(card.mobileno))
            {
                savecard.SetPicture(readLocalHead.getHeadString(card.mobileno));
            }

            // A found contact already lives in the store, so it is committed with Update, while a
            // new one must be added to Items.
            if (!hasweb)
            {
                outlookSession.Contacts.Items.Add(savecard);
            }
            else
            {
                savecard.Update();
            }
            outlookSession.Dispose();
        }

        public static void restoreToPhone(Card card)
        {
            bool hasweb = false;
            OutlookSession outlookSession = new OutlookSession();
            Contact savecard = new Contact();
            for (int i = 0; i < outlookSession.Contacts.Items.Count; i++)
            {
                if (outlookSession.Contacts.Items[i].MobileTelephoneNumber.Equals(card.mobileno))
                {
                    hasweb = true;
                    savecard = outlookSession.Contacts.Items[i];
                    break;
                }
            }
            savecard.LastName = card.name;
            savecard.FirstName = "";
            savecard.FileAs = savecard.LastName;
            savecard.MobileTelephoneNumber = card.mobileno;
            savecard.Title = card.duty;
            savecard.BusinessTelephoneNumber = card.telephone;
            savecard.Email1Address = card.email;
            savecard.BusinessFaxNumber = card.fax;
            savecard.CompanyName = card.company;
            savecard.Department = card.dept;
            savecard.BusinessAddressStreet = card.companyadress;
            savecard.Body = card.remark;
            savecard.BusinessAddressPostalCode = card.postcode;
            // Makes the same add-or-update choice as save, without a picture.
            if (!hasweb)
            {
                outlookSession.Contacts.Items.Add(savecard);
            }
            else
            {
                savecard.Update();
            }
            outlookSession.Dispose();
        }
    }
}
