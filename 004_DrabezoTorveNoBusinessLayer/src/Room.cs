/*
 * Room wraps one typed STROOM data row and exposes its columns as properties. Nullable columns map
 * to null or an empty string when read, and back to DB null when written. LoadImage reads the
 * picture from a cache keyed by the image hash, falls back to the row's picture column, and fills
 * in a missing hash. Update and UpdateImage save the whole row through the room table adapter.
 * Delete does nothing when IsInUse finds a calendar-group default or any STCALENDAR item;
 * otherwise it removes the room's activity links and then the room row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Drawing;
using System.Drawing.Imaging;
using Microsoft.Data.SqlClient;
using Drabezo.TorveNo.DataLayer;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class Room : BaseImageEntity, IImageEntity
    {
        /// <summary>
        /// Backing row for every property. Delete sets it to null, so property reads after a
        /// successful Delete dereference null.
        /// </summary>
        private DLPlanner.STROOMRow _row;

        /// <summary>
        /// Gets room’s unique ID.
        /// </summary>
        public override int Id
        {
            get
            {
                return _row.room_id;
            }
        }

        /// <summary>
        /// Both image settings come from the public static fields at the end of the class, so
        /// changing them affects every Room instance at once.
        /// </summary>
        protected override ImageFormat _imageFormat
        {
            get { return Room.ImageFormat; }
        }

        protected override int _imageMaxSize
        {
            get { return Room.ImageMaxSize; }
        }

        /// <summary>
        /// Loads the room by id and throws BLException(TransactionNotFound) unless exactly one row
        /// comes back, whether that is zero rows or several.
        /// </summary>
        public Room(ConnectedUser aConnectedUser, int aId) : base()
        {
            ConnectedUser = aConnectedUser;

            using (DLPlannerTableAdapters.STROOMTableAdapter lTableAdapter = TableAdapters.RoomTableAdapter)
            {
                DLPlanner.STROOMDataTable lDataTable = lTableAdapter.GetDataById(aId);

                if (lDataTable.Rows.Count != 1)
                    throw new BLException(ReturnCodes.TransactionNotFound);

                _row = (DLPlanner.STROOMRow)lDataTable.Rows[0];
            }
        }

        /// <summary>
        /// Wraps a row the caller has already loaded, without querying the database.
        /// </summary>
        public Room(ConnectedUser aConnectedUser, DLPlanner.STROOMRow aRow) : base()
        {
            ConnectedUser = aConnectedUser;
            _row = aRow;
        }

        /// <summary>
        /// Multi-club site mode: whether this room is selectable for a plan in
        /// the given club — its own club, a site-wide room (owner_id = 0), or no
        /// set site filter (aClubId = 0; a plan without a club).
        /// </summary>
        public bool InClub(int aClubId)
        {
            // Example: a room with OwnerId 0 passes for any club; a room owned by club 3 fails for
            // club 5; with aClubId 0 every room passes.
            return this.OwnerId == 0 || this.OwnerId == aClubId || aClubId == 0;
        }

        /// <summary>
        /// Multi-club site mode: the chosen room ids PLUS every linked room that
        /// is not in the given club (see InClub), without duplicates.
        /// </summary>
        public static List<int> WithOtherClubRooms(
            IEnumerable<int> aChosen, IEnumerable<Room> aLinked, int aClubId)
        {
            // Example: chosen [1, 2] and linked rooms 2 (club 5), 7 (club 3) and 9 (owner 0), with
            // aClubId 5. Only room 7 is outside club 5, so the result is [1, 2, 7]. Distinct keeps
            // the first occurrence, so the chosen ids stay first and in their order.
            return aChosen
                .Concat(aLinked.Where(r => !r.InClub(aClubId)).Select(r => r.Id))
                .Distinct()
                .ToList();
        }

        [Translatable(TranslationType.RoomDescription)]
        public override string Description
        {
            get
            {
                return _row.room_name.Trim();
            }
            set
            {
                // The getter trims but the setter does not. The value passes through
                // BusinessObject.Truncate with a limit of 50, so a read can differ from what was
                // written.
                _row.room_name = BusinessObject.Truncate(value, 50);
            }
        }

        [Translatable(TranslationType.RoomLongDescription)]
        public string LongDescription
        {
            get
            {
                if (!_row.Islong_descriptionNull())
                    return _row.long_description;
                else
                    return string.Empty;
            }
            set
            {
                // An empty string is stored as DB null, and the getter returns DB null as an empty
                // string, so "" and null both read back as "".
                if (String.IsNullOrEmpty(value) == true)
                    _row.Setlong_descriptionNull();
                else
                    _row.long_description = value;
            }
        }

        /// <summary>
        /// Looks up the translation by room id and the same TranslationType that the Translatable
        /// attribute puts on Description.
        /// </summary>
        public string DescriptionTranslation(string aLangId)
        {
            return this.ConnectedUser.Translations.Translate(this.Id, TranslationType.RoomDescription, aLangId);
        }

        public string LongDescriptionTranslation(string aLangId)
        {
            return this.ConnectedUser.Translations.Translate(this.Id, TranslationType.RoomLongDescription, aLangId);
        }

        /// <summary>
        /// ContactNumber and MaxCapacity below follow the same pattern: DB null maps to null in
        /// both directions, and any other value is stored as the int.
        /// </summary>
        public int? OrderSequenceNo
        {
            get
            {
                if (_row.Isorder_seq_noNull())
                    return null;
                else
                    return _row.order_seq_no;
            }
            set
            {
                if (value == null)
                    _row.Setorder_seq_noNull();
                else
                    _row.order_seq_no = (int)value;
            }
        }

        public int? ContactNumber
        {
            get
            {
                if (_row.Iscontact_nbrNull())
                    return null;
                else
                    return _row.contact_nbr;
            }
            set
            {
                if (value == null)
                    _row.Setcontact_nbrNull();
                else
                    _row.contact_nbr = (int)value;
            }
        }

        public int? MaxCapacity
        {
            get
            {
                if (_row.Ismax_capacityNull())
                    return null;
                else
                    return _row.max_capacity;
            }
            set
            {
                if (value == null)
                    _row.Setmax_capacityNull();
                else
                    _row.max_capacity = (int)value;
            }
        }

        /// <summary>
        /// Checks whether the room is still used by a calendar group or a calendar item.
        /// </summary>
        /// <returns></returns>
        public override bool IsInUse()
        {
            // A room listed as a default of any calendar group counts as in use right away, and
            // the STCALENDAR query is then skipped.
            using (DLPlannerTableAdapters.STCALENDARGROUPROOMTableAdapter lTableAdapter = TableAdapters.CalendarGroupRoomTableAdapter)
            {
                // Used in calendar-group room defaults → still in use
                if (lTableAdapter.GetDataByRoomId(this.Id).Rows.Count > 0)
                    return true;
            }

            // Used by a planned calendar event (STCALENDAR) → still in use
            return HasCalendarItems(ConnectedUser, this.Id);
        }

        /// <summary>
        /// True if any planning calendar item still references the room.
        /// Single query.
        /// </summary>
        public static bool HasCalendarItems(ConnectedUser aConnectedUser, int aRoomId)
        {
            // The query has no filter on date or cancellation, so a past or cancelled calendar
            // item also keeps the room in use. The CASE makes the scalar always 0 or 1.
            using (SqlConnection lConnection = aConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(
                "SELECT CASE WHEN EXISTS (SELECT 1 FROM Planner.STCALENDAR WHERE room_id = @room_id) THEN 1 ELSE 0 END", lConnection))
            {
                lCommand.CommandTimeout = 60;
                lCommand.Parameters.AddWithValue("@room_id", aRoomId);
                return Convert.ToInt32(lCommand.ExecuteScalar()) == 1;
            }
        }

        /// <summary>
        /// Owner ID, identifies the club.
        /// </summary>
        public override int OwnerId
        {
            get
            {
                return _row.owner_id;
            }
            set
            {
                _row.owner_id = value;
            }
        }

        public override string ImageHash
        {
            get
            {
                // Serves as the cache key in LoadImage. A missing hash gives an empty string;
                // otherwise reserved characters are stripped from it first.
                if (_row.Ispicture_hashNull())
                    return string.Empty;
                else
                    return ClubUtilities.RemoveReservedCharacters(_row.picture_hash);
            }
        }

        public override void LoadImage()
        {
            if (HasImage)
            {
                // On a cache hit the image is taken from the cache, ImageChanged is cleared, and
                // the row's picture column is not read at all.
                Image lImage = ClubUtilities.GetPictureFromCache(this.ImageHash, "Room", this.ImageFormatExtension);
                if (lImage != null)
                {
                    this.Image = lImage;
                    mPictureLoaded = true;
                    ImageChanged = false;
                    return;
                }
            }
            _picture = (_row.IspictureNull() == true) ? null : _row.picture;
            mPictureLoaded = true;
            // The picture exists but its hash column is empty, so UpdateImage computes the hash
            // and saves the row.
            if (_picture != null && _row.Ispicture_hashNull())
                UpdateImage();
            // The row has no picture while HasImage is still true, so UpdateImage clears both
            // picture columns and saves. The method then returns without caching anything.
            if (_picture == null && HasImage==true)
            {
                UpdateImage();
                return;
            }
            // Stores the loaded image so the next LoadImage for the same hash is served from the
            // cache.
            if (HasImage)
                ClubUtilities.StorePictureInCache(this.ImageHash, "Room", this.Image, ImageFormat);
           
        }

        /// <summary>
        /// Saves immediately. Because the whole row is written, any other pending property changes
        /// on this room are saved along with the image.
        /// </summary>
        public override void UpdateImage()
        {
            if (_picture == null)
            {
                _row.SetpictureNull();
                _row.Setpicture_hashNull();
            }
            else
            {
                _row.picture = _picture;
                _row.picture_hash = ClubUtilities.Hash(_picture);
            }

            using (DLPlannerTableAdapters.STROOMTableAdapter lTableAdapter = TableAdapters.RoomTableAdapter)
            {
                lTableAdapter.Update(_row);
            }
        }



        public override ReturnModel Update(string aEmployee = "")
        {
            // Picture and hash are rewritten only when the image was changed; otherwise the save
            // leaves the stored picture as it is.
            if (ImageChanged)
            {
                if (_picture == null)
                {
                    _row.SetpictureNull();
                    _row.Setpicture_hashNull();
                }
                else
                {
                    _row.picture = _picture;
                    _row.picture_hash = ClubUtilities.Hash(_picture);
                }
                ImageChanged = false;
            }

            using (DLPlannerTableAdapters.STROOMTableAdapter lTableAdapter = TableAdapters.RoomTableAdapter)
            {
                lTableAdapter.Update(_row);
                return new ReturnModel();
            }
        }

        public override bool Delete(string aEmployee = "")
        {
            // Returns false and removes nothing while the room is still referenced (see IsInUse).
            if (IsInUse()==true)
                return false;
            using (var lConnection = this.ConnectedUser.GetConnection())
            {
                // Activity-room links are removed before the room row itself is deleted.
                DLActivityRooms.DeleteByRoom(lConnection, this.Id);
            } 

            using (DLPlannerTableAdapters.STROOMTableAdapter lTableAdapter = TableAdapters.RoomTableAdapter)
            {
                lTableAdapter.Delete(this.Id);
                _row = null;
                return true;
            }
        }

        /// <summary>
        /// Shared by every room through the _imageFormat and _imageMaxSize overrides: PNG format
        /// with a maximum size of 512.
        /// </summary>
        public static ImageFormat ImageFormat = ImageFormat.Png;
        public static int ImageMaxSize = 512;
    }
}
