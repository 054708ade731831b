/*
 * Holds one device's data as nullable properties: identity, startup and heartbeat times,
 * notification settings, network addresses and a config text.
 */
using System;
using Microsoft.Data.SqlClient;
using Dapper;

namespace Drabezo.TorveNo.DataLayer
{
	public class DeviceRecord
	{
		public string device_id { get; set; }

		public string device_name { get; set; }

		public string device_info { get; set; }

		public DateTime? first_startup { get; set; }

		public DateTime? last_startup { get; set; }

		public DateTime? last_heartbeat { get; set; }

		public bool? notification { get; set; }

		public bool? notification_customer { get; set; }

		public string mac_address { get; set; }

		public string ip_address { get; set; }

		public string device_config { get; set; }

		public string notification_customer_email { get; set; }
	}
}
