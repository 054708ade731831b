/*
 * Lets staff raise the credit of the member currently loaded in the main view model, and prints a
 * receipt for it. The constructor attaches the page renderer to a PrintDocument and then loads the
 * member's photo, name and current credit, so the main view model and its member must already be
 * set when this is created. The OK command closes the form and adds an add-credit line for the
 * entered amount to the cart, with a back-reference to this view model. CheckPrintTicket prints
 * only when the SQL connection test passes, a bar ticket printer is configured and installed, and
 * printing is enabled. The page is drawn from the state at that moment.
 */
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon;
using Club_BarTender_Wpf.Customs;
using Club_BarTender_Wpf.Helpers;
using System;
using System.Collections.ObjectModel;
using System.Drawing.Printing;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace Club_BarTender_Wpf.ViewsModel
{
    public class CreditFormUserControlViewModel : BaseViewModel
    {
        #region Declares
        private bool _IsOkButtonPressed;
        private Visibility _PictureTopVisibility;
        private BitmapImage _BitmapImage;
        private string _Name;
        private string _CurrentCredit;
        private Brush _CurrentCreditForeground;
        private string _Amount;
        private bool _IsOkayButtonEnable;
        #endregion

        public event Action RequestClose;
        /// <summary>
        /// One document per form; because PrintPage is hooked once in the constructor, each Print
        /// call runs PrintTicket_PrintPage.
        /// </summary>
        PrintDocument PrintTicket = new PrintDocument();
        #region Constructor
        public CreditFormUserControlViewModel()
        {
            PrintTicket.PrintPage += new PrintPageEventHandler(PrintTicket_PrintPage);
            // Runs during construction, so the fields reflect whichever member is current at
            // creation; with no main view model they keep their defaults.
            CreditForm_Load();
        }
        #endregion

        #region Methods
        public void Close()
        {
            var handler = RequestClose;
            handler?.Invoke();
        }
        #endregion

        #region Properties
        public bool IsOkButtonPressed
        {
            get { return _IsOkButtonPressed; }
            set
            {
                _IsOkButtonPressed = value;
                OnPropertyChanged("IsOkButtonPressed");
            }
        }
        public Visibility PictureTopVisibility
        {
            get { return _PictureTopVisibility; }
            set
            {
                _PictureTopVisibility = value;
                OnPropertyChanged("PictureTopVisibility");
            }
        }
        public BitmapImage BitmapImage
        {
            get { return _BitmapImage; }
            set
            {
                _BitmapImage = value;
                OnPropertyChanged("BitmapImage");
            }
        }
        public string Name
        {
            get { return _Name; }
            set
            {
                _Name = value;
                OnPropertyChanged("Name");
            }
        }
        public string CurrentCredit
        {
            get { return _CurrentCredit; }
            set
            {
                _CurrentCredit = value;
                OnPropertyChanged("CurrentCredit");
            }
        }
        public Brush CurrentCreditForeground
        {
            get { return _CurrentCreditForeground; }
            set
            {
                _CurrentCreditForeground = value;
                OnPropertyChanged("CurrentCreditForeground");
            }
        }
        public string Amount
        {
            get { return _Amount; }
            set
            {
                _Amount = value;
                // Non-blank text enables OK but is not checked as a number; "abc" later makes
                // Convert.ToDecimal throw in AddItemToCart and in the print handler, where the
                // catch handles it.
                IsOkayButtonEnable = !String.IsNullOrWhiteSpace(value);
                OnPropertyChanged("Amount");
            }
        }
        public bool IsOkayButtonEnable
        {
            get { return _IsOkayButtonEnable; }
            set
            {
                _IsOkayButtonEnable = value;
                OnPropertyChanged("IsOkayButtonEnable");
            }
        }
        #endregion

        #region Print

        private void PrintTicket_PrintPage(object sender, PrintPageEventArgs ev)
        {
            try
            {
                // YPos is the running vertical position; each block adds its own spacing.
                float YPos = 0;

                var leftMargin = ev.MarginBounds.Left;
                var topMargin = ev.MarginBounds.Top;

                string line = String.Empty;

                var brush = new System.Drawing.SolidBrush(System.Drawing.Color.Black);

                // Returns before drawing any text when there is no main view model.
                if (CurrentMainViewModel == null) { return; }

                // The logo is optional; when the file is absent, the text is drawn as usual.
                string strFullFileName = ClientFolders.Content("logo_ticket.bmp");
                if (File.Exists(strFullFileName))
                {
                    using (var img = System.Drawing.Image.FromFile(strFullFileName))
                    {
                        // The logo fills a 50×50 box at (5,5), which is why the club name starts
                        // at x=60.
                        var imgRectangle = new System.Drawing.Rectangle(5, 5, 50, 50);
                        ev.Graphics.DrawImage(img, imgRectangle);
                    }
                }

                // Worked layout: the name is at 24 and the ticket line at 56, then 66 plus 20 per
                // header line. Two header lines land at 86 and 106, and the customer line at 136.
                YPos = 24;
                line = Club.Description;
                ev.Graphics.DrawString(line, app.FontTahoma12Bold, brush, 60, YPos, new System.Drawing.StringFormat());
                YPos += 32;


                line = $"{Translate("btnTicket")} {CurrentMainViewModel.SelectedPosPoint.Description}";
                ev.Graphics.DrawString(line, app.FontTahoma8Regular, brush, 5, YPos, new System.Drawing.StringFormat());

                YPos += 10;
                // Both CRLF and LF end a line, and empty lines are kept, so a blank header line
                // still moves the text down by 20.
                foreach (var headerLine in Club.TicketHeader.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None))
                {
                    YPos += 20;
                    line = headerLine.Trim();
                    ev.Graphics.DrawString(line, app.FontTahoma8Regular, brush, 5, YPos, new System.Drawing.StringFormat());
                }
                YPos += 30;

                line = $"{Translate("lblcustomer")}: {CurrentMainViewModel.mMember.FullName}";
                ev.Graphics.DrawString(line, app.FontTahoma8Regular, brush, 5, YPos, new System.Drawing.StringFormat());
                YPos += 20;

                line = $"{Translate("lblmemberid")}: " + $"{CurrentMainViewModel.mMember.MemberId}";
                ev.Graphics.DrawString(line, app.FontTahoma8Regular, brush, 5, YPos, new System.Drawing.StringFormat());
                YPos += 20;

                // Amount goes through Convert.ToDecimal with the current culture and then currency
                // rounding; non-numeric text throws here, and the catch ends the page at this
                // line.
                line = $"{Translate("btnadd")} {ConnectedUser.RoundMoneyCurrency(Convert.ToDecimal(Amount))} / {CurrentMainViewModel.mPayMethod.Description}";
                ev.Graphics.DrawString(line, app.FontTahoma8Regular, brush, 5, YPos, new System.Drawing.StringFormat());
                YPos += 20;

                // Shows the member's credit as held when the page is rendered.
                line = $"{Translate("lblcredit")}: {ConnectedUser.RoundMoneyNoRuleCurrency(CurrentMainViewModel.mMember.Credit)}";
                ev.Graphics.DrawString(line, app.FontTahoma8Regular, brush, 5, YPos, new System.Drawing.StringFormat());
                YPos += 30;

                // Footer lines step by 16 rather than 20.
                foreach (var footerLine in Club.TicketFooter.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None))
                {
                    YPos += 16;
                    line = footerLine.Trim();
                    ev.Graphics.DrawString(line, app.FontTahoma8Regular, brush, 5, YPos, new System.Drawing.StringFormat());
                }
                YPos += 30;
                // Stamped with the current date and time in the current culture's short formats,
                // and with the logged-in employee's name.
                line = $"{Translate("lbldate")} {DateTime.Now.ToShortDateString()} {DateTime.Now.ToShortTimeString()} / {CurrentEmployee.FullName}";
                ev.Graphics.DrawString(line, app.FontTahoma8Regular, brush, 5, YPos, new System.Drawing.StringFormat());

                brush.Dispose();
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "PrintTicket_PrintPage");
            }
        }
        #endregion

        #region Events
        void CreditForm_Load()
        {
            try
            {
                if (CurrentMainViewModel == null) { return; }

                PictureTopVisibility = Visibility.Visible;

                // A member with an image hash gets a picture URL built from the member id and
                // hash; otherwise the generic no-member image is used. Both paths are appended to
                // baseUrl.
                var imageUrl = !String.IsNullOrEmpty(CurrentMainViewModel.mMember.ImageHash) ? ConvertStringImageUrlToBitmapSource(baseUrl + string.Format("/Home/ShowMemberImage?id={0}&hash={1}", CurrentMainViewModel.mMember.MemberId, CurrentMainViewModel.mMember.ImageHash)) : ConvertStringImageUrlToBitmapSource(baseUrl + "/Home/ShowNoMemberImage");
                BitmapImage = imageUrl;

                Name = CurrentMainViewModel.mMember.FullName;
                SetCredit();
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "CreditForm_Load");
            }
        }
        public void CheckPrintTicket()
        {
            try
            {
                // The connection test runs first, so nothing prints while it fails.
                if (!TestConnection.TestSqlConnection()) { return; }

                if (CurrentMainViewModel == null) { return; }
                // An empty printer name or disabled printing skips the printer scan entirely.
                if (ClubLogon.ClientSettings.BarTicketPrinter.Length > 0 && CurrentMainViewModel.mPrintEnabled)
                {
                    foreach (String strPrinter in System.Drawing.Printing.PrinterSettings.InstalledPrinters)
                    {
                        // Exact, case-sensitive match against installed printer names; if none
                        // matches, nothing prints and no error is raised.
                        if (strPrinter == ClubLogon.ClientSettings.BarTicketPrinter)
                        {
                            //found the printer to print to.
                            PrintTicket.PrinterSettings.PrinterName = ClubLogon.ClientSettings.BarTicketPrinter;
                            // Print leads to PrintTicket_PrintPage, which reads Amount and the
                            // member at that time.
                            PrintTicket.Print();
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "CheckPrintTicket");
            }
        }
        void SetCredit()
        {
            try
            {
                if (CurrentMainViewModel == null) { return; }

                // Builds "label value" from the translated label and the credit rounded for
                // display.
                CurrentCredit = Translate("lblCurrentCredit");
                CurrentCredit += $" {ConnectedUser.RoundMoneyNoRuleCurrency(CurrentMainViewModel.mMember.Credit)}";
                // Only negative credit is red; zero and positive credit are white.
                if (CurrentMainViewModel.mMember.Credit < Decimal.Zero) { CurrentCreditForeground = Brushes.Red; }
                else { CurrentCreditForeground = Brushes.White; }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "SetCredit");
            }
        }
        #endregion

        private void AddItemToCart()
        {
            try
            {
                if (CurrentMainViewModel == null) { return; }
                if (CurrentMainViewModel.CalculationPageViewModel == null) { return; }

                var tag = new Models.AddedArticleTag() { Discription = Translate("BTNRAISECREDIT") };
                // The amount is neither normalised nor checked here; Convert.ToDecimal uses the
                // current culture, and if it fails the catch below leaves the cart unchanged.
                var newArticle = new AddedPosItemCustomControl()
                {
                    IsItemAddCredit = true,
                    IsAskPrice = false,
                    Tag = tag,
                    ItemName = tag.Discription,
                    ItemPrice = Convert.ToDecimal(Amount),
                    ItemCurrency = ConnectedUser.Currency,
                    DataContext = CurrentMainViewModel,
                    ItemPriceExVat = Decimal.Zero,
                    Vat = Decimal.Zero,
                    QuantityText = "1",
                    IsDiscountButtonEnabled = false,
                    IsQuantityEditable = false,
                    IsAddCoupon = false,
                    CreditFormUserControlViewModel = this
                };

                // A missing collection is created through the public property, while the add below
                // goes through the backing field _AddedArticlesItem.
                if (CurrentMainViewModel.CalculationPageViewModel.AddedArticlesItem == null)
                {
                    CurrentMainViewModel.CalculationPageViewModel.AddedArticlesItem = new ObservableCollection<AddedPosItemCustomControl>();
                }

                CurrentMainViewModel.CalculationPageViewModel._AddedArticlesItem.Add(newArticle);
                // The collection is assigned back through the property and totals are recomputed
                // after the add.
                CurrentMainViewModel.CalculationPageViewModel.AddedArticlesItem = CurrentMainViewModel.CalculationPageViewModel._AddedArticlesItem;

                CurrentMainViewModel.CalculationPageViewModel.RefreshTotalAmounts();
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "AddItemToCart");
            }
        }

        #region Commands

        #region CloseCommand
        ICommand closeCommand;
        public ICommand CloseCommand
        {
            get
            {
                return closeCommand ?? (closeCommand = new CommandHandler(
                  param =>
                  {
                      // Cancelling records that OK was not pressed before RequestClose is raised,
                      // so listeners can tell the two outcomes apart.
                      IsOkButtonPressed = false;
                      Close();
                      return;
                  },
                  true));
            }
        }
        #endregion

        #region OkCommand
        ICommand okCommand;
        public ICommand OkCommand
        {
            get
            {
                return okCommand ?? (okCommand = new CommandHandler(
                  param =>
                  {
                      // The flag is set and close listeners run before the credit line is added to
                      // the cart.
                      IsOkButtonPressed = true;

                      Close();

                      AddItemToCart();
                  },
                  true));
            }
        }
        #endregion

        #endregion
    }
}
