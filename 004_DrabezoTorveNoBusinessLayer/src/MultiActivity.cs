/*
 * Wraps one row of the planner's multi-set table as a business object: each column is exposed as a
 * property with its own null and rounding rules, and the row is persisted through table adapters
 * reached via ConnectedUser. A new instance builds a detached row filled with defaults. Update
 * attaches and inserts it, reads the stored row back by its id, and only then saves the image;
 * later Update calls collect the column changes before writing them. Activity lines, POS item
 * lines and tags live in separate tables. They load lazily into cached fields and are rewritten by
 * UpdateLines and UpdateTags, which refuse to run on an unsaved object and clear the caches
 * afterwards. Images flow through the inherited _picture field, a picture cache keyed by the
 * stored hash, and UpdateImage, which recomputes that hash.
 */
using static Drabezo.TorveNo.DataLayer.DLPlanner;
using Drabezo.TorveNo.DataLayer.DLPlannerTableAdapters;
using System;
using System.Data;
using System.Drawing.Imaging;
using System.Linq;
using System.Collections.Generic;
using Drabezo.TorveNo.DataLayer;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Implements the image contract on top of BaseImageEntity; the two overrides below feed it the
    /// static format and size settings.
    /// </summary>
    public class MultiActivity : BaseImageEntity, IImageEntity
    {
        /// <summary>
        /// Returns false unconditionally; no usage lookup is made for this entity.
        /// </summary>
        public override bool IsInUse() => false;

        /// <summary>
        /// Backing row for every column property. After the first successful insert, Update
        /// replaces it with a freshly read row, so any other reference to the earlier row object no
        /// longer sees later changes.
        /// </summary>
        private STMULTISETRow _row;

        /// <summary>
        /// Both overrides read the public static fields below on every access, so changing those
        /// statics changes the format and size limit for all instances at once.
        /// </summary>
        protected override ImageFormat _imageFormat => ImageFormat;
        protected override int _imageMaxSize => ImageMaxSize;

        public static ImageFormat ImageFormat = ImageFormat.Jpeg;
        public static int ImageMaxSize = 2048;

        /// <summary>
        /// Cached answer of HasPicture, meaningful only while mPictureLoaded is true; LoadImage
        /// sets both together.
        /// </summary>
        private bool mHasPicture;
        /// <summary>
        /// Set to true only by the blank constructor and cleared by Update after the insert
        /// succeeds. It decides whether Update inserts or updates, and UpdateLines and UpdateTags
        /// throw while it is true.
        /// </summary>
        public bool IsNew;
        /// <summary>
        /// Lazy caches: null means "not loaded yet". UpdateTags and UpdateLines reset them to null
        /// so the next read goes back to the database.
        /// </summary>
        private List<Tag> mTags;
        private STSETMULTISETDataTable mActivities;
        private STMULTISETPOSITEMDataTable mPositems;
        /// <summary>
        /// A separate loaded flag is needed because a null mPreviousMultiActivity is a valid cached
        /// answer meaning no row points here.
        /// </summary>
        private bool mPreviousMultiActivityLoaded;
        private MultiActivity mPreviousMultiActivity;
        private ItemImages mPictures;

        /// <summary>
        /// Null when there is no image. Otherwise the URL is a query string built from the id and
        /// format extension, e.g. Id 42 gives type=multiactivity&amp;data=42&amp;format= followed
        /// by the extension, paired with the current hash so clients can tell when the picture
        /// changed.
        /// </summary>
        public ImageInfo ImageInfo => !HasImage ? null : new ImageInfo { Url = $"type=multiactivity&data={Id}&format={ImageFormatExtension}", HashSha1 = ImageHash };

        /// <summary>
        /// Builds an unsaved entity whose row is created from its table but not yet added to it, so
        /// it stays Detached until Update attaches it. Defaults are a 60-minute duration, zero
        /// costs and VAT, active, empty texts, and every weekday and holiday flag allowed; the
        /// owner is the connected user's current club. Nullable columns such as total_days or
        /// valid_from are left null, so their getters return their fallbacks.
        /// </summary>
        public MultiActivity(ConnectedUser aConnectedUser)
        {
            this.ConnectedUser = aConnectedUser;

            var aMULTISETDataTable = new STMULTISETDataTable();
            _row = aMULTISETDataTable.NewSTMULTISETRow();

            _row.cost_1 = 0;
            _row.cost_2 = 0;
            _row.cost_3 = 0;
            _row.vat = 0;
            _row.duration = 60;
            _row.pos_group_id = 0;
            _row.revenue_id = 0;
            _row.active = true;
            _row.group_id = 0;
            _row.description = string.Empty;
            _row.note = string.Empty;
            _row.web_title = string.Empty;
            _row.web_visible = false;
            _row.webshop_visible = false;
            // Only a provisional value; Update overwrites last_modified_on with Now before saving.
            _row.last_modified_on = DateTime.Today;
            _row.popular = false;
            _row.owner_id = ConnectedUser.CurrentClub.Id;
            _row.popup_memo_show = false;
            _row.monday = true;
            _row.tuesday = true;
            _row.wednesday = true;
            _row.thursday = true;
            _row.friday = true;
            _row.saturday = true;
            _row.sunday = true;
            _row.holiday = true;
            _row.holiday2 = true;
            _row.holiday3 = true;
            _row.holiday4 = true;
            _row.holiday5 = true;
            _row.holiday6 = true;
            _row.holiday7 = true;
            _row.holiday8 = true;
            _row.holiday9 = true;
            _row.holiday10 = true;

            IsNew = true;
        }

        /// <summary>
        /// Loads an existing entity by id. Anything other than exactly one matching row raises a
        /// plain Exception whose message is the numeric ReturnCodes.ActivityNotFound value. IsNew
        /// keeps its default false, so Update will treat the row as existing.
        /// </summary>
        public MultiActivity(ConnectedUser aConnectedUser, int aId)
        {
            this.ConnectedUser = aConnectedUser;

            var aMULTISETDataTable = new STMULTISETDataTable();
            TableAdapters.MultiSetTableAdapter.FillByMultiSetId(aMULTISETDataTable, aId);
            if (aMULTISETDataTable.Rows.Count != 1)
                throw new Exception(((int)ReturnCodes.ActivityNotFound).ToString());

            _row = (STMULTISETRow)aMULTISETDataTable.Rows[0];
        }

        /// <summary>
        /// Wraps a row already read elsewhere without another query; PreviousMultiActivity uses
        /// this. IsNew stays false.
        /// </summary>
        public MultiActivity(ConnectedUser aConnectedUser, STMULTISETRow aRow)
        {
            this.ConnectedUser = aConnectedUser;
            _row = aRow;
        }

        public override int Id => _row.multi_set_id;
        
        /// <summary>
        /// Created on first access with the Id at that moment and then kept. If it is touched
        /// before the first Update assigns the real id, it keeps whatever id the unsaved row held.
        /// </summary>
        public ItemImages ItemImages => mPictures ??= new ItemImages(ConnectedUser, (int)ItemImageTypes.Multiset, Id);

        [Translatable(TranslationType.MultiActivityDescription)]
        public override string Description
        {
            get => _row.description;
            set => _row.description = value;
        }

        /// <summary>
        /// These three texts have no column of their own and always return an empty string; the
        /// real per-language texts come from the TranslationNoteLong and TranslationOnline methods.
        /// </summary>
        [Translatable(TranslationType.MultiActivityLongNote)]
        public string LongNote => string.Empty;

        [Translatable(TranslationType.MultiActivityOnlineShortText)]
        public string OnlineShortText => string.Empty;

        [Translatable(TranslationType.MultiActivityOnlineLongText)]
        public string OnlineLongText => string.Empty;

        public int PosGroupId
        {
            get => _row.pos_group_id;
            set => _row.pos_group_id = value; 
        }

        /// <summary>
        /// A null total_days reads as 1, and so does a null current_day below, so a row without a
        /// schedule behaves like a one-day item on its first day.
        /// </summary>
        public int TotalDays
        {
            get
            {
                if (_row.Istotal_daysNull()) { return 1; }
                return _row.total_days;
            }
            set => _row.total_days = value;
        }
        public int CurrentDay
        {
            get
            {
                if (_row.Iscurrent_dayNull()) { return 1; }
                return _row.current_day;
            }
            set => _row.current_day = value;
        }

        public int GroupId
        {
            get => _row.group_id;
            set => _row.group_id = value;
        }

        /// <summary>
        /// A null column reads as null. The setter casts straight to int, so it only accepts a
        /// value; assigning null raises InvalidOperationException from the cast rather than
        /// clearing the column.
        /// </summary>
        public int? CategoryId
        {
            get
            {
                if (_row.Iscategory_idNull())
                {
                    return null;
                }

                return _row.category_id;
            }
            set => _row.category_id = (int)value;
        }

        /// <summary>
        /// Unlike CategoryId, null is accepted both ways: reading a null column gives null and
        /// assigning null stores a database null.
        /// </summary>
        public int? DebtorPayId
        {
            get
            {
                if (_row.Isdebtor_pay_idNull())
                {
                    return null;
                }

                return _row.debtor_pay_id;
            }
            set
            {
                if (value == null)
                {
                    _row.Setdebtor_pay_idNull();
                    return;
                }

                _row.debtor_pay_id = (int)value;
            }
        }

        /// <summary>
        /// True only when the column is non-null and positive; a stored 0 or a negative id counts
        /// as no debtor.
        /// </summary>
        public bool HasDebtorPayId
        {
            get
            {
                if (_row.Isdebtor_pay_idNull())
                {
                    return false;
                }

                return _row.debtor_pay_id > 0;
            }
        }

        /// <summary>
        /// The text properties below map a null column to an empty string on read, so callers never
        /// receive null from them.
        /// </summary>
        public string InternalNote
        {
            get
            {
                if (_row.Isinternal_noteNull())
                {
                    return string.Empty;
                }

                return _row.internal_note;
            }
            set => _row.internal_note = value;
        }

        public string PopupMemo
        {
            get
            {
                if (_row.Ispopup_memoNull())
                {
                    return string.Empty;
                }

                return _row.popup_memo;
            }
            set => _row.popup_memo = value;
        }

        public bool PopupMemoShow
        {
            get => _row.popup_memo_show;
            set => _row.popup_memo_show = value;
        }

        public void LoadTranslations() { }

        /// <summary>
        /// Looks up the description for the given language and falls back to the untranslated
        /// Description when the translation is empty.
        /// </summary>
        public string Translation(string langid)
        {
            var tekst = ConnectedUser.Translations.Translate(Id, TranslationType.MultiActivityDescription, langid);
            if (tekst.Length > 0)
            {
                return tekst;
            }
            return Description;
        }

        /// <summary>
        /// Same fallback pattern, using Note; the three methods after it have no fallback and may
        /// return an empty string.
        /// </summary>
        public string TranslationNote(string langid)
        {
            var tekst = ConnectedUser.Translations.Translate(Id, TranslationType.MultiActivityNote, langid);
            if (tekst.Length > 0)
            {
                return tekst;
            }
            return Note;
        }
        public string TranslationNoteLong(string langid)
        {
            return ConnectedUser.Translations.Translate(Id, TranslationType.MultiActivityLongNote, langid); ;
        }

        public string TranslationOnlineShort(string langid)
        {
            return ConnectedUser.Translations.Translate(Id, TranslationType.MultiActivityOnlineShortText, langid); ;
        }

        public string TranslationOnlineLong(string langid)
        {
            return ConnectedUser.Translations.Translate(Id, TranslationType.MultiActivityOnlineLongText, langid); ;
        }

        public string WebTitle
        {
            get
            {
                if (_row.Isweb_titleNull())
                {
                    return string.Empty;
                }
                return _row.web_title;
            }
            set => _row.web_title = value;
        }

        [Translatable(TranslationType.MultiActivityNote)]
        public string Note
        {
            get
            {
                if (_row.IsnoteNull()) { return string.Empty; }
                return _row.note;
            }
            set => _row.note = value;
        }

        /// <summary>
        /// Each cost getter rounds to two decimals with the default to-even midpoint rule, while
        /// the setter stores the value unrounded. For example, 12.345 is stored as given but reads
        /// back as 12.34.
        /// </summary>
        public decimal Cost1
        {
            get => Math.Round(_row.cost_1, 2);
            set => _row.cost_1 = value;
        }
        public decimal Cost2
        {
            get => Math.Round(_row.cost_2, 2);
            set => _row.cost_2 = value;
        }
        /// <summary>
        /// Sums the already rounded getters. For example, raw costs of 1.005, 2.005 and 0 give 1.00
        /// + 2.00 + 0 = 3.00, not 3.01.
        /// </summary>
        public decimal TotalCost => Cost1 + Cost2 + Cost3;

        public decimal Cost3
        {
            get => Math.Round(_row.cost_3, 2);
            set => _row.cost_3 = value;
        }

        /// <summary>
        /// Rounded to two decimals on read like the costs. Assigning null clears the column instead
        /// of storing zero.
        /// </summary>
        public decimal? OriginalPrice
        {
            get
            {
                if (_row.Isorg_priceNull())
                {
                    return null;
                }

                return Math.Round(_row.org_price, 2);
            }
            set
            {
                if (value != null)
                {
                    _row.org_price = (decimal)value;
                }
                else
                {
                    _row.Setorg_priceNull();
                }
            }
        }

        /// <summary>
        /// Reads VAT as a whole number using to-even rounding, so a stored 21.5 reads as 22 and
        /// 20.5 reads as 20. The setter stores the int as a decimal, where rounding to two places
        /// changes nothing.
        /// </summary>
        public int Vat1
        {
            get => (int)Math.Round(Math.Round(_row.vat, 0));
            set => _row.vat = Math.Round((decimal)value, 2);
        }

        /// <summary>
        /// Null column gives null. Otherwise the stored value is converted to decimal and rounded
        /// to a whole number. The setter casts value to int, so a null assignment fails in the cast
        /// and does not clear the column; the same holds for Vat3.
        /// </summary>
        public int? Vat2
        {
            get
            {
                if (_row.Isvat2Null())
                {
                    return null;
                }

                return (int)Math.Round((decimal)_row.vat2, 0);
            }
            set => _row.vat2 = (int)value;
        }

        public int? Vat3
        {
            get
            {
                if (_row.Isvat3Null())
                {
                    return null;
                }

                return (int)Math.Round((decimal)_row.vat3, 0);
            }
            set => _row.vat3 = (int)value;
        }

        public override bool Active
        {
            get => _row.active;
            set => _row.active = value;
        }

        public bool WebVisible
        {
            get => _row.web_visible;
            set => _row.web_visible = value;
        }

        public bool WebshopVisible
        {
            get => _row.webshop_visible;
            set => _row.webshop_visible = value;
        }

        /// <summary>
        /// Visible only when the webshop flag is set and today's date lies inside the optional
        /// ValidFrom to ValidUntil range. Both ends are inclusive, so an item whose last valid day
        /// is today still counts as visible. A missing bound leaves that side open.
        /// </summary>
        public bool WebshopVisibleToday
        {
            get
            {
                if (!WebshopVisible)
                {
                    return false;
                }

                var now = Now;

                if (ValidFrom != null)
                {
                    if (now.Date < ValidFrom.Value)
                    {
                        return false;
                    }
                }

                if (ValidUntil != null)
                {
                    if (now.Date > ValidUntil.Value)
                    {
                        return false;
                    }
                }

                return true;
            }

        }

        public bool Popular
        {
            get => _row.popular;
            set => _row.popular = value;
        }

        public int Duration
        {
            get => _row.duration;
            set => _row.duration = value;
        }

        public int RevenueId
        {
            get => _row.revenue_id;
            set => _row.revenue_id = value;
        }

        /// <summary>
        /// The non-short-circuit | evaluates all three cost getters. The check uses the rounded
        /// values, so a raw cost of 0.004 rounds to 0.00 and does not count as a price.
        /// </summary>
        public bool HasPrices => Cost1 > 0 | Cost2 > 0 | Cost3 > 0;

        /// <summary>
        /// Deletes this entity's images first, then the row by id, then logs the removal with the
        /// old description as the previous value. Always returns true; any failure surfaces as an
        /// exception from the calls. This method issues no deletes of its own against the line or
        /// tag tables.
        /// </summary>
        public override bool Delete(string aEmployee = "")
        {
            ItemImages.DeleteAll();
            TableAdapters.MultiSetTableAdapter.DeleteByMultiSetId(Id);

            WriteChangeLog("MULTIACTIVITY", Id, aEmployee, Translate("btnRemove"), _row.description, string.Empty, OwnerId);

            return true;
        }

        /// <summary>
        /// A new ChangeLoggings object is created on each access, filtered to this entity's log
        /// category and id.
        /// </summary>
        public ChangeLoggings Loggings => new ChangeLoggings(ConnectedUser, "MULTIACTIVITY", Id);

        /// <summary>
        /// The first call reads the picture over its own connection into the inherited _picture
        /// field and caches whether it exists. Later calls return the cached flag until
        /// mPictureLoaded is reset, even if the database changes meanwhile.
        /// </summary>
        public bool HasPicture
        {
            get
            {
                if (mPictureLoaded) { return mHasPicture; }
                using (var conn = ConnectedUser.GetConnection())
                {
                    _picture = DLMultiActivities.GetPicture(conn, Id);
                }

                mHasPicture = _picture != null;
                mPictureLoaded = true;
                return mHasPicture;
            }
        }

        /// <summary>
        /// ValidFrom and ValidUntil are checked against today's date (WebshopVisibleToday,
        /// CheckBookingDates). The reservation pair below is checked against the requested booking
        /// date. All four map null both ways.
        /// </summary>
        public DateTime? ValidFrom
        {
            get
            {
                if (_row.Isvalid_fromNull())
                {
                    return null;
                }

                return _row.valid_from;
            }
            set
            {
                if (value != null)
                {
                    _row.valid_from = (DateTime)value;
                }
                else
                {
                    _row.Setvalid_fromNull();
                }
            }
        }
        public DateTime? ValidUntil
        {
            get
            {
                if (_row.Isvalid_untilNull())
                {
                    return null;
                }

                return _row.valid_until;
            }
            set
            {
                if (value != null)
                {
                    _row.valid_until = (DateTime)value;
                }
                else
                {
                    _row.Setvalid_untilNull();
                }
            }
        }
        public DateTime? ValidFromReservation
        {
            get
            {
                if (_row.Isvalid_from_reservationNull())
                {
                    return null;
                }

                return _row.valid_from_reservation;
            }
            set
            {
                if (value != null)
                {
                    _row.valid_from_reservation = (DateTime)value;
                }
                else
                {
                    _row.Setvalid_from_reservationNull();
                }
            }
        }
        public DateTime? ValidUntilReservation
        {
            get
            {
                if (_row.Isvalid_until_reservationNull())
                {
                    return null;
                }

                return _row.valid_until_reservation;
            }
            set
            {
                if (value != null)
                {
                    _row.valid_until_reservation = (DateTime)value;
                }
                else
                {
                    _row.Setvalid_until_reservationNull();
                }
            }
        }
        
        /// <summary>
        /// Reads 0 when no successor is set. The setter resets the loaded flag, so the next
        /// PreviousMultiActivity read queries again instead of returning the cached answer.
        /// </summary>
        public int NextMultiActivityId
        {
            get
            {
                if (!HasNextMultiActivityId)
                {
                    return 0;
                }

                return _row.next_multi_set_id;
            }
            set
            {
                _row.next_multi_set_id = value;
                mPreviousMultiActivityLoaded = false;
            }
        }

        public bool HasNextMultiActivityId => !_row.Isnext_multi_set_idNull();
        /// <summary>
        /// Finds the row whose next_multi_set_id equals this Id, i.e. the entity that points to
        /// this one. If several match, only the first returned row is used; if none match, the
        /// result is null. Either outcome is cached via mPreviousMultiActivityLoaded.
        /// </summary>
        public MultiActivity PreviousMultiActivity
        {
            get
            {
                if (!mPreviousMultiActivityLoaded)
                {
                    var mFoundMultiActivities = ConnectedUser.TableAdapters.MultiSetTableAdapter.GetDataByNextMultiSetId(Id);
                    if (mFoundMultiActivities.Rows.Count > 0)
                    {
                        mPreviousMultiActivity = new MultiActivity(ConnectedUser, mFoundMultiActivities[0]);
                    }

                    mPreviousMultiActivityLoaded = true;
                }
                return mPreviousMultiActivity;
            }
        }

        public int OwnerId
        {
            get => _row.owner_id;
            set => _row.owner_id = value;
        }

        /// <summary>
        /// The weekday and holiday flags are plain pass-throughs to boolean columns; the blank
        /// constructor sets all of them to true.
        /// </summary>
        public bool Monday
        {
            get => _row.monday;
            set => _row.monday = value;
        }

        public bool Tuesday
        {
            get => _row.tuesday;
            set => _row.tuesday = value;
        }

        public bool Wednesday
        {
            get => _row.wednesday;
            set => _row.wednesday = value;
        }

        public bool Thursday
        {
            get => _row.thursday;
            set => _row.thursday = value;
        }

        public bool Friday
        {
            get => _row.friday;
            set => _row.friday = value;
        }

        public bool Saturday
        {
            get => _row.saturday;
            set => _row.saturday = value;
        }

        public bool Sunday
        {
            get => _row.sunday;
            set => _row.sunday = value;
        }

        public bool Holiday
        {
            get => _row.holiday;
            set => _row.holiday = value;
        }

        public bool Holiday2
        {
            get => _row.holiday2;
            set => _row.holiday2 = value;
        }

        public bool Holiday3
        {
            get => _row.holiday3;
            set => _row.holiday3 = value;
        }

        public bool Holiday4
        {
            get => _row.holiday4;
            set => _row.holiday4 = value;
        }

        public bool Holiday5
        {
            get => _row.holiday5;
            set => _row.holiday5 = value;
        }

        public bool Holiday6
        {
            get => _row.holiday6;
            set => _row.holiday6 = value;
        }

        public bool Holiday7
        {
            get => _row.holiday7;
            set => _row.holiday7 = value;
        }

        public bool Holiday8
        {
            get => _row.holiday8;
            set => _row.holiday8 = value;
        }

        public bool Holiday9
        {
            get => _row.holiday9;
            set => _row.holiday9 = value;
        }

        public bool Holiday10
        {
            get => _row.holiday10;
            set => _row.holiday10 = value;
        }

        /// <summary>
        /// Each ...Max property maps a nullable int column both ways: a null column reads as null,
        /// and assigning null stores a database null instead of zero.
        /// </summary>
        public int? MondayMax
        {
            get
            {
                if (_row.Ismonday_maxNull())
                {
                    return null;
                }
                return _row.monday_max;
            }
            set
            {
                if (value != null)
                {
                    _row.monday_max = (int)value;
                }
                else
                {
                    _row.Setmonday_maxNull();
                }
            }
        }

        public int? TuesdayMax
        {
            get
            {
                if (_row.Istuesday_maxNull())
                {
                    return null;
                }
                return _row.tuesday_max;
            }
            set
            {
                if (value != null)
                {
                    _row.tuesday_max = (int)value;
                }
                else
                {
                    _row.Settuesday_maxNull();
                }
            }
        }

        public int? WednesdayMax
        {
            get
            {
                if (_row.Iswednesday_maxNull())
                {
                    return null;
                }
                return _row.wednesday_max;
            }
            set
            {
                if (value != null)
                {
                    _row.wednesday_max = (int)value;
                }
                else
                {
                    _row.Setwednesday_maxNull();
                }
            }
        }

        public int? ThursdayMax
        {
            get
            {
                if (_row.Isthursday_maxNull())
                {
                    return null;
                }
                return _row.thursday_max;
            }
            set
            {
                if (value != null)
                {
                    _row.thursday_max = (int)value;
                }
                else
                {
                    _row.Setthursday_maxNull();
                }
            }
        }

        public int? FridayMax
        {
            get
            {
                if (_row.Isfriday_maxNull())
                {
                    return null;
                }
                return _row.friday_max;
            }
            set
            {
                if (value != null)
                {
                    _row.friday_max = (int)value;
                }
                else
                {
                    _row.Setfriday_maxNull();
                }
            }
        }

        public int? SaturdayMax
        {
            get
            {
                if (_row.Issaturday_maxNull())
                {
                    return null;
                }
                return _row.saturday_max;
            }
            set
            {
                if (value != null)
                {
                    _row.saturday_max = (int)value;
                }
                else
                {
                    _row.Setsaturday_maxNull();
                }
            }
        }

        public int? SundayMax
        {
            get
            {
                if (_row.Issunday_maxNull())
                {
                    return null;
                }
                return _row.sunday_max;
            }
            set
            {
                if (value != null)
                {
                    _row.sunday_max = (int)value;
                }
                else
                {
                    _row.Setsunday_maxNull();
                }
            }
        }
        /// <summary>
        /// The holiday maxima follow the same nullable pattern, one column per numbered holiday
        /// flag.
        /// </summary>
        public int? HolidayMax
        {
            get
            {
                if (_row.Isholiday_maxNull())
                {
                    return null;
                }
                return _row.holiday_max;
            }
            set
            {
                if (value != null)
                {
                    _row.holiday_max = (int)value;
                }
                else
                {
                    _row.Setholiday_maxNull();
                }
            }
        }

        public int? HolidayMax2
        {
            get
            {
                if (_row.Isholiday2_maxNull())
                {
                    return null;
                }
                return _row.holiday2_max;
            }
            set
            {
                if (value != null)
                {
                    _row.holiday2_max = (int)value;
                }
                else
                {
                    _row.Setholiday2_maxNull();
                }
            }
        }

        public int? HolidayMax3
        {
            get
            {
                if (_row.Isholiday3_maxNull())
                {
                    return null;
                }
                return _row.holiday3_max;
            }
            set
            {
                if (value != null)
                {
                    _row.holiday3_max = (int)value;
                }
                else
                {
                    _row.Setholiday3_maxNull();
                }
            }
        }

        public int? HolidayMax4
        {
            get
            {
                if (_row.Isholiday4_maxNull())
                {
                    return null;
                }
                return _row.holiday4_max;
            }
            set
            {
                if (value != null)
                {
                    _row.holiday4_max = (int)value;
                }
                else
                {
                    _row.Setholiday4_maxNull();
                }
            }
        }

        public int? HolidayMax5
        {
            get
            {
                if (_row.Isholiday5_maxNull())
                {
                    return null;
                }
                return _row.holiday5_max;
            }
            set
            {
                if (value != null)
                {
                    _row.holiday5_max = (int)value;
                }
                else
                {
                    _row.Setholiday5_maxNull();
                }
            }
        }

        public int? HolidayMax6
        {
            get
            {
                if (_row.Isholiday6_maxNull())
                {
                    return null;
                }
                return _row.holiday6_max;
            }
            set
            {
                if (value != null)
                {
                    _row.holiday6_max = (int)value;
                }
                else
                {
                    _row.Setholiday6_maxNull();
                }
            }
        }

        public int? HolidayMax7
        {
            get
            {
                if (_row.Isholiday7_maxNull())
                {
                    return null;
                }
                return _row.holiday7_max;
            }
            set
            {
                if (value != null)
                {
                    _row.holiday7_max = (int)value;
                }
                else
                {
                    _row.Setholiday7_maxNull();
                }
            }
        }

        public int? HolidayMax8
        {
            get
            {
                if (_row.Isholiday8_maxNull())
                {
                    return null;
                }
                return _row.holiday8_max;
            }
            set
            {
                if (value != null)
                {
                    _row.holiday8_max = (int)value;
                }
                else
                {
                    _row.Setholiday8_maxNull();
                }
            }
        }

        public int? HolidayMax9
        {
            get
            {
                if (_row.Isholiday9_maxNull())
                {
                    return null;
                }
                return _row.holiday9_max;
            }
            set
            {
                if (value != null)
                {
                    _row.holiday9_max = (int)value;
                }
                else
                {
                    _row.Setholiday9_maxNull();
                }
            }
        }

        public int? HolidayMax10
        {
            get
            {
                if (_row.Isholiday10_maxNull())
                {
                    return null;
                }
                return _row.holiday10_max;
            }
            set
            {
                if (value != null)
                {
                    _row.holiday10_max = (int)value;
                }
                else
                {
                    _row.Setholiday10_maxNull();
                }
            }
        }

        /// <summary>
        /// Saves the row and returns an empty ReturnModel. A new entity is inserted, re-read and
        /// logged as added; an existing one has its column changes logged. The image is written
        /// after the row, so a new entity already has its real id at that point.
        /// </summary>
        public override ReturnModel Update(string aEmployee = "")
        {
            _row.last_modified_on = Now;
            // Captured before IsNew is cleared in the insert branch, because the image step below
            // must still know this call created the row.
            bool wasNew = IsNew;

            // Attaching the detached row gives it the Added state the adapter needs for an insert.
            // Checking RowState means a retry after a failed first attempt does not add the same
            // row to its table a second time.
            if (IsNew && _row.RowState == DataRowState.Detached)
            {
                _row.Table.Rows.Add(_row);
            }

            if (IsNew)
            {
                ConnectedUser.TableAdapters.MultiSetTableAdapter.Update(_row);
                //Nieuwe Id ophalen en dan alle gegevens opnieuw ophalen
                // The adapter's insert reads its own row back in the same batch, so the row now
                // holds the id it was given.
                int? aId = _row.multi_set_id;

                if (aId == null)
                {
                    throw new BLException(ReturnCodes.ActivityNotFound);
                }

                // Reads the stored row back by id and replaces _row with it, so the object
                // reflects what the database holds. A missing row is reported as ActivityNotFound.
                var aMULTISETDataTable = new STMULTISETDataTable();
                TableAdapters.MultiSetTableAdapter.FillByMultiSetId(aMULTISETDataTable, aId.Value);
                if (aMULTISETDataTable.Rows.Count == 0)
                {
                    throw new BLException(ReturnCodes.ActivityNotFound);
                }

                _row = (STMULTISETRow)aMULTISETDataTable.Rows[0];
                IsNew = false;
                WriteChangeLog("MULTIACTIVITY", Id, aEmployee, Translate("BtnAdd"), string.Empty, _row.description, OwnerId);
            }
            else
            {
                // Changes must be collected before the adapter update, because the adapter accepts
                // the row's changes during the save and the original values are no longer
                // available afterwards.
                var aChangeLog = CollectRowChanges(_row);
                ConnectedUser.TableAdapters.MultiSetTableAdapter.Update(_row);
                WriteChangeLog("MULTIACTIVITY", Id, aEmployee, aChangeLog, OwnerId);
            }

            // A new entity always goes through UpdateImage, so its hash column is set or nulled
            // even when no image was touched. UpdateImage writes picture and hash over its own
            // connection, outside the adapter update above.
            if (ImageChanged || wasNew)
            {
                UpdateImage();
                ImageChanged = false;
            }
            return new ReturnModel();
        }

        public DateTime LastModifiedOn => _row.last_modified_on;

        /// <summary>
        /// Loaded once per instance and cached; UpdateLines sets the field back to null so the next
        /// read reflects what it saved.
        /// </summary>
        public STSETMULTISETDataTable Activities
        {
            get
            {
                if (mActivities == null)
                {
                    mActivities = new STSETMULTISETDataTable();
                    ConnectedUser.TableAdapters.SetMultiSetTableAdapter.FillByMultiSetId(mActivities, Id);
                }
                return mActivities;
            }
        }

        public STMULTISETPOSITEMDataTable PosItems
        {
            get
            {
                if (mPositems == null)
                {
                    mPositems = new STMULTISETPOSITEMDataTable();
                    ConnectedUser.TableAdapters.MultiSetPosItemTableAdapter.FillByMultiSetId(mPositems, Id);
                }
                return mPositems;
            }
        }

        /// <summary>
        /// Carries one activity line in and out of the STSETMULTISET table. Cost maps to that
        /// table's cost_1 only; cost_2 and cost_3 are not exposed.
        /// </summary>
        public sealed class ActivityLine
        {
            public string SetId { get; set; }
            public int Quantity { get; set; }
            public int DurationMinutes { get; set; }
            public int DurationBetweenMinutes { get; set; }
            public bool AddSeparate { get; set; }
            public decimal Cost { get; set; }
            public decimal Vat { get; set; }
        }

        /// <summary>
        /// Carries one POS item line: the item id, its amount and the add-separate flag.
        /// </summary>
        public sealed class PosItemLine
        {
            public int ItemId { get; set; }
            public decimal Amount { get; set; }
            public bool AddSeparate { get; set; }
        }

        /// <summary>
        /// Selecting with CurrentRows skips rows that are marked deleted in the cached table. Lines
        /// are returned in the order the selection yields them.
        /// </summary>
        public List<ActivityLine> GetActivityLines()
        {
            var lRegels = new List<ActivityLine>();

            var aActivities = Activities.Select("", "", DataViewRowState.CurrentRows);
            for (var aRowIndex = 0; aRowIndex < aActivities.Length; aRowIndex++)
            {
                var aRow = (STSETMULTISETRow)aActivities[aRowIndex];
                lRegels.Add(new ActivityLine
                {
                    SetId = aRow.set_id,
                    Quantity = aRow.quantity,
                    DurationMinutes = aRow.duration_minutes,
                    DurationBetweenMinutes = aRow.duration_between_minutes,
                    AddSeparate = aRow.add_separate,
                    Cost = aRow.cost_1,
                    Vat = aRow.vat
                });
            }

            return lRegels;
        }

        public List<PosItemLine> GetPosItemLines()
        {
            var lRegels = new List<PosItemLine>();

            var aPosItems = PosItems.Select("", "", DataViewRowState.CurrentRows);
            for (var aRowIndex = 0; aRowIndex < aPosItems.Length; aRowIndex++)
            {
                var aRow = (STMULTISETPOSITEMRow)aPosItems[aRowIndex];
                lRegels.Add(new PosItemLine
                {
                    ItemId = aRow.item_id,
                    Amount = aRow.amount,
                    AddSeparate = aRow.add_separate
                });
            }

            return lRegels;
        }

        /// <summary>
        /// Makes both child tables match the given lists exactly. The method reads fresh copies of
        /// both tables rather than the caches, inserts or updates each listed line, marks every
        /// unlisted row deleted, saves both tables, and finally drops the caches.
        /// </summary>
        public void UpdateLines(IEnumerable<ActivityLine> aActivities, IEnumerable<PosItemLine> aPosItems)
        {
            // Child rows need the saved id, so the entity must have gone through Update at least
            // once.
            if (IsNew)
            {
                throw new BLException(ReturnCodes.ActivityNotFound);
            }

            var aSetMultiSetTable = new STSETMULTISETDataTable();
            var aPosItemTable = new STMULTISETPOSITEMDataTable();

            // Each adapter is wrapped in using and disposed right after its call; the
            // TableAdapters property is read again for the saves further down.
            using (var aSetMultiSetTableAdapter = TableAdapters.SetMultiSetTableAdapter)
            {
                aSetMultiSetTableAdapter.FillByMultiSetId(aSetMultiSetTable, Id);
            }

            using (var aPosItemTableAdapter = TableAdapters.MultiSetPosItemTableAdapter)
            {
                aPosItemTableAdapter.FillByMultiSetId(aPosItemTable, Id);
            }

            // Kept ids are compared case-insensitively, so a line with "abc" also protects an
            // existing row stored as "ABC" from the delete pass.
            var aActivityIds = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            // A null list is treated as empty, which means every existing activity row is deleted
            // below.
            foreach (var aLine in aActivities ?? new List<ActivityLine>())
            {
                // Lines with an empty SetId are ignored and protect nothing from deletion.
                if (string.IsNullOrEmpty(aLine.SetId))
                {
                    continue;
                }

                aActivityIds.Add(aLine.SetId);

                // Rows added earlier in this loop are also found here, so duplicate SetIds
                // collapse into one row and the last line wins. For example, lines A with quantity
                // 1 and then A with quantity 3 leave a single row with quantity 3.
                var aRow = aSetMultiSetTable.FindByset_idmulti_set_id(aLine.SetId, Id);
                if (aRow == null)
                {
                    aRow = aSetMultiSetTable.NewSTSETMULTISETRow();
                    aRow.set_id = aLine.SetId;
                    aRow.multi_set_id = Id;
                    // ActivityLine has no second or third cost, so new rows start those columns at
                    // zero.
                    aRow.cost_2 = 0;
                    aRow.cost_3 = 0;
                    SetActivityLine(aRow, aLine);
                    aSetMultiSetTable.Rows.Add(aRow);
                    continue;
                }

                SetActivityLine(aRow, aLine);
            }

            // CurrentRows includes the rows just added; their ids are in the set, so only rows
            // that exist in the database and were not listed get marked for deletion.
            var aSetDeletes = aSetMultiSetTable.Select("", "", DataViewRowState.CurrentRows);
            for (var aIndex = 0; aIndex < aSetDeletes.Length; aIndex++)
            {
                var aRow = (STSETMULTISETRow)aSetDeletes[aIndex];
                if (!aActivityIds.Contains(aRow.set_id))
                {
                    aRow.Delete();
                }
            }

            // POS items are matched by their integer id; as with activities, a null list means all
            // existing POS rows are deleted.
            var aPosItemIds = new HashSet<int>();
            foreach (var aLine in aPosItems ?? new List<PosItemLine>())
            {
                // Ids of zero or below are skipped and do not keep any row alive.
                if (aLine.ItemId <= 0)
                {
                    continue;
                }

                aPosItemIds.Add(aLine.ItemId);

                var aRow = aPosItemTable.FindBymulti_set_iditem_id(Id, aLine.ItemId);
                if (aRow == null)
                {
                    aRow = aPosItemTable.NewSTMULTISETPOSITEMRow();
                    aRow.multi_set_id = Id;
                    aRow.item_id = aLine.ItemId;
                    aRow.amount = aLine.Amount;
                    aRow.add_separate = aLine.AddSeparate;
                    aPosItemTable.Rows.Add(aRow);
                }
                else
                {
                    // Assigning only when a value differs leaves unchanged rows in the Unchanged
                    // state, so the save sends no update for them.
                    if (aRow.amount != aLine.Amount)
                    {
                        aRow.amount = aLine.Amount;
                    }

                    if (aRow.add_separate != aLine.AddSeparate)
                    {
                        aRow.add_separate = aLine.AddSeparate;
                    }
                }
            }

            var aPosItemDeletes = aPosItemTable.Select("", "", DataViewRowState.CurrentRows);
            for (var aIndex = 0; aIndex < aPosItemDeletes.Length; aIndex++)
            {
                var aRow = (STMULTISETPOSITEMRow)aPosItemDeletes[aIndex];
                if (!aPosItemIds.Contains(aRow.item_id))
                {
                    aRow.Delete();
                }
            }

            // The two tables are saved one after the other by separate adapter calls; added,
            // modified and deleted rows are all applied in each call.
            using (var aSetMultiSetTableAdapter = TableAdapters.SetMultiSetTableAdapter)
            {
                aSetMultiSetTableAdapter.Update(aSetMultiSetTable);
            }

            using (var aPosItemTableAdapter = TableAdapters.MultiSetPosItemTableAdapter)
            {
                aPosItemTableAdapter.Update(aPosItemTable);
            }

            mActivities = null;
            mPositems = null;
        }

        /// <summary>
        /// A detached (new) row gets every column assigned, so all its values are set before it is
        /// added. An attached row is written only where the value differs, which keeps unchanged
        /// rows out of the save.
        /// </summary>
        private static void SetActivityLine(STSETMULTISETRow aRow, ActivityLine aLine)
        {
            if (aRow.RowState == DataRowState.Detached || aRow.quantity != aLine.Quantity)
            {
                aRow.quantity = aLine.Quantity;
            }

            if (aRow.RowState == DataRowState.Detached || aRow.duration_minutes != aLine.DurationMinutes)
            {
                aRow.duration_minutes = aLine.DurationMinutes;
            }

            if (aRow.RowState == DataRowState.Detached || aRow.duration_between_minutes != aLine.DurationBetweenMinutes)
            {
                aRow.duration_between_minutes = aLine.DurationBetweenMinutes;
            }

            if (aRow.RowState == DataRowState.Detached || aRow.add_separate != aLine.AddSeparate)
            {
                aRow.add_separate = aLine.AddSeparate;
            }

            if (aRow.RowState == DataRowState.Detached || aRow.cost_1 != aLine.Cost)
            {
                aRow.cost_1 = aLine.Cost;
            }

            if (aRow.RowState == DataRowState.Detached || aRow.vat != aLine.Vat)
            {
                aRow.vat = aLine.Vat;
            }
        }

        /// <summary>
        /// Replaces all tags: deletes every existing link for this id, then inserts one link per
        /// distinct id. For example, [3, 3, 5] inserts two rows, and null removes all tags.
        /// Requires a saved entity.
        /// </summary>
        public void UpdateTags(IEnumerable<int> aTagIds)
        {
            if (IsNew)
            {
                throw new BLException(ReturnCodes.ActivityNotFound);
            }

            using (var aTable = TableAdapters.MultiSetTagTableAdapter)
            {
                aTable.DeleteByMultiSetId(Id);

                var aTags = new HashSet<int>(aTagIds ?? new List<int>());
                foreach (var aTag in aTags)
                {
                    aTable.Insert(Id, aTag);
                }

                // Drops the cached Tags so the next read reloads the new set.
                mTags = null;
            }
        }

        /// <summary>
        /// Runs one statement over the whole calendar table, independent of this instance. It
        /// resets ar_id to 0 wherever it points at a multi-set id that no longer exists, for
        /// example after Delete.
        /// </summary>
        public void ClearRemovedCalendarLinks()
        {
            ConnectedUser.ExecuteSQL("update Planner.STCALENDAR set ar_id = 0 where ar_id > 0 and ar_id not in (select multi_set_id from Planner.STMULTISET)", true);
        }

        /// <summary>
        /// Loaded once. Each link row becomes its own Tag object built from the tag id; the list is
        /// cached until UpdateTags resets it.
        /// </summary>
        public List<Tag> Tags
        {
            get
            {
                if (mTags == null)
                {
                    var aTable = new STMULTISETTAGDataTable();
                    ConnectedUser.TableAdapters.MultiSetTagTableAdapter.FillById(aTable, Id);
                    mTags = new List<Tag>();
                    foreach (var aRow in aTable)
                    {
                        var aTag = new Tag(ConnectedUser, aRow.tag_id);
                        mTags.Add(aTag);
                    }
                }

                return mTags;
            }
        }

        /// <summary>
        /// Builds one entry per configured language, but only for languages where at least one of
        /// the five texts is non-empty. The description goes into the Transaction field. No
        /// fallback to the untranslated texts happens here.
        /// </summary>
        public List<TranslationModel> TranslationList()
        {
            var translations = new List<TranslationModel>();

            foreach (var aLanguage in ConnectedUser.Languages)
            {
                var description = ConnectedUser.Translations.Translate(Id, TranslationType.MultiActivityDescription, aLanguage.Id);
                var note = ConnectedUser.Translations.Translate(Id, TranslationType.MultiActivityNote, aLanguage.Id);
                var noteLong = ConnectedUser.Translations.Translate(Id, TranslationType.MultiActivityLongNote, aLanguage.Id);
                var onlineShort = ConnectedUser.Translations.Translate(Id, TranslationType.MultiActivityOnlineShortText, aLanguage.Id);
                var onlineLong = ConnectedUser.Translations.Translate(Id, TranslationType.MultiActivityOnlineLongText, aLanguage.Id);

                if (description.Length > 0 || note.Length > 0 || noteLong.Length > 0 || onlineShort.Length > 0 || onlineLong.Length > 0)
                {
                    translations.Add(new TranslationModel
                    {
                        LanguageId = aLanguage.Id,
                        Transaction = description,
                        Note = note,
                        NoteLong = noteLong,
                        OnlineShort = onlineShort,
                        OnlineLong = onlineLong
                    });
                }
            }

            return translations;
        }

        /// <summary>
        /// Returns the item ids from the cached PosItems table in table order.
        /// </summary>
        public List<int> PosItemList()
        {
            var lijst = new List<int>();

            foreach (var item in PosItems)
            {
                lijst.Add(item.item_id);
            }

            return lijst;
        }

        /// <summary>
        /// Returns the ids of the cached Tags, loading them first if needed.
        /// </summary>
        public List<int> TagList()
        {
            var lijst = new List<int>();

            foreach (var tag in Tags)
            {
                lijst.Add(tag.Id);
            }

            return lijst;
        }

        /// <summary>
        /// A null column reads as 0.
        /// </summary>
        public int OnlineSequenceNo
        {
            get
            {
                if (_row.Isonline_sequence_noNull())
                {
                    return 0;
                }
                return _row.online_sequence_no;
            }
            set => _row.online_sequence_no = value;
        }

        /// <summary>
        /// Loads the picture, preferring the picture cache keyed by hash, category name and
        /// extension. On a cache hit nothing is read from the database. On a miss it reads from the
        /// database and repairs the hash when picture and hash disagree; only a consistent result
        /// is written back to the cache.
        /// </summary>
        public override void LoadImage()
        {
            if (HasImage)
            {
                var cachedimage = ClubUtilities.GetPictureFromCache(ImageHash, "MultiActivity", ImageFormatExtension);
                if (cachedimage != null)
                {
                    Image = cachedimage;
                    mHasPicture = true;
                    mPictureLoaded = true;
                    ImageChanged = false;
                    return;
                }
            }

            // Reached when there is no hash or the cache had no entry for it.
            using (var conn = ConnectedUser.GetConnection())
            {
                _picture = DLMultiActivities.GetPicture(conn, Id);
            }

            mHasPicture = _picture != null;
            mPictureLoaded = true;
            // A picture without a stored hash: UpdateImage computes and saves the hash, and the
            // cache write below then uses that new hash.
            if (_picture != null && _row.Ispicture_hashNull())
            {
                //Hashcode bijwerken
                UpdateImage();
            }
            // A stored hash without a picture: UpdateImage nulls the hash, and the early return
            // skips caching because there is nothing to store.
            if (_picture == null && HasImage)
            {
                //Hashcode bijwerken
                UpdateImage();
                return;
            }
            ClubUtilities.StorePictureInCache(ImageHash, "MultiActivity", Image, ImageFormat);
        }

        /// <summary>
        /// Writes the current _picture and its hash, then logs a "picture" change when the visible
        /// hash changed. For a null picture both the hash column and the stored picture are
        /// cleared; otherwise the hash is computed from the picture bytes before saving.
        /// </summary>
        public override void UpdateImage()
        {
            var aOldImageHash = ImageHash;
            if (_picture == null)
            {
                _row.Setpicture_hashNull();
                using (var conn = ConnectedUser.GetConnection())
                {
                    DLMultiActivities.UpdatePicture(conn, _picture, null, Id);
                }
            }
            else
            {
                _row.picture_hash = ClubUtilities.Hash(_picture);
                using var conn = ConnectedUser.GetConnection();
                DLMultiActivities.UpdatePicture(conn, _picture, _row.picture_hash, Id);
            }

            // Compares the cleaned hashes from ImageHash on both sides. Entities with no positive
            // id yet are not logged; the employee is passed as null.
            if (aOldImageHash != ImageHash && Id > 0)
            {
                WriteChangeLog("MULTIACTIVITY", Id, null, "picture", aOldImageHash, ImageHash, OwnerId);
            }
        }

        /// <summary>
        /// Strips reserved characters from the stored hash before use; a null column gives an empty
        /// string. Both the cache key and the change log see this cleaned form.
        /// </summary>
        public override string ImageHash => !_row.Ispicture_hashNull() ? ClubUtilities.RemoveReservedCharacters(_row.picture_hash) : string.Empty;

        /// <summary>
        /// Returns an error ReturnModel for the first failed check, otherwise an empty one. First,
        /// today's date is checked against ValidFrom and ValidUntil, with fixed Dutch messages.
        /// Then the requested date is checked against the reservation window, with translated
        /// messages. All bounds are inclusive, and dates are formatted in long day-name form using
        /// the chosen culture.
        /// </summary>
        public ReturnModel CheckBookingDates(DateTime date, string languageId)
        {

            System.Globalization.CultureInfo aCultureInfo;
            // The match is exact and case-sensitive: "FR" and "EN" pick French and US English, and
            // anything else, including lowercase "fr", falls back to Belgian Dutch.
            switch (languageId)
            {
                case "FR":
                    aCultureInfo = new System.Globalization.CultureInfo("FR-fr");
                    break;
                case "EN":
                    aCultureInfo = new System.Globalization.CultureInfo("EN-us");
                    break;
                default:
                    aCultureInfo = new System.Globalization.CultureInfo("NL-be");
                    break;
            }

            var returnModel = new ReturnModel();

            if (ValidFrom != null)
            {
                if (Now.Date < ValidFrom.Value)
                {
                    return new ReturnModel(Description + " kan pas geboekt worden vanaf " + ValidFrom.Value.ToString("dddd dd MMMM yyyy", aCultureInfo) + ".", ReturnCodes.Error);
                }
            }

            if (ValidUntil != null)
            {
                if (Now.Date > ValidUntil.Value)
                {
                    return new ReturnModel(Description + " kan enkel geboekt worden t/m " + ValidUntil.Value.ToString("dddd dd MMMM yyyy", aCultureInfo) + ".", ReturnCodes.Error);
                }
            }

            // A booking date before the reservation start gets the "between" message when an end
            // is also set, otherwise the "from" message. The symmetric check below does the same
            // for dates after the end.
            if (ValidFromReservation != null)
            {
                if (date.Date < ValidFromReservation.Value)
                {
                    if (ValidUntilReservation != null)
                    {
                        return new ReturnModel(Translate("WEBSHOP_PERIOD_POSSIBLE_BETWEEN", languageId, ValidFromReservation.Value.ToString("dddd dd MMMM yyyy", aCultureInfo), ValidUntilReservation.Value.ToString("dddd dd MMMM yyyy", aCultureInfo)), ReturnCodes.Error);
                    }

                    return new ReturnModel(Translate("WEBSHOP_PERIOD_POSSIBLE_FROM", languageId, ValidFromReservation.Value.ToString("dddd dd MMMM yyyy", aCultureInfo)), ReturnCodes.Error);
                }
            }

            if (ValidUntilReservation != null)
            {
                if (date.Date > ValidUntilReservation.Value)
                {
                    if (ValidFromReservation != null)
                    {
                        return new ReturnModel(Translate("WEBSHOP_PERIOD_POSSIBLE_BETWEEN", languageId, ValidFromReservation.Value.ToString("dddd dd MMMM yyyy", aCultureInfo), ValidUntilReservation.Value.ToString("dddd dd MMMM yyyy", aCultureInfo)), ReturnCodes.Error);
                    }

                    return new ReturnModel(Translate("WEBSHOP_PERIOD_POSSIBLE_UNTIL", languageId, ValidUntilReservation.Value.ToString("dddd dd MMMM yyyy", aCultureInfo)), ReturnCodes.Error);
                }
            }

            return returnModel;
        }
    }
}
