/*
 * One popup model serves several small forms, and which one it becomes is fixed by the constructor
 * used: a note editor, money in, money out, a free amount entry or renaming a table. The
 * constructors set the title, the button text and which of the amount and note fields are shown.
 * The Amount and Note setters then enable the primary button. PrimaryButtonCommand runs
 * PrimaryButton, which parses the amount into FreeAmount. For money forms with no MaxAmount it
 * also books the cash movement, prints and opens the drawer, then refreshes the day's totals. When
 * editing a table it saves the note as the table's description, and it finishes by raising
 * RequestClose and hiding the popup.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Drabezo.TorveNo.BusinessLayer;
using Club_BarTender_Wpf.Customs;

namespace Club_BarTender_Wpf.ViewsModel
{
    public class FreeFormUserControlViewModel : BaseViewModel
    {
        public event Action RequestClose;

        public void Close()
        {
            RequestClose?.Invoke();
        }

        private string mNote = string.Empty;
        private PosTableItem mPostablebutton;
        private readonly bool mTextPopupMode = true;
        private string _Amount = string.Empty;
        private string _Title;
        private Visibility _TitleVisibility;
        private string _PrimaryButtonText;
        private Visibility _AmountVisibility;
        private Visibility _NoteVisibility;
        private bool _IsPrimaryButtonEnabled;
        private string _Note = string.Empty;
        private bool _IsOkButtonPressed;
        private readonly string mText;
        private readonly bool mMoneyOut;
        private readonly bool mMoneyIn;
        /// <summary>
        /// Holds the amount parsed on the last accepted press. When MaxAmount is above zero it caps
        /// that amount and turns money booking off.
        /// </summary>
        internal decimal FreeAmount;
        internal decimal MaxAmount;

        /// <summary>
        /// Sets up a note editor for a POS item. The amount is hidden before Note is set, so the
        /// prefilled description enables OK at once.
        /// </summary>
        public FreeFormUserControlViewModel(string aDescription, PosItem aPosItem)
        {
            mText = aDescription;
            AmountVisibility = Visibility.Collapsed;
            NoteVisibility = Visibility.Visible;
            PrimaryButtonText = Translate("btnOK");
            Title = aPosItem.Description;
            Note = aDescription;
        }
        /// <summary>
        /// Sets up the money-in and money-out forms, with the amount shown and the title hidden. If
        /// neither flag is set, the title and button text stay unset. NoteVisibility keeps its
        /// default, so the note stays visible.
        /// </summary>
        public FreeFormUserControlViewModel(string aDescription, bool aMoneyInForm = false, bool aMoneyOutForm = false)
        {
            mText = aDescription;
            if (aMoneyInForm)
            {
                mMoneyIn = true;
                Title = Translate("lblMoneyIn");
                PrimaryButtonText = Translate("BTNSAVE");
                mTextPopupMode = false;
            }
            else if (aMoneyOutForm)
            {
                mMoneyOut = true;
                Title = Translate("lblMoneyOut");
                PrimaryButtonText = Translate("BTNSAVE");
                mTextPopupMode = false;
            }
            AmountVisibility = Visibility.Visible;
            TitleVisibility = Visibility.Collapsed;
        }
        /// <summary>
        /// Sets up free amount entry with the note hidden. The title ends up as the translated
        /// free-amount label, not the description.
        /// </summary>
        public FreeFormUserControlViewModel(string aDescription, decimal aAmount, PosItem aPosItem)
        {
            mText = aDescription;
            TitleVisibility = Visibility.Visible;
            AmountVisibility = Visibility.Visible;
            NoteVisibility = Visibility.Collapsed;
            Title = aDescription;
            PrimaryButtonText = Translate("btnOK");
            Title = Translate("lblFreeamount");
            mTextPopupMode = false;
        }
        /// <summary>
        /// This overload shows the passed note to edit; title and button text stay unset.
        /// </summary>
        public FreeFormUserControlViewModel(string aDescription, string aNote, PosItem aPosItem)
        {
            TitleVisibility = Visibility.Collapsed;
            AmountVisibility = Visibility.Visible;
            mTextPopupMode = true;
            Note = aNote;
        }
        /// <summary>
        /// Sets up table renaming: the note starts as the table's current description, and
        /// PrimaryButton writes it back.
        /// </summary>
        public FreeFormUserControlViewModel(PosTableItem aPosTableButton)
        {
            mPostablebutton = aPosTableButton;
            AmountVisibility = Visibility.Collapsed;
            NoteVisibility = Visibility.Visible;
            PrimaryButtonText = Translate("btnOK");
            TitleVisibility = Visibility.Collapsed;
            Title = mPostablebutton.PosTable.Description;
            Note = mPostablebutton.PosTable.Description;
        }
        public string Title
        {
            get => _Title;
            set
            {
                _Title = value;
                OnPropertyChanged(nameof(Title));
            }
        }
        public Visibility TitleVisibility { get => _TitleVisibility; set => _TitleVisibility = value; }
        public string PrimaryButtonText
        {
            get => _PrimaryButtonText;
            set
            {
                _PrimaryButtonText = value;
                OnPropertyChanged(nameof(PrimaryButtonText));
            }
        }
        public string Amount
        {
            get => _Amount;
            set
            {
                _Amount = value;
                // Any non-empty text enables the button, even whitespace only. PrimaryButton skips
                // the amount handling for such text.
                IsPrimaryButtonEnabled = !string.IsNullOrEmpty(value);
                OnPropertyChanged(nameof(Amount));
            }
        }
        public Visibility AmountVisibility
        {
            get => _AmountVisibility; set
            {
                _AmountVisibility = value;
                OnPropertyChanged(nameof(AmountVisibility));
            }
        }
        public Visibility NoteVisibility
        {
            get => _NoteVisibility; set
            {
                _NoteVisibility = value;
                OnPropertyChanged(nameof(NoteVisibility));
            }
        }
        public bool IsPrimaryButtonEnabled
        {
            get => _IsPrimaryButtonEnabled;
            set
            {
                _IsPrimaryButtonEnabled = value;
                OnPropertyChanged(nameof(IsPrimaryButtonEnabled));
            }
        }
        public string Note
        {
            get => _Note;
            set
            {
                _Note = value;
                mNote = value;
                // The note only enables the button on forms where the amount is hidden; on amount
                // forms, Amount alone decides. Clearing the note never disables the button.
                if (AmountVisibility == Visibility.Collapsed && value.Length > 0)
                    IsPrimaryButtonEnabled = true;
                OnPropertyChanged(nameof(Note));
            }
        }
        public bool IsOkButtonPressed
        {
            get => _IsOkButtonPressed;
            set
            {
                _IsOkButtonPressed = value;
                OnPropertyChanged(nameof(IsOkButtonPressed));
            }
        }
        private void PrimaryButton(object param)
        {
            try
            {
                if (CurrentMainViewModel == null)
                    return;
                // This is set before the amount is checked, so it stays true even when an invalid
                // or too large amount keeps the form open.
                IsOkButtonPressed = true;
                if (!string.IsNullOrWhiteSpace(Amount) && Amount.Length > 0)
                {
                    // Both '.' and ',' are turned into the separator that DecimalSeparator
                    // returns. For example, if that is ",", then "12.50" becomes "12,50" before
                    // conversion. Text that IsNum rejects leaves the form open.
                    string lAmount = Amount.Replace(".", DecimalSeparator()).Replace(",", DecimalSeparator());
                    if (!IsNum(lAmount, out _))
                        return;
                    FreeAmount = Convert.ToDecimal(lAmount);
                    // An amount above a positive cap returns without closing. When MaxAmount is
                    // above zero and the amount is within the cap, nothing is booked, and only the
                    // totals refresh below.
                    if (MaxAmount > 0 && FreeAmount > MaxAmount)
                        return;
                    if (MaxAmount == 0)
                    {
                        if (mMoneyIn)
                        {
                            // The note saved with the money movement gets the translated label as
                            // a prefix, or is just that label when the note is blank.
                            if (!string.IsNullOrEmpty(Note) && !string.IsNullOrWhiteSpace(Note) && Note.Length > 0)
                                Note = Translate("lblMoneyIn") + ": " + Note;
                            else
                                Note = Translate("lblMoneyIn").ToString();
                            CurrentMainViewModel?.SetInformation(ConnectedUser.RoundMoneyCurrency(FreeAmount) + " " + Translate("lblMoneyIn"), MessageType.Information, true);
                            ConnectedUser.MoneyFactory.AddMoney(FreeAmount, CurrentEmployee, Club, CurrentMainViewModel.SelectedPosPoint.Id, Note);
                            CurrentMainViewModel.CheckPrintTicket(null);
                            CurrentMainViewModel.OpenDrawer();
                        }
                        else if (mMoneyOut)
                        {
                            if (Note.Length > 0)
                                Note = Translate("lblMoneyOut") + ": " + Note;
                            else
                                Note = Translate("lblMoneyOut").ToString();
                            CurrentMainViewModel?.SetInformation(ConnectedUser.RoundMoneyCurrency(FreeAmount) + " " + Translate("lblMoneyOut"), MessageType.Information, true);
                            // Money out is booked negative, so the day's money in/out and cash
                            // balance drop by it.
                            ConnectedUser.MoneyFactory.AddMoney(-1 * FreeAmount, CurrentEmployee, Club, CurrentMainViewModel.SelectedPosPoint.Id, Note);
                            CurrentMainViewModel.CheckPrintTicket(null);
                            CurrentMainViewModel.OpenDrawer();
                        }
                    }
                    // This runs for every accepted non-empty amount, whether or not money was
                    // booked.
                    CurrentMainViewModel.RefreshToday();
                }
                // Table edits save even with an empty amount, because that form hides the amount
                // field. Update persists the new description on the table.
                if (mPostablebutton != null)
                {
                    mPostablebutton.PosTable.Description = Note;
                    mPostablebutton.Description = Note;
                    mPostablebutton.PosTable.Update();
                }
                // RequestClose lets the hosting view close itself, and HidePopUp then dismisses
                // the popup.
                Close();
                HidePopUp();
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "PrimaryButton");
            }
        }

        public ICommand PrimaryButtonCommand => primaryButtonCommand ?? (primaryButtonCommand = new CommandHandler(delegate (object param)
        {
            PrimaryButton(param);
        }, true));

        private ICommand primaryButtonCommand;
    }
}
