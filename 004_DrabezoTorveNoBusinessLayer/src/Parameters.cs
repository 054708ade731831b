using System;
using System.Collections.Generic;
using System.Data;
using Microsoft.Data.SqlClient;
using System.Globalization;

namespace Drabezo.TorveNo.BusinessLayer
{
  public class Parameter
  {
    public string Id{ get; }
    public int OwnerId{ get; }
    public string Value{ get; }
    public Parameter(DataLayer.DLGeneral.STPARAMETERRow row)
    {
      Id = row.name;
      OwnerId = row.owner_id;
      Value = (row.IsvalueNull()) ? string.Empty : row.value;
    }
  }
  public class Parameters : BusinessObject
  {
    /// <summary>
    /// Shared cache of all parameter rows. Readers and writers lock on this table instance, so
    /// replacing it during a Refresh means later locks use a different object.
    /// </summary>
    public DataLayer.DLGeneral.STPARAMETERDataTable ParametersData{ get; set; }
    public DataLayer.DLGeneral.STPARAMETERDataTable GetData
    {
      get
      {
        return ParametersData;
      }
    }
    public int MaxValueLength
    {
      get
      {
        return ParametersData.valueColumn.MaxLength;
      }
    }
    // Parameters that hold one value for all clubs and are therefore always written at owner_id 0.
    private HashSet<string> _multiClubParameters = new HashSet<string>
    {
      "auto_extend_pay_id",
      "auto_extend_pay_id_week",
      "currency",
    };

    public Parameters(ConnectedUser aConnectedUser)
    {
      ConnectedUser = aConnectedUser;
      Refresh();
    }

    /// <summary>
    /// Shares the caller's table without reading the database, so changes made here are visible to
    /// the caller's other holders.
    /// </summary>
    public Parameters(ConnectedUser aConnectedUser, ref DataLayer.DLGeneral.STPARAMETERDataTable aData)
    {
      ConnectedUser = aConnectedUser;
      ParametersData = aData;
    }

    public void Refresh()
    {
      using (DataLayer.DLGeneralTableAdapters.STPARAMETERTableAdapter ta = new DataLayer.DLGeneralTableAdapters.STPARAMETERTableAdapter(ConnectedUser.ConnectionString))
      {
        this.ParametersData = ta.GetDataNoComments();
      }
    }

    /// <summary>
    /// Same lookup as GetParameterValue, but also reports whether a non-null value was found. It
    /// does not clamp a negative owner id to 0.
    /// </summary>
    public (string, bool) GetParameterValueAndCheckHasClubValue(string aParameterName, int aOwnerId = 0, bool aRefreshFromDatabase = false)
    {
      string lValue = null;
      if (aRefreshFromDatabase)
      {
        using (DataLayer.DLGeneralTableAdapters.STPARAMETERTableAdapter ta = new DataLayer.DLGeneralTableAdapters.STPARAMETERTableAdapter(ConnectedUser.ConnectionString))
        {
          object o = ta.GetParameterByName(aParameterName, aOwnerId);
          // A missing row comes back as null, and Convert.ToString(null) gives an empty string. A
          // refreshed value is therefore empty rather than null.
          lValue = Convert.ToString(o);
        }
      }

      lock (this.ParametersData)
      {

        DataLayer.DLGeneral.STPARAMETERRow pRow = this.ParametersData.FindBynameowner_id(aParameterName, aOwnerId);
        if (pRow == null)
        {
          if (aOwnerId > 0)
          {
            pRow = this.ParametersData.FindBynameowner_id(aParameterName, 0);
            // Falls back to the global row (owner_id 0) only when no club row exists. A club row
            // with a null value does not fall back.
            if (pRow == null || pRow.IsvalueNull())
              return (string.Empty, false);
            return (pRow.value, true);
          }
          else
            return (string.Empty, false);
        }

        if (aRefreshFromDatabase)
          pRow.value = lValue;

        if (pRow.IsvalueNull())
          return (string.Empty, false);

        return (pRow.value, true);
      }

    }
    public string GetParameterValue(string aParameterName, int aOwnerId = 0, bool aRefreshFromDatabase = false)
    {
      // A negative owner is treated as the global owner 0.
      if (aOwnerId < 0)
        aOwnerId = 0;

      string lValue = null;
      if (aRefreshFromDatabase)
      {
        using (DataLayer.DLGeneralTableAdapters.STPARAMETERTableAdapter ta = new DataLayer.DLGeneralTableAdapters.STPARAMETERTableAdapter(ConnectedUser.ConnectionString))
        {
          object o = ta.GetParameterByName(aParameterName, aOwnerId);
          lValue = Convert.ToString(o);
        }
      }

      lock (this.ParametersData)
      {
        
        DataLayer.DLGeneral.STPARAMETERRow pRow = this.ParametersData.FindBynameowner_id(aParameterName, aOwnerId);
        if (pRow == null)
        {
          if (aOwnerId > 0)
          {
            pRow = this.ParametersData.FindBynameowner_id(aParameterName, 0);
            if (pRow == null || pRow.IsvalueNull())
              return string.Empty;
            return pRow.value;
          }else
          return string.Empty;
        }

        if (aRefreshFromDatabase)
          pRow.value = lValue;

        if (pRow.IsvalueNull())
          return string.Empty;

        return pRow.value;
      }
    }

