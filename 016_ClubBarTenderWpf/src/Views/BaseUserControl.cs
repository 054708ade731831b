using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon;
using Club_BarTender_Wpf.Customs;
using Club_BarTender_Wpf.ViewsModel;
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;

namespace Club_BarTender_Wpf.Views
{
    public class BaseUserControl : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Every lookup assumes that Application.Current is this App. Any other host would make
        /// these casts throw.
        /// </summary>
        public ConnectedUser ConnectedUser => ((App)System.Windows.Application.Current).ConnectedUser;
        public ClubLogon ClubLogon => ((App)System.Windows.Application.Current).ClubLogon;
        public Drabezo.TorveNo.BusinessLayer.ClientSettings ClientSettings => new ClientSettingsFactory(ConnectedUser).Settings(Environment.MachineName, AppId.BarTender);

        
        /// <summary>
        /// Handles a general Exception and shows the Error
        /// </summary>
        /// <param name="ex"></param>
        /// <param name="moduleName"></param>
        public void HandleGeneralError(Exception ex, [CallerMemberName] string moduleName = "")
        {
            // Loading is only reset when the main window's DataContext is a MainViewModel, as the
            // message call below also checks for null.
            if (CurrentMainViewModel != null)
                CurrentMainViewModel.Loading = false;
            BlurOverlayCache.Hide();
            // Logging goes through ConnectedUser, so an error raised before sign-in cannot be
            // logged here.
            ConnectedUser?.InsertLoggingError(ex, moduleName);

            string msg = ex.Message;
            // A BLException shows its error code instead of its message text.
            if (ex is BLException bl)
                msg = bl.ErrorCode.ToString();
            CurrentMainViewModel?.SetInformation($"{moduleName}: {msg}", BaseViewModel.MessageType.Error, true);
        }

		/// <summary>
		/// Get the current DecimalSeparator
		/// </summary>
		/// <returns></returns>
		public string DecimalSeparator()
		{
			// Formats one half with the current culture, so the character at index 1 is the
			// separator, for example "0,5" gives ",". This assumes a culture that puts one leading
			// digit before a one-character separator.
			return 0.5.ToString(CultureInfo.CurrentCulture).Substring(1, 1);
		}

		/// <summary>
		/// Get the current MainWindow
		/// </summary>
		public MainWindow CurrentMainWindow
		{
			get
			{
				return System.Windows.Application.Current.MainWindow as MainWindow;
			}
		}

		/// <summary>
		/// Get the current MainViewModel
		/// </summary>
		public MainViewModel CurrentMainViewModel
		{
			get
			{
				if (CurrentMainWindow != null)
				{
					return CurrentMainWindow.DataContext as MainViewModel;
				}

				return null;
			}
		}

		/// <summary>
		/// Builds the standard error for (most commonly?) occurring Exception(s) in this application.
		/// </summary>
		/// <param name="ex">The Exception that is wrapped</param>
        /// <param name="aTitle">This will be used as the source of the error</param>
		public void ShowStandardError(Exception ex, string aTitle = "")
		{
			string errorMessage = string.Empty;
			// Without a signed-in user there are no language resources, so fixed English text is
			// used instead of Translate.
			if (ConnectedUser == null)
			{
				errorMessage = "The action Failed";
			}
			else
			{
				errorMessage = Translate("msgActionFailed");
			}

			// The inner exception keeps the original exception and its stack, while the outer
			// message stays generic.
			ApplicationException appException = new ApplicationException(errorMessage, ex);
			string supportMessage = string.Empty;
			if (ConnectedUser == null)
			{
				if (string.IsNullOrEmpty(aTitle))
				{
					appException.Source = "Error";
				}
				else
				{
					appException.Source = aTitle;
				}
			}
			else
			{
				// A title passed in by the caller always takes precedence over the translated
				// default source.
				if (string.IsNullOrEmpty(aTitle))
				{
					appException.Source = Translate("msgError");
				}
				else
				{
					appException.Source = aTitle;
				}

				supportMessage = Translate("lblSendErrorReport");
			}
		}

		/// <summary>
		/// Translates the specified aId.
		/// </summary>
		/// <param name="aId">Identifier.</param>
		public string Translate(string aId)
		{
			return ((App)System.Windows.Application.Current).Translate(aId);
		}

		/// <summary>
		/// Translates the specified aId.
		/// </summary>
		/// <param name="aId">Identifier.</param>
		public string Translate(string aId, string aArg1, string aArg2 = "", string aArg3 = "")
		{
			// Arguments go straight to the language resources, whereas the overload above goes
			// through App.Translate.
			return ConnectedUser.LanguageResources.Translate(aId, aArg1, aArg2, aArg3, "", "");
		}

		/// <summary>
		/// Returns the PayMethodCoupon for the connected User
		/// </summary>
		public PayMethod GetPayMethodCoupon()
		{
			return this.ConnectedUser.PayMethods.GetPayMethodCoupon();
		}

		/// <summary>
		/// Gets the Parameter Value
		/// </summary>
		/// <param name="aParameterName"></param>
		/// <returns></returns>
		public string GetParameterValue(string aParameterName)
		{
			// Parameters are looked up for the app-level Club and not for CurrentClub.
			return this.ConnectedUser.Parameters.GetParameterValue(aParameterName, this.Club.Id, false);
		}

		/// <summary>
		/// Returns the Club for the Connected User
		/// </summary>
		public Club Club
		{
			get
			{
				return ((App)System.Windows.Application.Current).Club;
			}
		}

		/// <summary>
		/// Geeft de ingelogde Employee.Component van de facilitair gebruiker terug
		/// </summary>
		public Employee CurrentEmployee
		{
			get
			{
				// This returns null when no user is signed in, while CurrentClub would throw in
				// the same state.
				return this.ConnectedUser?.CurrentEmployee;
			}
		}

		/// <summary>
		/// Returns the Club of the currently logged in member
		/// </summary>
		public Club CurrentClub
		{
			get
			{
				return this.ConnectedUser.CurrentClub;
			}
		}

		/// <summary>
		/// Finds the parent
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="child"></param>
		public T FindParent<T>(DependencyObject child) where T : DependencyObject
		{
			// Get the parent object
			DependencyObject parentObject = VisualTreeHelper.GetParent(child);

			// We've reached the root
			if (parentObject == null)
			{
				return null;
			}

			T parent = parentObject as T;
			if (parent == null)
			{
				parent = FindParent<T>(parentObject);
			}

			return parent;
		}
	}
}
