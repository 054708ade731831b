/*
 * Lets the user pick a subscription and its options for the current member, with prices shown and
 * an HTML description of the picks rendered in a WebBrowser. The subscription list comes from the
 * current club followed by any extra clubs held in MemberChoice.GlobalValues.otherselectedclubs.
 * Picking a subscription runs FillOptions and then ResetDescription. Picking an option sets a
 * student flag or a member count, which AddMemberSubscription reads when it fills CurrentSubs and
 * CurrentOptions on the shared state before navigating to SubscriptionConfirmation. Back clears
 * the chosen subscriptions and options, and Home clears all shared choice state once the user
 * confirms a dialog.
 */
using Drabezo.TorveNo.BusinessLayer;
using ClubTablet.Base;
using ClubTablet.Customs;
using ClubTablet.Helpers;
using ClubTablet.Models;
using ClubTablet.Utilities;
using ClubTablet.Views;
using Microsoft.Web.WebView2.Wpf;
using PhoneNumbers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using InputType = ClubTablet.Helpers.InputType;
namespace ClubTablet.ViewModels
{
    /// <summary>
    /// View model bound by the page; each property setter raises OnPropertyChanged, so bindings
    /// pick up a collection even when the whole instance is replaced, as FillAbos and FillOptions
    /// do.
    /// </summary>
    public class NewSubscriptionViewModel : BaseViewModel
    {
        #region Fields
        /// <summary>
        /// Raw subscriptions returned for the selected clubs; every id lookup in FillOptions,
        /// ResetDescription and AddMemberSubscription searches this list, so FillAbos must have
        /// filled it first.
        /// </summary>
        private List<Subscription> subs;
        /// <summary>
        /// Options of the currently selected subscription; option ids held by the list models are
        /// resolved against this list, so it must match what lstbxOptions shows.
        /// </summary>
        private List<SubscriptionOption> opts;
        /// <summary>
        /// Set only when a chosen option's description contains "Student" and the member's Age is
        /// under 26; AddMemberSubscription reads it to set overrideextrakost.
        /// </summary>
        private bool IsStudent = false;
        /// <summary>
        /// Count parsed from the first run of digits in a "Familie" option's description;
        /// ResetOptions returns it to 0.
        /// </summary>
        private int totalmemberstoassign;

        /// <summary>
        /// Display models built in step with lstbxSubscriptions and lstbxOptions as those are
        /// filled.
        /// </summary>
        private List<SubscriptionModel> _subs;
        private List<SubscriptionModel> _opts;

        private Visibility _btnNextVisibility;
        private string _lblClubNameText = "Club: ";

        private ObservableCollection<SubscriptionModel> _lstbxOptions = new ObservableCollection<SubscriptionModel>();
        private ObservableCollection<SubscriptionModel> _SelectedOptionsItems = new ObservableCollection<SubscriptionModel>();
        private Subscription _SelectedSubscriptionItem;
        private ObservableCollection<Subscription> _lstbxSubscriptions = new ObservableCollection<Subscription>();
        /// <summary>
        /// -1 is the WPF Selector value for no selected item.
        /// </summary>
        private int _SelectedOptionIndex = -1;
        private ObservableCollection<Subscription> _SelectedSubscriptionsItems = new ObservableCollection<Subscription>();

