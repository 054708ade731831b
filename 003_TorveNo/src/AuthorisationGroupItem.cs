using Drabezo.TorveNo.BusinessLayer;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Media;

namespace TorveNo
{
    // One row of the list in the new authorisation card.
    //
    // The rights live on the model, so each group keeps what was switched on
    // for it. Edits go through Set(), which writes to the dictionary and in the
    // same sweep switches off whatever depends on the right that went off.
    internal sealed class AuthorisationGroupItem : INotifyPropertyChanged
    {
        /// <summary>
        /// The map holds every catalog key, with on or off for this group. It is ordinal, as in the
        /// catalog.
        /// </summary>
        private readonly Dictionary<string, bool> _rights;
        private bool _restricted;

        public AuthorisationGroupItem(AccessGroup aGroup, DataRow aRow, int aEmployees)
        {
            _rights = new Dictionary<string, bool>(StringComparer.Ordinal);
            Rules = new ObservableCollection<AuthorisationRuleItem>();
            RemovedRules = new List<AccessGroupClubAccess>();

            Group = aGroup;
            Row = aRow;
            Employees = aEmployees;

            // A right counts as on only if AccessGroup has a property of that name that holds
            // true. A missing or non-bool property reads as off.
            foreach (AuthorisationRightDef aDef in AuthorisationCatalog.All)
            {
                _rights[aDef.Key] = Props.TryGetValue(aDef.Property, out PropertyInfo aProp)
                    && aProp.GetValue(aGroup) is bool aValue
                    && aValue;
            }
        }

        /// <summary>
        /// These flags are static, so they decide which rights are shown for every row at once.
        /// </summary>
        public static bool Vouchers { get; set; }
        public static bool Forms { get; set; }

        public AccessGroup Group { get; }
        public DataRow Row { get; }
        public int Employees { get; }
        public ObservableCollection<AuthorisationRuleItem> Rules { get; }
        public List<AccessGroupClubAccess> RemovedRules { get; }

