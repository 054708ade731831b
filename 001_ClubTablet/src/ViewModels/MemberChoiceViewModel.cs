/*
 * Backs the start page of the kiosk, where a visitor chooses a language and then a new or existing
 * member flow. An employee can also be picked, and an inserted identity card starts the new member
 * flow directly. The constructor records whether this is a family-member flow and fills the
 * employee list when a setting allows it. Page_Loaded attaches to the shared card reader, shows
 * the family label, jumps once to an existing family member when an id was given, and reapplies
 * the current language. Page_Unloaded detaches from the reader. Both member flows navigate to
 * NewMember through the main view model. Outside a family flow they first replace the GlobalValues
 * object held by MemberChoice, so a family flow keeps the parent's data.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using ClubTablet.Base;
using ClubTablet.Customs;
using ClubTablet.Helpers;
using ClubTablet.Properties;
using ClubTablet.Utilities;
using ClubTablet.Views;
using Egelke.Eid.Client;
using AButton = System.Windows.Controls.Button;
using InputType = ClubTablet.Helpers.InputType;

namespace ClubTablet.ViewModels
{
    public class MemberChoiceViewModel : BaseViewModel
    {
        /// <summary>
        /// familymember marks a flow for adding someone to an existing member. parentmember and
        /// familymemberid are passed on to NewMember or used for the automatic jump. memberChoice
        /// is the page whose labels UpdateLanguage refreshes, and it may be null.
        /// </summary>
        public MemberChoiceViewModel(bool familymember = false, int? parentmember = null, int? familymemberid = null, MemberChoice memberChoice = null)
        {
            lMemberChoice = memberChoice;
            _familymember = familymember;
            _parentmember = parentmember;
            _familymemberid = familymemberid;
            loaded = false;//We do not want the sender of the family member id to run (die moeder).

            // Employees are loaded only when the ShowEmployeeCMB setting is on and this is not a
            // family flow. In a family flow the combo is collapsed even when the setting is on.
            if (Settings.Default.ShowEmployeeCMB && !_familymember)
            {
                foreach (var x in TorveNoUtility.GetEmployee()) Employees.Add(x);
            }
            else
            {
                // No other code here sets this property, and the enum's default value is Visible,
                // so the combo stays visible whenever this branch is skipped.
                CmbEmployeeVisibility = Visibility.Collapsed;
            }
        }

        #region Background Language buttons
        /// <summary>
        /// The language methods set these three flags together so that exactly one is true, and
        /// they set the matching button brushes at the same time.
        /// </summary>
        private bool _IsNLButtonChecked;
        private bool _IsFRButtonChecked;
        private bool _IsENButtonChecked;
        #endregion 

        #region Properties
        /// <summary>
        /// Filled only once, in the constructor. A new collection assigned through the setter
        /// raises a change notification so the combo rebinds.
        /// </summary>
        private ObservableCollection<string> _Employees = new ObservableCollection<string>();

        public ObservableCollection<string> Employees
        {
            get { return _Employees; }
            set
            {
                _Employees = value;
                OnPropertyChanged("Employees");
            }
        }

        /// <summary>
        /// OnEmployeeSelection reads this value only to decide whether to take the selection. The
        /// selected name itself comes from the event arguments.
        /// </summary>
        private string _SelectedEmployee = string.Empty;

        public string SelectedEmployee
        {
            get { return _SelectedEmployee; }
            set
            {
                _SelectedEmployee = value;
                OnPropertyChanged("SelectedEmployee");
            }
        }

        private Visibility _CmbEmployeeVisibility;

        public Visibility CmbEmployeeVisibility
        {
            get { return _CmbEmployeeVisibility; }
            set
            {
                _CmbEmployeeVisibility = value;
                OnPropertyChanged("CmbEmployeeVisibility");
            }
        }
        /// <summary>
        /// Starts at the enum default, Visible; only the family flow sets it, together with the
        /// label text.
        /// </summary>
        private Visibility _FamilyMemberLabelVisibility;

        public Visibility FamilyMemberLabelVisibility
        {
            get { return _FamilyMemberLabelVisibility; }
            set
            {
                _FamilyMemberLabelVisibility = value;
                OnPropertyChanged("FamilyMemberLabelVisibility");
            }
        }

        private string _FamilyMemberLabel = string.Empty;
        /// <summary>
        /// Get the label of family member
        /// </summary>
        public string FamilyMemberLabel
        {
            get { return _FamilyMemberLabel; }
            set
            {
                _FamilyMemberLabel = value;
                OnPropertyChanged("FamilyMemberLabel");
            }
        }


        //Language label [nl,fr,en]
        private string _LanguageLabel = string.Empty;
        public string LanguageLabel
        {
            get { return _LanguageLabel; }
            set
            {
                _LanguageLabel = value;
                OnPropertyChanged("LanguageLabel");
            }
        }

        /// <summary>
        /// Each language button has a background and a foreground brush. The selected button gets
        /// the shared colours swapped, so the active language shows in inverted colours.
        /// </summary>
        private Brush _btnLanguageNLBackground;
        public Brush btnLanguageNLBackground
        {
            get
            {
                return _btnLanguageNLBackground;
            }
            set
            {
                _btnLanguageNLBackground = value;
                OnPropertyChanged("btnLanguageNLBackground");
            }
        }

        private Brush _btnLanguageNLForeground;
        public Brush btnLanguageNLForeground
        {
            get
            {
                return _btnLanguageNLForeground;
            }
            set
            {
                _btnLanguageNLForeground = value;
                OnPropertyChanged("btnLanguageNLForeground");
            }
        }

        private Brush _btnLanguageFRBackground;
        public Brush btnLanguageFRBackground
        {
            get
            {
                return _btnLanguageFRBackground;
            }
            set
            {
                _btnLanguageFRBackground = value;
                OnPropertyChanged("btnLanguageFRBackground");
            }
        }

        private Brush _btnLanguageFRForeground;
        public Brush btnLanguageFRForeground
        {
            get
            {
                return _btnLanguageFRForeground;
            }
            set
            {
                _btnLanguageFRForeground = value;
                OnPropertyChanged("btnLanguageFRForeground");
            }
        }

        private Brush _btnLanguageENBackground;
        public Brush btnLanguageENBackground
        {
            get
            {
                return _btnLanguageENBackground;
            }
            set
            {
                _btnLanguageENBackground = value;
                OnPropertyChanged("btnLanguageENBackground");
            }
        }

        private Brush _btnLanguageENForeground;
        public Brush btnLanguageENForeground
        {
            get
            {
                return _btnLanguageENForeground;
            }
            set
            {
                _btnLanguageENForeground = value;
                OnPropertyChanged("btnLanguageENForeground");
            }
        }

        public bool IsNLButtonChecked
        {
            get => _IsNLButtonChecked;
            set
            {
                _IsNLButtonChecked = value;
                OnPropertyChanged("IsNLButtonChecked");
            }
        }

        public bool IsFRButtonChecked
        {
            get => _IsFRButtonChecked;
            set
            {
                _IsFRButtonChecked = value;
                OnPropertyChanged("IsFRButtonChecked");
            }
        }

        public bool IsENButtonChecked
        {
            get => _IsENButtonChecked;
            set
            {
                _IsENButtonChecked = value;
                OnPropertyChanged("IsENButtonChecked");
            }
        }

        //New Member label [nl,fr,en]
        private string _NewMemberLabel = string.Empty;
        public string NewMemberLabel
        {
            get { return _NewMemberLabel; }
            set
            {
                _NewMemberLabel = value;
                OnPropertyChanged("NewMemberLabel");
            }
        }

        //Existing Member label [nl,fr,en]
        private string _ExistingMemberLabel = string.Empty;
        public string ExistingMemberLabel
        {
            get { return _ExistingMemberLabel; }
            set
            {
                _ExistingMemberLabel = value;
                OnPropertyChanged("ExistingMemberLabel");
            }
        }

        //Error label
        private string _lblError = string.Empty;
        public string lblError
        {
            get { return _lblError; }
            set
            {
                _lblError = value;
                OnPropertyChanged("lblError");
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Event on start new member button
        /// </summary>
        private void btnNew_Member_Click()
        {
            try
            {
                GotoNewMember();

            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "btnNew_Member_Click");
            }
        }
        /// <summary>
        /// Event on start existing member button
        /// </summary>
        private void btnExisting_Member_Click()
        {
            try
            {
                GotoExistingMember();
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "btnExisting_Member_Click");
            }
        }

        /// <summary>
        /// The choice is stored globally in overridecreatedby only when the bound SelectedEmployee
        /// is not blank. Clearing the selection does not reset a value stored earlier.
        /// </summary>
        public void OnEmployeeSelection(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(SelectedEmployee))
                {
                    // Uses the first newly added item of the SelectionChanged event. If no item
                    // was added, the exception is reported and nothing is stored.
                    GlobalValues.overridecreatedby = e.AddedItems[0].ToString();
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "OnEmployeeSelection");
            }
        }

        /// <summary>
        /// Set the default language
        /// </summary>
        public void Page_Loaded()
        {
            try
            {
                // The eidconnected flag keeps the handler attached at most once. Without it, each
                // repeated Loaded would add another subscription and one card would start several
                // navigations.
                if (!eidconnected)
                {
                    GlobalValues.bEIDConnector.CardInsert += Readers_CardInsert;
                    eidconnected = true;
                }

                // In a family flow the label joins the translated "FamilyMemberLabel" text and the
                // full name of the current member from MemberChoice's GlobalValues. When that
                // object is null, the label stays empty but still visible.
                if (_familymember)
                {
                    FamilyMemberLabelVisibility = Visibility.Visible;
                    if (MemberChoice.GlobalValues != null)
                        FamilyMemberLabel = new TranslateConverter().Convert("FamilyMemberLabel", null, null, null) + " " + MemberChoice.GlobalValues.CurrentMember.FullName;
                }


                //Go to existingmemberview is settings is requested
                if (_familymemberid != null && loaded == false)
                {
                    // The loaded flag, false from the constructor, makes this jump happen only on
                    // the first load of this instance. Later loads of the same view model stay on
                    // the choice page.
                    GotoExistingMember(false, _familymemberid);
                }

                // The current global language is reapplied through the same method as a button
                // press, so the checked flags, the brushes and the page labels all agree. Any
                // value other than FR or EN falls back to NL.
                if (GlobalValues.GlobalLanguage == Language.FR)
                {
                    btnLanguageFR_Click();
                }
                else if (GlobalValues.GlobalLanguage == Language.EN)
                {
                    btnLanguageEN_Click();
                }
                else
                {
                    btnLanguageNL_Click();
                }

                // Set last, after the possible jump, so the automatic navigation can happen only
                // on the first pass.
                loaded = true;
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "Page_Loaded");
            }
        }

        /// <summary>
        /// Detaches from the shared reader so card inserts on other pages do not start this page's
        /// new member flow.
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
                HandleGeneralError(ex, "Page_Unloaded");
            }
        }

        /// <summary>
        /// Reader events are marshalled to the UI thread with a synchronous Invoke, because the
        /// handler navigates and creates views.
        /// </summary>
        private void Readers_CardInsert(object sender, CardEventArgs e)
        {
            try
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    // Only identity cards are handled; other card types raised by the reader are
                    // ignored. The using block keeps the card open just for the call that reads it
                    // into a BEIDCard and navigates.
                    if (e.Card is EidCard card)
                        using (card)
                        {
                            card.Open();
                            GotoNewMember(new BEIDCard(card));
                        }
                });
            }
            catch (Exception)
            {
                // Errors from opening or reading the card come out of Invoke and show a dialog
                // here. Errors inside GotoNewMember are reported by its own catch and never reach
                // this handler.
                Application.Current.Dispatcher.Invoke(() =>
            {
                MyDialogViewModel.Prompt("Error getting data from eid card.", "Reading eid", "Reading eid", InputType.Ok, null, false);
            });
            }
        }

        /// <summary>
        /// Go to New Memebr view
        /// When reading eid. add eid to memberauthcontext -> New Member Screen
        /// </summary>
        /// <param name="info"></param>
        private void GotoNewMember(BEIDCard info = null)
        {
            // info is null for a button press and holds the card data after a card insert. Only
            // the card's first names are added to the status text.
            try
            {
                CurrentMainViewModel?.SetInformation("Go to new member. " + info?.FirstNames);

                if (CurrentMainViewModel.NavigationService != null)
                {
                    // In a family flow the existing GlobalValues object is kept, so the parent
                    // member's data stays available and the promo period below is written onto it.
                    if(!_familymember)
                        MemberChoice.GlobalValues = new GlobalValues();

                    int promoterm;
                    // The period is the length of the previous calendar month. In March 2024,
                    // AddMonths(-1).Month is 2, and DaysInMonth(2024, 2) is 29, so the period is
                    // 29 days. In January the month is 12 and the year stays the current one,
                    // which still gives 31 days.
                    promoterm = DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.AddMonths(-1).Month);

                    MemberChoice.GlobalValues.PromoPeriod = new TimeSpan(promoterm, 0, 0, 0);

                    // The first argument is true here and false in GotoExistingMember. The card
                    // data goes in the fourth slot and the member id in the fifth.
                    CurrentMainViewModel.NavigationService.Navigate(new NewMember(true, _familymember, _parentmember, info, null));
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "GotoNewMember");
            }
        }

        /// <summary>
        /// Go to Existing Member view
        /// </summary>
        public void GotoExistingMember(bool fromeid=false , int? memid = null)
        {
            // memid is set only by the automatic family-member jump in Page_Loaded. A button press
            // passes null, and the status text then ends with an empty id. fromeid is not read
            // here.
            try
            {
                CurrentMainViewModel?.SetInformation($"Go to existing member. {memid}");

                if (CurrentMainViewModel.NavigationService != null)
                {
                    // As in GotoNewMember, the shared GlobalValues object is replaced only outside
                    // a family flow.
                    if(!_familymember)
                        MemberChoice.GlobalValues = new GlobalValues();
                    CurrentMainViewModel.NavigationService.Navigate(new NewMember(false, _familymember, _parentmember, null, memid));
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "GotoExistingMember");
            }
        }

        //Methodes for language
        private void btnLanguageNL_Click()
        {
            try
            {
                // The three language methods differ only in which flag is true, which button gets
                // the inverted brushes and which language is stored.
                IsNLButtonChecked = true;
                IsFRButtonChecked = false;
                IsENButtonChecked = false;

                var bc = new BrushConverter();
                // The selected button gets the shared foreground colour as its background and the
                // background colour as its foreground. The other two buttons keep the normal
                // pairing.
                btnLanguageNLBackground = ClubTablet.Utilities.GlobalValues.ForeGround;
                btnLanguageNLForeground = ClubTablet.Utilities.GlobalValues.BackGround;
                btnLanguageFRBackground = ClubTablet.Utilities.GlobalValues.BackGround;
                btnLanguageFRForeground = ClubTablet.Utilities.GlobalValues.ForeGround;
                btnLanguageENBackground = ClubTablet.Utilities.GlobalValues.BackGround;
                btnLanguageENForeground = ClubTablet.Utilities.GlobalValues.ForeGround;

                // The language is stored globally before the labels are refreshed, so the page
                // reads the new value when it updates.
                GlobalValues.GlobalLanguage = Language.NL;

                UpdateLanguage();
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "btnLanguageNL_Click");
            }
        }

        /// <summary>
        /// Same steps as the NL method, with FR selected.
        /// </summary>
        private void btnLanguageFR_Click()
        {
            try
            {
                IsNLButtonChecked = false;
                IsFRButtonChecked = true;
                IsENButtonChecked = false;

                var bc = new BrushConverter();

                btnLanguageNLBackground = ClubTablet.Utilities.GlobalValues.BackGround;
                btnLanguageNLForeground = ClubTablet.Utilities.GlobalValues.ForeGround;
                btnLanguageFRBackground = ClubTablet.Utilities.GlobalValues.ForeGround;
                btnLanguageFRForeground = ClubTablet.Utilities.GlobalValues.BackGround;
                btnLanguageENBackground = ClubTablet.Utilities.GlobalValues.BackGround;
                btnLanguageENForeground = ClubTablet.Utilities.GlobalValues.ForeGround;

                GlobalValues.GlobalLanguage = Language.FR;

                UpdateLanguage();
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "btnLanguageFR_Click");
            }
        }

        /// <summary>
        /// Same steps as the NL method, with EN selected.
        /// </summary>
        private void btnLanguageEN_Click()
        {
            try
            {
                IsNLButtonChecked = false;
                IsFRButtonChecked = false;
                IsENButtonChecked = true;

                var bc = new BrushConverter();
                btnLanguageNLBackground = ClubTablet.Utilities.GlobalValues.BackGround;
                btnLanguageNLForeground = ClubTablet.Utilities.GlobalValues.ForeGround;
                btnLanguageFRBackground = ClubTablet.Utilities.GlobalValues.BackGround;
                btnLanguageFRForeground = ClubTablet.Utilities.GlobalValues.ForeGround;
                btnLanguageENBackground = ClubTablet.Utilities.GlobalValues.ForeGround;
                btnLanguageENForeground = ClubTablet.Utilities.GlobalValues.BackGround;

                GlobalValues.GlobalLanguage = Language.EN;

                UpdateLanguage();
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "btnLanguageEN_Click");
            }
        }

        /// <summary>
        /// Show labels acording to language
        /// </summary>
        private void UpdateLanguage()
        {
            try
            {
                // Relabelling is left to the page itself. When the view model was built without a
                // page, this does nothing.
                lMemberChoice?.UpdateLanguage();
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "UpdateLanguage");
            }
        }

        #endregion

        #region EventsCommands

        //Event on Language NL
        private ICommand _LanguageNLCommand;
        public ICommand LanguageNLCommand
        {
            get
            {
                // Each command is created on first access and cached. Each one only calls the
                // matching click method, so the rules of that method apply.
                return _LanguageNLCommand ?? (_LanguageNLCommand = new CommandHandler(
                    param =>
                    {
                        btnLanguageNL_Click();

                    }
                    , true));
            }
        }

        //Event on Language FR
        private ICommand _LanguageFRCommand;
        public ICommand LanguageFRCommand
        {
            get
            {
                return _LanguageFRCommand ?? (_LanguageFRCommand = new CommandHandler(
                    param =>
                    {
                        btnLanguageFR_Click();
                    }
                    , true));
            }
        }

        //Event on Language EN
        private ICommand _LanguageENCommand;
        public ICommand LanguageENCommand
        {
            get
            {
                return _LanguageENCommand ?? (_LanguageENCommand = new CommandHandler(
                    param =>
                    {
                        btnLanguageEN_Click();
                    }
                    , true));
            }
        }

        //Event on New Member
        private ICommand _NewMemberCommand;
        /// <summary>
        /// False until Page_Loaded finishes once; it limits the automatic existing-member jump to
        /// the first load.
        /// </summary>
        private bool loaded;
        /// <summary>
        /// True when this page adds a family member. It hides the employee combo, shows the family
        /// label and keeps the shared GlobalValues object.
        /// </summary>
        private bool _familymember;
        /// <summary>
        /// Passed unchanged to every NewMember page opened from here.
        /// </summary>
        private int? _parentmember;
        /// <summary>
        /// When set, the first Page_Loaded goes straight to this existing member.
        /// </summary>
        private int? _familymemberid;
        /// <summary>
        /// Records whether Readers_CardInsert is attached, so Loaded and Unloaded add and remove it
        /// exactly once.
        /// </summary>
        private bool eidconnected;
        /// <summary>
        /// The page asked to refresh its labels after a language change. It may be null.
        /// </summary>
        private readonly MemberChoice lMemberChoice;

        public ICommand NewMemberCommand
        {
            get
            {
                return _NewMemberCommand ?? (_NewMemberCommand = new CommandHandler(
                    param =>
                    {
                        btnNew_Member_Click();
                    }
                    , true));
            }
        }

        //Event on Existing Member
        private ICommand _ExistingMemberCommand;
        public ICommand ExistingMemberCommand
        {
            get
            {
                return _ExistingMemberCommand ?? (_ExistingMemberCommand = new CommandHandler(
                    param =>
                    {
                        btnExisting_Member_Click();
                    }, true));
            }
        }

        #endregion

    }
}
