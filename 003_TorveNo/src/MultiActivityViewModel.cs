/*
 * Backs the screen that edits one multi-activity record. Init fills the option lists and the
 * picker, LoadRecord copies a stored record into the bindable properties, and NewRecord resets
 * them or keeps them as a copy. User edits go through Field and Touch into IsDirty, which together
 * with the description drives CanSave. Save writes every field, the pictures, lines and tags back
 * through the record, then refreshes the picker and next-day options. A shared _loading flag keeps
 * programmatic fills from counting as edits. Row collections forward their row changes so
 * duplicates are re-flagged and the screen becomes dirty.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>Viewmodel van het scherm "Multi-activiteit".
    /// Toont en bewerkt één multi-activiteit (omschrijving, twee dagen, prijs, boekbaarheidsregels,
    /// webshop, wisselsets, artikels, foto's, tags) via
    /// MultiActivity.Update() + UpdateLines() + UpdateTags(). De lijst links kan gefilterd worden
    /// op enkel actieve, enkel webshop en enkel online zichtbaar.</summary>
    internal sealed class MultiActivityViewModel : ObservableObject
    {
        /// <summary>
        /// Every business read goes through this user: the current club and employee, the lookup
        /// lists, parameters and the cached MultiActivities list that Save and Delete reset.
        /// </summary>
        private readonly ConnectedUser _user;
        /// <summary>
        /// The record being edited. It is null until NewRecord or LoadRecord runs, and IsNew treats
        /// that as new. Save creates one if it is still null.
        /// </summary>
        private MultiActivity _record;
        /// <summary>
        /// While true, Touch does nothing. Init, NewRecord, LoadRecord and FillNextOptions set it
        /// around their property fills so that filling the screen never sets IsDirty.
        /// </summary>
        private bool _loading;

        // Lijstfilters.
        private bool _onlyActive = true;
        /// <summary>
        /// Off by default. ToggleFilter flips this and _onlyVisibleOnline through the picker rows
        /// with ids -3 and -4.
        /// </summary>
        private bool _onlyWebshop;
        private bool _onlyVisibleOnline;
        /// <summary>
        /// Group id used by RebuildPicker; 0 means no group filtering, matching the "all" entry
        /// that Init puts first in GroupFilters.
        /// </summary>
        private int _groupFilterId;

        // Foto's. index 0 is de hoofdafbeelding, de rest zijn extra's
        // (ItemImages.AddPicture). De lege slot bevat null.
        private int _imageIndex;
        /// <summary>
        /// Starts with one null slot so index 0 always exists. A single null entry means "no
        /// pictures" to CanRemoveImage, AddImages and RemoveImage, and slot 0 is what Save stores
        /// as the main image.
        /// </summary>
        private List<Image> _images = new List<Image> { null };
        /// <summary>
        /// Set by every add, replace or remove of a picture and by copying a record. Save only
        /// writes pictures back when it is true, then clears it.
        /// </summary>
        private bool _imagesChanged;
        /// <summary>
        /// Backing field of IsDirty; CanSave reads it directly.
        /// </summary>
        private bool _dirty;
        /// <summary>
        /// Backing field of CanAdd. It is true after LoadRecord, Save or a copy, and false after a
        /// fresh NewRecord until AllowAdd is called.
        /// </summary>
        private bool _canAdd;
        private bool _popupMemoShow;

        // Selectielijsten.
        public List<MultiActivityOption> GroupFilters { get; } = new List<MultiActivityOption>();
        /// <summary>
        /// The first three entries are always the filter rows with ids -2, -3 and -4, and the
        /// filtered multi-activities follow. Records returns the list without those filter rows.
        /// </summary>
        public ObservableCollection<MultiActivityPickerItem> Picker { get; } = new ObservableCollection<MultiActivityPickerItem>();
        public List<MultiActivityOption> Groups { get; } = new List<MultiActivityOption>();
        public List<MultiActivityOption> PosGroups { get; } = new List<MultiActivityOption>();
        public List<MultiActivityOption> RevenueGroups { get; } = new List<MultiActivityOption>();
        public List<MultiActivityOption> Categories { get; } = new List<MultiActivityOption>();
        public List<MultiActivityOption> PayMethods { get; } = new List<MultiActivityOption>();
        public List<MultiActivityOption> Clubs { get; } = new List<MultiActivityOption>();
        /// <summary>
        /// After FillNextOptions this always starts with a blank entry with Id 0, so a NextId of 0
        /// or null shows as empty.
        /// </summary>
        public ObservableCollection<MultiActivityOption> NextOptions { get; } = new ObservableCollection<MultiActivityOption>();
        /// <summary>
        /// VatOptions2 and VatOptions3 get a leading empty string in Init so the second and third
        /// price can have no VAT. SetVat appends any stored value that is missing from a list.
        /// </summary>
        public ObservableCollection<string> VatOptions1 { get; } = new ObservableCollection<string>();
        public ObservableCollection<string> VatOptions2 { get; } = new ObservableCollection<string>();
        public ObservableCollection<string> VatOptions3 { get; } = new ObservableCollection<string>();
        public ObservableCollection<string> ActivityChoices { get; } = new ObservableCollection<string>();
        public List<MultiActivityOption> ItemChoices { get; } = new List<MultiActivityOption>();

        /// <summary>
        /// Each collection-change handler in the constructor reacts to adds and removes on these
        /// row collections.
        /// </summary>
        public ObservableCollection<MultiActivityLineRow> Activities { get; } = new ObservableCollection<MultiActivityLineRow>();
        public ObservableCollection<MultiActivityItemRow> Items { get; } = new ObservableCollection<MultiActivityItemRow>();
        public ObservableCollection<MultiActivityTagRow> Tags { get; } = new ObservableCollection<MultiActivityTagRow>();

        public MultiActivityViewModel(ConnectedUser aUser)
        {
            _user = aUser;
            // On every change, new rows get their PropertyChanged wired, the count property is
            // raised, duplicates are re-flagged and the record is touched. Touch has no effect
            // while _loading is set, so LoadRecord can refill rows without making the screen
            // dirty.
            Activities.CollectionChanged += (s, e) => { WireRows(e.NewItems); OnPropertyChanged("ActivityCount"); MarkDuplicates(); Touch(); };
            Items.CollectionChanged += (s, e) => { WireRows(e.NewItems); OnPropertyChanged("ItemCount"); MarkDuplicates(); Touch(); };
        }

        // Meermaals dezelfde wisselset resp. hetzelfde artikel is niet toegestaan. De melding
        // gebeurt pas bij het opslaan; hier wordt alleen gemarkeerd.
        private void MarkDuplicates()
        {
            // Set ids are grouped case-insensitively, so "A1" and "a1" count as the same set. Only
            // ids that occur more than once end up in the hash set. Empty ids are never flagged.
            HashSet<string> lSetIds = new HashSet<string>(
                Activities.Where(a => !string.IsNullOrEmpty(a.SetId))
                          .GroupBy(a => a.SetId, StringComparer.OrdinalIgnoreCase)
                          .Where(g => g.Count() > 1)
                          .Select(g => g.Key), StringComparer.OrdinalIgnoreCase);
            // Every row is rewritten, so a row whose twin was removed or renamed loses its flag
            // again.
            foreach (MultiActivityLineRow lLine in Activities)
                lLine.IsDuplicate = !string.IsNullOrEmpty(lLine.SetId) && lSetIds.Contains(lLine.SetId);
            // Rows with ItemId 0 or less are left out, so unfilled rows are never flagged. For
            // example, ids 5, 5 and 7 flag both rows with 5 and leave the row with 7 clear.
            HashSet<int> lItemIds = new HashSet<int>(
                Items.Where(i => i.ItemId > 0)
                     .GroupBy(i => i.ItemId)
                     .Where(g => g.Count() > 1)
                     .Select(g => g.Key));
            foreach (MultiActivityItemRow lItem in Items)
                lItem.IsDuplicate = lItemIds.Contains(lItem.ItemId);
        }

        // ------------------------------------------------------------- basis

        private string Emp { get { return _user.CurrentEmployee?.FullName ?? string.Empty; } }

        /// <summary>
        /// 0 when no club is logged in. Init and RebuildPicker read 0 as "no club restriction".
        /// </summary>
        private int ClubId { get { return _user.CurrentClub != null ? _user.CurrentClub.Id : 0; } }

        /// <summary>
        /// Returns an empty string both when the parameter is null and when the lookup throws.
        /// Init's VAT split then simply yields no options instead of failing.
        /// </summary>
        private string Param(string aName)
        {
            try { return _user.GetParameterValue(aName, ClubId) ?? string.Empty; }
            catch { return string.Empty; }
        }

        public int ActivityCount { get { return Activities.Count; } }
        public int ItemCount { get { return Items.Count; } }
        /// <summary>
        /// Counts only the tags marked Include, not all tag rows. UncheckTags raises it through
        /// each row's PropertyChanged.
        /// </summary>
        public int TagCount { get { return Tags.Count(t => t.Include); } }

        public bool IsDirty
        {
            get { return _dirty; }
            private set
            {
                // CanSave depends on _dirty, so it is raised only when the dirty flag actually
                // changes.
                if (Set(ref _dirty, value, "IsDirty")) OnPropertyChanged("CanSave");
            }
        }

        /// <summary>Opslaan blijft geblokkeerd tot er iets gewijzigd is en er een omschrijving is.</summary>
        public bool CanSave
        {
            // Only checks for an empty description, without trimming. A description of spaces
            // therefore enables saving, and Validate then returns the missing-description message.
            get { return _dirty && !string.IsNullOrEmpty(_description); }
        }

        public bool CanAdd
        {
            get { return _canAdd; }
            private set { Set(ref _canAdd, value, "CanAdd"); }
        }

        /// <summary>
        /// The only way to set CanAdd from outside the class.
        /// </summary>
        public void AllowAdd() { CanAdd = true; }

        /// <summary>
        /// True before any record is set and for a record that is not stored yet. CanRemove,
        /// CanCopy and CanHistory derive from it.
        /// </summary>
        public bool IsNew { get { return _record == null || _record.IsNew; } }

        public bool CanRemove { get { return !IsNew; } }

        public bool CanCopy { get { return !IsNew; } }

        public bool CanTranslate
        {
            // Also requires a positive Id, so a record that is not new but has no Id yet still
            // cannot be translated.
            get { return !IsNew && _record.Id > 0; }
        }

        public bool CanHistory { get { return !IsNew; } }

        public int RecordId
        {
            // 0 for a new record, so callers can test for 0 instead of checking IsNew.
            get { return IsNew ? 0 : _record.Id; }
        }

        public string RecordDescription
        {
            get { return _record == null ? string.Empty : _record.Description ?? string.Empty; }
        }

        /// <summary>
        /// Set to true by Save and Delete and never reset here, so callers can tell that something
        /// was stored during the screen's lifetime.
        /// </summary>
        public bool Saved { get; private set; }

        /// <summary>
        /// The single point where edits set the dirty flag. It is skipped while _loading is set.
        /// </summary>
        private void Touch()
        {
            if (_loading) return;
            IsDirty = true;
        }

        /// <summary>
        /// Touches only when Set reports a real change. The result is returned so setters raise
        /// dependent properties such as Total or PreviousName only on an actual change.
        /// </summary>
        private bool Field<TValue>(ref TValue aField, TValue aValue, [CallerMemberName] string aName = null)
        {
            if (!Set(ref aField, aValue, aName)) return false;
            Touch();
            return true;
        }

        /// <summary>
        /// Hooks PropertyChanged on each new row that implements INotifyPropertyChanged. A row edit
        /// marks the record dirty, and a change of SetId or ItemId also re-runs MarkDuplicates.
        /// </summary>
        private void WireRows(System.Collections.IList aRows)
        {
            if (aRows == null) return;
            foreach (System.ComponentModel.INotifyPropertyChanged lRow in aRows.OfType<System.ComponentModel.INotifyPropertyChanged>())
                lRow.PropertyChanged += (s, e) => { if (e.PropertyName == "IsDuplicate") return; if (e.PropertyName == "SetId" || e.PropertyName == "ItemId") MarkDuplicates(); Touch(); };
        }

        /// <summary>
        /// These properties all derive from _record, so they must be raised after _record is
        /// replaced or saved.
        /// </summary>
        private void RaiseButtons()
        {
            OnPropertyChanged("IsNew");
            OnPropertyChanged("CanRemove");
            OnPropertyChanged("CanCopy");
            OnPropertyChanged("CanTranslate");
            OnPropertyChanged("CanHistory");
            OnPropertyChanged("RecordId");
            OnPropertyChanged("RecordDescription");
        }

        // ------------------------------------------------------------- eigenschappen — algemeen

        public string Description
        {
            get { return _description; }
            set
            {
                // Null is stored as empty, so _description is never null. DescriptionMissing and
                // Validate call Trim on it, and CanSave depends on it.
                if (Field(ref _description, value ?? string.Empty))
                {
                    OnPropertyChanged("DescriptionMissing");
                    OnPropertyChanged("CanSave");
                }
            }
        }
        private string _description = string.Empty;

        public bool DescriptionMissing
        {
            // Trims, so a description made only of spaces counts as missing.
            get { return _description.Trim().Length == 0; }
        }

        public bool Active
        {
            get { return _active; }
            set { Field(ref _active, value); }
        }
        private bool _active = true;

        public int? GroupId
        {
            get { return _groupId; }
            set { Field(ref _groupId, value); }
        }
        private int? _groupId;

        public int? PosGroupId
        {
            get { return _posGroupId; }
            set { Field(ref _posGroupId, value); }
        }
        private int? _posGroupId;

        public string Duration
        {
            get { return _duration; }
            set { Field(ref _duration, value ?? string.Empty); }
        }
        /// <summary>
        /// Kept as text. Save turns it into an int clamped to 0..10000, and text that does not
        /// parse becomes 0.
        /// </summary>
        private string _duration = "0";

        /// <summary>Dag dat bij de huidige activiteit hoort; 0..3.</summary>
        public string CurrentDay
        {
            // Save rounds it and clamps it to 0..3 through ParseInt, whatever text is typed.
            get { return _currentDay; }
            set { Field(ref _currentDay, value ?? string.Empty); }
        }
        private string _currentDay = "1";

        public string TotalDays
        {
            get { return _totalDays; }
            // Like CurrentDay, Save rounds it and clamps it to 0..3.
            set { Field(ref _totalDays, value ?? string.Empty); }
        }
        private string _totalDays = "1";

        public int? NextId
        {
            get { return _nextId; }
            // PreviousName looks up the text of this id in NextOptions, so it is raised only when
            // the id really changes.
            set { if (Field(ref _nextId, value)) OnPropertyChanged("PreviousName"); }
        }
        private int? _nextId;

        public int? ClubOwnerId
        {
            get { return _clubOwnerId; }
            set { Field(ref _clubOwnerId, value); }
        }
        private int? _clubOwnerId;

        /// <summary>"Toon de popup opmerking" bij reservatie.</summary>
        public bool PopupMemoShow
        {
            // Backing field _popupMemoShow is declared with the image fields.
            get { return _popupMemoShow; }
            set { Field(ref _popupMemoShow, value); }
        }

        public string PopupMemo
        {
            get { return _popupMemo; }
            set { Field(ref _popupMemo, value ?? string.Empty); }
        }
        private string _popupMemo = string.Empty;

        public bool NextEnabled
        {
            get { return _nextEnabled; }
            // SetNextCaptions sets this to false when the record is the second day of a pair.
            // IsDayTwo is its inverse and is raised along with it.
            private set
            {
                if (Set(ref _nextEnabled, value, "NextEnabled"))
                    OnPropertyChanged("IsDayTwo");
            }
        }
        /// <summary>
        /// True by default, meaning the next-day link can be chosen and Save stores it.
        /// </summary>
        private bool _nextEnabled = true;

        public bool IsDayTwo { get { return !_nextEnabled; } }

        public string NextCaption
        {
            get { return _nextCaption; }
            private set { Set(ref _nextCaption, value); }
        }
        private string _nextCaption;

        public string NextDay
        {
            get { return _nextDay; }
            private set { Set(ref _nextDay, value); }
        }
        private string _nextDay;

        public string PreviousName
        {
            get
            {
                // A null NextId looks up Id 0, which is the blank first entry after
                // FillNextOptions, so the name is empty.
                MultiActivityOption lOption = NextOptions.FirstOrDefault(o => o.Id == (_nextId ?? 0));
                return lOption == null ? string.Empty : lOption.Text;
            }
        }

        /// <summary>
        /// When aPrevious is true the record is day two: the caption reads previous day, the day
        /// label is "(dag 1)" with the fallback text, and the next-day link is disabled. Otherwise
        /// it offers the next day, "(dag 2)".
        /// </summary>
        private void SetNextCaptions(bool aPrevious)
        {
            NextCaption = aPrevious ? T.Or("lblPreviousDay", "Vorige dag") : T.Or("lblNextDay", "Volgende dag");
            // The translated day word is lowercased with the current culture. With the fallback
            // text this gives "(dag 1)" or "(dag 2)".
            NextDay = "(" + T.Or("lblDay", "dag").ToLower(CultureInfo.CurrentCulture) + (aPrevious ? " 1)" : " 2)");
            NextEnabled = !aPrevious;
        }

        // ------------------------------------------------------------- eigenschappen — prijs

        public string Cost1
        {
            get { return _cost1; }
            // Each price setter raises Total, because Total is computed from all three cost texts.
            set { if (Field(ref _cost1, value ?? string.Empty)) OnPropertyChanged("Total"); }
        }
        private string _cost1 = "0";

        public string Cost2
        {
            get { return _cost2; }
            set { if (Field(ref _cost2, value ?? string.Empty)) OnPropertyChanged("Total"); }
        }
        /// <summary>
        /// Cost2 and Cost3 start empty, meaning there is no second or third price. Save then stores
        /// 0 for them.
        /// </summary>
        private string _cost2 = string.Empty;

        public string Cost3
        {
            get { return _cost3; }
            set { if (Field(ref _cost3, value ?? string.Empty)) OnPropertyChanged("Total"); }
        }
        private string _cost3 = string.Empty;

        public string Vat1
        {
            get { return _vat1; }
            set { Field(ref _vat1, value); }
        }
        /// <summary>
        /// Vat1 starts at "0". Vat2 and Vat3 start null, which matches the empty entry that Init
        /// puts first in VatOptions2 and VatOptions3.
        /// </summary>
        private string _vat1 = "0";

        public string Vat2
        {
            get { return _vat2; }
            set { Field(ref _vat2, value); }
        }
        private string _vat2;

        public string Vat3
        {
            get { return _vat3; }
            set { Field(ref _vat3, value); }
        }
        private string _vat3;

        public int? RevenueId
        {
            get { return _revenueId; }
            set { Field(ref _revenueId, value); }
        }
        private int? _revenueId;

        public int? DebtorPayId
        {
            get { return _debtorPayId; }
            set { Field(ref _debtorPayId, value); }
        }
        private int? _debtorPayId;

        public string InternalNote
        {
            get { return _internalNote; }
            set { Field(ref _internalNote, value ?? string.Empty); }
        }
        private string _internalNote = string.Empty;

        // Totaal = Cost1 + Cost2 + Cost3.
        public string Total
        {
            // Cost1 starts the sum and the other two are added. Text that does not parse counts as
            // 0. For example "10", "2.5" and an empty third price give 12.50, shown with the
            // current culture's N2 format after "€ ".
            get
            {
                decimal lTotal = 0;
                decimal lValue;
                if (TryNumber(_cost1, out lValue)) lTotal = lValue;
                if (TryNumber(_cost2, out lValue)) lTotal += lValue;
                if (TryNumber(_cost3, out lValue)) lTotal += lValue;
                // Rounded to two decimals before formatting.
                return "€ " + Math.Round(lTotal, 2).ToString("N2", CultureInfo.CurrentCulture);
            }
        }

        // ------------------------------------------------------------- eigenschappen — tickets

        public bool WebVisible
        {
            get { return _webVisible; }
            set { Field(ref _webVisible, value); }
        }
        private bool _webVisible;

        public bool WebshopVisible
        {
            get { return _webshopVisible; }
            set { Field(ref _webshopVisible, value); }
        }
        private bool _webshopVisible;

        public bool Popular
        {
            get { return _popular; }
            set { Field(ref _popular, value); }
        }
        private bool _popular;

        public bool ValidFromOn
        {
            get { return _validFromOn; }
            // Switching the flag on while no date is set fills in today, so the date picker is
            // never empty when enabled. Switching it off keeps the date, but Save ignores it. The
            // other three date flags follow the same pattern.
            set { if (Field(ref _validFromOn, value)) { if (value && !_validFrom.HasValue) ValidFrom = Today; RaiseRanges(); } }
        }
        private bool _validFromOn;

        public DateTime? ValidFrom
        {
            get { return _validFrom; }
            // Raises the two range-check properties so the screen can mark an end date that lies
            // before its start.
            set { if (Field(ref _validFrom, value)) RaiseRanges(); }
        }
        private DateTime? _validFrom;

        public bool ValidUntilOn
        {
            get { return _validUntilOn; }
            set { if (Field(ref _validUntilOn, value)) { if (value && !_validUntil.HasValue) ValidUntil = Today; RaiseRanges(); } }
        }
        private bool _validUntilOn;

        public DateTime? ValidUntil
        {
            get { return _validUntil; }
            set { if (Field(ref _validUntil, value)) RaiseRanges(); }
        }
        private DateTime? _validUntil;

        public bool ValidFromResOn
        {
            get { return _validFromResOn; }
            set { if (Field(ref _validFromResOn, value)) { if (value && !_validFromRes.HasValue) ValidFromRes = Today; RaiseRanges(); } }
        }
        private bool _validFromResOn;

        public DateTime? ValidFromRes
        {
            get { return _validFromRes; }
            set { if (Field(ref _validFromRes, value)) RaiseRanges(); }
        }
        private DateTime? _validFromRes;

        public bool ValidUntilResOn
        {
            get { return _validUntilResOn; }
            set { if (Field(ref _validUntilResOn, value)) { if (value && !_validUntilRes.HasValue) ValidUntilRes = Today; RaiseRanges(); } }
        }
        private bool _validUntilResOn;

        public DateTime? ValidUntilRes
        {
            get { return _validUntilRes; }
            set { if (Field(ref _validUntilRes, value)) RaiseRanges(); }
        }
        private DateTime? _validUntilRes;

        /// <summary>
        /// Raises both range checks, because any of the eight date settings can affect them.
        /// </summary>
        private void RaiseRanges()
        {
            OnPropertyChanged("ValidRangeInvalid");
            OnPropertyChanged("ValidResRangeInvalid");
        }

        public int? CategoryId
        {
            get { return _categoryId; }
            set { Field(ref _categoryId, value); }
        }
        private int? _categoryId;

        public string OnlineSeqNo
        {
            get { return _onlineSeqNo; }
            set { Field(ref _onlineSeqNo, value ?? string.Empty); }
        }
        /// <summary>
        /// Save clamps this to 0..9999, and text that does not parse becomes 0.
        /// </summary>
        private string _onlineSeqNo = "0";

        public string OrgPrice
        {
            get { return _orgPrice; }
            set { Field(ref _orgPrice, value ?? string.Empty); }
        }
        private string _orgPrice = string.Empty;

        public string WebTitle
        {
            get { return _webTitle; }
            set { Field(ref _webTitle, value ?? string.Empty); }
        }
        private string _webTitle = string.Empty;

        public string Note
        {
            get { return _note; }
            set { Field(ref _note, value ?? string.Empty); }
        }
        private string _note = string.Empty;

        /// <summary>
        /// The date part of the user's clock. If reading it throws, the local machine date is used.
        /// </summary>
        private DateTime Today
        {
            get
            {
                try { return _user.Now.Date; }
                catch { return DateTime.Today; }
            }
        }

        // Dagen en feestdagen.
        public bool Monday
        {
            get { return _monday; }
            set { Field(ref _monday, value); }
        }
        /// <summary>
        /// All weekday flags and holiday flags start true. NewRecord sets them true again for a
        /// fresh record.
        /// </summary>
        private bool _monday = true;

        public bool Tuesday
        {
            get { return _tuesday; }
            set { Field(ref _tuesday, value); }
        }
        private bool _tuesday = true;

        public bool Wednesday
        {
            get { return _wednesday; }
            set { Field(ref _wednesday, value); }
        }
        private bool _wednesday = true;

        public bool Thursday
        {
            get { return _thursday; }
            set { Field(ref _thursday, value); }
        }
        private bool _thursday = true;

        public bool Friday
        {
            get { return _friday; }
            set { Field(ref _friday, value); }
        }
        private bool _friday = true;

        public bool Saturday
        {
            get { return _saturday; }
            set { Field(ref _saturday, value); }
        }
        private bool _saturday = true;

        public bool Sunday
        {
            get { return _sunday; }
            set { Field(ref _sunday, value); }
        }
        private bool _sunday = true;

        public bool Holiday
        {
            get { return _holiday; }
            set { Field(ref _holiday, value); }
        }
        private bool _holiday = true;

        public bool Holiday2
        {
            get { return _holiday2; }
            set { Field(ref _holiday2, value); }
        }
        private bool _holiday2 = true;

        public bool Holiday3
        {
            get { return _holiday3; }
            set { Field(ref _holiday3, value); }
        }
        private bool _holiday3 = true;

        public bool Holiday4
        {
            get { return _holiday4; }
            set { Field(ref _holiday4, value); }
        }
        private bool _holiday4 = true;

        public bool Holiday5
        {
            get { return _holiday5; }
            set { Field(ref _holiday5, value); }
        }
        private bool _holiday5 = true;

        public bool Holiday6
        {
            get { return _holiday6; }
            set { Field(ref _holiday6, value); }
        }
        private bool _holiday6 = true;

        public bool Holiday7
        {
            get { return _holiday7; }
            set { Field(ref _holiday7, value); }
        }
        private bool _holiday7 = true;

        public bool Holiday8
        {
            get { return _holiday8; }
            set { Field(ref _holiday8, value); }
        }
        private bool _holiday8 = true;

        public bool Holiday9
        {
            get { return _holiday9; }
            set { Field(ref _holiday9, value); }
        }
        private bool _holiday9 = true;

        public bool Holiday10
        {
            get { return _holiday10; }
            set { Field(ref _holiday10, value); }
        }
        private bool _holiday10 = true;

        public string MondayMax
        {
            get { return _mondayMax; }
            set { Field(ref _mondayMax, value ?? string.Empty); }
        }
        /// <summary>
        /// An empty maximum means no limit: MaxOf turns text that does not parse into null on save,
        /// and Max turns a null from the record back into empty.
        /// </summary>
        private string _mondayMax = string.Empty;

        public string TuesdayMax
        {
            get { return _tuesdayMax; }
            set { Field(ref _tuesdayMax, value ?? string.Empty); }
        }
        private string _tuesdayMax = string.Empty;

        public string WednesdayMax
        {
            get { return _wednesdayMax; }
            set { Field(ref _wednesdayMax, value ?? string.Empty); }
        }
        private string _wednesdayMax = string.Empty;

        public string ThursdayMax
        {
            get { return _thursdayMax; }
            set { Field(ref _thursdayMax, value ?? string.Empty); }
        }
        private string _thursdayMax = string.Empty;

        public string FridayMax
        {
            get { return _fridayMax; }
            set { Field(ref _fridayMax, value ?? string.Empty); }
        }
        private string _fridayMax = string.Empty;

        public string SaturdayMax
        {
            get { return _saturdayMax; }
            set { Field(ref _saturdayMax, value ?? string.Empty); }
        }
        private string _saturdayMax = string.Empty;

        public string SundayMax
        {
            get { return _sundayMax; }
            set { Field(ref _sundayMax, value ?? string.Empty); }
        }
        private string _sundayMax = string.Empty;

        public string HolidayMax
        {
            get { return _holidayMax; }
            set { Field(ref _holidayMax, value ?? string.Empty); }
        }
        private string _holidayMax = string.Empty;

        public string HolidayMax2
        {
            get { return _holidayMax2; }
            set { Field(ref _holidayMax2, value ?? string.Empty); }
        }
        private string _holidayMax2 = string.Empty;

        public string HolidayMax3
        {
            get { return _holidayMax3; }
            set { Field(ref _holidayMax3, value ?? string.Empty); }
        }
        private string _holidayMax3 = string.Empty;

        public string HolidayMax4
        {
            get { return _holidayMax4; }
            set { Field(ref _holidayMax4, value ?? string.Empty); }
        }
        private string _holidayMax4 = string.Empty;

        public string HolidayMax5
        {
            get { return _holidayMax5; }
            set { Field(ref _holidayMax5, value ?? string.Empty); }
        }
        private string _holidayMax5 = string.Empty;

        public string HolidayMax6
        {
            get { return _holidayMax6; }
            set { Field(ref _holidayMax6, value ?? string.Empty); }
        }
        private string _holidayMax6 = string.Empty;

        public string HolidayMax7
        {
            get { return _holidayMax7; }
            set { Field(ref _holidayMax7, value ?? string.Empty); }
        }
        private string _holidayMax7 = string.Empty;

        public string HolidayMax8
        {
            get { return _holidayMax8; }
            set { Field(ref _holidayMax8, value ?? string.Empty); }
        }
        private string _holidayMax8 = string.Empty;

        public string HolidayMax9
        {
            get { return _holidayMax9; }
            set { Field(ref _holidayMax9, value ?? string.Empty); }
        }
        private string _holidayMax9 = string.Empty;

        public string HolidayMax10
        {
            get { return _holidayMax10; }
            set { Field(ref _holidayMax10, value ?? string.Empty); }
        }
        private string _holidayMax10 = string.Empty;

        // Opschriften van de vakantieweekends.
        public string HolidayWeekendCaption6 { get { return WeekendOf("lblCarnivalHoliday", "Krokusvakantie"); } }

        public string HolidayWeekendCaption7 { get { return WeekendOf("lblEasterHoliday", "Paasvakantie"); } }

        public string HolidayWeekendCaption8 { get { return WeekendOf("lblAutumnHoliday", "Herfstvakantie"); } }

        public string HolidayWeekendCaption9 { get { return WeekendOf("lblChristmasHoliday", "Kerstvakantie"); } }

        /// <summary>
        /// Joins the holiday name and the lowercased weekend word. With the fallbacks this gives
        /// for example "Krokusvakantie – weekend".
        /// </summary>
        private static string WeekendOf(string aHolidayKey, string aHolidayFallback)
        {
            return T.Or(aHolidayKey, aHolidayFallback) + " – " + T.Or("lblWeekend", "Weekend").ToLower(CultureInfo.CurrentCulture);
        }

        // ------------------------------------------------------------- tab — foto's

        public ImageSource Picture
        {
            get { return _picture; }
            // HasPicture depends on this value, so it is raised on every change.
            private set { if (Set(ref _picture, value)) OnPropertyChanged("HasPicture"); }
        }
        private ImageSource _picture;

        public bool HasPicture { get { return _picture != null; } }

        public string ImagePosition
        {
            get { return _imagePosition; }
            private set { Set(ref _imagePosition, value); }
        }
        /// <summary>
        /// One-based position and count, for example "2/3" for the second of three pictures. An
        /// empty list still shows "1/1" because of its null slot.
        /// </summary>
        private string _imagePosition = "1/1";

        public bool CanImageLeft
        {
            get { return _canImageLeft; }
            private set { Set(ref _canImageLeft, value); }
        }
        private bool _canImageLeft;

        public bool CanImageRight
        {
            get { return _canImageRight; }
            private set { Set(ref _canImageRight, value); }
        }
        private bool _canImageRight;

        /// <summary>Of er iets te verwijderen valt.</summary>
        public bool CanRemoveImage { get { return _images.Count > 1 || _images[0] != null; } }

        /// <summary>
        /// Refreshes the shown picture, the position text and the arrows. An index outside the list
        /// is pulled to the last slot: with 3 pictures and index 5 it becomes 2, the text reads
        /// "3/3", right is disabled and left is enabled.
        /// </summary>
        private void ShowImage()
        {
            if (_imageIndex < 0 || _imageIndex >= _images.Count)
                _imageIndex = Math.Max(0, _images.Count - 1);
            Picture = ToSource(_images[_imageIndex]);
            ImagePosition = (_imageIndex + 1).ToString() + "/" + _images.Count.ToString();
            CanImageRight = _imageIndex + 1 < _images.Count;
            CanImageLeft = _imageIndex > 0;
            OnPropertyChanged("CanRemoveImage");
        }

        /// <summary>Voegt de gekozen afbeeldingen toe; elke afbeelding wordt meteen verkleind
        /// tot ItemImage.ImageMaxSize.</summary>
        public void AddImages(IEnumerable<string> aFiles)
        {
            // Each file is opened read-only, decoded and resized to the maximum item image size.
            // The decoded original is disposed once the resized copy exists. A null resize result
            // is skipped. An exception while opening or decoding a file propagates to the caller.
            bool lAdded = false;
            foreach (string lFile in aFiles ?? Enumerable.Empty<string>())
            {
                Image lImage;
                using (FileStream lStream = new FileStream(lFile, FileMode.Open, FileAccess.Read))
                using (Image lOriginal = Image.FromStream(lStream))
                    lImage = ClubUtilities.ResizeImage(lOriginal, new Size(ItemImage.ImageMaxSize, ItemImage.ImageMaxSize));
                if (lImage == null) continue;
                // The first real picture fills the empty null slot instead of being added after
                // it, so slot 0 stays the main image.
                if (_images.Count == 1 && _images[0] == null) _images[0] = lImage;
                else _images.Add(lImage);
                // The shown index follows the last added picture.
                _imageIndex = _images.Count - 1;
                lAdded = true;
                _imagesChanged = true;
                Touch();
            }
            // ShowImage only runs when at least one picture was added, so an empty or fully
            // skipped selection leaves the display unchanged.
            if (!lAdded) return;
            ShowImage();
        }

        /// <summary>De getoonde afbeelding (null bij de lege slot).</summary>
        public Image CurrentImage
        {
            // Null for the empty slot and for an index outside the list. ReplaceCurrentImage uses
            // this to refuse editing an empty slot.
            get { return _imageIndex < 0 || _imageIndex >= _images.Count ? null : _images[_imageIndex]; }
        }

        /// <summary>Vervangt de huidige afbeelding door de bewerkte, verkleind tot ItemImage.ImageMaxSize.</summary>
        public void ReplaceCurrentImage(Image aImage)
        {
            // Nothing happens without an image or when the shown slot is empty. If resizing
            // returns null, the given image is stored unchanged.
            if (aImage == null || CurrentImage == null) return;
            Image lResized = ClubUtilities.ResizeImage(aImage, new Size(ItemImage.ImageMaxSize, ItemImage.ImageMaxSize)) ?? aImage;
            _images[_imageIndex] = lResized;
            _imagesChanged = true;
            Touch();
            ShowImage();
        }

        public void RemoveImage()
        {
            // Removing the last remaining picture resets the list to a single null slot. Otherwise
            // the index steps back one: removing index 2 of 3 shows index 1, while removing index
            // 0 keeps index 0, which then shows the former second picture.
            if (_images.Count == 1) { _images = new List<Image> { null }; _imageIndex = 0; }
            else { _images.RemoveAt(_imageIndex); if (_imageIndex > 0) _imageIndex--; }
            _imagesChanged = true;
            Touch();
            ShowImage();
        }

        /// <summary>
        /// Steps that leave the list are ignored, for example -1 at index 0, so the arrow commands
        /// need no range check of their own.
        /// </summary>
        public void MoveImage(int aStep)
        {
            int lIndex = _imageIndex + aStep;
            if (lIndex < 0 || lIndex >= _images.Count) return;
            _imageIndex = lIndex;
            ShowImage();
        }

        /// <summary>
        /// Converts a GDI+ image to a WPF source through a PNG in memory. The OnLoad cache option
        /// reads all pixels during EndInit, so the stream can be disposed at the end of the using
        /// block. Freezing makes the bitmap read-only and usable from other threads.
        /// </summary>
        private static ImageSource ToSource(Image aImage)
        {
            if (aImage == null) return null;
            try
            {
                using (MemoryStream lStream = new MemoryStream())
                {
                    aImage.Save(lStream, System.Drawing.Imaging.ImageFormat.Png);
                    lStream.Position = 0;
                    System.Windows.Media.Imaging.BitmapImage lBitmap = new System.Windows.Media.Imaging.BitmapImage();
                    lBitmap.BeginInit();
                    lBitmap.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
                    lBitmap.StreamSource = lStream;
                    lBitmap.EndInit();
                    lBitmap.Freeze();
                    return lBitmap;
                }
            }
            catch (Exception ex) { DebugLog.Warn("multi-activiteit: foto tonen: " + ex.Message, "MultiActivity"); return null; }
        }

        // ------------------------------------------------------------- lijst

        /// <summary>Vult de selectielijsten, de keuzes voor de volgende dag en de lijst met multi-activiteiten.</summary>
        public void Init()
        {
            // Runs with _loading set, so filling the lists touches nothing. Each source is read in
            // its own try block: one failing source leaves only its own list empty or partial, and
            // the rest still fill.
            _loading = true;
            try
            {
                // The "all" entry with Id 0 goes only into GroupFilters, not into Groups.
                // SetGroupFilter(0) therefore disables group filtering, while Groups holds only
                // real groups.
                GroupFilters.Add(new MultiActivityOption { Id = 0, Text = T.Or("lblall", "Alle") });
                try
                {
                    foreach (ActivityGroup lGroup in _user.ActivityGroups)
                    {
                        GroupFilters.Add(new MultiActivityOption { Id = lGroup.Id, Text = lGroup.Description });
                        Groups.Add(new MultiActivityOption { Id = lGroup.Id, Text = lGroup.Description });
                    }
                }
                catch (Exception ex) { DebugLog.Warn("multi-activiteit: groepen: " + ex.Message, "MultiActivity"); }

                try
                {
                    // Een leeg element vooraan, tenzij er al een bargroep met id 0 bestaat.
                    List<PosGroup> lGroups = _user.PosGroups.Cast<PosGroup>().ToList();
                    // An empty entry with Id 0 is added only when no point-of-sale group already
                    // uses Id 0, so the list never holds two entries with Id 0.
                    if (!lGroups.Any(p => p.Id == 0)) PosGroups.Add(new MultiActivityOption { Id = 0, Text = " " });
                    foreach (PosGroup lGroup in lGroups)
                        PosGroups.Add(new MultiActivityOption { Id = lGroup.Id, Text = lGroup.Description });
                }
                catch (Exception ex) { DebugLog.Warn("multi-activiteit: bargroepen: " + ex.Message, "MultiActivity"); }

                try
                {
                    foreach (RevenueGroup lGroup in _user.RevenueGroups)
                        RevenueGroups.Add(new MultiActivityOption { Id = lGroup.Id, Text = lGroup.Description });
                }
                catch (Exception ex) { DebugLog.Warn("multi-activiteit: omzetgroepen: " + ex.Message, "MultiActivity"); }

                try
                {
                    foreach (PlannerCategory lCategory in new PlannerCategories(_user))
                        Categories.Add(new MultiActivityOption { Id = lCategory.Id, Text = lCategory.Description });
                }
                catch (Exception ex) { DebugLog.Warn("multi-activiteit: categorieën: " + ex.Message, "MultiActivity"); }

                // De betaalwijzes beginnen met de lege rij 0.
                PayMethods.Add(new MultiActivityOption { Id = 0, Text = string.Empty });
                try
                {
                    foreach (PayMethod lMethod in _user.PayMethods)
                        PayMethods.Add(new MultiActivityOption { Id = lMethod.Id, Text = lMethod.Description });
                }
                catch (Exception ex) { DebugLog.Warn("multi-activiteit: betaalwijzen: " + ex.Message, "MultiActivity"); }

                // Id 0 stands for all clubs. LoadRecord falls back to it when the record's owner
                // is not in the list, and Save stores it as OwnerId 0.
                Clubs.Add(new MultiActivityOption { Id = 0, Text = T.Or("lblAllClubs", "Alle clubs") });
                try
                {
                    foreach (Club lClub in _user.Clubs)
                        Clubs.Add(new MultiActivityOption { Id = lClub.Id, Text = lClub.Description });
                }
                catch (Exception ex) { DebugLog.Warn("multi-activiteit: clubs: " + ex.Message, "MultiActivity"); }

                // Only the second and third VAT lists get a leading empty choice, because the
                // first price always needs a VAT.
                VatOptions2.Add(string.Empty);
                VatOptions3.Add(string.Empty);
                // The parameter is split on semicolons, each part is trimmed and empty parts are
                // dropped. For example "0; 6;;21" gives the options "0", "6" and "21" in all three
                // lists.
                string[] lVat = Param("vat_options").Split(';').Select(x => x.Trim()).Where(x => x.Length > 0).ToArray();
                foreach (string lValue in lVat)
                {
                    VatOptions1.Add(lValue);
                    VatOptions2.Add(lValue);
                    VatOptions3.Add(lValue);
                }

                try
                {
                    // Alleen activiteiten van de ingelogde club of zonder eigenaar.
                    foreach (Activity lActivity in _user.Activities)
                    {
                        // With a club logged in, only activities without an owner or owned by that
                        // club are used. With ClubId 0 all activities pass.
                        if (ClubId != 0 && lActivity.OwnerId != 0 && lActivity.OwnerId != ClubId) continue;
                        // Each set id is added once, whatever number of activities share it.
                        if (!string.IsNullOrEmpty(lActivity.SetId) && !ActivityChoices.Contains(lActivity.SetId))
                            ActivityChoices.Add(lActivity.SetId);
                    }
                }
                catch (Exception ex) { DebugLog.Warn("multi-activiteit: activiteiten: " + ex.Message, "MultiActivity"); }

                try
                {
                    foreach (PosItem lItem in _user.PosItems.List)
                        ItemChoices.Add(new MultiActivityOption { Id = lItem.Id, Text = lItem.Description });
                }
                catch (Exception ex) { DebugLog.Warn("multi-activiteit: artikels: " + ex.Message, "MultiActivity"); }

                // The cached list is reset before FillNextOptions and RebuildPicker read it.
                _user.MultiActivities = null;
                FillNextOptions();
                RebuildPicker();
            }
            finally { _loading = false; }
        }

        /// <summary>
        /// Rebuilds the next-day choices and keeps the current pick. _loading is forced on and
        /// restored afterwards, so that re-selecting the pick does not make the record dirty, even
        /// when this is called from Save.
        /// </summary>
        private void FillNextOptions()
        {
            int? lPicked = _nextId;
            bool lWasLoading = _loading;
            _loading = true;
            try
            {
                NextOptions.Clear();
                NextOptions.Add(new MultiActivityOption { Id = 0, Text = string.Empty });
                try
                {
                    // Sorted case-insensitively in the current culture. A failure leaves only the
                    // blank entry.
                    foreach (MultiActivity lMulti in _user.MultiActivities.MultiActivityList.OrderBy(x => x.Description, StringComparer.CurrentCultureIgnoreCase))
                        NextOptions.Add(new MultiActivityOption { Id = lMulti.Id, Text = lMulti.Description });
                }
                catch (Exception ex) { DebugLog.Warn("multi-activiteit: volgende: " + ex.Message, "MultiActivity"); }
                // The field is cleared first so the following assignment counts as a change and
                // raises NextId and PreviousName for the new option objects. For example, a pick
                // of 12 goes to null and back to 12. A null pick stays null without events.
                _nextId = null;
                NextId = lPicked;
            }
            finally { _loading = lWasLoading; }
        }

        public void SetGroupFilter(int aGroupId)
        {
            // Stored first, because RebuildPicker reads the field and has no parameter.
            _groupFilterId = aGroupId;
            RebuildPicker();
        }

        /// <summary>Schakelt een van de lijstfilters (enkel actieve, enkel webshop, enkel online zichtbaar) om.</summary>
        public void ToggleFilter(int aFilterId)
        {
            // The ids match the filter rows that RebuildPicker puts at the top of Picker. Any
            // other id returns without rebuilding.
            switch (aFilterId)
            {
                case -2: _onlyActive = !_onlyActive; break;
                case -3: _onlyWebshop = !_onlyWebshop; break;
                case -4: _onlyVisibleOnline = !_onlyVisibleOnline; break;
                default: return;
            }
            RebuildPicker();
        }

        /// <summary>
        /// Rebuilds the whole list each time. The filter rows come first, and their text names the
        /// action a click performs: an active filter offers to show everything again.
        /// </summary>
        public void RebuildPicker()
        {
            Picker.Clear();
            // Bovenaan staan de filterregels.
            Picker.Add(new MultiActivityPickerItem { Id = -2, Text = _onlyActive ? "(toon alle..)" : "(enkel actieve..)", FilterOn = _onlyActive });
            Picker.Add(new MultiActivityPickerItem { Id = -3, Text = _onlyWebshop ? "(toon ook niet webshop..)" : "(enkel webshop..)", FilterOn = _onlyWebshop });
            Picker.Add(new MultiActivityPickerItem { Id = -4, Text = _onlyVisibleOnline ? "(toon ook niet zichtbaar online..)" : "(enkel zichtbaar online..)", FilterOn = _onlyVisibleOnline });
            try
            {
                int lClub = ClubId;
                // Group filter, then club filter, then the three toggles. Records without an owner
                // or owned by the current club pass, and all records pass when no club is logged
                // in.
                foreach (MultiActivity lMulti in _user.MultiActivities.MultiActivityList
                    .Where(m => _groupFilterId == 0 || m.GroupId == _groupFilterId)
                    .Where(m => m.OwnerId == 0 || m.OwnerId == lClub || lClub == 0)
                    .Where(m => !_onlyActive || m.Active)
                    .Where(m => !_onlyWebshop || m.WebshopVisible)
                    .Where(m => !_onlyVisibleOnline || m.WebVisible)
                    .OrderBy(m => m.Description, StringComparer.CurrentCultureIgnoreCase))
                {
                    // The group text comes from Groups. It is empty when the record's group is not
                    // in that list.
                    Picker.Add(new MultiActivityPickerItem
                    {
                        Id = lMulti.Id,
                        Text = lMulti.Description,
                        Inactive = !lMulti.Active,
                        Group = Groups.FirstOrDefault(g => g.Id == lMulti.GroupId)?.Text ?? string.Empty,
                        TotalDays = lMulti.TotalDays, Price = lMulti.TotalCost
                    });
                }
            }
            catch (Exception ex) { DebugLog.Warn("multi-activiteit: lijst: " + ex.Message, "MultiActivity"); }
        }

        public List<MultiActivityPickerItem> Records
        {
            // Filter rows are left out, so callers see only real records.
            get { return Picker.Where(p => !p.IsFilter).ToList(); }
        }

        // ------------------------------------------------------------- record

        public void NewRecord(bool aCopy = false)
        {
            // A new record object replaces _record in both modes. When copying, the view model
            // fields are kept, so the next Save stores them as a new record.
            _record = new MultiActivity(_user);
            _loading = true;
            try
            {
                if (aCopy)
                {
                    // With the fallback suffix, "Yoga" becomes "Yoga – kopie". The field is set
                    // directly and its two properties are raised by hand.
                    _description = _description + " " + T.Or("lblCopyDashSuffix", "– kopie");
                    OnPropertyChanged("Description"); OnPropertyChanged("DescriptionMissing");
                    // The pictures are marked changed so Save writes them to the new record, even
                    // though the user did not touch them.
                    _imagesChanged = true;    // de foto's zijn al in geheugen; bij opslaan worden ze meegenomen
                    // A copy of a day-two record loses the link to its first day and returns to
                    // next-day mode.
                    if (!_nextEnabled) NextId = 0;
                    SetNextCaptions(false);
                }
                else
                {
                    // Rebuilds the tag rows, all unchecked.
                    UncheckTags();
                    _images = new List<Image> { null };
                    _imageIndex = 0; _imagesChanged = false;
                    Description = string.Empty; Active = true; Popular = false;
                    WebVisible = false; WebshopVisible = false;
                    Cost1 = "0"; Cost2 = string.Empty; Cost3 = string.Empty;
                    // SetVat makes sure "0" is one of the first VAT options before selecting it.
                    Vat1 = SetVat(VatOptions1, "0"); Vat2 = null; Vat3 = null;
                    Duration = "0"; OrgPrice = string.Empty; InternalNote = string.Empty;
                    PopupMemoShow = false; PopupMemo = string.Empty;
                    // The first entry of each list is selected. For point-of-sale groups this is
                    // the blank Id 0 entry unless a real group already has Id 0. An empty list
                    // gives null.
                    GroupId = Groups.FirstOrDefault()?.Id; PosGroupId = PosGroups.FirstOrDefault()?.Id;
                    CategoryId = Categories.FirstOrDefault()?.Id; RevenueId = RevenueGroups.FirstOrDefault()?.Id;
                    DebtorPayId = 0;
                    NextId = 0; SetNextCaptions(false); ClubOwnerId = 0; Note = string.Empty; WebTitle = string.Empty;
                    // Alle dagen aan.
                    Monday = Tuesday = Wednesday = Thursday = Friday = Saturday = Sunday = true;
                    // Alle feestdagen aan.
                    Holiday = Holiday2 = Holiday3 = Holiday4 = Holiday5 = true;
                    Holiday6 = Holiday7 = Holiday8 = Holiday9 = Holiday10 = true;
                    MondayMax = TuesdayMax = WednesdayMax = ThursdayMax = FridayMax = SaturdayMax = SundayMax = string.Empty;
                    HolidayMax = HolidayMax2 = HolidayMax3 = HolidayMax4 = HolidayMax5 = string.Empty;
                    HolidayMax6 = HolidayMax7 = HolidayMax8 = HolidayMax9 = HolidayMax10 = string.Empty;
                    OnlineSeqNo = "0"; TotalDays = "1"; CurrentDay = "1";
                    // De geldigheidsdatums starten uit en leeg.
                    ValidFromOn = ValidUntilOn = ValidFromResOn = ValidUntilResOn = false;
                    ValidFrom = ValidUntil = ValidFromRes = ValidUntilRes = null;
                    // Clearing raises CollectionChanged, but Touch is suppressed because _loading
                    // is still set.
                    Activities.Clear(); Items.Clear();
                }
            }
            finally { _loading = false; }
            // Runs after _loading is cleared so the picture and buttons reflect the new state.
            ShowImage(); RaiseButtons();
            // A copy is dirty right away, so it can be saved without further edits as long as it
            // has a description. A blank new record is clean and cannot be added to until
            // AllowAdd.
            CanAdd = aCopy;
            IsDirty = aCopy;
            OnPropertyChanged("TagCount");
        }

        public void LoadRecord(int aId)
        {
            // The record is built from the given id and becomes the edited record before any field
            // is filled.
            MultiActivity lRecord = new MultiActivity(_user, aId);
            _record = lRecord;
            _loading = true;
            try
            {
                _images = new List<Image>(); _imageIndex = 0; _imagesChanged = false;
                Image lOwn = null;
                try { lOwn = lRecord.Image; }
                catch (Exception ex) { DebugLog.Warn("multi-activiteit: foto: " + ex.Message, "MultiActivity"); }
                // The main picture always takes slot 0, even when it is null or could not be read,
                // so Save's use of slot 0 as the main image stays correct.
                _images.Add(lOwn);
                try
                {
                    // Extra pictures follow from slot 1. A failure while reading them keeps those
                    // already added.
                    foreach (ItemImage lExtra in lRecord.ItemImages)
                        _images.Add(lExtra.Image);
                }
                catch (Exception ex) { DebugLog.Warn("multi-activiteit: extra foto's: " + ex.Message, "MultiActivity"); }

                Description = lRecord.Description;
                Cost1 = lRecord.Cost1.ToString(CultureInfo.CurrentCulture);
                // SetVat adds the stored VAT to the first list if it is missing, so the selector
                // can show it.
                Vat1 = SetVat(VatOptions1, lRecord.Vat1.ToString(CultureInfo.CurrentCulture));
                Active = lRecord.Active;
                Popular = lRecord.Popular;
                InternalNote = lRecord.InternalNote;
                PopupMemoShow = lRecord.PopupMemoShow; PopupMemo = lRecord.PopupMemo;

                MultiActivity lPrevious = null;
                try { lPrevious = lRecord.PreviousMultiActivity; }
                catch (Exception ex) { DebugLog.Warn("multi-activiteit: vorige: " + ex.Message, "MultiActivity"); }
                // A record that has a previous multi-activity is a second day: the selector shows
                // that previous record and is disabled. Otherwise it shows the stored next id, or
                // 0 when there is none.
                if (lPrevious != null) { SetNextCaptions(true); NextId = lPrevious.Id; }
                else { SetNextCaptions(false); NextId = lRecord.HasNextMultiActivityId ? lRecord.NextMultiActivityId : 0; }

                // An owner not found in Clubs falls back to 0, the all-clubs entry.
                ClubOwnerId = Clubs.Any(c => c.Id == lRecord.OwnerId) ? lRecord.OwnerId : 0;
                // Each flag is set before its date. If the flag turns on while the date is still
                // empty, today is filled in briefly and then overwritten by the record's date on
                // the same line.
                ValidFromOn = lRecord.ValidFrom.HasValue; ValidFrom = lRecord.ValidFrom;
                ValidUntilOn = lRecord.ValidUntil.HasValue; ValidUntil = lRecord.ValidUntil;
                ValidFromResOn = lRecord.ValidFromReservation.HasValue; ValidFromRes = lRecord.ValidFromReservation;
                ValidUntilResOn = lRecord.ValidUntilReservation.HasValue; ValidUntilRes = lRecord.ValidUntilReservation;
                // A zero second price shows as empty, and its VAT is then null, the blank entry.
                Cost2 = lRecord.Cost2 == 0 ? string.Empty : lRecord.Cost2.ToString(CultureInfo.CurrentCulture);
                // A stored VAT missing from the options is appended. For example, 12 with options
                // "0;6;21" adds "12" to VatOptions2.
                Vat2 = lRecord.Cost2 == 0 ? null : SetVat(VatOptions2, lRecord.Vat2.HasValue ? lRecord.Vat2.Value.ToString(CultureInfo.CurrentCulture) : string.Empty);
                Cost3 = lRecord.Cost3 == 0 ? string.Empty : lRecord.Cost3.ToString(CultureInfo.CurrentCulture);
                Vat3 = lRecord.Cost3 == 0 ? null : SetVat(VatOptions3, lRecord.Vat3.HasValue ? lRecord.Vat3.Value.ToString(CultureInfo.CurrentCulture) : string.Empty);
                Note = lRecord.Note; WebTitle = lRecord.WebTitle;
                WebVisible = lRecord.WebVisible; WebshopVisible = lRecord.WebshopVisible;
                // Geen oorspronkelijke prijs: leeg tonen.
                OrgPrice = lRecord.OriginalPrice.HasValue ? lRecord.OriginalPrice.Value.ToString(CultureInfo.CurrentCulture) : string.Empty;
                GroupId = lRecord.GroupId;
                RevenueId = lRecord.RevenueId; PosGroupId = lRecord.PosGroupId;
                // Geen categorie: de eerste keuze tonen.
                CategoryId = lRecord.CategoryId ?? Categories.FirstOrDefault()?.Id;
                // No debtor pay method shows as 0, the blank first entry in PayMethods.
                DebtorPayId = lRecord.HasDebtorPayId ? (int?)lRecord.DebtorPayId : 0;
                Duration = lRecord.Duration.ToString(CultureInfo.CurrentCulture);
                Monday = lRecord.Monday; Tuesday = lRecord.Tuesday; Wednesday = lRecord.Wednesday;
                Thursday = lRecord.Thursday; Friday = lRecord.Friday; Saturday = lRecord.Saturday; Sunday = lRecord.Sunday;
                Holiday = lRecord.Holiday; Holiday2 = lRecord.Holiday2; Holiday3 = lRecord.Holiday3; Holiday4 = lRecord.Holiday4; Holiday5 = lRecord.Holiday5;
                Holiday6 = lRecord.Holiday6; Holiday7 = lRecord.Holiday7; Holiday8 = lRecord.Holiday8; Holiday9 = lRecord.Holiday9; Holiday10 = lRecord.Holiday10;
                // Null maximums show as empty, meaning no limit.
                MondayMax = Max(lRecord.MondayMax); TuesdayMax = Max(lRecord.TuesdayMax); WednesdayMax = Max(lRecord.WednesdayMax);
                ThursdayMax = Max(lRecord.ThursdayMax); FridayMax = Max(lRecord.FridayMax); SaturdayMax = Max(lRecord.SaturdayMax); SundayMax = Max(lRecord.SundayMax);
                HolidayMax = Max(lRecord.HolidayMax); HolidayMax2 = Max(lRecord.HolidayMax2); HolidayMax3 = Max(lRecord.HolidayMax3);
                HolidayMax4 = Max(lRecord.HolidayMax4); HolidayMax5 = Max(lRecord.HolidayMax5);
                HolidayMax6 = Max(lRecord.HolidayMax6); HolidayMax7 = Max(lRecord.HolidayMax7); HolidayMax8 = Max(lRecord.HolidayMax8);
                HolidayMax9 = Max(lRecord.HolidayMax9); HolidayMax10 = Max(lRecord.HolidayMax10);
                OnlineSeqNo = lRecord.OnlineSequenceNo.ToString(CultureInfo.CurrentCulture);
                TotalDays = lRecord.TotalDays.ToString(CultureInfo.CurrentCulture);
                CurrentDay = lRecord.CurrentDay.ToString(CultureInfo.CurrentCulture);

                // Adding each row raises CollectionChanged, which wires the row and re-flags
                // duplicates, while Touch stays suppressed.
                Activities.Clear();
                foreach (MultiActivity.ActivityLine lLine in lRecord.GetActivityLines())
                {
                    // A stored set id that Init did not list, for example one owned by another
                    // club, is appended so the row can still display it.
                    if (!string.IsNullOrEmpty(lLine.SetId) && !ActivityChoices.Contains(lLine.SetId))
                        ActivityChoices.Add(lLine.SetId);
                    Activities.Add(new MultiActivityLineRow
                    {
                        SetId = lLine.SetId, Quantity = lLine.Quantity, DurationMinutes = lLine.DurationMinutes,
                        DurationBetweenMinutes = lLine.DurationBetweenMinutes, AddSeparate = lLine.AddSeparate,
                        Cost = lLine.Cost, Vat = lLine.Vat
                    });
                }
                Items.Clear();
                foreach (MultiActivity.PosItemLine lItem in lRecord.GetPosItemLines())
                    Items.Add(new MultiActivityItemRow { ItemId = lItem.ItemId, AddSeparate = lItem.AddSeparate, Amount = lItem.Amount });

                // All tag rows are rebuilt unchecked first, then only the tags stored on the
                // record are checked.
                UncheckTags();
                HashSet<int> lChecked = new HashSet<int>(lRecord.Tags.Select(t => t.Id));
                foreach (MultiActivityTagRow lTag in Tags)
                    lTag.Include = lChecked.Contains(lTag.TagId);
            }
            finally { _loading = false; }
            // Runs after _loading is cleared. The record is loaded clean, and adding lines is
            // allowed.
            ShowImage(); RaiseButtons();
            CanAdd = true;
            IsDirty = false;
            OnPropertyChanged("TagCount");
        }

        private static string Max(int? aValue)
        {
            // Null becomes empty text, which MaxOf turns back into null on save.
            return aValue == null ? string.Empty : aValue.Value.ToString(CultureInfo.CurrentCulture);
        }

        private static string SetVat(ObservableCollection<string> aOptions, string aValue)
        {
            // An empty value selects nothing, and a value missing from the list is appended so the
            // combo box can bind to it.
            if (string.IsNullOrEmpty(aValue)) return null;
            if (!aOptions.Contains(aValue)) aOptions.Add(aValue);
            return aValue;
        }

        private void UncheckTags()
        {
            // The club's tag list is fetched only once and cached in _clubTags. The rows are
            // rebuilt on every call, so each record starts with fresh, unchecked rows.
            if (_clubTags == null)
            {
                _clubTags = new List<MultiActivityOption>();
                try
                {
                    foreach (Tag lTag in new Tags(_user))
                        _clubTags.Add(new MultiActivityOption { Id = lTag.Id, Text = lTag.Description });
                }
                catch (Exception ex) { DebugLog.Warn("multi-activiteit: tags: " + ex.Message, "MultiActivity"); }
            }
            Tags.Clear();
            foreach (MultiActivityOption lTag in _clubTags)
            {
                MultiActivityTagRow lRow = new MultiActivityTagRow { TagId = lTag.Id, Name = lTag.Text };
                // Any change to a tag row refreshes the count of included tags and marks the
                // record dirty.
                lRow.PropertyChanged += (s, e) => { OnPropertyChanged("TagCount"); Touch(); };
                Tags.Add(lRow);
            }
        }

        private List<MultiActivityOption> _clubTags;

        /// <summary>Voegt een regel toe met de eerste wisselset uit de lijst.</summary>
        public MultiActivityLineRow AddActivityLine()
        {
            // Returns null and adds nothing when there are no set ids. A new row may repeat a set
            // id already in use, and MarkDuplicates then flags both rows.
            string lFirst = ActivityChoices.FirstOrDefault();
            if (lFirst == null) return null;
            MultiActivityLineRow lLine = new MultiActivityLineRow { SetId = lFirst, Quantity = 1 };
            Activities.Add(lLine);
            return lLine;
        }

        /// <summary>Voegt een regel toe met de eerste keuze uit de artikellijst.</summary>
        public MultiActivityItemRow AddItemLine()
        {
            // Returns null when there are no items. Like AddActivityLine, it adds the first choice
            // even if that item is already listed.
            MultiActivityOption lFirst = ItemChoices.FirstOrDefault();
            if (lFirst == null) return null;
            MultiActivityItemRow lItem = new MultiActivityItemRow { ItemId = lFirst.Id };
            Items.Add(lItem);
            return lItem;
        }

        // ------------------------------------------------------------- opslaan

        /// <summary>Controleert de invoer; geeft de melding terug (null als alles in orde is) en in aTab
        /// het tabblad waarop de fout staat.</summary>
        public string Validate(out int aTab)
        {
            // Checks run in order and stop at the first failure: description on tab 0, activity
            // lines on tab 2, item lines on tab 3, dates on tab 4. On success aTab is reset to 0
            // and null is returned.
            aTab = 0;
            if (_description.Trim().Length == 0)
                return T.Or("msgPleaseFillinDescription", "Vul een omschrijving in.");
            aTab = 2;
            if (Activities.Any(a => string.IsNullOrEmpty(a.SetId)))
                return T.Or("msgNotAllFieldsFilledIn", "Niet alle velden zijn ingevuld.");
            // Grouped case-insensitively, the same way MarkDuplicates flags rows, so every flagged
            // row also blocks saving.
            if (Activities.GroupBy(a => a.SetId, StringComparer.OrdinalIgnoreCase).Any(g => g.Count() > 1))
                return T.Or("msgUniqueKey", "Deze waarde bestaat al.");
            aTab = 3;
            // Rows with ItemId 0 or less count as not filled in, matching the rows that
            // MarkDuplicates skips.
            if (Items.Any(i => i.ItemId <= 0))
                return T.Or("msgNotAllFieldsFilledIn", "Niet alle velden zijn ingevuld.");
            if (Items.GroupBy(i => i.ItemId).Any(g => g.Count() > 1))
                return T.Or("msgUniqueKey", "Deze waarde bestaat al.");
            aTab = 4;
            // A range fails only when both flags are on and both dates are set, comparing dates
            // without time. A start one day after the end fails, and an equal start and end
            // passes.
            if (_validFromOn && _validUntilOn && _validFrom.HasValue && _validUntil.HasValue && _validFrom.Value.Date > _validUntil.Value.Date
                || _validFromResOn && _validUntilResOn && _validFromRes.HasValue && _validUntilRes.HasValue && _validFromRes.Value.Date > _validUntilRes.Value.Date)
                return T.Or("msgEndBeforeStart", "Het einde ligt voor het begin.");
            aTab = 0;
            return null;
        }

        public bool ValidRangeInvalid
        {
            // The same condition as the first date check in Validate, exposed so the screen can
            // mark the field while editing.
            get { return _validFromOn && _validUntilOn && _validFrom.HasValue && _validUntil.HasValue && _validFrom.Value.Date > _validUntil.Value.Date; }
        }

        public bool ValidResRangeInvalid
        {
            get { return _validFromResOn && _validUntilResOn && _validFromRes.HasValue && _validUntilRes.HasValue && _validFromRes.Value.Date > _validUntilRes.Value.Date; }
        }

        /// <summary>Zet de velden over naar het object (MultiActivity) en
        /// roept MultiActivity.Update() + UpdateLines() + UpdateTags() aan.</summary>
        public void Save()
        {
            // Creates the record on first save if none was set.
            MultiActivity lRecord = _record ?? (_record = new MultiActivity(_user));
            lRecord.Description = _description;
            lRecord.Note = _note; lRecord.WebVisible = _webVisible; lRecord.WebshopVisible = _webshopVisible; lRecord.WebTitle = _webTitle;
            lRecord.Active = _active; lRecord.GroupId = _groupId ?? 0; lRecord.PosGroupId = _posGroupId ?? 0;
            // Geen categorie: vorige waarde bewaren.
            if (_categoryId.HasValue) lRecord.CategoryId = _categoryId;
            lRecord.RevenueId = _revenueId ?? 0;
            lRecord.DebtorPayId = _debtorPayId;
            // ParseInt rounds and clamps, so "20000" is stored as 10000 and text that does not
            // parse as 0.
            lRecord.Duration = ParseInt(_duration, 0, 10000);
            lRecord.Popular = _popular; lRecord.InternalNote = _internalNote;
            lRecord.PopupMemoShow = _popupMemoShow; lRecord.PopupMemo = _popupMemo;
            lRecord.OnlineSequenceNo = ParseInt(_onlineSeqNo, 0, 9999);
            lRecord.TotalDays = ParseInt(_totalDays, 0, 3);
            lRecord.CurrentDay = ParseInt(_currentDay, 0, 3);
            // The next link is stored only in next-day mode with a positive id. A day-two record
            // or a blank pick stores 0.
            lRecord.NextMultiActivityId = _nextEnabled && (_nextId ?? 0) > 0 ? _nextId.Value : 0;
            decimal lValue;
            lRecord.OriginalPrice = TryNumber(_orgPrice, out lValue) ? (decimal?)lValue : null;
            // Geen geldig eerste bedrag: Cost1 en Vat1 blijven ongewijzigd.
            if (TryNumber(_cost1, out lValue)) { lRecord.Cost1 = lValue; decimal lVat; lRecord.Vat1 = TryNumber(_vat1, out lVat) ? (int)Math.Round(lVat) : 0; }
            // VAT 2 is reset before parsing, so a price without valid VAT text stores 0. The same
            // applies to VAT 3.
            lRecord.Vat2 = 0;
            if (TryNumber(_cost2, out lValue)) { lRecord.Cost2 = lValue; decimal lVat; if (TryNumber(_vat2, out lVat)) lRecord.Vat2 = (int)Math.Round(lVat); }
            else lRecord.Cost2 = 0;
            lRecord.Vat3 = 0;
            if (TryNumber(_cost3, out lValue)) { lRecord.Cost3 = lValue; decimal lVat; if (TryNumber(_vat3, out lVat)) lRecord.Vat3 = (int)Math.Round(lVat); }
            else lRecord.Cost3 = 0;
            // A date is stored only when its flag is on, and without its time part. A date kept
            // while its flag is off is dropped.
            lRecord.ValidFrom = _validFromOn && _validFrom.HasValue ? (DateTime?)_validFrom.Value.Date : null;
            lRecord.ValidUntil = _validUntilOn && _validUntil.HasValue ? (DateTime?)_validUntil.Value.Date : null;
            lRecord.ValidFromReservation = _validFromResOn && _validFromRes.HasValue ? (DateTime?)_validFromRes.Value.Date : null;
            lRecord.ValidUntilReservation = _validUntilResOn && _validUntilRes.HasValue ? (DateTime?)_validUntilRes.Value.Date : null;
            lRecord.OwnerId = _clubOwnerId ?? 0;
            lRecord.Monday = _monday; lRecord.Tuesday = _tuesday; lRecord.Wednesday = _wednesday; lRecord.Thursday = _thursday;
            lRecord.Friday = _friday; lRecord.Saturday = _saturday; lRecord.Sunday = _sunday;
            lRecord.Holiday = _holiday; lRecord.Holiday2 = _holiday2; lRecord.Holiday3 = _holiday3; lRecord.Holiday4 = _holiday4; lRecord.Holiday5 = _holiday5;
            lRecord.Holiday6 = _holiday6; lRecord.Holiday7 = _holiday7; lRecord.Holiday8 = _holiday8; lRecord.Holiday9 = _holiday9; lRecord.Holiday10 = _holiday10;
            lRecord.MondayMax = MaxOf(_mondayMax); lRecord.TuesdayMax = MaxOf(_tuesdayMax); lRecord.WednesdayMax = MaxOf(_wednesdayMax);
            lRecord.ThursdayMax = MaxOf(_thursdayMax); lRecord.FridayMax = MaxOf(_fridayMax); lRecord.SaturdayMax = MaxOf(_saturdayMax); lRecord.SundayMax = MaxOf(_sundayMax);
            lRecord.HolidayMax = MaxOf(_holidayMax); lRecord.HolidayMax2 = MaxOf(_holidayMax2); lRecord.HolidayMax3 = MaxOf(_holidayMax3); lRecord.HolidayMax4 = MaxOf(_holidayMax4); lRecord.HolidayMax5 = MaxOf(_holidayMax5);
            lRecord.HolidayMax6 = MaxOf(_holidayMax6); lRecord.HolidayMax7 = MaxOf(_holidayMax7); lRecord.HolidayMax8 = MaxOf(_holidayMax8); lRecord.HolidayMax9 = MaxOf(_holidayMax9); lRecord.HolidayMax10 = MaxOf(_holidayMax10);

            // Update() bewaart de hoofdafbeelding; de extra's worden eerst allemaal verwijderd
            // en dan opnieuw met ItemImages.AddPicture() toegevoegd.
            if (_imagesChanged)
                lRecord.Image = _images[0];
            // The main picture is set on the record before Update only when the pictures changed.
            // The current employee's name is passed along.
            lRecord.Update(Emp);
            if (_imagesChanged)
            {
                // All extra pictures are deleted and then re-added from slot 1 onward. Null slots
                // are skipped, and each picture is copied into a new bitmap and saved as JPEG
                // bytes.
                lRecord.ItemImages.DeleteAll();
                // Slot 0 is refreshed from the record. A failure while reading it back is ignored,
                // and the in-memory picture stays.
                try { _images[0] = lRecord.Image; }
                catch { }
                for (int i = 1; i < _images.Count; i++)
                {
                    if (_images[i] == null) continue;
                    using (MemoryStream lStream = new MemoryStream())
                    using (Bitmap lBitmap = new Bitmap(_images[i]))
                    {
                        lBitmap.Save(lStream, System.Drawing.Imaging.ImageFormat.Jpeg);
                        lRecord.ItemImages.AddPicture(lStream.ToArray());
                    }
                }
                // Stores the re-added extras, then clears the change flag so a later save without
                // picture edits leaves them alone.
                lRecord.ItemImages.Update();
                _imagesChanged = false;
            }

            // Lines are passed as new objects built from the rows, and item lines are sent along
            // with activity lines in one call.
            lRecord.UpdateLines(Activities.Select(a => new MultiActivity.ActivityLine
            {
                SetId = a.SetId, Quantity = a.Quantity,
                DurationMinutes = a.DurationMinutes, DurationBetweenMinutes = a.DurationBetweenMinutes,
                AddSeparate = a.AddSeparate, Cost = a.Cost, Vat = a.Vat
            }).ToList(), Items.Select(i => new MultiActivity.PosItemLine
            {
                ItemId = i.ItemId, Amount = i.Amount, AddSeparate = i.AddSeparate
            }).ToList());
            // Only the ids of tags marked Include are passed.
            lRecord.UpdateTags(Tags.Where(t => t.Include).Select(t => t.TagId).ToList());

            Saved = true;
            // Resetting the cached list makes the refreshed next-day options and picker include
            // the saved record and its new description.
            _user.MultiActivities = null;       // de lijst en de volgende-keuzes opnieuw ophalen
            FillNextOptions();
            RebuildPicker(); RaiseButtons();
            CanAdd = true;
            // After saving, the record is clean and adding lines is allowed.
            IsDirty = false;
        }

        public void Delete()
        {
            // A new or unset record is never deleted.
            if (IsNew) return;
            _record.Delete(Emp);
            // Runs right after the delete. The form fields and _record are left as they are. Only
            // the lists are refreshed.
            _record.ClearRemovedCalendarLinks();
            Saved = true;
            _user.MultiActivities = null;
            FillNextOptions();
            RebuildPicker();
        }

        // ------------------------------------------------------------- leesvorm

        internal static bool TryNumber(string aText, out decimal aValue) { return DecimalInput.TryParse(aText, out aValue); }

        /// <summary>
        /// Rounds, then clamps into aMin..aMax. Text that does not parse gives aMin. For example,
        /// with 0..3: "2.6" gives 3, "7" gives 3, "-1" gives 0.
        /// </summary>
        private static int ParseInt(string aText, int aMin, int aMax)
        {
            decimal lValue;
            return TryNumber(aText, out lValue) ? (int)Math.Max(aMin, Math.Min(aMax, Math.Round(lValue))) : aMin;
        }

        private static int? MaxOf(string aText)
        {
            decimal lValue;
            // Text that does not parse, such as an empty maximum, gives null (no limit). Values
            // are rounded but not clamped, and 12.5 rounds to 12 by the default midpoint-to-even
            // rule.
            return TryNumber(aText, out lValue) ? (int?)Math.Round(lValue) : null;
        }
    }
}
