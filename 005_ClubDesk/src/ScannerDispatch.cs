/*
 * Takes one scanned code and tries a fixed sequence of interpretations, stopping at the first that
 * matches. The order is modal sink, lock check, reservation QR, partner-club code, 36-character QR
 * code, employee badge, member lookup, 13-digit voucher, coupon, and finally chip UID. Each match
 * is handed to the main window for check-in, sign-in, member, voucher or coupon routing, or a
 * toast. Most lookups are wrapped in try/catch, so a failing lookup is logged and the next
 * interpretation is tried. ModalSink is static state shared with whoever sets it, and it sees
 * every non-empty code before any of the other checks.
 */
using System;
using System.IO.Ports;
using System.Windows;
using System.Windows.Interop;
using Drabezo.TorveNo.BusinessLayer;

namespace Club_Desk
{
    /// <summary>
    /// Routeert een gescande code (barcode, QR, polsbandje) naar de juiste flow:
    /// modaal scan-doelwit, medewerker, reservatie-QR, partnerclub, lid, voucher,
    /// cadeaubon of chip.
    /// </summary>
    internal static class ScannerDispatch
    {
        /// <summary>
        /// Modaal scan-doelwit: zolang dit gezet is, krijgt het elke scan eerst; geeft
        /// het true terug, dan wordt de normale route overgeslagen.
        /// </summary>
        public static Func<string, bool> ModalSink;

