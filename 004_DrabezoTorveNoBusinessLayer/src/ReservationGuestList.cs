using System;
using System.Collections.Generic;
using System.Linq;
using Drabezo.TorveNo.DataLayer;

namespace Drabezo.TorveNo.BusinessLayer
{
    //
    // Online guest list for a group reservation ("Gastenlijst online").
    //
    // The booker of a reservation for several people opens the guest list
    // through a personal link (the reservation key) and fills in his
    // companions. They are found among the existing members or created as
    // new guests, and are recorded on the reservation.
    //
    public sealed class ReservationGuestList
    {
        // Source tag on guests created from the guest list.
        public const string Source = "Gastenlijst online";

        // Serialises saving, so two tabs of the same booker can not add the
        // same guest twice.
        private static readonly object SaveLock = new object();

        // A birth date on or before this date counts as unknown.
        private static readonly DateTime UnknownBirthDate = new DateTime(1900, 1, 2);

        private readonly ConnectedUser _connectedUser;
        private readonly Reservation _reservation;
        private readonly Member _booker;

        private ReservationGuestList(ConnectedUser aConnectedUser, Reservation aReservation)
            {
            _connectedUser = aConnectedUser;
            _reservation = aReservation;
            _booker = new Member(aConnectedUser, aReservation.MemberId, false, 0);
            }

        //
        // Resolves the key in a mail link to its reservation, or null for a
        // malformed, unknown, cancelled or past reservation or one that has no
        // companions.
        //
        public static ReservationGuestList Open(ConnectedUser aConnectedUser, String aKey)
            {
            Guid lKey;
            // Empty, unparseable and all-zero keys are rejected before any database access.
            if(aConnectedUser == null || !Guid.TryParse((aKey ?? "").Trim(), out lKey) || lKey == Guid.Empty)
                return null;
            Int32? lReservationId = aConnectedUser.WithConnection(cn => DLReservationGuests.GetReservationIdByKey(cn, lKey));
            if(lReservationId == null)
                return null;
            Reservation lReservation;
            try
            { lReservation = new Reservation(aConnectedUser, lReservationId.Value, null); }
            catch(BLException)
            { return null; }
            // Only the date is compared, so a reservation starting earlier today can still be
            // filled in.
            if(lReservation.Cancelled || lReservation.Quantity < 2 || lReservation.StartTime.Date < aConnectedUser.Now.Date)
                return null;
            return new ReservationGuestList(aConnectedUser, lReservation);
            }

        //
        // The companions already known.
        //
        public View GetView()
            {
            List<DLReservationGuests.GuestRow> lRows = _connectedUser.WithConnection(cn => DLReservationGuests.GetGuests(cn, _reservation.Id));
            View lView = new View
                {
                Activity = _reservation.Description,
                Start = _reservation.StartTime,
                Persons = _reservation.Quantity,
                Language = (_booker.LanguageId ?? "").ToLowerInvariant(),
                EmailRequired = EmailRequired,
                BookerFirstName = _booker.Firstname,
                BookerLastName = _booker.Name,
                BookerHasBirthDate = _booker.BirthDate > UnknownBirthDate,
                BookerHasAddress = _booker.AddressLine.Length > 0 && _booker.City.Length > 0,
                BookerHasMobile = (_booker.MobileNumber ?? "").Trim().Length > 0
                };
            foreach(DLReservationGuests.GuestRow lRow in lRows)
                {
                try
                    {
                    // A guest that can no longer be loaded is still shown, as "#" and its id, so
                    // the count stays right.
                    lView.Guests.Add(new Member(_connectedUser, lRow.member_id, false, 0).FullName);
                    }
                catch(Exception)
                    {
                    lView.Guests.Add("#" + lRow.member_id);
                    }
                }
            // Example: Quantity 4 with 1 recorded guest leaves 4 - 1 - 1 = 2 open places. Never
            // below zero, even when more guests are recorded than the reservation allows.
            lView.OpenPlaces = Math.Max(0, _reservation.Quantity - 1 - lRows.Count);
            return lView;
            }