        // Whether the rights or the access rules of this group changed since it was loaded.
        public bool RightsChanged { get; private set; }
        public bool RulesChanged { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        public int Id => Group.Id;

        public string Name
        {
            get { return Group.Description ?? string.Empty; }
            set
            {
                // Null and empty are treated as the same name. Setting one over the other raises
                // no change.
                if (Name == (value ?? string.Empty))
                    return;

                Group.Description = value ?? string.Empty;
                Changed(nameof(Name));
                Changed(nameof(DisplayName));
            }
        }

        // A group that has not been named yet is shown as "New group" instead
        // of going blank in the list.
        public string DisplayName
        {
            get { return string.IsNullOrWhiteSpace(Name) ? T.Or("lblNewAuthorisationGroup", "Nieuwe groep") : Name; }
        }

        public int Color
        {
            // A null or non-int cell reads as 0. The brush below shows 0 as white.
            get { return Row["color"] is int aValue ? aValue : 0; }
            set
            {
                Row["color"] = value;
                Changed(nameof(Color));
                Changed(nameof(ColorBrush));
            }
        }

        public Brush ColorBrush => Color == 0 ? Brushes.White : ColorPalette.ToBrush(Color);

        /// <summary>
        /// A null or unknown key reads as off.
        /// </summary>
        public bool Get(string aKey) => aKey != null && _rights.TryGetValue(aKey, out bool aValue) && aValue;

        // A right is only available when every right above it is on.
        public bool IsAvailable(AuthorisationRightDef aDef) => aDef.Requires.All(r => Get(r) && IsAvailable(AuthorisationCatalog.Find(r)));

        public void Set(string aKey, bool aValue)
        {
            // Returning early when nothing changes also ends the recursive switch-off. A right
            // already off is not visited again.
            if (Get(aKey) == aValue)
                return;

            // An unknown key is still stored here. WriteRights later skips it, because Find
            // returns null.
            _rights[aKey] = aValue;
            RightsChanged = true;

            // Switching a right off also switches off everything that depends
            // on it, so an entire chain follows the root.
            if (!aValue)
            {
                // Only switching off cascades. Switching a right on never switches on what it
                // requires.
                foreach (AuthorisationRightDef aDependent in AuthorisationCatalog.All.Where(d => d.Requires.Contains(aKey)))
                    Set(aDependent.Key, false);
            }

            Changed(nameof(RightsText));
            Changed(nameof(Summary));
        }

        /// <summary>
        /// A right is hidden when it is voucher-only and vouchers are off, or forms-only and forms
        /// are off.
        /// </summary>
        public static bool Shown(AuthorisationRightDef aDef) => (!aDef.VouchersOnly || Vouchers) && (!aDef.FormsOnly || Forms);

        /// <summary>
        /// Hidden rights are never counted, even when they are on.
        /// </summary>
        public int CountOn(IEnumerable<AuthorisationRightDef> aDefs) => aDefs.Where(Shown).Count(d => Get(d.Key));

        public int CountOn() => CountOn(AuthorisationCatalog.All);

        public static int CountShown(IEnumerable<AuthorisationRightDef> aDefs) => aDefs.Where(Shown).Count();

        public string RightsText
        {
            get
            {
                int aOn = CountOn();
                int aTotal = CountShown(AuthorisationCatalog.All);
                // "All rights" appears only when every shown right is on. For example, with
                // vouchers off, 30 of 30 shown rights gives that text, whatever the voucher flags
                // hold.
                return aOn == aTotal
                    ? T.Or("lblAllRights", "Alle rechten")
                    : string.Format(ClubUtilities.ResolvePlural(T.Or("lblNRights", "{0} rechten"), aOn), aOn);
            }
        }

        public string EmployeesText
        {
            get
            {
                return Employees == 1
                    ? T.Or("lblOneEmployee", "1 medewerker")
                    : string.Format(ClubUtilities.ResolvePlural(T.Or("lblTasksNEmployees", "{0} medewerkers"), Employees), Employees);
            }
        }

        public string ListLine => RightsText + " · " + EmployeesText;

        // Writes the rights back to the group, but only when they changed.
        public void WriteRights()
        {
            // Unchanged groups are left untouched, so properties that were never edited keep their
            // loaded values.
            if (!RightsChanged)
                return;

            foreach (KeyValuePair<string, bool> aPair in _rights)
            {
                AuthorisationRightDef aDef = AuthorisationCatalog.Find(aPair.Key);
                // Keys without a catalog entry, without a matching property, or with a read-only
                // property are skipped.
                if (aDef != null && Props.TryGetValue(aDef.Property, out PropertyInfo aProp) && aProp.CanWrite)
                    aProp.SetValue(Group, aPair.Value);
            }
        }

        // Copies every right of another group onto this one.
        public void CopyRights(AuthorisationGroupItem aFrom)
        {
            // The keys are copied first so the source map is not enumerated while being read.
            // Dependencies are not rechecked; values are copied exactly as they are.
            foreach (string aKey in aFrom._rights.Keys.ToList())
                _rights[aKey] = aFrom._rights[aKey];

            // The group is marked changed even when the copied values match the ones it had.
            RightsChanged = true;
            Changed(nameof(RightsText));
        }

        public bool Restricted
        {
            get { return _restricted; }
            set
            {
                if (_restricted == value)
                    return;

                _restricted = value;
                // Toggling the restriction counts as a rule change, so it is saved along with the
                // rules.
                RulesChanged = true;
                Changed(nameof(Restricted));
                RefreshAccess();
            }
        }

        // Set when a group is loaded, so it does not count as a change of its own.
        public void InitRestricted(bool aValue) => _restricted = aValue;

        /// <summary>
        /// A restricted group with no rules is shown as having access at all times.
        /// </summary>
        public bool IsLimited => Restricted && Rules.Count > 0;
        public string AccessText => IsLimited ? AuthorisationRuleItem.Summarise(Rules) : T.Or("lblAlwaysAccess", "altijd toegang");

        public string Summary => RightsText + " · " + EmployeesText + " · " + (IsLimited ? T.Or("lblAccessLower", "toegang") + " " + AccessText : AccessText);

        public void RefreshAccess()
        {
            Changed(nameof(IsLimited));
            Changed(nameof(AccessText));
            Changed(nameof(Summary));
        }

        public void RefreshTexts()
        {
            Changed(nameof(RightsText));
            Changed(nameof(ListLine));
            Changed(nameof(Summary));
        }

        private void Changed(string aName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(aName));
            // ListLine is built from RightsText, so any change to RightsText also reports
            // ListLine.
            if (aName == nameof(RightsText))
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ListLine)));
        }

        /// <summary>
        /// Properties are looked up by exact name. Two properties with the same name would make
        /// ToDictionary throw when the type is first used.
        /// </summary>
        private static readonly Dictionary<string, PropertyInfo> Props = typeof(AccessGroup).GetProperties().ToDictionary(p => p.Name);
    }
}
