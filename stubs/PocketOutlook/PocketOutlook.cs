// Stand-in for the phone's Pocket Outlook (contacts and SMS), which no registry serves.
// Only the members that BLL calls: a contact store and an SMS outbox kept in memory for the
// whole process, so that they last across OutlookSession instances as the phone's store does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace Microsoft.WindowsMobile.PocketOutlook
{
    public class OutlookSession : IDisposable
    {
        static readonly ContactFolder contacts = new ContactFolder();
        static readonly SmsAccount sms = new SmsAccount();

        public ContactFolder Contacts { get { return contacts; } }
        public SmsAccount SmsAccount { get { return sms; } }

        //the store outlives the session: nothing to release
        public void Dispose()
        {
        }
    }

    public class ContactFolder
    {
        readonly ContactCollection items = new ContactCollection();

        public ContactCollection Items { get { return items; } }
    }

    // Hands out copies: a change to a contact reaches the store by Update() only, as on the device.
    public class ContactCollection : IEnumerable
    {
        readonly List<Contact> store = new List<Contact>();
        int lastId;

        public int Count { get { return store.Count; } }

        public Contact this[int index] { get { return store[index].Copy(); } }

        public void Add(Contact contact)
        {
            contact.ItemId = ++lastId;
            contact.Folder = this;
            store.Add(contact.Copy());
        }

        internal void Update(Contact contact)
        {
            store[store.FindIndex(c => c.ItemId == contact.ItemId)] = contact.Copy();
        }

        public IEnumerator GetEnumerator()
        {
            foreach (Contact contact in store.ToArray())
                yield return contact.Copy();
        }
    }

    // Unset text properties read as "", as on the device.
    public class Contact
    {
        internal int ItemId;
        internal ContactCollection Folder;

        public string FirstName { get; set; } = "";
        public string LastName { get; set; } = "";
        public string FileAs { get; set; } = "";
        public string Nickname { get; set; } = "";
        public string Title { get; set; } = "";
        public string CompanyName { get; set; } = "";
        public string Department { get; set; } = "";
        public string MobileTelephoneNumber { get; set; } = "";
        public string BusinessTelephoneNumber { get; set; } = "";
        public string BusinessFaxNumber { get; set; } = "";
        public string BusinessAddressStreet { get; set; } = "";
        public string BusinessAddressPostalCode { get; set; } = "";
        public string HomeTelephoneNumber { get; set; } = "";
        public string Home2TelephoneNumber { get; set; } = "";
        public string HomeFaxNumber { get; set; } = "";
        public string HomeAddressStreet { get; set; } = "";
        public string Email1Address { get; set; } = "";
        public string Email2Address { get; set; } = "";
        public string WebPage { get; set; } = "";
        public string Body { get; set; } = "";
        public DateTime Birthday { get; set; }
        public Bitmap Picture { get; private set; }

        public void SetPicture(string path)
        {
            using (Bitmap file = new Bitmap(path))
                Picture = new Bitmap(file);
        }

        public void Update()
        {
            if (Folder == null)
                throw new InvalidOperationException("The contact is not in the store.");
            Folder.Update(this);
        }

        internal Contact Copy()
        {
            return (Contact)MemberwiseClone();
        }
    }

    public class SmsMessage
    {
        public SmsMessage(string to, string body)
        {
            To = to;
            Body = body;
        }

        public string To { get; private set; }
        public string Body { get; private set; }
    }

    public class SmsAccount
    {
        public readonly List<SmsMessage> Sent = new List<SmsMessage>();

        public void Send(SmsMessage message)
        {
            Console.WriteLine("SMS to " + message.To + ": " + message.Body);
            Sent.Add(message);
        }
    }
}