        //
        // Stores the guest list. The booker's own data may be completed at the
        // same time. Persons who can not be told apart are created as new
        // guests. Returns Ok = false with Error for something that stops the
        // whole list (the UI maps Error to text and focus):
        //    tooMany	more guests than the reservation allows (booker + Guests),
        //    email	an email address is missing or badly formatted,
        //    firstName/lastName   a name is missing
        //
        public SaveResult Save(Person aBooker, IReadOnlyList<Person> aGuests)
            {
            // Rows with no name, e-mail or birth date are ignored instead of reported.
            List<Person> lPersons = (aGuests ?? Array.Empty<Person>()).Where(g => g != null && !IsBlank(g)).ToList();
            foreach(Person lPerson in lPersons)
                {
                Normalise(lPerson);
                // This runs after Normalise, so the booker's address is taken as stored, without
                // trimming or truncation.
                if(lPerson.SameEmailAsBooker)
                    lPerson.Email = _booker.EmailAddress ?? "";
                // The first failing field wins, in this order. An empty e-mail is an error only
                // when the club requires one, but a filled-in e-mail must be valid.
                String lProblem = lPerson.FirstName.Length == 0 ? "firstName"
                                    : lPerson.LastName.Length == 0 ? "lastName"
                                    : lPerson.Email.Length == 0 ? (EmailRequired ? "email" : "")
                                    : ClubUtilities.IsValidEmail(lPerson.Email) ? "" : "email";
                if(lProblem.Length > 0)
                    return new SaveResult { Error = lProblem, GuestIndex = lPersons.IndexOf(lPerson), View = GetView() };
                }
            // Reading the existing guests and inserting happen under one lock, so the count check
            // and the line numbers see all earlier saves of this process.
            lock(SaveLock)
                {
                List<DLReservationGuests.GuestRow> lExisting = _connectedUser.WithConnection(cn => DLReservationGuests.GetGuests(cn, _reservation.Id));
                HashSet<Int32> lKnown = new HashSet<Int32>(lExisting.Select(r => r.member_id));
                // Resolve the guests before editing anyone, so the number of
                // new persons is known up front.
                List<Member> lResolved = lPersons.Select(Find).ToList();
                Int32 lNewPersons = 0;
                HashSet<Int32> lSeen = new HashSet<Int32>(lKnown);
                lSeen.Add(_booker.MemberId);
                // Persons still to be created always count as new. A resolved member counts only
                // once, and not at all when already on the list or when it is the booker,
                // mirroring what the insert loop below skips.
                foreach(Member lMember in lResolved)
                    if(lMember == null || lSeen.Add(lMember.MemberId))
                        lNewPersons++;
                // The booker takes one place of the reservation, so at most Quantity - 1 guests
                // fit. Example: Quantity 4 with 1 guest already recorded allows 2 new persons (1 +
                // 2 = 3); a third gives "tooMany" and nothing is saved.
                if(lExisting.Count + lNewPersons > _reservation.Quantity - 1)
                    return new SaveResult { Error = "tooMany", View = GetView() };
                if(aBooker != null)
                    {
                    Normalise(aBooker);
                    // The booker is completed before the address copy below, so an address the
                    // booker enters now is also given to guests marked "same address".
                    FillEmptyFields(_booker, aBooker);
                    }
                // The address is copied only when the booker has both street and city.
                if(_booker.AddressLine.Length > 0 && _booker.City.Length > 0)
                    foreach(Person lPerson in lPersons.Where(g => g.SameAddressAsBooker))
                        {
                        lPerson.Street = _booker.AddressLine;
                        lPerson.Zip = _booker.Zip;
                        lPerson.City = _booker.City;
                        lPerson.CountryCode = (_booker.CountryCode ?? "").Trim().ToUpperInvariant();
                        }
                // Line numbers continue after the highest existing one, not after the count.
                // Example: existing lines 1, 2 and 5 make the next guest line 6.
                Int32 lLineNo = lExisting.Count == 0 ? 0 : lExisting.Max(r => r.line_no);
                for(Int32 i = 0; i < lPersons.Count; i++)
                    {
                    // Creation happens only here, after the count check, so a rejected list
                    // creates no members.
                    Member lGuest = lResolved[i] ?? Create(lPersons[i]);
                    // The booker and a failed creation never take a line.
                    if(lGuest == null || lGuest.MemberId == _booker.MemberId)
                        continue;
                    // Adding to lKnown also stops two entries of the same form from resolving to
                    // one member twice.
                    if(!lKnown.Add(lGuest.MemberId))
                        continue;
                    // A new member already got all entered data from Create; only an existing one
                    // is completed.
                    if(lResolved[i] != null)
                        FillEmptyFields(lGuest, lPersons[i]);
                    lLineNo++;
                    // Copies fix the line number, member id and time passed to the insert for this
                    // guest.
                    Int32 lLineNoToLog = lLineNo;
                    Int32 lMemberIdToLog = lGuest.MemberId;
                    DateTime lNow = _connectedUser.Now;
                    _connectedUser.WithConnection(cn =>
                        {
                        DLReservationGuests.AddGuest(cn, _reservation.Id, lLineNoToLog, lMemberIdToLog, lNow);
                        return 0;
                        });
                    LinkToBooker(lMemberIdToLog);
                    }
                }
            return new SaveResult { Ok = true, View = GetView() };
            }

