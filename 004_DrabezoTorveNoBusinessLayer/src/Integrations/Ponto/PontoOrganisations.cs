/*
 * Loads every row of the Ponto organisation table into a typed data table at construction and
 * wraps each non-deleted row in a PontoOrganisation that shares that row. Add and Delete write to
 * the database through a table adapter and then rebuild the list, so wrappers obtained earlier are
 * no longer its members. Lookups compare organisation ids exactly.
 */
using System;
using static Drabezo.TorveNo.DataLayer.DLGeneral;
using Drabezo.TorveNo.DataLayer.DLGeneralTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer.Integrations.Ponto;

/// <summary>
/// collection of Ponto organisations (in general only one)
/// </summary>
public class PontoOrganisations : BaseEnumerable<PontoOrganisation>
{
  private readonly STPONTODataTable _Pontos;

  /// <summary>
  /// contains data - typed dataset
  /// </summary>
  public STPONTODataTable Getdata => _Pontos;

  /// <summary>
  ///  constructor
  /// </summary>
  public PontoOrganisations(ConnectedUser aConnectedUser) : base(aConnectedUser)
  {
    _Pontos = new STPONTODataTable();
    using STPONTOTableAdapter lTable = new STPONTOTableAdapter(ConnectedUser.ConnectionString);
    lTable.Fill(_Pontos);
    ResetList();
  }

  private void ResetList()
  {
    lock (Lock)
    {
      Items.Clear();
      foreach (STPONTORow lRow in _Pontos.Rows)
      {
        // Rows marked deleted but not yet accepted get no wrapper.
        if (lRow.RowState != System.Data.DataRowState.Deleted)
          Items.Add(new PontoOrganisation(ConnectedUser, lRow));
      }
    }
  }

  /// <summary>
  /// remove Ponto organisation
  /// </summary>
  public void Delete(string organisationId)
  {
    // The row is deleted in memory and accepted so that it leaves the table, then the adapter
    // deletes it by id in the database.
    Getdata.FindByorg_id(organisationId).Delete();
    Getdata.AcceptChanges();

    using STPONTOTableAdapter lTable = new STPONTOTableAdapter(ConnectedUser.ConnectionString);
    lTable.Delete(organisationId);
    ResetList();
  }

  /// <summary>
  /// add Ponto organisation
  /// </summary>
  public PontoOrganisation Add(string aName, string organisationId, string accessToken, string refreshToken, DateTime validUntil)
  {
    using STPONTOTableAdapter lTable = new STPONTOTableAdapter(ConnectedUser.ConnectionString);
    // The name is cut to 50 characters, the same limit as the OrganisationName setter, and null
    // becomes empty.
    aName = BusinessObject.Truncate(aName ?? "", 50);
    lTable.Insert(organisationId, aName, accessToken, refreshToken, validUntil, Now);
    // A refill after the insert brings the new row into the table before the list is rebuilt; null
    // is returned if no row with that id appears.
    lTable.Fill(_Pontos);
    ResetList();
    foreach (PontoOrganisation lPonto in this)
    {
      if (lPonto.OrganisationId == organisationId)
        return lPonto;
    }
    return null;
  }

  /// <summary>
  /// Find Ponto organisation on organisation id
  /// </summary>
  public PontoOrganisation FindById(string organisationId)
  {
    foreach (PontoOrganisation lPonto in this)
    {
      if (lPonto.OrganisationId == organisationId)
        return lPonto;
    }

    return null;
  }

  /// <summary>
  /// update in db
  /// </summary>
  public void Update(string aEmployee = "")
  {
    using STPONTOTableAdapter lTable = new STPONTOTableAdapter(ConnectedUser.ConnectionString);
    // Writes the pending changes of all rows in one adapter call.
    lTable.Update(_Pontos);
  }

  /// <summary>
  /// Totals of accounts in Torveno
  /// </summary>
  public int CountAccounts
  {
    get
    {
      int lResult = 0;
      foreach (PontoOrganisation lOrganisation in this)
      {
        // First use creates each organisation's account collection, so this total touches every
        // organisation's accounts.
        lResult += lOrganisation.PontoAccounts.Count;
      }
      return lResult;
    }
  }
}
