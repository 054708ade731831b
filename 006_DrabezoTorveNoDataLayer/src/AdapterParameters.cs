/*
 * Collects SQL Server parameters with an explicit type, size, precision and scale, and hands them
 * to Dapper, which calls AddParameters to copy each stored parameter onto the command it is about
 * to run.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

using Dapper;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.DataLayer
{
  internal sealed class AdapterParameters : SqlMapper.IDynamicParameters
  {
    private readonly List<SqlParameter> mParameters = new List<SqlParameter>();

    public AdapterParameters Add(string aName, SqlDbType aType, int aSize, object aValue, Byte aPrecision = 0, Byte aScale = 0)
    {
      // A null value becomes DBNull, so the parameter is still sent as SQL NULL.
      mParameters.Add(new SqlParameter(aName, aType, aSize) { Precision = aPrecision, Scale = aScale, Value = aValue ?? System.DBNull.Value });

      return this;
    }    

    void SqlMapper.IDynamicParameters.AddParameters(IDbCommand aCommand, SqlMapper.Identity aIdentity)
    {
      foreach (var param in mParameters)
      {
        aCommand.Parameters.Add(param);
      }
    }
  }
}