        /// <summary>
        /// Earlier checks win. For example, a 36-character QR that resolves to a member never
        /// reaches the employee badge lookup, and a code matching a partner club is never looked up
        /// as a member.
        /// </summary>
        public static void Handle(string code)
        {
            // Null becomes empty and surrounding whitespace is trimmed, so an all-blank scan
            // returns right after being logged.
            code = (code ?? string.Empty).Trim();
            DebugLog.Method("code '" + code + "'");
            if (code.Length == 0) return;

            // The field is read once into a local, so the delegate checked for null is the same
            // one that gets invoked, even if ModalSink is reset in between.
            var modalSink = ModalSink;
            if (modalSink != null)
            {
                try
                {
                    // If the sink returns false or throws, the code continues through the normal
                    // route below.
                    if (modalSink(code))
                    {
                        DebugLog.Info("scan '" + code + "' → modaal (polsband koppelen)", "Scanner");
                        return;
                    }
                }
                catch (Exception ex) { DebugLog.Warn("modaal scan-sink mislukt: " + ex.Message, "Scanner"); }
            }

            var app = Application.Current as App;
            var cu = app?.ConnectedUser;
            var shellWin = app?.MainWindow as MainWindow;
            // Without a signed-in user or a main window there is nowhere to route to, so the scan
            // is dropped.
            if (cu == null || shellWin == null) { DebugLog.Info("scan genegeerd: geen sessie/shell", "Scanner"); return; }
            // Een geopend modaal venster krijgt geen scans doorgestuurd.
            if (ComponentDispatcher.IsThreadModal) { DebugLog.Info("scan '" + code + "' genegeerd: modaal venster open", "Scanner"); return; }
            // Vergrendeld: enkel medewerkers (badge of medewerker-QR) mogen door.
            if (shellWin.IsLocked)
            {
                bool isEmployee = false;
                try { isEmployee = cu.Employees.FindByBarcode(code) != null; } catch { }
                // When the badge lookup finds nobody, a 36-character code containing '-' is also
                // checked as an employee QR. SetUsed is not called on this path.
                if (!isEmployee && code.Length == 36 && code.Contains("-"))
                {
                    try
                    {
                        var lockQr = new Drabezo.TorveNo.BusinessLayer.CheckInDesk(cu).FindQrCode(code);
                        isEmployee = lockQr != null && lockQr.QrType == Drabezo.TorveNo.BusinessLayer.QrCode.QrTypes.Employee;
                    }
                    catch { }
                }
                if (!isEmployee)
                {
                    DebugLog.Info("scan '" + code + "' genegeerd: kassa vergrendeld", "Scanner");
                    try { Club_Desk.SoundService.Play("Error.wav"); } catch { }
                    return;
                }
            }

            // Reached only when the desk is unlocked or when the code belongs to an employee.
            shellWin.BringToForeground();

            // Reservatie-QR (#RESERVATIONID...).
            if (code.StartsWith("#RESERVATIONID", StringComparison.OrdinalIgnoreCase))
            {
                DebugLog.Info("scan '" + code + "' → reservatie-QR", "Scanner");
                shellWin.ScanCheckInCode(code);
                return;
            }

            // Code van een partnerclub → check-in-flow.
            if (IsPartnerCode(cu, code))
            {
                DebugLog.Info("scan '" + code + "' → partnerclub", "Scanner");
                shellWin.ScanCheckInCode(code);
                return;
            }

            // These are filled by the QR step below. A member found there skips the employee
            // lookup, and an employee found there takes precedence over the barcode match.
            Member scannedMember = null;
            Employee scannedEmployee = null;

            // 36-teken QR-code: opzoeken in de QR-tabel; mislukt het, dan loopt de
            // gewone lookup verder.
            if (code.Length == 36 && code.Contains("-"))
            {
                try
                {
                    var helper = new Drabezo.TorveNo.BusinessLayer.CheckInDesk(cu);
                    var qr = helper.FindQrCode(code);
                    if (qr != null)
                    {
                        // Eenmalige code die al gebruikt werd → weigeren.
                        if (qr.IsAlreadyUsed)
                        {
                            // The display id falls back to 3 when the settings are missing or
                            // reading them throws. The point name stays null when the client
                            // displays do not contain that id.
                            int displayId = 3;
                            try { displayId = app.ClientSettings?.ClubDeskCheckInPointId ?? 3; } catch { }
                            string pointName = null;
                            try { pointName = cu.ClientDisplays.Contains(displayId) ? cu.ClientDisplays.FindById(displayId).Description : null; } catch { }
                            int refusedMemberId = 0;
                            string refusedMemberName = null;
                            int refusedScanParentId = 0;
                            // When the refused scan yields a member id greater than zero, the
                            // customer display shows the refusal and the desk is reloaded.
                            var message = helper.RefuseUsedQrCode(qr,
                                cu.CurrentClub.Id, displayId, pointName, cu.CurrentEmployee?.FullName,
                                out refusedMemberId, out refusedMemberName, out refusedScanParentId);
                            DebugLog.Info("scan '" + code + "' → QR al gebruikt: " + message, "Scanner");
                            try { Club_Desk.SoundService.Play("Error.wav"); } catch { }
                            shellWin.Toast(message);
                            if (refusedMemberId > 0)
                            {
                                try { Club_Desk.CustomerDisplay.ShowRefused(new Drabezo.TorveNo.BusinessLayer.Member(cu, refusedMemberId, false)); } catch { }
                                shellWin.ReloadDesk();
                            }
                            return;
                        }

                        // Eerste scan → code als gebruikt markeren.
                        qr.SetUsed();
                        if (qr.QrType == Drabezo.TorveNo.BusinessLayer.QrCode.QrTypes.Member)
                        {
                            scannedMember = new Member(cu, qr.ItemId, false);
                        }
                        else if (qr.QrType == Drabezo.TorveNo.BusinessLayer.QrCode.QrTypes.Employee)
                        {
                            // Medewerker-QR = gewone inlog.
                            scannedEmployee = cu.Employees.FindById(qr.ItemId)
                                ?? new Employee(cu, qr.ItemId);
                        }
                    }
                }
                catch (Exception ex) { DebugLog.Warn("QR '" + code + "' opzoeken mislukt: " + ex.Message, "Scanner"); }
            }

            // Medewerkerbadge: medewerker uit de QR-code of via het barcode-veld;
            // niet als de QR-code al een lid opleverde.
            try
            {
                // With no member from the QR step, the QR employee is used if there is one;
                // otherwise the raw code is tried against the employees' barcodes.
                var emp = scannedMember == null
                    ? (scannedEmployee ?? cu.Employees.FindByBarcode(code))
                    : null;
                if (emp != null)
                {
                    // An employee without sign-in rights gets an error sound and a toast, and the
                    // scan ends there without being tried as a member.
                    if (!EmployeeAccess.CanSignIn(emp))
                    {
                        DebugLog.Info("scan '" + code + "' → medewerker " + emp.Id + " (" + emp.FullName + ") ZONDER toegang", "Scanner");
                        try { Club_Desk.SoundService.Play("Error.wav"); } catch { }
                        shellWin.Toast(T.Get("msgEmployeeNoAccessToApp", emp.FullName));
                        return;
                    }
                    DebugLog.Info("scan '" + code + "' → medewerker " + emp.Id + " (" + emp.FullName + ")", "Scanner");
                    shellWin.SignInScannedEmployee(emp);
                    return;
                }
            }
            catch (Exception ex) { DebugLog.Warn("employee-barcode opzoeken mislukt: " + ex.Message, "Scanner"); }

            // Lid opzoeken (lidkaart, polsbandje, ...).
            if (scannedMember == null)
            {
                // ResolveScan receives every code that produced neither a member nor an employee,
                // including 36-character codes the QR table did not contain.
                try { scannedMember = MemberSearchWindow.ResolveScan(cu, code); }
                catch (Exception ex) { DebugLog.Warn("lid opzoeken mislukt: " + ex.Message, "Scanner"); }
            }

            if (scannedMember != null)
            {
                DebugLog.Info("scan '" + code + "' → lid " + scannedMember.MemberId + " (" + scannedMember.FullName + ")", "Scanner");
                shellWin.RouteScannedMember(scannedMember);
                return;
            }

            // Voucher: 13-cijferige code.
            if (code.Length == 13 && long.TryParse(code, out long voucherInput))
            {
                // Only 13 characters that parse as a long get here. A BLException from the
                // constructor means "not found", and the code falls through to the coupon lookup.
                Drabezo.TorveNo.BusinessLayer.Voucher voucher = null;
                try { voucher = new Drabezo.TorveNo.BusinessLayer.Voucher(cu, voucherInput); }
                catch (Drabezo.TorveNo.BusinessLayer.BLException) { /* niet gevonden */ }
                catch (Exception ex) { DebugLog.Warn("voucher opzoeken mislukt: " + ex.Message, "Scanner"); }

                if (voucher != null)
                {
                    DebugLog.Info("scan '" + code + "' → voucher " + voucher.Id + " (artikel " + voucher.ItemId + ")", "Scanner");
                    shellWin.RouteScannedVoucher(voucher);
                    return;
                }
            }

            // Cadeaubon: elke code die geen chip-uid is.
            if (!LooksLikeMifare(code))
            {
                // Any code that is not 8 or 14 hex characters is tried as a coupon, including a
                // 13-digit code for which no voucher was found.
                Drabezo.TorveNo.BusinessLayer.Coupon coupon = null;
                try { coupon = new Drabezo.TorveNo.BusinessLayer.Coupon(cu, code); }
                catch (Drabezo.TorveNo.BusinessLayer.BLException) { /* niet gevonden */ }
                catch (Exception ex) { DebugLog.Warn("cadeaubon opzoeken mislukt: " + ex.Message, "Scanner"); }

                if (coupon != null)
                {
                    DebugLog.Info("scan '" + code + "' → cadeaubon " + coupon.Id + " (saldo " + coupon.Remainder + ")", "Scanner");
                    shellWin.RouteScannedCoupon(coupon);
                    return;
                }
            }

            // The error sound plays for every code that reaches this point, including a chip UID
            // that is then registered successfully.
            try { Club_Desk.SoundService.Play("Error.wav"); } catch { }

            // 8 of 14 hex-tekens = chip-uid: bestaande chip → melding 'niet gekoppeld';
            // onbekende chip → registreren als nieuw polsbandje.
            try
            {
                if (LooksLikeMifare(code))
                {
                    var chipsHelper = new Drabezo.TorveNo.BusinessLayer.Chips(cu);
                    // SequenceNoByMifare returns null for an unknown UID, and that null is what
                    // sends the code on to GetOrRegister.
                    var existing = chipsHelper.SequenceNoByMifare(code);
                    if (existing != null)
                    {
                        DebugLog.Info("scan '" + code + "' → chip " + existing + " niet gekoppeld", "Scanner");
                        shellWin.Toast(T.Get("msgChipNotLinked", existing.Value));
                    }
                    else
                    {
                        int chipNr = chipsHelper.GetOrRegister(code);
                        DebugLog.Info("scan '" + code + "' → nieuw polsbandje volg Nr. " + chipNr, "Scanner");
                        shellWin.Toast(T.Get("msgNewWristbandAdded", chipNr));
                    }
                    // Both chip outcomes return here, so the "not linked" toast at the end only
                    // appears for non-chip codes or when chip handling throws.
                    return;
                }
            }
            catch (Exception ex) { DebugLog.Warn("chip-registratie mislukt: " + ex.Message, "Scanner"); }

            DebugLog.Info("scan '" + code + "' niet herkend", "Scanner");
            shellWin.Toast(T.Get("msgCodeNotLinked", code));
        }

