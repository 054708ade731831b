/*
 * Backs the options dialog opened from NewSubscriptionViewModel. It shows that view model's
 * options collection and gathers the user's picks in SelectedOptionsItems. Both OK and Close run
 * the same Close method. That method hands the picks back to the parent view model, closes the
 * window and removes the main window's overlay.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Drabezo.TorveNo.DataLayer;
using ClubTablet.Base;
using ClubTablet.Customs;
using ClubTablet.Models;
using ClubTablet.Views;

namespace ClubTablet.ViewModels
{
    public class OptionsPageViewModel : BaseViewModel
    {
        private OptionsWindow lOptionsWindow;
        private NewSubscriptionViewModel lNewSubscriptionViewModel;

        private ICommand okCommand;
        private ICommand closeCommand;
        public event Action RequestClose;

        private ObservableCollection<SubscriptionModel> _lstbxOptions = new ObservableCollection<SubscriptionModel>();

        public OptionsPageViewModel(NewSubscriptionViewModel newSubscriptionViewModel, OptionsWindow optionsWindow)
        {
            lNewSubscriptionViewModel = newSubscriptionViewModel;
            // Takes the parent's collection object itself rather than a copy, so both view models
            // show the same option instances.
            lstbxOptions = lNewSubscriptionViewModel.lstbxOptions;
            lOptionsWindow = optionsWindow;
        }   

        public ObservableCollection<SubscriptionModel> lstbxOptions
        {
            get { return _lstbxOptions; }
            set
            {
                _lstbxOptions = value;
                OnPropertyChanged(nameof(lstbxOptions));
            }
        }

        private ObservableCollection<SubscriptionModel> _SelectedOptionsItems = new ObservableCollection<SubscriptionModel>();

        public ObservableCollection<SubscriptionModel> SelectedOptionsItems
        {
            get { return _SelectedOptionsItems; }
            set { _SelectedOptionsItems = value; OnPropertyChanged(nameof(SelectedOptionsItems)); }
        }

        public void Close()
        {
            // Hands this collection instance back to the parent before the window closes, so the
            // picks stay available afterwards.
            lNewSubscriptionViewModel.SelectedOptionsItems = SelectedOptionsItems;
            lOptionsWindow.Close();
            // The null-conditional call skips hiding the overlay when no main window is set.
            CurrentMainWindow?.HideOverlay();
        }


        public ICommand OkCommand
        {
            get
            {
                // The command is created on first access and then cached in okCommand.
                return okCommand ?? (okCommand = new CommandHandler(param => Close(), true));
            }
        }
        public ICommand CloseCommand
        {
            get
            {
                // Closing the dialog also keeps the current picks, since this command runs the
                // same Close as OK.
                return closeCommand ?? (closeCommand = new CommandHandler(param => Close(), true));
            }
        }

    }
}
