using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.DataLayer.DLSalesTableAdapters
{
	[DesignerCategory("code")]
	[ToolboxItem(true)]
	[DataObject(true)]
	[Designer("Microsoft.VSDesigner.DataSource.Design.TableAdapterDesigner, Microsoft.VSDesigner, Version=10.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	[HelpKeyword("vs.data.TableAdapter")]
	public partial class STSALETableAdapter : Component
	{
		private SqlDataAdapter _adapter;

		private SqlConnection _connection;

		private SqlTransaction _transaction;

		private SqlCommand[] _commandCollection;

		private bool _clearBeforeFill;

		public STSALETableAdapter(string aConnectionString)
		{
			ClearBeforeFill = true;
			Connection.ConnectionString = aConnectionString;
		}

		[DebuggerNonUserCode]
		[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
		public STSALETableAdapter()
		{
			ClearBeforeFill = true;
		}

		[DebuggerNonUserCode]
		[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
		protected internal SqlDataAdapter Adapter
		{
			get
			{
				if (_adapter == null)
				{
					InitAdapter();
				}
				return _adapter;
			}
		}

		[DebuggerNonUserCode]
		[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
		internal SqlConnection Connection
		{
			get
			{
				if (_connection == null)
				{
					InitConnection();
				}
				return _connection;
			}
			set
			{
				_connection = value;
				if (Adapter.InsertCommand != null)
				{
					Adapter.InsertCommand.Connection = value;
				}
				if (Adapter.DeleteCommand != null)
				{
					Adapter.DeleteCommand.Connection = value;
				}
				if (Adapter.UpdateCommand != null)
				{
					Adapter.UpdateCommand.Connection = value;
				}
				for (int i = 0; i < CommandCollection.Length; i++)
				{
					if (CommandCollection[i] != null)
					{
						CommandCollection[i].Connection = value;
					}
				}
			}
		}

		[DebuggerNonUserCode]
		[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
		internal SqlTransaction Transaction
		{
			get
			{
				return _transaction;
			}
			set
			{
				_transaction = value;
				for (int i = 0; i < CommandCollection.Length; i++)
				{
					CommandCollection[i].Transaction = _transaction;
				}
				if (Adapter != null && Adapter.DeleteCommand != null)
				{
					Adapter.DeleteCommand.Transaction = _transaction;
				}
				if (Adapter != null && Adapter.InsertCommand != null)
				{
					Adapter.InsertCommand.Transaction = _transaction;
				}
				if (Adapter != null && Adapter.UpdateCommand != null)
				{
					Adapter.UpdateCommand.Transaction = _transaction;
				}
			}
		}

		[DebuggerNonUserCode]
		[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
		protected SqlCommand[] CommandCollection
		{
			get
			{
				if (_commandCollection == null)
				{
					InitCommandCollection();
				}
				return _commandCollection;
			}
		}

		[DebuggerNonUserCode]
		[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
		public bool ClearBeforeFill
		{
			get
			{
				return _clearBeforeFill;
			}
			set
			{
				_clearBeforeFill = value;
			}
		}

		[DebuggerNonUserCode]
		[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
		private void InitAdapter()
		{
			_adapter = new SqlDataAdapter();
			DataTableMapping dataTableMapping = new DataTableMapping();
			dataTableMapping.SourceTable = "Table";
			dataTableMapping.DataSetTable = "STSALE";
			dataTableMapping.ColumnMappings.Add("sale_id", "sale_id");
			dataTableMapping.ColumnMappings.Add("firstname", "firstname");
			dataTableMapping.ColumnMappings.Add("lastname", "lastname");
			dataTableMapping.ColumnMappings.Add("street", "street");
			dataTableMapping.ColumnMappings.Add("city", "city");
			dataTableMapping.ColumnMappings.Add("zip", "zip");
			dataTableMapping.ColumnMappings.Add("birthday", "birthday");
			dataTableMapping.ColumnMappings.Add("telephone_nbr", "telephone_nbr");
			dataTableMapping.ColumnMappings.Add("mobile_nbr", "mobile_nbr");
			dataTableMapping.ColumnMappings.Add("email_address", "email_address");
			dataTableMapping.ColumnMappings.Add("male", "male");
			dataTableMapping.ColumnMappings.Add("owner_id", "owner_id");
			dataTableMapping.ColumnMappings.Add("created_by", "created_by");
			dataTableMapping.ColumnMappings.Add("created_on", "created_on");
			dataTableMapping.ColumnMappings.Add("remarks", "remarks");
			dataTableMapping.ColumnMappings.Add("ref_sale_id", "ref_sale_id");
			dataTableMapping.ColumnMappings.Add("ref_relation", "ref_relation");
			dataTableMapping.ColumnMappings.Add("sale_status", "sale_status");
			dataTableMapping.ColumnMappings.Add("sale_source", "sale_source");
			dataTableMapping.ColumnMappings.Add("sale_result", "sale_result");
			dataTableMapping.ColumnMappings.Add("prospect_source", "prospect_source");
			dataTableMapping.ColumnMappings.Add("prospect_sub_source", "prospect_sub_source");
			dataTableMapping.ColumnMappings.Add("member_id", "member_id");
			dataTableMapping.ColumnMappings.Add("campaign", "campaign");
			dataTableMapping.ColumnMappings.Add("reason", "reason");
			dataTableMapping.ColumnMappings.Add("sub_reason", "sub_reason");
			dataTableMapping.ColumnMappings.Add("lang_id", "lang_id");
			dataTableMapping.ColumnMappings.Add("picture", "picture");
			dataTableMapping.ColumnMappings.Add("picture_hash", "picture_hash");
			dataTableMapping.ColumnMappings.Add("national_id", "national_id");
			dataTableMapping.ColumnMappings.Add("last_modified", "last_modified");
			dataTableMapping.ColumnMappings.Add("emp_id", "emp_id");
			dataTableMapping.ColumnMappings.Add("leadgains_id", "leadgains_id");
			dataTableMapping.ColumnMappings.Add("country_code", "country_code");
			_adapter.TableMappings.Add(dataTableMapping);
			_adapter.DeleteCommand = new SqlCommand();
			_adapter.DeleteCommand.Connection = Connection;
			_adapter.DeleteCommand.CommandText = "DELETE FROM [Sales].[STSALE] WHERE (([sale_id] = @Original_sale_id))";
			_adapter.DeleteCommand.CommandType = CommandType.Text;
			_adapter.DeleteCommand.Parameters.Add(new SqlParameter("@Original_sale_id", SqlDbType.Int, 0, ParameterDirection.Input, 0, 0, "sale_id", DataRowVersion.Original, false, null, "", "", ""));
			_adapter.InsertCommand = new SqlCommand();
			_adapter.InsertCommand.Connection = Connection;
			_adapter.InsertCommand.CommandText = "INSERT INTO [Sales].[STSALE] ([firstname], [lastname], [street], [city], [zip], [birthday], [telephone_nbr], [mobile_nbr], [email_address], [male], [owner_id], [created_by], [created_on], [remarks], [ref_sale_id], [ref_relation], [sale_status], [sale_source], [sale_result], [prospect_source], [prospect_sub_source], [member_id], [campaign], [reason], [sub_reason], [lang_id], [picture], [picture_hash], [national_id], [last_modified], [emp_id], [leadgains_id], [country_code]) VALUES (@firstname, @lastname, @street, @city, @zip, @birthday, @telephone_nbr, @mobile_nbr, @email_address, @male, @owner_id, @created_by, @created_on, @remarks, @ref_sale_id, @ref_relation, @sale_status, @sale_source, @sale_result, @prospect_source, @prospect_sub_source, @member_id, @campaign, @reason, @sub_reason, @lang_id, @picture, @picture_hash, @national_id, @last_modified, @emp_id, @leadgains_id, @country_code);\r\nSELECT sale_id, firstname, lastname, street, city, zip, birthday, telephone_nbr, mobile_nbr, email_address, male, owner_id, created_by, created_on, remarks, ref_sale_id, ref_relation, sale_status, sale_source, sale_result, prospect_source, prospect_sub_source, member_id, campaign, reason, sub_reason, lang_id, picture, picture_hash, national_id, last_modified, emp_id, leadgains_id, country_code FROM Sales.STSALE WHERE (sale_id = SCOPE_IDENTITY())";
			_adapter.InsertCommand.CommandType = CommandType.Text;
			_adapter.InsertCommand.Parameters.Add(new SqlParameter("@firstname", SqlDbType.NVarChar, 0, ParameterDirection.Input, 0, 0, "firstname", DataRowVersion.Current, false, null, "", "", ""));
			_adapter.InsertCommand.Parameters.Add(new SqlParameter("@lastname", SqlDbType.NVarChar, 0, ParameterDirection.Input, 0, 0, "lastname", DataRowVersion.Current, false, null, "", "", ""));
			_adapter.InsertCommand.Parameters.Add(new SqlParameter("@street", SqlDbType.NVarChar, 0, ParameterDirection.Input, 0, 0, "street", DataRowVersion.Current, false, null, "", "", ""));
			_adapter.InsertCommand.Parameters.Add(new SqlParameter("@city", SqlDbType.NVarChar, 0, ParameterDirection.Input, 0, 0, "city", DataRowVersion.Current, false, null, "", "", ""));
			_adapter.InsertCommand.Parameters.Add(new SqlParameter("@zip", SqlDbType.NVarChar, 0, ParameterDirection.Input, 0, 0, "zip", DataRowVersion.Current, false, null, "", "", ""));
			_adapter.InsertCommand.Parameters.Add(new SqlParameter("@birthday", SqlDbType.DateTime, 0, ParameterDirection.Input, 0, 0, "birthday", DataRowVersion.Current, false, null, "", "", ""));
			_adapter.InsertCommand.Parameters.Add(new SqlParameter("@telephone_nbr", SqlDbType.NVarChar, 0, ParameterDirection.Input, 0, 0, "telephone_nbr", DataRowVersion.Current, false, null, "", "", ""));
			_adapter.InsertCommand.Parameters.Add(new SqlParameter("@mobile_nbr", SqlDbType.NVarChar, 0, ParameterDirection.Input, 0, 0, "mobile_nbr", DataRowVersion.Current, false, null, "", "", ""));
			_adapter.InsertCommand.Parameters.Add(new SqlParameter("@email_address", SqlDbType.NVarChar, 0, ParameterDirection.Input, 0, 0, "email_address", DataRowVersion.Current, false, null, "", "", ""));
			_adapter.InsertCommand.Parameters.Add(new SqlParameter("@male", SqlDbType.Int, 0, ParameterDirection.Input, 0, 0, "male", DataRowVersion.Current, false, null, "", "", ""));
			_adapter.InsertCommand.Parameters.Add(new SqlParameter("@owner_id", SqlDbType.Int, 0, ParameterDirection.Input, 0, 0, "owner_id", DataRowVersion.Current, false, null, "", "", ""));
			_adapter.InsertCommand.Parameters.Add(new SqlParameter("@created_by", SqlDbType.NVarChar, 0, ParameterDirection.Input, 0, 0, "created_by", DataRowVersion.Current, false, null, "", "", ""));
			_adapter.InsertCommand.Parameters.Add(new SqlParameter("@created_on", SqlDbType.DateTime, 0, ParameterDirection.Input, 0, 0, "created_on", DataRowVersion.Current, false, null, "", "", ""));
			_adapter.InsertCommand.Parameters.Add(new SqlParameter("@remarks", SqlDbType.NVarChar, 0, ParameterDirection.Input, 0, 0, "remarks", DataRowVersion.Current, false, null, "", "", ""));
			_adapter.InsertCommand.Parameters.Add(new SqlParameter("@ref_sale_id", SqlDbType.Int, 0, ParameterDirection.Input, 0, 0, "ref_sale_id", DataRowVersion.Current, false, null, "", "", ""));
			_adapter.InsertCommand.Parameters.Add(new SqlParameter("@ref_relation", SqlDbType.NVarChar, 0, ParameterDirection.Input, 0, 0, "ref_relation", DataRowVersion.Current, false, null, "", "", ""));
			_adapter.InsertCommand.Parameters.Add(new SqlParameter("@sale_status", SqlDbType.Int, 0, ParameterDirection.Input, 0, 0, "sale_status", DataRowVersion.Current, false, null, "", "", ""));
			_adapter.InsertCommand.Parameters.Add(new SqlParameter("@sale_source", SqlDbType.Int, 0, ParameterDirection.Input, 0, 0, "sale_source", DataRowVersion.Current, false, null, "", "", ""));
			_adapter.InsertCommand.Parameters.Add(new SqlParameter("@sale_result", SqlDbType.Int, 0, ParameterDirection.Input, 0, 0, "sale_result", DataRowVersion.Current, false, null, "", "", ""));
			_adapter.InsertCommand.Parameters.Add(new SqlParameter("@prospect_source", SqlDbType.NVarChar, 0, ParameterDirection.Input, 0, 0, "prospect_source", DataRowVersion.Current, false, null, "", "", ""));
			_adapter.InsertCommand.Parameters.Add(new SqlParameter("@prospect_sub_source", SqlDbType.NVarChar, 0, ParameterDirection.Input, 0, 0, "prospect_sub_source", DataRowVersion.Current, false, null, "", "", ""));
			_adapter.InsertCommand.Parameters.Add(new SqlParameter("@member_id", SqlDbType.Int, 0, ParameterDirection.Input, 0, 0, "member_id", DataRowVersion.Current, false, null, "", "", ""));
			_adapter.InsertCommand.Parameters.Add(new SqlParameter("@campaign", SqlDbType.NVarChar, 0, ParameterDirection.Input, 0, 0, "campaign", DataRowVersion.Current, false, null, "", "", ""));
			_adapter.InsertCommand.Parameters.Add(new SqlParameter("@reason", SqlDbType.NVarChar, 0, ParameterDirection.Input, 0, 0, "reason", DataRowVersion.Current, false, null, "", "", ""));
			_adapter.InsertCommand.Parameters.Add(new SqlParameter("@sub_reason", SqlDbType.NVarChar, 0, ParameterDirection.Input, 0, 0, "sub_reason", DataRowVersion.Current, false, null, "", "", ""));
			_adapter.InsertCommand.Parameters.Add(new SqlParameter("@lang_id", SqlDbType.NVarChar, 0, ParameterDirection.Input, 0, 0, "lang_id", DataRowVersion.Current, false, null, "", "", ""));
			_adapter.InsertCommand.Parameters.Add(new SqlParameter("@picture", SqlDbType.VarBinary, 0, ParameterDirection.Input, 0, 0, "picture", DataRowVersion.Current, false, null, "", "", ""));
			_adapter.InsertCommand.Parameters.Add(new SqlParameter("@picture_hash", SqlDbType.NVarChar, 0, ParameterDirection.Input, 0, 0, "picture_hash", DataRowVersion.Current, false, null, "", "", ""));
			_adapter.InsertCommand.Parameters.Add(new SqlParameter("@national_id", SqlDbType.NVarChar, 0, ParameterDirection.Input, 0, 0, "national_id", DataRowVersion.Current, false, null, "", "", ""));
			_adapter.InsertCommand.Parameters.Add(new SqlParameter("@last_modified", SqlDbType.DateTime, 0, ParameterDirection.Input, 0, 0, "last_modified", DataRowVersion.Current, false, null, "", "", ""));
			_adapter.InsertCommand.Parameters.Add(new SqlParameter("@emp_id", SqlDbType.Int, 0, ParameterDirection.Input, 0, 0, "emp_id", DataRowVersion.Current, false, null, "", "", ""));
			_adapter.InsertCommand.Parameters.Add(new SqlParameter("@leadgains_id", SqlDbType.NVarChar, 0, ParameterDirection.Input, 0, 0, "leadgains_id", DataRowVersion.Current, false, null, "", "", ""));
			_adapter.InsertCommand.Parameters.Add(new SqlParameter("@country_code", SqlDbType.NVarChar, 0, ParameterDirection.Input, 0, 0, "country_code", DataRowVersion.Current, false, null, "", "", ""));
			_adapter.UpdateCommand = new SqlCommand();
			_adapter.UpdateCommand.Connection = Connection;
			_adapter.UpdateCommand.CommandText = "UPDATE [Sales].[STSALE] SET [firstname] = @firstname, [lastname] = @lastname, [street] = @street, [city] = @city, [zip] = @zip, [birthday] = @birthday, [telephone_nbr] = @telephone_nbr, [mobile_nbr] = @mobile_nbr, [email_address] = @email_address, [male] = @male, [owner_id] = @owner_id, [created_by] = @created_by, [created_on] = @created_on, [remarks] = @remarks, [ref_sale_id] = @ref_sale_id, [ref_relation] = @ref_relation, [sale_status] = @sale_status, [sale_source] = @sale_source, [sale_result] = @sale_result, [prospect_source] = @prospect_source, [prospect_sub_source] = @prospect_sub_source, [member_id] = @member_id, [campaign] = @campaign, [reason] = @reason, [sub_reason] = @sub_reason, [lang_id] = @lang_id, [picture] = @picture, [picture_hash] = @picture_hash, [national_id] = @national_id, [last_modified] = @last_modified, [emp_id] = @emp_id, [leadgains_id] = @leadgains_id, [country_code] = @country_code WHERE (([sale_id] = @Original_sale_id));\r\nSELECT sale_id, firstname, lastname, street, city, zip, birthday, telephone_nbr, mobile_nbr, email_address, male, owner_id, created_by, created_on, remarks, ref_sale_id, ref_relation, sale_status, sale_source, sale_result, prospect_source, prospect_sub_source, member_id, campaign, reason, sub_reason, lang_id, picture, picture_hash, national_id, last_modified, emp_id, leadgains_id, country_code FROM Sales.STSALE WHERE (sale_id = @sale_id)";
			_adapter.UpdateCommand.CommandType = CommandType.Text;
			_adapter.UpdateCommand.Parameters.Add(new SqlParameter("@firstname", SqlDbType.NVarChar, 0, ParameterDirection.Input, 0, 0, "firstname", DataRowVersion.Current, false, null, "", "", ""));
			_adapter.UpdateCommand.Parameters.Add(new SqlParameter("@lastname", SqlDbType.NVarChar, 0, ParameterDirection.Input, 0, 0, "lastname", DataRowVersion.Current, false, null, "", "", ""));
			_adapter.UpdateCommand.Parameters.Add(new SqlParameter("@street", SqlDbType.NVarChar, 0, ParameterDirection.Input, 0, 0, "street", DataRowVersion.Current, false, null, "", "", ""));
			_adapter.UpdateCommand.Parameters.Add(new SqlParameter("@city", SqlDbType.NVarChar, 0, ParameterDirection.Input, 0, 0, "city", DataRowVersion.Current, false, null, "", "", ""));
			_adapter.UpdateCommand.Parameters.Add(new SqlParameter("@zip", SqlDbType.NVarChar, 0, ParameterDirection.Input, 0, 0, "zip", DataRowVersion.Current, false, null, "", "", ""));
			_adapter.UpdateCommand.Parameters.Add(new SqlParameter("@birthday", SqlDbType.DateTime, 0, ParameterDirection.Input, 0, 0, "birthday", DataRowVersion.Current, false, null, "", "", ""));
			_adapter.UpdateCommand.Parameters.Add(new SqlParameter("@telephone_nbr", SqlDbType.NVarChar, 0, ParameterDirection.Input, 0, 0, "telephone_nbr", DataRowVersion.Current, false, null, "", "", ""));
			_adapter.UpdateCommand.Parameters.Add(new SqlParameter("@mobile_nbr", SqlDbType.NVarChar, 0, ParameterDirection.Input, 0, 0, "mobile_nbr", DataRowVersion.Current, false, null, "", "", ""));
			_adapter.UpdateCommand.Parameters.Add(new SqlParameter("@email_address", SqlDbType.NVarChar, 0, ParameterDirection.Input, 0, 0, "email_address", DataRowVersion.Current, false, null, "", "", ""));
			_adapter.UpdateCommand.Parameters.Add(new SqlParameter("@male", SqlDbType.Int, 0, ParameterDirection.Input, 0, 0, "male", DataRowVersion.Current, false, null, "", "", ""));
			_adapter.UpdateCommand.Parameters.Add(new SqlParameter("@owner_id", SqlDbType.Int, 0, ParameterDirection.Input, 0, 0, "owner_id", DataRowVersion.Current, false, null, "", "", ""));
			_adapter.UpdateCommand.Parameters.Add(new SqlParameter("@created_by", SqlDbType.NVarChar, 0, ParameterDirection.Input, 0, 0, "created_by", DataRowVersion.Current, false, null, "", "", ""));
			_adapter.UpdateCommand.Parameters.Add(new SqlParameter("@created_on", SqlDbType.DateTime, 0, ParameterDirection.Input, 0, 0, "created_on", DataRowVersion.Current, false, null, "", "", ""));
			_adapter.UpdateCommand.Parameters.Add(new SqlParameter("@remarks", SqlDbType.NVarChar, 0, ParameterDirection.Input, 0, 0, "remarks", DataRowVersion.Current, false, null, "", "", ""));
			_adapter.UpdateCommand.Parameters.Add(new SqlParameter("@ref_sale_id", SqlDbType.Int, 0, ParameterDirection.Input, 0, 0, "ref_sale_id", DataRowVersion.Current, false, null, "", "", ""));
			_adapter.UpdateCommand.Parameters.Add(new SqlParameter("@ref_relation", SqlDbType.NVarChar, 0, ParameterDirection.Input, 0, 0, "ref_relation", DataRowVersion.Current, false, null, "", "", ""));
			_adapter.UpdateCommand.Parameters.Add(new SqlParameter("@sale_status", SqlDbType.Int, 0, ParameterDirection.Input, 0, 0, "sale_status", DataRowVersion.Current, false, null, "", "", ""));
			_adapter.UpdateCommand.Parameters.Add(new SqlParameter("@sale_source", SqlDbType.Int, 0, ParameterDirection.Input, 0, 0, "sale_source", DataRowVersion.Current, false, null, "", "", ""));
			_adapter.UpdateCommand.Parameters.Add(new SqlParameter("@sale_result", SqlDbType.Int, 0, ParameterDirection.Input, 0, 0, "sale_result", DataRowVersion.Current, false, null, "", "", ""));
			_adapter.UpdateCommand.Parameters.Add(new SqlParameter("@prospect_source", SqlDbType.NVarChar, 0, ParameterDirection.Input, 0, 0, "prospect_source", DataRowVersion.Current, false, null, "", "", ""));
			_adapter.UpdateCommand.Parameters.Add(new SqlParameter("@prospect_sub_source", SqlDbType.NVarChar, 0, ParameterDirection.Input, 0, 0, "prospect_sub_source", DataRowVersion.Current, false, null, "", "", ""));
			_adapter.UpdateCommand.Parameters.Add(new SqlParameter("@member_id", SqlDbType.Int, 0, ParameterDirection.Input, 0, 0, "member_id", DataRowVersion.Current, false, null, "", "", ""));
			_adapter.UpdateCommand.Parameters.Add(new SqlParameter("@campaign", SqlDbType.NVarChar, 0, ParameterDirection.Input, 0, 0, "campaign", DataRowVersion.Current, false, null, "", "", ""));
			_adapter.UpdateCommand.Parameters.Add(new SqlParameter("@reason", SqlDbType.NVarChar, 0, ParameterDirection.Input, 0, 0, "reason", DataRowVersion.Current, false, null, "", "", ""));
			_adapter.UpdateCommand.Parameters.Add(new SqlParameter("@sub_reason", SqlDbType.NVarChar, 0, ParameterDirection.Input, 0, 0, "sub_reason", DataRowVersion.Current, false, null, "", "", ""));
			_adapter.UpdateCommand.Parameters.Add(new SqlParameter("@lang_id", SqlDbType.NVarChar, 0, ParameterDirection.Input, 0, 0, "lang_id", DataRowVersion.Current, false, null, "", "", ""));
			_adapter.UpdateCommand.Parameters.Add(new SqlParameter("@picture", SqlDbType.VarBinary, 0, ParameterDirection.Input, 0, 0, "picture", DataRowVersion.Current, false, null, "", "", ""));
			_adapter.UpdateCommand.Parameters.Add(new SqlParameter("@picture_hash", SqlDbType.NVarChar, 0, ParameterDirection.Input, 0, 0, "picture_hash", DataRowVersion.Current, false, null, "", "", ""));
			_adapter.UpdateCommand.Parameters.Add(new SqlParameter("@national_id", SqlDbType.NVarChar, 0, ParameterDirection.Input, 0, 0, "national_id", DataRowVersion.Current, false, null, "", "", ""));
			_adapter.UpdateCommand.Parameters.Add(new SqlParameter("@last_modified", SqlDbType.DateTime, 0, ParameterDirection.Input, 0, 0, "last_modified", DataRowVersion.Current, false, null, "", "", ""));
			_adapter.UpdateCommand.Parameters.Add(new SqlParameter("@emp_id", SqlDbType.Int, 0, ParameterDirection.Input, 0, 0, "emp_id", DataRowVersion.Current, false, null, "", "", ""));
			_adapter.UpdateCommand.Parameters.Add(new SqlParameter("@leadgains_id", SqlDbType.NVarChar, 0, ParameterDirection.Input, 0, 0, "leadgains_id", DataRowVersion.Current, false, null, "", "", ""));
			_adapter.UpdateCommand.Parameters.Add(new SqlParameter("@country_code", SqlDbType.NVarChar, 0, ParameterDirection.Input, 0, 0, "country_code", DataRowVersion.Current, false, null, "", "", ""));
			_adapter.UpdateCommand.Parameters.Add(new SqlParameter("@Original_sale_id", SqlDbType.Int, 0, ParameterDirection.Input, 0, 0, "sale_id", DataRowVersion.Original, false, null, "", "", ""));
			_adapter.UpdateCommand.Parameters.Add(new SqlParameter("@sale_id", SqlDbType.Int, 4, ParameterDirection.Input, 0, 0, "sale_id", DataRowVersion.Current, false, null, "", "", ""));
		}

		[DebuggerNonUserCode]
		[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
		private void InitConnection()
		{
			_connection = new SqlConnection();
			_connection.ConnectionString = "Data Source=dbserver01.example\\;Initial Catalog=Demo;Persist Security Info=True;User ID=dbuser;Password=";
		}

		[DebuggerNonUserCode]
		[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
		private void InitCommandCollection()
		{
			_commandCollection = new SqlCommand[8];
			_commandCollection[0] = new SqlCommand();
			_commandCollection[0].Connection = Connection;
			_commandCollection[0].CommandText = "SELECT sale_id, firstname, lastname, street, city, zip, birthday, telephone_nbr, mobile_nbr, email_address, male, owner_id, created_by, created_on, remarks, ref_sale_id, ref_relation, sale_status, sale_source, sale_result, prospect_source, \r\n                  prospect_sub_source, member_id, campaign, reason, sub_reason, lang_id, picture, picture_hash, national_id, last_modified, emp_id, leadgains_id, country_code\r\nFROM     Sales.STSALE";
			_commandCollection[0].CommandType = CommandType.Text;
			_commandCollection[1] = new SqlCommand();
			_commandCollection[1].Connection = Connection;
			_commandCollection[1].CommandText = "-- dbo.datenow() once instead of per row: compat level 130 does not inline scalar UDFs\r\nDECLARE @today date = CONVERT(date, dbo.datenow());\r\nSELECT birthday, campaign, city, country_code, created_by, created_on, email_address, emp_id, firstname, lang_id, last_modified, lastname, leadgains_id, male, member_id, mobile_nbr, national_id, owner_id, picture, picture_hash, prospect_source, prospect_sub_source, reason, ref_relation, ref_sale_id, remarks, sale_id, sale_result, sale_source, sale_status, street, sub_reason, telephone_nbr, zip FROM Sales.STSALE WHERE (sale_status = 2) AND (sale_id IN (SELECT sale_id FROM Sales.STSALESTEP WHERE (CONVERT (date, finished_date) = @today))) AND (owner_id = @owner_id OR @owner_id = 0)";
			_commandCollection[1].CommandType = CommandType.Text;
			_commandCollection[1].Parameters.Add(new SqlParameter("@owner_id", SqlDbType.Int, 4, ParameterDirection.Input, 0, 0, "owner_id", DataRowVersion.Current, false, null, "", "", ""));
			_commandCollection[2] = new SqlCommand();
			_commandCollection[2].Connection = Connection;
			_commandCollection[2].CommandText = "SELECT birthday, campaign, city, country_code, created_by, created_on, email_address, emp_id, firstname, lang_id, last_modified, lastname, leadgains_id, male, member_id, mobile_nbr, national_id, owner_id, picture, picture_hash, prospect_source, prospect_sub_source, reason, ref_relation, ref_sale_id, remarks, sale_id, sale_result, sale_source, sale_status, street, sub_reason, telephone_nbr, zip FROM Sales.STSALE WHERE (sale_id = @sale_id)";
			_commandCollection[2].CommandType = CommandType.Text;
			_commandCollection[2].Parameters.Add(new SqlParameter("@sale_id", SqlDbType.Int, 4, ParameterDirection.Input, 0, 0, "sale_id", DataRowVersion.Current, false, null, "", "", ""));
			_commandCollection[3] = new SqlCommand();
			_commandCollection[3].Connection = Connection;
			_commandCollection[3].CommandText = "-- dbo.datenow() once instead of per row: compat level 130 does not inline scalar UDFs\r\nDECLARE @now datetime = dbo.datenow();\r\nSELECT birthday, campaign, city, country_code, created_by, created_on, email_address, emp_id, firstname, lang_id, last_modified, lastname, leadgains_id, male, member_id, mobile_nbr, national_id, owner_id, picture, picture_hash, prospect_source, prospect_sub_source, reason, ref_relation, ref_sale_id, remarks, sale_id, sale_result, sale_source, sale_status, street, sub_reason, telephone_nbr, zip FROM Sales.STSALE WHERE (sale_status = @status) AND (sale_id IN (SELECT sale_id FROM Sales.STSALESTEP WHERE (finished_date IS NULL) AND (planned_date < @now))) AND (owner_id = @owner_id OR @owner_id = 0)";
			_commandCollection[3].CommandType = CommandType.Text;
			_commandCollection[3].Parameters.Add(new SqlParameter("@status", SqlDbType.Int, 4, ParameterDirection.Input, 0, 0, "sale_status", DataRowVersion.Current, false, null, "", "", ""));
			_commandCollection[3].Parameters.Add(new SqlParameter("@owner_id", SqlDbType.Int, 4, ParameterDirection.Input, 0, 0, "owner_id", DataRowVersion.Current, false, null, "", "", ""));
			_commandCollection[4] = new SqlCommand();
			_commandCollection[4].Connection = Connection;
			_commandCollection[4].CommandText = "-- dbo.datenow() once instead of per row: compat level 130 does not inline scalar UDFs\r\nDECLARE @today date = CONVERT(date, dbo.datenow());\r\nSELECT birthday, campaign, city, country_code, created_by, created_on, email_address, emp_id, firstname, lang_id, last_modified, lastname, leadgains_id, male, member_id, mobile_nbr, national_id, owner_id, picture, picture_hash, prospect_source, prospect_sub_source, reason, ref_relation, ref_sale_id, remarks, sale_id, sale_result, sale_source, sale_status, street, sub_reason, telephone_nbr, zip FROM Sales.STSALE WHERE (sale_status = @status) AND (sale_id IN (SELECT sale_id FROM Sales.STSALESTEP WHERE (CONVERT (date, planned_date) = @today))) AND (owner_id = @owner_id OR @owner_id = 0)";
			_commandCollection[4].CommandType = CommandType.Text;
			_commandCollection[4].Parameters.Add(new SqlParameter("@status", SqlDbType.Int, 4, ParameterDirection.Input, 0, 0, "sale_status", DataRowVersion.Current, false, null, "", "", ""));
			_commandCollection[4].Parameters.Add(new SqlParameter("@owner_id", SqlDbType.Int, 4, ParameterDirection.Input, 0, 0, "owner_id", DataRowVersion.Current, false, null, "", "", ""));
			_commandCollection[5] = new SqlCommand();
			_commandCollection[5].Connection = Connection;
			_commandCollection[5].CommandText = "SELECT birthday, campaign, city, country_code, created_by, created_on, email_address, emp_id, firstname, lang_id, last_modified, lastname, leadgains_id, male, member_id, mobile_nbr, national_id, owner_id, picture, picture_hash, prospect_source, prospect_sub_source, reason, ref_relation, ref_sale_id, remarks, sale_id, sale_result, sale_source, sale_status, street, sub_reason, telephone_nbr, zip FROM Sales.STSALE WHERE (ref_sale_id = @ref_sale_id)";
			_commandCollection[5].CommandType = CommandType.Text;
			_commandCollection[5].Parameters.Add(new SqlParameter("@ref_sale_id", SqlDbType.Int, 4, ParameterDirection.Input, 0, 0, "ref_sale_id", DataRowVersion.Current, false, null, "", "", ""));
			_commandCollection[6] = new SqlCommand();
			_commandCollection[6].Connection = Connection;
			_commandCollection[6].CommandText = "SELECT birthday, campaign, city, country_code, created_by, created_on, email_address, emp_id, firstname, lang_id, last_modified, lastname, leadgains_id, male, member_id, mobile_nbr, national_id, owner_id, picture, picture_hash, prospect_source, prospect_sub_source, reason, ref_relation, ref_sale_id, remarks, sale_id, sale_result, sale_source, sale_status, street, sub_reason, telephone_nbr, zip FROM Sales.STSALE WHERE (sale_status = @status) AND (owner_id = @owner_id OR @owner_id = 0)";
			_commandCollection[6].CommandType = CommandType.Text;
			_commandCollection[6].Parameters.Add(new SqlParameter("@status", SqlDbType.Int, 4, ParameterDirection.Input, 0, 0, "sale_status", DataRowVersion.Current, false, null, "", "", ""));
			_commandCollection[6].Parameters.Add(new SqlParameter("@owner_id", SqlDbType.Int, 4, ParameterDirection.Input, 0, 0, "owner_id", DataRowVersion.Current, false, null, "", "", ""));
			_commandCollection[7] = new SqlCommand();
			_commandCollection[7].Connection = Connection;
			_commandCollection[7].CommandText = "SELECT birthday, campaign, city, country_code, created_by, created_on, email_address, emp_id, firstname, lang_id, last_modified, lastname, leadgains_id, male, member_id, mobile_nbr, national_id, owner_id, picture, picture_hash, prospect_source, prospect_sub_source, reason, ref_relation, ref_sale_id, remarks, sale_id, sale_result, sale_source, sale_status, street, sub_reason, telephone_nbr, zip FROM Sales.STSALE WHERE (sale_id > @sale_id) AND (CONVERT (date, created_on) = CONVERT (date, dbo.datenow())) AND (owner_id = @owner_id OR @owner_id = 0) ORDER BY sale_id";
			_commandCollection[7].CommandType = CommandType.Text;
			_commandCollection[7].Parameters.Add(new SqlParameter("@sale_id", SqlDbType.Int, 4, ParameterDirection.Input, 0, 0, "sale_id", DataRowVersion.Current, false, null, "", "", ""));
			_commandCollection[7].Parameters.Add(new SqlParameter("@owner_id", SqlDbType.Int, 4, ParameterDirection.Input, 0, 0, "owner_id", DataRowVersion.Current, false, null, "", "", ""));
		}

		[DebuggerNonUserCode]
		[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
		[HelpKeyword("vs.data.TableAdapter")]
		[DataObjectMethod(DataObjectMethodType.Fill, true)]
		public virtual int Fill(DLSales.STSALEDataTable dataTable)
		{
			Adapter.SelectCommand = CommandCollection[0];
			if (ClearBeforeFill)
			{
				dataTable.Clear();
			}
			return Adapter.Fill(dataTable);
		}

		[DebuggerNonUserCode]
		[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
		[HelpKeyword("vs.data.TableAdapter")]
		[DataObjectMethod(DataObjectMethodType.Select, true)]
		public virtual DLSales.STSALEDataTable GetData()
		{
			Adapter.SelectCommand = CommandCollection[0];
			DLSales.STSALEDataTable sTSALEDataTable = new DLSales.STSALEDataTable();
			Adapter.Fill(sTSALEDataTable);
			return sTSALEDataTable;
		}

		[DebuggerNonUserCode]
		[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
		[HelpKeyword("vs.data.TableAdapter")]
		[DataObjectMethod(DataObjectMethodType.Fill, false)]
		public virtual int FillByFinishedToday(DLSales.STSALEDataTable dataTable, int owner_id)
		{
			Adapter.SelectCommand = CommandCollection[1];
			((DbParameter)Adapter.SelectCommand.Parameters[0]).Value = owner_id;
			if (ClearBeforeFill)
			{
				dataTable.Clear();
			}
			return Adapter.Fill(dataTable);
		}

		[DebuggerNonUserCode]
		[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
		[HelpKeyword("vs.data.TableAdapter")]
		[DataObjectMethod(DataObjectMethodType.Select, false)]
		public virtual DLSales.STSALEDataTable GetDataByFinishedToday(int owner_id)
		{
			Adapter.SelectCommand = CommandCollection[1];
			((DbParameter)Adapter.SelectCommand.Parameters[0]).Value = owner_id;
			DLSales.STSALEDataTable sTSALEDataTable = new DLSales.STSALEDataTable();
			Adapter.Fill(sTSALEDataTable);
			return sTSALEDataTable;
		}

		[DebuggerNonUserCode]
		[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
		[HelpKeyword("vs.data.TableAdapter")]
		[DataObjectMethod(DataObjectMethodType.Fill, false)]
		public virtual int FillById(DLSales.STSALEDataTable dataTable, int sale_id)
		{
			Adapter.SelectCommand = CommandCollection[2];
			((DbParameter)Adapter.SelectCommand.Parameters[0]).Value = sale_id;
			if (ClearBeforeFill)
			{
				dataTable.Clear();
			}
			return Adapter.Fill(dataTable);
		}

		[DebuggerNonUserCode]
		[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
		[HelpKeyword("vs.data.TableAdapter")]
		[DataObjectMethod(DataObjectMethodType.Select, false)]
		public virtual DLSales.STSALEDataTable GetDataById(int sale_id)
		{
			Adapter.SelectCommand = CommandCollection[2];
			((DbParameter)Adapter.SelectCommand.Parameters[0]).Value = sale_id;
			DLSales.STSALEDataTable sTSALEDataTable = new DLSales.STSALEDataTable();
			Adapter.Fill(sTSALEDataTable);
			return sTSALEDataTable;
		}

		[DebuggerNonUserCode]
		[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
		[HelpKeyword("vs.data.TableAdapter")]
		[DataObjectMethod(DataObjectMethodType.Fill, false)]
		public virtual int FillByPlannedLate(DLSales.STSALEDataTable dataTable, int status, int owner_id)
		{
			Adapter.SelectCommand = CommandCollection[3];
			((DbParameter)Adapter.SelectCommand.Parameters[0]).Value = status;
			((DbParameter)Adapter.SelectCommand.Parameters[1]).Value = owner_id;
			if (ClearBeforeFill)
			{
				dataTable.Clear();
			}
			return Adapter.Fill(dataTable);
		}

		[DebuggerNonUserCode]
		[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
		[HelpKeyword("vs.data.TableAdapter")]
		[DataObjectMethod(DataObjectMethodType.Select, false)]
		public virtual DLSales.STSALEDataTable GetDataByLate(int status, int owner_id)
		{
			Adapter.SelectCommand = CommandCollection[3];
			((DbParameter)Adapter.SelectCommand.Parameters[0]).Value = status;
			((DbParameter)Adapter.SelectCommand.Parameters[1]).Value = owner_id;
			DLSales.STSALEDataTable sTSALEDataTable = new DLSales.STSALEDataTable();
			Adapter.Fill(sTSALEDataTable);
			return sTSALEDataTable;
		}

		[DebuggerNonUserCode]
		[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
		[HelpKeyword("vs.data.TableAdapter")]
		[DataObjectMethod(DataObjectMethodType.Fill, false)]
		public virtual int FillByPlannedToday(DLSales.STSALEDataTable dataTable, int status, int owner_id)
		{
			Adapter.SelectCommand = CommandCollection[4];
			((DbParameter)Adapter.SelectCommand.Parameters[0]).Value = status;
			((DbParameter)Adapter.SelectCommand.Parameters[1]).Value = owner_id;
			if (ClearBeforeFill)
			{
				dataTable.Clear();
			}
			return Adapter.Fill(dataTable);
		}

		[DebuggerNonUserCode]
		[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
		[HelpKeyword("vs.data.TableAdapter")]
		[DataObjectMethod(DataObjectMethodType.Select, false)]
		public virtual DLSales.STSALEDataTable GetDataByPlannedToday(int status, int owner_id)
		{
			Adapter.SelectCommand = CommandCollection[4];
			((DbParameter)Adapter.SelectCommand.Parameters[0]).Value = status;
			((DbParameter)Adapter.SelectCommand.Parameters[1]).Value = owner_id;
			DLSales.STSALEDataTable sTSALEDataTable = new DLSales.STSALEDataTable();
			Adapter.Fill(sTSALEDataTable);
			return sTSALEDataTable;
		}

		[DebuggerNonUserCode]
		[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
		[HelpKeyword("vs.data.TableAdapter")]
		[DataObjectMethod(DataObjectMethodType.Fill, false)]
		public virtual int FillByRefSaleId(DLSales.STSALEDataTable dataTable, int? ref_sale_id)
		{
			Adapter.SelectCommand = CommandCollection[5];
			if (ref_sale_id.HasValue)
			{
				((DbParameter)Adapter.SelectCommand.Parameters[0]).Value = ref_sale_id.Value;
			}
			else
			{
				((DbParameter)Adapter.SelectCommand.Parameters[0]).Value = DBNull.Value;
			}
			if (ClearBeforeFill)
			{
				dataTable.Clear();
			}
			return Adapter.Fill(dataTable);
		}

		[DebuggerNonUserCode]
		[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
		[HelpKeyword("vs.data.TableAdapter")]
		[DataObjectMethod(DataObjectMethodType.Select, false)]
		public virtual DLSales.STSALEDataTable GetDataByRefSaleId(int? ref_sale_id)
		{
			Adapter.SelectCommand = CommandCollection[5];
			if (ref_sale_id.HasValue)
			{
				((DbParameter)Adapter.SelectCommand.Parameters[0]).Value = ref_sale_id.Value;
			}
			else
			{
				((DbParameter)Adapter.SelectCommand.Parameters[0]).Value = DBNull.Value;
			}
			DLSales.STSALEDataTable sTSALEDataTable = new DLSales.STSALEDataTable();
			Adapter.Fill(sTSALEDataTable);
			return sTSALEDataTable;
		}

		[DebuggerNonUserCode]
		[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
		[HelpKeyword("vs.data.TableAdapter")]
		[DataObjectMethod(DataObjectMethodType.Fill, false)]
		public virtual int FillByStatus(DLSales.STSALEDataTable dataTable, int status, int owner_id)
		{
			Adapter.SelectCommand = CommandCollection[6];
			((DbParameter)Adapter.SelectCommand.Parameters[0]).Value = status;
			((DbParameter)Adapter.SelectCommand.Parameters[1]).Value = owner_id;
			if (ClearBeforeFill)
			{
				dataTable.Clear();
			}
			return Adapter.Fill(dataTable);
		}

		[DebuggerNonUserCode]
		[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
		[HelpKeyword("vs.data.TableAdapter")]
		[DataObjectMethod(DataObjectMethodType.Select, false)]
		public virtual DLSales.STSALEDataTable GetDataByStatus(int status, int owner_id)
		{
			Adapter.SelectCommand = CommandCollection[6];
			((DbParameter)Adapter.SelectCommand.Parameters[0]).Value = status;
			((DbParameter)Adapter.SelectCommand.Parameters[1]).Value = owner_id;
			DLSales.STSALEDataTable sTSALEDataTable = new DLSales.STSALEDataTable();
			Adapter.Fill(sTSALEDataTable);
			return sTSALEDataTable;
		}

		[DebuggerNonUserCode]
		[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
		[HelpKeyword("vs.data.TableAdapter")]
		[DataObjectMethod(DataObjectMethodType.Fill, false)]
		public virtual int FillByNewLeadsToday(DLSales.STSALEDataTable dataTable, int sale_id, int owner_id)
		{
			Adapter.SelectCommand = CommandCollection[7];
			((DbParameter)Adapter.SelectCommand.Parameters[0]).Value = sale_id;
			((DbParameter)Adapter.SelectCommand.Parameters[1]).Value = owner_id;
			if (ClearBeforeFill)
			{
				dataTable.Clear();
			}
			return Adapter.Fill(dataTable);
		}

		[DebuggerNonUserCode]
		[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
		[HelpKeyword("vs.data.TableAdapter")]
		[DataObjectMethod(DataObjectMethodType.Select, false)]
		public virtual DLSales.STSALEDataTable GetDataByNewLeadsToday(int sale_id, int owner_id)
		{
			Adapter.SelectCommand = CommandCollection[7];
			((DbParameter)Adapter.SelectCommand.Parameters[0]).Value = sale_id;
			((DbParameter)Adapter.SelectCommand.Parameters[1]).Value = owner_id;
			DLSales.STSALEDataTable sTSALEDataTable = new DLSales.STSALEDataTable();
			Adapter.Fill(sTSALEDataTable);
			return sTSALEDataTable;
		}

		[DebuggerNonUserCode]
		[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
		[HelpKeyword("vs.data.TableAdapter")]
		public virtual int Update(DLSales.STSALEDataTable dataTable)
		{
			return Adapter.Update(dataTable);
		}

		[DebuggerNonUserCode]
		[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
		[HelpKeyword("vs.data.TableAdapter")]
		public virtual int Update(DLSales dataSet)
		{
			return Adapter.Update(dataSet, "STSALE");
		}

		[DebuggerNonUserCode]
		[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
		[HelpKeyword("vs.data.TableAdapter")]
		public virtual int Update(DataRow dataRow)
		{
			return Adapter.Update(new DataRow[1] { dataRow });
		}

		[DebuggerNonUserCode]
		[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
		[HelpKeyword("vs.data.TableAdapter")]
		public virtual int Update(DataRow[] dataRows)
		{
			return Adapter.Update(dataRows);
		}

		[DebuggerNonUserCode]
		[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
		[HelpKeyword("vs.data.TableAdapter")]
		[DataObjectMethod(DataObjectMethodType.Delete, true)]
		public virtual int Delete(int Original_sale_id)
		{
			((DbParameter)Adapter.DeleteCommand.Parameters[0]).Value = Original_sale_id;
			ConnectionState state = Adapter.DeleteCommand.Connection.State;
			if ((Adapter.DeleteCommand.Connection.State & ConnectionState.Open) != ConnectionState.Open)
			{
				Adapter.DeleteCommand.Connection.Open();
			}
			try
			{
				return Adapter.DeleteCommand.ExecuteNonQuery();
			}
			finally
			{
				if (state == ConnectionState.Closed)
				{
					Adapter.DeleteCommand.Connection.Close();
				}
			}
		}

		[DebuggerNonUserCode]
		[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
		[HelpKeyword("vs.data.TableAdapter")]
		[DataObjectMethod(DataObjectMethodType.Insert, true)]
		public virtual int Insert(string firstname, string lastname, string street, string city, string zip, DateTime? birthday, string telephone_nbr, string mobile_nbr, string email_address, int? male, int owner_id, string created_by, DateTime created_on, string remarks, int? ref_sale_id, string ref_relation, int sale_status, int? sale_source, int? sale_result, string prospect_source, string prospect_sub_source, int? member_id, string campaign, string reason, string sub_reason, string lang_id, byte[] picture, string picture_hash, string national_id, DateTime last_modified, int? emp_id, string leadgains_id, string country_code)
		{
			if (firstname == null)
			{
				((DbParameter)Adapter.InsertCommand.Parameters[0]).Value = DBNull.Value;
			}
			else
			{
				((DbParameter)Adapter.InsertCommand.Parameters[0]).Value = firstname;
			}
			if (lastname == null)
			{
				((DbParameter)Adapter.InsertCommand.Parameters[1]).Value = DBNull.Value;
			}
			else
			{
				((DbParameter)Adapter.InsertCommand.Parameters[1]).Value = lastname;
			}
			if (street == null)
			{
				((DbParameter)Adapter.InsertCommand.Parameters[2]).Value = DBNull.Value;
			}
			else
			{
				((DbParameter)Adapter.InsertCommand.Parameters[2]).Value = street;
			}
			if (city == null)
			{
				((DbParameter)Adapter.InsertCommand.Parameters[3]).Value = DBNull.Value;
			}
			else
			{
				((DbParameter)Adapter.InsertCommand.Parameters[3]).Value = city;
			}
			if (zip == null)
			{
				((DbParameter)Adapter.InsertCommand.Parameters[4]).Value = DBNull.Value;
			}
			else
			{
				((DbParameter)Adapter.InsertCommand.Parameters[4]).Value = zip;
			}
			if (birthday.HasValue)
			{
				((DbParameter)Adapter.InsertCommand.Parameters[5]).Value = birthday.Value;
			}
			else
			{
				((DbParameter)Adapter.InsertCommand.Parameters[5]).Value = DBNull.Value;
			}
			if (telephone_nbr == null)
			{
				((DbParameter)Adapter.InsertCommand.Parameters[6]).Value = DBNull.Value;
			}
			else
			{
				((DbParameter)Adapter.InsertCommand.Parameters[6]).Value = telephone_nbr;
			}
			if (mobile_nbr == null)
			{
				((DbParameter)Adapter.InsertCommand.Parameters[7]).Value = DBNull.Value;
			}
			else
			{
				((DbParameter)Adapter.InsertCommand.Parameters[7]).Value = mobile_nbr;
			}
			if (email_address == null)
			{
				((DbParameter)Adapter.InsertCommand.Parameters[8]).Value = DBNull.Value;
			}
			else
			{
				((DbParameter)Adapter.InsertCommand.Parameters[8]).Value = email_address;
			}
			if (male.HasValue)
			{
				((DbParameter)Adapter.InsertCommand.Parameters[9]).Value = male.Value;
			}
			else
			{
				((DbParameter)Adapter.InsertCommand.Parameters[9]).Value = DBNull.Value;
			}
			((DbParameter)Adapter.InsertCommand.Parameters[10]).Value = owner_id;
			if (created_by == null)
			{
				((DbParameter)Adapter.InsertCommand.Parameters[11]).Value = DBNull.Value;
			}
			else
			{
				((DbParameter)Adapter.InsertCommand.Parameters[11]).Value = created_by;
			}
			((DbParameter)Adapter.InsertCommand.Parameters[12]).Value = created_on;
			if (remarks == null)
			{
				((DbParameter)Adapter.InsertCommand.Parameters[13]).Value = DBNull.Value;
			}
			else
			{
				((DbParameter)Adapter.InsertCommand.Parameters[13]).Value = remarks;
			}
			if (ref_sale_id.HasValue)
			{
				((DbParameter)Adapter.InsertCommand.Parameters[14]).Value = ref_sale_id.Value;
			}
			else
			{
				((DbParameter)Adapter.InsertCommand.Parameters[14]).Value = DBNull.Value;
			}
			if (ref_relation == null)
			{
				((DbParameter)Adapter.InsertCommand.Parameters[15]).Value = DBNull.Value;
			}
			else
			{
				((DbParameter)Adapter.InsertCommand.Parameters[15]).Value = ref_relation;
			}
			((DbParameter)Adapter.InsertCommand.Parameters[16]).Value = sale_status;
			if (sale_source.HasValue)
			{
				((DbParameter)Adapter.InsertCommand.Parameters[17]).Value = sale_source.Value;
			}
			else
			{
				((DbParameter)Adapter.InsertCommand.Parameters[17]).Value = DBNull.Value;
			}
			if (sale_result.HasValue)
			{
				((DbParameter)Adapter.InsertCommand.Parameters[18]).Value = sale_result.Value;
			}
			else
			{
				((DbParameter)Adapter.InsertCommand.Parameters[18]).Value = DBNull.Value;
			}
			if (prospect_source == null)
			{
				((DbParameter)Adapter.InsertCommand.Parameters[19]).Value = DBNull.Value;
			}
			else
			{
				((DbParameter)Adapter.InsertCommand.Parameters[19]).Value = prospect_source;
			}
			if (prospect_sub_source == null)
			{
				((DbParameter)Adapter.InsertCommand.Parameters[20]).Value = DBNull.Value;
			}
			else
			{
				((DbParameter)Adapter.InsertCommand.Parameters[20]).Value = prospect_sub_source;
			}
			if (member_id.HasValue)
			{
				((DbParameter)Adapter.InsertCommand.Parameters[21]).Value = member_id.Value;
			}
			else
			{
				((DbParameter)Adapter.InsertCommand.Parameters[21]).Value = DBNull.Value;
			}
			if (campaign == null)
			{
				((DbParameter)Adapter.InsertCommand.Parameters[22]).Value = DBNull.Value;
			}
			else
			{
				((DbParameter)Adapter.InsertCommand.Parameters[22]).Value = campaign;
			}
			if (reason == null)
			{
				((DbParameter)Adapter.InsertCommand.Parameters[23]).Value = DBNull.Value;
			}
			else
			{
				((DbParameter)Adapter.InsertCommand.Parameters[23]).Value = reason;
			}
			if (sub_reason == null)
			{
				((DbParameter)Adapter.InsertCommand.Parameters[24]).Value = DBNull.Value;
			}
			else
			{
				((DbParameter)Adapter.InsertCommand.Parameters[24]).Value = sub_reason;
			}
			if (lang_id == null)
			{
				((DbParameter)Adapter.InsertCommand.Parameters[25]).Value = DBNull.Value;
			}
			else
			{
				((DbParameter)Adapter.InsertCommand.Parameters[25]).Value = lang_id;
			}
			if (picture == null)
			{
				((DbParameter)Adapter.InsertCommand.Parameters[26]).Value = DBNull.Value;
			}
			else
			{
				((DbParameter)Adapter.InsertCommand.Parameters[26]).Value = picture;
			}
			if (picture_hash == null)
			{
				((DbParameter)Adapter.InsertCommand.Parameters[27]).Value = DBNull.Value;
			}
			else
			{
				((DbParameter)Adapter.InsertCommand.Parameters[27]).Value = picture_hash;
			}
			if (national_id == null)
			{
				((DbParameter)Adapter.InsertCommand.Parameters[28]).Value = DBNull.Value;
			}
			else
			{
				((DbParameter)Adapter.InsertCommand.Parameters[28]).Value = national_id;
			}
			((DbParameter)Adapter.InsertCommand.Parameters[29]).Value = last_modified;
			if (emp_id.HasValue)
			{
				((DbParameter)Adapter.InsertCommand.Parameters[30]).Value = emp_id.Value;
			}
			else
			{
				((DbParameter)Adapter.InsertCommand.Parameters[30]).Value = DBNull.Value;
			}
			if (leadgains_id == null)
			{
				((DbParameter)Adapter.InsertCommand.Parameters[31]).Value = DBNull.Value;
			}
			else
			{
				((DbParameter)Adapter.InsertCommand.Parameters[31]).Value = leadgains_id;
			}
			if (country_code == null)
			{
				((DbParameter)Adapter.InsertCommand.Parameters[32]).Value = DBNull.Value;
			}
			else
			{
				((DbParameter)Adapter.InsertCommand.Parameters[32]).Value = country_code;
			}
			ConnectionState state = Adapter.InsertCommand.Connection.State;
			if ((Adapter.InsertCommand.Connection.State & ConnectionState.Open) != ConnectionState.Open)
			{
				Adapter.InsertCommand.Connection.Open();
			}
			try
			{
				return Adapter.InsertCommand.ExecuteNonQuery();
			}
			finally
			{
				if (state == ConnectionState.Closed)
				{
					Adapter.InsertCommand.Connection.Close();
				}
			}
		}

		[DebuggerNonUserCode]
		[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
		[HelpKeyword("vs.data.TableAdapter")]
		[DataObjectMethod(DataObjectMethodType.Update, true)]
		public virtual int Update(string firstname, string lastname, string street, string city, string zip, DateTime? birthday, string telephone_nbr, string mobile_nbr, string email_address, int? male, int owner_id, string created_by, DateTime created_on, string remarks, int? ref_sale_id, string ref_relation, int sale_status, int? sale_source, int? sale_result, string prospect_source, string prospect_sub_source, int? member_id, string campaign, string reason, string sub_reason, string lang_id, byte[] picture, string picture_hash, string national_id, DateTime last_modified, int? emp_id, string leadgains_id, string country_code, int Original_sale_id, int sale_id)
		{
			if (firstname == null)
			{
				((DbParameter)Adapter.UpdateCommand.Parameters[0]).Value = DBNull.Value;
			}
			else
			{
				((DbParameter)Adapter.UpdateCommand.Parameters[0]).Value = firstname;
			}
			if (lastname == null)
			{
				((DbParameter)Adapter.UpdateCommand.Parameters[1]).Value = DBNull.Value;
			}
			else
			{
				((DbParameter)Adapter.UpdateCommand.Parameters[1]).Value = lastname;
			}
			if (street == null)
			{
				((DbParameter)Adapter.UpdateCommand.Parameters[2]).Value = DBNull.Value;
			}
			else
			{
				((DbParameter)Adapter.UpdateCommand.Parameters[2]).Value = street;
			}
			if (city == null)
			{
				((DbParameter)Adapter.UpdateCommand.Parameters[3]).Value = DBNull.Value;
			}
			else
			{
				((DbParameter)Adapter.UpdateCommand.Parameters[3]).Value = city;
			}
			if (zip == null)
			{
				((DbParameter)Adapter.UpdateCommand.Parameters[4]).Value = DBNull.Value;
			}
			else
			{
				((DbParameter)Adapter.UpdateCommand.Parameters[4]).Value = zip;
			}
			if (birthday.HasValue)
			{
				((DbParameter)Adapter.UpdateCommand.Parameters[5]).Value = birthday.Value;
			}
			else
			{
				((DbParameter)Adapter.UpdateCommand.Parameters[5]).Value = DBNull.Value;
			}
			if (telephone_nbr == null)
			{
				((DbParameter)Adapter.UpdateCommand.Parameters[6]).Value = DBNull.Value;
			}
			else
			{
				((DbParameter)Adapter.UpdateCommand.Parameters[6]).Value = telephone_nbr;
			}
			if (mobile_nbr == null)
			{
				((DbParameter)Adapter.UpdateCommand.Parameters[7]).Value = DBNull.Value;
			}
			else
			{
				((DbParameter)Adapter.UpdateCommand.Parameters[7]).Value = mobile_nbr;
			}
			if (email_address == null)
			{
				((DbParameter)Adapter.UpdateCommand.Parameters[8]).Value = DBNull.Value;
			}
			else
			{
				((DbParameter)Adapter.UpdateCommand.Parameters[8]).Value = email_address;
			}
			if (male.HasValue)
			{
				((DbParameter)Adapter.UpdateCommand.Parameters[9]).Value = male.Value;
			}
			else
			{
				((DbParameter)Adapter.UpdateCommand.Parameters[9]).Value = DBNull.Value;
			}
			((DbParameter)Adapter.UpdateCommand.Parameters[10]).Value = owner_id;
			if (created_by == null)
			{
				((DbParameter)Adapter.UpdateCommand.Parameters[11]).Value = DBNull.Value;
			}
			else
			{
				((DbParameter)Adapter.UpdateCommand.Parameters[11]).Value = created_by;
			}
			((DbParameter)Adapter.UpdateCommand.Parameters[12]).Value = created_on;
			if (remarks == null)
			{
				((DbParameter)Adapter.UpdateCommand.Parameters[13]).Value = DBNull.Value;
			}
			else
			{
				((DbParameter)Adapter.UpdateCommand.Parameters[13]).Value = remarks;
			}
			if (ref_sale_id.HasValue)
			{
				((DbParameter)Adapter.UpdateCommand.Parameters[14]).Value = ref_sale_id.Value;
			}
			else
			{
				((DbParameter)Adapter.UpdateCommand.Parameters[14]).Value = DBNull.Value;
			}
			if (ref_relation == null)
			{
				((DbParameter)Adapter.UpdateCommand.Parameters[15]).Value = DBNull.Value;
			}
			else
			{
				((DbParameter)Adapter.UpdateCommand.Parameters[15]).Value = ref_relation;
			}
			((DbParameter)Adapter.UpdateCommand.Parameters[16]).Value = sale_status;
			if (sale_source.HasValue)
			{
				((DbParameter)Adapter.UpdateCommand.Parameters[17]).Value = sale_source.Value;
			}
			else
			{
				((DbParameter)Adapter.UpdateCommand.Parameters[17]).Value = DBNull.Value;
			}
			if (sale_result.HasValue)
			{
				((DbParameter)Adapter.UpdateCommand.Parameters[18]).Value = sale_result.Value;
			}
			else
			{
				((DbParameter)Adapter.UpdateCommand.Parameters[18]).Value = DBNull.Value;
			}
			if (prospect_source == null)
			{
				((DbParameter)Adapter.UpdateCommand.Parameters[19]).Value = DBNull.Value;
			}
			else
			{
				((DbParameter)Adapter.UpdateCommand.Parameters[19]).Value = prospect_source;
			}
			if (prospect_sub_source == null)
			{
				((DbParameter)Adapter.UpdateCommand.Parameters[20]).Value = DBNull.Value;
			}
			else
			{
				((DbParameter)Adapter.UpdateCommand.Parameters[20]).Value = prospect_sub_source;
			}
			if (member_id.HasValue)
			{
				((DbParameter)Adapter.UpdateCommand.Parameters[21]).Value = member_id.Value;
			}
			else
			{
				((DbParameter)Adapter.UpdateCommand.Parameters[21]).Value = DBNull.Value;
			}
			if (campaign == null)
			{
				((DbParameter)Adapter.UpdateCommand.Parameters[22]).Value = DBNull.Value;
			}
			else
			{
				((DbParameter)Adapter.UpdateCommand.Parameters[22]).Value = campaign;
			}
			if (reason == null)
			{
				((DbParameter)Adapter.UpdateCommand.Parameters[23]).Value = DBNull.Value;
			}
			else
			{
				((DbParameter)Adapter.UpdateCommand.Parameters[23]).Value = reason;
			}
			if (sub_reason == null)
			{
				((DbParameter)Adapter.UpdateCommand.Parameters[24]).Value = DBNull.Value;
			}
			else
			{
				((DbParameter)Adapter.UpdateCommand.Parameters[24]).Value = sub_reason;
			}
			if (lang_id == null)
			{
				((DbParameter)Adapter.UpdateCommand.Parameters[25]).Value = DBNull.Value;
			}
			else
			{
				((DbParameter)Adapter.UpdateCommand.Parameters[25]).Value = lang_id;
			}
			if (picture == null)
			{
				((DbParameter)Adapter.UpdateCommand.Parameters[26]).Value = DBNull.Value;
			}
			else
			{
				((DbParameter)Adapter.UpdateCommand.Parameters[26]).Value = picture;
			}
			if (picture_hash == null)
			{
				((DbParameter)Adapter.UpdateCommand.Parameters[27]).Value = DBNull.Value;
			}
			else
			{
				((DbParameter)Adapter.UpdateCommand.Parameters[27]).Value = picture_hash;
			}
			if (national_id == null)
			{
				((DbParameter)Adapter.UpdateCommand.Parameters[28]).Value = DBNull.Value;
			}
			else
			{
				((DbParameter)Adapter.UpdateCommand.Parameters[28]).Value = national_id;
			}
			((DbParameter)Adapter.UpdateCommand.Parameters[29]).Value = last_modified;
			if (emp_id.HasValue)
			{
				((DbParameter)Adapter.UpdateCommand.Parameters[30]).Value = emp_id.Value;
			}
			else
			{
				((DbParameter)Adapter.UpdateCommand.Parameters[30]).Value = DBNull.Value;
			}
			if (leadgains_id == null)
			{
				((DbParameter)Adapter.UpdateCommand.Parameters[31]).Value = DBNull.Value;
			}
			else
			{
				((DbParameter)Adapter.UpdateCommand.Parameters[31]).Value = leadgains_id;
			}
			if (country_code == null)
			{
				((DbParameter)Adapter.UpdateCommand.Parameters[32]).Value = DBNull.Value;
			}
			else
			{
				((DbParameter)Adapter.UpdateCommand.Parameters[32]).Value = country_code;
			}
			((DbParameter)Adapter.UpdateCommand.Parameters[33]).Value = Original_sale_id;
			((DbParameter)Adapter.UpdateCommand.Parameters[34]).Value = sale_id;
			ConnectionState state = Adapter.UpdateCommand.Connection.State;
			if ((Adapter.UpdateCommand.Connection.State & ConnectionState.Open) != ConnectionState.Open)
			{
				Adapter.UpdateCommand.Connection.Open();
			}
			try
			{
				return Adapter.UpdateCommand.ExecuteNonQuery();
			}
			finally
			{
				if (state == ConnectionState.Closed)
				{
					Adapter.UpdateCommand.Connection.Close();
				}
			}
		}

		[DebuggerNonUserCode]
		[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
		[HelpKeyword("vs.data.TableAdapter")]
		[DataObjectMethod(DataObjectMethodType.Update, true)]
		public virtual int Update(string firstname, string lastname, string street, string city, string zip, DateTime? birthday, string telephone_nbr, string mobile_nbr, string email_address, int? male, int owner_id, string created_by, DateTime created_on, string remarks, int? ref_sale_id, string ref_relation, int sale_status, int? sale_source, int? sale_result, string prospect_source, string prospect_sub_source, int? member_id, string campaign, string reason, string sub_reason, string lang_id, byte[] picture, string picture_hash, string national_id, DateTime last_modified, int? emp_id, string leadgains_id, string country_code, int Original_sale_id)
		{
			return Update(firstname, lastname, street, city, zip, birthday, telephone_nbr, mobile_nbr, email_address, male, owner_id, created_by, created_on, remarks, ref_sale_id, ref_relation, sale_status, sale_source, sale_result, prospect_source, prospect_sub_source, member_id, campaign, reason, sub_reason, lang_id, picture, picture_hash, national_id, last_modified, emp_id, leadgains_id, country_code, Original_sale_id, Original_sale_id);
		}
	}
}