        /// <summary>True voor een code van een andere club: via ScanCode herkend als vreemd, of
        /// een oud clubnummer dat niet bij een gekende club hoort.</summary>
        private static bool IsPartnerCode(ConnectedUser cu, string code)
        {
            try
            {
                // A code that ScanCode resolves as foreign counts immediately. Otherwise a legacy
                // club number above zero counts only when no known club has that member id, and a
                // failing check returns false.
                if (ScanCode.Resolve(cu, code).IsForeign) return true;
                int legacy = ScanCode.LegacyClubNr(code);
                return legacy > 0 && cu.Clubs.FindByClubMemberId(legacy) == null;
            }
            catch (Exception ex) { DebugLog.Warn("partnercode nakijken mislukt: " + ex.Message, "Scanner"); return false; }
        }

        /// <summary>8 (mifare 4b) of 14 (7b) hex tekens = chip-uid.</summary>
        internal static bool LooksLikeMifare(string code)
        {
            // The code must be exactly 8 or 14 characters, all hex digits in either case.
            // "04A1B2C3" passes, while "04A1B2C" (7 characters) and "04A1B2CG" (contains a non-hex
            // character) fail.
            if (string.IsNullOrEmpty(code) || (code.Length != 8 && code.Length != 14)) return false;
            foreach (char c in code) if (!Uri.IsHexDigit(c)) return false;
            return true;
        }
    }
}
