using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
  /// <summary>
  /// Popup rond <see cref="SalesOrderView"/> om een bestelling te bekijken en te bewerken. Wordt geopend via
  /// <see cref="Open"/>, dat teruggeeft of de bestelling werd bewaard of verwijderd.
  /// </summary>
  public partial class SalesOrderWindow : Window
  {
    private readonly SalesOrderView _view;

    /// <summary>True wanneer de bewerkte bestelling werd bewaard/verwijderd.</summary>
    public bool Saved
    {
      get { return _view.Vm.Saved; }
    }

    private SalesOrderWindow(Window aOwner, ConnectedUser aUser)
    {
      InitializeComponent();

      Owner = aOwner;
      // Without an owner there is nothing to center on, so the dialog is centered on the screen.
      if (aOwner == null)
        WindowStartupLocation = WindowStartupLocation.CenterScreen;

      _view = new SalesOrderView(aUser);
      host.Child = _view;

      // Verwijderen sluit het venster
      _view.Deleted += () => Close();

      _view.Vm.PropertyChanged += Vm_PropertyChanged;
      // Unhooks the handler on close so the view model does not keep calling into a closed window.
      Closed += (s, e) => _view.Vm.PropertyChanged -= Vm_PropertyChanged;
    }

    /// <summary>
    /// Opent een bestelling. <paramref name="aOrderId"/>: 0 = nieuwe bestelling, positief = bestaande.
    /// <paramref name="aList"/> is een optionele lijst id's om door te navigeren. <paramref name="aCopy"/> = true
    /// opent de bestelling als kopie. Geeft True terug wanneer de bestelling werd bewaard/verwijderd.
    /// </summary>
    public static bool Open(Window aOwner, ConnectedUser aUser, int aOrderId, List<int> aList = null, bool aCopy = false)
    {
      if (aUser == null)
        return false;

      // zonder recht op bestellingen geen toegang
      if (!(aUser.CurrentEmployee?.AllowPosSalesOrders ?? false))
      {
        MessageDialog.Warn(aOwner, T.Get("msgEmployeeNoAccess"));
        return false;
      }

      if (aOrderId > 0)
      {
        // een onbestaande bestelling wordt niet geopend
        bool vIn = false;
        try
        {
          vIn = aUser.SalesOrderFactory.ExistsId(aOrderId);
        }
        catch { }
        if (!vIn)
        {
          MessageDialog.Warn(aOwner, T.Get("msgSalesOrderNotFound", aOrderId.ToString(), "", ""));
          return false;
        }
      }

      SalesOrderWindow vWin = new SalesOrderWindow(aOwner, aUser);
      SalesOrderViewModel vVm = vWin._view.Vm;

      if (aOrderId > 0)
      {
        // Load can still fail after the existence check; the window is then dropped without ever
        // being shown.
        if (!vVm.Load(aOrderId))
          return false;

        // A copy gets no navigation list, so aList is used only when an existing order is opened
        // as itself.
        if (aCopy)
          vVm.MakeCopy();
        else
          vVm.SetNavigationList(aList);
      }
      else
      {
        vVm.New();
      }

      // The title is set once here; later changes arrive through Vm_PropertyChanged.
      vWin.Title = vVm.WindowTitle;
      vWin._view.Prepare();
      vWin.ShowDialog();

      // Read after ShowDialog returns, so it reflects what happened while the dialog was open.
      return vWin.Saved;
    }

    private void Vm_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // de venstertitel volgt de titel van de bestelling
      if (e.PropertyName == nameof(SalesOrderViewModel.WindowTitle))
        Title = _view.Vm.WindowTitle;
    }

    protected override void OnClosing(CancelEventArgs e)
    {
      // A view that refuses to close keeps the dialog open; this covers the title-bar close as
      // well as Close() from the Deleted handler.
      if (!((IRecordTab)_view).CanClose())
      {
        e.Cancel = true;
      }
      base.OnClosing(e);
    }
  }
}