    /// <summary>
    /// Read a parameter straight from the database, don't use the value in memory
    /// </summary>
    public string GetParameterValueFromDatabase(string aParameterName, int aOwnerId = 0)
    {
      using (DataLayer.DLGeneralTableAdapters.STPARAMETERTableAdapter ta = new DataLayer.DLGeneralTableAdapters.STPARAMETERTableAdapter(ConnectedUser.ConnectionString))
      {
        object value = ta.GetParameterByName(aParameterName, aOwnerId);
        // Falls back to owner_id 0 only when the club row is missing (null). A row holding DBNull
        // converts to an empty string and does not fall back.
        if (value == null && aOwnerId > 0)
          value = ta.GetParameterByName(aParameterName, 0);
        return value == null ? string.Empty : Convert.ToString(value);
      }
    }
    /// <summary>
    /// Modifies a global parameter in the database and in memory, inserting it when it doesn't exist yet
    /// </summary>
    public void SetParameterValueInDatabase(string aName, string aValue, string aEmployee = "")
    {
      // The name is trimmed before the update, so "x " and "x" refer to the same row.
      aName = aName.Trim();
      string theEmployee = aEmployee;
      if (ConnectedUser.CurrentEmployee != null)
        theEmployee = ConnectedUser.CurrentEmployee.FullName;

      using (DataLayer.DLGeneralTableAdapters.STPARAMETERTableAdapter ta = new DataLayer.DLGeneralTableAdapters.STPARAMETERTableAdapter(ConnectedUser.ConnectionString))
      {
        // UpdateParameter returns the affected row count. A count of 0 means no global row exists,
        // so one is inserted instead.
        if (ta.UpdateParameter(aValue, theEmployee, aName, 0) == 0)
          this.Insert(aName, aValue, 0, "", theEmployee); // this method also updates the in memory table
        else
          SetCachedValue(aName, aValue);
      }
    }

    private void SetCachedValue(string aName, string aValue)
    {
      // Only the global row (owner_id 0) is updated in the cache. A missing cached row is left
      // missing.
      DataLayer.DLGeneral.STPARAMETERDataTable theParams = ParametersData;
      lock (theParams)
      {
        DataLayer.DLGeneral.STPARAMETERRow row = theParams.FindBynameowner_id(aName, 0);
        if (row != null)
        {
          row.value = aValue;
          row.last_modified_on = this.Now;
        }
      }
    }

