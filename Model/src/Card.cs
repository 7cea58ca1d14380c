/*
 * Holds one card's contact details, two status flags and a head image as mutable properties with
 * no behaviour of their own. Every property reads and writes its private backing field directly.
 * There is no validation, trimming, conversion or change notification, so any string, including
 * null or empty, is stored as given. A new instance has null in every string and in the image, and
 * false in both flags, until a caller assigns them. System.Drawing is imported only for the image
 * type.
 */
using System.Drawing;

namespace Model
{
    public class Card
    {
        /// <summary>
        /// Backing fields are reached only through the matching properties below, so a property's
        /// value is exactly the last value assigned to it.
        /// </summary>
        private string _backimg;
        private string _cardid;
        private string _company;
        private string _companyadress;
        /// <summary>
        /// Stored as text rather than a date type; nothing here parses or checks its format, so a
        /// caller that sorts or compares by it must convert it first.
        /// </summary>
        private string _createtime;
        private string _delid;
        private string _dept;
        private string _duty;
        private string _email;
        private string _fax;
        /// <summary>
        /// Being bools, this flag and the next cannot be null and default to false on a new card.
        /// </summary>
        private bool _hasread;
        private bool _hasreply;
        /// <summary>
        /// Holds only a reference to the image; Card has no dispose logic, so whoever loads or
        /// creates the image is responsible for releasing it.
        /// </summary>
        private System.Drawing.Image _headimage;
        private string _mobileno;
        private string _name;
        private string _postcode;
        private string _remark;
        /// <summary>
        /// A string, not a number, so no range check applies and any text is kept.
        /// </summary>
        private string _styleindex;
        private string _telephone;
        private string _website;
        private string _cardtype;
        public string backimg
        {
            get
            {
                return this._backimg;
            }
            set
            {
                this._backimg = value;
            }
        }
        public string cardid
        {
            get
            {
                return this._cardid;
            }
            set
            {
                this._cardid = value;
            }
        }
        public string company
        {
            get
            {
                return this._company;
            }
            set
            {
                this._company = value;
            }
        }
        public string companyadress
        {
            get
            {
                return this._companyadress;
            }
            set
            {
                this._companyadress = value;
            }
        }
        /// <summary>
        /// Returns the stored string unchanged, so whatever format the assigning code used is the
        /// format readers get back.
        /// </summary>
        public string createtime
        {
            get
            {
                return this._createtime;
            }
            set
            {
                this._createtime = value;
            }
        }
        public string delid
        {
            get
            {
                return this._delid;
            }
            set
            {
                this._delid = value;
            }
        }
        public string dept
        {
            get
            {
                return this._dept;
            }
            set
            {
                this._dept = value;
            }
        }
        public string duty
        {
            get
            {
                return this._duty;
            }
            set
            {
                this._duty = value;
            }
        }
        public string email
        {
            get
            {
                return this._email;
            }
            set
            {
                this._email = value;
            }
        }
        public string fax
        {
            get
            {
                return this._fax;
            }
            set
            {
                this._fax = value;
            }
        }
        /// <summary>
        /// Setting this does not touch hasreply, so the two flags can hold any combination.
        /// </summary>
        public bool hasread
        {
            get
            {
                return this._hasread;
            }
            set
            {
                this._hasread = value;
            }
        }
        public bool hasreply
        {
            get
            {
                return this._hasreply;
            }
            set
            {
                this._hasreply = value;
            }
        }
        /// <summary>
        /// Assigning a new image replaces the reference without disposing the previous one, which
        /// stays alive as long as anything else still refers to it.
        /// </summary>
        public System.Drawing.Image headimage
        {
            get
            {
                return this._headimage;
            }
            set
            {
                this._headimage = value;
            }
        }
        public string mobileno
        {
            get
            {
                return this._mobileno;
            }
            set
            {
                this._mobileno = value;
            }
        }
        /// <summary>
        /// An empty or null name is accepted, because the setter stores the value without checking
        /// it.
        /// </summary>
        public string name
        {
            get
            {
                return this._name;
            }
            set
            {
                this._name = value;
            }
        }
        public string postcode
        {
            get
            {
                return this._postcode;
            }
            set
            {
                this._postcode = value;
            }
        }
        public string remark
        {
            get
            {
                return this._remark;
            }
            set
            {
                this._remark = value;
            }
        }
        public string styleindex
        {
            get
            {
                return this._styleindex;
            }
            set
            {
                this._styleindex = value;
            }
        }
        public string telephone
        {
            get
            {
                return this._telephone;
            }
            set
            {
                this._telephone = value;
            }
        }
        public string website
        {
            get
            {
                return this._website;
            }
            set
            {
                this._website = value;
            }
        }
        /// <summary>
        /// Kept as free text; nothing in this class limits it to a fixed set of values.
        /// </summary>
        public string cardtype
        {
            get
            {
                return this._cardtype;
            }
            set
            {
                this._cardtype = value;
            }
        }
    }
}
