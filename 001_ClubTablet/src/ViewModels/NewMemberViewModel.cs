/*
 * Drives a member form on the club tablet that either registers a new member or edits an existing
 * one. The form can be filled from a stored member record, from an inserted eID card, or from a
 * member number typed into the search box. Card reads and number lookups run on a
 * BackgroundWorker, and their results are applied on the UI thread through MemberFound or direct
 * property assignments. Saving (SaveCommand, and NextCommand through btnNext_Click) resolves
 * e-mail clashes, the country choice and a pending search number before it validates, persists and
 * navigates. The current member and the family-member list are shared with other screens through
 * Views.MemberChoice.GlobalValues, and Page_Loaded and Page_Unloaded must be called in pairs so
 * the card-insert handler is attached at most once.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Navigation;
using System.Data;
using System.Windows.Threading;
using ClubTablet.Utilities;
using Drabezo.TorveNo.BusinessLayer;
using Egelke.Eid.Client.Model;
using ClubTablet.Customs;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using ClubTablet.Base;
using ClubTablet.Models;
using Egelke.Eid.Client;
using Drabezo.TorveNo.DataLayer;
using ClubTablet.Helpers;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using InputType = ClubTablet.Helpers.InputType;

namespace ClubTablet.ViewModels
{
    /// <summary>
    /// Every public property raises OnPropertyChanged with its own name, so the view stays in step
    /// with any assignment made here, including those made from dispatcher callbacks.
    /// </summary>
    public class NewMemberViewModel : BaseViewModel
    {
        /// <summary>
        /// Decides whether btnSave updates currentmember or creates a record. A card or e-mail
        /// lookup that finds a stored member sets it to false, a card lookup that finds none sets
        /// it to true, and a successful non-family save of a new member sets it to false so that a
        /// second save updates instead of creating again.
        /// </summary>
        private bool IsNewMember;
        /// <summary>
        /// When true, the form adds a family member to the main member held in
        /// Views.MemberChoice.GlobalValues.CurrentMember. That shared member is then never replaced
        /// from here, and it serves as the reference for the self-check in MemberFound and for the
        /// same-address check in btnSave.
        /// </summary>
        public bool _familymember;
        /// <summary>
        /// The parent member id used in family mode. Family saves cast it with (int), so it must
        /// have a value whenever _familymember is true and a save reaches those paths. Otherwise
        /// the cast throws and the outer catch in btnSave shows the connection error.
        /// </summary>
        private int? _parentmember = null;
        /// <summary>
        /// The member record the form currently represents. It is set by MemberFound or by the
        /// create calls in btnSave. btnSave compares its e-mail and MemberId against the inputs to
        /// tell an edit of this member apart from a clash with another member.
        /// </summary>
        private Member currentmember;


        /// <summary>
        /// Calls TorveNoUtility.Members() on every read, so each binding evaluation runs a fresh
        /// query rather than reading a cached list.
        /// </summary>
        public IReadOnlyList<DataRow> Items => TorveNoUtility.Members();

        public ObservableCollection<Models.MemberInfoModel> memberList = new ObservableCollection<Models.MemberInfoModel>();

        private bool _IsMale;

        private bool _IsFeMale;

        /// <summary>
        /// Records whether Readers_CardInsert is currently attached to the shared card connector,
        /// so repeated Page_Loaded calls do not subscribe it twice.
        /// </summary>
        private bool eidconnected;
        private Member _SelectedItem;
        private long? _SelectedValue;
        private CountryModel _SelectedCountry;
        /// <summary>
        /// The initial index of the country selection. The code reads the chosen country only
        /// through SelectedCountry.
        /// </summary>
        private int _SelectedCountryIndex = 1;

        /// <summary>
        /// A re-entry flag for ReadCard. It is only set around the synchronous part of Findmember,
        /// which starts the background lookup and returns at once.
        /// </summary>
        private bool cardreading = false;

        /// <summary>
        /// The border brushes start LightGray, and btnSave sets the one for each failing field to
        /// Red. No code here sets them back.
        /// </summary>
        private Brush _TxtFirstNameBorderBrush = Brushes.LightGray;

        private Brush _TxtLastBorderBrush = Brushes.LightGray;

        private Brush _txtStreetBorderBrush = Brushes.LightGray;

        private Brush _txtZip_CodeBorderBrush = Brushes.LightGray;

        private Brush _txtCityBorderBrush = Brushes.LightGray;

        private Brush _txtPhone_NumberBorderBrush = Brushes.LightGray;

        private Brush _txtLandlineBorderBrush = Brushes.LightGray;

        private Brush _txtEmailBorderBrush = Brushes.LightGray;

        private Brush _txtAccountNbrBorderBrush = Brushes.LightGray;

        private Brush _BirthDayBorderBrush = Brushes.LightGray;

        private Brush _MaleBorderBrush = Brushes.LightGray;

        private Brush _FeMaleBorderBrush = Brushes.LightGray;

        /// <summary>
        /// The national number that is passed to Update, CreateMember and CreateFamilyMember. It
        /// comes from the card (info.NationalNr) or from a loaded member's NationalId, whichever
        /// was applied last.
        /// </summary>
        private string nationalityid;

        /// <summary>
        /// Raw photo bytes from the eID card. When set, btnSave converts them with
        /// ClubUtilities.ByteArrayToImage and passes the result as the Picture of a newly created
        /// member.
        /// </summary>
        private byte[] eidpicture;

        private string _btnHomeContent;

        private string _cmbSearchMemberText;

        private string _lblEidContent;

        private bool _IstxtEmailEnabled = true;

        private bool _IscmbCountryEnabled = true;

        private bool _IsdtpBirthDayEnabled = true;

        /// <summary>
        /// The member number as text for display. It is empty and collapsed until a member is
        /// loaded or created.
        /// </summary>
        private string _MemberId = string.Empty;

        private Visibility _MemberIdVisibility = Visibility.Collapsed;

        private bool _IstxtZip_CodeEnabled = true;

        private bool _IstxtStreetEnabled = true;

        private bool _IstxtPhone_NumberEnabled = true;

        private bool _IstxtLandlineEnabled = true;

        private bool _IstxtCityEnabled = true;

        private bool _IstxtLastNameEnabled = true;

        private bool _IstxtFirstNameEnabled = true;

        private bool _IsMaleCheckEnabled = true;

        private bool _IsFemaleCheckEnabled = true;

        private bool _IstxtAccountNbrEnabled = true;

        private Visibility _NextButtonVisibility = Visibility.Collapsed;

        private Visibility _SaveButtonVisibility;

        private Visibility _cmbSearchMemberViibility;

        private Visibility _MemberSectionVisibility = Visibility.Collapsed;
        /// <summary>
        /// A value of -1 means no gender chosen. The IsMale setter writes 0 and the IsFeMale setter
        /// writes 1, each only when set to true, so clearing both flags leaves the last index in
        /// place.
        /// </summary>
        private int _SelectedGenderIndex = -1;
        /// <summary>
        /// Starts as the form heading and is replaced by the member's FullName when MemberFound
        /// loads a record.
        /// </summary>
        private string _txtMemberName = "Personal details";
        private string _txtStreet = string.Empty;
        private string _txtPhone_Number = string.Empty;
        private string _txtLandline = string.Empty;
        private string _txtEmail = string.Empty;
        private string _txtZip_Code = string.Empty;
        private string _txtCity = string.Empty;
        private string _txtAccountNbr = string.Empty;
        private string _TxtFirstName = string.Empty;
        private string _TxtLastName = string.Empty;
        /// <summary>
        /// The constructor overwrites this initial value and finally sets it to null, so a fresh
        /// form starts with no birth date.
        /// </summary>
        private DateTime? _BirthDay = DateTime.Now;
        /// <summary>
        /// The setter swaps in a whole new collection and notifies, so the view rebinds to the new
        /// instance rather than tracking item changes of the old one.
        /// </summary>
        public ObservableCollection<Models.MemberInfoModel> MemberList
        {
            get { return memberList; }
            set { memberList = value; OnPropertyChanged("MemberList"); }
        }

        public string btnHomeContent
        {
            get
            {
                return _btnHomeContent;
            }
            set
            {
                _btnHomeContent = value;
                OnPropertyChanged("btnHomeContent");
            }
        }

        public string cmbSearchMemberText
        {
            get
            {
                return _cmbSearchMemberText;
            }
            set
            {
                _cmbSearchMemberText = value;
                OnPropertyChanged("cmbSearchMemberText");
            }
        }

        public string lblEidContent
        {
            get
            {
                return _lblEidContent;
            }
            set
            {
                _lblEidContent = value;
                OnPropertyChanged("lblEidContent");
            }
        }

        public bool IstxtEmailEnabled
        {
            get
            {
                return _IstxtEmailEnabled;
            }
            set
            {
                _IstxtEmailEnabled = value;
                OnPropertyChanged("IstxtEmailEnabled");
            }
        }

        public bool IscmbCountryEnabled
        {
            get
            {
                return _IscmbCountryEnabled;
            }
            set
            {
                _IscmbCountryEnabled = value;
                OnPropertyChanged("IscmbCountryEnabled");
            }
        }

        public bool IsdtpBirthDayEnabled
        {
            get
            {
                return _IsdtpBirthDayEnabled;
            }
            set
            {
                _IsdtpBirthDayEnabled = value;
                OnPropertyChanged("IsdtpBirthDayEnabled");
            }
        }

        public string MemberId
        {
            get
            {
                return _MemberId;
            }
            set
            {
                _MemberId = value;
                OnPropertyChanged("MemberId");
            }
        }

        public Visibility MemberIdVisibility
        {
            get
            {
                return _MemberIdVisibility;
            }
            set
            {
                _MemberIdVisibility = value;
                OnPropertyChanged("MemberIdVisibility");
            }
        }

        public bool IstxtZip_CodeEnabled
        {
            get
            {
                return _IstxtZip_CodeEnabled;
            }
            set
            {
                _IstxtZip_CodeEnabled = value;
                OnPropertyChanged("IstxtZip_CodeEnabled");
            }
        }

        public bool IstxtStreetEnabled
        {
            get
            {
                return _IstxtStreetEnabled;
            }
            set
            {
                _IstxtStreetEnabled = value;
                OnPropertyChanged("IstxtStreetEnabled");
            }
        }

        public bool IstxtPhone_NumberEnabled
        {
            get
            {
                return _IstxtPhone_NumberEnabled;
            }
            set
            {
                _IstxtPhone_NumberEnabled = value;
                OnPropertyChanged("IstxtPhone_NumberEnabled");
            }
        }

        public bool IstxtLandlineEnabled
        {
            get
            {
                return _IstxtLandlineEnabled;
            }
            set
            {
                _IstxtLandlineEnabled = value;
                OnPropertyChanged("IstxtLandlineEnabled");
            }
        }

        public bool IstxtCityEnabled
        {
            get
            {
                return _IstxtCityEnabled;
            }
            set
            {
                _IstxtCityEnabled = value;
                OnPropertyChanged("IstxtCityEnabled");
            }
        }

        public bool IstxtLastNameEnabled
        {
            get
            {
                return _IstxtLastNameEnabled;
            }
            set
            {
                _IstxtLastNameEnabled = value;
                OnPropertyChanged("IstxtLastNameEnabled");
            }
        }

        public bool IstxtFirstNameEnabled
        {
            get
            {
                return _IstxtFirstNameEnabled;
            }
            set
            {
                _IstxtFirstNameEnabled = value;
                OnPropertyChanged("IstxtFirstNameEnabled");
            }
        }

        public bool IsMaleCheckEnabled
        {
            get
            {
                return _IsMaleCheckEnabled;
            }
            set
            {
                _IsMaleCheckEnabled = value;
                OnPropertyChanged("IsMaleCheckEnabled");
            }
        }

        public bool IsFemaleCheckEnabled
        {
            get
            {
                return _IsFemaleCheckEnabled;
            }
            set
            {
                _IsFemaleCheckEnabled = value;
                OnPropertyChanged("IsFemaleCheckEnabled");
            }
        }

        public bool IstxtAccountNbrEnabled
        {
            get
            {
                return _IstxtAccountNbrEnabled;
            }
            set
            {
                _IstxtAccountNbrEnabled = value;
                OnPropertyChanged("IstxtAccountNbrEnabled");
            }
        }

        /// <summary>
        /// Shows or hides the member-number search box. It is visible when editing, and the card
        /// lookup toggles it when it switches between new and existing modes.
        /// </summary>
        public Visibility cmbSearchMemberViibility
        {
            get
            {
                return _cmbSearchMemberViibility;
            }
            set
            {
                _cmbSearchMemberViibility = value;
                OnPropertyChanged("cmbSearchMemberViibility");
            }
        }

        /// <summary>
        /// Mirrors the gender checkboxes as a single index for the view. The IsMale and IsFeMale
        /// setters keep it in step.
        /// </summary>
        public int SelectedGenderIndex
        {
            get { return _SelectedGenderIndex; }
            set
            {
                _SelectedGenderIndex = value;
                OnPropertyChanged("SelectedGenderIndex");
            }
        }

        /// <summary>
        /// Setting true also sets SelectedGenderIndex to 0, while setting false leaves the index
        /// alone. Callers therefore assign the false flag before the true one, so the index matches
        /// the flag that ends up true.
        /// </summary>
        public bool IsMale
        {
            get
            {
                return _IsMale;
            }
            set
            {
                _IsMale = value;
                if (value)
                    SelectedGenderIndex = 0;
                OnPropertyChanged("IsMale");
            }
        }

        /// <summary>
        /// Setting true also sets SelectedGenderIndex to 1. Both flags can be false, which btnSave
        /// rejects, and nothing here stops both from being true.
        /// </summary>
        public bool IsFeMale
        {
            get
            {
                return _IsFeMale;
            }
            set
            {
                _IsFeMale = value;
                if (value)
                    SelectedGenderIndex = 1;
                OnPropertyChanged("IsFeMale");
            }
        }

        public string txtStreet
        {
            get
            {
                return _txtStreet;
            }
            set
            {
                _txtStreet = value;
                OnPropertyChanged("txtStreet");
            }
        }

        public string txtPhone_Number
        {
            get
            {
                return _txtPhone_Number;
            }
            set
            {
                _txtPhone_Number = value;
                OnPropertyChanged("txtPhone_Number");
            }
        }

        public string txtLandline
        {
            get
            {
                return _txtLandline;
            }
            set
            {
                _txtLandline = value;
                OnPropertyChanged("txtLandline");
            }
        }

        public string txtEmail
        {
            get
            {
                return _txtEmail;
            }
            set
            {
                _txtEmail = value;
                OnPropertyChanged("txtEmail");
            }
        }

        public string txtZip_Code
        {
            get
            {
                return _txtZip_Code;
            }
            set
            {
                _txtZip_Code = value;
                OnPropertyChanged("txtZip_Code");
            }
        }

        public string txtCity
        {
            get
            {
                return _txtCity;
            }
            set
            {
                _txtCity = value;
                OnPropertyChanged("txtCity");
            }
        }

        /// <summary>
        /// Holds the account number text. The constructor seeds it with "BE", and btnSave treats
        /// that bare prefix as an empty field.
        /// </summary>
        public string txtAccountNbr
        {
            get
            {
                return _txtAccountNbr;
            }
            set
            {
                _txtAccountNbr = value;
                OnPropertyChanged("txtAccountNbr");
            }
        }

        public string TxtFirstName
        {
            get
            {
                return _TxtFirstName;
            }
            set
            {
                _TxtFirstName = value;
                OnPropertyChanged("TxtFirstName");
            }
        }

        public string TxtLastName
        {
            get
            {
                return _TxtLastName;
            }
            set
            {
                _TxtLastName = value;
                OnPropertyChanged("TxtLastName");
            }
        }

        public DateTime? BirthDay
        {
            get
            {
                return _BirthDay;
            }
            set
            {
                _BirthDay = value;
                OnPropertyChanged("BirthDay");
            }
        }

        /// <summary>
        /// Bound selection. Nothing in this class reads it.
        /// </summary>
        public Member SelectedItem
        {
            get
            {
                return _SelectedItem;
            }
            set
            {
                _SelectedItem = value;
                OnPropertyChanged("SelectedItem");
            }
        }

        public long? SelectedValue
        {
            get
            {
                return _SelectedValue;
            }
            set
            {
                _SelectedValue = value;
                OnPropertyChanged("SelectedValue");
            }
        }

        /// <summary>
        /// Read through GetCurrentlySelectedCountryISOCode, which treats null or the separator
        /// entry as no country chosen. btnSave refuses to continue in that case.
        /// </summary>
        public CountryModel SelectedCountry
        {
            get
            {
                return _SelectedCountry;
            }
            set
            {
                _SelectedCountry = value;
                OnPropertyChanged("SelectedCountry");
            }
        }

        public int SelectedCountryIndex
        {
            get
            {
                return _SelectedCountryIndex;
            }
            set
            {
                _SelectedCountryIndex = value;
                OnPropertyChanged("SelectedCountryIndex");
            }
        }

        /// <summary>
        /// The validation borders follow. Each one is bound to a field and set to Red by btnSave
        /// when that field fails its check.
        /// </summary>
        public Brush TxtFirstNameBorderBrush
        {
            get
            {
                return _TxtFirstNameBorderBrush;
            }
            set
            {
                _TxtFirstNameBorderBrush = value;
                OnPropertyChanged("TxtFirstNameBorderBrush");
            }
        }

        public Brush TxtLastBorderBrush
        {
            get
            {
                return _TxtLastBorderBrush;
            }
            set
            {
                _TxtLastBorderBrush = value;
                OnPropertyChanged("TxtLastBorderBrush");
            }
        }

        public Brush txtStreetBorderBrush
        {
            get
            {
                return _txtStreetBorderBrush;
            }
            set
            {
                _txtStreetBorderBrush = value;
                OnPropertyChanged("txtStreetBorderBrush");
            }
        }

        public Brush txtZip_CodeBorderBrush
        {
            get
            {
                return _txtZip_CodeBorderBrush;
            }
            set
            {
                _txtZip_CodeBorderBrush = value;
                OnPropertyChanged("txtZip_CodeBorderBrush");
            }
        }

        public Brush txtCityBorderBrush
        {
            get
            {
                return _txtCityBorderBrush;
            }
            set
            {
                _txtCityBorderBrush = value;
                OnPropertyChanged("txtCityBorderBrush");
            }
        }

        public Brush txtPhone_NumberBorderBrush
        {
            get
            {
                return _txtPhone_NumberBorderBrush;
            }
            set
            {
                _txtPhone_NumberBorderBrush = value;
                OnPropertyChanged("txtPhone_NumberBorderBrush");
            }
        }

        public Brush txtLandlineBorderBrush
        {
            get
            {
                return _txtLandlineBorderBrush;
            }
            set
            {
                _txtLandlineBorderBrush = value;
                OnPropertyChanged("txtLandlineBorderBrush");
            }
        }

        public Brush txtEmailBorderBrush
        {
            get
            {
                return _txtEmailBorderBrush;
            }
            set
            {
                _txtEmailBorderBrush = value;
                OnPropertyChanged("txtEmailBorderBrush");
            }
        }

        public Brush txtAccountNbrBorderBrush
        {
            get
            {
                return _txtAccountNbrBorderBrush;
            }
            set
            {
                _txtAccountNbrBorderBrush = value;
                OnPropertyChanged("txtAccountNbrBorderBrush");
            }
        }

        public Brush BirthDayBorderBrush
        {
            get
            {
                return _BirthDayBorderBrush;
            }
            set
            {
                _BirthDayBorderBrush = value;
                OnPropertyChanged("BirthDayBorderBrush");
            }
        }

        public Brush MaleBorderBrush
        {
            get
            {
                return _MaleBorderBrush;
            }
            set
            {
                _MaleBorderBrush = value;
                OnPropertyChanged("MaleBorderBrush");
            }
        }

        public Brush FeMaleBorderBrush
        {
            get
            {
                return _FeMaleBorderBrush;
            }
            set
            {
                _FeMaleBorderBrush = value;
                OnPropertyChanged("FeMaleBorderBrush");
            }
        }

        /// <summary>
        /// Collapsed at start. It is made visible after a successful non-family save, together with
        /// hiding the save button.
        /// </summary>
        public Visibility NextButtonVisibility
        {
            get
            {
                return _NextButtonVisibility;
            }
            set
            {
                _NextButtonVisibility = value;
                OnPropertyChanged("NextButtonVisibility");
            }
        }

        public Visibility SaveButtonVisibility
        {
            get
            {
                return _SaveButtonVisibility;
            }
            set
            {
                _SaveButtonVisibility = value;
                OnPropertyChanged("SaveButtonVisibility");
            }
        }

        /// <summary>
        /// Visible in new-member mode and collapsed in edit mode. Nothing else in this class
        /// changes it.
        /// </summary>
        public Visibility MemberSectionVisibility
        {
            get
            {
                return _MemberSectionVisibility;
            }
            set
            {
                _MemberSectionVisibility = value;
                OnPropertyChanged("MemberSectionVisibility");
            }
        }

        public string txtMemberName
        {
            get
            {
                return _txtMemberName;
            }
            set
            {
                _txtMemberName = value;
                OnPropertyChanged("txtMemberName");
            }
        }

        /// <summary>
        /// Sets up the form for either creating (newmember true) or editing. bEIDInfo and memid
        /// each start an asynchronous lookup. For example, new NewMemberViewModel(false, memid: 42)
        /// shows the search box and disables every field, and when the background lookup returns
        /// member 42, MemberFound fills and enables the fields. If both a card and an id are given,
        /// both lookups run and whichever completes last writes the shared fields.
        /// </summary>
        public NewMemberViewModel(bool newmember, bool familymember = false,int? parentmember = null, BEIDCard bEIDInfo = null, int? memid = null)
        {
            BirthDay = DateTime.Now;
            // Publishes the mode to the shared Views.MemberChoice state, which other screens can
            // read.
            Views.MemberChoice.GlobalValues.IsNewMember = newmember;
            _familymember = familymember;
            _parentmember = parentmember;
            BirthDay = DateTime.Now.AddYears(-20);
            IsNewMember = newmember;
            MemberId = string.Empty;
            TxtFirstName = string.Empty;
            TxtLastName = string.Empty;
            // The "BE" prefix is pre-filled. btnSave clears it when nothing else has been typed,
            // so an untouched field counts as empty.
            txtAccountNbr = "BE";
            txtCity = string.Empty;
            txtZip_Code = string.Empty;
            txtEmail = string.Empty;
            txtLandline = string.Empty;
            txtPhone_Number = string.Empty;
            txtStreet = string.Empty;
            IsFeMale = false;
            IsMale = false;
            // This final assignment overrides the two earlier ones, so the date picker opens empty
            // and btnSave will reject a save until a date is entered.
            BirthDay = null;
            if (newmember)
            {
                cmbSearchMemberViibility = Visibility.Collapsed;
                MemberSectionVisibility = Visibility.Visible;
                SaveButtonVisibility = Visibility.Visible;
                MemberIdVisibility = Visibility.Collapsed;
            }
            else
            {
                // Edit mode: the form stays locked until a member is found. MemberFound enables
                // all fields on a match and disables them again on no match.
                cmbSearchMemberViibility = Visibility.Visible;
                MemberSectionVisibility = Visibility.Collapsed;
                SaveButtonVisibility = Visibility.Collapsed;
                MemberIdVisibility = Visibility.Visible;
                IstxtAccountNbrEnabled = false;
                IsFemaleCheckEnabled = false;
                IsMaleCheckEnabled = false;
                IstxtFirstNameEnabled = false;
                IstxtLastNameEnabled = false;
                IstxtCityEnabled = false;
                txtEmailBorderBrush = Brushes.Red;
                IstxtLandlineEnabled = false;
                IstxtPhone_NumberEnabled = false;
                IstxtStreetEnabled = false;
                IstxtZip_CodeEnabled = false;
                IsdtpBirthDayEnabled = false;
                IscmbCountryEnabled = false;
                
            }
            // Starts the card lookup. lblEidContent is set right away from the card data, while
            // the form fields arrive later from the background completion.
            if (bEIDInfo != null)
            {
                ReadCard(bEIDInfo);
                lblEidContent = bEIDInfo.Firstname;
            }
            if (memid != null)
            {
                Findmember((int)memid);
            }
        }

        /// <summary>
        /// Outside family mode the shared current member is cleared on the way back. In family mode
        /// it is kept, because it is the main member the family is attached to.
        /// </summary>
        private void btnBack_Click()
        {
            try
            {
                if (!_familymember)
                {
                    Views.MemberChoice.GlobalValues.CurrentMember = null;
                }
                currentmember = null;
                CurrentMainViewModel.NavigationService.GoBack();
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(btnBack_Click));
            }
        }

        /// <summary>
        /// Callback for the "member with this e-mail exists" prompt raised by btnSave. It
        /// unsubscribes itself first so each prompt answer is handled once. "True" loads the
        /// existing member by e-mail and switches to edit mode; any other answer empties the e-mail
        /// field so the clash is not hit again on the next save.
        /// </summary>
        private void NewMemberLoading(string prompt)
        {
            try
            {
                MyDialogViewModel.LastPromptvalue -= NewMemberLoading;
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (prompt == "True")
                    {
                        IsNewMember = false;
                        MemberFound(TorveNoUtility.GetMember(txtEmail));
                    }
                    else
                    {
                        txtEmail = "";
                    }
                });

            }
            catch (Exception ex)
            {
                HandleGeneralError(ex,nameof(NewMemberLoading));
            }
        }

        /// <summary>
        /// The guard only covers the synchronous start of Findmember, because the lookup itself
        /// completes later on the worker. An exception thrown while starting it shows the
        /// cannot-connect prompt.
        /// </summary>
        private void ReadCard(BEIDCard info)
        {
            try
            {
                if (!cardreading)
                {
                    cardreading = true;
                    Findmember(info);
                    cardreading = false;
                }
            }
            catch
            {
                MyDialogViewModel.Prompt(Translate.TranslateCodeBehind("TorvenoCannotConnectError", GlobalValues.GlobalLanguage), Translate.TranslateCodeBehind("Error", GlobalValues.GlobalLanguage), "", InputType.Ok);
            }
        }
        /// <summary>
        /// Looks the card holder up on a BackgroundWorker and applies the result when
        /// RunWorkerCompleted fires. When the worker was started on the UI thread, that event is
        /// raised on the UI thread. If GetMember throws inside DoWork, the exception goes to the
        /// event arguments and mem stays null, so the card is treated as an unknown person.
        /// </summary>
        private void Findmember(BEIDCard info)
        {
            try
            {
                var Background = new BackgroundWorker();
                Member mem = null;
                Background.DoWork += (c, d) =>
                {
                    mem = TorveNoUtility.GetMember(info);
                };
                Background.RunWorkerCompleted += (c, d) =>
                {
                    // Mode switching based on the lookup result. A new form that finds a stored
                    // member becomes an edit form and shows the search box. An edit form that
                    // finds nobody becomes a new form, with the search box hidden and every field
                    // enabled. In the other two combinations the mode already matches.
                    if (IsNewMember && mem != null)
                    {
                        IsNewMember = false;
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            cmbSearchMemberViibility = Visibility.Visible;
                        });
                    }
                    else if (!IsNewMember && mem == null)
                    {
                        IsNewMember = true;
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            cmbSearchMemberViibility = Visibility.Collapsed;
                            IstxtAccountNbrEnabled = true;
                            IsFemaleCheckEnabled = true;
                            IsMaleCheckEnabled = true;
                            IstxtFirstNameEnabled = true;
                            IstxtLastNameEnabled = true;
                            IstxtCityEnabled = true;
                            IstxtEmailEnabled = true;
                            IstxtLandlineEnabled = true;
                            IstxtPhone_NumberEnabled = true;
                            IstxtStreetEnabled = true;
                            IstxtZip_CodeEnabled = true;
                            IsdtpBirthDayEnabled = true;
                            IscmbCountryEnabled = true;
                        });
                    }
                    // On a match, MemberFound first loads the stored record, including e-mail,
                    // phones and IBAN. The card's name, address, gender and birth date then
                    // overwrite those fields, so the card wins for identity data and the record
                    // wins for contact data.
                    if (mem != null)
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            MemberFound(mem);
                            nationalityid = info.NationalNr;
                            System.Windows.Media.Imaging.BitmapImage testImage = LoadImage(info.Picture);
                            eidpicture = Save(testImage, @"C:\temp\mypic.jpg");
                            eidpicture = info.Picture;
                            MemberId = mem.MemberId.ToString();
                            MemberIdVisibility = Visibility.Visible;
                            TxtFirstName = info.Firstname;
                            TxtLastName = info.Surname;
                            txtCity = info.Municipality;
                            txtStreet = info.StreetAndNumber;
                            txtZip_Code = info.Zip;
                            IsMale = info.Gender == Gender.Male;
                            // Any card gender other than Male sets the female flag. IsMale is
                            // assigned first: for Male, IsMale true sets the index to 0, and
                            // IsFeMale false then leaves it at 0.
                            IsFeMale = info.Gender != Gender.Male;
                            BirthDay = info.DateOfBirth;
                        });
                    }
                    else
                    {
                        // No stored member: the form takes the card's identity data and blanks the
                        // contact and bank fields, since the card supplies none. This also clears
                        // the constructor's "BE" account prefix.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            nationalityid = info.NationalNr;
                            eidpicture = info.Picture;
                            TxtFirstName = info.Firstname;
                            TxtLastName = info.Surname;
                            txtCity = info.Municipality;
                            txtStreet = info.StreetAndNumber;
                            txtZip_Code = info.Zip;
                            IsMale = info.Gender == Gender.Male;
                            IsFeMale = info.Gender != Gender.Male;
                            BirthDay = info.DateOfBirth;
                            txtAccountNbr = string.Empty;
                            txtLandline = string.Empty;
                            txtPhone_Number = string.Empty;
                            txtEmail = string.Empty;
                        });
                    }
                };
                Background.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex,nameof(Findmember));
            }
        }

        /// <summary>
        /// Encodes the bitmap as JPEG into the file at filePath, reads the file back into a byte
        /// array and deletes it. Any failure returns null, including a null image, because
        /// BitmapFrame.Create throws on null.
        /// </summary>
        private byte[] Save(BitmapImage image, string filePath)
        {
            try
            {
                BitmapEncoder encoder = new JpegBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(image));
                using (var filestream = new FileStream(filePath, FileMode.Create))
                    encoder.Save(filestream);
                var file = new FileInfo(filePath);
                byte[] buffer = new byte[file.Length];
                using (var stream = file.OpenRead())
                {
                    stream.Read(buffer, 0, buffer.Length);
                }
                file.Delete();
                return buffer;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Returns null for null or empty data, or when decoding fails. CacheOption.OnLoad makes
        /// EndInit decode the whole stream at once, which is why disposing the MemoryStream right
        /// after is fine. Freeze makes the bitmap immutable, so it can be used from other threads.
        /// </summary>
        private BitmapImage LoadImage(byte[] imageData)
        {
            try
            {
                if (imageData == null || imageData.Length == 0) return null;
                var image = new BitmapImage();
                using (var mem = new MemoryStream(imageData))
                {
                    mem.Position = 0;
                    image.BeginInit();
                    image.CreateOptions = BitmapCreateOptions.PreservePixelFormat;
                    image.CacheOption = BitmapCacheOption.OnLoad;
                    image.UriSource = null;
                    image.StreamSource = mem;
                    image.EndInit();
                }
                image.Freeze();
                return image;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Looks up a member by number in the background. Unlike the card overload, it never
        /// changes IsNewMember or the search-box visibility, and a null result leaves the form
        /// exactly as it was.
        /// </summary>
        private void Findmember(int id)
        {
            try
            {
                var Background = new BackgroundWorker();
                Member mem = null;
                Background.DoWork += (c, d) =>
                {
                    mem = TorveNoUtility.GetMember(id);
                };
                Background.RunWorkerCompleted += (c, d) =>
                {
                    // The completion only calls MemberFound on a hit. When started from the UI
                    // thread, it runs on that thread, so it can set bound properties directly.
                    if (mem != null)
                    {
                        MemberFound(mem);
                    }
                };
                Background.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex,nameof(Findmember));
            }
        }

        /// <summary>
        /// Loads a member into the form and, outside family mode, makes it the current member. A
        /// null member, or a family member equal to the main member, instead clears and locks all
        /// fields. The second case also tells the user the person cannot be their own family member.
        /// </summary>
        public void MemberFound(Member member)
        {
            try
            {
                // For example, in family mode with main member 100: loading member 101 is
                // accepted, while loading member 100 falls to the else branch and is refused.
                // Outside family mode, any non-null member is accepted.
                if (member != null && !(_familymember && member.MemberId == Views.MemberChoice.GlobalValues.CurrentMember?.MemberId))
                {
                    currentmember = member;
                    nationalityid = member.NationalId;
                    // In family mode the shared current member stays the main member, which the
                    // family checks above compare against.
                    if (!_familymember)
                        Views.MemberChoice.GlobalValues.CurrentMember = member;
                    // Putting the id into the search text keeps btnSave's pending-search check
                    // from treating it as a new number. TryParse yields currentmember.MemberId, so
                    // the save proceeds instead of looking the member up again.
                    cmbSearchMemberText = member.MemberId.ToString();
                    IstxtAccountNbrEnabled = true;
                    IsFemaleCheckEnabled = true;
                    IsMaleCheckEnabled = true;
                    IstxtFirstNameEnabled = true;
                    IstxtLastNameEnabled = true;
                    IstxtCityEnabled = true;
                    IstxtEmailEnabled = true;
                    IstxtLandlineEnabled = true;
                    IstxtPhone_NumberEnabled = true;
                    IstxtStreetEnabled = true;
                    IstxtZip_CodeEnabled = true;
                    IsdtpBirthDayEnabled = true;
                    IscmbCountryEnabled = true;
                    MemberId = member.MemberId.ToString();
                    MemberIdVisibility = Visibility.Visible;
                    TxtFirstName = member.Firstname;
                    TxtLastName = member.Name;

                    txtAccountNbr = member.IBAN;
                    txtCity = member.City;
                    txtZip_Code = member.Zip;
                    txtEmail = member.EmailAddress;
                    txtLandline = member.TelephoneNumber;
                    txtPhone_Number = member.MobileNumber;
                    txtStreet = member.AddressLine;
                    // IsFeMale is assigned before IsMale so that SelectedGenderIndex ends on the
                    // true flag. For a male member, IsFeMale false leaves the index unchanged and
                    // IsMale true sets it to 0. For a female member, IsFeMale true sets it to 1.
                    IsFeMale = !member.Male;
                    IsMale = member.Male;
                    txtMemberName = member.FullName;
                    BirthDay = member.BirthDate;
                }
                else
                {
                    // A null member reaches this branch silently. Only the family self-match gets
                    // a prompt, built from both members' full names.
                    if (_familymember && member != null && member.MemberId == Views.MemberChoice.GlobalValues.CurrentMember?.MemberId)
                    {
                        MyDialogViewModel.Prompt("Cannot add " + member.FullName + " as family to " + Views.MemberChoice.GlobalValues.CurrentMember.FullName, "", "", InputType.Ok);
                    }
                    // All fields are locked and cleared, but currentmember and the shared current
                    // member keep their previous values.
                    IstxtAccountNbrEnabled = false;
                    IsFemaleCheckEnabled = false;
                    IsMaleCheckEnabled = false;
                    IstxtFirstNameEnabled = false;
                    IstxtLastNameEnabled = false;
                    IstxtCityEnabled = false;
                    IstxtEmailEnabled = false;
                    IstxtLandlineEnabled = false;
                    IstxtPhone_NumberEnabled = false;
                    IstxtStreetEnabled = false;
                    IstxtZip_CodeEnabled = false;
                    IsdtpBirthDayEnabled = false;
                    IscmbCountryEnabled = false;
                    MemberId = string.Empty;
                    MemberIdVisibility = Visibility.Collapsed;
                    TxtFirstName = string.Empty;
                    TxtLastName = string.Empty;

                    txtAccountNbr = string.Empty;
                    txtCity = string.Empty;
                    txtZip_Code = string.Empty;
                    txtEmail = string.Empty;
                    txtLandline = string.Empty;
                    txtPhone_Number = string.Empty;
                    txtStreet = string.Empty;
                    IsFeMale = false;
                    IsMale = false;
                    BirthDay = null;
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex,nameof(MemberFound));
            }
        }

        /// <summary>
        /// Runs the save in a fixed order, and any early return persists nothing: normalise the
        /// account prefix, resolve an e-mail owned by another member, require a country, act on a
        /// changed search number, enforce the family address, validate fields, then update or
        /// create. Navigation after the try happens only outside family mode and only when
        /// currentmember is set.
        /// </summary>
        private void btnSave()
        {
            try
            {
                
                // Example: a user who never touched the account field still has "BE". It becomes
                // "" here, so the field is validated and saved as empty rather than as the bare
                // prefix.
                if (txtAccountNbr == "BE")
                {
                    txtAccountNbr = "";
                }
                if (Utilities.Validate.IsValidEmail(txtEmail))
                {
                    // The lookup is skipped when the e-mail is unchanged from the loaded member,
                    // so a member never clashes with their own address.
                    if (txtEmail != currentmember?.EmailAddress)
                    {
                        Member emailmember = TorveNoUtility.GetMember(txtEmail);
                        // The address belongs to a different member. A new form asks whether to
                        // load that member, subscribing NewMemberLoading before the prompt so the
                        // answer reaches it. An edit form switches straight to that member. Either
                        // way this save stops, and the user saves again afterwards.
                        if (emailmember != null && !(emailmember.MemberId == currentmember?.MemberId))
                        {
                            if (IsNewMember)
                            {
                                MyDialogViewModel.LastPromptvalue += NewMemberLoading;
                                MyDialogViewModel.Prompt(Translate.TranslateCodeBehind("MemberWithEmailFound", GlobalValues.GlobalLanguage), Translate.TranslateCodeBehind("MemberWithEmailFoundHeader", GlobalValues.GlobalLanguage), "", InputType.OkNok);
                            }
                            else
                            {
                                MemberFound(emailmember);
                            }
                            return;
                        }
                    }
                }


                if (string.IsNullOrEmpty(GetCurrentlySelectedCountryISOCode()))
                {
                    MyDialogViewModel.Prompt(Translate.TranslateCodeBehind("NoCountrySelected", GlobalValues.GlobalLanguage) ?? "", "", "", InputType.Ok);
                    return;
                }
                else
                {
                    // A number in the search box that differs from the loaded member means the
                    // user searched but has not loaded the result yet. Example: currentmember is
                    // 12 and the box holds "15": Findmember(15) starts and the method returns, and
                    // the next press saves member 15. Text that does not parse skips this check.
                    if (int.TryParse(cmbSearchMemberText, out var id))
                    {
                        if (currentmember == null || currentmember.MemberId != id)
                        {
                            try
                            {
                                Findmember(id);
                            }
                            catch
                            {
                                MyDialogViewModel.Prompt(Translate.TranslateCodeBehind("TorvenoCannotConnectError", GlobalValues.GlobalLanguage), Translate.TranslateCodeBehind("Error", GlobalValues.GlobalLanguage), "", InputType.Ok);
                            }
                            return;
                        }
                    }
                }

                // Family members must live at the main member's address. Street, city and zip are
                // compared with string !=, which is an exact ordinal match, so differences in case
                // or spacing also fail. The prompt shows the required address.
                if (_familymember && Views.MemberChoice.GlobalValues.CurrentMember != null)
                {
                    if (txtStreet != Views.MemberChoice.GlobalValues.CurrentMember.AddressLine || txtCity != Views.MemberChoice.GlobalValues.CurrentMember.City || txtZip_Code != Views.MemberChoice.GlobalValues.CurrentMember.Zip)
                    {
                        string tekst = Translate.TranslateCodeBehind("NeedSameAddress", GlobalValues.GlobalLanguage);
                        MyDialogViewModel.Prompt(tekst + " " + Views.MemberChoice.GlobalValues.CurrentMember.AddressLine + " " + Views.MemberChoice.GlobalValues.CurrentMember.Zip + " " + Views.MemberChoice.GlobalValues.CurrentMember.City + ".", "AddresLine", "", InputType.Ok);
                        return;
                    }
                }
                // A single combined check: if anything fails, the block below paints each failing
                // field red and returns when at least one was marked. The landline is optional,
                // while the mobile, e-mail, address, names, bank account, birth date and a gender
                // are required.
                if (!Utilities.Validate.ValidateBankAccount(txtAccountNbr) || ((!IsFeMale && !IsMale) || (string.IsNullOrWhiteSpace(TxtFirstName) || string.IsNullOrWhiteSpace(TxtLastName) || string.IsNullOrWhiteSpace(txtCity) || string.IsNullOrWhiteSpace(txtEmail) || !Utilities.Validate.IsValidEmail(txtEmail) || (!string.IsNullOrWhiteSpace(txtLandline) && !Utilities.Validate.IsPhoneNumber(txtLandline)) || (string.IsNullOrWhiteSpace(txtPhone_Number) || !Utilities.Validate.IsPhoneNumber(txtPhone_Number) || string.IsNullOrWhiteSpace(txtStreet) || string.IsNullOrWhiteSpace(txtZip_Code) || !Utilities.Validate.IsValidBirthDate(BirthDay)))))
                {
                    bool _error = false;
                    if (string.IsNullOrWhiteSpace(TxtFirstName))
                    {
                        TxtFirstNameBorderBrush = Brushes.Red;
                        _error = true;
                    }

                    if (string.IsNullOrWhiteSpace(TxtLastName))
                    {
                        TxtLastBorderBrush = Brushes.Red;
                        _error = true;
                    }

                    if (!Utilities.Validate.IsValidAddress(txtStreet))
                    {
                        txtStreetBorderBrush = Brushes.Red;
                        _error = true;
                    }

                    if (!Utilities.Validate.IsValidZIP(txtZip_Code))
                    {
                        txtZip_CodeBorderBrush = Brushes.Red;
                        _error = true;
                    }

                    if (!Utilities.Validate.IsValidCity(txtCity))
                    {
                        txtCityBorderBrush = Brushes.Red;
                        _error = true;
                    }

                    if (!Utilities.Validate.IsPhoneNumber(txtPhone_Number))
                    {
                        txtPhone_NumberBorderBrush = Brushes.Red;
                        _error = true;
                    }

                    // An empty landline is allowed. Only a non-empty value that fails
                    // IsPhoneNumber is marked.
                    if (!Utilities.Validate.IsPhoneNumber(txtLandline) && !string.IsNullOrEmpty(txtLandline))
                    {
                        txtLandlineBorderBrush = Brushes.Red;
                        _error = true;
                    }

                    if (!Utilities.Validate.IsValidEmail(txtEmail))
                    {
                        txtEmailBorderBrush = Brushes.Red;
                        _error = true;
                    }

                    if (!Utilities.Validate.ValidateBankAccount(txtAccountNbr))
                    {
                        txtAccountNbrBorderBrush = Brushes.Red;
                        _error = true;
                    }

                    if (!Utilities.Validate.IsValidBirthDate(BirthDay))
                    {
                        BirthDayBorderBrush = Brushes.Red;
                        _error = true;
                    }

                    // With neither gender chosen, both gender controls are marked, since no single
                    // one is at fault.
                    if (!IsFeMale && !IsMale)
                    {
                        FeMaleBorderBrush = Brushes.Red;
                        MaleBorderBrush = Brushes.Red;
                        _error = true;
                    }

                    if (_error)
                    {
                        return;
                    }
                }
                else
                {

                    // Only IsMale changes the value. Every other state leaves gender at the enum's
                    // default value.
                    GenderType gender = default;
                    if (IsMale) gender = GenderType.Male;
                    System.Drawing.Image image =null;
                    // A picture is passed only when an eID photo was read in this form. Otherwise
                    // image stays null.
                    if (eidpicture!= null)
                    {
                        image = ClubUtilities.ByteArrayToImage(eidpicture);
                    }
                    // Editing an existing member: the twenty Info fields are copied into an array
                    // so Update rewrites them with their current values.
                    if (!IsNewMember)
                    {
                        string[] infoValue = new string[20];
                        infoValue[0] = currentmember.Info1;
                        infoValue[1] = currentmember.Info2;
                        infoValue[2] = currentmember.Info3;
                        infoValue[3] = currentmember.Info4;
                        infoValue[4] = currentmember.Info5;
                        infoValue[5] = currentmember.Info6;
                        infoValue[6] = currentmember.Info7;
                        infoValue[7] = currentmember.Info8;
                        infoValue[8] = currentmember.Info9;
                        infoValue[9] = currentmember.Info10;
                        infoValue[10] = currentmember.Info11;
                        infoValue[11] = currentmember.Info12;
                        infoValue[12] = currentmember.Info13;
                        infoValue[13] = currentmember.Info14;
                        infoValue[14] = currentmember.Info15;
                        infoValue[15] = currentmember.Info16;
                        infoValue[16] = currentmember.Info17;
                        infoValue[17] = currentmember.Info18;
                        infoValue[18] = currentmember.Info19;
                        infoValue[19] = currentmember.Info20;
                        // Left-blank phone fields keep the stored numbers. The parent is
                        // _parentmember when given, and otherwise the member's existing
                        // ParentMemberId. Creation data, visit count, status, barcode and
                        // newsletter flag are passed through from the loaded record.
                        currentmember.Update(TxtLastName,
                            TxtFirstName,
                            txtStreet,
                            txtCity,
                            txtZip_Code,
                            BirthDay.Value,
                            (string.IsNullOrWhiteSpace(txtLandline) ? currentmember.TelephoneNumber : txtLandline),
                            (string.IsNullOrWhiteSpace(txtPhone_Number) ? currentmember.MobileNumber : txtPhone_Number),
                            txtEmail,
                            currentmember.Note,
                            gender,
                            currentmember.Barcode,
                            GlobalValues.CreatedBy,
                            currentmember.CreatedOn,
                            currentmember.CountVisits,
                            infoValue,
                            currentmember.StatusId,
                            GlobalValues.GlobalLanguage.ToString(),
                            nationalityid,
                            GlobalValues.currentOwner,
                            currentmember.NewsLetter,
                            _parentmember ?? currentmember.ParentMemberId,
                            currentmember.CreatedBy,
                            GetCurrentlySelectedCountryISOCode()
                        );
                        // SEPA details are updated only when the IBAN changed and OpenIbanSharp
                        // parses it as valid with a "bic" entry. The fourth argument is true when
                        // the member already had an IBAN.
                        if (!string.IsNullOrEmpty(txtAccountNbr))
                        {
                            OpenIbanSharp.Models.BankResponse result = Validate.ParseIBAN(txtAccountNbr);
                            if (txtAccountNbr != currentmember.IBAN && result.IsValid && result.BankData.TryGetValue("bic", out var bic))
                            {
                                currentmember.UpdateSepa(currentmember.MemberId.ToString(), txtAccountNbr, bic, !string.IsNullOrWhiteSpace(currentmember.IBAN), DateTime.Now, true, GlobalValues.CreatedBy);

                            }
                        }
                    }
                    // Family mode either creates the person under _parentmember or re-parents the
                    // loaded member. A family member without a national id triggers a message: for
                    // a new record a block message is added to the shared list, and for an
                    // existing record the member is marked blocked.
                    if (_familymember)
                    {
                        if (IsNewMember)
                        {
                            currentmember = TorveNoUtility.CreateFamilyMember(
                                    firstname: TxtFirstName,
                                    lastname: TxtLastName,
                                    streetaddress: txtStreet,
                                    zip: txtZip_Code,
                                    city: txtCity,
                                    birthdate: BirthDay.Value,
                                    landline: txtLandline,
                                    mobile: txtPhone_Number,
                                    email: txtEmail,
                                    country: "",
                                    language: GlobalValues.GlobalLanguage,
                                    gendertype: gender,
                                    createdby: GlobalValues.CreatedBy,
                                    ownerid: GlobalValues.currentOwner,
                                    accountnbr: txtAccountNbr,
                                    nationalid: nationalityid,
                                    countryisocode: GetCurrentlySelectedCountryISOCode(),
                                    parentid: (int)_parentmember,
                                    Picture: image);
                            if (string.IsNullOrWhiteSpace(currentmember.NationalId))
                            {
                                MessageBox.Show(Translate.TranslateCodeBehind("FamilyMemeberNeedsEIDCard", GlobalValues.GlobalLanguage), Translate.TranslateCodeBehind("NoEIDcard", GlobalValues.GlobalLanguage), MessageBoxButton.OK);
                                Views.MemberChoice.GlobalValues.BlockMessage.Add("Identiteitskaart controleren");
                            }

                        }
                        else
                        {
                            // No member loaded in family edit mode. Answering Yes only switches
                            // the form to new-member mode, and the user must save again to create
                            // the record.
                            if (currentmember == null)
                            {
                                if (MessageBox.Show(Translate.TranslateCodeBehind("NoMembersSelected", GlobalValues.GlobalLanguage), Translate.TranslateCodeBehind("MemberNotFound", GlobalValues.GlobalLanguage), MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                                {
                                    IsNewMember = true;
                                }
                                return;
                            }
                            else
                            {
                                currentmember.ParentMemberId =(int) _parentmember;
                                currentmember.Update(GlobalValues.CreatedBy);
                                if (string.IsNullOrWhiteSpace(currentmember.NationalId))
                                {
                                    MessageBox.Show(Translate.TranslateCodeBehind("FamilyMemeberNeedsEIDCard", GlobalValues.GlobalLanguage), Translate.TranslateCodeBehind("NoEIDcard", GlobalValues.GlobalLanguage), MessageBoxButton.OK);
                                    currentmember.UpdateBlocked(true, "Identiteitskaart controleren.", GlobalValues.CreatedBy);
                                }
                            }
                        }
                        // Adds the person to the shared family list only if no entry with the same
                        // MemberId is present, so saving twice does not duplicate them.
                        if (!Views.MemberChoice.GlobalValues.FamilyMembers.Select(t => t.MemberId).Contains(currentmember.MemberId))
                        {
                            Views.MemberChoice.GlobalValues.FamilyMembers.Add(currentmember);
                        }
                        // The note line carries a timestamp to the minute, so the Contains check
                        // only blocks repeats within the same minute. For example, two saves at
                        // 14:05 add one line, and a further save at 14:06 adds another.
                        if (GlobalValues.AddNote && !currentmember.Note.Contains($"{DateTime.Now:dd/MM/yyyy HH:mm} Gezinsabo met tc {_parentmember}"))
                        {
                            currentmember.Note = currentmember.Note + (string.IsNullOrWhiteSpace(currentmember.Note) ? "" : Environment.NewLine) + $"{DateTime.Now:dd/MM/yyyy HH:mm} Gezinsabo met tc {_parentmember}";
                            currentmember.Update(GlobalValues.CreatedBy);
                        }
                    }
                    else if (IsNewMember)
                    {

                        if (currentmember != null || currentmember?.Firstname != TxtFirstName)
                        {


                            currentmember = TorveNoUtility.CreateMember(
                                    firstname: TxtFirstName,
                                    lastname: TxtLastName,
                                    streetaddress: txtStreet,
                                    zip: txtZip_Code,
                                    city: txtCity,
                                    birthdate: BirthDay.Value,
                                    landline: txtLandline,
                                    mobile: txtPhone_Number,
                                    email: txtEmail,
                                    country: "",
                                    language: GlobalValues.GlobalLanguage,
                                    gendertype: gender,
                                    createdby: GlobalValues.CreatedBy,
                                    ownerid: GlobalValues.currentOwner,
                                    accountnbr: txtAccountNbr,
                                    nationalid: nationalityid,
                                    countryisocode: GetCurrentlySelectedCountryISOCode(),
                                    Picture: image);
                        }
                        // A successful create publishes the new member as the shared current
                        // member and shows the assigned number.
                        if (currentmember != null)
                        {
                            Views.MemberChoice.GlobalValues.CurrentMember = currentmember;
                            MemberId = currentmember.MemberId.ToString();
                            MemberIdVisibility = Visibility.Visible;
                        }

                    }
                    else
                    {
                        if (!_familymember)
                            Views.MemberChoice.GlobalValues.CurrentMember = currentmember;
                     
                    }
                }
            }
            catch
            {
                // Any exception during lookup, validation or persistence ends up here. The
                // connection error is shown and the method returns before the navigation below.
                MessageBox.Show(Translate.TranslateCodeBehind("ConnectionError",GlobalValues.GlobalLanguage), "", MessageBoxButton.OK);
                return;
            }
            // After a non-family save, a new member goes on to the subscription page and an
            // existing one to the choice page. IsNewMember is set to false so that a further save
            // updates the record just created. In family mode the page stays put.
            if(currentmember != null)
            {
                if (!_familymember)
                {
                    Views.MemberChoice.GlobalValues.CurrentMember = currentmember;
                    if (IsNewMember)
                    {
                        CurrentMainViewModel.NavigationService.Navigate(new Views.NewSubscription());
                        NextButtonVisibility = Visibility.Visible;
                        SaveButtonVisibility = Visibility.Collapsed;
                        IsNewMember = false;
                    }
                    else
                    {
                        CurrentMainViewModel.NavigationService.Navigate(new Views.Choice());
                        NextButtonVisibility = Visibility.Visible;
                        SaveButtonVisibility = Visibility.Collapsed;
                    }
                }
            }
        }
        /// <summary>
        /// The Next button runs the same save. The catch here covers the navigation part of
        /// btnSave, which sits outside btnSave's own try.
        /// </summary>
        private void btnNext_Click()
        {
            try
            {
                btnSave();
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex,nameof(btnNext_Click));
            }
        }

        /// <summary>
        /// Attaches the card handler only once, using eidconnected. In family mode the home button
        /// is relabelled, and btnHome_Click then only clears Loading instead of offering to close.
        /// </summary>
        public void Page_Loaded()
        {
            try
            {
                if (!eidconnected)
                {
                    GlobalValues.bEIDConnector.CardInsert += Readers_CardInsert;
                    eidconnected = true;
                }

                if (_familymember)
                {
                    btnHomeContent = "EXIT";
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex,nameof(Page_Loaded));
            }
        }

        /// <summary>
        /// Card events are marshalled onto the UI thread before the card is read. Only EidCard
        /// instances are handled, and the using block disposes the card once BEIDCard has captured
        /// its data, so ReadCard works from memory. Exceptions thrown inside Invoke propagate to
        /// the catch, which shows a prompt on the UI thread.
        /// </summary>
        private void Readers_CardInsert(object sender, Egelke.Eid.Client.CardEventArgs e)
        {
            try
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (e.Card is EidCard eidCard)
                    {
                        using (eidCard)
                        {
                            eidCard.Open();
                            var info = new BEIDCard(eidCard);
                            lblEidContent = info.Firstname;
                            ReadCard(info);
                        }
                    }
                });
            }
            catch(Exception ex)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    MyDialogViewModel.Prompt("Error getting data from eid card.", "Reading eid", "Reading eid", InputType.Ok);
                });
            }
        }
        /// <summary>
        /// Detaches the card handler attached by Page_Loaded, so a page that is no longer shown
        /// does not react to inserted cards.
        /// </summary>
        public void Page_Unloaded()
        {
            try
            {

                if (eidconnected)
                {
                    GlobalValues.bEIDConnector.CardInsert -= Readers_CardInsert;
                    eidconnected = false;

                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex,nameof(Page_Unloaded));
            }
        }

        private void btnBEID_Click()
        {
        }
        /// <summary>
        /// Callback for the close prompt. It unsubscribes itself, and the answer "False" cancels.
        /// Outside family mode it clears and drops the shared MemberChoice state, then walks the
        /// navigation journal back to its first page and removes every remaining back entry until
        /// RemoveBackEntry returns null. It returns early, still subscribed, when there is no
        /// CurrentMainViewModel.
        /// </summary>
        private void ExitForm(string returnvalue = null)
        {
            try
            {
                if (CurrentMainViewModel == null)
                {
                    return;
                }
                else
                {
                    MyDialogViewModel.LastPromptvalue -= ExitForm;
                    if (returnvalue == "False")
                        return;
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        if (!_familymember)
                        {
                            Views.MemberChoice.GlobalValues.Clear();
                            Views.MemberChoice.GlobalValues = null;
                        }
                        if (CurrentMainViewModel.NavigationService.CanGoBack || CurrentMainViewModel.NavigationService.CanGoForward)
                        {
                            while (CurrentMainViewModel.NavigationService.CanGoBack)
                            {
                                CurrentMainViewModel.NavigationService.GoBack();
                            }
                            // Removing back entries.
                            var entry = CurrentMainViewModel.NavigationService.RemoveBackEntry();
                            while (entry != null)
                            {
                                entry = CurrentMainViewModel.NavigationService.RemoveBackEntry();
                            }
                        }
                      
                    });
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex,nameof(ExitForm));
            }
        }

        /// <summary>
        /// Outside family mode it asks for confirmation and lets ExitForm act on the answer.
        /// Removing the handler before adding it keeps exactly one subscription, even when the
        /// button is pressed several times before answering.
        /// </summary>
        private void btnHome_Click()
        {
            try
            {
                if (_familymember)
                {
                    Loading = false;
                }
                else
                {
                    MyDialogViewModel.LastPromptvalue -= ExitForm;
                    MyDialogViewModel.LastPromptvalue += ExitForm;
                    MyDialogViewModel.Prompt(Translate.TranslateCodeBehind("AreYouSureClose", GlobalValues.GlobalLanguage), "", "", InputType.OkNok);

                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex,nameof(btnHome_Click));
            }
        }
        /// <summary>
        /// Returns the selected country's code, or "" when nothing is selected or the separator
        /// entry is chosen. Example: the separator selected gives "", and btnSave then shows the
        /// no-country prompt.
        /// </summary>
        public string GetCurrentlySelectedCountryISOCode()
        {
            try
            {
                CountryModel cntrymodel = SelectedCountry;
                if (cntrymodel != null && cntrymodel.CountryCode != "__SEP__")
                {
                    return cntrymodel.CountryCode;
                }
                else
                {
                    return "";
                }
            }
            catch
            {
                return string.Empty;
            }
        }
        #region ICommand
        /// <summary>
        /// Each command is created on first access and cached in its backing field, so the view
        /// always gets the same instance.
        /// </summary>
        public ICommand BackCommand => _BackCommand ?? (_BackCommand = new CommandHandler((param) => btnBack_Click(), true));

        public ICommand NextCommand => _NextCommand ?? (_NextCommand = new CommandHandler((param) => btnNext_Click(), true));

        public ICommand SaveCommand => _SaveCommand ?? (_SaveCommand = new CommandHandler((param) => btnSave(), true));

        public ICommand btnBEIDCommand => _btnBEIDCommand ?? (_btnBEIDCommand = new CommandHandler((param) => btnBEID_Click(), true));

        public ICommand btnHomeCommand => _btnHomeCommand ?? (_btnHomeCommand = new CommandHandler((param) => btnHome_Click(), true));
        /// <summary>
        /// Unlike Findmember, this search runs synchronously on the calling thread. Text that is
        /// not a number does nothing. A number with no match clears and locks the form through
        /// MemberFound, and a lookup exception shows the cannot-connect prompt.
        /// </summary>
        public ICommand SearchMemberCommand => _SearchMemberCommand ?? (_SearchMemberCommand = new CommandHandler((param) =>
        {
            try
            {
                if (int.TryParse(cmbSearchMemberText, out var id))
                {
                    MemberFound(TorveNoUtility.GetMember(id));
                }
            }
            catch
            {
                MyDialogViewModel.Prompt(Translate.TranslateCodeBehind("TorvenoCannotConnectError", GlobalValues.GlobalLanguage), Translate.TranslateCodeBehind("Error", GlobalValues.GlobalLanguage), "", InputType.Ok);
            }
        }

        , true));


        /// <summary>
        /// The backing fields for the lazily created commands above. They are null until the
        /// matching property is first read.
        /// </summary>
        private ICommand _BackCommand;

        private ICommand _NextCommand;

        private ICommand _SaveCommand;

        private ICommand _btnBEIDCommand;

        private ICommand _btnHomeCommand;

        private ICommand _SearchMemberCommand;
        #endregion
    }
}