    /// <summary>
    /// Atomically sets a global (owner_id = 0) parameter to a value in a single SQL statement, so only one caller
    /// can make the change. Returns false if the parameter already holds aValue, true if this call changed it or
    /// inserted the missing row.
    /// </summary>
    public bool TryClaimRun(string aName, string aValue, string aEmployee = "")
    {
      aName = aName.Trim();
      try
      {
        int rows;
        using (SqlConnection con = this.ConnectedUser.GetConnection())
        {
          // The WHERE clause skips rows already holding @value. When two callers race with the
          // same value, only one gets a count of 1. A NULL value counts as different.
          using (SqlCommand cmd = new SqlCommand("UPDATE General.STPARAMETER SET [value] = @value, last_modified_by = @employee, last_modified_on = dbo.datenow() WHERE name = @name AND owner_id = 0 AND ([value] IS NULL OR [value] <> @value)", con))
          {
            cmd.Parameters.AddWithValue("@value", aValue);
            cmd.Parameters.AddWithValue("@employee", aEmployee ?? "");
            cmd.Parameters.AddWithValue("@name", aName);
            cmd.CommandTimeout = 60;
            rows = cmd.ExecuteNonQuery();
          }
        }

        if (rows == 0)
        {
          // Distinguish "the parameter already holds aValue" from "row is missing" - the latter is inserted.
          using (DataLayer.DLGeneralTableAdapters.STPARAMETERTableAdapter ta = new DataLayer.DLGeneralTableAdapters.STPARAMETERTableAdapter(ConnectedUser.ConnectionString))
          {
            // A count of 0 is ambiguous: either the row exists with this value or it doesn't
            // exist. The read-then-insert below is a separate step, not part of the atomic update.
            if (ta.GetParameterByName(aName, 0) != null)
              return false; // already holds the value

            return Insert(aName, aValue, 0, "", aEmployee);
          }
        }

        SetCachedValue(aName, aValue);
        return true;
      }
      catch (Exception ex)
      {
        // Any database error is logged and reported as "not claimed", so callers cannot tell a
        // failure apart from a lost race.
        InsertLoggingError(ex, "TryClaimRun", "");
        // On success the claim updates the cache too. An unchanged value leaves the cache as is.
        return false;
      }
    }
    /// <summary>
    /// Returns every parameter in memory with the given name (case insensitive) that has a value, for all owners.
    /// </summary>
    public List<Parameter> GetParameterValues(string aParameterName)
    {
      List<Parameter> result = new List<Parameter>();
      lock (ParametersData)
      {        
          foreach (var p in ParametersData)
          {
              // Deleted or detached rows would throw when indexed by column, so they are skipped.
              if (p.RowState == DataRowState.Deleted || p.RowState == DataRowState.Detached)
                  continue;

              var lName = p["name"] as string;
              if (lName != null && lName.Equals(aParameterName, StringComparison.OrdinalIgnoreCase) && !p.IsvalueNull())
                  result.Add(new Parameter(p));
          }
        

      }
      return result;
    }
    /// <summary>
    /// Returns the time of the last change of a parameter's effective value (club first, then owner_id 0) as a
    /// short time string, or string.Empty when there is no value.
    /// </summary>
    public string GetParameterValueTimeStamp(string aParameterName, int aOwnerId = 0)
    {
      lock (this.ParametersData)
      {

        DataLayer.DLGeneral.STPARAMETERRow pRow = this.ParametersData.FindBynameowner_id(aParameterName, aOwnerId);
        if (pRow == null)
        {
          if (aOwnerId > 0)
          {
            pRow = this.ParametersData.FindBynameowner_id(aParameterName, 0);
            if (pRow == null)
              return string.Empty;
            if (pRow.IsvalueNull())
              return string.Empty;
            // "Hmss" uses an unpadded hour and no separator between hour and minutes. For example,
            // 9:05:07 becomes "90507".
            return pRow.last_modified_on.ToString("Hmss");
          }
          else
            return string.Empty;
        }

        if (pRow.IsvalueNull())
          return string.Empty;
        return pRow.last_modified_on.ToString("Hmss");
      }
    }
    /// <summary>
    /// Returns true if the parameter exists
    /// </summary>
    /// <param name="aSpecificClub">
    /// Default value = false, if true doesn't check for global parameter, that means that owner_id is 0.
    /// </param>
    /// <returns>
    /// System.Boolean
    /// </returns>
    public bool HasParameter(string aName, int aOwnerId = 0, bool aSpecificClub = false)
    {
      lock (this.ParametersData)
      {
        DataLayer.DLGeneral.STPARAMETERRow row = this.ParametersData.FindBynameowner_id(aName, aOwnerId);
        if (row != null)
          return true;
         
        // Unless aSpecificClub is true, a global row (owner_id 0) also counts as the parameter
        // existing for any owner.
        if (!aSpecificClub)
        {
          row = this.ParametersData.FindBynameowner_id(aName, 0);
          if (row != null)
            return true;
        }

        return false;
      }
    }
    /// <summary>
    /// Saves a value for a parameter. It will insert or update the in memory collection and the database
    /// </summary>
    public void Save(string aName, string aValue, int aOwnerId, string aEmployee = "")
    {
      if (aValue == null)
        aValue = string.Empty;
      //Update or Insert?
      if (aValue.Length > 0 && (!this.HasParameter(aName, aOwnerId, false)))
      {
        this.Insert(aName, aValue, aOwnerId, "", aEmployee, true);
      }
      else
      {
        this.Update(aValue, aName, aEmployee, aOwnerId);
      }
    }

