/*
 * Holds the row model for one configured payment terminal in a settings list, plus two small
 * option types. A row's Kind string, such as "mollie", "ctep", "ccv", "banksys", "pax" or "zvt",
 * decides which fields, labels and hints the view shows, and Protocol maps between Kind and the
 * display labels. Changes to Kind, Label or Value raise every derived property through RaiseState
 * and report the row to its owner through OnChanged; Master and Ticket report through their own
 * callbacks. ToDef trims Value and Label and falls back to Description when Label is blank.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Club_Desk
{
    /// <summary>
    /// Een ingestelde betaalterminal: een Mollie-terminal (via Mollie aangestuurd)
    /// of een klassieke bankterminal.
    /// </summary>
    public class TerminalRowVm : ObservableObject
    {
        /// <summary>
        /// KindForLabel compares against these exact strings, so editing a label changes which
        /// values Protocol accepts.
        /// </summary>
        public const string MollieLabel = "Mollie";
        public const string CtepLabel = "C-TEP (Worldline/Banksys)";
        public const string CcvLabel = "CCV-terminal (IP)";
        public const string BanksysLabel = "Banksys (IP/COM-bridge)";
        public const string PaxLabel = "PAX / PayWorld (IP)";
        public const string ZvtLabel = "ZVT (IP)";

        // Welke app stuurt de C-TEP-terminal aan: niet vastgelegd, alleen
        // TorveNo of alleen Club Desk.
        public const string MasterNeutral = "Niet vastgelegd";
        public const string MasterTorveNo = "Alleen TorveNo.exe";
        public const string MasterClubDesk = "Alleen Club Desk";

        // Waar wordt het klantticket afgedrukt: door de terminal zelf of door
        // de kassa. Standaard drukt de terminal af.
        public const string TicketByTerminal = "Klantticket: terminal drukt af";
        public const string TicketByPos = "Klantticket: kassa drukt af";

        /// <summary>
        /// New rows start as "mollie".
        /// </summary>
        private string _kind = "mollie";
        /// <summary>
        /// Default picker entries; ZvtLabel is not among them, although KindForLabel and
        /// LabelForKind still handle "zvt".
        /// </summary>
        private List<string> _protocolOptions = new List<string>
        {
            CtepLabel, CcvLabel, PaxLabel, BanksysLabel
        };
        private string _label = string.Empty;
        private string _value = string.Empty;
        private string _description = string.Empty;
        /// <summary>
        /// Starts at MasterNeutral; Active and Sub compare it by exact string with the Master
        /// constants.
        /// </summary>
        private string _master = MasterNeutral;

        public List<string> MasterOptions { get; } =
            new List<string> { MasterNeutral, MasterTorveNo, MasterClubDesk };

        private string _ticket = TicketByTerminal;

        public List<string> TicketOptions { get; } =
            new List<string> { TicketByTerminal, TicketByPos };

        /// <summary>
        /// Ticket and Master changes are reported through these callbacks and not through
        /// OnChanged.
        /// </summary>
        public Action<string> OnTicketChanged { get; set; }

        public Action<string> OnMasterChanged { get; set; }

        /// <summary>
        /// OnChanged fires for Kind, Label and Value edits; Description edits only refresh the
        /// row's own derived properties.
        /// </summary>
        public Action<TerminalRowVm> OnChanged { get; set; }
        public Action<TerminalRowVm> OnPick { get; set; }
        public ICommand PickCommand { get; }
        public ICommand RemoveCommand { get; }

        /// <summary>
        /// The owner supplies the removal action. OnPick is read only when PickCommand runs, so it
        /// can be assigned after construction.
        /// </summary>
        public TerminalRowVm(Action<TerminalRowVm> remove)
        {
            PickCommand = new RelayCommand(() => OnPick?.Invoke(this));
            RemoveCommand = new RelayCommand(() => remove?.Invoke(this));
        }

        /// <summary>mollie • ctep • ccv • banksys • pax • zvt.</summary>
        public string Kind
        {
            get => _kind;
            set
            {
                // Setting the same kind does nothing. A new kind clears _value directly, because a
                // serial number or address entered for the old kind does not fit the new one;
                // Value and Protocol are raised by hand because both depend on Kind.
                if (!Set(ref _kind, value)) return;
                _value = string.Empty;
                OnPropertyChanged(nameof(Value));
                OnPropertyChanged(nameof(Protocol));
                RaiseState();
                OnChanged?.Invoke(this);
            }
        }

        public bool IsMollie => Kind == "mollie";
        public bool IsCtep => Kind == "ctep";
        public bool IsCcv => Kind == "ccv";
        public bool IsBanksys => Kind == "banksys";
        public bool IsPax => Kind == "pax";
        /// <summary>
        /// Every kind other than "mollie", including "zvt", counts as a bank terminal.
        /// </summary>
        public bool IsBank => !IsMollie;

        /// <summary>
        /// De soorten bankterminal die in de keuzelijst staan.
        /// </summary>
        public List<string> ProtocolOptions
        {
            get => _protocolOptions;
            set
            {
                // An equal sequence keeps the existing list instance so no change is raised; if
                // either list is null, the value goes through Set.
                if (value != null
                    && _protocolOptions != null
                    && value.SequenceEqual(_protocolOptions)) return;
                Set(ref _protocolOptions, value);
            }
        }

        /// <summary>Soort-label voor een soort.</summary>
        public static string LabelForKind(string kind)
        {
            switch (kind)
            {
                case "ctep": return CtepLabel;
                case "ccv": return CcvLabel;
                case "banksys": return BanksysLabel;
                case "pax": return PaxLabel;
                case "zvt": return ZvtLabel;
                // Unknown or null kinds fall back to the Mollie label; for example,
                // LabelForKind("xyz") returns MollieLabel.
                default: return MollieLabel;
            }
        }

        /// <summary>null voor een label dat Club Desk niet kent.</summary>
        public static string KindForLabel(string label)
        {
            if (label == CtepLabel) return "ctep";
            if (label == CcvLabel) return "ccv";
            if (label == BanksysLabel) return "banksys";
            if (label == PaxLabel) return "pax";
            if (label == ZvtLabel) return "zvt";
            if (label == MollieLabel) return "mollie";
            return null;
        }

        /// <summary>
        /// Soort-label van de terminal; een bekend label zet ook de soort.
        /// </summary>
        public string Protocol
        {
            get => LabelForKind(Kind);
            set
            {
                var kind = KindForLabel(value);
                // Unknown labels are ignored, leaving Kind and Value unchanged.
                if (kind != null) Kind = kind;
            }
        }

        /// <summary>Label van de terminal.</summary>
        public string Label
        {
            get => _label;
            set { if (Set(ref _label, value)) { RaiseState(); OnChanged?.Invoke(this); } }
        }

        /// <summary>Serienummer of IP-adres.</summary>
        public string Value
        {
            get => _value;
            set { if (Set(ref _value, value)) { RaiseState(); OnChanged?.Invoke(this); } }
        }

        /// <summary>Omschrijving op het Mollie-terminaltoestel (mag leeg zijn).</summary>
        public string Description
        {
            get => _description;
            set { if (Set(ref _description, value)) RaiseState(); }
        }

        /// <summary>
        /// Welke app stuurt deze C-TEP-terminal aan. Alleen voor C-TEP.
        /// </summary>
        public string Master
        {
            get => _master;
            set
            {
                if (Set(ref _master, value))
                {
                    // The callback receives the new value before the derived state, including
                    // Active and Sub, is raised.
                    OnMasterChanged?.Invoke(value);
                    RaiseState();
                }
            }
        }

        /// <summary>Klantticket-modus: terminal- of kassa-printer (zie
        /// <see cref="TicketByTerminal"/>). Alleen voor C-TEP.</summary>
        public string Ticket
        {
            get => _ticket;
            set { if (Set(ref _ticket, value)) OnTicketChanged?.Invoke(value); }
        }

        public string Glyph => IsMollie ? "\uF17E" : "\uE8A1";

        public string Title => IsMollie ? T.Get("lblpaymentterminal") + " (Mollie)" : T.Get("lblBankTerminal");

        public bool ShowValueField => !IsMollie;
        public bool ShowPickButton => IsMollie;

        public bool ShowTestButton => IsCcv || IsCtep;

        public bool ShowMaster => IsCtep;

        public bool ShowTicket => IsCtep;

        /// <summary>
        /// Shows the choose text while Value is blank and the change text once a value is set.
        /// </summary>
        public string PickLabel => T.Get(string.IsNullOrWhiteSpace(Value)
            ? "lblChoose" : "lblChange");

        /// <summary>
        /// IP hint for "ccv" and "pax", bridge-id hint for "banksys", and the serial-or-TCP hint
        /// for every other kind.
        /// </summary>
        public string ValuePlaceholder => IsCcv || IsPax
            ? T.Get("msgTerminalIpHint") :
            IsBanksys ? T.Get("msgBanksysBridgeIdHint") : T.Get("msgSerialOrTcpHint");

        public string NamePlaceholder => T.Get("msgRegisterNameHint");

        /// <summary>Is de terminal ingesteld en stuurt dit apparaat het bankverkeer?</summary>
        public bool Active
        {
            get
            {
                // A blank or whitespace Value is never active, whatever the kind.
                if (string.IsNullOrWhiteSpace(Value)) return false;
                // A C-TEP terminal driven only by TorveNo is configured but not active here;
                // every other filled-in kind is active.
                return !IsCtep || Master != MasterTorveNo;
            }
        }

        public string StatusText => T.Get(Active ? "lblActive" : "lblNotActive");

        public string Sub
        {
            get
            {
                // Value is trimmed, so a value made only of spaces counts as empty here, as it
                // does in Active.
                var v = (Value ?? string.Empty).Trim();
                if (IsMollie)
                {
                    if (v.Length == 0) return T.Get("msgNotSetChooseTerminal");
                    // For example, Description "Desk" and Value "T1" give "Desk · T1"; with no
                    // description only the value is shown.
                    return string.IsNullOrWhiteSpace(Description)
                        ? v : Description + " · " + v;
                }
                if (IsCcv)
                {
                    return v.Length == 0
                        ? "Vul het IP-adres van de CCV-terminal in (bv. een A35)"
                        : "OPI-koppeling · " + v + " · poort 4100 · direct actief";
                }
                if (IsPax)
                {
                    return v.Length == 0
                        ? "Vul het IP-adres van de PAX-terminal in"
                        : "PayWorld-koppeling · " + v + " · poort 50000 · direct actief";
                }
                if (IsBanksys)
                {
                    return v.Length == 0
                        ? "Vul het terminal-id in dat de TorveNo-bridge aanstuurt"
                        : "Via de TorveNo-bridge · terminal " + v;
                }
                // Any kind not handled above, such as "ctep" or "zvt", reaches here and uses the
                // master texts once a value is set.
                if (v.Length == 0) return T.Get("msgFillSerialOrTcp");

                // C-TEP: welke app stuurt de terminal aan?
                if (Master == MasterTorveNo) return T.Get("msgMasterTorveNo", v, "", "");
                if (Master == MasterClubDesk) return T.Get("msgMasterClubDesk", v, "", "");
                // Any Master that matches neither fixed option, including MasterNeutral, uses the
                // fallback text.
                return T.Get("msgMasterFallback", v, "", "");
            }
        }

        private string _testStatus;
        /// <summary>Korte uitslag van de laatste test (leeg = nog niet getest).</summary>
        public string TestStatus
        {
            get => _testStatus;
            set { if (Set(ref _testStatus, value)) OnPropertyChanged(nameof(HasTestStatus)); }
        }

        public bool HasTestStatus => !string.IsNullOrEmpty(_testStatus);

        /// <summary>Maakt de terminaldefinitie van deze rij.</summary>
        public PaymentTerminalDef ToDef() => new PaymentTerminalDef
        {
            Kind = Kind,
            Value = (Value ?? string.Empty).Trim(),
            Label = string.IsNullOrWhiteSpace(Label) ? (Description ?? string.Empty).Trim() : Label.Trim(),
        };

        /// <summary>
        /// Raises every property derived from Kind, Value, Master or Description, so the view
        /// refreshes after any of them changes; a new derived property has to be added here to stay
        /// current.
        /// </summary>
        private void RaiseState()
        {
            OnPropertyChanged(nameof(IsMollie));
            OnPropertyChanged(nameof(IsCtep));
            OnPropertyChanged(nameof(IsCcv));
            OnPropertyChanged(nameof(IsBanksys));
            OnPropertyChanged(nameof(IsPax));
            OnPropertyChanged(nameof(IsBank));
            OnPropertyChanged(nameof(Glyph));
            OnPropertyChanged(nameof(Title));
            OnPropertyChanged(nameof(ShowValueField));
            OnPropertyChanged(nameof(ShowPickButton));
            OnPropertyChanged(nameof(ShowTestButton));
            OnPropertyChanged(nameof(ShowMaster));
            OnPropertyChanged(nameof(ShowTicket));
            OnPropertyChanged(nameof(PickLabel));
            OnPropertyChanged(nameof(ValuePlaceholder));
            OnPropertyChanged(nameof(Active));
            OnPropertyChanged(nameof(StatusText));
            OnPropertyChanged(nameof(Sub));
        }
    }

    /// <summary>
    /// Plain data holder without change notification, so edits made after binding do not refresh
    /// the view.
    /// </summary>
    public class AddOptionVm
    {
        public string Kind { get; set; }
        public string Glyph { get; set; }
        public string Label { get; set; }
    }

    /// <summary>Een Mollie-terminal als keuze in het dropdown-menu.</summary>
    public class MollieTerminalPick
    {
        public string Id { get; set; }

        /// <summary>Omschrijving op het terminaltoestel.</summary>
        public string Description { get; set; }
    }
}
