/*
 * Backs a modal question dialog that collects one answer. The input type given at construction
 * sets the answer's form: text, password, date, a list pick, or OK/not-OK. Callers use
 * PromptDirect to get the answer as a return value, or Prompt to receive it through the static
 * LastPromptvalue callback when the window closes. OK, and closing the calendar after choosing a
 * date, both run PerformComplete. It lets the static OnDialogOkClicked handlers check the answer
 * before ConfirmOK is set and closing is requested through RequestClose. ConfirmOK is static and
 * shared by all dialogs, so the constructor resets it and each caller reads it right after its own
 * dialog closes.
 */
using ClubTablet.Base;
using ClubTablet.Customs;
using ClubTablet.Helpers;
using InputType = ClubTablet.Helpers.InputType;
using ClubTablet.Utilities;
using ClubTablet.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace ClubTablet.ViewModels
{
    public class MyDialogViewModel : BaseViewModel
    {
         
        /// <summary>
        /// Chooses which backing property ResponseText reads; the constructor sets it from its
        /// inputType argument.
        /// </summary>
        public InputType _inputType;
        /// <summary>
        /// Static, so one callback serves every Prompt call. It receives the answer, or null when
        /// the dialog was neither confirmed nor of OkNok type.
        /// </summary>
        public static Action<string> LastPromptvalue;
        private string _txtQuestion;
        private Visibility _txtResponseVisibility;
        private Visibility _txtPasswordResponseVisibility;
        private string _txtPasswordResponse;
        private DateTime? _txtDatePicker;

        private ICommand _OKCommand;
        private ICommand _CancelCommand;
        public event Action RequestClose;
        public static string PromptDirect(string question, string title, string defaultValue = "",
         InputType inputType = InputType.Text, List<string> buttonitems = null, bool closeonleave = false)
        {
            // This is modal and blocking; the answer is read from the view model after the window
            // has closed. If the DataContext is not this view model, an empty string is returned;
            // a cancelled or closed dialog gives null, as Prompt reports it.
            MyDialog window = new MyDialog(question, title, defaultValue, inputType, buttonitems, closeonleave);
            window.ShowDialog();

            MyDialogViewModel vm = window?.DataContext as MyDialogViewModel;
            if (vm == null)
            {
                return string.Empty;
            }

            // For OkNok the answer is returned even after a cancel, because ResponseText then
            // gives "True" or "False" from ConfirmOK.
            return ConfirmOK == true || inputType == InputType.OkNok ? vm.ResponseText : null;
        }
        public static void Prompt(string question, string title, string defaultValue = "",
      InputType inputType = InputType.Text, List<string> buttonitems = null, bool closeonleave = false)
        {
            MyDialog window = null;
            // Any exception while creating, setting up or showing the window is swallowed, so the
            // caller may then get no callback at all.
            try
            {
                window = new MyDialog(question, title, defaultValue, inputType, buttonitems, closeonleave);
                window.Owner = Application.Current.MainWindow;
                // CenterOwner positions the dialog relative to the Owner set just above.
                window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                window.Topmost = false;
                window.ShowInTaskbar = false;
                // Runs once the window has closed, when ConfirmOK holds the result of this
                // dialog's last OK or cancel. Confirmed and OkNok dialogs both pass ResponseText;
                // every other case passes null.
                window.Closed += (sender, args) =>
                {
                    if (ConfirmOK == true)
                    {
                        if (window != null)
                        {
                            MyDialogViewModel vm = window.DataContext as MyDialogViewModel;
                            if (vm != null)
                            {
                                LastPromptvalue?.Invoke(vm.ResponseText);
                            }
                        }
                    }
                    else if (inputType == InputType.OkNok)
                    {
                        if (window != null)
                        {
                            MyDialogViewModel vm = window.DataContext as MyDialogViewModel;
                            if (vm != null)
                            {
                                LastPromptvalue?.Invoke(vm.ResponseText);
                            }
                        }
                    }
                    else
                    {
                        LastPromptvalue?.Invoke(null);
                    }
                };

                window.ShowDialog(); 
            }
            catch (Exception)
            {
            }
        }
        public string txtQuestion
        {
            get => _txtQuestion;
            set
            {
                _txtQuestion = value;
                OnPropertyChanged("txtQuestion");
            }
        }
        public Visibility txtResponseVisibility
        {
            get => _txtResponseVisibility;
            set
            {
                _txtResponseVisibility = value;
                OnPropertyChanged("txtResponseVisibility");
            }
        }
        public Visibility txtPasswordResponseVisibility
        {
            get => _txtPasswordResponseVisibility;
            set
            {
                _txtPasswordResponseVisibility = value;
                OnPropertyChanged("txtPasswordResponseVisibility");
            }
        }
        public string txtResponse
        {
            get => _txtResponse;
            set
            {
                _txtResponse = value;
                OnPropertyChanged("txtResponse");
            }
        }
        public string txtPasswordResponse
        {
            get => _txtPasswordResponse;
            set
            {
                _txtPasswordResponse = value;
                OnPropertyChanged("txtPasswordResponse");
            }
        }
        public DateTime? txtDatePicker
        {
            get => _txtDatePicker;
            set
            {
                _txtDatePicker = value;
                OnPropertyChanged("txtDatePicker");
            }
        }
        /// <summary>
        /// Finishing as soon as a date is picked means date prompts need no OK press; closing the
        /// calendar with no date does nothing.
        /// </summary>
        public void TxtDatePicker_CalendarClosed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (txtDatePicker.HasValue == true)
                {
                    PerformComplete();
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "TxtDatePicker_CalendarClosed");
            }
        }
        /// <summary>
        /// Shared by OK and the date picker. An OnDialogOkClicked subscriber can reject the answer
        /// through PromptMessage. The dialog then stays open, the question is replaced by
        /// MessageToReturn, and the list answer is emptied until the next OK copies the selection
        /// again.
        /// </summary>
        private void PerformComplete()
        {
            try
            {
                // pickeditems now refers to the same list as selecteditems, so later changes to
                // the selection show in ResponseText until pickeditems is replaced.
                pickeditems = selecteditems;
                OkClickedEventArgs args = new OkClickedEventArgs()
                {
                    DialogResultToCheck =  ResponseText,
                    Input_Type = _inputType
                };
                OnDialogOkClicked?.Invoke(this, args);

                if (args.PromptMessage == false)
                {
                    // ConfirmOK is set before Close so that the Closed handling in Prompt and the
                    // check in PromptDirect see true.
                    ConfirmOK = true;
                    Close();
                }
                else
                {
                    // Keeps a later close by other means from being read as an OK.
                    ConfirmOK = false;
                    txtQuestion = args.MessageToReturn;
                    pickeditems = new List<string>();
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "PerformComplete");
            }
        }
        // Constructor for MyDialogViewModel
        public MyDialogViewModel(string question, string title, string defaultValue = ""
       , InputType inputType = InputType.Text,
       List<string> buttonitems = null, bool closeonleave = false)
        {
            // Set properties or perform initialization logic
            this.txtQuestion = question;
            // Blank or whitespace-only defaults leave txtResponse at its empty-string initial
            // value.
            if (string.IsNullOrWhiteSpace(defaultValue) == false)
            {
                this.txtResponse = defaultValue;
            }

            _inputType = inputType;
            // Each dialog starts unconfirmed, so closing it without OK never reads an earlier
            // dialog's OK.
            ConfirmOK = false;
        }

        /// <summary>
        /// Does not close any window itself; it only raises RequestClose for whatever has
        /// subscribed.
        /// </summary>
        public void Close()
        {
            try
            {
                RequestClose?.Invoke();
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "Close");
            }
        }
        /// <summary>
        /// Static, so each handler sees OK clicks from every dialog; the sender is the view model
        /// that raised it.
        /// </summary>
        public static event DialogOkClicked OnDialogOkClicked;
        public delegate void DialogOkClicked(object sender, OkClickedEventArgs e);
        /// <summary>
        /// Nullable and static: true after an accepted OK, false after a cancel, a rejection or
        /// construction.
        /// </summary>
        public static bool? ConfirmOK = false;



        public List<string> pickeditems = new List<string>();
        public List<string> selecteditems = new List<string>();
        private string _txtResponse = string.Empty;

        /// <summary>
        /// Gives the answer as a string according to the input type. Password answers can be null
        /// if nothing was entered. IBAN drops underscores and surrounding spaces, so "AB12_34__ "
        /// gives "AB1234". Lists join their picks with commas, so A and B give "A,B", and no picks
        /// gives an empty string. Date uses the current culture's short date, or null with no date.
        /// Every other type, OkNok included, gives "True" or "False" from ConfirmOK, with null read
        /// as "False".
        /// </summary>
        public string ResponseText
        {
            get
            {

                if (_inputType == InputType.Password)
                {
                    return txtPasswordResponse;
                }
                else if (_inputType == InputType.Text || _inputType == InputType.Numeric || _inputType == InputType.Letter || _inputType == InputType.Email || _inputType == InputType.Tel || _inputType == InputType.GSM)
                {
                    return txtResponse;
                }
                else if (_inputType == InputType.IBAN)
                {
                    return txtResponse.Replace("_", "").Trim();

                }
                else if (_inputType == InputType.List || _inputType == InputType.ListOneItem)
                {
                    return String.Join(",", pickeditems);
                }
                else if (_inputType == InputType.Date)
                {
                    return txtDatePicker?.ToShortDateString();
                }
                else
                {
                    return ConfirmOK?.ToString() ?? "False";
                }
            }
        }

        private void btnOk_Click()
        {
            try
            {
                PerformComplete();
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "btnOk_Click");
            }
        }
        /// <summary>
        /// Sets ConfirmOK directly and skips OnDialogOkClicked, so a cancel cannot be rejected by a
        /// handler.
        /// </summary>
        private void btnCancel_Click()
        {
            try
            {
                MyDialogViewModel.ConfirmOK = false;
                Close();
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "btnCancel_Click");
            }
        }

        /// <summary>
        /// Created on first read and then reused, so every binding gets the same command instance.
        /// </summary>
        public ICommand OKCommand
        {
            get
            {
                if (_OKCommand == null)
                {
                    _OKCommand = new CommandHandler(param => btnOk_Click(), true);
                }
                return _OKCommand;
            }
        }

        /// <summary>
        /// Built lazily like OKCommand; it routes to btnCancel_Click.
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                if (_CancelCommand == null)
                {
                    _CancelCommand = new CommandHandler(param => btnCancel_Click(), true);
                }
                return _CancelCommand;
            }
        }

    }

}
