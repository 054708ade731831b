/*
 * Lets the user pick the ticket printer from the printers installed on the machine. The
 * constructor runs LoadPrinters, which lists every installed printer by name and preselects the
 * one saved in ClubLogon.ClientSettings.BarTicketPrinter. Each change of selection writes the name
 * back to that setting and relabels the first entry of the main view model's ConnectedDevices. OK
 * and Close only raise RequestClose.
 */
using Club_BarTender_Wpf.Customs;
using Club_BarTender_Wpf.Models;
using System;
using System.Collections.ObjectModel;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Input;

namespace Club_BarTender_Wpf.ViewsModel
{
    public class ConnectedPrinterUserControlViewModel : BaseViewModel
    {
        public event Action RequestClose;

        private ObservableCollection<PrinterModel> _Printers;
        public ObservableCollection<PrinterModel> Printers
        {
            get
            {
                return _Printers;
            }
            set
            {
                _Printers = value;
                OnPropertyChanged("Printers");
            }
        }

        private PrinterModel _SelectedPrinter;
        public PrinterModel SelectedPrinter
        {
            get
            {
                return _SelectedPrinter;
            }
            set
            {
                _SelectedPrinter = value;
                // The choice is saved as soon as it changes, so closing the form needs no further
                // step.
                SetSelectedPrinter();
                OnPropertyChanged("SelectedPrinter");
            }
        }

        public ConnectedPrinterUserControlViewModel()
        {
            LoadPrinters();
        }
        #region Commands
        #endregion


        private ICommand okCommand;
        public ICommand OkCommand {
            get {
                return okCommand ?? (okCommand = new CommandHandler((object param) =>
                {
                    Close();
                }, true));
            }
        }

        private ICommand closeCommand;
        public ICommand CloseCommand {
            get {
                return closeCommand ?? (closeCommand = new CommandHandler((object param) =>
                {
                    Close();
                }, true));
            }
        }


        public void Close()
        {
            RequestClose?.Invoke();
        }

        #region Private/Helper Methods
        private void SetSelectedPrinter() {
            try
            {
                if (ClubLogon != null && ClubLogon.ClientSettings != null)
                {
                    // A cleared selection stores an empty name rather than keeping the old
                    // printer.
                    if (SelectedPrinter == null)
                        ClubLogon.ClientSettings.BarTicketPrinter = string.Empty;
                    else
                        ClubLogon.ClientSettings.BarTicketPrinter = SelectedPrinter.Name;

                    if (CurrentMainViewModel != null && CurrentMainViewModel.ConnectedDevices != null && CurrentMainViewModel.ConnectedDevices.Count > 0)
                    {
                        // Only the first device entry is relabelled, and only when the list has at
                        // least one entry.
                        CurrentMainViewModel.ConnectedDevices[0].DeviceName = "Ticketprinter: " + ClubLogon.ClientSettings.BarTicketPrinter;
                    }
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "SetSelectedPrinter");
            }
        }
        private void LoadPrinters() {
            Printers = new ObservableCollection<PrinterModel>();

            foreach (string printerName in PrinterSettings.InstalledPrinters)
            {
                Printers.Add(new PrinterModel { Name = printerName });
                if (ClubLogon.ClientSettings.BarTicketPrinter == printerName)
                {
                    // Preselection goes through the property, so during loading the saved name is
                    // written back and the device label is refreshed.
                    SelectedPrinter = Printers.Single(x => x.Name == printerName);
                }
            }
        }
        #endregion
    }
}