        private Boolean EmailRequired
            {
            get
                {
                // member_mandatory_fields, character 4: '1' = e-mail address required.
                String lMandatoryFields = _connectedUser.GetParameterValue("member_mandatory_fields", _booker.OwnerId) ?? "";
                // Only the fourth character is used. A shorter value means the e-mail address is
                // not required.
                return lMandatoryFields.Length > 3 && lMandatoryFields[3] == '1';
                }
            }

        private static Boolean IsBlank(Person aPerson)
            {
            return String.IsNullOrWhiteSpace(aPerson.FirstName) && String.IsNullOrWhiteSpace(aPerson.LastName)
                    && String.IsNullOrWhiteSpace(aPerson.Email) && !aPerson.BirthDate.HasValue;
            }

        private static void Normalise(Person aPerson)
            {
            aPerson.FirstName = Clean(aPerson.FirstName, 50);
            aPerson.LastName = Clean(aPerson.LastName, 50);
            aPerson.Email = Clean(aPerson.Email, 100);
            aPerson.Mobile = Clean(aPerson.Mobile, 30);
            aPerson.Street = Clean(aPerson.Street, 50);
            aPerson.Zip = Clean(aPerson.Zip, 15);
            aPerson.City = Clean(aPerson.City, 50);
            aPerson.CountryCode = Clean(aPerson.CountryCode, 2).ToUpperInvariant();
            // Birth dates before 1900 or in the future are treated as not entered.
            if(aPerson.BirthDate.HasValue && (aPerson.BirthDate.Value.Year < 1900 || aPerson.BirthDate.Value.Date > DateTime.Today))
                aPerson.BirthDate = null;
            }

        private static String Clean(String aValue, Int32 aMaxLength)
            {
            String lValue = (aValue ?? "").Trim();
            // Example: a 60-character name is trimmed, then cut to its first 50 characters.
            return lValue.Length <= aMaxLength ? lValue : lValue.Substring(0, aMaxLength);
            }

        //
        // Finds an existing member by e-mail address and name. Nothing gets
        // tangled up: when the name does not match, a new guest is created,
        // even if the address already exists with another (family) name.
        //
        private Member Find(Person aGuest)
            {
            // A guest without e-mail is never matched and always becomes a new member.
            if(aGuest.Email.Length == 0)
                return null;
            // The match needs the same e-mail plus first and last name, ignoring case. The first
            // such member is taken.
            Member lMatch = (_connectedUser.MemberFactory.GetAllMembersBySameEmail(aGuest.Email) ?? new List<Member>()).FirstOrDefault(m =>
                    String.Equals((m.Firstname ?? "").Trim(), aGuest.FirstName, StringComparison.CurrentCultureIgnoreCase)
                 && String.Equals((m.Name ?? "").Trim(), aGuest.LastName, StringComparison.CurrentCultureIgnoreCase));
            return lMatch == null ? null : new Member(_connectedUser, lMatch.MemberId, false, 0);
            }

