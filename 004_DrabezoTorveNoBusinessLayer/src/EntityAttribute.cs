using System;

namespace Drabezo.TorveNo.BusinessLayer
{
	/// <summary>How an entity's table is shared between databases.</summary>
	public enum TableStorageType
	{
		Local,
		SharedRead,
		SharedWrite
	}

	/// <summary>Describes the table and the screen behind an entity class.</summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public class EntityAttribute : Attribute
	{
		public int EntityID { get; set; }
		public string AppdefTabelname { get; set; }
		public string AppdefAliasnaam { get; set; }
		public bool SpAlleenLezen { get; set; }
		public string Rights { get; set; }
		public string HelpPage { get; set; }
		public string GUIDescription { get; set; }
		public string ReplicationId { get; set; }
		public TableStorageType TableStorageType { get; set; }
		public bool UseTransaction { get; set; }
		public bool UseXMLToHistory { get; set; }
		public bool DeleteLogging { get; set; }
		public string TreeImage { get; set; }
		public string FormTypeCode { get; set; }
	}
}
