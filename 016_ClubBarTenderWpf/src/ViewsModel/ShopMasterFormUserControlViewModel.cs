/*
 * Drives a payment dialog that asks an external payment terminal, over HTTP, to debit a member and
 * then waits for the money. The constructor records a new transaction row, starts a one-second
 * DispatcherTimer and posts the debit request. Each tick polls the terminal through IsPayed and
 * blinks PictureVisibility. Once the reported amount equals the requested one, the row gets status
 * 2, the timer is stopped and the hosting window, taken from the user control's Tag, is closed.
 * Cancel instead sends a cancel command and marks the row cancelled with status -1. All requests
 * go through SendClubRequest, which stops polling on a failure.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using System.Xml;
using Club_BarTender_Wpf.Customs;
using Club_BarTender_Wpf.Views;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer.DLPosTableAdapters;
using Drabezo.Utilities.SmartCard;
using static Drabezo.TorveNo.DataLayer.DLPos;

namespace Club_BarTender_Wpf.ViewsModel
{
    public class ShopMasterFormUserControlViewModel: BaseViewModel
    {
        /// <summary>
        /// Its Tag is expected to hold the hosting Window; Cancel, CheckTransaction and
        /// CancelCommand close that window.
        /// </summary>
        private ShopMasterFormUserControl lShopMasterFormUserControl;
        /// <summary>
        /// Polls once a second. Dispose sets it to null, which makes repeated Dispose calls do
        /// nothing.
        /// </summary>
        private DispatcherTimer Timer1;
        private readonly string mText;
        private string _Message;
        private bool _IsOkButtonEnable;
        private string _CloseButtonText;
        private Visibility _PictureVisibility;
        /// <summary>
        /// Requested amount in currency units; it is sent and compared in cents.
        /// </summary>
        private readonly decimal mAmount;
        internal int mTransactionId;
        /// <summary>
        /// Reloaded copy of the inserted row. It stays null when the reload does not return exactly
        /// one row, and Cancel then skips its database update.
        /// </summary>
        internal STTRANSACTIONRow mTransactionRow;
        internal Member mMember;
        /// <summary>
        /// Set true on the paid path; IsCancelButtonPressed is set on the cancel path.
        /// </summary>
        private bool _IsOkButtonPressed = false;
        private bool _IsCancelButtonPressed = false;
        private ICommand okCommand;
        private ICommand cancelCommand;

        public ShopMasterFormUserControlViewModel(string aDescription, Decimal aAmount , Member aMember , ShopMasterFormUserControl shopMasterFormUserControl)
        {
            lShopMasterFormUserControl = shopMasterFormUserControl;
            mText = aDescription;
            Message = aDescription;
            mAmount = aAmount;
            mMember = aMember;
            // Runs the adapter's set-cancelled update for this machine name before the new
            // transaction row is inserted.
            ConnectedUser.TableAdapters.TRANSACTIONTableAdapter.UpdateSetCancelled(System.Environment.MachineName);
            // The insert returns the id of the row just inserted; it becomes the TransactionReference
            // sent to the terminal.
            this.mTransactionId = ConnectedUser.TableAdapters.TRANSACTIONTableAdapter.Insert(mMember.MemberId, new Decimal?(mAmount), System.DateTime.Now, CurrentEmployee.FullName, System.Environment.MachineName, Club.Id, new System.DateTime?(), "", "", "", "", 0, "", "ShopMaster");
            // Reads the new row back by id to get its serial_no, model and transaction_id, which
            // Cancel needs for its update.
            STTRANSACTIONDataTable sttransactionDataTable = new STTRANSACTIONDataTable();
            ConnectedUser.TableAdapters.TRANSACTIONTableAdapter.FillById(sttransactionDataTable, this.mTransactionId);
            if (sttransactionDataTable.Rows.Count == 1)
                this.mTransactionRow = sttransactionDataTable[0];
            // The timer is created on the constructing thread, so its ticks queue on that thread's
            // dispatcher. The first poll therefore cannot run until the constructor, including the
            // synchronous debit request below, has finished.
            this.Timer1 = new DispatcherTimer();
            this.Timer1.Interval = TimeSpan.FromSeconds(1.0);
            this.Timer1.Tick += new EventHandler(this.Timer1_Tick);
            this.Timer1.Start();
            // Shows the waiting text and disables OK, replacing the description just assigned to
            // Message.
            this.MessageForm_Load();
            this.SendAmount(this.mAmount);
        }


        #region Message managment
        public string Message
        {
            get { return _Message; }
            set
            {
                _Message = value;
                OnPropertyChanged("Message");
            }
        }
        /// <summary>
        /// Appends a new line to Message; the setter then raises the change notification for the
        /// whole text.
        /// </summary>
        public void AddInfo(string aText)
        {
            Message += Environment.NewLine +  aText;
        }
        /// <summary>
        /// Sends the terminal a cancel command, then marks the row with the cancelled label and
        /// status -1, keyed by the reloaded row's serial_no, model and transaction_id. The timer is
        /// stopped here only when the hosting window is found and closed.
        /// </summary>
        public void Cancel()
        {
            try
            {
                this.SendCancel();

                if (this.mTransactionRow != null)
                    ConnectedUser.TableAdapters.TRANSACTIONTableAdapter.UpdateTransaction(new DateTime?(System.DateTime.Now), Environment.MachineName, "", "", Translate("LBLCANCELLED"), -1, this.mTransactionRow.serial_no, this.mTransactionRow.model, this.mTransactionRow.transaction_id);
                IsCancelButtonPressed = true;
                if (lShopMasterFormUserControl != null )
                { 
                    var window = lShopMasterFormUserControl.Tag as Window;
                    if (window != null)
                    {
                        window.Close();
                        Dispose();
                    }
                
                }

            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(Cancel));
            }
        }


        #endregion Message managment

        #region IsOkButtonEnable
        public bool IsOkButtonEnable
        {
            get { return _IsOkButtonEnable; }
            set
            {
                _IsOkButtonEnable = value;
                OnPropertyChanged("IsOkButtonEnable");
            }
        }
        #endregion IsOkButtonEnable

        #region CloseButtonText
        public string CloseButtonText
        {
            get { return _CloseButtonText; }
            set
            {
                _CloseButtonText = value;
                OnPropertyChanged("CloseButtonText");
            }
        }
        #endregion CloseButtonText


 

        /// <summary>
        /// Called once from the constructor to show the waiting state: the OK button is disabled
        /// and the close button shows the cancel label.
        /// </summary>
        private void MessageForm_Load()
            {
            try
                {
                AddDebugLog("Waiting for ShopMaster", default(System.Drawing.Color), nameof(MessageForm_Load));
                Message = "Waiting for ShopMaster";
                IsOkButtonEnable = false;
                CloseButtonText = Translate("btnCancel");

            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "MessageForm_Load");
            }
        }

       

        #region PictureVisibility
        public Visibility PictureVisibility
        {
            get { return _PictureVisibility; }
            set
            {
                _PictureVisibility = value;
                OnPropertyChanged("PictureVisibility");
            }
        }
        #endregion PictureVisibility

        public bool IsOkButtonPressed
        {
            get { return _IsOkButtonPressed; }
            set
            {
                _IsOkButtonPressed = value;
                OnPropertyChanged("IsOkButtonPressed");
            }
        }

        public bool IsCancelButtonPressed
        {
            get { return _IsCancelButtonPressed; }
            set
            {
                _IsCancelButtonPressed = value;
                OnPropertyChanged("IsCancelButtonPressed");
            }
        }
        /// <summary>
        /// Called on every tick. On a paid result the row gets status 2 by mTransactionId and the
        /// pressed flag is set. The timer is stopped before the window closes, so no further tick
        /// polls a finished transaction.
        /// </summary>
        public void CheckTransaction()
        {
            try
            {

                if (IsPayed())
                {
                    ConnectedUser.TableAdapters.TRANSACTIONTableAdapter.UpdateTransaction(new DateTime?(System.DateTime.Now), Environment.MachineName, "", "", "", 2, "", "ShopMaster", this.mTransactionId);
                   IsOkButtonPressed = true;
                    Dispose();
                    if (lShopMasterFormUserControl != null)
                    {
                        var window = lShopMasterFormUserControl.Tag as Window;
                        if (window != null)
                        {
                            window.Close();
                           
                        }
                    }
                  

                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "CheckTransaction");
            }
        }
        private void Timer1_Tick(object sender, EventArgs e)
        {
            try
            {
                
                this.CheckTransaction();
                // Flips on every tick, giving a blink that changes state once a second.
                this.PictureVisibility = this.PictureVisibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "Timer1_Tick");
            }
        }

        /// <summary>
        /// Stops the timer and detaches the handler. Removing a newly created delegate works
        /// because delegates compare equal by target and method.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (this.Timer1 != null)
                {
                    this.Timer1.Stop();
                    this.Timer1.Tick -= new EventHandler(this.Timer1_Tick);
                    this.Timer1 = null;
                }
             
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "Dispose");
            }
        }

        private void SendAmount(Decimal aAmount)
        {
            try
            {
               
                // Amount in cents with no decimals; Math.Round on a decimal rounds halves to even.
                // Example: 12.50 becomes "1250", and 0.125 becomes 12.5 and then 12.
                string str = Math.Round(aAmount * new Decimal(100), 0).ToString();
                // The reply is ignored; the result of the debit is learned only by polling in
                // IsPayed.
                this.SendClubRequest("<?xml version='1.0'?>\r\n<DebitRequest xmlns='http://download.antenor.eu/APS/ShopmasterXML' xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' xsi:schemaLocation='http://download.antenor.eu/APS/ShopmasterXML  http://download.antenor.eu/APS/ShopmasterXML/ASMP.xsd' asmpversion='1.0'>\r\n<Transaction><AmountRequested units='eurocent'>" + str + "</AmountRequested><TransactionIssuer>" + this.mMember.FullName + "</TransactionIssuer><TransactionReference>" + this.mTransactionId + "</TransactionReference></Transaction>\r\n</DebitRequest >\r\n");
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "SendAmount");
            }
        }

        /// <summary>
        /// Posts the XML as UTF-8 to the configured URL and returns the body from its first '&lt;'
        /// onward. It returns an empty string when the body has no '&lt;' or the request fails.
        /// </summary>
        private string SendClubRequest(string aXML)
        {
            string stringResult;
            try
            {
                
                AddDebugLog("SendClubRequest Input: " + aXML, default, "SendClubRequest");
                WebRequest webRequest = WebRequest.Create(ClubLogon.ClientSettings.ShopMasterUrl);
                webRequest.Method = "POST";
                byte[] bytes = Encoding.UTF8.GetBytes(aXML);
                webRequest.ContentType = "application/xml";
                webRequest.ContentLength = bytes.Length;
                using (Stream requestStream = webRequest.GetRequestStream())
                    requestStream.Write(bytes, 0, bytes.Length);
                using (WebResponse response = webRequest.GetResponse())
                {
                    using (Stream responseStream = response.GetResponseStream())
                    {
                        using (StreamReader streamReader = new StreamReader(responseStream, Encoding.UTF8))
                        {
                            string str = streamReader.ReadToEnd();
                            this.AddDebugLog("SendClubRequest Return: " + str, new System.Drawing.Color(), "SendClubRequest");
                            // Leading non-XML text is cut off so the reply can be parsed. Example:
                            // "OK <x/>" becomes "<x/>", while a body with no '<' at all yields an
                            // empty string.
                            if (!str.Trim().StartsWith("<"))
                            {
                                if (!str.Contains("<"))
                                    return "";
                                int index = str.IndexOf("<");
                                str = str.Substring(index);
                            }
                            stringResult = str;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A network or server failure stops polling, so an unreachable terminal is not
                // retried and reported again every second.
                if (this.Timer1 != null)
                    this.Timer1.Stop();
                this.ShowStandardError(ex, "", "Shopmaster not found");
                stringResult = "";
            }

            return stringResult;

        }

        private void SendCancel()
        {
            try
            {
                // Fixed cancel command; its reply is ignored.
                string str = "<?xml version='1.0'?>\r\n<CommandRequest xmlns='http://download.antenor.eu/APS/ShopmasterXML' xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' xsi:schemaLocation='http://download.antenor.eu/APS/ShopmasterXML  http://download.antenor.eu/APS/ShopmasterXML/ASMP.xsd' asmpversion='1.0'>\r\n<Cancel>1</Cancel>\r\n</CommandRequest>\r\n";
                this.SendClubRequest(str);
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "SendCancel");
            }
        }
        private bool IsPayed()
        {
            try
            {
                // Asks the terminal for its state; a reply that mentions AmountReceived carries
                // the received amount in cents.
                string input = "<?xml version='1.0'?>\r\n<StateRequest xmlns='http://download.antenor.eu/APS/ShopmasterXML' xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' xsi:schemaLocation='http://download.antenor.eu/APS/ShopmasterXML  http://download.antenor.eu/APS/ShopmasterXML/ASMP.xsd' asmpversion='1.0'>\r\n<StateType>101</StateType>\r\n</StateRequest>\r\n";
                string responseText = this.SendClubRequest(input);
                AddDebugLog(responseText, default, nameof(IsPayed));
                Decimal result = 0;
                // Case-insensitive presence check; without a match, result stays 0.
                if (responseText.ToUpper().Contains("AMOUNTRECEIVED"))
                {
                    XmlDocument xmlDocument = new XmlDocument();
                    // With no resolver, references in the reply to external entities or DTDs are
                    // not fetched.
                    xmlDocument.XmlResolver = null;
                    responseText = responseText.Replace(Environment.NewLine, " ");
                    xmlDocument.LoadXml(responseText);
                    if (decimal.TryParse(xmlDocument.GetElementsByTagName("AmountReceived")[0].InnerText, out var outcome))
                    {
                        result = outcome;
                        // Converts cents back to currency units: 1250 becomes 12.50.
                        result /= new decimal(100);
                        Message = $"ShopMaster ontvangen {result} EURO";
                    }
                }
                // The requested amount is rounded to cents the same way SendAmount does, so 12.50
                // requested and 1250 received compare equal. A requested amount of zero matches
                // even when no amount was reported.
                if (result == Math.Round(mAmount * new Decimal(100), 0) / new decimal(100))
                {
                    return true;
                }
                else
                {
                    return false;
                }

            }
            catch (Exception ex)
            {
                // A parse or request error counts as not paid, so polling goes on at the next tick
                // unless the timer was stopped.
                HandleGeneralError(ex, "IsPayed");
                return false;
            }
        }

        /// <summary>
        /// The OK button runs the same path as Cancel: cancel command, cancelled status and window
        /// close.
        /// </summary>
        public ICommand OkCommand
        {
            get
            {
                return okCommand ?? (okCommand = new CommandHandler(param =>
                {
                    Cancel();
                },
                true));
            }
        }
        /// <summary>
        /// Closes the window and stops the timer without contacting the terminal or updating the
        /// transaction row.
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                return cancelCommand ?? (cancelCommand = new CommandHandler(param =>
                {
                    if (lShopMasterFormUserControl != null)
                    {

                        var window = lShopMasterFormUserControl.Tag as Window;
                        if (window != null)
                        {
                            window.Close();
                            Dispose();
                        }


                    }

                },
                true));
            }
        }



    }
}
