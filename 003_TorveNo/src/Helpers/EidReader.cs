using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.Utilities.Beid;

namespace TorveNo
{
    /// <summary>What the desktop reads of a Belgian eID: the holder's national number, names, birth date and sex.</summary>
    public sealed class EidCard
    {
        public string NationalId { get; set; } = string.Empty;
        public string Surname { get; set; } = string.Empty;
        public string FirstName { get; set; } = string.Empty;
        public DateTime? BirthDate { get; set; }
        public bool Male { get; set; }
    }

    /// <summary>
    /// Reads the eID in the card reader and fills a member or lead with it: names, birth date, sex, national number,
    /// address and photo.
    /// </summary>
    internal static class EidReader
    {
        /// <summary>The holder, or null when no readable card is in the reader.</summary>
        public static EidCard ReadInfo()
        {
            EidInfo lInfo = new ReadData().GetInfo();
            string lNationalId = Clean(lInfo?.NationalId);
            if (lNationalId.Length == 0) return null;
            string lFirst = Clean(lInfo.Firstnames);
            // Only the first of the given names.
            int lSpace = lFirst.IndexOf(' ');
            if (lSpace > 0) lFirst = lFirst.Substring(0, lSpace);
            return new EidCard
            {
                NationalId = lNationalId,
                Surname = Clean(lInfo.Surname),
                FirstName = lFirst,
                BirthDate = lInfo.Birthdate == default(DateTime) ? (DateTime?)null : lInfo.Birthdate,
                Male = Clean(lInfo.Gender).ToUpperInvariant().StartsWith("M")
            };
        }

        /// <summary>The photo on the card and its bytes, or null.</summary>
        public static Image ReadPhoto(out byte[] aBytes)
        {
            aBytes = null;
            try
            {
                byte[] lBytes = new ReadData().GetPhotoFile();
                if (lBytes == null || lBytes.Length == 0) return null;
                aBytes = lBytes;
                return Image.FromStream(new MemoryStream(lBytes));
            }
            catch (Exception ex)
            {
                DebugLog.Warn("eID foto: " + ex.Message, "Eid");
                return null;
            }
        }

        public static void FillMember(Window aOwner, MemberViewModel aVm)
        {
            if (aVm == null) return;
            Fill(aOwner, (aCard, aAddress) =>
            {
                aVm.LastName = aCard.Surname;
                aVm.FirstName = aCard.FirstName;
                aVm.BirthDate = aCard.BirthDate;
                GenderType lGender = aCard.Male ? GenderType.Male : GenderType.Female;
                SearchChoice lChoice = aVm.Genders.FirstOrDefault(g => g.Id is GenderType t && t == lGender);
                if (lChoice != null) aVm.Gender = lChoice;
                aVm.NationalId = aCard.NationalId;
                if (aAddress != null)
                {
                    aVm.Street = Clean(aAddress.Address);
                    aVm.Zip = Clean(aAddress.Zip);
                    aVm.City = Clean(aAddress.City);
                }
                Image lPhoto = ReadPhoto(out byte[] lBytes);
                if (lPhoto != null) aVm.SetPicture(lPhoto, lBytes);
            });
        }

        public static void FillLead(Window aOwner, LeadViewModel aVm)
        {
            if (aVm == null) return;
            Fill(aOwner, (aCard, aAddress) =>
            {
                aVm.LastName = aCard.Surname;
                aVm.FirstName = aCard.FirstName;
                aVm.BirthDate = aCard.BirthDate;
                GenderType lGender = aCard.Male ? GenderType.Male : GenderType.Female;
                LeadOption lChoice = aVm.Genders.FirstOrDefault(g => g.Id is GenderType t && t == lGender);
                if (lChoice != null) aVm.Gender = lChoice;
                aVm.NationalId = aCard.NationalId;
                if (aAddress != null)
                {
                    aVm.Street = Clean(aAddress.Address);
                    aVm.Zip = Clean(aAddress.Zip);
                    aVm.City = Clean(aAddress.City);
                }
                Image lPhoto = ReadPhoto(out byte[] lBytes);
                if (lPhoto != null) aVm.SetPicture(lPhoto, lBytes);
            });
        }

        private static void Fill(Window aOwner, Action<EidCard, EidAddress> aApply)
        {
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                EidCard lCard = ReadInfo();
                if (lCard == null)
                {
                    Mouse.OverrideCursor = null;
                    MessageDialog.Warn(aOwner, T.Or("msgNoEidCard", "Er zit geen kaart in de lezer."));
                    return;
                }
                aApply(lCard, new ReadData().GetAddress());
            }
            catch (Exception ex)
            {
                DebugLog.Warn("eID lezen: " + ex.Message, "Eid");
                Mouse.OverrideCursor = null;
                MessageDialog.Warn(aOwner, ex.Message);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        // Card fields can carry NUL padding.
        private static string Clean(string aText) => (aText ?? string.Empty).Replace("\0", string.Empty).Trim();
    }
}
