/*
 * Routes a freshly read Belgian eID card to the right place. Handle first offers the card to
 * ModalSink, the handler of any reading screen already open. Otherwise it brings the main shell
 * forward and looks up a member by national id. It then opens that member directly, or asks the
 * employee through EidWindow whether to open the match, create a new member, update the member on
 * screen, or merge the two. EidChanges and ApplyEidToMember hold the compare and write rules
 * shared by these paths. The eid_read_picture parameter decides whether the card photo is taken
 * over.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows;
using Drabezo.TorveNo.BusinessLayer;

namespace Club_Desk
{
    /// <summary>
    /// Verwerkt een gelezen eID zonder te onderbreken wat de baliemedewerker aan het doen is.
    /// Eerst de shell in beeld en dan pas de keuze.
    /// </summary>
    internal static class EidDispatch
    {
        /// <summary>
        /// Een lezactie die al in beeld is mag zijn eigen eID verwerken.
        /// Die krijgt hem dan, in plaats van dat de kaart in een nieuw scherm eindigt.
        /// </summary>
        public static Func<EidData, bool> ModalSink;

        /// <summary>
        /// The card is dropped without action when it is null, when there is no logged-in session
        /// or main window, or when a modal dialog already runs on this thread.
        /// </summary>
        public static void Handle(EidData eid)
        {
            if (eid == null) return;
            DebugLog.Method($"{eid.FullName} · #{eid.NationalId}", "Handle");

            // Een lezactie die al in beeld is mag zijn eigen eID hebben.
            Func<EidData, bool> modalSink = ModalSink;
            // Copying the field into a local means the null check and the call use the same
            // delegate, even if ModalSink is reassigned in between.
            if (modalSink != null)
            {
                try
                {
                    // Only a true result ends handling here; false, or an exception that gets
                    // logged, falls through to the normal flow below.
                    if (modalSink(eid))
                    {
                        DebugLog.Info("eID afgehandeld door het open scherm", "Scanner");
                        return;
                    }
                }
                catch (Exception ex)
                {
                    DebugLog.Warn("eID-sink faalde: " + ex.Message, "Scanner");
                }
            }

            ConnectedUser cu = (Application.Current as App)?.ConnectedUser;
            MainWindow shell = (Application.Current as App)?.MainWindow as MainWindow;
            if (cu == null || shell == null)
            {
                DebugLog.Info("eID genegeerd: geen sessie/shell", "Scanner");
                return;
            }
            // Opening EidWindow on top of a modal dialog that is already running would stack
            // dialogs, so the card is ignored instead.
            if (System.Windows.Interop.ComponentDispatcher.IsThreadModal)
            {
                // Er is al een modaal venster open.
                DebugLog.Info("eID genegeerd: modaal venster open", "Scanner");
                return;
            }

            // The shell comes forward before any dialog appears, because it becomes the owner of
            // the EidWindow opened below.
            shell.BringToForeground();
            string emp = cu.CurrentEmployee?.FullName ?? string.Empty;
            // A clubId of 0 means no current club. It is passed on unchanged to creation.
            int clubId = cu.CurrentClub?.Id ?? 0;

            int? matched = null;
            // When the lookup fails, matched stays null and the card is treated as unknown. The
            // dialog then shows no matched name and the open and merge choices do nothing.
            try { matched = cu.MemberFactory.GetMemberIdByNationalId(eid.NationalId); }
            catch (Exception ex) { DebugLog.Warn("eID-opzoeken mislukt: " + ex.Message, "Scanner"); }

            // The dialog is skipped when the card matches and either no sale member is open or the
            // open one is the same. For example, matched 42 with current 42 opens directly, but
            // matched 42 with current 17 asks the employee.
            Member current = shell.CurrentSaleMember();
            // Een kaart over het scherm dat die persoon al open heeft: niets te vragen.
            if (matched.HasValue && (current == null || current.MemberId == matched.Value))
            {
                OpenMatched(cu, shell, matched.Value, eid, emp);
                return;
            }

            string matchedName = null;
            if (matched.HasValue)
            {
                // If the member cannot be loaded, the dialog still gets a label such as "#42" for
                // id 42.
                try { matchedName = new Member(cu, matched.Value).FullName; }
                catch { matchedName = "#" + matched.Value; }
            }

            // The matched name and the current name are null when there is no match or no member
            // on screen.
            var dlg = new EidWindow(eid, matchedName, current?.FullName) { Owner = shell };
            dlg.ShowDialog();
            switch (dlg.Choice)
            {
                case EidChoice.OpenMatched:
                    // If nothing matched, the OpenMatched choice does nothing.
                    if (matched.HasValue) OpenMatched(cu, shell, matched.Value, eid, emp);
                    break;
                case EidChoice.CreateNew:
                    CreateNew(cu, shell, eid, emp, clubId);
                    break;
                case EidChoice.UpdateCurrent:
                    // UpdateCurrent needs a member on screen. Without one, this choice does
                    // nothing.
                    if (current == null) break;
                    if (ApplyEidToMember(current, eid, emp))
                    {
                        shell.RouteScannedMember(current);
                        shell.Toast(T.Get("msgCustomerUpdatedFromEid", current.FullName));
                    }
                    else shell.Toast(T.Get("msgUpdateFromCardFailed"));
                    break;
                case EidChoice.Merge:
                    if (current == null || !matched.HasValue) break;
                    try
                    {
                        // The matched member is merged into the current one. The card data is
                        // written only after the merge returns OK.
                        ReturnModel res = current.Merge(matched.Value, emp);
                        if (res.ReturnCode != ReturnCodes.OK)
                        {
                            shell.Toast(res.Message);
                        }
                        else
                        {
                            // The result of the update is not checked here, so the merge is
                            // reported as done even if writing the card data fails.
                            ApplyEidToMember(current, eid, emp);
                            shell.RouteScannedMember(current);
                            shell.Toast(T.Get("msgCustomersMergedInto", current.FullName));
                        }
                    }
                    catch (Exception ex) { shell.Toast(T.Get("msgMergeFailed", ex.Message)); }
                    break;
            }
        }

        /// <summary>
        /// Loads the member. If the card differs from the stored data, it asks in update mode
        /// before routing. Any other choice, or no difference at all, opens the member unchanged.
        /// </summary>
        private static void OpenMatched(ConnectedUser cu, MainWindow shell, int memberId, EidData eid, string emp)
        {
            try
            {
                var m = new Member(cu, memberId);
                // Verschilt de kaart van wat er staat, dan beslist de medewerker eerst of de
                // gegevens bijgewerkt worden.
                if (EidHasNewData(m, eid))
                {
                    var dlg = new EidWindow(eid, m.FullName, true) { Owner = shell };
                    dlg.ShowDialog();
                    if (dlg.Choice == EidChoice.UpdateCurrent)
                    {
                        bool updated = ApplyEidToMember(m, eid, emp);
                        // The member is reloaded so that the routed instance shows the values just
                        // saved.
                        m = new Member(cu, memberId);  // verse instantie met nieuwe gegevens
                        shell.RouteScannedMember(m);
                        shell.Toast(updated ? T.Get("msgDataUpdatedFromEid", m.FullName) : T.Get("msgUpdateFromCardFailed"));
                        return;
                    }
                }
                shell.RouteScannedMember(m);
                shell.Toast(T.Get("msgCustomerOpenedViaEid", m.FullName));
            }
            catch (Exception ex) { shell.Toast(T.Get("msgOpenCustomerFailed", ex.Message)); }
        }

        /// <summary>
        /// Nieuwe klant uit het eID. Het eID levert geen e-mail, dus die wordt eerst gevraagd.
        /// </summary>
        private static void CreateNew(ConnectedUser cu, MainWindow shell, EidData eid, string emp, int clubId)
        {
            string email;
            // If the employee cancels the e-mail prompt, no member is created.
            if (!MemberMandatoryFields.TryAskEmail(shell, cu, clubId, out email))
                return;

            int newId = CreateMemberFromEid(cu, eid, emp, clubId, out string error, email);
            // A result of 0 or less means failure. If no reason came back, a generic message is
            // shown.
            if (newId <= 0)
            {
                shell.Toast(string.IsNullOrEmpty(error) ? T.Get("lblCreateFailed") : T.Get("msgCreateFailedReason", error));
                return;
            }
            try
            {
                var m = new Member(cu, newId);
                shell.RouteScannedMember(m);
                shell.Toast(T.Get("msgNewCustomerCreatedViaEid", m.FullName));
            }
            catch (Exception ex) { shell.Toast(T.Get("msgCreateFailedReason", ex.Message)); }
        }

        /// <summary>Maakt een nieuwe klant aan op basis van het eID; geeft het nieuwe id terug, of 0 bij een fout.</summary>
        internal static int CreateMemberFromEid(ConnectedUser cu, EidData eid, string emp, int clubId, out string aError, string aEmail = "")
        {
            // The error string is reset first so that callers get an empty message on success.
            aError = string.Empty;
            if (cu == null || eid == null) return 0;
            try
            {
                int? newId = null;

                // Foto alleen mee als het lezen ervan aanstaat (configuratie eid_read_picture).
                System.Drawing.Image photo = null;
                // Reading stays on when the parameter cannot be read. Only the value "0" turns it
                // off.
                bool readPic = true;
                try { readPic = cu.GetParameterValue("eid_read_picture", 0) != "0"; } catch { }
                // A null resource in using is allowed, so no stream exists without a photo. The
                // stream stays open until after AddMember, because GDI+ images need their source
                // stream alive.
                using (var photoStream = readPic && eid.Photo != null && eid.Photo.Length > 0 ? new System.IO.MemoryStream(eid.Photo) : null)
                {
                    try
                    {
                        // If the photo cannot be decoded, photo stays null and the member is still
                        // created without an image.
                        if (photoStream != null)
                            photo = System.Drawing.Image.FromStream(photoStream);
                    }
                    catch { }

                    // newId is passed by ref and is filled in by AddMember. Empty strings stand
                    // for values the card does not hold, such as the mobile number.
                    ReturnModel<Member> ret = cu.MemberFactory.AddMember(
                        ref newId, string.Empty, eid.FirstName, eid.Surname, eid.Address, eid.Zip, eid.City,
                        eid.BirthDate, string.Empty, string.Empty,
                        aEmail: aEmail ?? string.Empty,
                        aMobileTel: string.Empty, aCultureId: cu.CultureId, aGender: eid.Gender,
                        aEmployee: emp, aClubId: clubId, aChildren: ChildInfoCombinator.NoneOptionIds(),  // eID levert geen toestemming noch lid-/partnernummer
                         aNationalId: eid.NationalId, aNationalIdType: "BE", aConfirmEmail: true,
                        aImage: photo);

                    // Success needs both an OK return code and an assigned id. Otherwise the
                    // factory's message, or an empty one, is returned with 0.
                    if (ret == null || ret.ReturnCode != ReturnCodes.OK || !newId.HasValue)
                    {
                        aError = ret?.Message ?? string.Empty;
                        return 0;
                    }
                }
                return newId.Value;
            }
            catch (Exception ex) { aError = ex.Message; return 0; }
        }

        // ---------- vergelijking & bijwerken ----------

        internal sealed class EidChange
        {
            public string Field { get; set; }
            public string Old { get; set; }
            public string New { get; set; }

            /// <summary>
            /// Blank values show as a dash, so the employee sees an empty field as clearly empty.
            /// </summary>
            public string OldFmt => string.IsNullOrWhiteSpace(Old) ? "—" : Old;
            public string NewFmt => string.IsNullOrWhiteSpace(New) ? "—" : New;
        }

        /// <summary>Wat verschilt tussen de bediende klant en de gelezen kaart - dit gaat naar de medewerker.</summary>
        internal static List<EidChange> EidChanges(Member m, EidData eid)
        {
            // Null input gives an empty list, which EidHasNewData reads as nothing new.
            var changes = new List<EidChange>();
            if (m == null || eid == null) return changes;

            try
            {
                Ow(T.Get("lblFirstName"), m.Firstname, eid.FirstName);
                Ow(T.Get("LBLNAME"), m.Name, eid.Surname);
                Ow(T.Get("lblNationalId"), m.NationalId, eid.NationalId);
                Ow(T.Get("lbladdress"), m.AddressLine, eid.Address);
                Ow(T.Get("lblzip"), m.Zip, eid.Zip);
                Ow(T.Get("lblcity"), m.City, eid.City);

                // A birth date is compared only when the card carries one. A stored year of 1900
                // or earlier is shown as empty, because it counts as unset.
                if (eid.BirthDate.Date > DateTime.MinValue.Date && m.BirthDate.Date != eid.BirthDate.Date)
                {
                    changes.Add(new EidChange
                    {
                        Field = T.Get("LBLBIRTHDATE"),
                        Old = m.BirthDate.Year > 1900 ? m.BirthDate.ToString("dd/MM/yyyy") : string.Empty,
                        New = eid.BirthDate.ToString("dd/MM/yyyy"),
                    });
                }

                // Geen foto in het systeem en wel op de kaart: overnemen, tenzij het lezen van de foto uitstaat.
                if (!m.HasImage && eid.Photo != null && eid.Photo.Length > 0 && ReadsPicture(m))
                {
                    // The photo entry only appears when the member has no image, so a card never
                    // proposes replacing an existing photo.
                    changes.Add(new EidChange { Field = T.Get("LBLPICTURE"), Old = string.Empty, New = T.Get("lblFromIdCard") });
                }
            }
            catch (Exception ex) { DebugLog.Warn("eID-vergelijking mislukt: " + ex.Message, "Scanner"); }
            // If an exception occurs, the changes found up to that point are still returned.
            return changes;

            // Values are trimmed and compared without regard to case, and an empty card value is
            // never a change. For example, "Gent " against "GENT" gives nothing, while "" against
            // "Gent" adds one entry.
            void Ow(string field, string oldValue, string newValue)
            {
                oldValue = (oldValue ?? string.Empty).Trim();
                newValue = (newValue ?? string.Empty).Trim();
                if (newValue.Length == 0) return;
                if (string.Equals(oldValue, newValue, StringComparison.OrdinalIgnoreCase)) return;
                changes.Add(new EidChange { Field = field, Old = oldValue, New = newValue });
            }
        }

        /// <summary>Past de kaart toe op een klant - ook het rijksregisternr en de geboortedatum.</summary>
        internal static bool ApplyEidToMember(Member m, EidData eid, string emp)
        {
            if (m == null || eid == null) return false;
            try
            {
                // The old national id is kept before it is overwritten, so a history entry can
                // show the change.
                string oldNationalId = m.NationalId ?? string.Empty;

                // Blank card fields never clear stored data. Only filled fields overwrite.
                if (!string.IsNullOrWhiteSpace(eid.FirstName)) m.Firstname = eid.FirstName;
                if (!string.IsNullOrWhiteSpace(eid.Surname)) m.Name = eid.Surname;
                if (!string.IsNullOrWhiteSpace(eid.NationalId)) m.NationalId = eid.NationalId;
                if (!string.IsNullOrWhiteSpace(eid.Address)) m.AddressLine = eid.Address;
                if (!string.IsNullOrWhiteSpace(eid.City)) m.City = eid.City;
                if (!string.IsNullOrWhiteSpace(eid.Zip)) m.Zip = eid.Zip;
                // The year threshold of 1900 leaves out unset card dates, such as
                // DateTime.MinValue.
                if (eid.BirthDate.Year > 1900) m.BirthDate = eid.BirthDate;
                // A failure to set gender is ignored, so the other fields are still saved.
                try { m.Gender = eid.Gender; } catch { }

                // Update saves the fields before the history entry and the image. If it throws,
                // the method returns false.
                m.Update(emp);

                // Wijziging van rijksregisternr → historiekpunt.
                if (!string.Equals(oldNationalId, m.NationalId ?? string.Empty, StringComparison.OrdinalIgnoreCase))
                {
                    // The comparison ignores case, so a change only in letter case writes no
                    // history entry.
                    try { m.AddHistoryLog(emp, T.Get("lblIdentityCardEid") + " · " + T.Get("lblNationalId"), oldNationalId, m.NationalId); }
                    catch (Exception ex) { DebugLog.Warn("eID-historiek schrijven mislukt: " + ex.Message, "Scanner"); }
                }

                // As in EidChanges, the photo is only added when the member has none and reading
                // pictures is not turned off.
                if (eid.Photo != null && eid.Photo.Length > 0 && !m.HasImage && ReadsPicture(m))
                {
                    try
                    {
                        using (var ms = new MemoryStream(eid.Photo))
                        using (var img = Image.FromStream(ms)) { m.Image = img; }
                        // The image is saved through its own call, apart from Update.
                        m.UpdateImage();
                    }
                    catch (Exception ex) { DebugLog.Warn("eID-foto opslaan mislukt: " + ex.Message, "Scanner"); }
                }
                // True is returned even if writing the history or the photo failed, because those
                // failures are only logged.
                return true;
            }
            catch (Exception ex) { DebugLog.Warn("eID-update mislukt: " + ex.Message, "Scanner"); return false; }
        }

        /// <summary>
        /// Only a parameter value of "0" turns picture reading off. A null member or an exception
        /// during the lookup both result in true.
        /// </summary>
        private static bool ReadsPicture(Member m)
        {
            try { return m?.GetParameterValue("eid_read_picture", -1) != "0"; } catch { return true; }
        }

        /// <summary>
        /// Any difference counts, including only a missing photo, and it shows the update dialog in
        /// OpenMatched.
        /// </summary>
        private static bool EidHasNewData(Member m, EidData eid) => EidChanges(m, eid).Count > 0;
    }
}