        /// <summary>
        /// Target of NavigateToString in ResetDescription, so the description has a control to
        /// render into from construction on.
        /// </summary>
        private WebBrowser _lblSubInfo = new WebBrowser();
        private ICommand _BackCommand;
        private ICommand _NextCommand;
        private ICommand _AddClubCommand;
        private ICommand _HomeCommand;
        #endregion
        #region Constructors
        /// <summary>
        /// Resets the utility's subscription state, hides Next until a subscription is selected,
        /// appends the current club name to the label and loads the list. GlobalValues.currentClub
        /// must be set before construction, because its Description is read here.
        /// </summary>
        public NewSubscriptionViewModel()
        {
            TorveNoUtility.ResetSubscriptions();
            btnNextVisibility = Visibility.Hidden;
            lblClubNameText += GlobalValues.currentClub.Description;
            FillAbos();
        }
        #endregion
        #region Properties
        public Visibility btnNextVisibility
        {
            get => _btnNextVisibility;
            set
            {
                _btnNextVisibility = value;
                OnPropertyChanged(nameof(btnNextVisibility));
            }
        }
        public string lblClubNameText
        {
            get => _lblClubNameText;
            set
            {
                _lblClubNameText = value;
                OnPropertyChanged(nameof(lblClubNameText));
            }
        }
        public ObservableCollection<SubscriptionModel> lstbxOptions
        {
            get => _lstbxOptions;
            set
            {
                _lstbxOptions = value;
                OnPropertyChanged(nameof(lstbxOptions));
            }
        }
        public ObservableCollection<SubscriptionModel> SelectedOptionsItems
        {
            get => _SelectedOptionsItems;
            set
            {
                _SelectedOptionsItems = value;
                OnPropertyChanged(nameof(SelectedOptionsItems));
            }
        }
        public ObservableCollection<Subscription> lstbxSubscriptions
        {
            get => _lstbxSubscriptions;
            set
            {
                _lstbxSubscriptions = value;
                OnPropertyChanged(nameof(lstbxSubscriptions));
            }
        }
        public int SelectedOptionIndex
        {
            get { return _SelectedOptionIndex; }
            set
            {
                _SelectedOptionIndex = value;
                OnPropertyChanged(nameof(SelectedOptionIndex));
            }
        }
        public ObservableCollection<Subscription> SelectedSubscriptionsItems
        {
            get => _SelectedSubscriptionsItems;
            set
            {
                _SelectedSubscriptionsItems = value;
                OnPropertyChanged(nameof(SelectedSubscriptionsItems));
            }
        }
        public Subscription SelectedSubscriptionItem
        {
            get => _SelectedSubscriptionItem;
            set
            {
                _SelectedSubscriptionItem = value;
                OnPropertyChanged(nameof(SelectedSubscriptionItem));
            }
        }
        public WebBrowser lblSubInfo
        {
            get => _lblSubInfo;
            set
            {
                _lblSubInfo = value;
                OnPropertyChanged(nameof(lblSubInfo));
            }
        }
        /// <summary>
        /// Rebuilds the subscription list from the current club plus otherselectedclubs, sorted by
        /// description. Entries whose description starts with "*" are left out of both the bound
        /// list and _subs. On failure the message goes to the main view model and an error dialog
        /// opens on the UI thread, leaving the list with whatever was added before the exception.
        /// </summary>
        private void FillAbos()
        {
            try
            {
                lstbxSubscriptions = new ObservableCollection<Subscription>();
                subs = null;
                _subs = new List<SubscriptionModel>();

                // The current club goes first; AddRange needs otherselectedclubs to be a list, and
                // AddSelectedClubs assigns one in both of its branches.
                var clubs = new List<Club> { GlobalValues.currentClub };
                clubs.AddRange(MemberChoice.GlobalValues.otherselectedclubs);
                subs = TorveNoUtility.GetMinimumSubscription(clubs);

                foreach (var sub in subs.OrderBy(t => t.Description))
                {
                    if (!sub.Description.StartsWith("*"))
                    {
                        // Display text example: "Daytime" with a DefaultCostTotal of 30.00 shows
                        // as "Daytime  €30", and 29.50 as "€29.5"; the 0.## format drops trailing
                        // zeros and uses the current culture's decimal separator.
                        var m = new SubscriptionModel()
                        {
                            Description = sub.Description + "  €" + sub.DefaultCostTotal.ToString("0.##"),
                            SubscriptionId = sub.Id
                        };
                        lstbxSubscriptions.Add(sub);
                        _subs.Add(m);
                    }
                }
            }
            catch (Exception ex)
            {
                CurrentMainViewModel?.SetInformation($"Filling subs, {ex.Message}.");
                Application.Current.Dispatcher.Invoke(delegate
                {
                    MyDialogViewModel.Prompt("Error Getting subscriptions", "ConnectionError");
                });
            }
        }
        private void FillOptions()
        {
            if (subs == null || !subs.Any()) return;
            try
            {
                lstbxOptions = new ObservableCollection<SubscriptionModel>();
                opts = new List<SubscriptionOption>();

                if (SelectedSubscriptionsItems.Count > 0 && SelectedSubscriptionItem is Subscription selected && selected.Id is int selectedsubid)
                {
                    _opts = new List<SubscriptionModel>();

                    var sub = subs.Where(t => t.Id == selectedsubid).FirstOrDefault();
                    if (sub == null) return;
                    // Options are sorted by description; an option with no Option or no
                    // description sorts under the fallback key "aa".
                    opts = TorveNoUtility.GetOptions(sub).OrderBy(x => x?.Option?.Description ?? "aa").ToList();

                    if (opts == null || !opts.Any()) return;
                    for (int i = 0; i < opts.Count; i++)
                    {
                        var o = opts[i];
                        if (!string.IsNullOrWhiteSpace(o?.Option?.Description))
                        {
                            // Options containing "Student" are hidden for members aged 26 or more;
                            // lstbxOptions_SelectionChanged applies the same threshold again
                            // before setting the flag.
                            if (o.Option.Description.Contains("Student"))
                            {
                                if (MemberChoice.GlobalValues.CurrentMember.Age >= 26) continue;
                            }

                            // The price shown is the fixed Amount when HasAmount is set, otherwise
                            // Percentage hundredths of the subscription's get_Amount(true).
                            // SubscriptionId here holds the option's Id, and later lookups into
                            // opts depend on that.
                            var n = new SubscriptionModel()
                            {
                                Description = $"{o.Option.Description}  €{(o.HasAmount ? o.Amount : (sub.get_Amount(true) * (o.Percentage / 100))):0.##}",
                                SubscriptionId = o.Id
                            };
                            lstbxOptions.Add(n);
                            _opts.Add(n);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "FillOptions");
            }
        }
        #endregion

        #region Commands
        /// <summary>
        /// Go back to previous page
        /// </summary>
        private void btnBack_Click()
        {
            try
            {
                // The chosen subscriptions and options are dropped from the shared state before
                // going back, so they do not carry over to a later visit.
                MemberChoice.GlobalValues.CurrentSubs = null;
                MemberChoice.GlobalValues.CurrentOptions = null;
                CurrentMainViewModel.NavigationService.GoBack();
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "btnBack_Click");
            }
        }
        /// <summary>
        /// Go to next page, validations are done in that window
        /// </summary>
        private void btnNext_Click()
        {
            try
            {
                // Without a loaded subscription list nothing can be assembled, so Next does
                // nothing.
                if (subs == null) return;
                // Contracts and pictures are emptied before the new selection is written, so
                // entries from an earlier pass do not carry over.
                MemberChoice.GlobalValues.Contracts.Clear();
                MemberChoice.GlobalValues.Pictures.Clear();
                // Navigation happens only when AddMemberSubscription returns true; on false the
                // page stays put and the user sees only what the error handler shows.
                if (!AddMemberSubscription()) return;
                CurrentMainViewModel.NavigationService.Navigate(new SubscriptionConfirmation());
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "btnNext_Click");
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// On selection changed fill with subscriptions
        /// </summary>
        private void lstbxClubs_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Recomputes Next visibility, then reloads subscriptions for the current set of clubs.
            try
            {
                SetEnableStateBtnNext();
                FillAbos();
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "lstbxClubs_SelectionChanged");
            }
        }
        /// <summary>
        /// On selection changed fill with options that can be selected from category subscription
        /// </summary>
        public void lstbxSubscriptions_SelectionChanged()
        {
            // Order matters: Next follows the selection count, FillOptions rebuilds opts, and
            // ResetDescription then reads the new opts together with the current selections.
            try
            {
                SetEnableStateBtnNext();
                FillOptions();
                ResetDescription();
            }
            catch (Exception ex)
            {
                // On failure the error is reported and shown, the subscription list is reloaded
                // through FillAbos, and Next visibility is recomputed from whatever selection
                // remains.
                CurrentMainViewModel?.SetInformation($"Filling options, {ex.Message}.");
                Application.Current.Dispatcher.Invoke(delegate
                {
                    MyDialogViewModel.Prompt("Error Getting subscriptions", "ConnectionError", "ConnectionError");
                });
                FillAbos();
                SetEnableStateBtnNext();
            }
        }
        /// <summary>
        /// Enable or Disable button next
        /// </summary>
        private void SetEnableStateBtnNext()
        {
            try
            {
                // Next is shown only while at least one subscription is selected; Hidden keeps the
                // button's layout space.
                if (SelectedSubscriptionsItems.Count > 0)
                    btnNextVisibility = Visibility.Visible;
                else
                    btnNextVisibility = Visibility.Hidden;
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "SetEnableStateBtnNext");
            }
        }
        /// <summary>
        /// On selection changed fill wit choosen option
        /// </summary>
        public void lstbxOptions_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                // Only the first newly added item is looked at; when the change adds nothing,
                // which is a pure deselection, both flags reset.
                if (e.AddedItems.Count > 0)
                {
                    // The model's SubscriptionId holds the option id, which is resolved against
                    // the opts list built by FillOptions.
                    if (e.AddedItems[0] is SubscriptionModel && e.AddedItems[0] as SubscriptionModel != null && ((SubscriptionModel)e.AddedItems[0]).SubscriptionId is int optid)
                    {
                        var option = opts.Where(t => t.Id == optid).FirstOrDefault();

                        if (option != null)
                        {
                            // A "Student" option sets IsStudent only for members under 26; for
                            // older members both flags keep their current values. A "Familie"
                            // option such as "Familie 4" sets the count to 4 from its first
                            // digits; without digits TryParse fails and, like any other option, it
                            // resets both flags.
                            if (option.Option.Description.Contains("Student"))
                            {
                                if (MemberChoice.GlobalValues.CurrentMember.Age < 26)
                                    AssignStudent();
                            }
                            else if (option.Option.Description.Contains("Familie") && int.TryParse(Regex.Match(option.Option.Description, @"\d+").Value, out int totalmem))
                                AssignFamily(totalmem);
                            else
                                ResetOptions();
                        }
                    }
                }
                else
                {
                    ResetOptions();
                }
                // The description is rebuilt after every option change, deselection included.
                ResetDescription();
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "lstbxOptions_SelectionChanged");
            }
        }
        /// <summary>
        /// On Selection/Deselection change show description
        /// </summary>
        private void ResetDescription()
        {
            try
            {
                // HTML head whose li and h3 color is the ForeGroundColor setting converted by
                // HexConverter; the doubled braces in the interpolated string produce literal CSS
                // braces.
                string description = $"<head><meta http-equiv='Content-Type' content='text/html;charset=UTF-8'><style>li {{color:{HexConverter(Properties.Settings.Default.ForeGroundColor)};}} h3 {{color:{HexConverter(Properties.Settings.Default.ForeGroundColor)};}}</style></head>";

                // Each selected subscription is looked up in subs by id and adds the translated
                // text for the key that GetSubOptDescription picks; ids not found are skipped.
                foreach (var sub in SelectedSubscriptionsItems)
                {
                    if (sub != null && sub.Id is int subid)
                    {
                        var s = subs.Where(t => t.Id == subid).FirstOrDefault();

                        if (s != null)
                            description += Translate.TranslateCustom(GetSubOptDescription(s.Description), GlobalValues.GlobalLanguage);
                    }
                }
                // Selected options add their translated text in the same way, looked up in opts by
                // id.
                foreach (var opt in SelectedOptionsItems)
                {
                    if (opt is SubscriptionModel && opt as SubscriptionModel != null && ((SubscriptionModel)opt).SubscriptionId is int optid)
                    {
                        var o = opts.Where(t => t.Id == optid).FirstOrDefault();

                        if (o != null)
                            description += Translate.TranslateCustom(GetSubOptDescription(o.Option.Description), GlobalValues.GlobalLanguage);
                    }
                }
                // NavigateToString replaces whatever the browser showed with the new HTML.
                lblSubInfo.NavigateToString(description);
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "ResetDescription");
            }
        }
        /// <summary>
        /// ColorTranslator.ToHtml returns a name for named colors, such as "Red", and #RRGGBB
        /// otherwise, such as "#FF8000" for R 255, G 128, B 0.
        /// </summary>
        private static string HexConverter(System.Drawing.Color c)
        {
            return System.Drawing.ColorTranslator.ToHtml(c);
        }
        /// <summary>
        /// Get subscription or option 
        /// </summary>
        private string GetSubOptDescription(string description)
        {
            // Maps a description to a translation key by the first keyword found, compared in
            // lower case and tested in the order daytime, anytime, group, flex, vip, duo. For
            // example "VIP Flex" yields FLEX, because flex is tested before vip. Text with none of
            // these keywords comes back unchanged, and a null description reaches the catch and
            // returns null.
            try
            {
                if (description.ToLower().Contains("daytime"))
                {
                    return "DAYTIME";
                }
                else if (description.ToLower().Contains("anytime"))
                {
                    return "ANYTIME";
                }
                else if (description.ToLower().Contains("group"))
                {
                    return "GROUPCLASSES";
                }
                else if (description.ToLower().Contains("flex"))
                {
                    return "FLEX";
                }
                else if (description.ToLower().Contains("vip"))
                {
                    return "VIP";
                }
                else if (description.ToLower().Contains("duo"))
                {
                    return "DUO";
                }
                return description;
            }
            catch
            {
                return description;
            }
        }
        /// <summary>
        /// Shows discount is applicatble
        /// </summary>
        private void AssignStudent()
        {
            try
            {
                // ResetOptions clears the family count first, so only the student flag ends up
                // set.
                ResetOptions();
                IsStudent = true;
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "AssignStudent");
            }
        }
        /// <summary>
        /// Shows discount is applicatble
        /// </summary>
        private void AssignFamily(int amountmembers)
        {
            try
            {
                // ResetOptions clears the student flag first, so the student flag and a family
                // count are never set together.
                ResetOptions();
                totalmemberstoassign = amountmembers;
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "AssignFamily");
            }
        }
        /// <summary>
        /// Reset options
        /// </summary>
        private void ResetOptions()
        {
            // Neutral state: no family count and not a student.
            totalmemberstoassign = 0;
            IsStudent = false;
        }
        /// <summary>
        /// Fill in subscription for member
        /// </summary>
        private bool AddMemberSubscription()
        {
            // Value assigned to overrideextrakost when IsStudent is set and the AddInstap setting
            // is on.
            var instap = 35;
            try
            {
                // Returns false without touching shared state when there is no selection or no
                // subscription list.
                if (SelectedSubscriptionsItems == null) return false;
                if (subs == null || SelectedSubscriptionsItems.Count <= 0) return false;

                // SelectedSubscriptionItem alone decides which subscription is used; the
                // multi-selection is only checked for being non-empty.
                var selectedsubid = SelectedSubscriptionItem.Id;
                var subscript = subs.Where(t => selectedsubid == t.Id).FirstOrDefault();

                if (subscript == null) return false;
                // CurrentSubs is replaced here, so the chosen subscription is its first entry, and
                // the checks below read it through FirstOrDefault.
                MemberChoice.GlobalValues.CurrentSubs = new List<Subscription>
                {
                    subscript
                };
                // With AddInstap off, overrideextrakost keeps whatever value it already had.
                if (Properties.Settings.Default.AddInstap)
                {
                    if (IsStudent) MemberChoice.GlobalValues.overrideextrakost = instap;
                    else MemberChoice.GlobalValues.overrideextrakost = null;
                }
                // An instap entry is looked up from MemberChoice.GlobalValues.currentsub and
                // appended when one is returned.
                var instapsub = TorveNoUtility.GetInstap(MemberChoice.GlobalValues.currentsub);
                if (instapsub != null)
                    MemberChoice.GlobalValues.CurrentSubs.Add(instapsub);

                // Each of the three mandatory costs on the chosen subscription is appended only
                // when AddInstap is on and the member's existing subscriptions do not already
                // contain that id.
                if (MemberChoice.GlobalValues.CurrentSubs.FirstOrDefault().HasMandatoryCost1 && Properties.Settings.Default.AddInstap)
                {
                    var mand = MemberChoice.GlobalValues.CurrentSubs.FirstOrDefault().MandatoryCost1;
                    if (!MemberChoice.GlobalValues.CurrentMember.Subscriptions.Items.Select(t => t.SubscriptionId).Contains(mand.Value))
                        MemberChoice.GlobalValues.CurrentSubs.Add(TorveNoUtility.GetSubscription(mand.Value));
                }
                if (MemberChoice.GlobalValues.CurrentSubs.FirstOrDefault().HasMandatoryCost2 && Properties.Settings.Default.AddInstap)
                {
                    var mand = MemberChoice.GlobalValues.CurrentSubs.FirstOrDefault().MandatoryCost2;
                    if (!MemberChoice.GlobalValues.CurrentMember.Subscriptions.Items.Select(t => t.SubscriptionId).Contains(mand.Value))
                        MemberChoice.GlobalValues.CurrentSubs.Add(TorveNoUtility.GetSubscription(mand.Value));
                }
                if (MemberChoice.GlobalValues.CurrentSubs.FirstOrDefault().HasMandatoryCost3 && Properties.Settings.Default.AddInstap)
                {
                    var mand = MemberChoice.GlobalValues.CurrentSubs.FirstOrDefault().MandatoryCost3;
                    if (!MemberChoice.GlobalValues.CurrentMember.Subscriptions.Items.Select(t => t.SubscriptionId).Contains(mand.Value))
                        MemberChoice.GlobalValues.CurrentSubs.Add(TorveNoUtility.GetSubscription(mand.Value));
                }
                // When nothing was appended above, so the count is still 1, and AddInstap is on,
                // the first cost across the current and extra clubs whose description ends in the
                // same last non-space character is added. For example, a subscription "Anytime A"
                // matches a cost ending in "A".
                if (MemberChoice.GlobalValues.CurrentSubs.Count == 1 && Properties.Settings.Default.AddInstap)
                {
                    var clubs = new List<Club> { GlobalValues.currentClub };
                    clubs.AddRange(MemberChoice.GlobalValues.otherselectedclubs);
                    var clubletter = MemberChoice.GlobalValues.CurrentSubs.FirstOrDefault().Description.Trim().LastOrDefault();
                    var inst = TorveNoUtility.GetCosts(clubs).Where(t => t.Description.Trim().LastOrDefault() == clubletter).FirstOrDefault();
                    if (inst != null)
                        MemberChoice.GlobalValues.CurrentSubs.Add(inst);
                }
                // Each selected option model is resolved to its SubscriptionOption in opts; an id
                // missing from opts adds a null entry to the list.
                if (SelectedOptionsItems.Count > 0)
                {
                    var chosenopts = new List<SubscriptionOption>();
                    foreach (var item in SelectedOptionsItems)
                    {
                        var optid = item.SubscriptionId;
                        chosenopts.Add(opts.Where(t => t.Id == optid).FirstOrDefault());
                    }
                    MemberChoice.GlobalValues.CurrentOptions = chosenopts;
                }
                else
                    MemberChoice.GlobalValues.CurrentOptions = new List<SubscriptionOption>();

                return true;
            }
            catch (Exception ex)
            {
                // Any exception is reported and turned into false, so btnNext_Click does not
                // navigate; shared values set before the failure are kept.
                HandleGeneralError(ex, "AddMemberSubscription");
                return false;
            }
        }
        private void ListBoxItem_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }
        /// <summary>
        /// Go back to home, reset values of fields
        /// </summary>
        private void ExitForm(string returnvalue = null)
        {
            try
            {
                // Detaching first means one dialog answer runs this handler only once.
                MyDialogViewModel.LastPromptvalue -= ExitForm;
                // A "False" answer cancels; any other value, null included, goes on to exit.
                if (returnvalue == "False") return;
                Application.Current.Dispatcher.Invoke(delegate
                {
                    // Shared choice state is cleared and then set to null on the UI thread, so any
                    // later reader of MemberChoice.GlobalValues must expect null.
                    MemberChoice.GlobalValues.Clear();
                    MemberChoice.GlobalValues = null;

                    // Steps back to the first page of the journal, then removes back entries until
                    // RemoveBackEntry returns null, leaving no history behind.
                    if (CurrentMainViewModel.NavigationService.CanGoBack || CurrentMainViewModel.NavigationService.CanGoForward)
                    {
                        while (CurrentMainViewModel.NavigationService.CanGoBack) CurrentMainViewModel.NavigationService.GoBack();
                        var j = CurrentMainViewModel.NavigationService.RemoveBackEntry();
                        while (j != null) j = CurrentMainViewModel.NavigationService.RemoveBackEntry();
                    }
                });
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "ExitForm");
            }
        }
        /// <summary>
        /// Show messagegbox to ask if you want to exit without saving
        /// </summary>
        private void btnHome_Click()
        {
            try
            {
                // ExitForm runs when the dialog reports its answer through LastPromptvalue, and it
                // detaches itself at that point.
                MyDialogViewModel.Prompt(Translate.TranslateCodeBehind("AreYouSureClose", GlobalValues.GlobalLanguage), "", "", InputType.OkNok);
                MyDialogViewModel.LastPromptvalue += new Action<string>(ExitForm);
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "btnHome_Click");
            }
        }
        /// <summary>
        /// Show window to add a from other clubs
        /// </summary>
        private void btnAddClub_Click()
        {
            try
            {
                // The handler is attached before the list prompt opens; the prompt lists every
                // club except the current one, matched by description.
                MyDialogViewModel.LastPromptvalue += new Action<string>(AddSelectedClubs);
                var clubs = TorveNoUtility.GetClubs().Where(t => t.Description != GlobalValues.currentClub.Description).ToList();
                MyDialogViewModel.Prompt("", "", "", InputType.List, clubs.Select(t => t.Description).ToList());
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "btnAddClub_Click");
            }
        }
        /// <summary>
        /// Add selected clubs to prompt class
        /// </summary>
        private void AddSelectedClubs(string selectedclubs)
        {
            try
            {
                // Detached first so each answer is handled once.
                MyDialogViewModel.LastPromptvalue -= AddSelectedClubs;

                // The club list is fetched again here, not taken from the prompt.
                var otherClubs = TorveNoUtility.GetClubs().Where(t => t.Description != GlobalValues.currentClub.Description).ToList();
                if (otherClubs != null && otherClubs.Any() && !string.IsNullOrEmpty(selectedclubs))
                {
                    // A club counts as chosen when its description occurs anywhere in the returned
                    // text.
                    var chosenclubs = otherClubs.Where(t => selectedclubs.Contains(t.Description)).ToList();
                    Application.Current.Dispatcher.Invoke(delegate
                    {
                        MemberChoice.GlobalValues.otherselectedclubs = chosenclubs;
                        // Label example: current club A with chosen clubs B and C gives "Club: A,
                        // B, C"; the subscription list then reloads for all three.
                        lblClubNameText = "Club: " + GlobalValues.currentClub.Description + (chosenclubs.Any() ? ", " + string.Join(", ", chosenclubs.Select(t => t.Description)) : "");
                        FillAbos();
                    });
                }
                else
                {
                    // With no answer text or no other clubs, the extra clubs are cleared, the
                    // label shows only the current club and the list reloads.
                    Application.Current.Dispatcher.Invoke(delegate
                    {
                        MemberChoice.GlobalValues.otherselectedclubs = new List<Club>();
                        lblClubNameText = "Club: " + GlobalValues.currentClub.Description;
                        FillAbos();
                    });
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "AddSelectedClubs");
            }
        }
        #endregion
        #region Command Properties
        /// <summary>
        /// Execute the method
        /// </summary>
        public ICommand BackCommand
        {
            get
            {
                // Each command is created on first read and cached, so every binding gets the same
                // instance.
                return _BackCommand ?? (_BackCommand = new CommandHandler(param => btnBack_Click(), true));
            }
        }
        /// <summary>
        /// Execute the method
        /// </summary>
        public ICommand NextCommand
        {
            get
            {
                return _NextCommand ?? (_NextCommand = new CommandHandler(param => btnNext_Click(), true));
            }
        }
        /// <summary>
        /// Execute the method
        /// </summary>
        public ICommand AddClubCommand
        {
            get
            {
                return _AddClubCommand ?? (_AddClubCommand = new CommandHandler(param => btnAddClub_Click(), true));
            }
        }
        /// <summary>
        /// Execute the method
        /// </summary>
        public ICommand HomeCommand
        {
            get
            {
                return _HomeCommand ?? (_HomeCommand = new CommandHandler(param => btnHome_Click(), true));
            }
        }
        #endregion
    }
}
