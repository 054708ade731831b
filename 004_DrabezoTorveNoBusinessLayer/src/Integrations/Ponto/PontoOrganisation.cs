using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Ibanity.Apis.Client.Products.PontoConnect.Models;
using Ibanity.Apis.Client.Utils;

using static Drabezo.TorveNo.DataLayer.DLGeneral;
using Drabezo.TorveNo.DataLayer.DLGeneralTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer.Integrations.Ponto;

using Token = Ibanity.Apis.Client.Products.PontoConnect.Models.Token;

/// <summary>
/// BL class for the (one) Ponto organisation of the association 
/// (itsme login token contains organisation-id of all Ponto connections)
/// </summary>
public class PontoOrganisation : BusinessObject
{
  private readonly STPONTORow mRow;

  /// <summary>
  /// organisation-id of Ponto connection
  /// </summary>
  public string OrganisationId => mRow.org_id;

  /// <summary>
  /// constructor with row of data table
  /// </summary>
  public PontoOrganisation(ConnectedUser aConnectedUser, STPONTORow aRow)
  {
    ConnectedUser = aConnectedUser;
    mRow = aRow;
  }

  /// <summary>
  /// Name of organisation
  /// </summary>
  public string OrganisationName
  {
    get => mRow.org_name;
    // Names are cut to 50 characters, the same limit Add applies on insert.
    set => mRow.org_name = Truncate(value, 50);
  }

  /// <summary>
  /// The refresh token is a special token that can be exchanged for a new access token when the current access token becomes invalid
  /// </summary>
  public string RefreshToken
  {
    get => mRow.refresh_token;
    set => mRow.refresh_token = value;
  }

  /// <summary>
  /// Also known as an access token
  /// The client generates a new public/private key pair. 
  /// The access_token can only be used by requests signed with the private key of the client in possession of the 
  /// access_token and can only be used within an open-ended time window (which is significantly shorter than the expiry of the access_token).
  /// When sending a signed request with the access_token, it must be sent with the signature and the timestamp when the signature was created. 
  /// The signature must follow this format: [timestamp in seconds][http-method][path][body-as-json]
  /// </summary>
  public string AccessToken
  {
    get => mRow.access_token;
    set => mRow.access_token = value;
  }

  /// <summary>
  /// Token valid until
  /// </summary>
  public DateTime TokenValidUntil
  {
    get => mRow.token_valid_until;
    set => mRow.token_valid_until = value;
  }

  /// <summary>
  /// true if token valid until is larger that current date - 1 minute
  /// </summary>
  public bool TokenValid => TokenValidUntil.AddMinutes(-1) > DateTime.Now;

  /// <summary>
  /// created on
  /// </summary>
  public DateTime CreatedOn
  {
    get => mRow.created_on;
    set => mRow.created_on = value;
  }

  /// <summary>
  /// last time a mail was sent to the mail recipients (throttle: max 1 per 7 days)
  /// </summary>
  public DateTime LastReminderTimestamp
  {
    get => mRow.last_reminder_timestamp;
    set => mRow.last_reminder_timestamp = value;
  }

  /// <summary>
  /// true if a reminder mail was already sent at least once
  /// </summary>
  public bool HasLastReminderTimestamp => !mRow.Islast_reminder_timestampNull();

  /// <summary>
  /// Store the current time as last-reminder timestamp (throttles the 7-day mail).
  /// </summary>
  public void SetReminderSent()
  {
    // Writes to the database at once, independently of Update, so the throttle holds even if other
    // changes to this row are never saved.
    mRow.last_reminder_timestamp = Now;
    using STPONTOTableAdapter lTable = new STPONTOTableAdapter(ConnectedUser.ConnectionString);
    lTable.Update(mRow);
  }

  /// <summary>
  /// Save to the database.
  /// </summary>
  public void Update(string employee = "")
  {
    using STPONTOTableAdapter lTable = new STPONTOTableAdapter(ConnectedUser.ConnectionString);
    lTable.Update(mRow);
  }

  /// <summary>
  /// Loaded lazily on first access and then cached; later changes in the database are not seen
  /// through this instance.
  /// </summary>
  private PontoAccounts _PontoAccounts = null;

  /// <summary>
  /// collection of (saved) accounts in this organisation
  /// </summary>
  public PontoAccounts PontoAccounts
  {
    get
    {
      if (_PontoAccounts == null)
        _PontoAccounts = new PontoAccounts(ConnectedUser, OrganisationId);
      return _PontoAccounts;
    }
  }

  /// <summary>
  /// list of accounts from this ponto connection
  /// </summary>
  public async Task<IbanityCollection<AccountResponse>> Accounts()
  {
    // Every call fetches a token and calls the Ponto Connect API, so it is asynchronous and may
    // fail on network or authorisation errors.
    Token lConnectToken = await ConnectedUser.PontoFactory.GetPontoToken(OrganisationId);
    return await ConnectedUser.PontoFactory.IbanityService.PontoConnect.Accounts.List(lConnectToken);
  }

}
