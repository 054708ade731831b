/*
 * Holds the bindable enabled and visibility flags for the main view's buttons, along with the
 * payment, serial-input and theme logic that drives them. Each flag setter stores its value and
 * raises a change notification. SetButtons recomputes all the flags from the current employee,
 * member, balance-check state and selected POS point. The serial handler turns one CR-terminated
 * line into a code and passes it to UpdateProgress on the UI thread. PayByTerminal either hands
 * the amount to SendAmountToTerminal's modal forms, or inserts a transaction row and waits on
 * ShowDialogWindowAndWaitAsync.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Drabezo.TorveNo.BusinessLayer;
using System.Drawing;
using System.IO.Ports;
using Club_BarTender_Wpf.Views;
using Club_BarTender_Wpf.Customs;
using Club_BarTender_Wpf.Models;

namespace Club_BarTender_Wpf.ViewsModel
{
	public partial class MainViewModel : BaseViewModel
	{
		/// <summary>
		/// Every flag below uses the same pattern: the setter raises OnPropertyChanged on each
		/// assignment, even when the value is unchanged. SetButtons therefore refreshes every bound
		/// control each time it runs.
		/// </summary>
		public bool IsLockButtonEnabled
		{
			get { return _IsLockButtonEnabled; }
			set
			{
				_IsLockButtonEnabled = value;
				OnPropertyChanged("IsLockButtonEnabled");
			}
		}

		/// <summary>
		/// Besides storing the flag, the setter keeps AddCreditButtonOpacity in step: 1.0 when
		/// enabled and 0.3 when disabled. The opacity notification is raised before the enabled
		/// notification.
		/// </summary>
		public bool IsAddCreditButtonEnabled
		{
			get { return _IsAddCreditButtonEnabled; }
			set
			{
				_IsAddCreditButtonEnabled = value;
                if (value)
                {
                    AddCreditButtonOpacity = 1.0;
                }
                else
                {
                    AddCreditButtonOpacity = 0.3;
                }
				OnPropertyChanged("IsAddCreditButtonEnabled");
			}
		}

        public double AddCreditButtonOpacity
        {
            get { return _AddCreditButtonOpacity; }
            set
            {
                _AddCreditButtonOpacity = value;
                OnPropertyChanged("AddCreditButtonOpacity");
            }
        }

		public bool IsPayWithCreditButtonEnabled
		{
			get { return _IsPayWithCreditButtonEnabled; }
			set
			{
				_IsPayWithCreditButtonEnabled = value;
				OnPropertyChanged("IsPayWithCreditButtonEnabled");
			}
		}


		public bool IsLeftNavigationViewEnabled
		{
			get { return _IsLeftNavigationViewEnabled; }
			set
			{
				_IsLeftNavigationViewEnabled = value;
				OnPropertyChanged("IsLeftNavigationViewEnabled");
			}
		}

		public bool IsDiscountButtonEnabled
		{
			get { return _IsDiscountButtonEnabled; }
			set
			{
				_IsDiscountButtonEnabled = value;
				OnPropertyChanged("IsDiscountButtonEnabled");
			}
		}

		public bool IsUnoButtonEnabled
		{
			get { return _IsUnoButtonEnabled; }
			set
			{
				_IsUnoButtonEnabled = value;
				OnPropertyChanged("IsUnoButtonEnabled");
			}
		}

		public bool IsModuleButtonEnabled
		{
			get { return _IsModuleButtonEnabled; }
			set
			{
				_IsModuleButtonEnabled = value;
				OnPropertyChanged("IsModuleButtonEnabled");
			}
		}

		public bool IsTodayButtonEnabled
		{
			get { return _IsTodayButtonEnabled; }
			set
			{
				_IsTodayButtonEnabled = value;
				OnPropertyChanged("IsTodayButtonEnabled");
			}
		}

		/// <summary>
		/// This holds a Visibility value rather than a bool, so it binds straight to a control's
		/// Visibility. SetButtons chooses Visible or Collapsed.
		/// </summary>
		public Visibility IsStockButtonVisible
		{
			get { return _IsStockButtonVisible; }
			set
			{
				_IsStockButtonVisible = value;
				OnPropertyChanged("IsStockButtonVisible");
			}
		}

		public Visibility IsTableButtonVisible
		{
			get { return _IsTableButtonVisible; }
			set
			{
				_IsTableButtonVisible = value;
				OnPropertyChanged("IsTableButtonVisible");
			}
		}
		public Visibility IsSubscriptionButtonVisible
		{
			get { return _IsSubscriptionButtonVisible; }
			set
			{
				_IsSubscriptionButtonVisible = value;
				OnPropertyChanged("IsSubscriptionButtonVisible");
			}
		}
		public bool IsCashOperationsButtonEnabled
		{
			get { return _IsCashOperationsButtonEnabled; }
			set
			{
				_IsCashOperationsButtonEnabled = value;
				OnPropertyChanged("IsCashOperationsButtonEnabled");
			}
		}
		public bool IsClubBalanceOperationEnabled
		{
			get { return _IsClubBalanceOperationEnabled; }
			set
			{
				_IsClubBalanceOperationEnabled = value;
				OnPropertyChanged("IsClubBalanceOperationEnabled");
			}
		}

		public bool IsShopMasterEnabled
		{
			get { return _IsShopMasterEnabled; }
			set
			{
				_IsShopMasterEnabled = value;
				OnPropertyChanged("IsShopMasterEnabled");
			}
		}
		
        public bool IsSetPrintButtonEnabled
        {
            get { return _IsSetPrintButtonEnabled; }
            set
            {
                _IsSetPrintButtonEnabled = value;
                OnPropertyChanged("IsSetPrintButtonEnabled");
            }
        }

        public bool IsOpenDrawerButtonEnabled
        {
            get { return _IsOpenDrawerButtonEnabled; }
            set
            {
                _IsOpenDrawerButtonEnabled = value;
                OnPropertyChanged("IsOpenDrawerButtonEnabled");
            }
        }

		public bool IsGiftCardButtonEnabled
		{
			get { return _IsGiftCardButtonEnabled; }
			set
			{
				_IsGiftCardButtonEnabled = value;
				OnPropertyChanged("IsGiftCardButtonEnabled");
			}
		}

		public bool IsSelectedPosPointButtonEnable
		{
			get { return _IsSelectedPosPointButtonEnable; }
			set
			{
				_IsSelectedPosPointButtonEnable = value;
				OnPropertyChanged("IsSelectedPosPointButtonEnable");
			}
		}

		public bool IsTicketButtonEnabled
		{
			get { return _IsTicketButtonEnabled; }
			set
			{
				_IsTicketButtonEnabled = value;
				OnPropertyChanged("IsTicketButtonEnabled");
			}
		}
		
		public bool IsSentToTableButtonEnabled
		{
			get { return _IsSentToTableButtonEnabled; }
			set
			{
				_IsSentToTableButtonEnabled = value;
				OnPropertyChanged("IsSentToTableButtonEnabled");
			}
		}

		public Visibility PayWithClubBalanceButtonVisibility
		{
			get { return _PayWithClubBalanceButtonVisibility; }
			set
			{
				_PayWithClubBalanceButtonVisibility = value;
				OnPropertyChanged("PayWithClubBalanceButtonVisibility");
			}
		}

		public Visibility OpenDrawerButtonVisibility
		{
			get { return _OpenDrawerButtonVisibility; }
			set
			{
				_OpenDrawerButtonVisibility = value;
				OnPropertyChanged("OpenDrawerButtonVisibility");
			}
		}

		public Visibility UndoButtonVisibility
		{
			get { return _UndoButtonVisibility; }
			set
			{
				_UndoButtonVisibility = value;
				OnPropertyChanged("UndoButtonVisibility");
			}
		}

		public Visibility TopButtonVisibility
		{
			get { return _TopButtonVisibility; }
			set
			{
				_TopButtonVisibility = value;
				OnPropertyChanged("TopButtonVisibility");
			}
		}

		public Visibility BottumButtonVisibility
		{
			get { return _BottumButtonVisibility; }
			set
			{
				_BottumButtonVisibility = value;
				OnPropertyChanged("BottumButtonVisibility");
			}
		}

		public Visibility ChangeStockButtonVisibility
		{
			get { return _ChangeStockButtonVisibility; }
			set
			{
				_ChangeStockButtonVisibility = value;
				OnPropertyChanged("ChangeStockButtonVisibility");
			}
		}

		public Visibility EmployeeFilterVisibility
		{
			get { return _EmployeeFilterVisibility; }
			set
			{
				_EmployeeFilterVisibility = value;
				OnPropertyChanged("EmployeeFilterVisibility");
			}
		}

		public Visibility PaymentFilterVisibility
		{
			get { return _PaymentFilterVisibility; }
			set
			{
				_PaymentFilterVisibility = value;
				OnPropertyChanged("PaymentFilterVisibility");
			}
		}

		public Visibility PrintButtonVisibility
		{
			get { return _PrintButtonVisibility; }
			set
			{
				_PrintButtonVisibility = value;
				OnPropertyChanged("PrintButtonVisibility");
			}
		}

		public Visibility PrintOptionsVisibility
		{
			get { return _PrintOptionsVisibility; }
			set
			{
				_PrintOptionsVisibility = value;
				OnPropertyChanged("PrintOptionsVisibility");
			}
		}
		

		public Visibility SentTotableButtonVisibility
		{
			get { return _SentTotableButtonVisibility; }
			set
			{
				_SentTotableButtonVisibility = value;
				OnPropertyChanged("SentTotableButtonVisibility");
			}
		}

		// Receive data from comport
		private void mComPort_DataReceived_Mifare(object sender, SerialDataReceivedEventArgs e)
		{
			try
			{
				var sp = (SerialPort)sender;

				var data = string.Empty;
				var hex = false;
				while (true)
				{
					int b = 0;
					try
					{
						b = sp.ReadChar();
					}
					catch (Exception) { }
					// A failed ReadChar leaves b at 0, so a read error or timeout ends the handler
					// the same way a NUL does. Any characters gathered so far are discarded and
					// UpdateProgress is not called.
					if (b == 0) // NUL
					{
						return;
					}
					// Byte 2 switches on hex mode for the rest of this line. The byte itself is
					// never appended, because only values above 10 are added to data.
					if (b == 2)
					{
						hex = true;
					}
					if (b == 10) // LF
					{
						continue;
					}
					// CR ends the line. The '?' characters are stripped first; in hex mode every
					// character outside 0-9 and uppercase A-F is then removed as well, which
					// includes lowercase letters.
					if (b == 13) // CR
					{
						data = data.Replace("?", string.Empty);
						if (hex)
						{
							// Remove chars other than 4-bit hex
							var hexChars = "0123456789ABCDEF";
							var chars = data.ToCharArray();
							data = string.Empty;
							foreach (var c in chars)
							{
								if (hexChars.IndexOf(c) != -1)
								{
									data += c.ToString();
								}
							}
						}
						// Eight hex characters are treated as four byte pairs and written in
						// reverse pair order. For example, "A1B2C3D4" becomes "D4C3B2A1". Lines of
						// any other length, or lines without hex mode, pass through unchanged.
						if (data.Length == 8 && hex)
						{
							var sb = new StringBuilder(data.Substring(6));
							sb.Append(data.Substring(4, 2));
							sb.Append(data.Substring(2, 2));
							sb.Append(data.Substring(0, 2));
							data = sb.ToString();
						}
						else if (data.Length == 14 && hex)
						{
							var sb = new StringBuilder(data.Substring(12));
							sb.Append(data.Substring(10, 2));
							sb.Append(data.Substring(8, 2));
							sb.Append(data.Substring(6, 2));
							sb.Append(data.Substring(4, 2));
							sb.Append(data.Substring(2, 2));
							sb.Append(data.Substring(0, 2));
							data = sb.ToString();
						}
                        // SerialPort raises DataReceived on a worker thread, so the result is
                        // marshalled onto the UI dispatcher. Invoke blocks this thread until
                        // UpdateProgress has finished.
                        App.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            this.UpdateProgress(data.Trim());
                        }));
                        data = string.Empty;
						return;
					}
					// Only codes above 10 are kept. CR (13) has already returned by this point, so
					// characters 1 to 10 are never added to data.
					if (b > 10)
					{
						data += (((Char)b).ToString());
					}
				}
			}
			catch (Exception ex) { HandleGeneralError(ex, "mComPort_DataReceived_Mifare"); }
		}	

		/// <summary>
		/// Opens childControl in a modal popup over the blur overlay, on the UI thread. The
		/// returned task is completed from the window's Closed handler. It resolves to true only
		/// when the control's view model is a BanksysMessageFormViewModel, its cancel button was
		/// not pressed, and its transaction status is not -1; every other case resolves to false.
		/// </summary>
		public static Task<bool> ShowDialogWindowAndWaitAsync(UserControl childControl)
		{
			var tcs = new TaskCompletionSource<bool>();

			App.Current.Dispatcher.Invoke(() =>
			{
				// Create the popup window
				var window = CustomPopupWindow.Create(childControl, true);
				childControl.Tag = window;

				BlurOverlayCache.Show();

				window.Closed += delegate
				{
					BlurOverlayCache.Hide();

					if (childControl?.DataContext is BanksysMessageFormViewModel vm)
					{
						
						// With a null mTransactionRow, the comparison becomes null != -1, which is
						// true. The task then reports success, and PayByTerminal has to check for
						// the missing row separately.
						var success = !vm.IsCancelButtonPressed && vm.mTransactionRow?.transaction_status != -1;
						tcs.TrySetResult(success);
					}
					else
					{
						tcs.TrySetResult(false);
					}
				};

				window.ShowDialog();
			});

			return tcs.Task;
		}

		/// <summary>
		/// The payment path is chosen in this order. A configured Mollie terminal id, from client
		/// settings or the mollie_terminal_id parameter, goes to SendAmountToTerminal. So does a
		/// non-master client that has a TerminalService; that call shows the Banksys DLL form,
		/// since no Mollie id is set. Every other case takes the master path, which writes a
		/// TRANSACTION row and waits for the terminal through BanksysMessageForm. IsSuccess stays
		/// false unless a branch sets it.
		/// </summary>
		public async Task<PayByTerminalResult> PayByTerminal(decimal amount)
		{
			PayByTerminalResult result = new PayByTerminalResult();
			AddDebugLog($"PayByTerminal: {amount}", default(Color), "PayByTerminal");

			try
			{
				// The loader is closed before any modal form opens, so it cannot stay over the
				// payment dialog.
				LoaderService.Close();

				if (!string.IsNullOrEmpty(ClubLogon.ClientSettings.MollieTerminalId) || !string.IsNullOrEmpty(GetParameterValue("mollie_terminal_id")))
				{
					result.IsSuccess = SendAmountToTerminal(amount);
					return result;
				}
				if (ClubLogon.ClientSettings.BankTerminalMaster != "1" && ((App)Application.Current).TerminalService != null)

				{
					result.IsSuccess = this.SendAmountToTerminal(amount);
					return result;
				}

				// Master path: open transactions for this machine are cancelled before the new row
				// is inserted, and the insert returns the id of this row.
				StartListening();

				this.ConnectedUser.TableAdapters.TRANSACTIONTableAdapter.UpdateSetCancelled(Environment.MachineName);
				result.TransactionId = this.ConnectedUser.TableAdapters.TRANSACTIONTableAdapter.Insert(this.mMember.MemberId, amount, DateTime.Now, this.CurrentEmployee.FullName, Environment.MachineName, this.Club.Id, null, "", "", "", "", 0, "", ClubLogon.ClientSettings.BanksysTerminalId);

				if (result.TransactionId.HasValue)
				{
					AddDebugLog($"TransactionId: {result.TransactionId.Value}", default(Color), "PayByTerminal");
					this.SendMessage("", "BANKSYS DEBIT", 11001);

					// The form is given the new row's id so it can follow that transaction. Its
					// view model's mTransactionRow is read back once the window closes.
					this.mMessageFormBanksys = new BanksysMessageForm("Waiting for terminal: " + this.ConnectedUser.RoundMoneyCurrency(amount), result.TransactionId.Value);
						result.IsSuccess = await MainViewModel.ShowDialogWindowAndWaitAsync(this.mMessageFormBanksys) == true;
						// On cancel or failure, the cursor override and blur overlay are cleared
						// here before returning, because this path does not go through the catch
						// block.
						if (!result.IsSuccess)
						{
							Mouse.OverrideCursor = null;
							BlurOverlayCache.Hide();
							return result;
						}
						if (this.mMessageFormBanksys != null && this.mMessageFormBanksys.DataContext is BanksysMessageFormViewModel mvm)
					{
						// The brand name is copied into mBanksysBrand only when the row exists and
						// its brand_name column is not null. A missing row means there is no
						// terminal outcome to trust, so the payment fails.
						if (mvm.mTransactionRow != null)
						{
							if (!mvm.mTransactionRow.Isbrand_nameNull())
							{
								mBanksysBrand = mvm.mTransactionRow.brand_name;
							}
						}
						else
						{
							result.IsSuccess = false;
							return result;
						}

						// A status of -1 on the row is read as a terminal failure. The row's
						// result_msg is shown in a modal message popup, or an empty message when
						// that column is null, and the call returns unsuccessful with Loading
						// cleared.
						if (mvm.mTransactionRow.transaction_status == -1)
						{
							var errMsg = string.Empty;

							if (!mvm.mTransactionRow.Isresult_msgNull())
							{
								errMsg = mvm.mTransactionRow.result_msg;
							}

							var messageForm = new MessageFormUserControl(errMsg, true);

							var window = CustomPopupWindow.Create(messageForm, true);
							messageForm.Tag = window;
							window.ShowDialog();

							this.Loading = false;
							result.IsSuccess = false;
							return result;
						}
					}
				}
				result.IsSuccess = true;
				return result;
			}
			catch (Exception ex)
			{
				// Any exception on these paths is logged and reported as a failed payment. The UI
				// is restored first: Loading is cleared, the overlay hidden and the cursor reset.
				this.Loading = false;
				AddDebugLog("Error in PayByTerminal: " + ex.Message, default(Color), "PayByTerminal");
				BlurOverlayCache.Hide();
				Mouse.OverrideCursor = null;
				result.IsSuccess = false;
				return result;
			}
		}

		/// <summary>
		/// Shows one of two modal terminal forms and returns whether its view model reports
		/// IsOkButtonPressed. The result is captured in the Closed handler before ShowDialog
		/// returns. It stays false when the DataContext is not the expected view model type. The
		/// finally block resets the cursor and hides the blur overlay on every exit, including
		/// after an error.
		/// </summary>
		public bool SendAmountToTerminal(decimal amount)
		{
			try
			{
				AddDebugLog($"SendAmountToTerminal: {amount}", default(Color), "SendAmountToTerminal");
				if (!string.IsNullOrEmpty(ClubLogon.ClientSettings.MollieTerminalId) || !string.IsNullOrEmpty(GetParameterValue("mollie_terminal_id")))
				{
					var article = string.Empty;
					// A description is built only when exactly one article line is in the cart.
					// For example, quantity 3 of an item named "Cola" gives "#3 Cola", while a
					// quantity of 1 gives just "Cola". With no lines, or more than one, the
					// description is empty.
					if (this.CalculationPageViewModel.AddedArticlesItem != null && this.CalculationPageViewModel.AddedArticlesItem.Count == 1)
					{
						foreach (var addedArticle in this.CalculationPageViewModel.AddedArticlesItem)
						{
							if (addedArticle != null)
							{
								// QuantityText must hold an integer. Otherwise Convert.ToInt32
								// throws, the catch shows a terminal error, and the method returns
								// false.
								int Quantity = Convert.ToInt32(addedArticle.QuantityText);
								article = Quantity > 1 ? $"#{Quantity.ToString()} {addedArticle.ItemName}" : addedArticle.ItemName;
							}
						}
					}
					this.mollieForm = new MollieMessageFormUserControl(mMember.MemberId, (double)amount,article);

					var window = CustomPopupWindow.Create(mollieForm, true);
					mollieForm.Tag = window;
					var res = false;
					window.Closed += delegate
					{
						if (this.mollieForm.DataContext is MollieMessageFormUserControlViewModel vm)
						{
							res = vm.IsOkButtonPressed;
						}
					};

                    window.ShowDialog();

					return res;
                }
			
            
			else
			{
				this.banksysForm = new BanksysDllFormUserControl(this.mMember.MemberId, (double)amount);

				var window = CustomPopupWindow.Create(this.banksysForm, true);
				this.banksysForm.Tag = window;
				var res = false;
				window.Closed += delegate
				{
					if (this.banksysForm.DataContext is BanksysDllFormUserControlViewModel vm)
					{
						res = vm.IsOkButtonPressed;
					}
				};

				window.ShowDialog();
				
				return res;
			}
            }
			catch (Exception ex)
			{
				// Any exception, including one thrown while building or showing the form, is
				// reported to the user as a terminal error and counts as not paid.
				ShowStandardError(ex, "Terminal Error", "");
				return false;
			}finally
			{
				Mouse.OverrideCursor = null;
				BlurOverlayCache.Hide();
			}
		}

		/// <summary>
		/// Loads LightTheme.xaml when IsLightTheme is true and DarkTheme.xaml otherwise, using
		/// relative URIs. Any exception from App.ChangeTheme is swallowed, so a failed switch
		/// leaves the current theme in place.
		/// </summary>
		public void ChangeTheme()
		{
			try
			{
				var app = (App)Application.Current;

				// Create a Uri to the new theme
				Uri uri = IsLightTheme ? new Uri("./Themes/LightTheme.xaml", UriKind.Relative) : new Uri("./Themes/DarkTheme.xaml", UriKind.Relative);

				// and change the app's theme!
				app.ChangeTheme(uri);
			}
			catch (Exception ex)
			{
			}
		}

		/// <summary>
		/// Recomputes every button flag from the current state. With an employee signed in, most
		/// actions need both that employee's AllowBarTender right and mBalanceChecked. With no
		/// employee, member, table, stock and drawer controls are hidden or disabled. SetOptions,
		/// SetBottumButtonsVisibility and the sale page's move-article visibility are refreshed in
		/// both cases. Errors go to HandleGeneralError.
		/// </summary>
		public void SetButtons()
		{
			try
			{
				if (CurrentEmployee != null)
				{
					if (this.CalculationPageViewModel != null)
					{
						// Both the calculation frame and payment are gated on the bar-tender right
						// and the balance check, so no sale can be started before the balance has
						// been checked.
						this.CalculationPageViewModel.FrameContent.IsEnabled = CurrentEmployee.AllowBarTender && this.mBalanceChecked;
						this.CalculationPageViewModel.IsPaymentEnabled = CurrentEmployee.AllowBarTender && this.mBalanceChecked;
						if (this.CalculationPageViewModel.AddedArticlesItem != null && this.CalculationPageViewModel.AddedArticlesItem.Count > 0)
						{
							PrintButtonVisibility = Visibility.Visible;
							// Send-to-table appears only when the employee may use tables, a
							// member is selected, the cart has lines, and the selected POS point
							// shows tables.
							SentTotableButtonVisibility = CurrentEmployee.AllowBarTables && mMember != null && this.CalculationPageViewModel.AddedArticlesItem.Count > 0 && this.SelectedPosPoint.ShowTables ? Visibility.Visible : Visibility.Collapsed;
							foreach (var article in this.CalculationPageViewModel.AddedArticlesItem)
							{
								// A per-line discount is turned off for gift cards, add-credit
								// lines, subscriptions, reservations and gift-card-use lines.
								// Every other line has its discount turned on.
								if (article.IsItemGiftCard)
								{
									article.IsDiscountButtonEnabled = false;
								}
								else if (article.IsItemAddCredit)
								{
									article.IsDiscountButtonEnabled = false;
								}
								else if (article.IsSubscription)
								{
									article.IsDiscountButtonEnabled = false;
								}
                                else if (article.IsReservation)
                                {
                                    article.IsDiscountButtonEnabled = false;
                                }
                                else if (article.IsItemUseGiftCard)
								{
									article.IsDiscountButtonEnabled = false;
								}
								else
								{
									article.IsDiscountButtonEnabled = true;
								}
							}
						}						
					}
					IsClubBalanceOperationEnabled = true;
					// Member-dependent actions require a member whose MemberId is above 0, so a
					// null member or an id of 0 or less keeps them off.
					IsSentToTableButtonEnabled = mMember != null && mMember.MemberId > 0;
					IsCashOperationsButtonEnabled = CurrentEmployee.AllowBarTender && this.mBalanceChecked;
					IsLockButtonEnabled = true;
					// Adding credit also requires the club to enable member credit and the
					// employee to hold the member-credit right, on top of the usual bar-tender and
					// balance-check conditions.
					IsAddCreditButtonEnabled = Club.EnableMemberCredit && CurrentEmployee.AllowBarTender && CurrentEmployee.AllowMemberCredit && mMember != null && mMember.MemberId > 0 && this.mBalanceChecked;
					IsPayWithCreditButtonEnabled = CurrentEmployee.AllowBarTender && mMember != null && mMember.MemberId > 0 && this.mBalanceChecked;
					IsDiscountButtonEnabled = CurrentEmployee.AllowBarTender && this.mBalanceChecked;
					IsUnoButtonEnabled = CurrentEmployee.AllowBarUndo && this.mBalanceChecked;
					// This must run after the line above, because the undo button's visibility is
					// copied from the IsUnoButtonEnabled value just set.
					UndoButtonVisibility = IsUnoButtonEnabled ? Visibility.Visible : Visibility.Collapsed;
                    IsOpenDrawerButtonEnabled = CurrentEmployee.AllowBarTender;
					IsModuleButtonEnabled = CurrentEmployee.AllowBarTender;
					OpenDrawerButtonVisibility = Visibility.Visible;
                    // Gift cards stay enabled unless the bartender_enable_coupon parameter is
                    // exactly "0". Any other value, including an empty one, leaves them on.
                    IsGiftCardButtonEnabled = CurrentEmployee.AllowBarTender && this.mBalanceChecked && GetParameterValue("bartender_enable_coupon") != "0";
					IsTodayButtonEnabled = CurrentEmployee.AllowBarToday;
					IsStockButtonVisible = CurrentEmployee.AllowBarStock && this.SelectedPosPoint.ShowStock ? Visibility.Visible : Visibility.Collapsed;
					IsTableButtonVisible = CurrentEmployee.AllowBarTables && this.SelectedPosPoint.ShowTables ? Visibility.Visible : Visibility.Collapsed;
					IsSubscriptionButtonVisible = this.SelectedPosPoint.ShowSubscriptions ? Visibility.Visible : Visibility.Collapsed;
					// The print setting is enabled whenever a bar ticket printer name is
					// configured.
					IsSetPrintButtonEnabled = ClubLogon.ClientSettings.BarTicketPrinter.Length > 0;
					IsSelectedPosPointButtonEnable = CurrentEmployee.AllowBarTender;
					PosSettingsVisibility = CurrentEmployee.AllowPosSetting ? Visibility.Visible : Visibility.Collapsed;
					HasAccessToCurrentEmployee = CurrentEmployee.AllowPosSetting;
					// The More button is shown only while the pane is closed.
					MoreButtonVisibility = !IsPaneOpen ? Visibility.Visible : Visibility.Collapsed;
					
					
					this.IsMemberInfoClickedEnabled = true;
					GuestButtonVisibility = this.currentEmployee.AllowMemberUpdate ? Visibility.Visible : Visibility.Collapsed;
					CheckInMemberButtonVisibility = Visibility.Visible;
					this.IsSearchMemberEnabled = true;
                }
				else
                {
					IsSubscriptionButtonVisible = Visibility.Collapsed;
					IsTableButtonVisible = Visibility.Collapsed;
					IsStockButtonVisible = Visibility.Collapsed;
					SentTotableButtonVisibility = Visibility.Collapsed;
					OpenDrawerButtonVisibility = Visibility.Collapsed;
					IsClubBalanceOperationEnabled = false;
					// With no employee, every cart line also loses its discount button, matching
					// the disabled club-balance operations above.
					foreach(var ar in this.CalculationPageViewModel.AddedArticlesItem)
                    {
						ar.IsDiscountButtonEnabled = false;
					}
					this.IsMemberInfoClickedEnabled = false;
					GuestButtonVisibility = Visibility.Collapsed;
					CheckInMemberButtonVisibility = Visibility.Collapsed;
					this.IsSearchMemberEnabled = false;
				}
                // These run after both branches so that the option and bottom-button states follow
                // the flags just set.
                SetOptions();
                SetBottumButtonsVisibility();

				if (this.SelectedPage != null && this.SelectedPage.Content != null)
				{
				
					// Only when the selected page is a SalePage backed by a SaleViewModel is its
					// move-article button updated from CanArticleMove. Other pages are left as
					// they are.
					if (this.SelectedPage.Content is SalePage sp)
					{
						if (sp.DataContext is SaleViewModel page)
						{
							page.SetMoveArticleButtonVisibility(this.CanArticleMove);
						}
					}
				}
			}
			catch (Exception ex) { HandleGeneralError(ex, "SetButtons"); }
		}
	}
}
