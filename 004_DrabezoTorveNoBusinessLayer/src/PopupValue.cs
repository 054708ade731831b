/*
 * Wraps a single STPOPUPVALUE row as an editable popup value with an optional picture. It is built
 * either by loading one row by id or around a row that a collection already holds. Property
 * setters change only the in-memory row, and Update writes that row back. The picture is read from
 * a shared cache keyed by its hash, or else from the database; a missing or stale hash is repaired
 * along the way.
 */
using System;
using System.Drawing.Imaging;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLPlannerTableAdapters;
using static Drabezo.TorveNo.DataLayer.DLPlanner;

namespace Drabezo.TorveNo.BusinessLayer
{
	public class PopupValue : BaseImageEntity, IImageEntity, IEntity
	{
		private STPOPUPVALUERow mRow;

		public override int Id => mRow.popup_id;

		/// <summary>
		/// Both overrides read the public static fields at the bottom, so changing those fields
		/// affects every popup value.
		/// </summary>
		protected override ImageFormat _imageFormat => ImageFormat;
		protected override int _imageMaxSize => ImageMaxSize;

		public override bool IsInUse()
		{
			// Nothing blocks deletion, because usage is never checked.
			return false;
		}

		public PopupValue(ConnectedUser aConnectedUser, int aId)
		{
			ConnectedUser = aConnectedUser;

			using (var adapter = TableAdapters.PopupValueTableAdapter)
			{
				// Exactly one row must come back; zero or several rows are both reported as
				// PopupValueNotFound.
				var table = adapter.GetDataById(aId);
				if (table.Rows.Count != 1)
					throw new BLException(ReturnCodes.PopupValueNotFound);

				mRow = (STPOPUPVALUERow)table.Rows[0];
			}
		}

		public PopupValue(ConnectedUser aConnectedUser, STPOPUPVALUERow aRow)
		{
			ConnectedUser = aConnectedUser;
			mRow = aRow;
		}

		[Translatable(TranslationType.PopupValueDescription)]
		public override string Description
		{
			get => mRow.description;
			set => mRow.description = value;
		}

		/// <summary>
		/// Falls back to the untranslated Description when no translation exists for the language.
		/// </summary>
		public string DescriptionTranslation(string aLangId) => ConnectedUser.Translations.TranslateOrDefault(Id, TranslationType.PopupValueDescription, aLangId, Description);

		public string InfoText
		{
			// A null column reads as an empty string, but the setter always stores the given
			// value.
			get => !mRow.Issub_descriptionNull() ? mRow.sub_description : "";
			set => mRow.sub_description = value;
		}

		public string Note
		{
			get => !mRow.IsnoteNull() ? mRow.note : "";
			set => mRow.note = value;
		}

		public override bool Active
		{
			get => mRow.active;
			set => mRow.active = value;
		}

		public override ReturnModel Update(string aEmployee = "")
		{
			using (var adapter = TableAdapters.PopupValueTableAdapter)
			{
				adapter.Update(mRow);
				return new ReturnModel();
			}
		}

		public override bool Delete(string aEmployee = "")
		{
			using (var adapter = TableAdapters.PopupValueTableAdapter)
			{
				adapter.Delete(Id);
				// The instance no longer has a row afterwards, so reading Id or any other property
				// will fail.
				mRow = null;
				return true;
			}
		}


		public ImageInfo Picture()
		{
			if (!HasImage) return null;
			if (_picture == null) LoadImage();
			// For Id 7 the Url begins "type=popup_value&data=7&format=", followed by the format
			// extension; the hash goes into HashSha1.
			var urlFormat = "type=popup_value&data={0}&format={1}";
			return new ImageInfo() { Url = String.Format(urlFormat, Id, ImageFormatExtension), HashSha1 = ImageHash };
		}

		public string PictureUrl
		{
			get
			{
				if (!HasImage) return String.Format("{0}/Home/ShowPopupValueImage?id={1}&hash={2}", ConnectedUser.GetBaseUrl(0), Id, ImageHash);
				if (_picture == null) LoadImage();
				return String.Format("{0}/Home/ShowPopupValueImage?id={1}&hash={2}", ConnectedUser.GetBaseUrl(0), Id, ImageHash);
			}
		}

		public override void LoadImage()
		{
			if (HasImage)
			{
				// A cache hit keyed by the hash skips the database and the repairs below.
				var image = ClubUtilities.GetPictureFromCache(ImageHash, "PopupValue", ImageFormatExtension);
				if (image != null)
				{
					Image = image;
					mPictureLoaded = true;
					return;
				}
			}

			using (var con = ConnectedUser.GetConnection())
				_picture = DLPopupValues.SelectImage(con, Id);
			mPictureLoaded = true;
			// A picture stored without a hash gets its hash computed and saved here.
			if (_picture != null && mRow.Ispicture_hashNull())
				UpdateImage();
			// A hash with no stored picture is cleared by UpdateImage, because _picture is null.
			if (_picture == null && HasImage)
			{
				UpdateImage();
			}
			else
			{
				// This branch also runs when no picture exists and no image is reported.
				ClubUtilities.StorePictureInCache(ImageHash, "PopupValue", Image, ImageFormat);
			}
		}

		public override void UpdateImage()
		{
			if (_picture == null)
			{
				// Clearing the hash makes ImageHash return an empty string.
				mRow.Setpicture_hashNull();
				using (var con = ConnectedUser.GetConnection())
					DLPopupValues.UpdatePicture(con, _picture, null, Id);
			}
			else
			{
				mRow.picture_hash = ClubUtilities.Hash(_picture);
				using (var con = ConnectedUser.GetConnection())
					DLPopupValues.UpdatePicture(con, _picture, mRow.picture_hash, Id);
			}
		}

		/// <summary>
		/// Reserved characters are removed so the hash can serve as a cache key and in URLs.
		/// </summary>
		public override string ImageHash => !mRow.Ispicture_hashNull() ? ClubUtilities.RemoveReservedCharacters(mRow.picture_hash) : string.Empty;

		public static ImageFormat ImageFormat = ImageFormat.Png;
		public static int ImageMaxSize = 512;
	}
}