    /// <summary>
    /// Checks wether a parameter is numeric.
    /// </summary>
    /// <returns>
    /// System.Boolean
    /// </returns>
    public bool IsParameterNumeric(string aName, int aOwnerId = 0, bool aSpecificClub = false)
    {
      if (!HasParameter(aName, aOwnerId, aSpecificClub))
        return false;

      double num;

      // Parses with the current culture, so whether "1,5" is numeric depends on the thread
      // culture.
      bool lResult = Double.TryParse(this.GetParameterValue(aName, aOwnerId), out num);

      return lResult;
    }

    /// <summary>
    /// Parses a numeric parameter. Unlike IsParameterNumeric this accepts a comma as decimal separator and parses
    /// culture-invariantly.
    /// </summary>
    public bool TryGetParameterDouble(string aName, int aOwnerId, out double aValue)
    {
      aValue = 0;
      if (!HasParameter(aName, aOwnerId))
        return false;

      // Turns a comma into a dot before parsing invariantly. For example, "1,5" becomes 1.5. A
      // value with thousands separators such as "1.234,5" does not parse.
      string lRaw = (this.GetParameterValue(aName, aOwnerId) ?? string.Empty).Trim().Replace(',', '.');
      return Double.TryParse(lRaw, NumberStyles.Float, CultureInfo.InvariantCulture, out aValue);
    }
    /// <summary>
    /// Updates the value of a parameter. The function updates in memory paramters and the database.
    /// </summary>
    public void Update(string aValue, string aName, string aEmployee = "", int aOwnerId = 0)
    {
      // These shared parameters are always written at owner 0, whatever club is passed in.
      if (_multiClubParameters.Contains(aName))
        aOwnerId = 0;
      try
      {
        lock (this.ParametersData)
        {
          string lEmployee = aEmployee;
          if (this.ConnectedUser.CurrentEmployee != null)
            lEmployee = this.ConnectedUser.CurrentEmployee.FullName;

          // No write happens when the effective value, which may come from the global fallback,
          // already equals aValue. So setting a club to the inherited global value creates no club
          // row.
          if ((this.GetParameterValue(aName, aOwnerId) ?? "") != (aValue ?? ""))
          {
            // With aOwnerId > 0 this checks for the club row only. With 0 it checks the global
            // row.
            if (!HasParameter(aName, aOwnerId, aOwnerId > 0))
            {
              // Only a global row exists and there is a single active club: update the global row.
              if (aOwnerId > 0 && HasParameter(aName, 0, true) && this.ConnectedUser.Clubs.ActiveCount == 1)
              {
                aOwnerId = 0;
                // Updates the cache before the database. If the database update throws, the cached
                // value is already changed.
                ParametersData.FindBynameowner_id(aName, aOwnerId).value = aValue;
                ParametersData.FindBynameowner_id(aName, aOwnerId).last_modified_on = this.Now;

                using (DataLayer.DLGeneralTableAdapters.STPARAMETERTableAdapter ta = new DataLayer.DLGeneralTableAdapters.STPARAMETERTableAdapter(ConnectedUser.ConnectionString))
                {
                  ta.UpdateParameter(aValue, lEmployee, aName, aOwnerId);
                }
              }
              else
                Insert(aName, aValue, aOwnerId, "", lEmployee);
            }
            else
            {
              ParametersData.FindBynameowner_id(aName, aOwnerId).value = aValue;
              ParametersData.FindBynameowner_id(aName, aOwnerId).last_modified_on = this.Now;
              using (DataLayer.DLGeneralTableAdapters.STPARAMETERTableAdapter ta = new DataLayer.DLGeneralTableAdapters.STPARAMETERTableAdapter(ConnectedUser.ConnectionString))
              {
                ta.UpdateParameter(aValue, lEmployee, aName, aOwnerId);
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        // The original exception is wrapped as the inner exception. The value length and
        // MaxValueLength are included because an overlong value is one way the update can fail.
        throw new Exception(string.Format("Updating parameter '{0}' (owner_id {1}, value length {2}, max {3}) failed: {4}", aName, aOwnerId, (aValue ?? "").Length, this.MaxValueLength, ex.Message), ex);
      }
    }
    /// <summary>
    /// Updates the owner id of an existing parameter
    /// </summary>
    public void UpdateOwnerId(string aName, int aOwnerId, int aNewOwnerId)
    {
      string lName = aName ?? string.Empty;
      lock (ParametersData)
      {
        DataLayer.DLGeneral.STPARAMETERRow rec = this.ParametersData.FindBynameowner_id(aName, aOwnerId);
        if (rec != null)
          rec.owner_id = aNewOwnerId;
      }
      // Deletes the history for this name for every owner, not just aOwnerId, before moving the
      // row.
      ExecuteCommand("DELETE FROM General.STPARAMETERHISTORY where name = @name", new SqlParameter("@name", lName));
      ExecuteCommand("UPDATE General.STPARAMETER set owner_id = @newOwnerId where name = @name and owner_id = @ownerId", new SqlParameter("@newOwnerId", aNewOwnerId), new SqlParameter("@name", lName), new SqlParameter("@ownerId", aOwnerId));

      
    }
    /// <summary>
    /// Changes the name of an existing parameter. Returns false if a parameter with the new name already exists.
    /// </summary>
    /// <param name="aOldName">current name</param>
    /// <param name="aNewName">new name</param>
    /// <param name="aOwnerId">owner scope, 0 for the global row</param>
    /// <returns>true when the parameter could be renamed</returns>
    public bool Rename(string aOldName, string aNewName, int aOwnerId)
    {
      aNewName = aNewName.Trim();
      if (aNewName.Length == 0 || aOldName == aNewName)
        return false;

      string lOldName = aOldName ?? string.Empty;

      // Covers a rename that differs only in trailing whitespace. History is renamed and kept, and
      // the existence check is skipped because the rows differ only by trailing spaces.
      if (aOldName.TrimEnd() == aNewName.TrimEnd())
      {
        // Only fixes trailing spaces
        ExecuteCommand("UPDATE General.STPARAMETERHISTORY set name = @newName where name = @oldName and owner_id = @ownerId", new SqlParameter("@newName", aNewName), new SqlParameter("@oldName", lOldName), new SqlParameter("@ownerId", aOwnerId));
      }
      else
      {
        // Checks the cache for the given owner only. A global row with the new name does not block
        // a club rename.
        if (HasParameter(aNewName, aOwnerId, true))
          return false; // A parameter with the new name already exists
        // For a real rename the old history is deleted rather than carried over to the new name.
        ExecuteCommand("DELETE FROM General.STPARAMETERHISTORY where name = @oldName and owner_id = @ownerId", new SqlParameter("@oldName", lOldName), new SqlParameter("@ownerId", aOwnerId));
      }

      ExecuteCommand("UPDATE General.STPARAMETER set name = @newName where name = @oldName and owner_id = @ownerId", new SqlParameter("@newName", aNewName), new SqlParameter("@oldName", lOldName), new SqlParameter("@ownerId", aOwnerId));

      // Keep the in memory parameter in sync
      lock (ParametersData)
      {
        DataLayer.DLGeneral.STPARAMETERRow rec = this.ParametersData.FindBynameowner_id(aOldName, aOwnerId);
        if (rec != null)
          rec.name = aNewName;
      }
      return true;
    }

    /// <summary>
    /// Switch logging on or off for a parameter. When logging is off, changes are no longer written to the history log
    /// </summary>
    public void SetLogging(bool aValue, string aName, int aOwnerId = 0)
    {
      using (SqlConnection con = this.ConnectedUser.GetConnection())
      {
        DataLayer.DLParameters.UpdateLogging(con, aValue, aName, aOwnerId);
      }
      DataLayer.DLGeneral.STPARAMETERDataTable theParams = ParametersData;
      lock (theParams)
      {
        DataLayer.DLGeneral.STPARAMETERRow rec = theParams.FindBynameowner_id(aName, aOwnerId);
        // Throws if the row is not in the cache. The database has already been updated by then.
        rec.logging = aValue;
      }
    }
    /// <summary>
    /// Removes a parameter
    /// </summary>
    public void Remove(string aName, int aOwnerId)
    {
      using (SqlConnection con = this.ConnectedUser.GetConnection())
      {
        DataLayer.DLParameters.DeleteParameter(con, aName, aOwnerId);
      }
      DataLayer.DLGeneral.STPARAMETERDataTable theParams = ParametersData;
      lock (theParams)
      {
        DataRow rec = theParams.FindBynameowner_id(aName, aOwnerId);
        if (rec == null)
          return;
        // Marks the row deleted instead of removing it, which is why readers skip rows whose
        // RowState is Deleted.
        rec.Delete();
      }
    }
    /// <summary>
    /// Add a new parameter to the collection and to the database.
    /// </summary>
    /// <param name="aLogging">
    /// Default = true, indicates if the inserted parameter has logging of changes
    /// </param>
    /// <returns>
    /// True if the insert was successful
    /// </returns>
    public bool Insert(string aName, string aValue, int aOwnerId = 0, string aComment = "", string aCreatedBy = "", bool aLogging = true)
    {
      try
      {
        aName = aName.Trim();
        //Set the created by to the user if this is available
        string lCreatedBy = aCreatedBy;
        if (this.ConnectedUser.CurrentEmployee != null)
          lCreatedBy = this.ConnectedUser.CurrentEmployee.FullName.Replace("'", "");

        // Only inserts when the exact name/owner row is absent from the cache. A row that exists
        // only in the database makes the INSERT fail, and this method then returns false.
        if (!HasParameter(aName, aOwnerId, true))
        {
          if (aComment.Length == 0)
            ExecuteCommand("INSERT INTO General.STPARAMETER (name, value, owner_id, last_modified_by, logging, last_modified_on) VALUES (@name, @value, @ownerId, @createdBy, @logging, dbo.datenow())", new SqlParameter("@name", aName), new SqlParameter("@value", aValue ?? ""), new SqlParameter("@ownerId", aOwnerId), new SqlParameter("@createdBy", lCreatedBy ?? ""), new SqlParameter("@logging", aLogging));
          else
            ExecuteCommand("INSERT INTO General.STPARAMETER (name, value, owner_id, comment, last_modified_by, logging, last_modified_on) VALUES (@name, @value, @ownerId, @comment, @createdBy, @logging, dbo.datenow())", new SqlParameter("@name", aName), new SqlParameter("@value", aValue ?? ""), new SqlParameter("@ownerId", aOwnerId), new SqlParameter("@comment", aComment), new SqlParameter("@createdBy", lCreatedBy ?? ""), new SqlParameter("@logging", aLogging));

          DataLayer.DLGeneral.STPARAMETERDataTable theParams = this.ParametersData;
          lock (theParams)
          {
            if (theParams.FindBynameowner_id(aName, aOwnerId) == null)
              theParams.AddSTPARAMETERRow(aName, aValue, Now, "UpdateParameter", string.Empty, aLogging, aOwnerId);
          }

          return true;
        }

        return false;
      }
      catch (Exception ex)
      {
        // Every failure, including a duplicate key, is logged and comes back as false.
        InsertLoggingError(ex, "Insert", "");
        return false;
      }
    }

    private int ExecuteCommand(string aSql, params SqlParameter[] aParameters)
    {
      using (SqlConnection con = this.ConnectedUser.GetConnection())
      {
        using (SqlCommand cmd = new SqlCommand(aSql, con))
        {
          cmd.Parameters.AddRange(aParameters);
          return cmd.ExecuteNonQuery();
        }
      }
    }

    /// <summary>
    /// Reads the parameter change history
    /// </summary>
    /// <returns>
    /// List(ParameterHistoryItem)
    /// </returns>
    public List<ParameterHistoryItem> GetHistory()
    {
      using (DataLayer.DLGeneralTableAdapters.STPARAMETERHISTORYTableAdapter ta = this.TableAdapters.ParameterHistoryTableAdapter)
      {
        DataLayer.DLGeneral dl = new DataLayer.DLGeneral();
        // Constraints are off so history rows load even if they break the typed DataSet's keys or
        // columns.
        dl.EnforceConstraints = false;
        ta.Fill(dl.STPARAMETERHISTORY);

        object dtHistory = dl.STPARAMETERHISTORY;
        List<ParameterHistoryItem> history = new List<ParameterHistoryItem>();
        if (dtHistory != null)
        {
          foreach (DataLayer.DLGeneral.STPARAMETERHISTORYRow r in (System.Collections.IEnumerable)dtHistory)
          {
            object lNewValue = "";
            object lOldValue = "";

            if (!r.Isnew_valueNull())
              lNewValue = r.new_value;

            if (!r.Isold_valueNull())
              lOldValue = r.old_value;

            ParameterHistoryItem item = new ParameterHistoryItem();
            item.SequenceNo = r.logging_seq_no;
            item.Name = r.name;
            item.OldValue = System.Convert.ToString(lOldValue);
            item.NewValue = System.Convert.ToString(lNewValue);
            item.OwnerId = r.owner_id;
            item.CreatedOn = r.created_on;
            // Read through the indexer with as string so a DBNull creator becomes an empty string
            // instead of throwing.
            item.CreatedBy = (r["created_by"] as string ?? string.Empty);
            history.Add(item);
          }
        }
        return history;
      }
    }
  }

  /// <summary>
  /// A single entry of the parameter change history
  /// </summary>
  public class ParameterHistoryItem
  {
    public int SequenceNo { get; set; }
    public string Name { get; set; }
    public string OldValue { get; set; }
    public string NewValue { get; set; }
    public int OwnerId { get; set; }
    public DateTime CreatedOn { get; set; }
    public string CreatedBy { get; set; }

    public ParameterHistoryItem()
    {
    }
  }
}