        private Member Create(Person aGuest)
            {
            Int32? lMemberId = null;
            ReturnModel<Member> lResult = _connectedUser.MemberFactory.AddMember(
                    ref lMemberId, String.Empty, aGuest.FirstName, aGuest.LastName,
                    aGuest.Street, aGuest.Zip, aGuest.City,
                    aGuest.BirthDate ?? new DateTime(1900, 1, 1), String.Empty, aGuest.Mobile,
                    aGuest.Email, String.Empty, _booker.LanguageId,
                    GenderType.Male, Source, _booker.OwnerId, null, null, null, null, null, aGuest.CountryCode, false, null, false);
            // Any failure of AddMember leaves the person out of the list without stopping the
            // save.
            if(lResult == null || lResult.ReturnCode != ReturnCodes.OK || lMemberId == null)
                return null;
            return new Member(_connectedUser, lMemberId.Value, false, 0);
            }

        private static void FillEmptyFields(Member aMember, Person aPerson)
            {
            // Only fills in what is still empty, so data the club has entered
            // or corrected is never overwritten.
            Boolean lChanged = false;
            if(aPerson.BirthDate.HasValue && aMember.BirthDate <= UnknownBirthDate)
                { aMember.BirthDate = aPerson.BirthDate.Value; lChanged = true; }
            if(aPerson.Mobile.Length > 0 && (aMember.MobileNumber ?? "").Trim().Length == 0)
                { aMember.MobileNumber = aPerson.Mobile; lChanged = true; }
            // The address is taken over only as a whole, and only when the member has neither
            // street nor city.
            if(aPerson.Street.Length > 0 && aPerson.City.Length > 0 && aMember.AddressLine.Length == 0 && aMember.City.Length == 0)
                {
                aMember.AddressLine = aPerson.Street;
                aMember.Zip = aPerson.Zip;
                aMember.City = aPerson.City;
                // Any other country code leaves the member's country unchanged.
                if(aPerson.CountryCode.Length == 2)
                    aMember.CountryCode = aPerson.CountryCode;
                lChanged = true;
                }
            // Update is called only when something changed.
            if(lChanged)
                aMember.Update(Source);
            }

        //
        // Remembers the companion in the booker's chips, so the booker can pick
        // his guests quickly next time. Skipped when another member already
        // holds this guest as a chip.
        //
        private void LinkToBooker(Int32 aGuestMemberId)
            {
            // Another member already holding this guest as a chip keeps it; the booker gets no
            // second link.
            if(MemberChips.HostMemberIdByChild(_connectedUser, aGuestMemberId) != null)
                return;
            MemberChips lChips = new MemberChips(_connectedUser, _booker.MemberId);
            // Prevents a duplicate chip for the same guest.
            if(lChips.Contains(_booker.MemberId, 0, aGuestMemberId))
                return;
            lChips.AddNew(_booker.MemberId, 0, aGuestMemberId, null);
            lChips.Update();
            }

        //
        // One person as entered in the form.
        //
        public sealed class Person
        {
            public String FirstName { get; set; } = "";
            public String LastName { get; set; } = "";
            public String Email { get; set; } = "";
            public String Mobile { get; set; } = "";
            public String Street { get; set; } = "";
            public String Zip { get; set; } = "";
            public String City { get; set; } = "";
            public String CountryCode { get; set; } = "";
            public DateTime? BirthDate { get; set; }
            public Boolean SameEmailAsBooker { get; set; }
            public Boolean SameAddressAsBooker { get; set; }
        }

        //
        // What the page shows: the reservation and the guests already known.
        // Booker* tells which of the booker's data the club already has.
        //
        public sealed class View
        {
            public String Activity { get; set; } = "";
            public DateTime Start { get; set; }
            public Int32 Persons { get; set; }
            public String Language { get; set; } = "";
            public Boolean EmailRequired { get; set; }
            public String BookerFirstName { get; set; } = "";
            public String BookerLastName { get; set; } = "";
            public Boolean BookerHasBirthDate { get; set; }
            public Boolean BookerHasAddress { get; set; }
            public Boolean BookerHasMobile { get; set; }
            public List<String> Guests { get; set; } = new List<String>();
            public Int32 OpenPlaces { get; set; }
        }

        public sealed class SaveResult
        {
            public Boolean Ok { get; set; }
            // tooMany | email | firstName | lastName
            public String Error { get; set; } = "";
            public Int32 GuestIndex { get; set; } = -1;
            public View View { get; set; }
        }
    }
}
