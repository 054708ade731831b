/*
 * Edits one company profile in a dialog. Load copies the profile into the form, Collect copies the
 * form back, and Save_Click checks the required fields, collects them and calls the profile's
 * Update before closing with Saved set. Two flags gate the text-change handlers: _loading silences
 * them while Load fills the form, and _zipBusy stops the zip handler while CityValidated writes a
 * zip and city pair. The zip and city boxes look each other up in the user's city list. The VAT
 * lookup and the Peppol registration run off the UI thread and check IsLoaded before touching the
 * window again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
  public partial class CompanyProfileWindow : ConfigWindow
  {
    private readonly ConnectedUser _user;
    private readonly CompanyProfile _profile;
    /// <summary>
    /// True while Load fills the form; the zip, city and change handlers ignore text changes while
    /// it is set.
    /// </summary>
    private bool _loading;
    /// <summary>
    /// Set only while CityValidated writes zip and city, so Zip_TextChanged does not replace the
    /// matched city with the first city of that zip.
    /// </summary>
    private bool _zipBusy;
    /// <summary>
    /// Becomes true on the first edit after WatchChanges runs and backs HasUnsavedChanges; only a
    /// Peppol save clears it again.
    /// </summary>
    private bool _changed;
    /// <summary>
    /// Names of the cities whose zip equals the zip box text, in list order; the first is
    /// auto-filled and the whole list feeds the zip menu.
    /// </summary>
    private List<string> _zips = new List<string>();
    /// <summary>
    /// Read by the caller after closing; true after a successful save, after a save made before
    /// Peppol registration, and after a delete.
    /// </summary>
    public bool Saved { get; private set; }
    public bool Deleted { get; private set; }

    public CompanyProfileWindow(Window aOwner, ConnectedUser aUser, CompanyProfile aProfile)
    {
      InitializeComponent();
      Owner = aOwner;
      _user = aUser;
      _profile = aProfile;

      // Escape is handled in the preview phase, so it closes the window before the focused control
      // sees the key.
      PreviewKeyDown += (s, e) => { if (e.Key == Key.Escape) { e.Handled = true; Close(); } };
      CityAutoComplete.Attach(txtClubCity, aUser);

      // Load runs before the change watcher is attached, so filling the fields never marks the
      // record dirty.
      Load();
      Loaded += (s, e) => { txtCompanyName.Focus(); txtCompanyName.CaretIndex = txtCompanyName.Text.Length; };
      SaveRequested += () => Save_Click(btnSave, null);
      SaveBeforeClose = () => Save_Click(btnSave, null);
      // Queued at ContextIdle so the edit handlers attach only after the dispatcher has drained
      // work queued at higher priorities.
      Loaded += (s, e) => Dispatcher.BeginInvoke(new Action(WatchChanges), DispatcherPriority.ContextIdle);
    }

    private void Cancel_Click(object sender, RoutedEventArgs e) { Close(); }

    protected override bool HasUnsavedChanges { get { return _changed; } }

    private void WatchChanges()
    {
      // One handler for every edit. It does nothing while loading or once an edit is already
      // flagged, and it sets Dirty only for a saved profile, so a new one keeps its New state.
      RoutedEventHandler lChanged = (s, e) =>
      {
        if (_loading || _changed)
        {
          return;
        }

        _changed = true;
        if (!_profile.IsNew)
        {
          RecordState = ConfigRecordState.Dirty;
        }
      };

      // Registered on the window, these catch routed edits bubbling up from any text box, selector
      // or toggle button inside it; the typed wrappers match each event's handler type.
      AddHandler(TextBoxBase.TextChangedEvent, new TextChangedEventHandler(delegate (object s, TextChangedEventArgs e) { lChanged(s, e); }));
      AddHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(delegate (object s, SelectionChangedEventArgs e) { lChanged(s, e); }));
      AddHandler(ToggleButton.CheckedEvent, lChanged);
      AddHandler(ToggleButton.UncheckedEvent, lChanged);
    }

    /// <summary>
    /// Employee name passed to Update and Delete, or an empty string when there is no current
    /// employee.
    /// </summary>
    private string Emp { get { return _user.CurrentEmployee?.FullName ?? string.Empty; } }

    #region Vullen

    private void Load()
    {
      // Cleared in finally so an exception while filling cannot leave the handlers silenced.
      _loading = true;
      try
      {
        string lCountry = _profile.CountryCode ?? string.Empty;
        cmbCountries.PriorityCode = lCountry;

        txtCompanyName.Text = _profile.Description ?? string.Empty;
        txtAccount.Text = _profile.IBAN ?? string.Empty;
        txtBIC.Text = _profile.BIC ?? string.Empty;
        txtClubVat.Text = _profile.CompanyNumber ?? string.Empty;
        txtCreditorId.Text = _profile.CreditorId ?? string.Empty;
        txtSepaPrefix.Text = _profile.SepaPrefix ?? string.Empty;
        txtClubAdres.Text = _profile.Address ?? string.Empty;
        // The zip is set before the city. Zip_TextChanged auto-fills the city only when not
        // loading, so the profile's own city is what remains.
        txtZip.Text = _profile.Zip ?? string.Empty;
        txtClubCity.Text = _profile.City ?? string.Empty;
        cmbCountries.CountryCode = lCountry;
        txtEmail.Text = _profile.Email ?? string.Empty;
        txtContactEmail.Text = _profile.ContactEmail ?? string.Empty;
        txtTelephoneNbr.Text = _profile.TelephoneNbr ?? string.Empty;
        txtHomepage.Text = _profile.Homepage ?? string.Empty;
        txtStreetNumber.Text = _profile.StreetNumber ?? string.Empty;
        txtKVKNbr.Text = _profile.EnterpriseNumber ?? string.Empty;
      }
      finally
      {
        _loading = false;
      }

      if (!_profile.IsNew && !string.IsNullOrWhiteSpace(_profile.Description))
      {
        // Only an existing profile with a description gets that description, trimmed, appended to
        // the title.
        Title = Title + " · " + _profile.Description.Trim();
      }

      SetButtons();
    }

    private string Country { get { return cmbCountries.CountryCode ?? string.Empty; } }

    private void SetButtons()
    {
      // A non-empty PeppolId means registered: the button is disabled and the VAT number locked,
      // and nothing here unlocks them again.
      bool lOnPeppol = !string.IsNullOrEmpty(_profile.PeppolId);
      if (lOnPeppol)
      {
        try
        {
          // A failure loading the check icon is swallowed so the rest of the Peppol state still
          // applies.
          imgPeppol.Source = AppIcons.Source("Sales/check.png");
        }
        catch
        {
        }

        btnPeppol.IsEnabled = false;
        txtClubVat.IsReadOnly = true;
      }

      // The text is always built, with the date only when PeppolCreatedOn has a value, but the bar
      // is shown only when registered.
      string lDate = _profile.PeppolCreatedOn.HasValue
        ? T.Or("lblPeppolRegisteredOn", "Aangemeld bij Peppol op") + " " + _profile.PeppolCreatedOn.Value.ToString("dd/MM/yyyy")
        : T.Or("lblPeppolRegistered", "Aangemeld bij Peppol");
      lblPeppolCreatedOn.Text = "✓ " + lDate + " · " + T.Or("lblPeppolVatLocked", "het ondernemingsnummer is vergrendeld.");
      peppolBar.Visibility = lOnPeppol ? Visibility.Visible : Visibility.Collapsed;

      btnRemove.Visibility = _profile.IsNew ? Visibility.Collapsed : Visibility.Visible;
      // Resets RecordState, so calling this after a save also drops a Dirty state.
      RecordState = _profile.IsNew ? ConfigRecordState.New : ConfigRecordState.None;
    }

    #endregion

    #region Land en adres

    private void Countries_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // The enterprise number is editable only for country code NL; any other code, including
      // empty, makes it read-only.
      txtKVKNbr.IsReadOnly = Country != "NL";
    }

    private List<string> CitiesOf(string aZip)
    {
      try
      {
        // Exact, case-sensitive zip match with a null zip compared as empty; any exception yields
        // an empty list.
        return _user.Cities.Where(c => (c.Zip ?? string.Empty) == aZip).Select(c => c.Name).ToList();
      }
      catch
      {
        return new List<string>();
      }
    }

    private void Zip_TextChanged(object sender, TextChangedEventArgs e)
    {
      if (_zipBusy)
      {
        return;
      }

      // Example: a zip matching three cities sets the city to the first, shows [3] and reveals the
      // menu button, while a zip matching none flags the zip box through its Tag.
      string lZip = txtZip.Text;
      if (lZip.Length > 0)
      {
        _zips = CitiesOf(lZip);
        if (_zips.Count > 0 && !_loading)
        {
          txtClubCity.Text = _zips[0];
          txtClubCity.Tag = false;
        }

        txtZip.Tag = _zips.Count == 0;
        txtZipCount.Text = "[" + _zips.Count + "]";
        btnZip.Visibility = _zips.Count > 1 ? Visibility.Visible : Visibility.Collapsed;
      }
      else
      {
        _zips = new List<string>();
        txtZip.Tag = false;
        btnZip.Visibility = Visibility.Collapsed;
      }
    }

    private void City_TextChanged(object sender, TextChangedEventArgs e)
    {
      if (!_loading)
      {
        // Typing clears the city's flag; only CityValidated, on lost focus or Return, sets it
        // again.
        txtClubCity.Tag = false;
      }
    }

    private void CityValidated()
    {
      string lName = txtClubCity.Text ?? string.Empty;
      City lCity;
      try
      {
        // Case-insensitive name lookup, preferring a city on the zip already entered; the stored
        // spelling and zip then replace what was typed.
        string lZip = txtZip.Text ?? string.Empty;
        lCity = _user.Cities.FirstOrDefault(c => string.Equals(c.Name ?? string.Empty, lName, StringComparison.OrdinalIgnoreCase) && (c.Zip ?? string.Empty) == lZip)
          ?? _user.Cities.FirstOrDefault(c => string.Equals(c.Name ?? string.Empty, lName, StringComparison.OrdinalIgnoreCase));
      }
      catch
      {
        lCity = null;
      }

      if (lCity == null)
      {
        // No match leaves the typed text in place and flags the city box.
        txtClubCity.Tag = true;
        return;
      }

      // Guards the zip write below, which would otherwise fire Zip_TextChanged and overwrite the
      // matched city.
      _zipBusy = true;
      try
      {
        txtZip.Text = lCity.Zip ?? string.Empty;
        txtClubCity.Text = lCity.Name;
        txtClubCity.Tag = false;
        // The list is rebuilt here because Zip_TextChanged was suppressed; a matched city without
        // a zip keeps the previous list.
        if (txtZip.Text.Length > 0)
        {
          _zips = CitiesOf(txtZip.Text);
          txtZip.Tag = false;
          txtZipCount.Text = "[" + _zips.Count + "]";
          btnZip.Visibility = _zips.Count > 1 ? Visibility.Visible : Visibility.Collapsed;
        }
      }
      finally
      {
        _zipBusy = false;
      }
    }

    private void City_LostFocus(object sender, RoutedEventArgs e) { CityValidated(); }

    private void City_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.Key == Key.Return)
      {
        CityValidated();
      }
    }

    private void ZipMenu_Click(object sender, RoutedEventArgs e)
    {
      var lMenu = new ContextMenu
      {
        PlacementTarget = btnZip,
        Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom
      };

      foreach (string lCity in _zips)
      {
        var lItem = new MenuItem { Header = lCity };
        string lPicked = lCity;
        // Picking a name writes only the city; the zip stays as entered.
        lItem.Click += (s, a) => { txtClubCity.Text = lPicked; txtClubCity.Tag = false; };
        lMenu.Items.Add(lItem);
      }

      // The menu opens only when the zip has at least one city.
      lMenu.IsOpen = lMenu.Items.Count > 0;
    }

    private void Account_TextChanged(object sender, TextChangedEventArgs e)
    {
      string lIban = txtAccount.Text ?? string.Empty;
      bool lInvalid = false;
      try
      {
        // A value with dashes goes to CheckAccount unless it holds only dashes and spaces, which
        // counts as valid. Without dashes CheckAccountNbr decides, and any exception marks the
        // account invalid.
        if (lIban.Contains("-"))
        {
          if (lIban.Replace("-", string.Empty).Trim().Length > 0)
          {
            lInvalid = !ClubUtilities.CheckAccount(lIban);
          }
        }
        else
        {
          lInvalid = !ClubUtilities.CheckAccountNbr(lIban, false);
        }
      }
      catch
      {
        lInvalid = true;
      }

      txtAccount.Tag = lInvalid;
    }

    private async void CheckVat_Click(object sender, RoutedEventArgs e)
    {
      string lVat = txtClubVat.Text;
      btnCheckVat.IsEnabled = false;
      Mouse.OverrideCursor = Cursors.Wait;

      CustomerModel lModel;
      try
      {
        // The lookup runs on a pool thread while the button is disabled. An exception is logged
        // and treated as a null result, which shows the not-found warning.
        lModel = await Task.Run(() => _user.InvoiceFactory.CheckVatNumber(lVat));
      }
      catch (Exception ex)
      {
        DebugLog.Warn("bedrijfsprofiel: btw-nummer opzoeken: " + ex.Message, "Settings");
        lModel = null;
      }
      finally
      {
        Mouse.OverrideCursor = null;
        btnCheckVat.IsEnabled = true;
      }

      // The window may have closed during the lookup, so it returns without touching its controls.
      if (!IsLoaded)
      {
        return;
      }

      if (lModel != null && lModel.Valid)
      {
        txtClubVat.Text = lModel.vatNumber ?? string.Empty;
        txtCompanyName.Text = lModel.name ?? string.Empty;
        txtClubAdres.Text = lModel.address?.street ?? string.Empty;
        txtStreetNumber.Text = lModel.address?.number ?? string.Empty;
        // The zip is written before the city, so the looked-up city overrides whatever
        // Zip_TextChanged auto-fills.
        txtZip.Text = lModel.address?.zip_code ?? string.Empty;
        txtClubCity.Text = lModel.address?.city ?? string.Empty;
        string lCountry = lModel.countryCode ?? string.Empty;
        // An empty country code from the lookup keeps the current selection.
        if (lCountry.Length > 0)
        {
          cmbCountries.CountryCode = lCountry;
        }
      }
      else
      {
        // Unavailable tells an unreachable register apart from a number that is unknown or
        // invalid.
        MessageDialog.Warn(this, lModel != null && lModel.Unavailable
          ? T.Or("msgCompanyNbrRegisterUnavailable", "Het btw-register is momenteel niet bereikbaar, het nummer kon niet gecontroleerd worden. Probeer het straks opnieuw of geef de gegevens handmatig in.")
          : T.Get("msgCompanyNbrNotFoundOrInvalid"));
      }
    }

    #endregion

    #region Bewaren

    private void Collect()
    {
      // Writes every field into the profile before the save call, so a failed or thrown save
      // leaves the edited values on _profile.
      _profile.Description = txtCompanyName.Text;
      _profile.IBAN = txtAccount.Text;
      _profile.BIC = txtBIC.Text;
      _profile.CompanyNumber = txtClubVat.Text;
      _profile.CreditorId = txtCreditorId.Text;
      _profile.SepaPrefix = txtSepaPrefix.Text;
      _profile.Address = txtClubAdres.Text;
      _profile.City = txtClubCity.Text;
      _profile.Zip = txtZip.Text;
      _profile.CountryCode = Country;
      _profile.Email = txtEmail.Text;
      _profile.ContactEmail = txtContactEmail.Text;
      _profile.TelephoneNbr = txtTelephoneNbr.Text;
      _profile.Homepage = txtHomepage.Text;
      _profile.StreetNumber = txtStreetNumber.Text;
      _profile.EnterpriseNumber = txtKVKNbr.Text;
    }

    private bool Refuse(string aMessage, Control aField)
    {
      MessageDialog.Warn(this, T.Get(aMessage));
      aField?.Focus();
      // Always returns true, so it can end a guard written as condition && Refuse(...);
      // short-circuiting runs it only when the condition holds.
      return true;
    }

    private void ShowFailure(ReturnModel aModel)
    {
      // A non-empty message is used as a translation key; a null model or empty message gives the
      // general error text.
      string lMessage = aModel?.Message ?? string.Empty;
      MessageDialog.Warn(this, lMessage.Length > 0 ? T.Get(lMessage) : T.Or("msgGeneralError", "Er is een fout opgetreden."));
    }

    private void Save_Click(object sender, RoutedEventArgs e)
    {
      // Required fields are checked in this order, and only the first missing one is reported;
      // whitespace-only counts as missing.
      if (txtCompanyName.Text.Trim().Length == 0 && Refuse("msgPleaseFillinDescription", txtCompanyName)) { return; }
      if (txtStreetNumber.Text.Trim().Length == 0 && Refuse("lblmandatoryfield", txtStreetNumber)) { return; }
      if (txtClubAdres.Text.Trim().Length == 0 && Refuse("lblmandatoryfield", txtClubAdres)) { return; }
      if (txtClubCity.Text.Trim().Length == 0 && Refuse("lblmandatoryfield", txtClubCity)) { return; }
      if (txtZip.Text.Trim().Length == 0 && Refuse("lblmandatoryfield", txtZip)) { return; }

      Collect();

      Mouse.OverrideCursor = Cursors.Wait;
      ReturnModel lModel;
      try
      {
        // Update runs synchronously on the UI thread, unlike the Peppol path.
        lModel = _profile.Update(Emp);
      }
      catch (Exception ex)
      {
        Mouse.OverrideCursor = null;
        DebugLog.Warn("bedrijfsprofiel opslaan: " + ex, "Settings");
        MessageDialog.Warn(this, ex.Message);
        return;
      }
      finally
      {
        Mouse.OverrideCursor = null;
      }

      // A null result counts as a failure, like any code other than OK.
      if (lModel == null || lModel.ReturnCode != ReturnCodes.OK)
      {
        ShowFailure(lModel);
        return;
      }

      _profile.IsNew = false;
      Saved = true;
      CloseSaved();
    }

    #endregion

    #region Peppol

    private async void Peppol_Click(object sender, RoutedEventArgs e)
    {
      if (!txtTelephoneNbr.Text.StartsWith("+") && Refuse("Telephone number must start with the national prefix (example: +32)", txtTelephoneNbr)) { return; }
      if (txtTelephoneNbr.Text.Length < 8 && Refuse("Telephone number to short", txtTelephoneNbr)) { return; }
      if (!txtHomepage.Text.ToLower().StartsWith("https://") && Refuse("Homepage must start with https://", txtHomepage)) { return; }
      if ((!txtHomepage.Text.Contains(".") || txtHomepage.Text.Length < 12) && Refuse("Homepage incorrect.", txtHomepage)) { return; }
      if (!ClubUtilities.IsValidEmail(txtEmail.Text) && Refuse("msgInvalidEmail", txtEmail)) { return; }
      if (!ClubUtilities.IsValidEmail(txtContactEmail.Text) && Refuse("msgInvalidEmail", txtContactEmail)) { return; }
      if (txtClubAdres.Text.Length == 0 && Refuse("msgInvalidAddress", txtClubAdres)) { return; }
      if (txtStreetNumber.Text.Length == 0 && Refuse("msgInvalidAddress", txtStreetNumber)) { return; }

      Collect();
      // Read on the UI thread and captured, so the background work does not read it.
      string lEmp = Emp;
      btnPeppol.IsEnabled = false;
      Mouse.OverrideCursor = Cursors.Wait;

      bool lSavedFirst = false;
      ReturnModel lModel;
      try
      {
        // Saves first and tries Peppol creation only after an OK save; a failed save returns its
        // own result instead.
        lModel = await Task.Run(() =>
        {
          ReturnModel lSaved = _profile.Update(lEmp);
          if (lSaved == null || lSaved.ReturnCode != ReturnCodes.OK)
          {
            return lSaved;
          }

          lSavedFirst = true;
          return _profile.CreatePeppolSupplier();
        });
      }
      catch (Exception ex)
      {
        DebugLog.Warn("bedrijfsprofiel: Peppol aanmaken: " + ex, "Settings");
        // An exception becomes an error model carrying its message, which is shown below like any
        // other failure.
        lModel = new ReturnModel(ex.Message, ReturnCodes.Error);
      }
      finally
      {
        Mouse.OverrideCursor = null;
        btnPeppol.IsEnabled = true;
      }

      // Applied before the IsLoaded check, so a successful save is recorded even if the window
      // closed; clearing _changed lets the next edit mark it dirty again.
      if (lSavedFirst)
      {
        _profile.IsNew = false;
        Saved = true;
        _changed = false;
        RecordState = ConfigRecordState.None;
      }

      if (!IsLoaded)
      {
        return;
      }

      if (lModel == null || lModel.ReturnCode != ReturnCodes.OK)
      {
        ShowFailure(lModel);
      }

      // Runs after finally re-enabled btnPeppol, so a PeppolId set by the registration disables it
      // again and locks the VAT number.
      SetButtons();
    }

    #endregion

    private void Remove_Click(object sender, RoutedEventArgs e)
    {
      if (!MessageDialog.AskDefaultNo(this, T.Get("msgAskDelRecords"), _profile.Description))
      {
        return;
      }

      try
      {
        // False means the profile is still in use, and nothing is deleted.
        if (!_user.CompanyProfiles.Delete(_profile.Id))
        {
          MessageDialog.Warn(this, T.Get("mskSubInUseCannotDelete"));
          return;
        }

        _profile.Delete(Emp);
        _user.CompanyProfiles = null;
      }
      catch (Exception ex)
      {
        DebugLog.Warn("bedrijfsprofiel verwijderen: " + ex, "Settings");
        MessageDialog.Warn(this, ex.Message);
        return;
      }

      Deleted = true;
      Saved = true;
      CloseSaved();
    }
  }
}
